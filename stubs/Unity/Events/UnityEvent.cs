// Stand-in for UnityEngine.Events (UnityEvent, UnityAction), written from the callers in src/ and the
// stand-in bundle loader: runtime listeners plus persistent ones (a target object and a public method
// name, as a prefab's wiring stores them), which Instantiate copies and re-points into the clone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // One persistent listener: public fields, so Instantiate copies it and maps the target.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<Delegate> calls = new List<Delegate>();

        // Wires a public method of target by name, as the editor does; used by the bundle loader.
        public void AddPersistentListener(Object target, string methodName)
            => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        // Removes the runtime listeners only, as in Unity.
        public void RemoveAllListeners() => calls.Clear();

        protected void Add(Delegate d) => calls.Add(d);
        protected void Remove(Delegate d) => calls.Remove(d);

        // Runs the persistent listeners and returns a snapshot of the runtime ones to call next, so a
        // listener added meanwhile waits for the next call. A listener's exception reaches the caller.
        protected Delegate[] Begin(object[] args)
        {
            foreach (var p in persistentCalls.ToArray())
            {
                if (!p.target || string.IsNullOrEmpty(p.methodName)) continue;
                var m = FindMethod(p.target.GetType(), p.methodName, args);
                if (m == null)
                {
                    Debug.LogError("UnityEvent: no public method " + p.methodName + " on " + p.target);
                    continue;
                }
                try { m.Invoke(p.target, m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return calls.ToArray();
        }

        // A method taking the event's arguments, or none.
        static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            MethodInfo none = null;
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != name) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) none = m;
                else if (ps.Length == args.Length && args.Length > 0
                    && ps.All(q => args[q.Position] == null ? !q.ParameterType.IsValueType : q.ParameterType.IsInstanceOfType(args[q.Position])))
                    return m;
            }
            return none;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke()
        {
            foreach (UnityAction d in Begin(new object[0])) d();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> d in Begin(new object[] { arg0 })) d(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> d in Begin(new object[] { arg0, arg1 })) d(arg0, arg1);
        }
    }
}
