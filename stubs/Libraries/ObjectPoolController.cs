// Stand-in for the pooling library's ObjectPoolController: Instantiate reuses an inactive instance
// of the prefab, else clones it; a reused one gets Awake, OnEnable and Start again like a new one.
// Destroy deactivates the instance and keeps it for reuse.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ObjectPoolController
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pooled = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (pooled.TryGetValue(prefab, out Stack<GameObject> instances))
        {
            while (instances.Count > 0)
            {
                GameObject instance = instances.Pop();
                if (instance)
                {
                    instance.transform.position = position;
                    instance.transform.rotation = rotation;
                    foreach (MonoBehaviour behaviour in instance.Subtree().SelectMany(go => go.components).OfType<MonoBehaviour>())
                    {
                        behaviour.awoken = false;
                        behaviour.started = false;
                    }
                    instance.SetActive(true);
                    return instance;
                }
            }
        }
        GameObject clone = Object.Instantiate(prefab, position, rotation);
        prefabs[clone] = prefab;
        return clone;
    }

    public static void Destroy(GameObject instance)
    {
        if (!instance.activeSelf)
        {
            return;
        }
        instance.SetActive(false);
        if (prefabs.TryGetValue(instance, out GameObject prefab))
        {
            if (!pooled.TryGetValue(prefab, out Stack<GameObject> instances))
            {
                pooled[prefab] = instances = new Stack<GameObject>();
            }
            instances.Push(instance);
        }
    }
}
