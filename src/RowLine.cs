/*
 * Collects widgets placed left to right in one row of a fixed-width region, tracking the remaining
 * width and the tallest widget, then sets each widget's y so their bottom edges line up. Rows come
 * from a static pool shared by every caller, used in order: Create, Init, AddWidget calls,
 * ResetHeight, then Replace to return the row.
 */
using System.Collections.Generic;
using UnityEngine;

public class RowLine
{
    BetterList<UIWidget> lineWidget = new BetterList<UIWidget>();
    int mLineHeight = 0;
    int lineY = 0;

    //★/ <summary> 行的剩余宽度 </summary>
    int mLineSurplus = 0;

    //★/ <summary> Region的总区域宽度 </summary>
    int mRegionWidth = 0;

    //★/ <summary> 控件横向间距 </summary>
    int mSpacingX = 0;

    #region 属性

    /// <summary> 行的剩余宽度</summary>
    public int lineSurplus { get { return mLineSurplus; } }

    /// <summary> 行的高度</summary>
    public int lineHeight { get { return mLineHeight; } }

    /// <summary> 行的已用宽度</summary>
    public int lineWidth { get { return mRegionWidth - mLineSurplus; } }

    #endregion 属性

    #region GameMethod

    private RowLine() { }

    /// <summary>
    /// Shared by every user of RowLine; Replace appends here and Create takes from the front.
    /// </summary>
    static List<RowLine> rowPool = new List<RowLine>();

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_regionWidth">最大宽度</param>
    /// <param name="_spacingX">控件间距X</param>
    public void Init(int _regionWidth, int _spacingX)
    {
        mLineSurplus = _regionWidth;
        mRegionWidth = _regionWidth;
        mSpacingX = _spacingX;

        lineY = 0;
        mLineHeight = 0;
        lineWidget.Clear();
    }

    /// <summary>
    /// 创建一个新的行
    /// </summary>
    /// <returns></returns>
    public static RowLine Create()
    {
        // A pooled row keeps its old widgets and sizes until Init is called, so Init must follow
        // Create.
        if (rowPool.Count > 0)
        {
            RowLine rowLine = rowPool[0];
            rowPool.RemoveAt(0);
            return rowLine;
        }

        RowLine irl = new RowLine();

        return irl;
    }

    /// <summary>
    /// 添加一个widget
    /// </summary>
    /// <param name="widget">添加的控件</param>
    public void AddWidget(UIWidget _widget)
    {
        lineWidget.Add(_widget);

        if (_widget.height > lineHeight)  //行的高度必须包含最高高度的控件
            mLineHeight = _widget.height;

        Vector3 lp = _widget.transform.localPosition;
        lp.x = mRegionWidth - mLineSurplus;
        _widget.transform.localPosition = lp;

        // Example: region 200, spacing 4; a first widget 50 wide goes to x 0 and leaves 146, and
        // the next one goes to x 54. The surplus never goes below 0.
        mLineSurplus = Mathf.Max(lineSurplus - _widget.width - (lineWidget.size > 0 ? mSpacingX : 0), 0); //当前行的剩余宽度
    }

    public void ResetHeight(int _lineY)
    {
        lineY = _lineY;

        for (int i = 0; i < lineWidget.size; i++)
        {
            Vector3 lp = lineWidget[i].transform.localPosition;
            // Example: row height 30, widget 20 tall, lineY 0 gives y -10, moving the shorter
            // widget down by the height difference.
            lp.y = lineY - (lineHeight - lineWidget[i].height); //根据控件大小设定控件的Y位置(让底端对齐)
            lineWidget[i].transform.localPosition = lp;
        }
    }

    public void Replace()
    {
        rowPool.Add(this);
    }

    #endregion GameMethod
}
