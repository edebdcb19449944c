// Stand-in for the Unity engine: the player loop (Engine hooks), lifecycle messages, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Stack<BuildContext> building = new Stack<BuildContext>();
        internal static int frame;
        internal static SceneData BuildingScene => building.Count > 0 ? building.Peek().scene : null;

        internal sealed class BuildContext
        {
            public SceneData scene; public bool prefab;
            public List<GameObject> objs = new List<GameObject>();
            public List<Behaviour> behs = new List<Behaviour>();
        }

        // ---- hooks for the start ----
        public static void Play(string firstScene) => SceneManager.LoadNow(firstScene, LoadSceneMode.Single);

        public static void Frame()
        {
            frame++;
            // Time.time is frame count times a fixed 1/60 s step (frame 3 reads 0.05), not
            // measured time as in Unity; this frame also has no FixedUpdate, physics or rendering
            // step.
            Time.time = frame * Time.deltaTime;
            Input.BeginFrame();
            SceneManager.ProcessPending();
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.onEnabled && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.onEnabled && b.started) Call(b, "Update");
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.yieldFrame < frame && Ready(co)) Step(co);
            foreach (var inv in invokes.ToArray())
                if (inv.frame < frame && Time.time >= inv.due - 1e-4f)
                {
                    invokes.Remove(inv);
                    if (!inv.owner.destroyed) CallByName(inv.owner, inv.method);
                }
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.onEnabled && b.started) Call(b, "LateUpdate");
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame) Step(co);
            foreach (var d in destroys.ToArray())
                if (Time.time >= d.due - 1e-4f) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            var ctx = BeginBuild(null, true);
            GameObject root;
            try { root = build(); } finally { EndBuild(ctx); }
            Resources.prefabs[resourcesPath] = root;
        }

        // ---- building and lifecycle ----
        internal static BuildContext BeginBuild(SceneData scene, bool prefab)
        {
            var c = new BuildContext { scene = scene, prefab = prefab };
            building.Push(c);
            return c;
        }

        internal static void EndBuild(BuildContext c)
        {
            building.Pop();
            if (building.Count > 0)
            {   // built inside another build (e.g. instantiated while a scene is built): joins it
                var outer = building.Peek();
                foreach (var go in c.objs) go.ctx = outer;
                outer.objs.AddRange(c.objs);
                if (!outer.prefab) outer.behs.AddRange(c.behs);
                else foreach (var b in c.behs) behaviours.Remove(b);
                if (outer.prefab) foreach (var go in c.objs) objects.Remove(go);
                return;
            }
            foreach (var go in c.objs) { go.ctx = null; go.live = !c.prefab; }
            if (!c.prefab) foreach (var b in c.behs) if (!b.destroyed) Activate(b);
        }

        internal static void Register(GameObject go)
        {
            if (building.Count > 0)
            {
                var c = building.Peek();
                go.ctx = c; go.sceneData = c.scene; c.objs.Add(go);
                if (c.prefab) return;
            }
            else { go.live = true; go.sceneData = SceneManager.Active; }
            objects.Add(go);
        }

        internal static void Added(Behaviour b)
        {
            var go = b.go;
            if (go.ctx != null) { if (!go.ctx.prefab) { go.ctx.behs.Add(b); behaviours.Add(b); } return; }
            if (!go.live) return;   // a prefab: never runs
            behaviours.Add(b);
            Activate(b);
        }

        internal static void Activate(Behaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || !b.go.activeInHierarchy) return;
            }
            if (b.enabled && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        static List<Behaviour> TreeBehaviours(GameObject go, List<Behaviour> l = null)
        {
            l ??= new List<Behaviour>();
            foreach (var c in go.components) if (c is Behaviour b) l.Add(b);
            foreach (Transform ch in go.transform.children) TreeBehaviours(ch.gameObject, l);
            return l;
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var b in TreeBehaviours(go)) Activate(b);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var b in TreeBehaviours(go))
            {
                if (b is MonoBehaviour m) StopCoroutines(m);
                Deactivate(b);
            }
        }

        // ---- destroying ----
        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                void Walk(GameObject g) { tree.Add(g); foreach (Transform ch in g.transform.children) Walk(ch.gameObject); }
                Walk(go);
                var bs = TreeBehaviours(go);
                if (go.live)
                {
                    foreach (var b in bs) { if (b is MonoBehaviour m) StopCoroutines(m); Deactivate(b); }
                    foreach (var b in bs) if (b.awoken) Call(b, "OnDestroy");
                }
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
                foreach (var b in bs) behaviours.Remove(b);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b is MonoBehaviour m) StopCoroutines(m);
                    Deactivate(b);
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        internal static void Call(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            object r;
            try { r = m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
            if (r is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
        }

        static void CallByName(MonoBehaviour owner, string method)
        {
            var m = FindMethod(owner.GetType(), method);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{method} couldn't be called."); return; }
            try { m.Invoke(owner, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay, frame));

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.go.activeInHierarchy || !owner.go.live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.owner == owner && co.routine == routine) Stop(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToArray()) if (ReferenceEquals(co.owner, owner)) Stop(co);
        }

        static void Stop(Coroutine co) { co.done = co.stopped = true; coroutines.Remove(co); }

        static bool Ready(Coroutine co)
        {
            try
            {
                switch (co.wait)
                {
                    case WaitForSeconds: return Time.time >= co.resumeAt - 1e-4f;
                    case WaitForEndOfFrame: return false;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case AsyncOperation a: return a.isDone;
                    case Coroutine c: return c.done && !c.stopped;   // normally resumed when it finishes
                    default: return true;
                }
            }
            catch (Exception e) { Debug.LogException(e); Stop(co); return false; }
        }

        static void Step(Coroutine co)
        {
            if (co.done) return;
            object cur;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                cur = co.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); Finish(co); return; }
            if (co.done) return;   // stopped from inside its own step
            co.wait = cur;
            co.yieldFrame = frame;
            switch (cur)
            {
                case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; break;
                case CustomYieldInstruction: break;
                case IEnumerator nested:
                    var child = StartCoroutine(co.owner, nested);
                    if (child == null || child.done) co.wait = null; else { co.wait = child; child.waiters.Add(co); }
                    break;
                case Coroutine c:
                    if (c.done) co.wait = null; else c.waiters.Add(co);
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (var w in co.waiters) if (!w.done && w.wait == co) Step(w);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Both deltas are fixed at 1/60 s and there is no timeScale, so scaled and unscaled time
        /// always match; in Unity both are measured each frame and only deltaTime follows
        /// timeScale.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => 1f / 60f;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done, stopped;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
