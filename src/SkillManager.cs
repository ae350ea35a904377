/*
 * Answers skill questions for partners from config data: which skills a partner may learn, whether
 * a skill may level up, and the chain of careers. A cached list of SkillInfo is built on the first
 * GetPartnerSkillList call, and career and skill rows are read through LoaderManager on each call.
 * The On... methods and the two temporary-value setters forward notices to the public Action
 * fields, which are called only when a listener is set. Init must run before the static Instance
 * is used; Clear does nothing, so the cached skill list survives it.
 */
using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;

public class SkillManager : IGameData
{
    public static SkillManager Instance;

    /// <summary>
    /// Null until the first GetPartnerSkillList call; it is only assigned in InitSkill, so once
    /// built it is never rebuilt.
    /// </summary>
    private List<SkillInfo> mListSkill;
    /// <summary>
    /// Holds the last result of GetFirstCareer; it is a field, not a local, so the value stays
    /// between calls.
    /// </summary>
    private CareerData data;
    private int skillTmpValue;
    public Action<SkillInfo> actionLeanSkillSuccess;
    public Action<SkillInfo> actionLeanSoulSuccess;
    public Action<SkillInfo, int> actionLockSkillSuccess;
    public Action<SkillInfo> actionSkillDropSuccess;
    public Action<int> actionTmpLevelValue;
    private int skillTmpMallMoneyValue;
    public SkillInfo nowCombatOpSkill;

    public SkillManager()
    {

    }

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {

    }

