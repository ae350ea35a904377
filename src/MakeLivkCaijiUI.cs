/*
 * A scroll-list cell that shows one LiveSkillInfo taken from the inherited Data slot, with its
 * sub-name, icon and level. Each refresh asks the onGetLiveSkillInfo delegate for the currently
 * chosen skill and shows the selection marker only when that matches this cell's skill. A click
 * passes the cell's skill to actionGetSkillInfo, and an empty cell sends nothing.
 */
using UnityEngine;
using System;
using DraviLix;
using System.Security.Cryptography;

public class MakeLivkCaijiUI : BetterScrollObject
{
    public GetLiveSkillInfo onGetLiveSkillInfo;
    public Action<LiveSkillInfo> actionGetSkillInfo;
    public UISprite mSprIcon;
    public UILabel mLabLevel;
    public UILabel mLabName;
    public Transform mTrSelect;

    LiveSkillInfo clickInfo;

    protected override void OnInit()
    {
    }
    public LiveSkillInfo nowSkillInfo
    {
        get
        {
            if (Data == null)
                return null;
            return (LiveSkillInfo)Data;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        LiveSkillInfo liveSkillInfo = nowSkillInfo;
        if (liveSkillInfo != null)
        {
            mLabName.text = liveSkillInfo.subName;
            mSprIcon.spriteName = liveSkillInfo.icon;
            mLabLevel.text = "Lv." + liveSkillInfo.level;
        }
        RefreshSelect();
    }
    void RefreshSelect()
    {
        // The delegate is called without a null check, so it must be set before the first refresh.
        // With null Data, the marker still shows if the delegate also returns null, because null
        // == null.
        clickInfo = onGetLiveSkillInfo();
        if (clickInfo == nowSkillInfo)
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }
    public void OnClickSkill()
    {
        LiveSkillInfo info = nowSkillInfo;
        if (info != null)
        {
            if (actionGetSkillInfo != null)
            {
                actionGetSkillInfo(info);
            }
        }
    }
}
