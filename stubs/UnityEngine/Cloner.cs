// Stand-in for the copy that UnityEngine.Object.Instantiate makes: a GameObject tree with its components' serialized field values, references inside the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? pose)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            EngineLoop.deferDepth++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            }
            finally { EngineLoop.deferDepth--; }
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            if (parent != null)
            {
                t.SetParentSilently(parent);
                if (pose.HasValue) { t.position = pose.Value.pos; t.rotation = pose.Value.rot; }
                else if (worldSpace) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            else if (pose.HasValue) { t.localPosition = pose.Value.pos; t.localRotation = pose.Value.rot; }
            else { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
            EngineLoop.ActiveChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                if (c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children.ToArray())
            {
                if (child.gameObject.destroyed) continue;
                CloneTree(child.gameObject, map).transform.SetParentSilently(dt);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == EngineAssembly;
                foreach (var f in type.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                    if (!engine && (f.IsInitOnly || !IsSerialized(f))) continue;
                    var v = f.GetValue(src);
                    if (Convert(v, f.FieldType, map, engine, 0, out var nv)) f.SetValue(dst, nv);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsStatic;

        static bool Convert(object v, Type declared, Dictionary<Object, Object> map, bool engine, int depth, out object result)
        {
            result = v;
            // A null field stays null in the copy; Unity's serializer has no null for plain
            // serializable classes, so its copy of such a field holds a new default instance.
            if (v == null) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            var t = v.GetType();
            // Structs are copied as they are, so an Object reference inside a serializable struct
            // still points into the original tree; Unity remaps it like any other serialized
            // reference.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
            // Values nested deeper than this are not copied: a field is left as the new instance
            // has it, and an array or list element keeps the original reference. Unity's
            // serialization depth limit is ten levels, not this one.
            if (depth > 5) return false;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { Convert(arr.GetValue(i), t.GetElementType(), map, engine, depth + 1, out var e); na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { Convert(item, t.GetGenericArguments()[0], map, engine, depth + 1, out var e); nl.Add(e); }
                result = nl; return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(t);
                for (var type = t; type != null && type != typeof(object); type = type.BaseType)
                    foreach (var f in type.GetFields(Fields))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral && (type.Assembly == EngineAssembly || IsSerialized(f))
                            && Convert(f.GetValue(v), f.FieldType, map, engine, depth + 1, out var fv)) f.SetValue(copy, fv);
                result = copy; return true;
            }
            return false;
        }
    }
}
