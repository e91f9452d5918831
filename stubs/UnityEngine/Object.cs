// Stand-in for UnityEngine.Object (the engine is not available here): names, "a destroyed object
// equals null", Instantiate (clones a whole hierarchy and re-points references inside it),
// Destroy, DontDestroyOnLoad and FindObjectOfType(s) over the live (non-asset, active) objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name = string.Empty;
        internal bool m_destroyed;

        // A component's name is its GameObject's name, as in the engine.
        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        // Without a delay the object goes at the end of the current frame (at once outside a frame).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        // Marks the root of the object's hierarchy to survive scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if ((object)go == null) return;
            Transform root = go.transform;
            while ((object)root.m_parent != null) root = root.m_parent;
            root.gameObject.m_dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Engine.FindLive(type))
                return found;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindLive(type)).ToArray(); }

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            if (other == null) return m_destroyed;
            Object o = other as Object;
            return (object)o != null && this == o;
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    // Instantiate: builds the clone hierarchy first (new GameObjects, components made with their
    // constructors), then copies the serialized fields, re-pointing references to objects inside
    // the cloned hierarchy at their clones. Messages wait until the whole clone exists.
    //
    // Fields copied: for project classes the serialized ones (public or [SerializeField]; not
    // static, readonly or [NonSerialized]; of a type the engine would serialize); for the stand-ins'
    // own classes (this assembly) every instance field that is not [NonSerialized].
    // Values: references to objects inside the hierarchy go to their clones (also in arrays,
    // List<T>, Dictionary<K,V> and delegates' targets); arrays, lists, dictionaries, structs,
    // [Serializable] classes and UnityEvents are copied; other class values are shared.
    static class Cloner
    {
        static readonly Assembly StandIns = typeof(Object).Assembly;
        static readonly Dictionary<Type, bool> PlainStructs = new Dictionary<Type, bool>();

        internal static Object Clone(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component) source = ((Component)original).gameObject;
            if ((object)source == null)
            {
                // Anything that is neither a GameObject nor a Component is copied with
                // MemberwiseClone, so all fields come across, serialized or not, and arrays and
                // lists are shared with the original. Unity instead builds a new instance from the
                // serialized data alone and also adds "(Clone)" to its name.
                Object copy = original.ShallowCopy();
                copy.m_destroyed = false;
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.SuspendMessages++;
            try
            {
                root = CloneTree(source, null, map, pairs);
                root.transform.localPosition = source.transform.position;
                var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                foreach (var pair in pairs)
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, copies);
            }
            finally
            {
                Engine.SuspendMessages--;
            }
            Engine.SyncTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = source.transform;
            // The clone keeps the source's name as it is, here and for each child; Unity adds
            // "(Clone)" to the name of the root object it returns.
            var go = new GameObject(source.name, st is RectTransform);
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;

            Transform t = go.transform;
            map[st] = t;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (st is RectTransform)
            {
                ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
                ((RectTransform)t).pivot = ((RectTransform)st).pivot;
            }
            if ((object)parent != null)
            {
                t.m_parent = parent.transform;
                parent.transform.m_children.Add(t);
            }

            foreach (Component c in source.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                Component clone = Engine.CreateComponent(go, c.GetType());
                if (c is Behaviour) ((Behaviour)clone).m_enabled = ((Behaviour)c).m_enabled;
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
            }
            foreach (Transform child in st.m_children.ToArray())
                CloneTree(child.gameObject, go, map, pairs);
            return go;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)
                || t == typeof(object) || t == typeof(ValueType);
        }

        // Copies the fields declared on t and its bases (below the core classes) from src to dst.
        static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map,
            Dictionary<object, object> copies)
        {
            for (; t != null && !IsCore(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == StandIns;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!standIn)
                    {
                        if (f.IsInitOnly) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, copies));
                }
            }
        }

        // The kinds of field types the engine serializes.
        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == StandIns) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            // A null stays null here, even in a field of a [Serializable] class type. Unity's
            // serializer fills such a field with a new default instance when it clones.
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object clone;
                return map.TryGetValue(o, out clone) ? clone : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate) return Repoint((Delegate)v, map);
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, t, map, copies);
                return box;
            }

            object done;
            // A value reached twice gets one shared copy here, which also keeps cycles from
            // recursing forever. Unity stores [Serializable] class values inline, so two fields
            // holding one instance end up with two separate copies in the clone.
            if (copies.TryGetValue(v, out done)) return done;
            if (v is Array)
            {
                var a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                copies[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, copies), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                copies[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, copies));
                return nl;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                copies[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[CopyValue(e.Key, map, copies)] = CopyValue(e.Value, map, copies);
                return nd;
            }
            if (IsSerializable(t) && (t.Assembly != StandIns || t.IsDefined(typeof(SerializableAttribute), false) || v is Events.UnityEventBase))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                copies[v] = n;
                CopyFields(v, n, t, map, copies);
                return n;
            }
            return v;
        }

        // A struct whose fields are all numbers/enums/bools (or such structs): copied as is.
        static bool IsPlainStruct(Type t)
        {
            bool plain;
            if (PlainStructs.TryGetValue(t, out plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != t && IsPlainStruct(ft)))) { plain = false; break; }
            }
            PlainStructs[t] = plain;
            return plain;
        }

        // Listeners bound to an object inside the cloned hierarchy are bound to its clone.
        static Delegate Repoint(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                Object target = one.Target as Object;
                Object clone;
                if ((object)target != null && map.TryGetValue(target, out clone))
                    result = Delegate.Combine(result, Delegate.CreateDelegate(d.GetType(), clone, one.Method));
                else
                    result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
