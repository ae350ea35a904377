/*
 * Base for an item inside a scroll view: SetData stores an object and its index and then calls
 * OnChange, Reset sets the index back to -1 and calls OnReset, and Awake calls OnInit. Subclasses
 * override these hooks, and GetBounds measures the widgets under this transform in its own space.
 */
using UnityEngine;

/// <summary>
/// 可在L3dragscrollview中拖拽item拖拽并自动适配大小 脚本挂在子节点上
/// </summary>
public class ChatScrollObj : MonoBehaviour
{
    private object mData;
    /// <summary>
    /// -1 means no data is bound; Reset restores it.
    /// </summary>
    private int mScrollIndex = -1;

    /// get data	
    public object Data { get { return mData; } }

	/// <summary>
	/// set data
	/// </summary>
	/// <param name="_data"></param>
	/// <param name="_index"></param>
    public void SetData(object _data, int _index)
    {
        mData = _data;
        mScrollIndex = _index;

        OnChange();
    }

    /// Scroll Index	
    public int scrollIndex { get { return mScrollIndex; } }

    /// unloading data	
    public void Reset()
    {
        mScrollIndex = -1;

        OnReset();
    }

    void Start()
    {

    }

    void Awake()
    {
        OnInit();
    }

    protected virtual void OnInit()
    {

    }

    protected virtual void OnChange()
    {

    }

    protected virtual void OnReset()
    {

    }

    public virtual Bounds GetBounds()
    {
        return NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
    }
}
