/*
 * Shared game-wide enums, small structs, interfaces and delegate types with no behaviour of their
 * own. Some enums use explicit numeric values, including gaps and a negative member, and
 * ComBinType and FreeClickType use distinct power-of-two values that can be combined bitwise. The
 * delegates are parameterless getters or predicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values start at 1, so default(AchievementType) is 0, which matches no named member.
/// </summary>
public enum AchievementType
{
    RoleLevel = 1,
    ArenaLevel = 2,
    WakuangSkillLevel = 3,
    FaMuSkillLevel = 4,
    ZhizaoSkillLevel = 5,
}

public enum ActivityPage
{
    day,
    activity,
    item,
    challenge,
}

/// <summary>
/// Declared internal, so it is visible only inside its own assembly, unlike the public enums around
/// it.
/// </summary>
internal enum AnnounceType
{
    system = 1,
    gm = 2,
    player = 3,
}

public enum ArenaAwardType
{
    /// <summary>
    /// none is 0 and is the default value of a fresh ArenaAwardType field.
    /// </summary>
    none,
    jin,
    yin,
    tong,
}

/// <summary>
/// As a struct, ArenaPartner is copied on assignment. Changing a copy's level or star leaves the
/// original unchanged.
/// </summary>
public struct ArenaPartner
{
    public int id;
    public int level;
    public int star;
}

public enum AuctionHousePage
{
    mall,
    store,
    recharge,
}

public enum BandMode
{
    Narrow,
    Wide,
}

public enum BehavType
{
    netplayer,
    npc,
    petstall,
}

public enum BtnColor
{
    green,
    blue,
    red,
    /// <summary>
    /// gray is declared on the same line as yellow and takes the next implicit value, 4.
    /// </summary>
    yellow, gray,
}

public enum BuffType
{
    masterhp = 1,
    mastermp = 2,
    worldlevel = 3,
    hp = 4,
    mp = 5,
    card = 6,
    mastervp = 7,
    pettame = 8,
    /// <summary>
    /// mpitem takes 10, right after hpitem at 9; the values run 1 to 10 with no gaps.
    /// </summary>
    hpitem = 9, mpitem = 10,
}

public enum BuyHangTimeType
{
    exp = 1,
    drop = 2,
}

public enum BuyPage
{
    buy,
    addBuy,
    oneBuy,
    monthBuy,
    all,
}

public enum CDType
{
    normal,
    singleUnit,
}

public delegate bool ChapterMapInFoCanShowEffect();

public enum ChatColorType
{
    SmallChat,
    Chat,
    History,
}

public enum ChooseState
{
    choose,
    notChoose,
}

public delegate bool CollectLiveCanShowEffect();

/// <summary>
/// Each member is a distinct bit, so baotu | yaoshi is 5. The enum lacks [Flags], so ToString on a
/// combined value prints the number, not the member names.
/// </summary>
public enum ComBinType
{
    baotu = 1,
    toushi = 2,
    yaoshi = 4,
}

public enum CombatFightState
{
    contrl,
    aoto,
}

public enum CombatOpType
{
    aoto,
    op,
    choosetarget,
}

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public enum CrPage
{
    challenge,
    award,
    rank,
    localrank,
}

public enum DamageBackState
{
    idle,
    back,
    wait,
    forward,
}

public enum DebugerLayer
{
    Default,
    NetSend,
    NetReceive,
    NetConnect,
    LoadTable,
    PlayerMove,
    Function,
}

public enum DistanceUnit
{
    Pixels,
    Inches,
    Centimeters,
}

public enum EasyBuyOpType
{
    normal,
    kind,
    guildcontribution,
    guildcup,
    crown,
    honor,
    live,
    collect,
    petPoint,
}

/// <summary>
/// Values 7 and 10 have no member. Casting either gives a value that ToString prints as a bare
/// number.
/// </summary>
public enum EasyBuyType
{
    gold = 1,
    mallmoney = 2,
    money = 3,
    vp = 4,
    guildcontribution = 5,
    guildcup = 6,
    honor = 8,
    kind = 9,
    petPoint = 11,
}

public enum EffectPlace
{
    bottom,
    mid,
    top,
}

public enum EffectType
{
    independent,
    attached,
}

public enum EquipTipsOpenType
{
    bag,
    nobtn,
    hasbg,
}

public enum FadeType
{
    FadeIn,
    FadeIning,
    FadeOut,
    FadeOuting,
}

public enum FingerHoverPhase
{
    None,
    Enter,
    Exit,
}

public enum FingerMotionPhase
{
    None,
    Started,
    Updated,
    Ended,
}

/// <summary>
/// Bit values from 1 to 64 with none as 0, so a mask like ui | move equals 5 and is tested with
/// bitwise and.
/// </summary>
public enum FreeClickType
{
    none = 0,
    ui = 1,
    progress = 2,
    move = 4,
    npc = 8,
    petstall = 16,
    netplayer = 32,
    combat = 64,
}

public enum GameNoticeType
{
    /// <summary>
    /// Because none is -1, default(GameNoticeType) is notice (0), not none.
    /// </summary>
    none = -1,
    notice = 0,
    popnotice = 1,
    choose = 2,
    comfirm = 3,
    npctalk = 4,
    announce = 5,
    cancel = 6,
    survival = 7,
}

public enum GestureRecognitionState
{
    Ready = 0,
    Started = 1,
    InProgress = 2,
    Failed = 3,
    Ended = 4,
    /// <summary>
    /// Recognized is an alias for Ended, so both names compare equal at value 4. Enum.ToString on 4
    /// may return either name.
    /// </summary>
    Recognized = Ended,
    FailAndRetry = 5,
}

public enum GestureResetMode
{
    Default,
    NextFrame,
    EndOfTouchSequence,
}

public delegate BagObjectInfo GetBagObjectInfo();

public delegate ChooseState GetChooseState();

public delegate CareerData GetClickCareerData();

public delegate ActivityPage GetCurActivityPageHandle();

public delegate BagWindow.BagOp GetCurBagOpHandle();

public delegate EquipInfo GetCurEquipInfo();

public delegate EquipWindow.SellOp GetCurEquipSellOpHandle();

public delegate PartnerInfo GetCurHandBookPet();

public delegate MallSellOpenType GetCurMallSellOpType();

public delegate PartnerInfo GetCurPartnerInfoHandle();

public delegate LiveSkillInfo GetLiveSkillInfo();

public delegate MailInfo GetMailInfo();

public delegate PartnerInfo GetPartnerInfo();

public delegate LiveSkillInfo GetSkillInfo();

public delegate WinCtrl GetWinCtrl();

public enum GoogleGameMenuType
{
    Login = 1,
    Achievements = 2,
    Leaderboards = 3,
}

public enum GuideType
{
    normalClick,
    shopItemClick,
    BagItemClick,
    combatSelect,
    cancelCombatSelect,
    useFinalSkill,
    aotoSelectClick,
    closeClick,
}

public enum GuildNoticeType
{
    none,
    left,
    right,
}

public enum GuildOperateType
{
    contact,
    sendMessage,
    modifyPurpose,
}

public enum GuildPage
{
    number,
    information,
    activities,
    history,
    guildlist,
}

/// <summary>
/// GetEnumerator returns IEnumerable rather than IEnumerator, so foreach must iterate its result,
/// not the IDataList itself.
/// </summary>
public interface IDataList
{
    void AddDataObj(object _data);
    IEnumerable GetEnumerator();
}

public interface IGameData
{
    void Init();
    void Clear();
}

public interface IGoEvent
{
    void SetArgs(EventArgs _args);
    bool OnCondition();
    bool CanReapet();
    bool RemoveImmediately();
    void OnGo();
}

public interface IMasterUI
{
    void OnOpen();
    void OnRegisterEvent();
    void OnUnRegister();
}

public interface IRetoration
{
    void OnPreRecord();
    void OnRetoration();
}

/// <summary>
/// stop is settable from outside, and Tick is the per-step callback.
/// </summary>
public interface ITimer
{
    bool stop { get; set; }
    void Tick();
}

public interface IUITarget
{
    Vector3 GetUIPosition();
    Vector3 GetFixedUIPosition();
}

public enum IconType
{
    partner,
    item,
    equip1,
    equip2,
    none,
}

public delegate bool IsLocalCrRank();

public enum ItemGetType
{
    mall,
    npc,
    store,
    window,
}

public enum ItemTipsOpenType
{
    bag,
    notbag,
    onlyget,
}

public enum ItemUseType
{
    use = 1,
    soul = 2,
    masterQuality = 3,
    masterMount = 4,
    petIntimacy = 5,
    findNpc = 6,
    strengthenLevel = 7,
    equipWash = 8,
    equipQuality = 9,
    roll = 10,
    partnerAttr = 11,
    partnerAddExp = 12,
    petGrowth = 13,
    petCard = 14,
    treasuremap = 15,
    resign = 16,
    laba = 17,
    makelivewindow = 18,
    petcombin = 19,
    lottery = 20,
}

/// <summary>
/// Values are explicit from 1 to 18, so default(LanguageType) is 0 and matches no language.
/// </summary>
public enum LanguageType
{
    Chinese = 1,
    ChineseTraditional = 2,
    English = 3,
    Korean = 4,
    Thailand = 5,
    Spain = 6,
    Turkey = 7,
    Portugal = 8,
    Indonesia = 9,
    Russia = 10,
    Arabic = 11,
    Vietnamese = 12,
    German = 13,
    French = 14,
    Italian = 15,
    Japanese = 16,
    Dutch = 17,
    Polish = 18,
}

public enum LinkType
{
    shop,
    level,
    tower,
}

public enum LoadProgressType
{
    none,
    configProgress,
    loadProgress,
    languageProgress,
}

public enum MagicStructType
{
    INT,
    LONG,
    STRING,
}

/// <summary>
/// sell is the only member, so every MallSellOpenType value, including the default, is either sell
/// or an unnamed cast.
/// </summary>
public enum MallSellOpenType
{
    sell,
}

public enum MallWndPage
{
    buy,
    sell,
    show,
}

public enum MasterMenuType
{
    team,
    social,
    guild,
    function,
    bag,
    rank,
}

public enum NetworkType
{
    ConnectSucceed,
    ConnectFail,
    DisConnect,
    Initiative,
    Kick,
}

public enum OperateFrom
{
    townPlayer,
    chat,
    firend,
    other,
    guildJoinList,
}

public struct ParticleCacheObj
{
    public int effectID;
    public ParticleCtrl particleCtrl;
}

public enum PetGetType
{
    none,
    costGet,
    activityGet,
    petpk,
}

public enum PetShopOpType
{
    sell,
}
