/*
 * An automatic turret. It picks the nearest collider on layerMask within 1.5 units, points its
 * head using the target's position and triggers a Fire animation at most once per fireRate
 * seconds. A target whose GameObject goes inactive is dropped, and a new search runs in the same
 * frame. Fire spawns the bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MountedTurret : MonoBehaviour
{
    public LayerMask layerMask;
    public Transform head;

    public GameObject bulletPrefab;
    public Animator turretAnimator;

    private Transform target;

    public Transform bulletSpawnPoint;

    public bool canFire = true;
    public float fireRate = 1.0f;

    Collider[] results = new Collider[5];

    private void Update()
    {
        if(target != null)
        {
            if(!target.gameObject.activeSelf)
            {
                target = null;
            }
            else
            {
                // head.forward is set to the negated direction from the head to a point 0.25 units
                // above the target.
                head.forward = -((target.transform.position + (Vector3.up * 0.25f)) - head.position).normalized;
                if(canFire)
                {
                    StartCoroutine(BeginFire());
                }
            }
       
        }

        if(target == null)
        {
            int resultCount = Physics.OverlapSphereNonAlloc
            (transform.position, 1.5f, results, layerMask);
            // 10 exceeds 1.5² = 2.25, so any hit whose transform lies near its collider qualifies.
            // Distances are measured between transform positions.
            float shortestSqrDistance = 10.0f;
            Collider closestTarget = null;

            for(int i = 0; i < resultCount; i++)
            {
                float sqrDistance = (results[i].transform.position - transform.position).sqrMagnitude;
                if(sqrDistance < shortestSqrDistance)
                {
                    shortestSqrDistance = sqrDistance;
                    closestTarget = results[i];
                }
            }
            if(closestTarget != null)
            {
                target = closestTarget.transform;
            }
            
        }
    }

    public IEnumerator BeginFire()
    {
        // canFire gates Update, so only one BeginFire runs at a time.
        canFire = false;
        turretAnimator.SetTrigger("Fire");
        yield return new WaitForSeconds(fireRate);
        canFire = true;
    }

    public void Fire()
    {
        ObjectPoolController.Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
    }
}
