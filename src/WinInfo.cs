/*
 * Holds the shared display and stat state of a game unit identified by `id`. This covers model,
 * animation, weapon, shield and headwear config records loaded through LoaderManager, plus a skill
 * table, growth stars and layered attribute sets. The ReSet methods load a record by ID and then
 * rebuild the tables that depend on it in a fixed order: the model's animation list, then the
 * per-action model overrides and per-action AniData, then the normal skill through a virtual hook.
 * Attribute sources kept in mDicAttribute are folded into mSumWinAttributeSet by
 * OnUpdateAttribute, which runs through frameActionUpdateAttribute whenever UpdateAttribute is
 * called after skill or growth-star changes. Most setters compare old and new values and raise the
 * matching System.Action with both only when they differ. Subclasses supply name, configID and
 * wuXingID and override the virtual hooks.
 */
using System;
using System.Collections.Generic;
using DraviLix;
using UnityEngine;

/// <summary>
/// Abstract base for a unit's data. ReSetModelData has to succeed before the model and animation
/// members are read, because modelID, icon, bodyHeight, HasAnimation and animationPathList
/// dereference mModelData or mListAniData without a null check.
/// </summary>
public abstract class WinInfo
{
    /// <summary>
    /// 属性改变的分发函数
    /// </summary>
    public System.Action<WinAttributeType, int, int> actionAttributeChange = null;
    /// <summary>
    /// Raised for long-valued changes (exp and maxexp) with the old value first and the new one
    /// second, only when the value actually changed.
    /// </summary>
    public System.Action<WinAttributeType, long, long> actionLongAttributeChange = null;
    /// <summary>
    /// Receives (old, new): old is null when a skill id is added for the first time, and new is
    /// null when TakeOffSkill removes it.
    /// </summary>
    public System.Action<SkillInfo, SkillInfo> actionSkillChange = null;
    /// <summary>
    /// Receives the skill after its level field has already been set to the new level.
    /// </summary>
    public System.Action<SkillInfo> actionSkillLevelChange = null;
    /// <summary>
    /// Raised only by GetLiveSkillType, which forwards its argument unchanged.
    /// </summary>
    public System.Action<int> actionLiveSkillType = null;

    /// <summary>
    /// Raised at the end of every successful ReSetModelData, after all animation tables have been
    /// rebuilt, even when the same model ID is loaded again.
    /// </summary>
    public System.Action<int, int> actionClothChange = null;
    /// <summary>
    /// Shared by weapon and shield changes; the EquipType tells which one changed, and an ID of 0
    /// means nothing is equipped.
    /// </summary>
    public System.Action<EquipType, int, int> actionWeaponChange = null;
    public System.Action<int, int> actionHeadWearChange = null;
    /// <summary>
    /// Receives the old and new effect IDs, where 0 means no effect.
    /// </summary>
    public System.Action<int, int> actionWeaponEffectChange = null;
    /// <summary>
    /// Receives only the point attributes whose stored star count differed from an earlier value.
    /// </summary>
    public System.Action<List<WinAttributeType>> actionStarGrowChange = null;

    /// <summary>
    /// 唯一ID，可以是 -> 队伍ID或者玩家ID，而怪物也有ID:怪物组ID(1,999999) + 怪物ID(1000000000,100000000)
    /// </summary>
    public long id;

    /// <summary>
    /// 种族Data id
    /// </summary>
    protected RaceData mRaceData = null;

    /// <summary>
    /// 外形
    /// </summary>
    protected ModelData mModelData = null;

    /// <summary>
    /// 动作
    /// </summary>
    protected List<AniData> mListAniData = null;

    /// <summary>
    /// 武器
    /// </summary>
    protected WeaponData mWeaponData = null;

    /// <summary>
    /// 盾牌
    /// </summary>
    protected WeaponData mShieldidData = null;

    /// <summary>
    /// 头戴
    /// </summary>
    protected HeadWearData mHeadWearData = null;

    /// <summary>
    /// 基础属性
    /// </summary>
    protected WinAttributeSet mAttributeData = null;

    /// <summary>
    /// 0 means no weapon effect; hasEffectID treats any positive value as an active effect.
    /// </summary>
    int mWeaponEffectID = 0;

    /// <summary>
    /// 普通技能
    /// </summary>
    protected SkillInfo mBaseNormalSkill = null;

    public int combatHp;
    public int combatMaxHp;
    public int combatMp;
    public int combatMaxMp;
    public int combatPos;
    public bool isDefense = false;
    public WinDieType dieType;
    public List<WinPbBuff> initBuffList;

    public enum WinInfoAttribute
    {
        normal, add
    }

    /// <summary>
    /// Holds one attribute set per WinInfoAttribute layer (normal and add), all created in the
    /// constructor. Subclasses write their stat sources here, and OnUpdateAttribute sums the layers
    /// attribute by attribute.
    /// </summary>
    protected Dictionary<WinInfoAttribute, WinAttributeSet> mDicAttribute = new Dictionary<WinInfoAttribute, WinAttributeSet>();
    /// <summary>
    /// Holds the star count per point attribute, as unpacked by SetGrowStar. Attributes never
    /// unpacked read as 0 through GetGrowStar.
    /// </summary>
    protected Dictionary<WinAttributeType, int> mDicGrowStar = new Dictionary<WinAttributeType, int>();

    private int mLevel = 0;
    private int mCareer;
    protected CareerData mCareerData = null;
    private long mExp = 0;
    private long mMaxExp = 0;

    private int mCombatValue = 0;

    /// <summary>
    /// 保存当前动作的unity模型文件
    /// </summary>
    protected Dictionary<ModleActionType, AniData> mDicAniData = new Dictionary<ModleActionType, AniData>();

    /// <summary>
    /// Maps an action type to its own ModelData when that action uses a different model. Only
    /// ReSetAniModel fills it, and only for Attack2, Defend, Run, Hurt and Death with a positive
    /// model ID.
    /// </summary>
    protected Dictionary<ModleActionType, ModelData> mDicAniModelData = new Dictionary<ModleActionType, ModelData>();

    /// <summary>
    /// 动作列表
    /// </summary>
    protected List<string> mListAnimationPath = null;

    /// <summary>
    /// 战斗AI配置列表(自动施放技能与力竭)
    /// </summary>
    public List<int> combatAIIDs;

    /// <summary>
    /// 玩家或怪物地图上面的头像类型
    /// </summary>
    /// 
    private QueryFigureType mIconType;

    /// <summary>
    /// 我方玩家当前使用的头像url路径
    /// </summary>
    private string mNowIconUrl = "0";

