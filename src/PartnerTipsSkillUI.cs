/*
 * A recycled scroll-list row that shows one partner skill position. The bound Data is the skill or
 * null, CurIndex is the position, and nowPartnerInfo supplies the partner whose limits decide how
 * an empty position reads.
 */
using UnityEngine;

public class PartnerTipsSkillUI : BetterScrollObject {

    /// <summary>
    /// Called on every refresh to get the partner; a null result leaves the row unchanged.
    /// </summary>
    public GetCurPartnerInfoHandle nowPartnerInfo;



    private Transform mTrSkill;

    private UILabel mLabName;
    private UILabel mLabLevel;

    private Transform mTrEmpty;
    private UISprite mSprTypeIcon;
    private UILabel mLabTypeName;
    private UILabel mLabInfo;


    protected override void OnInit()
    {
        mTrSkill = transform.Find("skill");
        mLabName = mTrSkill.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrSkill.Find("level").GetComponent<UILabel>();

        mSprTypeIcon = transform.Find("bk/typeicon").GetComponent<UISprite>();
        mLabTypeName = transform.Find("bk/typeicon/name").GetComponent<UILabel>();
        mTrEmpty = transform.Find("empty");
        mLabInfo = mTrEmpty.Find("info").GetComponent<UILabel>();
    }

    public SkillInfo nowSkillInfo
    { get { if (Data != null) { return (SkillInfo)(Data); } return null; } }

    protected override void OnChange()
    {
        RefreshUI();
    }

    /// <summary>
    /// Returns without change while CurIndex is -1. Position config rows start at id 1, so index 0
    /// reads row 1. An empty position within maxSkillNum shows a literal placeholder; past that
    /// limit it shows text with the quality the position needs. A filled position shows the name,
    /// group icon and level against its career-based maximum.
    /// </summary>
    public void RefreshUI()
    {
        if (CurIndex == -1)
            return;
        PartnerInfo showPartner = nowPartnerInfo.Invoke();
        if (showPartner == null)
            return;
        SkillPosData tempSkillPos = LoaderManager.Instance.GetConfigData<SkillPosData>(CurIndex + 1);
        SkillInfo skillInfo = nowSkillInfo;

        if (skillInfo == null)
        {
            if (tempSkillPos.id <= showPartner.maxSkillNum)
            {

                Utils.SetActive(mTrSkill, false);
                Utils.SetActive(mTrEmpty, true);
                mSprTypeIcon.spriteName = "list_bg_2";
                mLabTypeName.text = string.Empty;
                mLabInfo.text = "空";
            }
            else
            {
                Utils.SetActive(mTrSkill, false);
                Utils.SetActive(mTrEmpty, true);
                mSprTypeIcon.spriteName = "list_bg_2";
                mLabTypeName.text = string.Empty;
                mLabInfo.text = LanguageManager.Instance.GetLanguage(46, tempSkillPos.needQuality);
            }
            return;
        }


        Utils.SetActive(mTrEmpty, false);
        Utils.SetActive(mTrSkill, true);
        mLabName.text = skillInfo.name;
        mSprTypeIcon.spriteName = skillInfo.skillGroupIcon;
        mLabTypeName.text = LanguageManager.Instance.GetSkillTypeName(skillInfo.groupID);
        mLabLevel.text = LanguageManager.Instance.GetLanguage(47, skillInfo.level.ToString(), skillInfo.GetMaxLevel(showPartner.careerID));
    }

}
