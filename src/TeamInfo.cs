/*
 * Holds the client-side state of one player (a team) and that player's partners: identity, career,
 * level, equipment, guild, arena, team membership, a progress bar and team skills. Most scalar
 * values live in three dictionaries keyed by TeamAttribute (int, long and string). They are read
 * through the Get*Attribute methods, which return 0 or an empty string when unset, and written
 * through the Set*Attribute methods, which notify only when a value is new or changed. Each change
 * is routed through the protected On*AttributeChange hooks, which raise the public action
 * delegates unless mbAttributeChange is false. Partners sit in mDicPartner keyed by their long id.
 * AddPartner picks out the master partner by the key rule id * GameUtils.masterPartnerIDParam, and
 * the equipment setters forward their changes to that master partner.
 */
using UnityEngine;
using System;
using DraviLix;
using System.Collections;
using System.Collections.Generic;

public class TeamInfo
{
	public static int equipTeamSkillNum = 5;
	
	/// <summary>
	/// Raised by AddPartner with true and by RemovePartner with false, each time after mDicPartner
	/// has already changed.
	/// </summary>
	public Action<TeamInfo, bool>	actionPartnerListChange;
	/// <summary>
	/// Raised from OnTeamAttributeChange with (attribute, old, new) unless mbAttributeChange is
	/// false; it also carries career, level, team position and team state, which are kept outside
	/// mDicTeamAttribute.
	/// </summary>
	public Action<TeamAttribute, int, int>	actionTeamAttributeChange;
	/// <summary>
	/// Carries name and task progress from the string dictionary, plus guild name, used title and
	/// pet name, which are stored in their own fields.
	/// </summary>
	public Action<TeamAttribute, string, string>	actionTeamStringAttributeChange;
	/// <summary>
	/// Carries values from the long dictionary plus exp, maxExp and team id, which are stored in
	/// their own fields.
	/// </summary>
	public Action<TeamAttribute, long, long>	actionTeamLongAttributeChange;
	/// <summary>
	/// Raised by SetEquipTeamSkillList with the skill objects resolved from the equipped ids.
	/// </summary>
	public Action<List<TeamSkillInfo>>		actionEquipTeamSkillChange;
	/// <summary>
	/// Raised by UpdateTeamSkillInfo only for skills whose hasOpen is true.
	/// </summary>
	public Action<TeamSkillInfo>			actionTeamSkillInfoLevelUp;
	/// <summary>
	/// Raised by the position setter only when the value changes; SetPositionOnly never raises it.
	/// </summary>
	public Action<TeamInfo, Vector3>		actionPositionChange;
	/// <summary>
	/// StartProgressBar and OverProgressBar pass the bar type, then the total duration twice.
	/// </summary>
	public Action<int, float, float>		actionCDProceessChange;
	/// <summary>
	/// Raised on every assignment to guildJionList, even when the same list is assigned again.
	/// </summary>
	public Action<List<long>>				actionGuildJionListChange;
	/// <summary>
	/// SetPetDisbandQuery forwards the pet id, soul, gold and mall money from the server reply.
	/// </summary>
	public Action<long, int, int, int>		actionPetDisbandQuery;
	
	//---------------------
	public long		id;
	/// <summary>
	/// Cursor that GetOrderAssistPartner keeps across calls. It advances for positions below the
	/// last one and goes back to 0 at position 4.
	/// </summary>
	private int 	pIndex;
	
	/// <summary>
	/// Kept outside the string dictionary, so GetTeamStringAttribute(guild_name) does not see it; a
	/// "0" from the server is stored as empty.
	/// </summary>
	private string  mGuildName;
	
	/// <summary>
	/// Config id of the master partner. It is overwritten when AddPartner creates the master, and
	/// sexType reads it.
	/// </summary>
	public int partnerID;
	
	protected PartnerInfo mMasterPartner;
	
	/// <summary>
	/// Title ids parsed from mUseTitle with zeros removed; null when no title is used, so every
	/// reader checks for null first.
	/// </summary>
	protected List<int> mListEquipTitle;
	private string mUseTitle;
	
	private int mCareer;
	/// <summary>
	/// Config row loaded only by SetCareer. It is null when the id is not found, and then
	/// careerType gives 0, careerIcon gives null and careerName gives "??".
	/// </summary>
	private CareerData mCareerData;
	
	/// <summary>
	/// Reloaded each time level rises, before OnUpdateLevelUP runs.
	/// </summary>
	protected LevelUpData mLevelupdata;
	private int mLevel;
	private long mExp;
	private long mMaxExp;
	private int mTeamPos;
	
	protected TeamStateType mTeamState;
	
	protected string mPetName;
	
	public long offLineTime;
	
	//----------------------attribute INFO
	public int combatValue;
	private Vector3 mPosition = Vector3.zero;
	//---------------------team
	
	private long mTeamid;
	private long mHoliday_gift_time;
	private int		mcrCrown;
	private int		mcrCrownRank;
	
	//----------------------Progressbar
	private int mPlayerProgressType;
	/// <summary>
	/// Total duration passed to the last StartProgressBar.
	/// </summary>
	private float mProgressBarCD;
	/// <summary>
	/// Absolute deadline on the Time.realtimeSinceStartup clock, used by leftProgressTime.
	/// </summary>
	private float mProgressBarTempCD;
	
	/// <summary>
	/// Sorted ids of the equipped team skills. Each id must already be a key in mDicTeamSkill, or
	/// GetEquipTeamSkillList throws.
	/// </summary>
	protected List<int> mListEquipTeamSkill;
	/// <summary>
	/// Holds all partners, including the master, keyed by server id. partnerCount subtracts one for
	/// the master.
	/// </summary>
	protected Dictionary<long, PartnerInfo> mDicPartner = new Dictionary<long, PartnerInfo>();
	protected Dictionary<TeamAttribute, int> mDicTeamAttribute = new Dictionary<TeamAttribute, int>();
	protected Dictionary<TeamAttribute, long> mDicTeamLongAttribute = new Dictionary<TeamAttribute, long>();
	protected Dictionary<TeamAttribute, string> mDicTeamStringAttribute = new Dictionary<TeamAttribute, string>();
	
	protected List<long> mListGuildJion = new List<long>();

	
	//combat
	public WinInfo combatMaster;
	public WinInfo combatPartner;
	public List<WinInfo> assistPartners;
	
	/// <summary>
	/// Team skills keyed by team skill id. Entries are only added or updated by
	/// UpdateTeamSkillInfo.
	/// </summary>
	protected Dictionary<int, TeamSkillInfo> mDicTeamSkill = new Dictionary<int, TeamSkillInfo>();
	
