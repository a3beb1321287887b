/*
 * Defines a list-element base whose two generic Init overloads do nothing until overridden, and a
 * horizontal element that assigns its id from UTool.NewId in Awake.
 */
using UnityEngine;

public class Item : MonoBehaviour //数据基类
{
    public int index = -1; //在列表里的index,可能会删除元素?-- 即是在外边减少index;

    public virtual void Init<T>(T t)
    {
    }

    public virtual void Init<T>(System.Collections.Generic.List<T> t)
    {
    }
}

public class Item_H : Item
{
    public RectTransform basePanel;

    [HideInInspector] public long id = -1;

    public override void Init<T>(T t)
    {
    }

    public void Awake()
    {
        id = UTool.NewId; // 防止无限滑动时，有相同Id的元素;slider view
    }
}
