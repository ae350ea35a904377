using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class PartnerTable : ScriptableObject, IDataList
{

	/// <summary>
	/// Holds all partner rows; the list initializer means an unloaded table is an empty list, not
	/// null.
	/// </summary>
	public List<PartnerData> itemList = new List<PartnerData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return itemList;
    }

    /// <summary>
    /// Casts with no check, so a mismatched row type throws InvalidCastException.
    /// </summary>
    public void AddDataObj(System.Object _data)
    {
        itemList.Add((PartnerData)_data);
    }
}
[Serializable]
public class PartnerData{
	/// <summary>
	/// Row key; per their own comments, other tables refer to partners through fields such as
	/// challengeNpc and growValue.
	/// </summary>
	public int id;
	/// <summary>
	/// 

/// 0为随机

	/// </summary>
	public int career;
	public int nameLid;
	/// <summary>
	/// 

/// 模型

	/// </summary>
	public int modelID;
	/// <summary>
	/// 

/// 武器

	/// </summary>
	public int weaponID;
	/// <summary>
	/// 

/// 缩放

	/// </summary>
	public float scale;
	/// <summary>
	/// 

/// 种族p_race

	/// </summary>
	public int race;
	/// <summary>
	/// 

/// 属性p_attribution0

	/// </summary>
	public int attributeID;
	/// <summary>
	/// 

/// 不学普通攻击

	/// </summary>
	public int normalSkill;
	/// <summary>
	/// 

/// 天赋技能池ID

	/// </summary>
	public string talentSkill;
	/// <summary>
	/// 

/// 辅助技能池ID

	/// </summary>
	public string assistantSkillPool;
	/// <summary>
	/// 

/// 仙符ID

	/// </summary>
	public int wuxingID;
	/// <summary>
	/// 

/// 初始宠物职业介绍

	/// </summary>
	public int careerdesLid;
	/// <summary>
	/// 

/// 界面描述

	/// </summary>
	public int desLid;
	/// <summary>
	/// 

/// 体力

	/// </summary>
	public int inittilipoint;
	/// <summary>
	/// 

/// 力量

	/// </summary>
	public int initliliangpoint;
	/// <summary>
	/// 

/// 灵巧

	/// </summary>
	public int initlingqiaopoint;
	/// <summary>
	/// 

/// 速度

	/// </summary>
	public int initsudupoint;
	/// <summary>
	/// 

/// 金盛

	/// </summary>
	public int initjinshengpoint;
	/// <summary>
	/// 

/// 商城页面

	/// </summary>
	public int mallPage;
	/// <summary>
	/// These two fields carry no comment; they sit after mallPage and keep the table's column
	/// order.
	/// </summary>
	public int mallPageSubType;
	public int initTradePrice;
	/// <summary>
	/// 

/// 可成长的最大体质值

	/// </summary>
	public int maxtilipointgrow;
	/// <summary>
	/// 

/// 可成长的最大力量值

	/// </summary>
	public int maxliliangpointgrow;
	/// <summary>
	/// 

/// 可成长的最大灵巧值

	/// </summary>
	public int maxlingqiaopointgrow;
	/// <summary>
	/// 

/// 可成长的最大速度值

	/// </summary>
	public int maxsudupointgrow;
	/// <summary>
	/// 

/// 可成长的最大金盛值

	/// </summary>
	public int maxjinshengpointgrow;
	/// <summary>
	/// 

/// 可成长的最小体质值

	/// </summary>
	public int mintilipointgrow;
	/// <summary>
	/// 

/// 可成长的最小力量值

	/// </summary>
	public int minliliangpointgrow;
	/// <summary>
	/// 

/// 可成长的最小灵巧值

	/// </summary>
	public int minlingqiaopointgrow;
	/// <summary>
	/// 

/// 可成长的最小速度值

	/// </summary>
	public int minsudupointgrow;
	/// <summary>
	/// 

/// 可成长的最小金盛值

	/// </summary>
	public int minjinshengpointgrow;
	/// <summary>
	/// 

/// 售卖星级

	/// </summary>
	public int sellStar;
	/// <summary>
	/// 

/// 初始自带技能个数

	/// </summary>
	public int initSkillCount;
	/// <summary>
	/// 

/// 切磋请求的npc

	/// </summary>
	public int challengeNpc;
	/// <summary>
	/// 

/// 抓宠等级，如果该宠物没有被抓取过，客户端倒数第二只宠物时提示

	/// </summary>
	public int graplevel;
	/// <summary>
	/// 

/// 随宠物品质+技能栏位

	/// </summary>
	public string qualityAddSkillCount;
	/// <summary>
	/// 

/// 宠物等级到100级时增加技能栏位

	/// </summary>
	public string levelAddSkillCount;
	/// <summary>
	/// These fields have no comment in the table and are stored exactly as the loader supplies
	/// them.
	/// </summary>
	public int recommendPointID;
	public int getSoul;
	public int baseGrowthPool;
	/// <summary>
	/// 

/// 基础成长池上限最大总值

	/// </summary>
	public int maxBaseGrowth;
	/// <summary>
	/// 

/// 如果减到无法再减，则返还这一个道具，某些只能一次的返还数量

	/// </summary>
	public int transformItem;
	/// <summary>
	/// Paired with transformItem, whose comment says this is the single item returned once nothing
	/// more can be reduced.
	/// </summary>
	public int transformItemNum;
	/// <summary>
	/// 

/// 稀有度

	/// </summary>
	public int rare;
	/// <summary>
	/// 

/// 宠物是否可以进化

	/// </summary>
	public int combin;
	/// <summary>
	/// The ints from here to chongzhihuodong have no comment and are read as plain values.
	/// </summary>
	public int attackSpeak;
	public int beAttackSpeak;
	public int attackSpeakPro;
	public int beAttackSpeakPro;
	public int taskPrice;
	public int itemId;
	public int canGrapLevel;
	public int chongzhihuodong;
	/// <summary>
	/// 

/// 宠物培养附带属性，数值为百分数格式填写

	/// </summary>
	public string IntimacyAttribute;
	/// <summary>
	/// 

/// 基础摆摊回收价

	/// </summary>
	public int minPrice;
	/// <summary>
	/// 

/// 成长对应的资质，ID在表中PartnergrowthTable中定义，如：1,2,3

	/// </summary>
	public string growValue;
	/// <summary>
	/// 

/// 宠物图鉴展示出来的宠物，这个会在PartnerTable中配置

	/// </summary>
	public int cansee;
	/// <summary>
	/// Neither field has a comment in the table.
	/// </summary>
	public int mallSkillId;
	public int showValue;

	/// <summary>
	/// Has an empty body, so calling it has no effect on the row.
	/// </summary>
	public void Init()
	{
	}
}