	public PartnerInfo masterPartner
	{
		get { return mMasterPartner; }
		set { mMasterPartner = value; }
	}


	private string mNowIconUrl = "0";

	/// <summary>
	/// When false, values are still stored and hook side effects such as the mount refresh still
	/// run; only the action delegates are suppressed.
	/// </summary>
	public bool mbAttributeChange = true;

	/// <summary>
	/// Copies a guild member snapshot. The equipment setters refresh masterPartner if one exists.
	/// level only takes the value if it is higher than the current one, and SetCareer reloads the
	/// career data only when the career differs.
	/// </summary>
	public void UpdateTeamInfo(ServerGuildMember _sm)
	{
		id = _sm.id;
		name = _sm.name;
		SetTeamAttribute(TeamAttribute.guild_identity, _sm.identity);
		level = _sm.level;
		SetCareer(_sm.career);
		
		partnerID = _sm.partnerid;
		SetTeamAttribute(TeamAttribute.guild_contribution, _sm.contribution);
		SetTeamAttribute(TeamAttribute.guild_partInTime, _sm.partInTime);
		SetTeamStringAttribute(TeamAttribute.guild_taskprogress, _sm.taskprogress);
		
		
		offLineTime = _sm.offtime;
		
		clotheID = _sm.clotheID;
		weaponID = _sm.weaponID;
		
		headWearID = _sm.headWearID;
		shieldID = _sm.shieldID;
		weaponStrengthenLevel = _sm.weaponStrengthenLevel;
		
		SetTeamAttribute(TeamAttribute.daily_guild_contribution, _sm.daily_guild_contribution);
		
		SetTeamAttribute(TeamAttribute.country, _sm.country);
		SetTeamAttribute (TeamAttribute.language, _sm.language);
		
		//------------------------team
		teamid = _sm.teamid;
	}
	
	/// <summary>
	/// Fills in a brief profile and builds a fresh masterPartner with id 0. That partner is not
	/// added to mDicPartner, so GetPartnerInfo and the partner lists do not include it.
	/// </summary>
	public void UpdateTeamInfo(BriefViewPlayerAck msg)
	{
		id = msg.id;
		name = msg.name;
		level = msg.level;
		SetCareer(msg.career);
		
		partnerID = msg.partnerid;
		guildName = msg.guildName;
		
		masterPartner = PartnerInfo.NewPartnerInfo(partnerID, this, 0);
	}
	
	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public PartnerInfo GetPartnerInfo(long _id)
	{
		PartnerInfo pi = null;
		mDicPartner.TryGetValue(_id, out pi);
		return pi;
	}
	
	/// <summary>
	/// Compares partnerID, not configID, and returns the first match in dictionary enumeration
	/// order; FindPartnerByConfigId does the same.
	/// </summary>
	public PartnerInfo FindPartnerByConfig(int _partnerID)
	{
		foreach(PartnerInfo pinfo in mDicPartner.Values)
		{
			if(pinfo.partnerID == _partnerID)
				return pinfo;
		}
		return null;
	}
	
	/// <summary>
	/// Idempotent: for an existing id the partner is returned as it is, and no setup, events or
	/// _spet update are applied.
	/// </summary>
	public PartnerInfo AddPartner(long _id, int _partnerid, ServerPet _spet = null)
	{
		PartnerInfo pi = GetPartnerInfo(_id);
		if(pi == null)
		{
			pi = PartnerInfo.NewPartnerInfo(_partnerid, this, _id);
			pi.actionAttributeChange += OnPartnerAttributeChange;
			mDicPartner.Add(_id, pi);
			// The master key is derived from the player id; for player id 7 the key is 7 *
			// GameUtils.masterPartnerIDParam, and any other key is an ordinary partner.
			if(_id == (id * GameUtils.masterPartnerIDParam))
			{
				masterPartner = pi;
				// A clotheID of 0 leaves the partner's default model in place.
				if(clotheID != 0)
				{
					masterPartner.ReSetModelData(clotheID);
				}
				
				masterPartner.ReSetMountAni(mountID);
				
				partnerID = _partnerid;
			}
			else if(combatPartner == null)
			{
				// Only the first non-master partner added while combatPartner is null takes this
				// slot.
				combatPartner = pi;
			}
			
			// Level starts at 1, and UpdatePartnerInfo then overwrites it with server data when
			// _spet is given.
			pi.level = 1;
			if(_spet != null)
				pi.UpdatePartnerInfo(_spet);
			if(actionPartnerListChange != null)
				actionPartnerListChange(this, true);
			
			// Lets the multi-team town UI refresh after a new pet is added.
			if(MultiTeamManager.Instance.actionGetNewPetRefreshTeamTownUI != null)
			{
				MultiTeamManager.Instance.actionGetNewPetRefreshTeamTownUI();
			}
		}
		return pi;
	}
	
	/// <summary>
	/// Unsubscribes before removing so that a removed partner no longer calls back into this team.
	/// masterPartner and combatPartner keep their references.
	/// </summary>
	public bool RemovePartner(long _id)
	{
		PartnerInfo pinfo;
		if(mDicPartner.TryGetValue(_id, out pinfo))
		{
			pinfo.actionAttributeChange -= OnPartnerAttributeChange;
			mDicPartner.Remove(_id);
			if(actionPartnerListChange != null)
				actionPartnerListChange(this, false);
			return true;
		}
		return false;
	}
	
	public void SetPetDisbandQuery(DisbandQueryAck _msg)
	{
		if(actionPetDisbandQuery != null)
			actionPetDisbandQuery(_msg.petid, _msg.soul, _msg.gold, _msg.mallmoney);
	}

	/// <summary>
	/// Calls UpdatePartnerInfo even when the partner already existed, so this overload also
	/// refreshes existing partners.
	/// </summary>
	public virtual PartnerInfo AddPartner(ServerPet _pet)
	{
		PartnerInfo pi = AddPartner(_pet.id, _pet.configid, null);
		pi.UpdatePartnerInfo(_pet);
		
		return pi;
	}
	
