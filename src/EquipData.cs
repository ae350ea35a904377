/*
 * Holds one equipment definition as a flat record of public fields with no behaviour; any field
 * the loader leaves unset keeps its C# default, 0 for ints and null for strings.
 */
using UnityEngine;

/// <summary>
/// Lets Unity's serializer store instances of this class inside other serialized objects and lists.
/// </summary>
[System.Serializable]
public class EquipData
{
    public int id;
    public int nameLid;
    public string icon;
    public int type;
    public int subType;
    public string needCareer;
    public int needLevel;//与职业需求二选一
    public int attributeCount;
    public int growAttributeID;
    public int desLid;
    public int price;
    public int mallPage;
    public int mallPageSubType;
    public int initTradePrice;
    public int singleHandWeapon;
    public int weaponid;
    public int headWearId;
    public int pageType;//页签ID
    public int subPageType;//页签子类别
    public int disappearTime;//装备的消失时间
    public int shopAttributeID;//商店附加随机属性
    public int shopItemID;//商店物品组ID
    public int qualityAddMinAttribute;//决定品质的最小属性数
    public int qualityAddMaxAttribute;//决定品质的最大属性数
    public int qualityUpNeedItem;//提升品质需要的道具ID
    public int qualityUpNeedItemNum;//提升品质需要的道具数量
    public int qualityUpCost;//提升品质需要的金币
    public int needCareerDesLid;//职业需求描述ID
    public int mountEatValue;//坐骑吞噬值
    public int iconType;
    public int initendure;//初始耐久
    public int combinMinAttributeId;//组合技属性加成下限
    public int combinMaxAttributeId;//组合技属性加成上限
    public int getType;//获取方式：0:时装  1：过程获取  2：商城装备  3：活动获取
    public int mallLid;//商城上架描述
    /// <summary>
    /// Unlike the int Lid fields such as desLid and buyLid, windowLid and npcLid are strings, so
    /// they cannot be used directly as numeric ids.
    /// </summary>
    public string windowLid;//弹框文本
    public string npcLid;//获取文本
    public int buyLid;//购买文本
    public int requireCost;//时装消耗
    public int shopShowValue;//时装上架价值
    public int gemAddQuality;//宝石转化品质所加属性数
    public int minPrice;//回购最低价格
    /// <summary>
    /// The three skill preview strings are distinguished only by their A, S and SS suffixes, one
    /// field per suffix.
    /// </summary>
    public string equipSkillPreviewA;
    public string equipSkillPreviewS;
    public string equipSkillPreviewSS;
    public int showByItemId;
    public string taskNeed_blue;
    public string taskNeed_green;
    public int taskValue;
    public int taskValue_blue;
}
