/*
 * Holds the client-side state of one guild: scalar fields, an attribute map keyed by
 * GuildAttribute, a member table keyed by team id, an online-id list and an applicant list. State
 * arrives either from a comma-separated summary string through the string constructor or from a
 * full GuildAck through UpdateGuildInfo. Both paths write through SetValue and property setters,
 * which raise actionGuildAttributeChange only when a stored value differs from the new one.
 * Member-table changes raise the same event with GuildAttribute.number, and applicant-list changes
 * raise actionAppyNumberChange. Derived values such as the level floor, member counts, sorted
 * member lists, config rows and timers are recomputed on every read.
 */
using System;
using System.Collections.Generic;
using DraviLix;

public class GuildInfo
{
	public long id = 0;
	/// <summary>
	/// Called by OnUpdateAttribute with this guild and the attribute that changed; while it is
	/// null, changes are stored but nobody is told.
	/// </summary>
	public Action<GuildInfo,GuildAttribute> actionGuildAttributeChange;
	public Action<GuildInfo, List<ServerGuildAppyNumber>> actionAppyNumberChange;

    private string mName;
    private string mNotice;
    private string mPurpose;
    private List<long> mListOnline;
    
    public int generalNumberCount = 0;
    public string masterName = string.Empty;
    public long masterPlayerID = 0;
	private long mCreateTime;
	private long mTopEndTime = 0;
	public int needCombine = 0;
	private int language = 0;
	private int guildIconId = 0;

    /// <summary>
    /// Attributes with no entry here read as 0 through GetValue.
    /// </summary>
    private Dictionary<GuildAttribute, int> mDicGuildAttribute = new Dictionary<GuildAttribute, int>();
	/// <summary>
	/// Member table keyed by TeamInfo.id; because AddNumber skips ids already present, the first
	/// TeamInfo stored for an id is the one kept.
	/// </summary>
	private Dictionary<long, TeamInfo> mDicNumbers = new Dictionary<long, TeamInfo>();
	private List<ServerGuildAppyNumber> mListAppyNumber = new List<ServerGuildAppyNumber>();

	public GuildInfo(long _id)
	{
		id = _id;
	}

	public GuildInfo(string _info)
	{
		// RemoveEmptyEntries drops blank fields, so an empty field between two commas shifts every
		// later index by one; fewer than 13 fields, or non-numeric text in a parsed field, makes
		// this constructor throw.
		string[] strs = _info.Split(WinUtils.defineCommaSplitChar,StringSplitOptions.RemoveEmptyEntries);
		id = long.Parse(strs[0]);
		SetValue(GuildAttribute.rank, int.Parse(strs[1]));
		name = GameUtils.ReplaceToSmallSpace(strs[2]);
		SetValue(GuildAttribute.level, int.Parse(strs[3]));
		SetValue(GuildAttribute.prestige,  int.Parse(strs[4]));
		generalNumberCount = int.Parse(strs[5]);
		masterName = GameUtils.ReplaceToSmallSpace(strs[6]);
		mTopEndTime = long.Parse(strs[8]);
		SetValue(GuildAttribute.language, int.Parse(strs[9]));
        SetValue(GuildAttribute.country, int.Parse(strs[10]));
		masterPlayerID = long.Parse(strs[11]);
        GuildIconId = int.Parse(strs[12]);
	}