	/// <summary>
	/// Orders partners in combat first, then assist, then by level and exp descending, then
	/// configID descending, then partnerID ascending. Example: a combat partner at level 10 sorts
	/// before a free one at level 50.
	/// </summary>
	protected virtual int CommonSortCompare(PartnerInfo _a , PartnerInfo _b)
	{
		int runState1 = _a.partnerCombatState == PartnerCombatState.combat ? 0 : 1;
		int runState2 = _b.partnerCombatState == PartnerCombatState.combat ? 0 : 1;
		if(runState1 != runState2)
			return (runState1).CompareTo(runState2);
		
		int joinState1 = _a.partnerCombatState == PartnerCombatState.assist ? 0 : 1;
		int joinState2 = _b.partnerCombatState == PartnerCombatState.assist ? 0 : 1;
		if(joinState1 != joinState2)
			return (joinState1).CompareTo(joinState2);
		
		if(_a.level != _b.level)
			return (_b.level).CompareTo(_a.level);
		
		if(_a.exp != _b.exp)
			return (_b.exp).CompareTo(_a.exp);
		
		if(_a.configID != _b.configID)
			return (_b.configID).CompareTo(_a.configID);
		
		return _a.partnerID.CompareTo(_b.partnerID);
	}
	
	/// <summary>
	/// Uses the same tie-breaks as CommonSortCompare, but the state groups are reversed: partners
	/// that are neither combat nor assist come first, then assist, then combat.
	/// </summary>
	protected virtual int AssistSortCompare(PartnerInfo _a , PartnerInfo _b)
	{
		int runState1 = _a.partnerCombatState == PartnerCombatState.combat ? 0 : 1;
		int runState2 = _b.partnerCombatState == PartnerCombatState.combat ? 0 : 1;
		if(runState1 != runState2)
			return (runState2).CompareTo(runState1);
		
		int joinState1 = _a.partnerCombatState == PartnerCombatState.assist ? 0 : 1;
		int joinState2 = _b.partnerCombatState == PartnerCombatState.assist ? 0 : 1;
		if(joinState1 != joinState2)
			return (joinState2).CompareTo(joinState1);
		
		if(_a.level != _b.level)
			return (_b.level).CompareTo(_a.level);
		
		if(_a.exp != _b.exp)
			return (_b.exp).CompareTo(_a.exp);
		
		if(_a.configID != _b.configID)
			return (_b.configID).CompareTo(_a.configID);
		
		return _a.partnerID.CompareTo(_b.partnerID);
	}
	
	/// <summary>
	/// Excludes the master partner. A sort type with no case here keeps the CommonSortCompare order
	/// already applied by GetPartnerList.
	/// </summary>
	public List<PartnerInfo> GetAllPartnerInfo(PartnerSortType _type = PartnerSortType.define)
	{
		List<PartnerInfo> tlist = GetPartnerList(a => {return !a.isMasterPartner;});
		switch(_type)
		{
		case PartnerSortType.define:
			tlist.Sort(CommonSortCompare);
			break;
		case PartnerSortType.level:
			tlist.Sort((a , b) => { return (b.level).CompareTo(a.level); } );
			break;
		case PartnerSortType.combatvalue:
			tlist.Sort((a, b) => { return (b.combatValue).CompareTo(a.combatValue);	});
			break;
		case PartnerSortType.career:
			tlist.Sort((a , b) => { return (b.careerID).CompareTo(a.careerID); } );
			break;
		case PartnerSortType.assistdefine:
			tlist.Sort(AssistSortCompare);
			break;
		}
		return tlist;
	}
	
	public List<PartnerInfo> GetTamePartnerInfo()
	{
		// Keeps the default order and only partners with tameTime > 0.
		List<PartnerInfo> tlist = GetAllPartnerInfo().FindAll(a => { return a.tameTime > 0;});
		
		return tlist;
	}
	
	/// <summary>
	/// A _configID of 0 accepts any partner. The master is not filtered out, and the result is left
	/// in dictionary order.
	/// </summary>
	public List<PartnerInfo> GetCanSumbitPartnerList(int _configID = 0)
	{
		List<PartnerInfo> tlist = new List<PartnerInfo>();
		foreach(PartnerInfo tp in mDicPartner.Values)
		{
			if(_configID != 0 && _configID != tp.configID)
				continue;
			if(tp.CanSubmitTask())
				tlist.Add(tp);
		}
		return tlist;
	}
	
	/// <summary>
	/// Has no assistdefine case, so that type keeps the common order from GetNotHangUpPartnerList.
	/// </summary>
	public List<PartnerInfo> GetNotHangUpPartnerInfo( PartnerSortType _type = PartnerSortType.define )
	{
		List<PartnerInfo> tlist = GetNotHangUpPartnerList(a => {return !a.isMasterPartner;});
		switch(_type)
		{
		case PartnerSortType.define:
			tlist.Sort(CommonSortCompare);
			break;
		case PartnerSortType.level:
			tlist.Sort((a , b) => { return (b.level).CompareTo(a.level); } );
			break;
		case PartnerSortType.combatvalue:
			tlist.Sort((a, b) => { return (b.combatValue).CompareTo(a.combatValue);	});
			break;
		case PartnerSortType.career:
			tlist.Sort((a , b) => { return (b.careerID).CompareTo(a.careerID); } );
			break;
		}
		return tlist;
	}
	
	/// <summary>
	/// Filters with _fun, then always sorts with CommonSortCompare; callers that want another order
	/// sort again.
	/// </summary>
	public List<PartnerInfo> GetPartnerList(Func<PartnerInfo, bool> _fun)
	{
		List<PartnerInfo> tlist = new List<PartnerInfo>();
		
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(_fun(pi))
				tlist.Add(pi);
		}
		
		tlist.Sort(CommonSortCompare);
		