    /// <summary>
    /// init  sill
    /// </summary>
    private void InitSkill()
    {
        mListSkill = new List<SkillInfo>();
        List<SkillData> list = LoaderManager.Instance.GetAllConfigData<SkillData>() as List<SkillData>;
        foreach (SkillData sdt in list)
        {
            if (sdt.id < 100 || sdt.groupID > 3)
            {
                continue;
            }
			SkillInfo info = SkillInfo.NewSkillInfo(sdt.id, 0, null);
            mListSkill.Add(info);
        }
    }
    /// <summary>
    /// get all skills
    /// </summary>
    /// <param name="group">group=0,gerenal group=1,crazy skill</param>
    /// <param name="careerID"></param>
    /// <param name="isLearn">isLearn=0, select skill in wnd putskill account radio > 1 or hequal to 1</param>
    /// <returns></returns>
    public List<SkillInfo> GetPartnerSkillList(int group, PartnerInfo _partnerinfo, bool isLearn = false)
    {
        if (mListSkill == null)
        {
            InitSkill();
        }
        SkillType _type = group == 0 ? SkillType.initiative : SkillType.passive;
        Dictionary<int, SkillInfo> putSkill = _partnerinfo.GetSkillDicByConfigID();// canLearn skill
        if (isLearn)
        {
            return mListSkill.FindAll(a => a.type == _type && a.CanLearnSkill(_partnerinfo.careerID) && !putSkill.ContainsKey(a.configID));
        }
        else
        {
            Dictionary<int, SkillInfo> noputSkill = _partnerinfo.GetLearnSkillDicByConfigID();
            List<SkillInfo> temp = mListSkill.FindAll(a => a.type == _type && a.CanLearnSkill(_partnerinfo.careerID)
                && !putSkill.ContainsKey(a.configID) && !noputSkill.ContainsKey(a.configID));
            foreach (var item in noputSkill)
            {
                if (item.Value.type == _type)
                {
                    temp.Add(item.Value);
                }
            }

            return temp;
        }
    }
    /// <summary>
    /// get nextCareerList  
    /// </summary>
    /// <param name="_cdata"></param>
    /// <returns></returns>
    public List<int> GetNextCareerList(CareerData _cdata)
    {
        List<int> list = new List<int>();
        while (_cdata != null && _cdata.nextCareer != 0)
        {
            list.Add(_cdata.nextCareer);
            _cdata = LoaderManager.Instance.GetConfigData<CareerData>(_cdata.nextCareer);
        }

        list.Insert(0, _cdata.isFirst);
        return list;
    }
    /// <summary>
    /// get first career
    /// </summary>
    /// <param name="_nowType"></param>
    /// <returns></returns>
    public CareerData GetFirstCareer(CareerData _nowCareerData)
    {
        List<CareerData> _list = LoaderManager.Instance.GetAllConfigData<CareerData>() as List<CareerData>;
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].type == _nowCareerData.type)
            {
                if (_list[i].isFirst == 1)
                {
                    data = _list[i];
                }
            }
        }
        return data;
    }
    /// <summary>
    /// getHasZhaDanList
    /// </summary>
    /// <returns></returns>
    public List<SkillInfo> GetHasZhaDanList()
    {
        List<ItemInfo> list = BagManager.Instance.GetItemInfoListByType(ItemSubType.boom);
        List<SkillInfo> listSkill = new List<SkillInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            SkillInfo info = SkillInfo.NewSkillInfo(list[i].skillID, list[i].count, null);
            listSkill.Add(info);
        }
        return listSkill;
    }
    /// <summary>
    /// OnLeanSkill OnSuccess
    /// </summary>
    public void OnLeanSkillSuccess(SkillInfo _skill)
    {
        if (actionLeanSkillSuccess != null)
        {
            actionLeanSkillSuccess.Invoke(_skill);
        }
    }
    /// <summary>
    /// OnLeanSkill OnSuccess
    /// </summary>
    public void OnLeanSoulSuccess(SkillInfo _skill)
    {
        if (actionLeanSoulSuccess != null)
        {
            actionLeanSoulSuccess.Invoke(_skill);
        }
    }
    /// <summary>
    /// OnLeanLockSuccess
    /// </summary>
    public void OnLeanLockSuccess(SkillInfo _skill, int islock)
    {
        if (actionLockSkillSuccess != null)
        {
            actionLockSkillSuccess.Invoke(_skill, islock);
        }
    }
    /// <summary>
    /// OnDropSkillSuccess
    /// </summary>
    public void OnSkillDropSuccess(SkillInfo _skill)
    {
        if (actionSkillDropSuccess != null && _skill.petSkillType == PetSkillType.soul)
        {
            actionSkillDropSuccess.Invoke(_skill);
        }
    }
    /// <summary>
    /// canLearnSkill
    /// </summary>
    /// <param name="_skill"></param>
    /// <param name="_partner"></param>
    /// <returns></returns>
    public bool CanLearnSkillLevel(SkillInfo _skill, PartnerInfo _partner)
    {
        CareerData ccj = LoaderManager.Instance.GetConfigData<CareerData>(_partner.careerID);
        if (ccj == null)
        {
            return false;
        }
        if (!string.IsNullOrEmpty(_skill.learnCareer))
        {
            string learnCareer = _skill.learnCareer;
            string[] learnCareerArrary = learnCareer.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (var go in learnCareerArrary)// * can learn skill career
            {
                string[] learnCareerSub = go.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (learnCareerSub.Length >= 2)
                {
                    CareerData c02 = LoaderManager.Instance.GetConfigData<CareerData>(int.Parse(learnCareerSub[0]));
                    if (c02.type == ccj.type)
                    {
                        if (ccj.qualityCount >= c02.qualityCount && _partner.level >= int.Parse(learnCareerSub[1]))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// get learn skill level
    /// </summary>
    /// <param name="_skill"></param>
    /// <param name="_partner"></param>
    /// <returns></returns>
    public int GetLearnSkillLevel(SkillInfo _skill, PartnerInfo _partner)
    {
        if (!string.IsNullOrEmpty(_skill.learnCareer))
        {
            string learnCareer = _skill.learnCareer;
            string[] learnCareerArrary = learnCareer.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (var go in learnCareerArrary)// * can learn skill career
            {
                string[] learnCareerSub = go.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (learnCareerSub.Length >= 2)
                {
                    if (int.Parse(learnCareerSub[0]) == _partner.careerID)
                    {
                        return int.Parse(learnCareerSub[1]);
                    }
                }
            }
        }
        return 0;
    }

    #region skillLevelUp

    /// <summary>
    /// The SkillLevelUpData row is looked up by the skill's current level; a missing row fails. For
    /// the master partner, the threshold depends on the skill: special skills are compared with
    /// partnerSkillLevel, passive skills with passiveSkillMaxLevel, and the rest with
    /// normalMaxSkillLevel. A skill already at or above GetMaxLevel for the partner's career is
    /// then rejected. Other partners compare passive skills with passiveSkillMaxLevel and all other
    /// skills with partnerSkillLevel. In every case, a level below the threshold fails. The last
    /// check is money: gold for the master partner, partnerGold otherwise, in the skill's costType.
    /// </summary>
    public bool canLevelUp(SkillInfo _info, PartnerInfo _partner)
    {
        if (_info == null)
        {
            return false;
        }

        SkillLevelUpData data = LoaderManager.Instance.GetConfigData<SkillLevelUpData>(_info.level);
        if (data == null)
        {
            return false;
        }

        if (_partner.isMasterPartner)
        {
            if (_info.isSpecialSkill(_partner))
            {
                if (_info.level < data.partnerSkillLevel)
                {
                    return false;
                }
            }
            else if (_info.type == SkillType.passive)
            {
                if (_info.level < data.passiveSkillMaxLevel)
                {
                    return false;
                }
            }
            else
            {
                if (_info.level < data.normalMaxSkillLevel)
                {
                    return false;
                }
            }

            if (_info.level >= _info.GetMaxLevel(_partner.careerID))
            {
                if (_info.GetMaxLevel(_partner.careerID) < 100)
                {
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            if (_info.type == SkillType.passive)
            {
                if (_info.level < data.passiveSkillMaxLevel)
                {
                    return false;
                }
            }
            else
            {
                if (_info.level < data.partnerSkillLevel)
                {
                    return false;
                }
            }
        }
        int money = _partner.isMasterPartner ? data.gold : data.partnerGold;

        if (!GameUtils.hasEnoughMoney(_info.costType, money))
            return false;

        return true;

    }
    
    #endregion

    /// <summary>
    /// GetSpecialSkillName（include soulname、word）
    /// </summary>
    /// <param name="_Type"></param>
    /// <returns></returns>
    public string GetSpecialSkillName(SpecialSkillType _Type)
    {
        if (_Type == SpecialSkillType.normal)
        {
            return LanguageManager.Instance.GetLanguage(412);
        }
        else if (_Type == SpecialSkillType.assist)
        {
            return LanguageManager.Instance.GetLanguage(411);
        }
        else if (_Type == SpecialSkillType.special)
        {
            return LanguageManager.Instance.GetLanguage(415);
        }
        else if (_Type == SpecialSkillType.soul)
        {
            return LanguageManager.Instance.GetLanguage(29);
        }
        return string.Empty;
    }
    /// <summary>
    /// SetTmpLevelValue
    /// </summary>
    /// <param name="value"></param>
    public void SetTmpLevelValue(int value)
    {
        skillTmpValue = value;
        if (actionTmpLevelValue != null)
        {
            actionTmpLevelValue.Invoke(value);
        }
    }

    public int GetSkillTmpValue
    {
        get { return skillTmpValue; }
    }
    /// <summary>
    /// SetTmpMallMoneyLevelValue
    /// </summary>
    /// <param name="value"></param>
    public void SetTmpMallMoneyLevelValue(int value)
    {
        skillTmpMallMoneyValue = value;
        if (actionTmpLevelValue != null)
        {
            actionTmpLevelValue.Invoke(value);
        }
    }

    public int GetSkillTmpMallMoneyValue
    {
        get { return skillTmpMallMoneyValue; }
    }

    /// <summary>
    /// Only stores the skill in nowCombatOpSkill; it returns nothing.
    /// </summary>
    public void GetNowCombatOpSkill(SkillInfo _skill)
    {
        nowCombatOpSkill = _skill;
    }

}
