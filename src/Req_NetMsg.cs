using Util;
using Proto4z;
using Message;

/// <summary>
/// Each request sets its tag once in its constructor. Serialize then writes that tag and each
/// field, separated by single spaces. The line carries no field names, so position alone tells the
/// fields apart. Reordering the fields or inserting one in the middle changes the position of every
/// field after it.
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

	public override string Serialize()
	{
		return GetTag() +" "+ type +" "+ combatid;
	}
}

public class FriendRecommendReq:CSNetMsgBaseReq
{
	public FriendRecommendReq()
	{
		SetTag("cFriendRecommend");
	}

	/// <summary>
	/// This carries no fields, so the line is the tag alone. The same holds for every request whose
	/// Serialize returns only GetTag().
	/// </summary>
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

public class ChatReq:CSNetMsgBaseReq
{
	public int channel=0;
	public long id=0;
	public long teamid=0;
	public int talktype=0;
	public int time=0;
	/// <summary>
	/// info is declared before language but written after isFastChat. The order in Serialize, not
	/// the declaration order, is the wire order.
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
		// info is the only free-text field and goes last. A space typed inside it then only splits
		// the tail of the line. Placed earlier, it would push language, guildId and the fields
		// after them out of place. Keep any new numeric field ahead of info.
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

public class MailOperateReq:CSNetMsgBaseReq
{
	/// <summary>
	/// type here reads 0 as read and 1 as delete. MailQuickOperateReq uses the reverse, so the two
	/// codes are not interchangeable.
	/// </summary>
	public int type = 0;        //0读取 1删除 2附件发往背包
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

public class MailQuickOperateReq:CSNetMsgBaseReq
{
	/// <summary>
	/// 0 deletes and 1 reads, the opposite of MailOperateReq.type.
	/// </summary>
	public int type=0;			//0 删除 1读取 2领取附件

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
	/// configid has no initializer, so an instance sent without setting it carries the int default
	/// of 0.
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

public class ConfirmEnterTowerReq:CSNetMsgBaseReq 
{
	public int type=0;

	public ConfirmEnterTowerReq()
	{
		// The tag is a team vote command, not a tower-specific one. The receiver sees only the
		// tag, never the class name.
		SetTag("cTeamVoteConfirm");
	}

	public override string Serialize()
	{
		return GetTag()+" "+type;
	}
}

public class QuitTowerVoteReq:CSNetMsgBaseReq 
{
	public QuitTowerVoteReq()
	{
		// This sends the team vote quit command, and the tag differs from the class name.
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

public class EquipResolveReq:CSNetMsgBaseReq 
{
	/// <summary>
	/// type says where equipid is found: 0 is the bag and 1 is the equipment bar. Sending the wrong
	/// place for an id names a different slot.
	/// </summary>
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
		// info is last, so the two ids joined by a hyphen travel as one token, for example "<tag>
		// 9001 3-7". Joining them with a space would make them two tokens.
		return GetTag()+" "+equipid +" "+info;
	}
}

public class TowerSelectReq:CSNetMsgBaseReq 
{
	/// <summary>
	/// Only 1, 2 and 3 are listed, mapping to 10, 20 and 30 floors.
	/// </summary>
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

public class ArenaChallengeReq:CSNetMsgBaseReq 
{
	/// <summary>
	/// Sending 0 fights a robot. Any other value is the opponent's player id.
	/// </summary>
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
	public string playerinfo;
	public CombatSyncReq()
	{
		SetTag("cCombatSync");
	}

	public override string Serialize()
	{
		// playerinfo has no initializer. In C#, concatenating a null string adds nothing, so an
		// unset value sends the tag followed by a single trailing space.
		return GetTag()+" "+playerinfo;
	}
}

public class PlayCombatVedioReq : CSNetMsgBaseReq
{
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
	/// <summary>
	/// config takes only 1, 2 or 3. Each changes who the team is matched with.
	/// </summary>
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


public class NearPlayerListReq : CSNetMsgBaseReq
{
	public int type=0;	//0获取附近玩家，1获取附近队伍
	/// <summary>
	/// teamtype is 1 for a dungeon and 2 for matching. It goes out even when type is 0, which asks
	/// for nearby players rather than teams.
	/// </summary>
	public int teamtype=0; //1副本，2匹配
	public string teamlevel=""; //1-1;1-20;100-100
	public NearPlayerListReq()
	{
		SetTag("cNearPlayerList");
	}

	public override string Serialize()
	{
		// teamlevel is one token. Ranges are joined with "-" and separated with ";", never with
		// spaces, as in "1-1;1-20;100-100".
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
		return GetTag()+" "+playerid+" "+state;
	}
}


public class TeamInviteJoinReq : CSNetMsgBaseReq
{
	public long playerid = 0;
	public int tasktype = 0;
	public string levelstr = "";
	public int state = 0;
    public TeamInviteJoinReq()
	{
		SetTag("cTeamInviteJoin");
	}

	public override string Serialize()
	{
		// levelstr sits between tasktype and state, so it must hold no spaces. A space inside it
		// would shift state to a later position.
		return GetTag() + " " + playerid + " " + tasktype + " " + levelstr + " " + state;
	}
}

public class TeamChargeLeadReq : CSNetMsgBaseReq
{
	/// <summary>
	/// Sending 0 disbands the team instead of passing the lead.
	/// </summary>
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
		// levelstr is in the middle and must hold no spaces. teamTarget is last, so extra words in
		// it only lengthen the tail.
		return GetTag()+" "+id + " " + tasktype + " " + levelstr + " " + teamTarget;
	}
}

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
	/// id has no initializer, so an unset value is sent as 0.
	/// </summary>
	public long id;			//被pk的玩家id
	public int levelid=0; //1.帮贡 2.大混战 3.攻城

