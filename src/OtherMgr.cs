/*
 * Finds or creates the scene object named other_mgr carrying this component;
 * X_SingletonMonoBehaviour parents the singleton objects it creates under it.
 */
using UnityEngine;
/// <summary>
/// 其他单例
/// </summary>
public class OtherMgr : MonoBehaviour
{
    protected static OtherMgr instance;

    public static OtherMgr Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("other_mgr");
                if (!go)
                {
                    // Passing the type adds the component at creation, so the GetComponent below
                    // finds it.
                    go = new GameObject("other_mgr", typeof(OtherMgr));//需要添加脚本组件
                }
                instance = go.GetComponent<OtherMgr>();
            }
            return instance;
        }
    }
}
