/*
 * Fills one scroll-list entry from its MobInfo data and forwards clicks to callbacks set by the
 * owner. OnChange redraws through RefreshUI, which shows or releases the particle effect depending
 * on canShowEffect. The Go click asks onSetChapterMapInfo for the current map and passes the
 * matching NpcInfo to actionOnClickGo.
 */
using System;
using UnityEngine;

/// <summary>
/// One monster of a chapter map (MobInfo): icon, name and level. Info shows its rewards in the
/// window (with its position in the list); Go walks to the NPC that starts its fight. A glow shows
/// while the window allows effects.
/// </summary>
public class MobInfomationUI : BetterScrollObject
{
    public Action<NpcInfo> actionOnClickGo;
    public Action<MobInfo, int> actionOnClickShowInfo;
    public ChapterMapInFoCanShowEffect canShowEffect;
    public SetChapterMapInfo onSetChapterMapInfo;

    public UISprite mSprIcon;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public GameObject mGoEffect;

    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

    public MobInfo nowInfo
    {
        get
        {
            // Returns null when there is no data; Data of another type makes the cast throw
            // InvalidCastException.
            if (Data != null)
            {
                return (MobInfo)Data;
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
        MobInfo info = nowInfo;
        if (info == null)
        {
            // An empty entry still releases its effect, so a recycled item does not keep the glow.
            ReverEffect();
            return;
        }
        mSprIcon.spriteName = info.icon;
        mLabName.text = info.name;
        mLabLevel.text = GameUtils.GetLevelString(info.level);
        if (canShowEffect != null && canShowEffect() && mGoEffect != null)
        {
            // The UIEffect wrapper is made once per item; later refreshes only show the particle
            // again, passing the previous ParticleCtrl back in and storing the one returned.
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
            }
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
            // The effect goes back to the pool and the field is nulled, so it is never returned
            // twice.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1033, mParticleEffect);
            mParticleEffect = null;
        }
    }

    public void OnClickShowInfo()
    {
        if (nowInfo != null && actionOnClickShowInfo != null)
        {
            actionOnClickShowInfo(nowInfo, CurIndex);
        }
    }

    public void OnClickGo()
    {
        // All three must be set, or the click is ignored; a map with no NPC matching this mob also
        // ends without action.
        if (nowInfo == null || onSetChapterMapInfo == null || actionOnClickGo == null)
        {
            return;
        }
        ChapterMapInfo map = onSetChapterMapInfo();
        NpcInfo npc = map != null ? map.GetNpcInfoByMobInfo(nowInfo) : null;
        if (npc != null)
        {
            actionOnClickGo(npc);
        }
    }
}
