using System;
using ProtoBuf;
using LitJson;


namespace DraviLix
{
	/// <summary>
	/// Values are shared with the server, so a member must never be renumbered or reordered; add
	/// new members only at the end.
	/// </summary>
	[Serializable]
	public enum PlayerQueryType
	{
		login = 0,
		chat,
		rank,
		friendsOperate,
		fiveRingTaskPlayer,
	}

	[Serializable]
	public enum RechargeType
	{
		/// <summary>
		/// Starts at 1, so a zero value is not a valid recharge type; month, buysales and
		/// depositPackage follow as 2, 3 and 4.
		/// </summary>
		normal = 1, 
		month,
		buysales,
		depositPackage,
	}
	[Serializable]
	public enum RechargeRecordState
	{
		/// <summary>
		/// Numbering starts at 1; members run req, validate, then fail or succ as 2, 3 and 4.
		/// </summary>
		req = 1,	//请求购买
		validate,	//验证状态
		fail,		//失败
		succ,		//成功
	}
	[Serializable]
	public enum PvpActivityType
	{
		normal = 0,		//普通
		pvp1v1,         //PVP竞技场1V1
		/// <summary>
		/// The explicit 5 leaves 2 to 4 unused; the members after it take 6, 7, 8 and 9, so
		/// inserting a member here shifts every cross-server value.
		/// </summary>
		pvp5v5 = 5,     //PVP族战
		cross1v1,		//跨服1v1
		cross5v5_king,	//跨服5v5(帝国战场)
		cross5v5_guild,	//跨服5v5(公会战)
		cross_cr,		//跨服CR
	}
    
	[Serializable]
	public enum PvpAwardType
	{
		/// <summary>
		/// Values are grouped by tens: the 1v1 awards use 1 to 3, the team awards 10 to 13. Keep
		/// each group inside its range.
		/// </summary>
		pvp1v11		= 1,	//pvp1v1  
		pvp1v12		= 2,	//pvp1v1强化材料
		pvp1v13		= 3,	//pvp1v1技能点
		pvptype		= 10,	//族战
		pvp5v51		= 11,	//帝国战
		pvp5v52		= 12,	//公会战
		pvp5v53		= 13,	//公会战活动时间奖励
	}
    
	[Serializable]
	public enum ServiceMapType
	{
		/// <summary>
		/// Values run from 0, so normal also stands for the default of an unset field.
		/// </summary>
		normal = 0,
		livedekaron,
		king,
		guildfight,
        cr,
	}

	[Serializable]
	public enum TipsQueryType
	{
		mallBuy = 0,
		mallBuyIcon	,
		mallSell,
		chat,
	}

	public enum QueryFigureType
	{
		/// <summary>
		/// Not marked Serializable, unlike most of the enums in this file.
		/// </summary>
		cur=0,	//当前占星
		fb,		//副本占星
		cus,	//定制占星
	}

	public enum RankType
	{
		/// <summary>
		/// Starts at 1; pet_arena ends up as 11. Appending keeps the existing values stable.
		/// </summary>
		rolefight = 1,
		petfight,
		guild,
		king,
		world_king,
		arena,
		world_live,
		cr_fight,
		world_treasure,
		last_world_treasure,
		pet_arena,
		pvp,
	}

	[Serializable]
	public enum TimeNoticeActivityType
	{
		guildfire = 1,
		guildrobber,
	}

	[Serializable]
	public enum TimeType
	{
		once = 1,
		once_every_week,
	}

