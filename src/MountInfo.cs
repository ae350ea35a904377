using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// One mount: its MountData config row and the player's state of it (owned, ridden, level, exp,
/// career rank, learned mount skills), set by MountManager from the server. MountData gives the
/// unlock materials (needItem "itemid*count;..."), the attributes by level (attribute, in the
/// level-list form of GameUtils.GetAttributeSetByLevelStr) and the move speed.
/// </summary>
public class MountInfo
{
    private MountData mData;

    public long id;
    public int level = 1;
    public long exp;
    public int careerId;
    public bool hasGet;
    public bool isRide;
    /// <summary>
    /// Ids of the learned mount skills (MountSkillData).
    /// </summary>
    public List<int> skillIdList = new List<int>();

    protected MountInfo(MountData _data)
    {
        mData = _data;
    }

    /// <summary>
    /// Null when the mount has no config row.
    /// </summary>
    public static MountInfo NewMountInfo(int _configID)
    {
        MountData data = LoaderManager.Instance.GetConfigData<MountData>(_configID);
        if (data == null)
        {
            Debuger.LogError("can not find the MountData id = " + _configID);
            return null;
        }
        return new MountInfo(data);
    }

    public int configID
    {
        get { return mData.id; }
    }

    public string name
    {
        get { return LanguageManager.Instance.GetLanguage(mData.nameLid); }
    }

    public string icon
    {
        get { return mData.icon; }
    }

    public string des
    {
        get { return LanguageManager.Instance.GetLanguage(mData.desLid); }
    }

    /// <summary>
    /// Master level needed to unlock the mount.
    /// </summary>
    public int needLevel
    {
        get { return mData.needLevel; }
    }

    public float movespeed
    {
        get { return mData.moveSpeed; }
    }

    public long maxExp
    {
        get
        {
            LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData>(level);
            return data != null ? data.PartnerLevelUpExp : 0;
        }
    }

    public bool IsMaxLevel
    {
        get { return level >= GameUtils.maxLevel; }
    }

    /// <summary>
    /// Highest level of the current career rank.
    /// </summary>
    public int GetCareerMaxLevel()
    {
        CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(careerId);
        return data != null ? data.maxLevel : GameUtils.maxLevel;
    }

    /// <summary>
    /// The level as the game shows it (less the previous rank's level reduction).
    /// </summary>
    public int showTownLevel
    {
        get
        {
            CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(careerId);
            if (data == null)
                return level;
            CareerData last = LoaderManager.Instance.GetConfigData<CareerData>(data.id - 1);
            if (last == null)
                return level;
            return level - last.levelReduce;
        }
    }

    /// <summary>
    /// The attributes the mount gives at its level.
    /// </summary>
    public WinAttributeSet sumAttributeSet
    {
        get
        {
            WinAttributeSet set = GameUtils.GetAttributeSetByLevelStr(mData.attribute, level);
            return set != null ? set : new WinAttributeSet();
        }
    }

    public int combatValue
    {
        get { return WinFormula.GetCombatValue(sumAttributeSet); }
    }

    /// <summary>
    /// Materials needed to unlock the mount, each with its count.
    /// </summary>
    public List<BagObjectInfo> GetMountItemList()
    {
        List<BagObjectInfo> list = new List<BagObjectInfo>();
        if (string.IsNullOrEmpty(mData.needItem) || mData.needItem == "0")
            return list;
        string[] items = mData.needItem.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string each in items)
        {
            string[] pair = each.Split('*');
            ItemInfo item = ItemInfo.NewItemInfo(int.Parse(pair[0]));
            if (item == null)
                continue;
            item.count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
            list.Add(item);
        }
        return list;
    }

    public List<MountSkillData> GetMountSkillsList()
    {
        List<MountSkillData> list = new List<MountSkillData>();
        foreach (int skillId in skillIdList)
        {
            MountSkillData data = LoaderManager.Instance.GetConfigData<MountSkillData>(skillId);
            if (data != null)
                list.Add(data);
        }
        return list;
    }
}
