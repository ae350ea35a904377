/*
 * Wraps one life-skill config row with the player's level, proficiency and career state, and
 * answers the questions the skill UI asks about it. Server updates pass through the level setter,
 * which reloads the per-level row that maxProficiency and costSp read. Other helpers look up
 * career, collection and combine config tables by composite keys built from a skill id or type and
 * a level. They also check bag counts and the team's career. Several helpers take another
 * LiveSkillInfo or a skill type as input and do not read this instance's own data.
 */
using System.Collections.Generic;
using UnityEngine;

public class LiveSkillInfo
{
	private LiveSkillData mLiveSkillData;

	private int mLevel;

	private LiveSkillLevelData mLiveSkillLevelData;

	private int mstate;

	private int mProficiency;

	public bool hasLearn;

	/// <summary>
	/// Last collection row matched by GetCollectionItemList; it is overwritten on every call.
	/// </summary>
	private CollectionNPCData cdata;

	/// <summary>
	/// Last combine-item row matched by GetItemCombinLevel; it is kept between calls.
	/// </summary>
	private CombinItemData comitidata;

	private LiveSkillInfo(LiveSkillData _data)
	{
		this.ResetSkillInfo(_data);
	}

	/// <summary>
	/// The level is assigned through the setter after construction, so a nonzero level loads its
	/// level row. With level 0 the setter sees no change and the row stays null, so maxProficiency
	/// and costSp return 0.
	/// </summary>
	public static LiveSkillInfo NewLiveSkillInfo(LiveSkillData _data, int _level)
	{
		return new LiveSkillInfo(_data)
		{
			level = _level
		};
	}

	protected void ResetSkillInfo(LiveSkillData _data)
	{
		this.mLiveSkillData = _data;
	}

	public void UpdateServerLiveSkillData(ServerLiveSkillData _data)
	{
		this.level = _data.level;
		this.proficiency = _data.proficiency;
	}

	public DraviLix.LiveSkillType skillType
	{
		get
		{
			// Config types 3 and below all map to caiji. Higher values are cast straight to the
			// enum, so type 5 becomes enum value 5.
			if (this.mLiveSkillData.type <= 3)
			{
				return DraviLix.LiveSkillType.caiji;
			}
			return (DraviLix.LiveSkillType)this.mLiveSkillData.type;
		}
	}

	public int skillTypeConfig
	{
		get
		{
			return this.mLiveSkillData.type;
		}
	}

	public int maxlevel
	{
		get
		{
			return this.mLiveSkillData.maxlevel;
		}
	}

	public int careerupNum
	{
		get
		{
			return this.mLiveSkillData.careerupNum;
		}
	}

