/*
 * Scroll list entry that shows one partner skill: name, level against its career maximum, short
 * description, type sprite and a greyed, locked icon with the level needed to learn it until it
 * can be learned. Each OnChange redraws it from the bound SkillInfo and the partner returned by
 * the nowPartnerInfo delegate, and a pooled particle effect is attached while a skill is shown.
 * Clicks go to actionClickSkill and the isSelect callback decides whether the selection marker
 * shows.
 */
using UnityEngine;
using System;
using DraviLix;
public class SkillShowUI : BetterScrollObject
{
    public Action<SkillInfo> actionClickSkill;
    /// <summary>
    /// Invoked directly in RefreshUI, so it must be set before the item is first refreshed.
    /// </summary>
    public GetCurPartnerInfoHandle nowPartnerInfo;
    public Func<SkillInfo, bool> isSelect;

    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabDes;
    public UISprite mSprIcon;
    public Transform mTrSelect;
    public Transform mTrLock;
    public UILabel mLabLearnLevel;
    public UISprite mSprSpecialSkill;
    public GameObject mEffectOb;
    UIEffect mEffect;

    SkillPage _page;

    ParticleCtrl mParticleEffect;
    protected override void OnInit()
    {
    }

    public SkillInfo nowSkillInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as SkillInfo;
            }
            return null;
        }
    }

    public SkillPage Page
    {
        set
        {
            _page = value;
        }

        get
        {
            return _page;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        SkillInfo _nowSkillInfo = nowSkillInfo;
        PartnerInfo _nowPartnerInfo = nowPartnerInfo();

        // Without a partner the entry is blanked, its level shows 0 and its particle goes back to
        // the pool; with a partner but no skill, nothing is changed.
        if (_nowPartnerInfo != null)
        {
            if (_nowSkillInfo != null)
            {
                mSprIcon.spriteName = _nowSkillInfo.icon;
                mSprIcon.SetGrey(!SkillManager.Instance.CanLearnSkillLevel(_nowSkillInfo, _nowPartnerInfo));

                Utils.SetActive(mTrLock, !SkillManager.Instance.CanLearnSkillLevel(_nowSkillInfo, _nowPartnerInfo));

                // While the skill cannot be learned, the label shows the learn level as "Lv." plus
                // GetLevelUpShowLevel of GetLearnSkillLevel; once learnable it is empty.
                mLabLearnLevel.text = SkillManager.Instance.CanLearnSkillLevel(_nowSkillInfo, _nowPartnerInfo) == false ? "Lv." + GameUtils.GetLevelUpShowLevel(SkillManager.Instance.GetLearnSkillLevel(_nowSkillInfo, _nowPartnerInfo)) : string.Empty;

                mSprSpecialSkill.spriteName = _nowSkillInfo.GetSkillTypeSpr();
                ShowEffect();

                mLabName.text = _nowSkillInfo.name;
                // The maximum depends on the partner's career, e.g. level 3 with a career maximum
                // of 10 gives "3/10".
                mLabLevel.text = _nowSkillInfo.level.ToString() + "/" + _nowSkillInfo.GetMaxLevel(_nowPartnerInfo.careerID);
                mLabDes.text = _nowSkillInfo.GetSimpleDes();

                // The selection marker appears only when an isSelect callback exists and returns
                // true for this skill.
                if (isSelect != null && isSelect(_nowSkillInfo) == true)
                {
                    Utils.SetActive(mTrSelect, true);
                }
                else
                {
                    Utils.SetActive(mTrSelect, false);
                }
            }
        }
        else
        {
            mSprIcon.spriteName = string.Empty;
            mLabName.text = string.Empty;
            mLabLevel.text = "0";

            ReverEffect();
        }
    }

    void ShowEffect()
    {
        // The particle is fetched from the pool with id 1017 once, put on the UI layer and
        // parented under mEffectOb, then reused on later refreshes until ReverEffect gives it
        // back.
        if (mParticleEffect == null)
        {
	        if (mEffect == null)
	        {
		        mEffect = GameUtils.GetUIEffect(mEffectOb);
	        }

            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1017);
            if (mParticleEffect != null)
            {
                Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
                Utils.SetTransParent(mParticleEffect.cacheTrans, mEffectOb);
            }
        }

        // If the pool returned null, no particle effect is turned on for this refresh.
        if (mParticleEffect != null)
        {
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(true);
        }
        mEffect.UpdateUIEffect();
    }

    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            // Uses the same id 1017 it was fetched with, and clearing the field makes the next
            // ShowEffect take a new one.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1017, mParticleEffect);
            mParticleEffect = null;
        }
    }

    public void OnClickSkill()
    {
        SkillInfo nowSkill = nowSkillInfo;
        // A click on an entry with no SkillInfo is ignored.
        if (nowSkill != null)
        {
            if (actionClickSkill != null)
            {
                actionClickSkill(nowSkill);
            }
        }
    }

}
