/*
 * Shows one skill slot for the partner returned by nowPartnerInfo. The slot's list index maps to a
 * SkillPosData entry, and that entry decides whether the slot is locked, empty or holding the
 * skill from Data. A click asks the server to delete the slot's skill.
 */
using UnityEngine;
using DraviLix;

public class LearnSkillUI : BetterScrollObject
{
    private Transform mTrSkill;
    private UILabel mLabName;
    private UILabel mLabLevel;
    private Transform mTrLimit;
    private UILabel mLabLimitInfo;
    /// <summary>
    /// Invoked without a null check in RefreshUI, so the owner must assign it.
    /// </summary>
    public GetCurPartnerInfoHandle nowPartnerInfo;

    protected override void OnInit()
    {
        mTrSkill = transform.Find("skill");
        mLabName = mTrSkill.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrSkill.Find("level").GetComponent<UILabel>();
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
        // An index of -1 means the row has no slot to draw.
        if (CurIndex == -1)
        {
            return;
        }

        PartnerInfo _partner = nowPartnerInfo();
        if (_partner != null)
        {
            // Config ids start at 1, so index 0 reads position 1.
            SkillPosData _skillPosData = LoaderManager.Instance.GetConfigData<SkillPosData>(CurIndex + 1);
            if (_skillPosData == null)
            {
                Debuger.LogError("can not find the skill pos = " + (CurIndex + 1));
                return;
            }
            // Example: with maxSkillNum 2, CurIndex 2 gives position 3, which is locked and shows
            // the quality needed to unlock it.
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
                }
            }

        }
    }

    /// <summary>
    /// Only sends the request; the slot display is not changed here.
    /// </summary>
    public void OnClickDelSkill()
    {
        SkillInfo _info =  nowSkillInfo;
        if ( _info != null )
        {
            SkillDelReq _netData = new SkillDelReq();
            _netData.skillid = _info.id;
            NetworkManager.Instance.SendMsgToServer(_netData);
        }
    }

}
