// Stand-in for the Unity engine (UnityEngine): the player loop that Unity runs around the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static partial class Host
    {
        public const int FrameRate = 30;
        internal const float FrameTime = 1f / FrameRate;
        public static bool SkipVideos { get; set; }
        public static int FrameCount { get; private set; }

        internal static event Action<float> PhysicsStep;
        internal static event Action<float, float> TweenStep;
        internal static event Action<float> AnimationStep;

        static double scaledTime;
        static float fixedClock;
        static List<Action> nextFrame = new List<Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();

        /// Runs <paramref name="a"/> at the start of the next frame.
        public static void NextFrame(Action a) => nextFrame.Add(a);

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * FrameRate); i > 0; i--) Frame();
        }

        /// One frame: NextFrame actions, Start, FixedUpdate, physics, Update, coroutines, tweens,
        /// animation, LateUpdate, end-of-frame coroutines, deferred Destroy.
        public static void Frame()
        {
            FrameCount++;
            // Each frame moves time by exactly 1/30 s times Time.timeScale, however much real time
            // has passed, whereas Unity measures each frame. Run(1) at timeScale 1 therefore gives
            // 30 frames and one second of Time.time.
            scaledTime += FrameTime * Time.timeScale;
            Time.time = (float)scaledTime;
            float dt = Time.deltaTime;

            var actions = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in actions) Guard(a);

            var live = Live();
            foreach (var c in live) if (!c.started && c.enabledState) { c.started = true; StartMessage(c); }
            // Fixed steps of Time.fixedDeltaTime on scaled time: one a frame at timeScale 1, none while paused.
            for (fixedClock += dt; fixedClock >= Time.fixedDeltaTime - 1e-6f; fixedClock -= Time.fixedDeltaTime)
            {
                Message(live, "FixedUpdate");
                Guard(() => PhysicsStep?.Invoke(Time.fixedDeltaTime));
            }
            Message(live, "Update");
            foreach (var co in coroutines.ToArray()) if (!co.Done && Ready(co)) Step(co);
            Guard(() => TweenStep?.Invoke(dt, FrameTime));
            Guard(() => AnimationStep?.Invoke(dt));
            Message(live, "LateUpdate");
            foreach (var co in coroutines.ToArray()) if (!co.Done && co.Waiting is WaitForEndOfFrame) Step(co);
            coroutines.RemoveAll(c => c.Done);

            var due = pendingDestroy.Where(p => p.due <= Time.time + 1e-4f).ToList();
            pendingDestroy.RemoveAll(due.Contains);
            foreach (var p in due) if (p.obj != null) DestroyNow(p.obj);
            GameObject.scene.RemoveAll(g => g.destroyed);
        }

        /// Sends OnApplicationQuit to the components of active objects, as Unity does when the player stops.
        public static void Quit()
        {
            foreach (var c in Live(false)) Call(c, "OnApplicationQuit");
        }

        // Components of active objects; by default only those enabled (OnEnable sent, so active too).
        static List<Component> Live(bool enabledOnly = true) =>
            GameObject.scene.Where(g => enabledOnly || g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !enabledOnly || c.enabledState).ToList();

        // Components that started before this frame's updates and are still enabled get the message.
        static void Message(List<Component> live, string name)
        {
            foreach (var c in live)
                if (c.started && c.enabledState && !c.destroyed) Call(c, name);
        }

        static void StartMessage(Component c)
        {
            if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract));
            return methods[(type, name)] = list.ToArray();
        }

        /// Calls a message on target; exceptions are logged as Unity does. Returns what the method returned.
        internal static object Call(object target, string name, object arg = null)
        {
            var all = Find(target.GetType(), name);
            var m = all.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1))
                ?? (arg != null ? all.FirstOrDefault(x => x.GetParameters().Length == 0) : null);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static bool Send(Component c, string name, object arg)
        {
            if (Find(c.GetType(), name).Length == 0) return false;
            Call(c, name, arg);
            return true;
        }

        // ---- activation ----
        static bool On(Component c) => !(c is Behaviour b) || b.enabled;

        /// Awake (once) and OnEnable for a component of an active object.
        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.enabledState && !c.destroyed && On(c) && c.gameObject.activeInHierarchy) { c.enabledState = true; Call(c, "OnEnable"); }
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
            if (!c.enabledState) return;
            c.enabledState = false;
            Call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
        }

        /// Sends Awake/OnEnable or OnDisable down the hierarchy when go's activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            void Walk(GameObject g)
            {
                if (now && !g.activeInHierarchy) return;
                foreach (var c in g.components.ToArray()) if (now) Wake(c); else Disable(c);
                foreach (var t in g.transform.children.ToArray()) Walk(t.gameObject);
            }
            Walk(go);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                void Kill(GameObject g)
                {
                    foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
                    foreach (var c in g.components.ToArray()) KillComponent(c);
                    g.destroyed = true;
                }
                Kill(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                KillComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            Disable(c);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (co.Owner == owner && which(co)) co.Done = true;
        }

        // Waits last at least until the next frame, except for the end of this frame.
        static bool Ready(Coroutine co) => FrameCount >= co.ResumeFrame && co.Waiting switch
        {
            WaitForSeconds _ => Time.time >= co.WaitUntilTime - 1e-4f,
            Coroutine other => other.Done,
            CustomYieldInstruction y => !y.keepWaiting,
            WaitForEndOfFrame _ => false,
            _ => true,
        };

        static void Step(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Done = true; return; }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) co.Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.Stack.Push(nested); continue; }
                if (y is CustomYieldInstruction custom && !custom.keepWaiting) continue;
                co.Waiting = y;
                if (y is WaitForSeconds w) co.WaitUntilTime = Time.time + w.Seconds;
                co.ResumeFrame = FrameCount + 1;
                return;
            }
        }
    }
}
