/*
 * Gives a projectile an energy cost and a damage that falls off as it moves away from the world
 * origin, using distances captured at Start.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private float energyCost = 1f;

    [SerializeField]
    private float maxDamage = 1f;

    [SerializeField]
    private float minDamage = .1f;
    
    [SerializeField]
    private float range = 5f;

    private float spawnDistanceSqr;
    private float maxDistanceSqr;

    public float EnergyCost
    {
        get
        {
            return energyCost;
        }
    }

    public float Damage
    {
        get
        {
            // Squared distance from the origin maps to a clamped 0..1 between spawn and range;
            // spawned at the origin with range 5, sqrMagnitude 12.5 gives 0.55 damage.
            return Mathf.Lerp(maxDamage, minDamage, Mathf.InverseLerp(spawnDistanceSqr, maxDistanceSqr, transform.position.sqrMagnitude));
        }
    }

    private void Start()
    {
        spawnDistanceSqr = transform.position.sqrMagnitude;
        maxDistanceSqr = range * range;
    }
}
