//********************************************************************
// 描  述:  王奖选择
//********************************************************************
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

#endregion

/// <summary>
/// Lists boss NPC choices for the mob_invade or mob_treasure_boss activity a page at a time, in a
/// fixed set of NpcSelectUI slots, with left and right arrows to move between pages. The activity
/// arrives as the only parameter, and OnGetWndParamList returns it in the same form.
/// </summary>
public class NpcSelectWindow : MyWindow
{
    public UILabel mLabTitle;
    public UILabel mLabCount;
    public UIGrid mGrid;
    public Transform mTrLeft;
    public Transform mTrRight;
    private ActivityInfo mActivityInfo;
    public List<NpcSelectUI> mListNpcSelectUI = new List<NpcSelectUI>();
    /// <summary>
    /// RefreshPage overwrites this with the page actually shown, and the arrow buttons step from
    /// it.
    /// </summary>
    int curpage = 1;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object> ( ) { mActivityInfo } ;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mActivityInfo = (ActivityInfo) _params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        SetPage();
        // The title uses language 9685 for mob_invade and 9677 otherwise; the count label shows
        // the activity's remaining count.
        mLabTitle.text = LanguageManager.Instance.GetLanguage(mActivityInfo.GetActivityType == LivenessActivityType.mob_invade ? 9685 : 9677);
        mLabCount.text = LanguageManager.Instance.GetLanguage(1741, mActivityInfo.leftCount);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
        foreach (NpcSelectUI temp in mListNpcSelectUI)
        {
            // Releases each slot's render camera.
            temp.Revert();
        }
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<NpcSelectWindow>();
    }

    /// <summary>
    /// Starts at the manager's current page for the two supported activity types; for any other
    /// type, no slot is filled.
    /// </summary>
    private void SetPage()
    {
        int page = 0;
        if(mActivityInfo.GetActivityType == LivenessActivityType.mob_invade)
        {
            page = ActivityManager.Instance.GetNowNpcSelectPage(LivenessActivityType.mob_invade);
        }
        else if (mActivityInfo.GetActivityType == LivenessActivityType.mob_treasure_boss)
        {
            page = ActivityManager.Instance.GetNowNpcSelectPage(LivenessActivityType.mob_treasure_boss);
        }
        else
        {
            return;
        }
        RefreshPage(page);
    }

    void RefreshPage(int page)
    {
        List<npcSelectData> listWorldBossData = new List<npcSelectData>();
        if (mActivityInfo.GetActivityType == LivenessActivityType.mob_invade)
        {
            listWorldBossData =
                ActivityManager.Instance.GetNpcSelectDataByPage(LivenessActivityType.mob_invade, page);
        }
        else if(mActivityInfo.GetActivityType == LivenessActivityType.mob_treasure_boss)
        {
            listWorldBossData =
                ActivityManager.Instance.GetNpcSelectDataByPage(LivenessActivityType.mob_treasure_boss, page);
        }
        else
        {
            return;
        }
        // An empty page changes nothing, not even curpage, so stepping past either end leaves the
        // current page showing.
        if (listWorldBossData.Count < 1)
        {
            return;
        }
        for (int i = 0; i < mListNpcSelectUI.Count; i++)
        {
            // Slots beyond the entry count are hidden; for example, four slots and three entries
            // hide the fourth.
            if (listWorldBossData.Count < i + 1)
            {
                mListNpcSelectUI[i].SetUI(null, mActivityInfo);
            }
            else
            {
                mListNpcSelectUI[i].SetUI(listWorldBossData[i], mActivityInfo);
            }
        }
        mGrid.Reposition();
        curpage = page;
        // Each arrow is hidden when isMinOrMax reports the first or last entry on the page as the
        // boundary for this activity type.
        Utils.SetActive(mTrLeft, !ActivityManager.Instance.isMinOrMax(listWorldBossData[0].id, mActivityInfo.GetActivityType));
        Utils.SetActive(mTrRight, !ActivityManager.Instance.isMinOrMax(listWorldBossData[listWorldBossData.Count - 1].id, mActivityInfo.GetActivityType));
    }

    public void OnClickLeft()
    {
        RefreshPage(curpage - 1);
    }

    public void OnClickRight()
    {
        RefreshPage(curpage + 1);
    }
}
