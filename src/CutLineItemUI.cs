/*
 * Renders one map-line row in a scrolling list from the MapLineInfo bound as Data. A click on the
 * row is forwarded through actionCutLine, which the owner assigns.
 */
using UnityEngine;

public class CutLineItemUI : BetterScrollObject
{
    public System.Action<MapLineInfo> actionCutLine;

    private UILabel mLabIndex;
    private UILabel mLabCount;
    private UIButton mBtnOp;

    protected override void OnInit()
    {
        mLabIndex = transform.Find("index").GetComponent<UILabel>();
        mLabCount = transform.Find("count").GetComponent<UILabel>();
        mBtnOp = transform.Find("btn").GetComponent<UIButton>();
    }

    MapLineInfo nowInfo
    { 
        get
        {
            if (Data != null)
                return (MapLineInfo)Data;
            return null;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        MapLineInfo info = nowInfo;
        if (info != null)
        {
            mLabIndex.text = GameUtils.ToDoubleZeroString(info.line + 1);
            mLabCount.text = info.nowPlayer + "/" + info.maxPlayer;
            // The button sprite marks the line that the current level is on.
            if (info.line == MainGame.Instance.GetCurLevelInfo().mapLine)
            {
                mBtnOp.normalSprite = "image_an0";
            }
            else
            {
                mBtnOp.normalSprite = "com_89";
            }
        }
    }

    public void OnClickLine()
    {
        MapLineInfo info = nowInfo;
        // A click does nothing if no handler is set or no data is bound.
        if (actionCutLine != null && info != null)
        {
            actionCutLine(info);
        }
    }
}
