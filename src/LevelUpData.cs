using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class LevelUpData
{
	/// <summary>
	/// One row per level, so ids should run without gaps in whatever order lookups expect.
	/// </summary>
	public int id;
	public int exp;
	public int PartnerLevelUpExp;
	/// <summary>
	/// 体力值
	/// </summary>
	public int vp;	
	/// <summary>
	/// The trailing tab is harmless; this field is still a plain int.
	/// </summary>
	public int sp;	
	public int limitPartnerLevel;
	public int equipLevel;
	public int circleTaskExp;
	public int gold;
	public int mallmoney;
	public int partnerMaxSkillLevel;
	public int showLevel;
	public int showCareerLevel;
	/// <summary>
	/// 技能
	/// </summary>
	public int normalMaxSkillLevel;	
	/// <summary>
	/// 被动技
	/// </summary>
	public int passiveSkillMaxLevel;	
	/// <summary>
	/// 章节
	/// </summary>
	public int chaptermapId;	
	/// <summary>
	/// Every reward column is a per-level int, so a blank cell should load as zero.
	/// </summary>
	public int guildExp;
	public int guildmoney;
	public int guildContribution;
	public int careerExp;
	public int careerGold;
	public int baotuExp;
	public int baotuGold;
	public int activityExp;
	public int easyTowerExp;
	public int easyTowerGold;
}
