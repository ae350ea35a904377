using System;
using UnityEngine;

/// <summary>
/// One goal in the game-target list (GameTargetInfo): the level it opens at, a mark when its award
/// can be taken, a mark once taken, and the selection frame. Clicking selects it in the window.
/// </summary>
public class GameTargetItemUI : BetterScrollObject
{
    public Action<GameTargetInfo> actionClickTargetInfo;
    public Func<GameTargetInfo, bool> actionIsSelect;

    public UILabel mLabLevel;
    public Transform mTrCanGet;
    public Transform mTrHasGet;
    public Transform mTrLock;
    public Transform mTrSelect;

    public GameTargetInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (GameTargetInfo)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        GameTargetInfo info = nowInfo;
        if (info == null)
        {
            return;
        }
        mLabLevel.text = GameUtils.GetLevelString(info.needLevel);
        bool open = MyTeamInfo.Instance.level >= info.needLevel;
        Utils.SetActive(mTrLock, !open);
        Utils.SetActive(mTrHasGet, info.hasGet);
        Utils.SetActive(mTrCanGet, open && !info.hasGet && info.CanGet());
        Utils.SetActive(mTrSelect, actionIsSelect != null && actionIsSelect(info));
    }

    public void OnClickItem()
    {
        if (nowInfo != null && actionClickTargetInfo != null)
        {
            actionClickTargetInfo(nowInfo);
        }
    }
}
