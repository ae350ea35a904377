using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One activity row on the activity and challenge pages of ActivityWindow: name, opening time,
/// times left and a Go button that walks to the activity's NPC (or explains how to join when it
/// has none). mCurPage tells the row which page it is on.
/// </summary>
public class ActivityActPageUI : BetterScrollObject
{
    public Func<ActivityPage> mCurPage;

    public UILabel mLabName;
    public UILabel mLabTime;
    public UILabel mLabCount;
    public UILabel mLabOpLevel;
    public Transform mTrBtn;
    public GameObject mGoEffect;

    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

    public ActivityInfo nowActivityInfo
    {
        get
        {
            if (Data != null)
            {
                return (ActivityInfo)Data;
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
        ActivityInfo info = nowActivityInfo;
        if (info == null)
        {
            Revert();
            return;
        }
        mLabName.text = info.name;
        mLabTime.text = string.IsNullOrEmpty(info.weektimeDes) ? info.openTime : info.weektimeDes;
        mLabCount.text = info.leftCount + "/" + info.maxCount;

        bool levelOk = MyTeamInfo.Instance.level >= info.needLevel;
        Utils.SetActive(mLabOpLevel, !levelOk);
        mLabOpLevel.text = GameUtils.GetLevelString(info.needLevel);
        // The Go button shows only for an activity the player can take part in now.
        bool canGo = levelOk && info.IsInTime() && info.leftCount > 0;
        Utils.SetActive(mTrBtn, canGo);

        // Challenges that can be done now glow.
        if (canGo && mCurPage != null && mCurPage() == ActivityPage.challenge)
        {
            ShowEffect();
        }
        else
        {
            Revert();
        }
    }

    private void ShowEffect()
    {
        if (mGoEffect == null)
        {
            return;
        }
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1033);
    }

    /// <summary>
    /// Returns the pooled glow.
    /// </summary>
    public void Revert()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1033, mParticleEffect);
            mParticleEffect = null;
        }
    }

    public void OnClickTips()
    {
        if (nowActivityInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<ActivityTipsWindow>(new List<object>() { nowActivityInfo });
        }
    }

    public void OnClickGo()
    {
        ActivityInfo info = nowActivityInfo;
        if (info == null)
        {
            return;
        }
        int npcID = GameUtils.GetCoversionNpcID(info.npcID);
        if (npcID == 0)
        {
            UIManager.Instance.OpenWindowByParam<ActivityJoinWindow>(info);
            return;
        }
        LevelManager.Instance.GoFinder(npcID, null, null, info.NpcFunId);
        UIManager.Instance.CloseWindow<ActivityWindow>();
    }
}
