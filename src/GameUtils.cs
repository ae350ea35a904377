using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using DraviLix;
/// <summary>
/// 游戏数据类
/// </summary>
public class GameUtils
{
	/// <summary>
	/// Upper bound for level lookups. GetNoCareerShowLevel, GetNoCareerShowIntLevel and
	/// GetCareerShowLevel clamp any larger level to this value before reading LevelUpData, so level
	/// 350 reads the row for 300.
	/// </summary>
	public static int maxLevel = 300;			//最大等级数

	public static int maxCombinMatNum = 5;	 //最大合成材料数

	public static int maxLiveSkillNum = 10;   //生活技能最大数

	public static int maxDayEquipWashCount = 99; //每日洗练次数


	//空包容上限
	public static int bagLimitNum = 999;	
	public static int pointBase = 1000;

	//主角伙伴类型ID是自动增长的

	public static long masterPartnerIDParam = 1000;
	//最大上阵数量
	public static int maxCombatPartner = 10;		   //最大参战数
	//技能栏格数
	public static int maxPartnerSkillPosNum = 10;
	//星级数量
	public static int starNum = 5;

	//伙伴一级属性成长格子数
	public static int levelQuality = 20;
	public static int equipCount = 4;				//装备格子数
	public static int maxEquipAttributeNum = 2;		//装备属性栏数
	public static int maxEquipSkillNum = 5;			//最大装备技能数
	public static int maxAwardAttributeUI = 3;		//奖励属性显示数
	public static int maxAwardItemUI = 6;			//奖励的容器显示数
	public static int maxCharacterNum = 4;			//职业数量
	/// <summary>
	/// Equals 24 × 3600. GetCommonOffTimeString uses the literal 86400 rather than this field, so
	/// changing this field does not change that method.
	/// </summary>
	public static int daySeconds = 86400;			//一天的秒数
	
	public static int createRoleNum = 4;			//创建角色造型数量
	public static int createClothNum = 4;			//创建角色样式数量
	
	public static int falanCircleNeedPlayer = 3;	//法阵需要人数
	
	/// <summary>
	/// Static initializers can call RgbToColor because it only divides its arguments by 255 and
	/// reads no other static state. (35, 142, 220) becomes roughly (0.137, 0.557, 0.863).
	/// </summary>
	public static Color blueTextColor = RgbToColor(35, 142, 220);		//蓝色字
	public static Color yellowTextColor = RgbToColor(255, 212, 41);		//黄色字
	/// <summary>
	/// SetBtnColor uses this as the label color for BtnColor.blue and blueBtnEffectColor as its
	/// effect color. The red and green pairs below are used the same way.
	/// </summary>
	public static Color blueBtnTextColor = RgbToColor (32, 58, 90);		//蓝色按钮文本颜色
	public static Color redBtnTextColor = RgbToColor(148,0,0);			//红色按钮文本颜色
	/// <summary>
	/// Text color of green buttons in SetBtnColor, paired with greenEffectColor.
	/// </summary>
	public static Color greenTextColor = RgbToColor(71,88,1);			//绿色按钮文本颜色
	
	/// <summary>
	/// Effect color that goes with blueBtnTextColor on blue buttons.
	/// </summary>
	public static Color blueBtnEffectColor = RgbToColor (71,216,255);	//蓝色按钮文本描色
	public static Color redBtnEffectColor = RgbToColor(255,121,116);	//红色按钮文本描色
	public static Color greenEffectColor = RgbToColor(239,247,18);		//绿色按钮文本描色
	
	/// <summary>
	/// Components are given as 0–1 floats directly, unlike the RgbToColor fields. Unity's
	/// three-argument Color constructor leaves alpha at 1.
	/// </summary>
	public static Color redLockColor = new Color (1,0.37f,0.37f);		//金钱数量未锁定颜色
	//金钱数量锁定颜色  
	public static Color enoughColor = new Color (95/255f,77/255f,25/255f);
	public static Color notEnoughColor = new Color (95/255f,77/255f,25/255f);
	public static Color greenColor = new Color (0.2f, 0.643f, 0f);
	
	public static Color fontColor = new Color (0.832f,0.069f,0.274f);		//文字描色
	/// <summary>
	/// The only preset here with a non-opaque alpha: all four channels are about 150/255, so the
	/// mask is a half-transparent grey.
	/// </summary>
	public static Color timeLockColor = new Color (0.5882353f, 0.5882353f, 0.5882353f, 0.5882353f); //技能CD遮罩颜色
	public static Color specialSkillTipsTxtColor = RgbToColor(19,152,33);			//天赋技能tips字体颜色
	
	public static Color simpleSelectNormalColor = new Color(71/255f, 88/255f, 1/255f);
	public static Color simpleSelectNormalEffectColor = new Color(239/255f, 247/255f, 18/255f);
	public static Color simpleSelectSelectColor = new Color(147/255f, 85/255f, 24/255f);
	public static Color simpleSelectSelectEffectColor = new Color(1f, 243/255f, 208/255f);
	
	public static Color chatNameColor = new Color(0.22f, 0.549f, 1f);								//聊天界面名字颜色
	public static Color guildNameColor = new Color(39/255f,177/255f,1f);							//公会名字颜色
	/// <summary>
	/// Three announcement colors picked by index, so only indices 0 to 2 are valid.
	/// </summary>
	public static Color [] gameProclamationColor = new Color[]{new Color(14/255f, 168/255f, 210/255f), 	//游戏公告颜色
			new Color(235/255f,67/255f,75/255f),	
			new Color(109/255f, 186/255f, 8/255f)
	};
	public static Color chatChannelMapColor = new Color(200f/255f, 200/255f, 200/255f);				//附近频道颜色
	public static Color chatChannelSystemColor = new Color(1f, 47/255f, 39/255f);					//系统频道颜色
	public static Color chatChannelLanguageColor = new Color(31/255f, 1f, 121/255f);
	public static Color chatChannelGuildColor = new Color(243/255f, 88/255f, 1f);					//公会	颜色
	public static Color chatChannelTeamColor = new Color(48/255f, 198/255f, 1f);					//队伍	颜色
	public static Color chatChannelWordColor = new Color(1f, 144/255f, 37/255f);					//世界	颜色
	
	/// <summary>
	/// getServerStatusColor returns this for ServerStatus.hot and also for any status its switch
	/// does not name.
	/// </summary>
	public static Color serverHotColor = new Color(169/255f, 42/255f, 35/255f);						//服务器状态
	public static Color serverBusyColor = new Color(1f, 116/255f, 32/255f);
	public static Color serverGoodColor = new Color(0/255f, 209/255f, 0/255f);
	public static Color serverMaintainColor = new Color(200/255f, 200/255f, 200/255f);

	public static Color npcnamecolor = new Color(1f,1f,0);
	public static Color chatInfoColor = new Color(0, 1f, 0);										//聊天Info颜色
	public static Color chatWindowInfoColor = new Color(0.372f, 0.301f, 0.09f);					//聊天框Info颜色
	
	
	//模型的层级
	public static int[] previewLayers = new int[] {LayerManager.previewLayer, LayerManager.preview1Layer, LayerManager.preview2Layer};
	//角色动作类型
	public static List<ModleActionType> combatAniType = new List<ModleActionType>{ModleActionType.Stand, ModleActionType.Attack1, 
		ModleActionType.Attack2, ModleActionType.Run, ModleActionType.Hurt, ModleActionType.Death, ModleActionType.Win,
		ModleActionType.Defend};
	/// <summary>
	/// Filled by Init: entry [(int)action] holds that member's name, so clip names can be built
	/// without calling ToString each time. Stays null until Init runs, and GetMountAniPathList
	/// indexes it.
	/// </summary>
	public static string [] modleActionTypeStr;

	//品质颜色
	public static Color [] qualityColor = new Color []{
		new Color (1,1,1),
		new Color (19/255f,152/255f,33/255f), new Color (35/255f,142/255f,220/255f),
		new Color (196/255f,11/255f,236/255f), new Color (242/255f,106/255f,28/255f), new Color (255/255f,234/255f,0/255f),
	};
	
	//技能背景颜色
	public static Color[] skillbkColor = new Color [] {
		Color.white, new Color(0.196f, 0.796f, 0.46f), new Color(0f, 0.376f, 0.717f), new Color(0.396f, 0f, 0.011f), new Color(0.396f, 0.38f, 0f),
	};
	//技能图标的背景和技能描图的透明度
	public static float [] skillAlpha = new float [] {0f, 0.35f, 0.35f, 0.4f, 0.35f};
	

	public static Vector3 noneDefinePos = new Vector3(10000, 10000, 10000);

	//技能类型的图标
	public static string [] skillGroupIcon = new string[]{"ATK", "MAGIC", "NOW", "ASSIST"};

	//判断是否已经显示过体力不足的提示
	public static bool isAlreadyShowNotEnoughNotice = false;

	public static int maxNoticeNum = 30;
	public static int maxKindNum = 5;

	//正在做颜色变化的文本
	private static Dictionary<UILabel, string> dicChangeingLabel = new Dictionary<UILabel, string>();
	//属性对应的百分比属性
	private static Dictionary<WinAttributeType, WinAttributeType> mDicRateWinAttribute = new Dictionary<WinAttributeType, WinAttributeType>();
	//聊天颜色
	public static Dictionary<ChatColorType, Dictionary<string, Color>> chatColor = new Dictionary<ChatColorType, Dictionary<string, Color>>();
	//队伍属性类型
	public static Dictionary<TeamAttribute, MagicStructType> teamAttributeType = new Dictionary<TeamAttribute, MagicStructType>();

	/// <summary>
	/// All members are static; the instance constructor does nothing.
	/// </summary>
	public GameUtils ()
	{
	}
	
	/// <summary>
	/// Fills the static lookup tables and must run once before their readers. mDicRateWinAttribute
	/// is filled with Add, so a second call throws ArgumentException on the first duplicate key.
	/// chatColor and teamAttributeType are written through the indexer, so a second call just
	/// overwrites them.
	/// </summary>
	public static void Init ()
	{
		// Each base attribute maps to its "rata" counterpart. hasRateWinAttribute and
		// GetRateWinAttribute answer only for these thirteen keys.
		mDicRateWinAttribute.Add (WinAttributeType.maxhp, WinAttributeType.maxhprata);
		mDicRateWinAttribute.Add (WinAttributeType.maxmp, WinAttributeType.maxmprata);
		mDicRateWinAttribute.Add (WinAttributeType.atk, WinAttributeType.atkrata);
		mDicRateWinAttribute.Add (WinAttributeType.def, WinAttributeType.defrata);
		mDicRateWinAttribute.Add (WinAttributeType.speed, WinAttributeType.speedrata);
		mDicRateWinAttribute.Add (WinAttributeType.matk, WinAttributeType.matkrata);
		mDicRateWinAttribute.Add (WinAttributeType.mdef, WinAttributeType.mdefrata);
		mDicRateWinAttribute.Add (WinAttributeType.jinsheng, WinAttributeType.jinshengrata);
		mDicRateWinAttribute.Add (WinAttributeType.huifu, WinAttributeType.huifurata);
		mDicRateWinAttribute.Add (WinAttributeType.bisha, WinAttributeType.bisharata);
		mDicRateWinAttribute.Add (WinAttributeType.fanji, WinAttributeType.fanjirata);
		mDicRateWinAttribute.Add (WinAttributeType.mingzhong, WinAttributeType.mingzhongrata);
		mDicRateWinAttribute.Add (WinAttributeType.shanbi, WinAttributeType.shanbirata);
		
		// SmallChat, Chat and History share the same seven keys, so GetChatColor finds every chat
		// kind in each table. Only the Text entry differs between History and the other two. The
		// Text divisors are 256f, so a channel of 255 yields about 0.996 rather than 1.
		chatColor[ChatColorType.SmallChat] = new Dictionary<string, Color>();
		chatColor[ChatColorType.SmallChat]["Text"] = new Color(255/256f, 243/256f, 208/256f);
		chatColor[ChatColorType.SmallChat]["Item"] = Color.magenta;
		chatColor[ChatColorType.SmallChat]["Pet"] = Color.blue;
		chatColor[ChatColorType.SmallChat]["Task"] = Color.yellow;
		chatColor[ChatColorType.SmallChat]["Title"] = Color.cyan;
		chatColor[ChatColorType.SmallChat]["Auction"] = Color.red;
		chatColor[ChatColorType.SmallChat]["Team"] = Color.white;
		
		chatColor[ChatColorType.Chat] = new Dictionary<string, Color>();
		chatColor[ChatColorType.Chat]["Text"] = new Color(255/256f, 243/256f, 208/256f);
		chatColor[ChatColorType.Chat]["Item"] = Color.magenta;
		chatColor[ChatColorType.Chat]["Pet"] = Color.blue;
		chatColor[ChatColorType.Chat]["Task"] = Color.yellow;
		chatColor[ChatColorType.Chat]["Title"] = Color.cyan;
		chatColor[ChatColorType.Chat]["Auction"] = Color.red;
		chatColor[ChatColorType.Chat]["Team"] = Color.white;
		
		// History's Text color is the only value that sets this table apart from the other two.
		chatColor[ChatColorType.History] = new Dictionary<string, Color>();
		chatColor[ChatColorType.History]["Text"] = new Color(147/256f, 85/256f, 24/256f);
		chatColor[ChatColorType.History]["Item"] = Color.magenta;
		chatColor[ChatColorType.History]["Pet"] = Color.blue;
		chatColor[ChatColorType.History]["Task"] = Color.yellow;
		chatColor[ChatColorType.History]["Title"] = Color.cyan;
		chatColor[ChatColorType.History]["Auction"] = Color.red;
		chatColor[ChatColorType.History]["Team"] = Color.white;

		// 队伍属性类型
		InitTeamAttribute();

		// Sized for enum values 0 to 14. The loop writes at each member's numeric value, so a
		// ModleActionType member outside that range throws IndexOutOfRangeException here.
		modleActionTypeStr = new string [15];
		foreach(ModleActionType actionType in System.Enum.GetValues(typeof(ModleActionType)))
		{
			// Each slot gets the ToString name of its member, which is the exact text later joined
			// into clip names such as "<aniPath>_Stand".
			modleActionTypeStr[(int)actionType] = actionType.ToString();
		}
	}


	//初始化战斗TEAM属性类型
	private static void InitTeamAttribute ()
	{
		// Each call records the value type of one TeamAttribute, and the generic argument alone
		// decides it. Changing <int> to <long> here changes what GetTeamAttributeType reports for
		// that attribute.
		RegisterTeamAttribute<string>(TeamAttribute.name);
		RegisterTeamAttribute<string>(TeamAttribute.nameModifyTime);
		RegisterTeamAttribute<long>(TeamAttribute.guild_id);
		RegisterTeamAttribute<string>(TeamAttribute.guild_join);
		RegisterTeamAttribute<string>(TeamAttribute.guild_name);
		RegisterTeamAttribute<int>(TeamAttribute.guild_contribution);
		RegisterTeamAttribute<int>(TeamAttribute.guild_identity);
		RegisterTeamAttribute<int>(TeamAttribute.guild_donation_count);
		RegisterTeamAttribute<int>(TeamAttribute.guild_partInTime);
		RegisterTeamAttribute<string>(TeamAttribute.guild_taskprogress);
		RegisterTeamAttribute<long>(TeamAttribute._team);
		RegisterTeamAttribute<int>(TeamAttribute._teampos);
		RegisterTeamAttribute<int>(TeamAttribute._teamstate);
		RegisterTeamAttribute<int>(TeamAttribute.career);
		RegisterTeamAttribute<int>(TeamAttribute.level);
		RegisterTeamAttribute<long>(TeamAttribute.exp);
		RegisterTeamAttribute<int>(TeamAttribute.maxexp);
		RegisterTeamAttribute<int>(TeamAttribute.vp);		
		RegisterTeamAttribute<int>(TeamAttribute.maxVp);
		RegisterTeamAttribute<int>(TeamAttribute.sp);
		RegisterTeamAttribute<int>(TeamAttribute.maxSp);
		RegisterTeamAttribute<int>(TeamAttribute.gold);
		RegisterTeamAttribute<int>(TeamAttribute.money);
		RegisterTeamAttribute<int>(TeamAttribute.arenapoint);
		RegisterTeamAttribute<int>(TeamAttribute.soul);
		RegisterTeamAttribute<int>(TeamAttribute.honor);
		RegisterTeamAttribute<int>(TeamAttribute.trophy);
		RegisterTeamAttribute<int>(TeamAttribute.crown);
		RegisterTeamAttribute<int>(TeamAttribute.arenarank);
		RegisterTeamAttribute<int>(TeamAttribute.arenascore);
		RegisterTeamAttribute<long>(TeamAttribute.arenarefreshtime);
		RegisterTeamAttribute<int>(TeamAttribute.arena_noticeWhenAchieveTen);
		RegisterTeamAttribute<int>(TeamAttribute.petid);
		RegisterTeamAttribute<long>(TeamAttribute.idpetid);			
		RegisterTeamAttribute<int>(TeamAttribute.weapon);
		RegisterTeamAttribute<int>(TeamAttribute.clothes);
		RegisterTeamAttribute<int>(TeamAttribute.headwear);
		RegisterTeamAttribute<int>(TeamAttribute.shield);
		RegisterTeamAttribute<int>(TeamAttribute.vip);
		RegisterTeamAttribute<int>(TeamAttribute.wuxing);
		RegisterTeamAttribute<long>(TeamAttribute._player_battle);
		RegisterTeamAttribute<int>(TeamAttribute.sign);
		RegisterTeamAttribute<int>(TeamAttribute.signed);
		RegisterTeamAttribute<int>(TeamAttribute.sign2);
		RegisterTeamAttribute<int>(TeamAttribute._userdatavalue);
		RegisterTeamAttribute<string>(TeamAttribute.guide);
		RegisterTeamAttribute<int>(TeamAttribute.online_gift_award);
		RegisterTeamAttribute<int>(TeamAttribute.online_gift_award_can);
		RegisterTeamAttribute<long>(TeamAttribute.online_gift_award_time);
		RegisterTeamAttribute<int>(TeamAttribute.level_gift_award);
		RegisterTeamAttribute<int>(TeamAttribute.new_player_gift_award);
		RegisterTeamAttribute<int>(TeamAttribute.new_player_gift_award_can);
		RegisterTeamAttribute<long>(TeamAttribute.guide_fun);
		RegisterTeamAttribute<int>(TeamAttribute.mall_money);
		RegisterTeamAttribute<int>(TeamAttribute.eat_vp_flag);
		RegisterTeamAttribute<string>(TeamAttribute.use_title);
		RegisterTeamAttribute<int>(TeamAttribute.partner_count);
		RegisterTeamAttribute<int>(TeamAttribute.collection_state);
		RegisterTeamAttribute<int>(TeamAttribute.collection_mood);
		RegisterTeamAttribute<int>(TeamAttribute.caiji_speed_time);
		RegisterTeamAttribute<long>(TeamAttribute._unstamp_caiji);
		RegisterTeamAttribute<long>(TeamAttribute.caiji_speed_count);
		RegisterTeamAttribute<int>(TeamAttribute.is_hang_state);
		RegisterTeamAttribute<int>(TeamAttribute.hang_bag_max);
		RegisterTeamAttribute<int>(TeamAttribute.hang_pet_max);
		RegisterTeamAttribute<int>(TeamAttribute.hang_pet_buy_count);
		RegisterTeamAttribute<string>(TeamAttribute.mall_forever);
		RegisterTeamAttribute<int>(TeamAttribute.caiji_bag_max);
		RegisterTeamAttribute<int>(TeamAttribute.team_hp);
		RegisterTeamAttribute<int>(TeamAttribute.team_mp);
		RegisterTeamAttribute<int>(TeamAttribute.career_up_task);
		RegisterTeamAttribute<int>(TeamAttribute.todaybuyvpcount);
		RegisterTeamAttribute<int>(TeamAttribute.todaywashcount);
		RegisterTeamAttribute<int>(TeamAttribute.hangexptime);
		RegisterTeamAttribute<int>(TeamAttribute.hangitemtime);
		RegisterTeamAttribute<int>(TeamAttribute.hangexpcount);
		RegisterTeamAttribute<int>(TeamAttribute.hangitemcount);
		RegisterTeamAttribute<int>(TeamAttribute.prestige);
		RegisterTeamAttribute<int>(TeamAttribute.horseuse);
		RegisterTeamAttribute<int>(TeamAttribute.pvpaward);
		RegisterTeamAttribute<int>(TeamAttribute.petstall_state);
		RegisterTeamAttribute<int>(TeamAttribute.gamesetting);
		RegisterTeamAttribute<long>(TeamAttribute.bidi_item_time);
		RegisterTeamAttribute<long>(TeamAttribute.detector_item_time);
		RegisterTeamAttribute<int>(TeamAttribute.pet_card);
		RegisterTeamAttribute<long>(TeamAttribute.pet_cardtime);
		RegisterTeamAttribute<int>(TeamAttribute.kind);
		RegisterTeamAttribute<int>(TeamAttribute.hangpoint);
		RegisterTeamAttribute<int>(TeamAttribute.liveness_point);
		RegisterTeamAttribute<int>(TeamAttribute.liveness_week_point);
		RegisterTeamAttribute<int>(TeamAttribute.liveness_week_info);
		RegisterTeamAttribute<int>(TeamAttribute.liveness_award);
		RegisterTeamAttribute<long>(TeamAttribute.recharge_history);
		RegisterTeamAttribute<long>(TeamAttribute.recharge_buy_gold);
		RegisterTeamAttribute<long>(TeamAttribute.recharge_award_bit);
		RegisterTeamAttribute<int>(TeamAttribute.recharge_month_times);
		RegisterTeamAttribute<long>(TeamAttribute.recharge_bit);
		RegisterTeamAttribute<int>(TeamAttribute.country);	
		RegisterTeamAttribute<int>(TeamAttribute.bagcount);	
		RegisterTeamAttribute<int>(TeamAttribute.equipbagcount);
		RegisterTeamAttribute<int>(TeamAttribute.arena_dan);
		RegisterTeamAttribute<int>(TeamAttribute.arena_exp_count);
		RegisterTeamAttribute<string>(TeamAttribute.petname);
		RegisterTeamAttribute<int>(TeamAttribute.freechangecareercount);
		RegisterTeamAttribute<long>(TeamAttribute.target_award);
		RegisterTeamAttribute<int>(TeamAttribute.sealed_area_level);
		RegisterTeamAttribute<int>(TeamAttribute.today_cr_fight);
		RegisterTeamAttribute<int>(TeamAttribute.treasure_map_times);
	}

	/// <summary>
	/// 注册队伍属性类型
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="_attri"></param>
	private static void RegisterTeamAttribute<T>(TeamAttribute _attri)
	{
		// Only string and long are recognised. Every other type argument, int included, is stored
		// as INT.
		if (typeof(T) == typeof(string))
		{
			teamAttributeType[_attri] = MagicStructType.STRING;
		}
		else if (typeof(T) == typeof(long))
		{
			teamAttributeType[_attri] = MagicStructType.LONG;
		}
		else
		{
			teamAttributeType[_attri] = MagicStructType.INT;
		}
	}

	/// <summary>
	/// Returns the value type recorded by InitTeamAttribute. An attribute that was never
	/// registered, or any lookup made before Init, reports INT, the same answer a registered int
	/// attribute gets.
	/// </summary>
	public static MagicStructType GetTeamAttributeType (TeamAttribute _attri)
	{
		MagicStructType type;
		if (teamAttributeType.TryGetValue (_attri, out type)) {
			return type;
		}

		return MagicStructType.INT;
	}
	
	//初始化游戏数据
	public static void InitGameData ()
	{
	}
	

	/// <summary>
	/// True only for the thirteen base attributes registered in Init. Call it before
	/// GetRateWinAttribute, whose result on a miss cannot be told apart from a real mapping.
	/// </summary>
	public static bool hasRateWinAttribute (DraviLix.WinAttributeType _type)
	{
		return mDicRateWinAttribute.ContainsKey (_type);
	}

	public static DraviLix.WinAttributeType GetRateWinAttribute (DraviLix.WinAttributeType _type)
	{
		// On a miss TryGetValue overwrites this with the enum's default (numeric value 0), so a
		// miss returns the member whose value is 0, not necessarily maxhprata.
		WinAttributeType outEnum = WinAttributeType.maxhprata;
		if (mDicRateWinAttribute.TryGetValue (_type, out outEnum))
		{
			return outEnum;
		}
 
		return outEnum;
	}

	//数值发生变化
	public static void ChangeLabelValByColorAni (UILabel _lab, int _new, int _old, string _newText)
	{
		// Works per label. If an animation is already running on the label, only its pending text
		// is replaced, so rapid updates to one label collapse into a single flash sequence that
		// ends on the newest text. _new and _old only choose the flash color. The coroutine runs
		// on MainGame.Instance, not on the label.
		string lastText = string.Empty;
		//已经存在了不用开启协程(叠加数值时)
		if (dicChangeingLabel.TryGetValue (_lab, out lastText)) {
			// Coroutine already running: store the newest text, which ChangeLabColorAni reads when
			// it finishes.
			dicChangeingLabel [_lab] = _newText;
		} else {
			// The label is registered before the coroutine starts, so a second call in the same
			// frame takes the update branch instead of starting a second coroutine.
			dicChangeingLabel.Add (_lab, _newText);
			MainGame.Instance.StartCoroutine (ChangeLabColorAni (_lab, _new, _old));
		}
	}

	//颜色变化一下
	private static IEnumerator ChangeLabColorAni (UILabel _lab, int _new, int _old)
	{
		//原始颜色
		Color oldcolor = _lab.color;
		//变化后的颜色
		Color tarcolor = (_old < _new) ? Color.green : Color.red;
		
		// Three on/off cycles of 0.1 s each way, 0.6 s in total. The label flashes green when the
		// value rose (_old < _new) and red otherwise, equal values included.
		for (int i = 2; i >= 0; i--) {
			// The label can be destroyed while the coroutine waits. A destroyed Unity object
			// compares equal to null, so each write is guarded.
			if (_lab != null) {
				_lab.color = tarcolor;
			}
			yield return new WaitForSeconds (0.1f);
			if (_lab != null) {
				_lab.color = oldcolor;
			}
			yield return new WaitForSeconds (0.1f);
		}
		//修改真实的值
		if (_lab != null) {
			// Shows whatever text the latest ChangeLabelValByColorAni call stored, not the text
			// passed when this coroutine started.
			_lab.text = dicChangeingLabel [_lab];
		}
		// Removing the entry lets the next change start a fresh animation. The removal runs even
		// when the label was destroyed, so the entry never lingers.
		dicChangeingLabel.Remove (_lab);
	}

	//获取等级显示
	public static string GetLevelString (int _level)
	{
			// Plain prefix format, e.g. 25 becomes "Lv.25". GetNoCareerShowLevel falls back to it.
			return "Lv." + _level;
	}
	
	
	//获取属性名字 对应的icon名字
	public static string GetTeamAttributeSpriteName (TeamAttribute _attri)
	{
		// Only gold, money, vp, exp and arenapoint have a sprite name. Every other attribute,
		// including those listed with empty results, maps to string.Empty.
		switch (_attri) {
		//金币
		case TeamAttribute.gold:
			return "icon_jb";
		//铜钱
		case TeamAttribute.money:
			return "icon_tq";
		//充值货币
		case TeamAttribute.mall_money:
			return string.Empty;
		//阵营值
		case TeamAttribute.kind:
			return string.Empty;
		//荣誉值
		case TeamAttribute.honor:
			return string.Empty;
		//工会贡献
		case TeamAttribute.guild_contribution:
			return string.Empty;
		//奖杯
		case TeamAttribute.trophy:
			return string.Empty;
		//王冠
		case TeamAttribute.crown:
			return string.Empty;
		//活力值
		case TeamAttribute.vp:
			return "icon_hl";
		//经验
		case TeamAttribute.exp:
			return "exp";
		//竞技点
		case TeamAttribute.arenapoint:
			return "costIcon52";
		//默认为空
		default:
			return string.Empty;
		}
	}
	
	//RGB值转换为颜色
	public static Color RgbToColor (float _r, float _g, float _b)
	{
		// Converts 0–255 channels to Unity's 0–1 range with opaque alpha, e.g. (255, 212, 41)
		// gives about (1, 0.831, 0.161).
		Color resColor = new Color (_r / 255f, _g / 255f, _b / 255f);
		return resColor;
	}

	//设置店铺花费的类型的图标
	public static void SetShopCostTypeIcon (UISprite _sprite, ShopCostType _type)
	{
		// The ShopCostData row ID is the ShopCostType value plus one, so value 0 reads row 1.
		// GetShopCostTypeStringNmae and the default branch of hasEnoughMoney use the same +1 rule.
		ShopCostData costData = LoaderManager.Instance.GetConfigData<ShopCostData> ((int)_type + 1);
		if (costData == null) {
			// A currency with no config row leaves the sprite unchanged.
			return;
		}
		_sprite.SetAtlasAndSpriteName (costData.atlas, costData.icon);
	}