    /// <summary>
    /// 我方玩家当前使用的头像url路径
    /// </summary>
    private string mFaceBookUrl = "0";

    /// <summary>
    /// 唯一ID，id较小的是玩家技能
    /// </summary>
    protected Dictionary<long, SkillInfo> mDicSkillInfo = new Dictionary<long, SkillInfo>();

    public abstract string name
    {
        get;
    }

    public abstract int configID
    {
        get;
    }

    public abstract int wuXingID
    {
        get;
    }

    /// <summary>
    /// Receives the folded result of all attribute layers; GetValue, maxHp, maxMp and
    /// finalAttributeSet read from it. Only non-zero values are written into it.
    /// </summary>
    private WinAttributeSet mSumWinAttributeSet = new WinAttributeSet();

    /// <summary>
    /// Its action is set in the constructor to run OnUpdateAttribute, so UpdateAttribute only has
    /// to fire it.
    /// </summary>
    protected FrameAction frameActionUpdateAttribute = new FrameAction();

    /// <summary>
    /// Exposed through maxSkillNum, which reports changes as the skillplacecount attribute.
    /// </summary>
    private int mMaxSkillNum = 0;

    /// <summary>
    /// Every WinInfoAttribute value gets an empty set here. This is what lets the helper methods
    /// index _dic[_type] without checking for a missing key.
    /// </summary>
    protected WinInfo(long _id)
    {
        id = _id;

        foreach (WinInfoAttribute type in Enum.GetValues(typeof(WinInfoAttribute)))
        {
            mDicAttribute.Add(type, new WinAttributeSet());
        }

        // The action is wired once per instance, so an override of OnUpdateAttribute also runs
        // whenever UpdateAttribute fires it.
        frameActionUpdateAttribute.mianAction = (FrameAction a) =>
        {
            // 更新属性
            OnUpdateAttribute();
        };
    }

    /// <summary>
    /// If the race is not found, the error is logged and mRaceData stays null. raceName and
    /// raceIcon then return "??" and raceID returns 1.
    /// </summary>
    protected void ReSetRaceData(int _raceid)
    {
        mRaceData = LoaderManager.Instance.GetConfigData<RaceData>(_raceid);
        if (mRaceData == null)
        {
            Debuger.LogError("can not find the raceid = " + _raceid);
        }
    }

    /// <summary>
    /// 重置动作
    /// </summary>
    protected void ReSetCommonAni()
    {
        // Rebuilds the six base actions from the equipped weapon, or from the default names when
        // no weapon is equipped. Defend is rebuilt the same way from the shield. It runs after a
        // model load and after every weapon or shield change, so these entries always follow the
        // current equipment and model.
        if (mWeaponData == null)
        {
            UpdateAni(ModleActionType.Walk, string.Empty);
            UpdateAni(ModleActionType.Attack1, string.Empty);
            UpdateAni(ModleActionType.Attack2, string.Empty);
            UpdateAni(ModleActionType.Run, string.Empty);
            UpdateAni(ModleActionType.Stand, string.Empty);
            UpdateAni(ModleActionType.StandNormal, string.Empty);
        }
        else
        {
            // 从武器中重置基础动作
            UpdateAni(ModleActionType.Walk, mWeaponData.walkAniID);
            UpdateAni(ModleActionType.Attack1, mWeaponData.attackAniID);
            UpdateAni(ModleActionType.Attack2, mWeaponData.magicAttackAniID);
            UpdateAni(ModleActionType.Run, mWeaponData.runAniID);
            UpdateAni(ModleActionType.Stand, mWeaponData.standAniID);
            UpdateAni(ModleActionType.StandNormal, mWeaponData.standNormalAniID);
        }
        if (mShieldidData == null)
        {
            UpdateAni(ModleActionType.Defend, string.Empty);
        }
        else
        {
            UpdateAni(ModleActionType.Defend, mShieldidData.defendAniID);
        }
    }

    /// <summary>
    /// An empty config string selects the AniData named by the action type's default name.
    /// Otherwise the config string and the current modelID give an animation ID, which is looked up
    /// in mListAniData. The result is stored even when it is null, and GetCurAniData then returns
    /// null for that type instead of falling back to the name search.
    /// </summary>
    protected void UpdateAni(ModleActionType _actiontype, string _configAni)
    {
        if (string.IsNullOrEmpty(_configAni))
        {
            mDicAniData[_actiontype] = FindAniDataByName(GameUtils.modleActionTypeStr[(int)_actiontype]);
        }
        else
        {
            mDicAniData[_actiontype] = FindAniData(GameUtils.GetAniIDByModelID(_configAni, modelID));
        }
    }

    /// <summary>
    /// Clearing first keeps overrides from a previous model out of the table. Types not listed
    /// here, such as Attack1, never get an override. This method reads mModelData, so it only runs
    /// after a successful model load.
    /// </summary>
    protected void ReSetAniModel()
    {
        mDicAniModelData.Clear();

        this.UpdateAniModel(ModleActionType.Attack2, mModelData.magicAttackModelID);

        this.UpdateAniModel(ModleActionType.Defend, mModelData.defendModelID);
        this.UpdateAniModel(ModleActionType.Run, mModelData.runModelID);
        this.UpdateAniModel(ModleActionType.Hurt, mModelData.hurtModelID);
        this.UpdateAniModel(ModleActionType.Death, mModelData.deathModelID);
    }

    /// <summary>
    /// IDs of 0 or below mean no override, and the action keeps no entry. An unknown positive ID is
    /// logged and also leaves no entry, so GetModelDataByActionType returns null for that action.
    /// </summary>
    protected void UpdateAniModel(ModleActionType _actiontype, int _modelid)
    {
        if (_modelid > 0)
        {
            ModelData data = LoaderManager.Instance.GetConfigData<ModelData>(_modelid);
            if (data != null)
            {
                mDicAniModelData[_actiontype] = data;
            }
            else
            {
                Debuger.LogError("Can not find ModelData id = " + _modelid + " configid = " + configID + " " + this.GetType().ToString());
            }
        }
    }