	[Serializable]
	public enum TeamAttribute
	{
		/// <summary>
		/// Every member is implicitly numbered in order, so one insertion or deletion anywhere
		/// shifts every later attribute id and breaks agreement with the server. Only append new
		/// members before the closing brace.
		/// </summary>
		name = 0,
		guild_id,
		guild_join,
		guild_name,
		guild_contribution,
		guild_identity,
		guild_donation_count,
		guild_partInTime,
        guild_taskprogress,
		/// <summary>
		/// Members prefixed with an underscore are team-internal attributes, per the note on _team.
		/// </summary>
		_team,//独立属性 仅限队伍内部访问
		_teampos,
		_teamstate, //队伍状态 inteam, leaveteam
		_teammatch,//队伍是否匹配
		career,
		level,
		exp,
		maxexp,
		vp,
		maxVp,
		sp,
		maxSp,
		gold,
		money,
		arenapoint,
		soul,
		honor,
        trophy,
        crown,
		arenarank,
		arenascore,
		/// <summary>
		/// This attribute is erased when the arena count is reset, not merely set to zero.
		/// </summary>
		arenarefreshtime,  //erase 删除属性 重置竞技场次数时使用
		arena_exp_count,
		arena_dan,
		arena_noticeWhenAchieveTen,
		petid,  //属性 showpetid
		idpetid,//属性 保存idcombatpet
		weapon,
		clothes,
		headwear,
		shield,
		weapon_strengthen_level,
		vip,
		wuxing,
		_player_battle, //战斗队伍数据
		sign,
		signed,
		sign2,  //昨日签到次数
		_userdatavalue,
		guide,
		online_gift_award,	//在线领奖的次数
		online_gift_award_can,	//在线领奖的在线总时间
		/// <summary>
		/// Time remaining until the next online reward.
		/// </summary>
		online_gift_award_time,	//距离下一次领奖的时间(服务器套用起竞技场刷新次数时间的机制)
		level_gift_award,	//等级礼包
		new_player_gift_award,
		new_player_gift_award_can,	//每日之星等级礼包领取的等级
        guide_fun,   //每个功能第一次显示的记录
		mall_money, //protect变量 商城信件
        eat_vp_flag,
		use_title,
        partner_count,   //伙伴数量
		collection_state,//采集状态 CollectionState
		collection_mood,//采集心情 CollectionMood
        caiji_speed_time,//采集速成
        _unstamp_caiji,//未结印采集
        caiji_speed_count,//采集速成次数
		is_hang_state,  //挂机状态 HangState
		hang_bag_max,  //挂机获得的道具格子数
		hang_pet_max,   //挂机获得的伙伴数
		hang_pet_buy_count,
        mall_forever, //商城购买的历史上买过的东西
        caiji_bag_max,//采集背包，单个采集物最大物品数量
		team_hp,
		team_mp,
		career_up_task,
		todaybuyvpcount, //今日购买VP次数
		todaywashcount,	//今日洗点次数
		hangexptime,	//离线经验的时间
		hangitemtime,	//离线物品时间
		hangexpcount,	//离线经验次数
		hangitemcount,	//离线物品次数
        prestige,       //佐会威望
		horseuse,
		pvpaward,//族战奖励
		petstall_state,	//摆摊状态，需要1.改名 2.清空天数
		gamesetting,
		bidi_item_time,
		detector_item_time,
        pet_card,
        pet_cardtime,
		kind,   //公会 职业值
		/// <summary>
		/// Accumulates at 5 points per minute, so 30 minutes gives 150.
		/// </summary>
		hangpoint,//挂机点,每分钟5个
		liveness_point, //今日活跃度
		liveness_info, //今日活跃度统计
		liveness_week_point,   //本周活跃度
		liveness_week_info, //每周统计
		liveness_award,
		combatseat, //本次战斗的原始位置
		recharge_history,
		recharge_buy_gold,
		recharge_award_bit,
		recharge_month_times,
		recharge_bit,
		freechangecareercount,//免费切换职业次数
		country,//所属国家
		bagcount,//道具背包大小
		daily_guild_contribution,//今日族贡
		language,
		guild_BonfireExpTimes,	//篝火活动次数
		holiday_gift_time,		//假日双倍时间
		equipbagcount,	//装备背包大小
		petname,
		get_pet_times,//抓宠物的次数
		_pause,
		tower_type,//EasyHardType
		tower_fight,//打爬塔 怪前保持
		tower_fight_hard,
		tower_level,//爬塔层数
		tower_level_hard,
		tower_chest_cnt,//宝箱前端提示
		tower_chest_cnt_hard,
		tower_boss_cnt,//boss前端提示
		tower_boss_cnt_hard,
		isOnLine,	//是否在线
        target_award,  //节日目标领奖信息
        sealed_area_level, //封印区进度
        sealed_area_boss_flag,
        sealed_area_box_flag,
		recharge_buy_sales_type,
		recharge_buy_sales_bit,
        today_cr_fight,  //今日CR战绩
        google_recommend,//google推荐奖励领取时间
        sealed_area_fight_level,//封印区进入的等级
        tower_history_level,//爬塔层数
        treasure_map_times,  //PVP藏宝图次数
        draw_month_times,   //天降横财月购买累计次数
        pit_point,
        nameModifyTime, dexp_point_pool_sys, dexp_point_buy_count, dexp_point_pool,
    }


