/*
 * Gives each component type T one reachable instance. Instance returns the cached component, or
 * else finds or creates a GameObject named after T and reads T from it. Awake also records the
 * component, so an object placed in a scene becomes the instance.
 */
using UnityEngine;

/// <summary>
/// protected static T _instance;直接抄一份
/// </summary>
/// <typeparam name="T"></typeparam>
public class X_SingletonMonoBehaviour<T> : MonoBehaviour
{
    //子类继承时可能会用到instance;
    protected static T instance;

    public static T Instance
    {
        get
        {
            // The cast uses Unity's null check, so a destroyed component counts as missing.
            if ((instance as UnityEngine.Object) == null)
            {
                GameObject go = GameObject.Find(typeof(T).Name);
                if (go == null)
                {
                    go = new GameObject(typeof(T).Name, typeof(T));
                    go.transform.SetParent(OtherMgr.Instance.transform);
                }
                else
                {
                    if (go.GetComponent<T>() == null)
                        go.AddComponent(typeof(T));
                }
                instance = go.GetComponent<T>();
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        instance = GetComponent<T>();
    }
    /// <summary>
    /// 不同子游戏，调用不同MonoBehaviour的awake时机有所不同，故再加个函数来补充
    /// </summary>
    public void initInst()
    {
    }
    private void Start()
    {
    }
}
