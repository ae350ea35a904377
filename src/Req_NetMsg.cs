/*
 * Client-to-server request messages. Each class derives from CSNetMsgBaseReq, calls SetTag with a
 * fixed command name in its constructor, and overrides Serialize to build one text line: GetTag()
 * followed by its fields, each preceded by a single space, in the order Serialize writes them.
 * That order can differ from the order the fields are declared in. Serialize reads the fields when
 * it is called, so callers construct the object, assign the public fields, and only then
 * serialize; anything left unset goes out as its default, mostly 0, "" or "0". Nothing here
 * parses, checks ranges or sends. String fields are inserted verbatim, so a space inside one adds
 * extra tokens to the line.
 */
using Message;

/// <summary>
/// One numeric argument after the tag. An id of 10025 produces the tag followed by " 10025". Left
/// unset, the line still carries a literal 0 token, so the token count never changes.
/// </summary>
public class FriendDelReq:CSNetMsgBaseReq
{
	public long id=0;

	public FriendDelReq()
	{
		SetTag("cFriendDel");
	}

	public override string Serialize()
	{
		return GetTag() +" "+ id;
	}
}

/// <summary>
/// Two tokens follow the tag, id first and then type. type goes out as a raw integer, and nothing
/// in this class rejects values other than the two the field comment lists.
/// </summary>
public class FriendBlackReq:CSNetMsgBaseReq
{
	public long id=0;		//玩家ID
	public int type=0;		//0:拉黑  1:拉白

	public FriendBlackReq()
	{
		SetTag("cFriendBlack");
	}

	public override string Serialize()
	{
		return GetTag() +" "+ id +" "+ type;
	}
}

public class ViewPlayerReq:CSNetMsgBaseReq
{
	public long id=0;