	//获取店铺花费类型的名字
	public static string GetShopCostTypeStringNmae (ShopCostType _type)
	{
		ShopCostData costData = LoaderManager.Instance.GetConfigData<ShopCostData> ((int)_type + 1);
		if (costData != null) {
			// The row stores a language ID rather than text, and LanguageManager turns it into the
			// display name. A missing row gives an empty string.
			return LanguageManager.Instance.GetLanguage (costData.nameLid);
		}
		return string.Empty;
	}

	/// <summary>
	/// 判断购买需要的物品是否已足够
	/// </summary>
	/// <returns><c>true</c>, if we can buy is ened, <c>false</c> otherwise.</returns>
	/// <param name="_costype">Costype.</param>
	/// <param name="_costvalue">Costvalue.</param>
	public static bool IsCanBuy (ShopCostType _costype, int _costvalue)
	{
		// Forwards with _shownotice left at its default of true. A failed check therefore also
		// shows hasEnoughMoney's notice, and for gold it may lead to isAlreadyShowNotEnoughNotice
		// being set.
		return hasEnoughMoney (_costype, _costvalue);
	}

	/// <summary>
	/// 根据购买的类型判断玩家能购买的最大数量
	/// </summary>
	/// <returns>The buy max number.</returns>
	/// <param name="_costype">Costype.</param>
	public static int GetBuyMaxNum (ShopCostType _costype, int _costvalue)
	{
		// A zero price would divide by zero below. Instead the method logs the problem with the
		// currency name and allows 100 units.
		if (_costvalue == 0) {
			Debug.LogError ("one shop cost '0'" + LanguageManager.Instance.GetShopCostTypeName (_costype));
			return 100;
		}
	
		int cost = 0;
		switch (_costype) {
		//如果货币为金币 
		case ShopCostType.gold:
			//金币加充值货币
			if (MyTeamInfo.Instance.gold >= _costvalue) {
				// Gold alone covers at least one unit. Integer division counts whole units, e.g.
				// 250 gold at 100 each gives 2.
				return MyTeamInfo.Instance.gold / _costvalue;
			} else {
				// Some gold but not enough on its own, while gold plus mall money covers one unit:
				// only a single unit is allowed. E.g. 60 gold plus 500 mall money at 100 each
				// gives 1, not 5.
				if (MyTeamInfo.Instance.gold > 0 && MyTeamInfo.Instance.mallMoney + MyTeamInfo.Instance.gold >= _costvalue) {
					return 1;
				} else {
					// With zero gold the limit is mall money divided by price, e.g. 350 mall money
					// at 100 each gives 3.
					if (MyTeamInfo.Instance.gold == 0 && MyTeamInfo.Instance.mallMoney + MyTeamInfo.Instance.gold >= _costvalue) {
						return (MyTeamInfo.Instance.mallMoney + MyTeamInfo.Instance.gold) / _costvalue;
					} else {
						// Neither gold alone nor gold plus mall money reaches one unit's price.
						return 0;
					}
				}
			}
		//默认其他类型的货币
		default:
			cost = MyTeamInfo.Instance.GetShopCostValue (_costype);
			// Counts whole affordable units but never returns less than 1, so 30 held at 100 each
			// still gives 1. The result alone does not prove the player can pay; hasEnoughMoney
			// makes that check.
			return Mathf.Max (cost / _costvalue, 1);
		}
	}
	
	/// <summary>
	/// 获取伙伴的等级配置数据
	/// </summary>
	/// <returns>The partner new level data.</returns>
	/// <param name="_partner">Partner.</param>
	public static int GetPartnerLevelMaxExp (int _level)
	{
		// LevelUpData rows are keyed by level. A missing row gives 0 rather than failing.
		LevelUpData leveldata = LoaderManager.Instance.GetConfigData<LevelUpData> (_level);
		if (leveldata == null) {
			return 0;
		} else {
			return leveldata.exp;
		}
	}
	
	//根据伙伴ID获取其对应的icon
	public static string GetPartnerIconByPartnerID (int _id)
	{
		// Two lookups: the partner row gives modelID, and the model row gives the icon name. A
		// miss at either step yields an empty string.
		PartnerData partnerdata = LoaderManager.Instance.GetConfigData<PartnerData> (_id);
		if (partnerdata != null) {
			ModelData modeldata = LoaderManager.Instance.GetConfigData<ModelData> (partnerdata.modelID);
			if (modeldata != null) {
				return modeldata.icon;
			}
		}
		
		return string.Empty;
	}
	
	//根据模型ID获取其对应的icon
	public static string GetPartnerIconByByModelID (int _id)
	{
		// The second step of GetPartnerIconByPartnerID, for callers that already hold a model ID.
		ModelData modeldata = LoaderManager.Instance.GetConfigData<ModelData> (_id);
		if (modeldata != null) {
			return modeldata.icon;
		}
		return string.Empty;
	}

	//用init调用StartCoroutine()
	public static void MainStartCoroutine (IEnumerator _routine)
	{
		// Runs the routine on MainGame.Instance, so it keeps running after the object that asked
		// for it is disabled or destroyed, as long as that instance stays active.
		MainGame.Instance.StartCoroutine (_routine);
	}
	
	//在_time秒后执行_call
	public static void StartCallBackTime (MonoBehaviour mono, System.Action _call, float _time)
	{
		// Unlike MainStartCoroutine, the timer lives on the given MonoBehaviour. Unity stops it if
		// that object is destroyed or deactivated, and _call is then never invoked.
		mono.StartCoroutine (StartCallBackTimeCoroutine (_call, _time));
	}
	
	//开启等待回调协程
	private static IEnumerator StartCallBackTimeCoroutine (System.Action _call, float _time)
	{
		yield return new WaitForSeconds (_time);
		// Invoked once after the wait. A null _call throws here, not when the timer is started.
		_call ();
	}
	
	//根据在X和Y轴一定的距离，和行列来返回位置
	public static List<Vector3> GetUnitFormationPositonList (float _x, float _z, int _row, int _col)
	{
		// Rows and columns are raised to at least 2, so the spacing divisors (_col - 1) and (_row
		// - 1) are never 0. The grid spans _x on X and _z on Z, centered on the origin at Y 0. It
		// is filled row by row from +Z toward -Z, left to right within each row.
		_row = Mathf.Max (_row, 2);
		_col = Mathf.Max (_col, 2);
		List<Vector3> resList = new List<Vector3> ();
		//两个距离的
		float addx = _x / (_col - 1);
		float addz = _z / (_row - 1);
		
		//X方向开始的距离
		float fromx = -_x / 2;
		//Z方向开始的位置
		float fromz = _z / 2;		
		
		//添加的位置
		for (int i = 0; i < _row; i++) {
			for (int j = 0; j < _col; j++) {
				// Example: _x 4, _z 2, 2 rows and 3 columns give spacing 2 on both axes, producing
				// (-2,0,1), (0,0,1), (2,0,1), (-2,0,-1), (0,0,-1), (2,0,-1).
				Vector3 vec = new Vector3 (fromx + j * addx, 0, fromz - i * addz);
				resList.Add (vec);
			}
		}
		return resList;
	}
	#region CreateRoleUI
	//创建角色时的全字
	public static string GetSpecialNumStr (int _num, string _prefix)
	{
		// Turns the number into decimal text and prefixes each digit through GetSpecialStr.
		return GetSpecialStr (_num.ToString (), _prefix);
	}
	
	//获取特效字符串
	public static string GetSpecialStr (string _str, string _prefix)
	{
		// Every non-space character gets _prefix in front of it, and spaces are copied alone. "12
		// 3" with "s" becomes "s1s2 s3".
		string str = string.Empty;

		foreach (char each in _str) {
			if(each == ' '){
				str+=" ";
			}else{
				str = str + _prefix + each;
			}
		}
		return str;
	}
	
	//战力数值
	public static string GetCombatValueStr (int _num)
	{
		// Combat power uses the prefix "s", e.g. 1500 becomes "s1s5s0s0".
		return GetSpecialNumStr (_num, "s");
	}
	
	/// <summary>
	/// Has no body, so calling it changes nothing.
	/// </summary>
	public static void SetStarSprList (List<UISprite> _list, PartnerInfo _partner)
	{
	}
	#endregion
	
	//震屏特效
	public static void ShakeCamera (Camera _camera, Vector3 _pos, float _time)
	{
		// Delegates to iTween. _pos is the shake amount on each axis and _time its duration in
		// seconds.
		iTween.ShakePosition (_camera.gameObject, _pos, _time);
	}

	/// <summary>
	/// 获取属性类型
	/// </summary>
	/// <returns>The win attribute type.</returns>
	/// <param name="_attributename">Attributename.</param>
	public static WinAttributeType GetWinAttributeType (string _attributename)
	{
		// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
		// WinAttributeType member.
		return (WinAttributeType)(int)System.Enum.Parse (typeof(WinAttributeType), _attributename);
	}
	
