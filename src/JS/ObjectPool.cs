/*
 * Keeps inactive prefab instances under this object and hands them out on request, creating
 * another when none is left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JS
{
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField]
        GameObject prefab;

        [SerializeField]
        int numberInPool;

        Transform tr;

        List<GameObject> pool = new List<GameObject>();

        void Awake()
        {
            tr = GetComponent<Transform>();

            // numberInPool instances are created up front during Awake.
            for(int i=0;i<numberInPool;i++)
            {
                AddToPool();
            }
        }

        void AddToPool()
        {
            GameObject obj = Instantiate(prefab);
            pool.Add(obj);
			obj.transform.SetParent(tr);
            obj.SetActive(false);
        }

        public GameObject Get()
        {
            if(pool.Count == 0)
            {
                AddToPool();
            }

            // The oldest pooled object is taken first, moved to the scene root and activated.
            GameObject getObj = pool[0];
            pool.RemoveAt(0);
            getObj.transform.SetParent(null);
            getObj.SetActive(true);
            return getObj;
        }

        public void Return(GameObject obj)
        {
            // Returned objects go to the end of the list, parented back here and deactivated.
            pool.Add(obj);
			obj.transform.SetParent(tr);
            obj.SetActive(false);
        }
    }
}