	public string des
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(this.mLiveSkillData.DesLid, new object[0]);
		}
	}

	public string icon
	{
		get
		{
			return this.mLiveSkillData.icon;
		}
	}

	public string subName
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(this.mLiveSkillData.subNameLid, new object[0]);
		}
	}

	public int configId
	{
		get
		{
			return this.mLiveSkillData.id;
		}
	}

	public int level
	{
		get
		{
			return this.mLevel;
		}
		set
		{
			if (this.mLevel != value)
			{
				this.mLevel = value;
				// Level rows are keyed type * 100 + level, so type 5 at level 3 loads row 503. The
				// row is reloaded only when the level actually changes.
				this.mLiveSkillLevelData = LoaderManager.Instance.GetConfigData<LiveSkillLevelData>(this.mLiveSkillData.type * 100 + this.level);
			}
		}
	}

	public int state
	{
		get
		{
			return this.mstate;
		}
		set
		{
			if (this.mstate != value)
			{
				this.mstate = value;
			}
		}
	}

	/// <summary>
	/// Career rows are keyed by state. Below careerupNum the cap is that career's upskilllevel, and
	/// once state reaches careerupNum the skill's own maxlevel applies. With careerupNum 3, state 2
	/// uses career 2's upskilllevel and state 3 uses maxlevel. A missing career row logs an error
	/// and yields 0.
	/// </summary>
	public int GetMaxLevel()
	{
		int result;
		LiveCareerData configData = LoaderManager.Instance.GetConfigData<LiveCareerData>(this.mstate);
		if (configData != null)
		{
			result = configData.upskilllevel;
			if (this.mstate >= this.mLiveSkillData.careerupNum)
			{
				result = this.maxlevel;
			}
		}
		else
		{
			Debug.LogError("Can not Find LiveCareerDataID = " + this.mstate);
			result = 0;
		}
		return result;
	}

	public int proficiency
	{
		get
		{
			return this.mProficiency;
		}
		set
		{
			if (this.mProficiency != value)
			{
				this.mProficiency = value;
			}
		}
	}

	public int maxProficiency
	{
		get
		{
			int exp;
			if (this.mLiveSkillLevelData != null)
			{
				// Refetches the row with the same key as the level setter, so the value follows
				// the current level.
				this.mLiveSkillLevelData = LoaderManager.Instance.GetConfigData<LiveSkillLevelData>(this.mLiveSkillData.type * 100 + this.level);
				exp = this.mLiveSkillLevelData.exp;
			}
			else
			{
				exp = 0;
			}
			return exp;
		}
	}

	public int costSp
	{
		get
		{
			int costsp;
			if (this.mLiveSkillLevelData != null)
			{
				costsp = this.mLiveSkillLevelData.costsp;
			}
			else
			{
				costsp = 0;
			}
			return costsp;
		}
	}

	public string name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(this.mLiveSkillData.nameLid, new object[0]);
		}
	}

	/// <summary>
	/// needitem is a comma list whose first number is the item config id and whose second is the
	/// count, so "1001,5" gives item 1001. Only an empty string yields null.
	/// </summary>
	public ItemInfo GetNeedItem(LiveCareerData _data)
	{
		ItemInfo result;
		if (_data.needitem != string.Empty)
		{
			List<int> intListByComma = Utils.GetIntListByComma(_data.needitem);
			ItemInfo itemInfo = ItemInfo.NewItemInfo(intListByComma[0], 0L);
			result = itemInfo;
		}
		else
		{
			result = null;
		}
		return result;
	}

	public int GetNeedCount(LiveCareerData _data)
	{
		int result;
		// Empty or "0" means no item is needed; otherwise the second number is the count.
		if (_data.needitem != string.Empty && _data.needitem != "0")
		{
			List<int> intListByComma = Utils.GetIntListByComma(_data.needitem);
			result = intListByComma[1];
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public bool IsHasEnoughLiveCareerItem(LiveCareerData _data)
	{
		bool result;
		if (_data.needitem != string.Empty && _data.needitem != "0")
		{
			List<int> intListByComma = Utils.GetIntListByComma(_data.needitem);
			ItemInfo itemInfo = ItemInfo.NewItemInfo(intListByComma[0], 0L);
			// Counts only copies in the bag place; with "1001,5" the check passes when at least 5
			// are held. No requirement counts as enough.
			if (BagManager.Instance.GetItemCountByConfigID(intListByComma[0], DraviLix.Place.BAG) >= intListByComma[1])
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// When several entries share the npc id, the last match wins. Returns null when no entry
	/// has the npc id.
	/// </summary>
	public BagObjectInfo GetCollectionItemList(int _npcid)
	{
		List<CollectionNPCData> allConfigData = LoaderManager.Instance.GetAllConfigData<CollectionNPCData>();
		this.cdata = null;
		for (int i = 0; i < allConfigData.Count; i++)
		{
			if (allConfigData[i].npcid == _npcid)
			{
				this.cdata = allConfigData[i];
			}
		}
		if (this.cdata == null)
		{
			return null;
		}
		// The match is turned into an item of that row's id with a count of 0.
		BagObjectInfo result = ItemInfo.NewItemInfo(this.cdata.id, 0L);
		return result;
	}

	public List<BagObjectInfo> GetCombinItemList(LiveSkillInfo _info)
	{
		List<BagObjectInfo> result;
		// Combine rows are keyed configId * 100 + level, so skill 12 at level 4 uses row 1204. Ids
		// whose combine info or target item is missing are skipped, and a missing row yields null
		// rather than an empty list.
		CombinData configData = LoaderManager.Instance.GetConfigData<CombinData>(_info.configId * 100 + _info.level);
		if (configData != null)
		{
			List<BagObjectInfo> list = new List<BagObjectInfo>();
			List<int> intListByComma = Utils.GetIntListByComma(configData.combinItems);
			foreach (int current in intListByComma)
			{
				CombinItemInfo combinItemInfo = CombinItemInfo.NewCombinItemInfo(current);
				if (combinItemInfo != null)
				{
					BagObjectInfo targetItem = combinItemInfo.GetTargetItem(current);
					if (targetItem != null)
					{
						list.Add(targetItem);
					}
				}
			}
			result = list;
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Reads the level-1 recipe of _info (configId * 100 + 1). The first entry that has a target
	/// item decides: equipment must be wearable by the team's career, and anything else passes. No
	/// row or no target item gives false.
	/// </summary>
	public bool CanEquipOrUse(LiveSkillInfo _info)
	{
		bool result;
		CombinData configData = LoaderManager.Instance.GetConfigData<CombinData>(_info.configId * 100 + 1);
		if (configData != null)
		{
			List<int> intListByComma = Utils.GetIntListByComma(configData.combinItems);
			foreach (int current in intListByComma)
			{
				CombinItemInfo combinItemInfo = CombinItemInfo.NewCombinItemInfo(current);
				if (combinItemInfo != null)
				{
					BagObjectInfo targetItem = combinItemInfo.GetTargetItem(current);
					if (targetItem != null)
					{
						if (targetItem.itemType == DraviLix.ItemType.equip)
						{
							EquipInfo equipInfo = targetItem as EquipInfo;
							if (equipInfo.CanEquipByCareer(MyTeamInfo.Instance.career))
							{
								result = true;
								return result;
							}
							result = false;
							return result;
						}
						else
						{
							result = true;
						}
						return result;
					}
				}
			}
		}
		result = false;
		return result;
	}

	public List<BagObjectInfo> GetNextCombinItemList(LiveSkillInfo _info)
	{
		List<BagObjectInfo> result;
		// Same as GetCombinItemList but for the next level, so skill 12 at level 4 uses row 1205.
		// Keys stay distinct only while the level is below 100.
		CombinData configData = LoaderManager.Instance.GetConfigData<CombinData>(_info.configId * 100 + _info.level + 1);
		if (configData != null)
		{
			List<BagObjectInfo> list = new List<BagObjectInfo>();
			List<int> intListByComma = Utils.GetIntListByComma(configData.combinItems);
			foreach (int current in intListByComma)
			{
				CombinItemInfo combinItemInfo = CombinItemInfo.NewCombinItemInfo(current);
				if (combinItemInfo != null)
				{
					BagObjectInfo targetItem = combinItemInfo.GetTargetItem(current);
					if (targetItem != null)
					{
						list.Add(targetItem);
					}
				}
			}
			result = list;
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// The result is true when the manager lists at least one make skill of the type.
	/// </summary>
	public bool ShowCombinJinjieFlag(DraviLix.LiveSkillType _type)
	{
		List<LiveSkillInfo> makeSkillList = new List<LiveSkillInfo>();
		makeSkillList = LiveManager.Instance.GetMakeSkillList(_type);
		LiveCareerData configData = LoaderManager.Instance.GetConfigData<LiveCareerData>(1);
		List<int> levelList = new List<int>();
		for (int i = 0; i < makeSkillList.Count; i++)
		{
			if (makeSkillList[i].level > configData.upskilllevel)
			{
				levelList.Add(makeSkillList[i].level);
			}
		}
		return makeSkillList.Count > 0;
	}

	/// <summary>
	/// True when no make skill of the type has a state above 1.
	/// </summary>
	public bool CombinIsNotOneJinjie(DraviLix.LiveSkillType _type)
	{
		List<LiveSkillInfo> makeSkillList = new List<LiveSkillInfo>();
		makeSkillList = LiveManager.Instance.GetMakeSkillList(_type);
		List<LiveSkillInfo> promotedSkillList = new List<LiveSkillInfo>();
		for (int i = 0; i < makeSkillList.Count; i++)
		{
			if (makeSkillList[i].state > 1)
			{
				promotedSkillList.Add(makeSkillList[i]);
			}
		}
		return promotedSkillList.Count == 0;
	}

	/// <summary>
	/// Uses the same threshold at which GetMaxLevel switches to maxlevel.
	/// </summary>
	public bool IsArriveLastMaxLevel(LiveSkillInfo _info)
	{
		return _info.state >= _info.careerupNum;
	}

	/// <summary>
	/// Scans all combine-item rows for one whose target id and target type both match the item; the
	/// last match wins.
	/// </summary>
	public int GetItemCombinLevel(BagObjectInfo _bagobjectinfo)
	{
		int result;
		if (_bagobjectinfo != null)
		{
			List<CombinItemData> allConfigData = LoaderManager.Instance.GetAllConfigData<CombinItemData>();
			for (int i = 0; i < allConfigData.Count; i++)
			{
				if (allConfigData[i].targetItem == _bagobjectinfo.configID && allConfigData[i].targetType == (int)_bagobjectinfo.itemType)
				{
					this.comitidata = allConfigData[i];
				}
			}
			// comitidata is not cleared before the scan, so with no match this reads the row kept
			// from an earlier call.
			result = this.comitidata.lvlimit;
		}
		else
		{
			Debug.LogError("can not find combinitem, bagobjectinfo is null");
			result = 0;
		}
		return result;
	}
}
