// Stand-in for Unity's serializer as Instantiate and the inspector use it: deep copies of
// GameObject hierarchies (references into the copied hierarchy point at the copies), the
// public/[SerializeField] field rule for scripts, and the "never null" serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Stub = typeof(Object).Assembly;

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<(Component src, Component dst)>();
            GameObject root = CloneObject(source, map, pairs);
            foreach (var (src, dst) in pairs)
            {
                CopyFields(src, dst, map);
                FillSerializedFields(dst);
            }
            return root;
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.rotation = src.transform.rotation;
            dst.transform.localScale = src.transform.localScale;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || !Object.Alive(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
                CloneObject(child.gameObject, map, pairs).transform.SetParent(dst.transform, false);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool builtin = t.Assembly == Stub;
                foreach (var f in t.GetFields(Fields))
                {
                    if (!builtin && !IsSerialized(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyPlain(object src, Dictionary<object, object> map)
        {
            var dst = RuntimeHelpers.GetUninitializedObject(src.GetType());
            // The source is mapped to its copy before the fields are copied, so fields that shared
            // one plain object share one copy afterwards; Unity's serializer writes a plain
            // [Serializable] class inline per field, so such sharing is lost after Instantiate
            // unless [SerializeReference] is used.
            map[src] = dst;
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
            return dst;
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            var type = v.GetType();
            if (v is Object || type.IsPrimitive || type.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var inv in d.GetInvocationList())
                {
                    var target = inv.Target == null ? null : CloneValue(inv.Target, map);
                    result = Delegate.Combine(result, target == null ? inv : Delegate.CreateDelegate(d.GetType(), target, inv.Method));
                }
                return result;
            }
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var item in (IList)v) list.Add(CloneValue(item, map));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)Activator.CreateInstance(type);
                map[v] = dict;
                foreach (DictionaryEntry e in (IDictionary)v) dict[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
                return dict;
            }
            if (type.IsValueType)
            {
                if (!HasReferences(type)) return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                foreach (var f in type.GetFields(Fields)) f.SetValue(boxed, CloneValue(f.GetValue(v), map));
                return boxed;
            }
            bool copyable = type.IsSerializable || type.Assembly == Stub || type.IsDefined(typeof(CompilerGeneratedAttribute), false);
            return copyable ? CopyPlain(v, map) : v;
        }

        static readonly Dictionary<Type, bool> refCache = new Dictionary<Type, bool>();
        static bool HasReferences(Type t)
        {
            if (refCache.TryGetValue(t, out var r)) return r;
            refCache[t] = false;
            r = t.GetFields(Fields).Any(f => !f.FieldType.IsValueType || (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && HasReferences(f.FieldType)));
            return refCache[t] = r;
        }

        // ---------------- the serializer's field rule ----------------

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return IsElement(t);
        }

        static bool IsElement(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsValueType && t.Assembly == Stub) ||
            (t.IsSerializable && !t.IsArray && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);

        /// <summary>Serialized strings, arrays, lists and [Serializable] classes of a script are never null.</summary>
        internal static void FillSerializedFields(Component c)
        {
            for (var t = c.GetType(); t != null && t.Assembly != Stub; t = t.BaseType) Fill(c, t, 0);
        }

        static void Fill(object obj, Type t, int depth)
        {
            // Stops filling nested [Serializable] classes past depth 7, while Unity's serializer
            // goes ten levels deep before it stops with a depth-limit warning.
            if (depth > 7) return;
            foreach (var f in t.GetFields(Fields))
            {
                if (!IsSerialized(f)) continue;
                var ft = f.FieldType;
                var value = f.GetValue(obj);
                if (value == null)
                {
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType) value = Activator.CreateInstance(ft);
                    else if (!typeof(Object).IsAssignableFrom(ft) && ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null) value = Activator.CreateInstance(ft);
                    if (value != null) f.SetValue(obj, value);
                }
                if (value != null && ft.IsClass && ft.IsSerializable && !ft.IsArray && !ft.IsGenericType && ft != typeof(string) && ft.Assembly != Stub)
                    for (var bt = ft; bt != null && bt != typeof(object); bt = bt.BaseType) Fill(value, bt, depth + 1);
            }
        }
    }
}
