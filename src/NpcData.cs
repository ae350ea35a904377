using System;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class NpcData{
	public int id;
	public int nameLid;
	/// <summary>
	/// 

/// 0:正常NPC

/// 1：宝箱

/// 2：传送

/// 3：场景特殊控件

/// 4：会飞的NPC

/// 5：NPC冒险日志

/// 6：新手邮件

/// 7：读取与战斗无关的技能特效

/// 8：寻路用控件

/// 9：Tips控件

/// 10：采集物

/// 11：旗子带移动

/// 12：旗子带采集

/// 13：提示控件

/// 100 战斗界面
/// 保卫战使用NPC控件标记召唤类型

	/// </summary>
	public int type;
	/// <summary>
	/// 

/// 模型ID

	/// </summary>
	public int modelID;
	/// <summary>
	/// 

/// 缩放比例

	/// </summary>
	public float scale;
	/// <summary>
	/// 

/// 位置

	/// </summary>
	public Vector3 position;
	public Vector3 rotation;
	/// <summary>
	/// 

/// 跳转地图的Level表ID

	/// </summary>
	public int transferLevelid;
	/// <summary>
	/// 

/// 对话打开的剧情的章节关卡ID

	/// </summary>
	public int chapterLevelID;
	/// <summary>
	/// 

/// 对话语言表中的ID

	/// </summary>
	public string languageLid;
	/// <summary>
	/// 

/// 此NPC能点击的功能ID
/// ai对应Ai类型
/// 遇敌npc对应队伍表的ID
/// 传送对应map的ID
/// 召唤保卫战使用NPC控件标记召唤的怪物组

	/// </summary>
	public string funIDs;
	/// <summary>
	/// 

/// 能和此NPC交互的角色距离。 

	/// </summary>
	public float distance;
	/// <summary>
	/// 

/// 显示功能列表对应的显示文本ID 

	/// </summary>
	public int funLid;
	/// <summary>
	/// 

/// 采集物可采摘次数

	/// </summary>
	public int collectionlvlmt;
	/// <summary>
	/// 

/// 接任务npc或其他需注明章节id
/// 召唤保卫战怪物所需关卡条件

	/// </summary>
	public int levelID;
	/// <summary>
	/// 

/// 是否显示在小地图

	/// </summary>
	public int showMob;
	/// <summary>
	/// 

/// 对话展示模型是否可以旋转

	/// </summary>
	public int canRotate;
	/// <summary>
	/// 

/// 抓宠人的对话会开章节关卡ID

	/// </summary>
	public int grapChapterLevel;
	/// <summary>
	/// 

/// 武器预设ID

	/// </summary>
	public int weaponid;
	/// <summary>
	/// 

/// 头饰预设ID

	/// </summary>
	public int headdressid;
	/// <summary>
	/// 

/// 盾牌预设ID

	/// </summary>
	public int shieldid;
	/// <summary>
	/// 

/// 小地图中的NPC标记类型id
/// 宝箱显示对应功能  

	/// </summary>
	public int mapShowType;
	/// <summary>
	/// 

/// NPC冒险日志ID

	/// </summary>
	public int noteid;
	/// <summary>
	/// 

/// 开宝箱奖励

	/// </summary>
	public int npcAwardID;
	/// <summary>
	/// 

/// 打开宝箱需要的道具

	/// </summary>
	public int openNeedItem;
	/// <summary>
	/// 

/// 打开宝箱需要的道具个数

	/// </summary>
	public int openNeedNum;
	/// <summary>
	/// 

/// 开宝箱需要的商会职位ID

	/// </summary>
	public int openNeedGuildTitle;
	/// <summary>
	/// 

/// 飞纸飞机NPC闲聊的文字ID 

	/// </summary>
	public int noticeID;
	/// <summary>
	/// 

/// 头像资源名 

	/// </summary>
	public string icon;
	/// <summary>
	/// 

/// 是否加载小地图展示的（和寻路统一） 

	/// </summary>
	public int mapSee;
	/// <summary>
	/// 

/// AI类型

	/// </summary>
	public string ais;
	/// <summary>
	/// 

/// 采集物最大采集者数量

	/// </summary>
	public int collectmanlvlmt;
	public int titleNameLid;
	public int seeName;
	public string mapIcon;
	public string mapIconAtlas;
	/// <summary>
	/// 

/// 切磋NPC显示战斗力进度 

	/// </summary>
	public int progressID;
	public float visibleDis;
	public int npcSubType;
	public int level;
}