	public TeamHangPvpReq()
	{
		SetTag("cTeamHangPvp");
	}

	public override string Serialize()
	{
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
		// The argument is the literal 1 and no field can change it. Every query sends the same
		// line.
		return GetTag() + " 1";
	}
}

//领取奖励
public class WorldBossAwardGetReq : CSNetMsgBaseReq
{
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

public class LiveSkillBreakUpReq : CSNetMsgBaseReq
{
	public int liveskillid;

	public LiveSkillBreakUpReq()
	{
		// The tag is cLiveSkillStage, although the class is named for a break-up. Match on the tag
		// when tracing traffic.
		SetTag("cLiveSkillStage");
	}

	public override string Serialize()
	{
		return GetTag()+" "+liveskillid;
	}
}

public class LiveSkillUpReq : CSNetMsgBaseReq
{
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
		return GetTag()+" "+npcid + " " + itemtype + " " + itemid + " " + id;
	}
}

//玩家查询任务进度
public class TaskProgressReq : CSNetMsgBaseReq
{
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
	/// <summary>
	/// type 1 claims an activity reward, and type 2 claims through the mailbox.
	/// </summary>
	public int type=0;//1 活跃奖励领取 2邮箱领取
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
		// price and num go out even when type is 0 (cancel). Leave them at 0 when cancelling.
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
		// num is only meaningful for stacked items. It is still always written, so every line has
		// four fields.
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

public class MallQueryReq : CSNetMsgBaseReq
{
	public int mallPageID = 0;
	public int mallPageSubType = 0;
	public long pageIndex=0;
	public int sortType=0;
	/// <summary>
	/// research 0 is the first query, 1 re-queries and 2 turns the page. show 0 replaces the shown
	/// list and 1 shows it.
	/// </summary>
	public int research=0;		//0第一次   1重查 2翻页
	public int show=0;			//0替换 1展示

	public MallQueryReq()
	{
		SetTag("cMallQuery");
	}

	public override string Serialize()
	{
		// All six fields are always written, even on a first query (research 0). Paging changes
		// pageIndex and sets research to 2.
		return GetTag()+" "+mallPageID+" "+mallPageSubType+" "+pageIndex+" "+sortType+" "+research+" "+show;
	}
}

public class TipsQueryReq : CSNetMsgBaseReq
{
	/// <summary>
	/// queryParam and itemId are long and are written in full. itemType says how itemId is read.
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

	public override string Serialize()
	{
		// price is the unit price, not the total. Buying 3 at 50 each sends "<tag> <mallid> 3 50",
		// not 150.
		return GetTag()+" "+mallid+ " "+count+ " "+price;
	}
}

/**
 * 从交易行取回物品
 */
public class MallGetReq : CSNetMsgBaseReq
{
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
	/// <summary>
	/// price is counted in 贝壳量. The field is an int, so a price above int.MaxValue cannot be set.
	/// </summary>
	public int price=0;			//单位：贝壳量

	public PetShopSaleReq()
	{
		SetTag("cPetShopSale");
	}

	public override string Serialize()
	{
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

	public override string Serialize()
	{
		return GetTag()+" "+petconfigid + " "+page;
	}
}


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
	public int type=0; //0更换称呼 1更换形象 2合并使用

	public TitleUseReq()
	{
		SetTag("cTitleUse");
	}

	public override string Serialize()
	{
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
		// The tag is cPetAddGrowPoint, and id is the pet, not the player.
		SetTag("cPetAddGrowPoint");
	}

	public override string Serialize()
	{
		// Each point field may be negative and is written with its minus sign, for example "<tag>
		// <id> 2 -1 0 0 -1". The five values go in the order tili, liliang, lingqiao, sudu,
		// jingshen.
		return GetTag()+" "+id +" "+tili+" "+liliang+" "+lingqiao+" "+sudu+" "+jingshen;
	}
}



public class SkillUpReq : CSNetMsgBaseReq
{
	public long skillid=0;
	/// <summary>
	/// Zero is neither a learn nor a reset under this rule.
	/// </summary>
	public int uplevel=0; 	// > 0 learn  < 0 resetto
	public SkillUpReq()
	{
		SetTag("cSkillUp");
	}

	public override string Serialize()
	{
		// The sign travels inside the token. Learning up 2 levels sends "2", and resetting to
		// level 3 sends "-3".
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
	/// <summary>
	/// optype 0 freezes and 1 consumes. skilltype and career always travel with it.
	/// </summary>
	public int optype=0; //0冻结 1消耗

	public LiveSkillCareerReq()
	{
		SetTag("cLiveSkillCareer");
	}

	public override string Serialize()
	{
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
		// type takes 1, 2 or 3. skilllv is the gathering skill level the player already has, not a
		// target level.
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
	/// <summary>
	/// start and configid are both always written, for example "&lt;tag&gt; 1 42".
	/// </summary>
	public int start=0;
	public int configid=0;
	public HangBeginReq()
	{
		SetTag("cHangBegin");
	}

	public override string Serialize()
	{
		return GetTag()+" " + start + " " + configid;
	}
}  
