/*
 * A scroll-list cell for one partner slot. Data holds a PartnerInfo or null, and each OnChange
 * redraws the cell through RefreshUI. A cell with data shows the partner. A cell without data is
 * an empty slot when its index is below the team's maxPartnerCount, and a locked slot otherwise.
 * The selection highlight is decided by the owner's actionSelect predicate. Clicks go to the
 * owner's callbacks according to the state RefreshUI left visible. The level-up, crystal and
 * promote particle effects are taken from a pool the first time they are needed, then parented
 * under mEffect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class OtherPlayerPartnerHeadUI : BetterScrollObject
{
    public Action<PartnerInfo> actionClickPartner;
    public Action<PartnerInfo> actionClickEmpty;
    public Action<PartnerInfo> actionClickLock;
    public Action<int> actionCurNum;
    /// <summary>
    /// Predicate that decides whether the cell's partner is highlighted; when it is null, no cell
    /// is highlighted.
    /// </summary>
    public Func<PartnerInfo, bool> actionSelect;

    public Transform mTrPartner;
    public UISprite mSprIcon;
    public UISprite mSprBk;
    public UISprite mSprQualityLevel;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabCombat;
    public Transform mTrSelect;
    public UISprite mSprFlag;
    public Transform mTrFollow;       //跟随的伙伴
    public Transform mTrEmpty;    //空的背包栏位
    public Transform mTrLock;    //未解锁的栏位
    public UISprite mSprLock;
    public UILabel mLabLock;
    public Transform mTrArrow;
    public UIEffect mEffect;

    private UISprite mSprRare;

    private PetRareUI rareui;

    private ParticleCtrl mParticleEffect;
    private ParticleCtrl mParticlePromoteEffect;
    private ParticleCtrl mCrystalParticleEffect;

    protected override void OnInit()
    {
    }

    /// <summary>
    /// Data cast with as, so data of any other type reads as null, just like an empty slot.
    /// </summary>
    public PartnerInfo nowPartnerInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as PartnerInfo;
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
        Utils.SetActive(mTrLock, false);

        PartnerInfo info = nowPartnerInfo;
        if (info != null)
        {
            Utils.SetActive(mTrPartner, true);
            Utils.SetActive(mTrEmpty, false);

            mLabName.text = info.name;
            mLabLevel.text = GetLevel(info.level).ToString();
            mLabLevel.color = GameUtils.GetQualityColor(info.QulityCount);
            // For a partner belonging to another player, the view-only combat value is shown
            // instead of combatValue.
            mLabCombat.text = "" + (info.IsOtherPlayerPartner ? info.OtherPlayerViewCombat : info.combatValue);
            mSprQualityLevel.spriteName = info.qualityIcon;
            mSprIcon.spriteName = info.icon;
            mSprFlag.spriteName = info.partnerStateFlagIcon;

            // Marks the partner whose id matches the team's showPartnerID.
            Utils.SetActive(mTrFollow, MyTeamInfo.Instance.showPartnerID == info.id);
            Utils.SetActive(mTrArrow, showFlag());


            // The rare overlay is created under the icon the first time it is needed, sized to the
            // background sprite and drawn one depth above the icon. When it is not needed, it is
            // reverted and hidden but kept for reuse.
            if (info.HasMallSkill || info.isRarePet)
            {
                if(rareui == null)
                {
                    rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
                }
                rareui.Refresh(mSprBk.width, mSprBk.height, mSprIcon.depth + 1);
                Utils.SetActive(rareui.transform, true);
            }
            else
            {
                if(rareui != null)
                {
                    rareui.ReverEffect();
                    Utils.SetActive(rareui.transform, false);
                }                
            }

        }
        else
        {
            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }          
            mSprFlag.spriteName = string.Empty;
            // Example: with a team maximum of 4 and a game maximum of 6, index 3 is an empty slot.
            // Index 4 is the first locked slot and gets text 1489 and the lock_2d sprite. Index 5
            // gets text 1488 and the handbook_3D sprite.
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

                // Only the locked slot right after the open ones gets the first text and sprite,
                // and only while the team's maximum is below the game's.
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
        if(rareui!= null)
        {
            rareui.ReverEffect();
        }
    }

    public void RefreshSelect()
    {
        PartnerInfo info = nowPartnerInfo;
        if (info != null)
        {
            // No predicate means no highlight, even for a cell that holds a partner.
            if (actionSelect != null && actionSelect(info))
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

    /// <summary>
    /// The effect plays only when the given partner is the same instance this cell shows. The
    /// pooled effect is fetched once per cell and reused, and its layer and parent are set again on
    /// every call.
    /// </summary>
    public void ShowLevelUpEffect(PartnerInfo _info)
    {
        if (nowPartnerInfo == _info)
        {
            if (mParticleEffect == null)
            {
                mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1002, true);
            }

            Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mParticleEffect.gameObject, mEffect.transform);
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(true);
        }
    }

    public void ShowCrystalEffect(PartnerInfo _info)
    {
        if (nowPartnerInfo == _info)
        {
            if (mCrystalParticleEffect == null)
            {
                mCrystalParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1003, true);
            }

            Utils.SetLayer(mCrystalParticleEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mCrystalParticleEffect.gameObject, mEffect.transform);
            mCrystalParticleEffect.TurnOn = true;
            mCrystalParticleEffect.gameObject.SetActive(true);
        }
    }
    public void ShowPromoteEffect(PartnerInfo info)
    {
        if(nowPartnerInfo == info)
        {
            if(mParticlePromoteEffect == null)
            {
                mParticlePromoteEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1001, true);
            }

            Utils.SetLayer(mParticlePromoteEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mParticlePromoteEffect.gameObject, mEffect.transform);
            mParticlePromoteEffect.TurnOn = true;
            mParticlePromoteEffect.gameObject.SetActive(true);

        }
    }



    private int GetLevel(int _level)
    {
        // Looks up the partner's current career and the one whose id is one lower.
        CareerData newCareer = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID);
        if (newCareer == null)
        {
            return _level;
        }

        CareerData oldCareer = LoaderManager.Instance.GetConfigData<CareerData>(nowPartnerInfo.careerID - 1);
        if (oldCareer == null)
        {
            return _level;
        }

        // Example: careerID 12 at level 60, where career 11 has levelReduce 40, displays 20. If
        // either config is missing, the raw level is shown.
        int num = _level - oldCareer.levelReduce;
        return num;
    }


    private bool showFlag()
    {
        // The arrow appears when freeePoint divided by GameUtils.pointBase is positive.
        if ((nowPartnerInfo.freeePoint / GameUtils.pointBase) > 0)
        {
            return true;
        }
        return false;
    }

    #region
    public void OnClickPartner()
    {
        if (actionCurNum != null)
        {
            actionCurNum(CurIndex);
        }

        // Below the game maximum, only indices past the first locked slot open the handbook, so
        // that first locked slot falls through to actionClickLock. At the game maximum, every
        // index from maxPartnerCount upward opens the handbook. With a team maximum of 4 and a
        // game maximum of 6, index 4 reaches the lock callback and index 5 opens the handbook.
        if (MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount && CurIndex > MyTeamInfo.Instance.maxPartnerCount ||
            MyTeamInfo.Instance.maxPartnerCount >= GameParamData.Instance.maxPartnerCount && CurIndex >= MyTeamInfo.Instance.maxPartnerCount)
        {
            UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book, false);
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
            // Clicks on empty or locked slots stop while either PK-server check passes.
            if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
            {
                return;
            }
            if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
            {
                return;
            }
            // The branch is chosen by whichever of the empty or lock nodes RefreshUI left active,
            // and both callbacks receive null.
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

    public void OnClickIcon()
    {
        if (nowPartnerInfo == null)
        {
            return;
        }

        // Another player's partner is shown through a chat tips query, while the player's own
        // partner opens PartnerTipsWindow.
        if (nowPartnerInfo.IsOtherPlayerPartner)
        {
            GameUtils.OnQueryTips(ItemType.partner, nowPartnerInfo.configID, nowPartnerInfo.id, TipsQueryType.chat);
            return;
        }

        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { nowPartnerInfo }, false);
    }
    #endregion
}
