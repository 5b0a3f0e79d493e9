/// <summary>
/// Names the MessageDispatcher message types as shared string keys, so senders and listeners match
/// on the same text. Each value equals its field name. Listeners use these keys with AddListener
/// and RemoveListener, and senders use them with SendMessage, which keeps the strings in one place.
/// </summary>
public static class Messages
{
    public static string GunSetAsTarget = "GunSetAsTarget";
    public static string PlayerTargetSelected = "PlayerTargetSelected";

    public static string DisplayShipUI = "DisplayShipUI";
    public static string DisplayGunUI = "DisplayGunUI";
    public static string BulletSpawned = "BulletSpawned";
    public static string EnergyLevelsChanged = "EnergyLevelsChanged";
    public static string CrystalCollected = "CrystalCollected";
    public static string GunStateChanged = "GunStateChanged";
    public static string BulletHit = "BulletHit";
    public static string BulletMissed = "BulletMissed";
    public static string EnemyKilled = "EnemyKilled";
    public static string OutOfPower = "OutOfPower";
    public static string TurretFireUpgraded = "TurretFireUpgraded";
    public static string ExtractionSuccessful = "ExtractionSuccessful";
    public static string PlayerExploded = "PlayerExploded";
    public static string ShipExploded = "ShipExploded";
}
