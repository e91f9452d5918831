// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (the engine is not available here):
// a component belongs to one GameObject and forwards name, tag and the GetComponent family to it.
// Every component (not only MonoBehaviours) receives the engine messages (Awake, OnEnable, Start,
// Update, ...) when its class has a method of that name, so stand-in components can use them too.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;          // Awake has been called
        internal bool m_enableNotified;  // OnEnable has been called and OnDisable not since
        internal bool m_started;         // Start has been called

        public Transform transform { get { return (object)m_gameObject == null ? null : m_gameObject.transform; } }

        public GameObject gameObject { get { return m_gameObject; } }

        internal override string GetName() { return (object)m_gameObject == null ? base.GetName() : m_gameObject.name; }

        internal override void SetName(string value)
        {
            if ((object)m_gameObject == null) base.SetName(value);
            else m_gameObject.name = value;
        }

        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        // Toggling calls OnEnable/OnDisable (when the object is active).
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if ((object)m_gameObject != null) Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && (object)m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }
}
