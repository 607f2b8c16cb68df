// Stand-in for Unity: base object with Unity's null semantics, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Takes effect at once: a component leaves its GameObject, a GameObject leaves the scene.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Unity defers Destroy until after the current frame's update; this stub applies it
            // before returning.
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Component c)
            {
                // A Transform is skipped silently here; Unity also refuses to destroy one but logs
                // an error.
                if (c is Transform) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (Object o in map.Values)
            {
                if (o is Component comp && !(o is Transform)) Repoint(comp, map);
            }
            copy.AwakeTree();
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is Component c ? c.transform : ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            // Every copy keeps its source's name, while Unity appends "(Clone)" to the
            // instantiated root's name.
            var copy = new GameObject(src.name);
            copy.activeSelf = src.activeSelf;
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.rotation = src.transform.rotation;
            ((RectTransform)copy.transform).rect = ((RectTransform)src.transform).rect;
            foreach (Component comp in src.components)
            {
                if (comp is Transform) continue;
                var clone = (Component)comp.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour mb) mb.ResetLifecycle();
                copy.components.Add(clone);
                map[comp] = clone;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void Repoint(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(comp);
                    // Event fields are replaced by new empty events, so no listener survives the
                    // copy; Unity keeps serialized persistent listeners and drops only runtime
                    // ones.
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(comp, mapped);
                    else if (value is UnityEventBase) f.SetValue(comp, Activator.CreateInstance(value.GetType()));
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        var newList = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) newList.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        f.SetValue(comp, newList);
                    }
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