    /// <summary>
    /// Values are powers of two so they can be combined as bit flags, e.g. item | combat = 5. A new
    /// flag must use the next free bit, 8.
    /// </summary>
    public enum RecordPermissions
    {
        item = 1,
        petSkill = 2,
        combat = 4,
    }


	[Serializable]
	public enum ShopType
	{
		/// <summary>
		/// Starts at 1; 0 is not a shop type.
		/// </summary>
		arena = 1,
		guild,
	}

	[Serializable]
	public enum ShopCostType
	{
		/// <summary>
		/// These costs line up with currency attributes in TeamAttribute by name, but the numbers
		/// differ, so never cast one enum to the other.
		/// </summary>
		gold = 0,
		money,
		mallmoney,
		kind,
		honor,
		guildcontribution,
        trophy,
        crown,
        pitpoint,
	}

	[Serializable]
	public enum ShopBuyLimitType
	{
		none = 0,
		day,
		week,
		forever,
	}
    [Serializable]
    public enum SexType
    {
        man = 0,
        woman,
        /// <summary>
        /// count is not a sex; it equals the number of real members, 2, and must stay last.
        /// </summary>
        count,
    };

    //战斗AI
    public enum WinAIType
    {
        /// <summary>
        /// 无AI
        /// </summary>
        None = 0,
        /// <summary>
        /// 常规AI
        /// </summary>
        NormalAI = 1,
        /// <summary>
        /// 防御AI
        /// </summary>
        DefenseAI = 2,
        /// <summary>
        /// 逃跑AI
        /// </summary>
        EscapeAI = 3,
        /// <summary>
        /// 随机技能AI
        /// </summary>
        RadomSkillAI = 4,
        /// <summary>
        /// 防御技能AI
        /// </summary>
        GrapDefenseAI = 5,
        /// <summary>
        /// 最少体力AI
        /// </summary>
        HpLeastAI = 6,
        /// <summary>
        /// 最多体力AI
        /// </summary>
        HpHighestAI = 7,
        /// <summary>
        /// 最多MP的AI
        /// </summary>
        MpHighestAI = 8,
        /// <summary>
        /// 最少MP的AI
        /// </summary>
        MpLeastAI = 9,
        /// <summary>
        /// 最少速度AI
        /// </summary>
        SpeedLeastAI = 10,
        /// <summary>
        /// 最多速度AI
        /// </summary>
        SpeedHighestAI = 11,
        /// <summary>
        /// 最少攻击AI
        /// </summary>
        AtkLeastAI = 12,
        /// <summary>
        /// 最多攻击AI
        /// </summary>
        AtkHighestAI = 13,
        /// <summary>
        /// 最少防御AI
        /// </summary>
        DefLeastAI = 14,
        /// <summary>
        /// 最多防御AI
        /// </summary>
        DefHighestAI = 15,
        /// <summary>
        /// 最少魔防AI
        /// </summary>
        MDefLeastAI = 16,
        /// <summary>
        /// 最多魔防AI
        /// </summary>
        MDefHighestAI = 17,
        /// <summary>
        /// 最多多攻击AI
        /// </summary>
        AttackCountMostAI = 18,
        /// <summary>
        /// 除了Buff外的AI
        /// </summary>
        BuffExceptAI = 19,
        /// <summary>
        /// 优先使用此技能的AI
        /// </summary>
        PriorSkillBuffAI = 20,
        /// <summary>
        /// 禁止使用Buff的技能
        /// </summary>
        ForbidSkillBuffAI = 21,
        /// <summary>
        /// 技能损失的血最多的AI
        /// </summary>
        SkillLoseHpAI = 22,
        /// <summary>
        /// 技能消耗等级AI
        /// </summary>
        SkillByLevelAI = 23,
        /// <summary>
        /// 剩余蓝量AI
        /// </summary>
        SkillRemainderMpAI = 24,
        /// <summary>
        /// 剩余蓝量AI
        /// </summary>
        SkillLoseMpAI = 25,
    }
    //战斗属性
    public enum WinAttributeType
    {
         /// <summary>
         /// Groups of members are pinned with explicit values (0, 5, 10, 17, 23, 29, 38, 42, 93).
         /// Inside a group values are implicit, so inserting a member shifts the rest of that group
         /// and may run into the next pinned value.
         /// </summary>
         tilipoint = 0,		//体力
         liliangpoint,		//力量
         lingqiaopoint,		//灵巧
         sudupoint,			//速度
         jinshengpoint,		//进攻
         /// <summary>
         /// The explicit 5 makes free_point equal to jinshengpoint + 1, so no gap appears; 6 to 9
         /// are unused.
         /// </summary>
         free_point = 5,	//自由属性点

