using System;
namespace DraviLix
{
    /// <summary>
    /// 道具属性
    /// </summary>
    [Serializable]
    public enum ItemAttribute
    {
        num=0,//数量
        place=1,//默认位置(1:背包)
        /// <summary>
        /// Key 2 here, but exchange_unlock_time is 8 in EquipAttribute.
        /// </summary>
        exchange_unlock_time = 2,//交易锁
    }

    /// <summary>
    /// 装备锁类型
    /// </summary>
    [Serializable]
    public enum ItemLockType
    {
        /// <summary>
        /// canSell is 0, the default lock type.
        /// </summary>
        canSell=0,//可以出售
        timeSell=1,//限时出售
        notSell=2//不可出售
    }

    /// <summary>
    /// 主显示类型
    /// </summary>
    public enum ItemMainPageType
    {
        /// <summary>
        /// Only member is 5; values 0 to 4 match no page type.
        /// </summary>
        food = 5 //食物
    }

    public enum ItemSubType
    {
        /// <summary>
        /// 宝石碎片
        /// </summary>
        mix=0,
        pet = 1,
        material = 2,
        food=3,
        jewel=4, //宝石
        other=5,

        /// <summary>
        /// 修行类别 修行仙丹
        /// </summary>
        careerup = 6,
        qualityup = 7,//进化丹
        skillup = 8,//技能培养丹
        orecombin = 9,//融魔丸
        grabpet = 10,
        exp=11,//经验
        cook = 12, //食谱书
        petcard = 13,//宠物
        treasuremap=14,
        treasuremap_high=15,
        /// <summary>
        /// No members have 17, 18 or 20.
        /// </summary>
        intimacy=16,//亲密度增加书
        beastsoul=19,//异兽之灵
        boom = 21,
        percentfood=22,//百分比增加属性食物
        award=23,//奖励箱
        mountscard = 24, //坐骑
        lottery=25, //幸运礼盒
        key=26,
        xianglian =27, //项链
        erhuan =28, //耳环
        jiezi =29, //戒指
        shouzhuo = 30, // 手镯
        toushi=31,//玩家属性增加药
        player_exp = 32,//给玩家加经验的食物
        hangupexpcard = 33,//加挂机时间的道具
    }

    /// <summary>
    /// 道具类型
    /// </summary>
    [Serializable]
    public enum ItemType
    {
        /// <summary>
        /// equip is 0, so an unset item type reads as equip.
        /// </summary>
        equip=0,
        item=1,
        partner=2,
        petcard=3
    }

    /// <summary>
    /// 类别的时间限制类型
    /// </summary>
    [Serializable]
    public enum KindLimitType
    {
        /// <summary>
        /// Starts at 1; mail (9) is the highest.
        /// </summary>
        main_task = 1,
        ring_task = 2,
        love_task = 3,
        tower = 4,
        upgrade_task = 5,
        treasure_map_task = 6,
        career_task = 7,
        guild_task = 8,
        mail=9
    }
}
