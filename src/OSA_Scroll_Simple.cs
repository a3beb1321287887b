/*
 * Shows a list of objects after a fixed set of leading views, grouping the list into rows of a
 * chosen size. The children of itemsParent serve as prefabs: every one but the last appears once
 * at its own index, and the last is the template for all data rows. The adapter therefore holds
 * the row count plus one less than the number of prefabs. Init stores the list and row size;
 * DoInit then waits for the LazyDataHelper made in Start and resets the count. Holders are bound
 * by UpdateItem, sized from their prefab on reset and recycled only between views of the same
 * prefab.
 */
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;
using Com.TheFallenGames.OSA.DataHelpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
/// <summary>
/// <para>See code comments for important things</para>
/// <para>Example for the MyParams params script and the MyItems item script</para>
/// </summary>

public class OSA_Scroll_Simple : OSA<MyParams, MyItems>, IInitializePotentialDragHandler
{   
    public string _nameId;
    public string getNameId
    {
        get
        {
            // The generated id is stored, so the AssignSys key stays the same for OnDisable.
            if (_nameId.IsValid()) return _nameId;
            _nameId = UTool.NewId.ToString();
            return _nameId;
        }
    }

    public UnityEvent OnItemsUpdated;
    bool vh = true;
    /// <summary>
    /// List entries per data row; GetCount divides by it, so zero throws.
    /// </summary>
    int row = 1;
    /// <summary>
    /// Number of prefabs; data row k sits at adapter index k + mypCount - 1.
    /// </summary>
    int mypCount = 1;
    /// <summary>
    /// Row count from the previous DoInit, starting at -1, used to spot a change from empty to
    /// filled.
    /// </summary>
    int oldIndex = -1;
    bool isLoaded = true;

    public LazyDataHelper<Item> LazyData;

    List<object> list;
    /// <summary>
    /// Number of data rows: the list count divided by row, rounded up.
    /// </summary>
    int countL;

    public class OnPointerEvent : UnityEvent<PointerEventData> { }

    public OnPointerEvent onBeginDrag = new OnPointerEvent();
    public OnPointerEvent onEndDrag = new OnPointerEvent();
    public OnPointerEvent onDrag = new OnPointerEvent();

    public event Action<int> RemoveItemRequested;