		return tlist;
	}
	
	public List<PartnerInfo> GetNotHangUpPartnerList(Func<PartnerInfo, bool> _fun)
	{
		List<PartnerInfo> tlist = new List<PartnerInfo>();
		
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(_fun(pi) && !pi.inHangUp)
				tlist.Add(pi);
		}
		
		tlist.Sort(CommonSortCompare);
		
		return tlist;
	}

	
	/// <summary>
	/// Subtracts one for the master partner; an empty dictionary gives -1.
	/// </summary>
	public int partnerCount
	{
		get
		{
			return mDicPartner.Count - 1;
		}
	}
	
	/// <summary>
	/// Skips the global MyTeamInfo master partner, not this team's one. Because of &gt;=, a later
	/// partner with equal power wins: values 300, 500, 500 return the second 500 in enumeration
	/// order. If every value is negative, the result is null.
	/// </summary>
	public PartnerInfo GetBestCombatPartner()
	{
		PartnerInfo bestPartner = null;
		int curValue = 0;
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(pi == MyTeamInfo.Instance.masterPartner)
				continue;
			
			if(pi.combatValue >= curValue)
			{
				curValue = pi.combatValue;
				bestPartner = pi;
			}
		}
		return bestPartner;
	}
	
	//get first partner in combat
	public PartnerInfo GetFirstCombatPartner()
	{
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(pi.partnerCombatState == PartnerCombatState.combat)
				return pi;
		}
		return null;
	}
	
	/// <summary>
	/// Intended to be called for positions 0 to 4 in turn. Candidates have assistCombatPos &gt; 0,
	/// are not in combat, and are sorted by that position. Each call below 4 returns the entry at
	/// pIndex and advances it, and the call at 4 returns its entry and resets. Example with two
	/// candidates A and B, positions 0..4: A, B, null, null, null.
	/// </summary>
	public PartnerInfo GetOrderAssistPartner(int _pos)
	{
		List<PartnerInfo> paList = new List<PartnerInfo>();
		List<PartnerInfo> npartnerlist = GetAllPartnerInfo(PartnerSortType.define);
		foreach(PartnerInfo ntemp in npartnerlist)
		{
			if(ntemp.assistCombatPos > 0 && ntemp.partnerCombatState != PartnerCombatState.combat)
			{
				paList.Add(ntemp);
			}
		}
		// Five slots, so position 4 is the last one and the only one that resets pIndex.
		int poscount = 5;
		
		//sort
		paList.Sort((a,b) =>{ return (a.assistCombatPos).CompareTo(b.assistCombatPos);});
		
		PartnerInfo npartner = null;
		//list null
		if(paList.Count <= 0 || paList.Count < pIndex + 1) 
		{
			//reset index
			if(poscount-1 == _pos)
			{
				pIndex = 0;
			}
			return null;
		}
		
		if(poscount-1 == _pos)
		{
			npartner = paList[pIndex] != null ? paList[pIndex] : null;
			//reset
			pIndex = 0;
		}
		else if(poscount-1 > _pos)
		{
			npartner = paList[pIndex] != null ? paList[pIndex] : null;
			pIndex += 1;
		}
		return npartner;
	}
	
	//get assist partner at position
	public PartnerInfo GetAssistPartner(int _pos)
	{
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(pi.partnerCombatState == PartnerCombatState.assist && pi.assistCombatPos == _pos)
				return pi;
		}
		return null;
	}
	
	/// <summary>
	/// The master partner is included when its careerID matches.
	/// </summary>
	public List<PartnerInfo> GetPartnerListByType(int _type)
	{
		return GetPartnerList(a => {return a.careerID == _type;});
	}
	
	//get combat i.e. without master
	public List<PartnerInfo> GetCombatPartnerList()
	{
		List<PartnerInfo> tlist = new List<PartnerInfo>();
		
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(pi.isMasterPartner) continue;
			if(pi.partnerCombatState == PartnerCombatState.free || pi.partnerCombatState == PartnerCombatState.assist)
				continue;
			tlist.Add(pi);
		}
		return tlist;
	}
	
	/// <summary>
	/// Counts every non-free, non-master partner, so assist partners are counted here but are left
	/// out of GetCombatPartnerList.
	/// </summary>
	public int GetCombatPartnerCount()
	{
		int count = 0;
		foreach(PartnerInfo pi in mDicPartner.Values)
		{
			if(pi.isMasterPartner) continue;
			if(pi.partnerCombatState == PartnerCombatState.free)
				continue;
			count ++;
		}
		return count;
	}
	
	public PartnerInfo FindPartnerByConfigId(int _id)
	{
		foreach(PartnerInfo pinfo in mDicPartner.Values)
		{
			if(pinfo.partnerID == _id)
				return pinfo;
		}
		return null;
	}
	
	/// <summary>
	/// A linear scan on each partner's own id, unlike GetPartnerInfo, which looks up the dictionary
	/// key.
	/// </summary>
	public PartnerInfo FindPartnerById(long _id)
	{
		foreach(PartnerInfo pinfo in mDicPartner.Values)
		{
			if(pinfo.id == _id)
				return pinfo;
		}
		return null;
	}
	
	
	/// <summary>
	/// An unset attribute and a stored 0 both return 0.
	/// </summary>
	public int GetTeamAttribute(TeamAttribute _attri)
	{
		int val;
		if(mDicTeamAttribute.TryGetValue(_attri, out val))
		{
			return val;
		}
		return 0;
	}
	
	/// <summary>
	/// The first write of an attribute always notifies with old value 0, even when the new value is
	/// also 0; later writes notify only on a real change.
	/// </summary>
	public void SetTeamAttribute(TeamAttribute _attri, int _val)
	{
		int oval;
		if(mDicTeamAttribute.TryGetValue(_attri, out oval))
		{
			if(oval != _val)
			{
				mDicTeamAttribute[_attri] = _val;
				OnTeamAttributeChange(_attri, oval, _val);
			}	
		}
		else
		{
			mDicTeamAttribute.Add(_attri, _val);
			OnTeamAttributeChange(_attri, 0, _val);
		}
	}
	
	public long GetTeamLongAttribute(TeamAttribute _attri)
	{
		long val;
		if(mDicTeamLongAttribute.TryGetValue(_attri, out val))
		{
			return val;
		}
		return 0;
	}
	
	/// <summary>
	/// Same rules as SetTeamAttribute: the first write notifies with old value 0.
	/// </summary>
	public void SetTeamLongAttribute(TeamAttribute _attri, long _val)
	{
		long oval;
		if(mDicTeamLongAttribute.TryGetValue(_attri, out oval))
		{
			if(oval != _val)
			{
				mDicTeamLongAttribute[_attri] = _val;
				OnTeamLongAttributeChange(_attri, oval, _val);
			}
		}
		else
		{
			mDicTeamLongAttribute.Add(_attri, _val);
			OnTeamLongAttributeChange(_attri, 0, _val);
		}
	}
	
	public string GetTeamStringAttribute(TeamAttribute _attri)
	{
		string val;
		if(mDicTeamStringAttribute.TryGetValue(_attri, out val))
		{
			return val;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The first write notifies with string.Empty as the old value.
	/// </summary>
	public void SetTeamStringAttribute(TeamAttribute _attri, string _val)
	{
		string oval;
		if(mDicTeamStringAttribute.TryGetValue(_attri, out oval))
		{
			if(oval != _val)
			{
				mDicTeamStringAttribute[_attri] = _val;
				OnTeamStringAttributeChange(_attri, oval, _val);
			}
		}
		else
		{
			mDicTeamStringAttribute.Add(_attri, _val);
			OnTeamStringAttributeChange(_attri, string.Empty, _val);
		}
	}
	
	
	
	/// <summary>
	/// The raw value is stored; ReplaceToSmallSpace is applied on every read.
	/// </summary>
	public string name
	{
		get {return GameUtils.ReplaceToSmallSpace(GetTeamStringAttribute(TeamAttribute.name));}
		set { SetTeamStringAttribute(TeamAttribute.name, value);}
	}
	
	public int countryId
	{
		get
		{
			return GetTeamAttribute(TeamAttribute.country);
		}
	}
	
	public string GetCountryIcon()
	{
		return GameUtils.GetCountryIconById(countryId);
	}
	
	public string guide
	{
		get
		{
			return GetTeamStringAttribute(TeamAttribute.guide);
		}
		set
		{
			SetTeamStringAttribute(TeamAttribute.guide, value);
		}
	}
	
	/// <summary>
	/// The comparison uses the value before ReplaceToSmallSpace, while the stored value and the
	/// event carry the replaced text.
	/// </summary>
	public string guildName
	{
		get {return mGuildName;}
		set 
		{
			string nvalue = value == "0" ? string.Empty : value;
			if(mGuildName != nvalue)
			{
				string ovalue = mGuildName;
				mGuildName = GameUtils.ReplaceToSmallSpace(nvalue);
				OnTeamStringAttributeChange(TeamAttribute.guild_name, ovalue, mGuildName);
			}
		}
	}

	public int isOnLine
	{
		get
		{
			return GetTeamAttribute(TeamAttribute.isOnLine);
		}
		set
		{
			SetTeamAttribute(TeamAttribute.isOnLine, value);
		}
	}
	
	
	//equipped titles, comma separated
	public string useTitle
	{
		get {return mUseTitle;}
		set 
		{
			string nvalue = value == "0" ? string.Empty : value;
			if(mUseTitle != nvalue)
			{
				string ovalue = mUseTitle;
				mUseTitle = nvalue;
				if(!string.IsNullOrEmpty(mUseTitle))
				{
					mListEquipTitle = Utils.GetIntListByComma(mUseTitle);
					mListEquipTitle.RemoveAll(a => { return a == 0; });
				}
				else
				{
					mListEquipTitle = null;
				}
				
				
				// Recalculates the master partner's attributes so they follow the new title list,
				// before listeners are told.
				if(masterPartner != null)
				{
					masterPartner.UpdateAttribute();
				}
				
				OnTeamStringAttributeChange(TeamAttribute.use_title, ovalue, mUseTitle);
			}
		}
	}
	
	public bool hasEquipTitle(int _configid)
	{
		return mListEquipTitle != null && mListEquipTitle.Contains(_configid);
	}
	
	public virtual List<TitleInfo> GetShowTitleList()
	{
		List<TitleInfo> tlist = new List<TitleInfo>();
		if(mListEquipTitle != null)
		{
			foreach(int tid in mListEquipTitle)
			{
				tlist.Add(TitleInfo.NewTitleInfo(tid));
			}
		}
		return tlist;
	}
	
	/// <summary>
	/// With no titles, falls back to a fixed language entry instead of an empty string.
	/// </summary>
	public virtual string GetFirstEquipTitleName()
	{
		List<TitleInfo> tlist = this.GetShowTitleList();
		if(tlist.Count == 0)
			return LanguageManager.Instance.GetLanguage(71);
		return tlist[0].name;
	}
	
	public int GetShowTitileNum()
	{
		return mListEquipTitle != null ? mListEquipTitle.Count : 0;
	}
	
	/// <summary>
	/// Prefers the master partner's icon, then the model config for clotheID, then an empty string.
	/// </summary>
	public string icon
	{
		get
		{
			if(masterPartner != null)
				return masterPartner.icon;
			ModelData mdata = LoaderManager.Instance.GetConfigData<ModelData>(clotheID);
			if(mdata != null)
				return mdata.icon;
			return string.Empty;
		}
	}

	/// <summary>
	/// Stores the value without raising any event.
	/// </summary>
	public string nowIconUrl
	{
		get{ return mNowIconUrl;}
		set 
		{
			if(mNowIconUrl != value)
			{
				mNowIconUrl = value;
			}
		}
	}
	
	public int vip
	{
		get
		{
			return GetTeamAttribute(TeamAttribute.vip);
		}
		set
		{
			SetTeamAttribute(TeamAttribute.vip, value);
		}
	}
	
	public int wuXing
	{
		get
		{
			return GetTeamAttribute(TeamAttribute.wuxing);
		}
	}
	
	/// <summary>
	/// Reloads mCareerData and notifies on change. It does not write mDicTeamAttribute, so
	/// GetTeamAttribute(career) does not reflect it. A missing config row is logged but the id is
	/// kept.
	/// </summary>
	public void SetCareer(int _career)
	{
		if(mCareer != _career)
		{
			int ocareer = mCareer;
			mCareer = _career;
			mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mCareer);
			if(mCareerData == null)
			{
				Debug.LogError("can not find the career id = " + mCareer + " playerid = " + id);
			}
			OnTeamAttributeChange(TeamAttribute.career, ocareer, mCareer);
		}
	}
	
	/// <summary>
	/// Writes mCareer and the career attribute but does not reload mCareerData, so careerType,
	/// careerIcon and careerName follow the last SetCareer.
	/// </summary>
	public int career
	{
		get { return mCareer; }
		set
		{
			if(mCareer != value)
			{
				mCareer = value;
			}
			SetTeamAttribute(TeamAttribute.career, value);
		}
	}
	
	public int careerType
	{
		get
		{
			if(mCareerData != null)
			{
				return mCareerData.type;
			}
			return 0;
		}
	}
	
	//职业的icon
	public string careerIcon
	{
		get
		{
			if(mCareerData != null)
			{
				return mCareerData.icon;
			}
			return null;
		}
	}
	
	public int GetLiveCareer(LiveSkillType _type)
	{
		return 0;
	}
	
	
	public string careerName
	{
		get
		{
			if(mCareerData == null)
				return "??";
			return LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
		}
	}
	
	/// <summary>
	/// Only increases; a lower or equal value is ignored. On a rise it loads the level config, runs
	/// OnUpdateLevelUP, then notifies.
	/// </summary>
	public int level
	{
		get
		{
			return mLevel;
		}
		set
		{
			if(value > mLevel)
			{
				int olevel = mLevel;
				mLevel = value;
				mLevelupdata = LoaderManager.Instance.GetConfigData<LevelUpData>(level);
				OnUpdateLevelUP();
				OnTeamAttributeChange(TeamAttribute.level, olevel, mLevel);
			}
		}
	}
	
	
	/// <summary>
	/// Subtracts levelReduce from the career row whose id is one below the current one. Example:
	/// career 12, row 11 with levelReduce 30, level 80 gives 50; level 20 would give -10. If either
	/// row is missing, the result is the plain level.
	/// </summary>
	public int townLevel
	{
		get
		{
			CareerData pCareerData = LoaderManager.Instance.GetConfigData<CareerData>(career);
			if(pCareerData == null)
			{
				return level;
			}
			CareerData pReduceCareerData = LoaderManager.Instance.GetConfigData<CareerData>(pCareerData.id - 1);
			if(pReduceCareerData == null)
			{
				return level;
			}
			int reduceLevel = level - pReduceCareerData.levelReduce;
			return reduceLevel;
		}
	}
	
	
	public int townLevelQulityCount
	{
		get
		{
			CareerData pCareerData = LoaderManager.Instance.GetConfigData<CareerData>(career);
			if(pCareerData != null)
			{
				return pCareerData.qualityCount;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Kept in a field, not in the long dictionary, so GetTeamLongAttribute(exp) does not read it.
	/// </summary>
	public long exp
	{
		get { return mExp; }
		set
		{
			if(mExp != value)
			{
				long nvalue = mExp;
				mExp = value;
				OnTeamLongAttributeChange(TeamAttribute.exp, nvalue, mExp);
			}
		}
		
	}
	
	public long maxExp
	{
		get { return mMaxExp; }
		set
		{
			if(mMaxExp != value)
			{
				long nvalue = mMaxExp;
				mMaxExp = value;
				OnTeamLongAttributeChange(TeamAttribute.maxexp, nvalue, mMaxExp);
			}
		}
	}
	
	public int teamPos
	{
		get{ return mTeamPos;}
		set 
		{
			if(mTeamPos != value)
			{
				int ovalue = mTeamPos;
				mTeamPos = value; 
				OnTeamAttributeChange(TeamAttribute._teampos, ovalue, mTeamPos);
			}
		}
	}
	
	/// <summary>
	/// Stores and notifies on every assignment, even when unchanged; both event values are the new
	/// state.
	/// </summary>
	public TeamStateType teamState
	{
		get{ return mTeamState;}
		set
		{
			mTeamState = value;
			OnTeamAttributeChange(TeamAttribute._teamstate, (int)value, (int)value);
		}
	}
	
	public bool isTeamMatch
	{
		get { return GetTeamAttribute(TeamAttribute._teammatch) > 0;}
	}
	
	public bool isTeamHead
	{
		get{ return teamPos == 1;}
	}
	
	
	/// <summary>
	/// Relies on the TeamStateType order: any state after inteam counts as having left.
	/// </summary>
	public bool isLeaveTeam
	{
		get{ return teamState > TeamStateType.inteam;}
	}
	
	public bool hasTeam
	{
		get { return teamid != 0; }
	}
	
	/// <summary>
	/// Moves alone when there is no team, when it leads the team or when it has left; otherwise it
	/// follows the leader.
	/// </summary>
	public bool isMoveBySelf
	{
		get { return teamid == 0 || isTeamHead || isLeaveTeam; }
	}
	
	public int guildContribution
	{	
		get { return GetTeamAttribute(TeamAttribute.guild_contribution); }
		set { SetTeamAttribute(TeamAttribute.guild_contribution, value); }
	}
	
	//今日亲密度
	public int daily_guild_contribution
	{
		get {return GetTeamAttribute(TeamAttribute.daily_guild_contribution);}
		set {SetTeamAttribute(TeamAttribute.daily_guild_contribution, value);}
	}
	
	//玩家的语种
	public int language
	{
		get { return GetTeamAttribute(TeamAttribute.language);}
		set {SetTeamAttribute(TeamAttribute.language,value);}
	}
	
	
	public int guild_BonfireExpTimes
	{
		get {return GetTeamAttribute(TeamAttribute.guild_BonfireExpTimes);}
		set {SetTeamAttribute(TeamAttribute.guild_BonfireExpTimes, value);}
	}
	
	
	
	
	public int guildIdentity
	{
		get { return GetTeamAttribute(TeamAttribute.guild_identity); }
		set { SetTeamAttribute(TeamAttribute.guild_identity, value);}
	}
	
	public int guildDonationCount
	{
		get { return GetTeamAttribute(TeamAttribute.guild_donation_count);}
	}
	
	/// <summary>
	/// Whole days since joining, rounded up. Example: joined 90000 s ago gives 90000 / 86400 =
	/// 1.04, which becomes 2; joining in the same second gives 0.
	/// </summary>
	public int guildPartInDay
	{
		get {
			int inTime = GetTeamAttribute(TeamAttribute.guild_partInTime); 
			int pIntDay = Mathf.CeilToInt(((int)GameTime.CurrentTime - inTime) / (24*3600.0f)); 
			return pIntDay;
		}
	}
	
	public int arenaRank
	{
		get{ return GetTeamAttribute(TeamAttribute.arenarank);}
		set{ SetTeamAttribute(TeamAttribute.arenarank, value);}
	}
	
	public int arenaScore
	{
		get{ return GetTeamAttribute(TeamAttribute.arenascore);}
		// Stores the score first, so the achievement uses the arena level derived from the new
		// score; it submits on every assignment, changed or not.
		set
		{ 
			SetTeamAttribute(TeamAttribute.arenascore, value);
			PlatformAPI.Instance.SubmitAchievements(AchievementType.ArenaLevel, arenaLevel);
		}
	}
	
	/// <summary>
	/// Returns 0 when ArenaManager has no level data for the score.
	/// </summary>
	public int arenaLevel
	{
		get
		{ 
			ArenaLevelData value = ArenaManager.Instance.GetArenaLevelData(arenaScore);
			if(value != null)
				return value.id;
			return 0;
		}
	}
	
	public string arenaLevelName
	{
		get
		{
			ArenaLevelData alevel = ArenaManager.Instance.GetArenaLevelData(arenaScore);
			if(alevel != null)
			{
				return LanguageManager.Instance.GetLanguage(alevel.nameLid);
			}
			return "??";
		}
	}
	
	public ArenaLevelData arenaLevelData
	{
		get
		{
			return ArenaManager.Instance.GetArenaLevelData(arenaScore);
		}	
	}
	
	public int petID
	{
		get{ return GetTeamAttribute(TeamAttribute.petid);}
		set{ SetTeamAttribute(TeamAttribute.petid, value);}
	}
	
	/// <summary>
	/// An empty string when there is no pet; otherwise the custom name, unless it is empty or
	/// winNoneString, and then the config name.
	/// </summary>
	public string petName
	{
		get
		{
			if(petID == 0) return string.Empty;
			if(!string.IsNullOrEmpty(mPetName) && mPetName != WinUtils.winNoneString)
				return mPetName;
			PartnerData data = LoaderManager.Instance.GetConfigData<PartnerData>(petID);
			if(data != null)
				return LanguageManager.Instance.GetLanguage(data.nameLid);
			return string.Empty;
		}
		set
		{
			if(mPetName != value)
			{
				string ovalue = mPetName;
				mPetName = value;
				OnTeamStringAttributeChange(TeamAttribute.petname, ovalue, value);
			}
		}
	}
	
	/// <summary>
	/// Writes go through OnTeamAttributeChange, which refreshes the master partner's attributes and
	/// mount animation.
	/// </summary>
	public int mountID
	{
		get{ return GetTeamAttribute(TeamAttribute.horseuse);}
		set{ SetTeamAttribute(TeamAttribute.horseuse, value);}
	}
	
	public int pvpAward
	{
		get{ return GetTeamAttribute(TeamAttribute.pvpaward);}
	}
	
	public bool isRideMount
	{
		get{ return mountID > 0;}
	}
	
	
	
	/// <summary>
	/// Each equipment setter checks for a change first, so the master partner is reset only on a
	/// real change. The attribute event fires before the partner model is reset.
	/// </summary>
	public virtual int weaponID
	{
		get{ return GetTeamAttribute(TeamAttribute.weapon);}
		set
		{
			if(weaponID != value)
			{
				SetTeamAttribute(TeamAttribute.weapon, value);
				if(masterPartner != null)
				{
					masterPartner.ReSetWeaponData(weaponID);
				}
			}
		}
	}
	
	public virtual int clotheID
	{
		get{ return GetTeamAttribute(TeamAttribute.clothes);}
		set
		{
			if(clotheID != value)
			{
				SetTeamAttribute(TeamAttribute.clothes, value);
				if(masterPartner != null)
				{
					masterPartner.ReSetModelData(clotheID);
				}
			}
		}
	}
	
	public virtual int headWearID
	{
		get{ return GetTeamAttribute(TeamAttribute.headwear);}
		set {
			if(headWearID != value)
			{
				SetTeamAttribute(TeamAttribute.headwear, value);
				if(masterPartner != null)
				{
					masterPartner.ReSetHeadWearData(headWearID);
				}
			}
		}
	}
	
	public virtual int shieldID
	{
		get{ return GetTeamAttribute(TeamAttribute.shield);}
		set {
			if(shieldID != value)
			{
				SetTeamAttribute(TeamAttribute.shield, value);
				if(masterPartner != null)
				{
					masterPartner.ReSetShieldidData(shieldID);
				}
			}
		}
	}
	
	public virtual int weaponStrengthenLevel
	{
		get{ return GetTeamAttribute(TeamAttribute.weapon_strengthen_level);}
		set {
			if(weaponStrengthenLevel != value)
			{
				SetTeamAttribute(TeamAttribute.weapon_strengthen_level, value);
				if(masterPartner != null)
				{
					masterPartner.ReSetWeaponStrengthenLevel(weaponStrengthenLevel);
				}
			}
		}
	}
	
	//職位の表示
	public string guildIdentityName
	{
		// Returns null when guildIdentity has no GuildTitleData row.
		get 
		{ 
			GuildTitleData title = LoaderManager.Instance.GetConfigData<GuildTitleData>(guildIdentity);
			if(title != null)
				return LanguageManager.Instance.GetLanguage(title.titleNameLid);
			return null;
		}
	}
	
	public long guildId
	{
		get {return GetTeamLongAttribute(TeamAttribute.guild_id);}
	}
	
	public string guild_taskprogress
	{
		get {return GetTeamStringAttribute(TeamAttribute.guild_taskprogress);}
	}
	
	/// <summary>
	/// Keeps the caller's list reference, not a copy.
	/// </summary>
	public List<long>	guildJionList
	{
		get {return mListGuildJion; }
		set {mListGuildJion = value;
			if(actionGuildJionListChange != null)
				actionGuildJionListChange(mListGuildJion); }
	}
	
	/// <summary>
	/// Updates the position without raising actionPositionChange, for moves that listeners should
	/// not see.
	/// </summary>
	public void SetPositionOnly(Vector3 _pos)
	{
		mPosition = _pos;
	}
	
	public Vector3		position
	{
		get {return mPosition;}
		set {
			if(mPosition != value) {
				mPosition = value;
				if(actionPositionChange != null)
					actionPositionChange(this, mPosition);
			}
		}
	}
	
	/// <summary>
	/// Kept in a field, not in the long dictionary; 0 means no team, as hasTeam shows.
	/// </summary>
	public long teamid
	{
		get {return mTeamid;}
		set { 
			if(mTeamid != value) {
				long otid = mTeamid;
				mTeamid = value;
				OnTeamLongAttributeChange(TeamAttribute._team, otid, mTeamid);
			}
		}
	}
	
	/// <summary>
	/// The getter reads the long dictionary while the setter compares against mHoliday_gift_time;
	/// both are written on a change.
	/// </summary>
	public long holiday_gift_time
	{
		get{return GetTeamLongAttribute(TeamAttribute.holiday_gift_time);}
		set{
			if(mHoliday_gift_time != value)
			{
				long nvalue = mHoliday_gift_time;
				mHoliday_gift_time = value;
				// setLongAttribute
				this.SetTeamLongAttribute(TeamAttribute.holiday_gift_time, mHoliday_gift_time);
				OnTeamLongAttributeChange(TeamAttribute.holiday_gift_time, nvalue, mHoliday_gift_time);
			}
		}
	}
	
	public virtual int crCrown
	{
		get
		{
			return mcrCrown;
		}
		set
		{
			mcrCrown = value;
		}
	}
		
	public virtual int crCrownRank
	{
		get
		{
			return mcrCrownRank;
		}
		set
		{
			mcrCrownRank = value;
		}
	}
	
	public int progressBarType
	{
		get{ return mPlayerProgressType;}
	}
	
	public float progressBarCD
	{
		get{ return mProgressBarCD;}
	}
	
	//读条状态
	public bool isProgress
	{
		get
		{ 
			return mPlayerProgressType != (int)PlayerProgressType.none;
		}
	}
	
	/// <summary>
	/// Master partner config ids up to 4 map to man and the rest to woman; for example 3 gives man
	/// and 5 gives woman.
	/// </summary>
	public DraviLix.SexType sexType
	{
		get
		{
			return partnerID <= 4 ? DraviLix.SexType.man : DraviLix.SexType.woman;
		}
	}
	
	/// <summary>
	/// Example: started at realtime 100 with a 5 s CD, the deadline is 105; at 103 it returns 2,
	/// and from 105 on it returns 0.
	/// </summary>
	public float leftProgressTime
	{
		get{ return Mathf.Max(0.0f, mProgressBarTempCD - Time.realtimeSinceStartup);}	
	}
	
	public void StartProgressBar(int _type, float _cd)
	{
		mPlayerProgressType = _type;
		mProgressBarCD = _cd;
		mProgressBarTempCD = Time.realtimeSinceStartup + mProgressBarCD;
		if(actionCDProceessChange != null)
			actionCDProceessChange(mPlayerProgressType, mProgressBarCD, mProgressBarCD);
	}
	
	/// <summary>
	/// Clears only the type, so isProgress turns false; the duration and deadline are kept.
	/// </summary>
	public void OverProgressBar()
	{
		mPlayerProgressType = (int)PlayerProgressType.none;
		if(actionCDProceessChange != null)
			actionCDProceessChange(mPlayerProgressType, mProgressBarCD, mProgressBarCD);
	}
	
	public long winCombatID
	{
		get 
		{
			return GetTeamLongAttribute(TeamAttribute._player_battle);
		}
		set { 
			SetTeamLongAttribute(TeamAttribute._player_battle, value);
		}
	}
	
	
	
	/// <summary>
	/// Creates or updates the skill. Only an open skill recalculates every partner's attributes and
	/// raises the level-up event; a closed skill is stored without notice.
	/// </summary>
	public TeamSkillInfo UpdateTeamSkillInfo(int _id, int _level)
	{
		TeamSkillInfo tinfo;
		if(mDicTeamSkill.TryGetValue(_id, out tinfo))
		{
			tinfo.SetLevel(_level);
		}
		else
		{
			tinfo = TeamSkillInfo.NewTeamSkillInfo(_id, _level);
			mDicTeamSkill.Add(_id, tinfo);
		}
		
		if(tinfo.hasOpen)
		{
			foreach(PartnerInfo tpartner in mDicPartner.Values)
			{
				tpartner.UpdateAttribute();
			}
			if(actionTeamSkillInfoLevelUp != null)
				actionTeamSkillInfoLevelUp(tinfo);
		}
		
		return tinfo;
	}
	
	public List<TeamSkillInfo> GetTeamSkillList()
	{
		// A copy sorted by team skill id ascending, so changing it does not touch mDicTeamSkill.
		List<TeamSkillInfo> tlist = new List<TeamSkillInfo>((IEnumerable<TeamSkillInfo>)mDicTeamSkill.Values);
		tlist.Sort((a, b) => {return a.teamSkillID.CompareTo(b.teamSkillID);});
		return tlist;
	}
	
	public List<TeamSkillInfo> GetEquipTeamSkillList()
	{
		List<TeamSkillInfo> tlist = new List<TeamSkillInfo>();
		if(mListEquipTeamSkill != null)
		{
			foreach(int id in mListEquipTeamSkill)
			{
				// The indexer throws KeyNotFoundException if an equipped id was never added
				// through UpdateTeamSkillInfo.
				tlist.Add(mDicTeamSkill[id]);
			}
		}
		return tlist;
	}
	
	public List<int> GetEquipTeamSkillIDList()
	{
		// Returns the internal list, which may be null, so callers that change it change the
		// equipped set.
		return mListEquipTeamSkill;
	}
	
	/// <summary>
	/// Keeps the caller's list and sorts it in place. It notifies even for null, which resolves to
	/// an empty list.
	/// </summary>
	public void SetEquipTeamSkillList(List<int> _list)
	{
		mListEquipTeamSkill = _list;
		if(mListEquipTeamSkill != null)
		{
			mListEquipTeamSkill.Sort();
		}
		
		if(actionEquipTeamSkillChange != null)
			actionEquipTeamSkillChange(GetEquipTeamSkillList());
	}
	
	public bool IsEquipTeamSkill(TeamSkillInfo _skill)
	{
		return mListEquipTeamSkill != null && mListEquipTeamSkill.Contains(_skill.teamSkillID);
	}

	
	/// <summary>
	/// Virtual hook called by the level setter after mLevelupdata is loaded and before the level
	/// event.
	/// </summary>
	protected virtual void OnUpdateLevelUP()
	{
		if(mLevelupdata != null)
		{
		}
	}
	
	protected virtual void OnUpdateHome()
	{
	}
	
	public void SetAttributeChange(bool _enable)
	{
		mbAttributeChange = _enable;
	}
	
	/// <summary>
	/// The mount and pet card side effects run before the delegates and run even when
	/// mbAttributeChange is false.
	/// </summary>
	protected virtual void OnTeamAttributeChange(TeamAttribute _teamattr, int _old, int _new)
	{
		if(_teamattr == TeamAttribute.horseuse 
		   || _teamattr == TeamAttribute.pet_card)
		{
			if(masterPartner != null)
			{
				masterPartner.UpdateAttribute();
				if(_teamattr == TeamAttribute.horseuse)
				{
					masterPartner.ReSetMountAni(_new);
				}
			}
		}
		
		if(mbAttributeChange && actionTeamAttributeChange != null)
			actionTeamAttributeChange(_teamattr, _old, _new);
	}
	
	protected virtual void OnTeamStringAttributeChange(TeamAttribute _teamattr, string _old, string _new)
	{
		if(mbAttributeChange && actionTeamStringAttributeChange != null)
			actionTeamStringAttributeChange(_teamattr, _old, _new);
	}
	
	protected virtual void OnTeamLongAttributeChange(TeamAttribute _teamattr, long _old, long _new)
	{
		if(mbAttributeChange && actionTeamLongAttributeChange != null)
			actionTeamLongAttributeChange(_teamattr, _old, _new);
	}
	
	
	/// <summary>
	/// Subscribed to every partner in AddPartner and removed in RemovePartner; it does nothing
	/// here, so subclasses override it to react.
	/// </summary>
	protected virtual void OnPartnerAttributeChange(WinAttributeType _winattr, int _old, int _new)
	{
	}
}