         maxhp = 10,		//体力MAX
         maxmp,				//MP MAX
         atk,				//物攻
         def,				//物防
         speed,				//速度
         matk,				//魔攻
         /// <summary>
         /// mdef is 16 by position, as the trailing note says, and jinsheng is pinned to 17
         /// directly after it.
         /// </summary>
         mdef,				//魔防	int = 16,
         jinsheng = 17,		//金生
         huifu,				//回复	int = 18,
         bisha,		//回复乘数
         fanji,                      //反击概率
         mingzhong,                      //命中概率
         shanbi,                      //闪避概率


         kangzhongdu = 23,	//抗中毒概率
         kanghunshui,		//抗昏睡概率
         kangshihua, 		//抗石化概率
         kangjiuzui,   		//抗酒醉概率
         kanghunluan,  		//抗混乱概率
         kangyiwang,    	//抗遗忘概率

         /// <summary>
         /// The rata members mirror maxhp..shanbi in the same order, offset by 19: maxhp 10 maps to
         /// maxhprata 29.
         /// </summary>
         maxhprata = 29,	//体力MAX
         maxmprata,			//MP MAX
         atkrata,			//物攻 int = 31,
         defrata,			//物防
         speedrata,			//速度
         matkrata,			//魔攻
         mdefrata,			//魔防 int = 35,
         jinshengrata,      //金生
         huifurata,				//回复 int = 37,
         bisharata = 38,		//比率
         fanjirata,                      //反击概率
         mingzhongrata,                      //命中概率
         shanbirata,                      //闪避概率

		 /// <summary>
		 /// From chaos = 42 the remaining values are implicit up to none, which is pinned at 93;
		 /// the gudingshanghai note of 50 confirms the count at that point. Any insertion before
		 /// none must keep the implicit run below 93.
		 /// </summary>
		 chaos = 42,		//混乱状态状态
		 poison,			//中毒状态
		 drunk,				//酒醉状态
		 swoon,				//昏睡状态
		 liuxue,         	//流血状态 （BUFF 会头晕）logic算死使用
		 shihua,			//石化状态
		 xixue,				//吸血状态
		 chenmo,			//沉默状态
         gudingshanghai,	//固定伤害 50
         zhiliaoxiaoguo,	//治疗效果 51

