/*
 * Keeps one equipment item's client-side state: its EquipData config row, the fields synced from
 * the server, inlaid jewels, special attributes, and the derived attribute totals and combat
 * value. Both factories and UpdateEquip bind the config row through ReSetEquipData before anything
 * else, because equipType, career checks and jewel handling read that row. The attributeID and
 * strengthenLevel setters, and SetSpecialInfo for the now list, end in OnUpdateAttribute.
 * OnUpdateAttribute rebuilds the strengthen and sum sets, recomputes mCombatValue and asks the
 * owning partner to refresh. Quality-keyed lookups read EquipQualityData and PartnerRareData rows
 * at quality + 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DraviLix;

public class EquipInfo : BagObjectInfo
{
    /// <summary>
    /// Selects which special-attribute list is meant: now holds the applied list that is summed
    /// into attributes, temp holds the list from the server's tempwashid, which only drives
    /// hasReplaceSpecialInfo here.
    /// </summary>
    public enum SpecialAttriType
    {
        now,
        temp
    }

    /// <summary>
    /// Base attribute values plus strength growth times level, rebuilt from scratch on every
    /// OnUpdateAttribute call and copied into mSumAttributeSet before the other bonuses are added.
    /// </summary>
    private WinAttributeSet mStrengthenAttributeSet = new WinAttributeSet();

    /// <summary>
    /// One single-attribute set per base attribute id, filled only for types from bracelet onward.
    /// </summary>
    private List <WinAttributeSet> mListSpecialEquipAttribute = new List<WinAttributeSet>();

    /// <summary>
    /// Final totals: strengthen set plus additive now special attributes plus jewel flat sets, then
    /// jewel rate sets; mCombatValue is computed from it.
    /// </summary>
    private WinAttributeSet mSumAttributeSet = new WinAttributeSet();

    /// <summary>
    /// Filled lazily by GetSpecialInfoList, which creates an empty list the first time a type is
    /// asked for.
    /// </summary>
    private Dictionary<SpecialAttriType, List<EquipSpecialInfo>> mDicSpecialInfo = new Dictionary<SpecialAttriType, List<EquipSpecialInfo>>();

    private PartnerInfo mOwner;

    private EquipData mEquipData;

    protected string mAttributeID;

    private int mQuality;

    /// <summary>
    /// A null list means no career restriction; ReSetEquipData leaves it null when needCareer is
    /// empty.
    /// </summary>
    private List<int> mListCareerType;

    private bool isShowBest;

    private bool isUsing;

    /// <summary>
    /// Set by SetSpecialInfo for the temp type: false only when the temp value is exactly "0".
    /// </summary>
    public bool hasReplaceSpecialInfo;

    protected int mBind;

    protected int mUnlockTime;

    protected int mStrengthenLevel;

    /// <summary>
    /// Per-jewel rate sets, applied to the sum through WinFormula.AttributeRate after all flat
    /// values are added.
    /// </summary>
    protected List<WinAttributeSet> mListJewelAttributeRateSet = new List<WinAttributeSet>();

    /// <summary>
    /// Per-jewel flat sets, added to the sum as plain values.
    /// </summary>
    protected List<WinAttributeSet> mListJewelAttributeSet = new List<WinAttributeSet>();

    protected List<int> mListJewelID;

    protected string mJewelIDStr;

    /// <summary>
    /// Uses SetAttributeValue rather than Add, so with two base ids of the same type it keeps the
    /// last value, while the strengthen set adds both; it is not cleared between rebuilds.
    /// </summary>
    private WinAttributeSet mInitAttribute = new WinAttributeSet();

    private int mCombatValue;

    /// <summary>
    /// A value of 0 makes leftOverdueTime report the full configured duration instead of a
    /// countdown.
    /// </summary>
    protected long mOverdueTime;

    protected int mDurable;

    public static int baseValueNum = 6;

    public static int jewelBaseValueNum = 3;

    public static int specialBaseValueNum = 3;

    public static int washAttributeNum = 4;

    protected EquipInfo(long _id)
        : base(_id)
    {
        // Each equipment instance counts as one item in the bag.
        count = 1;
    }

    /// <summary>
    /// Builds an equipment item from a config id alone; it returns null and logs when no EquipData
    /// row exists. OnUpdateAttribute is not called here, so the sum set stays empty and combatValue
    /// stays 0 until UpdateEquip or an attribute setter runs.
    /// </summary>
    public static EquipInfo NewEquipInfo(int _itemid, long _id = 0L, PartnerInfo _owner = null)
    {
        EquipData configData = LoaderManager.Instance.GetConfigData<EquipData>(_itemid);
        if (configData != null)
        {
            EquipInfo equipInfo = new EquipInfo(_id);
            equipInfo.ReSetEquipData(configData);
            equipInfo.mOwner = _owner;
            return equipInfo;
        }

        Debuger.LogError("can not find the EquipData id = " + _itemid);
        return null;
    }

    /// <summary>
    /// Follows the nextCareer chain from the given career until an entry's nextCareer is 0.
    /// Example: career 1 with next 2, and career 2 with next 0, gives [1, 2].
    /// </summary>
    public List<int> GetNextCareerList(CareerData _cdata)
    {
        System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
        list.Add(_cdata.id);    
        while (_cdata.nextCareer != 0)
        {
            list.Add(_cdata.nextCareer);
            _cdata = LoaderManager.Instance.GetConfigData<CareerData>(_cdata.nextCareer);
        }
        return list;
    }

    /// <summary>
    /// Builds an equipment item from a server record and fills every synced field through
    /// UpdateEquip, which also computes attributes; it returns null when the config id is unknown.
    /// </summary>
    public static EquipInfo NewEquipInfo(ServerEquip _server, PartnerInfo _owner = null)
    {
        EquipData configData = LoaderManager.Instance.GetConfigData<EquipData>(_server.configid);
        if (configData != null)
        {
            EquipInfo equipInfo = new EquipInfo(_server.id);
            equipInfo.UpdateEquip(_server, _owner);
            return equipInfo;
        }

        Debuger.LogError("can not find the EquipData id = " + _server.configid);
        return null;
    }

    /// <summary>
    /// Copies server fields, then recomputes attributes once at the end. The special lists are set
    /// with _update false so they do not each trigger a rebuild. SetJewelIDS must run before
    /// OnUpdateAttribute, because the rebuild reads the jewel sets it fills.
    /// </summary>
    public void UpdateEquip(ServerEquip _server, PartnerInfo _owner = null)
    {
        EquipData configData = LoaderManager.Instance.GetConfigData<EquipData>(_server.configid);
        if (configData != null)
        {
            // The config row is rebound only when the server's config id maps to a different row,
            // which also resets the career list.
            if (mEquipData != configData)
            {
                ReSetEquipData(configData);
            }

            mStrengthenLevel = _server.strengthen;
            mQuality = _server.quality;
            mAttributeID = _server.attributeid;
            SetJewelIDS(_server.jewelid);
            SetSpecialInfo(SpecialAttriType.now, _server.washid, false);
            SetSpecialInfo(SpecialAttriType.temp, _server.tempwashid, false);
            mOverdueTime = _server.validterm;
            mDurable = _server.durable;
            mUnlockTime = _server.exchange_unlock_time;
            mOwner = _owner;
            // Each server sync resets the display flags.
            IsShowBest = true;
            IsUsing = false;
            OnUpdateAttribute();
        }
    }

    public WinAttributeSet strengthenAttributeSet => mStrengthenAttributeSet;

    public List<WinAttributeSet> specialEquipAttributeSetList => mListSpecialEquipAttribute;

    public string attributeID
    {
        // Changing the attribute id string rebuilds attributes; assigning the same value does
        // nothing.
        get => mAttributeID;
        set
        {
            if (mAttributeID != value)
            {
                mAttributeID = value;
                OnUpdateAttribute();
            }
        }
    }

    /// <summary>
    /// Sets quality without a rebuild, so quality-keyed values are read fresh but the attribute
    /// sets stay as they are.
    /// </summary>
    public void SetQuality(int _quality)
    {
        mQuality = _quality;
    }

    public WinAttributeSet sumAttributeSet => mSumAttributeSet;

    public int minAttriValue => mEquipData.combinMinAttributeId;

    public int showByItemId => mEquipData.showByItemId;

    /// <summary>
    /// Picks the preview id list for quality 2, 3 or 4 (A, S, SS columns), loads each
    /// EquipSpecialData row and returns them ordered by descending quality.
    /// </summary>
    public List<EquipSpecialData> GetSpecialAttributeList()
    {
        List<EquipSpecialData> list = new List<EquipSpecialData>();
        string text = String.Empty;
        if (mQuality == 2)
        {
            text = mEquipData.equipSkillPreviewA;
        }
        else if (mQuality == 3)
        {
            text = mEquipData.equipSkillPreviewS;
        }
        else if (mQuality == 4)
        {
            text = mEquipData.equipSkillPreviewSS;
        }

        List<int> intListByComma = Utils.GetIntListByComma(text);
        for (int i = 0; i < intListByComma.Count; i++)
        {
            EquipSpecialData configData = LoaderManager.Instance.GetConfigData<EquipSpecialData>(intListByComma[i]);
            list.Add(configData);
        }

        list.Sort(CommonSortCompare);
        return list;
    }

    /// <summary>
    /// Orders by descending quality; rows with equal quality compare as 0, so their relative order
    /// is left to List.Sort.
    /// </summary>
    private static int CommonSortCompare(EquipSpecialData _a, EquipSpecialData _b)
    {
        if (_a.quality != _b.quality)
        {
            return _b.quality.CompareTo(_a.quality);
        }

        return _a.quality.CompareTo(_b.quality);
    }

    public int gemAddQuality => mEquipData.gemAddQuality;

    public int maxAttriValue => mEquipData.combinMaxAttributeId;

    /// <summary>
    /// Binds a config row and rebuilds the allowed career list from its comma-separated needCareer;
    /// an empty needCareer leaves the list null, meaning any career.
    /// </summary>
    protected void ReSetEquipData(EquipData _data)
    {
        mEquipData = _data;
        mListCareerType = null;
        if (!String.IsNullOrEmpty(_data.needCareer))
        {
            mListCareerType = new System.Collections.Generic.List<int>();
            List<int> intListByComma = Utils.GetIntListByComma(_data.needCareer);
            foreach (int item in intListByComma)
            {
                mListCareerType.Add(item);
            }
        }
    }

    public bool IsShowBest
    {
        get => isShowBest;
        set => isShowBest = value;
    }

    public bool IsUsing
    {
        get => isUsing;
        set => isUsing = value;
    }

    public bool CanEquipByCareer(int _career)
    {
        // A null list means any career qualifies.
        return mListCareerType == null || mListCareerType.Contains(_career);
    }

    /// <summary>
    /// Chooses a career hint text for the master partner. Required careers are kept only when they
    /// share the master's career type. With no restriction, or when the master's id is at least the
    /// smallest kept id, it returns text 3343. It returns 3344 when none is kept, and otherwise
    /// 3349 with that smallest career's name. Example: required {12, 13}, master career 11 of the
    /// same type gives 3349 naming career 12.
    /// </summary>
    public string careerStr
    {
        get
        {
            CareerData configData = LoaderManager.Instance.GetConfigData<CareerData>(MyTeamInfo.Instance.masterPartner.careerID);
            List<CareerData> list = new List<CareerData>();
            if (mListCareerType == null)
            {
                return LanguageManager.Instance.GetLanguage(3343);
            }
            for (int i = 0; i < mListCareerType.Count; i++)
            {
                CareerData configData2 = LoaderManager.Instance.GetConfigData<CareerData>(mListCareerType[i]);
                if (configData2 == null)
                {
                    UnityEngine.Debug.LogError("CanNotFindCareerId: " + mListCareerType[i]);
                    return String.Empty;
                }

                if (configData2.type == configData.type)
                {
                    list.Add(configData2);
                }
            }
            if (list.Count == 0)
            {
                return LanguageManager.Instance.GetLanguage(3344);
            }

            int min = list.Min((CareerData a) => a.id);
            if (configData.id >= min)
            {
                return LanguageManager.Instance.GetLanguage(3343);
            }

            return LanguageManager.Instance.GetLanguage(3349, LanguageManager.Instance.GetCareerName(min));
        }
    }

    public override ItemLockType LockType
    {
        get
        {
            // Quality rows are keyed by quality + 1, so quality is zero-based here. canMall uses
            // the same row.
            EquipQualityData configData = LoaderManager.Instance.GetConfigData<EquipQualityData>(quality + 1);
            // Only items with an unlock time and an overdueTime of 0 can be sellable. Before
            // unlockTime is reached the item is timeSell; after it, the item is canSell when its
            // quality row allows selling or it holds at least 3 jewels. Every other case is
            // notSell.
            if (unlockTime >= 0 && overdueTime == 0L)
            {
                if (unlockTime - GameTime.CurrentTime <= 0L)
                {
                    if (configData.canSell > 0 || jewelCount >= 3)
                    {
                        return ItemLockType.canSell;
                    }
                }
                else
                {
                    return ItemLockType.timeSell;
                }
            }

            return ItemLockType.notSell;
        }
    }

    public override int configID => mEquipData.id;

    /// <summary>
    /// Replaces the chosen list in place with EquipSpecialInfo entries parsed from a
    /// comma-separated id string. Empty or "0" leaves it empty, and ids with no config row are
    /// skipped. Only a change to the now list rebuilds attributes, since only that list feeds the
    /// sum.
    /// </summary>
    public void SetSpecialInfo(SpecialAttriType _type, string _value, bool _update = true)
    {
        System.Collections.Generic.List<EquipSpecialInfo> specialInfoList = GetSpecialInfoList(_type);
        specialInfoList.Clear();
        if (_type == SpecialAttriType.temp)
        {
            // An empty string is not "0", so it counts as having a replacement even though no
            // entries are added.
            if (_value == "0")
            {
                hasReplaceSpecialInfo = false;
            }
            else
            {
                hasReplaceSpecialInfo = true;
            }
        }

        if (!String.IsNullOrEmpty(_value) && _value != "0")
        {
            List<int> intListByComma = Utils.GetIntListByComma(_value);
            foreach (int item in intListByComma)
            {
                EquipSpecialInfo equipSpecialInfo = EquipSpecialInfo.NewEquipSpecialInfo(item);
                if (equipSpecialInfo != null)
                {
                    specialInfoList.Add(equipSpecialInfo);
                }
            }
        }

        if (_update && _type == SpecialAttriType.now)
        {
            OnUpdateAttribute();
        }
    }

    /// <summary>
    /// Always returns the same list instance per type, so callers may hold it; SetSpecialInfo
    /// clears and refills that instance.
    /// </summary>
    public List<EquipSpecialInfo> GetSpecialInfoList(SpecialAttriType _type = SpecialAttriType.now)
    {
        if (!mDicSpecialInfo.TryGetValue(_type, out var value))
        {
            value = new System.Collections.Generic.List<EquipSpecialInfo>();
            mDicSpecialInfo.Add(_type, value);
        }

        return value;
    }

    public int bind
    {
        get => mBind;
        set
        {
            if (mBind != value)
            {
                mBind = value;
            }
        }
    }

    public int unlockTime
    {
        get => mUnlockTime;
        set
        {
            if (mUnlockTime != value)
            {
                mUnlockTime = value;
            }
        }
    }

    public override bool isBind => mBind > 0;

    public int attributeCount => mEquipData.attributeCount;

    public override ItemType itemType => ItemType.equip;

    public PartnerInfo owner
    {
        get => mOwner;
        set => mOwner = value;
    }

    public override string icon => mEquipData.icon;

    public override string name
    {
        get
        {
            // The localized name is wrapped in the color format for the item's current quality.
            string colorFormatStringByQuality = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(mEquipData.nameLid), quality);
            return colorFormatStringByQuality;
        }
    }

    public override int nameId => mEquipData.nameLid;

    public string equiptitlename
    {
        get
        {
            // Example: strengthen level 5 with a quality row limit of 20 gives " 【+5/20】".
            string text = " 【+" + strengthenLevel + "/" + maxStrengthenLevel + "】";
            return text;
        }
    }

    /// <summary>
    /// Reloads the config row and checks whether the master partner's career id is in needCareer,
    /// then wraps the career description in one color tag on a match and another otherwise.
    /// </summary>
    public string ShowCareer
    {
        get
        {
            EquipData configData = LoaderManager.Instance.GetConfigData<EquipData>(configID);
            System.Collections.Generic.List<int> intListByComma = Utils.GetIntListByComma(configData.needCareer);
            bool flag = false;
            foreach (int item in intListByComma)
            {
                if (item == MyTeamInfo.Instance.masterPartner.careerID)
                {
                    flag = true;
                    break;
                }

                flag = false;
            }

            if (flag)
            {
                return "[34a400]" + LanguageManager.Instance.GetLanguage(configData.needCareerDesLid) + "[-]";
            }

            return "[de3d33]" + LanguageManager.Instance.GetLanguage(configData.needCareerDesLid) + "[-]";
        }
    }

    public override string des => LanguageManager.Instance.GetLanguage(mEquipData.desLid);

    public override int quality => mQuality;

    public override string showTypeName => typeName;

    public override int price => mEquipData.price;

    public override int mallPage => mEquipData.mallPage;

    public override int mallPageSubType => mEquipData.mallPageSubType;

    public override int initTradePrice => mEquipData.initTradePrice;

    public override int pageType => mEquipData.pageType;

    public override int subPageType => mEquipData.subPageType;

    public override int needLevel => mEquipData.needLevel;

    /// <summary>
    /// Config iconType 3 maps to equip2; every other value maps to equip1.
    /// </summary>
    public override IconType iconType => mEquipData.iconType == 3 ? IconType.equip2 : IconType.equip1;

    public override int showLevel => GameUtils.GetLevelUpShowLevel(needLevel);

    public override int minMallPrice => mEquipData.minPrice;

    public EquipType equipType => (EquipType)mEquipData.type;

    /// <summary>
    /// Depends on enum order: bracelet and every type declared after it count as special.
    /// </summary>
    public bool isSpecialEquip => equipType >= EquipType.bracelet;

    public string typeName => LanguageManager.Instance.GetEquipTypeName(equipType);

    public string subTypeName => LanguageManager.Instance.GetEquipSubTypeName(equipType, mEquipData.subType);

    public int subType => mEquipData.subType;

    public int getType => mEquipData.getType;

    public int mallLid => mEquipData.mallLid;

    public string windowLid => mEquipData.windowLid;

    public string npcLid => mEquipData.npcLid;

    public int buyLid => mEquipData.buyLid;

    /// <summary>
    /// True only when a quality row exists for quality + 1 and its canSell is positive.
    /// </summary>
    public bool canMall()
    {
        EquipQualityData configData = LoaderManager.Instance.GetConfigData<EquipQualityData>(quality + 1);
        if (configData == null)
        {
            return false;
        }
        if (configData.canSell > 0)
        {
            return true;
        }

        return false;
    }

    public int strengthenLevel
    {
        get => mStrengthenLevel;
        // A change rebuilds attributes first and then pushes the new level to the owner, so the
        // owner sees updated totals.
        set
        {
            if (mStrengthenLevel != value)
            {
                mStrengthenLevel = value;
                OnUpdateAttribute();
                if (owner != null)
                {
                    owner.ReSetWeaponStrengthenLevel(mStrengthenLevel);
                }
            }
        }
    }

    public bool CansStrengthenWashUp()
    {
        return GameUtils.CansStrengthenWashUp(equipType);
    }

    /// <summary>
    /// Gives 0 when no quality row exists, which makes IsMaxStrengthenLevel true for any
    /// non-negative level.
    /// </summary>
    public int maxStrengthenLevel
    {
        get
        {
            EquipQualityData equipQualityData = GetEquipQualityData();
            if (equipQualityData != null)
            {
                return equipQualityData.strengthLevel;
            }

            return 0;
        }
    }

    public EquipStrengthenData GetEquipStrengthenData()
    {
        // Strengthen rows are keyed by level + 1, so level 0 reads row 1.
        return LoaderManager.Instance.GetConfigData<EquipStrengthenData>(strengthenLevel + 1);
    }

    public EquipQualityData GetEquipQualityData()
    {
        return LoaderManager.Instance.GetConfigData<EquipQualityData>(quality + 1);
    }

    public int specialAttributeNum
    {
        get
        {
            EquipQualityData configData = LoaderManager.Instance.GetConfigData<EquipQualityData>(quality + 1);
            if (configData != null)
            {
                return configData.maxBonusAttributeNum;
            }

            return 0;
        }
    }

    public List<int> jewelIDList => mListJewelID;

    /// <summary>
    /// Parses the comma-separated jewel ids and caches one flat set and one rate set per jewel
    /// where the item row has a positive value. Equipment type 0 reads the weapon inlay columns and
    /// all other types read the armor columns. Unknown jewel ids are logged but stay in
    /// mListJewelID, so jewelCount still counts them.
    /// </summary>
    protected void SetJewelIDS(string _value)
    {
        if (!(mJewelIDStr == _value))
        {
            mListJewelAttributeRateSet.Clear();
            mListJewelAttributeSet.Clear();
            mListJewelID = null;
            // For an empty or "0" value the sets and the id list are cleared, so jewelCount
            // reports no jewels.
            if (!string.IsNullOrEmpty(_value) && !(_value == "0"))
            {
                mListJewelID = Utils.GetIntListByComma(_value);
                foreach (int jewelID in mListJewelID)
                {
                    ItemData configData = LoaderManager.Instance.GetConfigData<ItemData>(jewelID);
                    if (configData != null)
                    {
                        if ((int)equipType == 0)
                        {
                            if (configData.inlayWeaponRate > 0)
                            {
                                mListJewelAttributeRateSet.Add(GameUtils.GetWinAttributeSet(configData.inlayWeaponRate));
                            }

                            if (configData.inlayWeapon > 0)
                            {
                                mListJewelAttributeSet.Add(GameUtils.GetWinAttributeSet(configData.inlayWeapon));
                            }
                        }
                        else
                        {
                            if (configData.inlayArmorRate > 0)
                            {
                                mListJewelAttributeRateSet.Add(GameUtils.GetWinAttributeSet(configData.inlayArmorRate));
                            }
                            if (configData.inlayArmor > 0)
                            {
                                mListJewelAttributeSet.Add(GameUtils.GetWinAttributeSet(configData.inlayArmor));
                            }
                        }
                    }
                    else
                    {
                        Debuger.LogError("can not find the itemid(jewelID) = " + jewelID);
                    }
                }
            }
        }
    }

    public int jewelCount
    {
        get
        {
            if (mListJewelID == null)
            {
                return 0;
            }

            return mListJewelID.Count;
        }
    }

    public int shopAttributeID => mEquipData.shopAttributeID;

    public string strengthenLevelStr
    {
        get
        {
            if (mStrengthenLevel <= 0)
            {
                return String.Empty;
            }

            return mStrengthenLevel.ToString();
        }
    }

    public bool IsMaxStrengthenLevel => strengthenLevel >= maxStrengthenLevel;

    public bool CanUse()
    {
        return true;
    }

    public WinAttributeSet GetInitAttribute()
    {
        return mInitAttribute;
    }

    /// <summary>
    /// Rebuild order: base attributes, strength growth times level, copy to sum, add now special
    /// attributes that carry no skill, add jewel flat sets, apply jewel rate sets. Then it computes
    /// combat value and notifies the owner.
    /// </summary>
    protected void OnUpdateAttribute()
    {
        mStrengthenAttributeSet.Clear();
        mListSpecialEquipAttribute.Clear();
        if (CanUse())
        {
            System.Collections.Generic.List<int> intListByComma = Utils.GetIntListByComma(mAttributeID);
            foreach (int item in intListByComma)
            {
                EquipAttributeData configData = LoaderManager.Instance.GetConfigData<EquipAttributeData>(item);
                if (configData != null)
                {
                    // The config attribute string is parsed as a WinAttributeType name.
                    WinAttributeType winAttributeType = (WinAttributeType)(int)Enum.Parse(typeof(WinAttributeType), configData.attribute);
                    mInitAttribute.SetAttributeValue(winAttributeType, configData.value);
                    mStrengthenAttributeSet.AddAttributeValue(winAttributeType, configData.value);
                    if (isSpecialEquip)
                    {
                        WinAttributeSet winAttributeSet = new WinAttributeSet();
                        winAttributeSet.AddAttributeValue(winAttributeType, configData.value);
                        mListSpecialEquipAttribute.Add(winAttributeSet);
                    }

                    continue;
                }

                Debuger.LogError("can not find the EquipAttributeData id = " + item);
            }

            if (mStrengthenLevel > 0)
            {
                // Growth is one set multiplied by the level. Example: growth attack 3 at level 5
                // adds 15 to the strengthen set.
                WinAttributeSet winAttributeSet2 = GameUtils.GetWinAttributeSet(mEquipData.growAttributeID);
                if (winAttributeSet2 == null)
                {
                    Debuger.LogError("equip id = " + configID + " can not find the growAttributeID = " + mEquipData.growAttributeID);
                    // This exits before the sum, combat value and owner are updated, so they keep
                    // their earlier values.
                    return;
                }

                winAttributeSet2.Multiply(mStrengthenLevel);
                mStrengthenAttributeSet.AddAttributeSet(winAttributeSet2);
            }

            mSumAttributeSet.SetAttributeSet(mStrengthenAttributeSet);
            System.Collections.Generic.List<EquipSpecialInfo> specialInfoList = GetSpecialInfoList();
            foreach (EquipSpecialInfo specialInfo in specialInfoList)
            {
                // Special attributes bound to a skill add nothing to the sum.
                if (specialInfo.isAddAttribute)
                {
                    mSumAttributeSet.AddAttributeValue(specialInfo.addAttr, specialInfo.addValue);
                }
            }

            foreach (WinAttributeSet jewelAttributeSet in mListJewelAttributeSet)
            {
                mSumAttributeSet.AddAttributeSet(jewelAttributeSet);
            }

            foreach (WinAttributeSet jewelAttributeRateSet in mListJewelAttributeRateSet)
            {
                mSumAttributeSet.AddAttributeRate(jewelAttributeRateSet, WinFormula.AttributeRate);
            }
        }
        mCombatValue = WinFormula.GetCombatValue(mSumAttributeSet);
        if (owner != null)
        {
            owner.UpdateAttribute();
        }
    }

    public WinAttributeSet GetStrengthenGrowAttribute()
    {
        return GameUtils.GetWinAttributeSet(mEquipData.growAttributeID);
    }

    public override int combatValue => mCombatValue;

    public int weaponID => mEquipData.weaponid;

    public int headWearId => mEquipData.headWearId;

    public int disappearTime => mEquipData.disappearTime;

    public bool isOverdueEquip => mEquipData.disappearTime > 0;

    /// <summary>
    /// True for timed equipment whose remaining time has reached 0 or below.
    /// </summary>
    public bool isOverTimeEquip => isOverdueEquip && !(leftOverdueTime > 0);

    public long overdueTime
    {
        get => mOverdueTime;
        set => mOverdueTime = value;
    }

    public int durable
    {
        get => mDurable;
        set
        {
            mDurable = value;
        }
    }

    public bool needFix => false;

    public int maxDurable => mEquipData.initendure;

    /// <summary>
    /// With overdueTime 0 this returns the full duration, disappearTime × daySeconds (3 days gives
    /// 3 × daySeconds). Otherwise it returns the seconds until overdueTime, negative once that has
    /// passed.
    /// </summary>
    public int leftOverdueTime
    {
        get
        {
            if (mOverdueTime == 0L)
            {
                return mEquipData.disappearTime * GameUtils.daySeconds;
            }

            return (int)(mOverdueTime - GameTime.CurrentTime);
        }
    }

    public override bool isRare => LockType != ItemLockType.notSell;

    public override int buyShopItemID => mEquipData.shopItemID;

    /// <summary>
    /// For each attribute type present in the strengthen set, it pairs the quality-add minimum and
    /// maximum values of that type.
    /// </summary>
    public Dictionary<WinAttributeType, EquipAttributeRangeInfo> GetEquipAttributeRangeInfo()
    {
        WinAttributeSet winAttributeSet = GameUtils.GetWinAttributeSet(mEquipData.qualityAddMinAttribute);
        WinAttributeSet winAttributeSet2 = GameUtils.GetWinAttributeSet(mEquipData.qualityAddMaxAttribute);
        Dictionary<WinAttributeType, EquipAttributeRangeInfo> dictionary = new Dictionary<WinAttributeType, EquipAttributeRangeInfo>();
        foreach (KeyValuePair<WinAttributeType, int> mStrengthenAttribute in mStrengthenAttributeSet)
        {
            int attributeValue = winAttributeSet.GetAttributeValue(mStrengthenAttribute.Key);
            int attributeValue2 = winAttributeSet2.GetAttributeValue(mStrengthenAttribute.Key);
            dictionary.Add(mStrengthenAttribute.Key, new EquipAttributeRangeInfo(mStrengthenAttribute.Key, attributeValue, attributeValue2));
        }

        return dictionary;
    }

    public bool isMaxQuality
    {
        // Quality is zero-based here, so the top quality is maxQuality - 1.
        get { return quality == (GameParamData.Instance.maxQuality - 1); }
    }
    public bool CanQualityUp()
    {
        EquipQualityData equipQualityData = GetEquipQualityData();
        if (equipQualityData != null)
        {
            // Requires the quality row to allow upgrading and the strengthen level to reach the
            // row's threshold. Example: threshold 10 and level 9 gives false; level 10 gives true.
            return equipQualityData.isCanQualityUp > 0 && !(strengthenLevel < equipQualityData.QualityUpNeedStrengthenLevel);
        }

        return false;
    }

    public int GetAttriMaxNum()
    {
        EquipQualityData equipQualityData = GetEquipQualityData();
        return equipQualityData.maxBonusAttributeNum;
    }

    public string qualityLevel
    {
        get
        {
            PartnerRareData configData = LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
            return GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(configData.typeLid), quality);
        }
    }
    public int qualityUpNeedItem => mEquipData.qualityUpNeedItem;

    public int qualityUpNeedItemNum => mEquipData.qualityUpNeedItemNum;

    public int qualityUpCost => mEquipData.qualityUpCost;

    /// <summary>
    /// Blue task ids match only at quality 2 and green ids only at quality 1.
    /// </summary>
    public bool isTaskNeed(int id)
    {
        System.Collections.Generic.List<int> blueIdList = Utils.GetIntListByComma(mEquipData.taskNeed_blue);
        System.Collections.Generic.List<int> greenIdList = Utils.GetIntListByComma(mEquipData.taskNeed_green);
        foreach (int blueId in blueIdList)
        {
            if (blueId == id && quality == 2)
            {
                return true;
            }
        }
        foreach (int greenId in greenIdList)
        {
            if (greenId == id && quality == 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same quality mapping as isTaskNeed: quality 2 gives the blue value, quality 1 the
    /// base value, any other quality gives 0.
    /// </summary>
    public int GetTaskValue()
    {
        if (quality == 2)
        {
            return mEquipData.taskValue_blue;
        }

        if (quality == 1)
        {
            return mEquipData.taskValue;
        }

        return 0;
    }

    public override int mountEatValue => mEquipData.mountEatValue;

    public string GetMaxQualityDes
    {
        get
        {
            EquipQualityData configData = LoaderManager.Instance.GetConfigData<EquipQualityData>(quality + 1);
            if (configData == null)
            {
                return String.Empty;
            }

            return LanguageManager.Instance.GetLanguage(configData.maxQualityLid);
        }
    }

    /// <summary>
    /// Cost scales with missing durability, and integer division comes after the multiply. Example:
    /// requireCost 100, maxDurable 50, durable 20 gives 100 × 30 / 50 = 60.
    /// </summary>
    public int requireCost => mEquipData.requireCost * (maxDurable - durable) / maxDurable;

    /// <summary>
    /// Attribute ids encode the item id above the last 4 digits and the attribute type in the 2
    /// digits above the last 3. Example: 1234502xxx means item 12345 with type 2. It gives "0 ~ 0"
    /// when no row matches.
    /// </summary>
    public string GetEquipAttrRangeValue(WinAttributeType _type)
    {
        List<EquipAttributeData> allConfigData = LoaderManager.Instance.GetAllConfigData<EquipAttributeData>();
        System.Collections.Generic.List<int> values = new System.Collections.Generic.List<int>();
        for (int i = 0; i < allConfigData.Count; i++)
        {
            string idText = allConfigData[i].id.ToString();
            int.Parse(idText[0].ToString());
            int.Parse(idText[idText.Length - 3].ToString());
            if (allConfigData[i].id / 10000 == mEquipData.id && (allConfigData[i].id / 1000 % 100 == (int)_type))
            {
                values.Add(allConfigData[i].value);
            }
        }

        int max = 0;
        // min starts from the first match, so the shown minimum is the real smallest value.
        // Example: values {5, 12, 8} give "5 ~ 12".
        int min = values.Count > 0 ? values[0] : 0;
        for (int j = 0; j < values.Count; j++)
        {
            // max starts at 0, so the shown maximum is never below 0.
            if (values[j] >= max)
            {
                max = values[j];
            }

            if (values[j] <= min)
            {
                min = values[j];
            }
        }

        return min + " ~ " + max;
    }

    public int shopQuality => mEquipData.shopShowValue;

    public string shopName
    {
        get
        {
            string colorFormatStringByQuality = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(mEquipData.nameLid), shopQuality);
            return colorFormatStringByQuality;
        }
    }

    public string shopQualityLevel
    {
        get
        {
            // Uses the shop display quality instead of the item's own quality, with the same row
            // offset of + 1.
            PartnerRareData configData = LoaderManager.Instance.GetConfigData<PartnerRareData>(shopQuality + 1);
            return GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(configData.typeLid), shopQuality);
        }
    }

    public bool isSingleHandWeapon()
    {
        return mEquipData.singleHandWeapon == 0;
    }
}
