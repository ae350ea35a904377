/*
 * Tooltip window for one skill of a partner, filled from four window parameters: the skill, the
 * partner, a career-change flag and a target career record. On open, a master partner's skill
 * always gets the regular skill layout, while another partner's skill gets a soul layout when its
 * petSkillType is soul and the regular layout otherwise. The specialty label text comes from
 * SkillManager and depends on whether the partner is the master, the career-change flag and
 * whether the skill counts as special for that partner.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SkillTipsWindow : MyWindow
{
    public Transform mTrData;
    public UILabel mLabName;
    public UISprite mSprIcon;
    public UILabel mLabType;
    public UILabel mLabLevel;
    public UILabel mLabSkillType;
    public UILabel mLabDes;
    public UILabel mLabZhuanjing;

    SkillInfo mSkillInfo;
    PartnerInfo mPartnerInfo;

    bool isChangeCareer = false;
    CareerData mTarCareerData;
    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        // The order skill, partner, isChangeCareer, target career must match the indexes read back
        // in OnSetWndParamList.
        return new List<object> { mSkillInfo, mPartnerInfo, isChangeCareer, mTarCareerData };
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mSkillInfo = (SkillInfo)_params[0];
        mPartnerInfo = (PartnerInfo)_params[1];
        // The unboxing cast needs a bool at index 2; a null or other type there fails.
        isChangeCareer = (bool)_params[2];
        mTarCareerData = (CareerData)_params[3];
    }

    protected override void OnOpenWindow()
    {
        if (mPartnerInfo.isMasterPartner)
        {
            RefreshSkill(true);
        }
        else
        {
            switch (mSkillInfo.petSkillType)
            {
                case PetSkillType.soul:
                    RefreshSoul();
                    break;
                default:
                    RefreshSkill();
                    break;
            }
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }


    void RefreshSkill(bool isMaster = false)
    {
        GameUtils.SetSkillIconByType(mSprIcon, mSkillInfo);
        mLabName.text = mSkillInfo.name;
        mLabType.text = LanguageManager.Instance.GetLanguage(3137);
        mLabLevel.text = "Lv." + mSkillInfo.level.ToString();
        mLabSkillType.text = mSkillInfo.groupName;
        mLabDes.text = mSkillInfo.GetDetailDes();

        if (mPartnerInfo.isMasterPartner)
        {
            // With a career change pending, a master partner's skill is always labelled special,
            // whatever isSpecialSkill returns.
            if (isChangeCareer)
            {
                mLabZhuanjing.text = SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.special);
            }
            else
            {
                mLabZhuanjing.text = mSkillInfo.isSpecialSkill(mPartnerInfo) ? SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.special) : SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.normal);
            }
        }
        else
        {
            // Other partners show the assist name for special skills and the normal name
            // otherwise.
            mLabZhuanjing.text = mSkillInfo.isSpecialSkill(mPartnerInfo) ? SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.assist) : SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.normal);
        }
    }

    void RefreshSoul()
    {
        mLabZhuanjing.text = SkillManager.Instance.GetSpecialSkillName(SpecialSkillType.soul);
        GameUtils.SetSkillIconByType(mSprIcon, mSkillInfo, true);;
        mLabName.text = mSkillInfo.name;
        mLabType.text = LanguageManager.Instance.GetLanguage(29);
        // Soul skills show their rarity text in the level slot instead of "Lv." plus a level.
        mLabLevel.text = mSkillInfo.stringrare;
        mLabSkillType.text = mSkillInfo.groupName;
        mLabDes.text = mSkillInfo.GetDetailDes();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SkillTipsWindow>();
    }
}
