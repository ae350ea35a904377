/*
 * Loads the game's startup data and keeps it cached: config tables go into per-type dictionaries
 * keyed by int or string, alongside language and notice texts, sound clips, model, effect and UI
 * prefabs, atlases and textures. StartLoadAsset starts a coroutine that resets the shared counters
 * and then starts every startup load. Each load raises mDownloadPendings and mDownLoadMaxCount
 * when it starts and lowers the pending count in its completion callback, and loadTableProgress is
 * derived from those two counts; configComplete is set once the pending count reaches zero.
 * Lookups through GetConfigData, GetAllConfigData and GetStringConfigData read the dictionaries
 * filled by LoadIntConfig, LoadStringConfig and LoadLanguage. Asset loads queued through
 * LoadAsyncFormAssetBundle are started and finished in Update, with at most maxLoadNum in flight
 * at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// 资源加载管理器
/// </summary>
public class LoaderManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the last instance that woke; GetLanguageText also reads its
    /// tables through this field.
    /// </summary>
    public static LoaderManager Instance;

    /// <summary>
    /// Reset to false at the start of each config run and set to true only after the wait in
    /// DownLoadConfigResult sees no pending loads.
    /// </summary>
    public bool configComplete;
    /// <summary>
    /// Shared progress from 0 to 1 for all counted startup loads, computed as 1 - pending / total;
    /// for example 200 started with 40 still pending gives 0.8.
    /// </summary>
    public float loadTableProgress;
    /// <summary>
    /// Startup loads started but not yet finished. Every increment has to be matched by a decrement
    /// in that load's callback, or the wait loop in DownLoadConfigResult keeps polling.
    /// </summary>
    private int mDownloadPendings;
    /// <summary>
    /// Number of counted loads started in the current run, used as the progress denominator; it
    /// only grows during a run and goes back to zero when the wait ends.
    /// </summary>
    private int mDownLoadMaxCount;
    /// <summary>
    /// Set to true by the LoadLanguageTable callback on success and on failure alike;
    /// DownLoadLanguageResult polls it.
    /// </summary>
    public bool languageComplete;
    /// <summary>
    /// Download progress of the language bundle, as reported to the progress callback passed to
    /// AssetLoader.
    /// </summary>
    public float loadLanguageProgress;

    /// <summary>
    /// Filled by LoadGameNoticeFile from NoticeNum.txt and keyed by the first column of each line;
    /// it stays null until that file has loaded, and until then LoadNoticeTexture_CO reports null
    /// for every request.
    /// </summary>
    private Dictionary<string, VersionNumInfo> assetBundleVersions;

    /// <summary>
    /// Main table store: each row type maps to a dictionary from int key to row. LoadIntConfig adds
    /// the inner dictionary with Add, so a row type can be loaded that way only once between full
    /// ClearTable calls.
    /// </summary>
    Dictionary<Type, Dictionary<int, object>> mDicTableData = new Dictionary<Type, Dictionary<int, object>>();
    /// <summary>
    /// String-keyed counterpart of mDicTableData; it also holds language rows under their text key.
    /// </summary>
    Dictionary<Type, Dictionary<string, object>> mDicStringTableData = new Dictionary<Type, Dictionary<string, object>>();

    /// <summary>
    /// Folder for cached avatar images; each file is named by the hash code of its URL string, with
    /// no extension.
    /// </summary>
    string downLoadImagePath = Application.persistentDataPath + "/DownLoadImage/";
    /// <summary>
    /// Avatar textures already in memory, keyed by player id; ClearResources empties it, but the
    /// files on disk remain.
    /// </summary>
    Dictionary<long, Texture2D> fbTexDict = new Dictionary<long, Texture2D>();

    /// <summary>
    /// One bundle holds all model prefabs, and GetModelPrefab loads each one from it by name.
    /// </summary>
    protected static string modelPrefabPath = "ModelPrefab/modelPrefab.unity3d";

    /// <summary>
    /// Scene name to manifest entry, filled by LoadMainfest; an entry whose scene name appears
    /// again replaces the earlier one.
    /// </summary>
    protected Dictionary<string, SceneMainfest> sceneMainfest = new Dictionary<string, SceneMainfest>();

    void Awake()
    {
        // Set before GameSetting is initialised, so the language package it provides is ready
        // before any Start* method reads it.
        Instance = this;
        //优先初始化
        GameSetting.InitSetting();
    }

    /// <summary>
    /// Loads the built-in texts synchronously through DownLoadLanguage, which also starts the
    /// bundle download, then waits for the bundle callback.
    /// </summary>
    IEnumerator DownLoadLanguageResult()
    {
        // Resets the shared table progress; LoadLanguageTable resets loadLanguageProgress itself.
        loadTableProgress = 0;
        DownLoadLanguage();
        // languageComplete is set when the language bundle load has ended, whether it succeeded
        // or failed. Until then this keeps polling every 0.1 s.
        while (!languageComplete)
        {
            yield return new WaitForSeconds(0.1f);
        }

        Font font = (Font)Resources.Load("Font/RoundFont", typeof(Font));
    }

    /// <summary>
    /// Counters are reset before any load starts, so every load started by LoadMagicConfig and
    /// DownLoadMix counts toward this run only. LoadMagicConfig runs DownLoadConfig either at once
    /// or after its config scene has loaded.
    /// </summary>
    IEnumerator DownLoadConfigResult()
    {
        mDownloadPendings = 0;
        loadTableProgress = 0;
        mDownLoadMaxCount = 0;
        configComplete = false;
        //优先加载
        LoadMagicConfig(DownLoadConfig);
        //加载其他
        DownLoadMix();
      
        // In preload mode the tables are read synchronously and do not add to the count; the
        // MagicConfig load keeps the count above zero until its scene callback has run
        // DownLoadConfig.
        while (mDownloadPendings > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        configComplete = true;
        // Cleared so that loads started later, outside a config run, do not compute progress
        // against a stale total.
        mDownLoadMaxCount = 0;
        Debuger.Log("Load Config Finished!!");
        // Preloads every sound row with initLoad above zero that is not music into cacheAudioClip,
        // passing no callback.
        List<SoundData> soundlist = GetAllConfigData<SoundData>();
        foreach (SoundData sd in soundlist)
        {
            if (sd.initLoad > 0 && sd.music == false) LoadSoundEffect(sd.name, null);
        }
    }
    /// <summary>
    /// Clears the language tables, then runs two coroutines side by side: one for the language
    /// texts, and one for the notice file, which also fills assetBundleVersions and the NoticeTable
    /// rows.
    /// </summary>
    public void StartLoadLanguage()
    {
        ClearLanguage();
        StartCoroutine(DownLoadLanguageResult());
        StartCoroutine(LoadGameNoticeFile());
    }
    public void StartLoadAsset()
    {
        StartLoadConfig();
    }
    private void StartLoadConfig()
    {
        StartCoroutine(DownLoadConfigResult());
    }

    /// <summary>
    /// Requests every config table. Most row types are keyed by id, a few by attribute, preview or
    /// ID, and tables given an Init action run it on each row after storing it. In download mode
    /// each call starts its own bundle download and adds to the pending count. In preload mode each
    /// call reads from preLoadObj at once, which works only because this method runs inside
    /// LoadMagicConfig's callback while preLoadObj still holds the Config object.
    /// </summary>
    private void DownLoadConfig()
    {
        // Init runs only on rows that were stored, so a row skipped as a duplicate id is never
        // initialised.
        LoadTable<PartnerTable, PartnerData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<MobTable, MobData>((value) => { return value.id; });
        LoadTable<NpcTable, NpcData>((value) => { return value.id; });
        LoadTable<RobotTable, RobotData>((value) => { return value.id; });
        LoadTable<AttributeTable, AttributeData>((value) => { return value.id; });
        LoadTable<ModelTable, ModelData>((value) => { return value.id; });
        LoadTable<AniTable, AniData>((value) => { return value.id; });
        LoadTable<CareerTable, CareerData>((value) => { return value.id; });
        LoadTable<WeaponTable, WeaponData>((value) => { return value.id; });
        LoadTable<HeadWearTable, HeadWearData>((value) => { return value.id; });
        LoadTable<PartnerCreateTable, PartnerCreateData>((value) => { return value.id; });
        LoadTable<updatePointGrowTable, updatePointGrowData>((value) => { return value.id; });
        LoadTable<NpcFunTable, NpcFunData>((value) => { return value.id; });
        LoadTable<NpcAITable, NpcAIData>((value) => { return value.id; });
        LoadTable<PlayerPartnerGiveTable, PlayerPartnerGiveData>((value) => { return value.id; });
        LoadTable<PlayerEquipGiveTable, PlayerEquipGiveData>((value) => { return value.id; });
        LoadTable<IntimacyTable, IntimacyData>((value) => { return value.id; });
        LoadTable<PartnerGrowthTable, PartnerGrowthData>((value) => { return value.id; });
        LoadTable<SkillTable, SkillData>((value) => { return value.id; });
        LoadTable<SkillActionTable, SkillActionData>((value) => { return value.id; });
        LoadTable<EffectTable, EffectData>((value) => { return value.id; });
        LoadTable<TeamSkillTable, TeamSkillData>((value) => { return value.id; });
        LoadTable<BuffTable, BuffData>((value) => { return value.id; });
        LoadTable<SkillLevelUpTable, SkillLevelUpData>((value) => { return value.id; });
        LoadTable<SkillPosTable, SkillPosData>((value) => { return value.id; });
        LoadTable<PartnerFireTable, PartnerFireData>((value) => { return value.id; });
        LoadTable<RecommendPointTable, RecommendPointData>((value) => { return value.id; });
        LoadTable<LevelUpTable, LevelUpData>((value) => { return value.id; });
        LoadTable<TownAiTable, TownAiData>((value) => { return value.id; });
        LoadTable<CombatTable, CombatData>((value) => { return value.id; });
        LoadTable<CombatStoryTable, CombatStoryData>((value) => { return value.id; });
        LoadTable<LevelTable, LevelData>((value) => { return value.id; });
        LoadTable<LevelTransferTable, LevelTransferData>((value) => { return value.id; });
        LoadTable<LevelRadomTable, LevelRadomData>((value) => { return value.id; });
        LoadTable<ChapterMapTable, ChapterMapData>((value) => { return value.id; });
        LoadTable<ChapterLevelTable, ChapterLevelData>((value) => { return value.id; });
        LoadTable<ChapterDoubleTable, ChapterDoubleData>((value) => { return value.id; });
        LoadTable<WorldMapTable, WorldMapData>((value) => { return value.id; });
        LoadTable<WorldCityTable, WorldCityData>((value) => { return value.id; });
        LoadTable<LevelPositionTable, LevelPositionData>((value) => { return value.id; });
        LoadTable<ItemTable, ItemData>((value) => { return value.id; });
        LoadTable<ItemPageTypeTable, ItemPageTypeData>((value) => { return value.id; });
        LoadTable<ItemMallTable, ItemMallData>((value) => { return value.id; });
        LoadTable<CombinTable, CombinData>((value) => { return value.id; });
        LoadTable<CombinItemTable, CombinItemData>((value) => { return value.id; });
        LoadTable<CombinGroupTable, CombinGroupData>((value) => { return value.id; });
        LoadTable<MineCombinTable, MineCombinData>((value) => { return value.id; });
        LoadTable<GemCombinTable, GemCombinData>((value) => { return value.id; });
        LoadTable<SoulCombinTable, SoulCombinData>((value) => { return value.id; });
        LoadTable<MpSoulExchangeTable, MpSoulExchangeData>((value) => { return value.id; });
        LoadTable<PofaSoulExchangeTable, PofaSoulExchangeData>((value) => { return value.id; });
        LoadTable<JinghuaExchangeTable, JinghuaExchangeData>((value) => { return value.id; });
        LoadTable<PartnerExchangeTable, PartnerExchangeData>((value) => { return value.id; });
        LoadTable<PartnerExchangeNewTable, PartnerExchangeNewData>((value) => { return value.id; });
        LoadTable<EquipTable, EquipData>((value) => { return value.id; });
        LoadTable<EquipAttributeTable, EquipAttributeData>((value) => { return value.id; });
        LoadTable<EquipStrengthenTable, EquipStrengthenData>((value) => { return value.id; });
        LoadTable<EquipLimitTable, EquipLimitData>((value) => { return value.id; });
        LoadTable<EquipSpecialTable, EquipSpecialData>((value) => { return value.id; });
        LoadTable<EquipQualityTable, EquipQualityData>((value) => { return value.id; });
        LoadTable<EquipWashCostTable, EquipWashCostData>((value) => { return value.id; });
        LoadTable<EquipTypeTable, EquipTypeData>((value) => { return value.id; });
        LoadTable<EquipMallTable, EquipMallData>((value) => { return value.id; });
        LoadTable<PetTable, PetData>((value) => { return value.id; });
        LoadTable<MultiTeamTable, MultiTeamData>((value) => { return value.id; });
        LoadTable<MultiTeamLevelTable, MultiTeamLevelData>((value) => { return value.id; });
        LoadTable<TaskTable, TaskData>((value) => { return value.id; });
        LoadTable<TaskTypeTable, TaskTypeData>((value) => { return value.id; });
        LoadTable<StoryTable, StoryData>((value) => { return value.id; });
        LoadTable<TaskAwardTable, TaskAwardData>((value) => { return value.id; });
        LoadTable<TaskProgressTable, TaskProgressData>((value) => { return value.id; });
        LoadTable<TaskPositionTable, TaskPositionData>((value) => { return value.id; });
        LoadTable<AwardTable, AwardData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<RankTable, RankData>((value) => { return value.id; },(value)=>{value.Init();});
        // Goes into the string store, so these rows are found with GetStringConfigData and not
        // with GetConfigData.
        LoadStringTable<RankPageTable, RankPageData>((value) => { return value.id; });
        LoadTable<ShopTable, ShopData>((value) => { return value.id; });
        LoadTable<ShopCostTable, ShopCostData>((value) => { return value.id; });
        LoadTable<ShopItemTable, ShopItemData>((value) => { return value.id; });
        LoadTable<ShopMainPageTable, ShopMainPageData>((value) => { return value.id; });
        LoadTable<ShopSubPageTable, ShopSubPageData>((value) => { return value.id; });
        LoadTable<MysteryShopSetTable, MysteryShopSetData>((value) => { return value.id; });
        LoadTable<BuyGoldTable, BuyGoldData>((value) => { return value.id; });
        LoadTable<MonthBuyGoldTable, MonthBuyGoldData>((value) => { return value.id; });
        LoadTable<GiftBuyGoldTable, GiftBuyGoldData>((value) => { return value.id; });
        LoadTable<WuXingTable, WuXingData>((value) => { return value.id; });
        LoadTable<MasterWuXingTable, MasterWuXingData>((value) => { return value.id; });
        LoadTable<VipTable, VipData>((value) => { return value.id; });
        LoadTable<SurvivalChallengeTable, SurvivalChallengeData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<ManaTable, ManaData>((value) => { return value.id; });
        LoadTable<MailTable, MailData>((value) => { return value.id; });
        LoadTable<ExchangeGoldTable, ExchangeGoldData>((value) => { return value.id; });
        LoadTable<ExchangeVPTable, ExchangeVPData>((value) => { return value.id; });
        LoadTable<RechargeTable, RechargeData>((value) => { return value.id; });
        LoadTable<GuildCreateTable, GuildCreateData>((value) => { return value.id; });
        LoadTable<GuildTitleTable, GuildTitleData>((value) => { return value.id; });
        LoadTable<GuildActivitiesTable, GuildActivitiesData>((value) => { return value.id; });
        LoadTable<GuildLevelTable, GuildLevelData>((value) => { return value.id; });
        LoadTable<GuildDonationTable, GuildDonationData>((value) => { return value.id; });
        LoadTable<GuildTalentTable, GuildTalentData>((value) => { return value.id; });
        LoadTable<GuildTalentLevelTable, GuildTalentLevelData>((value) => { return value.id; });
        LoadTable<GuildIconTable, GuildIconData>((value) => { return value.id; });
        LoadTable<CombatAITable, CombatAIData>((value) => { return value.id; });
        LoadTable<LiveSkillTable, LiveSkillData>((value) => { return value.id; });
        LoadTable<LiveSkillLevelTable, LiveSkillLevelData>((value) => { return value.id; });
        LoadTable<LiveCareerTable, LiveCareerData>((value) => { return value.id; });
        LoadTable<CollectionTable, CollectionData>((value) => { return value.id; });
        LoadTable<CollectionStateTable, CollectionStateData>((value) => { return value.id; });
        LoadTable<CollectionMoodTable, CollectionMoodData>((value) => { return value.id; });
        LoadTable<CollectionNPCTable, CollectionNPCData>((value) => { return value.id; });
        LoadTable<CollectionBagCostTable, CollectionBagCostData>((value) => { return value.id; });
        LoadTable<CollectionNextItemTable, CollectionNextItemData>((value) => { return value.id; });
        LoadTable<CollectionSpeedCostTable, CollectionSpeedCostData>((value) => { return value.id; });
        LoadTable<FoodBuffLevelTable, FoodBuffLevelData>((value) => { return value.id; });
        LoadTable<KingFightTable, KingFightData>((value) => { return value.id; });
        // DownLoadConfigResult reads this table after the wait to decide which sounds to preload.
        LoadTable<SoundTable, SoundData>((value) => { return value.id; });
        LoadTable<TreasureMapTable, TreasureMapData>((value) => { return value.id; });
        LoadTable<TreasureMapRankTable, TreasureMapRankData>((value) => { return value.id; });
        LoadTable<TreasureKingTable, TreasureKingData>((value) => { return value.id; });
        LoadTable<TitleTable, TitleData>((value) => { return value.id; });
        LoadTable<TitleConditionTable, TitleConditionData>((value) => { return value.id; });
        LoadTable<TitleGroupTable, TitleGroupData>((value) => { return value.id; });
        LoadTable<ActivityTable, ActivityData>((value) => { return value.id; });
        LoadTable<weeklyTable, weeklyData>((value) => { return value.id; });
        LoadTable<npcSelectTable, npcSelectData>((value) => { return value.id; });
        LoadTable<LivenessAwardTable, LivenessAwardData>((value) => { return value.id; });
        LoadTable<DoubleExpTable, DoubleExpData>((value) => { return value.id; });
        LoadTable<HeroghostTable, HeroghostData>((value) => { return value.id; });
        LoadTable<ArenaLevelTable, ArenaLevelData>((value) => { return value.id; });
        LoadTable<ArenaAwardTable, ArenaAwardData>((value) => { return value.id; });
        LoadTable<MountTable, MountData>((value) => { return value.id; });
        LoadTable<MountLevelTable, MountLevelData>((value) => { return value.id; });
        LoadTable<MountSkillNumTable, MountSkillNumData>((value) => { return value.id; });
        LoadTable<MountRefreshTable, MountRefreshData>((value) => { return value.id; });
        LoadTable<MountSkillTable, MountSkillData>((value) => { return value.id; });
        LoadTable<HangUpLevelPetTable, HangUpLevelPetData>((value) => { return value.id; });
        LoadTable<HangUpBuyPetTable, HangUpBuyPetData>((value) => { return value.id; });
        LoadTable<HangUpBagTable, HangUpBagData>((value) => { return value.id; });
        LoadTable<NewHangUpTable, NewHangUpData>((value) => { return value.id; });
        LoadTable<NewSignTable, NewSignData>((value)=>{return value.id;});
        // Keyed by attribute name in the string store; the next three growth tables are keyed the
        // same way.
        LoadStringTable<AttributeParamTable, AttributeParamData>((value) => { return value.attribute; });
        LoadStringTable<MasterAttributeGrowTable, MasterAttributeGrowData>((value) => { return value.attribute; });
        LoadStringTable<PartnerAttributeGrowTable, PartnerAttributeGrowData>((value) => { return value.attribute; });
        LoadStringTable<PartnerStarAttributeGrowTable, PartnerStarAttributeGrowData>((value) => { return value.attribute; });
        LoadTable<GameParamTable, GameParamData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<BattleParamTable, BattleParamData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<TimeGiftTable, TimeGiftData>((value) => { return value.id; });
        LoadTable<LevelGiftTable, LevelGiftData>((value) => { return value.id; });
        LoadTable<NewGiftTable, NewGiftData>((value) => { return value.id; });
        LoadTable<GuideTable, GuideData>((value) => { return value.id; });
        LoadTable<GuideFunTable, GuideFunData>((value) => { return value.id; });
        LoadTable<AchievementAwardTable, AchievementAwardData>((value) => { return value.id; });
        LoadTable<HolidayGiftTable, HolidayGiftData>((value) => { return value.id; });
        LoadTable<MallMainPageTable, MallMainPageData>((value) => { return value.id; });
        LoadTable<MallPageTable, MallPageData>((value) => { return value.id; });
        LoadTable<MallItemTable, MallItemData>((value) => { return value.id; });
        LoadTable<PetStallTable, PetStallData>((value) => { return value.id; });
        LoadTable<TimeNoticeTable, TimeNoticeData>((value) => { return value.id; });
        LoadTable<FightmatchTable, FightmatchData>((value) => { return value.id; });
        LoadTable<PlayerNameTable, PlayerNameData>((value) => { return value.id; });
        LoadTable<EatVpTable, EatVpData>((value) => { return value.id; });
        LoadTable<EatVpValueTable, EatVpValueData>((value) => { return value.id; });
        LoadTable<DamageEffectTable, DamageEffectData>((value) => { return value.id; });
        LoadTable<PartnerPlaceTable, PartnerPlaceData>((value) => { return value.id; });
        LoadTable<RaceTable, RaceData>((value) => { return value.id; });
        LoadTable<TowerSetTable, TowerSetData>((value) => { return value.id; });
        // This row type exposes its key as ID rather than id.
        LoadTable<TowerConfigTable, TowerConfigData>((value) => { return value.ID; });
        LoadTable<CountryTable, CountryData>((value) => { return value.id; });
        LoadTable<RoleBuffTable, RoleBuffData>((value) => { return value.id; });
        LoadTable<OpenBeastColumnTable, OpenBeastColumnData>((value) => { return value.id; });
        LoadTable<PartnerRareTable, PartnerRareData>((value) => { return value.id; });
        LoadTable<NpcAwardTable, NpcAwardData>((value) => { return value.id; });
        LoadTable<GuildLanguageSetTable, GuildLanguageSetData>((value) => { return value.id; });
        LoadTable<IntegralTableTable, IntegralTableData>((value) => { return value.id; });
        LoadTable<RedEnvelopTable, RedEnvelopData>((value) => { return value.id; });
        LoadTable<BagTable, BagData>((value) => { return value.id; });
        LoadTable<EquipBagTable, EquipBagData>((value) => { return value.id; });
        // GetLanguageText looks up display names in this table by LanguageType value.
        LoadTable<LanguageDefineTable, LanguageDefineData>((value) => { return value.id; });
        LoadTable<FastChatTable, FastChatData>((value) => { return value.id; });
        LoadTable<EmojiGifTable, EmojiGifData>((value) => { return value.id; });
        LoadTable<GemAddQualityTable, GemAddQualityData>((value) => { return value.id; });
        LoadTable<MessagePushTable, MessagePushData>((value) => { return value.id; });
        LoadTable<FanActivityTable, FanActivityData>((value) => { return value.id; });
        LoadTable<TargetTable, TargetData>((value) => { return value.id; });
        LoadTable<GameTargetTable, GameTargetData>((value) => { return value.id; });
        // Keyed by the preview field in the string store.
        LoadStringTable<PreviewConfigTable, PreviewConfigData>((value) => { return value.preview; });
    
        LoadTable<sealedGroundsTable, sealedGroundsData>((value) => { return value.id; });
        LoadTable<SealedGroundsAwardPreviewTable, SealedGroundsAwardPreviewData>((value) => { return value.id; });

        LoadTable<CopyTable, CopyData>((value) => { return value.id; });
        LoadTable<CopyChapterTable, CopyChapterData>((value) => { return value.id; });
        LoadTable<CopyChapterStarTable, CopyChapterStarData>((value) => { return value.id; });
        LoadTable<CopyChapterFightTable, CopyChapterFightData>((value) => { return value.id; });

        LoadTable<PvPGroupAwardTable, PvPGroupAwardData>((value) => { return value.id; });
        LoadTable<PvPRolltextTable, PvPRolltextData>((value) => { return value.id; });
        LoadTable<PvPRankGroupAwardTable, PvPRankGroupAwardData>((value) => { return value.id; });
        LoadTable<PvPparamTable, PvPparamData>((value) => { return value.id; }, (value) => { value.Init(); });
        LoadTable<PVPAwardTable, PVPAwardData>((value) => { return value.id; });

        LoadTable<LikeAwardTable, LikeAwardData>((value) => { return value.id; });          //送赞活动
        LoadTable<InviteAwardTable, InviteAwardData>((value) => { return value.id; }); //邀请活动

        LoadTable<PreciousAwardTable, PreciousAwardData>((value) => { return value.id; });
        LoadTable<SingleRechargeEventTable, SingleRechargeEventData>((value) => { return value.id; });

        LoadTable<PitTable, PitData>((value) => { return value.id; }); //机关兽栏位
        LoadTable<PitMateTable, PitMateData>((value) => { return value.id; }); //机关兽
        LoadTable<PitEggTable, PitEggData>((value) => { return value.id; }); //机关兽蛋
        LoadTable<PitFightNumTable, PitFightNumData>((value) => { return value.id; }); //机关兽出战数

        LoadTable<ProductTable, ProductData>((value) => { return value.id; });


    }

    /// <summary>
    /// Built-in texts come from Resources first, so texts exist while the bundle downloads.
    /// LoadLanguage keeps the first row of a key, so a bundle row whose id or text key the built-in
    /// file already supplied does not replace it.
    /// </summary>
    void DownLoadLanguage()
    {
        LoadLoaclLanguage();
        LoadLanguageTable(GameSetting.languagePackage.ToString());
    }
    /// <summary>
    /// Each of these four loads raises the pending counters when it starts; the texture preload
    /// raises them once per name in initLoadTexture.
    /// </summary>
    void DownLoadMix()
    {
        //初始化场景预制件索引
        LoadMainfest();
        //初始化粒子特效
        LoadEffect();
        LoadUIBundle();
        LoadUITexture();
    }
    /// <summary>
    /// Sound name to clip; this class never removes an entry.
    /// </summary>
    Dictionary<string, AudioClip> cacheAudioClip = new Dictionary<string, AudioClip>();
    /// <summary>
    /// 加载音效
    /// </summary>
    /// <param name="_soundName">音效名字</param>
    /// <param name="_complete">回调</param>
    public void LoadSoundEffect(string _soundName, System.Action<AudioClip> _complete)
    {
        // A cached clip reaches the callback synchronously. Otherwise the clip is loaded from the
        // shared sound-effect bundle and the callback runs later.
        AudioClip AudioClips;
        if (cacheAudioClip.TryGetValue(_soundName, out AudioClips))
        {
            if (_complete != null)
                _complete(AudioClips);
            return;
        }
        // Every sound effect lives in one bundle, so the sound name selects an asset inside it and
        // is not part of the path.
        string path = "Music/SoundEffect/" + "SoundEffect" + ".unity3d"; //改成加载包里面
        AssetLoader.Instance.DownLoad(path, (w, e) =>
        {
            // The loaded clip is stored even when Load returns null. Two uncached requests for one
            // name each load it, and the later store wins.
            AudioClip a = w.assetBundle.Load(_soundName, typeof(AudioClip)) as AudioClip;
            cacheAudioClip[_soundName] = a;
            if (_complete != null)
                _complete(a);
        }, null, WWWExistType.AlwaysExist);
    }
    /// <summary>
    /// 加载BGM
    /// </summary>
    /// <param name="_bgmName">BGM名字</param>
    /// <param name="_complete">回调</param>
    public void LoadBGM(string _bgmName, System.Action<AudioClip> _complete)
    {
        // Each track has its own bundle, named after it, and the clip inside is loaded by that
        // same name; BGM clips are not cached here.
        string path = "Music/BGM/" + _bgmName + ".unity3d";
        AssetLoader.Instance.DownLoad(path, (w, e) =>
        {
            AudioClip a = w.assetBundle.Load(_bgmName) as AudioClip;
            if (_complete != null)
                _complete(a);
        }, null, WWWExistType.NotExist);
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="_name">场景名</param>
    /// <param name="_callback">回调</param>
    /// <param name="_progress">进度回调</param>
    /// <returns></returns>
    IEnumerator LoadSceneCoroutine(string _name, System.Action _callback, System.Action<float> _progress = null)
    {
        // Additive, so the loaded scene's objects join the current scene. LoadMagicConfig and
        // LoadUIBundle rely on this to find the PreLoadObj the scene contains.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(_name);

        // Progress is reported as 0 first, then as async.progress once per frame while loading,
        // then as 1, and the callback runs last.
        if (_progress != null)
            _progress(0f);

        while (!async.isDone)
        {
            if (_progress != null)
                _progress(async.progress);
            yield return null;
        }
        if (_progress != null)
            _progress(1f);

        if (_callback != null)
            _callback();
    }

    #region config
    /// <summary>
    /// 加载配置表
    /// </summary>
    /// <param name="_tab">配置表实例</param>
    /// <param name="_getKeyFunc">获取key方法</param>
    private void LoadIntConfig<Table, Value>(Table _tab, Func<Value, int> _getKeyFunc, Action<Value> _init = null)
        where Table : ScriptableObject, IDataList
        where Value : class
    {
        if (_tab != null)
        {
            Type tempvalue = typeof(Value);
            // Add throws if this row type already has a dictionary, so the type has to be cleared
            // with the full ClearTable before it is loaded again.
            mDicTableData.Add(tempvalue, new Dictionary<int, object>());
            foreach (var data in _tab.GetEnumerator())
            {
                if (data != null && data is Value)
                {
                    Value v = data as Value;
                    if (_getKeyFunc != null)
                    {
                        int key = _getKeyFunc(v);
                        object tempdata;
                        if (mDicTableData[tempvalue].TryGetValue(key, out tempdata))
                            Debug.LogError("_path = " + typeof(Table).Name + " has repetid = " + key);
                        else
                        {
                            mDicTableData[tempvalue].Add(key, v);
                            if (_init != null) _init(v);
                        }

                    }
                }
            }
        }
        else
            Debuger.LogError("LoadTable: " + typeof(Table).Name + " == NULL");
    }

    /// <summary>
    /// String-keyed counterpart of LoadIntConfig, with the same rules: a null table logs, other
    /// types are skipped, the first row of a key stays, and Init runs only on stored rows.
    /// </summary>
    private void LoadStringConfig<Table, Value>(Table _tab, Func<Value, string> _getKeyFunc, Action<Value> _init = null)
        where Table : ScriptableObject, IDataList
        where Value : class
    {
        if (_tab != null)
        {
            Type tempvalue = typeof(Value);
            // As in LoadIntConfig, Add throws if this row type was already loaded into the string
            // store.
            mDicStringTableData.Add(tempvalue, new Dictionary<string, object>());
            foreach (var data in _tab.GetEnumerator())
            {
                if (data != null && data is Value)
                {
                    Value v = data as Value;
                    if (_getKeyFunc != null)
                    {
                        string key = _getKeyFunc(v);
                        object tempdata;
                        if (mDicStringTableData[tempvalue].TryGetValue(key, out tempdata))
                            Debug.LogError("_path = " + typeof(Table).Name + " has repetid = " + key);
                        else
                        {
                            mDicStringTableData[tempvalue].Add(key, v);
                            if (_init != null) _init(v);
                        }

                    }
                }
            }
        }
        else
            Debuger.LogError("LoadTable: " + typeof(Table).Name + " == NULL");
    }

    /// <summary>
    /// Loads one int-keyed table in one of two modes, chosen by MainGame.Instance.totalReadConfig.
    /// In preload mode the table is read synchronously from preLoadObj by its class name; otherwise
    /// Config/&lt;class name&gt;.unity3d is downloaded and its main asset is used. The return value
    /// is true in both modes, and callers ignore it.
    /// </summary>
    private bool LoadTable<Table, Value>(Func<Value, int> _getKeyFunc, Action<Value> _init = null)
        where Table : ScriptableObject, IDataList
        where Value : class
    {
        Table table;

        string _path = "";

        if (MainGame.Instance.totalReadConfig)
        {
            // preLoadObj has to hold the Config object at this moment; DownLoadConfig guarantees
            // this by running inside LoadMagicConfig's scene callback.
            table = preLoadObj.Load(typeof(Table).Name) as Table;
            LoadIntConfig<Table, Value>(table, _getKeyFunc, _init);
        }
        else
        {
            _path = "Config/" + typeof(Table).Name + ".unity3d";
            // Both counters rise before DownLoad is called, so a callback that runs before
            // DownLoad returns still finds them raised.
            mDownloadPendings += 1;
            mDownLoadMaxCount += 1;
            AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
            {
                if (_result == AssetLoader.EResult.Success)
                {
                    // If the main asset is not a Table, the cast gives null and LoadIntConfig only
                    // logs, so that row type stays absent.
                    Table _tab = _www.assetBundle.mainAsset as Table;

                    LoadIntConfig<Table, Value>(_tab, _getKeyFunc, _init);

                }
                else
                {
                    Debuger.LogError("LoadTable: " + _path + " ERROR = " + _www.error);
                }

                // Decremented on success and on failure, so a failed table does not stall startup;
                // the table is just absent, and lookups for it return null.
                mDownloadPendings -= 1;

                // Because the total can still grow, progress can fall: with 2 started and 1 done
                // it reads 0.5, and after two more start it reads 1 - 3/4 = 0.25.
                loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
            }, null, WWWExistType.NotExist);
        }

        return true;
    }

    /// <summary>
    /// Returns null when the type was never loaded, when the key is absent, or when the stored row
    /// is not a Value.
    /// </summary>
    private Value GetTableValue<Value>(Dictionary<Type, Dictionary<int, object>> dicTableData, Type _type, int _key)
        where Value : class
    {
        Dictionary<int, object> tab = null;

        dicTableData.TryGetValue(_type, out tab);

        if (tab != null)
        {
            object data = null;
            tab.TryGetValue(_key, out data);
            return data as Value;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the type was never loaded, and an empty list when it was loaded with no
    /// rows. The order follows Dictionary enumeration and is not defined.
    /// </summary>
    private List<Value> GetTableValues<Value>(Dictionary<Type, Dictionary<int, object>> dicTableData, Type _type)
       where Value : class
    {
        Dictionary<int, object> tab = null;
        List<Value> tabVals = null;

        dicTableData.TryGetValue(_type, out tab);

        if (tab != null)
        {
            tabVals = new List<Value>();
            foreach (object temp in tab.Values)
            {
              Value tempValue = temp as Value;
              if (tempValue != null)
                  tabVals.Add(tempValue); 
            }
           
        }

        return tabVals;
    }

    /// <summary>
    /// String-keyed twin of LoadTable with the same two modes, the same counting and the same
    /// failure handling.
    /// </summary>
    private bool LoadStringTable<Table, Value>(Func<Value, string> _getKeyFunc, Action<Value> _init = null)
        where Table : ScriptableObject, IDataList
        where Value : class
    {
        Table table;

        string _path = "";

        if (MainGame.Instance.totalReadConfig)
        {
            table = preLoadObj.Load(typeof(Table).Name) as Table;
            LoadStringConfig<Table, Value>(table, _getKeyFunc, _init);
        }
        else
        {
            _path = "Config/" + typeof(Table).Name + ".unity3d";
            mDownloadPendings += 1;
            mDownLoadMaxCount += 1;
            AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
            {
                if (_result == AssetLoader.EResult.Success)
                {
                    Table _tab = _www.assetBundle.mainAsset as Table;

                    LoadStringConfig<Table, Value>(_tab, _getKeyFunc, _init);

                }
                else
                {
                    Debuger.LogError("LoadTable: " + _path + " ERROR = " + _www.error);
                }

                mDownloadPendings -= 1;

                loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
            }, null, WWWExistType.NotExist);
        }

        return true;
    }

    /// <summary>
    /// Returns null when the type or the key is absent, or when the row is not a Value.
    /// </summary>
    private Value GetStringTableValue<Value>(Type _type, string _key)
       where Value : class
    {
        Dictionary<string, object> tab = null;

        mDicStringTableData.TryGetValue(_type, out tab);

        if (tab != null)
        {
            object data = null;
            tab.TryGetValue(_key, out data);
            return data as Value;
        }
        return null;
    }

    private List<Value> GetStringTableValues<Value>(Type _type)
       where Value : class
    {
        Dictionary<string, object> tab = null;
        // Unlike GetTableValues, the list is created up front, so a type that was never loaded
        // yields an empty list rather than null.
        List<Value> tabVals = new List<Value>();  

        mDicStringTableData.TryGetValue(_type, out tab);

        if (tab != null)
        {
            
            foreach (object temp in tab.Values)
            {
                Value tempValue = temp as Value;
                if (tempValue != null)
                    tabVals.Add(tempValue);
            }

        }

        return tabVals;
    }
    #endregion
    #region  游戏图片缓存
    public void GetGameNoticeTextureFlie(string nameKey, System.Action<Texture> _complete)
    {
        StartCoroutine(LoadNoticeTexture_CO(nameKey, _complete));
    }
    /// <summary>
    /// Finds the notice bundle's version entry under nameKey plus .unity3d. When no entry exists,
    /// it waits one frame and passes null, so the callback never runs synchronously.
    /// </summary>
    private IEnumerator LoadNoticeTexture_CO(string nameKey, System.Action<Texture> _complete)
    {
        VersionNumInfo versionNum = null;
        if (assetBundleVersions != null)
        {
            assetBundleVersions.TryGetValue(nameKey + ".unity3d", out versionNum);
        }
       string noticePath = GameConfigManager.getNoticeUrl();
       
        if (versionNum == null)
        {
            yield return null;
            if (_complete != null)
                _complete(null);

            yield break;
        }

        
        // The random query makes each request URL different, and the version from NoticeNum.txt is
        // passed as the cache version.
        var _www = WWW.LoadFromCacheOrDownload(noticePath +"/" + versionNum.shortUrl + "?version=" + UnityEngine.Random.value, versionNum.version);
        yield return _www;
        // The texture is taken before Unload(false), which frees the bundle but keeps assets
        // already loaded from it.
        Texture tex = _www.assetBundle.mainAsset as Texture;
        _www.assetBundle.Unload(false);
        _www.Dispose();

        if (_complete != null)
            _complete(tex);
    }


    //头像缓存
    public bool hasDownLoadIcon(string _url)
    {
        if (!System.IO.Directory.Exists(downLoadImagePath))
        {
                return false;
        }

        if (!System.IO.File.Exists(downLoadImagePath + _url.GetHashCode()))
        {
            return false;
        }
        return true;
    }

    //Facebook头像缓存
    public void GetGameFBFriendsTextureFlie(string iconPath, long playerId, System.Action<Texture, long> _complete)
    {
        //存储图片到本地
        if (fbTexDict.ContainsKey(playerId))
        {
            // A memory hit runs the callback synchronously before the method returns, while the
            // disk and network paths run it in a later frame.
            _complete(fbTexDict[playerId], playerId);
            return;
        }

        if (!System.IO.Directory.Exists(downLoadImagePath))
        {
            // Created here rather than in the coroutines, so the file write in
            // LoadFBFriendsTexture has a folder to write into.
            System.IO.Directory.CreateDirectory(downLoadImagePath);
        }
        if (!System.IO.File.Exists(downLoadImagePath + iconPath.GetHashCode()))
        {
            StartCoroutine(LoadFBFriendsTexture(iconPath, playerId, _complete));

        }
        else
        {
            StartCoroutine(GetFBFriendsTexture(iconPath, playerId, _complete));
        }
    }

    /// <summary>
    /// Downloads the image, writes it to disk as PNG under the URL's hash, and caches it in memory.
    /// Any exception inside the try is logged, and the callback then does not run.
    /// </summary>
    private IEnumerator LoadFBFriendsTexture(string iconPath, long playerId, System.Action<Texture, long> _complete)
    {
        WWW www = new WWW(iconPath);
        yield return www;

        try
        {
            Texture2D tex = www.texture;

            // Re-encoded as PNG so that GetFBFriendsTexture can later read the file back as a
            // texture.
            byte[] pngData = tex.EncodeToPNG();

            System.IO.File.WriteAllBytes(downLoadImagePath + iconPath.GetHashCode(), pngData);
            www.Dispose();

            fbTexDict.Add(playerId, tex);//缓存到内存
            if (_complete != null)
                _complete(tex, playerId);

        }
        catch (Exception e)
        {
            Debug.LogError("LoadFBFriendsTexture :" + e);
        }
    }

    /// <summary>
    /// Reads an avatar saved earlier by LoadFBFriendsTexture and caches it in memory; an exception
    /// is logged and skips the callback.
    /// </summary>
    private IEnumerator GetFBFriendsTexture(string iconPath, long playerId, System.Action<Texture, long> _complete)
    {
        string path = @"file:///" + downLoadImagePath + iconPath.GetHashCode();

        WWW www = new WWW(path);
        yield return www;
        try
        {
            Texture2D tex = www.texture;
            www.Dispose();
            fbTexDict.Add(playerId, tex);//缓存到内存
            if (_complete != null)
                _complete(tex, playerId);
        }
        catch (Exception e)
        {
            Debug.LogError("LoadFBFriendsTexture :" + e);
        }
    }
    #endregion
    /// <summary>
    /// Works in two steps: the version list, then the notice table for the current language. Each
    /// line of NoticeNum.txt holds path, version and size separated by commas; the line
    /// "bg.unity3d,12,0.75", for example, gives key bg.unity3d, version 12 and size 0.75. If either
    /// download fails, it only logs and stops.
    /// </summary>
    public IEnumerator LoadGameNoticeFile()
    {
        string noticePath = GameConfigManager.getNoticeUrl();
        // A random query value makes the URL differ on every request.
        WWW wwwNoticeNum = new WWW(noticePath + "/NoticeNum.txt?version="+UnityEngine.Random.value);
        yield return wwwNoticeNum;
        if (wwwNoticeNum.error != null)
        {
            Debug.Log("wwwNoticeNum Error" + wwwNoticeNum.error);
            yield break;
        }
        StringReader _reader = new StringReader(wwwNoticeNum.text);
          // Replaced only after a successful download, so a failed request leaves the previous
          // map, or null, in place.
          assetBundleVersions = new Dictionary<string,VersionNumInfo>();
        while (_reader.Peek() >= 0)
        {
            VersionNumInfo info = new VersionNumInfo();
            string line = _reader.ReadLine();
            string[] data = line.Split(',');
            string path = data[0];
            info.shortUrl = path;
            // The version is parsed with the current culture and the size with the invariant
            // culture. A line with fewer than three fields, or a path already seen, throws and
            // ends the coroutine.
            info.version = int.Parse(data[1]);
            info.size = float.Parse(data[2], System.Globalization.CultureInfo.InvariantCulture);
            assetBundleVersions.Add(path, info);
            Debug.Log("assetBundleVersions:" + path);
        }
        _reader.Close();

       
        // The notice table for the selected language is a bundle named after the language package,
        // on the same notice server.
        string languagePath = noticePath + "/" + GameSetting.languagePackage.ToString() + ".unity3d?version="+UnityEngine.Random.value;
        var _www = new WWW(languagePath);
        yield return _www;
        if (_www.error != null)
        {
            Debug.Log("GameUtils 736 : LoadGameNoticeFileError" + _www.error);
            yield break;
        }
        try
        {
            Object tempresult = _www.assetBundle.Load("NoticeTable", typeof(ScriptableObject));
            // Notice rows are stored by id in the int store, next to the language tables that
            // ClearLanguage clears.
            LoadLanguage<NoticeTable, NoticeData>(tempresult, v => v.id);
            _www.assetBundle.Unload(false);
            _www.Dispose();
        }
        catch (Exception e)
        {
            Debug.LogError("GameUtils 736 : LoadGameNoticeFileError" + e);
        }
    }

    //加载语言表
    private bool LoadLanguageTable(string _language)
    {
        string _path = "Language/" + _language + ".unity3d";
        loadLanguageProgress = 0;
        languageComplete = false;
        AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
        {
            if (_result == AssetLoader.EResult.Success && _www != null && _www.assetBundle != null)
            {
                Object[] tempresult = _www.assetBundle.LoadAll(typeof(ScriptableObject));
                for (int i = 0; i < tempresult.Length; i++)
                {
                    switch (tempresult[i].name)
                    {
                        case "LanguageTable":
                            // Language rows with a non-empty key go to the string store; rows
                            // without one go to the int store by id.
                            LoadLanguage<LanguageTable, LanguageData>(tempresult[i], v => v.id, v => v.key);
                            break;
                        case "LoadingTipsTable":
                            LoadLanguage<LoadingTipsTable, LoadingTipsData>(tempresult[i], v => v.id);
                            break;
                        case "GameNoticeTable":
                            LoadLanguage<GameNoticeTable, GameNoticeData>(tempresult[i], v => v.id);
                            break;
                    }
                }
                // Set here after all three tables have been read, or below when the load fails.
                // DownLoadLanguageResult waits for this flag.
                languageComplete = true;
            }
            else
            {
                Debuger.LogError("LoadLanguage: " + _path + " ERROR = " + (_www != null ? _www.error : null));
                // The built-in texts are already loaded, so the wait ends with those.
                languageComplete = true;
            }
        }, (p) => { loadLanguageProgress = p; }, WWWExistType.NotExist);

        return true;
    }

    /// <summary>
    /// Adds rows from _obj to both stores. Unlike LoadIntConfig, it creates a type's dictionaries
    /// only when they are missing, so it can be called several times for the same type, as the
    /// built-in and bundle language loads do. _obj must be a Table, because a null cast makes the
    /// enumeration below throw.
    /// </summary>
    private bool LoadLanguage<Table, Value>(Object _obj, Func<Value, int> _getKeyFunc, Func<Value, string> _getNameFunc = null)
        where Table : ScriptableObject, IDataList
        where Value : class
    {

        Type tempvalue = typeof(Value);
        if (!mDicTableData.ContainsKey(tempvalue))
            mDicTableData[tempvalue] = new Dictionary<int, object>();
        if (!mDicStringTableData.ContainsKey(tempvalue))
            mDicStringTableData[tempvalue] = new Dictionary<string, object>();

        Table _tab = _obj as Table;
        foreach (var data in _tab.GetEnumerator())
        {
            if (data != null && data is Value)
            {
                Value v = data as Value;
                // A row with a text key is found by that key (GetStringConfigData), not by its id;
                // the first row of a key stays, as for ids.
                string name = _getNameFunc != null ? _getNameFunc(v) : null;
                // An empty key counts as no key, so such a row falls through to the id path.
                if (!string.IsNullOrEmpty(name))
                {
                    if (!mDicStringTableData[tempvalue].ContainsKey(name))
                        mDicStringTableData[tempvalue].Add(name, v);
                }
                else if (_getKeyFunc != null)
                {
                    int key = _getKeyFunc(v);

                    object tempdata;
                    // A duplicate id keeps the first row and logs an error, just as in
                    // LoadIntConfig.
                    if (mDicTableData[tempvalue].TryGetValue(key, out tempdata))
                        Debug.LogError("_path = " + tempvalue + " has repetid = " + key);
                    else
                        mDicTableData[tempvalue].Add(key, v);
                }
            }
        }
        return true;
    }

    #region pre
    

    /// <summary>
    /// Loads the scene manifest. The pending count drops even when the download fails, in which
    /// case sceneMainfest stays unchanged.
    /// </summary>
    private bool LoadMainfest()
    {
        string _path = "Scene/AssetBundleMainfest.unity3d";
        mDownloadPendings += 1;
        mDownLoadMaxCount += 1;

        AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
        {
            AssetBundleMainfest tmpAssetBundleMainfest = null;
            if (_result == AssetLoader.EResult.Success && _www != null && _www.assetBundle != null)
                tmpAssetBundleMainfest = _www.assetBundle.mainAsset as AssetBundleMainfest;

            for (int i = 0; tmpAssetBundleMainfest != null && i < tmpAssetBundleMainfest.sceneMainfests.Count; ++i)
            {
                sceneMainfest[tmpAssetBundleMainfest.sceneMainfests[i].sceneName] = tmpAssetBundleMainfest.sceneMainfests[i];
            }

            mDownloadPendings -= 1;

            loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
        }, null, WWWExistType.NotExist);
        return true;
    }

    /// <summary>
    /// Keeps the whole effect bundle open so that GetEffectPrefab can load from it on demand. After
    /// a failure the bundle stays null, and only local effects and already cached ones resolve.
    /// </summary>
    private bool LoadEffect()
    {
        string _path = "Effect/effectPrefab.unity3d";
        mDownloadPendings += 1;
        mDownLoadMaxCount += 1;

        AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
        {
            if (_result == AssetLoader.EResult.Success)
            {
                effectAssetBundle = _www.assetBundle;
            }

            mDownloadPendings -= 1;

            loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
        }, null, WWWExistType.AlwaysExist);
        return true;
    }

    //优先加载
    private bool LoadMagicConfig(System.Action _callback)
    {
        if (MainGame.Instance.totalReadConfig)
        {
            mDownloadPendings += 1;
            mDownLoadMaxCount += 1;

            string _path = "Config/MagicConfig.unity3d";

            AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
            {
                // On a failed download the pending count is released and the callback is not run,
                // so in preload mode no tables get loaded.
                if (_result != AssetLoader.EResult.Success)
                {
                    Debuger.LogError("LoadMagicConfig: " + _path + " load failed");
                    mDownloadPendings -= 1;
                    return;
                }
                AssetBundle _assetbundle = _www.assetBundle;
              
                StartCoroutine(LoadSceneCoroutine("MagicConfig", () =>
                {
                    preLoadObj = PreLoadObj.GetPreLoadObj("Config");
                    if (preLoadObj != null)
                    {
                        if (_callback != null)
                            _callback();

                        // Decremented only after the callback has read every table synchronously,
                        // so the wait in DownLoadConfigResult cannot end before the tables exist.
                        mDownloadPendings -= 1;
                        PreLoadObj.Destroy("Config");
                        AssetLoader.Instance.UnloadCache(_path);
                    }
                    else
                    {
                        Debuger.LogError("LoadMagicConfig: Config PreLoadObj == NULL");
                        mDownloadPendings -= 1;
                    }
                }, (p) =>
                {
                    // Finished loads plus this load's share scaled by scene progress: with 10 in
                    // total, 3 pending and the scene at 0.5, the result is 1 - 0.3 + 0.1 * 0.5 =
                    // 0.75.
                    loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount + 1 / (float)mDownLoadMaxCount * p;
                }));
            }, null, WWWExistType.AlwaysExist);
        }
        else
        {
            if (_callback != null)
                _callback();
        }
        return true;
    }

    /// <summary>
    /// Loads the UIPrefab scene additively and copies every object in its PreLoadObj into
    /// cacheUIPrfabe under that object's name, then destroys the PreLoadObj and releases the bundle
    /// cache.
    /// </summary>
    private bool LoadUIBundle()
    {
        mDownloadPendings += 1;
        mDownLoadMaxCount += 1;

        string _path = "UIPackage/Prefab/UIPrefab.unity3d";

        AssetLoader.Instance.DownLoad(_path, (_www, _result) =>
        {
            AssetBundle _assetbundle = _www.assetBundle;

            StartCoroutine(LoadSceneCoroutine("UIPrefab", () =>
            {
                // This overwrites the preLoadObj set by LoadMagicConfig; by then, the table reads
                // in preload mode have already finished inside that earlier callback.
                preLoadObj = PreLoadObj.GetPreLoadObj("UIPrefab");
                if (preLoadObj != null)
                {
                    for (int i = 0; i < preLoadObj.loadObj.Count; ++i)
                    {
                        cacheUIPrfabe[preLoadObj.loadObj[i].name] = preLoadObj.loadObj[i];
                    }

                    mDownloadPendings -= 1;
                    PreLoadObj.Destroy("UIPrefab");
                    AssetLoader.Instance.UnloadCache(_path);
                }
            }, (p) =>
            {
                // Same formula as in LoadMagicConfig: finished loads plus this load's share scaled
                // by scene progress.
                loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount + 1 / (float)mDownLoadMaxCount * p;
            }));
        }, null, WWWExistType.AlwaysExist);
        return true;
    }

    private void LoadUITexture()
    {
        // Each entry of initLoadTexture is counted as one startup load. The callback lowers the
        // count even when the texture fails, because the per-texture load passes null on failure.
        for (int i = 0; i < initLoadTexture.Length; i++)
        {
            mDownloadPendings += 1;
            mDownLoadMaxCount += 1;
            GetUITexture(initLoadTexture[i], (tex) =>
            {
                mDownloadPendings -= 1;

                loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
            });
        }
    }

    /// <summary>
    /// Only raises the counters; a matching EndLoadAtlas with the same name has to follow for the
    /// startup wait to end.
    /// </summary>
    private void PreLoadAtlas(string _name)
    {
        mDownloadPendings += 1;
        mDownLoadMaxCount += 1;
    }

    /// <summary>
    /// Loads the atlas through GetUIAtlas and lowers the pending count in its callback.
    /// </summary>
    private void EndLoadAtlas(string _name)
    {
        GetUIAtlas(_name, (atlas) =>
        {
            mDownloadPendings -= 1;

            loadTableProgress = 1 - (float)mDownloadPendings / (float)mDownLoadMaxCount;
        });
    }

    /// <summary>
    /// Model name to prefab; entries are never removed here.
    /// </summary>
    Dictionary<string, Object> modelObj = new Dictionary<string, Object>();


    /// <summary>
    /// A cached prefab reaches the callback synchronously. Otherwise it is loaded by name from the
    /// shared model bundle and stored even if null. On a failed download only an error is logged,
    /// and _complete is not called.
    /// </summary>
    public void GetModelPrefab(string _modelName, System.Action<Object> _complete)
    {
        Object tempObj = null;
        if (modelObj.TryGetValue(_modelName, out tempObj))
        {
            if (_complete != null) { _complete(tempObj); }
            return;
        }
        AssetLoader.Instance.DownLoad(modelPrefabPath, (_www, _result) =>
        {
            if (_result == AssetLoader.EResult.Success)
            {
                Object obj = _www.assetBundle.Load(_modelName, typeof(GameObject));
                obj = _www.assetBundle.Load(_modelName, typeof(GameObject));
                modelObj[_modelName] = obj;
                if (_complete != null)
                    _complete(obj);
            }
            else
            {
                Debuger.LogError("Can not find the model prefab = " + _modelName);
            }
        }, null, WWWExistType.AlwaysExist);
    }


    /// <summary>
    /// Waits for the asynchronous bundle load, then passes its asset, which may be null, to the
    /// callback.
    /// </summary>
    private IEnumerator AssetBundleLoadAsync_CO(AssetBundle ab, string _name, Type _type, Action<Object> _callback)
    {
        AssetBundleRequest abr = ab.LoadAsync(_name, _type);
        yield return abr;
        if (_callback != null)
            _callback(abr.asset);

    }

    private void AssetBundleLoadAsync(AssetBundle ab, string _name, Type _type, Action<Object> _callback)
    {
        StartCoroutine(AssetBundleLoadAsync_CO(ab, _name, _type, _callback));
    }


    /// <summary>
    /// Effect name to prefab, filled by both GetEffectPrefab and GetEffectPrefabAsync.
    /// </summary>
    Dictionary<string, Object> effectPrefab = new Dictionary<string, Object>();
    /// <summary>
    /// Effects in this list are loaded from Resources/LaunchEffect and are never stored in
    /// effectPrefab.
    /// </summary>
    List<string> mListLocalEffectPrefab = new List<string>() { "eff_UI008" };

    /// <summary>
    /// Set by LoadEffect once its download succeeds; it is null before then.
    /// </summary>
    AssetBundle effectAssetBundle;
    /// <summary>
    /// 获取特殊预制件-使用粒子
    /// </summary>
    /// <param name="_effectName">特效名，不含后缀名</param>
    /// <returns>预制件</returns>
    public Object GetEffectPrefab(string _effectName)
    {
        // The lookup order is the local list, then the cache, then the effect bundle. A null from
        // the bundle is stored too, so the cache keeps returning null for that name afterwards.
        // While the bundle is still null, the result is null and nothing is cached.
        Object tempObj = null;

        if (mListLocalEffectPrefab.Contains(_effectName))
        {
            tempObj = Resources.Load("LaunchEffect/" + _effectName);
            return tempObj;
        }

        if (effectPrefab.TryGetValue(_effectName, out tempObj))
        {
            return tempObj;
        }

        if (effectAssetBundle != null)
        {
            tempObj = effectAssetBundle.Load(_effectName, typeof(GameObject));
            effectPrefab[_effectName] = tempObj;
        }

        return tempObj;
    }
    /// <summary>
    /// 获取特殊预制件-使用粒子
    /// </summary>
    /// <param name="_effectName">特效名，不含后缀名</param>
    /// <param name="_complete">预制件</param>
    public void GetEffectPrefabAsync(string _effectName, System.Action<Object> _complete)
    {
        // Uses the same lookup order as GetEffectPrefab, but the bundle step goes through the
        // queue that Update drives; while the bundle is null, _complete is never called.
        Object tempObj = null;

        if (mListLocalEffectPrefab.Contains(_effectName))
        {
            tempObj = Resources.Load("LaunchEffect/" + _effectName);
            if (_complete != null)
                _complete(tempObj);
            return;
        }
        if (effectPrefab.TryGetValue(_effectName, out tempObj))
        {
            if (_complete != null)
              _complete(tempObj);
            return;

        }
        if (effectAssetBundle != null)
        {
            // Asks for any Object type. Requests for the same name arriving before the load
            // finishes are merged, and each of their callbacks receives the same asset.
            LoadAsyncFormAssetBundle(effectAssetBundle, _effectName, typeof(Object), (a) =>
            {
                effectPrefab[_effectName] = a;
                if (_complete != null)
                    _complete(a);
            });

        }
    }

    public string GetLanguageText(LanguageType _languageType)
    {
        // The enum's int value is the row id in LanguageDefineData; a missing row logs an error
        // and returns null.
        LanguageDefineData tempData = Instance.GetConfigData<LanguageDefineData>((int)_languageType);
        if (tempData == null)
        {
            Debug.LogError("can not find LanguageDefineData,id = " + _languageType);
            return null;
        }
        return tempData.lanDisplayName;
    }

    /// <summary>
    /// Returns null for a scene that is not in the manifest, including every scene while
    /// LoadMainfest has not finished.
    /// </summary>
    public SceneMainfest GetSceneMainfest(string _sceneName)
    {
        if (sceneMainfest.ContainsKey(_sceneName))
        {
            return sceneMainfest[_sceneName];
        }
        return null;
    }
    #endregion
    #region uipackage

    
    //预制件缓存
    List<string> mListLocalUIPrefab = new List<string>() { "ComfirmWindow", "MaintainWindow", "LaunchWindow", "UIRoot" };

    //图集缓存
    Dictionary<string, UIAtlas> cacheAtlas = new Dictionary<string, UIAtlas>();
    /// <summary>
    /// Atlases named here are first looked for under Resources/UIAtlas.
    /// </summary>
    List<string> mListLocalUIAtlas = new List<string>() { "chatAtlas", "LaunchAtlas", "number" };

    Dictionary<string, Texture> cacheTexture = new Dictionary<string, Texture>();
    /// <summary>
    /// Textures named here load from Resources/UITexture on every call and are never put in
    /// cacheTexture.
    /// </summary>
    List<string> mListLocalUITexture = new List<string>() { "SceneLoadingWindowbg" };

    /// <summary>
    /// Preloaded during startup, and the only textures ClearResources keeps.
    /// </summary>
    string[] initLoadTexture = { "Texture_bg_brown", "login_bj" };

    /// <summary>
    /// Fallback bundle for UI prefabs missing from cacheUIPrfabe; while it is null, uncached names
    /// resolve to null.
    /// </summary>
    AssetBundle wwwUIBundle;

    /// <summary>
    /// Name to UI prefab, filled from the UIPrefab scene by LoadUIBundle and by the PreLoadUIPrefab
    /// methods.
    /// </summary>
    Dictionary<string, Object> cacheUIPrfabe = new Dictionary<string, Object>();
    /// <summary>
    /// Shared by LoadMagicConfig and LoadUIBundle, each of which assigns it in its scene callback;
    /// LoadTable and LoadStringTable read it in preload mode.
    /// </summary>
    PreLoadObj preLoadObj;

    /// <summary>
    /// Returns the cached prefab, or loads it from wwwUIBundle and caches it. A null result is
    /// cached only when the bundle exists.
    /// </summary>
    public Object PreLoadUIPrefab(string _prefabName)
    {
        Object tempObj = null;
        if (!cacheUIPrfabe.TryGetValue(_prefabName, out tempObj))
        {
            if (wwwUIBundle != null)
            {
                tempObj = wwwUIBundle.Load(_prefabName, typeof(GameObject));
                cacheUIPrfabe[_prefabName] = tempObj;
            }
        }
        return tempObj;
    }

    /// <summary>
    /// A cached prefab reaches the callback synchronously; otherwise AssetBundleLoad.LoadAsync
    /// loads it from wwwUIBundle and the result is cached.
    /// </summary>
    public void PreLoadAsyncUIPrefab(string _prefabName, System.Action<Object> _callback)
    {
        Object tempObj;
        if (!cacheUIPrfabe.TryGetValue(_prefabName, out tempObj))
        {
            AssetBundleLoad.LoadAsync(wwwUIBundle, _prefabName, typeof(GameObject), (a) =>
            {
                cacheUIPrfabe[_prefabName] = a;
                if (_callback != null)
                    _callback(a);
            }, null);
        }
        else
        {
            if (_callback != null)
                _callback(tempObj);
        }
    }

    /// <summary>
    /// Names in mListLocalUIPrefab come from Resources/UIPrefab, and all others from the UI cache
    /// or bundle. With isInstan the caller gets a new instance; without it, the shared prefab. A
    /// name that resolves to nothing returns null either way.
    /// </summary>
    public GameObject GetUIPrefab(string _prefabName, bool isInstan = true)
    {
        GameObject tempObj = null;
        if (mListLocalUIPrefab.Contains(_prefabName))
        {
            tempObj = (GameObject)Resources.Load<GameObject>("UIPrefab/" + _prefabName);
            if (isInstan)
                return Instantiate(tempObj) as GameObject;
            else
                return tempObj;
        }

        tempObj = PreLoadUIPrefab(_prefabName) as GameObject;

        if (tempObj != null && isInstan)
            return Instantiate(tempObj) as GameObject;
        else
            return tempObj;
    }

    /// <summary>
    /// The lookup order is the cache, then Resources for local atlas names, then LoadUIAtlas. A
    /// local name whose Resources prefab is missing falls through to LoadUIAtlas.
    /// </summary>
    public void GetUIAtlas(string _atlasName, System.Action<UIAtlas> _onComplete)
    {
        UIAtlas atlas = null;
        if (cacheAtlas.TryGetValue(_atlasName, out atlas))
        {
            if (_onComplete != null) { _onComplete(atlas); }
            return;
        }

        if (mListLocalUIAtlas.Contains(_atlasName))
        {
            GameObject tempObj = Resources.Load<GameObject>("UIAtlas/" + _atlasName);

            if (tempObj != null)
            {
                atlas = tempObj.GetComponent<UIAtlas>();
                cacheAtlas[_atlasName] = atlas;
                if (_onComplete != null)
                    _onComplete(atlas);
                return;
            }
        }

        LoadUIAtlas(_atlasName, _onComplete);
    }

    /// <summary>
    /// Local names are checked before the cache and skip it. A local name missing from Resources
    /// falls through to the cache and then to the per-texture bundle.
    /// </summary>
    public void GetUITexture(string _textureName, System.Action<Texture> _onComplete)
    {
        Texture texture = null;
        if (mListLocalUITexture.Contains(_textureName))
        {
            texture = Resources.Load<Texture>("UITexture/" + _textureName);
            if (texture != null)
            {
                if (_onComplete != null) { _onComplete(texture); }
                return;
            }
        }
        if (cacheTexture.TryGetValue(_textureName, out texture))
        {
            if (_onComplete != null) { _onComplete(texture); }
            return;
        }

        LoadUITexture(_textureName, _onComplete);
    }

    /// <summary>
    /// The atlas is a UI prefab carrying an AtlasTextureRecord, which loads the atlas texture and
    /// hands back the UIAtlas. If the prefab or the component is missing, an error is logged and
    /// _onComplete is not called.
    /// </summary>
    private void LoadUIAtlas(string _atlasName, System.Action<UIAtlas> _onComplete)
    {
        GameObject obj = PreLoadUIPrefab(_atlasName) as GameObject;
        if (obj == null)
        {
            Debuger.LogError("Can not find the uiatlas = " + _atlasName);
            return;
        }

        AtlasTextureRecord atr = obj.GetComponent<AtlasTextureRecord>();

        if (atr != null)
        {
            atr.LoadTexture((a) =>
            {
                cacheAtlas[_atlasName] = a;
                if (_onComplete != null)
                    _onComplete(a);
            }
            );
        }
        else
        {
            Debuger.LogError("Can not find the AtlasTextureRecord " + _atlasName);
        }
    }

    /// <summary>
    /// Each texture has its own bundle, named after it. On failure null is passed and nothing is
    /// cached, so the next call tries again.
    /// </summary>
    private void LoadUITexture(string _textureName, System.Action<Texture> _onComplete)
    {
        string path = "UIPackage/Texture/" + _textureName + ".unity3d";

        AssetLoader.Instance.DownLoad(path, (_www, _result) =>
        {
            if (_result == AssetLoader.EResult.Success)
            {
                Texture tex = _www.assetBundle.Load(_textureName, typeof(Texture)) as Texture;
                cacheTexture[_textureName] = tex;
                if (_onComplete != null)
                    _onComplete(tex);
            }
            else
            {
                Debuger.LogError("Can not load texture = " + _textureName);
                if (_onComplete != null)
                    _onComplete(null);
            }
        }, null, WWWExistType.NotExist);
    }

    /// <summary>
    /// Keeps only the textures named in initLoadTexture: if the cache holds login_bj and a shop
    /// background, only login_bj survives. The memory avatar cache is emptied as well, while avatar
    /// files on disk stay.
    /// </summary>
    public void ClearResources()
    {
        Dictionary<string, Texture> tempDict = new Dictionary<string, Texture>();
        //清理
        for (int i = 0; i < initLoadTexture.Length; i++)
        {
            Texture tempTexture;
            if (cacheTexture.TryGetValue(initLoadTexture[i], out tempTexture))
            {
                tempDict.Add(initLoadTexture[i], tempTexture);
            }
        }
        cacheTexture.Clear();
        foreach (var v in tempDict)
        {
            cacheTexture.Add(v.Key, v.Value);
        }
        fbTexDict.Clear();
    }
    public void RemoveUITexture(string _textureName)
    {
        cacheTexture.Remove(_textureName);
    }

    // 异步加载资源
    protected class AssetbundleLoadInfo
    {
        public AssetBundle assetbundle;
        public string name;
        public Type type;
        public List<Action<Object>> callbacks = new List<Action<Object>>();

        public AssetBundleRequest request;
        public float time;
    }
    /// <summary>
    /// Requests that have not started yet, taken in arrival order.
    /// </summary>
    Queue<AssetbundleLoadInfo> mQuWaitLoadInfo = new Queue<AssetbundleLoadInfo>();
    /// <summary>
    /// Requests whose LoadAsync has started, checked in Update every frame.
    /// </summary>
    List<AssetbundleLoadInfo> mListLoadingInfo = new List<AssetbundleLoadInfo>();
    /// <summary>
    /// At most this many loads run at once.
    /// </summary>
    protected int maxLoadNum = 12;
    /// <summary>
    /// A load still running after this many seconds is dropped without running its callbacks.
    /// </summary>
    protected float maxLoadTime = 30f;
    // 异步加载
    public void LoadAsyncFormAssetBundle(AssetBundle _ab, string _name, Type _type, Action<Object> _callback)
    {
        foreach (AssetbundleLoadInfo info in mQuWaitLoadInfo)
        {
            if (info.assetbundle == _ab && info.name == _name && info.type == _type)
            {
                if (_callback != null)
                    info.callbacks.Add(_callback);
                return;
            }
        }

        foreach (AssetbundleLoadInfo info in mListLoadingInfo)
        {
            if (info.assetbundle == _ab && info.name == _name && info.type == _type)
            {
                if (_callback != null)
                    info.callbacks.Add(_callback);
                return;
            }
        }

        AssetbundleLoadInfo new_info = new AssetbundleLoadInfo();
        new_info.assetbundle = _ab;
        new_info.name = _name;
        new_info.type = _type;
        if (_callback != null)
            new_info.callbacks.Add(_callback);

        mQuWaitLoadInfo.Enqueue(new_info);
    }

    List<AssetbundleLoadInfo> mListRemoveLoadInfo = new List<AssetbundleLoadInfo>();
    /// <summary>
    /// Runs in three phases each frame. First it marks entries that have finished or have run
    /// longer than maxLoadTime. It then runs the callbacks of finished entries, newest registration
    /// first, and removes all marked entries; timed-out ones get no callback. Last, it starts at
    /// most one queued load, and an entry whose bundle is null is dropped without a callback.
    /// </summary>
    void Update()
    {
        //正在加载的顶部
        for (int i = mListLoadingInfo.Count - 1; i >= 0; --i)
        {
            mListLoadingInfo[i].time += Time.deltaTime;
            // AssetBundleRequest derives from AsyncOperation, so isDone can be read through the
            // cast.
            if (((AsyncOperation)mListLoadingInfo[i].request).isDone)
            {
                mListRemoveLoadInfo.Add(mListLoadingInfo[i]);
            }
            else if (mListLoadingInfo[i].time > maxLoadTime)
            {
                mListRemoveLoadInfo.Add(mListLoadingInfo[i]);
            }
        }
        if (mListRemoveLoadInfo.Count > 0)
        {
            for (int i = mListRemoveLoadInfo.Count - 1; i >= 0; --i)
            {
                if (((AsyncOperation)mListRemoveLoadInfo[i].request).isDone)
                {
                    for (int k = mListRemoveLoadInfo[i].callbacks.Count - 1; k >= 0; k--)
                    {
                        if (mListRemoveLoadInfo[i].callbacks[k] != null)
                        {
                            mListRemoveLoadInfo[i].callbacks[k](mListRemoveLoadInfo[i].request.asset);
                        }
                    }
                }

                mListLoadingInfo.Remove(mListRemoveLoadInfo[i]);
            }
            // The scratch list is emptied so that entries removed this frame are not handled again
            // next frame.
            mListRemoveLoadInfo.Clear();
        }
        // One start per frame: with 12 loads already running, queued entries wait until one is
        // removed.
        if (mQuWaitLoadInfo.Count > 0 && mListLoadingInfo.Count < maxLoadNum)
        {
            AssetbundleLoadInfo new_info = mQuWaitLoadInfo.Dequeue();
            if (new_info.assetbundle != null)
            {
                new_info.request = new_info.assetbundle.LoadAsync(new_info.name, new_info.type);
                mListLoadingInfo.Add(new_info);
            }
        }
    }
    #endregion

    #region LOAD

    /// <summary>
    /// Clears the language tables, then loads the built-in notice table and the main language table
    /// from Resources, by the names derived from the current language package.
    /// </summary>
    public void LoadLoaclLanguage()
    {
        ClearLanguage();
        Object resource = Resources.Load("LocalLanguage/" + GameSetting.languagePackage.ToString() + "Notice");
        LoadLanguage<GameNoticeTable, GameNoticeData>(resource, v => v.id);

        resource = Resources.Load("LocalLanguage/" + GameSetting.languagePackage.ToString());

        LoadLanguage<LanguageTable, LanguageData>(resource, v => v.id, v => v.key);
    }
    /// <summary>
    /// Removes every row type, so LoadIntConfig and LoadStringConfig can add each type again
    /// without Add throwing.
    /// </summary>
    public void ClearTable()
    {
        mDicTableData.Clear();
        mDicStringTableData.Clear();
    }

    /// <summary>
    /// Empties the dictionaries for one type but keeps them, which LoadLanguage tolerates and
    /// LoadIntConfig does not.
    /// </summary>
    protected void ClearTable(Type _type)
    {
        Dictionary<int, object> list = null;
        if (mDicTableData.TryGetValue(_type, out list))
        {
            list.Clear();
        }
        Dictionary<string, object> names = null;
        if (mDicStringTableData.TryGetValue(_type, out names))
        {
            names.Clear();
        }
    }

    /// <summary>
    /// Clears the four text types that the language and notice loads fill, so a reload starts
    /// without old rows.
    /// </summary>
    public void ClearLanguage()
    {
        ClearTable(typeof(NoticeData));
        ClearTable(typeof(LanguageData));
        ClearTable(typeof(LoadingTipsData));
        ClearTable(typeof(GameNoticeData));
    }

    /// <summary>
    /// Returns the row with this id, or null when the type was not loaded, the id is absent, or the
    /// row has another type.
    /// </summary>
    public Value GetConfigData<Value>(int _id)
    where Value : class
    {
        Value tempdata = GetTableValue<Value>(mDicTableData, typeof(Value), _id);
        if (tempdata != null)
        {
            return tempdata;
        }
        return null;
    }

    /// <summary>
    /// Returns null when the type was never loaded and an empty list when it has no rows; rows come
    /// in Dictionary order.
    /// </summary>
    public List<Value> GetAllConfigData<Value>()
    where Value : class
    {
        List<Value> tempdata = GetTableValues<Value>(mDicTableData, typeof(Value));
        if (tempdata != null)
        {
            return tempdata;
        }
        return null;
    }

    /// <summary>
    /// Looks up a row in the string store, which holds the string-keyed tables and language rows
    /// keyed by text.
    /// </summary>
    public Value GetStringConfigData<Value>(string _id)
       where Value : class
    {
        return GetStringTableValue<Value>(typeof(Value), _id);
    }

    /// <summary>
    /// Returns an empty list, never null, when the type is not in the string store.
    /// </summary>
    public List<Value> GetAllStringConfigData<Value>()
       where Value : class
    {
        return GetStringTableValues<Value>(typeof(Value));
    }

    #endregion
}