    /// <summary>
    /// 重置外形
    /// </summary>
    /// <param name="_modelid"></param>
    public void ReSetModelData(int _modelid)
    {
        // If the model is missing, the error is logged and the method returns early. mModelData is
        // then null, while mListAniData and the animation tables from the previous model are kept
        // and no cloth event is raised.
        int oldType = _modelid;
        mModelData = LoaderManager.Instance.GetConfigData<ModelData>(_modelid);
        if (mModelData == null)
        {
            Debuger.LogError(this.GetType().ToString() + " id = " + configID + " can not find the ModelData id = " + _modelid);
            return;
        }

        // 加载动作
        mListAniData = new List<AniData>();
        // Dropping the cached name list makes animationPathList rebuild it from the new animation
        // list on its next read.
        mListAnimationPath = null;
        // The model's animationPath is split on WinUtils.defineCommaSplitChar with empty pieces
        // dropped. Each remaining piece must parse as an int, otherwise int.Parse throws.
        string[] _aniarr = mModelData.animationPath.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        foreach (string _aniidstr in _aniarr)
        {
            int _animationPath = int.Parse(_aniidstr);
            AniData _animationdata = LoaderManager.Instance.GetConfigData<AniData>(_animationPath);
            // Unknown animation IDs are logged and skipped, so the loaded list can be shorter than
            // the configured one.
            if (_animationdata == null)
            {
                Debuger.LogError(this.GetType().ToString() + " id = " + configID + " can not find the AniData id = " + _animationPath);
                continue;
            }
            mListAniData.Add(_animationdata);
        }

        // The order matters. Model overrides come first, then the base animations, which look up
        // IDs through modelID and mListAniData, then the normal skill hook.
        ReSetAniModel();
        ReSetCommonAni();
        ReSetNormalSkill();

        if (actionClothChange != null)
        {
            actionClothChange(oldType, _modelid);
        }
    }

    /// <summary>
    /// A mount ID of 0 changes nothing. Otherwise the mount animation maps are parsed with ';' and
    /// ',' as separators and looked up by mount ID. A mount without an entry leaves the previous
    /// MountStand or MountRun entry in place.
    /// </summary>
    public void ReSetMountAni(int _mountID)
    {
        if (_mountID == 0)
            return;

        // 坐骑站立
        if (!string.IsNullOrEmpty(mModelData.mountStandAni))
        {
            Dictionary<int, int> mountStandAniDic = Utils.GetIntDic(mModelData.mountStandAni, ';', ',');
            int mountCampAniID = 0;
            if (mountStandAniDic.TryGetValue(_mountID, out mountCampAniID))
            {
                UpdateAniByID(ModleActionType.MountStand, mountCampAniID);
            }
        }

		// 坐骑跑动
        if (!string.IsNullOrEmpty(mModelData.mountRunAni))
        {
			Dictionary<int, int> mountRunAniDic = Utils.GetIntDic(mModelData.mountRunAni, ';', ',');
            int mountRunAniID = 0;
            if (mountRunAniDic.TryGetValue(_mountID, out mountRunAniID))
            {
                UpdateAniByID(ModleActionType.MountRun, mountRunAniID);
            }
        }
    }

    public int weaponID
    {
        get
        {
            return mWeaponData != null ? mWeaponData.id : 0;
        }
    }

    /// <summary>
    /// 重置武器
    /// </summary>
    /// <param name="_weaponid"></param>
    public void ReSetWeaponData(int _weaponid)
    {
        // Setting the same weapon ID again does nothing, so no animation rebuild and no event
        // happen.
        int oldWeaponID = (mWeaponData != null ? mWeaponData.id : 0);
        if (oldWeaponID != _weaponid)
        {
            // An ID of 0 clears the weapon without a config lookup, which makes ReSetCommonAni
            // fall back to the default action names.
            mWeaponData = _weaponid == 0 ? null : LoaderManager.Instance.GetConfigData<WeaponData>(_weaponid);

            // Animations are rebuilt before the normal skill and before subscribers are notified,
            // so a listener reading animations sees the new weapon's set.
            ReSetCommonAni();
            ReSetNormalSkill();

            if (actionWeaponChange != null)
            {
                actionWeaponChange(EquipType.weapon, oldWeaponID, _weaponid);
            }
        }
    }

    public void ReSetShieldidData(int _shieldid)
    {
        // A shield change rebuilds only the animations, whose Defend entry comes from the shield,
        // and raises the shared weapon event with EquipType.shield. It does not rebuild the normal
        // skill.
        int oldShieldID = (mShieldidData != null ? mShieldidData.id : 0);
        if (oldShieldID != _shieldid)
        {
            mShieldidData = _shieldid == 0 ? null : LoaderManager.Instance.GetConfigData<WeaponData>(_shieldid);

            ReSetCommonAni();

            if (actionWeaponChange != null)
            {
                actionWeaponChange(EquipType.shield, oldShieldID, _shieldid);
            }
        }
    }

    public int headWearID
    {
        get
        {
            return mHeadWearData != null ? mHeadWearData.id : 0;
        }
    }

    public int shieldidID
    {
        get
        {
            return mShieldidData != null ? mShieldidData.id : 0;
        }
    }

    /// <summary>
    /// 重置发型
    /// </summary>
    /// <param name="_headwearid"></param>
    public void ReSetHeadWearData(int _headwearid)
    {
        // A headwear change swaps only the config record and raises its event; no animation tables
        // depend on it.
        int oldheadwearid = (mHeadWearData != null ? mHeadWearData.id : 0);
        if (oldheadwearid != _headwearid)
        {
            mHeadWearData = _headwearid == 0 ? null : LoaderManager.Instance.GetConfigData<HeadWearData>(_headwearid);

            if (actionHeadWearChange != null)
            {
                actionHeadWearChange(oldheadwearid, _headwearid);
            }
        }
    }
    public int weaponEffectID
    {
        get
        {
            return mWeaponEffectID;
        }
        set
        {
            // The event fires only when the value really changes, so repeated calls with the same
            // effect stay silent.
            if (mWeaponEffectID != value)
            {
                int oldeffect = mWeaponEffectID;
                mWeaponEffectID = value;
                if (actionWeaponEffectChange != null)
                {
                    actionWeaponEffectChange(oldeffect, mWeaponEffectID);
                }
            }
        }
    }

    public bool hasEffectID
    {
        get { return mWeaponEffectID > 0; }
    }

    public string weaponEffectPos
    {
        get { return mWeaponData == null ? string.Empty : mWeaponData.pos; }
    }

    /// <summary>
    /// Looks up the strengthen row at _strlevel + 1. That row's effect field is a 1-based index
    /// into the weapon's strengthenEffect ID list. For example, with the list 301,302,303 and
    /// strength level 4, row 5 is read, and an effect of 2 picks 302.
    /// </summary>
    public void ReSetWeaponStrengthenLevel(int _strlevel)
    {
        int effectid = 0;
        if (mWeaponData != null && !string.IsNullOrEmpty(mWeaponData.strengthenEffect))
        {
            EquipStrengthenData data = LoaderManager.Instance.GetConfigData<EquipStrengthenData>(_strlevel + 1);
            if (data != null)
            {
                List<int> _efflist = Utils.GetIntListByComma(mWeaponData.strengthenEffect);
                // An index outside 1..Count, a missing row, or a weapon without effects leaves
                // effectid at 0, which turns the effect off.
                if (data.effect >= 1 && data.effect <= _efflist.Count)
                {
                    effectid = _efflist[data.effect - 1];
                }
            }
        }
        this.weaponEffectID = effectid;
    }

