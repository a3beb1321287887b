/*
 * Base loader whose Load reports true unless a subclass overrides it.
 */
using UnityEngine;

public class X_MainLoadI : MonoBehaviour
{

    /// <summary>
    /// 子类初始化方法，继承本类，最后一个默认加载方法设置为false
    /// </summary>
    /// <returns></returns>
    public virtual bool Load()
    {

        return true;
    }

}
