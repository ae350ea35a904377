/*
 * Shows the skills unlocked by later careers in the master partner's career line.
 * RefreshJinJieTips runs when the window opens, and again whenever the team's career attribute
 * changes while events are registered. It collects every CareerData that shares the current
 * career's type, in config order, and fills three fixed rows from entries 1, 2 and 3 of that list.
 * Each row shows the career name and two skills as "name:short description".
 */
using System.Collections.Generic;
using DraviLix;

public class JinJieTips : MyWindow
{
    private UILabel mLabCareerTip0;
    private UILabel mLabCareerTip0Des0;
    private UILabel mLabCareerTip0Des1;
    private UILabel mLabCareerTip1;
    private UILabel mLabCareerTip1Des0;
    private UILabel mLabCareerTip1Des1;
    private UILabel mLabCareerTip2;
    private UILabel mLabCareerTip2Des0;
    private UILabel mLabCareerTip2Des1;
    CareerData mCareerData;
    PartnerInfo mPartnerInfo;
    protected override void OnInitWindow()
    {
        // Child labels are found by fixed paths under this window, and each row has a name label
        // with two description children.
        mLabCareerTip0 = transform.Find("career0").GetComponent<UILabel>();
        mLabCareerTip0Des0 = transform.Find("career0/des0").GetComponent<UILabel>();
        mLabCareerTip0Des1 = transform.Find("career0/des1").GetComponent<UILabel>();

        mLabCareerTip1 = transform.Find("career1").GetComponent<UILabel>();
        mLabCareerTip1Des0 = transform.Find("career1/des0").GetComponent<UILabel>();
        mLabCareerTip1Des1 = transform.Find("career1/des1").GetComponent<UILabel>();

        mLabCareerTip2 = transform.Find("career2").GetComponent<UILabel>();
        mLabCareerTip2Des0 = transform.Find("career2/des0").GetComponent<UILabel>();
        mLabCareerTip2Des1 = transform.Find("career2/des1").GetComponent<UILabel>();

    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshJinJieTips();

    }
 
    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }


    protected override void OnUpdate()
    {
    }
    public void RefreshJinJieTips()
    {
        // This relies on masterPartner and its career config being present. A career whose type is
        // 0 skips the block and leaves every label as it was.
        List<CareerData> _careerDataList = new List<CareerData>();
        List<CareerData> _all = LoaderManager.Instance.GetAllConfigData<CareerData>();
        mPartnerInfo = MyTeamInfo.Instance.masterPartner;
        mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mPartnerInfo.careerID);
        if (mCareerData.type != 0)
        {
            // Entry 0 of the filtered list is never shown, so the type needs at least four careers
            // in config, ordered as the rows expect.
            for (int i = 0; i < _all.Count; i++)
            {
                if (_all[i].type == mCareerData.type)
                {
                    _careerDataList.Add(_all[i]);
                }
            }
            mLabCareerTip0.text = LanguageManager.Instance.GetLanguage(_careerDataList[1].nameLid);
            // unlockSkill is parsed as a comma-separated list of skill ids. It must hold at least
            // two, and any beyond the second are built but not shown: three ids give three
            // strings, of which only the first two appear.
            List<int> skillList1 = Utils.GetIntListByComma(_careerDataList[1].unlockSkill);
            List<string> skillNameList1 = new List<string>();
            for (int i = 0; i < skillList1.Count; i++)
            {
                // Each skill is built with 0 and null as the remaining arguments, only so that its
                // name and short description can be read.
                SkillInfo skillInfo = SkillInfo.NewSkillInfo(skillList1[i], 0, null);
                skillNameList1.Add(skillInfo.name + ":"+ skillInfo.GetSimpleDes());
            }
            mLabCareerTip0Des0.text = skillNameList1[0];
            mLabCareerTip0Des1.text = skillNameList1[1];

            mLabCareerTip1.text = LanguageManager.Instance.GetLanguage(_careerDataList[2].nameLid);
            List<int> skillList2 = Utils.GetIntListByComma(_careerDataList[2].unlockSkill);
            List<string> skillNameList2 = new List<string>();
            for (int i = 0; i < skillList2.Count; i++)
            {
                SkillInfo skillInfo = SkillInfo.NewSkillInfo(skillList2[i], 0, null);
                skillNameList2.Add(skillInfo.name + ":" + skillInfo.GetSimpleDes());
            }
            mLabCareerTip1Des0.text = skillNameList2[0];
            mLabCareerTip1Des1.text = skillNameList2[1];

            mLabCareerTip2.text = LanguageManager.Instance.GetLanguage(_careerDataList[3].nameLid);
            List<int> skillList3 = Utils.GetIntListByComma(_careerDataList[3].unlockSkill);
            List<string> skillNameList3 = new List<string>();
            for (int i = 0; i < skillList3.Count; i++)
            {
                SkillInfo skillInfo = SkillInfo.NewSkillInfo(skillList3[i], 0, null);
                skillNameList3.Add(skillInfo.name + ":" + skillInfo.GetSimpleDes());
            }

            mLabCareerTip2Des0.text = skillNameList3[0];
            mLabCareerTip2Des1.text = skillNameList3[1];
        }
    }
    private void OnTeamAttributeChange(DraviLix.TeamAttribute _attr, int _old, int _new)
    {
        switch (_attr)
        {
            // Only career changes redraw the tips; other team attribute changes are ignored.
            case DraviLix.TeamAttribute.career:
                {
                    RefreshJinJieTips();
                }
                break;
        }
        
    }
    public void CloseTips()
    {
        UIManager.Instance.CloseWindow<JinJieTips>();
    }
}