	/// <summary>
	/// Every assignment goes through a change-checking setter, so one refresh can raise many
	/// attribute events, one per changed field, in the order written here.
	/// </summary>
	public void UpdateGuildInfo(GuildAck _msg)
	{
		name = GameUtils.ReplaceToSmallSpace(_msg.name);
		SetValue(GuildAttribute.level, _msg.level);
		masterPlayerID = _msg.masterid;
		masterName = GameUtils.ReplaceToSmallSpace(_msg.mastername);
		SetValue(GuildAttribute.founds, _msg.founds);
		SetValue(GuildAttribute.prestige, _msg.prestige);
		generalNumberCount = _msg.numbercount;
		SetValue(GuildAttribute.rank,_msg.rank);
		notice = _msg.notice;
		purpose = _msg.purpose;
		SetValue(GuildAttribute.bosslevel,_msg.bosslevel);
		mCreateTime = _msg.createtime;
		guildLanguage = (int)_msg.guildLanguage;
        SetValue(GuildAttribute.country,_msg.country);
		// SetTopEndTime raises topDuration even when the end time is unchanged.
		SetTopEndTime(_msg.leftTopTime);
        GuildIconId = _msg.guildIcon;
		NeedCombin = _msg.needCombine;
		SetValue (GuildAttribute.jion_state, _msg.jion_State);
		SetValue (GuildAttribute.guild_trophy, _msg.sumtrophy);
	}

    /// <summary>
    /// A missing key counts as an old value of 0, so storing 0 first adds the entry without an
    /// event, while storing a nonzero value first raises one; for example SetValue(level, 0) on a
    /// fresh guild is silent, but a later SetValue(level, 3) notifies.
    /// </summary>
    public void SetValue(GuildAttribute _attri, int _value)
    {
        int iOldValue;
        if (mDicGuildAttribute.TryGetValue(_attri, out iOldValue))
            mDicGuildAttribute[_attri] = _value;
        else
        {
            iOldValue = 0;
            mDicGuildAttribute.Add(_attri, _value);
        }
        if (iOldValue != _value)
            OnUpdateAttribute(_attri);
    }

    public int GetValue(GuildAttribute _attri)
    {
        int value = 0;
        if (mDicGuildAttribute.TryGetValue(_attri, out value))
            return value;
        return 0;
    }

	public string name
	{
		get { return mName; }
        set
        {
            if (mName != value)
            {
                mName = value;
                OnUpdateAttribute(GuildAttribute.name);
            }
        }
	}

	public string notice
	{
		get 
        {
            // A null, empty or winNoneString notice reads as a localized default text; the stored
            // mNotice keeps the raw value, so the setter's change check still compares against it.
            if (string.IsNullOrEmpty(mNotice) || mNotice == WinUtils.winNoneString)
                return LanguageManager.Instance.GetLanguage(4107);
            return mNotice;
        }
        set
        {
            if (mNotice != value)
            {
                mNotice = value;
                OnUpdateAttribute(GuildAttribute.notice);
            }
        }
	}

	public string purpose
	{
		get { return mPurpose; }
		set 
		{
			if (mPurpose != value) 
			{
				mPurpose = value;
				OnUpdateAttribute (GuildAttribute.purpose);
			}
		}
	}

	public int level
	{
		// Floored at 1 so that GetLevelData and GetNextLevelData never look up level 0, even
		// before the level attribute has been set.
		get { return Math.Max(1, GetValue(GuildAttribute.level)); }
	}

	public int prestige
	{
		get { return GetValue(GuildAttribute.prestige); }
	}

	public int founds
	{
		get { return GetValue(GuildAttribute.founds); }
	}

	public int appynumber
	{
		get{ return GetValue(GuildAttribute.appynumber); }
	}

	public int rank
	{
		get { return GetValue(GuildAttribute.rank); }
	}

	public List<long> onlineList
	{
		get { return mListOnline; }
        // No equality check: every assignment raises onlinelist, and the caller's list is kept by
        // reference.
        set
        {
            mListOnline = value;
            OnUpdateAttribute(GuildAttribute.onlinelist);
        }
	}

	public int onlineNumber
	{
		get
		{
			if (onlineList == null)
				return 0;
			return onlineList.Count;
		}
	}

	public bool isOnLine(long _id)
	{
		if (mListOnline == null)
			return false;
		return mListOnline.Contains(_id);
	}

	public int numberCount
	{
        get
        {
            // Until any member has been added to the table, the server-reported generalNumberCount
            // is used; for example, 20 reported and an empty table gives 20, but after three
            // AddNumber calls the result is 3.
            if (mDicNumbers.Count == 0)
                return generalNumberCount;
            return mDicNumbers.Count;
        }
	}

