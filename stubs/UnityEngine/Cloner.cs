// Stand-in for the Unity engine: Instantiate's copying of a GameObject hierarchy (references inside it remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, Vector3 pos, Quaternion rot, bool setPose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {   // an asset (e.g. a ScriptableObject): a plain field copy
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var ctx = Engine.BeginBuild(Engine.BuildingScene ?? SceneManager.Active, false);
            GameObject root;
            try
            {
                var pairs = new List<(Component src, Component dst)>();
                root = CopyTree(srcRoot, map, pairs);
                foreach (var (src, dst) in pairs)
                {
                    if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
                    CopyFields(src, dst, src.GetType(), map);
                }
                root.name = srcRoot.name + "(Clone)";
                var t = root.transform;
                // When a parent is given, pos and rot are ignored and the copied local pose is
                // kept; Unity's Instantiate with a position, rotation and parent places the clone
                // at that world position and rotation under the parent.
                if (parent != null) t.SetParent(parent, false);
                else if (setPose) { t.lpos = pos; t.lrot = rot.Normalized(); }
                else { t.lpos = srcRoot.transform.position; t.lrot = srcRoot.transform.rotation; }
            }
            finally { Engine.EndBuild(ctx); }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.SetActive(src.activeSelf);
            map[src] = go;
            var st = src.transform;
            if (st is RectTransform) go.AddComponent<RectTransform>();
            var t = go.transform;
            t.lpos = st.lpos; t.lrot = st.lrot; t.lscale = st.lscale;
            map[st] = t;
            for (int i = 1; i < src.components.Count; i++)
            {
                var sc = src.components[i];
                var dc = go.AddComponent(sc.GetType());
                map[sc] = dc;
                pairs.Add((sc, dc));
            }
            foreach (var ch in st.children)
            {
                var cc = CopyTree(ch.gameObject, map, pairs);
                cc.transform._parent = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        // Copies the instance fields declared below the engine's own base classes.
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            // Every instance field is copied, including private fields without SerializeField and
            // fields marked NonSerialized; Unity's Instantiate copies only serialized fields and
            // leaves the others as the new component starts them.
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate) return v;
            if (type.IsValueType)
            {   // v is a fresh box: fill its reference fields with copies
                foreach (var f in type.GetFields(Fields))
                    if (!f.FieldType.IsPrimitive) f.SetValue(v, CopyValue(f.GetValue(v), map));
                return v;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object n;
                try { n = Activator.CreateInstance(type, true); } catch (MissingMethodException) { return v; }
                map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            // An object of a class not marked Serializable ends up shared by the original and the
            // copy; Unity does not serialize such fields, so its clone does not get the original's
            // object.
            return v;
        }
    }
}
