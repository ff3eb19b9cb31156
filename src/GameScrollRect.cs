/*
 * Virtualises a scrolling grid by parking every added item, inactive, under a hidden clone of the
 * content. Only one page of columnCount × rowCount items, starting at beginIndex, is activated and
 * moved under the real content. Add resizes the content for the grid and calls IEShowInit, which
 * refreshes the page while the content holds fewer children than a page. GSRValueChanged derives
 * the first visible index from the content offset, and RefreshShowList swaps items in and out.
 * Remove, RemoveAll and both Sort overloads force every shown item to be laid out again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameScrollRect : ScrollRect, IComparer<GameObject>
{
    public int columnCount = 1;
    public int rowCount = 1;
    public Vector2 cellSize = Vector2.zero;
    public Vector2 spacing = Vector2.zero;

    private List<GameObject> dataList;
    private List<GameObject> currentShowList;
    private List<GameObject> currentShowListTemp;
    private System.Comparison<GameObject> dlgSort;

    /// <summary>
    /// Starts at -1 so that the first computed index, which is at least 0, never matches it and the
    /// first refresh is not skipped.
    /// </summary>
    private int beginIndex = -1;

    /// <summary>
    /// Hidden clone of content that holds every off-page item. Because it is inactive, parked items
    /// neither render nor receive input.
    /// </summary>
    private Transform contentBackup;

    /// <summary>
    /// 是否初始化滑动
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// 强制刷新
    /// </summary>
    private bool isForce = false;

    /// <summary>
    /// The content is anchored top-left and reset to zero size before it is cloned, so the clone
    /// gets the same anchors. The clone copies whatever children content has at this moment.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        dataList = new List<GameObject>();
        currentShowList = new List<GameObject>();
        currentShowListTemp = new List<GameObject>();
        if (Application.isPlaying && content != null)
        {
            this.content.anchorMin = new Vector2(0, 1);
            this.content.anchorMax = new Vector2(0, 1);
            this.content.sizeDelta = new Vector2(0, 0);
            this.content.anchoredPosition = Vector2.zero;
            contentBackup = Instantiate(content);
            contentBackup.SetParent(transform);
            contentBackup.localScale = content.localScale;
            contentBackup.localPosition = Vector3.zero;
            (contentBackup as RectTransform).anchoredPosition = Vector2.zero;
            contentBackup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Base scrolling in LateUpdate is suppressed until the first drag begins. Until then,
    /// ScrollRect does not move or clamp the content by itself.
    /// </summary>
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);
        isInit = true;
    }

    /// <summary>
    /// Left empty so the canvas rebuild pass does none of the base ScrollRect layout work.
    /// </summary>
    public override void Rebuild(CanvasUpdate executing)
    {
    }

    protected override void LateUpdate()
    {
        if (!isInit)
        {
            return;
        }
        base.LateUpdate();
    }

    public void Add(RectTransform rectTransform)
    {
        rectTransform.gameObject.SetActive(false);
        rectTransform.SetParent(contentBackup);
        rectTransform.transform.localScale = Vector3.one;
        rectTransform.name = "item_" + dataList.Count;
        rectTransform.pivot = new Vector2(0, 1);
        rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.anchorMax = new Vector2(0, 1);
        rectTransform.sizeDelta = cellSize;
        dataList.Add(rectTransform.gameObject);

        // When both axes scroll, the content is sized as a square whose side is ceil(sqrt(count))
        // items. For example, 10 items give a side of 4 and a 4×4 area.
        if (horizontal && vertical)
        {
            int wc = Mathf.CeilToInt(Mathf.Pow(dataList.Count, 0.5f));
            this.content.sizeDelta = new Vector2(itemSize.x * wc, itemSize.y * wc);
        }
        else if (horizontal)
        {
            // Columns are ceil(count / rowCount) and height is capped at rowCount. For example, 7
            // items with rowCount 3 give 3×3, and 2 items give 1 column by 2 rows.
            int wc = dataList.Count / rowCount;
            if (dataList.Count % rowCount > 0)
            {
                wc += 1;
            }
            int hc = dataList.Count < rowCount ? dataList.Count : rowCount;
            this.content.sizeDelta = new Vector2(itemSize.x * wc, itemSize.y * hc);
        }
        else if (vertical)
        {
            // Mirrors the horizontal case. Rows are ceil(count / columnCount) and width is capped
            // at columnCount.
            int hc = dataList.Count / columnCount;
            if (dataList.Count % columnCount > 0)
            {
                hc += 1;
            }
            int wc = dataList.Count < columnCount ? dataList.Count : columnCount;
            this.content.sizeDelta = new Vector2(itemSize.x * wc, itemSize.y * hc);
        }
        IEShowInit();
    }

    public void GSRValueChanged()
    {
        int minIndex = GetMinIndex();
        if (!isForce)
        {
            // && binds before ||, so this returns when the start index is unchanged and more than
            // a page is shown, or when the index is negative. A forced call never returns here.
            if (minIndex == beginIndex && currentShowList.Count > pageSize || minIndex < 0)
            {
                return;
            }
        }
        // isForce is consumed by one refresh and then cleared, so only the next refresh after
        // Remove or RemoveAll repositions every item.
        beginIndex = minIndex;
        RefreshShowList(isForce);
        if (isForce)
        {
            isForce = false;
        }
    }

    /// <summary>
    /// Each item in [beginIndex, beginIndex + pageSize) is taken off currentShowList, so what is
    /// left there has scrolled out and is parked. For example, with a page of 6 and beginIndex
    /// moving from 0 to 3, items 3–5 stay put, 6–8 are activated and positioned, and 0–2 are
    /// parked.
    /// </summary>
    private void RefreshShowList(bool force = false)
    {
        currentShowListTemp.Clear();
        for (int i = beginIndex; i < dataList.Count && i < beginIndex + pageSize; ++i)
        {
            // Items that are already active keep their position unless force is set, which is
            // needed after sorting or removal shifts indices.
            if (!dataList[i].activeSelf || force)
            {
                dataList[i].SetActive(true);
                dataList[i].transform.SetParent(content);
                dataList[i].transform.localScale = Vector3.one;
                SetItemPosition(i, dataList[i].transform as RectTransform);
            }
            currentShowListTemp.Add(dataList[i]);
            currentShowList.Remove(dataList[i]);
        }
        foreach (var obj in currentShowList)
        {
            obj.SetActive(false);
            obj.transform.SetParent(contentBackup);
        }
        currentShowList.Clear();
        currentShowList.AddRange(currentShowListTemp);
    }

    /// <summary>
    /// Sorts a sub-range by passing this object as the IComparer. Compare then forwards to the
    /// stored comparison. The forced refresh repositions the shown items because their indices may
    /// have changed.
    /// </summary>
    public void Sort(int index, int count, System.Comparison<GameObject> comparison)
    {
        dlgSort = comparison;
        dataList.Sort(index, count, this);
        RefreshShowList(true);
    }

    public void Sort(System.Comparison<GameObject> comparison)
    {
        dataList.Sort(comparison);
        RefreshShowList(true);
    }

    /// <summary>
    /// Horizontal uses column = index / rowCount and row = index % rowCount, with y made negative
    /// so rows go downward. If both axes are on, the vertical formulas overwrite. For example,
    /// vertical with columnCount 3, index 4, cellSize 100 and spacing 10 gives x = 1 and y = -1, so
    /// the position is (120, -120).
    /// </summary>
    private void SetItemPosition(int index, RectTransform rectTransform)
    {
        int x = 0;
        int y = 0;
        if (horizontal)
        {
            x = index / rowCount;
            y = -index % rowCount;
        }
        if (vertical)
        {
            y = -index / columnCount;
            x = index % columnCount;
        }
        rectTransform.localPosition = Vector3.zero;
        rectTransform.anchoredPosition = new Vector2(x * itemSize.x + spacing.x, y * itemSize.y - spacing.y);
    }
    /// <summary>
    /// Returns 0 when no range comparison has been stored, which makes the elements compare as
    /// equal.
    /// </summary>
    public int Compare(GameObject x, GameObject y)
    {
        if (dlgSort != null)
        {
            return dlgSort(x, y);
        }
        return 0;
    }
    /// <summary>
    /// Counts whole cell-plus-spacing steps scrolled, scaled by the content scale, and multiplies
    /// by the row or column count. For example, rowCount 2, a step of 110 and x = -250 give
    /// floor(2.27) × 2 = 4. The result is pulled back so a full page fits at the end, then clamped
    /// to at least 0.
    /// </summary>
    private int GetMinIndex()
    {
        int min = 0;
        if (horizontal)
        {
            // A positive x means the content is pulled past its left edge, so the view is treated
            // as showing the start.
            if (content.anchoredPosition.x > 0)
            {
                return 0;
            }
            var dif = Mathf.Abs(content.anchoredPosition.x);
            min = Mathf.FloorToInt(dif / (itemSize.x * content.localScale.x)) * rowCount;
            if(min + pageSize > dataList.Count)
            {
                min = dataList.Count - pageSize;
            }
        }
        if (vertical)
        {
            if(content.anchoredPosition.y < 0)
            {
                return 0;
            }
            var dif = Mathf.Abs(content.anchoredPosition.y);
            min = Mathf.FloorToInt(dif / (itemSize.y * content.localScale.y)) * columnCount;
            if (min + pageSize > dataList.Count)
            {
                min = dataList.Count - pageSize;
            }
        }
        if (min < 0)
        {
            min = 0;
        }

        return min;
    }

    private int pageSize
    {
        get
        {
            return columnCount * rowCount;
        }
    }

    private Vector2 itemSize
    {
        get
        {
            return cellSize + spacing;
        }
    }

    /// <summary>
    /// The page is refreshed only while the content has fewer children than a page, which covers
    /// filling the first page as items are added. Each scrollbar's size is its own length divided
    /// by the content length on that axis.
    /// </summary>
    private void IEShowInit()
    {
        if (content.childCount < pageSize)
        {
            GSRValueChanged();
        }

        if (horizontalScrollbar != null)
        {
            horizontalScrollbar.size = (horizontalScrollbar.transform as RectTransform).sizeDelta.x / content.sizeDelta.x;
        }

        if (verticalScrollbar != null)
        {
            verticalScrollbar.size = (verticalScrollbar.transform as RectTransform).sizeDelta.y / content.sizeDelta.y;
        }
    }

    /// <summary>
    /// DestroyImmediate removes the child at once, so the childCount check in IEShowInit already
    /// sees the lower count. isForce makes the next refresh lay out the remaining items again in
    /// their new slots.
    /// </summary>
    public void Remove(RectTransform rectTransform)
    {
        dataList.Remove(rectTransform.gameObject);
        currentShowList.Remove(rectTransform.gameObject);
        DestroyImmediate(rectTransform.gameObject);
        isForce = true;
        IEShowInit();
    }

    /// <summary>
    /// The null check covers calls made before Awake has created the lists. After everything is
    /// destroyed, the offset and size are reset and a forced refresh clears the shown list.
    /// </summary>
    public void RemoveAll()
    {
        if (dataList == null)
        {
            return;
        }
        while (dataList.Count > 0)
        {
            GameObject obj = dataList[0];
            dataList.RemoveAt(0);
            currentShowList.Remove(obj);
            DestroyImmediate(obj);
        }
        content.anchoredPosition = Vector2.zero;
        content.sizeDelta = Vector2.zero;
        isForce = true;
        GSRValueChanged();
    }
}