		 subdefratio,       //无视防御比例
		 damagereduction,   //免伤比例                        
		 atkbeishu,      //物理攻击倍数
		 miaoshangxiaoguo,      //技能治疗效果
		 matkbeishu,      //魔法攻击倍数
		 mmiaoshangxiaoguo,      //技能加魔法伤害效果
		 attackcount,   //攻击次数
    	 counterdamage,   //反击伤害        
    	 /// <summary>
    	 /// A value of 1 leaves damage unchanged.
    	 /// </summary>
    	 bengjibeishu,   //暴击倍数 等于1表示伤害不变    
    	 mpratadamage,   //根据对方MP比例加成伤害判断
		 ansharata,       //暗杀概率  

		 buffrigglerate,      //buff触发效果概率
		 absorbrate,       //物理吸收伤害概率  
		 mabsorbrate,       //魔法吸收伤害概率
		 targetrandomnum,		//对象随机增加的数量
		 wuxingpray,		//五行祷告值	
		 grabpetrate,		//抓宠概率
		 exgudingshanghai, //豁免固定伤害
				
		 level,
		 career,
		 combatstate,
		 exp,
		 maxexp,
		 combatValue,
		 skillplacecount,		//技能格子数

 		 hang_state,             //挂机状态
		 /// <summary>
		 /// 1 means the front row, 0 the back row.
		 /// </summary>
		 assistcombatpos,		//组队战斗中战斗位置，1在前，0在后
		 hp,					//血 只读
		 mp, 					//蓝 只读
		 name,
		 intimacy,             //宠物亲密度
		 basegrowth,
		 stargrow, 
		 crystalnum, 
		 tmpbasegrowth ,		//临时成长
		 tmpstargrow,			//临时升星    

		 petsoulskillcount,     //附魂技能品质占坑

		 tamecount,      //附魂点 convert 属性
		 tametime,       //捕捉时间(出生时间) (野生变家野捕捉时间;产生寄养时间 家产生捕捉时间)
		 exchange_unlock_time,     //交易解锁时间
		 crystal_point,  //灵晶数量
		 /// <summary>
		 /// Upper bound of the attribute ids, suitable as an array size; it must stay greater than
		 /// every other member.
		 /// </summary>
		 none = 93,			//属性上限
    }
    public enum WinCombatCamp
    {
        Partner = 0,
        Enemy = 1,
    }
    public enum WinResultType
    {
        start = 0,
        wait = 1,   	//正在等等服务器同步
        ready = 2, 		//准备完毕
        turn = 3,  		//回合内
        over = 4,		//战斗已结束
    };
    public enum TitleDataType
    {
        caiji = 1,			//采集次数
        wakuang = 2,		//挖矿次数
        shoulie = 3,		//狩猎次数
        lianjin = 4,		//炼金次数
        jiagong = 5,		//加工次数
        duanzao = 6,		//锻造次数
        fengren = 7,		//宠物封印次数
        pengren = 8,		//宠物碰撞次数
        level = 9,			//人物等级
        arenawin = 10,		//竞技场胜利次数
        havemoney = 11,		//拥有银币数
        mallgold = 12,		//人身上有金币数
        goldpet = 13,		//金色神兽数量
        consumegold = 14,	//消耗水晶数量　
        levelkiller = 15,	//战胜怪物等级
        levelcount = 16,	//战胜怪物数量
		activitykiller = 17,
		activitykilled = 18,
    }
    //战斗命令
    public enum WinCommandType
    {
        defense = 0,	//防御命令
        swap = 1,		//交换命令
        escape = 2,		//逃跑命令
        item = 3,		//使用道具
        summon = 4,		//召唤命令
        attack = 5,		//攻击命令
        skill = 6,		//使用技能命令
		/// <summary>
		/// Unlike skill, this command does not affect the round.
		/// </summary>
		noteskill =7,	//不会影响回合的技能
        grabpet = 8,	//抓宠命令
    };
    //交换命令执行的结果
    public enum WinSwapCommandResult
    {
        success = 0,		//交换成功
        hunshui = 1,		//交换失败(昏睡中无法执行交换)
        shihua = 2,			//交换失败(石化中无法执行交换)
        swoon = 3,			//交换失败(昏迷中无法执行交换)
        die = 4,			//交换失败(已死亡无法执行交换)
    }
    //召唤命令执行的结果
    public enum WinSummonCommandResult
    {
        success = 0,		//召唤术成功
        fail = 1,			//召唤术失败
        hunshui = 2,		//召唤失败(昏睡中无法执行召唤)
        shihua = 3,			//召唤失败(石化中无法执行召唤)
        swoon = 4,			//召唤失败(昏迷中无法执行召唤)
        die = 5,			//召唤失败(已死亡无法执行召唤)
    };
    //逃跑命令执行的结果
    public enum WinEscapeCommandResult
    {
        success = 0, 		//逃跑成功
        fail = 1, 			//逃跑失败
        hunshui = 2, 		//逃跑失败(昏睡中无法执行逃跑)
        shihua = 3, 		//逃跑失败(石化中无法执行逃跑)
        swoon = 4, 			//逃跑失败(昏迷中无法执行逃跑)
        die = 5, 			//逃跑失败(已死亡无法执行逃跑)
		limitescape = 6,	//有限制的不能逃跑
    };
    //技能命令执行的结果
    public enum WinSkillCommandResult
    {
        success = 0,		//攻击成功
        mpnotenough = 1,	//魔法不足,技能无法使用
        notarget = 2,		//没有目标，技能无法使用
        chenmo = 3,			//沉默状态，技能无法施放
        hunshui = 4,		//昏睡状态，技能无法施放
        shihua = 5,			//石化状态，技能无法施放
        swoon = 6,			//昏迷状态，技能无法施放
        die = 7,			//死亡状态，技能无法施放
    }

