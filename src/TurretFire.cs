/*
 * Forwards a Fire call to the assigned gun; gun must be set.
 */
using UnityEngine;

public class TurretFire : MonoBehaviour
{
    public Gun gun;
    
    public void Fire()
    {
        gun.Fire();
    }
}
