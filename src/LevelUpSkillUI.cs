/*
 * Shows one skill slot in the level-up list for the partner from nowPartnerInfo. The index plus
 * one picks the SkillPosData, positions above maxSkillNum show a lock, and a filled slot shows its
 * name and level. A filled slot also shows a selected marker when the owner's isSelect predicate
 * says so. A click hands the skill to actionClickSkillLevelUp instead of acting on it here.
 */
using System;
using UnityEngine;
using DraviLix;

public class LevelUpSkillUI : BetterScrollObject
{
    private Transform mTrSkill;
    private UILabel mLabName;
    private UILabel mLabLevel;
    private Transform mTrSelect;
    private Transform mTrLimit;
    private UILabel mLabLimitInfo;
    public Action<SkillInfo> actionClickSkillLevelUp;
    /// <summary>
    /// Called without a null check, so it must be assigned before RefreshUI runs; isSelect and
    /// actionClickSkillLevelUp may stay null.
    /// </summary>
    public GetCurPartnerInfoHandle nowPartnerInfo;
    public Func<SkillInfo, bool> isSelect;
    protected override void OnInit()
    {
        mTrSkill = transform.Find("skill");
        mLabName = mTrSkill.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrSkill.Find("level").GetComponent<UILabel>();
        mTrSelect = mTrSkill.Find("select");
        mTrLimit = transform.Find("limit");
        mLabLimitInfo = mTrLimit.Find("info").GetComponent<UILabel>();
    }

    public SkillInfo nowSkillInfo
    {
        get
        {
            if (Data != null)
            {
                return (SkillInfo)Data;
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
        if (CurIndex == -1)
        {
            return;
        }

        PartnerInfo _partner = nowPartnerInfo();
        if (_partner != null)
        {
            // Example: CurIndex 0 reads position 1. A missing config entry is logged and leaves
            // the row unchanged.
            SkillPosData _skillPosData = LoaderManager.Instance.GetConfigData<SkillPosData>(CurIndex + 1);
            if (_skillPosData == null)
            {
                Debuger.LogError("can not find the skill pos = " + (CurIndex + 1));
                return;
            }
            // Positions past the partner's skill capacity show the quality needed instead of a
            // skill.
            if (_skillPosData.id > _partner.maxSkillNum)
            {
                Utils.SetActive(mTrLimit, true);
                Utils.SetActive(mTrSkill, false);
                mLabLimitInfo.text = LanguageManager.Instance.GetLanguage(46, _skillPosData.needQuality.ToString());
            }
            else
            {
                Utils.SetActive(mTrLimit, false);
                SkillInfo _info = nowSkillInfo;
                if (_info == null)
                {
                    Utils.SetActive(mTrSkill, false);
                }
                else
                {
                    Utils.SetActive(mTrSkill, true);
                    mLabName.text = _info.name;
                    mLabLevel.text = LanguageManager.Instance.GetLanguage(47, _info.level.ToString(), _info.GetMaxLevel(_partner.careerID));
                    // A null predicate leaves the marker hidden.
                    if ( isSelect != null && isSelect(_info))
                    {
                        Utils.SetActive(mTrSelect, true);
                    }
                    else
                    {
                        Utils.SetActive(mTrSelect, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// An empty slot or a missing callback makes the click do nothing.
    /// </summary>
    public void OnClickLevelUp()
    {
        SkillInfo _info = nowSkillInfo;
        if (_info != null)
        {
            if (actionClickSkillLevelUp != null)
            {
                actionClickSkillLevelUp(_info);
            }
        }
    }

}
