using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// One skill of a unit: a SkillData config row plus the instance's id, level, slot kind and
/// whether it is switched on. Values that grow with the level are read from the row's level
/// lists at the current level.
/// </summary>
public class SkillInfo
{
    private SkillData mSkillData;
    private SkillActionInfo mActionInfo;

    public long id;
    public int level;
    public bool isOn;
    public PetSkillType petSkillType;

    private int mCostMp = -1;

    protected SkillInfo(SkillData _data, long _id, int _level)
    {
        mSkillData = _data;
        id = _id;
        level = _level;
        List<int> actions = Utils.GetIntListByComma(_data.actionID);
        if (actions != null && actions.Count > 0)
        {
            mActionInfo = SkillActionInfo.NewSkillActionInfo(actions[0]);
        }
    }

    public static SkillInfo NewSkillInfo(int _configid)
    {
        return NewSkillInfo(_configid, 0, 0, null);
    }

    public static SkillInfo NewSkillInfo(int _configid, long _id)
    {
        return NewSkillInfo(_configid, 0, _id, null);
    }

    public static SkillInfo NewSkillInfo(int _configid, int _level, SkillData _data)
    {
        return NewSkillInfo(_configid, _level, 0, _data);
    }

    /// <summary>
    /// _data may be passed when the row is at hand; otherwise it is looked up by _configid.
    /// Null when the config does not exist.
    /// </summary>
    public static SkillInfo NewSkillInfo(int _configid, int _level, long _id, SkillData _data)
    {
        SkillData data = _data != null ? _data : LoaderManager.Instance.GetConfigData<SkillData>(_configid);
        if (data == null)
        {
            Debuger.LogError("can not find the SkillData id = " + _configid);
            return null;
        }
        return new SkillInfo(data, _id, _level);
    }

    public int configID
    {
        get { return mSkillData.id; }
    }

    public string name
    {
        get { return LanguageManager.Instance.GetLanguage(mSkillData.nameLid); }
    }

    public string icon
    {
        get { return mSkillData.icon; }
    }

    public SkillType type
    {
        get { return (SkillType)mSkillData.type; }
    }

    /// <summary>
    /// The combat script kind of the skill (scriptType names it).
    /// </summary>
    public WinSkillType skillType
    {
        get
        {
            if (!string.IsNullOrEmpty(mSkillData.scriptType) && Enum.IsDefined(typeof(WinSkillType), mSkillData.scriptType))
            {
                return (WinSkillType)Enum.Parse(typeof(WinSkillType), mSkillData.scriptType);
            }
            return default(WinSkillType);
        }
    }

    public int groupID
    {
        get { return mSkillData.groupID; }
    }

    public string groupName
    {
        get { return LanguageManager.Instance.GetSkillTypeName(type); }
    }

    public string showTypeName
    {
        get { return LanguageManager.Instance.GetSkillTypeName(type); }
    }

    /// <summary>
    /// Sprite of the skill's group (attack, magic, instant, assist).
    /// </summary>
    public string skillGroupIcon
    {
        get
        {
            int index = Mathf.Clamp(groupID - 1, 0, GameUtils.skillGroupIcon.Length - 1);
            return GameUtils.skillGroupIcon[index];
        }
    }

    /// <summary>
    /// Sprite marking the slot kind of a partner skill.
    /// </summary>
    public string GetSkillTypeSpr()
    {
        return "skilltype_" + petSkillType.ToString();
    }

    /// <summary>
    /// The normal attack of a unit: it has no group and no level of its own.
    /// </summary>
    public bool isBaseSkill
    {
        get { return mSkillData.groupID == 0; }
    }

    /// <summary>
    /// Rarity as text in its quality color (soul skills show it instead of a level).
    /// </summary>
    public string stringrare
    {
        get { return GameUtils.GetColorFormatStringByQuality(mSkillData.rare.ToString(), mSkillData.rare); }
    }

    public int wuXingID
    {
        get { return mSkillData.wuXingID; }
    }

    public string skillextra
    {
        get { return mSkillData.skillextra; }
    }

    /// <summary>
    /// "careerID,level;..." careers that can learn the skill and the level they need.
    /// </summary>
    public string learnCareer
    {
        get { return mSkillData.learnCareer; }
    }

