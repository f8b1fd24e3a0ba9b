// Stand-in for the Unity player loop, driven by the host: Engine.Frame() runs one fixed 0.02 s frame
// (pending Starts, FixedUpdate, 2D contacts, Update, coroutines, Invokes, LateUpdate, then end of
// frame: destroys, scene load, input edges cleared). Engine.Build defers Awake/OnEnable until a
// whole scene (or test setup) has been wired, as a scene file would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static long frame;
        static long order;
        static int building;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, MethodInfo m, double due, float rate)> invokes = new List<(MonoBehaviour, MethodInfo, double, float)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static long fixedPhase, endPhase;
        static string sceneToLoad;
        /// <summary>Exceptions thrown by game code (logged, and the frame goes on, as in Unity).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // ---------------- host API ----------------

        /// <summary>Runs the setup with Awake/OnEnable held back until it has finished.</summary>
        public static void Build(Action setup)
        {
            building++;
            try { setup(); }
            finally { building--; }
            if (building == 0) WakePending();
        }

        /// <summary>Turns a GameObject (and its children) into a prefab: never in the scene, never awakened.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.isPrefabRoot = true;
            return go;
        }

        public static void Frame()
        {
            frame++;
            // Time advances by exactly one fixed step per Frame call, never by measured real time
            // as in Unity.
            Time.time = (float)(frame * (double)FixedStep);
            RunStarts();
            // FixedUpdate and the 2D physics step run exactly once per frame here; Unity runs them
            // zero, one or several times per frame, as many fixed steps as real time has covered.
            ForEachBehaviour("FixedUpdate");
            Physics2D.Step();
            fixedPhase++;
            ResumeCoroutines(c => c.waitingOn is WaitForFixedUpdate && c.phaseMark < fixedPhase);
            RunStarts();
            ForEachBehaviour("Update");
            foreach (var go in all.ToArray())
                if (Object.Alive(go) && go.activeInHierarchy && !go.IsPrefab)
                    foreach (var t in go.components.OfType<ITicking>().ToArray()) t.Tick(FixedStep);
            ResumeCoroutines(c => !(c.waitingOn is WaitForFixedUpdate) && !(c.waitingOn is WaitForEndOfFrame) && FrameReady(c));
            RunInvokes();
            RunStarts();
            ForEachBehaviour("LateUpdate");
            endPhase++;
            ResumeCoroutines(c => c.waitingOn is WaitForEndOfFrame && c.phaseMark < endPhase);
            EndOfFrame();
        }

        /// <summary>Runs frames for the given number of seconds.</summary>
        public static void Step(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys every object (kept ones too) and clears time, input and queues.</summary>
        public static void Reset()
        {
            foreach (var go in all.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            all.Clear(); pendingWake.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); Errors.Clear();
            sceneToLoad = null; building = 0; frame = 0; Time.time = 0f;
            SceneManagement.SceneManager.activeName = "";
            Input.Clear();
            Physics2D.Clear();
        }

        // ---------------- objects ----------------

        internal static IEnumerable<GameObject> SceneObjects() => all.Where(g => Object.Alive(g) && !g.IsPrefab).ToArray();

        internal static void Register(GameObject go)
        {
            go.order = ++order;
            all.Add(go);
            if (building > 0) pendingWake.Add(go);
            else go.awakened = true;
        }

        static void WakePending()
        {
            var list = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (var go in list) go.awakened = true;
            foreach (var go in list) Wake(go, false);
        }

        /// <summary>Awake and OnEnable for every behaviour of one object, when it is live in the scene.</summary>
        static void Wake(GameObject go, bool recurse)
        {
            if (!Object.Alive(go) || !go.awakened || go.IsPrefab || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) WakeComponent(c);
            if (recurse) foreach (var child in go.transform.children.ToArray()) Wake(child.gameObject, true);
        }

        static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledFlag && !mb.onEnabled && Object.Alive(mb) && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
                if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
            }
        }

        static void DisableComponent(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (building > 0) { if (!pendingWake.Contains(go)) pendingWake.Add(go); }
            else if (go.awakened && !go.IsPrefab && go.activeInHierarchy) WakeComponent(c);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool nowActive = go.activeInHierarchy;
            if (wasActive == nowActive || !go.awakened || go.IsPrefab || building > 0) return;
            if (nowActive) Wake(go, true);
            else Disable(go);
        }

        internal static void ParentChanged(GameObject go, bool wasActive, bool wasPrefab)
        {
            if (building > 0 || !go.awakened) return;
            if (wasPrefab && !go.IsPrefab) Wake(go, true);
            else if (wasActive && !go.activeInHierarchy) Disable(go);
            else if (!wasActive && go.activeInHierarchy) Wake(go, true);
        }

        static void Disable(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    StopCoroutines(mb, c => true);
                    DisableComponent(mb);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy || mb.gameObject.IsPrefab) return;
            if (mb.enabledFlag) WakeComponent(mb);
            else DisableComponent(mb);
        }

        internal static void MarkForDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                var members = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToArray();
                bool live = go.awakened && !go.IsPrefab;
                foreach (var g in members)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        StopCoroutines(mb, c => true);
                        DisableComponent(mb);
                    }
                foreach (var g in members)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                        if (live && mb.awoken) Call(mb, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in members)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    all.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    DisableComponent(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (var go in all.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.IsPrefab).ToArray()) DestroyNow(go);
                SceneManagement.SceneManager.Build(name);
            }
            Input.EndFrame();
        }

        internal static void RequestScene(string name) => sceneToLoad = name;

        // ---------------- messages ----------------

        static readonly Dictionary<(Type, string), Action<MonoBehaviour>> messageCache = new Dictionary<(Type, string), Action<MonoBehaviour>>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                if (m != null) return m;
            }
            return null;
        }

        static Action<MonoBehaviour> Message(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var a)) return a;
            var m = FindMethod(type, name, 0);
            if (m != null)
            {
                var p = Expression.Parameter(typeof(MonoBehaviour));
                var call = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
                a = Expression.Lambda<Action<MonoBehaviour>>(call, p).Compile();
            }
            return messageCache[(type, name)] = a;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var a = Message(mb.GetType(), name);
            if (a == null) return;
            try { a(mb); }
            catch (Exception e) { Report(e); }
        }

        internal static void SendMessage(GameObject go, string name, object[] args)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!Object.Alive(mb)) continue;
                var m = FindMethod(mb.GetType(), name, args.Length);
                // A behaviour without the method is skipped silently, even when no behaviour on
                // the object has it; Unity's SendMessage by default (RequireReceiver) logs an
                // error when no component receives the message.
                if (m == null) continue;
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException e) { Report(e.InnerException); }
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void ForEachBehaviour(string message)
        {
            foreach (var go in all.ToArray())
            {
                if (!Object.Alive(go) || go.IsPrefab || !go.awakened || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.enabledFlag && Object.Alive(mb) && go.activeInHierarchy)
                        Call(mb, message);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (!Object.Alive(mb) || mb.started) continue;
                    if (!mb.enabledFlag || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static bool FrameReady(Coroutine c)
        {
            if (frame < c.readyFrame) return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds w: return Time.time + 1e-5 >= c.resumeAt;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !Object.Alive(c.owner)) { coroutines.Remove(c); continue; }
                bool go;
                try { go = ready(c); }
                catch (Exception e) { Report(e); c.done = true; coroutines.Remove(c); continue; }
                if (go) Advance(c);
            }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            object y = co.routine.Current;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(co.owner, nested, null);
            co.waitingOn = y;
            co.readyFrame = frame + 1;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            if (y is WaitForFixedUpdate) co.phaseMark = fixedPhase;
            if (y is WaitForEndOfFrame) co.phaseMark = endPhase;
        }

        // ---------------- invokes ----------------

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add((mb, m, Time.time + time, rate));
        }

        static void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (!Object.Alive(inv.mb)) { invokes.RemoveAt(i--); continue; }
                if (inv.due > Time.time + 1e-5) continue;
                if (inv.rate > 0f) invokes[i] = (inv.mb, inv.m, inv.due + inv.rate, inv.rate);
                else invokes.RemoveAt(i--);
                try { inv.m.Invoke(inv.mb, null); }
                catch (TargetInvocationException e) { Report(e.InnerException); }
            }
        }
    }
}
