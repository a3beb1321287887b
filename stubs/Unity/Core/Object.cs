// Stand-in for UnityEngine.Object: the engine's object identity, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objName;

        public virtual string name { get => objName; set => objName = value; }
        public override string ToString() => (destroyed ? "null" : name) + " (" + GetType().Name + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // Destroy takes effect at the end of the frame, as in Unity; DestroyImmediate at once.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            UnityStub.Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => UnityStub.Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Any object is moved by way of its root here, while Unity accepts only root objects
            // and components on them and warns about any other.
            if (go) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyScene;
        }

        internal virtual void OnDestroyObject() => destroyed = true;

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.components) if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null);

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Plain assets (materials, meshes, textures...): a shallow copy with a new identity.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null, original.GetType(), typeof(Object));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map, c.GetType(), typeof(Component));
            var t = clone.transform;
            if (pose.HasValue)
            {
                if (parent) t.SetParent(parent, false);
                t.position = pose.Value.Item1;
                t.rotation = pose.Value.Item2;
            }
            else if (parent) t.SetParent(parent, worldStays);
            clone.sceneHandle = parent ? parent.gameObject.sceneHandle : SceneManagement.SceneManager.ActiveHandle;
            GameObject.all.Add(clone);
            foreach (var g in clone.GetComponentsInChildren<Transform>(true)) if (g.gameObject != clone) GameObject.all.Add(g.gameObject);
            UnityStub.Engine.Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.activeSelfField = src.activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (var c in src.components)
            {
                Component nc;
                if (c is Transform srcT)
                {
                    nc = go.transform;
                    if (srcT is RectTransform && !(nc is RectTransform)) nc = go.UseRectTransform();
                    ((Transform)nc).CopyLocalFrom(srcT);
                }
                else
                {
                    nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(nc);
                    if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                }
                nc.name = c.name;
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.AttachTo(go.transform);
            }
            return go;
        }

        // Copies serialized fields (public or [SerializeField], not [NonSerialized]), re-pointing
        // references to objects inside the copied tree at their copies.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type type, Type stop)
        {
            for (var ty = type; ty != null && ty != stop && ty != typeof(object); ty = ty.BaseType)
            {
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    // Auto-property backing fields are copied even without [field:
                    // SerializeField]. Unity does not serialize them, so such property values
                    // carry over to the clone here but not in Unity.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !f.Name.EndsWith("k__BackingField")) continue;
                    var v = CopyValue(f.GetValue(from), map, 0);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        // A field of a class that Unity does not serialize keeps the copy's own initial value.
        static readonly object Skip = new object();

        static object Kept(object e, Dictionary<Object, Object> map, int depth)
        {
            var v = CopyValue(e, map, depth + 1);
            return v == Skip ? e : v;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // Delegate fields keep the original's reference here. Unity does not serialize
            // delegates, so its clone keeps its own initial value.
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            if (depth > 8) return v;
            var type = v.GetType();
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Kept(arr.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in list) copy.Add(Kept(e, map, depth));
                return copy;
            }
            if (type.IsValueType) return v;
            if (type.GetCustomAttribute<SerializableAttribute>(false) == null) return Skip;
            var obj = Activator.CreateInstance(type, true);
            CopyFields(v, obj, map, type, typeof(object));
            return obj;
        }
    }
}
