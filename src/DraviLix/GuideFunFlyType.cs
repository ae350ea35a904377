using System;

namespace DraviLix
{
    /// <summary>
    /// 上升的类型枚举
    /// </summary>
    [Serializable]
    public enum GuideFunFlyType
    {
        /// <summary>
        /// down is 0, so an unset fly type reads as down.
        /// </summary>
        down = 0,
        left = 1,
        right = 2      
    }

    /// <summary>
    /// 引导的功能类型
    /// </summary>
    [Serializable]
    public enum GuideFunType
    {
		none = 0, //用来做默认值
        /// <summary>
        /// Codes run 0 to 54 with no gaps; append after singleRecharge so stored codes keep their
        /// meaning.
        /// </summary>
        hero = 1,
        pet = 2,//伙伴
        equip = 3,//装备
		bag = 4,//背包
		product = 5,//制作
        team = 6,
        guild = 7,//帮派
        social = 8,//社会
        activity = 9,//活动
        hangup = 10,//挂机
        award = 11,//幻境
        fun = 12,//功能
        worldmap = 13,
		master_skill = 14,//人物技能
		master_mount = 15,//坐骑
		master_careerup = 16, //人物修行
		master_petcard = 17,//坐骑卡牌
		partner_petwash = 18,//宠物洗练
		partner_petskill = 19,//宠物技能
		partner_careerup = 20, //宠物修行
		partner_petsoul = 21,//异兽灵
		equip_streng = 22,//装备强化
		equip_wash = 23,//装备洗练
		equip_careerup = 24, //装备进阶
	    handbook=25,//图鉴
	    rank=26,//排行榜
        roleInformation = 27,//宠物信息
        auctionhouse = 28,
        auctionhouse_store = 29,
        auctionhouse_recharge = 30,
        activity_sgin = 31,
		activity_levelgift = 32,
        auctionhouse_sell = 33,
		activity_worldGift = 34,
        activity_holidayGift = 35,//节日活动
		firstbuygift = 36,
        monthbuygift = 37,
        hide = 38,//隐藏按钮不参与任何引导
        gametarget=39,
        masterfun_btn=40,
        pet_disband=41,//解散宠物
        buysalesgift=42,
        sharebtn=43,
        jinbiaosai = 44, //金币赛
        bagmakesub = 45,
        bagtreasure = 46,
        bagpetcard = 47,
        expback=48,
        hangupchapter=49,
        activity_act=50,
        activity_challenge=51,
        activity_award=52,
        fb_entrance=53,
        singleRecharge=54
    }

    /// <summary>
    /// 向导任务
    /// </summary>
    public enum GuideTask
    {
        /// <summary>
        /// 采集制作
        /// </summary>
        guide_caiji=1,
        /// <summary>
        /// 伍康任务
        /// </summary>
        guide_wakang=2,
        /// <summary>
        /// 制作原石向导
        /// </summary>
        make_equip_stone=3,
        /// <summary>
        /// 制作装备向导
        /// </summary>
        make_equip=4,
        /// <summary>
        /// 角色学习技能
        /// </summary>
        learn_role_skill=5,
        /// <summary>
        /// 宠物学习技能
        /// </summary>
        learn_pet_skill=6,
        /// <summary>
        /// 角色升级技能
        /// </summary>
        level_role_skill =7,
        /// <summary>
        /// 宠物升级技能
        /// </summary>
        level_pet_skill=8,
        /// <summary>
        /// 宠物洗练
        /// </summary>
        pet_wash=9,
        /// <summary>
        /// 使用宝石
        /// </summary>
        use_stone=10,
        /// <summary>
        /// 灵魂技能
        /// </summary>
        learn_soul_skill=11,
        /// <summary>
        /// 使用卡片
        /// </summary>
        use_card=12,
        /// <summary>
        /// 获取坐骑
        /// </summary>
        get_horse=13,
        /// <summary>
        /// 制作药水
        /// </summary>
        make_yao=14,
        /// <summary>
        /// 制作钥匙
        /// </summary>
        make_key=15,
        /// <summary>
        /// 制作炸弹
        /// </summary>
        make_bomb=16,
        /// <summary>
        /// 拥有20个宠物
        /// </summary>
        have20pet=17,
        /// <summary>
        /// 拥有30个宠物
        /// </summary>
        have30pet=18,
		/// <summary>
		/// 完成宝石任务
		/// </summary>
		country_task=19,
    }
}
