/*
 * Drives a paged OSA scroller over a list of objects, keeping the page toggles in MyPage in step
 * and moving to the next page on a timer. Pages arrive through Init, either from the params'
 * preset entries at Start or from other code through the AssignSys entry registered while enabled.
 * Init copies them into the SimpleDataHelper, whose change notice makes the adapter build or
 * rebind PageItem holders. A Snapper8 on the same object reports the snapped page, and AutoIE
 * advances from that page. Drags mostly across the scroll axis go to handlers on ancestor
 * transforms instead.
 */
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.DataHelpers;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using Random = System.Random;

/// <summary>
/// <para>See code comments for important things</para>
/// <para>Example for the MyPageParam params script with PageItem item script</para>
/// </summary>
public class OSA_Page_Simple : OSA<MyPageParam, PageItem>, IInitializePotentialDragHandler
{
    /// <summary>
    /// Page the auto-scroll advances from, set both by snapping and by AutoIE.
    /// </summary>
    int currindex;
    /// <summary>
    /// Callback given to every bound Item_Page; each Init call replaces it, with null when none is
    /// passed.
    /// </summary>
    private Action<object> action;

    public string _nameId;
    public string getNameId
    {
        get
        {
            // When _nameId fails IsValid, a RectTool timestamp is stored in it, so OnEnable and
            // OnDisable use the same AssignSys key.
            if (_nameId.IsValid()) return _nameId;
            _nameId = RectTool.GetTimeStamp().ToString();
            return _nameId;
        }
    }

    /// <summary>
    /// True for vertical orientation; OnBeginDrag uses it to tell along-axis drags from cross-axis
    /// ones.
    /// </summary>
    bool vh = true;
    Coroutine autoRoutine;

    // Helper that stores data and notifies the adapter when items count changes
    // Can be iterated and can also have its elements accessed by the [] operator
    public SimpleDataHelper<object> data { get; private set; }

    #region OSA implementation

    protected override void Start()
    {
        base.Start();
        vh = _Params.Orientation == BaseParams.OrientationEnum.VERTICAL;
        data = new SimpleDataHelper<object>(this);

        // In pre mode the pages come from myPage.mes without waiting for an external Init.
        if (_Params.myPage.pageMode == MyPage.PageMode.pre)
        {
            InitPre();
        }
    }

    void OnEnable()
    {
        if (GetComponent<Snapper8>())
        {
            GetComponent<Snapper8>().SnappingIndex += OnCurrIndex;
        }
        // The coroutine is kept so OnDisable can stop it; each enable starts a fresh one.
        autoRoutine = StartCoroutine(AutoIE());
        AssignSys.AddAss<List<object>, Action<object>>("OSA_Page_Simple_" + getNameId, Init);
    }

    void OnDisable()
    {
        if (GetComponent<Snapper8>())
        {
            GetComponent<Snapper8>().SnappingIndex -= OnCurrIndex;
        }
        if (autoRoutine != null)
        {
            StopCoroutine(autoRoutine);
            autoRoutine = null;
        }
        AssignSys.RemoveAt<List<object>, Action<object>>("OSA_Page_Simple_" + getNameId, Init);
    }

    public void InitPre()
    {
        Init<Item_Page>(_Params.myPage.mes);
    }

    /// <summary>
    /// Replaces every page with the given list; entries are copied one by one, so later changes to
    /// _list are not seen until Init runs again.
    /// </summary>
    public void Init<T>(List<T> _list, Action<object> action = null)
    {
        this.action = action;
        RectAdd<T>(_list);

        // Tells the adapter the list changed outside the helper, so it rebuilds its items for the
        // new count.
        data.NotifyListChangedExternally();
    }

    private void RectAdd<T>(List<T> _list)
    {
        data.List.Clear();
        for (int i = 0; i < _list.Count; i++)
        {
            data.List.Add(_list[i]);
        }
        _Params.myPage.ReSetTogs(_list.Count);
    }

    /// <summary>
    /// Every holder is made from the single itemPrefab and bound to the entry at its index with the
    /// current action.
    /// </summary>
    protected override PageItem CreateViewsHolder(int itemIndex)
    {
        var item = new PageItem();
        item.Init(_Params.itemPrefab, itemIndex, true);
        item.item.Init(data[itemIndex], action);
        return item;
    }

