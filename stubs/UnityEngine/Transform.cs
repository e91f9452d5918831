// Stand-in for UnityEngine.Transform and RectTransform (the engine is not available here): the
// object hierarchy and plain positions. World position = parent's world position + local position
// (parent rotation and scale do not move children here); rotation is kept as given.
// A RectTransform's anchors sit at its parent's pivot: anchoredPosition is the local x/y, and its
// rect is its sizeDelta around its pivot (default the middle).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = (object)m_parent == null ? value : value - m_parent.position; }
        }

        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

        public Quaternion rotation { get { return m_localRotation; } set { m_localRotation = value; } }

        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        // worldPositionStays keeps the world position; otherwise the local position is kept.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent)) return;
            for (Transform p = parent; (object)p != null; p = p.m_parent)
                if (ReferenceEquals(p, this)) throw new InvalidOperationException("A transform cannot be its own ancestor.");
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if ((object)parent != null) parent.m_children.Add(this);
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) Engine.SyncTree(gameObject);
        }

        public void SetAsLastSibling()
        {
            if ((object)m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // The upper right corner relative to the anchors; setting it keeps the lower left corner.
        public Vector2 offsetMax
        {
            get
            {
                Vector2 p = anchoredPosition, s = sizeDelta;
                return new Vector2(p.x + s.x * (1f - pivot.x), p.y + s.y * (1f - pivot.y));
            }
            set
            {
                Vector2 p = anchoredPosition, s = sizeDelta;
                var min = new Vector2(p.x - s.x * pivot.x, p.y - s.y * pivot.y);
                var size = new Vector2(value.x - min.x, value.y - min.y);
                sizeDelta = size;
                anchoredPosition = new Vector2(min.x + size.x * pivot.x, min.y + size.y * pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 s = sizeDelta;
                return new Rect(-s.x * pivot.x, -s.y * pivot.y, s.x, s.y);
            }
        }

        // Lower left, upper left, upper right, lower right, in local space.
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
        }
    }
}
