using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool for everything the board makes and drops many times a round: blocks, waves,
/// barriers, effects. Destroyed objects are sent OnFactoryDestroy, deactivated and kept under their
/// prefab's cache object; Instantiate hands them out again and OnEnable resets them. Initialize
/// makes this the pool the static calls use.
/// </summary>
public class Factory : MonoBehaviour
{
    private static Factory instance;

    private Dictionary<GameObject, GameObject> caches;          // prefab -> cache object
    private Dictionary<GameObject, Stack<GameObject>> pools;     // prefab -> inactive instances
    private Dictionary<GameObject, GameObject> prefabOf;         // instance -> its prefab
    private List<GameObject> live;                               // instances handed out

    public void Initialize()
    {
        instance = this;
        caches = new Dictionary<GameObject, GameObject>();
        pools = new Dictionary<GameObject, Stack<GameObject>>();
        prefabOf = new Dictionary<GameObject, GameObject>();
        live = new List<GameObject>();
    }

    public static new GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>
    /// A pooled instance is placed before it is activated, so its OnEnable sees the new transform.
    /// </summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject cache = GetCacheFromPrefab(prefab);
        Stack<GameObject> pool = instance.pools[prefab];
        GameObject obj;

        if (pool.Count > 0)
        {
            obj = pool.Pop();
            obj.transform.parent = cache.transform;
            obj.transform.position = position;
            obj.transform.rotation = rotation;
        }
        else
        {
            obj = Object.Instantiate(prefab, position, rotation);
            obj.transform.parent = cache.transform;
            instance.prefabOf[obj] = prefab;
        }

        obj.SetActive(true);
        instance.live.Add(obj);
        return obj;
    }

    /// <summary>
    /// Sends OnFactoryDestroy. A pooled object is deactivated and goes back to its pool, and a
    /// second call on it does nothing; one the factory did not make is destroyed for real, at the
    /// end of the frame as the engine destroys it.
    /// </summary>
    public static new void Destroy(GameObject obj)
    {
        GameObject prefab;
        bool pooled = instance.prefabOf.TryGetValue(obj, out prefab);
        if (pooled ? !instance.live.Contains(obj) : !obj.activeSelf)
            return;

        obj.SendMessage("OnFactoryDestroy", SendMessageOptions.DontRequireReceiver);

        if (!pooled)
        {
            Object.Destroy(obj);
            return;
        }

        obj.SetActive(false);
        instance.live.Remove(obj);
        obj.transform.parent = instance.caches[prefab].transform;
        instance.pools[prefab].Push(obj);
    }

    /// <summary>
    /// Returns every object handed out to its pool.
    /// </summary>
    public static void DestroyAll()
    {
        foreach (GameObject obj in instance.live.ToArray())
            Destroy(obj);
    }

    /// <summary>
    /// The object the prefab's instances sit under, made on first use as a child of the factory.
    /// </summary>
    public static GameObject GetCacheFromPrefab(GameObject prefab)
    {
        GameObject cache;
        if (!instance.caches.TryGetValue(prefab, out cache))
        {
            cache = new GameObject(prefab.name + " Cache");
            cache.transform.parent = instance.transform;
            instance.caches[prefab] = cache;
            instance.pools[prefab] = new Stack<GameObject>();
        }
        return cache;
    }
}
