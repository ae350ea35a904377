/*
 * Shows a chapter map's name in a scroll list and keeps a pooled particle effect on mGoEffect
 * while canShowEffect returns true. The effect is taken through GameUtils.ShowUIEffect on each
 * refresh. ReverEffect hands it back to ParticleCtrlPool under the same 1033 number whenever the
 * data is gone or effects are not allowed.
 */
using System;
using UnityEngine;

/// <summary>
/// One chapter map in the gathering window's map list (ChapterMapInfo): its name, with a glow while
/// the window allows effects. Clicking passes the map to actionOnClickMap.
/// </summary>
public class FightMapChooseUI : BetterScrollObject
{
    public Action<ChapterMapInfo> actionOnClickMap;
    /// <summary>
    /// Asked on every refresh; when it is unset, the effect is never shown.
    /// </summary>
    public ChapterMapInFoCanShowEffect canShowEffect;

    public UILabel mLabName;
    public GameObject mGoEffect;

    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

    public ChapterMapInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ChapterMapInfo)Data;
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
        ChapterMapInfo info = nowInfo;
        if (info == null)
        {
            ReverEffect();
            return;
        }
        mLabName.text = info.chapterName;
        if (canShowEffect != null && canShowEffect() && mGoEffect != null)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
            }
            // The current particle is passed in and the returned one is kept, so a later refresh
            // or ReverEffect works on the live object.
            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1033);
        }
        else
        {
            ReverEffect();
        }
    }

    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1033, mParticleEffect);
            // Cleared so that a second ReverEffect does not return the same particle to the pool
            // again.
            mParticleEffect = null;
        }
    }

    public void OnClickMap()
    {
        if (nowInfo != null && actionOnClickMap != null)
        {
            actionOnClickMap(nowInfo);
        }
    }
}