    //道具命令执行的结果
    public enum WinItemCommandResult
    {
        success = 0, 	//获得道具成功
        hunshui = 1, 	//昏睡中，无法制造道具
        shihua = 2, 	//石化中，无法制造道具
        swoon = 3, 		//昏迷中，无法制
        die = 4, 		//已死亡，无法使用阵法
        noitem = 5,		//没有道具
    };

    //抓宠命令执行的结果
    public enum WinGrabPetCommandResult
    {
        success = 0,		//抓宠成功
        targetdie = 1,		//抓宠目标已经死亡
        die = 2,			//抓守者已经死亡
        hunshui = 3,		//昏睡中无法抓宠
        shihua = 4,			//石化中无法抓宠
        swoon = 5,			//昏迷中无法抓宠
        petenough = 6,		//宠物队列已满,抓宠失败
        fail = 7,			//概率判定失败
    }

    //防御命令执行的结果
    public enum WinDefenseCommandResult
    {
        success = 0,		//防御命令成功
        hunshui = 1,		//昏睡中，无法防御
        shihua = 2,			//石化中，无法防御
        swoon = 3, 			//昏迷中，无法防御
        die = 4,			//已死亡，无法防御
    };

    //对方的确认状态
    [Serializable]
    public enum TeamPlayerConfirmType
    {
        none = 0,
        tower_easy,		//爬塔简单
        tower_hard,		//爬塔困难
        guild,			//族战
        king,			//Pvp
    }

    //地图战斗队伍的不同类型
    public enum multiTeamType
    {
        main_line = 1,			//主线
        maze_treasure,			//迷宫寻宝
        falan_circle,			//法兰圈活动
        dragon,					//龙骑超巨大侵蚀臂	
        zombie_invasion,		//天降横财
        skeleton_king,			//骷髅之主深渊异色子巢
        advanced,				//超级地图
        clearMonster,			//清理地图怪
    };
    //战斗队伍类型--玩家并发队伍还是怪
    public enum WinPbPlayerType
    {
        partner = 0,			//玩家并发队伍
        mob = 1,				//怪物并发队伍
    };
    //战斗怪物队伍的选择模式
    [Serializable]
    public enum TeamCombatMobLevelType
    {
        averageLevel = 0,	//平均等级模式
        highestLevel = 1,	//最高等级模式
        teamHeadLevel = 2,	//组长等级模式
        none = 3,
    };
    //极限重伤结算类型
    public enum WinSettlementType
    {
        maxTurn = 1,		//达到最大回合数
        diePet = 2,			//达到最大死亡数
        minHp = 3,			//达到最小血量
    };