	public ViewPlayerReq()
	{
		SetTag("cViewPlayer");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

/// <summary>
/// Same wire shape as ViewPlayerReq, the tag plus one long id, so the two requests differ only in
/// the tag set in the constructor.
/// </summary>
public class BriefViewPlayerReq:CSNetMsgBaseReq
{
	public long id=0;

	public BriefViewPlayerReq()
	{
		SetTag("cBriefViewPlayer");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

/// <summary>
/// Three numeric fields are sent positionally as id, type, operateFromtype.
/// </summary>
public class PlayerQueryReq:CSNetMsgBaseReq
{
	public long id=0;
	public int type=0;
	public int operateFromtype=0;

	public PlayerQueryReq()
	{
		SetTag("cPlayerQuery");
	}

	public override string Serialize()
	{
		// With id 42, type 1 and operateFromtype 3, the result is the tag followed by " 42 1 3". A
		// reader splitting on spaces therefore sees four tokens.
		return GetTag() +" "+ id +" "+ type +" "+ operateFromtype;
	}
}

public class WatchMatchReq:CSNetMsgBaseReq
{
	public int type=0;
	public long combatid=0;

	public WatchMatchReq()
	{
		SetTag("cWatchMatch");
	}

	/// <summary>
	/// type is written before combatid, so token 1 is the int type and token 2 is the long combat
	/// id.
	/// </summary>
	public override string Serialize()
	{
		return GetTag() +" "+ type +" "+ combatid;
	}
}

/// <summary>
/// Carries no parameters. Serialize returns the tag alone with no trailing space, unlike the
/// classes whose string field may be empty.
/// </summary>
public class FriendRecommendReq:CSNetMsgBaseReq
{
	public FriendRecommendReq()
	{
		SetTag("cFriendRecommend");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class ChallengeReq:CSNetMsgBaseReq
{
	public long id=0;

	public ChallengeReq()
	{
		SetTag("cChallenge");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

/// <summary>
/// Mirrors ChallengeReq exactly, the tag and one long id. Only the tag distinguishes the cancel
/// from the challenge.
/// </summary>
public class ChallengeCancelReq:CSNetMsgBaseReq
{
	public long id=0;

	public ChallengeCancelReq()
	{
		SetTag("cChallengeCancel");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

/// <summary>
/// The largest request in this file: nine numeric tokens and then the free text.
/// </summary>
public class ChatReq:CSNetMsgBaseReq
{
	public int channel=0;
	public long id=0;
	public long teamid=0;
	public int talktype=0;
	public int time=0;
	/// <summary>
	/// Declared before language, guildId, multiteamLevelId and isFastChat, but written last by
	/// Serialize. Because of that, the nine numeric tokens keep their positions whatever spaces the
	/// text contains.
	/// </summary>
	public string info="";
    public int language = 0;
	public long guildId = 0;
    public int multiteamLevelId = 0;
    public int isFastChat = 0;
	public ChatReq()
	{
		SetTag("cChat");
	}

	public override string Serialize()
	{
		// Example: channel 1, id 7, teamid 0, talktype 0, time 0, language 2, guildId 0,
		// multiteamLevelId 0, isFastChat 0 and info "hi there" give the tag followed by " 1 7 0 0
		// 0 2 0 0 0 hi there". An empty info leaves a trailing space after the last 0.
		return GetTag() +" "+ channel +" "+ id +" "+ teamid +" "+ talktype +" "+ time +" "+ language +" "+ guildId +" "+ multiteamLevelId + " "+ isFastChat + " " + info;
	}
}

public class MailQueryReq:CSNetMsgBaseReq
{
	public MailQueryReq()
	{
		SetTag("cMailQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Two tokens: the operation code, then the mail id. The order here is type before id, the reverse
/// of FriendBlackReq.
/// </summary>
public class MailOperateReq:CSNetMsgBaseReq
{
	/// <summary>
	/// A MailOperate value: 0 read, 1 attachment to the bag, 2 delete (MsgManager.SendMailOperateReq).
	/// </summary>
	public int type = 0;
	public long id = 0;         //MailigmID

	public MailOperateReq()
	{
		SetTag("cMailOperate");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type+" "+id;
	}
}

/// <summary>
/// Takes the same codes as MailOperateReq.type, but no id follows. The line therefore has exactly
/// two tokens: the tag and the code.
/// </summary>
public class MailQuickOperateReq:CSNetMsgBaseReq
{
	/// <summary>
	/// A MailOperate value, as MailOperateReq.type: 0 read, 1 take the attachments, 2 delete.
	/// </summary>
	public int type=0;

	public MailQuickOperateReq()
	{
		SetTag("cMailQuickOperate");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

public class QueryFastestReq:CSNetMsgBaseReq 
{
	/// <summary>
	/// Has no initializer. As an int field it starts at 0, and 0 is what goes on the line if the
	/// caller never assigns it.
	/// </summary>
	public int configid;

	public QueryFastestReq()
	{
		SetTag("cQueryFastest");
	}

	public override string Serialize()
	{
		return GetTag()+" "+configid;
	}
}

public class ResetTowerReq:CSNetMsgBaseReq 
{
	public int type=0; //	1=清空队伍 

	public ResetTowerReq()
	{
		SetTag("cResetTower");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

/// <summary>
/// The tag is cTeamVoteConfirm rather than anything derived from the class name. Only that tag and
/// the type integer reach the wire.
/// </summary>
public class ConfirmEnterTowerReq:CSNetMsgBaseReq 
{
	public int type=0;

	public ConfirmEnterTowerReq()
	{
		SetTag("cTeamVoteConfirm");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

/// <summary>
/// Tag-only request whose tag, cTeamVoteQuit, pairs with the cTeamVoteConfirm sent by
/// ConfirmEnterTowerReq.
/// </summary>
public class QuitTowerVoteReq:CSNetMsgBaseReq 
{
	public QuitTowerVoteReq()
	{
		SetTag("cTeamVoteQuit");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class QuitTowerReq:CSNetMsgBaseReq 
{
	public QuitTowerReq()
	{
		SetTag("cQuitTower");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class EquipReplaceReq:CSNetMsgBaseReq 
{
	public long equipid=0; 	//替换的哪个装备'

	public EquipReplaceReq()
	{
		SetTag("cEquipReplace");
	}

	public override string Serialize()
	{
		return GetTag()+" "+equipid;
	}
}

/// <summary>
/// Sends type before equipid, so with type 1 and equipid 5001 the line ends " 1 5001".
/// </summary>
public class EquipResolveReq:CSNetMsgBaseReq 
{
	public int type=0;			//0背包 1装备栏
	public long equipid=0;

	public EquipResolveReq()
	{
		SetTag("cEquipResolve");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type+" "+equipid;
	}
}


/// <summary>
/// The equipment id comes first, then the protection flag. equipid 5001 with useProtect 1
/// serializes as the tag followed by " 5001 1".
/// </summary>
public class EquipUpReq:CSNetMsgBaseReq 
{
	public long equipid=0;
	public int useProtect=0;//0不使用保护，1保护要扣钱

	public EquipUpReq()
	{
		SetTag("cEquipUp");
	}

	public override string Serialize()
	{
		return GetTag()+" "+equipid+" "+useProtect;
	}
}

/// <summary>
/// The two ids inside info are joined by a hyphen rather than a space, so info stays a single token
/// after equipid. For example, equipid 88 and info "3-7" give " 88 3-7".
/// </summary>
public class TreasureUpReq : CSNetMsgBaseReq
{
    public long equipid=0;
	public string info = "";	//强化配置表id-贝壳量配置表id

    public TreasureUpReq()
	{
		SetTag("cTreasureUp");
	}

	public override string Serialize()
	{
		return GetTag()+" "+equipid +" "+info;
	}
}

public class TowerSelectReq:CSNetMsgBaseReq 
{
	public int type=0; //	通天塔等级  1-10层 2-20层 3-30层

	public TowerSelectReq()
	{
		SetTag("cTowerSelect");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

/// <summary>
/// Two positional ints, type then subtype. subtype is sent even when the caller leaves it at 0.
/// </summary>
public class RankReq:CSNetMsgBaseReq 
{
	public int type=0;			//1玩家 2宠物 3帮派 5附近玩家排行
	public int subtype=0;		//展示方式
	public RankReq()
	{
		SetTag("cRank");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type+" "+ subtype;
	}
}

public class QueryTowerFirstReq:CSNetMsgBaseReq 
{
	public int type=0; 

	public QueryTowerFirstReq()
	{
		SetTag("cQueryTowerFirst");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

public class ActivityQueryReq:CSNetMsgBaseReq
{
	public ActivityQueryReq()
	{
		SetTag("cActivityQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The tag is cFindExp, shorter than the class name. dayIdx precedes percentType, so day 2 with
/// percent type 1 gives " 2 1".
/// </summary>
public class ActivityFindExpReq:CSNetMsgBaseReq
{
	public int dayIdx = 0;		//哪一天
    public int percentType = 0; //消耗类型

	public ActivityFindExpReq()
	{
		SetTag("cFindExp");
	}

	public override string Serialize()
	{
		return GetTag() + " " + dayIdx + " " + percentType;
	}
}

public class ArenaQueryReq:CSNetMsgBaseReq 
{
	public ArenaQueryReq()
	{
		SetTag("cArenaQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class ArenaRefreshReq:CSNetMsgBaseReq 
{
	public ArenaRefreshReq()
	{
		SetTag("cArenaRefresh");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Tag-only request. No count or price goes on the line, so this class cannot carry the number of
/// purchases.
/// </summary>
public class ArenaBuyCountReq:CSNetMsgBaseReq 
{
	public ArenaBuyCountReq()
	{
		SetTag("cArenaBuyCount");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class StoreQueryReq:CSNetMsgBaseReq 
{
	public StoreQueryReq()
	{
		SetTag("cStoreQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// sceneid follows id. A robot fight in scene 3, with id left at 0, serializes as the tag followed
/// by " 0 3".
/// </summary>
public class ArenaChallengeReq:CSNetMsgBaseReq 
{
	public long id=0;			//0打机器人
	public int sceneid=0;

	public ArenaChallengeReq()
	{
		SetTag("cArenaChallenge");
	}

	public override string Serialize()
	{
		return GetTag() +" "+ id +" "+ sceneid;
	}
}

public class ArenaHistoryQueryReq:CSNetMsgBaseReq 
{
	public ArenaHistoryQueryReq()
	{
		SetTag("cArenaHistoryQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// A single int index after the tag, for example " 2" for idx 2. Nothing here bounds the index.
/// </summary>
public class ArenaAwardBoxReq:CSNetMsgBaseReq 
{
	public int idx=0;

	public ArenaAwardBoxReq()
	{
		SetTag("cArenaAwardBox");
	}

	public override string Serialize()
	{
		return GetTag()+" "+idx;
	}
}

/// <summary>
/// Tag-only request whose tag, cSign2, carries a numeric suffix like the class name.
/// </summary>
public class SignReq2 : CSNetMsgBaseReq
{
	public SignReq2()
	{
		SetTag("cSign2");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class CombatSyncReq:CSNetMsgBaseReq
{
	/// <summary>
	/// Has no initializer, so it starts as null. C# string concatenation treats null as empty, so
	/// an unset value yields the tag and a trailing space.
	/// </summary>
	public string playerinfo;
	public CombatSyncReq()
	{
		SetTag("cCombatSync");
	}

	public override string Serialize()
	{
		return GetTag()+" "+playerinfo;
	}
}

public class PlayCombatVedioReq : CSNetMsgBaseReq
{
	/// <summary>
	/// The long id is the only parameter, written in decimal after the tag.
	/// </summary>
	public long replayID=0;
	public PlayCombatVedioReq()
    {
        SetTag("cPlayCombatVedio");
    }

	public override string Serialize()
	{
		return GetTag()+" "+ replayID;
	}
}

public class TeamHangEnterReq : CSNetMsgBaseReq
{
	public int config=0;	//1:自动组队 2：只和自动组队的人匹配， 3：只和附近玩家匹配

	public TeamHangEnterReq()
	{
		SetTag("cTeamHangEnter");
	}

	public override string Serialize()
	{
		return GetTag() + " " + config;
	}
}


/// <summary>
/// type and teamtype come first, and the string comes last.
/// </summary>
public class NearPlayerListReq : CSNetMsgBaseReq
{
	public int type=0;	//0获取附近玩家，1获取附近队伍
	public int teamtype=0; //1副本，2匹配
	/// <summary>
	/// Ranges inside the string use hyphens and semicolons, not spaces, so the whole value is one
	/// token. type 1, teamtype 2 and teamlevel "1-20" give " 1 2 1-20".
	/// </summary>
	public string teamlevel=""; //1-1;1-20;100-100
	public NearPlayerListReq()
	{
		SetTag("cNearPlayerList");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type+" "+teamtype+" "+teamlevel;
	}
}

public class TeamApplyJoinReq : CSNetMsgBaseReq
{
	public long playerid=0;
	public int state=0; //0离服 1在线
	public TeamApplyJoinReq()
	{
		SetTag("cTeamApplyJoin");
	}

	public override string Serialize()
	{
		// playerid precedes the online-state flag. For example, player 9001 online gives " 9001
		// 1".
		return GetTag()+" "+playerid+" "+state;
	}
}


/// <summary>
/// Four fields are sent in the order playerid, tasktype, levelstr, state.
/// </summary>
public class TeamInviteJoinReq : CSNetMsgBaseReq
{
	public long playerid = 0;
	public int tasktype = 0;
	/// <summary>
	/// This string sits between tasktype and state rather than at the end. An empty levelstr leaves
	/// two adjacent spaces there, and any space inside it shifts state to a later token.
	/// </summary>
	public string levelstr = "";
	public int state = 0;
    public TeamInviteJoinReq()
	{
		SetTag("cTeamInviteJoin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + playerid + " " + tasktype + " " + levelstr + " " + state;
	}
}

public class TeamChargeLeadReq : CSNetMsgBaseReq
{
	public long id=0;		//玩家Id当0时是解散队伍
	public TeamChargeLeadReq()
	{
		SetTag("cTeamChargeLead");
	}

	public override string Serialize()
	{
		return GetTag()+" "+id;
	}
}

/// <summary>
/// Two string fields follow the numeric ones: levelstr, then teamTarget.
/// </summary>
public class TeamInviteReq : CSNetMsgBaseReq
{
	public long id=0;
	public int tasktype = 0;
	public string levelstr = "";
	public string teamTarget = "";
	public TeamInviteReq()
	{
		SetTag("cTeamInvite");
	}

	public override string Serialize()
	{
		// With both strings empty, the line ends with the tasktype followed by two spaces. With
		// levelstr "1-20" and teamTarget "5", it ends " 1-20 5".
		return GetTag()+" "+id + " " + tasktype + " " + levelstr + " " + teamTarget;
	}
}

/// <summary>
/// Tag-only request. No on/off value is sent, so the line carries no setting.
/// </summary>
public class TeamSetEnableReq :CSNetMsgBaseReq
{
	public TeamSetEnableReq()
	{
		SetTag("cTeamSetEnable");
	}
	
	public override string Serialize()
	{
		return GetTag ();
	}
}

public class TeamHangCountReq : CSNetMsgBaseReq
{
	public int type = 0;
	public TeamHangCountReq()
	{
		SetTag("cTeamHangCount");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

/// <summary>
/// The id here is a long mapid, whereas MapLineReq, next, sends an int type.
/// </summary>
public class MapCutLineReq : CSNetMsgBaseReq
{
	public long mapid = 0;

	public MapCutLineReq()
	{
		SetTag("cMapCutLine");
	}

	public override string Serialize()
	{
		return GetTag()+" " + mapid;
	}
}
public class MapLineReq : CSNetMsgBaseReq
{
	public int type=0;

	public MapLineReq()
	{
		SetTag("cMapLine");
	}

	public override string Serialize()
	{
		return GetTag()+" " + type;
	}
}

public class TeamHangPvpReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Has no initializer; as a long it starts at 0 and is sent as 0 if left unset.
	/// </summary>
	public long id;			//被pk的玩家id
	public int levelid=0; //1.帮贡 2.大混战 3.攻城

	public TeamHangPvpReq()
	{
		SetTag("cTeamHangPvp");
	}

	public override string Serialize()
	{
		// The target id goes first and the level code second, e.g. " 9001 2".
		return GetTag()+" "+id+" "+levelid;
	}
}

public class PvpDieBackReq : CSNetMsgBaseReq
{
	public PvpDieBackReq()
	{
		SetTag("cPvpDieBack");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class BreakNpcReq : CSNetMsgBaseReq
{
	public BreakNpcReq()
	{
		SetTag("cBreakNpc");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class WorldBossEnterReq : CSNetMsgBaseReq
{
	public WorldBossEnterReq()
	{
		SetTag("cWorldBossEnter");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// One long guild id after the tag, sent as 0 when the caller leaves it unset.
/// </summary>
public class UseItemOpenBoxReq : CSNetMsgBaseReq
{
    public long guildid = 0;
    public UseItemOpenBoxReq()
    {
        SetTag("cUseItemOpenBox");
    }

    public override string Serialize()
    {
        return GetTag() + " " + guildid;
    }
}

public class WorldBossUserDataReq : CSNetMsgBaseReq
{
	public WorldBossUserDataReq()
	{
		SetTag("cWorldBossUserData");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class WorldBossAwardQueryReq : CSNetMsgBaseReq
{
	public WorldBossAwardQueryReq()
	{
		SetTag("cWorldBossAwardQuery");
	}

	public override string Serialize()
	{
		// Appends a constant " 1" after the tag. Every query therefore sends the same argument,
		// and no field can change it.
		return GetTag() + " 1";
	}
}

//领取奖励
public class WorldBossAwardGetReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Tag-only request. Its only wire difference from WorldBossAwardQueryReq is the tag and the
	/// missing constant argument.
	/// </summary>
	public WorldBossAwardGetReq()
	{
		SetTag("cWorldBossAwardGet");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class LiveSkillResetReq : CSNetMsgBaseReq
{
	public int type = 0;

	public LiveSkillResetReq()
	{
		SetTag("cLiveSkillReset");
	}

	public override string Serialize()
	{
		return GetTag()+" "+ type;
	}
}

/// <summary>
/// The tag is cLiveSkillStage rather than a name built from the class name.
/// </summary>
public class LiveSkillBreakUpReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Has no initializer, so it defaults to 0 until set.
	/// </summary>
	public int liveskillid;

	public LiveSkillBreakUpReq()
	{
		SetTag("cLiveSkillStage");
	}

	public override string Serialize()
	{
		return GetTag()+" "+liveskillid;
	}
}

public class LiveSkillUpReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Has no initializer, so it is 0 unless assigned before Serialize runs.
	/// </summary>
	public int type;

	public LiveSkillUpReq()
	{
		SetTag("cLiveSkillUp");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}



public class WorldFirstEnterMapReq : CSNetMsgBaseReq
{
	public WorldFirstEnterMapReq()
	{
		SetTag("cWorldFirstEnterMap");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}


public class WorldFirstReq : CSNetMsgBaseReq
{
	public int type=0; //1世界第一查询 2世界第一挑战

	public WorldFirstReq()
	{
		SetTag("cWorldFirst");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}


/// <summary>
/// type first, then pos. A bet at pos 2 on type 1 gives " 1 2".
/// </summary>
public class WorldFirstBetReq : CSNetMsgBaseReq
{
	public int type = 0; //1神 2魔 3人
	public int pos = 0; //位置

	public WorldFirstBetReq()
	{
		SetTag("cWorldFirstBet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type + " " + pos;
	}
}

/// <summary>
/// Four tokens follow the tag: type, pos, id, configid.
/// </summary>
public class WorldFirstBetChooseReq:CSNetMsgBaseReq
{
    public int type=0;//1神 2魔 3人
    public int pos=0;//位置
    public long id=0;//角色ID
    public int configid = 0; //宠物历史档案ID

    public WorldFirstBetChooseReq()
    {
        SetTag("cWorldFirstBetChoose");
    }

	public override string Serialize()
	{
		// type 2, pos 1, id 9001 and configid 33 give the tag followed by " 2 1 9001 33". id is
		// the only long field.
		return GetTag()+" "+type+" "+pos+" "+id+" "+configid;
	}
}


public class WorldFirstChallengeReq : CSNetMsgBaseReq
{
	public long id=0; //对方id
	public WorldFirstChallengeReq()
	{
		SetTag("cWorldFirstChallenge");
	}

	public override string Serialize()
	{
		return GetTag()+" "+id;
	}
}

//新手指导
public class GuideReq:CSNetMsgBaseReq
{
	/// <summary>
	/// Has no initializer, so it is 0 until set.
	/// </summary>
	public int configid;//系统ID

	public GuideReq()
	{
		SetTag("cGuide");
	}

	public override string Serialize()
	{
		return GetTag()+" "+configid;
	}
	
}


//任务系统相关

//npc提交任务
public class SubmitTaskReq : CSNetMsgBaseReq
{
	/// <summary>
	/// A long id, while itemtype and itemid are ints. Each is written as a decimal integer.
	/// </summary>
	public long npcid=0;
	public int itemtype=0;
	public int itemid=0;
	public long id=0;
	public SubmitTaskReq()
	{
		SetTag("cSubmitTask");
	}

	public override string Serialize()
	{
		// The order is npcid, itemtype, itemid, id. For example, npc 501 with itemtype 1, itemid
		// 2001 and id 0 gives " 501 1 2001 0".
		return GetTag()+" "+npcid + " " + itemtype + " " + itemid + " " + id;
	}
}

//玩家查询任务进度
public class TaskProgressReq : CSNetMsgBaseReq
{
	/// <summary>
	/// One int follows the tag, starting at 0 if the caller never sets it.
	/// </summary>
	public int progressid = 0;
	public TaskProgressReq()
	{
		SetTag("cTaskProgress");
	}

	public override string Serialize()
	{
		return GetTag() +" "+ progressid;
	}
}

//查询领取额外奖励
public class TaskAwardReq : CSNetMsgBaseReq
{
	public int type=0;//1 活跃奖励领取 2邮箱领取
	/// <summary>
	/// An int here, unlike the long ids of most other requests. It is written after type, so " 1 3"
	/// means type 1, id 3.
	/// </summary>
	public int id=0;
	public TaskAwardReq()
	{
		SetTag("cTaskAward");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type+ " "+id;
	}
}

public class TaskTriggerNpcReq : CSNetMsgBaseReq
{
    /// <summary>
    /// An int here, whereas SubmitTaskReq and TriggerNpcReq use a long npcid. Both print as plain
    /// decimals, so the same value produces the same text.
    /// </summary>
    public int npcid = 0;
    public TaskTriggerNpcReq()
    {
        SetTag("cTaskTriggerNpc");
    }

    public override string Serialize()
    {
        return GetTag() + " " + npcid ;
    }
}

public class NewPlayerGiftAwardReq: CSNetMsgBaseReq
{
    public int giftid=0;
    public NewPlayerGiftAwardReq()
    {
        SetTag("cNewPlayerGiftAward");
    }

    public override string Serialize()
    {
        return GetTag() + " " + giftid;
    }
}

/// <summary>
/// Same shape as NewPlayerGiftAwardReq, one int gift id after the tag. Only the tag differs.
/// </summary>
public class LevelGiftAwardReq:CSNetMsgBaseReq
{
	public int giftid=0;	//礼包Id
	public LevelGiftAwardReq()
	{
		SetTag("cLevelGiftAward");
	}

	public override string Serialize()
	{
		return GetTag()+" "+giftid;
	}

}

public class OnlineGiftAwardReq:CSNetMsgBaseReq
{
	public OnlineGiftAwardReq()
	{
		SetTag("cOnlineGiftAward");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Tag-only request whose tag, cCombatValueMatch, shares no words with the class name.
/// </summary>
public class StartFightMatch : CSNetMsgBaseReq
{
	public StartFightMatch()
	{
		SetTag("cCombatValueMatch");
	}

	public override string Serialize()
	{
		return GetTag();
	}

}

/// <summary>
/// Four positional tokens follow the tag: id, type, price, num.
/// </summary>
public class MallSaleReq : CSNetMsgBaseReq
{
	public long id=0;
	public int type=0;			//0：取消  1：上架
	public int price=0;
	public int num=0;			

	public MallSaleReq()
	{
		SetTag("cMallSale");
	}

	public override string Serialize()
	{
		// Listing item 70001 for 500 with quantity 3 gives " 70001 1 500 3". With type 0, the
		// price and num tokens are still sent.
		return GetTag()+" "+id +" "+ type +" "+price +" "+num;
	}
}


public class MallModifyPriceReq : CSNetMsgBaseReq
{
	public long id=0;   /// item id
	public int price=0;   /// 目前唯一可能修改的项
	public int num=0;     /// for stack item

	public MallModifyPriceReq()
	{
		SetTag("cMallModifyPrice");
	}

	public override string Serialize()
	{
		// Three tokens, id, price and num. Unlike MallSaleReq, there is no type token between id
		// and price.
		return GetTag()+" "+id+" "+price+" "+num;
	}
}


public class MallSelfReq : CSNetMsgBaseReq
{
	public MallSelfReq()
	{
		SetTag("cMallSelf");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Six positional values: page id, sub type, page index, sort type, research and show.
/// </summary>
public class MallQueryReq : CSNetMsgBaseReq
{
	public int mallPageID = 0;
	public int mallPageSubType = 0;
	public long pageIndex=0;
	public int sortType=0;
	public int research=0;		//0第一次   1重查 2翻页
	public int show=0;			//0替换 1展示

	public MallQueryReq()
	{
		SetTag("cMallQuery");
	}

	public override string Serialize()
	{
		// pageIndex is a long; the rest are ints. mallPageID 4, sub type 0, page 2, sort 1,
		// research 2 and show 0 give " 4 0 2 1 2 0".
		return GetTag()+" "+mallPageID+" "+mallPageSubType+" "+pageIndex+" "+sortType+" "+research+" "+show;
	}
}

public class TipsQueryReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Four tokens follow the tag: queryType, then queryParam (long), itemType, and itemId (long).
	/// </summary>
	public int queryType = 0;//0商城游学所 1装备 2宝石合成 3宠物融合
	public long queryParam = 0;
	public int itemType = 0;
	public long itemId = 0;
	public TipsQueryReq()
	{
		SetTag("cTipsQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + queryType + " "+queryParam + " " + itemType + " " + itemId;
	}
}


public class MallSameReq : CSNetMsgBaseReq
{
	public int pageID=0;
	public int type=0;
	public int config=0;

	public MallSameReq()
	{
		SetTag("cMallSame");
	}

	public override string Serialize()
	{
		// pageID, type and config are sent as three ints, in that order.
		return GetTag()+" "+pageID+" "+type+" "+config;
	}
}


/* 检查是否有足够的钱，是否有足够的背包格子
   唯一的限制是，背包里已经有的同类物品算作一个空格子。
   返回该食物的唯一mallid，用于下次购买。
*/
public class MallBuyReq : CSNetMsgBaseReq
{
	public long mallid=0;
	public int count=0;
    public int price = 0; // 服务器用于校验的单价

	public MallBuyReq()
	{
		SetTag("cMallBuy");
	}

	/// <summary>
	/// mallid 700123, count 5 and price 20 give the tag followed by " 700123 5 20". The price goes
	/// out exactly as set, so the caller supplies the value the server compares against.
	/// </summary>
	public override string Serialize()
	{
		return GetTag()+" "+mallid+ " "+count+ " "+price;
	}
}

/**
 * 从交易行取回物品
 */
public class MallGetReq : CSNetMsgBaseReq
{
	/// <summary>
	/// One long id after the tag, the only parameter of this request.
	/// </summary>
	public long mallid = 0;

	public MallGetReq()
	{
		SetTag("cMallGet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + mallid;
	}
}



public class PetShopSaleReq : CSNetMsgBaseReq
{
	public long petid=0;
	public int price=0;			//单位：贝壳量

	public PetShopSaleReq()
	{
		SetTag("cPetShopSale");
	}

	public override string Serialize()
	{
		// petid comes before price. Pet 3001 for 800 gives " 3001 800".
		return GetTag()+" "+petid+" "+price;
	}
}


public class PetShopQueryReq : CSNetMsgBaseReq
{
	public int petconfigid =0;
	public int page = 0;
	public PetShopQueryReq()
	{
		SetTag("cPetShopQuery");
	}

	/// <summary>
	/// The config id comes first, then the page. page starts at 0.
	/// </summary>
	public override string Serialize()
	{
		return GetTag()+" "+petconfigid + " "+page;
	}
}


/// <summary>
/// One long id after the tag. PetShopGetReq, below, uses the same shape under a different tag.
/// </summary>
public class PetShopBuyReq : CSNetMsgBaseReq
{
	public long petShopID=0;

	public PetShopBuyReq()
	{
		SetTag("cPetShopBuy");
	}

	public override string Serialize()
	{
		return GetTag()+" "+petShopID;
	}
}

public class PetShopGetReq : CSNetMsgBaseReq
{
	public long petShopID = 0;

	public PetShopGetReq()
	{
		SetTag("cPetShopGet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petShopID;
	}
}

/// <summary>
/// Tag-only request; the serialized line is the tag alone.
/// </summary>
public class EatVpToS : CSNetMsgBaseReq
{
	int healthvaule=0;
	public EatVpToS()
	{
		SetTag("cEatVp");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}



public class TitleUseReq : CSNetMsgBaseReq
{
	public int titleid=0;
	public int type=0; //0 take the title off, 1 put it on (TitleWindow)

	public TitleUseReq()
	{
		SetTag("cTitleUse");
	}

	public override string Serialize()
	{
		// The title id comes first, then the on/off flag. Title 12 put on gives " 12 1".
		return GetTag()+" "+titleid + " "+type;
	}
}

public class TitleQueryReq : CSNetMsgBaseReq
{
	public int titleid = 0;

	public TitleQueryReq()
	{
		SetTag("cTitleQuery");
	}

	public override string Serialize()
	{
		return GetTag()+" " + titleid ;
	}
}


public class BuyPetPlaceReq : CSNetMsgBaseReq
{
	public BuyPetPlaceReq()
	{
		SetTag("cBuyPetPlace");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The tag is cPetAddGrowPoint, not built from the class name. Six values follow: the long id and
/// five signed ints.
/// </summary>
public class MasterAddGrowPointReq : CSNetMsgBaseReq
{
	public long id=0;                        //宠物
	public int tili=0;		// +-
	public int liliang=0;	// +-
	public int lingqiao=0;	// +-
	public int sudu=0;		// +-
	public int jingshen=0;	// +-
	public MasterAddGrowPointReq()
	{
		SetTag("cPetAddGrowPoint");
	}

	public override string Serialize()
	{
		// Negative values print with a minus sign. id 12, tili 2, liliang -1, and zeros elsewhere
		// give " 12 2 -1 0 0 0".
		return GetTag()+" "+id +" "+tili+" "+liliang+" "+lingqiao+" "+sudu+" "+jingshen;
	}
}



public class SkillUpReq : CSNetMsgBaseReq
{
	public long skillid=0;
	public int uplevel=0; 	// > 0 learn  < 0 resetto
	public SkillUpReq()
	{
		SetTag("cSkillUp");
	}

	public override string Serialize()
	{
		// skillid 1001 with uplevel -2 gives " 1001 -2". The sign of uplevel is the only thing
		// that separates the two cases on the wire.
		return GetTag()+" "+skillid+" "+uplevel;
	}
}

public class SkillDelReq : CSNetMsgBaseReq
{
	public long skillid=0;
	public SkillDelReq()
	{
		SetTag("cSkillDel");
	}

	public override string Serialize()
	{
		return GetTag()+" "+skillid;
	}
}

public class PetBuySoulPlaceReq : CSNetMsgBaseReq
{
	public long petid=0;
	public PetBuySoulPlaceReq()
	{
		SetTag("cPetBuySoulPlace");
	}

	public override string Serialize()
	{
		return GetTag()+" "+petid;
	}
}


public class SkillLockReq : CSNetMsgBaseReq
{
	public long skillid=0;

	public SkillLockReq()
	{
		SetTag("cSkillLock");
	}

	public override string Serialize()
	{
		return GetTag()+" "+skillid;
	}
}

/// <summary>
/// The long pet id comes first, then an int skill id. This is the reverse of SkillUseReq, where
/// every id is a long.
/// </summary>
public class SkillSoulLearnReq : CSNetMsgBaseReq
{
	public long petid=0;
	public int skillid=0;

	public SkillSoulLearnReq()
	{
		SetTag("cSkillSoulLearn");
	}

	public override string Serialize()
	{
		return GetTag()+" "+petid+" "+skillid;
	}
}


public class LiveSkillCareerReq : CSNetMsgBaseReq
{
	public int skilltype=0;
	public int career=0;
	public int optype=0; //0冻结 1消耗

	public LiveSkillCareerReq()
	{
		SetTag("cLiveSkillCareer");
	}

	public override string Serialize()
	{
		// Three ints in the order skilltype, career, optype. Skill type 2, career 5, optype 1 give
		// " 2 5 1".
		return GetTag()+" "+skilltype+" "+career+" "+optype;
	}
}



public class LiveSkillDelReq : CSNetMsgBaseReq
{
	public int configid=0;
	public LiveSkillDelReq()
	{
		SetTag("cLiveSkillDel");
	}

	public override string Serialize()
	{
		return GetTag()+" "+configid;
	}
}

/// <summary>
/// Same shape as LiveSkillDelReq, one int config id. Only the tag differs.
/// </summary>
public class LiveSkillLearnReq : CSNetMsgBaseReq
{
	public int configid=0;
	public LiveSkillLearnReq()
	{
		SetTag("cLiveSkillLearn");
	}

	public override string Serialize()
	{
		return GetTag()+" "+configid;
	}
}

public class LiveSkillSpeedReq : CSNetMsgBaseReq
{
	public LiveSkillSpeedReq()
	{
		SetTag("cLiveSkillSpeed");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class LiveSkillCaijiReq : CSNetMsgBaseReq
{
	public int type=0;   //1,2,3
	public int skilllv=0;//已有 采集技能 等级
	public int matpos=0;
    public LiveSkillCaijiReq()
	{
		SetTag("cLiveSkillCaiji");
	}

	public override string Serialize()
	{
		// The values go out in the order type, skilllv, matpos. For example, type 2 at skill level
		// 15 with matpos 3 gives " 2 15 3".
		return GetTag()+" "+type + " "+ skilllv + " " + matpos;
	}
}


public class LiveSkillHarvestReq : CSNetMsgBaseReq
{
	public int place = 0;
	public LiveSkillHarvestReq()
	{
		SetTag("cLiveSkillHarvest");
	}

	public override string Serialize()
	{
		// One int place after the tag, 0 when unset.
		return GetTag()+" "+place;
	}
}

public class LiveSkillTreatReq : CSNetMsgBaseReq
{
	public LiveSkillTreatReq()
	{
		SetTag("cLiveSkillTreat");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class TeamApplyListReq : CSNetMsgBaseReq
{
	public TeamApplyListReq()
	{
		SetTag("cTeamApplyList");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}


public class TeamApplyClearReq : CSNetMsgBaseReq
{
	public TeamApplyClearReq()
	{
		SetTag("cTeamApplyClear");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}


public class TeamApplyJoinAllReq : CSNetMsgBaseReq
{
	public TeamApplyJoinAllReq()
	{
		SetTag("cTeamApplyJoinAll");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class HangBeginReq : CSNetMsgBaseReq
{
	public int start=0;
	public int configid=0;
	public HangBeginReq()
	{
		SetTag("cHangBegin");
	}

	public override string Serialize()
	{
		// start precedes configid. start 1 with configid 20 gives " 1 20".
		return GetTag()+" " + start + " " + configid;
	}
}  


/// <summary>
/// Three numeric tokens and then a free-text command.
/// </summary>
public class WinCombatCommandReq : CSNetMsgBaseReq
{
	public long combatid=0;
	public long partnerid=0;
	public int commandtype=0;		//WinCommandType
	/// <summary>
	/// Written last, so whatever text the command's ToString produces, spaces included, follows
	/// commandtype without moving the numeric tokens.
	/// </summary>
	public string info="";		//命令内容 WinXxxCommand.ToString()

	public WinCombatCommandReq()
	{
		SetTag("cWinCombatCommand");
	}

	public override string Serialize()
	{
		// combatid 55, partnerid 3001, commandtype 2 and info "1 4" give " 55 3001 2 1 4". The
		// three tokens after the two ids are the command type and then the info text.
		return GetTag() + " " + combatid + " " + partnerid + " " + commandtype + " " + info;
	}
}

public class PetUpdateStarReq : CSNetMsgBaseReq
{
	public long idpet=0;

	public PetUpdateStarReq()
	{
		SetTag("cPetUpdateStar");
	}

	public override string Serialize()
	{
		return GetTag() + " " + idpet;
	}
}

public class CrWndReq : CSNetMsgBaseReq
{
	public int isentry=0;		//0:查询 1:进入

	public CrWndReq()
	{
		SetTag("cCrWnd");
	}

	public override string Serialize()
	{
		return GetTag() + " " + isentry;
	}
}

/// <summary>
/// Three long ids follow the tag: the pet, the skill to remove, the skill to add.
/// </summary>
public class SkillUseReq : CSNetMsgBaseReq
{
	public long idpet=0;
	public long idskilldown=0;		//卸下的技能ID,0为无
	public long idskillup=0;		//学习的技能配置ID,0为无

	public SkillUseReq()
	{
		SetTag("cSkillUse");
	}

	public override string Serialize()
	{
		// Either slot can be 0 by the field comments. Pet 3001 removing nothing and adding 205
		// gives " 3001 0 205".
		return GetTag() + " " + idpet + " " + idskilldown + " " + idskillup;
	}
}

public class MoveReq : CSNetMsgBaseReq
{
	public int levelid=0;
	/// <summary>
	/// Being ints, the coordinates keep one decimal place after scaling. A position of 12.5 would
	/// be sent as 125.
	/// </summary>
	public int x=0;		//坐标*10
	public int y=0;
	public int z=0;

	public MoveReq()
	{
		SetTag("cMove");
	}

	public override string Serialize()
	{
		// levelid first, then x, y, z. Level 10 at scaled (125, 0, -40) gives " 10 125 0 -40".
		return GetTag() + " " + levelid + " " + x + " " + y + " " + z;
	}
}

public class ChooseCountryReq : CSNetMsgBaseReq
{
	public int id=0;

	public ChooseCountryReq()
	{
		SetTag("cChooseCountry");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class ClientPauseReq : CSNetMsgBaseReq
{
	public int pause=0;		//1:切到后台 0:回到前台

	public ClientPauseReq()
	{
		SetTag("cClientPause");
	}

	public override string Serialize()
	{
		return GetTag() + " " + pause;
	}
}

public class CrossLoginReq : CSNetMsgBaseReq
{
	public int type=0;		//1:同意 0:拒绝

	public CrossLoginReq()
	{
		SetTag("cCrossLogin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

/// <summary>
/// guildid comes first, then the join flag.
/// </summary>
public class GuildJoinReq : CSNetMsgBaseReq
{
	public long guildid=0;
	public int flag=0;		//GuildJoinType

	public GuildJoinReq()
	{
		SetTag("cGuildJoin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + guildid + " " + flag;
	}
}

public class PetDisbandReq : CSNetMsgBaseReq
{
	public int type=0;		//0:查询 1:确认放生
	/// <summary>
	/// A string defaulting to "0", so an unset request still sends a numeric-looking token. Any
	/// text assigned is written unchanged.
	/// </summary>
	public string petid="0";

	public PetDisbandReq()
	{
		SetTag("cPetDisband");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type + " " + petid;
	}
}

public class TaskAcceptMatchReq : CSNetMsgBaseReq
{
	public long id=0;
	public int type=0;		//0:拒绝 1:同意

	public TaskAcceptMatchReq()
	{
		SetTag("cTaskAcceptMatch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + type;
	}
}

/// <summary>
/// Two string fields whose defaults ("cur" and "0") ensure a token is present for each.
/// </summary>
public class UpdateFigureReq : CSNetMsgBaseReq
{
	public string type="cur";		//QueryFigureType
	public string url="0";

	public UpdateFigureReq()
	{
		SetTag("cUpdateFigure");
	}

	public override string Serialize()
	{
		// A null or empty type is replaced by "0", keeping the token count fixed; url gets no such
		// guard. type null with url "abc" gives " 0 abc".
		return GetTag() + " " + (string.IsNullOrEmpty(type) ? "0" : type) + " " + url;
	}
}

public class CrossChallengeReq : CSNetMsgBaseReq
{
	public long idActor=0;
	public int levelid=0;

	public CrossChallengeReq()
	{
		SetTag("cCrossChallenge");
	}

	public override string Serialize()
	{
		// idActor (long) comes first, then levelid (int). Actor 9001 on level 4 gives " 9001 4".
		return GetTag() + " " + idActor + " " + levelid;
	}
}

public class GuildModifyPurposeReq : CSNetMsgBaseReq
{
	public string purpose="";

	public GuildModifyPurposeReq()
	{
		SetTag("cGuildModifyPurpose");
	}

	public override string Serialize()
	{
		// The purpose text is the last and only field, so its spaces extend the line without
		// displacing anything. An empty purpose leaves a trailing space.
		return GetTag() + " " + purpose;
	}
}

public class HeartReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Declared ulong, the only unsigned field in these requests. Its decimal value never carries a
	/// sign.
	/// </summary>
	public ulong idx=0;

	public HeartReq()
	{
		SetTag("cHeart");
	}

	public override string Serialize()
	{
		return GetTag() + " " + idx;
	}
}

public class PetCombinReq : CSNetMsgBaseReq
{
	public int combinID=0;

	public PetCombinReq()
	{
		SetTag("cPetCombin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + combinID;
	}
}

public class ChangeWuxingReq : CSNetMsgBaseReq
{
	public int num=0;

	public ChangeWuxingReq()
	{
		SetTag("cChangeWuxing");
	}

	public override string Serialize()
	{
		return GetTag() + " " + num;
	}
}

public class CrLoadingReq : CSNetMsgBaseReq
{
	public int rate=0;		//加载进度 0-100

	public CrLoadingReq()
	{
		SetTag("cCrLoading");
	}

	public override string Serialize()
	{
		return GetTag() + " " + rate;
	}
}

/// <summary>
/// One int place code after the tag. Only the two values the field comment lists have a stated
/// meaning.
/// </summary>
public class EnLargeBagCountReq : CSNetMsgBaseReq
{
	public int place=0;		//Place: 0道具背包 3装备背包

	public EnLargeBagCountReq()
	{
		SetTag("cEnLargeBagCount");
	}

	public override string Serialize()
	{
		return GetTag() + " " + place;
	}
}

public class FriendDisposeReq : CSNetMsgBaseReq
{
	public int type=0;		//0:全部拒绝 1:全部同意

	public FriendDisposeReq()
	{
		SetTag("cFriendDispose");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

public class GameTargetQueryReq : CSNetMsgBaseReq
{

	public GameTargetQueryReq()
	{
		SetTag("cGameTargetQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The field comment here maps 1 to clearing and 0 to accepting all, the opposite of
/// FriendDisposeReq, where 0 rejects and 1 accepts.
/// </summary>
public class GuildClearApplyReq : CSNetMsgBaseReq
{
	public int type=0;		//1:全部清空 0:全部同意

	public GuildClearApplyReq()
	{
		SetTag("cGuildClearApply");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

public class ItemUseReq : CSNetMsgBaseReq
{
	public long id=0;		//道具ID
	public int num=0;
	public long partnerid=0;
	public int type=0;		//1:伙伴 2:坐骑

	public ItemUseReq()
	{
		SetTag("cItemUse");
	}

	public override string Serialize()
	{
		// The order is id, num, partnerid, type. Item 70001 used once on partner 3001 as type 1
		// gives " 70001 1 3001 1".
		return GetTag() + " " + id + " " + num + " " + partnerid + " " + type;
	}
}

public class PetResetGrowPointReq : CSNetMsgBaseReq
{
	public long petid=0;

	public PetResetGrowPointReq()
	{
		SetTag("cPetResetGrowPoint");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid;
	}
}

public class PetTameRefreshReq : CSNetMsgBaseReq
{
	public long petid=0;

	public PetTameRefreshReq()
	{
		SetTag("cPetTameRefresh");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid;
	}
}

public class TaskCancelMatchReq : CSNetMsgBaseReq
{

	public TaskCancelMatchReq()
	{
		SetTag("cTaskCancelMatch");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class ArenaKillBoxDelayReq : CSNetMsgBaseReq
{
	public int boxID=0;

	public ArenaKillBoxDelayReq()
	{
		SetTag("cArenaKillBoxDelay");
	}

	public override string Serialize()
	{
		return GetTag() + " " + boxID;
	}
}

public class CrossQueryRankReq : CSNetMsgBaseReq
{

	public CrossQueryRankReq()
	{
		SetTag("cCrossQueryRank");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class EnterMapReq : CSNetMsgBaseReq
{
	public int sceneid=0;
	/// <summary>
	/// Defaults to 1 rather than 0, unlike nearly every other numeric field here. An unset flag
	/// therefore sends 1.
	/// </summary>
	public int flag=1;		//1:切换地图 0:战斗后返回

	public EnterMapReq()
	{
		SetTag("cEnterMap");
	}

	public override string Serialize()
	{
		return GetTag() + " " + sceneid + " " + flag;
	}
}

public class EquipRecastReq : CSNetMsgBaseReq
{
	public long equipid=0;

	public EquipRecastReq()
	{
		SetTag("cEquipRecast");
	}

	public override string Serialize()
	{
		return GetTag() + " " + equipid;
	}
}

public class FriendApplyReq : CSNetMsgBaseReq
{
	public long id=0;
	/// <summary>
	/// Defaults to "0" rather than "", so an empty note still sends a token. Being last, a note
	/// with spaces only appends tokens.
	/// </summary>
	public string info="0";		//附言

	public FriendApplyReq()
	{
		SetTag("cFriendApply");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + info;
	}
}

public class GuildContributionReq : CSNetMsgBaseReq
{
	public int typeid=0;

	public GuildContributionReq()
	{
		SetTag("cGuildContribution");
	}

	public override string Serialize()
	{
		return GetTag() + " " + typeid;
	}
}

/// <summary>
/// The int language code comes before the name, so the name is last and may contain spaces without
/// moving the code.
/// </summary>
public class GuildCreateReq : CSNetMsgBaseReq
{
	public int guildLanugage=0;
	public string guildname="";

	public GuildCreateReq()
	{
		SetTag("cGuildCreate");
	}

	public override string Serialize()
	{
		return GetTag() + " " + guildLanugage + " " + guildname;
	}
}

public class LoadUserReq : CSNetMsgBaseReq
{
	public long idAcconut=0;

	public LoadUserReq()
	{
		SetTag("cLoadUser");
	}

	public override string Serialize()
	{
		return GetTag() + " " + idAcconut;
	}
}

public class PABattleHistoryReq : CSNetMsgBaseReq
{

	public PABattleHistoryReq()
	{
		SetTag("cPABattleHistory");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class PABattleReq : CSNetMsgBaseReq
{
	/// <summary>
	/// The only field, a long, written as one decimal token after the tag.
	/// </summary>
	public long enemy_player_id=0;

	public PABattleReq()
	{
		SetTag("cPABattle");
	}

	public override string Serialize()
	{
		return GetTag() + " " + enemy_player_id;
	}
}

/// <summary>
/// PAClearHatchingTimeReq, PAGetEggAwardReq and PAHatchEggReq share this shape, a single long
/// eggId, and differ only in their tags.
/// </summary>
public class PAClearHatchingTimeReq : CSNetMsgBaseReq
{
	public long eggId=0;

	public PAClearHatchingTimeReq()
	{
		SetTag("cPAClearHatchingTime");
	}

	public override string Serialize()
	{
		return GetTag() + " " + eggId;
	}
}

public class PAGetEggAwardReq : CSNetMsgBaseReq
{
	public long eggId=0;

	public PAGetEggAwardReq()
	{
		SetTag("cPAGetEggAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + eggId;
	}
}

public class PAHatchEggReq : CSNetMsgBaseReq
{
	public long eggId=0;

	public PAHatchEggReq()
	{
		SetTag("cPAHatchEgg");
	}

	public override string Serialize()
	{
		return GetTag() + " " + eggId;
	}
}

public class PAPlayReq : CSNetMsgBaseReq
{
	public long battle_record_id=0;

	public PAPlayReq()
	{
		SetTag("cPAPlay");
	}

	public override string Serialize()
	{
		return GetTag() + " " + battle_record_id;
	}
}

public class PVPEnlistReq : CSNetMsgBaseReq
{
	public int npvpType=0;

	public PVPEnlistReq()
	{
		SetTag("cPVPEnlist");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npvpType;
	}
}

/// <summary>
/// configid comes first, then count. Exchanging 2 of config 33 gives " 33 2".
/// </summary>
public class PetExchangeReq : CSNetMsgBaseReq
{
	public int configid=0;
	public int count=0;

	public PetExchangeReq()
	{
		SetTag("cPetExchange");
	}

	public override string Serialize()
	{
		return GetTag() + " " + configid + " " + count;
	}
}

public class SetGuildIconReq : CSNetMsgBaseReq
{
	public int iconId=0;

	public SetGuildIconReq()
	{
		SetTag("cSetGuildIcon");
	}

	public override string Serialize()
	{
		return GetTag() + " " + iconId;
	}
}

public class TreasureMapAwardReq : CSNetMsgBaseReq
{

	public TreasureMapAwardReq()
	{
		SetTag("cTreasureMapAward");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// channel comes first; the text goes last so its spaces do not shift channel.
/// </summary>
public class BroadcastReq : CSNetMsgBaseReq
{
	public int channel=0;
	public string info="";

	public BroadcastReq()
	{
		SetTag("cBroadcast");
	}

	public override string Serialize()
	{
		return GetTag() + " " + channel + " " + info;
	}
}

public class BuyVpReq : CSNetMsgBaseReq
{

	public BuyVpReq()
	{
		SetTag("cBuyVp");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class CRmatchCancelReq : CSNetMsgBaseReq
{

	public CRmatchCancelReq()
	{
		SetTag("cCRmatchCancel");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The new name is the only field and goes last. An empty name sends the tag with a trailing space.
/// </summary>
public class ChangeGuildNameReq : CSNetMsgBaseReq
{
	public string name="";

	public ChangeGuildNameReq()
	{
		SetTag("cChangeGuildName");
	}

	public override string Serialize()
	{
		return GetTag() + " " + name;
	}
}

public class ChangeSeatReq : CSNetMsgBaseReq
{

	public ChangeSeatReq()
	{
		SetTag("cChangeSeat");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class ChooseGuildCountryReq : CSNetMsgBaseReq
{
	public int id=0;

	public ChooseGuildCountryReq()
	{
		SetTag("cChooseGuildCountry");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class CombatExitReq : CSNetMsgBaseReq
{
	public long combatid=0;

	public CombatExitReq()
	{
		SetTag("cCombatExit");
	}

	public override string Serialize()
	{
		return GetTag() + " " + combatid;
	}
}

/// <summary>
/// combatid (long) comes first, then turnCount (int). CombatOverTurnReq below has the same shape
/// under another tag.
/// </summary>
public class CombatGiveUpReq : CSNetMsgBaseReq
{
	public long combatid=0;
	public int turnCount=0;

	public CombatGiveUpReq()
	{
		SetTag("cCombatGiveUp");
	}

	public override string Serialize()
	{
		return GetTag() + " " + combatid + " " + turnCount;
	}
}

public class CombatOverTurnReq : CSNetMsgBaseReq
{
	public long combatid=0;
	public int turnCount=0;

	public CombatOverTurnReq()
	{
		SetTag("cCombatOverTurn");
	}

	public override string Serialize()
	{
		return GetTag() + " " + combatid + " " + turnCount;
	}
}

/// <summary>
/// Four numeric tokens and then the name.
/// </summary>
public class CreateUserReq : CSNetMsgBaseReq
{
	public long idActor=0;
	public long partnerid=0;
	public int cloth=0;
	public int countryId=0;
	public string name="";

	public CreateUserReq()
	{
		SetTag("cCreateUser");
	}

	public override string Serialize()
	{
		// idActor 1, partnerid 2, cloth 0, countryId 3 and name "Ann Lee" give " 1 2 0 3 Ann Lee".
		// A space in the name adds a token after countryId.
		return GetTag() + " " + idActor + " " + partnerid + " " + cloth + " " + countryId + " " + name;
	}
}

public class FBFriendsQueryReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Defaults to "0" so a token is present when none is supplied. The value is sent as is, with
	/// no empty-string guard like AccountReq's.
	/// </summary>
	public string access_token="0";

	public FBFriendsQueryReq()
	{
		SetTag("cFBFriendsQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + access_token;
	}
}

/// <summary>
/// isBinding comes first, then awardId, both ints.
/// </summary>
public class FBInviteAwardReq : CSNetMsgBaseReq
{
	public int isBinding=0;
	public int awardId=0;

	public FBInviteAwardReq()
	{
		SetTag("cFBInviteAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + isBinding + " " + awardId;
	}
}

public class FBInviteQueryReq : CSNetMsgBaseReq
{
	public int isBinding=0;

	public FBInviteQueryReq()
	{
		SetTag("cFBInviteQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + isBinding;
	}
}

public class FBInvitedByReq : CSNetMsgBaseReq
{
	public string token="0";

	public FBInvitedByReq()
	{
		SetTag("cFBInvitedBy");
	}

	public override string Serialize()
	{
		return GetTag() + " " + token;
	}
}

public class FBLikeAwardReq : CSNetMsgBaseReq
{
	public int awardId=0;

	public FBLikeAwardReq()
	{
		SetTag("cFBLikeAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + awardId;
	}
}

public class FBLikeQueryReq : CSNetMsgBaseReq
{
	public string access_token="0";

	public FBLikeQueryReq()
	{
		SetTag("cFBLikeQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + access_token;
	}
}

public class FBPreciousAwardReq : CSNetMsgBaseReq
{
	public int isBinding=0;

	public FBPreciousAwardReq()
	{
		SetTag("cFBPreciousAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + isBinding;
	}
}

public class FBPreciousHelpReq : CSNetMsgBaseReq
{
	public string FBId="0";
	public long friendGameId=0;

	public FBPreciousHelpReq()
	{
		SetTag("cFBPreciousHelp");
	}

	public override string Serialize()
	{
		// friendGameId is written before FBId, the reverse of their declaration order. A reader
		// must take the long id as token 1 and the string as token 2.
		return GetTag() + " " + friendGameId + " " + FBId;
	}
}

public class FBPreciousQueryReq : CSNetMsgBaseReq
{
	public string access_token="0";
	public int isBinding=0;

	public FBPreciousQueryReq()
	{
		SetTag("cFBPreciousQuery");
	}

	public override string Serialize()
	{
		// isBinding comes before access_token, although access_token is declared first. Keeping
		// the int first means the token string ends the line.
		return GetTag() + " " + isBinding + " " + access_token;
	}
}

public class FirstReChanrgeTaskReq : CSNetMsgBaseReq
{

	public FirstReChanrgeTaskReq()
	{
		SetTag("cFirstReChanrgeTask");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class FriendSearchReq : CSNetMsgBaseReq
{
	/// <summary>
	/// The search text is the only field, written last. The default "" leaves a trailing space
	/// after the tag.
	/// </summary>
	public string key="";

	public FriendSearchReq()
	{
		SetTag("cFriendSearch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + key;
	}
}

public class GameTargetAwardReq : CSNetMsgBaseReq
{
	public int configID=0;

	public GameTargetAwardReq()
	{
		SetTag("cGameTargetAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + configID;
	}
}

/// <summary>
/// One long task id after the tag.
/// </summary>
public class GiveupTaskReq : CSNetMsgBaseReq
{
	public long taskid=0;

	public GiveupTaskReq()
	{
		SetTag("cGiveupTask");
	}

	public override string Serialize()
	{
		return GetTag() + " " + taskid;
	}
}

public class GuildHistoryQueryReq : CSNetMsgBaseReq
{

	public GuildHistoryQueryReq()
	{
		SetTag("cGuildHistoryQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class GuildJoinListReq : CSNetMsgBaseReq
{

	public GuildJoinListReq()
	{
		SetTag("cGuildJoinList");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class GuildLanguageReq : CSNetMsgBaseReq
{
	public int language=0;

	public GuildLanguageReq()
	{
		SetTag("cGuildLanguage");
	}

	public override string Serialize()
	{
		return GetTag() + " " + language;
	}
}

public class GuildLevelUpdateReq : CSNetMsgBaseReq
{

	public GuildLevelUpdateReq()
	{
		SetTag("cGuildLevelUpdate");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The notice text is the sole field and goes at the end of the line.
/// </summary>
public class GuildModifyNoticeReq : CSNetMsgBaseReq
{
	public string notice="";

	public GuildModifyNoticeReq()
	{
		SetTag("cGuildModifyNotice");
	}

	public override string Serialize()
	{
		return GetTag() + " " + notice;
	}
}

public class GuildSearchReq : CSNetMsgBaseReq
{
	public string key="";

	public GuildSearchReq()
	{
		SetTag("cGuildSearch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + key;
	}
}

public class GuildSetAutoJoinReq : CSNetMsgBaseReq
{
	public int isOpen=0;

	public GuildSetAutoJoinReq()
	{
		SetTag("cGuildSetAutoJoin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + isOpen;
	}
}

public class GuildTalentLevelUpReq : CSNetMsgBaseReq
{
	public int configid=0;

	public GuildTalentLevelUpReq()
	{
		SetTag("cGuildTalentLevelUp");
	}

	public override string Serialize()
	{
		return GetTag() + " " + configid;
	}
}

public class GuildTopReq : CSNetMsgBaseReq
{

	public GuildTopReq()
	{
		SetTag("cGuildTop");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class HorseGetReq : CSNetMsgBaseReq
{
	public int configid=0;

	public HorseGetReq()
	{
		SetTag("cHorseGet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + configid;
	}
}

public class HouseCareerUpReq : CSNetMsgBaseReq
{
	public long id=0;

	public HouseCareerUpReq()
	{
		SetTag("cHouseCareerUp");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class KingCombatQueryReq : CSNetMsgBaseReq
{

	public KingCombatQueryReq()
	{
		SetTag("cKingCombatQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class KingCombatWatchReq : CSNetMsgBaseReq
{

	public KingCombatWatchReq()
	{
		SetTag("cKingCombatWatch");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class LevelChallengeStarReq : CSNetMsgBaseReq
{
	public int type=0;		//CopyType

	public LevelChallengeStarReq()
	{
		SetTag("cLevelChallengeStar");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

/// <summary>
/// chapterId comes first, then awardNum. Chapter 3, award 2 gives " 3 2".
/// </summary>
public class LevelStarAwardReq : CSNetMsgBaseReq
{
	public int chapterId=0;
	public int awardNum=0;

	public LevelStarAwardReq()
	{
		SetTag("cLevelStarAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + chapterId + " " + awardNum;
	}
}

public class MatrixQueryReq : CSNetMsgBaseReq
{
	public int type=0;

	public MatrixQueryReq()
	{
		SetTag("cMatrixQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

/// <summary>
/// The int type comes first and the string last. An empty string leaves a trailing space.
/// </summary>
public class MatrixSetReq : CSNetMsgBaseReq
{
	public int type=0;
	public string first="";

	public MatrixSetReq()
	{
		SetTag("cMatrixSet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type + " " + first;
	}
}

public class MoneySDKCheckReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Declared as an int, so only ids that fit in 32 bits can be assigned. The value is written as
	/// a decimal.
	/// </summary>
	public int platformOrderId=0;

	public MoneySDKCheckReq()
	{
		SetTag("cMoneySDKCheck");
	}

	public override string Serialize()
	{
		return GetTag() + " " + platformOrderId;
	}
}

public class MonthGiftAwardReq : CSNetMsgBaseReq
{

	public MonthGiftAwardReq()
	{
		SetTag("cMonthGiftAward");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class PADailyBonusReq : CSNetMsgBaseReq
{

	public PADailyBonusReq()
	{
		SetTag("cPADailyBonus");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class PAQueryReq : CSNetMsgBaseReq
{

	public PAQueryReq()
	{
		SetTag("cPAQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The PvP type comes first, then the index. PVPQueryReq below sends the type alone.
/// </summary>
public class PVPAwardGetReq : CSNetMsgBaseReq
{
	public int npvpType=0;
	public int idx=0;

	public PVPAwardGetReq()
	{
		SetTag("cPVPAwardGet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npvpType + " " + idx;
	}
}

public class PVPQueryReq : CSNetMsgBaseReq
{
	public int npvpType=0;

	public PVPQueryReq()
	{
		SetTag("cPVPQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npvpType;
	}
}

/// <summary>
/// The long id comes first and the name last, so spaces in the name do not affect the id token.
/// </summary>
public class PartnerRenameReq : CSNetMsgBaseReq
{
	public long id=0;
	public string name="";

	public PartnerRenameReq()
	{
		SetTag("cPartnerRename");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + name;
	}
}

/// <summary>
/// The long pet id comes first, then the single-digit attribute code.
/// </summary>
public class PetAddStarPointReq : CSNetMsgBaseReq
{
	public long petid=0;
	public int type=0;		//0体 1力 2敏 3速 4精

	public PetAddStarPointReq()
	{
		SetTag("cPetAddStarPoint");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid + " " + type;
	}
}

/// <summary>
/// npcid comes first, then itemid, both ints. NPC 501 with item 2001 gives " 501 2001".
/// </summary>
public class PetCatchReq : CSNetMsgBaseReq
{
	public int npcid=0;
	public int itemid=0;

	public PetCatchReq()
	{
		SetTag("cPetCatch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npcid + " " + itemid;
	}
}

public class PetExchangeQueryReq : CSNetMsgBaseReq
{

	public PetExchangeQueryReq()
	{
		SetTag("cPetExchangeQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// petid comes first, then num. Pet 3001 with num 5 gives " 3001 5".
/// </summary>
public class PetTameReq : CSNetMsgBaseReq
{
	public long petid=0;
	public int num=0;

	public PetTameReq()
	{
		SetTag("cPetTame");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid + " " + num;
	}
}

public class PokedexQueryReq : CSNetMsgBaseReq
{

	public PokedexQueryReq()
	{
		SetTag("cPokedexQuery");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class QueryDepositPackageReq : CSNetMsgBaseReq
{

	public QueryDepositPackageReq()
	{
		SetTag("cQueryDepositPackage");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class RenameReq : CSNetMsgBaseReq
{
	public string name="";

	public RenameReq()
	{
		SetTag("cRename");
	}

	public override string Serialize()
	{
		return GetTag() + " " + name;
	}
}

/// <summary>
/// The numeric team id comes first and the target string last.
/// </summary>
public class TeamTaskQueryReq : CSNetMsgBaseReq
{
	public long teamid=0;
	public string teamTarget="";

	public TeamTaskQueryReq()
	{
		SetTag("cTeamTaskQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + teamid + " " + teamTarget;
	}
}

public class TreasureKingAwardReq : CSNetMsgBaseReq
{

	public TreasureKingAwardReq()
	{
		SetTag("cTreasureKingAward");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class UseMonthCardReq : CSNetMsgBaseReq
{
	public int id=0;

	public UseMonthCardReq()
	{
		SetTag("cUseMonthCard");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class WinCombatStartReq : CSNetMsgBaseReq
{
	public long combatid=0;

	public WinCombatStartReq()
	{
		SetTag("cWinCombatStart");
	}

	public override string Serialize()
	{
		return GetTag() + " " + combatid;
	}
}

public class GuildFastJoinReq : CSNetMsgBaseReq
{

	public GuildFastJoinReq()
	{
		SetTag("cGuildFastJoin");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Four values: the numeric account id and three strings, the last being accountName.
/// </summary>
public class AccountReq : CSNetMsgBaseReq
{
	public long accountId=0;
	public string platform="";
	public string token="";
	public string accountName="";

	public AccountReq()
	{
		SetTag("cAccount");
	}

	public override string Serialize()
	{
		// Empty or null platform and token are each sent as "0"; accountName is not. Id 100 with
		// platform "ios", a null token and name "abc" gives " 100 ios 0 abc".
		return GetTag() + " " + accountId + " " + (string.IsNullOrEmpty(platform) ? "0" : platform) + " " + (string.IsNullOrEmpty(token) ? "0" : token) + " " + accountName;
	}
}

/// <summary>
/// levelid comes first, then targetid. Level 12 against target 0 gives " 12 0".
/// </summary>
public class BattleStartReq : CSNetMsgBaseReq
{
	public int levelid=0;
	public long targetid=0;

	public BattleStartReq()
	{
		SetTag("cBattleStart");
	}

	public override string Serialize()
	{
		return GetTag() + " " + levelid + " " + targetid;
	}
}

/// <summary>
/// configid comes first, then the quantity. Buying 3 of configid 40 gives " 40 3".
/// </summary>
public class BuyItemReq : CSNetMsgBaseReq
{
	public int configid=0;		//ShopItemData id
	public int num=0;

	public BuyItemReq()
	{
		SetTag("cBuyItem");
	}

	public override string Serialize()
	{
		return GetTag() + " " + configid + " " + num;
	}
}

public class BuySalesGiftInfoReq : CSNetMsgBaseReq
{

	public BuySalesGiftInfoReq()
	{
		SetTag("cBuySalesGiftInfo");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class CancelDetectorReq : CSNetMsgBaseReq
{

	public CancelDetectorReq()
	{
		SetTag("cCancelDetector");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class ChangeLanguageReq : CSNetMsgBaseReq
{
	public int language=0;		//LanguageType

	public ChangeLanguageReq()
	{
		SetTag("cChangeLanguage");
	}

	public override string Serialize()
	{
		return GetTag() + " " + language;
	}
}

public class CloseBidiReq : CSNetMsgBaseReq
{

	public CloseBidiReq()
	{
		SetTag("cCloseBidi");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class CombatRecordReq : CSNetMsgBaseReq
{
	public int levelid=0;

	public CombatRecordReq()
	{
		SetTag("cCombatRecord");
	}

	public override string Serialize()
	{
		return GetTag() + " " + levelid;
	}
}

public class EquipFixReq : CSNetMsgBaseReq
{
	public long equipid=0;		//0:修理全部

	public EquipFixReq()
	{
		SetTag("cEquipFix");
	}

	public override string Serialize()
	{
		return GetTag() + " " + equipid;
	}
}

/// <summary>
/// Same layout as EquipUpReq, equipid then the protection flag, under the cEquipStrengthen tag.
/// </summary>
public class EquipStrengthenReq : CSNetMsgBaseReq
{
	public long equipid=0;
	public int useProtect=0;		//0不使用保护，1保护

	public EquipStrengthenReq()
	{
		SetTag("cEquipStrengthen");
	}

	public override string Serialize()
	{
		return GetTag() + " " + equipid + " " + useProtect;
	}
}

/// <summary>
/// Three tokens: equipid, partnerid, frombag. Equip 5001 on partner 3001 from the bag gives " 5001
/// 3001 1".
/// </summary>
public class EquipUseReq : CSNetMsgBaseReq
{
	public long equipid=0;
	public long partnerid=0;
	public int frombag=0;		//1:从背包穿上

	public EquipUseReq()
	{
		SetTag("cEquipUse");
	}

	public override string Serialize()
	{
		return GetTag() + " " + equipid + " " + partnerid + " " + frombag;
	}
}

public class FriendAddReq : CSNetMsgBaseReq
{
	public long id=0;
	public int type=0;		//1:同意 0:拒绝

	public FriendAddReq()
	{
		SetTag("cFriendAdd");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + type;
	}
}

public class GuildActivitiesReq : CSNetMsgBaseReq
{
	public int id=0;

	public GuildActivitiesReq()
	{
		SetTag("cGuildActivities");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class GuildCombineReq : CSNetMsgBaseReq
{
	public int type=0;		//1:申请合并 0:取消合并

	public GuildCombineReq()
	{
		SetTag("cGuildCombine");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type;
	}
}

public class GuildGetPurposeReq : CSNetMsgBaseReq
{
	public long guildid=0;

	public GuildGetPurposeReq()
	{
		SetTag("cGuildGetPurpose");
	}

	public override string Serialize()
	{
		return GetTag() + " " + guildid;
	}
}

/// <summary>
/// The member id comes first, then the identity code.
/// </summary>
public class GuildIdentitySetReq : CSNetMsgBaseReq
{
	public long id=0;
	public int identity=0;

	public GuildIdentitySetReq()
	{
		SetTag("cGuildIdentitySet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + identity;
	}
}

public class GuildLeaveReq : CSNetMsgBaseReq
{
	public long id=0;		//自己:退出 其他:踢出

	public GuildLeaveReq()
	{
		SetTag("cGuildLeave");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class GuildQueryReq : CSNetMsgBaseReq
{
	public long guildid=0;		//0:查询帮派列表

	public GuildQueryReq()
	{
		SetTag("cGuildQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + guildid;
	}
}

public class HolidayGiftReq : CSNetMsgBaseReq
{
	public int id=0;

	public HolidayGiftReq()
	{
		SetTag("cHolidayGift");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class HorseUseReq : CSNetMsgBaseReq
{
	public long id=0;
	public int ride=0;		//1:骑乘 0:下坐骑

	public HorseUseReq()
	{
		SetTag("cHorseUse");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + ride;
	}
}

public class ItemCombinReq : CSNetMsgBaseReq
{
	/// <summary>
	/// The combined value packs two numbers. Config 12 at level 5 becomes 12*100+5 = 1205, and the
	/// level must stay below 100 for the split to hold.
	/// </summary>
	public int skilllv=0;		//生活技能 configid*100+level, 0:无
	public int configid=0;
	public int bindtype=0;
	/// <summary>
	/// Ids in the list are separated by commas, not spaces, so the list stays one token at the end
	/// of the line.
	/// </summary>
	public string info="0";		//宝石列表 "id,id,id", 0:无

	public ItemCombinReq()
	{
		SetTag("cItemCombin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + skilllv + " " + configid + " " + bindtype + " " + info;
	}
}

public class ItemSaleReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Entries use commas and semicolons but no spaces, so the whole list travels as the single
	/// token after the tag.
	/// </summary>
	public string info="0";		//"itemtype,id,count;..."

	public ItemSaleReq()
	{
		SetTag("cItemSale");
	}

	public override string Serialize()
	{
		return GetTag() + " " + info;
	}
}

/// <summary>
/// Three tokens: levelid, npcid (long), type. Level 8 at NPC 501 with type 2 gives " 8 501 2".
/// </summary>
public class LevelChallengeReq : CSNetMsgBaseReq
{
	public int levelid=0;
	public long npcid=0;
	public int type=0;		//NpcFunType

	public LevelChallengeReq()
	{
		SetTag("cLevelChallenge");
	}

	public override string Serialize()
	{
		return GetTag() + " " + levelid + " " + npcid + " " + type;
	}
}

public class MonthBuyGoldInfoReq : CSNetMsgBaseReq
{

	public MonthBuyGoldInfoReq()
	{
		SetTag("cMonthBuyGoldInfo");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class PKKingFinishExitReq : CSNetMsgBaseReq
{

	public PKKingFinishExitReq()
	{
		SetTag("cPKKingFinishExit");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Same shape as PvpActivityStartReq: the PvP type, then the start flag.
/// </summary>
public class PVPStartMatchReq : CSNetMsgBaseReq
{
	public int npvpType=0;
	public int start=0;

	public PVPStartMatchReq()
	{
		SetTag("cPVPStartMatch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npvpType + " " + start;
	}
}

public class PetFollowReq : CSNetMsgBaseReq
{
	public long petid=0;		//0:取消跟随

	public PetFollowReq()
	{
		SetTag("cPetFollow");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid;
	}
}

public class PetSetStateReq : CSNetMsgBaseReq
{
	public long petid=0;
	public int state=0;		//PartnerCombatState

	public PetSetStateReq()
	{
		SetTag("cPetSetState");
	}

	public override string Serialize()
	{
		return GetTag() + " " + petid + " " + state;
	}
}

public class PetStallFinishReq : CSNetMsgBaseReq
{

	public PetStallFinishReq()
	{
		SetTag("cPetStallFinish");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// The coordinates use the same scaled integers as MoveReq, and the stall name goes last.
/// </summary>
public class PetStallReq : CSNetMsgBaseReq
{
	public long partnerid=0;
	public int x=0;		//坐标*10
	public int y=0;
	public int z=0;
	public string name="";

	public PetStallReq()
	{
		SetTag("cPetStall");
	}

	public override string Serialize()
	{
		// Partner 3001 at scaled (125, 0, -40) named "My Stall" gives " 3001 125 0 -40 My Stall".
		// A space in the name only extends the line.
		return GetTag() + " " + partnerid + " " + x + " " + y + " " + z + " " + name;
	}
}

/// <summary>
/// Asks for the goods of another player's pet stall (its owner's market listings); id is the stall owner.
/// </summary>
public class PetStallQueryReq : CSNetMsgBaseReq
{
	public long id=0;

	public PetStallQueryReq()
	{
		SetTag("cPetStallQuery");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

/// <summary>
/// The attribute code comes first and the value string last, so the value may contain spaces.
/// </summary>
public class PetStallSetReq : CSNetMsgBaseReq
{
	public int type=0;		//PetStallAttribute
	public string value="";

	public PetStallSetReq()
	{
		SetTag("cPetStallSet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + type + " " + value;
	}
}

public class PkLoginReq : CSNetMsgBaseReq
{
	public long account=0;
	public long idActor=0;
	public int type=0;
	public string idKey="0";
	public string name="";

	public PkLoginReq()
	{
		SetTag("cPkLogin");
	}

	public override string Serialize()
	{
		// Only idKey is guarded, with an empty or null value sent as "0". name is written as is
		// and ends the line.
		return GetTag() + " " + account + " " + idActor + " " + type + " " + (string.IsNullOrEmpty(idKey) ? "0" : idKey) + " " + name;
	}
}

public class PvpActivityStartReq : CSNetMsgBaseReq
{
	public int npvpType=0;
	public int start=0;

	public PvpActivityStartReq()
	{
		SetTag("cPvpActivityStart");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npvpType + " " + start;
	}
}

/// <summary>
/// type is guarded like UpdateFigureReq's; ids is not, and defaults to "0".
/// </summary>
public class QueryFigureReq : CSNetMsgBaseReq
{
	public string type="cur";		//QueryFigureType
	/// <summary>
	/// Comma-joined, with no spaces, so the list is a single token after type.
	/// </summary>
	public string ids="0";		//"id,id,..."

	public QueryFigureReq()
	{
		SetTag("cQueryFigure");
	}

	public override string Serialize()
	{
		return GetTag() + " " + (string.IsNullOrEmpty(type) ? "0" : type) + " " + ids;
	}
}

public class ShareReq : CSNetMsgBaseReq
{

	public ShareReq()
	{
		SetTag("cShare");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class TakeRechargeAwardReq : CSNetMsgBaseReq
{
	public int id=0;

	public TakeRechargeAwardReq()
	{
		SetTag("cTakeRechargeAward");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id;
	}
}

public class TeamApplyReq : CSNetMsgBaseReq
{
	public long teamid=0;

	public TeamApplyReq()
	{
		SetTag("cTeamApply");
	}

	public override string Serialize()
	{
		return GetTag() + " " + teamid;
	}
}

public class TeamInfoReq : CSNetMsgBaseReq
{

	public TeamInfoReq()
	{
		SetTag("cTeamInfo");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

public class TeamMatchReq : CSNetMsgBaseReq
{
	public int tasktype=0;
	public int match=0;		//1:开始匹配 0:取消
	/// <summary>
	/// Defaults to "0" here, whereas TeamInviteJoinReq's levelstr defaults to "", so an unset match
	/// request still sends three tokens.
	/// </summary>
	public string levelstr="0";

	public TeamMatchReq()
	{
		SetTag("cTeamMatch");
	}

	public override string Serialize()
	{
		return GetTag() + " " + tasktype + " " + match + " " + levelstr;
	}
}

/// <summary>
/// storyid comes first, then step, both ints.
/// </summary>
public class TeamTalkReq : CSNetMsgBaseReq
{
	public int storyid=0;
	public int step=0;

	public TeamTalkReq()
	{
		SetTag("cTeamTalk");
	}

	public override string Serialize()
	{
		return GetTag() + " " + storyid + " " + step;
	}
}

public class TitleGetReq : CSNetMsgBaseReq
{
	public int titleid=0;

	public TitleGetReq()
	{
		SetTag("cTitleGet");
	}

	public override string Serialize()
	{
		return GetTag() + " " + titleid;
	}
}

/// <summary>
/// npcid (long) comes first, then funtype (int). NPC 501 with funtype 3 gives " 501 3".
/// </summary>
public class TriggerNpcReq : CSNetMsgBaseReq
{
	public long npcid=0;
	public int funtype=0;		//NpcFunType

	public TriggerNpcReq()
	{
		SetTag("cTriggerNpc");
	}

	public override string Serialize()
	{
		return GetTag() + " " + npcid + " " + funtype;
	}
}

public class GuildConfirmJoinReq : CSNetMsgBaseReq
{
	public long id=0;
	public int agree=0;		//1:同意 0:拒绝

	public GuildConfirmJoinReq()
	{
		SetTag("cGuildConfirmJoin");
	}

	public override string Serialize()
	{
		return GetTag() + " " + id + " " + agree;
	}
}

/// <summary>
/// Tag-only request. The class name carries no Req suffix, unlike most classes here.
/// </summary>
public class GrabRedEnvelope : CSNetMsgBaseReq
{
	public GrabRedEnvelope()
	{
		SetTag("cGrabRedEnvelope");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}

/// <summary>
/// Tag-only request, again without the Req suffix; the line is just its tag.
/// </summary>
public class TriggerBattleCheck : CSNetMsgBaseReq
{
	public TriggerBattleCheck()
	{
		SetTag("cTriggerBattleCheck");
	}

	public override string Serialize()
	{
		return GetTag();
	}
}
