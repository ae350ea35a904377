using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clipped list that shows any number of data items with a fixed set of recycled cells
/// (BetterScrollObject). Only the items inside the view, plus one line, are bound to cells; as the
/// list scrolls, cells leaving the view are rebound to the items entering it.
/// Cells are laid out on a grid of cellWidth x cellHeight, maxPerLine per line, starting at the
/// template's position. Items can have their own length along the scroll axis through
/// OnCalculationLength (one item per line only).
/// </summary>
[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Interaction/Better Scroll View")]
public class BetterScrollView : MonoBehaviour
{
    public delegate void BetterScrollCallBack(BetterList<BetterScrollObject> _list);

    public enum Movement
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Cell template: a child of the view (hidden, its position marks the first cell) or a prefab.
    /// </summary>
    public GameObject itemPrefab;

    public Movement movement = Movement.Vertical;

    /// <summary>
    /// Cells per line: columns of a vertical list, rows of a horizontal one.
    /// </summary>
    public int maxPerLine = 1;

    public float cellWidth = 100f;

    public float cellHeight = 100f;

    /// <summary>
    /// How much momentum gets applied when the press is released after dragging.
    /// </summary>
    public float momentumAmount = 35f;

    /// <summary>
    /// Part of the view length moved by one unit of scroll wheel.
    /// </summary>
    public float scrollWheelFactor = 0.25f;

    /// <summary>
    /// Called each time cells are created, with every cell of the view, so the owner can wire them.
    /// </summary>
    public BetterScrollCallBack OnScrollInitFinish;

    /// <summary>
    /// Length of one item along the scroll axis; when null every item is one cell long.
    /// </summary>
    public Func<object, float> OnCalculationLength;

    private List<object> mDatas = new List<object>();
    private BetterList<BetterScrollObject> mCells = new BetterList<BetterScrollObject>();

    private Transform mTrans;
    private UIPanel mPanel;
    private bool mHasInit = false;
    private Vector3 mStartPos;
    private Vector2 mStartClipOffset;
    private Vector3 mCellOrigin = Vector3.zero;

    /// <summary>
    /// Distance scrolled from the first item, along the scroll axis.
    /// </summary>
    private float mScrollPos = 0f;

    private bool mPressed = false;
    private Plane mPlane;
    private Vector3 mLastPos;
    private Vector3 mMomentum = Vector3.zero;
    private float mWheel = 0f;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public float CellWidth { get { return cellWidth; } }

    public float CellHeight { get { return cellHeight; } }

    /// <summary>
    /// True for a vertical list whose content is longer than its view.
    /// </summary>
    public bool shouldMoveVertically
    {
        get
        {
            Init();
            return movement == Movement.Vertical && ContentLength() > ViewLength();
        }
    }

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (mHasInit)
        {
            return;
        }
        mHasInit = true;
        mTrans = transform;
        mStartPos = mTrans.localPosition;
        mStartClipOffset = panel.clipOffset;
        if (itemPrefab != null && itemPrefab.transform.parent == mTrans)
        {
            mCellOrigin = itemPrefab.transform.localPosition;
            itemPrefab.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (mPressed)
        {
            return;
        }
        float dt = RealTime.deltaTime;
        if (mWheel != 0f)
        {
            MoveScroll(-mWheel * ViewLength());
            mWheel = 0f;
        }
        if (mMomentum.sqrMagnitude > 0.0001f)
        {
            Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, dt);
            MoveAbsolute(offset);
        }
        else
        {
            mMomentum = Vector3.zero;
        }
    }

    #region data
    public void ClearData()
    {
        Init();
        mDatas.Clear();
        Refresh(false);
    }

    public void AddItem(object _item)
    {
        Init();
        mDatas.Add(_item);
        Refresh(false);
    }

    public void AddItemList<T>(List<T> _list)
    {
        Init();
        if (_list != null)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                mDatas.Add(_list[i]);
            }
        }
        Refresh(false);
    }

    /// <summary>
    /// Binds every shown cell again, so cells redraw data that changed in place.
    /// </summary>
    public void RefreshCurrent()
    {
        Init();
        Refresh(true);
    }

    /// <summary>
    /// Destroys the cells and builds them again (OnScrollInitFinish fires with the new ones).
    /// </summary>
    public void ReSetCells()
    {
        Init();
        for (int i = 0; i < mCells.size; i++)
        {
            if (mCells[i] != null)
            {
                Destroy(mCells[i].gameObject);
            }
        }
        mCells.Clear();
        CreateCells(NeedCellCount());
        Refresh(true);
    }

    /// <summary>
    /// The cell showing data item _index, or null when that item is not shown.
    /// </summary>
    public Transform GetTransByIndex(int _index)
    {
        for (int i = 0; i < mCells.size; i++)
        {
            BetterScrollObject cell = mCells[i];
            if (cell != null && cell.CurIndex == _index && cell.gameObject.activeSelf)
            {
                return cell.transform;
            }
        }
        return null;
    }
    #endregion

    #region position
    public void ResetPosition()
    {
        Init();
        mMomentum = Vector3.zero;
        SetScroll(0f);
    }

    public void ToEnd()
    {
        Init();
        mMomentum = Vector3.zero;
        SetScroll(MaxScroll());
    }

    /// <summary>
    /// Scrolls so that the line holding _data comes first (as far as the list can scroll).
    /// </summary>
    public void MoveTo(object _data)
    {
        Init();
        int index = mDatas.IndexOf(_data);
        if (index < 0)
        {
            return;
        }
        mMomentum = Vector3.zero;
        SetScroll(LineOffset(index / LineSize()));
    }

    public void Press(bool _pressed)
    {
        Init();
        if (!enabled || !NGUITools.GetActive(gameObject))
        {
            return;
        }
        mPressed = _pressed;
        if (_pressed)
        {
            mMomentum = Vector3.zero;
            mLastPos = UICamera.lastWorldPosition;
            mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
        }
    }

    public void Drag()
    {
        Init();
        if (!enabled || !NGUITools.GetActive(gameObject) || !mPressed || UICamera.currentCamera == null)
        {
            return;
        }
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        float dist = 0f;
        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;
            mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
            MoveAbsolute(offset);
        }
    }

    public void Scroll(float _delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f)
        {
            mWheel += _delta * scrollWheelFactor;
        }
    }

    /// <summary>
    /// Moves the content by a world-space offset, keeping only the part along the scroll axis.
    /// </summary>
    private void MoveAbsolute(Vector3 _absolute)
    {
        Vector3 a = mTrans.InverseTransformPoint(_absolute);
        Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
        Vector3 rel = a - b;
        // Content dragged up (or left) shows the items further down the list.
        MoveScroll(movement == Movement.Vertical ? rel.y : -rel.x);
    }

    private void MoveScroll(float _delta)
    {
        if (_delta == 0f)
        {
            return;
        }
        SetScroll(mScrollPos + _delta);
    }

    private void SetScroll(float _pos)
    {
        mScrollPos = Mathf.Clamp(_pos, 0f, MaxScroll());

        // The content moves one way and the clip region the other, so the view stays in place on
        // screen while the cells slide under it.
        Vector3 move = movement == Movement.Vertical ? new Vector3(0f, mScrollPos, 0f) : new Vector3(-mScrollPos, 0f, 0f);
        mTrans.localPosition = mStartPos + move;
        panel.clipOffset = new Vector2(mStartClipOffset.x - move.x, mStartClipOffset.y - move.y);

        Refresh(false);
    }

    private float MaxScroll()
    {
        return Mathf.Max(0f, ContentLength() - ViewLength());
    }
    #endregion

    #region layout
    private float CellLength()
    {
        return movement == Movement.Vertical ? cellHeight : cellWidth;
    }

    private int LineSize()
    {
        return Mathf.Max(1, maxPerLine);
    }

    private int LineCount()
    {
        int size = LineSize();
        return (mDatas.Count + size - 1) / size;
    }

    private bool HasItemLength()
    {
        return OnCalculationLength != null && LineSize() == 1;
    }

    /// <summary>
    /// Distance from the first line to the start of line _line.
    /// </summary>
    private float LineOffset(int _line)
    {
        if (!HasItemLength())
        {
            return _line * CellLength();
        }
        float offset = 0f;
        for (int i = 0; i < _line && i < mDatas.Count; i++)
        {
            offset += OnCalculationLength(mDatas[i]);
        }
        return offset;
    }

    private float ContentLength()
    {
        return LineOffset(LineCount());
    }

    private float ViewLength()
    {
        Vector2 size = panel.GetViewSize();
        return movement == Movement.Vertical ? size.y : size.x;
    }

    /// <summary>
    /// First line inside the view at the current scroll position.
    /// </summary>
    private int FirstLine()
    {
        if (!HasItemLength())
        {
            float len = CellLength();
            return len > 0f ? Mathf.Max(0, (int)(mScrollPos / len)) : 0;
        }
        float offset = 0f;
        for (int i = 0; i < mDatas.Count; i++)
        {
            float next = offset + OnCalculationLength(mDatas[i]);
            if (next > mScrollPos)
            {
                return i;
            }
            offset = next;
        }
        return Mathf.Max(0, mDatas.Count - 1);
    }

    /// <summary>
    /// Enough cells to cover the view plus one line. Without a known view size nothing is
    /// recycled and every item gets its own cell.
    /// </summary>
    private int NeedCellCount()
    {
        float view = ViewLength();
        float len = CellLength();
        int size = LineSize();
        if (view <= 0f || len <= 0f)
        {
            return LineCount() * size;
        }
        return (Mathf.CeilToInt(view / len) + 1) * size;
    }

    private Vector3 CellPosition(int _index)
    {
        int size = LineSize();
        int line = _index / size;
        int col = _index % size;
        if (movement == Movement.Vertical)
        {
            return mCellOrigin + new Vector3(col * cellWidth, -LineOffset(line), 0f);
        }
        return mCellOrigin + new Vector3(LineOffset(line), -col * cellHeight, 0f);
    }
    #endregion

    #region cells
    private void CreateCells(int _count)
    {
        if (_count <= mCells.size)
        {
            return;
        }
        if (itemPrefab == null)
        {
            Debug.LogError("BetterScrollView has no item prefab: " + name);
            return;
        }
        while (mCells.size < _count)
        {
            GameObject go = Instantiate(itemPrefab) as GameObject;
            go.name = itemPrefab.name + mCells.size;
            Utils.SetTransParent(go, mTrans);
            BetterScrollObject cell = go.GetComponent<BetterScrollObject>();
            if (cell == null)
            {
                Debug.LogError("item prefab has no BetterScrollObject: " + itemPrefab.name);
                Destroy(go);
                return;
            }
            cell.InitObject();
            go.SetActive(false);
            mCells.Add(cell);
        }
        if (OnScrollInitFinish != null)
        {
            OnScrollInitFinish(mCells);
        }
    }

    /// <summary>
    /// Binds the items of the visible lines to cells (item i always uses cell i % cell count) and
    /// hides the cells left without an item. Cells already showing their item are only rebound
    /// when _force is set.
    /// </summary>
    private void Refresh(bool _force)
    {
        int need = NeedCellCount();
        if (need > mCells.size && mDatas.Count > 0)
        {
            CreateCells(need);
            _force = true;
        }

        int count = mCells.size;
        if (count == 0)
        {
            return;
        }

        int first = FirstLine() * LineSize();
        if (first + count > mDatas.Count)
        {
            first = Mathf.Max(0, mDatas.Count - count);
            first -= first % LineSize();
        }

        bool[] used = new bool[count];
        for (int i = first; i < first + count && i < mDatas.Count; i++)
        {
            int slot = i % count;
            BetterScrollObject cell = mCells[slot];
            used[slot] = true;
            if (cell == null)
            {
                continue;
            }
            cell.transform.localPosition = CellPosition(i);
            if (!cell.gameObject.activeSelf)
            {
                cell.gameObject.SetActive(true);
            }
            if (_force || cell.CurIndex != i || cell.Data != mDatas[i])
            {
                cell.SetData(mDatas[i], i);
            }
        }

        for (int i = 0; i < count; i++)
        {
            BetterScrollObject cell = mCells[i];
            if (!used[i] && cell != null)
            {
                cell.Reset();
                if (cell.gameObject.activeSelf)
                {
                    cell.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion
}