    public enum WinDieType
    {
        /// <summary>
        /// -1 sits below none (0), so a zero value always means not dead, never ignore.
        /// </summary>
        ignore = -1,
		none = 0,			//没死
		normal = 1,			//普通死亡
		fly = 2,			//飞起来死
    }
    //战斗技能类型
    public enum WinSkillType
    {
        Normal = 0, //普通类型技能
        PassiveCombatSkill = 1,//被动战斗技能
        XiShengSkill = 2,//自杀技能
        ZhanShaSkill = 3,//残杀技能
        ZhiLiaoSkill = 4,//治疗技能
        ZhanHouSkill = 5,//强化技能
        NoDamageSkill = 6,//无伤技能
        FuHuoSkill = 7,//复活技能
        XiXueSkill = 8,//吸血技能

        MySelfBuffSkill = 9,//自己Buff技能
        SubMpSkill = 10,//消耗MP技能
        AnShaSkill = 11,//暗杀技能
        HpAddSkill = 12,	//加体力技能
        HpRateSkill = 13,	//加体力比例技能
        MpRateSkill = 14,	//加MP比例技能
        MpAddSkill = 15,	//加MP技能
        HpMpAddSkill = 16,	//加体力+MP技能
        HpMpRateSkill = 17,	//加体力+MP比例技能

        BuffTriggleRateSkill = 18,	//buff效果增加概率技能
        LuanSheSkill = 19,	//乱射技能--不需要指定目标
        BenJiSkill = 20,    //暴击技能
        GlobalMySkill = 21,  //全体己方技能
        GlobalOtherSkill = 22,  //全体对方技能
        GlobalAllSkill = 23, //全体技能
        BoomSkill = 24, //爆炸技能

		ZuiJiSkill = 25, //醉机技能
		NewBieSkill = 26, //新手技能
    };

    public enum WinBuffType
    {
        normal = 0,			//普通BUFF技能
        ZhongDuBuff = 1,	//中毒BUFF技能
        JiuZuiBuff = 2,		//昏沉BUFF技能
        ChaoFenBuff = 3,	//超愤BUFF技能
        YuanHuBuff = 4,		//原护BUFF技能
        TurnBuff = 5,		//延长回合倒计时BUFF技能
        RenJiaBuff = 6,		//仁甲技能
        MagicRenJiaBuff = 7,//魔法仁甲技能
        HuiChunBuff = 8,//回春技能
        WuXingBuff = 9,//五行祷告增加技能
        AbsorbBuff = 10,//物理吸收伤害
        MagicAbsorbBuff = 11,//魔法吸收伤害
        HunShuiBuff = 12,//昏睡BUFF技能
        ShiHuaBuff = 13,//石化BUFF技能
    };

    //Buff效果类型
    public enum WinBuffEffectType
    {
        gain = 1,   //增益BUFF
        debuff = 2,  //负面BUFF
        neutral = 3,  //中立BUFF
    };

    //Buff触发类型
    public enum WinBuffTriggerType
    {
        selfTurnStart = 0,  //自己回合开始时
        combatTurnStart = 1,//战斗回合开始时
        endAttack = 2,  //结束攻击时
        combatTurnEnd = 3,  //战斗回合结束后
    };

    //战斗类型
    public enum WinBattleType
    {
        normalpve = 1,	//普通PVE
        pvp = 2,		//PVP
        arena = 3,		//竞技场
        autopet = 4,	//自动挂机捕捉
        demonpve = 5,	//多队伍PVE
    }
}
