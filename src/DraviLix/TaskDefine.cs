using System;
using ProtoBuf;
using LitJson;


namespace DraviLix
{
	/// <summary>
	/// Implicit values run from 1 to 10 (five_ring_team); the explicit 18, 19, 23 to 26 leave gaps
	/// that must not be filled without matching the server.
	/// </summary>
	public enum TaskType
	{
		none = 0,
		career = 1,   //职业任务
		falan_circle,//法兰圈
		careerup, //转职
		main_line, //主线任务
		guild_task,  //公会任务
		money_task, //赚钱任务
		other_task,     //其他任务
		five_ring,            //五环任务
		single_circle,        //循环
		five_ring_team,     //五环副本任务
		gulid_pk = 18,  //公会挑战
		guide = 19,		//新手引导
		sealedarea = 23,		//封印区
		produce_task = 24,	//生产类任务
		grow_task = 25,	//	培养类任务
		monster_task = 26,	//	打怪类任务
		Target = 27, checkGuild = 28, editGuildMsg = 29,
	}

	public enum TaskUpdateType
	{
		day = 1,
		week,
	}
    //任务完成条件类型
    public enum TaskConditionType
    {
		/// <summary>
		/// Implicit from 0, so order is the wire value; only append new conditions at the end.
		/// </summary>
		collect_equip = 0,      //收集装备
		collect_item,           //收集道具
        kill_mob,               //杀怪
        progress,               //进度型
		collect_item_type,      //收集道具种类
		collect_pet,            //收集召唤兽
		guide,                  //指引类
		promate_equip,          //强化装备
		wash_equip,             //洗炼装备
		buy_item,               //买道具
		combin_item,            //合成道具
		get_pet,                //获得宠物
		modify_pet_attr,        //修改宠物属性
		use_equip,              //使用装备
		use_item,               //使用道具
		get_double_exp,         //获得双倍经验
		get_horse,              //获得坐骑
		use_horse,              //使用坐骑
		train_horse,            //培养坐骑
		update_pet,             //提升宠物技能
		learn_soul,             //学习附魂
		pet_skill_update,       //提升宠物技能
		role_skill_update,      //提升人物技能
		skill_lrean,            //学习新技能
		pet_level,              //宠物等级提升
		pet_point_reset,        //重置宠物
		pet_point_add,          //宠物升级加点
		intimacy_level,         //宠物亲密等级
		lrean_guild_skill,      //学习公会技能
		pet_level_num,          //多少宠物多少等级
		wakuang,                //挖矿
		caiji,                  //采集
		live_skill_make,        //提炼道具
		onsale,                 //寄售
		set_country,            //加入国家
		hello_world,            //问候世界
		join_guild,             //加入公会
		award_gift,             //领取任意礼包
		skill_level_num,        //多少技能多少级
		object_pet_level,       //指定等级的宠物的数量
		object_pet_skill,       //指定技能宠物的数量
		object_pet_set_fight,   //指定宠物带出
		take_activity,          //参加活动
		sealed_area,            //封印结界
		promate_equip_level,    //强化装备强化到几级
		collect_equip_type,     //收集特定结印的装备
		passive_skill_learn,    //玩家被动技能 学习
		passive_skill_up,       //玩家被动技能 提升
		pet_passive_skill_learn,    //宠物被动技能技能 学习
		pet_passive_skill_up,       //宠物被动技能 提升
		achieve_stars,              //每日之星活动的星数达到多少颗星
		draw_gift_ssjl,				//是否领取平台的限制奖
		arean_battle,				//竞技场挑战次数
		deposit_view,               //查看充值界面
		live_skill_make_equip,		//炼造指定装备
    }

	[Serializable]
    public enum TaskCombatState
    {
        none = 0,
        normalNpc,
        mingLei,
        anLei,
    };

    [Serializable]
    public enum TaskSumbitReason
    {
        success = 0,
        itemNotEnough = 1,	//道具不足
        levelNotEnough = 2,	//等级不足
        countNotEnough = 3,	//次数不足
    }
    public enum TaskAttr
    {
        count = 0,
        state = 1,
        TASK_ATTR_REMOVE_ITEM = 2,
    }
    public enum TaskTypeAttr
    {
        /// <summary>
        /// sumturn is the total number of completed rounds, while curturn counts attempts within
        /// the current round.
        /// </summary>
        sumturn = 0,   //总过了几轮，系统存储用
        curturn = 1,   //本轮来了几次
    }

}
