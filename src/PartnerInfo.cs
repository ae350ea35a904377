/*
 * Holds the client-side state of one partner and derives its attributes from config data and
 * server data. A partner counts as the master partner when its configID is below 100.
 * NewPartnerInfo and NewConfigPartnerInfo look up PartnerData and pass it to ResetPartnerData, and
 * UpdatePartnerInfo then applies a ServerPet snapshot. Most setters compare old and new values and
 * raise actionAttributeChange only on a real change; some also call UpdateAttribute.
 * OnUpdateAttribute rebuilds mDicAttribute through CalculaAttribute, and the
 * TryCalculaAttributeSet overloads run the same formula on scratch dictionaries for previews.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DraviLix;
public class PartnerInfo : WinInfo
{
	private TeamInfo mTeamInfo;
	private PartnerData mPartnerData;
	/// <summary>
	/// Unspent attribute points; GetMaxPoint adds them to the allocated points.
	/// </summary>
	private int mFreeePoint;
	private int mHp;
	private int mMp;
	private int mCombatState;
	private bool rarepet;
	private bool mbInHangUp;
	private int mAssistCombatPos;
	protected string mName;
	protected IntimacyData mIntimacyData;
	protected int mIntimacy;
	protected int mCrystalNum;
	protected int mCrystalPoint;
	protected int mBaseGrowth;
	/// <summary>
	/// Packed temporary star growth, two decimal digits per point attribute in
	/// WinUtils.pointAttribute order; SetTmpGrowStar and GetTempStarGrow unpack it.
	/// </summary>
	protected long mTmpStarGrow;
	private int mOtherPlayerViewCombat;
	private bool isOtherPlayerPartner;
	/// <summary>
	/// A PartnerGrowthData id, not a growth value; tmpBaseGrow and GetTmpCombatValue resolve it
	/// through the config table.
	/// </summary>
	public int mTmpBaseGrow;

	protected int mPetsoulSkillCount;

	protected int mTameCount;
	protected int mTameTime;

	protected int mUnlockTime;

	/// <summary>
	/// Allocated points per point attribute, written by SetPoint and used by CalculaAttribute as
	/// its point input.
	/// </summary>
	private WinAttributeSet mPartnerPointSet = new WinAttributeSet();
	/// <summary>
	/// Unpacked temporary star growth per point attribute, filled by SetTmpGrowStar and used as the
	/// star input for GetTmpCombatValue.
	/// </summary>
	private Dictionary<WinAttributeType, int> mDicTmpGrowStar = new Dictionary<WinAttributeType, int>();
	/// <summary>
	/// Copy of finalAttributeSet taken just before a recalculation, so actionUpdateAttribute can
	/// receive the before and after sets.
	/// </summary>
	private WinAttributeSet mTempAttributeSet = new WinAttributeSet();
	public System.Action<WinAttributeSet, WinAttributeSet> actionUpdateAttribute;
	public bool clickSkillFlag = false;
	public bool clickAttrFlag = false;
    public bool clickIconFlag = false;
	/// <summary>
	/// Equipment by slot. A slot may hold null after SetEquip(type, null), so every loop over the
	/// values checks for null.
	/// </summary>
	private Dictionary<EquipType, EquipInfo> mDicEquip = new Dictionary<EquipType, EquipInfo>();
	/// <summary>
	/// Raised by SetEquip with the slot, the previous equipment (null if the slot was never set)
	/// and the new equipment.
	/// </summary>
	public System.Action<EquipType, EquipInfo,EquipInfo> actionEquipChange;
	public System.Action actionTempStarGrowChange;
	public System.Action actionTameChange;
	public System.Action<string,string> actionNameChange;
    public static int maxWuxingNum = 4;
	/// <summary>
	/// Protected; instances come from the static factories, which attach config data right after
	/// construction.
	/// </summary>
	protected PartnerInfo( long _id,TeamInfo _teaminfo) : base(_id)
	{
		mTeamInfo = _teaminfo;
	}
	/// <summary>
	/// Returns null and logs an error when no PartnerData exists for the id; otherwise the new
	/// instance already has its career, race, model, weapon and attributes set.
	/// </summary>
	public static PartnerInfo NewPartnerInfo( int _partnerid,TeamInfo _teaminfo = null,long _id = 0)
	{
		PartnerData pd = LoaderManager.Instance.GetConfigData<PartnerData>(_partnerid);
		if(pd != null)
		{
			PartnerInfo pi = new PartnerInfo(_id,_teaminfo);
			pi.ResetPartnerData(pd);
			return pi;
		}
		Debuger.LogError("can not find the PartnerData id = " + _partnerid);
		return null;
	}
	/// <summary>
	/// Builds a display-only partner with no id or team, fixed at level 1, and gives it every skill
	/// id from the config assistant pool as an enabled assist skill.
	/// </summary>
	public static PartnerInfo NewConfigPartnerInfo(int _partnerid)
	{
		PartnerData pd = LoaderManager.Instance.GetConfigData<PartnerData>(_partnerid);
		if(pd != null)
		{
			PartnerInfo pi = new PartnerInfo(0,null);
			pi.ResetPartnerData(pd);
			pi.level = 1;
            List<int> skills = pi.GetPetAssistantSkillIdList;
            foreach (int skillId in skills)
            {
                // The skill id is passed as both arguments of NewSkillInfo.
                SkillInfo skill = SkillInfo.NewSkillInfo(skillId,skillId);
                skill.isOn = true;
                skill.petSkillType = PetSkillType.assist;
                pi.AddSkill(skill, true);
                
            }
			return pi;
		}
		Debuger.LogError("can not find the PartnerData id = " + _partnerid);
		return null;
	}
    /// <summary>
    /// Applies a server snapshot. Points are set with _update false and several fields are written
    /// directly to their backing fields, which skips events; UpdateAttribute then runs once at the
    /// end so all inputs are in place first.
    /// </summary>
    public void UpdatePartnerInfo(ServerPet _pet)
	{
        SetPoint(WinAttributeType.tilipoint, _pet.tili_point, false);
        SetPoint(WinAttributeType.liliangpoint, _pet.liliang_point, false);
        SetPoint(WinAttributeType.lingqiaopoint, _pet.lingqiao_point, false);
        SetPoint(WinAttributeType.sudupoint, _pet.sudu_point, false);
        SetPoint(WinAttributeType.jinshengpoint, _pet.jinsheng_point, false);
        freeePoint = _pet.free_point;
        combatState = _pet.combat_state;
        // Star growth is applied before the other fields so it is already stored when the last
        // UpdateAttribute runs.
        SetGrowStar(_pet.star_point_grow);
		exp = _pet.exp;
		careerID = _pet.career;
		level = _pet.level;
		// The server's skill position count replaces the config initSkillCount that
		// ResetPartnerData set.
		maxSkillNum = _pet.skillPos;
        // Any positive server value counts as hung up.
        inHangUp = _pet.huangstate > 0;
        assistCombatPos = _pet.assistcombatpos;
		hp = _pet.hp;
		mp = _pet.mp;
		foreach(ServerSkill skill in _pet.skills)
		{
			AddSkill(skill,false);
        }
        foreach (ServerSkill skill in _pet.assistantSkills)
        {
            AddSkill(skill, false); 
        }
		// Goes through SetName, so name listeners and the team pet name are updated too.
		SetName(_pet.name);
		mCrystalNum = _pet.crystalnum;
		mBaseGrowth = _pet.basegrowth;
		// Written directly with no event, and the intimacy level is not recomputed here;
		// ReSetIntimacyLevel below does that without a refresh.
		mIntimacy = _pet.intimacy;
        mTmpBaseGrow = _pet.tmpbasegrowth;
        // SetTmpGrowStar unpacks the value into mDicTmpGrowStar and raises
        // actionTempStarGrowChange; the packed value is then stored directly, bypassing the
        // setter.
        SetTmpGrowStar(_pet.tmpstargrow);
        mTmpStarGrow = _pet.tmpstargrow;
		mPetsoulSkillCount = _pet.petsoulskillcount;
		mUnlockTime = _pet.exchange_unlock_time;
		mTameCount = _pet.tamecount;
		mTameTime = _pet.tametime;
		// Uses the setter, so a changed crystal point fires its event and an extra UpdateAttribute
		// before the final one.
		crystalPoint = _pet.crystalPoint;
		// Must run after mIntimacy is assigned and before soul skills are added, because the soul
		// skills below take intimacyLevel as their level.
		ReSetIntimacyLevel(false);
		foreach(ServerSkill skill in _pet.soulSkills)
		{
			skill.level = intimacyLevel;
			AddSkill(skill,false);
		}

		UpdateAttribute();
	}
	/// <summary>
	/// Replaces the config record, and with it career, skill slot count, race, model, weapon and
	/// base attribute data, then recomputes attributes.
	/// </summary>
	public void ResetPartnerData(PartnerData _data)
	{
		mPartnerData = _data;
		careerID = mPartnerData.career;
		maxSkillNum = mPartnerData.initSkillCount;
		ReSetRaceData(_data.race);
		ReSetModelData(_data.modelID);
		ReSetWeaponData(_data.weaponID);
		ReSetSetAttribute(_data.attributeID);
		UpdateAttribute();
	}
	/// <summary>
	/// A newly learned soul skill gets the current intimacy level, and both SkillManager success
	/// hooks are called.
	/// </summary>
	public void AddPetSoulSkill(ServerSkill _sk)
	{
		_sk.level = intimacyLevel;
		SkillInfo skillinfo = AddSkill(_sk,true);
		SkillManager.Instance.OnLeanSkillSuccess(skillinfo);
		SkillManager.Instance.OnLeanSoulSuccess(skillinfo);
    }
	protected void ResetPartnerData( int _partnerid)
	{
		PartnerData pd = LoaderManager.Instance.GetConfigData<PartnerData>(_partnerid);
		if(pd != null)
		{
			ResetPartnerData(pd);
		}
		else
		{
			Debuger.LogError("can not find the PartnerData id = " + _partnerid);
		}
	}
	/// <summary>
	/// A weapon's normal skill takes precedence over the partner's config normal skill. If the
	/// lookup fails, an error is logged and mBaseNormalSkill stays null.
	/// </summary>
	protected override void ReSetNormalSkill()
	{
		if(mWeaponData == null)
		{
			mBaseNormalSkill = SkillInfo.NewSkillInfo(mPartnerData.normalSkill,0);
			if(mBaseNormalSkill == null)
			{
				UnityEngine.Debug.LogError("mobid = " +configID  + " can not find the normalskill = " + mPartnerData.normalSkill);
			}
		}
		else
		{
			mBaseNormalSkill = SkillInfo.NewSkillInfo(mWeaponData.normalskillID,0);
			if(mBaseNormalSkill == null)
			{
				UnityEngine.Debug.LogError("weaponid = " +mWeaponData.id  + " can not find the normalskill = " + mWeaponData.normalskillID);
			}
		}
	}
    public TeamInfo teamInfo
    {
        get
        {
            return mTeamInfo;
        }
    }
    /// <summary>
    /// Career quality count looked up directly by careerID; 0 if the career config is missing.
    /// </summary>
    public int townLevelQulityCount
    {
        get
        {
            CareerData cd = LoaderManager.Instance.GetConfigData<CareerData>(careerID);
			if(cd != null)
            {
                return cd.qualityCount;
            }
            return 0;
        }
    }
    /// <summary>
    /// Like most setters here, it fires actionAttributeChange with the previous and new values, and
    /// only when the value actually changes.
    /// </summary>
    public int freeePoint
	{
		get
		{
			return mFreeePoint;
		}
		set
		{
			if(mFreeePoint != value)
			{
				int preValue = mFreeePoint;
				mFreeePoint = value;
				if(actionAttributeChange != null)
				{
                    actionAttributeChange(WinAttributeType.free_point, preValue, mFreeePoint);
				}
			}
		}
	}
	/// <summary>
	/// Total points ever available: free points plus every allocated point attribute, for example 5
	/// free plus 10 in each of five point attributes gives 55.
	/// </summary>
	public int GetMaxPoint()
	{
		int result = freeePoint;
		foreach(WinAttributeType type in WinUtils.pointAttribute)
		{
			result += GetPoint(type);
		}
		return result;
	}
	public int hp
	{
		get
		{
			return mHp;
		}
		set
		{
			if(mHp != value)
			{
				int preValue = mHp;
				mHp = value;
				if(actionAttributeChange != null)
				{
                    actionAttributeChange(WinAttributeType.hp, preValue, mHp);
				}
			}
		}
	}
	public int mp
	{
		get
		{
			return mMp;
		}
		set
		{
			if(mMp  != value)
			{
				int preValue = mMp;
				mMp = value;
				if(actionAttributeChange != null)
				{
                    actionAttributeChange(WinAttributeType.mp, preValue, mMp);
				}
			}
		}
	}
	/// <summary>
	/// Write-only; reads go through partnerCombatState, which casts the stored int.
	/// </summary>
	public int combatState
	{
		set
		{
			if(mCombatState != value)
			{
				int preValue = mCombatState;
				mCombatState = value;
				if(actionAttributeChange != null)
				{
                    actionAttributeChange(WinAttributeType.combatstate, preValue, mCombatState);
				}
			}
		}
	}
	/// <summary>
	/// No event is raised; isRarePet feeds HasMallSkill, which in turn affects LockType and
	/// isSellGrowth.
	/// </summary>
	public bool isRarePet
	{
		get
		{
			return rarepet;
		}
		set
		{
			if(value != rarepet)
			{
				rarepet = value;
				
			}
		}
	}
	public PartnerCombatState partnerCombatState
	{
		get
		{
            return (PartnerCombatState)mCombatState;
		}
	}
	/// <summary>
	/// Stall state outranks combat and assist, so a stalled partner shows the stall icon whatever
	/// its combat state; returns an empty string when none of these apply.
	/// </summary>
	public string partnerStateFlagIcon
	{
		get
		{
            if (this.id == MallManager.Instance.myStallPartnerInfo.stallPartnerID && MallManager.Instance.myStallPartnerInfo.petStallState == PetStallState.stall)
            {
                return "baitan_icon";
            }
            if(this.partnerCombatState == PartnerCombatState.combat)
            {
                return "chuzhan_icon";
            }
            if (this.partnerCombatState == PartnerCombatState.assist)
            {
                return "zhuzhan_icon";
            }
            return string.Empty;
		}

	}

    /// <summary>
    /// Same test as the stall branch of partnerStateFlagIcon.
    /// </summary>
    public bool isStallPartner
    {
        get
        {
            if (this.id == MallManager.Instance.myStallPartnerInfo.stallPartnerID && MallManager.Instance.myStallPartnerInfo.petStallState == PetStallState.stall)
            {
                return true;
            }
            return false;
        }
    }
	public bool inHangUp
	{
		get
		{
			return mbInHangUp;
		}
		set
		{
			if(mbInHangUp != value)
			{
				mbInHangUp = value;
				
			}
		}
	}
	public int assistCombatPos
	{
		get
		{
			return mAssistCombatPos;
		}
		set
		{
			if(mAssistCombatPos != value)
			{
				int preValue = mAssistCombatPos;
				mAssistCombatPos = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.assistcombatpos,preValue,mAssistCombatPos);
				}
			}
		}
	}

	/// <summary>
	/// True only for an untouched, free, non-master partner whose rarity allows submission.
	/// </summary>
	public bool CanSubmitTask()
	{
		if(this.isMasterPartner)
		{
			return false;
		}
		if(partnerCombatState != PartnerCombatState.free)
		{
			return false;
		}
		// Any progress (level above 1, experience, crystals or intimacy) disqualifies the partner.
		if(level > 1 || exp > 0 || crystalNum > 0 || intimacy > 0)
		{
			return false;
		}
		PartnerRareData partnerRareData = GetPartnerRareData();
		if(partnerRareData == null || partnerRareData.canSumbit == 0)
		{
			return false;
		}
		// Soul skill slots beyond the rarity's initial count mean the partner was developed.
		if(mPetsoulSkillCount > partnerRareData.initBeastSoulNum)
		{
			return false;
		}
		// A partner with no skills at all is rejected.
		if(mDicSkillInfo.Count == 0)
		{
			return false;
		}
		// Every skill must be an assist skill at level 1 or below; the first skill of any other
		// type ends the check with false.
		foreach(SkillInfo skill in mDicSkillInfo.Values)
		{
			if(skill.petSkillType == PetSkillType.assist)
			{
				if(skill.level > 1)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Pads configID to at least three digits, for example 7 gives "No.007" and 1234 gives
	/// "No.1234".
	/// </summary>
	public string indexStr
	{
		get
		{
			return "No." + configID.ToString ("000");
		}
	}
    public int normalSkill
    {
        get
        {
            return mPartnerData.normalSkill;
        }
    }
    public string talentSkill
    {
        get
        {
            return mPartnerData.talentSkill;
        }
    }
    /// <summary>
    /// Returns the first entry of GetSkillList(assist), or null if there is none; which one comes
    /// first depends on that list's order.
    /// </summary>
    public SkillInfo GetAssistantSkillInfo()
    {
        List<SkillInfo> skills = GetSkillList(PetSkillType.assist);
        if (skills.Count > 0)
        {
            return skills[0];
        }
        return null;
    }
    /// <summary>
    /// Parses the config assistant pool: entries split on the semicolon separator, fields split on
    /// the comma separator. Only entries with at least two fields contribute, and they contribute
    /// their first field as a skill id. int.Parse throws on a non-numeric id.
    /// </summary>
    public List<int> GetPetAssistantSkillIdList
    {
        get
        {
            List<int> list = new List<int>();
            
            string[] strArray = mPartnerData.assistantSkillPool.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in strArray)
            {
                string[] skillStr = s.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (skillStr.Length >=2)
                {
                    list.Add(int.Parse(skillStr[0]));
                }
            }
            return list;
        }
    }
	/// <summary>
	/// Only a real change does anything. Listeners get the old and new names, and if this partner's
	/// id equals the team's idpetid attribute, the team's petName is updated as well.
	/// </summary>
	public void SetName(string _name)
	{
		if ( mName != _name ) {
			string preName = mName;
			mName = _name;
			if(this.actionNameChange != null)
			{
				actionNameChange(preName,_name);
			}
            if(teamInfo != null && id == mTeamInfo.GetTeamLongAttribute(TeamAttribute.idpetid))
            {
                teamInfo.petName = _name;
            }
		}
	}
	/// <summary>
	/// Resolution order: a master partner (id equal to team id times masterPartnerIDParam) shows
	/// the team name; otherwise the custom name is used unless it is empty or equals
	/// WinUtils.winNoneString, in which case the localized config name is used.
	/// </summary>
	public override string name
	{
		get
		{
            if (teamInfo != null && teamInfo.id * GameUtils.masterPartnerIDParam == this.id)
            {
                return teamInfo.name;
            }
			if( string.IsNullOrEmpty(mName) || mName == WinUtils.winNoneString)
			{
				return LanguageManager.Instance.GetLanguage(mPartnerData.nameLid);
			}
			return mName;
		}
	}
    public int nameId
    {
        get
        {
            return mPartnerData.nameLid;
        }
    }
	public string configName
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mPartnerData.nameLid);
		}
	}
    public override int attackSpeak
    {
        get
        {
           return mPartnerData.attackSpeak;
        }
    }
    public override int beAttackSpeak
    {
        get
        {
           return mPartnerData.beAttackSpeak;
        }
    }
    public override int attackSpeakPro
    {
        get
        {
            return mPartnerData.attackSpeakPro;
        }
    }
    public override int beAttackSpeakPro
    {
        get
        {
            return mPartnerData.beAttackSpeakPro;
        }
    }

	public override float scale
	{
		get
		{
			return mPartnerData.scale;
		}
	}
	public int partnerID
	{
		get
		{
			return mPartnerData.id;
		}
	}
	/// <summary>
	/// Returns the PartnerData id; isMasterPartner compares this value against 100.
	/// </summary>
	public override int configID
	{
		get
		{
			return partnerID;
		}
	}
	public string careerDes
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mPartnerData.careerdesLid);
		}
	}
	public string des
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(mPartnerData.desLid);
		}
	}
	/// <summary>
	/// Exact equality with GameUtils.maxLevel.
	/// </summary>
	public bool IsMaxLevel
	{
		get
		{
			return this.level == GameUtils.maxLevel;
		}
	}
	/// <summary>
	/// Always 1 at max level; otherwise a float ratio, for example exp 250 with maxExp 1000 gives
	/// 0.25.
	/// </summary>
	public float expRate
	{
		get
		{
			if(IsMaxLevel)
			{
				return 1f;
			}
			return (float)exp / (float)maxExp;
		}
	}

	public int GetSoul
	{
		get
		{
			return mPartnerData.getSoul;
		}
	}
	public string mainIcon
	{
		get
		{
			return modelData.mainIcon;
		}
	}

	/// <summary>
	/// Initial skill count plus one per entry parsed from levelAddSkillCount; falls back to the
	/// initial count when parsing yields null.
	/// </summary>
	public int AllSkillNum
	{
		get
		{ 
			List<int> skillnum = Utils.GetIntListByComma(mPartnerData.levelAddSkillCount);
			if(skillnum == null)
			{
				return mPartnerData.initSkillCount;
			}
			int maxCount = skillnum.Count() + mPartnerData.initSkillCount;
			return maxCount;
		}
	}

    /// <summary>
    /// Returns 0 and logs an error when the career config is missing.
    /// </summary>
    public int GetCareerMaxLevel()
    {
        CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(this.careerID);
        if(data != null)
        {
            return data.nowMaxLevel;
        }
        UnityEngine.Debug.LogError("Cant find careerId = " + this.careerID);
        return 0;
    }
	public int initSkillCount
	{
		get
		{
			return mPartnerData.initSkillCount;
		}
	}

	/// <summary>
	/// Rarity data is keyed by quality + 1, which equals the config rare value when rare &gt; 0 and
	/// is 1 otherwise; 0 when no record exists.
	/// </summary>
	public int initSoulCount
	{
		get
		{
			PartnerRareData data =  LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
			if( data == null)
			{
				return 0;
			}
			return data.initBeastSoulNum;
		}
	}
	public int maxSoulCount
	{
		get
		{
			PartnerRareData data = LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
			if(data == null)
			{
				return 0;
			}
			return data.maxBeastSoulNum;
		}
	}
	public string QualityAddSkillCount
	{
		get
		{
			return mPartnerData.qualityAddSkillCount;
		}
	}
	public string LevelAddSkillCount
	{
		get
		{
			return mPartnerData.levelAddSkillCount;
		}
	}
	
    /// <summary>
    /// Soul skills never take part in combat. In assist state only assist skills are used; in any
    /// other state only attack skills. The base normal skill is always inserted at index 0.
    /// </summary>
    public override List<SkillInfo > GetCombatSkill ()
	{
		List<SkillInfo> list = new List<SkillInfo>();
		foreach(SkillInfo skill in mDicSkillInfo.Values)
		{
			if(skill.petSkillType == PetSkillType.soul)
			{
				continue;
			}
			if(partnerCombatState == PartnerCombatState.assist)
			{
				if(skill.petSkillType == PetSkillType.assist)
				{
					list.Add(skill);
				}
			}
			else
			{
				if(skill.petSkillType == PetSkillType.attack)
				{
					list.Add(skill);
				}
			}
		}
        list.Insert(0, baseNormalSkill);
		return list;
	}
	/// <summary>
	/// Collects only skills whose petSkillType is soul, in dictionary order.
	/// </summary>
	public List<SkillInfo> GetPetSoulSkill()
	{
		List<SkillInfo> list = new List<SkillInfo>();
		foreach(SkillInfo skill in mDicSkillInfo.Values)
		{
			if(skill.petSkillType == PetSkillType.soul)
			{
				list.Add(skill);
			}
		}
		return list;
	}

	public int nowSoulCount
	{
		get
		{ 
			List<SkillInfo> list = GetPetSoulSkill();
			return list.Count;
		}
	}
	/// <summary>
	/// Needs both a lock type other than notSell and a nonzero mall page.
	/// </summary>
	public bool isRare
	{
		get
		{
			return LockType() != ItemLockType.notSell && this.mallPage != 0;
		}
	}
    public int sellStar
    {
        get
        {
			return mPartnerData.sellStar;
        }
    }

	/// <summary>
	/// Per-attribute maximum star growth from config; any type outside the five point attributes
	/// gives 0.
	/// </summary>
	public int GetMaxGrowStar(WinAttributeType _type)
	{
        switch (_type)
        {
            case WinAttributeType.tilipoint:
                return mPartnerData.maxtilipointgrow;
            case WinAttributeType.liliangpoint:
                return mPartnerData.maxliliangpointgrow;
            case WinAttributeType.sudupoint:
                return mPartnerData.maxsudupointgrow;
            case WinAttributeType.jinshengpoint:
                return mPartnerData.maxjinshengpointgrow;
            case WinAttributeType.lingqiaopoint:
                return mPartnerData.maxlingqiaopointgrow;
        }
        return 0;
	}
	
	/// <summary>
	/// Counterpart of GetMaxGrowStar with the config minimums; 0 for non-point attributes.
	/// </summary>
	public int GetMinGrowStar(WinAttributeType _type)
	{
        switch (_type)
        {
            case WinAttributeType.tilipoint:
                return mPartnerData.mintilipointgrow;
            case WinAttributeType.liliangpoint:
                return mPartnerData.minliliangpointgrow;
            case WinAttributeType.sudupoint:
                return mPartnerData.minsudupointgrow;
            case WinAttributeType.jinshengpoint:
                return mPartnerData.minjinshengpointgrow;
            case WinAttributeType.lingqiaopoint:
                return mPartnerData.minlingqiaopointgrow;
        }
        return 0;
		
	}
    /// <summary>
    /// Acts only when SetAttributeValue reports true. UpdateAttribute runs only when _update is
    /// set, so batch callers pass false and recompute once. The event passes 0 as the previous
    /// value, not the old point value.
    /// </summary>
    public void SetPoint(WinAttributeType _attri, int _value, bool _update = false)
	{
        if(mPartnerPointSet.SetAttributeValue(_attri, _value))
        {
            if(_update)
            {
                UpdateAttribute();
            }
            if(actionAttributeChange != null)
            {
                actionAttributeChange(_attri,0,_value);
            }
			
        }
	}
    public int GetPoint(WinAttributeType _attri)
	{
		return mPartnerPointSet.GetAttributeValue(_attri);
	}
	/// <summary>
	/// The master partner takes the recommendation id from its career data, other partners from
	/// PartnerData. If the career is missing, the lookup uses id 0.
	/// </summary>
	public RecommendPointData GetRecommendPointData()
	{
		int recommendPoint = 0;
		if(this.isMasterPartner)
		{
            CareerData cd = GetCareerData();
            if(cd != null)
            {
				recommendPoint = cd.recommendPointID;
            } 
		}
		else
		{
			recommendPoint = mPartnerData.recommendPointID;
		}
		return LoaderManager.Instance.GetConfigData<RecommendPointData>(recommendPoint);
	}
    /// <summary>
    /// Master partners use a flat WinFormula.AttributeRate. Others add growth value, crystal bonus
    /// times crystal count, and crystalPoint, for example 1200 + 20×3 + 5 = 1265. Returns 0 when
    /// the growth id has no config.
    /// </summary>
    public int sumGrow
    {
        get
        {
            if(this.isMasterPartner)
            {
                return WinFormula.AttributeRate;
            }
            PartnerGrowthData pgrowdata = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(baseGrowth);
            if (pgrowdata == null)
            {
                return 0;
            }
            return pgrowdata.value + GameParamData.Instance.crystalBonusGrowth * crystalNum + crystalPoint;
        }
    }
	
    /// <summary>
    /// Cap compared against sumGrow by isMaxCrystal; 0 when the career config is missing.
    /// </summary>
    public int maxGrow
    {
		get
		{
            CareerData cData = GetCareerData();
            if(cData == null)
            {
                return 0;
            }
			return cData.bonusGrowthServer + mPartnerData.maxBaseGrowth;
		}
    }
	
	public int maxBaseGrowth
	{
		get
		{
			return mPartnerData.maxBaseGrowth;
		}
	}

	/// <summary>
	/// Same as the non-master sumGrow formula but for any growth id and without crystalPoint; it
	/// also skips the master-partner branch.
	/// </summary>
	public int GetGrowByBaseGrowth(int _baseGrowthID)
	{
		PartnerGrowthData pgrowdata = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(_baseGrowthID);
		if(pgrowdata == null)
		{
			return 0;
		}
		return pgrowdata.value + GameParamData.Instance.crystalBonusGrowth * crystalNum;
	}

	public int baseGrowthPool
	{
		get
		{
			return mPartnerData.baseGrowthPool;
		}
	}

	/// <summary>
	/// Builds a new ItemInfo on every call with the config count, or null when no transform item is
	/// configured.
	/// </summary>
	public ItemInfo washItem
	{
		get
		{
			if(mPartnerData.transformItem == 0)
			{
				return null;
			}
			ItemInfo result = ItemInfo.NewItemInfo(mPartnerData.transformItem,0);
			result.count = mPartnerData.transformItemNum;
			return result;
		}
	}

	public int intimacyLevel
	{
		get
		{
			if(mIntimacyData == null)
			{
				return 0;
			}
			return mIntimacyData.id;
		}
	}
	/// <summary>
	/// Walks IntimacyData in list order and keeps the last entry whose value does not exceed
	/// intimacy, stopping at the first larger one; the list is assumed ascending. With thresholds
	/// 0, 100, 300 and intimacy 150 it picks the second entry. If the first threshold is already
	/// above intimacy, the result is null and intimacyLevel is 0.
	/// </summary>
	protected void ReSetIntimacyLevel( bool _refresh = true)
	{
		IntimacyData data = null;
		List<IntimacyData> list = LoaderManager.Instance.GetAllConfigData<IntimacyData>();
		for(int i = 0;i < list.Count;i++)
		{
			if(list[i].value > intimacy)
			{
				break;
			}
			data = list[i];
		
		}
		if(mIntimacyData != data)
		{
			mIntimacyData = data;
			// On refresh, each soul skill level follows the new level (1 if the data is null),
			// then attributes are recomputed; UpdatePartnerInfo passes false and recomputes
			// itself.
			if(_refresh)
			{
				foreach(KeyValuePair<long,SkillInfo> pair in mDicSkillInfo)
				{
					if(pair.Value.petSkillType == PetSkillType.soul)
					{
						pair.Value.level = mIntimacyData != null ? mIntimacyData.id : 1;
					}
				}
				UpdateAttribute();
			}
		}
		
	}
	/// <summary>
	/// The level is recomputed before the event fires, so listeners already see the new
	/// intimacyLevel.
	/// </summary>
	public int intimacy
	{
		get
		{
			return mIntimacy;
		}
		set
		{
			if(mIntimacy != value)
			{
				int preValue = mIntimacy;
				mIntimacy = value;
				ReSetIntimacyLevel();
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.intimacy,preValue,mIntimacy);
				}
			}
		}
	}
	/// <summary>
	/// Max is detected by the absence of an IntimacyData with id intimacyLevel + 1, so ids are
	/// expected to be consecutive.
	/// </summary>
	public bool isMaxIntimacy()
	{
		IntimacyData data = LoaderManager.Instance.GetConfigData<IntimacyData>(intimacyLevel + 1);
		return data == null;
	}

	/// <summary>
	/// The config list holds a base attribute-set id and a per-level attribute-set id. At level 3
	/// the result is base + 3 × per-level step; it stays empty when fewer than two ids are
	/// configured.
	/// </summary>
	public WinAttributeSet GetIntimacyAttribute()
	{
		WinAttributeSet set = new WinAttributeSet();
		List<int> list = Utils.GetIntListByComma(mPartnerData.IntimacyAttribute);
		if(list.Count >= 2)
		{
			set = GameUtils.GetWinAttributeSet(list[0])
				+ GameUtils.GetWinAttributeSet(list[1]) * intimacyLevel;
		}
		return set;
	}
	/// <summary>
	/// Same formula one level ahead, for previewing the next intimacy level.
	/// </summary>
	public WinAttributeSet GetNextIntimacyAttribute()
	{
		WinAttributeSet set = new WinAttributeSet();
		List<int> list = Utils.GetIntListByComma(mPartnerData.IntimacyAttribute);
		if(list.Count >= 2)
		{
			set = GameUtils.GetWinAttributeSet(list[0]) + GameUtils.GetWinAttributeSet(list[1]) * (intimacyLevel + 1);
		}
		return set;
	}
	/// <summary>
	/// Unlike baseGrowth, a change here also recomputes attributes, because crystal count feeds
	/// sumGrow.
	/// </summary>
	public int crystalNum
	{
		get
		{
			return mCrystalNum;
		}
		set
		{
			if(mCrystalNum != value)
			{
				int preValue = mCrystalNum;
				mCrystalNum = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.crystalnum,preValue,mCrystalNum);
				}
				UpdateAttribute();
			}
		}
	}
	public int crystalPoint
	{
		get
		{
			return mCrystalPoint;
		}
		set
		{
			if(mCrystalPoint != value)
			{
				int preValue = mCrystalPoint;
				mCrystalPoint = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.crystal_point,preValue,mCrystalPoint);
				}
				UpdateAttribute();
			}
		}
	}
	public int maxCrystalNum
	{
		get
		{
            return mCareerData.crystalNum;
		}
	}
	/// <summary>
	/// Compares current total growth with the career-plus-config cap.
	/// </summary>
	public bool isMaxCrystal
	{
		get
		{
			return sumGrow >= maxGrow;
		}
	}
	/// <summary>
	/// Fires the event but does not recompute attributes, even though sumGrow depends on it.
	/// </summary>
	public int baseGrowth
	{
		get
		{
			return mBaseGrowth;
		}
		set
		{
			if(mBaseGrowth != value)
			{
				int preValue = mBaseGrowth;
				mBaseGrowth = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.basegrowth,preValue,mBaseGrowth);
				}
			}
		}
	}
	/// <summary>
	/// Stores the packed value only; no event fires and mDicTmpGrowStar is not refreshed, so call
	/// SetTmpGrowStar when the unpacked values must change.
	/// </summary>
	public long tmpStarGrow
	{
		get
		{
			return mTmpStarGrow;
		}
		set
		{
			if(mTmpStarGrow != value)
			{
				mTmpStarGrow = value;
				
			}
		}
	}

	/// <summary>
	/// Unpacks two decimal digits per point attribute, lowest first: 30201 gives 1, 2, 3 and then 0
	/// for the remaining types. Digits beyond the last point attribute are ignored. The change
	/// event fires even if the values are unchanged.
	/// </summary>
	public void SetTmpGrowStar(long _val)
    {
        mDicTmpGrowStar.Clear();
        foreach (WinAttributeType type in WinUtils.pointAttribute)
        {
            long val = _val % 100;
            mDicTmpGrowStar[type] = (int)val;
            _val = _val / 100;
        }
        if (actionTempStarGrowChange != null)
        {
            actionTempStarGrowChange();
        }
	}

	public int OtherPlayerViewCombat
	{
		get
		{
			return mOtherPlayerViewCombat;
		}
		set
		{
			mOtherPlayerViewCombat = value;
		}
	}

	public bool IsOtherPlayerPartner
	{
		get
		{
			return isOtherPlayerPartner;
		}
		set
		{
			isOtherPlayerPartner = value;
		}
	}
	
	/// <summary>
	/// Missing types read as 0.
	/// </summary>
	public int GetTmpGrowStar(WinAttributeType _type)
	{
        int val = 0;
        if(mDicTmpGrowStar.TryGetValue(_type,out val))
        {
            return val;
        }
        return 0;
	}
	public string ShowCdGrowStar()
    {
        return mPartnerData.growValue;
    }

	/// <summary>
	/// Previews combat value with the temporary base growth and temporary stars applied to the
	/// current points. GetGrowByBaseGrowth leaves out crystalPoint.
	/// </summary>
	public int GetTmpCombatValue()
	{
		int grow = GetGrowByBaseGrowth (mTmpBaseGrow);
		WinAttributeSet set = TryCalculaAttributeSet (grow,mDicTmpGrowStar);
		return WinFormula.GetCombatValue (set);
	}

    /// <summary>
    /// Unlike sumGrow, the non-master branch adds the career bonusGrowth and leaves out
    /// crystalPoint.
    /// </summary>
    public int tmpBaseGrow
    {
        get
        {
            if (this.isMasterPartner)
            {
                return WinFormula.AttributeRate;
            }
            else
            {
                PartnerGrowthData pdata = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(mTmpBaseGrow);
                if (pdata == null)
                {
                    return 0;
                }
                return pdata.value + GameParamData.Instance.crystalBonusGrowth * crystalNum + mCareerData.bonusGrowth;
            }
        }
    }

    public bool hasTempStarGrow
    {
		get
		{
			return tmpStarGrow > 0;
		}
    }
	public int petsoulSkillCount
	{
		get
		{
			return mPetsoulSkillCount;
		}
		set
		{
			if(mPetsoulSkillCount != value)
			{
				int preValue = mPetsoulSkillCount;
				mPetsoulSkillCount = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.petsoulskillcount,preValue,mPetsoulSkillCount);
				}
			}
		}
	}

	/// <summary>
	/// The setter also overwrites mPetsoulSkillCount directly, without raising the
	/// petsoulskillcount event.
	/// </summary>
	public int tameCount
	{
		get
		{
			return mTameCount;
		}
		set
		{
			if(mTameCount != value)
			{
				//增长研兽符后petsoulcount没变但是也需要增长技能栏
				int preValue = mTameCount;
				mTameCount = value;
				mPetsoulSkillCount = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.tamecount,preValue,mTameCount);
				}
			}
		}
	}
	/// <summary>
	/// Besides the event, a change also makes MyTeamInfo rebuild its tame partner list.
	/// </summary>
	public int tameTime{
		get
		{
			return mTameTime;
		}
		set
		{
			if(mTameTime != value)
			{
				int preValue = mTameTime;
				mTameTime = value;
				if(actionAttributeChange != null)
				{
					actionAttributeChange(WinAttributeType.tametime,preValue,mTameTime);
				}
                MyTeamInfo.Instance.UpdateTamePartnerList();
			}
		}
	}
	
	/// <summary>
	/// Config limit minus used count; goes negative if mTameCount exceeds the limit.
	/// </summary>
	public int leftTameCount
	{
		get
		{
			return GameParamData.Instance.tameCount - mTameCount;
		}
	}
	public int unlockTime
	{
		get
		{
			return mUnlockTime;
		}
		set
		{
			if(mUnlockTime != value)
			{
				mUnlockTime = value;
				
			}
		}
	}
	/// <summary>
	/// A negative unlockTime or missing rarity data gives notSell. An unlock time still ahead of
	/// GameTime.CurrentTime gives timeSell. Once it has passed, the result is canSell if the rarity
	/// allows selling or HasMallSkill is true, otherwise notSell.
	/// </summary>
	public ItemLockType LockType()
	{
		PartnerRareData partnerdata = LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
		if(unlockTime >= 0 && partnerdata != null )
		{
			if(unlockTime - GameTime.CurrentTime <= 0)
			{
				if(partnerdata.canSell > 0 || HasMallSkill)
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

	/// <summary>
	/// Same unpacking as SetTmpGrowStar, but into a new dictionary read from tmpStarGrow, leaving
	/// mDicTmpGrowStar untouched.
	/// </summary>
	public Dictionary<WinAttributeType,int> GetTempStarGrow()
	{
		Dictionary<WinAttributeType,int> dic = new Dictionary<WinAttributeType, int>();
		long starGrow = tmpStarGrow;
		foreach(WinAttributeType type in WinUtils.pointAttribute)
		{
            long val = starGrow % 100;
            dic[type] = (int)val;
            starGrow = starGrow / 100;
		}
		return dic;
	}
	/// <summary>
	/// The before-snapshot is taken only when a listener exists, then attributes are cleared and
	/// rebuilt before the base totals run, so the listener sees the previous and new final sets.
	/// </summary>
	protected override void OnUpdateAttribute()
	{
        if (actionUpdateAttribute != null)
        {
            mTempAttributeSet.SetAttributeSet(finalAttributeSet);
        }
        ClearAllAttributeSet(mDicAttribute);
        CalculaAttribute(sumGrow, mDicGrowStar, mPartnerPointSet, mDicAttribute, finalAttributeSet);
        base.OnUpdateAttribute();
        if (actionUpdateAttribute != null)
        {
            actionUpdateAttribute(mTempAttributeSet, finalAttributeSet);
        }
	}

    /// <summary>
    /// Fills _dic from attribute data, points, growth, star growth, skills, equipment and bonuses;
    /// the totals are produced later by the caller. Each main attribute's point contribution is
    /// computed with integer truncation at every step.
    /// </summary>
    protected void CalculaAttribute(long _sumgrow,Dictionary<WinAttributeType,int> _stargrow, WinAttributeSet _point, Dictionary<WinInfoAttribute, WinAttributeSet> _dic, WinAttributeSet _set)
    {
        AddAttributeSet(_dic, WinInfoAttribute.normal, mAttributeData);
        foreach (WinAttributeType winType in WinUtils.mainAttribute)
        {
            Int64 val = 0;
            Dictionary<WinAttributeType, int> dicparam = WinFormula.GetDicParam(isMasterPartner, winType);
            if (dicparam != null)
            {
                foreach (KeyValuePair<WinAttributeType, int> pair in dicparam)
                {
                    // Each term is divided by the rate twice and truncated before summing. With a
                    // rate of 100, 50 points and a parameter of 300 give 50×300/100/100 = 1 (1.5
                    // truncated).
                    val += (Int64)_point.GetAttributeValue(pair.Key) * (Int64)pair.Value / WinFormula.AttributeRate / WinFormula.AttributeRate;
                }
                // Scales the point sum by total growth relative to the rate.
                val = val * _sumgrow / WinFormula.AttributeRate;
                if (!isMasterPartner)
                {
                    Dictionary<WinAttributeType, int> starParam = WinFormula.GetPartnerStarDicParam(winType);
                    foreach (KeyValuePair<WinAttributeType, int> pair in starParam)
                    {
                        int starval = 0;
                        _stargrow.TryGetValue(pair.Key, out starval);
                        // Non-master partners apply one multiplicative factor per star parameter:
                        // (rate + stars × param) / rate, truncated after each factor.
                        val = val * (WinFormula.AttributeRate + (Int64)starval * pair.Value) / WinFormula.AttributeRate;
                    }
                }
            }

            AddAttributeValue(_dic, WinInfoAttribute.normal, winType, (int)val);
        }

        // The master partner adds every enabled passive skill. Other partners add enabled passive
        // non-soul skills, and add soul skills of soul type whether or not they are enabled.
        foreach (SkillInfo skill in mDicSkillInfo.Values)
        {
            if (isMasterPartner)
            {
                if (skill != null && skill.isOn && skill.type == SkillType.passive)
                {
                    AddAttributeSet(_dic, WinInfoAttribute.add, skill.passiveAttribute);
                }
            }
            else
            {
                if (skill != null && skill.type == SkillType.passive && skill.petSkillType != PetSkillType.soul && skill.isOn)
                {
                    AddAttributeSet(_dic, WinInfoAttribute.add, skill.passiveAttribute);
                }
                if (skill != null && skill.type == SkillType.soul && skill.petSkillType == PetSkillType.soul)
                {
                    AddAttributeSet(_dic, WinInfoAttribute.add, skill.passiveAttribute);
                }
            }

		}
		// Only equipment that passes CanUse contributes, and a copy of its summed set is added.
		foreach(EquipInfo ei in mDicEquip.Values)
		{
			if(ei != null && ei.CanUse())
			{
				WinAttributeSet set = new WinAttributeSet(ei.sumAttributeSet);
				AddAttributeSet(_dic,WinInfoAttribute.add,set);
			}
		}

        // Mount, title and petCard bonuses are added only when this master partner belongs to the
        // local player's team.
        if (isMasterPartner)
        {
            if (this.teamInfo == MyTeamInfo.Instance)
            {
                if (teamInfo.mountID != 0)
                {
                    MountInfo mInfo = MountManager.Instance.FindMountInfoByConfigID(teamInfo.mountID);
                    if (mInfo != null)
                    {
                        AddAttributeSet(_dic, WinInfoAttribute.add, mInfo.sumAttributeSet);
                    }
                    else
                    {
                        Debuger.LogError("can not find the mountid = " + teamInfo.mountID);
                    }
                }
                List<TitleInfo> tlist = teamInfo.GetShowTitleList();
                foreach (TitleInfo tinfo in tlist)
                {
                    AddAttributeSet(_dic, WinInfoAttribute.add, tinfo.GetWinAttributeSet());
                }
                if (MyTeamInfo.Instance.petCard != 0)
                {
                    MasterWuXingData wuxingdata = LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
                    if (wuxingdata != null)
                    {
                        WinAttributeSet wset = GameUtils.GetWinAttributeSet(wuxingdata.attributeid);
                        AddAttributeSet(_dic, WinInfoAttribute.add, wset);
                    }
                }
            }
        }
        else
        {
            // Non-master partners add the intimacy bonus, using the same formula as
            // GetIntimacyAttribute, but only while some intimacy level is reached.
            if (mIntimacyData != null)
            {
                List<int> list = Utils.GetIntListByComma(mPartnerData.IntimacyAttribute);
                if (list.Count >= 2)
                {
                    WinAttributeSet set = GameUtils.GetWinAttributeSet(list[0]) + GameUtils.GetWinAttributeSet(list[1]) * intimacyLevel;
                    AddAttributeSet(_dic, WinInfoAttribute.add, set);
                }
            }
        }
    }
    /// <summary>
    /// Previews extra points: builds a point set from the current points plus the extras (only for
    /// types already in mPartnerPointSet), runs the full calculation on fresh dictionaries and
    /// returns per-main-attribute deltas; a preview value of 530 against a current 500 yields 30.
    /// </summary>
    public WinAttributeSet TryCalculaAttributeSet(Dictionary<WinAttributeType, int> _addpoint)
    {
        WinAttributeSet pointSet = new WinAttributeSet();
        foreach(var pair in mPartnerPointSet)
        {
            int val = 0;
            _addpoint.TryGetValue(pair.Key, out val);
            pointSet.SetAttributeValue(pair.Key, pair.Value + val);
        }
        Dictionary<WinInfoAttribute, WinAttributeSet> dicAttrset = new Dictionary<WinInfoAttribute, WinAttributeSet>();
        // Every WinInfoAttribute key gets an empty set so CalculaAttribute and the totals can add
        // to any bucket.
        var cards = Enum.GetValues(typeof(WinInfoAttribute));
        foreach (WinInfoAttribute word in cards)
        {
            dicAttrset.Add(word, new WinAttributeSet());
        }
        WinAttributeSet finalSet = new WinAttributeSet();
        CalculaAttribute(sumGrow, mDicGrowStar, pointSet, dicAttrset, finalSet);
        TryCalculationSumAttribute(dicAttrset, finalSet);

        WinAttributeSet resultSet = new WinAttributeSet();
        foreach (WinAttributeType winType in WinUtils.mainAttribute)
        {
            int val = finalSet.GetAttributeValue(winType);
            int oriVal = GetValue(winType);
            resultSet.SetAttributeValue(winType, val - oriVal);
        }
        return resultSet;
    }
    /// <summary>
    /// Returns the absolute final set for the given growth and star values with the current points,
    /// leaving the live attribute state untouched.
    /// </summary>
    public WinAttributeSet TryCalculaAttributeSet(int _grow, Dictionary<WinAttributeType, int> _stargrow)
    {
        Dictionary<WinInfoAttribute, WinAttributeSet> dicAttrset = new Dictionary<WinInfoAttribute, WinAttributeSet>();
        var cards = Enum.GetValues(typeof(WinInfoAttribute));
        foreach (WinInfoAttribute word in cards)
        {
            dicAttrset.Add(word, new WinAttributeSet());
        }
        WinAttributeSet finalSet = new WinAttributeSet();
        CalculaAttribute(_grow, _stargrow, mPartnerPointSet, dicAttrset, finalSet);
        TryCalculationSumAttribute(dicAttrset, finalSet);
        return finalSet;
    }
	/// <summary>
	/// Stores the equipment (null empties the slot). Events, attribute recomputation and
	/// master-partner visual updates happen only when _update is true.
	/// </summary>
	public void SetEquip(EquipType _type,EquipInfo _equip,bool _update = true)
	{
		EquipInfo oldEquip = null;
		if(mDicEquip.TryGetValue(_type,out oldEquip))
		{
			mDicEquip[_type] = _equip;
		}
		else
		{
			mDicEquip.Add(_type,_equip);
		}
		if(_update)
		{
            if (actionEquipChange != null)
            {
                actionEquipChange(_type, oldEquip, _equip);
            }
			UpdateAttribute();
			if(isMasterPartner)
			{
				if(_type == EquipType.weapon)
				{
					// Removing the weapon restores the config weapon and clears the weapon effect;
					// equipping applies the new weapon's data and strengthen level.
					if(_equip == null)
					{
						ReSetWeaponData(mPartnerData.weaponID);
						weaponEffectID = 0;
					}
					else
					{
						ReSetWeaponData(_equip.weaponID);
						ReSetWeaponStrengthenLevel(_equip.strengthenLevel);
					}
				}
				else if(_type == EquipType.headdress)
				{
					if(_equip == null)
					{
						ReSetHeadWearData(0);
					}
					else
					{
						ReSetHeadWearData(_equip.headWearId);
					}
				}
                else if (_type == EquipType.shield)
                {
                    if (_equip == null)
                    {
                        ReSetShieldidData(0);
                    }
                    else
                    {
                        // The shield visual is keyed by the equipment's weaponID.
                        ReSetShieldidData(_equip.weaponID);
                    }
                }

			}
		}
	}

	/// <summary>
	/// Checks in order: career exists, has a next step (needlevel 0 means none), level reached,
	/// career task finished, enough gold (may show a notice when _shownotice is set), and every
	/// required bag item count met.
	/// </summary>
	public bool MasterCanCareerUp(bool _shownotice)
	{
		CareerData cData = LoaderManager.Instance.GetConfigData<CareerData>(careerID);
		if(cData == null)
		{
			Debug.LogError("Cannot find careerID: " + careerID);
			return false;
		}
		if(cData.needlevel == 0)
		{
			return false;
		}
		if(cData.needlevel > level)
		{
			return false;
		}
		if(!MyTeamInfo.Instance.hasFinishCareerTask)
		{
			return false;
		}
		if(!GameUtils.hasEnoughMoney(ShopCostType.gold,cData.gold,_shownotice))
		{
			return false;
		}
		Dictionary<int,int> dic = Utils.GetIntDic(cData.needItem,';',',');
		foreach(KeyValuePair<int,int> pair in dic)
		{
			int count = BagManager.Instance.GetItemCountByConfigID(pair.Key,Place.BAG);
			if(pair.Value > count)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Returns null both for a slot never set and for one set to null.
	/// </summary>
	public EquipInfo GetEqip(EquipType _type)
	{
		EquipInfo result = null;
		if(mDicEquip.TryGetValue(_type,out result))
		{
			return result;
		}
		return null;
	}
	/// <summary>
	/// The master partner follows its team's wuXing when a team is attached; otherwise the config
	/// value is used.
	/// </summary>
	public override int wuXingID
	{
		get
		{
            if (isMasterPartner && mTeamInfo != null)
            {
                return mTeamInfo.wuXing;
            }
            else
            {
                return mPartnerData.wuxingID;
            }
		}
	}

	/// <summary>
	/// Clears the click flags so the hint markers can show again, recomputes attributes, sets the
	/// next maxExp from the level table (master and partner use different columns), and copies the
	/// level to the team for the master partner.
	/// </summary>
	protected override void OnLevelUp()
	{
        clickAttrFlag = false;
        clickIconFlag = false;
        clickSkillFlag = false;
		UpdateAttribute();
		LevelUpData ldata = LoaderManager.Instance.GetConfigData<LevelUpData>(level);
		if(ldata != null)
		{
			if(isMasterPartner)
			{
				maxExp = ldata.exp;
			}
			else
			{
				maxExp = ldata.PartnerLevelUpExp;
			}
		}
		else
		{
			Debuger.LogError("can not Find the levelupdata id = " + level);
		}
		if(mTeamInfo != null &&mTeamInfo.id * GameUtils.masterPartnerIDParam == this.id)
		{
			mTeamInfo.level = this.level;
		}
	}
	protected override void OnExpChange()
	{
	}

	public bool HasLevelUpThings
	{
		get
		{
			return false;
		}
	}
	/// <summary>
	/// For example configID 5 is a master partner and 1005 is not.
	/// </summary>
	public bool isMasterPartner
	{
		get
		{
			return configID < 100;
		}
	}
    /// <summary>
    /// A rare pet always qualifies; otherwise the first assist skill must match the config mall
    /// skill id. No assist skill means false.
    /// </summary>
    public bool HasMallSkill
    {
		
        get
        {

            if(this.isRarePet)
            {
                return true;
            }
            if(GetAssistantSkillInfo() == null)
            {
                return false;
            }
            if(GetAssistantSkillInfo().configID == this.mPartnerData.mallSkillId)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Mall skill alone suffices; otherwise the growth value must reach sellStar, and a missing
    /// growth config gives false.
    /// </summary>
    public bool isSellGrowth
    {
        get
        {
            if(HasMallSkill)
            {
                return true;
            }
            PartnerGrowthData pgrowdata = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(baseGrowth);
            if (pgrowdata != null )
            {
                return pgrowdata.value >= sellStar;
            }
            return false;
        }
        
    }
    public bool canMall()
    {
        return !isMasterPartner && isRare && isSellGrowth;
    }
	/// <summary>
	/// With no level data, int.MaxValue is returned, so no cap applies.
	/// </summary>
	public int equipUpLevelLimit
	{
		get
		{
			LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData>(level);
			if(data != null)
			{
				return data.equipLevel;
			}
			return int.MaxValue;
		}
	}
	public int canGrapLevel
	{
		get
		{
			return mPartnerData.canGrapLevel;
		}
	}
    public string showLevel
    {
        get
        {
            return GameUtils.GetPartnerShowLevel(careerID, level);
        }
    }
    public int showValue
    {
        get
        {
            return mPartnerData.showValue;
        }
    }
    /// <summary>
    /// Subtracts the levelReduce of the career whose id is one below the current career; for
    /// example level 85 with a levelReduce of 60 shows 25. If either career is missing, the raw
    /// level is returned.
    /// </summary>
    public int showTownLevel
    {
        get
        {
            CareerData ccData =  LoaderManager.Instance.GetConfigData<CareerData>(careerID);
            if (ccData == null)
            {
                return level;
            }

            CareerData cData = LoaderManager.Instance.GetConfigData<CareerData>(ccData.id - 1);
            if (cData == null)
            {
                return level;
            }
			return level - cData.levelReduce;
        }
    }
    /// <summary>
    /// Same calculation as showTownLevel, but the current career comes from GetCareerData.
    /// </summary>
    public int townLevel
    {
        get
        {
            CareerData ccData = GetCareerData();
            if (ccData == null)
            {
                return level;
            }
            
            CareerData cData = LoaderManager.Instance.GetConfigData<CareerData>(ccData.id - 1);
            if (cData == null)
            {
                return level;
            }
			
            int count = level - cData.levelReduce;
            return count;
        }
    }

    public int QulityCount
    {
		get
		{
            CareerData ccData = GetCareerData();
            if(ccData != null)
            {
                return ccData.qualityCount;
            }
            return 0;
		}
	}
    /// <summary>
    /// Sums the combat value of all equipped items, including those that fail CanUse, which
    /// CalculaAttribute skips.
    /// </summary>
    public int GetEquipCombatValue()
	{
		int result = 0;
		foreach(EquipInfo ei in mDicEquip.Values)
		{
			if(ei != null)
			{
				result += ei.combatValue;
			}
		}
		return result;
	}
    public int challengeNpc
    {
        get
        {
            return mPartnerData.challengeNpc;
        }
    }
    public int grapLevel
    {
		get
		{
			return mPartnerData.graplevel;
		}
    }

	/// <summary>
	/// Adds the mpValue of every current special entry, across all equipment, that targets the
	/// given skill id.
	/// </summary>
	public override int GetCostMpRate(int _skillid)
	{
		int result = 0;
		foreach(EquipInfo ei in mDicEquip.Values)
		{
			if(ei == null)
			{
				continue;
			}
			List<EquipSpecialInfo> infoList = ei.GetSpecialInfoList(EquipInfo.SpecialAttriType.now);
			foreach(EquipSpecialInfo info in infoList)
			{
				if(info.skillID == _skillid)
				{
					result += info.mpValue; 
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Buy needs a mall page, challenge needs a challenge NPC and a master level of at least
	/// canGrapLevel, and get needs a handbook acquisition type; any other place is false.
	/// </summary>
	public bool IsVaildPlace(PartnerGetPlace _place)
	{
		switch (_place)
        {
            case PartnerGetPlace.buy:
                return mallPage > 0;
			case PartnerGetPlace.challenge:
				int masterlevel = MyTeamInfo.Instance.masterPartner.level;
				return challengeNpc > 0 && masterlevel >= canGrapLevel;
			case PartnerGetPlace.get:
				return HandBookCanGet() != PetGetType.none ;
        }
		return false;
	}
    public int combinId
    {
        get
        {
            return mPartnerData.combin;
        }
    }
    public int mallPage
    {
        get
        {
            return mPartnerData.mallPage;
        }
    }


    public int mallPageSubType
    {
		get
		{
			return mPartnerData.mallPageSubType;
		}
    }
    public int initTradePrice
    {
        get
        {
            return mPartnerData.initTradePrice;
        }
    }
    /// <summary>
    /// Only the first skill in GetAllSkillList is tested for level-up, and the flag hides once
    /// clickSkillFlag is set.
    /// </summary>
    public bool canShowSkillFlag()
    {
        if(MyTeamInfo.Instance.level < GameParamData.Instance.showMarkLevel)
        {
            return false;
        }
        List<SkillInfo> list = GetAllSkillList();
        if(list.Count >0 && SkillManager.Instance.canLevelUp(list[0], this))
        {
            if(!clickSkillFlag)
            {
                return true;
            }
        }
       
        return false;
    }
	public bool canShowAttrFlag()
    {
        if(MyTeamInfo.Instance.level < GameParamData.Instance.showMarkLevel)
        {
            return false;
        }
        // Integer division means at least one full pointBase of free points is needed; fewer free
        // points than pointBase give 0 and no flag.
        if (freeePoint / GameUtils.pointBase > 0 && !clickAttrFlag)
        {
            return true;
        }
        return false;
    }

    public bool canShowIconFlag()
    {
        if(MyTeamInfo.Instance.level < GameParamData.Instance.showMarkLevel)
        {
            return false;
        }
        // The master branch checks career-up on MyTeamInfo's master partner rather than on this
        // instance.
        if(isMasterPartner)
        {
            if(canShowSkillFlag() || canShowAttrFlag() || MyTeamInfo.Instance.masterPartner.MasterCanCareerUp(false))
            {
                return true;
            }
        }
        else
        {
            if(canShowSkillFlag())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Zero-based: rare 3 gives 2, and both rare 1 and rare 0 give 0.
    /// </summary>
    public int quality
    {
		get
		{
            if(mPartnerData.rare > 0)
            {
                return mPartnerData.rare -1;
            }
			return 0;
		}
    }
	/// <summary>
	/// Localized rarity name colored by quality; empty when no rarity data exists.
	/// </summary>
	public string qualitylevel
	{
		get
		{
			PartnerRareData rdata =  LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
			if(rdata != null)
			{
				return GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(rdata.typeLid),quality);
			}
			return string.Empty;
		}
	}
    public int taskPrice
    {
        get
        {
            return mPartnerData.taskPrice;
        }
    }
	public PartnerRareData GetPartnerRareData()
	{
		return LoaderManager.Instance.GetConfigData<PartnerRareData>(quality+1);
	}
	public string qualityIcon
	{
		get
		{
            PartnerRareData rdata = GetPartnerRareData();
			if(rdata != null)
			{
				return rdata.icon;
			}
			return string.Empty;
		}
	}
    public int itemId
    {
        get
        {
            return mPartnerData.itemId;
        }
    }
    /// <summary>
    /// Casts the config field directly to the enum.
    /// </summary>
    public PetGetType HandBookCanGet()
    {
        return (PetGetType)mPartnerData.chongzhihuodong;
    }
    public string HandBookGetDes()
    {
        switch (HandBookCanGet())
        {
            case PetGetType.costGet:
                return LanguageManager.Instance.GetLanguage(4550,showValue);
            case PetGetType.petpk:
                return LanguageManager.Instance.GetLanguage(6116);
            default:
                return string.Empty;
        }
    }
    public int minMallPrice
    {
        get
        {
            return mPartnerData.minPrice;
        }
    }
    /// <summary>
    /// A config value of 0 means the partner is shown in the handbook.
    /// </summary>
    public bool HandBookCanShow
    {
        get
        {
            return mPartnerData.cansee == 0;
        }
    }

    public int GetPassiveSkillCount()
    {
        List<SkillInfo> list = GetAllSkillList();
        int count = 0;
        foreach(SkillInfo skill in list)
        {
            if(skill.type == SkillType.passive)
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Uses the master or partner carry limit from game parameters; reaching the limit counts as
    /// full.
    /// </summary>
    public bool hasMaxPassiveSkill()
    {
        int count = GetPassiveSkillCount();
        int maxcount = isMasterPartner ? GameParamData.Instance.masterCarryPassiveSkillCount : GameParamData.Instance.partnerCarryPassiveSkillCount;
		return count >= maxcount;
    }

    public int maxPassiveCount
    {
        get
        {
            int count = isMasterPartner ? GameParamData.Instance.masterCarryPassiveSkillCount : GameParamData.Instance.partnerCarryPassiveSkillCount;
            return count;
        }
    }

    /// <summary>
    /// The coefficient list is used only when it has more than five entries; it is indexed by
    /// quality, otherwise the result is 0.
    /// </summary>
    public int qualityCoeff
    {
        get
        {
            List<int> coeff = Utils.GetIntListByComma(GameParamData.Instance.qualityCoeff);
            if(coeff.Count > 5)
            {
                return coeff[quality];
            }
            return 0;
        }
    }
}