    /// <summary>
    /// Item needed to learn the skill.
    /// </summary>
    public int learnCostItem
    {
        get { return mSkillData.needItem; }
    }

    /// <summary>
    /// Currency that pays for levelling the skill.
    /// </summary>
    public ShopCostType costType
    {
        get { return (ShopCostType)mSkillData.updateCostType; }
    }

    /// <summary>
    /// Mana cost at the current level (costmp lists one value per level, the last one repeats);
    /// a value set from combat data replaces it.
    /// </summary>
    public int costMp
    {
        get
        {
            if (mCostMp >= 0)
                return mCostMp;
            List<int> list = Utils.GetIntListByComma(mSkillData.costmp);
            if (list == null || list.Count == 0)
                return 0;
            return list[Mathf.Clamp(level - 1, 0, list.Count - 1)];
        }
        set { mCostMp = value; }
    }

    public CombatSkillSelectType selectType
    {
        get { return (CombatSkillSelectType)mSkillData.needSelect; }
    }

    public TargetSideType targetSideType
    {
        get { return (TargetSideType)mSkillData.targetSide; }
    }

    public TargetFindType targetFindType
    {
        get { return (TargetFindType)mSkillData.targetFind; }
    }

    public int targetDistance
    {
        get { return mSkillData.targetDistance; }
    }

    public AttackRangeType attackRangeType
    {
        get { return (AttackRangeType)mSkillData.attackRange; }
    }

    public BuffRemoveType buffRemoveType
    {
        get { return (BuffRemoveType)mSkillData.buffRemoveType; }
    }

    public int removeBuffCount
    {
        get { return mSkillData.removeBuffCount; }
    }

    public int buffRemoveID
    {
        get { return mSkillData.buffRemoveID; }
    }

    public float time
    {
        get { return mSkillData.time; }
    }

    public float turnTime
    {
        get { return mSkillData.turnTime; }
    }

    public int targetRadomNum
    {
        get { return mSkillData.targetRadomNum; }
    }

    /// <summary>
    /// The skill's first action (effects, sounds, background); null when it has none.
    /// </summary>
    public SkillActionInfo action
    {
        get { return mActionInfo; }
    }

    public SkillActionType actionType
    {
        get { return mActionInfo != null ? mActionInfo.actionType : SkillActionType.normal; }
    }

    /// <summary>
    /// Whether the caster keeps a distance from the target while attacking.
    /// </summary>
    public bool haveAttackSpace
    {
        get { return mActionInfo != null && mActionInfo.haveAttackSpace; }
    }

    public bool useMagicAttackAni
    {
        get { return mActionInfo != null && mActionInfo.useMagicAttackAni; }
    }

    public float attackAniSpeed
    {
        get { return mActionInfo != null ? mActionInfo.attackAniSpeed : 1.0f; }
    }

    /// <summary>
    /// A magic skill (group 2; index 1 of GameUtils.skillGroupIcon).
    /// </summary>
    public bool isMagic
    {
        get { return mSkillData.groupID == 2; }
    }

    /// <summary>
    /// Attributes the skill adds while it is on, at the current level.
    /// </summary>
    public WinAttributeSet passiveAttribute
    {
        get
        {
            WinAttributeSet set = GameUtils.GetAttributeSetByLevelStr(mSkillData.passiveAttribute, level);
            return set != null ? set : new WinAttributeSet();
        }
    }

    /// <summary>
    /// Attributes the skill adds to its attack in combat, at the current level.
    /// </summary>
    public WinAttributeSet combatAttribute
    {
        get
        {
            WinAttributeSet set = GameUtils.GetAttributeSetByLevelStr(mSkillData.combatAttribute, level);
            return set != null ? set : new WinAttributeSet();
        }
    }

    /// <summary>
    /// The attribute a soul skill raises (the first of its passive attributes).
    /// </summary>
    public WinAttributeType GetSoulAttr
    {
        get
        {
            Dictionary<WinAttributeType, int>.Enumerator it = passiveAttribute.GetEnumerator();
            if (it.MoveNext())
            {
                return it.Current.Key;
            }
            return default(WinAttributeType);
        }
    }

