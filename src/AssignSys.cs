/*
 * Keeps a static map from string ids to multicast handler lists, so code can subscribe handlers
 * taking zero to four typed arguments under an id and fire them later by that id. AddAss creates
 * the entry on first use and fixes its argument types. RemoveAt and RemoveAll take handlers off.
 * The Invoke overloads run the id's handlers, optionally after polling until the id has been
 * registered. All methods are static and share the one dictionary, so ids are global, and each
 * call for an id must use the type arguments that first registered it.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public partial class AssignSys : X_Singleton<AssignSys>
{
    /// <summary>
    /// Created lazily by the assDic getter, which every method goes through, so the map is never
    /// read while null.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, _AC> _assDic;
    private static System.Collections.Generic.Dictionary<string, _AC> assDic
    {
        get
        {
            if (_assDic == null)
            {
                _assDic = new System.Collections.Generic.Dictionary<string, _AC>();
            }
            return _assDic;
        }
        set
        {
            _assDic = value;
        }
    }

    /// <summary>
    /// Chooses how Invoke treats an id that is not registered yet: Default checks at once, while
    /// Wait first polls for it.
    /// </summary>
    public enum ACDT
    {
        Default,
        Wait
    }
    /// <summary>
    /// Common base of the entry classes, so one dictionary holds entries of every arity.
    /// </summary>
    public abstract class _AC
    {
    }
    /// <summary>
    /// Entry for handlers without arguments; act becomes null once every handler is removed, and
    /// Invoke then does nothing.
    /// </summary>
    public class AC : _AC
    {
        public event Action act;

        public void Invoke()
        {
            act?.Invoke();
        }
    }
    public class AC<T> : _AC
    {
        public event Action<T> act;

        public void Invoke(T t)
        {
            act?.Invoke(t);
        }
    }
    public class AC<T0, T1> : _AC
    {
        public event Action<T0, T1> act;

        public void Invoke(T0 t0, T1 t1)
        {
            act?.Invoke(t0, t1);
        }
    }
    public class AC<T0, T1, T2> : _AC
    {
        public event Action<T0, T1, T2> act;

        public void Invoke(T0 t0, T1 t1, T2 t2)
        {
            act?.Invoke(t0, t1, t2);
        }
    }
    public class AC<T0, T1, T2, T3> : _AC
    {
        public event Action<T0, T1, T2, T3> act;

        public void Invoke(T0 t0, T1 t1, T2 t2, T3 t3)
        {
            act?.Invoke(t0, t1, t2, t3);
        }
    }

    /// <summary>
    /// The first call for an id decides the entry's type, and a later call for that id with other
    /// type arguments throws InvalidCastException at the cast below. Adding the same delegate twice
    /// makes it run twice per Invoke.
    /// </summary>
    public static void AddAss(string id, Action ua)
    {
        if (!assDic.ContainsKey(id))
        {
            assDic.Add(id, new AC());
        }
        ((AC)assDic[id]).act += ua;
    }
    public static void AddAss<T>(string id, Action<T> ua)
    {
        if (!assDic.ContainsKey(id))
        {
            assDic.Add(id, new AC<T>());
        }
        ((AC<T>)assDic[id]).act += ua;
    }
    public static void AddAss<T0, T1>(string id, Action<T0, T1> ua)
    {
        if (!assDic.ContainsKey(id))
        {
            assDic.Add(id, new AC<T0, T1>());
        }
        ((AC<T0, T1>)assDic[id]).act += ua;
    }
    public static void AddAss<T0, T1, T2>(string id, Action<T0, T1, T2> ua)
    {
        if (!assDic.ContainsKey(id))
        {
            assDic.Add(id, new AC<T0, T1, T2>());
        }
        ((AC<T0, T1, T2>)assDic[id]).act += ua;
    }
    public static void AddAss<T0, T1, T2, T3>(string id, Action<T0, T1, T2, T3> ua)
    {
        if (!assDic.ContainsKey(id))
        {
            assDic.Add(id, new AC<T0, T1, T2, T3>());
        }
        ((AC<T0, T1, T2, T3>)assDic[id]).act += ua;
    }
    /// <summary>
    /// Does nothing for an unknown id or a handler that is not subscribed; the key stays in the map
    /// even after its last handler goes.
    /// </summary>
    public static void RemoveAt(string id, Action ua)
    {
        if (assDic.ContainsKey(id))
        {
            ((AC)assDic[id]).act -= ua;
        }
    }
    public static void RemoveAt<T>(string id, Action<T> ua)
    {
        if (assDic.ContainsKey(id))
        {
            ((AC<T>)assDic[id]).act -= ua;
        }
    }
    public static void RemoveAt<T0, T1>(string id, Action<T0, T1> ua)
    {
        if (assDic.ContainsKey(id))
        {
            ((AC<T0,T1>)assDic[id]).act -= ua;
        }
    }
    public static void RemoveAt<T0, T1, T2>(string id, Action<T0, T1, T2> ua)
    {
        if (assDic.ContainsKey(id))
        {
            ((AC<T0, T1, T2>)assDic[id]).act -= ua;
        }
    }
    public static void RemoveAt<T0, T1, T2, T3>(string id, Action<T0, T1, T2, T3> ua)
    {
        if (assDic.ContainsKey(id))
        {
            ((AC<T0, T1, T2, T3>)assDic[id]).act -= ua;
        }
    }
    public static void RemoveAll(string id, bool removeUe = false)
    {
        if (assDic.ContainsKey(id))
        {
            // Drops every handler of the id. The key itself stays, holding an empty entry of the
            // same kind, unless removeUe is true.
            assDic[id] = (_AC)Activator.CreateInstance(assDic[id].GetType());
            // Only after the key is removed can a later AddAss register this id again with other
            // type arguments.
            if (removeUe)
            {
                assDic.Remove(id);
            }
        }
    }

    /// <summary>
    /// The caller does not wait for the result, and with ACDT.Wait the handlers run up to waitTime
    /// seconds later, or not at all if the id never appears. If the id was registered with another
    /// arity or other type arguments, the cast throws inside this async void method.
    /// </summary>
    public static async void Invoke(string id, ACDT acdt = ACDT.Default, float waitTime = 3) 
    {
        await WaitInvoke(id, acdt, waitTime);
        if (assDic.ContainsKey(id))
        {
            ((AC)assDic[id]).Invoke();
        }
    }
    public static async void Invoke<T>(string id, T t, ACDT acdt = ACDT.Default, float waitTime = 3)
    {
        await WaitInvoke(id, acdt, waitTime);
        if (assDic.ContainsKey(id))
        {
            ((AC<T>)assDic[id]).Invoke(t);
        }
    }
    public static async void Invoke<T0, T1>(string id, T0 t0, T1 t1, ACDT acdt = ACDT.Default, float waitTime = 3)
    {
        await WaitInvoke(id, acdt, waitTime);
        if (assDic.ContainsKey(id))
        {
            ((AC<T0, T1>)assDic[id]).Invoke(t0, t1);
        }
    }
    public static async void Invoke<T0, T1, T2>(string id, T0 t0, T1 t1, T2 t2, ACDT acdt = ACDT.Default, float waitTime = 3)
    {
        await WaitInvoke(id, acdt, waitTime);
        if (assDic.ContainsKey(id))
        {
            ((AC<T0, T1, T2>)assDic[id]).Invoke(t0, t1, t2);
        }
    }
    public static async void Invoke<T0, T1, T2, T3>(string id, T0 t0, T1 t1, T2 t2, T3 t3, ACDT acdt = ACDT.Default, float waitTime = 3)
    {
        await WaitInvoke(id, acdt, waitTime);
        if (assDic.ContainsKey(id))
        {
            ((AC<T0, T1, T2, T3>)assDic[id]).Invoke(t0, t1, t2, t3);
        }
    }

    /// <summary>
    /// With Wait, this checks every 0.01 seconds until the id is in the map or more than waitTime
    /// seconds have passed since the call; with waitTime 3, it gives up once Time.time exceeds its
    /// start by 3. Time.time is scaled time, so a time scale of zero stops the timeout. The result
    /// is always true and only marks completion.
    /// </summary>
    private static async Task<bool> WaitInvoke(string id, ACDT acdt, float waitTime)
    {
        switch (acdt)
        {
            case ACDT.Default:
                break;
            case ACDT.Wait:
                float time = Time.time;
                while (!assDic.ContainsKey(id) && Time.time - time <= waitTime)
                {
                    await new WaitForSeconds(0.01f);
                }
                break;
            default:
                break;
        }
        return true;
    }
}