    #region OSA implementation
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        vh = _Params.Orientation == BaseParams.OrientationEnum.VERTICAL;
        // Prefabs are collected before mypCount is read from them.
        _Params.InitItems();
        mypCount = _Params.ItemPrefabs.Count;
        // Created last; DoInit waits until it exists.
        LazyData = new LazyDataHelper<Item>(this, CreateItem);
    }

    void OnEnable()
    {
        AssignSys.AddAss<List<object>, int>("OSA_Scroll_Simple_" + getNameId, Init);
    }

    void OnDisable()
    {
        AssignSys.RemoveAt<List<object>, int>("OSA_Scroll_Simple_" + getNameId, Init);
    }

    /// <summary>
    /// RectTool.RectObj produces the List&lt;object&gt; stored here; the other overload stores its
    /// list as given.
    /// </summary>
    public void Init<T>(List<T> _list, int _row = 1)
    {
        list = RectTool.RectObj(_list);
        row = _row;
        DoInit();
    }

    public void Init(List<object> _list, int _row = 1)
    {
        list = _list;
        row = _row;
        DoInit();
    }

    /// <summary>
    /// Polls every 0.01 s until LazyData exists, which covers an Init sent through AssignSys from
    /// OnEnable before Start has run. Example: 10 entries, row 3 and 3 prefabs give countL 4 and 6
    /// adapter items, with indices 0 and 1 for leading views and 2 to 5 for rows.
    /// </summary>
    async void DoInit()
    {
        while (isLoaded == false)
        {
            await new WaitForSeconds(0.01f);
        }
        // A null list resets countL to zero.
        if (list != null)
        {
            countL = GetCount(list.Count, row);
        }
        else
        {
            countL = 0;
        }
        while (LazyData == null)
        {
            await new WaitForSeconds(0.01f);
        }
        LazyData.ResetItems(countL + mypCount - 1);
        // Only a change from 0 rows to some rows scrolls to the first data row; the first load
        // starts from -1, so it doesn't scroll.
        if (oldIndex == 0 && countL > 0)
        {
            SmoothScrollTo(mypCount - 1, 0.3f, 0.5f, 0.5f);
        }
        oldIndex = countL;

        isLoaded = true;
    }

    /// <summary>
    /// Maps the adapter index back to a row by subtracting mypCount - 1; leading views and holders
    /// without an Item are left as they are. With row 1 the single entry is passed, otherwise the
    /// slice for that row.
    /// </summary>
    void UpdateItem(MyItems it)
    {
        if (it.item == null)
        {
            return;
        }
        int ind = it.ItemIndex - mypCount + 1;

        if (ind < 0 || ind >= countL)
        {
            return;
        }
        if (row == 1)
        {
            it.item.Init(list[ind]);
        }
        else
        {
            it.item.Init(GetRange(ind, list.Count, row));
        }
    }

    /// <summary>
    /// Ceiling division: 10 entries in rows of 3 give 4.
    /// </summary>
    int GetCount(int lcount, int lrow)
    {
        if (lcount % lrow > 0)
        {
            return lcount / lrow + 1;
        }
        else
        {
            return lcount / lrow;
        }
    }

    /// <summary>
    /// The final row may be short: index 3, 10 entries and row 3 give last 12, so it takes 3 - 12 +
    /// 10 = 1 entry from 9. When last equals lcount, the count stays lrow.
    /// </summary>
    List<object> GetRange(int index, int lcount, int lrow)
    {
        int last = index * lrow + lrow;
        if (last >= lcount)
        {
            return list.GetRange(index * lrow, lrow - last + lcount);
        }
        else
        {
            return list.GetRange(index * lrow, lrow);
        }
    }

    public Item CreateItem(int itemIdex)
    {
        return new Item
        {
            index = itemIdex,
        };
    }

    /// <summary>
    /// Indices from mypCount - 1 upward share the last prefab, and lower ones use their own; with
    /// no prefabs the holder is returned uninitialised.
    /// </summary>
    protected override MyItems CreateViewsHolder(int itemIndex)
    {
        var item = new MyItems();
        if (mypCount != 0)
        {
            if (itemIndex >= mypCount)
            {
                item.Init(_Params.ItemPrefabs[mypCount - 1], itemIndex, true);
            }
            else
            {
                item.Init(_Params.ItemPrefabs[itemIndex], itemIndex, true);
            }
            if (item.item)
            {
                item.item.index = itemIndex;
            }
        }

        return item;
    }

    protected override void UpdateViewsHolder(MyItems newOrRecycled)
    {
        UpdateItem(newOrRecycled);
    }

    protected override void CollectItemsSizes(ItemCountChangeMode changeMode, int count, int indexIfInsertingOrRemoving, ItemsDescriptor itemsDesc)
    {
        base.CollectItemsSizes(changeMode, count, indexIfInsertingOrRemoving, itemsDesc);

        // Sizes are reread only on a reset with items; other changes keep the sizes the base class
        // set.
        if (changeMode != ItemCountChangeMode.RESET || count == 0)
            return;

        int first = 0;
        int lastExcl = first + count;

        itemsDesc.BeginChangingItemsSizes(first);
        for (int i = first; i < lastExcl; i++)
        {
            var height = _Params.DefaultItemSize;
            int get = i;
            if (i > mypCount - 1)
            {
                get = mypCount - 1;
            }
            // Each size is the prefab's rect height when vertical or its width when horizontal.
            height = _Params.Orientation == BaseParams.OrientationEnum.VERTICAL ? _Params.ItemPrefabs[get].GetComponent<RectTransform>().rect.height : _Params.ItemPrefabs[get].GetComponent<RectTransform>().rect.width;
            itemsDesc[i] = height;
        }
        itemsDesc.EndChangingItemsSizes();
    }

    /// <summary>
    /// Holders are reused only for the same index, or when both indices are data rows, since each
    /// leading view has its own prefab: with 3 prefabs a holder at 4 may show 7, but one at 1 shows
    /// only 1.
    /// </summary>
    protected override bool IsRecyclable(MyItems potentiallyRecyclable, int indexOfItemThatWillBecomeVisible, double sizeOfItemThatWillBecomeVisible)
    {
        int clast = mypCount - 1;
        int index = potentiallyRecyclable.ItemIndex;
        if (index == indexOfItemThatWillBecomeVisible || (index >= clast && indexOfItemThatWillBecomeVisible > clast))
        {
            return true;
        }
        return false;
    }

    protected override void OnItemIndexChangedDueInsertOrRemove(MyItems shiftedViewsHolder, int oldIndex, bool wasInsert, int removeOrInsertIndex)
    {
        base.OnItemIndexChangedDueInsertOrRemove(shiftedViewsHolder, oldIndex, wasInsert, removeOrInsertIndex);
        // A holder moved by an insert or remove is rebound to the row at its new index.
        UpdateItem(shiftedViewsHolder);
    }

    public override void ChangeItemsCount(ItemCountChangeMode changeMode, int itemsCount, int indexIfInsertingOrRemoving = -1, bool contentPanelEndEdgeStationary = false, bool keepVelocity = false)
    {
        base.ChangeItemsCount(changeMode, itemsCount, indexIfInsertingOrRemoving, contentPanelEndEdgeStationary, keepVelocity);
        if (OnItemsUpdated != null)
        {
            OnItemsUpdated.Invoke();
        }
    }

    /// <summary>Smoothly scroll to a specific item.</summary>
    public void RequestSmoothScrollTo(int index, Action onDone)
    {
        // index counts data rows only and must be 0 to countL - 1; other values are ignored.
        if (index < 0 || index + 1 > countL)
        {
            return;
        }

        const float duration = 1f;
        // Adding mypCount - 1 turns the row into an adapter index; the two 0.5 values centre the
        // item in the viewport.
        SmoothScrollTo(
            index + mypCount - 1,
            duration,
            Mathf.Clamp01(0.5f),
            Mathf.Clamp01(0.5f),
            progress =>
            {
                // onDone runs when progress reaches 1; returning true lets the animation run on.
                if (progress == 1f)
                {
                    onDone?.Invoke();
                }
                return true;
            },
            true
        );
    }

    void RemoveItemWithChecks(int index)
    {
        // The range check uses GetItemsCount, which includes the leading views.
        if (RemoveItemRequested != null && index >= 0 && index < GetItemsCount())
        {
            RemoveItemRequested(index);
        }
    }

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
    /// A delta mostly across the scroll axis hands the whole drag to ancestors through
    /// routeToParent; equal parts stay here.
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

        // Cleared so the next drag decides afresh.
        routeToParent = false;
    }


    #endregion
}

[Serializable]
public class MyParams : BaseParams
{
    public Transform itemsParent;
    [HideInInspector]
    public List<RectTransform> ItemPrefabs;

    [NonSerialized]
    public bool freezeItemEndEdgeWhenResizing = false;

    public override void InitIfNeeded(IOSA iAdapter)
    {
        base.InitIfNeeded(iAdapter);
    }

    /// <summary>
    /// Rebuilds ItemPrefabs from itemsParent's children in order; without itemsParent, the
    /// serialized list stays as it is.
    /// </summary>
    public void InitItems()
    {
        if (itemsParent)
        {
            ItemPrefabs.Clear();
            for (int i = 0; i < itemsParent.childCount; i++)
            {
                ItemPrefabs.Add(itemsParent.GetChild(i).GetComponent<RectTransform>());
            }
        }
    }
}
