using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class ItemData
{
	/// <summary>
	/// Prices are plain ints, so a zero in the table loads as zero rather than as a missing value.
	/// </summary>
	public int id;
	public int nameLid;
	/// <summary>
	/// Icon图片
	/// </summary>
	public string icon;	
	/// <summary>
	/// 拥有等级
	/// </summary>
	public int needLevel;	
	/// <summary>
	/// 类型
	/// </summary>
	public int type;	
	/// <summary>
	/// 钻石价格
	/// </summary>
	public int price;	
	/// <summary>
	/// 金币价格
	/// </summary>
	public int priceGold;	
	public int desLid;
	public int useLid;
	/// <summary>
	/// 奖励
	/// </summary>
	public int awardID;	
	/// <summary>
	/// 所属商城
	/// </summary>
	public int mallPage;	
	/// <summary>
	/// Pairs with mallPage above; the two together pick the shop page and tab.
	/// </summary>
	public int mallPageSubType;
	public int initTradePrice;
	public int skillID;
	public int skillLevel;
	public int pageType;
	public int subPageType;
	public int mallLid;
	/// <summary>
	/// Unlike the other text keys this one is a string, so an empty cell loads as an empty or null
	/// string rather than zero.
	/// </summary>
	public string windowLid;
	public string npcLid;
	public int buyLid;
	/// <summary>
	/// 快捷使用
	/// </summary>
	public int quickShow;	
	/// <summary>
	/// 嵌入的武器
	/// </summary>
	public int inlayWeapon;	
	/// <summary>
	/// 武器概率
	/// </summary>
	public int inlayWeaponRate;	
	/// <summary>
	/// 嵌入装备
	/// </summary>
	public int inlayArmor;	
	public int inlayArmorRate;
	/// <summary>
	/// 品质
	/// </summary>
	public int quality;	
	public int initBound;
	/// <summary>
	/// 稀有度
	/// </summary>
	public int rare;	
	public int shopItemID;
	public int combinItemID;
	/// <summary>
	/// 点心经验
	/// </summary>
	public int mountEatValue;	
	/// <summary>
	/// 物品的价值
	/// </summary>
	public int itemValue;	
	/// <summary>
	/// 精简描述
	/// </summary>
	public int simpleDesLid;	
	/// <summary>
	/// 消耗品ID
	/// </summary>
	public int costItemID;	
	/// <summary>
	/// 获得物品的公告ID
	/// </summary>
	public int noticeID;	
	public int combatDesLanID;
	public int blink;
	public int minPrice;
	public int taskNeed;
	public int taskValue;
	/// <summary>
	/// 使用按钮
	/// </summary>
	public string useBtn;	
	/// <summary>
	/// 合成按钮
	/// </summary>
	public int combinBtn;	
	/// <summary>
	/// 制作按钮
	/// </summary>
	public int makeBtn;	
	/// <summary>
	/// 获得物品的界面
	/// </summary>
	public int getType;	
	/// <summary>
	/// 职业界面使用
	/// </summary>
	public int workBtn;	
	public int changeColor;
	public int effectId;
	public int failEffectId;
}