    /// <summary>
    /// On a missing record the error is logged and the previous mAttributeData is kept, so
    /// GetConfigValue keeps reading the old values.
    /// </summary>
    protected void ReSetSetAttribute(int _attributeid)
    {
        AttributeData attributedata = LoaderManager.Instance.GetConfigData<AttributeData>(_attributeid);
        if (attributedata == null)
        {
            Debuger.LogError("can not find the attributeData id = " + _attributeid + " in " + this.GetType() + " configid = " + this.configID);
        }
        else
        {
            mAttributeData = GameUtils.GetWinAttributeSet(attributedata);
        }
    }

    /// <summary>
    /// Searches from the end, so when two entries share an ID the later one wins. This is the
    /// reverse of FindAniDataByName, which returns the first match.
    /// </summary>
    public AniData FindAniData(int _aniid)
    {
        if (mListAniData != null)
        {
            for (int i = mListAniData.Count - 1; i >= 0; --i)
            {
                if (mListAniData[i].id == _aniid)
                {
                    return mListAniData[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for any action without a model override, which covers every type that
    /// ReSetAniModel does not fill.
    /// </summary>
    public ModelData GetModelDataByActionType(ModleActionType _actiontype)
    {
        ModelData modelData;
        if (mDicAniModelData.TryGetValue(_actiontype, out modelData))
        {
            return modelData;
        }
        return null;
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching mDicAniModelData.
    /// </summary>
    public List<ModelData> GetAniModelDataList()
    {
        return new List<ModelData>(mDicAniModelData.Values);
    }

    /// <summary>
    /// Returns the first entry with a matching name, or null when no model animations are loaded.
    /// </summary>
    public AniData FindAniDataByName(string _aniName)
    {
        if (mListAniData != null)
        {
            for (int i = 0; i < mListAniData.Count; ++i)
            {
                if (mListAniData[i].aniName == _aniName)
                {
                    return mListAniData[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike UpdateAni, an ID that is not found is logged and the existing entry for the action is
    /// kept unchanged.
    /// </summary>
    public void UpdateAniByID(ModleActionType _actiontype, int _aniID)
    {
        AniData _ani = FindAniData(_aniID);
        if (_ani != null)
        {
            mDicAniData[_actiontype] = _ani;
        }
        else
        {
            Debuger.LogError("Can not find the AniData = " + _aniID + " on in the ConfigID = " + configID + " " + this.GetType().ToString());
        }
    }

    /// <summary>
    /// Magic attacks use the Attack2 entry and normal attacks use Attack1. A missing entry gives an
    /// empty string.
    /// </summary>
    public string GetAttackAniName(bool _bMagic)
    {
        AniData ad = GetCurAniData(_bMagic ? ModleActionType.Attack2 : ModleActionType.Attack1);
        return ad != null ? ad.aniName : string.Empty;
    }

    /// <summary>
    /// An existing key is returned as stored, even when its value is null. Only types never set
    /// fall back to the search by default name.
    /// </summary>
    public AniData GetCurAniData(ModleActionType _type)
    {
        AniData _ani;
        if (mDicAniData.TryGetValue(_type, out _ani))
        {
            return _ani;
        }
        return FindAniDataByName(GameUtils.modleActionTypeStr[(int)_type]);
    }

    /// <summary>
    /// When no AniData is found, the default name for the action type is returned, so the result is
    /// never null.
    /// </summary>
    public string GetCurAniName(ModleActionType _type)
    {
        AniData _ani = GetCurAniData(_type);
        if (_ani != null)
        {
            return _ani.aniName;
        }
        return GameUtils.modleActionTypeStr[(int)_type];
    }

    public SkillInfo baseNormalSkill
    {
        get
        {
            return mBaseNormalSkill;
        }
    }

    /// <summary>
    /// Called after model and weapon changes. Subclasses rebuild mBaseNormalSkill here; the base
    /// version leaves it unchanged.
    /// </summary>
    protected virtual void ReSetNormalSkill()
    {
    }

    private WinAttributeSet GetAttributeSet(Dictionary<WinInfoAttribute, WinAttributeSet> _set, WinInfoAttribute _type)
    {
        return _set[_type];
    }

    /// <summary>
    /// Adds the attribute across every layer; for example, 100 in normal and 20 in add give 120.
    /// </summary>
    private int GetSumAttributeValue(Dictionary<WinInfoAttribute, WinAttributeSet> _set, WinAttributeType _attr)
    {
        int value = 0;
        foreach (var iter in _set.Values)
        {
            value += iter.GetAttributeValue(_attr);
        }
        return value;
    }

    /// <summary>
    /// _val packs two decimal digits per point attribute, lowest digits first, in the order of
    /// WinUtils.pointAttribute. For example, with three attributes A, B and C, the value 51203
    /// gives A = 3, then 512, so B = 12, then 5, so C = 5.
    /// </summary>
    public void SetGrowStar(long _val)
    {
        var _changeList = new List<WinAttributeType>();

        foreach (var type in WinUtils.pointAttribute)
        {
            long _star = _val % 100;
            // Only attributes that already had a stored value are reported as changed. On the
            // first call the list is therefore empty even though every count is written.
            if (mDicGrowStar.ContainsKey(type) && mDicGrowStar[type] != (int)_star)
            {
                _changeList.Add(type);
            }
            mDicGrowStar[type] = (int)_star;
            _val /= 100;
        }

        UpdateAttribute();

        if (actionStarGrowChange != null)
        {
            actionStarGrowChange(_changeList);
        }

        // TaskManager is notified on every call, even when no star count changed.
        TaskManager.Instance.SetPetGrowStarChange();
    }

    /// <summary>
    /// Returns 0 for attributes never unpacked by SetGrowStar.
    /// </summary>
    public int GetGrowStar(WinAttributeType _type)
    {
        int value = 0;
        if (mDicGrowStar.TryGetValue(_type, out value))
        {
            return value;
        }
        return 0;
    }

    /// <summary>
    /// Reads the config attribute set, which ReSetSetAttribute must have filled first.
    /// </summary>
    protected int GetConfigValue(WinAttributeType _attr)
    {
        return mAttributeData.GetAttributeValue(_attr);
    }

    protected void ClearAllAttributeSet(Dictionary<WinInfoAttribute, WinAttributeSet> _dic)
    {
        foreach (var iter in _dic.Values)
        {
            iter.Clear();
        }
    }

    protected int GetAttributeValue(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinInfoAttribute _type, WinAttributeType _attr)
    {
        return _dic[_type].GetAttributeValue(_attr);
    }

    protected void SetAttributeValue(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinInfoAttribute _type, WinAttributeType _attr, int _value)
    {
        _dic[_type].SetAttributeValue(_attr, _value);
    }

    protected void AddAttributeValue(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinInfoAttribute _type, WinAttributeType _attr, int _addvalue)
    {
        _dic[_type].AddAttributeValue(_attr, _addvalue);
    }

    /// <summary>
    /// A null set is ignored, so optional sources can be passed without checking.
    /// </summary>
    protected void AddAttributeSet(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinInfoAttribute _type, WinAttributeSet _set)
    {
        if (_set != null)
        {
            _dic[_type].AddAttributeSet(_set);
        }
    }

    protected void SubAttributeSet(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinInfoAttribute _type, WinAttributeSet _set)
    {
        if (_set != null)
        {
            _dic[_type].SubAttributeSet(_set);
        }
    }

    /// <summary>
    /// Returns "??" when no race is loaded; otherwise it returns the localized race name.
    /// </summary>
    public string raceName
    {
        get
        {
            if (mRaceData == null)
            {
                return "??";
            }
            return LanguageManager.Instance.GetLanguage(mRaceData.nameLid);
        }
    }

    public string raceIcon
    {
        get
        {
            if (mRaceData == null)
            {
                return "??";
            }
            return mRaceData.icon;
        }
    }

    /// <summary>
    /// Returns 1 when no race is loaded.
    /// </summary>
    public int raceID
    {
        get
        {
            if (mRaceData == null)
            {
                return 1;
            }
            return mRaceData.id;
        }
    }

    /// <summary>
    /// Any change, upward or downward, runs OnLevelUp before the attribute event is raised.
    /// Attributes are not recalculated here.
    /// </summary>
    public int level
    {
        get
        {
            return mLevel;
        }
        set
        {
            if (mLevel != value)
            {
                int oldValue = mLevel;
                mLevel = value;

                OnLevelUp();

                if (actionAttributeChange != null)
                {
                    actionAttributeChange(WinAttributeType.level, oldValue, mLevel);
                }
            }
        }
    }

    public int careerID
    {
        get
        {
            return mCareer;
        }
        // The career record is loaded before OnCareerChange runs, so the hook and GetCareerData
        // see the new career.
        set
        {
            if (mCareer != value)
            {
                int oldValue = mCareer;
                mCareer = value;

                mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(value);
                OnCareerChange();

                if (actionAttributeChange != null)
                {
                    actionAttributeChange(WinAttributeType.career, oldValue, mCareer);
                }
            }
        }
    }

    /// <summary>
    /// OnExpChange runs before subscribers are told about the new experience value.
    /// </summary>
    public long exp
    {
        get
        {
            return mExp;
        }
        set
        {
            if (mExp != value)
            {
                long oldValue = mExp;
                mExp = value;

                OnExpChange();

                if (actionLongAttributeChange != null)
                {
                    actionLongAttributeChange(WinAttributeType.exp, oldValue, mExp);
                }
            }
        }
    }

    /// <summary>
    /// Unlike exp, a maximum change has no hook and only raises the long attribute event.
    /// </summary>
    public long maxExp
    {
        get
        {
            return mMaxExp;
        }
        set
        {
            if (mMaxExp != value)
            {
                long oldValue = mMaxExp;
                mMaxExp = value;

                if (actionLongAttributeChange != null)
                {
                    actionLongAttributeChange(WinAttributeType.maxexp, oldValue, mMaxExp);
                }
            }
        }
    }

    /// <summary>
    /// Set by OnUpdateAttribute after each recalculation, and the event fires only when the
    /// computed value differs.
    /// </summary>
    public int combatValue
    {
        get
        {
            return mCombatValue;
        }
        set
        {
            if (mCombatValue != value)
            {
                int oldValue = mCombatValue;
                mCombatValue = value;

                if (actionAttributeChange != null)
                {
                    actionAttributeChange(WinAttributeType.combatValue, oldValue, mCombatValue);
                }
            }
        }
    }

    public ModelData modelData
    {
        get
        {
            return mModelData;
        }
    }

    /// <summary>
    /// Dereferences mModelData, so it needs a loaded model; UpdateAni depends on it for weapon
    /// animations.
    /// </summary>
    public int modelID
    {
        get
        {
            return mModelData.id;
        }
    }

    public int dieSoundId
    {
        get
        {
            return mModelData.dieSoundId;
        }
    }

    /// <summary>
    /// Model sizes are scaled by the virtual scale; for example, a height of 2 with a scale of 1.5
    /// gives 3.
    /// </summary>
    public float bodyHeight
    {
        get
        {
            return mModelData.height * scale;
        }
    }

    public float shadowSize
    {
        get
        {
            return mModelData.shadowSize * scale;
        }
    }

    public float bodyWidth
    {
        get
        {
            return mModelData.width * scale;
        }
    }

    public string previewPath
    {
        get
        {
            return modelData.previewPath;
        }
    }

    public string talkPreviewPath
    {
        get
        {
            return modelData.talkpreviewPath;
        }
    }

    public string npcPreviewPath
    {
        get
        {
            return modelData.npcpreviewPath;
        }
    }

    public string teampreviewPath
    {
        get
        {
            return modelData.teampreviewPath;
        }
    }

    public string modelPath
    {
        get
        {
            return modelData.modelPath;
        }
    }

    /// <summary>
    /// Iterates mListAniData directly, so it needs a model to have been loaded.
    /// </summary>
    public bool HasAnimation(string _aniname)
    {
        foreach (var iter in mListAniData)
        {
            if (iter.aniName == _aniname)
            {
                return true;
            }
        }
        return false;
    }

    public List<string> animationPathList
    {
        get
        {
            // The list of names is built once and cached. It is rebuilt after ReSetModelData
            // loads a new animation list.
            if (mListAnimationPath == null)
            {
                mListAnimationPath = new List<string>();
                foreach (var iter in mListAniData)
                {
                    mListAnimationPath.Add(iter.aniName);
                }
            }
            return mListAnimationPath;
        }
    }

    /// <summary>
    /// Follows the order of GameUtils.combatAniType and skips action types that resolve to no
    /// AniData.
    /// </summary>
    public List<string> GetCombatAnimationPath()
    {
        List<string> _list = new List<string>();
        foreach (var actionType in GameUtils.combatAniType)
        {
            AniData ad = GetCurAniData(actionType);
            if (ad != null)
            {
                _list.Add(ad.aniName);
            }
        }
        return _list;
    }

    public string standAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.Stand);
        }
    }

    public string mountStandAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.MountStand);
        }
    }

    public string mountRunAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.MountRun);
        }
    }

    public string createStandAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.StandNormal);
        }
    }

    /// <summary>
    /// Models whose standAniType is positive show StandNormal in the UI, and the others show Stand.
    /// </summary>
    public string uiNormalAniName
    {
        get
        {
            return GetCurAniName(mModelData.standAniType > 0 ? ModleActionType.StandNormal : ModleActionType.Stand);
        }
    }

    public string walkAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.Walk);
        }
    }

    public string runAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.Run);
        }
    }

    public string defendAniName
    {
        get
        {
            return GetCurAniName(ModleActionType.Defend);
        }
    }

    /// <summary>
    /// Builds a new list on each read from the model's showAnimation IDs and skips unknown IDs. An
    /// empty config yields an empty list.
    /// </summary>
    public List<string> showAnimationList
    {
        get
        {
            if (!string.IsNullOrEmpty(modelData.showAnimation))
            {
                string[] _animationidstr = mModelData.showAnimation.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                List<string> _aninamearr = new List<string>();
                foreach (string _animationid in _animationidstr)
                {
                    int _aid = int.Parse(_animationid);
                    AniData ad = LoaderManager.Instance.GetConfigData<AniData>(_aid);
                    if (ad != null)
                    {
                        _aninamearr.Add(ad.aniName);
                    }
                }
                return _aninamearr;
            }
            return new List<string>();
        }
    }

    public CareerData GetCareerData()
    {
        return mCareerData;
    }
    /// <summary>
    /// Only forwards the type to actionLiveSkillType, if it has subscribers.
    /// </summary>
    public void GetLiveSkillType(int _type)
    {
        if (actionLiveSkillType != null)
        {
            actionLiveSkillType(_type);
        }
    }

    public string careerName
    {
        get
        {
            var _data = GetCareerData();
            if (_data != null)
            {
                return LanguageManager.Instance.GetLanguage(_data.nameLid);
            }
            return string.Empty;
        }
    }

    public string careerIcon
    {
        get
        {
            var _data = GetCareerData();
            if (_data != null)
            {
                return _data.icon;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns true when no career is loaded or when the current career has no next career.
    /// </summary>
    public bool isMaxCareer
    {
        get
        {
            CareerData _data = GetCareerData();
            if (_data != null && _data.nextCareer != 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The base scale is 1; subclasses override it to resize bodyHeight, bodyWidth and shadowSize.
    /// </summary>
    public virtual float scale
    {
        get { return 1f; }
    }
    public virtual int attackSpeak
    {
        get { return 0; }
    }
    public virtual int beAttackSpeak
    {
        get { return 0; }
    }
    public virtual int attackSpeakPro
    {
        get { return 0; }
    }

    public virtual int beAttackSpeakPro
    {
        get { return 0; }
    }

    public string icon
    {
        get { return mModelData.icon; }
    }

    /// <summary>
    /// 头像url路径，队友当前使用的头像必须调用此方法以url方式取头像
    /// </summary>
    public string nowIconUrl
    {
        get { return mNowIconUrl; }
        // "0" is the default value. While it stays "0", iconType reports the model icon.
        set
        {
            if (mNowIconUrl != value)
            {
                mNowIconUrl = value;
            }
        }
    }
    public string fbUrl
    {
        set
        {
            if (mFaceBookUrl != value)
            {
                mFaceBookUrl = value;
            }
        }
        get
        {
            return mFaceBookUrl;
        }
    }

    /// <summary>
    /// 头像类型，（策划要求）队友当前为默认头像时，还是要以当前模型方式取头像
    /// </summary>
    public QueryFigureType iconType
    {
        // Returns QueryFigureType.cur while nowIconUrl is "0" and QueryFigureType.fb for any other
        // value.
        get
        {
            return nowIconUrl.Equals("0") ? QueryFigureType.cur : QueryFigureType.fb;
        }
    }

    public int maxSkillNum
    {
        get
        {
            return mMaxSkillNum;
        }
        set
        {
            if (mMaxSkillNum != value)
            {
                int oldValue = mMaxSkillNum;
                mMaxSkillNum = value;

                if (actionAttributeChange != null)
                {
                    actionAttributeChange(WinAttributeType.skillplacecount, oldValue, mMaxSkillNum);
                }
            }
        }
    }

    /// <summary>
    /// Builds a SkillInfo from the server data. If creation returns null, nothing is stored, no
    /// event fires, and null is returned.
    /// </summary>
    public SkillInfo AddSkill(ServerSkill _serverskill, bool _updateAttribute = true)
    {
        SkillInfo _skill = SkillInfo.NewSkillInfo(_serverskill.configid, _serverskill.level, _serverskill.id, null);
        if (_skill != null)
        {
            _skill.petSkillType = _serverskill.petSkType;
            // A place of 1 marks the skill as on; the on-state feeds GetAllSkillList and
            // GetSkillDicByConfigID.
            _skill.isOn = _serverskill.place == 1 ? true : false;
            this.AddSkill(_skill, _updateAttribute);
        }

        return _skill;
    }

    /// <summary>
    /// Skills are keyed by unique id, so adding an id that already exists replaces the stored
    /// skill. The replaced skill is passed to actionSkillChange as the old value.
    /// </summary>
    public void AddSkill(SkillInfo _skill, bool _updateAttribute = true)
    {
        SkillInfo oldSkill = null;
        if (!mDicSkillInfo.TryGetValue(_skill.id, out oldSkill))
        {
            mDicSkillInfo.Add(_skill.id, _skill);
        }
        else
        {
            mDicSkillInfo[_skill.id] = _skill;
        }

        // Passing false skips the recalculation, so several skills can be added before one
        // UpdateAttribute call.
        if (_updateAttribute)
        {
            UpdateAttribute();
        }

        if (actionSkillChange != null)
        {
            actionSkillChange(oldSkill, _skill);
        }
    }

    private SkillInfo FindSkillInfo(long _skillid)
    {
        SkillInfo _skill;
        if (mDicSkillInfo.TryGetValue(_skillid, out _skill))
        {
            return _skill;
        }
        return null;
    }
    
    /// <summary>
    /// Returns null with no recalculation or event when the id is unknown. Otherwise the removed
    /// skill is returned after subscribers are told.
    /// </summary>
    public SkillInfo TakeOffSkill(long _skillid)
    {
        SkillInfo _skill;
        if (mDicSkillInfo.TryGetValue(_skillid, out _skill))
        {
            mDicSkillInfo.Remove(_skillid);

            UpdateAttribute();

            if (actionSkillChange != null)
            {
                actionSkillChange(_skill, null);
            }
        }
        return _skill;
    }

    /// <summary>
    /// Does nothing when the skill is unknown or already at that level.
    /// </summary>
    public void UpdateSkillLevel(long _skillid, int _lv)
    {
        SkillInfo _skill = FindSkillInfo(_skillid);
        if (_skill != null && _skill.level != _lv)
        {
            _skill.level = _lv;

            if (actionSkillLevelChange != null)
            {
                actionSkillLevelChange(_skill);
            }
            // SkillManager's temporary level values are reset to 0 after every real level change.
            SkillManager.Instance.SetTmpLevelValue(0);
            SkillManager.Instance.SetTmpMallMoneyLevelValue(0);

            UpdateAttribute();
        }
    }
    public int skillCount
    {
        get
        {
            return mDicSkillInfo.Count;
        }
    }

    /// <summary>
    /// Searches in this order: the base normal skill, then this unit's skills, then SkillManager's
    /// GetHasZhaDanList. The first configID match wins. mBaseNormalSkill must be set, since it is
    /// read without a null check.
    /// </summary>
    public virtual SkillInfo GetCombatSkill(int _skillid)
    {
        if (mBaseNormalSkill.configID == _skillid)
        {
            return mBaseNormalSkill;
        }
		
        foreach (var iter in mDicSkillInfo.Values)
        {
            if (iter != null && iter.configID == _skillid)
            {
                return iter;
            }
        }

        var zdList = SkillManager.Instance.GetHasZhaDanList();
        for (int i = 0; i < zdList.Count; i++)
        {
            var iter = zdList[i];
            if (iter != null && iter.configID == _skillid)
            {
                return iter;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns a new list of the skills whose petSkillType equals _type, in dictionary enumeration
    /// order.
    /// </summary>
    public List<SkillInfo> GetSkillList(PetSkillType _type = PetSkillType.attack)
    {
        List<SkillInfo> _list = new List<SkillInfo>();
        foreach (var iter in mDicSkillInfo)
        {
            if (iter.Value.petSkillType != _type)
            {
                continue;
            }
            else if (iter.Value.petSkillType == _type)
            {
                _list.Add(iter.Value);
            }
        }
        return _list;
    }

    /// <summary>
    /// Keeps only skills that are on and not of the soul type, then sorts them with
    /// CommonSortCompare.
    /// </summary>
    public List<SkillInfo> GetAllSkillList()
    {
        List<SkillInfo> _list = new List<SkillInfo>();
        foreach (var iter in mDicSkillInfo)
        {
			if (iter.Value.isOn && iter.Value.petSkillType != PetSkillType.soul)
            {
                _list.Add(iter.Value);
            }
        }
		
		//宠物专属技能和辅助技能排序
        _list.Sort(CommonSortCompare);
		
        return _list;

    }

    /// <summary>
    /// Sorts assist skills first, then skills that isSpecialSkill reports as special for this
    /// instance viewed as a PartnerInfo, then by ascending id. For example, an assist skill with id
    /// 9 sorts before a special attack skill with id 2, which sorts before a plain skill with id 1.
    /// </summary>
    private int CommonSortCompare(SkillInfo _a, SkillInfo _b)
    {
        int assistA = _a.petSkillType == PetSkillType.assist ? 0 : 1;
        int assistB = _b.petSkillType == PetSkillType.assist ? 0 : 1;
        if (assistA != assistB)
        {
            return assistA.CompareTo(assistB);
        }

        int exclusiveA = _a.isSpecialSkill((PartnerInfo)this) ? 0 : 1;
        int exclusiveB = _b.isSpecialSkill((PartnerInfo)this) ? 0 : 1;

        if (exclusiveA != exclusiveB)
        {
            return exclusiveA.CompareTo(exclusiveB);
        }

        return _a.id.CompareTo(_b.id);
    }

    /// <summary>
    /// Puts the base normal skill at index 0, followed by this unit's skills in dictionary order.
    /// </summary>
    public virtual List<SkillInfo> GetCombatSkill()
    {
        var _list = new List<SkillInfo>(mDicSkillInfo.Values);
        _list.Insert(0, baseNormalSkill);
        return _list;
    }

    /// <summary>
    /// Keys on-skills by configID. If two skills share a configID, the one enumerated last wins.
    /// </summary>
    public Dictionary<int, SkillInfo> GetSkillDicByConfigID()
    {
        Dictionary<int, SkillInfo> _dic = new Dictionary<int, SkillInfo>();
        foreach (var iter in mDicSkillInfo.Values)
        {
            if (iter.isOn)
            {
                _dic[iter.configID] = iter;
            }
        }
        return _dic;
    }
    /// <summary>
    /// Mirrors GetSkillDicByConfigID, but collects the skills that are not on.
    /// </summary>
    public Dictionary<int, SkillInfo> GetLearnSkillDicByConfigID()
    {
        Dictionary<int, SkillInfo> _dic = new Dictionary<int, SkillInfo>();
        foreach (var iter in mDicSkillInfo.Values)
        {
            if (!iter.isOn)
            {
                _dic[iter.configID] = iter;
            }
        }
        return _dic;
    }

    /// <summary>
    /// Resolves wuXingID on each read and returns "??" when no record exists.
    /// </summary>
    public string wuxingName
    {
        get
        {
            var _data = LoaderManager.Instance.GetConfigData<WuXingData>(wuXingID);
            if (_data != null)
            {
                return LanguageManager.Instance.GetLanguage(_data.nameLid);
            }
            return "??";
        }
    }

    public bool hasWeapon
    {
        get
        {
            return mWeaponData != null || mShieldidData != null;
        }
    }

    public WeaponData weaponData
    {
        get
        {
            return mWeaponData;
        }
    }

    /// <summary>
    /// Returns null when neither weapon nor shield is equipped. The order is weapon model, then
    /// helper model if present, then shield, the same order weaponPos uses for the matching
    /// positions.
    /// </summary>
    public List<string> weaponNames
    {
        get
        {
            if (mWeaponData == null && mShieldidData == null)
            {
                return null;
            }
            List<string> reval = new List<string>();
            if (mWeaponData != null)
            {
                reval.Add(mWeaponData.modelPath);
                if (!String.IsNullOrEmpty(mWeaponData.helpPath))
                {
                    reval.Add(mWeaponData.helpPath);
                }
            }
            if (mShieldidData != null)
            {
                reval.Add(mShieldidData.modelPath);
            }
            return reval;
        }
    }

    /// <summary>
    /// Builds the positions in the same order and under the same conditions as weaponNames, so
    /// index i of both lists describes the same attachment.
    /// </summary>
    public List<string> weaponPos
    {
        get
        {
            if (mWeaponData == null && mShieldidData == null)
            {
                return null;
            }
            var reval = new List<string>();
            if (mWeaponData != null)
            {
                reval.Add(mWeaponData.pos);
                if (!String.IsNullOrEmpty(mWeaponData.helpPath))
                {
                    reval.Add(mWeaponData.helpPos);
                }
            }
            if (mShieldidData != null)
            {
                reval.Add(mShieldidData.pos);
            }

            return reval;
        }
    }

    public bool hasHeadWear
    {
        get
        {
            return mHeadWearData != null;
        }
    }

    /// <summary>
    /// Each side is included only when its own path is set; returns null when no headwear is
    /// equipped.
    /// </summary>
    public List<string> headWearNames
    {
        get
        {
            if (mHeadWearData != null)
            {
                var reval = new List<string>();
                if (!string.IsNullOrEmpty(mHeadWearData.leftPath))
                {
                    reval.Add(mHeadWearData.leftPath);
                }
                if (!string.IsNullOrEmpty(mHeadWearData.rightPath))
                {
                    reval.Add(mHeadWearData.rightPath);
                }
                return reval;
            }
            return null;
        }
    }

    public List<string> headWearBones
    {
        get
        {
            if (mHeadWearData != null)
            {
                var reval = new List<string>();
                if (!string.IsNullOrEmpty(mHeadWearData.leftPos))
                {
                    reval.Add(mHeadWearData.leftPos);
                }
                if (!string.IsNullOrEmpty(mHeadWearData.rightPos))
                {
                    reval.Add(mHeadWearData.rightPos);
                }
                return reval;
            }
            return null;
        }
    }

    /// <summary>
    /// Keys are bundle paths of the form "HeadWear/&lt;path&gt;.unity3d" mapped to the side's
    /// position.
    /// </summary>
    public Dictionary<string, string> headWearDic
    {
        get
        {
            if (mHeadWearData != null)
            {
                var reval = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(mHeadWearData.leftPath))
                {
                    reval.Add("HeadWear/" + mHeadWearData.leftPath + ".unity3d", mHeadWearData.leftPos);
                }
                if (!string.IsNullOrEmpty(mHeadWearData.rightPath))
                {
                    reval.Add("HeadWear/" + mHeadWearData.rightPath + ".unity3d", mHeadWearData.rightPos);
                }
                return reval;
            }
            return null;
        }
    }

    /// <summary>
    /// All recalculation goes through the frame action, which runs OnUpdateAttribute.
    /// </summary>
    public void UpdateAttribute()
    {
        frameActionUpdateAttribute.FireAction();
    }

    /// <summary>
    /// For attributes that have a paired rate attribute, the summed value is scaled by
    /// (AttributeRate + summed rate) / AttributeRate in long arithmetic, which keeps the product
    /// from overflowing int. For example, a sum of 500 with a rate sum of half of AttributeRate
    /// gives 750. Other attributes return their plain sum.
    /// </summary>
    private int CalculationAttribute(Dictionary<WinInfoAttribute, WinAttributeSet> _set, WinAttributeType _attr)
    {
        if (WinFormula.hasRateWinAttribute(_attr))
        {
            var rate = WinFormula.GetRateWinAttribute(_attr);
            var sumValue = (long)GetSumAttributeValue(_set, _attr);
            var sumRate = (long)GetSumAttributeValue(_set, rate);
            return (int)(sumValue * (WinFormula.AttributeRate + sumRate) / WinFormula.AttributeRate);
        }
        return GetSumAttributeValue(_set, _attr);
    }

    /// <summary>
    /// Clears the result first so attributes that fell to zero do not keep old values, then
    /// recalculates the combat value from the new totals.
    /// </summary>
    protected virtual void OnUpdateAttribute()
    {
        mSumWinAttributeSet.Clear();
        TryCalculationSumAttribute(mDicAttribute, mSumWinAttributeSet);
        combatValue = WinFormula.GetCombatValue(mSumWinAttributeSet);
    }

    /// <summary>
    /// First collects every attribute key present in any layer, then computes each one once. Rate
    /// attributes appear in the result under their own key as plain sums.
    /// </summary>
    protected void TryCalculationSumAttribute(Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinAttributeSet _sumSet)
    {
        HashSet<WinAttributeType> _attrset = new HashSet<WinAttributeType>();
        foreach (var attrset in _dic.Values)
        {
            foreach (var iter in attrset)
            {
                if (_attrset.Contains(iter.Key))
                {
                    continue;
                }
                _attrset.Add(iter.Key);
            }
        }
        foreach (var attr in _attrset)
        {
            int value = CalculationAttribute(_dic, attr);
            // Zero results are not written, so the sum set holds only attributes with a value.
            if (value != 0)
            {
                _sumSet.SetAttributeValue(attr, value);
            }
        }
    }

    public int GetValue(DraviLix.WinAttributeType _attr)
    {
        return mSumWinAttributeSet.GetAttributeValue(_attr);
    }

    /// <summary>
    /// Writes straight into the result set; the next recalculation overwrites it.
    /// </summary>
    public void SetValue(DraviLix.WinAttributeType _attr, int _val)
    {
        mSumWinAttributeSet.SetAttributeValue(_attr, _val);
    }

    public int maxHp
    {
        get
        {
            return GetValue(WinAttributeType.maxhp);
        }
    }

    public int maxMp
    {
        get
        {
            return GetValue(WinAttributeType.maxmp);
        }
    }

    public WinAttributeSet finalAttributeSet
    {
        get
        {
            return mSumWinAttributeSet;
        }
    }

    /// <summary>
    /// Empty hooks called by the level, career and exp setters before their events.
    /// </summary>
    protected virtual void OnLevelUp()
    {
    }

    protected virtual void OnCareerChange()
    {
    }

    protected virtual void OnExpChange()
    {
    }
    /// <summary>
    /// The base unit has no MP cost rate and returns 0 for every skill; subclasses override this.
    /// </summary>
    public virtual int GetCostMpRate(int _skillid)
    {
        return 0;
    }
}
