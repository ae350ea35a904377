/*
 * Scroll list entry for a skill: OnInit caches its icon, rarity, career, type, level and flag
 * widgets by fixed child paths, and OnClickSkill passes the bound SkillInfo to actionClickSkill.
 */
using UnityEngine;
using System;
using DraviLix;

public class SkillLevelUpItemUI : BetterScrollObject
{

    public Action<SkillInfo> actionClickSkill;
    public Func<SkillInfo, bool> actionIsSelect;

    UISprite mSprIcon;
    UISprite mSprRare;
    UILabel mLabLevel;
    UILabel mLabType;
    UISprite mSprCareerFlag;
    UISprite mSprCareer;
    Transform mTrFlag;


    protected override void OnInit()
    {

        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mLabLevel = transform.Find("level").GetComponent<UILabel>();

        mSprIcon = transform.Find("icon").GetComponent<UISprite>();
        mSprRare = transform.Find("icon/rare").GetComponent<UISprite>();
        mSprCareerFlag = transform.Find("icon/career").GetComponent<UISprite>();
        mSprCareer = transform.Find("icon/career/value").GetComponent<UISprite>();
        mLabType = transform.Find("icon/type").GetComponent<UILabel>();

        mTrFlag = transform.Find("flag");
    }

    /// <summary>
    /// Data cast to SkillInfo; null when Data is null or holds another type.
    /// </summary>
    SkillInfo nowSkill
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

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
    }

    /// <summary>
    /// Runs only when a handler is assigned, and it passes nowSkill even if that is null.
    /// </summary>
    public void OnClickSkill()
    {
        if (actionClickSkill != null)
        {
            actionClickSkill(nowSkill);
        }
    }

}
