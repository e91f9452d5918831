/*
 * Registry of sprites and prefabs filled from groups set in the inspector and looked up by each
 * asset's own name, ignoring case. The first Rsc to wake survives scene loads and fills the static
 * maps. Later copies destroy their GameObject without registering anything. Group names play no
 * part in lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ObjectGroup<T> where T : UnityEngine.Object
{
    public string name;

    public T[] objects;
}

[Serializable]
public class SpriteGroup : ObjectGroup<Sprite>
{
}

[Serializable]
public class PrefabGroup : ObjectGroup<GameObject>
{
}

public class Rsc : MonoBehaviour
{
    /// <summary>
    /// Because keys ignore case, "Enemy" and "enemy" are the same key.
    /// </summary>
    static Dictionary<string, Sprite> spriteMap = new Dictionary<string, Sprite>(
        StringComparer.OrdinalIgnoreCase
    );

    static Dictionary<string, GameObject> prefabMap = new Dictionary<string, GameObject>(
        StringComparer.OrdinalIgnoreCase
    );

    public static Rsc Inst { get; private set; }

    [SerializeField] SpriteGroup[] spriteGroups;
    [SerializeField] PrefabGroup[] prefabGroups;

    // ------------------------------------------------

    void Awake()
    {
        if (Inst == null)
        {
            DontDestroyOnLoad(gameObject);
            Inst = this;
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Init()
    {
        InitSub(spriteGroups, spriteMap);
        InitSub(prefabGroups, prefabMap);
    }

    void InitSub<T>(ObjectGroup<T>[] groups, Dictionary<string, T> map)
        where T : UnityEngine.Object
    {
        foreach (ObjectGroup<T> group in groups)
        {
            foreach (T obj in group.objects)
            {
                if (obj != null)
                {
                    string objName = obj.name;
                    
                    // The first object with a given name wins, even across different groups. Later
                    // ones are logged and left out.
                    if (!map.ContainsKey(objName))
                    {
                        map[objName] = obj;
                    }
                    else
                    {
                        debug.LogError("duplicate object : " + objName);
                    }
                }
            }
        }
    }

    static T Get<T>(Dictionary<string, T> map, string name)
        where T : UnityEngine.Object
    {
        // Unknown names give null, which PoolMgr treats as a failed lookup.
        if (map.ContainsKey(name))
        {
            return map[name];
        }
        return null;
    }

    public static Sprite GetSprite(string name)
    {
        return Get<Sprite>(spriteMap, name);
    }

    public static GameObject GetPrefab(string name)
    {
        return Get<GameObject>(prefabMap, name);
    }
}
