/*
 * Keeps one static pool per name, shared by every PoolMgr, and each PoolMgr's Awake empties and
 * forgets all of them. Pools are built from prefabs that Rsc finds by name, either ahead of time
 * through AddPool and AddEnemyPools or on the first Get for a name. Rsc must have registered its
 * prefabs before any pool is asked for by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolMgr : MonoBehaviour
{

    /// <summary>
    /// Unlike Rsc's maps, this uses the default case-sensitive comparer, so "Slime" and "slime" get
    /// two pools built from the same prefab.
    /// </summary>
    static Dictionary<string, EZObjectPools.EZObjectPool> pools = new Dictionary<string, EZObjectPools.EZObjectPool>();

    void Awake()
    {
        Init();
    }

    // ------------------------------------------------------------

    void Init()
    {
        // Each pool is cleared before its entry is dropped.
        foreach (var p in pools.Values)
        {
            p.ClearPool();
        }

        pools.Clear();
    }

    static EZObjectPools.EZObjectPool CreatePool(GameObject prefab, string poolName, int poolSize)
    {
        // An existing pool is reused and poolSize is ignored: if Get("Bullet") already made a pool
        // of 1, a later AddPool("Bullet", 10) returns that same pool.
        if (!pools.ContainsKey(poolName) || pools[poolName] == null)
        {
            EZObjectPools.EZObjectPool pool = EZObjectPools.EZObjectPool.CreateObjectPool(prefab, poolName, poolSize, true, true, true);
            pools[poolName] = pool;
        }

        return pools[poolName];
    }

    // ------------------------------------------------------------

    public static bool AddPool(string prefabName, int poolSize = 1)
    {
        // Returns false when Rsc has no prefab with this name.
        GameObject prefab = Rsc.GetPrefab(prefabName);
        if (prefab != null)
        {
            return AddPool(prefab, prefabName, poolSize);
        }

        return false;
    }

    public static bool AddPool(GameObject prefab, string poolName, int poolSize = 1)
    {
        EZObjectPools.EZObjectPool pool = CreatePool(prefab, poolName, poolSize);
        return pool != null;
    }

    public static void AddEnemyPools(HashSet<EnemyId> enemySet, int poolSize = 1)
    {
        foreach (EnemyId id in enemySet)
        {
            // The enum member's name serves as both pool name and prefab name, and enemies with no
            // matching prefab are skipped without notice.
            string poolName = id.ToString();

            GameObject prefab = Rsc.GetPrefab(poolName);
            if (prefab != null)
            {
                CreatePool(prefab, poolName, poolSize);
            }
        }
    }

    // ------------------------------------------------------------

    public static GameObject Get(string poolName, int poolSize = 1)
    {
        return Get(poolName, Vector2.zero, null, poolSize);
    }

    public static GameObject Get(string poolName, Vector2 pos, Transform parent = null, int poolSize = 1)
    {
        if (!pools.ContainsKey(poolName) || pools[poolName] == null)
        {
            GameObject prefab = Rsc.GetPrefab(poolName);
            if (prefab != null)
            {
                if (!AddPool(prefab, poolName, poolSize))
                    return null;
            }
            else
            {
                return null;
            }
        }

        GameObject go;
        // Objects spawn with identity rotation, and go can come back null, which callers must
        // handle.
        pools[poolName].TryGetNextObject(pos, Quaternion.identity, out go);

        if (go != null && parent != null)
        {
            // SetParent keeps world position by default, so pos stays the world position.
            go.transform.SetParent(parent);
        }

        return go;
    }

}
