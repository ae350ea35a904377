using UnityEngine;

/// <summary>
/// One recycled cell of a BetterScrollView. The view binds a data item to the cell with SetData;
/// subclasses read it through Data and redraw in OnChange.
/// </summary>
public class BetterScrollObject : MonoBehaviour
{
    /// <summary>
    /// Bound item, or null before the first SetData and after Reset.
    /// </summary>
    private object mData;

    /// <summary>
    /// Index of the bound item in the view's data list; -1 while nothing is bound.
    /// </summary>
    private int mCurIndex = -1;

    private bool mHasInit = false;

    public object Data { get { return mData; } }

    public int CurIndex { get { return mCurIndex; } }

    void Awake()
    {
        InitObject();
    }

    /// <summary>
    /// Runs OnInit once, whether the cell was created active (Awake) or is first used by its view.
    /// </summary>
    public void InitObject()
    {
        if (mHasInit)
        {
            return;
        }
        mHasInit = true;
        OnInit();
    }

    public void SetData(object _data, int _index)
    {
        InitObject();
        mData = _data;
        mCurIndex = _index;
        OnChange();
    }

    /// <summary>
    /// Unbinds the cell when its index leaves the data list.
    /// </summary>
    public void Reset()
    {
        mData = null;
        mCurIndex = -1;
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnChange()
    {
    }
}
