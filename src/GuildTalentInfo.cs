/*
 * Pairs one GuildTalentData config row with the guild's learned level for that talent. Instances
 * come only from the two NewGuildTalentInfo factories, which look up the row, parse its
 * comma-separated list of caps per guild level and compute the passive attribute set. When the row
 * is missing, the factories log an error and return null. Changing level recomputes the passive
 * attributes, and the cap queries index the parsed list by guild level.
 */
using System;
using System.Collections.Generic;
using DraviLix;

public class GuildTalentInfo
{
	protected WinAttributeSet mPassiveAttribute = null;

	private GuildTalentData mGuildTalentData = null;
	private List<int> mListLevel = null;
	private int mLevel = 0;

	/// <summary>
	/// Private so that every instance is built through a factory, which sets mGuildTalentData
	/// before any member reads it.
	/// </summary>
	private GuildTalentInfo()
	{

	}

	public static GuildTalentInfo NewGuildTalentInfo(int _talentid)
	{
		GuildTalentInfo talentInfo = null;
		GuildTalentData talentData = LoaderManager.Instance.GetConfigData<GuildTalentData>(_talentid);
		if (talentData != null) 
		{
			talentInfo = new GuildTalentInfo();
			talentInfo.ResetGuildTalentData(talentData);
			// Needed at level 0, where the level setter never runs, so that the passive set is
			// still built.
			talentInfo.UpdateAttribute();
		}
		else
			Debuger.LogError("can not find the guildtalentdata id = " + _talentid);
		return talentInfo;
		}

		public static GuildTalentInfo NewGuildTalentInfo(ServerGuildTalentdData _data)
		{
			GuildTalentInfo talentInfo = null;
			GuildTalentData talentData = LoaderManager.Instance.GetConfigData<GuildTalentData>(_data.configid);
			if (talentData != null) 
			{
				talentInfo = new GuildTalentInfo();
				talentInfo.ResetGuildTalentData(talentData);
				// A nonzero level already recomputes attributes inside the setter; the following
				// call covers level 0.
				talentInfo.level = _data.level;
				talentInfo.UpdateAttribute();
			}
			else
				Debuger.LogError("can not find the guildtalentdata id = " + _data.configid);

			return talentInfo;
		}

		public WinAttributeSet passiveAttribute
		{
			get { return mPassiveAttribute; }
		}

		public void ResetSkllInfo(int _skillid)
		{
			GuildTalentData data = LoaderManager.Instance.GetConfigData<GuildTalentData>(_skillid);
			if (data != null)
				ResetGuildTalentData(data);
		}

		/// <summary>
		/// Does not recompute the passive attributes; they stay as before until UpdateAttribute
		/// runs or level changes.
		/// </summary>
		public void ResetGuildTalentData(GuildTalentData _data)
		{
			mGuildTalentData = _data;
			mListLevel = Utils.GetIntListByComma(_data.levelStr);
		}

		public int configID
		{
			get { return mGuildTalentData.id; }
	}

	public string icon
	{
		get{ return mGuildTalentData.icon; }
	}
	protected void UpdateAttribute()
	{
		if (!string.IsNullOrEmpty(mGuildTalentData.passiveAttribute)) {
			mPassiveAttribute = GameUtils.GetAttributeSetByLevelStr(mGuildTalentData.passiveAttribute, level);
		}
	}
	public int level
	{
		get { return mLevel; }
		set 
		{
			if (value != mLevel) 
			{
				mLevel = value;
				UpdateAttribute ();
			}
		}
	}

	public int GetOpenLevel()
	{
		// Returns the first 1-based guild level whose cap is above 0; for example, "0,0,1,2" gives
		// 3, and a list with no positive cap gives 0.
		for (int i=0; i<mListLevel.Count; ++i) 
		{
			if (mListLevel [i] > 0) {
				return i + 1;
			}
		}
		return 0;
	}

	//根据当前军团等级得到该技能的最大等级
	public int GetMaxLevel(int _guildlevel)
	{
		// Guild level is a 1-based index into the cap list; with "0,0,1,2", guild level 4 gives 2,
		// and level 5, which is out of range, gives 0.
		int index = _guildlevel - 1;
		if (index >= 0 && index < mListLevel.Count) 
		{
			return mListLevel [index];
		}
		return 0;
	}

	public bool IsOpen(int _guildlevel)
	{
		return GetMaxLevel (_guildlevel) > 0;
	}

	public string name 
	{
		get { return LanguageManager.Instance.GetLanguage(mGuildTalentData.nameLid); }
	}

	public string GetDetailDes()
	{
		if (level == 0)
			return LanguageManager.Instance.GetLanguage(mGuildTalentData.learnLid);
		else
		{
			if (string.IsNullOrEmpty(mGuildTalentData.tipsData))
				return LanguageManager.Instance.GetLanguage(mGuildTalentData.desLid);

			string[] strs = mGuildTalentData.tipsData.Split(new char[] { ';' });
			List<string> listTips = new List<string>();
			foreach (string str in strs)
			{
				List<int> listInt = Utils.GetIntListByComma(str);
				if (listInt.Count >= 3)
				{
					// Integer division makes the value rise in steps every listInt[2] levels; for
					// example, "500,100,2" at level 5 gives 5/2 = 2, then 2×100+500 = 700, shown
					// as "7". A step of 0 throws DivideByZeroException.
					int per = level / listInt[2] * listInt[1] + listInt[0];
					listTips.Add((per/100f).ToString());
				}
			}
			return LanguageManager.Instance.GetLanguage(mGuildTalentData.desLid, listTips.ToArray());
		}
	}

	public bool isPartner
	{
		get { return mGuildTalentData.ispartner > 0; }
	}

	public string othericon
	{
		get { return mGuildTalentData.othericon; }
	}
}
