// Stand-in for the EZ Object Pools asset (EZObjectPools.EZObjectPool): a pool of inactive clones of a
// template. A clone is free while it is inactive; the game hands it back with SetActive(false).
using System.Collections.Generic;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        private GameObject mTemplate;
        private int mSize;
        private bool mAutoResize;
        private readonly List<GameObject> mObjects = new List<GameObject>();

        // A new object named poolName holds the pool; with instantiateImmediate it is filled with size
        // inactive clones at once. shared (pools shared by name) is taken but not used: PoolMgr keeps
        // one pool per name itself.
        public static EZObjectPool CreateObjectPool(GameObject template, string poolName, int size, bool autoResize,
            bool instantiateImmediate, bool shared)
        {
            GameObject holder = new GameObject(poolName);
            EZObjectPool pool = holder.AddComponent<EZObjectPool>();
            pool.mTemplate = template;
            pool.mSize = size;
            pool.mAutoResize = autoResize;
            if (instantiateImmediate)
            {
                for (int i = 0; i < size; i++)
                {
                    pool.AddClone();
                }
            }
            return pool;
        }

        // Gives a free clone placed at pos/rot and activated; makes a new one when none is free and the
        // pool may grow (autoResize, or fewer clones than its size). False (obj null) when full.
        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            mObjects.RemoveAll(o => o == null);
            obj = mObjects.Find(o => !o.activeSelf);
            if (obj == null && (mAutoResize || mObjects.Count < mSize))
            {
                obj = AddClone();
            }
            if (obj == null)
            {
                return false;
            }
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return true;
        }

        // Destroys every clone of the pool.
        public void ClearPool()
        {
            foreach (GameObject o in mObjects)
            {
                if (o != null)
                {
                    Destroy(o);
                }
            }
            mObjects.Clear();
        }

        private GameObject AddClone()
        {
            GameObject clone = Instantiate(mTemplate);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            mObjects.Add(clone);
            return clone;
        }
    }
}
