using System;
using UnityEngine;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class LevelData
{
	public int id;
	public int nameLid;
	/// <summary>
	/// 场景类型
	/// </summary>
	public int levelType;	
	public string sceneName;
	public string sceneActive;
	/// <summary>
	/// 关联的章节地图,如果无则为0
	/// </summary>
	public int chapterMapID;	
	/// <summary>
	/// 重连时在当前场景并重落后处于X米时，改变坐标到出生点
	/// </summary>
	public int updatepos;	
	public string bgmName;
	/// <summary>
	/// 玩家出生点
	/// </summary>
	public Vector3 bornPos;	
	/// <summary>
	/// 寻路时
	/// </summary>
	public Vector3 leftbottom;	
	/// <summary>
	/// Forms a box with leftbottom; each component of rightUp is expected to be at least the
	/// matching one in leftbottom.
	/// </summary>
	public Vector3 rightUp;
	/// <summary>
	/// NPC列表
	/// </summary>
	public string npclist;	
	public string winAnimation;
	public string startAnimation;
	/// <summary>
	/// 场景的最大人数
	/// </summary>
	public int maxCount;	
	/// <summary>
	/// 能否PK  1是可以  0是不可以
	/// </summary>
	public int canPk;	
	/// <summary>
	/// PK系统中，开始战斗的距离
	/// </summary>
	public int cutline;	
	/// <summary>
	/// 回城复活的ID,如果无则为0
	/// </summary>
	public int deathLevelID;	
	/// <summary>
	/// 原地复活的ID,如果无则为0
	/// </summary>
	public int pvpLevelID;	
	/// <summary>
	/// 地摊地图ID，如果无则为0
	/// </summary>
	public int stallLevelID;	
	/// <summary>
	/// 战力增减类型 1，增加 2，减少 3，都可以
	/// </summary>
	public int combatType;	
	/// <summary>
	/// 最小等级
	/// </summary>
	public int combatLevelMin;	
	/// <summary>
	/// The range runs from combatLevelMin to this value; keep the minimum no higher than the
	/// maximum.
	/// </summary>
	public int combatLevelMax;
	/// <summary>
	/// 最小值
	/// </summary>
	public int combatMin;	
	/// <summary>
	/// Same rule as the level range: combatMin should not exceed combatMax.
	/// </summary>
	public int combatMax;
	public string mapbg;
	/// <summary>
	/// 是否是公共地图,1表示能进,0表示不能进
	/// </summary>
	public int serviceMap;	
	/// <summary>
	/// 是否是复地图,1表示能进,0表示不能进
	/// </summary>
	public int copyMap;	
	/// <summary>
	/// 地图上屏幕遮挡特效
	/// </summary>
	public int effectSceneID;	
	/// <summary>
	/// 宝箱出现的初始坐标
	/// </summary>
	public Vector3 boxAreaBornPos;	
	/// <summary>
	/// Kept as a string, not as a Vector3 like the positions above.
	/// </summary>
	public string defaultRotation;
}