    protected override void UpdateViewsHolder(PageItem newOrRecycled)
    {
        newOrRecycled.item.Init(data[newOrRecycled.ItemIndex], action);
    }

    void OnCurrIndex(int index)
    {
        currindex = index;
        _Params.myPage.SelectTog(index);
    }

    bool pointer;
    /// <summary>
    /// Loops while enabled: it waits autoWaitTime seconds in 0.02 s ticks (autoWaitTime 3 gives 150
    /// ticks) and checks pointer each tick, so a drag cuts the wait short. If no drag is active, it
    /// then moves one page and allows autoScrollTime seconds for the scroll. Both times are read
    /// once, when the coroutine starts.
    /// </summary>
    IEnumerator AutoIE()
    {
        pointer = false;
        float waitC = _Params.myPage.autoWaitTime * 50f;
        float st = _Params.myPage.autoScrollTime;
        while (true)
        {
            yield return null;
            for (int i = 0; i < waitC; i++)
            {
                yield return new WaitForSeconds(0.02f);
                if (pointer)
                {
                    break;
                }
            }

            if (!pointer)
            {
                currindex = GetMove();
                if (data.Count > 1)
                {
                    // The progress callback returns !pointer, so a drag starting mid-animation
                    // stops it.
                    SmoothScrollTo(currindex, st, 0.5f, 0.5f, f => !pointer);
                }
                yield return new WaitForSeconds(st);
            }
        }
    }
    /// <summary>
    /// Next page, or previous with lf, wrapping at myPage.count: with count 4, page 3 gives 0, and
    /// going back, 0 gives 3.
    /// </summary>
    int GetMove(bool lf = false)
    {
        int ind = lf ? currindex - 1 : currindex + 1;
        if (ind < 0)
        {
            return _Params.myPage.count - 1;
        }
        else if (ind >= _Params.myPage.count)
        {
            return 0;
        }
        else
        {
            return ind;
        }
    }

    /// <summary>
    /// Calls action on each component of type T on every ancestor, nearest first, so enclosing
    /// scrollers receive the drags this one gives up.
    /// </summary>
    void DoForParents<T>(Action<T> action) where T : IEventSystemHandler
    {
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            foreach (var component in parent.GetComponents<Component>())
            {
                if (component is T)
                {
                    action((T)(IEventSystemHandler)component);
                }
            }
        }
    }
    bool routeToParent;

    public class OnPointerEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    public OnPointerEvent onBeginDrag = new OnPointerEvent();
    public OnPointerEvent onEndDrag = new OnPointerEvent();
    public OnPointerEvent onDrag = new OnPointerEvent();

    /// <summary>
    /// Sent to parents and handled here as well, since the direction is only known in OnBeginDrag.
    /// </summary>
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        DoForParents<IInitializePotentialDragHandler>((parent) => { parent.OnInitializePotentialDrag(eventData); });
        base.OnInitializePotentialDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (routeToParent)
        {
            DoForParents<IDragHandler>((parent) => { parent.OnDrag(eventData); });
            return;
        }
        base.OnDrag(eventData);
        onDrag?.Invoke(eventData);
    }

    /// <summary>
    /// The first movement decides the owner for the whole drag: on a vertical scroller a delta of x
    /// 8, y 2 goes to parents, and on a horizontal one a mostly vertical delta does; equal parts
    /// stay here.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (vh && Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
        {
            routeToParent = true;
        }
        else if (!vh && Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y))
        {
            routeToParent = true;
        }
        else
        {
            routeToParent = false;
        }

        if (routeToParent)
        {
            DoForParents<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
            return;
        }

        base.OnBeginDrag(eventData);
        onBeginDrag?.Invoke(eventData);
        // Only a drag handled here sets pointer, which pauses AutoIE.
        pointer = true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent)
        {
            DoForParents<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
        }
        else
        {
            base.OnEndDrag(eventData);
            onEndDrag?.Invoke(eventData);
        }

        // Both flags are cleared whichever way the drag went, so auto-scroll resumes.
        routeToParent = false;
        pointer = false;
    }

    #endregion

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}

[Serializable]
public class MyPageParam : BaseParamsWithPrefab
{
    [Space(10)]
    public string nameId;
    [Space(10)]
    public MyPage myPage;
}
