using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    // Does the inspector's part for the references a scene leaves to art and layout: every
    // serialized field (public or [SerializeField], on the component's class and its bases, not
    // static or [NonSerialized]) of a UnityEngine.Object type that is still null gets
    //   - the shared object of exactly that type, when the caller names one (the scene's
    //     PopupManager, the popups several views open);
    //   - otherwise a blank placeholder named after the field: a child GameObject (a component
    //     type: the child carries it, filled the same way; a Transform: the child's transform),
    //     or a blank asset (Sprite, Font, Material, AudioClip, ...).
    // A null array or list of objects becomes empty, as the engine loads it; the scene builder
    // sets the ones the code indexes.
    public static class Placeholders
    {
        // Placeholders inside placeholders stop here (a field of its owner's own type, cycles).
        const int MaxDepth = 6;

        // Fills the component's null references.
        public static void Fill(Component owner, IDictionary<Type, UnityEngine.Object> shared = null)
        {
            Fill(owner, shared, 0);
        }

        // Fills every component of the object (the ones [RequireComponent] brought too).
        public static void FillObject(GameObject go, IDictionary<Type, UnityEngine.Object> shared = null)
        {
            FillObject(go, shared, 0);
        }

        // Fills every component of the object and of everything under it.
        public static void FillTree(GameObject root, IDictionary<Type, UnityEngine.Object> shared = null)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (!(c is Transform)) Fill(c, shared, 0);
            }
        }

        // A new child object named name carrying T (a RectTransform under a RectTransform or for a
        // UI type), not yet filled.
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            return (T)Child(parent, name, typeof(T));
        }

        // A new empty child object (a RectTransform under a RectTransform; a root object if no parent).
        public static GameObject ChildObject(Transform parent, string name)
        {
            bool rect = parent == null || parent is RectTransform;
            GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static Component Child(Transform parent, string name, Type type)
        {
            GameObject go = ChildObject(parent, name);
            if (!(go.transform is RectTransform) && typeof(UIBehaviour).IsAssignableFrom(type))
            {
                go.AddComponent<RectTransform>();
            }
            Component c = go.AddComponent(type);
            // A button, toggle or slider shows an Image, as the engine's default ones do.
            if (c is Selectable && go.GetComponent<Image>() == null) go.AddComponent<Image>();
            return c;
        }

        static void FillObject(GameObject go, IDictionary<Type, UnityEngine.Object> shared, int depth)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                if ((object)c.gameObject == go && !(c is Transform)) Fill(c, shared, depth);
            }
        }

        static void Fill(Component owner, IDictionary<Type, UnityEngine.Object> shared, int depth)
        {
            foreach (FieldInfo field in SerializedReferences(owner.GetType()))
            {
                if ((object)field.GetValue(owner) != null) continue;
                object value = Placeholder(owner, field, shared, depth);
                if (value != null) field.SetValue(owner, value);
            }
        }

        // The serialized fields of the type and its bases that hold objects or lists of them.
        internal static IEnumerable<FieldInfo> SerializedReferences(Type type)
        {
            Assembly engine = typeof(UnityEngine.Object).Assembly;
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && ObjectElements(f.FieldType) == null) continue;
                    yield return f;
                }
            }
        }

        // The element type of an array or List<T> of objects; null for any other type.
        static Type ObjectElements(Type type)
        {
            Type element = null;
            if (type.IsArray) element = type.GetElementType();
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) element = type.GetGenericArguments()[0];
            return element != null && typeof(UnityEngine.Object).IsAssignableFrom(element) ? element : null;
        }

        static object Placeholder(Component owner, FieldInfo field, IDictionary<Type, UnityEngine.Object> shared, int depth)
        {
            Type type = field.FieldType;
            // The engine never leaves a serialized array or list null: it is empty.
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (ObjectElements(type) != null) return Activator.CreateInstance(type);
            UnityEngine.Object sharedObject;
            if (shared != null && shared.TryGetValue(type, out sharedObject)) return sharedObject;

            if (type == typeof(GameObject)) return ChildObject(owner.transform, field.Name);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                GameObject go = ChildObject(owner.transform, field.Name);
                if (type == typeof(RectTransform)) go.AddComponent<RectTransform>();
                return go.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.ContainsGenericParameters || depth >= MaxDepth) return null;
                Component c = Child(owner.transform, field.Name, type);
                FillObject(c.gameObject, shared, depth + 1);
                return c;
            }
            if (type == typeof(Sprite)) return new Sprite(field.Name, new Rect(0f, 0f, 100f, 100f));
            ConstructorInfo named = type.GetConstructor(new[] { typeof(string) });
            if (named != null && !type.IsAbstract) return named.Invoke(new object[] { field.Name });
            return null;
        }
    }
}
