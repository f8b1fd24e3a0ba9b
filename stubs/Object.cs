// Stand-in for UnityEngine.Object: names, Unity's "fake null" for destroyed objects, Instantiate
// (a deep clone of a GameObject hierarchy), deferred Destroy, DontDestroyOnLoad and the Find calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only None and DontSave are declared here. Unity's HideFlags also has HideInHierarchy,
    /// HideInInspector, NotEditable, HideAndDontSave and others, so code that names those does not
    /// compile against this stub.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        string objName = "";
        internal bool destroyed;
        public virtual string name { get => objName; set => objName = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, (position, rotation), true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, (position, rotation), true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => Clone(original, parent, null, worldPositionStays);

        static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place, bool worldStays) where T : Object
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            // Awake and OnEnable wait until the whole copy is placed and its fields are set.
            Engine.Build(() =>
            {
                clone = Cloner.CloneHierarchy(source, map);
                clone.name = source.name + "(Clone)";
                Vector3 worldBefore = source.transform.position;
                if (parent != null) clone.transform.SetParent(parent, false);
                if (place.HasValue)
                {
                    clone.transform.position = place.Value.pos;
                    clone.transform.rotation = place.Value.rot;
                }
                else if (parent == null || worldStays) clone.transform.position = worldBefore;
            });
            return original is GameObject ? clone as T : (T)map[original];
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { if (Alive(obj)) Engine.MarkForDestroy(obj); }
        /// <summary>
        /// This is internal in the stub, whereas Unity's DestroyImmediate is public.
        /// </summary>
        internal static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (var c in go.components) if (c is T tc && Alive(c)) found.Add(tc);
            }
            return found.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
