/// <summary>
/// Anything an explosion can hit: Explosion finds it with GetComponent and calls Explode.
/// </summary>
public interface IExplodable
{
    void Explode();
}