	public string numberStr
	{
		get
		{
			GuildLevelData levelData = GetLevelData();
			// If no GuildLevelData exists for the current level, reading levelData.number throws a
			// NullReferenceException.
			return LanguageManager.Instance.GetLanguage(984, new object[] { onlineNumber.ToString(), numberCount.ToString(), levelData.number.ToString() });
		}
	}

    public int countryId
    {
        get { return GetValue(GuildAttribute.country); }
    }

    public string GetCountryIcon()
    {
        return GameUtils.GetCountryIconById(countryId);
    }

	public int jion_State
	{
		get{ return GetValue (GuildAttribute.jion_state);}
		set{SetValue(GuildAttribute.jion_state,value);}
	}

	public List<TeamInfo> GetNumberList(SortType _sortType,bool isReOrder = false) 
	{
		// The values are copied into a new list, so sorting never reorders the table; isReOrder
		// flips each comparer's direction.
		List<TeamInfo> listNumber = new List<TeamInfo>(mDicNumbers.Values);

		switch (_sortType)
		{
		    case SortType.name:
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {   
				    if (isReOrder)
					    return b.name.CompareTo(a.name);
				    else
				        return a.name.CompareTo(b.name);
			    });
			    break;
		    case SortType.identity:
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
					    return b.guildIdentity.CompareTo(a.guildIdentity);
				    else
				        return a.guildIdentity.CompareTo(b.guildIdentity);
			    });
			    break;
		    case SortType.level:
			    // Normal order puts the highest level first and isReOrder puts the lowest first,
			    // the opposite of the name, identity and career cases.
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
					    return a.level.CompareTo(b.level);
				    else
				        return b.level.CompareTo(a.level);
			    });
			    break;
		    case SortType.career:
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
					    return b.career.CompareTo(a.career);
				    else
					    return a.career.CompareTo(b.career);
			    });
			    break;
		    case SortType.contribution:
			    // Normal order sorts by contribution, highest first, and breaks ties by
			    // guildIdentity ascending.
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
				    {
					    if (a.guildContribution != b.guildContribution)
						    return a.guildContribution.CompareTo(b.guildContribution);
					    if (a.guildIdentity != b.guildIdentity)
						    return b.guildIdentity.CompareTo(a.guildIdentity);
					    if (a.level != b.level)
						    return a.townLevel.CompareTo(b.townLevel);
					    return a.guildContribution.CompareTo(b.guildContribution);
				    }
				    if (a.guildContribution != b.guildContribution)
					    return b.guildContribution.CompareTo(a.guildContribution);
				    if (a.guildIdentity != b.guildIdentity)
					    return a.guildIdentity.CompareTo(b.guildIdentity);
				    if (a.level != b.level)
					    return b.townLevel.CompareTo(a.townLevel);
				    return b.guildContribution.CompareTo(a.guildContribution);
			    });
			    break;
		    case SortType.offtime:
			    // Normal order lists online members first, then sorts by guildIdentity ascending.
			    // Reversed order lists offline members first and compares offline time before
			    // identity.
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
				    {
					   // isOnLine is false for everyone when no online list has been set, so this
					   // key ties and the later keys decide.
					   int intA1 = isOnLine(a.id) ? 0 : 1;
					   int intB1 = isOnLine(b.id) ? 0 : 1;
					   if (intA1 != intB1)
						   return intB1.CompareTo(intA1);
					   if (b.offLineTime != a.offLineTime)
						   return a.offLineTime.CompareTo(b.offLineTime);
					   if (a.guildIdentity != b.guildIdentity)
						   return b.guildIdentity.CompareTo(a.guildIdentity);
					   if (a.level != b.level)
						   return a.townLevel.CompareTo(b.townLevel);
					   if (a.guildContribution != b.guildContribution)
						   return a.guildContribution.CompareTo(b.guildContribution);
					   return b.offLineTime.CompareTo(a.offLineTime);
				    }
				   int intA = isOnLine(a.id) ? 0 : 1;
				   int intB = isOnLine(b.id) ? 0 : 1;
				   if (intA != intB)
					   return intA.CompareTo(intB);
				   if (a.guildIdentity != b.guildIdentity)
					   return a.guildIdentity.CompareTo(b.guildIdentity);
				   if (a.level != b.level)
					   return b.townLevel.CompareTo(a.townLevel);
				   if (a.guildContribution != b.guildContribution)
					   return b.guildContribution.CompareTo(a.guildContribution);
				   return a.offLineTime.CompareTo(b.offLineTime);
			    });
			    break;
		    default:
			    // Used for none and for every SortType without its own case: online members first,
			    // then guildIdentity ascending, then contribution highest first.
			    listNumber.Sort((TeamInfo a, TeamInfo b)=> 
			    {
				    if (isReOrder)
				    {
					   int intA1 = isOnLine(a.id) ? 0 : 1;
					   int intB1 = isOnLine(b.id) ? 0 : 1;
					   if (intA1 != intB1)
						   return intB1.CompareTo(intA1);
					   if (a.guildIdentity != b.guildIdentity)
						   return b.guildIdentity.CompareTo(a.guildIdentity);
					   return a.guildContribution.CompareTo(b.guildContribution);
				    }
				   int intA = isOnLine(a.id) ? 0 : 1;
				   int intB = isOnLine(b.id) ? 0 : 1;
				   if (intA != intB)
					   return intA.CompareTo(intB);
				   if (a.guildIdentity != b.guildIdentity)
					   return a.guildIdentity.CompareTo(b.guildIdentity);
				   return b.guildContribution.CompareTo(a.guildContribution);
			    });
			    break;
		}

		return listNumber;
	}

	public void AddNumber(TeamInfo _team)
	{
		// A duplicate id is ignored and raises no event.
		if (!mDicNumbers.ContainsKey(_team.id))
		{
			mDicNumbers.Add(_team.id, _team);
			OnUpdateAttribute(GuildAttribute.number);
		}
	}

    /// <summary>
    /// Works as an upsert: an existing TeamInfo is updated in place, so other holders of that
    /// reference see the new data. Only adding a new member raises the number event here.
    /// </summary>
    public void AddGuildMember(ServerGuildMember _sm)
    {
        TeamInfo member = FindTeam(_sm.id);
        if (member == null)
        {
            member = new TeamInfo();
            member.UpdateTeamInfo(_sm);
            AddNumber(member);
        }
        else
            member.UpdateTeamInfo(_sm);
    }

	public void RemoveNumber(long _id)
	{
		// The number event fires even when the id was not in the table.
		mDicNumbers.Remove(_id);
		OnUpdateAttribute(GuildAttribute.number);
	}

	public void ClearNumber()
	{
		mDicNumbers.Clear();
		OnUpdateAttribute(GuildAttribute.number);
	}

	public TeamInfo FindTeam(long _id)
	{
		TeamInfo team;
		if (mDicNumbers.TryGetValue(_id, out team))
			return team;
		return null;
	}

	protected void OnUpdateAttribute(GuildAttribute _attri)
	{
		if (actionGuildAttributeChange != null)
			actionGuildAttributeChange(this,_attri);
	}

	public List<ServerGuildAppyNumber> appyNumberList
	{
		get { return mListAppyNumber; }
		// Replaces the list reference and always notifies, passing the new list.
		set 
		{
			mListAppyNumber = value;
			if (actionAppyNumberChange != null)
				actionAppyNumberChange(this, mListAppyNumber);
		}
	}

	public void RemoveAppyNumber(long _id)
	{
		// Removes every applicant with this id, and listeners are notified even when nothing
		// matched.
		mListAppyNumber.RemoveAll(a=>a.id == _id);
		if (actionAppyNumberChange != null)
			actionAppyNumberChange(this, mListAppyNumber);
	}

	public GuildLevelData GetLevelData()
	{
		return LoaderManager.Instance.GetConfigData<GuildLevelData>(level);
	}

	public GuildTitleData GetTitleData()
	{
		// Keyed by the local player's guildIdentity from MyTeamInfo, not by any value stored on
		// this guild.
		return LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
	}

	public GuildCreateData GetCreateData()
	{
		return LoaderManager.Instance.GetConfigData<GuildCreateData>(1);
	}

	public GuildLevelData GetNextLevelData()
	{
		return LoaderManager.Instance.GetConfigData<GuildLevelData>(level+1);
	}

	public bool isTop
	{
		// True when no config row exists for level + 1, that is, when the guild is at the highest
		// configured level.
		get {return GetNextLevelData() == null;}
	}

	public string createTimeStr
	{
		get
		{
            // mCreateTime is read as seconds since 1970-01-01 with no time-zone conversion. Month
            // and day are printed without zero padding.
            DateTime startTime = new DateTime(1970,1,1,0,0,0);
            startTime = startTime.AddSeconds(mCreateTime);
			return startTime.Year + "-" + startTime.Month + "-" + startTime.Day;
		}
	}

	public bool isInProtect
	{
		// True while the seconds elapsed since creation are at most guildProtectDay ×
		// GameTime.daySecond.
		get {return GameTime.CurrentTime - mCreateTime <= GameParamData.Instance.guildProtectDay*GameTime.daySecond;}
	}

	public void SetTopEndTime(long _endTime)
	{
		mTopEndTime = _endTime;
		OnUpdateAttribute(GuildAttribute.topDuration);
	}

	public long TopEndTime
	{
		get{ return mTopEndTime; }
		// Unlike SetTopEndTime, this setter stores the value without raising any event.
		set{ if(value != mTopEndTime) mTopEndTime = value; }
	}

	public long leftTopTime
	{
		// Clamped at 0 once the end time has passed; for example, end 1000 and now 900 gives 100,
		// and now 1200 gives 0.
		get { return Math.Max(0, mTopEndTime - GameTime.CurrentTime); }
	}

	/// <summary>
	/// Write-only: the value is mirrored into the public needCombine field and the attribute map,
	/// and isInCombin reads the map.
	/// </summary>
	public int NeedCombin
	{
		set{ 
			if (needCombine != value) {
				needCombine = value;
				SetValue (GuildAttribute.needCombine, needCombine);
				OnUpdateAttribute (GuildAttribute.needCombine);
			}
		}
	}

	public bool isInCombin
	{
		get { return GetValue (GuildAttribute.needCombine)>0; }
	}
	public int guildLanguage
	{
		get{ return GetValue(GuildAttribute.language);}
		set
		{ 
			if (language != value) {
				language = value;
				SetValue (GuildAttribute.language, language);
				OnUpdateAttribute (GuildAttribute.language);
			}
		}
	}

    public int GuildIconId
    {
        get { return GetValue(GuildAttribute.icon);}
        set
        {
            if (guildIconId != value)
            {
                guildIconId = value;
                SetValue(GuildAttribute.icon, guildIconId);
                OnUpdateAttribute(GuildAttribute.icon);
            }
        }
    }

    public string GuildIconName
    {
        get
        {
            // An unset icon id of 0 falls back to icon config 1; a missing config row makes
            // reading .icon throw.
            var guildIconData = LoaderManager.Instance.GetConfigData<GuildIconData>(GuildIconId == 0 ? 1 : GuildIconId);
            return guildIconData.icon;
        }
    }

	/// <summary>
	/// GetNumberList has its own cases for name, level, identity, career, contribution and offtime;
	/// none and the remaining values fall through to its default ordering.
	/// </summary>
	public enum SortType
	{
		none,
		name,
		level,
		identity,
		career,
		contribution,
		offtime,
		tasknum,
		combatnum,
		curcombat,
		jiontime
	}
}
