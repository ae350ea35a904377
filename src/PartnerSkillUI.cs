/*
 * Draws one skill slot of a partner and plays its effects. The owner sets NowPartnerInfo,
 * NowSkillInfo and SkillNum and then calls RefreshUI. That shows a learned skill with a looping
 * pooled effect, an open empty slot, or a slot locked until the value returned by GetQualityLevel.
 * The partner seen at the last RefreshUI is cached in partnerinfo, and the click handlers pass it
 * on to SkillWindow. Selection is asked of actionSelect by slot number, not by skill.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PartnerSkillUI : MonoBehaviour
{
    public Func<int, bool> actionSelect;                //刷新选中状态
    private PartnerInfo nowPartnerInfo;
    private SkillInfo nowSkillInfo;
    private int _skillNum;

    public Transform mTrSkill;          //技能组合
    public UISprite mSprIcon;           //技能icon
    public UILabel mLabName;           //技能名称
    public UILabel mLabLevel;          //技能等级
    public Transform mTrEmpty;          //空位
    public Transform mTrLock;           //锁位
    public Transform mTrSelect;         //选择框
    public UISprite mSprSpecialSkill;          //技能类型图
    public GameObject mGoEffect;                  //特效容器
    private UIEffect mUIEffect;
    /// <summary>
    /// Copy of NowPartnerInfo taken at RefreshUI, used by the click handlers.
    /// </summary>
    private PartnerInfo partnerinfo;
    //升级特效
    private ParticleCtrl mParticleEffect;
    private ParticleCtrl mParticleSpecialSkill;

    /// <summary>
    /// All three states start hidden, so a slot whose partner is null shows nothing when RefreshUI
    /// runs.
    /// </summary>
    public void Awake()
    {
        Utils.SetActive(mTrEmpty, false);
        Utils.SetActive(mTrSkill, false);
        Utils.SetActive(mTrLock, false);
    }

    public PartnerInfo NowPartnerInfo
    {
        get { return nowPartnerInfo; }
        set { nowPartnerInfo = value; }
    }

    public SkillInfo NowSkillInfo
    {
        get { return nowSkillInfo; }
        set { nowSkillInfo = value; }
    }

    public int SkillNum
    {
        get { return _skillNum; }
        set { _skillNum = value; }
    }

    public void RefreshUI()
    {
        partnerinfo = NowPartnerInfo;
        if (partnerinfo != null)
        {
            SkillInfo skillinfo = NowSkillInfo;
            if (skillinfo == null)
            {
                Utils.SetActive(mTrSkill, false);
                // Returns the special skill effect to the pool, so an emptied slot stops showing
                // it.
                ReverEffect();
                mSprSpecialSkill.spriteName = "";
                // Slots below the partner's maxSkillNum are learnable; the rest are locked.
                if (SkillNum < partnerinfo.maxSkillNum)
                {
                    Utils.SetActive(mTrLock, false);
                    Utils.SetActive(mTrEmpty, true);
                    mLabName.text = LanguageManager.Instance.GetLanguage(428);
                }
                else
                {
                    int quality = GetQualityLevel(partnerinfo);
                    Utils.SetActive(mTrEmpty, false);
                    Utils.SetActive(mTrLock, true);
                    mLabName.text = LanguageManager.Instance.GetLanguage(723, quality);
                }
            }
            else
            {
                Utils.SetActive(mTrEmpty, false);
                Utils.SetActive(mTrLock, false);
                Utils.SetActive(mTrSkill, true);
                mLabName.text = skillinfo.name;
                mSprIcon.spriteName = skillinfo.icon;
                mLabLevel.text = skillinfo.level.ToString();
                mSprSpecialSkill.spriteName = skillinfo.GetSkillTypeSpr();
                ShowEffect();
            }
        }

        RefreshSelect();
    }

    //刷新选中状态
    public void RefreshSelect()
    {
        // Selection is keyed by slot number, so it follows the position even when the skill in it
        // changes.
        if (actionSelect != null && actionSelect(SkillNum))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void ShowLevelUpEffect(SkillInfo _info)
    {
        if (_info != NowSkillInfo)
        {
            return;
        }
        if (mUIEffect == null)
        {
            // Built once from the effect container with 100 and shared by both effects.
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        // The returned control is stored so the next call passes the same one back in.
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1002);
    }

    private void ShowEffect()
    {
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        mParticleSpecialSkill = GameUtils.ShowUIEffect(mParticleSpecialSkill, mUIEffect, 1016);
    }

    public void ReverEffect()
    {
        // Returns the effect to the pool under the same id 1016 it was shown with and clears the
        // material it left on mUIEffect. Nulling the field makes ShowEffect fetch a new one next
        // time.
        if(mParticleSpecialSkill != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(1016, mParticleSpecialSkill);
            
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleSpecialSkill.gameObject);
            }
            mParticleSpecialSkill = null;
        }
        
    }

    private int GetQualityLevel(PartnerInfo _PartnerInfo)
    {
        PartnerData minfo = LoaderManager.Instance.GetConfigData<PartnerData>(_PartnerInfo.configID);
        List<int> levellist = Utils.GetIntListByComma(_PartnerInfo.LevelAddSkillCount);
        if (levellist == null)
        {
            return 0;
        }
        // Called only when SkillNum >= maxSkillNum, so the offset is 0 or more. Example: list
        // [3,5,7], maxSkillNum 4: SkillNum 5 gives offset 1, so 5; SkillNum 9 gives 5, clamped to
        // the last index 2, so 7.
        int a = SkillNum - _PartnerInfo.maxSkillNum;
        if (a > levellist.Count() - 1)
        {
            a = levellist.Count() - 1;
        }
        int _quality = levellist[a];
        return _quality;
    }

    public void OnClickSkillLevelUp()
    {
        UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object>() { partnerinfo, SkillPage.change, NowSkillInfo });
    }

    public void OnClickSkillLearn()
    {
        // Opens the learn page at the first group that lists any skill for this partner.
        for (int i = 0; i < SkillWindow.maxGroup; i++)
        {
            if (SkillManager.Instance.GetPartnerSkillList(i, partnerinfo, true).Count > 0)
            {
                UIManager.Instance.OpenWindowByParamList<SkillWindow>(new List<object>() { partnerinfo, SkillPage.learn, NowSkillInfo });
                return;
            }
        }
        // This notice shows only when no skill group has a learnable skill.
        GameNotice.ShowNotice(295);
    }
}
