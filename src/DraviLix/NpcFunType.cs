using System;

namespace DraviLix
{
    /// <summary>
    /// npc功能类型
    /// </summary>
    [Serializable]
    public enum NpcFunType
    {
        /// <summary>
        /// none is 0, an NPC with no function.
        /// </summary>
        none=0,
        
        masterTask=1,//任务NPC
        careerChange=2,//职业转换
        careerUp=3,//职业提升

        qualityUp=4,//宠物品质提升
        shop=5,//商店
        combin=6,//进入五行破魔
        map=7,//传送地图
        challenge=8,//挑战宠物
        hangup=9,//挂机系统
        caiji=10,//采集tab显示NPC
        taskType=11,//采集技能任务
        title=12,//帮派称号显示npc
        arena=13,//竞技场是npc
        /// <summary>
        /// No member has 14, 15 or 17; grabpet is 16 and transfer 18.
        /// </summary>
        grabpet=16,//捕捉npc
        transfer=18,//传送NPC 通过传送ID传送
        mall=19,//商城NPC
        climbTower_entrance=20,//简单登塔入口
        climbTower_guard=21,//登塔守卫
        /// <summary>
        /// 功能16（系统）：根据传入的数据 中value的值 显示某个数据源内容 （该功能将不在扩展 临时的）
        /// </summary>
        viewCombat=22,
        fiveMatch=23,//五环npc
        tips=24, //西方的世说新语 （锤子）
        openbox=25,//高地宝箱开宝箱
        pettame=26,
        climbTower_entrance_hard=27,//困难登塔入口
        climbTower_master=28,
        serverpvp=29,//服务器pvp活动
        petshop=30, //宠物商店
        guildTalent = 31,//帮派天赋
        guildListOpen = 32, //打开帮派列表
        guildEnter = 33, //进入帮派
        holidayGiftOpen = 34,//打开节日礼包界面
        convenientTeam=35,
        mysteryshop=36,//神秘商店
        sealed_area_entrance = 37,//进入封印地入口
        sealed_area_treasure = 38,//封印地可收集宝箱
        sealed_area_transfer = 39,//封印地传送NPC
        combat_record = 40,//点击这个NPC，会打开战斗记录列表
        sealed_area_awardpreview = 41, //封印地奖励预览
        soulrecicle = 42,//宠物灵魂回收npc
    }

    /// <summary>
    /// npc地图显示类型
    /// </summary>
    public enum NpcMapShowType
    {
        /// <summary>
        /// Starts at 1: func 1, normal 2.
        /// </summary>
        func=1,//特殊功能
        normal=2//普通NPC
    }

    /// <summary>
    /// NPC子类型（只对NPCType转换有效）
    /// </summary>
    public enum NpcSubType
    {
        /// <summary>
        /// normal is 0, so an unset subtype reads as normal.
        /// </summary>
        normal=0,
        sealedarea=1,//封印领域
        livedekaron=2,//活动 战场领域
    }

    /// <summary>
    /// npc类型
    /// </summary>
    public enum NpcType
    {
        /// <summary>
        /// Starts at 1; 0 matches no NPC type.
        /// </summary>
        normal=1,//task服务器出现的npc
        transfer=2,//场景转换NPC
        chapterLevel=3,//章节场景
        task = 4,//任务
        hp=5,//血量
		fightNumber =6,//战斗领取奖励次数
		award = 7//可以领取的物品，有物品数量
	}

}
