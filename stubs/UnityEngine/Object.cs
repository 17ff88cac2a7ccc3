// Stand-in for Unity's UnityEngine.Object: names, Unity's "fake null", Destroy, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality follows Unity's fake null: a destroyed object equals null and converts to false.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        /// <summary>
        /// A plain asset is marked destroyed at once, so it equals null immediately; Unity destroys
        /// objects at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Transform t) t.gameObject.DestroyHierarchy();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is Component c)
            {
                Dictionary<Object, Object> map = Cloner.Clone(c.gameObject);
                return (T)map[c];
            }
            // Anything that is neither a Component nor a GameObject fails this cast, while Unity
            // can clone any Object.
            return (T)Cloner.Clone((GameObject)(Object)original)[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.ActiveComponents().OfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.ActiveComponents().OfType<T>().ToArray();
        }
    }

    // Instantiate: copies a hierarchy with its components' serialized fields and re-points references
    // inside it to the copies.
    static class Cloner
    {
        public static Dictionary<Object, Object> Clone(GameObject root)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObject(root, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.Activate();
            return map;
        }

        static GameObject CopyObject(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name; Unity appends "(Clone)".
            var go = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelfField = from.activeSelf;
            go.tag = from.tag;
            go.building = true;
            map[from] = go;
            map[from.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = from.transform.localPosition;
            t.localRotation = from.transform.localRotation;
            t.localScale = from.transform.localScale;
            if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)from.transform).sizeDelta;
            if (parent != null) t.SetParent(parent, false);
            foreach (Component c in from.components)
            {
                if (c is Transform) continue;
                var added = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(added);
                map[c] = added;
            }
            foreach (Transform child in from.transform.children.ToArray()) CopyObject(child.gameObject, t, map);
            go.building = false;
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Remap(item, map));
                return result;
            }
            // Other reference values are shared with the original, whereas Unity gives the clone
            // independent copies of serialized class instances.
            return value;
        }
    }
}
