/// <summary>
/// None is an energy crystal; Upgrade is the crystal that counts toward upgrades.
/// </summary>
public enum CrystalType
{
    None,
    Upgrade
}
