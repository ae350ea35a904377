using System;

namespace DraviLix
{
    /// <summary>
    /// 活动Liveness类型
    /// </summary>
    [Serializable]
    public enum LivenessActivityType
    {
       /// <summary>
       /// Codes run 0 to 35 with no gaps; append new types after hangup.
       /// </summary>
       none = 0,
       activity_tower = 1, // 登塔活动
       activity_arena = 2, // 擂台活动
       activity_fight = 3, // 比武活动
       task_falancheng = 4, // 法轮
       task_treasure = 5, // 宝图
       task_single_circle = 6, // 职业师门单环
       task_career = 7, // 职业任务
       mob_treasure = 8, // 吉宝小怪
       mob_treasure_boss = 9, // 吉宝BOSS
       mob_ghost = 10, // 勇尸小怪
       task_five_ring = 11, // 五环之战
       task_guild = 12, // 帮派任务
       mob_invade = 13, // 魔军强袭小怪
       mob_invade_boss = 14, // 魔军强袭BOSS
       mob_treasure_fall = 15, // 降妖劫道
       activity_live =16,
       activity_king = 17, //天下第一王
       activity_guild = 18, //砸彩蛋
       activity_guild_bonfire = 19, //向帮派贡献材料
       activity_guild_robber = 20, //帮派强盗
       activity_double_exp = 21, //双倍经验
       task_zhuxian = 22,//主线任务
       activity_world_benefit = 23,//王座上的祝福
       activity_bonfire_chest = 24,//建造篝火产生宝箱
       activity_Shares = 25,//分享活动
       combat_tower = 26,//登塔战斗
       /// <summary>
       /// hang (27) and hangup (35) are separate codes; the note marks hangup as the new one.
       /// </summary>
       hang = 27, // 挂机
	   activity_sealed_area = 28, //封魔活动
       /// <summary>
       /// activity_tower_hard is 29, apart from activity_tower at 1.
       /// </summary>
       activity_tower_hard = 29,//登塔
       use_treasure = 30,//使用珍宝
       pvp_cr = 31,//乱斗战场
       challenge_easy = 32, // 每日挑战
       challenge_hard = 33, // 每日挑战
       colosseum = 34, //高斗场
       hangup = 35, // 新挂机
    }
}
