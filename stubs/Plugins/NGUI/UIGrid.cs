// Stands in for NGUI's UIGrid: Reposition lays the children out in cells, sorted as NGUI sorts them.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public delegate void OnReposition();

    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;
    public bool hideInactive = false;
    public bool keepWithinPanel = false;

    public OnReposition onReposition;

    /// Custom order. NGUI applies it when sorting is Custom; the prefabs that set it are not here,
    /// so a grid whose sorting is still None uses it too once it is given.
    public System.Comparison<Transform> onCustomSort;

    [HideInInspector] [SerializeField] bool sorted = false;

    protected bool mReposition = false;
    protected bool mInitDone = false;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting == Sorting.None && sorted) sorting = Sorting.Alphabetic;
        if (arrangement != Arrangement.CellSnap)
        {
            if (sorting == Sorting.Alphabetic) StableSort(list, SortByName);
            else if (sorting == Sorting.Horizontal) StableSort(list, SortHorizontal);
            else if (sorting == Sorting.Vertical) StableSort(list, SortVertical);
            else if (onCustomSort != null && (sorting == Sorting.Custom || sorting == Sorting.None)) StableSort(list, onCustomSort);
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return (index < list.Count) ? list[index] : null;
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    /// <summary>
    /// Insertion sort that keeps children that compare equal in hierarchy order; NGUI sorts with
    /// List.Sort, which does not promise that, so ties may come out ordered differently there.
    /// </summary>
    static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        for (int i = 1; i < list.Count; ++i)
        {
            Transform t = list[i];
            int j = i - 1;
            while (j >= 0 && cmp(list[j], t) > 0) { list[j + 1] = list[j]; --j; }
            list[j + 1] = t;
        }
    }

    protected virtual void Init() { mInitDone = true; }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    /// Places the children cell by cell (row by row for Horizontal, column by column for Vertical),
    /// maxPerLine to a line (0 = one line), then shifts them for the pivot.
    public virtual void Reposition()
    {
        mReposition = false;
        if (!mInitDone) Init();
        List<Transform> list = GetChildList();
        ResetPosition(list);
        if (onReposition != null) onReposition();
    }

    protected void ResetPosition(List<Transform> list)
    {
        mReposition = false;
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else
            {
                pos = (arrangement == Arrangement.Horizontal) ?
                    new Vector3(cellWidth * x, -cellHeight * y, depth) :
                    new Vector3(cellWidth * y, -cellHeight * x, depth);
            }
            // Positions are set at once; animateSmoothly and keepWithinPanel are ignored here,
            // whereas NGUI moves children with SpringPosition when animateSmoothly is on during
            // play and constrains them to the panel when keepWithinPanel is set.
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            for (int i = 0; i < list.Count; ++i)
            {
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }
    }
}