	/// <summary>
	/// 获得属性类型从字符串通过等级
	/// </summary>
	/// <returns>The attribute set by level string.</returns>
	/// <param name="_str">_str</param>
	/// <param name="_level">_level</param>
	public static WinAttributeSet GetAttributeSetByLevelStr (string _str, int _level)
	{
		// Null or empty input yields null, not an empty set, so callers must check the result
		// before reading it.
		if (string.IsNullOrEmpty (_str)) {
			return null;
		}

		WinAttributeSet set = new WinAttributeSet ();
		//分号将属性值分开
		string[] strlist = _str.Split (WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string each in strlist) {
			if (each.Contains ("|")) {
				// Per-level table: token 0 names the attribute and token N holds the value for
				// level N. E.g. tokens [atk, 10, 20, 30] give 20 at level 2.
				string[] secondlist = each.Split (WinUtils.defineColumnSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				// Unknown attribute names in this format are skipped silently, unlike the comma
				// format, which logs them.
				if (secondlist.Length >= 1 && System.Enum.IsDefined (typeof(WinAttributeType), secondlist [0])) {
					WinAttributeType type = (WinAttributeType)(int)System.Enum.Parse (typeof(WinAttributeType), secondlist [0]);
					// Level 0, negative levels and levels past the last token leave the attribute
					// unset. The value is not clamped to the last token.
					if (_level >= 1 && _level < secondlist.Length) {
						// int.Parse throws FormatException on a non-numeric token, which aborts
						// the whole parse.
						int val = int.Parse (secondlist [_level]);
						set.SetAttributeValue (type, val);
					}
				}
			} else {	
				// Growth-formula format, split by WinUtils.defineCommaSplitChar into name, base
				// value, growth and level step.
				string[] strArr = each.Split (WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				//属性换 属性类型；属性值1；   属性值2;    以几为一组,两个属性值之中的每一等级的有两个属性构成
				//eg: "attack, 5, 10, 2; attack, 10,15, 3"   两组属性 第一个范围5-10 每两级成长1； 第二个范围10-15 每3级成长1
				if (strArr.Length >= 4) {
					if (System.Enum.IsDefined (typeof(WinAttributeType), strArr [0])) {
							WinAttributeType type = (WinAttributeType)(int)System.Enum.Parse (typeof(WinAttributeType), strArr [0]);
							int val1 = int.Parse (strArr [1]);
							int val2 = int.Parse (strArr [2]);
							int num = int.Parse (strArr [3]);
							// Integer math, multiplication before division: base + growth × (level
							// − 1) / step. Tokens [atk, 5, 10, 2] give 5 + 10 × 4 / 2 = 25 at
							// level 5, and 5 + 10 / 2 = 10 at level 2. A step of 0 throws
							// DivideByZeroException.
							set.SetAttributeValue (type, val1 + val2 * (_level - 1) / num);
					} else {
						// Entries with fewer than four tokens never reach this point; they are
						// dropped without a log.
						Debuger.LogError("can not find the attribute = " + strArr[0]);	
					}
				}	
			}
		}
		
		return set;
	}

	/// <summary>
	/// 获取属性类型
	/// </summary>
	/// <returns>The attribute set by string.</returns>
	/// <param name="_str">String.</param>
	public static WinAttributeSet GetAttributeSetByStr (string _str)
	{
		// Same null-for-empty rule as GetAttributeSetByLevelStr.
		if (string.IsNullOrEmpty (_str)) {
			return null;
		}
		WinAttributeSet resattribute = new WinAttributeSet ();
		string[] strlist = _str.Split (WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string each in strlist) {
			// Each entry is "name,value". Tokens after the second are ignored, and entries with
			// fewer than two tokens are skipped.
			string[] strlist1 = each.Split (WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			if (strlist1.Length >= 2) {
				if (System.Enum.IsDefined (typeof(WinAttributeType), strlist1 [0])) {
					WinAttributeType type = (WinAttributeType)(int)System.Enum.Parse (typeof(WinAttributeType), strlist1 [0]);
					// A non-numeric value throws FormatException and abandons the remaining
					// entries.
					int val = int.Parse (strlist1 [1]);
					resattribute.SetAttributeValue (type, val);
				} else {
					Debuger.LogError("can not find the attribute = " + strlist1[0]);
				}
			}
		}
		
		return resattribute;
	}
	
	//设置背包物品icon
	public static void SetBagItemIcon (UISprite _spr, BagObjectInfo _bagobject)
	{
		// Reads iconType and icon from the bag object, so a null _bagobject throws before the
		// sprite null check in the other overload runs.
		SetBagItemIcon (_spr, _bagobject.iconType, _bagobject.icon);
	}
	
	//设置背包icon物品
	public static void SetBagItemIcon (UISprite _spr, IconType _iconType, string _icon)
	{
		if (_spr == null) {
			Debug.LogError ("Can Not Find 'UISprite'");
			return;
		}
		
		// Atlas choice: item icons use "item"; partner and both equip icon types use "partner";
		// any other type passes an empty atlas name along with the sprite name.
		switch (_iconType) {
		case IconType.item:
			_spr.SetAtlasAndSpriteName ("item", _icon);
			break;
		case IconType.partner:
		case IconType.equip1:
		case IconType.equip2:
			_spr.SetAtlasAndSpriteName ("partner", _icon);
			break;
		default:
			_spr.SetAtlasAndSpriteName (string.Empty, _icon);
			break;
		}
	}
	
	//获取属性描述
	public static string GetAttributeDes (string _str, WinAttributeSet _now, WinAttributeSet _next)
	{
		// A null or empty template, or no current set, returns the input unchanged. _next may be
		// null, in which case no increase is shown.
		if (string.IsNullOrEmpty (_str) || _now == null) {
			return _str;
		}
		
		string resulttext = _str;
		//保存处于{}的中属性类型的值
		string tempattributestr = string.Empty;
		//判断是否在{}中中的值
		bool isstartchanhe = false;
		
		// Scans the template and swaps each "{attr}" for the current value; Replace changes
		// every copy of that placeholder at once, and the scan then starts again over the shortened
		// string.
		for (int i = 0; i < resulttext.Length; i++) {
			if (resulttext [i] == '{') {
				isstartchanhe = true;
			} else if (resulttext [i] == '}') {
				//获取属性类型
				WinAttributeType type = (WinAttributeType)(int)System.Enum.Parse (typeof(WinAttributeType), tempattributestr);
				// The text between the braces must be an exact WinAttributeType name, because
				// Enum.Parse throws otherwise.
				int nowvalue = _now.GetAttributeValue (type);
				// Without a next set, next equals now, and the else branch prints the plain value.
				int nextvalue = (_next == null) ? nowvalue : _next.GetAttributeValue (type);
				// Only increases get a green suffix: now 100 and next 120 turn "Atk {atk}" into
				// "Atk 100[00ff00](+20)[-]". A decrease prints just the current value.
				if (nextvalue > nowvalue) {
					resulttext = resulttext.Replace ("{" + tempattributestr + "}", nowvalue.ToString () + "[00ff00](+"
					                                 + (nextvalue - nowvalue).ToString () + ")[-]");
				} else {
					resulttext = resulttext.Replace ("{" + tempattributestr + "}", nowvalue.ToString ());
				}
				
				//清空
				isstartchanhe = false;
				tempattributestr = string.Empty;
				// Set to -1 because the loop's i++ runs next, so scanning restarts at index 0 of
				// the rewritten text.
				i = -1;
			} else if (isstartchanhe) {
				// Characters outside braces are skipped. A '{' without a matching '}' only
				// collects characters and leaves the text unchanged.
				tempattributestr += resulttext [i];
			}
		}
		
		return resulttext;
	}
	
	//加载动作的路径
	public static string GetAnimationPath (WinInfo _info, string _name)
	{
		// Built from the model's folder and file prefix, e.g. modelPath "hero" and name "Run" give
		// "Clip/hero/hero_Run.unity3d". LoadAnimationClip downloads from this path.
		return "Clip/" + _info.modelData.modelPath + "/" + _info.modelData.modelPath + "_" + _name + ".unity3d";
	}
	
	//加载所有动作的路径
	public static List<string> GetAnimationPathList (ModelData _modeldata)
	{
		// animationPath holds comma-separated AniData IDs, and missing rows are skipped. Each
		// entry uses the short "<aniPath>_<aniName>" form from the string overload, not the Clip/
		// bundle path.
		List<string> pathlist = new List<string> ();
		//动作的ID列表
		List<int> aniidlist = Utils.GetIntListByComma (_modeldata.animationPath);
		
		foreach (int each in aniidlist) {
			AniData anidata = LoaderManager.Instance.GetConfigData<AniData> (each);
			if (anidata != null) {
				pathlist.Add (GetAnimationPath (_modeldata.aniPath, anidata.aniName));
			}
		}
		return pathlist;
	}
	
	//加载动作的路径
	public static string GetAnimationPath (string _modelName, string _name)
	{
		// Bare clip key such as "horse_Stand", with no folder or extension.
		return _modelName + "_" + _name;
	}
	
	//加载模型资源的路径
	public static string GetModelPath (string _modelName)
	{
		// "hero" becomes "Model/hero.unity3d".
		return "Model/" + _modelName + ".unity3d";
	}
	
	//加载武器模型的路径
	public static string GetWeaponPath (string _weaponName)
	{
		// Weapon bundles use the same name-plus-extension layout as models, under the Weapon
		// folder.
		return "Weapon/" + _weaponName + ".unity3d";
	}
	
	//根据职业ID或得到职业名字
	public static string GetCareerNameByCareer (int _type)
	{
		// Returns the localized name from nameLid, or "??" when the career row is missing.
		CareerData data = LoaderManager.Instance.GetConfigData<CareerData> (_type);
		if (data != null) {
			return LanguageManager.Instance.GetLanguage (data.nameLid); 
		}
		return "??";
	}
	
	//根据数据获取等级显示（显示int格式）
	public static int GetPartnerShowIntLevel (int _careerid, int _level)
	{
		//获取职业数据
		CareerData nowcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (_careerid);
		// A missing career row shows the raw level.
		if (nowcareerdata == null) {
			return _level;
		}
		//获取在职业表的上一阶职业ID
		CareerData firstcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (nowcareerdata.id - 1);
		if (firstcareerdata == null) {
			return _level;
		}
		int qulityCount = nowcareerdata.qualityCount;
		// The displayed level subtracts the previous tier's levelReduce, e.g. level 120 with
		// levelReduce 100 shows 20.
		int resulevel = _level - firstcareerdata.levelReduce;
		return resulevel;
	}

	//根据数据获取等级显示
	public static string GetPartnerShowLevel (int _careerid, int _level)
	{
		//获取职业数据
		CareerData nowcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (_careerid);
		if (nowcareerdata == null) {
			// Language entry 438 is filled with a level and a tier count. The fallbacks pass the
			// raw level and 0.
			return LanguageManager.Instance.GetLanguage (438, _level, 0);
		}
		//获取在职业表的上一阶职业ID
		CareerData firstcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (nowcareerdata.id - 1);
		if (firstcareerdata == null) {
			return LanguageManager.Instance.GetLanguage (438, _level , 0);
		}
		int qulityCount = nowcareerdata.qualityCount;
		int resulevel = _level - firstcareerdata.levelReduce;
		// Same subtraction as GetPartnerShowIntLevel, with the current tier's qualityCount as the
		// second argument.
		string leprestr = LanguageManager.Instance.GetLanguage (438, resulevel, qulityCount);
		return leprestr;
	}
	
	//根据等级获取显示
	public static string GetNoCareerShowLevel (int _level)
	{
		// Levels above maxLevel (300) read the last row instead of finding no row.
		if (_level > maxLevel) {
			_level = maxLevel;
		}
		LevelUpData leveldata = LoaderManager.Instance.GetConfigData<LevelUpData> (_level);
		if (leveldata == null) {
			// A missing row, e.g. for level 0 or a negative level, shows "0".
			return "0";
		}
		int showCareerRank = leveldata.showCareerLevel;
		int showlevel = leveldata.showLevel;
		string str = LanguageManager.Instance.GetLanguage (438, showlevel, showCareerRank);
		// Rows with a positive showCareerLevel use the localized format. Otherwise the plain "Lv."
		// form with showLevel is returned.
		if (showCareerRank > 0) {
			return str;
		}
		return GetLevelString (showlevel);
	}

	//根据等级获取显示(int格式)
	public static int GetNoCareerShowIntLevel (int _level)
	{
		// Same clamping and row lookup as GetNoCareerShowLevel. Returns only showLevel, or 0 for a
		// missing row.
		if (_level > maxLevel) {
			_level = maxLevel;
		}
		LevelUpData leveldata = LoaderManager.Instance.GetConfigData<LevelUpData> (_level);
		if (leveldata == null) {
			return 0;
		}
		int showCareerRank = leveldata.showCareerLevel;
		int showlevel = leveldata.showLevel;
		return showlevel;
	}
	/// <summary>
	/// The result depends only on the LevelUpData row for the clamped _level: its showLevel is
	/// formatted with language entry 5823, and a missing row gives an empty string.
	/// </summary>
	public static string GetCareerShowLevel (int career, int _level)
	{
		if (_level > maxLevel) {
			_level = maxLevel;
		}
		LevelUpData leveldata = LoaderManager.Instance.GetConfigData<LevelUpData> (_level);
		if (leveldata == null) {
			return string.Empty;
		}
		int showCareerRank = leveldata.showCareerLevel;
		int showlevel = leveldata.showLevel;
		return LanguageManager.Instance.GetLanguage (5823, showlevel);

	}

	//根据数据获取等级显示
	public static string GetPartnerShowLevelEx (int _careerid, int _level)
	{
		//获取职业数据
		CareerData nowcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (_careerid);
		// String form of GetPartnerShowIntLevel, with the same fallbacks to the raw level and the
		// same subtraction.
		if (nowcareerdata == null) {
			return _level.ToString ();
		}
		//获取在职业表的上一阶职业ID
		CareerData firstcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (nowcareerdata.id - 1);
		if (firstcareerdata == null) {
			return _level.ToString ();
		}
		int qulityCount = nowcareerdata.qualityCount;
		int resulevel = _level - firstcareerdata.levelReduce;
		return resulevel.ToString ();
	}
	//根据数据获取阶
	public static string GetPartnerShowQulityEx (int _careerid)
	{
		//获取职业数据
		CareerData nowcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (_careerid);
		// Language entry 3629 receives the current tier's qualityCount. A missing current or
		// previous row passes 0 instead.
		if (nowcareerdata == null) {
			return LanguageManager.Instance.GetLanguage (3629, 0);
		}
		//获取在职业表的上一阶职业ID
		CareerData firstcareerdata = LoaderManager.Instance.GetConfigData<CareerData> (nowcareerdata.id - 1);
		if (firstcareerdata == null) {
			return LanguageManager.Instance.GetLanguage (3629, 0);
		}
		int qulityCount = nowcareerdata.qualityCount;
		return LanguageManager.Instance.GetLanguage (3629, qulityCount);
	}
	//加载动作Clip
	public static IEnumerator LoadAnimationClip (Animation _animation, WinInfo _info, 
	                                             List<string> _names, System.Action _ok = null)
	{
		// count covers both clips already on the Animation and downloads that have called back.
		// The coroutine yields until count equals the number of names, then calls _ok.
		int count = 0;
		foreach (string name in _names) {
			//已存在
			if (_animation.GetClip (name) != null) {
				// Clips already present are counted without a download, so repeated calls only
				// fetch what is missing.
				count++;
				continue;
			}
			string path = GetAnimationPath (_info, name);
			// The lambda captures count as a shared variable, so callbacks that fire in later
			// frames still advance the wait loop below.
			AssetLoader.Instance.DownLoad (path, (WWW _www, AssetLoader.EResult _result) => {
				// A failed result, or an Animation destroyed in the meantime, skips adding the
				// clip but still reaches count++, so one failure does not stall the wait.
				if (_animation != null && _result == AssetLoader.EResult.Success) {
					// Instantiate copies the bundle's main asset and appends "(Clone)" to the
					// copy's name. The original name is copied back so the clip is registered
					// under the bundle asset's name.
					AnimationClip clip = UnityEngine.Object.Instantiate (_www.assetBundle.mainAsset) as AnimationClip;
					clip.name = _www.assetBundle.mainAsset.name;
					_animation.AddClip (clip, clip.name);
				}
				count++;
			}, null, WWWExistType.NotExist);
		}
		
		// Polls once per frame. _names must not change while this runs, because its Count is read
		// on every check.
		while (count < _names.Count) {
			yield return null;
		}
		if (_ok != null) {
			_ok ();
		}
	}
	
	//背包没有体力提示
	public static void OnVpNotEnoughNotice (int _id)
	{
	}

	
	//根据属性数据ID产生一个属性集合
	public static WinAttributeSet GetWinAttributeSet (int _attributeID)
	{
		// Returns null when the AttributeData row is missing, unlike the AttributeData overload,
		// which returns an empty set for null.
		AttributeData attributedata = LoaderManager.Instance.GetConfigData<AttributeData> (_attributeID);
		if (attributedata != null) {
			return GetWinAttributeSet (attributedata);
		} 
		return null;
	}
	
	//根据属性数据表来或者属性集合
	public static WinAttributeSet GetWinAttributeSet (AttributeData _data)
	{
		// Copies a fixed list of columns: the base stats, the kang* columns, counterdamage and
		// each "rata" column. Attributes not listed here are never set from the table.
		WinAttributeSet resset = new WinAttributeSet ();
		if (_data != null) {
							resset.SetAttributeValue (WinAttributeType.maxhp, _data.maxhp);
							resset.SetAttributeValue (WinAttributeType.maxmp, _data.maxmp);
							resset.SetAttributeValue (WinAttributeType.atk, _data.atk);
							resset.SetAttributeValue (WinAttributeType.def, _data.def);
							resset.SetAttributeValue (WinAttributeType.speed, _data.speed);
							resset.SetAttributeValue (WinAttributeType.matk, _data.matk);
							resset.SetAttributeValue (WinAttributeType.mdef, _data.mdef);
							resset.SetAttributeValue (WinAttributeType.jinsheng, _data.jinsheng);
							resset.SetAttributeValue (WinAttributeType.huifu, _data.huifu);		
							resset.SetAttributeValue (WinAttributeType.bisha, _data.bisha);
							resset.SetAttributeValue (WinAttributeType.fanji, _data.fanji);
							resset.SetAttributeValue (WinAttributeType.mingzhong, _data.mingzhong);
							resset.SetAttributeValue (WinAttributeType.shanbi, _data.shanbi);
							resset.SetAttributeValue (WinAttributeType.kangzhongdu, _data.kangzhongdu);
							resset.SetAttributeValue (WinAttributeType.kanghunshui, _data.kanghunshui);
							resset.SetAttributeValue (WinAttributeType.kangshihua, _data.kangshihua);
							resset.SetAttributeValue (WinAttributeType.kangjiuzui, _data.kangjiuzui);
							resset.SetAttributeValue (WinAttributeType.kanghunluan, _data.kanghunluan);
							resset.SetAttributeValue (WinAttributeType.kangyiwang, _data.kangyiwang);
							resset.SetAttributeValue (WinAttributeType.counterdamage, _data.counterdamage);
							resset.SetAttributeValue (WinAttributeType.maxhprata, _data.maxhprata);
							resset.SetAttributeValue (WinAttributeType.maxmprata, _data.maxmprata);
							resset.SetAttributeValue (WinAttributeType.atkrata, _data.atkrata);
							resset.SetAttributeValue (WinAttributeType.defrata, _data.defrata);
							resset.SetAttributeValue (WinAttributeType.speedrata, _data.speedrata);
							resset.SetAttributeValue (WinAttributeType.matkrata, _data.matkrata);
							resset.SetAttributeValue (WinAttributeType.mdefrata, _data.mdefrata);
							resset.SetAttributeValue (WinAttributeType.jinshengrata, _data.jinshengrata);
							resset.SetAttributeValue (WinAttributeType.huifurata, _data.huifurata);
							resset.SetAttributeValue (WinAttributeType.bisharata, _data.bisharata);		
							resset.SetAttributeValue (WinAttributeType.fanjirata, _data.fanjirata);
							resset.SetAttributeValue (WinAttributeType.mingzhongrata, _data.mingzhongrata);
							resset.SetAttributeValue (WinAttributeType.shanbirata, _data.shanbirata);
		}
		return resset;
	}
	
	//根据技能信息生成技能
	public static WinSkill CreateWinSkill (SkillInfo _info)
	{
		//技能的实例
		WinSkill winskill = null;

		// Null info returns null. An unknown skillType also returns null, after logging.
		if (_info != null) {
			// WinSkillGet picks the WinSkill instance from the skill type, and the configured
			// fields are then copied onto it.
			winskill = WinSkillGet.Get (_info.skillType);
			if (winskill == null) {
				Debuger.LogError ("can not find the skillType = " + _info.skillType);
				return null;
			}

			winskill.skillID = _info.configID;
			winskill.skillGroupID = _info.groupID;
			
			winskill.targetSide = _info.targetSideType;
			winskill.targetFind = _info.targetFindType;
			winskill.targetDistance = _info.targetDistance;
			winskill.attackRange = _info.attackRangeType;
			winskill.buffRemoveType = _info.buffRemoveType;
			winskill.removeBuffCount = _info.removeBuffCount;
			winskill.buffRemoveID = _info.buffRemoveID;
			winskill.time = _info.time;
			winskill.turnTime = _info.turnTime;
			winskill.level = _info.level;
			winskill.targetRadomNum = _info.targetRadomNum;
			winskill.selectType = _info.selectType;
			winskill.costmp = _info.costMp;
			winskill.wuxing = _info.wuXingID;

			//添加BUFF
			List<SkillBuffInfo> skillbufflist = _info.GetSkillBuffInfoList ();
			foreach (SkillBuffInfo each in skillbufflist) {
				// Every buff is built at the skill's level, so buff level follows skill level.
				WinBuffData buffdata = CreateWinBuff (each, winskill.level);
				winskill.buffList.Add (buffdata);
			}
			// Combat attributes are applied last, after the buff list is filled.
			winskill.winAttributeSet.SetAttributeSet (_info.combatAttribute);
		}
		
		return winskill;
	}
	
	//根据技能Buff数据生成winBuff数据
	public static WinBuffData CreateWinBuff (SkillBuffInfo _data, int _level)
	{
		// Field-by-field copy. onAtStart becomes true for any positive config value, and the
		// effect type is cast from the buff config's integer.
		return new WinBuffData () {
			buffID = _data.buffID, 
			buffLevel = _level, 
			buffType = _data.buffType, 
			buffTriggerType = _data.buffTriggerType, 
			buffEffectType = (WinBuffEffectType)_data.buffData.buffEffectType, 
			attributeType = _data.addAttr, 
			kangAttributeType = _data.kangAttributeType, 
			addValue = _data.addvalue, 
			round = _data.round, 
			triggerRate = _data.triggerRate, 
			onAtStart = ((_data.buffData.onAtStart) > 0)
		};
	}
	
	//根据配置ID生成AI脚本
	public static WinAI CreareWinAI (int _id)
	{
		// ID 0 means no AI and returns null without a log. A non-zero ID with no config row logs
		// and returns null.
		if (_id == 0) {
			return null;
		}
		CombatAIData data = LoaderManager.Instance.GetConfigData<CombatAIData> (_id);
		if (data != null) {
			WinAIType aitype = WinAIType.NormalAI;
			if (!string.IsNullOrEmpty (data.scriptType)) {
				// scriptType is matched ignoring case. An empty value keeps NormalAI, and a name
				// that is no WinAIType member makes Enum.Parse throw.
				aitype = (WinAIType)(int)System.Enum.Parse (typeof(WinAIType), data.scriptType, true);
			}
			WinAI resai = WinAIGet.Get (aitype);
			if (resai == null) {
				Debuger.LogError ("can not find the aitype = " + aitype + " aiid = " + data.id);
				return null;
			}
			// The config param is handed to the AI instance unchanged.
			resai.param = data.param;
			return resai;
		} 
		Debuger.LogError ("can not find the ai id = " + _id);
		return null;
	}
	
	//判断装备部位是否可以被强化 and  洗练
	public static bool CansStrengthenWashUp (EquipType _type)
	{
		// Only equipment types up to headdress can be strengthened or washed, so the enum order
		// matters.
		return _type <= EquipType.headdress;
	}
	
	//判断装备能否被此职业穿戴
	public static bool IsCanEquip (EquipInfo _equip, PartnerInfo _partner)
	{
		// Both rules must hold: the partner's level reaches needLevel, and the equip allows the
		// partner's career.
		return (_partner.level >= _equip.needLevel) && 
			_equip.CanEquipByCareer (_partner.careerID);
	}
	//获取多少时间前
	public static string GetCommonOffTimeString (long _time)
	{
		// Seconds elapsed since _time, truncated to int. A _time in the future gives a negative
		// value and falls into the first bucket.
		int test = (int)(GameTime.CurrentTime - _time);
		//秒
		if (test < 60) {
			// Under 60 seconds uses a fixed language entry with no number.
			return LanguageManager.Instance.GetLanguage (32);
		}
		//分钟前
		else if (test < 3600) {
			// Whole minutes, rounded down: 125 seconds gives 2.
			return LanguageManager.Instance.GetLanguage (33, (test / 60).ToString ());
		}
		//小时
		else if (test < 86400) {
			// Whole hours, rounded down: 7300 seconds gives 2.
			return LanguageManager.Instance.GetLanguage (34, (test / 3600).ToString ());
		}
		
		// One day or more gives whole days, e.g. 200000 seconds gives 2.
		return LanguageManager.Instance.GetLanguage (35, (test / 86400).ToString ());
	}

	/// <summary>
	/// 构建一个颜色的字符串
	/// </summary>
	/// <returns>The format string by color.</returns>
	/// <param name="_str">_str</param>
	/// <param name="_color">_color</param>
	public static string GetColorFormatString (string _str, Color _color)
	{
		// Channels are truncated, not rounded: 0.5 × 255 = 127.5 becomes 127, printed as "7f".
		int r, g, b;
		r = (int)(_color.r * 255);
		g = (int)(_color.g * 255);
		b = (int)(_color.b * 255);

		if(GameArabicSupport.normalTextSupport){
			// Two lowercase hex digits per channel, in the [rrggbb]...[-] form that
			// GetStringWithNnBBC strips. E.g. Color(1, 0.5, 0) wraps "x" as "[ff7f00]x[-]". Alpha
			// is not encoded.
			return "[" + r.ToString("x2") + g.ToString("x2") + b.ToString("x2") + "]" + _str + "[-]";
		}else{
			// When GameArabicSupport.normalTextSupport is false, no color tag is added at all.
			return _str;
		}
	}

	/// <summary>
	/// 构建品质颜色的字符串
	/// </summary>
	/// <returns>The format string by quality.</returns>
	/// <param name="_str">_str</param>
	/// <param name="_quality">_quality</param>
	public static string GetColorFormatStringByQuality (string _str, int _quality)
	{
		// Quality is bounds-checked against qualityColor.Length (0 to 5). Out-of-range values, and
		// the case where normalTextSupport is off, return the text uncolored.
		if(GameArabicSupport.normalTextSupport){
			if (_quality >= 0 && _quality < GameUtils.qualityColor.Length) {
				return GetColorFormatString (_str, GameUtils.qualityColor[_quality]);
			}
		}
		return _str;
	}

	/// <summary>
	/// Turns a comma-separated server parameter list into display strings, usually one per element.
	/// An element with at least four underscore-separated tokens is a command
	/// "kind_field_mode_value[_extra]": kind picks the branch, field is usually "name", and mode is
	/// "type" (config ID) or "id" (instance ID). Some branches add nothing (equip not found, skill
	/// without "type", player without "name"/"link"), and award can add two entries. Output
	/// positions can therefore differ from input positions.
	/// </summary>
	public static List<string> GetServerParamList (string _str)
	{
		List<string> resList = new List<string> ();
		// Elements are split with RemoveEmptyEntries, so consecutive separators do not produce
		// empty parameters.
		string[] strlist = _str.Split (WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < strlist.Length; i++) {
			string[] tempstrlist = strlist [i].Split (WinUtils.defineUnderLineSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			//0/1:itemid/equipid
			if (tempstrlist != null && tempstrlist.Length >= 4) {
				// Partner: "type" builds a display partner from the config ID, and "id" looks up
				// the player's own partner. Only field "name" is resolved; any other field, or a
				// failed lookup, keeps the raw element.
				if (tempstrlist [0] == "partner") {
					PartnerInfo pinfo = null;
					if (tempstrlist [2] == "type") {
						pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist [3]), null, 0);
					} else if (tempstrlist [2] == "id") {
						pinfo = MyTeamInfo.Instance.GetPartnerInfo (long.Parse (tempstrlist [3]));
					}
					
					if (pinfo != null && tempstrlist [1] == "name") {
						resList.Add (GetColorFormatStringByQuality (pinfo.name, pinfo.quality));
					} else {
						resList.Add (strlist [i]);
					}
				} else if (tempstrlist [0] == "level") {
					LevelInfo info = null;
					if (tempstrlist [2] == "type") {
						// Levels are resolved only by config ID, through LevelManager.
						info = LevelManager.Instance.GetLevelInfo (int.Parse (tempstrlist [3]));
					}
					
					if (info != null && tempstrlist [1] == "name") {
						resList.Add (info.name);
					} else {
						resList.Add (strlist [i]);
					}
				} else if (tempstrlist [0] == "npc") {
					NpcData info = null;
					if (tempstrlist [2] == "type") {
						// NPC names come from the language table through nameLid.
						info = LoaderManager.Instance.GetConfigData<NpcData> (int.Parse (tempstrlist [3]));
					}
					
					if (info != null && tempstrlist [1] == "name") {
						resList.Add (LanguageManager.Instance.GetLanguage (info.nameLid));
					} else {
						resList.Add (strlist [i]);
					}
				} else if (tempstrlist [0] == "career") {
					// The career form needs five tokens: token 3 is the raw level and token 4 the
					// career ID. E.g. career_level_type_130_5 with showLevelReduce 100 shows "30".
					if (tempstrlist [2] == "type" && tempstrlist [1] == "level") {
						CareerData careerinfo = null;
						careerinfo = LoaderManager.Instance.GetConfigData<CareerData> (int.Parse (tempstrlist [4]));
						int level = int.Parse (tempstrlist [3]);
						level -= careerinfo.showLevelReduce;
						resList.Add ("" + level);
					} else {
						resList.Add (strlist [i]);
					}
				} else if(tempstrlist[0] == "guildjob"){

					// When the config row is missing, guild job, activity and guild activity fall
					// back to token 3 alone, not to the whole element.
					GuildTitleData titleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(int.Parse(tempstrlist[3]));
					
					if(titleData != null){
						resList.Add(LanguageManager.Instance.GetLanguage(titleData.titleNameLid));
					}else{
						resList.Add(tempstrlist[3]);
					}
				}else if(tempstrlist[0] == "activity"){
					ActivityData actDataInfo  = LoaderManager.Instance.GetConfigData<ActivityData>(int.Parse(tempstrlist[3]));

					if(actDataInfo != null){
						resList.Add(LanguageManager.Instance.GetLanguage(actDataInfo.nameLid));
					}else{
						resList.Add(tempstrlist[3]);
					}
				}else if(tempstrlist[0] == "guildActivity"){
					GuildActivitiesData gactDataInfo = LoaderManager.Instance.GetConfigData<GuildActivitiesData>(int.Parse(tempstrlist[3]));

					if(gactDataInfo !=null){
						resList.Add(LanguageManager.Instance.GetLanguage(gactDataInfo.nameLid));
					}else{
						resList.Add(tempstrlist[3]);
					}
				}else if(tempstrlist[0] == "horse"){
					// Mount names resolve from MountData. A missing row keeps the raw element.
					MountData mountInfo = LoaderManager.Instance.GetConfigData<MountData>(int.Parse(tempstrlist[3]));

					if(mountInfo != null){
						resList.Add(LanguageManager.Instance.GetLanguage(mountInfo.nameLid));
					}else{
						resList.Add(strlist[i]);
					}
				} else if (tempstrlist [0] == "equip") {
					// With more than five tokens, token 5 overrides the equip's quality and the
					// name is added without a color tag. Otherwise the name is colored by the
					// equip's own quality.
					EquipInfo einfo = EquipInfo.NewEquipInfo (int.Parse (tempstrlist [3]), 0);
					if (einfo != null) {
						//进阶信息
						if (tempstrlist.Length > 5) {
							einfo.SetQuality (int.Parse (tempstrlist [5]));
							resList.Add (einfo.name);
						} else {
							resList.Add (GetColorFormatStringByQuality (einfo.name, einfo.quality));
						}
					} 
				}else if (tempstrlist [0] == "pet") {
					PartnerInfo pinfo = null;
					if (tempstrlist [2] == "type") {
						pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist [3]), null, 0);
					} 
					
					if (pinfo != null && tempstrlist [1] == "name") {
						resList.Add (GetColorFormatStringByQuality (pinfo.name, pinfo.quality));
					} else {
						resList.Add (strlist [i]);
					}
				} else if (tempstrlist [0] == "namelist") {
					// Token 3 holds names joined by '|', shown with spaces between them.
					string name = tempstrlist[3].Replace("|"," ");
					resList.Add(name);	
				}else if (tempstrlist [0] == "skill") {
					if(tempstrlist.Length > 3 && tempstrlist [2] == "type") {
						// Only the "type" mode resolves skills; other modes add nothing.
						SkillInfo sinfo = SkillInfo.NewSkillInfo (int.Parse (tempstrlist [3]), 0, null);
						resList.Add(sinfo.name);
					} 
				}else if(tempstrlist[0] == "player") {
					//玩家 &name?link&id&名字
					if(tempstrlist.Length > 3 && tempstrlist [2] == "link" && tempstrlist[1] == "name") {
						// Joins token 4 and token 3 with '_' (name and link ID, the same fields
						// GetGameNoticeParamList uses), so this form needs five tokens.
						resList.Add (tempstrlist[4] + "_" + tempstrlist[3]);
					}
				} else if (tempstrlist [0] == "itemlist") {
					string resstr = string.Empty;
					BagObjectInfo binfo = null;
					// Always parsed as the "item" ItemType, whatever the rest of the element says.
					ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), "item");

					// Tokens 3 and 4 are parallel '^'-separated lists of item IDs and counts. They
					// must have the same length, or indexing numlist throws.
					string[] valuelist = tempstrlist[3].Split(new char[]{'^'});
					string[] numlist = tempstrlist[4].Split(new char[]{'^'});

					for(int warnnum=0;warnnum<valuelist.Length;warnnum++) {
						if (tempstrlist [2] == "type") {
							 binfo = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (valuelist[warnnum]), 0);
						} else if (tempstrlist [2] == "id") {
							 binfo = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (valuelist[warnnum]));
						} 
						if (binfo != null && tempstrlist [1] == "name") {
							// Resolved items read "<colored name>x<count>", joined by "、". Two
							// items with counts 2 and 5 give "Ax2、Bx5".
							resstr += GetColorFormatStringByQuality (binfo.name, binfo.quality) +"x"+numlist[warnnum]+((warnnum == valuelist.Length-1) ? string.Empty : "、");
						} else {
							// An unresolved item appends the whole _str input followed by "x" and
							// its count, with no separator.
							resstr+=_str+"x"+numlist[warnnum];
						}
					}
					resList.Add(resstr);
				}else if (tempstrlist [0] == "award") {
					if(tempstrlist[1] == "num" &&  tempstrlist[2] == "type"){
						// Award adds the colored item name, then token 4 as a second entry when
						// present. A missing item adds nothing and logs.
						ItemInfo itemInfo = ItemInfo.NewItemInfo(int.Parse(tempstrlist [3]), 0);
						if (itemInfo == null) {
							Debug.LogError ("cant not find itemid = " + tempstrlist [3]);
						} else {
							resList.Add(GetColorFormatStringByQuality(itemInfo.name, itemInfo.quality));
							if(tempstrlist.Length >= 5){
								resList.Add(tempstrlist[4]);
							}
						}
					}
				}else if(tempstrlist[0] == "season"){
					string resstr = string.Empty;
					// "dun" resolves token 3 as a PvPGroupAwardData row. "rank" first maps the
					// rank in token 3 to a group ID through PvpActivityManager.
					if (tempstrlist [1] == "dun") {
						PvPGroupAwardData groupdata = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(int.Parse(tempstrlist[3]));
						resstr += LanguageManager.Instance.GetLanguage(groupdata.ratingName);

					} else if (tempstrlist [1] == "rank") {
						int groupid = PvpActivityManager.Instance.GetCrSGroupRankIdByRank(int.Parse(tempstrlist[3]));
						PvPRankGroupAwardData rankdata = LoaderManager.Instance.GetConfigData<PvPRankGroupAwardData>(groupid);
						if(rankdata == null){
							Debug.LogError("can not find PvPRankGroupAwardData id = " + groupid);
						} else {
							resstr += LanguageManager.Instance.GetLanguage(rankdata.groupName);
						}
					}
					// Added even when empty, so a season element always keeps its position.
					resList.Add(resstr);
				} else {
					BagObjectInfo info = null;
					// Any other kind must be an ItemType member name, because Enum.Parse throws
					// otherwise.
					ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), tempstrlist [0]);
					if (tempstrlist [2] == "type") {
						info = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (tempstrlist [3]), 0);
					} else if (tempstrlist [2] == "id") {
						info = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (tempstrlist [3]));
					} 
					if (info != null && tempstrlist [1] == "name") {
						resList.Add (GetColorFormatStringByQuality (info.name, info.quality));
					} else {
						resList.Add (strlist [i]);
					}
				}				
			} else {
				// Plain parameters pass through with full-width spaces turned into normal spaces.
				resList.Add (ReplaceToSmallSpace(strlist[i]));
			}
		}
		
		return resList;
	}
	
	/// <summary>
	/// Resolves one server parameter into notice text. Clickable kinds (partner, equip, player,
	/// item, itemlist) are wrapped in [url=kind,id,extra]...[/url] tags. Input with fewer than four
	/// underscore tokens is returned unchanged. Branches whose lookup fails usually fall back to
	/// _str, but a few leave the result empty.
	/// </summary>
	public static string GetGameNoticeParamList (string _str)
	{
		string resstr = string.Empty;
		
		string[] tempstrlist = _str.Split (DraviLix.WinUtils.defineUnderLineSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		//0/1:itemid/equipid
		if (tempstrlist != null && tempstrlist.Length >= 4) {
			if (tempstrlist [0] == "partner") {
				PartnerInfo pinfo = null;
				if (tempstrlist [2] == "type") {
					pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist [3]), null, 0);
				} else if (tempstrlist [2] == "id") {
					pinfo = MyTeamInfo.Instance.GetPartnerInfo (long.Parse (tempstrlist [3]));
				}
				
				if (pinfo != null && tempstrlist [1] == "name") {
					// The third URL field is the partner's instance ID. When that ID is 0 (built
					// from config), token 4 is used if present, else "0". E.g.
					// partner_name_type_2001_55 gives "[url=partner,2001,55]<colored name>[/url]".
					resstr = "[url="+tempstrlist[0] + "," + tempstrlist [3] + "," + (pinfo.id == 0 ? (tempstrlist.Length >= 5 ? tempstrlist[4] : "0") : pinfo.id.ToString ())+"]"+GetColorFormatStringByQuality (pinfo.name, pinfo.quality)+"[/url]";
				} else {
					// Unresolved partners still get a link around the raw input, with the same ID
					// fallback.
					resstr = "[url="+tempstrlist[0] + "," + tempstrlist [3] + "," + (pinfo == null || pinfo.id == 0 ? (tempstrlist.Length >= 5 ? tempstrlist[4] : "0") : pinfo.id.ToString ())+"]"+_str+"[/url]";
				}
			} else if (tempstrlist[0] == "horse") {
				MountData data = LoaderManager.Instance.GetConfigData<MountData>(int.Parse(tempstrlist[3]));
				 
				if (data != null) {
					resstr = LanguageManager.Instance.GetLanguage(data.nameLid);
				}else{
					resstr = _str;
				} 
			} else if (tempstrlist [0] == "equip") {
				EquipInfo einfo = EquipInfo.NewEquipInfo (int.Parse (tempstrlist [3]), 0);
				if (einfo != null) {
					string strEquip = string.Empty;
					//进阶信息
					if (tempstrlist.Length > 5) {
						einfo.SetQuality (int.Parse (tempstrlist [5]));
						strEquip = einfo.name;
					} else {
						strEquip = GetColorFormatStringByQuality (einfo.name, einfo.quality);
					}
					// Equip links carry tokens 3 and 4, so equip parameters need at least five
					// tokens.
					resstr = "[url="+tempstrlist[0] + "," + tempstrlist [3] + "," + tempstrlist [4]+"]"+strEquip+"[/url]";
				} 
			}else if (tempstrlist [0] == "pet") {
				PartnerInfo pinfo = null;
				if (tempstrlist [2] == "type") {
					pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist [3]), null, 0);
				} 
				
				if (pinfo != null && tempstrlist [1] == "name") {
					resstr = GetColorFormatStringByQuality (pinfo.name, pinfo.quality);
				}else{
					resstr = _str;
				}
			} else if (tempstrlist[0] == "skill") {
				if(tempstrlist.Length > 3 && tempstrlist [2] == "type") {
					SkillInfo sinfo = SkillInfo.NewSkillInfo (int.Parse (tempstrlist [3]), 0, null);
					resstr = sinfo.name;
				} 
			} else if(tempstrlist[0] == "player") {
				//链接加名字？链接奖型编号＆角色编号＆名字
				if(tempstrlist.Length > 3 && tempstrlist [2] == "link" && tempstrlist[1] == "name") {
					// The player name (token 4) is tinted with chatNameColor and linked by token
					// 3.
					string colorstr = GetColorFormatString(tempstrlist[4], GameUtils.chatNameColor);
					resstr = "[url="+tempstrlist[0] +"," + tempstrlist [3] + "]"+colorstr+"[/url]";
				}
			} else if (tempstrlist[0] == "item"){
				BagObjectInfo info = null;
				ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), tempstrlist [0]);
				if (tempstrlist [2] == "type") {
					info = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (tempstrlist [3]), 0);
				} else if (tempstrlist [2] == "id") {
					info = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (tempstrlist [3]));
				} 
				if (info != null && tempstrlist [1] == "name") {
						// Item links always end in ",0" and use the config ID, even when the item
						// was found by instance ID.
						resstr = "[url="+tempstrlist[0] + "," + info.configID + "," + 0+"]"+GetColorFormatStringByQuality (info.name, info.quality)+"[/url]";
				} else {
						// Unresolved item: the link uses the config ID if known, otherwise token
						// 3, around the raw input.
						resstr = "[url="+tempstrlist[0] + "," + (info != null ? info.configID.ToString () : tempstrlist [3]) + "," + 0+"]"+_str+"[/url]";	
				}
			} else {
				if (tempstrlist [0] == "itemlist") {
					
					BagObjectInfo info = null;
					ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), "item");

					string[] valuelist = tempstrlist[3].Split(new char[]{'^'});
					string[] numlist = tempstrlist[4].Split(new char[]{'^'});
					// Same '^'-separated parallel lists as in GetServerParamList. Each item
					// becomes its own link with an uncolored name.
					for(int i1=0;i1<valuelist.Length;i1++) {
						if (tempstrlist [2] == "type") {
							info = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (valuelist[i1]), 0);
						} else if (tempstrlist [2] == "id") {
							info = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (valuelist[i1]));
						} 
						if (info != null && tempstrlist [1] == "name") {
							// "、" separators go between items only in the name-resolved form.
							resstr += "[url=item," + info.configID + "," + 0+"]"+info.name+"x"+numlist[i1]+"[/url]"+((i1 == valuelist.Length-1) ? string.Empty : "、");
						} else {
							resstr += "[url=item," + info.configID + "," + 0+"]"+info.name+"x"+numlist[i1]+"[/url]";
						}
					}					
				
				} else if (tempstrlist [0] == "pet") {
					PartnerInfo pinfo = null;
					if (tempstrlist [2] == "type") {
						pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist [3]), null, 0);
					} 
					
					if (pinfo != null && tempstrlist [1] == "name") {
						resstr = GetColorFormatStringByQuality (pinfo.name, pinfo.quality);
					}else{
						resstr = _str;
					}
				} else if (tempstrlist [0] == "namelist") {
					string name = tempstrlist[3].Replace("|"," ");
					resstr = name;	
				} else if (tempstrlist [0] == "level") {
					LevelInfo info = null;
					if (tempstrlist [2] == "type") {
						info = LevelManager.Instance.GetLevelInfo (int.Parse (tempstrlist [3]));
					}
					
					if (info != null && tempstrlist [1] == "name") {
						resstr = info.name;
					} else {
						resstr = _str;
					}
				}else if (tempstrlist [0] == "npc") {
					NpcData info = null;
					if (tempstrlist [2] == "type") {
						info = LoaderManager.Instance.GetConfigData<NpcData> (int.Parse (tempstrlist [3]));
					}
					
					if (info != null && tempstrlist [1] == "name") {
						resstr = LanguageManager.Instance.GetLanguage (info.nameLid);
					} else {
						resstr = _str;
					}
				} else if (tempstrlist [0] == "career") {
					if (tempstrlist [2] == "type" && tempstrlist [1] == "level") {
						CareerData careerinfo = LoaderManager.Instance.GetConfigData<CareerData> (int.Parse (tempstrlist [4]));
						int level = int.Parse (tempstrlist [3]);
						// Same subtraction as in GetServerParamList: raw level minus the career's
						// showLevelReduce.
						level -= careerinfo.showLevelReduce;
						resstr = "" + level;
					} else {
						resstr = _str;
					}
				} else if(tempstrlist[0] == "guildjob"){
					
					GuildTitleData titleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(int.Parse(tempstrlist[3]));
					
					if(titleData != null){
						resstr = LanguageManager.Instance.GetLanguage(titleData.titleNameLid);
					}else{
						resstr = tempstrlist[3];
					}
				}else if(tempstrlist[0] == "activity"){
					ActivityData actDataInfo  = LoaderManager.Instance.GetConfigData<ActivityData>(int.Parse(tempstrlist[3]));
					
					if(actDataInfo != null){
						resstr = LanguageManager.Instance.GetLanguage(actDataInfo.nameLid);
					}else{
						resstr = tempstrlist[3];
					}
				}else if(tempstrlist [0] == "guildActivity") {
					GuildActivitiesData gactDataInfo = LoaderManager.Instance.GetConfigData<GuildActivitiesData>(int.Parse(tempstrlist[3]));
					if(gactDataInfo != null) {
						resstr = LanguageManager.Instance.GetLanguage(gactDataInfo.nameLid);
					}else{
						resstr = tempstrlist[3];
					}
				
				}
			}
		} else {
			// Fewer than four tokens means the input is not a command, so it is returned as given.
			resstr = _str;
		}
		return resstr;
	}
		
	/// <summary>
	/// Splits a template with single-digit placeholders {0}…{9} into ordered chat segments: "Text"
	/// for plain text, and "Item", "Player", "Partner" or "ItemList" for commands in the comma list
	/// _str. A placeholder whose command is not a link is filled from _object, as string.Format
	/// would fill it, or kept literally.
	/// </summary>
	static public List<KeyValuePair<string, string>> GetChatParamList(string template, string _str, object[] _object)
	{
		List<KeyValuePair<string, string>> resstr = new List<KeyValuePair<string, string>>();
		
		string str = string.Empty;
		if (string.IsNullOrEmpty(_str)) {
			// No commands: the whole template goes through string.Format with _object and is
			// returned as one Text segment. A placeholder index past the end of _object makes
			// string.Format throw FormatException.
			string text = string.Format(template, _object);
			str += text;
			resstr.Add(new KeyValuePair<string, string>("Text", str));
			return resstr;
		}
		
		
		string[] tempstrlist = _str.Split (WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		int startIndex = 0;
		for(;;) {
			// Finds the next '{' from the current position. str accumulates text until a link
			// segment forces it out.
			int index = template.IndexOf('{', startIndex);
			int num = -1;
			// Only the exact shape '{', one character, '}' counts. The length test keeps Substring
			// inside the template.
			if (index != -1 && template.Length >= index + 3 && template.Substring(index + 2, 1) == "}") {
				// TryParse writes 0 when it fails, so a non-digit placeholder such as "{a}" is
				// read as placeholder 0.
				int.TryParse(template.Substring(index+1, 1), out num);
			}
			
			// No '{' left, or a '{' not followed by one character and '}': scanning stops.
			// Everything from startIndex on is appended after the loop, including any later
			// placeholders as literal text.
			if (num == -1) {
				break;
			}
			
			// A placeholder with no matching command: the text up to and including "{n}" is copied
			// literally and scanning moves past it.
			if (num >= tempstrlist.Length) {
				str += template.Substring (startIndex, index - startIndex + 3);
				startIndex = index + 3;
				continue;
			} else {
				// The text before the placeholder is appended. startIndex now points at its '{',
				// so a later Substring(startIndex, 3) reads the placeholder itself.
				str += template.Substring (startIndex, index - startIndex);
				startIndex =  index;
			}
			
			string cmd = tempstrlist [num];
			bool isProcess = false;
			// Command tokens use the same underscore layout as in GetServerParamList. Fewer than
			// four tokens leave isProcess false.
			string[] tempstrlist2 = cmd.Split (WinUtils.defineUnderLineSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			if (tempstrlist2 != null && tempstrlist2.Length >= 4) {
				if (tempstrlist2 [0] == "item") {
					BagObjectInfo info = null;
					ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), tempstrlist2 [0]);
					if (tempstrlist2 [2] == "type") {
						info = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (tempstrlist2 [3]), 0);
					} else if (tempstrlist2 [2] == "id") {
						info = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (tempstrlist2 [3]));
					}
					if (info != null) {
						// Pending text is flushed first, so segments stay in template order.
						if (!string.IsNullOrEmpty(str))
						{
							resstr.Add(new KeyValuePair<string, string>("Text", str));
							str = string.Empty;
						}
						// Item segment value: "<ItemType as int>,<configID>,0".
						KeyValuePair<string, string> keyValue = new KeyValuePair<string, string>("Item", (int)itemtype + "," + info.configID + "," + 0);
						resstr.Add(keyValue);
						isProcess = true;
					}
				} else if (tempstrlist2 [0] == "equip") {
					EquipInfo info = null;
					info = EquipInfo.NewEquipInfo (int.Parse (tempstrlist2 [3]), 0);
					if (info != null) {
						if (!string.IsNullOrEmpty(str))
						{
							resstr.Add(new KeyValuePair<string, string>("Text", str));
							str = string.Empty;
						}
						KeyValuePair<string, string> keyValue;
						if (tempstrlist2.Length > 5) {
							// Equip values start with 0, the equip type code ChatInfoGround
							// expects. With more than five tokens they carry tokens 4 and 5;
							// otherwise the equip's instance ID and token 4.
							keyValue = new KeyValuePair<string, string>("Item", 0 + "," + info.configID + "," + tempstrlist2[4] + "," + tempstrlist2[5]);
						} else {
							keyValue = new KeyValuePair<string, string>("Item", 0 + "," + info.configID + "," + info.id + "," + tempstrlist2[4]);
						}
						resstr.Add(keyValue);
						isProcess = true;
					} 
				}else if(tempstrlist2[0] == "player") {
					if(tempstrlist2.Length > 3) {
						// Text is flushed even if the field check below fails. The placeholder
						// then falls back through isProcess.
						if (!string.IsNullOrEmpty(str))
						{
							resstr.Add(new KeyValuePair<string, string>("Text", str));
							str = string.Empty;
						}
						if(tempstrlist2 [2] == "link" && tempstrlist2[1] == "name") {
							// The Player value is "name,ID", from tokens 4 and 3, the order in
							// which ChatInfoGround splits it back.
							KeyValuePair<string, string> keyValue = new KeyValuePair<string, string>("Player", tempstrlist2[4]+","+tempstrlist2[3]);
							resstr.Add(keyValue);
							isProcess = true;
						}
					} 
				} else if (tempstrlist2 [0] == "partner") {
					// Partner commands need five tokens, because the fallback value uses token 4.
					if (tempstrlist2.Length >= 5) {
						if (!string.IsNullOrEmpty(str))
						{
							resstr.Add(new KeyValuePair<string, string>("Text", str));
							str = string.Empty;
						}
						PartnerInfo pinfo = null;
						if (tempstrlist2 [2] == "type") {
							pinfo = PartnerInfo.NewPartnerInfo (int.Parse (tempstrlist2 [3]), null, 0);
						} else if (tempstrlist2 [2] == "id") {
							pinfo = MyTeamInfo.Instance.GetPartnerInfo (long.Parse (tempstrlist2 [3]));
						}
						KeyValuePair<string, string> keyValue = new KeyValuePair<string, string>();
						if (pinfo != null && tempstrlist2 [1] == "name") {
							// A resolved name gives "configID,instanceID", where an instance ID of
							// 0 is replaced by token 4.
							keyValue = new KeyValuePair<string, string>("Partner", pinfo.configID+","+(pinfo.id == 0 ? (tempstrlist2.Length >= 5 ? tempstrlist2[4] : "0") : pinfo.id.ToString()));
						} else {
							keyValue = new KeyValuePair<string, string>("Partner", tempstrlist2 [3]+","+(tempstrlist2 [4]));
						}
						resstr.Add(keyValue);
						isProcess = true;
					}
				} else if (tempstrlist2 [0] == "itemlist") {
					if (!string.IsNullOrEmpty(str))
					{
						resstr.Add(new KeyValuePair<string, string>("Text", str));
						str = string.Empty;
					}
					
					BagObjectInfo info = null;
					ItemType itemtype = (ItemType)(int)System.Enum.Parse (typeof(ItemType), "item");
					
					string[] valuelist = tempstrlist2[3].Split(new char[]{'^'});
					string[] numlist = tempstrlist2[4].Split(new char[]{'^'});
					for(int i1=0;i1<valuelist.Length;i1++) {
						if (tempstrlist2 [2] == "type") {
							info = BagManager.Instance.NewBagObjectInfo (itemtype, int.Parse (valuelist[i1]), 0);
						} else if (tempstrlist2 [2] == "id") {
							info = BagManager.Instance.FindBagObjectInfo (itemtype, long.Parse (valuelist[i1]));
						} 
						if (info != null) {
							if (!string.IsNullOrEmpty(str))
							{
								resstr.Add(new KeyValuePair<string, string>("Text", str));
								str = string.Empty;
							}
							// One ItemList segment per resolved item,
							// "<type>,<configID>,0,<count>". Unresolved items are skipped.
							KeyValuePair<string, string> keyValue = new KeyValuePair<string, string>("ItemList", ((int)itemtype) + "," + info.configID + "," + 0+","+ numlist[i1]);
							resstr.Add(keyValue);
							isProcess = true;
						} 
					}					
					
				}
			}
			if (!isProcess) {
				// A non-link command is replaced by _object[num] when that argument exists;
				// otherwise "{n}" is kept literally.
				if(_object != null && _object.Length > num)
					str += _object[num];
				else
					str += template.Substring (startIndex, 3);
			}
			// Steps past the three-character placeholder.
			startIndex += 3;
		}
		// The tail is appended only when at least two characters remain after startIndex. With
		// template "a{0}!", startIndex ends at 4 of length 5, so "!" is not added.
		if (startIndex + 1 < template.Length) {
			str += template.Substring (startIndex);
		}
		if (!string.IsNullOrEmpty(str))
		{
			resstr.Add(new KeyValuePair<string, string>("Text", str));
			str = string.Empty;
		}
		// Segment order is reversed when GameArabicSupport.normalTextSupport is false.
		if (!GameArabicSupport.normalTextSupport)
		{
			resstr.Reverse();
		}
		return resstr;
	}
	
	//播放动画
	public static float PlayAnimation (Animation _ani, string _clipname, WrapMode _wrapmode, float _speed = 1.0f)
	{
		// Returns 0 for a null Animation or an unknown clip name.
		if (_ani == null) {
			return 0;
		}
		AnimationState aniState = _ani [_clipname];
		if (aniState != null) {
			aniState.wrapMode = _wrapmode;
			aniState.speed = _speed;
			// Cross-fades (0.1 s, stopping other clips) only when the clip is not already playing.
			// Repeated calls therefore update wrap mode and speed without restarting the clip.
			if(!_ani.IsPlaying(_clipname)) {
				_ani.CrossFade(_clipname, 0.1f, PlayMode.StopAll);
			}

			// Play time at the given speed: a 2 s clip at speed 2 returns 1. A speed of 0 gives
			// float infinity rather than an exception.
			return aniState.length / _speed;
		}
		return 0;
	}
	
	//将格式1:34:21
	public static string FormatSecondToTimeStr(int _second)
	{
		// Example: 5661 seconds is 1 h 34 min 21 s, shown as "01:34:21". Hours are not wrapped at
		// 24, so 90000 gives "25:00:00". Zero and negative values give "00:00:00".
		if (_second > 0) {
			int hour = 0;
			int minute = 0;
			int second = _second;
			if (second >= 60) {
				minute = second / 60;
				second %= 60;
			}
			
			if (minute >= 60) {
				hour = minute / 60;
				minute %= 60;
			}
			
			return ToDoubleZeroString(hour) + ":" + ToDoubleZeroString(minute) + ":" + ToDoubleZeroString(second);
		} else {
			return "00:00:00";
		}
	}
	//转成2位数字格式,不足前面自动加0
	public static string ToDoubleZeroString(int _val)
	{
		// Pads 0–9 with one leading zero. Larger values are unchanged, so 125 stays "125".
		if(_val < 10){
			return "0" + _val.ToString();
		}else{
			return _val.ToString();
		}
	}

	/// <summary>
	/// Splits seconds into days, hours and minutes, dropping leftover seconds; 90061 gives 1 day, 1
	/// hour, 1 minute. Days above 0 use entry 4209 with days and hours; otherwise hours above 0 use
	/// 4208 with hours and minutes; otherwise 4210 with minutes.
	/// </summary>
	public static string GetOverTimeToStr(int _second){
		int day = _second/60/60/24;
		int hour = (_second-day*24*60*60)/60/60;
		int min = (_second-day*24*60*60-hour*3600)/60;
		if(day > 0){
			return LanguageManager.Instance.GetLanguage(4209,day,hour);
		}else if(hour > 0){
			return LanguageManager.Instance.GetLanguage(4208,hour,min);
		}
		return LanguageManager.Instance.GetLanguage(4210,min);
	}
	
	//将格式14:22
	public static string FormatMinuteToTimeStr(int _minte)
	{
		// Example: 1500 minutes is 25 h, i.e. 1 day 1 h 0 min, formatted with entry 365 as "1",
		// "01", "00". Without days, entry 3442 gets hours and minutes; under an hour, entry 5727
		// gets minutes. Zero or negative input gives an empty string.
		if (_minte > 0) {
			int day = 0;
			int hour = 0;
			int minute = _minte;
			if (minute >= 60) {
				hour = minute / 60;
				minute %= 60;
			}
			
			if (hour >= 24) {
				day = hour / 24;
				hour %= 24;
			}

			if(day != 0){
				return LanguageManager.Instance.GetLanguage(365, day.ToString(), ToDoubleZeroString(hour),ToDoubleZeroString(minute));
			}else{
				if(hour != 0){
					return LanguageManager.Instance.GetLanguage(3442,ToDoubleZeroString(hour),ToDoubleZeroString(minute));
				}else{
					return LanguageManager.Instance.GetLanguage(5727,ToDoubleZeroString(minute));
				}
			}
		} else { 
			return string.Empty;
		}
	}
	//格式23:43:12
	public static string FormatSecondToCDTime(long second){
		// Countdown to an absolute time: remaining = target − GameTime.CurrentTime. With 3725 s
		// left it shows "01:02:05". Hours are not wrapped, and a past target shows "00:00:00".
		long relseconds = second - GameTime.CurrentTime;
		if(relseconds >= 0){
			int hour = (int)relseconds/3600;
			int minute = (int)(relseconds - hour*3600)/60;
			int seconds = (int)(relseconds - hour*3600)%60;
			string shour =  hour < 10 ? "0" + hour : hour.ToString();
			string sseconds = seconds < 10 ? "0" + seconds : seconds.ToString();
			string minites = minute < 10 ? "0" + minute : minute.ToString();
			return shour + ":" + minites + ":" + sseconds;
		}
		return "00:00:00";
	}
	
	//根据服务器的时间类型获得准确的信息 (04:05 / 1:13 / 05:00) ，初始化是00:00
	public static System.DateTime GetServerTodayTime (string _info = "00:00")
	{
		//获取时间
		DateTime nowtime = GameTime.ServerDataTime;
		//区分分隔
		string[] strList = _info.Split (new char[] {':'});
		//时，分，秒的置0
		int hour = 0;
		int minute = 0;
		int second = 0;
		//偏移量
		if (strList.Length > 0) {
			// Missing parts stay 0: "04" gives 04:00:00, "04:05" gives 04:05:00 and "1:13:30"
			// gives 01:13:30. An empty or non-numeric part makes int.Parse throw.
			hour = int.Parse (strList [0]);	
			//时偏移
			if (strList.Length > 1) {
				minute = int.Parse (strList [1]);
				//分、秒偏移
				if (strList.Length > 2) {
					second = int.Parse (strList [2]);
				}
			}
		}
		//是否加一天
		bool adddayflag = false;
		// Hour 24 stands for midnight at the end of the server's current date, so "24:00" becomes
		// the next day at 00:00. Other out-of-range values (hour 25, minute 60) make the DateTime
		// constructor throw.
		if (hour == 24) {
			hour = 0;
			adddayflag = true;
		}
		//返回的时间
		DateTime resultTime = new DateTime (nowtime.Year, nowtime.Month, nowtime.Day, hour, minute, second);
		//加一天
		if (adddayflag) {
			resultTime = resultTime.AddDays (1);
		}

		return resultTime;
	}

	//获取时间的偏移,准确的时间偏移信息
	//数据格式例子：id,开始时间-结束时间;开始时间-结束时间...
	public static List<TimeInterval> GetTimeIntervalList (string _info)
	{
		// Entries are separated by ';', each either "id,start-end" or just "start-end" (ID −1),
		// e.g. "3,10:00-12:00;20:00-24:00". Times become today's server date through
		// GetServerTodayTime, so "24:00" ends at the next midnight.
		List<TimeInterval> resList = new List<TimeInterval> ();
		// Empty entries are kept. A trailing ';' therefore yields an empty entry whose split has
		// no element 0 and throws. Each range also needs a '-'.
		string[] strList = _info.Split (new char[] {';'});
		foreach (string each in strList) {

			//查看是否需要ID,以逗号分隔id,和偏移时间
			string[] strListtest = each.Split (WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			// A comma means an ID is present, and that ID must be an integer.
			if (strListtest.Length >= 2) {
				//int 判断id
				int num = int.Parse (strListtest [0]);
				//时间偏移
				string[] strList1 = strListtest [1].Split (new char[] {'-'});
				//开始偏移
				System.DateTime starttime = GameUtils.GetServerTodayTime (strList1 [0]);
				//结束偏移
				System.DateTime endtime = GameUtils.GetServerTodayTime (strList1 [1]);
				
				resList.Add (new TimeInterval (num, starttime, endtime));
			} else {
				string[] strList1 = strListtest [0].Split (new char[] {'-'});
				//开始偏移
				System.DateTime starttime = GameUtils.GetServerTodayTime (strList1 [0]);
				//结束偏移
				System.DateTime endtime = GameUtils.GetServerTodayTime (strList1 [1]);
				
				resList.Add (new TimeInterval (-1, starttime, endtime));
			}
		}
		return resList;
	}

	//获取时间 0 未开始 1 已开始
	public static string GetTimeOffNowStr (string _info)
	{
		// Compares the time on today's server date with now: a time already passed uses entry 13,
		// otherwise entry 12. _info is passed into the text either way.
		System.DateTime time = GameUtils.GetServerTodayTime (_info);
		if (time < GameTime.ServerDataTime) {
			return LanguageManager.Instance.GetLanguage (13, _info);
		}
		
		return LanguageManager.Instance.GetLanguage (12, _info);
	}
	
	//获取超时的时间
	public static string GetTimeFormat (int _second)
	{
		// More than GameTime.daySecond shows whole days with suffix entry 338. Exactly one day or
		// less shows whole hours with entry 339, so exactly one day reads as 24 hours.
		if (_second > GameTime.daySecond) {
			return (_second / GameTime.daySecond).ToString () + LanguageManager.Instance.GetLanguage (338);
		} 
		
		return (_second / GameTime.hourSecond).ToString () + LanguageManager.Instance.GetLanguage (339);
	}
	
	//通过Npc类型获取npc的进度
	public static PlayerProgressType GetPlayerProgressType (NpcType _type)
	{
		NpcType resType = _type;
		
		// Returns none for every NpcType.
		return PlayerProgressType.none;
	}
	
	/// <summary>
	/// overld Update
	/// </summary>
	/// <param name="param">Parameter.</param>
	/// <param name="callback">Callback.</param>
	public static void OnRotaryBeatedUpdate(GameObject _obj, Camera _camera, System.Action<GameObject> _callback)
	{
		// AddComponent runs on each call, and GetComponent then returns the first EnemyBeHit on
		// the object. If one was attached earlier, that earlier instance receives the object,
		// camera and callback.
		if(_obj != null && _camera != null){
			_obj.AddComponent<EnemyBeHit>();
			EnemyBeHit eneHit = _obj.GetComponent<EnemyBeHit>(); 
			eneHit.GetObjnCam(_obj, _camera, _callback);
		}
	}

	public static string GetCompareValueStr (int _value, int _add)
	{
		// A zero change shows only the value. A gain or a loss picks one of two language entries,
		// filled with the value and the change.
		if (_add == 0) {
			return _value.ToString();
		}
		string str = LanguageManager.Instance.GetLanguage (_add > 0 ? 263 : 264, _value.ToString (), _add.ToString ());
		
		return str;
	}

	/// <summary>
	/// 获取Tips框的位置
	/// </summary>
	/// <returns>The tips position.</returns>
	/// <param name="_pos">_pos</param>
	/// <param name="_w">_w</param>
	/// <param name="_h">_h</param>
	/// <param name="_tipsw">_tipsw</param>
	/// <param name="_tipsh">_tipsh</param>
	public static Vector3 GetTipsPosition (Vector3 _pos, float _w, float _h, float _tipsw, float _tipsh)
	{
		// Chooses the side of the anchor that keeps the tip on screen, in coordinates centered at
		// 0. UIManager.width and height hold full sizes and are halved in the comparisons.
		Vector3 resVec = Vector3.zero;
		float halfScreenWidth = UIManager.width;
		float halfScreenHeight = UIManager.height;
		// The tip goes left of the anchor unless its left edge would pass the screen's left edge;
		// then it goes right. E.g. width 1280, x −500, anchor width 100, tip width 300: −500 − 50
		// − 300 = −850 < −640, so x = −500 + 200 = −300.
		if (_pos.x - _w/2 - _tipsw < -halfScreenWidth/2) {
			resVec.x = _pos.x + (_w+_tipsw)/2;
		} else {
			resVec.x = _pos.x - (_w+_tipsw)/2;
		}
		
		// The tip goes above the anchor unless its top would pass half the height; then it goes
		// below.
		if (_pos.y + _h / 2 + _tipsh < halfScreenHeight/2) {
			resVec.y = _pos.y + (_h+_tipsh)/2;
		} else {
			resVec.y = _pos.y - (_h+_tipsh)/2;
		}
		
		return resVec;
	}


	/// <summary>
	/// 转场函数  _callback(object ojb, bool bundle)  在object执行前 true代表从本地进入预读  false 代表是预读完成 
	/// </summary>
	/// <param name="_time">_time.</param>
	/// <param name="_callback">_callback.</param>
	/// <param name="_param">_param.</param>
	public static void GoProgress (float _time, System.Action<object, bool> _callback, object _param = null)
	{
	}

	/// <summary>
	/// 获取职业字符串
	/// </summary>
	/// <returns>The career string.</returns>
	/// <param name="_list">_list</param>
	public static string GetCareerStr (List<int> _list)
	{
		if (_list == null) {
			//如果为空的时候 默认剑客
			return  "[de3d1f]" + LanguageManager.Instance.GetLanguage (48) + "[-]";
		}
		
		//按类型分类
		Dictionary<int, int> dictype = new Dictionary<int, int> ();
		for (int i = 0; i < _list.Count; i++) {
			//跳过怪物的职业
			if (_list[i] >= 100) {
				// The loop uses break, not continue: the first ID of 100 or more ends the scan, so
				// any later entries are not shown.
				break;
			}
			
			CareerData careerinfo = LoaderManager.Instance.GetConfigData<CareerData> (_list [i]);
			if (careerinfo != null) {
				int data;
				// One entry per career type, keeping the lowest career ID seen for that type.
				if (dictype.TryGetValue (careerinfo.type, out data)) {
					//如果当前职业阶段比前一个的低，则取较低的ID
					if (data > careerinfo.id) {
						dictype [careerinfo.type] = careerinfo.id;
					}
				} else {
					dictype.Add (careerinfo.type, careerinfo.id);
				}
			}
		}
		
		int maxCareerID = 0;
		// maxCareerID ends as the last row with isFirst == 1 whose type matches the master
		// partner's career. That career ID is highlighted below.
		CareerData curCareer = LoaderManager.Instance.GetConfigData<CareerData>(MyTeamInfo.Instance.masterPartner.careerID);
		List<CareerData> carrerList = LoaderManager.Instance.GetAllConfigData<CareerData> ();
		//判断最大职业id	
		for (int idx = 0; idx < carrerList.Count; idx++) {
			if(carrerList[idx].isFirst == 1 && curCareer.type == carrerList[idx].type){
				maxCareerID = carrerList[idx].id;
			}
		}
		
		string resultstr = string.Empty;
		foreach (int each in dictype.Values) {
			if(each == maxCareerID){
				// A career matching maxCareerID gets the first color, others the alternate color.
				// Each name is followed by a space, so the result ends with a trailing space.
				resultstr += "[5a4d10]" + LanguageManager.Instance.GetCareerName (each) + "[-]";
			}else{
				resultstr += "[de3d1f]" + LanguageManager.Instance.GetCareerName (each) + "[-]";
			}
			resultstr += " ";
		}
		
		return resultstr;
	}

	/// <summary>
	/// 获取物品列表显示的名字 以逗号分割
	/// </summary>
	/// <returns>The item list show name.</returns>
	/// <param name="_info">_info</param>
	public static string GetItemListShowName (string _info)
	{
		// Separators are added by position, so a missing item still leaves its comma: IDs
		// "1,999,2" with 999 unknown give "A,,B".
		string resstr = string.Empty;
		List<int> itemlist = Utils.GetIntListByComma (_info);
		for (int i = 0; i < itemlist.Count; i++) {
			if (i != 0) {
				resstr += ",";
			}
			ItemInfo iteminfo = ItemInfo.NewItemInfo (itemlist [i], 0);
			if (iteminfo != null) {
				resstr += iteminfo.name;
			}
		}
		return resstr;
	}

	/// <summary>
	/// 获取物品列表
	/// </summary>
	/// <returns>The item info list by show name.</returns>
	/// <param name="_info">_info</param>
	public static List<ItemInfo> GetItemInfoListByShowName (string _info)
	{
		// Same parse as GetItemListShowName, but unknown IDs are dropped instead of leaving a gap.
		List<int> itemlist = Utils.GetIntListByComma (_info);
		List<ItemInfo> resitemlist = new List<ItemInfo> ();
		for (int i = 0; i < itemlist.Count; i++) {
			ItemInfo iteminfo = ItemInfo.NewItemInfo (itemlist [i], 0);
			if (iteminfo != null) {
				resitemlist.Add(iteminfo);
			}
		}
		return resitemlist;
	}
	
	/// <summary>
	/// 获取伙伴的表现名字
	/// </summary>
	/// <returns>The partner list show name.</returns>
	/// <param name="_info">_info</param>
	public static string GetPartnerListShowName (string _info)
	{
		// Same comma rule as GetItemListShowName, with names from PartnerData through the language
		// table.
		string resstr = string.Empty;
		List<int> partnerlist = Utils.GetIntListByComma (_info);
		for (int i = 0; i < partnerlist.Count; i++) {
			if (i != 0) {
				resstr += ",";
			}
			PartnerData info = LoaderManager.Instance.GetConfigData<PartnerData> (partnerlist [i]);
			if (info != null) {
				resstr += LanguageManager.Instance.GetLanguage (info.nameLid);
			}
		}
		return resstr;
	}
	
	/// <summary>
	/// 获取怪物的表现名字
	/// </summary>
	/// <returns>The mobile list show name.</returns>
	/// <param name="_info">_info</param>
	public static string GetMobListShowName (string _info)
	{
		// MobData version of the same comma-joined name list.
		string resstr = string.Empty;
		List<int> moblist = Utils.GetIntListByComma (_info);
		for (int i = 0; i < moblist.Count; i++) {
			if (i != 0) {
				resstr += ",";
			}
			MobData info = LoaderManager.Instance.GetConfigData<MobData> (moblist [i]);
			if (info != null) {
				resstr += LanguageManager.Instance.GetLanguage (info.nameLid);
			}
		}
		return resstr;
	}

	/// <summary>
	/// 购买伙伴位
	/// </summary>
	public static void BuyPartnerPlace ()
	{
		// The next slot's price is the PartnerPlaceData row numbered current slot count + 1. No
		// such row means every slot has been bought.
		PartnerPlaceData pbdata = LoaderManager.Instance.GetConfigData<PartnerPlaceData> (MyTeamInfo.Instance.maxPartnerCount + 1);
		//如果达到或超过最大购买次数
		if (pbdata == null) {
			GameNotice.ShowNotice (131);
			return;
		}
		// The price and currency name are passed to the confirmation notice. Money is checked only
		// when the player confirms, and on a shortfall hasEnoughMoney shows its own notice and no
		// request is sent.
		GameNotice.ShowNotice (130, (object a) => {			
			if (hasEnoughMoney ((ShopCostType)pbdata.type, pbdata.money)) {
				BuyPetPlaceReq req = new BuyPetPlaceReq ();
				NetworkManager.Instance.SendMsgToServer<BuyPetPlaceReq> (req);
			}
		}, null, null, pbdata.money.ToString (), LanguageManager.Instance.GetShopCostTypeName ((ShopCostType)pbdata.type));
	}
	
	/// <summary>
	/// 体力不足
	/// </summary>
	public static void OnVpNotEnough ()
	{
		ItemData itemData = LoaderManager.Instance.GetConfigData<ItemData> (GameParamData.Instance.vpItemID);
		ItemInfo iteminfo = ItemInfo.NewItemInfo (itemData.id, 0);
		// The tips window for the configured vp item opens only when the bag holds at least one;
		// otherwise nothing is shown.
		int count = BagManager.Instance.GetItemCountByConfigID (GameParamData.Instance.vpItemID, Place.BAG);
		if (count > 0) {
			UIManager.Instance.OpenWindowByParamList<ItemTipsWindow> (new List<object> () { iteminfo, ItemTipsOpenType.bag, false }, false);
		}
	}
	
	/// <summary>
	/// 主角开启升阶
	/// </summary>
	public static void OnMasterCareerUp ()
	{
		// A partner already at its maximum career gets a notice instead of the career-up window.
		if (MyTeamInfo.Instance.masterPartner.isMaxCareer) {
			GameNotice.ShowNotice (148, null);
		} else {
			UIManager.Instance.OpenWindow<CareerUpWindow> (false);
		}
	}
	
	/// <summary>
	/// 根据 _t所有的父节点都不为Window节点返回UI preview 渲染模型用坐标
	/// </summary>
	/// <returns>The off window position.</returns>
	/// <param name="_t">_t.</param>
	public static Vector3 GetOffWndPosition (Transform _t)
	{
		// Adds local positions from the transform up to, but not including, the first ancestor
		// carrying MyWindow. Rotation and scale are ignored: (10,0,0) under (5,5,0) under a window
		// gives (15,5,0). Without a MyWindow ancestor the sum runs to the root.
		Vector3 resVec = _t.localPosition;
		for (Transform a = _t.parent; a != null; a = a.parent) {
			//通向窗口
			MyWindow window = a.GetComponent<MyWindow>();
			if (window != null) {
				break;
			}
			resVec += a.localPosition;
		}
		return resVec;
	}

	/// <summary>
	/// 根据等级段获取坐骑ANI ID
	/// </summary>
	/// <returns>The ani ID by model ID.</returns>
	/// <param name="_str">_str</param>
	/// <param name="_modleid">_modleid</param>
	public static int GetAniIDByModelID (string _str, int _modleid)
	{
		// _str maps model IDs to animation IDs as "model,ani;model,ani". An absent model ID gives
		// 0, and a non-numeric animation ID throws.
		Dictionary<string, string> attributeDic = Utils.GetStringDic (_str, ';', ',');
		string aniid;
		if (attributeDic.TryGetValue (_modleid.ToString (), out aniid)) {
			return int.Parse (aniid);
		}
		
		return 0;
	}

	/// <summary>
	/// 打开当前场景城市大地图的窗口
	/// </summary>
	public static void OpenCurrentCityMap ()
	{
		LevelInfo nowLevelInfo = MainGame.Instance.GetCurLevelInfo ();
		WorldMapInfo mapInfo = LevelManager.Instance.GetWorldMapInfo (nowLevelInfo);
		// A null city info is still passed on when the level has no world map entry.
		WorldCityInfo cityInfo = (mapInfo != null) ? mapInfo.GetWorldCityInfo (nowLevelInfo) : null;
		UIManager.Instance.OpenWindowByParam<CityMapWindow> (cityInfo);
	}

	/// <summary>
	/// 放大一个对象然后恢复
	/// </summary>
	/// <param name="_tr">_tr</param>
	public static void ScaleOnce (Transform _tr)
	{
		// Scale is reset first so repeated calls never compound. The first tween grows to 1.2 over
		// 0.2 s; the second waits 0.2 s and returns to 1, so the pulse lasts 0.4 s.
		_tr.localScale = Vector3.one;
		Hashtable hash = new Hashtable ();
		hash.Add ("scale", Vector3.one * 1.2f);
		hash.Add ("time", 0.2f);
		hash.Add ("easetype", "easeInOutExpo");
		iTween.ScaleTo (_tr.gameObject, hash);
		Hashtable hash2 = new Hashtable ();
		hash2.Add ("scale", Vector3.one);
		hash2.Add ("time", 0.2f);
		hash2.Add ("easetype", "easeInOutExpo");
		hash2.Add ("delay", 0.2f);
		iTween.ScaleTo (_tr.gameObject, hash2);
	}

	/// <summary>
	/// 接触task的触发
	/// </summary>
	/// <param name="_taskinfo"></param>
	public static void OnTriggerTask (TaskInfo _taskinfo, string npcfunEffectID = "")
	{
		// Tasks of type 2 skip this check; all other types need isMoveBySelf to be true to go on.
		if (!MyTeamInfo.Instance.isMoveBySelf && _taskinfo.taskType != 2) {
			GameNotice.ShowNotice (92);
			Debug.Log("GameUtils:::::::::::::::::::::OnTriggerTask92");
			return;
		}
		
		if (_taskinfo == null) {
			return;
		}
		
		//工会创建
		if (_taskinfo.taskID == 2019 && MyTeamInfo.Instance.guildId == 0) {
			// Task 2019 requires the player to be in a guild.
			GameNotice.ShowNotice (135);
			return;
		}

		//未达到等级，提示升级
		if (_taskinfo.needLevel > MyTeamInfo.Instance.level) {
			// Tasks above the player's level stop here; only type 4 first opens the daily activity
			// page.
			if( _taskinfo.taskType == 4) {
				UIManager.Instance.OpenWindowByParamList<ActivityWindow>(
					new List<object>{ActivityPage.day});
			}
			return;
		}
		
		//触发 即触发提示
		if (_taskinfo.startNoticeID > 0) {
			// A start notice replaces all window and path-finding handling below.
			GameNotice.ShowNotice (_taskinfo.startNoticeID);
			return;
		}
		
		//处理各类系统任务逻辑
		PartnerInfo info = MyTeamInfo.Instance.GetFirstCombatPartner ();
		// Opens the window tied to the task's openWndType. After the switch, every case except a
		// store case with a found shop continues to the item-need and path-finding logic below.
		switch (_taskinfo.openWndType) {
		
		//打开主角强化窗口
		case TaskOpenWndType.masterUpskill: 
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.Skill, 1 });
			break;

		//打开主角学习技能
		case TaskOpenWndType.masterlearnskill: 
			UIManager.Instance.OpenWindowByParamList<SkillWindow> (new List<object> () { MyTeamInfo.Instance.masterPartner, SkillPage.learn, null });
			break;
		
		//宠物强化
		case TaskOpenWndType.petUpskill:
			if (info != null) {
				UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { info, PartnerWindow.PartnerPage.skilldata });
			} else {
				GameNotice.ShowNotice (283);
			}
			break;

		//宠物制作
		case TaskOpenWndType.makelive:
			UIManager.Instance.OpenWindow<MakeLiveWindow> (false);
			break;

		//宠物学习技能
		case TaskOpenWndType.petlearnskill:
			if (info != null) {
				UIManager.Instance.OpenWindowByParamList<SkillWindow> (new List<object> () { info, SkillPage.learn, null });
			} else {
				GameNotice.ShowNotice (283);
			}
			break;
		
		//宠物加20经验
		case TaskOpenWndType.petaddexp20:
			PartnerInfo findPetInfo1 = null;
			// The list is sorted by level, and its last entry is taken as the lowest-level
			// partner. That partner is chosen only if its level is at most 20; otherwise the first
			// combat partner is used. An empty list gives index −1 and throws.
			List<PartnerInfo> plist = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.level);
			//由于是宠物按等级排序 - 所以最后一个是等级最低的宠物
			if (plist[plist.Count - 1].level <= 20) {
				findPetInfo1 = plist[plist.Count - 1];
			}
			
			if (findPetInfo1 == null) {
				findPetInfo1 = MyTeamInfo.Instance.GetFirstCombatPartner();
			}
			
			if (findPetInfo1 != null) {
				PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo1, PartnerWindow.PartnerPage.data });
				// Opens the exp panel inside the partner window.
				pw.OnClickExpBtn ();
			} else {
				GameNotice.ShowNotice (283);
			}
			break;

		//宠物加30经验
		case TaskOpenWndType.petaddexp30:
			PartnerInfo findPetInfo2 = null;
			// Same choice as the 20 case, with a limit of 30.
			List<PartnerInfo> plist30 = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.level);
			//由于是宠物按等级排序 - 所以最后一个是等级最低的宠物
			if (plist30[plist30.Count - 1].level <= 30) {
				findPetInfo2 = plist30[plist30.Count - 1];
			}
			
			if (findPetInfo2 == null) {
				findPetInfo2 = MyTeamInfo.Instance.GetFirstCombatPartner();
			}
			
			if (findPetInfo2 != null) {
				PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo2, PartnerWindow.PartnerPage.data });
				pw.OnClickExpBtn ();
			} else {
				GameNotice.ShowNotice (283);
			}
			break;
			
		//选择国家
		case TaskOpenWndType.chooseCountry :
			// The country chosen in the window is sent to the server as ChooseCountryReq.
			System.Action<CountryData> countryCallBack = (CountryData a) => {
				//发送
				ChooseCountryReq req = new ChooseCountryReq();
				req.id = a.id;
				NetworkManager.Instance.SendMsgToServer<ChooseCountryReq>(req);
			};

			UIManager.Instance.OpenWindowByParam<ChooseCountryWindow>(countryCallBack);
			break;

		//打开强化界面
		case TaskOpenWndType.strengWnd:
			UIManager.Instance.OpenWindowByParamList<EquipWindow>(new List<object>(){EquipWindow.EquipWndPage.Strengthen, null});
			break;

		//商店
		case TaskOpenWndType.storeWnd:
			// The shop ID is the guide item ID divided by 10000, e.g. 30105 gives shop 3.
			// ShopWindow gets the full ID so it can select the entry.
			int shopid = _taskinfo.guideItem / 10000;

			ShopInfo shopinfo = ShopManager.Instance.GetShopInfo(shopid);

			if(shopinfo == null)
			{
				Debuger.LogError("can not find the shopid = " + shopid + " in the item = " + _taskinfo.itemID + " at buyShopItemID = " + _taskinfo.guideItem);				
			}
			else
			{
				LevelManager.Instance.GoFinder(_taskinfo, shopinfo.npcid, (object a) => {
					UIManager.Instance.OpenWindowByParamList<ShopWindow>(new List<object>(){shopid, _taskinfo.guideItem, _taskinfo.buyAuto});				
				});
				// Returns so the item-need and path logic below does not also run.
				return;
			}
			// Reached only when the shop is missing, in which case execution continues after the
			// switch.
			break;

		//图鉴
		case TaskOpenWndType.handbookWnd:
			UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book);
			break;

		//宠物品质
		case TaskOpenWndType.petqualityWnd:
			UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>{MyTeamInfo.Instance.GetFirstCombatPartner(), PartnerWindow.PartnerPage.petwash});
			break;

		//买图
		case TaskOpenWndType.presuremapWnd:
			UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>{MachingWindow.Machingpage.map, null});
			break;

		//活动中心
		case TaskOpenWndType.activityWnd:
			UIManager.Instance.OpenWindowByParamList<ActivityWindow>(new List<object>{ActivityPage.day});
			break;

		//打开背包窗口
		case TaskOpenWndType.bagWnd:
			UIManager.Instance.OpenWindowByParamList<BagWindow>(new List<object>{0, 0, BagManager.Instance.FindItemByConfigID(_taskinfo.guideItem, Place.BAG)});
			break;

		//组合宠物魂窗口
		case TaskOpenWndType.combinPetSoulWnd:
			UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>{MachingWindow.Machingpage.soul, null});	
			break;

		//主角升阶窗口
		case TaskOpenWndType.masterCareerUpWnd:
			UIManager.Instance.OpenWindow<CareerUpWindow>(false);
			break;

		//宠物升阶窗口
		case TaskOpenWndType.petCareerUpWnd:
			PartnerInfo findPetInfo3 = null;
			List<PartnerInfo> plist1 = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.level);
			// Takes the first partner in level order when its level is at least 100, else the
			// first combat partner. No notice is shown when both are missing.
			if (plist1[0].level >= 100) {
				findPetInfo3 = plist1[0];
			}
			
			if (findPetInfo3 == null) {
				findPetInfo3 = MyTeamInfo.Instance.GetFirstCombatPartner();
			}
			
			if (findPetInfo3 != null) {
				UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo3, PartnerWindow.PartnerPage.careerup });
			}
			break;

		//装备强化强化窗口
		case TaskOpenWndType.equipWnd:
			UIManager.Instance.OpenWindowByParamList<EquipWindow> (new List<object> (){ EquipWindow.EquipWndPage.Strengthen , null});
			break;

		//宠物卡窗口
		case TaskOpenWndType.petcardWnd:
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.PetCard, 1 });
			break;

		//坐骑窗口
		case TaskOpenWndType.mountWnd:
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.Mounts, 1 });
			break;

		//装备洗练窗口
		case TaskOpenWndType.equipWashWnd:
			UIManager.Instance.OpenWindowByParamList<EquipWindow> (new List<object> (){ EquipWindow.EquipWndPage.Wash , null});
			break;

		//宠物加51级经验
		case TaskOpenWndType.petaddexp51:
			// OpenAddExpPet picks the first partner, in level order, below level 51.
			OpenAddExpPet(51);
			break;

		//宠物加天赋点
		case TaskOpenWndType.petaddpointWnd:
			PartnerInfo petInfo = MyTeamInfo.Instance.GetFirstCombatPartner();
			if (petInfo != null) {
				PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () {petInfo , PartnerWindow.PartnerPage.data});
				pw.OnClickPointBtn();
			} else {
				GameNotice.ShowNotice (283);
			}
			break;

		// 主角 打开加点
		case TaskOpenWndType.masteraddpoint:
			UIManager.Instance.OpenWindowByParam<AddPointWindow>(MyTeamInfo.Instance.masterPartner);
			break;

		//宠物加亲密度
		case TaskOpenWndType.petaddintificy:
			PartnerInfo petInfoTaks = MyTeamInfo.Instance.GetFirstCombatPartner();
			if (petInfoTaks != null) {
				PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () {petInfoTaks , PartnerWindow.PartnerPage.data});
				pw.OnClickIntiMacyBtn();
			} else {
				GameNotice.ShowNotice (283);
			}
			break;

		//打开邮件发布窗口
		case TaskOpenWndType.mailSaleWnd :
			UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>{AuctionHousePage.mall, MallWndPage.sell});	
			break;

		//打开聊天窗口
		case TaskOpenWndType.chatWnd :
			UIManager.Instance.OpenWindowByParam<ChatWindow>(ChatChannel.language);	
			break;	

		//打开打开工会窗口
		case TaskOpenWndType.guildWnd:
			// Without a guild the guild list page opens; otherwise the member page.
			if(MyTeamInfo.Instance.guildId == 0){
				UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
			}else{
				UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.number);
			}
			break;	
		//宠物加41级经验
		case TaskOpenWndType.petaddexp41:
			OpenAddExpPet(41);
			break;
		case TaskOpenWndType.petaddexp21:
			OpenAddExpPet(21);
			break;
		case TaskOpenWndType.petSkillLevel30:
			OpenAddSkill(30);
			break;
		case TaskOpenWndType.petSkillLevel40:
			OpenAddSkill(40);
			break;
		//宠物加65级经验
		case TaskOpenWndType.petaddexp65:
			OpenAddExpPet(65);
			break;
		case TaskOpenWndType.levelgiftWnd:
			UIManager.Instance.OpenWindow<OperateActivityWindow>(false);
			break;
		case TaskOpenWndType.shujingaddexp:
			FindPartnerAddexp(302);
			break;
		case TaskOpenWndType.shujingaskill:
			FindPartnerAddSkill(302);
			break;
		//打开队伍窗口
		case TaskOpenWndType.teamWnd :
			UIManager.Instance.OpenWindow<MultiTeamWindow>(false);
			break;
		//打开单人副本窗口
		case TaskOpenWndType.singlecopy:
			UIManager.Instance.OpenWindowByParamList<HangUpChapterWindow>(new List<object>{});
			break;
		//主角学习被动技能
		case TaskOpenWndType.masterbeidongskill: 
			UIManager.Instance.OpenWindowByParamList<SkillWindow> (new List<object> () { MyTeamInfo.Instance.masterPartner, SkillPage.learn, null, 1 });
			break;
		case TaskOpenWndType.petSkillLevel50:
			OpenAddSkill(50);
			break;
		case TaskOpenWndType.petSkillLevel60:
			OpenAddSkill(60);
			break;
		case TaskOpenWndType.petSkillLevel70:
			OpenAddSkill(70);
			break;
		case TaskOpenWndType.petSkillLevel80:
			OpenAddSkill(80);
			break;
		case TaskOpenWndType.petaddexp61:
			OpenAddExpPet(61);
			break;
		case TaskOpenWndType.petaddexp71:
			OpenAddExpPet(71);
			break;
		}
		
		// If an item is still needed, the player is sent to a target NPC, the pet shop, a shop
		// that sells the item, or the mall, in that order of preference.
		if (_taskinfo.IsNeedItem () && !_taskinfo.HaveEnoughItemCount ()) {
			if(_taskinfo.getTargetNpcid != 0){
				LevelManager.Instance.GoFinder(_taskinfo, _taskinfo.getTargetNpcid, null);
			}else if(_taskinfo.itemType == ItemType.partner){
				// Partner items lead to the pet shop NPC, then to its buy page at the required
				// partner.
				LevelManager.Instance.GoFinder(_taskinfo, GameParamData.Instance.petShopNpc,(object a)=> 
				                               {
					UIManager.Instance.OpenWindowByParamList<PetShopWindow>(new List<object>{PetShopWindow.ShopPage.buy, _taskinfo.itemID});
				});					
			}else if(_taskinfo.itemID > 0){
				// A temporary bag object gives access to buyShopItemID, and the shop ID is
				// buyShopItemID / 10000.
				BagObjectInfo iteminfo = BagManager.Instance.NewBagObjectInfo (_taskinfo.itemType, _taskinfo.itemID, 0);
				if (iteminfo == null) {
					Debuger.LogError("task id = " + _taskinfo.taskID + " can not find the " + _taskinfo.itemType + " itemid = " + _taskinfo.itemID);
					return;
				}

				int shopid = iteminfo.buyShopItemID / 10000;

				ShopInfo shopinfo = ShopManager.Instance.GetShopInfo(shopid);

				if(shopinfo == null)
				{
					Debuger.LogError("can not find the shopid = " + shopid + " in the item = " + _taskinfo.itemID + " at buyShopItemID = " + iteminfo.buyShopItemID);
				}
				else if(shopinfo.npcid == 0)
				{
					// A shop without an NPC opens inside the auction house store page instead of
					// requiring travel.
					UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>(){AuctionHousePage.store, iteminfo.buyShopItemID});
				}
				else {
					LevelManager.Instance.GoFinder(_taskinfo, shopinfo.npcid, (object a) => {
						UIManager.Instance.OpenWindowByParamList<ShopWindow>(new List<object>(){shopid, iteminfo.buyShopItemID, _taskinfo.buyAuto});				
					});
				}
			}else{
				// No item ID: travel to the mall NPC and open the mall page and tab from
				// EquipMallData or ItemMallData, keyed by itemTaskNeed. A missing row logs and
				// opens page 0, tab 0.
				LevelManager.Instance.GoFinder(_taskinfo, GameParamData.Instance.mallNpc, (object a) => {				
					int subType = 0;
					int tabId = 0;
					if(_taskinfo.itemType == ItemType.equip){
						EquipMallData equipMallData = LoaderManager.Instance.GetConfigData<EquipMallData>(_taskinfo.itemTaskNeed);
						if (equipMallData != null) {
							subType = equipMallData.mallPage;
							tabId = equipMallData.mallPageSubType;
						} else {
							Debuger.LogError("Can not find the equipMall id = " + _taskinfo.itemTaskNeed);
						}
					}else{
						ItemMallData itemMallData = LoaderManager.Instance.GetConfigData<ItemMallData>(_taskinfo.itemTaskNeed);
						if (itemMallData != null) {
							subType = itemMallData.mallPage;
							tabId = itemMallData.mallPageSubType;
						} else {
							Debuger.LogError("Can not find the itemMall id = " + _taskinfo.itemTaskNeed);
						}
					}
					
					UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>{AuctionHousePage.mall, MallWndPage.buy, subType, tabId});				
				});
			}
		} else if (_taskinfo.needTaskProgress) {

			//开始进度表现条 TaskProgressData
			TaskProgressData tpdate = _taskinfo.curTaskProgressData;
			// Progress tasks walk to a position, then start the progress bar through
			// MasterBehaviour when the walk completes.
			if (tpdate != null) {
				//预设的位置ID
				Vector3 pos = Vector3.zero;

				//获取table表 解决行走偏了的情况
				LevelInfo _task = LevelManager.Instance.GetLevelInfo (tpdate.levelID);
				TaskPositionData posData = LoaderManager.Instance.GetConfigData<TaskPositionData>(_taskinfo.createParam);
				// A TaskPositionData row for createParam takes precedence over the level's own
				// position table.
				if(posData != null) {
					pos = posData.pos;
				} else if (_task != null) {
					pos = _task.levelPositionInfo.GetLevelPosition (LevelPositionType.aoto, _taskinfo.createParam);
				} else {
					// With neither source, pos stays at Vector3.zero and the walk still starts.
					Debuger.LogError ("can not find the levelid = " + tpdate.levelID + " in the npc id = " + _task);
				}

				//传入LevelInfo的ID而不是NPC的ID值
				LevelManager.Instance.GoFinder (_taskinfo, _task, pos, (object a) => {
					//开启进度表现
					if (MasterBehaviour.Instance != null) {
						// MasterBehaviour can be gone by the time the walk ends, so it is checked
						// inside the callback.
						MasterBehaviour.Instance.StartProgressTask (new TaskProgressInfo (tpdate));
					}
				});
			}
		} else if (_taskinfo.targetNpcID != 0) {
			// Plain talk tasks walk to the target NPC and pass the function effect ID through.
			LevelManager.Instance.GoFinder (_taskinfo, _taskinfo.targetNpcID, null,null,npcfunEffectID);
		}
	}

	/// <summary>
	/// 单场景的玩家逻辑来触发上锁的进度
	/// </summary>
	/// <param name="_taskinfo">_taskinfo.</param>
	public static void GoSimpleTaskTypeLogic (TaskTriggerInfo _info, string npcFunEffectId = "")
	{
		// Task entries go through OnTriggerTask; type-only entries go to OnClickTaskTypeInfo. A
		// type 5 task requires a guild before anything else happens.
		if (_info.taskInfo != null) {

			//公会任务没有公会
			if (_info.taskInfo.taskType == 5 && MyTeamInfo.Instance.guildId == 0) {
				GameNotice.ShowNotice (135);
				return;
			}

			OnTriggerTask (_info.taskInfo, npcFunEffectId);
		} else if (_info.taskTypeInfo != null) {
			OnClickTaskTypeInfo(_info.taskTypeInfo);
		}
	}

	//点击侧边任务栏里的类型任务
	private static void OnClickTaskTypeInfo (TaskTypeInfo _taskType)
	{
	
		//公会特殊自己处理
		if(_taskType.type == 5){
			//如果没有工会（区别处理，由于需要添加和新建按钮都在UI的界面，所以在这里就不做统一处理）
			if(MyTeamInfo.Instance.guildId == 0){
				// Without a guild, the guild list and a notice are shown instead of walking
				// anywhere.
				UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
				
				GameNotice.ShowNotice(592);
			}else{
				LevelManager.Instance.GoFinder (_taskType.npcID, null);
			}
			
			return;
		}

		// These two liveness types open the world map with their own notice rather than
		// path-finding to an NPC.
		if (_taskType.livenessActivityType == LivenessActivityType.mob_treasure_fall || _taskType.livenessActivityType == LivenessActivityType.mob_invade) {
			UIManager.Instance.OpenWindow<WorldMapWindow>(false);
			GameNotice.ShowNotice(_taskType.livenessActivityType == LivenessActivityType.mob_treasure_fall ? 614 : 615);
		} else {
			LevelManager.Instance.GoFinder (_taskType.npcID, null);
		}
	}
	
	//打开宠物强化升级到多少级
	private static void OpenAddExpPet(int _level) {
		// Takes the first partner, in level-sorted order, whose level is below _level. If none
		// matches, the first combat partner is used; if there is none, notice 283 is shown.
		PartnerInfo findPetInfo = null;
		List<PartnerInfo> plist = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.level);
		for(int i=0;i<plist.Count;i++){
			if(plist[i].level < _level){
				findPetInfo = plist[i];
				break;
			}
		}
		
		if (findPetInfo == null) {
			findPetInfo = MyTeamInfo.Instance.GetFirstCombatPartner();
		}
		
		if (findPetInfo != null) {
			PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo, PartnerWindow.PartnerPage.data });
			pw.OnClickExpBtn ();
		} else {
			GameNotice.ShowNotice (283);
		}
	}

	/// <summary>
	/// 找到物品为_configid的伙伴，加经验
	/// </summary>
	/// <param name="_configid">_configid.</param>
	private static void FindPartnerAddexp(int _configid)
	{
		PartnerInfo findPetInfo = null;
		// Searches all partners by config ID. When none matches, the partner window opens on its
		// data page with a null partner and the method returns.
		findPetInfo = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.define).Find (a => a.configID == _configid);
		if (findPetInfo == null) {
			PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object> () { findPetInfo, PartnerWindow.PartnerPage.data });				
			return;
		}
		
		if (findPetInfo != null) {
			PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo, PartnerWindow.PartnerPage.data });
			pw.OnClickExpBtn ();
		} else {
			GameNotice.ShowNotice (283);
		}
	}

	/// <summary>
	/// 找到物品为_configid的伙伴，加技能经验
	/// </summary>
	/// <param name="_configid">_configid.</param>
	private static void FindPartnerAddSkill(int _configid)
	{
		PartnerInfo findPetInfo=null;
		// Opens the skill page with the matching partner, or with null when no partner has that
		// config ID.
		findPetInfo = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.define).Find (a => a.configID == _configid);
		PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo, PartnerWindow.PartnerPage.skilldata });
	}
	
	/// <summary>
	/// 打开宠物技能升级窗口
	/// </summary>
	private static void OpenAddSkill(int _level){
		// Goes through partners in level order and opens the skill page for the first one with any
		// non-passive skill below _level. It returns right after opening, so findPetInfo is null
		// at the end only when nothing matched.
		PartnerInfo findPetInfo = null;
		List<PartnerInfo> plist = MyTeamInfo.Instance.GetAllPartnerInfo (PartnerSortType.level);
		for(int i=0;i<plist.Count;i++){
			List<SkillInfo> list=plist[i].GetAllSkillList();
			foreach(SkillInfo info in list){
				if(info.level< _level&& info.type != SkillType.passive){
					findPetInfo = plist[i];
					UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { findPetInfo, PartnerWindow.PartnerPage.skilldata });
					return;
				}
			}
		}	
		
		if (findPetInfo == null) {
			GameNotice.ShowNotice(283);
		}		
	}

	//玩家和NPC挨着走，任务流转时触发
	public static void OnTriggleTaskInfo (NpcInfo _npcinfo, TaskInfo _taskinfo)
	{
		
		//处理物品
		if (_taskinfo.itemID > 0) {
			//伙伴类型的处理
			if (_taskinfo.itemType == ItemType.partner) {
				// Partner hand-ins open a picker and submit the chosen partner's instance ID.
				// Other items submit the config item ID directly. A shortfall shows a notice and
				// sends nothing.
				if (_taskinfo.HaveEnoughItemCount ()) {
					System.Action<PartnerInfo> callback = (PartnerInfo _p) => {
						MsgManager.Instance.SendSubmitTaskReq (_npcinfo, ItemType.partner, 0, _p.id);
					};
					
					UIManager.Instance.OpenWindowByParamList<SumbitPartnerWindow> (new List<object> (){ _taskinfo, callback });
				} else {
					GameNotice.ShowNotice (400);
				}
			} else {
				if (_taskinfo.HaveEnoughItemCount ()) {
					MsgManager.Instance.SendSubmitTaskReq (_npcinfo, _taskinfo.itemType, _taskinfo.itemID, 0);
				} else {
					GameNotice.ShowNotice (197);
				}
			}
			return;
		} 
		
		//处理 物品任务需求
		if (_taskinfo.itemTaskNeed != 0) {
			// Item requirements without a fixed item ID let the player pick a bag object, whose
			// instance ID is submitted.
			System.Action<BagObjectInfo> callback = (BagObjectInfo _chooseitem) => {
				MsgManager.Instance.SendSubmitTaskReq(_npcinfo, _taskinfo.itemType, 0, _chooseitem.id);
			};
			UIManager.Instance.OpenWindowByParamList<SumbitItemWindow> (new List<object> (){ _taskinfo, callback });
		} else {
			
			// No item of any kind is needed, so the submit uses zero IDs.
			MsgManager.Instance.SendSubmitTaskReq (_npcinfo, ItemType.equip, 0, 0);
		}
		
	}
	
	//挑战 _chapterLevelID参数是主线或单本副本的
	public static void OnChallengeChapterLevel (int _chapterLevelID,long npcId,int npcFuncType)
	{
		// Checks run in order, and the first failure stops the challenge: movement mode, chapter
		// lookup, vp, level, team over its cap, team member levels, team size, NPC reward cap,
		// then the recommended-size prompt.
		if (!MyTeamInfo.Instance.isMoveBySelf) {
			GameNotice.ShowNotice (188);
			return;
		}
		
		ChapterLevelInfo chapinfo = null;
		//单人副本获取
		if (_chapterLevelID >= 10000) {
			// IDs of 10000 and above are built directly from config. Smaller IDs belong to the
			// current level and are looked up there.
			chapinfo = ChapterLevelInfo.NewChapterLevelInfo (_chapterLevelID);
		} else {
			//主线获取
			LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo ();
			chapinfo = curLevelInfo.GetChapterLevelInfo (_chapterLevelID);
		}
		
		//未获取到明细
		if (chapinfo == null) {
			return;
		}
		
		//需求体力判断
		if (MyTeamInfo.Instance.vp < chapinfo.needVp) {
			GameUtils.OnVpNotEnough();
			return;
		}
		
		//需求等级判断
		if (MyTeamInfo.Instance.level < chapinfo.needLevel) {
			// The notice shows the display level, not the raw server level.
			object[] param = new object[1]{GetLevelUpShowLevel(chapinfo.needLevel)};
			GameNotice.ShowNotice (chapinfo.needLevelNoticeId, null, null, null, param);
			return;
		}
		
		//竞技场人数达到上线就不能挑战了 加上自己一共4人
		if (chapinfo.isOwnerChapter == true
			&& MultiTeamManager.Instance.GetTeamCombatNum() > chapinfo.maxPlayerNum) {
			//招募队员的名额已满,请踢人后再开始挑战
			GameNotice.ShowNotice(16200);
			return;
		}
		
		//等级不足                  等级判断
		if(MultiTeamManager.Instance.IsNotEnoughLevelToChangell(chapinfo.needLevel))
		{
			//队伍里有等级不足的队友，无法进入战斗
			MultiTeamManager.Instance.ShowNotEnoughLevelToChangellNotices( chapinfo.needLevel);
			return;
		}
		
		//人数判断
		if (MultiTeamManager.Instance.GetTeamCombatNum() < chapinfo.needPlayerNum) {
			
			//如果有队伍相关的计数统计
			if (chapinfo.multiTeamId > 0) {
				// Team-based chapters pass their multi-team ID and level ID to the team system,
				// which shows its own shortage notice.
				List<int> chapterIds = new List<int>();
				chapterIds.Add(chapinfo.multiTeamLevelId);
				//没满，显示提示信息，并走后续逻辑，否则直接返回
				MultiTeamManager.Instance.ShowNotEnoughPlayerNotices (chapinfo.multiTeamId, chapterIds );
			} else {
				//人数不足，无法进行下一步
				GameNotice.ShowNotice (378, null, null, null, chapinfo.needPlayerNum.ToString ());
			}
			return;
		}
		
		NpcInfo npcinfo = NpcManager.Instance.FindNpcInfo (npcId);

		// When the NPC's reward count has reached its maximum, the NPC's own notice ID is shown
		// and no challenge is sent.
		if(npcinfo != null && npcinfo.npcAwardInfo != null && npcinfo.npcAwardInfo.awardCount >= npcinfo.npcAwardInfo.maxAwardCount) {
			GameNotice.ShowNotice(npcinfo.npcAwardInfo.noticeID);
			return;
		}

		// If the recommendation prompt is shown, the challenge request is sent from its callback
		// instead. Otherwise it is sent right away below.
		if (ShowRecommendNotices (_chapterLevelID, (object a) => {
			//用了物品进行关卡（或发送服务器进行关卡）
			MsgManager.Instance.SendLevelChallengeReq (chapinfo.configid, npcinfo, npcFuncType);
		})) {
			return;
		}

		//用了物品进行关卡（或发送服务器进行关卡）
		MsgManager.Instance.SendLevelChallengeReq (chapinfo.configid, npcinfo, npcFuncType);
		return;
	}

	/// <summary>
	/// Returns true only when it showed the prompt, i.e. when team size is at least needPlayerNum
	/// but under recommendPlayerNum. A recommendPlayerNum of 0 turns the prompt off. E.g. need 1,
	/// recommend 3 and a team of 2 shows it.
	/// </summary>
	public static bool ShowRecommendNotices (int _chapterLevelID, System.Action<object> acOk = null) {
		//处理战斗
		ChapterLevelInfo chapinfo = null;
		//单人副本获取
		if (_chapterLevelID >= 10000) {
			// Same lookup rule as OnChallengeChapterLevel.
			chapinfo = ChapterLevelInfo.NewChapterLevelInfo (_chapterLevelID);
		} else {
			//主线获取
			LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo ();
			chapinfo = curLevelInfo.GetChapterLevelInfo (_chapterLevelID);
		}
		
		//未获取到明细
		if (chapinfo == null) {
			return false;
		}

		if (chapinfo.recommendPlayerNum == 0) {
			return false;
		}

		//人数判断
		int teamNum = MultiTeamManager.Instance.GetTeamCombatNum ();
		if (teamNum >= chapinfo.needPlayerNum && teamNum < chapinfo.recommendPlayerNum) {
			//推荐提示
			GameNotice.ShowNotice (chapinfo.wuxingNoticeLid, acOk, null, null, chapinfo.recommendPlayerNum);
			return true;
		}

		return false;
	}

	//获取团队属性名字
	public static string GetTeamAttributeName (TeamAttribute _attri)
	{
		// Four currencies have localized names; every other attribute falls back to its enum name.
		switch (_attri) {
		//金币
		case TeamAttribute.gold:
			return LanguageManager.Instance.GetLanguage (368);
		//铜钱
		case TeamAttribute.money:
			return LanguageManager.Instance.GetLanguage (369);
		//充值
		case TeamAttribute.mall_money:
			return LanguageManager.Instance.GetLanguage (370);
		//灵魂值
		case TeamAttribute.soul:
			return LanguageManager.Instance.GetLanguage (371);
		//默认等于属性名
		default:
			return _attri.ToString ();
		}
	}

	//聊天Info的元素添加
	public static void ChatInfoGroud (UIGroup _uigroup, ChatInfo _chatInfo, System.Action<string, string, ChatInfo> _callback = null, ChatColorType chatColor = ChatColorType.SmallChat,
		bool isBigFaceToText = false)
	{
		// funid is passed as the team ID for Team links.
		ChatInfoGround (_uigroup, _chatInfo.chatinfo, _chatInfo.funid, _chatInfo.guildId, _callback, chatColor, isBigFaceToText);
	}

	//聊天Info的元素添加 (翻译使用)
	public static void ChatInfoGroudWithTranslate (UIGroup _uigroup, ChatInfo _chatInfo, System.Action<string, string, ChatInfo> _callback = null, ChatColorType chatColor = ChatColorType.SmallChat,
		bool isBigFaceToText = false)
	{
		// Translated segments are used only when the chat info is marked as translated. Both paths
		// render with needTranslate on.
		if (_chatInfo.translate)
		{
			ChatInfoGround (_uigroup, _chatInfo.translateChatInfo, _chatInfo.funid, _chatInfo.guildId, _callback, chatColor, isBigFaceToText, true);
		}
		else
		{
			ChatInfoGround (_uigroup, _chatInfo.chatinfo, _chatInfo.funid, _chatInfo.guildId, _callback, chatColor, isBigFaceToText, true);
		}
	}

	//聊天Info的元素添加
	private static void ChatInfoGround (UIGroup _uigroup, List<KeyValuePair<string, string>> chatinfo, long teamId, long guidId, System.Action<string, string, ChatInfo> _callback = null, ChatColorType _chatColor = ChatColorType.SmallChat,
		bool isBigFaceToText = false, bool needTranslate = false)
	{
		// Appends one UI element per segment, in order, choosing the element by the segment key.
		// Unknown keys are ignored.
		if (_uigroup == null) {
			return;
		}
		for (int i = 0; i < chatinfo.Count; i++) {
			//类型：物品必须服务器下发的数据id
			KeyValuePair<string, string> value = chatinfo [i];
			switch (value.Key) {
			case "Text":
				LabelElement textele = LabelElement.Create();
				// Text becomes clickable only in translate rendering with a callback, and a click
				// reports "Text" with no value.
				if (needTranslate && _callback != null)
				{
					textele.SetValue (value.Value, 0, GetChatColor(_chatColor, "Text"), true, null, null, o =>
					{
						if (_callback != null ) {
							_callback ("Text", null, null);
						}
					});
				}
				else
				{
					textele.SetValue (value.Value, 0, GetChatColor(_chatColor, "Text"), true);
				}
				_uigroup.AddElement (textele);
				break;
			case "Face":
				// A value of "&" alone is skipped.
				if (value.Value == "&") {
					break;
				}
				GifElement temptex = GifElement.Create ();
				EmojiGifInfo faceEmojiGifInfo = null;
				// Linear search over every emoji by name. An unknown name adds nothing.
				List<EmojiGifInfo> faceEmojiGifInfoList = EmojiGifInfo.GetAllEmojiGifInfo();
				foreach (EmojiGifInfo egi in faceEmojiGifInfoList) {
					if (egi.Name == value.Value)
					{

						faceEmojiGifInfo = egi;
						break;
					}
				}
				if (faceEmojiGifInfo != null)
				{
					// Frame size is sheet size divided by frame count, e.g. 256×128 with 4 by 2
					// frames gives 64×64 per frame.
					temptex.SetValue (value.Value, faceEmojiGifInfo.Width/faceEmojiGifInfo.HorCount , faceEmojiGifInfo.Height/faceEmojiGifInfo.VerCount, faceEmojiGifInfo.HorCount, faceEmojiGifInfo.VerCount, WrapMode.Loop, faceEmojiGifInfo.FrameTime);
					_uigroup.AddElement (temptex);
				}
				break;
			case "BigFace":
				EmojiGifInfo bigFaceEmojiGifInfo = null;
				List<EmojiGifInfo> bigFaceEmojiGifInfoList = EmojiGifInfo.GetAllEmojiGifInfo();
				foreach (EmojiGifInfo egi in bigFaceEmojiGifInfoList) {
					if (egi.Name == value.Value)
					{
						bigFaceEmojiGifInfo = egi;
						break;
					}
				}
				if (bigFaceEmojiGifInfo != null)
				{
					// isBigFaceToText replaces the animation with its Language text, in the Text
					// color.
					if (isBigFaceToText)
					{
						LabelElement bigFaceText = LabelElement.Create();
						bigFaceText.SetValue (bigFaceEmojiGifInfo.Language, 0, GetChatColor(_chatColor, "Text"), true);
						_uigroup.AddElement (bigFaceText);
					}
					else
					{
						GifElement bigFaceTemptex = GifElement.Create ();
						bigFaceTemptex.SetValue (value.Value, bigFaceEmojiGifInfo.Width/bigFaceEmojiGifInfo.HorCount, bigFaceEmojiGifInfo.Height/bigFaceEmojiGifInfo.VerCount, bigFaceEmojiGifInfo.HorCount, bigFaceEmojiGifInfo.VerCount, WrapMode.Loop, bigFaceEmojiGifInfo.FrameTime);
						_uigroup.AddElement (bigFaceTemptex);
					}

				}
				break;
			case "Item":
				//解析实际的字段
				string[] itemparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				// The value is "type,configID[,...]": type 1 is an item and type 0 an equip. Any
				// other type adds an empty label.
				int itemparamtype = int.Parse (itemparamlist [0]);
				int itemparamconfigid = int.Parse (itemparamlist [1]);
				
				string itemstr = string.Empty;
				int qulity = 0;
				switch (itemparamtype) {
				//物品
				case 1:
					ItemData itemdata = LoaderManager.Instance.GetConfigData<ItemData> (itemparamconfigid);
					if (itemdata != null) {
						// Items use their table quality.
						qulity = itemdata.quality;
						itemstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (itemdata.nameLid));
					}
					break;
				//装备
				case 0:
					EquipData equipdata = LoaderManager.Instance.GetConfigData<EquipData> (itemparamconfigid);
					// Equip quality comes from the fourth field, or 0 when it is absent.
					qulity = itemparamlist.Length >= 4 ? int.Parse(itemparamlist[3]) : 0; 
					if (equipdata != null) {
						itemstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (equipdata.nameLid));
					}
					break;
				}
				
				// With a callback the label is clickable and reports "Item" with the raw segment
				// value.
				if (_callback != null) {
					LabelElement itemele = LabelElement.Create ();
					itemele.SetValue (itemstr, 0, GetQualityColor (qulity), true, value.Value, (o) => {
						if (_callback != null) {
							_callback ("Item", o.ToString (), null);
						}
					});
					_uigroup.AddElement (itemele);
				} else {
					LabelElement itemele = LabelElement.Create ();
					itemele.SetValue (itemstr, 0, GetQualityColor (qulity), true);
					_uigroup.AddElement (itemele);
				}
				break;
			case "ItemList":
				//解析实际的字段
				string[] itemlistparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				int itemlistparamtype = int.Parse (itemlistparamlist [0]);
				int itemlistparamconfigid = int.Parse (itemlistparamlist [1]);
				
				string itemliststr = string.Empty;
				int itemlistqulity = 0;
				switch (itemlistparamtype) {
				//物品
				case 1:
					ItemData itemlistdata = LoaderManager.Instance.GetConfigData<ItemData> (itemlistparamconfigid);
					if (itemlistdata != null) {
						itemlistqulity = itemlistdata.quality;
						if(itemlistparamlist.Length > 3){
						// For items the fourth field is a count: a count above 0 appends
						// "x<count>". Each item label ends with a space.
						itemliststr = string.Format("[{0}]" + (int.Parse(itemlistparamlist[3]) > 0 ? ("x"+itemlistparamlist[3]) : string.Empty) + " ", LanguageManager.Instance.GetLanguage (itemlistdata.nameLid));}else{
							itemliststr = string.Format("[{0}]"+" ", LanguageManager.Instance.GetLanguage (itemlistdata.nameLid));
						}
					}
					break;
				//装备
				case 0:
					EquipData itemlistequipdata = LoaderManager.Instance.GetConfigData<EquipData> (itemlistparamconfigid);
					// For equips the same fourth field is read as quality, as in the Item case.
					itemlistqulity = itemlistparamlist.Length >= 4 ? int.Parse(itemlistparamlist[3]) : 0; 
					if (itemlistequipdata != null) {
						itemliststr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (itemlistequipdata.nameLid));
					}
					break;
				}
				
				if (_callback != null) {
					LabelElement itemlistele = LabelElement.Create ();
					// ItemList labels also report the key "Item" when clicked.
					itemlistele.SetValue (itemliststr, 0, GetQualityColor (itemlistqulity), true, value.Value, (o) => {
						if (_callback != null) {
							_callback ("Item", o.ToString (), null);
						}
					});
					_uigroup.AddElement (itemlistele);
				} else {
					LabelElement itemlistele = LabelElement.Create ();
					itemlistele.SetValue (itemliststr, 0, GetQualityColor (itemlistqulity), true);
					_uigroup.AddElement (itemlistele);
				}
				break;
			case "Pet":
				//解析实际的字段
				string[] petparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				int petconfigid = int.Parse (petparamlist [0]);
				// A Pet value needs at least three fields; the third is the quality used for the
				// color.
				int quality = int.Parse(petparamlist[2]);

				PartnerData partnerdata = LoaderManager.Instance.GetConfigData<PartnerData>(petconfigid);
				if (partnerdata != null) {
					string petstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage(partnerdata.nameLid));
					if(_callback != null){
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (petstr, 0, GetQualityColor (quality), true, value.Value, (o) => {
							if (_callback != null) {
								_callback ("Pet", o.ToString (), null);
							}
						});
						_uigroup.AddElement (itemlistele);
					}else{
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (petstr, 0, GetQualityColor (quality), true);
						_uigroup.AddElement (itemlistele);
					}
				}
				break;
			case "Task":
				//解析实际的字段
				string[] taskparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				int taskconfigid = int.Parse (taskparamlist [0]);
				TaskData taskdata = LoaderManager.Instance.GetConfigData<TaskData> (taskconfigid);
				if (taskdata != null) {
					string[] valueParseList = taskdata.part.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					string[] valueParse2List = taskdata.monsterPart.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					string substring = string.Empty;
					// The scene text is the first two fields of part joined by '-', else those of
					// monsterPart, else empty. It is then formatted into the localized task name.
					if (valueParseList.Length >= 2 ) {
						substring = valueParseList[0] +"-"+valueParseList[1];	
					} else if (valueParse2List.Length >= 2) {
						substring = valueParse2List[0] +"-"+valueParse2List[1];		
					}

					string senceId = string.Format ("{0}", substring);
					string taskstr = string.Format ("[{0}]", string.Format(LanguageManager.Instance.GetLanguage(taskdata.nameLid) , senceId));
					if (_callback != null) {
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (taskstr.ToString(), 0, GetChatColor(_chatColor, "Task"), true, value.Value, (o) => {
							if (_callback != null) {
								_callback ("Task", o.ToString (), null);
							}
						});
						_uigroup.AddElement (itemlistele);
					} else {
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (taskstr, 0, GetChatColor(_chatColor, "Task"), true);
						_uigroup.AddElement (itemlistele);
					}
				}
				break;
			case "Title":
				//解析实际的字段
				string[] titleparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				int titleconfigid = int.Parse (titleparamlist [0]);
				TitleData titledata = LoaderManager.Instance.GetConfigData<TitleData> (titleconfigid);
				if (titledata != null) {
					string titlestr = string.Format ("[{0}]", LanguageManager.Instance.GetLanguage (titledata.nameLid));
					if (_callback != null) {
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (titlestr, 0, GetChatColor(_chatColor, "Title"), true, value.Value, (o) => {
							if (_callback != null) {
								_callback ("Title", o.ToString (), null);
							}
						});
						_uigroup.AddElement (itemlistele);
					} else {
						LabelElement itemlistele = LabelElement.Create ();
						itemlistele.SetValue (titlestr, 0, GetChatColor(_chatColor, "Title"), true);
						_uigroup.AddElement (itemlistele);
					}
				}
				break;
			case "Auction":
				//解析实际的字段 
				string[] auctionparamlist = value.Value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
				int auctionparamtype = int.Parse (auctionparamlist [0]);
				int auctionparamconfigid = int.Parse (auctionparamlist [1]);
				string auctionstr = string.Empty;
				// Quality starts from field 3, and items then override it with their table
				// quality.
				int auctionquality = int.Parse (auctionparamlist [3]);
				
				switch (auctionparamtype) {
				//物品
				case 1:
					ItemData itemdata = LoaderManager.Instance.GetConfigData<ItemData> (auctionparamconfigid);
					if (itemdata != null) {
						auctionstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (itemdata.nameLid));
						auctionquality = itemdata.quality;
					}
					break;
				//装备
				case 0:
					EquipData equipdata = LoaderManager.Instance.GetConfigData<EquipData> (auctionparamconfigid);
					if (equipdata != null) {
						auctionstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (equipdata.nameLid));
					}
					break;
				//伙伴
				case 2:
					PartnerData auctionpartnerdata = LoaderManager.Instance.GetConfigData<PartnerData> (auctionparamconfigid);
					if (auctionpartnerdata != null) {
						auctionstr = string.Format("[{0}]", LanguageManager.Instance.GetLanguage (auctionpartnerdata.nameLid));
					}
					break;
				}
				// Both branches add a clickable label. Without a callback the click does nothing.
				if (_callback != null) {
					LabelElement itemlistele = LabelElement.Create ();
					itemlistele.SetValue (auctionstr, 0, GetQualityColor (auctionquality), true, value.Value, (o) => {
						if (_callback != null) {
							_callback ("Auction", o.ToString (), null);
						}
					});
					_uigroup.AddElement (itemlistele);
				} else {
					LabelElement itemlistele = LabelElement.Create ();
					itemlistele.SetValue (auctionstr, 0, GetQualityColor (auctionquality), true, value.Value, (o) => {
						if (_callback != null) {
							_callback ("Auction", o.ToString (), null);
						}
					});
					_uigroup.AddElement (itemlistele);
				}
				break;
			case "Team":
				//将队伍名中的方括号替换为圆括号
				string shtr = value.Value.Replace('[', '(');
				// Square brackets in the team name become parentheses before the name is wrapped
				// in brackets.
				shtr = shtr.Replace(']', ')');

				if (_callback != null) {
					LabelElement schatText = LabelElement.Create ();
					string schattext = string.Format ("[{0}]", shtr);
					// A click reports the teamId given to this method, not a value from the
					// segment.
					schatText.SetValue (schattext, 0, GetChatColor(_chatColor, "Team"), true, teamId, (o) => {
						if (_callback != null) {
							_callback ("Team", teamId.ToString (), null);
						}
					});
					_uigroup.AddElement (schatText);
				} else {
					LabelElement schatText = LabelElement.Create ();
					string schattext = string.Format ("[{0}]", shtr);
					schatText.SetValue (schattext, 0, GetChatColor(_chatColor, "Team"), true);
					_uigroup.AddElement (schatText);
				}
				break;
				// modify guild name
				case "Guild":
				
					if (_callback != null) {
						LabelElement schatText = LabelElement.Create ();
						string schattext = string.Format ("{0}", value.Value);
						// Guild text uses the Text color and reports guidId when clicked.
						schatText.SetValue (schattext, 0, GetChatColor(_chatColor, "Text"), true, guidId, (o) => {
							if (_callback != null) {
								_callback ("Guild", guidId.ToString (), null);
							}
						});
						_uigroup.AddElement (schatText);
					} else {
						LabelElement schatText = LabelElement.Create ();
						string schattext = string.Format ("{0}", value.Value);
						schatText.SetValue (schattext, 0, GetChatColor(_chatColor, "Text"), true);
						_uigroup.AddElement (schatText);
					}
					break;
				
				case "Player": {
					// Player and Partner segments are only shown when there is a callback.
					if (_callback != null) {
						LabelElement schatText = LabelElement.Create ();
						string[] nameId = value.Value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
						// The value is "name,ID": the name is shown in chatNameColor, and the ID
						// is reported on click.
						schatText.SetValue (nameId[0], 0, chatNameColor, true, null, (o) => {
							if (_callback != null) {
								_callback ("Player", nameId[1].ToString (), null);
							}
						});
						_uigroup.AddElement (schatText);
					}
				}
				break;
				
				case "Partner": {
					if (_callback != null) {
						LabelElement schatText = LabelElement.Create ();
						string[] partnerId = value.Value.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
						// Partner names are looked up from the config ID. A click reports the key
						// "Pet" with "configID,instanceID".
						PartnerInfo info = PartnerInfo.NewPartnerInfo(int.Parse(partnerId[0]), null, 0);
						schatText.SetValue (info.name, 0, GetQualityColor(info.quality), true, null, (o) => {
							if (_callback != null) {
								_callback ("Pet", partnerId[0]+","+partnerId[1], null);
							}
						});
						_uigroup.AddElement (schatText);
					}
				}
				break;
			}
		}
	}
	
	//聊天Info的元素添加
	public static void ChatInfoGround (UIGroup _uigroup, List<KeyValuePair<string, string>> chatinfo, System.Action<string, string, ChatInfo> _callback = null, ChatColorType _chatColor = ChatColorType.SmallChat)
	{
		// Overload without team or guild IDs; both are passed as 0.
		ChatInfoGround (_uigroup, chatinfo, 0, 0, _callback, _chatColor);
	}

	public static Color GetChatColor(ChatColorType _colorType, string _chatType)
	{
		Dictionary<string, Color> typeDic = null;
		if (chatColor.TryGetValue(_colorType, out typeDic))
		{
			Color value = Color.white;
			// A missing chat kind leaves value as default(Color), transparent black, not the white
			// set above. A missing ChatColorType returns white.
			typeDic.TryGetValue(_chatType, out value);
			return value;
		}
		return Color.white;
	}

	public static Color GetQualityColor(int quality)
	{
		// Bounded by GameParamData.maxQuality rather than by the array length. Outside that range
		// the color is gray.
		if (quality >= 0 && quality <= GameParamData.Instance.maxQuality)
		{
			return qualityColor[quality];
		}
		return Color.gray;
	}

	//文本解析转化为元素
	public static void TextGroud (UIGroup _uigroup, string _text, int size = 20)
	{
		//表情、命令大于3个直接自己处理
		char[] tempstrlist = _text.ToCharArray ();
		//解析文字文件的最终处理
		LabelElement txtEle = null;
		// Plain characters are merged into one LabelElement until a face breaks the run. "&" plus
		// digits becomes a GifElement of size×size with 2×1 frames.
		for (int i = 0; i < tempstrlist.Length;) {
			//特殊命令处理字符，则代表跳转到其他解析
			char value = tempstrlist [i];
			if (value == '&') {
				//&0解析
				string cmd = string.Empty;
				// ParseFace moves i to the last character it consumed, and the i++ below steps
				// past it.
				if (ParseFace (tempstrlist, ChatManager.FaceCount, ref cmd, ref i)) {

					// Resetting txtEle makes text after a face start a new label, which keeps the
					// order.
					txtEle = null;
					GifElement temptex = GifElement.Create ();
					temptex.SetValue ("&" + cmd, size, size, 2, 1, WrapMode.Loop, 0.2f);
					_uigroup.AddElement (temptex);

				} else {
					if (txtEle == null) {
						txtEle = LabelElement.Create ();
						// A failed face keeps any digits ParseFace collected as text; the '&'
						// itself is not shown.
						txtEle.SetValue (cmd, true);
						_uigroup.AddElement (txtEle);
					} else {
						txtEle.text += cmd;
					}
				}
				
				i++;
			} else {
				//文字
				if (txtEle == null) {
					txtEle = LabelElement.Create ();
					txtEle.SetValue (value.ToString (), size, true);
					_uigroup.AddElement (txtEle);
				} else {
					txtEle.text += value;
				}
				i++;
			}
		}
	}

	//聊天内容解析 Json字符串转化For List
	public static List<KeyValuePair<string, string>> ResolveJson (string _json)
	{
		// Expects a JSON array of objects, and every key/value pair becomes one entry. Hashtable
		// enumeration order is unspecified, so only objects with one key keep a known order.
		// Non-array JSON returns an empty list.
		List<KeyValuePair<string, string>> resstr = new List<KeyValuePair<string, string>>();
		ArrayList data = XUPorterJSON.MiniJSON.jsonDecode(_json) as ArrayList;
		if(null != data){
			for(int i = 0; i < data.Count; i++) {
				Hashtable temp = (Hashtable)data[i];
				IDictionaryEnumerator er = temp.GetEnumerator();
				while(er.MoveNext()){
					KeyValuePair<string, string> keyValue = new KeyValuePair<string, string>(er.Key.ToString(), er.Value.ToString());
					resstr.Add(keyValue);
				}
			}
		}
		return resstr;
	}

	public static string GetJsonChatString(string str)
	{
		ArrayList arrayList = new ArrayList();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["Text"] = str;
		arrayList.Add(dictionary);
		// Wraps plain text as [{"Text": str}], the single-segment form ResolveJson reads back.
		return XUPorterJSON.MiniJSON.jsonEncode(arrayList);
	}

	//解析表情字段
	public static bool ParseFace (char[] charArray, int maxNum, ref string _s, ref int _index)
	{
		// On entry _index is at the '&'. On a true return, _s holds the face digits and _index
		// points at the last digit used, or equals the array length if the digits ran to the end.
		// On a false return, _index is back at the '&'.
		_index++;
		// 如果表情后面没数据
		if (_index == charArray.Length) {
			// An '&' as the last character is not a face.
			return false;
		}
		char next = charArray[_index];
		// 只有&的情况和&0的情况
		if (next == '0') {
			// A leading '0' ends the face at once: "&05" is face 0 followed by the text "5".
			_s = "0";
			return true;
		}

		for (;;) {
			// 超出最大数字后退出循环
			next = charArray[_index];

			//数字
			if (next == '0' || next == '1' || next == '2'|| next == '3'|| next == '4' || 
				next == '5' || next == '6' || next == '7' || next == '8' || next == '9'){
				// 将转义符和数字转成字符串进行处理
				_s = _s + next;
				int temp;

				// Digits are added while the number stays at most maxNum. With maxNum 40, "&123"
				// reads 1, then 12, then 123, which exceeds 40.
				if (int.TryParse(_s, out temp)) {
					// 开始符合要求
					if (temp <= maxNum) {
						_index++;
						if (_index >= charArray.Length) {

							return true;
						}
					} else {
						// 超出
						_s = _s.Substring (0,  _s.Length - 1);
						// The digit that overflowed is dropped, and _index steps back so the
						// caller's i++ lands on it. "&123" yields face 12 and leaves "3" as text.
						_index--;
						return true;
					}
				}
			} else {
				// A non-digit ends the face. Stepping back puts _index on the last digit, or on
				// the '&' when there were none, which returns false.
				_index--;
				int temp;
				if (int.TryParse(_s, out temp)) {
					return true;
				}
				return false;
			}
		}
	}

	//tips按钮查询
	public static void OnQueryTips (ItemType _itemType, int _config, long _id, TipsQueryType _tipstype)
	{
		//物品
		if (_itemType == ItemType.item) {
			// Items show local tips from config, and partners with ID 0 are shown from config too.
			// Any other case queries the server, passing _id twice.
			ItemInfo iteminfo = ItemInfo.NewItemInfo (_config, 0);
			TownNoticeManager.Instance.OnShowItemTips (_tipstype, iteminfo);
		} else if(_itemType == ItemType.partner) {
			//伙伴tips
			if (_id == 0) {
				PartnerInfo pinfo = PartnerInfo.NewPartnerInfo(_config, null, 0);
				if(pinfo != null) {
					UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>{pinfo}, false);
				}
			} else {
				MsgManager.Instance.SendTipsQuery (_tipstype, _id, _itemType, _id);
			}
		} else {
			MsgManager.Instance.SendTipsQuery (_tipstype, _id, _itemType, _id);
		}
	}

	/// <summary>
	/// 判断子对象是不是被父窗口关联了。
	/// </summary>
	/// <returns><c>true</c>, if window was containsed ,<c>false</c> otherwise.</returns>
	/// <param name="_child">_child.</param>
	/// <param name="_pWindow">_pWindow.</param>
	public static bool ContainsWindow (GameObject _child, params Transform[] _wondowTrans)
	{
		// Walks from the child itself up to the root. Returns true when any listed transform is on
		// that chain, the child included.
		for(Transform t = _child.transform;t!=null;t = t.parent) {
			for(int i=0;i<_wondowTrans.Length;i++) {
				if(_wondowTrans[i] == t) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// List overload with the same walk.
	/// </summary>
	public static bool ContainsWindow (GameObject _child, List<Transform> _wondowTrans)
	{
		for(Transform t = _child.transform;t!=null;t = t.parent) {
			for(int i=0;i<_wondowTrans.Count;i++) {
				if(_wondowTrans[i] == t) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 属性类型解析
	/// </summary>
	/// <param name="_attr">Attribute.</param>
	public static string GetAttributeDes (WinAttributeType _attr)
	{
		// Attribute descriptions are keyed by the enum name as a string.
		AttributeParamData attrinfo = LoaderManager.Instance.GetStringConfigData<AttributeParamData> (_attr.ToString ());
		if (attrinfo != null) {
			return LanguageManager.Instance.GetLanguage(attrinfo.desLid);
		}

		return string.Empty;
	}

	/// <summary>
	/// 获取属性字符串
	/// </summary>
	/// <param name="_attr">Attribute.</param>
	/// <param name="value">Value.</param>
	public static string GetAttributeStringValue (WinAttributeType _attr, int _value)
	{
		string text = string.Empty;
		AttributeParamData info = LoaderManager.Instance.GetStringConfigData<AttributeParamData> (_attr.ToString ());
		// percent selects the display scale: 1 gives "123", 100 gives "30%", and 1000 divides by
		// 10 with a percent sign, so 35 shows "3.5%". Any other value prints the plain number.
		switch (info.percent) {
			//：123
			case 1:
			text = _value.ToString ();
			break;
			//：30%
			case 100:
			text = _value + "%";
                break;
                //：3.0%
            case 1000:
                text = (_value / 10f) + "%";
                break;
                //default等于 1
            default:
			text = _value.ToString ();
			break;
		}
		return text;
	}

	//格子解析文本回调
	public static void JsonToText (string _json, System.Action<string, string, string> _notifText)
	{
		// Calls _notifText once per key/value pair with the kind, a resolved display name (empty
		// for text and faces) and the raw value. Invalid JSON does nothing.
		ArrayList data = XUPorterJSON.MiniJSON.jsonDecode (_json) as ArrayList;
		if (data == null) {
			return;
		}
		
		for (int i = 0; i < data.Count; i++) {
			Hashtable temp = (Hashtable)data [i];
			IDictionaryEnumerator er = temp.GetEnumerator ();
			while (er.MoveNext()) {
				//: 字符串类型
				string key = er.Key.ToString ();
				string value = er.Value.ToString ();
				switch (key) {
				case "Text":
					if (_notifText != null)
					{
						_notifText ("Text", string.Empty, value);
					}
					break;
				case "Face":
					if (_notifText != null)
					{
						_notifText ("Face", string.Empty, value);
					}
					break;
				case "BigFace":
					if (_notifText != null)
					{
						_notifText ("BigFace", string.Empty, value);
					}
					break;
				case "Item":
					//解析实际的字段
					string[] itemparamlist = value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					// Type 1 names come from ItemData and type 0 names from EquipData. Other types
					// report an empty name.
					int itemparamtype = int.Parse (itemparamlist [0]);
					int itemparamconfigid = int.Parse (itemparamlist [1]);
					string itemname = string.Empty;
					switch (itemparamtype) {
						//物品
					case 1:
						ItemData itemdata = LoaderManager.Instance.GetConfigData<ItemData> (itemparamconfigid);
						itemname = LanguageManager.Instance.GetLanguage (itemdata.nameLid);
						break;
						//装备
					case 0:
						EquipData equipdata = LoaderManager.Instance.GetConfigData<EquipData> (itemparamconfigid);
						itemname = LanguageManager.Instance.GetLanguage (equipdata.nameLid);
						break;
					}
					if (_notifText != null) {
						_notifText ("Item", itemname, value);
					}
					break;
				case "Pet":
					//解析实际的字段
					string[] petparamlist = value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					int petconfigid = int.Parse (petparamlist [0]);

					PartnerData partnerdata = LoaderManager.Instance.GetConfigData<PartnerData> (petconfigid);
					if (partnerdata != null) {
						string name = LanguageManager.Instance.GetLanguage (partnerdata.nameLid);
						if (_notifText != null) 
						{
							_notifText ("Pet", name, value);
						}
					}
					break;
				case "Task":
					//解析实际的字段
					string[] taskparamlist = value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					int taskconfigid = int.Parse (taskparamlist [0]);
					TaskData taskdata = LoaderManager.Instance.GetConfigData<TaskData> (taskconfigid);
					if (taskdata != null) {
						string name = LanguageManager.Instance.GetLanguage (taskdata.nameLid);
						if (_notifText != null)
						{
							_notifText ("Task", name, value);
						}
					}
					break;
				case "Title":
					string[] titleparamlist = value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
					int titlelevel = int.Parse (titleparamlist [0]);
					// Titles are looked up in TitleManager by the first field of the value.
					TitleInfo titleInfo = TitleManager.Instance.FindTitleInfo (titlelevel);
					if (titleInfo != null && _notifText != null) {
						_notifText ("Task", titleInfo.name, value);
					}
					break;
				case "Auction":
					//解析实际的字段
					string[] auctionparamlist = value.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);

					int auctionparamtype = int.Parse (auctionparamlist [0]);
					int auctionparamconfigid = int.Parse (auctionparamlist [1]);
					string auctionstr = string.Empty;
					// Auction names are wrapped in square brackets here; the other kinds report
					// the bare name.
					switch (auctionparamtype) {
						//物品
					case 1:
						ItemData itemdata = LoaderManager.Instance.GetConfigData<ItemData> (auctionparamconfigid);
						if (itemdata != null) {
							auctionstr = "[" + LanguageManager.Instance.GetLanguage (itemdata.nameLid) + "]";
						}
						break;
						//装备
					case 0:
						EquipData equipdata = LoaderManager.Instance.GetConfigData<EquipData> (auctionparamconfigid);
						if (equipdata != null) {
							auctionstr = "[" + LanguageManager.Instance.GetLanguage (equipdata.nameLid) + "]";
						}
						break;
						//伙伴
					case 2:
						PartnerData auctionpartnerdata = LoaderManager.Instance.GetConfigData<PartnerData> (auctionparamconfigid);
						if (auctionpartnerdata != null) {
							auctionstr = "[" + LanguageManager.Instance.GetLanguage (auctionpartnerdata.nameLid) + "]";
						}
						break;
					}
					if (_notifText != null) {
						_notifText ("Auction", auctionstr, value);
					}
					break;
				}
			}
		}
	}

	//获取坐骑路径
	public static string GetMountPath(int _mountid)
	{
		// Goes mount → model → aniPath. ID 0 or a missing row gives an empty string.
		if(_mountid != 0){
			MountData mountData = LoaderManager.Instance.GetConfigData<MountData>(_mountid);
			if(mountData != null){
				ModelData ml = LoaderManager.Instance.GetConfigData<ModelData>(mountData.modelID);
				if(ml != null){
					return ml.aniPath;
				}
			}
		}

		return string.Empty;
	}
	//获取坐骑骑乘点
	public static string GetMountPathPos(int _mountid)
	{
		// Returns the mount's riding point string straight from MountData.
		if(_mountid != 0){
			MountData info = LoaderManager.Instance.GetConfigData<MountData>(_mountid);
			if(info != null){
				return info.pos;
			}
		}
		
		return string.Empty;
	}

	//获取动作集合
	public static List<string> GetMountAniPathList(int _mountid)
	{
		List<string> resList = new List<string>();
		if(_mountid != 0){
			MountData mountData = LoaderManager.Instance.GetConfigData<MountData>(_mountid);
			if(mountData != null){
				ModelData ml = LoaderManager.Instance.GetConfigData<ModelData>(mountData.modelID);
				if(ml != null){
					// Builds "<aniPath>_Stand" and "<aniPath>_Run" from modleActionTypeStr, which
					// Init must have filled.
					resList.Add(GetAnimationPath(ml.aniPath, modleActionTypeStr[(int)ModleActionType.Stand]));
					resList.Add(GetAnimationPath(ml.aniPath, modleActionTypeStr[(int)ModleActionType.Run]));
				}
			}
		}

		return resList;
	}

	public static T GetResourcesObjectComponent<T> (string _path, Transform _tr, string _childpath) where T : Component
	{
		GameObject resObj = ResourcesManager.Instance.GetResourcesObject (_path);
		if (resObj == null) {
			return null;
		}
		
		// Parents the new object under the named child of _tr. A missing child passes null to
		// SetTransParent.
		Utils.SetTransParent (resObj, _tr.Find (_childpath));
		
		return resObj.GetComponent<T> ();
	}
	
	//主要用于获取UI图
	public static T GetUIPrefabComponent<T> (string _name, Transform _tr, string _childpath = null) where T : Component
	{
		GameObject resObj = LoaderManager.Instance.GetUIPrefab (_name, true);
		if (resObj == null) {
			return null;
		}
		
		// With no child path, the object is parented directly under _tr.
		if (string.IsNullOrEmpty (_childpath)) {
			Utils.SetTransParent (resObj, _tr);
		} else {
			Utils.SetTransParent (resObj, _tr.Find (_childpath));
		}
		
		return resObj.GetComponent<T> ();
	}

	//换装备
	public static void OnChangeEquip (EquipInfo _info, PartnerInfo _pinfo, bool _isquickequipitem = false)
	{
		// The equip currently worn in the same slot. If it is the same object as _info, the call
		// takes it off; otherwise it puts _info on.
		EquipInfo eqip = _pinfo.GetEqip (_info.equipType);
		//如果不是已经选中的装备，这需要判断
		if (eqip != _info) {
			//需要判断是否是双手武器不能穿戴盾牌
			if (_info.equipType == EquipType.shield && _pinfo.GetEqip (EquipType.weapon) != null && !_pinfo.GetEqip (EquipType.weapon).isSingleHandWeapon ()) {
				// A shield cannot go on while a two-handed weapon is worn, and a two-handed weapon
				// cannot go on while a shield is worn.
				GameNotice.ShowNotice (587);
				return;
			} else if (_info.equipType == EquipType.weapon && !_info.isSingleHandWeapon () && _pinfo.GetEqip (EquipType.shield) != null) {
				GameNotice.ShowNotice (587);
				return;
			}
		}

		//卸下
		if (_info == eqip) {
			// Taking off an equip needs room in the equip bag.
			if (BagManager.Instance.EquipBagIsFull) {
				GameNotice.ShowNotice (2031);
				return;
			}

			// Unequipping during quick equip sends nothing and shows no notice.
			if (!_isquickequipitem) {
				MsgManager.Instance.SendEquipUseReq (eqip, _pinfo.id, false);
				string strTemp = GameUtils.GetColorFormatStringByQuality (_info.name, _info.quality);
				GameNotice.ShowNotice (269, null, null, null, strTemp);
			}
		} else {
			//判断装备使用需求等级
			if (_info.needLevel > _pinfo.level) {
				GameNotice.ShowNotice (43, null, null, null);
				return;
			} else if(_info.isOverTimeEquip){
				GameNotice.ShowNotice (1043, null, null, null, _info.name);
				return;
			} else if (!_info.CanEquipByCareer (_pinfo.careerID)) {
				GameNotice.ShowNotice (297);
				return;
			}
			// The third argument is true when the equip has no owner.
			MsgManager.Instance.SendEquipUseReq (_info, _pinfo.id, _info.owner == null);
			string strTemp = GameUtils.GetColorFormatStringByQuality (_info.name, _info.quality);
			GameNotice.ShowNotice (268, null, null, null, strTemp);
		}

		// After either path a notice is added when in combat; any request has already been sent by
		// then.
		if (MainGame.Instance.isInCombat)
		{
			GameNotice.ShowNotice(368);
		}
	}

	public static void OnUseItem (ItemInfo _item, int _count, PartnerInfo _pinfo = null)
	{
		if (_item == null) {
			return;
		}

		// When the item needs a cost item and none is held, a notice names both items. If the cost
		// item's config is missing, the check is skipped.
		if (_item.costItemID > 0) {
			int haveItemCount = BagManager.Instance.GetItemCountByConfigID(_item.costItemID, Place.BAG);
			if (haveItemCount == 0) {
				ItemInfo needItemInfo = ItemInfo.NewItemInfo(_item.costItemID, 0);
				if (needItemInfo != null) {
					GameNotice.ShowNotice(_item.noticeID, null, null, null, needItemInfo.name, _item.name);
					return;
				}
			}
		}

		// useBtn is comma-separated: field 0 is the ItemUseType value, and later fields depend on
		// that type. An empty useBtn does nothing.
		string[] useStrList = _item.useBtn.Split (DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		if (useStrList == null || useStrList.Length <= 0) {
			return;
		}
		
		ItemUseType useType = (ItemUseType)(int.Parse (useStrList [0]));
		
		//判断等级是否可以用
		if (MyTeamInfo.Instance.masterPartner.level < _item.needLevel) {
			// The level check uses the master partner and shows the display level.
			string str = GameUtils.GetLevelString (GetLevelUpShowLevel(_item.needLevel));
			//通知需求等级
			GameNotice.ShowNotice (706, null, null, null, str);
			return;
		}
		
		switch (useType) {
		//使用时发送服务器
		case ItemUseType.use:

			// Pet items are refused when every partner slot is in use.
			if (_item.subType == ItemSubType.pet && MyTeamInfo.Instance.maxPartnerCount == MyTeamInfo.Instance.partnerCount) {
				GameNotice.ShowNotice(1005);
				return;
			}
			//直接发送服务器
			MsgManager.Instance.SendUseItemReq (_item, _count, 0, 1);
			break;
		//通界面
		case ItemUseType.soul:
			if (!FuncManager.Instance.HasOpen(GuideFunType.partner_petsoul)){
				GameNotice.ShowNotice(627);
				return;
			}
			if (MyTeamInfo.Instance.GetFirstCombatPartner () == null) {
				GameNotice.ShowNotice (283);
				return;
			} 
			UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { MyTeamInfo.Instance.GetFirstCombatPartner (), PartnerWindow.PartnerPage.soul });
			break;
		//主角品质洗练
		case ItemUseType.masterQuality:
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.Attribute, 1 });
			break;
		//坐骑界面
		case ItemUseType.masterMount:
			if (!FuncManager.Instance.HasOpen(GuideFunType.master_mount)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.Mounts, 1 });
			break;
		
		//宠物亲密界面
		case ItemUseType.petIntimacy:
			if (MyTeamInfo.Instance.GetFirstCombatPartner () == null) {
				GameNotice.ShowNotice (283);
				return;
			} 
			PartnerWindow pw = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { MyTeamInfo.Instance.GetFirstCombatPartner (), PartnerWindow.PartnerPage.data });
			pw.OnClickIntiMacyBtn();
			break;
		//寻找NPC 前往NPCID ，可打开窗口/打开窗口位置
		case ItemUseType.findNpc:
			// With five or more fields, field 2 is the window to open, field 1 the NPC, and fields
			// 3 and 4 window parameters. With two to four fields the player only walks to the NPC
			// in field 1.
			if (useStrList .Length >= 5) {
				LevelManager.Instance.GoFindNpcOpenWindow ((ItemGetUI.opWindow)(int.Parse (useStrList [2])), 
				                                           int.Parse (useStrList [1]),int.Parse (useStrList [3]),int.Parse (useStrList [4]),_item);
			}else if(useStrList.Length >= 2){
				//NPC ID
				LevelManager.Instance.GoFinder (int.Parse (useStrList [1]), null);
			}
			break;
		//强化
		case ItemUseType.strengthenLevel:
			if (!FuncManager.Instance.HasOpen(GuideFunType.equip_streng)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindowByParamList<EquipWindow> (new List<object> () { EquipWindow.EquipWndPage.Strengthen, null });
			break;
		//洗练
		case ItemUseType.equipWash:
			if (!FuncManager.Instance.HasOpen(GuideFunType.equip_wash)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindowByParamList<EquipWindow> (new List<object> () { EquipWindow.EquipWndPage.Wash, null });
			break;
		//升阶
		case ItemUseType.equipQuality:
			if (!FuncManager.Instance.HasOpen(GuideFunType.equip_careerup)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindowByParamList<EquipWindow> (new List<object> () { EquipWindow.EquipWndPage.Quality, null });
			break;
		//摇色子
		case ItemUseType.roll:
			break;
		//宠物场景属性洗练
		case ItemUseType.partnerAttr:
			if (!FuncManager.Instance.HasOpen(GuideFunType.partner_petwash)){
				GameNotice.ShowNotice(627);
				return;
			}
			if (MyTeamInfo.Instance.GetFirstCombatPartner () == null) {
				GameNotice.ShowNotice (283);
				return;
			} 
			UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { MyTeamInfo.Instance.GetFirstCombatPartner (), PartnerWindow.PartnerPage.petwash });
			break;
		//宠物加经验界面
		case ItemUseType.partnerAddExp:
			if (MyTeamInfo.Instance.GetFirstCombatPartner () == null) {
				GameNotice.ShowNotice (283);
				return;
			} 
			PartnerWindow pw1 = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { MyTeamInfo.Instance.GetFirstCombatPartner (), PartnerWindow.PartnerPage.data });
			pw1.OnClickExpBtn();
			break;
		//宠物升阶界面PartnerPage
		case ItemUseType.petGrowth:
			if (!FuncManager.Instance.HasOpen(GuideFunType.partner_petwash)){
				GameNotice.ShowNotice(627);
				return;
			}
			if (MyTeamInfo.Instance.GetFirstCombatPartner () == null) {
				GameNotice.ShowNotice (283);
				return;
			} 
			PartnerWindow pw2 = UIManager.Instance.OpenWindowByParamList<PartnerWindow> (new List<object> () { MyTeamInfo.Instance.GetFirstCombatPartner (), PartnerWindow.PartnerPage.petwash });
			pw2.OnClickCrtstalBtn();
			break;
		//宠物卡界面
		case ItemUseType.petCard:
			if (!FuncManager.Instance.HasOpen(GuideFunType.master_petcard)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindowByParamList<MasterWindow> (new List<object> () { MasterWindow.MasterWndPage.PetCard, _item.itemValue });
			break;
		//藏宝图
		case ItemUseType.treasuremap:

			if (BagManager.Instance.isFull()) {
				GameNotice.ShowNotice(1004);
				return;
			}

			FindTreasureMap(_item);

			break;
		case ItemUseType.resign:
			break;
		//摆摊
		case ItemUseType.laba:
			UIManager.Instance.OpenWindow<PlayerRideoWindow>(false);
			break;
		case ItemUseType.makelivewindow:
			if (!FuncManager.Instance.HasOpen(GuideFunType.product)){
				GameNotice.ShowNotice(627);
				return;
			}
			UIManager.Instance.OpenWindow<MakeLiveWindow>(false);
			break;
		case ItemUseType.petcombin:
			// Exactly three fields: field 1 is a partner config ID and field 2 a parameter for the
			// handbook window. An unknown partner opens the handbook overview instead.
			if (useStrList.Length == 3) {
				PartnerInfo info = PartnerInfo.NewConfigPartnerInfo(int.Parse(useStrList[1]));
				if(info == null){
					UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book);
					return;
				}
				UIManager.Instance.OpenWindowByParamList<HandBookPartnerWindow>(new List<object>{info, int.Parse(useStrList[2]), HandBookPartnerWindow.BookPartnerPage.view});
			}
			break;
		//使用彩票
		case ItemUseType.lottery:
			
			//包容捡物品数量
			if (_count > BagManager.Instance.GetItemCountByID(_item.id)) {
				// The lottery count is clamped to the stack held and then to free equip bag slots,
				// e.g. 10 held with 45 of 50 slots used gives 5.
				_count = BagManager.Instance.GetItemCountByID(_item.id);
			}
			//最大容量取值
			int num = BagManager.Instance.GetAllEquipCount(false, null, false);
			
			if (_count > MyTeamInfo.Instance.equipBagCount - num) {
				_count = MyTeamInfo.Instance.equipBagCount - num;
			}
			
			// Zero or fewer free slots stops with the bag-full notice.
			if (_count <= 0) {
				//通知背包装备已满
				GameNotice.ShowNotice (2031);
				return;
			}
			
			UIManager.Instance.OpenWindowByParamList<TreasureEffectWindow>(new List<object>{_item, _count});
			break;
		}
	}

	/// <summary>
	/// 找藏宝图
	/// </summary>
	/// <param name="_item"></param>
	public static void FindTreasureMap (ItemInfo _item)
	{
		if (_item == null) {
			return;
		}

		//如果是高级藏宝图 -  区分提示
		if (_item.subType == ItemSubType.treasuremap_high) {
			// High-grade maps skip the travel and team checks and are used directly when the level
			// requirement is met.
			if(MyTeamInfo.Instance.masterPartner.level >= _item.needLevel){
				MsgManager.Instance.SendUseItemReq (_item, 1, 0, 1);
			}else {
				//等级不足
				GameNotice.ShowNotice(22);
			}
			return;
		}

		// Ordinary maps cannot be used while in a team.
		if (MyTeamInfo.Instance.teamid != 0) {
			GameNotice.ShowNotice(597);
			return;
		}

		LevelInfo info = LevelManager.Instance.GetLevelInfo (_item.treasureLevelID);
		Vector3 pos = _item.treasurePosition;

		//如果正在当前场景并且为同一地点，则直接执行挖宝任务
		if (info == MainGame.Instance.GetCurLevelInfo () && MasterBehaviour.Instance != null && 
			Utils.IsEquipPosition(MasterBehaviour.Instance.position, pos))
		{
			// Already at the map's spot in the same level: digging starts now. Otherwise the
			// player walks there first.
			UseTreasureMap(_item);

		} else {
			GameNotice.ShowNotice(376);
			LevelManager.Instance.GoFinder (info, pos, (object a) => {
				UseTreasureMap(_item);
			});
		}
	}

	/// <summary>
	/// 使用藏宝图
	/// </summary>
	/// <param name="_item"></param>
	public static void UseTreasureMap (ItemInfo _item)
	{
		if (_item.subType == ItemSubType.treasuremap) {		
			// Ordinary maps start TaskProgressData row 2 with the item stored in param.
			// OnEndTreasureMap sends the use request afterwards.
			TaskProgressData taskProgress = LoaderManager.Instance.GetConfigData<TaskProgressData> (2);
			if (taskProgress == null) {
				Debuger.LogError ("can not find the TaskProgressData id = " + 2);
			} else if (MasterBehaviour.Instance != null) {
				TaskProgressInfo info = TaskProgressInfo.NewTaskProgressInfo(taskProgress);	
				if (info != null) {
					info.param = _item;
					MasterBehaviour.Instance.StartProgressTask(info);
				}
			}
		}
	}
	
	public static void OnEndTreasureMap (ItemInfo _item)
	{
		if (_item.subType == ItemSubType.treasuremap) {
			// Only ordinary treasure maps send the use request here; other subtypes do nothing.
			MsgManager.Instance.SendUseItemReq (_item, 1, 0, 1);
		}
	}

	//层数根据随机类型随机一个数
	public static int GetLevelByIndex (LevelRadomType _type, int _val)
	{
		LevelRadomData leveldata = LoaderManager.Instance.GetConfigData<LevelRadomData> ((int)_type);
		if (leveldata != null) {
			List<int> level = Utils.GetIntListByComma(leveldata.levelStr);
			if (level.Count == 0) {
				return 0;
			}
			// _val wraps around the configured list, so [3, 5, 7] with _val 4 gives 5. A negative
			// _val gives a negative remainder and throws.
			return level[_val % level.Count];
		}

		return 0;
	}

	//转化npc表
	public static int GetCoversionNpcID (string _info)
	{
		if (string.IsNullOrEmpty(_info)) {
			return 0;
		}
		//以分号';'分割开，以逗号',' 第一个为职业类型，第二个则是对应的npcID
		if (_info.Contains(",")) {
			Dictionary<string, string> dicAttribute = Utils.GetStringDic (_info, ';', ',');
			string npcidstr;
			if (dicAttribute.TryGetValue (MyTeamInfo.Instance.careerType.ToString (), out npcidstr)) {
				// The comma form "career,npc;career,npc" picks the NPC for the player's career
				// type, or 0 when that type is absent. Without a comma, the whole string is the
				// NPC ID.
				return int.Parse (npcidstr);
			}
			return 0;
		} else {
			return int.Parse (_info);
		}
	}

	//获取没有富文本的字符串
	public static string GetStringWithNnBBC (string _str)
	{
		string resstring = string.Empty;
		
		while (!string.IsNullOrEmpty(_str)) {
			// Strips [rrggbb]...[-] color pairs from the end backward and keeps the inner text.
			// For "a[ff0000]bc[-]d": close tag at 11, tag end at 8, tag start at 1, giving "bc" +
			// "d", then "a", so the result is "abcd".
			int closeTagIndex = _str.LastIndexOf ("[-]");
			if (closeTagIndex < 0) {
				resstring = _str + resstring;
				break;
			}
			
			int colourTagEnd = _str.LastIndexOf ("]", closeTagIndex - 1);
			//判断是前面是[ff0000]fdafda的类型,前面的"[ff0000]"至少长度为8
			if (colourTagEnd >= 7 && _str [colourTagEnd - 7] == '[') {
				if (_str.Length - closeTagIndex - 3 > 0) {
					resstring = _str.Substring (closeTagIndex + 3, _str.Length - closeTagIndex - 3) + resstring;
				}
				if (closeTagIndex - colourTagEnd - 1 > 0) {
					resstring = _str.Substring (colourTagEnd + 1, closeTagIndex - colourTagEnd - 1) + resstring;
				}
				// Cuts the string before the 8-character opening tag and keeps scanning.
				_str = _str.Substring (0, colourTagEnd - 7);
			} else {
				// A "[-]" not preceded by an opening color tag stops the scan and keeps the rest
				// as it is.
				resstring = _str + resstring;
				break;
			}
		}
		return resstring;
	}

	//设置蓝色灰暗按钮
	public static void SetGreyBtn (Transform _btn, bool _grey, bool _closebtn = true)
	{
		// A null transform does nothing. Labels always follow _grey. The collider is toggled only
		// when _closebtn is true; otherwise it keeps its current state.
		if (_btn == null) {
			return;
		}

		UILabel[] lableStrList = _btn.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < lableStrList.Length; i++) {
			lableStrList[i].SetGrey(_grey);
		}
		
		//置灰色遮罩
		if (_grey) {
			Utils.SetGrey (_btn, true);
			if (_closebtn) {
				_btn.transform.GetComponent<BoxCollider> ().enabled = false;
			}
		} else {
			if (_closebtn) {
				_btn.transform.GetComponent<BoxCollider> ().enabled = true;
			}
			Utils.SetGrey (_btn, false);
		}
	}
	
	public static void SetPlayerIcon(UISprite _sprGameIcon, UITexture _texFbIcon, long _playerId, string _gameIcon, string _fbUrl)
	{
		// A non-empty URL other than "0" shows the texture loaded from it and hides the sprite.
		// Otherwise the sprite shows _gameIcon.
		if(!string.IsNullOrEmpty(_fbUrl) && !_fbUrl.Equals("0")) {
			Utils.SetActive(_sprGameIcon, false);
			Utils.SetActive(_texFbIcon, true);
			_texFbIcon.LoadFBTexture(_fbUrl);
		} else {
			Utils.SetActive(_sprGameIcon, true);
			Utils.SetActive(_texFbIcon, false);
			_sprGameIcon.spriteName = _gameIcon;
		}
	}

	/// <summary>
	/// 发送接收任务
	/// </summary>
	/// <param name="_tasktype">_tasktype.</param>
	public static void SendAcceptTask (int _tasktype)
	{
		// Type 10 without a team opens matching and also accepts the task. Types 1 and 5 offer to
		// pay mall money and finish at once when the career tier has a positive qualityCount; type
		// 7 offers this from level 80. All other types are simply accepted.
		if (_tasktype == 10 && !MyTeamInfo.Instance.hasTeam)
		{
			UIManager.Instance.OpenWindowByParamList<KindWindow>(new List<object>{KindWindow.KindMatchType.matching, null});
			MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
		}	
		else if (_tasktype == 1)
		{

			//转职任务
			ActivityInfo careerActInfo= ActivityManager.Instance.GetActivityInfo(DraviLix.LivenessActivityType.task_career);
			// A passed activity shows notice 13001 and sends nothing.
			if (careerActInfo.isPass())
			{
			GameNotice.ShowNotice(13001);
			return;
			}

			CareerData careerdata_dar = MyTeamInfo.Instance.masterPartner.GetCareerData() ;
			// A tier with no quality count accepts the task without offering the paid finish.
			if (careerdata_dar == null || careerdata_dar.qualityCount <= 0) {
				//如果此阶段职业为0,那么此任务必做,领取任务，不检查
				MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
			} else {
				//可以花费直接完成转职任务
				LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData> (MyTeamInfo.Instance.level);
				if (data != null)
				{
					ShopCostType costType = ShopCostType.mallmoney;
					int costValue = GameParamData.Instance.completeTask;
					string strCostValue = costValue.ToString();
					string qingxtType = LanguageManager.Instance.GetShopCostTypeName(costType);

					// First callback: check mall money, show the reward, and complete the task on
					// a second confirmation. Second callback: accept the task normally.
					GameNotice.ShowNotice (680, (object a) => {
						if (hasEnoughMoney(costType, costValue)) {
							float times = 1;
							if (MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel))
							{
								// Exp multiplier: the world-level buff multiplies by (addExpValue
								// + 100) / 100, e.g. 20 gives 1.2. Double exp multiplies again by
								// dExpExpTimes, so 1.2 × 2 on careerExp 5000 shows 12000.
								times *= (GameParamData.Instance.addExpValue + 100) / 100f;
							}
							
							if (ActivityManager.Instance.CanDoubleExp(_tasktype))
							{
								ActivityInfo actInfo = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_double_exp);
								times *= actInfo.dExpExpTimes;
							}
							long exp = (long)(data.careerExp * times);
							GameNotice.ShowNotice (682, (object ac) => {
								MsgManager.Instance.SendTaskCompleteReq (_tasktype);
							}, null, null, exp, data.careerGold);
						}
					}, (object ac) => {
						MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
					}, null, strCostValue , qingxtType);
				}
			}

		}
		else if (_tasktype == 5)
		{
			//公会任务
			ActivityInfo guildtaskActInfo= ActivityManager.Instance.GetActivityInfo(DraviLix.LivenessActivityType.task_guild);
			if (guildtaskActInfo.isPass())
			{
				GameNotice.ShowNotice(13001);
				return;
			}

			CareerData careerdata_guild = MyTeamInfo.Instance.masterPartner.GetCareerData ();
			if (careerdata_guild == null || careerdata_guild.qualityCount <= 0) {
				//如果此阶段职业为0,那么此任务必做，领取任务，不检查
				MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
			} else {
				//可以花费直接完成工会任务
				LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData> (MyTeamInfo.Instance.level);
				if (data != null)
				{
					ShopCostType costType = ShopCostType.mallmoney;
					int costValue = GameParamData.Instance.completeTask;
					string strCostValue = costValue.ToString();
					string qingxtType = LanguageManager.Instance.GetShopCostTypeName(costType);

					GameNotice.ShowNotice (679, (object a) => {
						if (hasEnoughMoney(costType, costValue)) {
							float times = 1;
							if (MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel))
							{
								times *= (GameParamData.Instance.addExpValue + 100) / 100f;
							}
							
							if (ActivityManager.Instance.CanDoubleExp(_tasktype))
							{
								ActivityInfo actInfo = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_double_exp);
								times *= actInfo.dExpExpTimes;
							}
							// Same multiplier rules applied to the guild exp. Contribution and
							// guild money are shown unscaled.
							long exp = (long)(data.guildExp * times);
							GameNotice.ShowNotice (681, (object ac) => {
								MsgManager.Instance.SendTaskCompleteReq (_tasktype);
							}, null, null, exp, data.guildContribution, data.guildmoney);
						}
					}, (object ac) => {
						MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
					}, null, strCostValue, qingxtType);
				}
			}
			
		} else if (_tasktype == 7) {
			//藏宝图任务
			ActivityInfo treasureActInfo = ActivityManager.Instance.GetActivityInfo(DraviLix.LivenessActivityType.task_treasure);
			if (treasureActInfo.isPass())
			{
				GameNotice.ShowNotice(13001);
				return;
			}

			// Treasure tasks offer the paid finish only at level 80 or above.
			if (MyTeamInfo.Instance.level >= 80) {
				LevelUpData data = LoaderManager.Instance.GetConfigData<LevelUpData> (MyTeamInfo.Instance.level);
				if (data != null) {
					ShopCostType costType = ShopCostType.mallmoney;
					int costValue = GameParamData.Instance.completeTask;
					string strCostValue = costValue.ToString();
					string qingxtType = LanguageManager.Instance.GetShopCostTypeName(costType);
					
					GameNotice.ShowNotice(691, (object a) => {
						if (hasEnoughMoney(costType, costValue)) {
							float times = 1;
							if (MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel))
							{
								times *= (GameParamData.Instance.addExpValue + 100) / 100f;
							}
							
							if (ActivityManager.Instance.CanDoubleExp(_tasktype))
							{
								ActivityInfo actInfo = ActivityManager.Instance.GetActivityInfo(LivenessActivityType.activity_double_exp);
								times *= actInfo.dExpExpTimes;
							}
							// Same multiplier applied to the treasure exp value.
							long exp = (long)(data.baotuExp * times);
							GameNotice.ShowNotice(690, (object ac) => {
								MsgManager.Instance.SendTaskCompleteReq(_tasktype);
							}, null, null, exp, data.baotuGold);
						}
					}, (object ac) => {
						MsgManager.Instance.SendAcceptTaskReq(_tasktype, 0);
					}, null, strCostValue, qingxtType);
				}
			} else {
				MsgManager.Instance.SendAcceptTaskReq(_tasktype, 0);
			}
		} else {
			//领取任务，不检查
			MsgManager.Instance.SendAcceptTaskReq (_tasktype, 0);
		}
	}

	//通过网络数据包创建类
	public static WinInfo CreateCombatWinInfo(WinPbPlayer _wp)
	{
		WinInfo info = null;

		// Only partner and mob packet types produce a WinInfo; any other type returns null.
		switch (_wp.type) {
		case WinPbPlayerType.partner:
			info = PartnerInfo.NewPartnerInfo (_wp.configid, null, _wp.playerid);
			((PartnerInfo)info).SetName(_wp.name);
			break;
		case WinPbPlayerType.mob:
			info = MobInfo.NewMobInfo (_wp.configid, _wp.playerid);
			break;
		}

		if (info != null) {
			// Combat state is copied straight from the packet.
			info.combatPos = _wp.pos;
			info.combatHp = _wp.hp;
			info.combatMaxHp = _wp.maxhp;
			info.combatMp = _wp.mp;
			info.combatMaxMp = _wp.maxmp;
			info.isDefense = _wp.isDefense;
			info.dieType = _wp.dietype;
			info.initBuffList = _wp.bufflist;
			info.careerID = _wp.career;
			
			for (int i = 0; i < _wp.skilllist.Count; i++) {
				// Skills are created with their packet order as the slot index. Level and MP cost
				// from the packet replace the config values, and unknown skill IDs are skipped.
				SkillInfo skill = SkillInfo.NewSkillInfo(_wp.skilllist[i].configid, i, null);
				if (skill != null) {
					skill.level = _wp.skilllist[i].level;
					skill.costMp = _wp.skilllist[i].costmp;
					info.AddSkill(skill, false);
				}
			}
		}

		return info;
	}

	/// <summary>
	/// 对应类型的装备图标
	/// </summary>
	/// <returns>The equip type icon.</returns>
	/// <param name="_type">装备类型</param>
	public static string GetEquipTypeIcon(EquipType _type)
	{
		List<string> stringList = Utils.GetStringListByComma(GameParamData.Instance.equipTypeIcon);
		// Icon names are a comma list indexed by the EquipType value. Types beyond the end of the
		// list give an empty string.
		if (stringList.Count > (int)_type)
		{
			return stringList[(int)_type];
		}
		return string.Empty;
	}

	/// <summary>
	/// 根据国家ID返回国家图标
	/// </summary>
	/// <returns></returns>
	/// <param name="id">countryID国家ID</param>
	public static string GetCountryIconById(int id)
	{
		if(id > 0)
		{
			CountryData info = LoaderManager.Instance.GetConfigData<CountryData>(id);
			if(info != null)
			{
				return info.icon;
			}
		}
		// IDs of 0 or below, or missing rows, return a fixed default icon name.
		return "lianheguo";
	}
	/// <summary>
	/// 过上N帧执行_action行为
	/// </summary>
	/// <param name="_count">_count.</param>
	/// <param name="_action">_action.</param>
	public static void GoFrameCountAction (int _count, System.Action _action )
	{
		// FrameCount runs _action after _count frames.
		FrameCount _result = FrameCount.CreateFrameCount ();	
		_result.Start (_count, _action);
	}
	
	/// <summary>
	/// 获取背景特效控制器
	/// </summary>
	/// <returns>The U ieffect.</returns>
	/// <param name="_go">控制描素的GameObject</param>
	/// <param name="_depth">特效深度.</param>
	public static UIEffect GetUIEffect (GameObject _go, int _depth = 100)
	{
		// Reuses the component if present, so repeated calls reconfigure one UIEffect. Width and
		// height are always reset to 2.
		UIEffect raytoff = Utils.GetOrAddComponent<UIEffect> (_go);
		raytoff.depth = _depth;
		raytoff.width = 2;
		raytoff.height = 2;
		
		return raytoff;
	}
	
	/// <summary>
	/// 判断是否有足够的钱
	/// </summary>
	/// <returns><c>true</c>, if enough money was hased, <c>false</c> otherwise.</returns>
	/// <param name="_type">Type.</param>
	/// <param name="_cost">Cost.</param>
	public static bool hasEnoughMoney (ShopCostType _type, int _cost, bool _shownotice = true)
	{
		// Checks a balance and, when _shownotice is set, explains a shortfall. The return value
		// does not wait for the player to answer the notice.
		switch (_type) {
		case ShopCostType.gold:
			//金币不足,前往购买
			if (MyTeamInfo.Instance.gold < _cost && !isAlreadyShowNotEnoughNotice) {
				// First gold shortfall: even if mall money would cover it, the check fails and
				// notice 552 is shown. The notice's callback sets isAlreadyShowNotEnoughNotice,
				// after which gold plus mall money is accepted. E.g. 50 gold, 100 mall money and a
				// cost of 120 fail the first time and pass once the flag is set.
				if (_shownotice) {
					GameNotice.ShowNotice (552, (object a) => {
						isAlreadyShowNotEnoughNotice = true;
					});
				}
				return false;
			} else if (MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney < _cost) {
				if (_shownotice) {
					GameNotice.ShowNotice (607, (object a) => {
						UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>{AuctionHousePage.store, GameParamData.Instance.goldboxId});
					});
				}
				return false;
			}
			return true;
		case ShopCostType.mallmoney:
			// Mall money and money are compared through GetShopCostValue, and their notices open
			// different store pages.
			if (MyTeamInfo.Instance.GetShopCostValue(_type) < _cost) {
				if (_shownotice) {
					GameNotice.ShowNotice (607, (object a) => {
						UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>{AuctionHousePage.store, GameParamData.Instance.goldboxId});
					});
				}
				return false;
			}
			return true;
		case ShopCostType.money:
			if (MyTeamInfo.Instance.GetShopCostValue(_type) < _cost) {
				if (_shownotice) {
					GameNotice.ShowNotice (608, (object a) => {
						UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>{AuctionHousePage.recharge, BuyPage.buy});
					});
				}
				return false;
			}
			return true;
		default:
			if (MyTeamInfo.Instance.GetShopCostValue (_type) < _cost) {
				// Other currencies take the notice ID from their ShopCostData row (enum value +
				// 1). With no row, no notice is shown but the check still fails.
				ShopCostData info = LoaderManager.Instance.GetConfigData<ShopCostData> ((int)_type + 1);
				if (info != null && _shownotice) {
					GameNotice.ShowNotice (info.enoughNotice);
				}
				return false;
			} else {
				return true;
			}
		}
	}


	/// <summary>
	/// 没钱通知
	/// </summary>
	/// <param name="_type">货币类型</param>
	public static void ShowNoEnoughMoneyNotice (ShopCostType _type)
	{
		// Only gold, mall money and money have a notice; other types show nothing.
		switch(_type) {
		case ShopCostType.gold:
			GameNotice.ShowNotice(2);
			break;
		case ShopCostType.mallmoney:
			GameNotice.ShowNotice(8);
			break;
		case ShopCostType.money:
			GameNotice.ShowNotice(210);
			break;
		}
	}

	/// <summary>
	/// 获取服务表现等级
	/// </summary>
	/// <returns>The level up show level.</returns>
	/// <param name="_serverLevel">_level.</param>
	public static int GetLevelUpShowLevel (int _serverLevel)
	{
		// Level 0 and missing rows give 0. Otherwise returns the display level stored for that
		// server level.
		if (_serverLevel == 0) {
			return 0;
		}
		LevelUpData info = LoaderManager.Instance.GetConfigData<LevelUpData> (_serverLevel);
		if (info == null) {
			return 0;
		}
		
		return info.showLevel;
	}

	/// <summary>
	/// 设置技能类型的图标
	/// </summary>
	/// <param name="_spr">UISprite.</param>
	/// <param name="_bagobject">SkillInfo.</param>
	public static void SetSkillIconByType(UISprite _spr, SkillInfo _info, bool isSoulSkill = false)
	{
		if (_spr == null) 
		{
			Debug.LogError ("Can Not Find 'UISprite'");
			return;
		}
		// Soul skills take their icon from the item atlas; all other skills from the skill atlas.
		if (isSoulSkill)
		{
			_spr.SetAtlasAndSpriteName ("item", _info.icon);
		}
		else
		{
			_spr.SetAtlasAndSpriteName ("skill", _info.icon);
		}
	}

	#region 法术特效设置index depth

	/// <summary>
	/// 创建新的特效
	/// </summary>
	/// <returns>The U ieffect.</returns>
	/// <param name="_go">_go.</param>
	/// <param name="_depth">_depth.</param>
	public static ParticleCtrl ShowUIEffect (ParticleCtrl _pc, UIEffect _uieffect, int _effectId)
	{
		// A null _pc is taken from the pool by effect ID. It is then fitted to the UIEffect, moved
		// to the UI layer, parented under it and switched on.
		if(_pc == null){
			_pc = ParticleCtrlPool.Instance.GetParticleCtrl(_effectId, false);
		}

		if (_pc == null) {
			return null;
		}

		_uieffect.UpdateUIEffect(_pc.gameObject);
		Utils.SetLayer(_pc.gameObject, LayerManager.uiLayer);
		Utils.SetTransParent(_pc.cacheTrans, _uieffect.cachedTransform);
		_pc.TurnOn = true;
		_pc.gameObject.SetActive(true);

		return _pc;
	}

	#endregion

	/// <summary>
	/// 根据品质返回描图
	/// </summary>
	/// <returns>The quality icon name.</returns>
	/// <param name="quality">Quality.</param>
	public static string GetQualityIconName(int quality)
	{
		// Sprite names start at rare1: quality 0 gives "rare1" and quality 4 gives "rare5".
		return "rare" + (quality + 1);
	}

	/// <summary>
	/// 检查当前是否是战斗场景，并弹出相关提示
	/// </summary>
	/// <returns><c>true</c>禁止相关操作, <c>false</c> 允许相关操作.</returns>
	/// <param name="type">服务器pk场景类型，0 代表非服务器PK区域 1表示不能进行服务器PK. 如果是0，代表要在非位置区域pk才是true, 默认为0</param>
	public static bool IsServerPk(ServiceMapType type = ServiceMapType.normal, bool isNotice = true, int _noticeid = 566)
	{
		// Checks the last non-combat level. For normal, returns true when that level has any other
		// map type; for other types, true when the level has that type. True means the action is
		// blocked. A null level returns false and shows nothing.
		LevelInfo info = Stage.lastNotCombatLevel;
		
		if (type == ServiceMapType.normal) {
			if (info != null && info.serviceMap != type) {
				// A notice is shown only when an ID above 0 is given and isNotice is true.
				if (_noticeid > 0 && isNotice) {
					GameNotice.ShowNotice(_noticeid);
				}
				return true;
			}
		} else {
			if (info != null && info.serviceMap == type) {
				if (_noticeid > 0 && isNotice) {
					GameNotice.ShowNotice(_noticeid);
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 检查当前场景是否是战斗场景，并弹出相关提示
	/// </summary>
	/// <returns><c>true</c>禁止相关操作, <c>false</c> 允许相关操作.</returns>
	/// <param name="type">服务器pk场景类型，0 代表非服务器PK区域 </param>
	public static bool IsCurLevelServerPk(ServiceMapType type = ServiceMapType.normal, bool isNotice = true, int _noticeid = 566)
	{
		// Same rule as IsServerPk, but applied to the current level, which may be a combat level.
		LevelInfo info = MainGame.Instance.GetCurLevelInfo();
		
		if (type == ServiceMapType.normal) {
			if (info != null && info.serviceMap != type) {
				if (_noticeid > 0 && isNotice) {
					GameNotice.ShowNotice(_noticeid);
				}
				return true;
			}
		} else {
			if (info != null && info.serviceMap == type) {
				if (_noticeid > 0 && isNotice) {
					GameNotice.ShowNotice(_noticeid);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 设置通用按钮颜色
	/// </summary>
	/// <param name="_color">颜色索引</param>
	/// <param name="_sprite">UISprite</param>
	/// <param name="_label">UILabel</param>
	public static void SetBtnColor(BtnColor _color, UISprite _sprite, UILabel _label)
	{
		// Sprite names and label colors come in matched pairs. An unlisted BtnColor changes
		// nothing.
		switch (_color) {
		case BtnColor.blue:
			_sprite.spriteName = "blue_smallbtn";
			_label.color = blueBtnTextColor;
			_label.effectColor = blueBtnEffectColor;
			break;
		case BtnColor.green:
			_sprite.spriteName = "green_smallbtn";
			_label.color = greenTextColor;
			_label.effectColor = greenEffectColor;
			break;
		case BtnColor.red:
			_sprite.spriteName = "red_smallbtn";
			_label.color = redBtnTextColor;
			_label.effectColor = redBtnEffectColor;
			break;
		}
	}

	/// <summary>
	/// 返回当前时间的年月日值
	/// </summary>
	/// <returns></returns>
	public static int GetCurTimeYMDInt()
	{
		string curStrNowDateTime = GameTime.GetCurDataTime(GameTime.CurrentTime).ToString("yyyy/MM/dd");
		string[] curStrNowDateTime2 = curStrNowDateTime.Split(new char[] { '/' });
		// Concatenating the yyyy, MM and dd parts gives year × 10000 + month × 100 + day as one
		// integer, so later days compare larger.
		int curYMD = int.Parse(curStrNowDateTime2[0] + curStrNowDateTime2[1] + curStrNowDateTime2[2]);
		return curYMD;
	}

	/// <summary>
	/// 根据传入的2个时间获得比较的时间差值
	/// </summary>
	/// <returns>The cur totime distance.</returns>
	/// <param name="startTime">Start time.</param>
	/// <param name="endTime">End time.</param>
	public static int GetCurToTimeDistance(DateTime startTime, DateTime endTime) 
	{
		TimeSpan ts1 = new TimeSpan(startTime.Ticks);
		TimeSpan ts2 = new TimeSpan(endTime.Ticks);
		TimeSpan ts = ts1.Subtract(ts2);
		// Seconds from endTime to startTime, positive when startTime is later. Milliseconds are
		// dropped; 1 day 2 hours apart gives 93600.
		return (ts.Days * 86400) + (ts.Hours * 3600) + (ts.Minutes * 60) + (ts.Seconds);
	}
	
	/// <summary>
	/// 判断是否有足够的物品升阶
	/// </summary>
	/// <returns></returns>
	public static bool IsHasEnoughItemCountToCareerUp(int careerid)
	{
		CareerData careerLevel = LoaderManager.Instance.GetConfigData<CareerData>(careerid);
		if (careerLevel != null)
		{
			// needItem maps item config IDs to counts, and every pair must be covered by bag
			// items. An empty map returns true.
			Dictionary<int, int> intDic = Utils.GetIntDic(careerLevel.needItem);
			foreach (KeyValuePair<int, int> kvp in intDic)
			{
				int count = BagManager.Instance.GetItemCountByConfigID(kvp.Key, Place.BAG);
				if (kvp.Value > count)
				{
					return false;
				}
			}
			return true;
		}
		UnityEngine.Debug.LogError("can not to find careerid = " + careerid);
		return false;
	}
	
	/// <summary>
	/// replace字符串中的半角空格为全角空格
	/// </summary>
	/// <param name="originStr"></param>
	/// <returns></returns>
	public static string ReplaceToBigSpace(string originStr)
	{
		if(string.IsNullOrEmpty(originStr))
			return originStr;
		
		// Half-width spaces become U+3000 ideographic spaces; ReplaceToSmallSpace reverses this.
		return originStr.Replace(' ', '\u3000');
	}
	
	/// <summary>
	/// replace字符串中的全角空格为半角空格
	/// </summary>
	/// <param name="originStr"></param>
	/// <returns></returns>
	public static string ReplaceToSmallSpace(string originStr)
	{
		if(string.IsNullOrEmpty(originStr))
			return originStr;
		
		return originStr.Replace('\u3000', ' ');
	}
	
	/// <summary>
	/// replace字符串中的英文符号为全角符号
	/// </summary>
	/// <param name="originStr"></param>
	/// <returns></returns>
	public static string ReplaceToBigEnSymbol(string originStr)
	{
		if(string.IsNullOrEmpty(originStr))
			return originStr;
		
		// Maps eleven ASCII characters to full-width forms, including space to U+3000. Every other
		// character is copied.
		int length = originStr.Length;
		StringBuilder sb = new StringBuilder();
		
		for (int i = 0; i < length; ++i)
		{
			char chartmp = originStr[i];
			
			if(chartmp == '!')
			{
				sb.Append('！');
				continue;
			}
			else if(chartmp == '?')
			{
				sb.Append('？');
				continue;
			}
			else if(chartmp == ',')
			{
				sb.Append('，');
				continue;
			}
			else if(chartmp == '.')
			{
				sb.Append('。');
				continue;
			}
			else if(chartmp == '<')
			{
				sb.Append('《');
				continue;
			}
			else if(chartmp == '>')
			{
				sb.Append('》');
				continue;
			}
			else if(chartmp == ':')
			{
				sb.Append('：');
				continue;
			}
			else if(chartmp == ';')
			{
				sb.Append('；');
				continue;
			}
			else if(chartmp == '(')
			{
				sb.Append('（');
				continue;
			}
			else if(chartmp == ')')
			{
				sb.Append('）');
				continue;
			}
			else if(chartmp == ' ')
			{
				sb.Append('\u3000');
				continue;
			}

			sb.Append(chartmp);
		}
		
		originStr = sb.ToString();
		return originStr;
	}

	/// <summary>
	/// replace字符串中的全角符号为英文符号
	/// </summary>
	/// <param name="originStr"></param>
	/// <returns></returns>
	public static string ReplaceToEnSymbol(string originStr)
	{
		// Reverse of ReplaceToBigEnSymbol. It also maps the opening single quote and both curly
		// double quotes to ASCII quotes, which the forward mapping never produces.
		if(string.IsNullOrEmpty(originStr))
			return originStr;
		
		int length = originStr.Length;
		StringBuilder sb = new StringBuilder();
		
		for (int i = 0; i < length; ++i)
		{
			char chartmp = originStr[i];
			
			if(chartmp == '！')
			{
				sb.Append('!');
				continue;
			}
			else if(chartmp == '？')
			{
				sb.Append('?');
				continue;
			}
			else if(chartmp == '，')
			{
				sb.Append(',');
				continue;
			}
			else if(chartmp == '。')
			{
				sb.Append('.');
				continue;
			}
			else if(chartmp == '《')
			{
				sb.Append('<');
				continue;
			}
			else if(chartmp == '》')
			{
				sb.Append('>');
				continue;
			}
			else if(chartmp == '：')
			{
				sb.Append(':');
				continue;
			}
			else if(chartmp == '‘')
			{
				sb.Append('\'');
				continue;
			}
			else if(chartmp == '；')
			{
				sb.Append(';');
				continue;
			}
			else if(chartmp == '“')
			{
				sb.Append('"');
				continue;
			}
			else if(chartmp == '”')
			{
				sb.Append('"');
				continue;
			}
			else if(chartmp == '（')
			{
				sb.Append('(');
				continue;
			}
			else if(chartmp == '）')
			{
				sb.Append(')');
				continue;
			}
			else if(chartmp == '\u3000')
			{
				sb.Append(' ');
				continue;
			}

			sb.Append(chartmp);
		}
		
		originStr = sb.ToString();
		return originStr;
	}
	
	public static bool IsForbit(string name) {
		// True when the name contains any listed ASCII symbol or a tab. Letters, digits, spaces
		// and '.' are allowed. A null name throws.
		if(name.Contains("~")
		   || name.Contains("`") 
		   || name.Contains("!") 
		   || name.Contains("@")
		   || name.Contains("#")
		   || name.Contains("$")
		   || name.Contains("%")
		   || name.Contains("^")
		   || name.Contains("&")
		   || name.Contains("*")
		   || name.Contains("(")
		   || name.Contains(")")
		   || name.Contains("-")
		   || name.Contains("_")
		   || name.Contains("=")
		   || name.Contains("+")
		   || name.Contains("\t")
		   || name.Contains("{")
		   || name.Contains("}")
		   || name.Contains("[")
		   || name.Contains("]")
		   || name.Contains("|")
		   || name.Contains("\\")
		   || name.Contains(":")
		   || name.Contains(";")
		   || name.Contains("\"")
		   || name.Contains("'")
		   || name.Contains("<")
		   || name.Contains(">")
		   || name.Contains(",")
		   || name.Contains("?")
		   || name.Contains("/")
		   ){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 获取服务区状态对应的颜色
	/// </summary>
	/// <param name="status"></param>
	/// <returns></returns>
	public static Color getServerStatusColor(ServerStatus status) {
		// Unknown statuses use the hot color.
		switch(status) {
		case ServerStatus.hot:
			return serverHotColor;
		case ServerStatus.busy:
			return serverBusyColor;
		case ServerStatus.good:
			return serverGoodColor;
		case ServerStatus.maintain:
			return serverMaintainColor;
		default:
			return serverHotColor;
		}
	}

	/// <summary>
	/// 自动封印之地功能
	/// </summary>
	/// <param name="_iswait">是否有时差，1秒后执行 默认为false</param>
	public static void StartAutoSealedArea (bool _iswait)
	{
		sealedGroundsData data = LoaderManager.Instance.GetConfigData<sealedGroundsData> (MyTeamInfo.Instance.sealeLevelNum);
		//自动封印之地层级表
		if (data == null || data.auto != 1) {
			// The sealed-ground row for the player's current level number must exist with auto ==
			// 1, and TaskManager must allow moving on; otherwise nothing happens.
			return;
		}
		if (TaskManager.Instance.canCauseNextLevel == false) {
			return;
		}
		
		if (_iswait) {
			//开始移动
			Timer timer = Timer.CreateTimer();
			// Delayed form: when the timer fires, the flag is set and the target is chosen by the
			// stage at that moment, not at the time of the call.
			timer.Start(1, () => {
				TaskManager.Instance.SetCauseNextLevel(true);
				switch (LevelManager.Instance.nowSealeAreaStage) {
				
				case LevelManager.SealeAreaStage.readycombat:
					LevelManager.Instance.GoFinder(data.mobID, null);
					break;
				case LevelManager.SealeAreaStage.readyaward:
					LevelManager.Instance.GoFinder(data.boxID, null);
					break;
				case LevelManager.SealeAreaStage.readytransf:
					LevelManager.Instance.GoFinder(data.transferID, null);
					break;
				}
				
			});
		} else {
			//开始移动
			TaskManager.Instance.SetCauseNextLevel(true);
			// The stage picks the target: ready for combat walks to the mob, ready for reward to
			// the box, ready for transfer to the transfer point. Other stages only set the flag.
			switch (LevelManager.Instance.nowSealeAreaStage) {
			case LevelManager.SealeAreaStage.readycombat:
				LevelManager.Instance.GoFinder(data.mobID, null);
				break;
			case LevelManager.SealeAreaStage.readyaward:
				LevelManager.Instance.GoFinder(data.boxID, null);
				break;
			case LevelManager.SealeAreaStage.readytransf:
				LevelManager.Instance.GoFinder(data.transferID, null);
				break;
			}
		}
	}

	/// <summary>
	/// 获取伙伴稀有后方特效节点 PetRareGo
	/// </summary>
	/// <param name="parent">父节点</param>
	/// <returns></returns>
	public static PetRareUI GetPetRareUI (Transform parent)
	{
		// Loads the PetRareGo prefab and parents it under the given transform. The returned
		// component is null if the prefab has no PetRareUI.
		GameObject resObj = LoaderManager.Instance.GetUIPrefab ("PetRareGo", true);
		Utils.SetTransParent (resObj, parent);
		PetRareUI puir = resObj.GetComponent<PetRareUI>();
		return puir;
	}

	//根据职业阶段为最大还是最小返回等级
	public static int GetLevelQuality (int _careerid){
		// Returns the career's qualityCount, or 0 when the row is missing.
		CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(_careerid);
		
		if(data != null){
			return data.qualityCount;
		}
		return 0;
	}
}
