// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke, life cycle).
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject gameObjectField;
        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField?.transform;
        public override string name { get => gameObjectField != null ? gameObjectField.name : base.name; set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        /// <summary>
        /// An undefined tag just gives false here, while Unity reports that the tag is not defined.
        /// </summary>
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                UnityStub.Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => UnityStub.Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no matching method ends in a NullReferenceException here, while Unity
            // logs that the coroutine couldn't be started.
            var c = StartCoroutine((IEnumerator)GetType().GetMethod(methodName, UnityStub.Engine.AnyInstance).Invoke(this, null));
            if (c != null) c.MethodName = methodName;
            return c;
        }
        // Stops only what was started by the same name, as in Unity.
        public void StopCoroutine(string methodName) => UnityStub.Engine.StopCoroutines(this, c => c.MethodName == methodName);
        // Coroutines are told apart by the routine object, so stopping a freshly made
        // IEnumerator stops nothing, as in Unity.
        public void StopCoroutine(IEnumerator routine) => UnityStub.Engine.StopCoroutines(this, c => c.Routine == routine);
        public void StopCoroutine(Coroutine routine) => UnityStub.Engine.StopCoroutines(this, c => c == routine);

        public void Invoke(string methodName, float time) => UnityStub.Engine.AddInvoke(this, methodName, time, -1);
        public void CancelInvoke() => UnityStub.Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => UnityStub.Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => UnityStub.Engine.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
