/*
 * Draws one cell of the partner list, which is either a partner, an open empty slot or a locked
 * slot, and sends clicks to the owner's callbacks. RefreshUI runs whenever the cell's Data
 * changes. It sets the visible parts, attaches or clears a rarity effect, and then refreshes the
 * selection frame through actionSelect. Locking is decided by comparing CurIndex with the team's
 * and the game's maximum partner counts, and OnClickPartner uses the same comparison to send
 * locked clicks either to actionClickLock or to the handbook window. The Show*Effect methods play
 * pooled particles only when the given partner is the one this cell shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PartnerHeadUI : BetterScrollObject
{
    //触发选中
    public Action<PartnerInfo> actionClickPartner;
    //触发空
    public Action<PartnerInfo> actionClickEmpty;
    //触发锁
    public Action<PartnerInfo> actionClickLock;

    public Action<int> actionCurNum;
    //刷新选中状态
    public Func<PartnerInfo, bool> actionSelect;

    public Transform mTrPartner;        //武将组合
    public UISprite mSprIcon;           //图标
    public UISprite mSprBk;             //图标
    public UISprite mSprQualityLevel;
    public UILabel mLabName;            //名字
    public UILabel mLabLevel;           //等级
    public UILabel mLabCombat;          //战斗力
    public Transform mTrSelect;         //选择框
    public UISprite mSprFlag;           //状态图标
    public Transform mTrFollow;         //跟随图标
    public Transform mTrEmpty;          //空位
    public Transform mTrLock;           //锁
    public UISprite mSprLock;           //锁类型
    public UILabel mLabLock;            //锁显示内容
    public Transform mTrArrow;          //意识进化
    public UIEffect mEffect;

    /// <summary>
    /// Created once on demand and then shown or hidden, and its effect reverted, as partners
    /// change.
    /// </summary>
    private PetRareUI ui;
    //升级特效
    private ParticleCtrl mParticleEffect;

    private ParticleCtrl mParticlePromoteEffect;   //进阶特效

    private ParticleCtrl mCrystalParticleEffect;   //水晶特效

    protected override void OnInit()
    {
    }

    public PartnerInfo nowPartnerInfo
    {
        get
        {
            if (Data != null)
            {
                return (PartnerInfo)Data;
            }

            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        // Hidden first because only the empty-data branch can show it again.
        Utils.SetActive(mTrLock, false);
        PartnerInfo pInfo = nowPartnerInfo;
        if (pInfo != null)
        {
            Utils.SetActive(mTrPartner, true);
            Utils.SetActive(mTrEmpty, false);

            mLabName.text = pInfo.name;
            mLabLevel.text = GetLevel(pInfo.level).ToString();
            mLabLevel.color = GameUtils.GetQualityColor(pInfo.QulityCount);
            mLabCombat.text = "" + pInfo.combatValue;
            mSprQualityLevel.spriteName = pInfo.qualityIcon;
            mSprIcon.spriteName = pInfo.icon;
            mSprFlag.spriteName = pInfo.partnerStateFlagIcon;
            Utils.SetActive(mTrFollow, MyTeamInfo.Instance.showPartnerID == pInfo.id);

            // showFlag always returns false, so the arrow is always hidden.
            Utils.SetActive(mTrArrow, showFlag());
            if (pInfo.HasMallSkill)
            {
                if (ui == null)
                {
                    ui = GameUtils.GetPetRareUI(mSprIcon.transform);
                }
                // Sized to the background sprite and drawn one depth above the icon so it overlays
                // it.
                ui.Refresh(mSprBk.width, mSprBk.height, mSprIcon.depth + 1);
                Utils.SetActive(ui.transform, true);
            }
            else if (ui != null)
            {
                // Cleared so a cell that showed a partner with HasMallSkill doesn't keep the
                // effect when it next shows another partner or an empty slot.
                ui.ReverEffect();
                Utils.SetActive(ui.transform, false);
            }
        }
        else
        {
            if (ui != null)
            {
                ui.ReverEffect();
                Utils.SetActive(ui.transform, false);
            }
            // Empty and locked slots have no state icon.
            mSprFlag.spriteName = "";
            // Slots below the team's partner count are open and empty; the rest are locked.
            if (CurIndex < MyTeamInfo.Instance.maxPartnerCount)
            {
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mTrPartner, false);
                Utils.SetActive(mTrEmpty, true);
            }
            else
            {
                Utils.SetActive(mTrPartner, false);
                Utils.SetActive(mTrEmpty, false);
                Utils.SetActive(mTrLock, true);

                // Only the first locked slot, and only while the team is under the game's cap,
                // gets message 1489 with the lock_2d sprite; every later locked slot gets 1488
                // with handbook_3D.
                if (CurIndex == MyTeamInfo.Instance.maxPartnerCount && MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount)
                {
                    mLabLock.text = LanguageManager.Instance.GetLanguage(1489);
                    mSprLock.spriteName = "lock_2d";
                }
                else
                {
                    mLabLock.text = LanguageManager.Instance.GetLanguage(1488);
                    mSprLock.spriteName = "handbook_3D";
                }
            }
        }
        RefreshSelect();
    }

    public void ReverEffect()
    {
        if (ui != null)
        {
            ui.ReverEffect();
        }
    }

    //刷新选中状态
    public void RefreshSelect()
    {
        PartnerInfo pInfo = nowPartnerInfo;
        if (pInfo != null)
        {
            if (actionSelect != null && actionSelect(pInfo))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void ShowLevelUpEffect(PartnerInfo _info)
    {
        // Compared by reference, so only the cell showing this exact partner object plays the
        // effect.
        if (nowPartnerInfo != _info)
        {
            return;
        }

        if(mParticleEffect == null)
        {
            // Taken from the pool once per cell and then reused; each call moves it under mEffect
            // on the UI layer and turns it on again.
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1002);
        }
        Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mParticleEffect.gameObject, mEffect.transform);
        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
    }

    public void ShowCrystalEffect(PartnerInfo _info)
    {
        if (nowPartnerInfo != _info)
        {
            return;
        }

        if (mCrystalParticleEffect == null)
        {
            mCrystalParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1003);
        }
        Utils.SetLayer(mCrystalParticleEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mCrystalParticleEffect.gameObject, mEffect.transform);
        mCrystalParticleEffect.TurnOn = true;
        mCrystalParticleEffect.gameObject.SetActive(true);
    }

    public void ShowPromoteEffect(PartnerInfo info)
    {
        if (nowPartnerInfo != info)
        {
            return;
        }

        if (mParticlePromoteEffect == null)
        {
            mParticlePromoteEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1001);
        }
        Utils.SetLayer(mParticlePromoteEffect.gameObject, LayerManager.uiLayer);
        Utils.SetTransParent(mParticlePromoteEffect.gameObject, mEffect.transform);
        mParticlePromoteEffect.TurnOn = true;
        mParticlePromoteEffect.gameObject.SetActive(true);
    }

    private int GetLevel(int _level)
    {
        // Shows the level minus the previous career's levelReduce. Example: level 60 with a
        // previous levelReduce of 50 shows 10. If either the current or the previous career config
        // is missing, the raw level shows. It reads nowPartnerInfo, so it is only called when the
        // cell has a partner.
        CareerData currentCareerData = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID);
        if (currentCareerData == null)
        {
            return _level;
        }

        CareerData prevCareerData = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID - 1);
        if (prevCareerData == null)
        {
            return _level;
        }
        int level = _level - prevCareerData.levelReduce;

        return level;
    }

    private bool showFlag()
    {
        return false;
    }

    public void OnClickPartner()
    {
        if (actionCurNum != null)
        {

            // Reported first, whatever the slot turns out to be.
            actionCurNum(CurIndex);
        }
        // Separates the first locked slot from later ones. Example: team max 5, game cap 8:
        // CurIndex 5 skips this block and reaches actionClickLock below, while 6 and above open
        // the handbook. At the cap, every index from 5 up opens the handbook. Both routes do
        // nothing in either server PK mode.
        if ((MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount && CurIndex > MyTeamInfo.Instance.maxPartnerCount) ||
            (MyTeamInfo.Instance.maxPartnerCount >= GameParamData.Instance.maxPartnerCount && CurIndex >= MyTeamInfo.Instance.maxPartnerCount))
        {
            if (GameUtils.IsServerPk())
            {
                return;
            }
            if (GameUtils.IsCurLevelServerPk())
            {
                return;
            }
            //跳转到图鉴
            UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book);
            return;
        }
        if (nowPartnerInfo != null)
        {
            if (actionClickPartner != null)
            {
                actionClickPartner(nowPartnerInfo);
            }
        }
        else
        {
            if (GameUtils.IsServerPk())
            {
                return;
            }
            if (GameUtils.IsCurLevelServerPk())
            {
                return;
            }
            // The shown part decides the callback, so RefreshUI must have run for the current
            // index. Both callbacks receive null here.
            if (mTrEmpty.gameObject.activeSelf)
            {
                if (actionClickEmpty != null)
                {
                    actionClickEmpty(nowPartnerInfo);
                }
            }
            else if (mTrLock.gameObject.activeSelf)
            {
                if (actionClickLock != null)
                {
                    actionClickLock(nowPartnerInfo);
                }
            }
        }
    }

    //打开武将界面的 武将介绍
    public void OnClickIcon()
    {
        if (nowPartnerInfo == null)
        {
            return;
        }

        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { nowPartnerInfo });
    }
}
