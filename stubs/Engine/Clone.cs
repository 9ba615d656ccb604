// Stand-in for Unity's Object.Instantiate: copies a GameObject hierarchy with its components'
// fields; references that point inside the original point at the copy's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Engine
{
    static class Clone
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static UnityEngine.Object Copy(UnityEngine.Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var plain = (UnityEngine.Object)memberwise.Invoke(original, null);
                plain.destroyed = false;
                return plain;
            }
            var map = new Dictionary<object, object>();
            GameObject copy;
            Host.layoutDepth++;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { Host.layoutDepth--; }
            if (Host.layoutDepth == 0 && copy.activeInHierarchy) Host.ActiveChanged(copy, true);
            return (UnityEngine.Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""), source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag, layer = source.layer, activeField = source.activeField
            };
            map[source] = go;
            Transform t = go.transform, s = source.transform;
            t.localPos = s.localPos; t.localRot = s.localRot; t.localScl = s.localScl;
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            map[s] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Every field is copied here and remapped later, private and non-serialized ones
                // included. Unity's Instantiate carries over only serialized fields.
                var copy = (Component)memberwise.Invoke(c, null);
                copy.gameObject = go;
                if (copy is Behaviour b) { b.awoken = false; b.started = false; }
                if (copy is MonoBehaviour mb)
                {
                    mb.coroutines = new List<UnityEngine.Coroutine>();
                    mb.invokes = new List<(string, float, float)>();
                }
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children.ToList())
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c), n = Value(v, map);
                    if (!ReferenceEquals(v, n)) f.SetValue(c, n);
                }
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case UnityEngine.Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Array a when !a.GetType().GetElementType().IsValueType:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Value(na.GetValue(i), map), i);
                    return na;
                case Array a: return a.Clone();
                case IList list when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) nl.Add(Value(item, map));
                    return nl;
                case IDictionary d:
                    var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry entry in d) nd[entry.Key] = entry.Value;
                    return nd;
                case UnityEventBase e: return e.Copy(d => Value(d, map));
                // A delegate aimed inside the copied tree is re-aimed at the copy. Unity does not
                // serialize delegate fields, so Instantiate carries none over.
                case Delegate d when d.Target != null && map.TryGetValue(d.Target, out object target):
                    return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                default: return v;
            }
        }
    }
}
