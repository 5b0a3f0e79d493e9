/*
 * Plays a short explosion effect as a coroutine Start. It sets the first material and plays the
 * sound, then waits one frame. Next it calls Explode on each IExplodable collider within radius on
 * layerMask. It then steps through the other two materials a few frames apart and removes the
 * object through ObjectPoolController.Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    /// <summary>
    /// This array is static, so all explosions share it. Its size of 5 limits each query to five
    /// colliders; any extra overlaps are not reported.
    /// </summary>
    private static Collider[] results = new Collider[5];
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private float radius = 0.77f;
    [SerializeField] MeshRenderer meshRenderer;
    [SerializeField] private Material[] materials;
    int currentMaterial = 0;

    IEnumerator Start()
    {
        meshRenderer.sharedMaterial = materials[0];
        AudioController.Play("Explosion");
        yield return null;
        int resultCount = Physics.OverlapSphereNonAlloc(transform.position, radius, results, layerMask);
        for (int i = 0; i < resultCount; i++)
        {
            var collider = results[i];
            var explodable = collider.GetComponent<IExplodable>();
            if (explodable != null)
            {
                explodable.Explode();
            }
        }
        // The material frames are two frames for the first material after the query, then three
        // for the second and three for the third.
        yield return null;
        yield return null;
        meshRenderer.sharedMaterial = materials[1];
        yield return null;
        yield return null;
        yield return null;
        meshRenderer.sharedMaterial = materials[2];
        yield return null;
        yield return null;
        yield return null;
        ObjectPoolController.Destroy(gameObject);
    }
}
