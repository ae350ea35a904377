using System;
using UnityEngine;

/// <summary>
/// One mount head in the mount list (MountInfo, or null for an empty slot): icon, level, riding
/// mark, a dim look until owned and the selection frame. RefreshEffect flashes the head of a mount
/// that has just changed.
/// </summary>
public class MountHeadUI : BetterScrollObject
{
    public Action<MountInfo> actionClickMount;
    public Func<MountInfo, bool> actionIsSelect;

    public Transform mTrData;
    public UISprite mSprIcon;
    public UILabel mLabLevel;
    public Transform mTrRide;
    public Transform mTrSelect;
    public GameObject mGoEffect;

    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

    public MountInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (MountInfo)Data;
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
        MountInfo info = nowInfo;
        Utils.SetActive(mTrData, info != null);
        if (info == null)
        {
            Utils.SetActive(mTrSelect, false);
            return;
        }
        mSprIcon.spriteName = info.icon;
        Utils.SetGrey(mSprIcon.transform, !info.hasGet);
        mLabLevel.text = info.showTownLevel.ToString();
        Utils.SetActive(mTrRide, info.isRide);
        Utils.SetActive(mTrSelect, actionIsSelect != null && actionIsSelect(info));
    }

    public void RefreshEffect(MountInfo _mount)
    {
        if (_mount == null || _mount != nowInfo || mGoEffect == null)
        {
            return;
        }
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        // The same effect is replayed on each change.
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1033);
    }

    public void OnClickMount()
    {
        if (nowInfo != null && actionClickMount != null)
        {
            actionClickMount(nowInfo);
        }
    }
}
