using System;

namespace DraviLix
{
    /// <summary>
    /// 装备属性
    /// </summary>
    [Serializable]
    public enum EquipAttribute
    {
		/// <summary>
		/// Keys set explicitly 0 to 8; keep them fixed when adding keys.
		/// </summary>
		partner = 0,  //装备伙伴
		attribute = 1,//装备的属性  jsonobjstr
		quality = 2,  //装备的品质
		strengthen = 3,//强化等级
		washid = 4,//绑定的洗练语法id
		tempwashid = 5,//临时洗练的语法id
		validterm = 6,  //装备有效性
		durable = 7,  //装备的耐久
		/// <summary>
		/// This key is 8 here but 2 in ItemAttribute; keys are per enum, not shared.
		/// </summary>
		exchange_unlock_time = 8, //时间锁
    }

    /// <summary>
    /// 装备操作结果
    /// </summary>
    [Serializable]
    public enum EquipOpReslut
    {
        /// <summary>
        /// 成功
        /// </summary>
        success = 0,
        /// <summary>
        /// 失败
        /// </summary>
        failed = 1,
        /// <summary>
        /// 失败down
        /// </summary>
        failed_down = 2,
        /// <summary>
        /// 失败销毁
        /// </summary>
        failed_del = 3
    }
    /// <summary>
    /// white is 0, so an unset quality reads as white; values rise 0 to 5 in listed order.
    /// </summary>
    [Serializable]
    public enum EquipQuality
    {
        /// <summary>
        /// 白色装备
        /// </summary>
        white = 0,
        /// <summary>
        /// 绿色装备
        /// </summary>
        green = 1,
        /// <summary>
        /// 蓝色装备
        /// </summary>
        blue = 2,
        /// <summary>
        /// 紫色装备
        /// </summary>
        purple = 3,
        /// <summary>
        /// 红色装备
        /// </summary>
        red = 4,
        /// <summary>
        /// 金色装备
        /// </summary>
        golden = 5

    }
    /// <summary>
    /// 物品类型
    /// </summary>
    [Serializable]
    public enum EquipType
    {
        /// <summary>
        /// 武器
        /// </summary>
        weapon = 0,
        /// <summary>
        /// 帽子
        /// </summary>
        hat = 1,
        /// <summary>
        /// 衣服
        /// </summary>
        clothes = 2,
        /// <summary>
        ///鞋子
        /// </summary>
        shoes = 3,
        /// <summary>
        /// 盾牌
        /// </summary>
        shield = 4,
        /// <summary>
        /// 头饰
        /// </summary>
        headdress = 5,
        /// <summary>
        /// 手环
        /// </summary>
        bracelet = 6,
        /// <summary>
        /// 耳环
        /// </summary>
        earrings = 7,
        /// <summary>
        ///项链
        /// </summary>
        necklace = 8,
        /// <summary>
        /// 戒指
        /// </summary>
        ring = 9
    }
}
