/*
 * Owns one instance of every game-data manager, keyed by type name. NewManager publishes a fresh,
 * empty instance. InitGameData then builds each manager in a fixed order, registering it before
 * calling its Init, so a manager whose Init reads another manager must be listed after it.
 * ClearGameData asks every registered manager to clear itself but keeps them all. Reinstall clears
 * them, discards them, resets Stage's remembered levels and arguments, and builds a new set, so
 * every Init runs again on a new object.
 */
using System.Collections.Generic;

public class GameDataManager
{
    public static GameDataManager Instance;

    /// <summary>
    /// 装载游戏数据的容器
    /// </summary>
    private Dictionary<string, IGameData> mListGameData = new Dictionary<string, IGameData>();

    /// <summary>
    /// 新建管理类
    /// </summary>
    /// <returns></returns>
    public static GameDataManager NewManager()
    {
        // Replaces any previous Instance; the new one holds no managers until InitGameData runs.
        Instance = new GameDataManager();
        return Instance;
    }

    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    private void InitGameData<T>() where T: IGameData, new()
    {
        T game;
        string name;
        game = new T();
        //判断键名
        name = typeof(T).ToString();
        // Add throws on a repeated key, so each type can be registered only once per fill.
        mListGameData.Add(name, game);
        // Init runs only after the entry is in the dictionary, so the manager is already
        // registered while it initialises.
        game.Init();
    }
    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public void InitGameData()
    {
        //创建玩家自己的数据
        InitGameData<MyTeamInfo>();
        //创建背包数据
        InitGameData<BagManager>();
        //创建任务数据
        InitGameData<TaskManager>();
        //创建关卡数据
        InitGameData<LevelManager>();
        //创建网络玩家数据
        InitGameData<NetPlayerManager>();
        //创建商店数据
        InitGameData<ShopManager>();
        //创建VIP数据
        InitGameData<VIPManager>();
        //创建Dekaron的数据
        InitGameData<LiveDekaronManager>();
        //创建坐骑数据
        InitGameData<MountManager>();
        //创建竞技场数据
        InitGameData<ArenaManager>();
        //创建Npc数据
        InitGameData<NpcManager>();
        //创建工会数据
        InitGameData<GuildManager>();
        //创建组队数据
        InitGameData<MultiTeamManager>();
        //创建好友数据
        InitGameData<FriendsManager>();
        //聊天数据
        InitGameData<ChatManager>();
        //邮件数据
        InitGameData<MailManager>();
        //翻翻塔数据
        InitGameData<ClimbTowerManager>();
        //排行榜数据
        InitGameData<RankManager>();
        //活动数据
        InitGameData<ActivityManager>();
        //PK数据
        InitGameData<PKManager>();
        //运营活动数据
        InitGameData<OperationActivityManager>();
        //hangUp
        InitGameData<HangUpManager>();
        //直播相关
        InitGameData<LiveManager>();
        //食物manger
        InitGameData<FoodManager>();
        //宝石管理数据
        InitGameData<CombinManager>();
        //引导数据
        InitGameData<GuideManager>();
        //1V1争霸赛数据
        InitGameData<FightMatchManager>();
        //商城数据
        InitGameData<MallManager>();
        //系统通知manager
        InitGameData<TimeNoticeManager>();
        //右上角通知manager
        InitGameData<TownNoticeManager>();
        //称号数据
        InitGameData<TitleManager>();
        //技能
        InitGameData<SkillManager>();
        //装备manager
        InitGameData<EquipManager>();
        //图鉴
        InitGameData<HandBookManager>();
        //活动的manager
        InitGameData<PvpActivityManager>();
        //战斗力滚动的manager
        InitGameData<CombatValueSrocllManager>();
        //功能开放的manager
        InitGameData<FuncManager>();
        //取得暗器探宝的manager
        InitGameData<RoalInfoManager>();
        //买金币的manager
        InitGameData<BuyGoldManager>();
        //宠物商店数据
        InitGameData<PetShopManager>();
        //节日豪礼数据
        InitGameData<HolidayGiftManager>();
        //神秘商店数据
        InitGameData<MysteryShopManager>();
        //GameTaget数据
        InitGameData<GameTargetManager>();
        //超值限购礼包数据
        InitGameData<BuySalesGiftManager>();
        //神兵天降数据
        InitGameData<TreasureManager>();

        InitGameData<ColosseumManager>();
    }

    /// <summary>
    /// 清理游戏数据
    /// </summary>
    public void ClearGameData()
    {
        // Managers are visited in dictionary order, which the Dictionary type does not promise to
        // match registration order.
        foreach (IGameData gameData in mListGameData.Values) 
        {
            gameData.Clear();
        }
    }

    /// <summary>
    /// 初始化游戏数据管理
    /// </summary>
    public void Reinstall()
    {
        ClearGameData();
        // Without this, the following InitGameData would Add keys that are already present and
        // throw.
        mListGameData.Clear();
        Stage.lastNotCombatLevel = null;
        Stage.townLevel = null;
        Stage.recordArgs.Clear();
        // Every manager is a new object after this, so references to the old ones go stale.
        InitGameData();
    }
}
