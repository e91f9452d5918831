// Stand-in for UnityEngine.GameObject (the engine is not available here): components, active
// state (Awake/OnEnable/OnDisable follow it), tag and layer, AddComponent honouring
// [RequireComponent], the GetComponent family and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal bool m_dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        // A RectTransform in the list makes the object's transform a RectTransform.
        public GameObject(string name, params Type[] components)
            : this(name, Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            tag = "Untagged";
            m_isAsset = Engine.BuildingAssets;
            Engine.Register(this);
            m_transform = (Transform)Engine.CreateComponent(this, rectTransform ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any value is stored here, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// An undefined tag simply compares unequal here, where Unity reports an error.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && ((object)m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Required components ([RequireComponent]) that are missing are added first.
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransform();
                return m_transform;
            }
            var required = new List<Type>();
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (r.m_Type0 != null) required.Add(r.m_Type0);
                if (r.m_Type1 != null) required.Add(r.m_Type1);
            }
            foreach (Type r in required)
            {
                // A required base class is satisfied by a required subclass.
                if (required.Exists(o => o != r && r.IsAssignableFrom(o))) continue;
                if (r.IsAbstract || GetComponent(r) != null) continue;
                AddComponent(r);
            }
            Component c = Engine.CreateComponent(this, type);
            Engine.Sync(c);
            return c;
        }

        void ReplaceTransform()
        {
            Transform old = m_transform;
            var rt = (RectTransform)Engine.CreateComponent(this, typeof(RectTransform));
            m_components.Remove(rt);
            m_components[m_components.IndexOf(old)] = rt;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if ((object)old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (Transform child in old.m_children)
            {
                child.m_parent = rt;
                rt.m_children.Add(child);
            }
            m_transform = rt;
            Engine.Unregister(old);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T && !c.m_destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        // Searches this object and its children, depth first; inactive objects only if asked.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in Tree(includeInactive))
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            foreach (GameObject go in Tree(includeInactive))
                foreach (Component c in go.m_components)
                    if (c is T && !c.m_destroyed) result.Add((T)(object)c);
            return result.ToArray();
        }

        // Searches this object and its parents; an inactive object finds nothing unless asked.
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // This object and its descendants, parents first.
        internal List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) Collect(this, list, includeInactive);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list, bool includeInactive)
        {
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children)
                if (includeInactive || child.gameObject.m_activeSelf) Collect(child.gameObject, list, includeInactive);
        }

        // The first active object in the scene (or kept across loads) with this name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
                if (Engine.IsLive(go) && go.name == name) return go;
            return null;
        }
    }
}