    /// <summary>
    /// The buffs the skill carries at the current level (buffIds lists one buff string per ';').
    /// </summary>
    public List<SkillBuffInfo> GetSkillBuffInfoList()
    {
        List<SkillBuffInfo> list = new List<SkillBuffInfo>();
        if (string.IsNullOrEmpty(mSkillData.buffIds))
            return list;
        string[] buffs = mSkillData.buffIds.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in buffs)
        {
            SkillBuffInfo info = SkillBuffInfo.NewSkillBuffInfo(each, level);
            if (info != null)
                list.Add(info);
        }
        return list;
    }

    public string GetSimpleDes()
    {
        return LanguageManager.Instance.GetLanguage(mSkillData.simpleDesLid, level);
    }

    public string GetDetailDes()
    {
        return LanguageManager.Instance.GetLanguage(mSkillData.desLid, level);
    }

    private List<KeyValuePair<int, int>> GetCareerLevelList(string _str)
    {
        List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
        if (string.IsNullOrEmpty(_str))
            return list;
        string[] entries = _str.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in entries)
        {
            List<int> pair = Utils.GetIntListByComma(each);
            if (pair != null && pair.Count >= 2)
                list.Add(new KeyValuePair<int, int>(pair[0], pair[1]));
        }
        return list;
    }

    /// <summary>
    /// Whether a career may learn the skill: a listed career of the same type and a quality count
    /// not above the career's.
    /// </summary>
    public bool CanLearnSkill(int _careerID)
    {
        CareerData career = LoaderManager.Instance.GetConfigData<CareerData>(_careerID);
        if (career == null)
            return false;
        foreach (KeyValuePair<int, int> pair in GetCareerLevelList(mSkillData.learnCareer))
        {
            CareerData listed = LoaderManager.Instance.GetConfigData<CareerData>(pair.Key);
            if (listed != null && listed.type == career.type && career.qualityCount >= listed.qualityCount)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The careers listed as able to learn the skill.
    /// </summary>
    public List<int> GetLearnCareerList()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, int> pair in GetCareerLevelList(mSkillData.learnCareer))
        {
            if (!list.Contains(pair.Key))
                list.Add(pair.Key);
        }
        return list;
    }

    /// <summary>
    /// For each career type, the lowest listed career that can learn the skill.
    /// </summary>
    public List<int> GetMinCareerCanLearnList()
    {
        Dictionary<int, CareerData> minByType = new Dictionary<int, CareerData>();
        List<int> order = new List<int>();
        foreach (int careerId in GetLearnCareerList())
        {
            CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(careerId);
            if (data == null)
                continue;
            CareerData cur;
            if (!minByType.TryGetValue(data.type, out cur))
            {
                minByType.Add(data.type, data);
                order.Add(data.type);
            }
            else if (data.qualityCount < cur.qualityCount)
            {
                minByType[data.type] = data;
            }
        }
        List<int> list = new List<int>();
        foreach (int type in order)
            list.Add(minByType[type].id);
        return list;
    }

    /// <summary>
    /// Highest level the skill reaches for a career ("careerID,maxLevel;..." in levelCareer; a
    /// career not listed uses the entry of the highest listed career of its type below it).
    /// </summary>
    public int GetMaxLevel(int _careerID)
    {
        CareerData career = LoaderManager.Instance.GetConfigData<CareerData>(_careerID);
        int max = 0;
        int bestQuality = -1;
        foreach (KeyValuePair<int, int> pair in GetCareerLevelList(mSkillData.levelCareer))
        {
            if (pair.Key == _careerID)
                return pair.Value;
            CareerData listed = LoaderManager.Instance.GetConfigData<CareerData>(pair.Key);
            if (career != null && listed != null && listed.type == career.type
                && listed.qualityCount <= career.qualityCount && listed.qualityCount > bestQuality)
            {
                bestQuality = listed.qualityCount;
                max = pair.Value;
            }
        }
        return max;
    }

    /// <summary>
    /// Whether the skill is the special skill of the partner's career (specialCareer lists them).
    /// </summary>
    public bool isSpecialSkill(PartnerInfo _partner)
    {
        if (_partner == null || string.IsNullOrEmpty(mSkillData.specialCareer))
            return false;
        List<int> careers = Utils.GetIntListByComma(mSkillData.specialCareer);
        return careers != null && careers.Contains(_partner.careerID);
    }
}
