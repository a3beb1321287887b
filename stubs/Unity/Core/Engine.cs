// The engine loop of the stand-in player: life-cycle messages, coroutines, Invoke, deferred
// Destroy, async operations and the SynchronizationContext that runs await continuations on
// the frame loop, in the order Unity's player runs them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Engine
    {
        public const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> enabledNow = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext context = new FrameContext();
        static readonly object endOfFrame = new object();

        public static int Frame { get; private set; }
        static float fixedTime;
        // Called by the frame loop's input stage before the scripts' Update (the player feeds input).
        public static event Action BeforeUpdate;
        public static event Action AfterFrame;

        // Makes the calling thread the main thread: await continuations come back to it.
        public static void Init()
        {
            context.MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void Tick(float deltaTime)
        {
            Frame++;
            Time.Advance(deltaTime);
            BeforeUpdate?.Invoke();
            foreach (var mb in behaviours.ToArray())
                if (mb && mb.isActiveAndEnabled && started.Add(mb)) RunStart(mb);
            // Fixed steps of Time.fixedDeltaTime catch up with the frame's time, as Unity's physics loop does.
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (var mb in behaviours.ToArray())
                    if (mb && mb.isActiveAndEnabled && started.Contains(mb)) Send(mb, "FixedUpdate");
                Physics.SendTriggers();
            }
            foreach (var mb in behaviours.ToArray())
                if (mb && mb.isActiveAndEnabled && started.Contains(mb)) Send(mb, "Update");
            RunInvokes();
            foreach (var op in operations.ToArray())
                if (op.isDone || op.Step()) operations.Remove(op);
            RunCoroutines(false);
            context.Pump();
            foreach (var mb in behaviours.ToArray())
                if (mb && mb.isActiveAndEnabled && started.Contains(mb)) Send(mb, "LateUpdate");
            RunCoroutines(true);
            // What OnDisable/OnDestroy destroy in turn goes in the same pass.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var d in pendingDestroy.ToArray())
                    if (d.at <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.obj); any = true; }
            }
            AfterFrame?.Invoke();
        }

        public static void Quit()
        {
            foreach (var mb in behaviours.ToArray()) if (mb) Send(mb, "OnApplicationQuit");
        }

        static void RunStart(MonoBehaviour mb)
        {
            var r = Send(mb, "Start");
            if (r is IEnumerator e) mb.StartCoroutine(e);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        // Calls a message method such as "Update" if the behaviour has one; exceptions are logged.
        public static object Send(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        public static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || awoken.Contains(mb)) return;
            awoken.Add(mb);
            behaviours.Add(mb);
            Send(mb, "Awake");
            if (mb && mb.enabledField && mb.gameObject.activeInHierarchy && enabledNow.Add(mb)) Send(mb, "OnEnable");
        }

        // Runs Awake/OnEnable for what the object's activation newly brings to life.
        public static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb) continue;
                if (!awoken.Contains(mb)) Awaken(mb);
                else if (mb.enabledField && enabledNow.Add(mb)) Send(mb, "OnEnable");
            }
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        public static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && enabledNow.Remove(mb))
                {
                    StopCoroutines(mb, x => true);
                    Send(mb, "OnDisable");
                }
            foreach (Transform child in go.transform) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (!awoken.Contains(mb)) Awaken(mb);
            else if (mb.enabledField && enabledNow.Add(mb)) Send(mb, "OnEnable");
            else if (!mb.enabledField && enabledNow.Remove(mb)) Send(mb, "OnDisable");
        }

        public static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        public static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform tr) obj = tr.gameObject;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.gameObject?.components.Remove(c);
                c.OnDestroyObject();
            }
            else obj.OnDestroyObject();
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.OnDestroyObject();
            }
            GameObject.all.Remove(go);
            go.OnDestroyObject();
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (enabledNow.Remove(mb)) Send(mb, "OnDisable");
            StopCoroutines(mb, x => true);
            invokes.RemoveAll(i => i.mb == mb);
            if (awoken.Remove(mb)) Send(mb, "OnDestroy");
            behaviours.Remove(mb);
            started.Remove(mb);
        }

        // ---- coroutines ----
        public static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.gameObject != null && !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        public static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Owner == mb && which(c)) { c.Done = true; coroutines.Remove(c); }
        }

        static void RunCoroutines(bool endOfFramePhase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.Done) { coroutines.Remove(c); continue; }
                if (c.Owner.gameObject != null && !c.Owner) { c.Done = true; coroutines.Remove(c); continue; }
                if (endOfFramePhase != (c.Waiting == endOfFrame)) continue;
                if (c.Waiting is Coroutine other && !other.Done) continue;
                if (c.Waiting is AsyncOperation op && !op.isDone) continue;
                if (c.Waiting is int f && f >= Frame) continue;
                if (Time.time < c.WaitUntilTime) continue;
                Step(c);
                if (c.Done) coroutines.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            c.Waiting = null;
            c.WaitUntilTime = 0;
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Done = true; return; }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) c.Done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.WaitUntilTime = Time.time + w.Seconds; c.Waiting = Frame; return;
                    case WaitForEndOfFrame _: c.Waiting = endOfFrame; return;
                    case Coroutine other: if (other.Done) continue; c.Waiting = other; return;
                    case AsyncOperation op: if (op.isDone) { c.Waiting = Frame; return; } c.Waiting = op; return;
                    case IEnumerator nested: c.Stack.Push(nested); continue;
                    default: c.Waiting = Frame; return;
                }
            }
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
            => invokes.Add((mb, method, Time.time + delay, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method)
            => invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Exists(i => i.mb == mb && i.method == method);

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.time) continue;
                invokes.Remove(i);
                if (!i.mb) continue;
                if (i.repeat >= 0) invokes.Add((i.mb, i.method, Time.time + i.repeat, i.repeat));
                // A name with no parameterless method on the behaviour does nothing here, while
                // Unity logs that the method couldn't be called.
                Send(i.mb, i.method);
            }
        }

        internal static void Track(AsyncOperation op) => operations.Add(op);

        // Runs posted continuations on the main thread once a frame, as Unity's context does.
        sealed class FrameContext : SynchronizationContext
        {
            internal Thread MainThread;
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == MainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    queue.Enqueue((s => { try { d(s); } finally { done.Set(); } }, state));
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
            internal void Pump()
            {
                int n = queue.Count;
                while (n-- > 0 && queue.TryDequeue(out var item))
                {
                    try { item.Item1(item.Item2); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
