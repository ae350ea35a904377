/*
 * Parses level, hang-up and arena replies. Each class sets its tag and reads fields by position in
 * OnDeserialize, most keeping numbers and raw strings as they come. ArenaQueryAck expands its team
 * list on demand in GetTeamList. ArenaHistoryQueryAck builds its history list during parsing and
 * clears it first, so a reused instance holds only the latest message's entries. Arena entries
 * with too few comma fields are skipped instead of throwing.
 */
using UnityEngine;
using Message;
using DraviLix;

/// <summary>
/// sLevelResult(chapterid:win):n1:n2
/// </summary>
public class LevelResultAck : SCNetMsgBaseAck
{
    public int chapterid;
    public string info;
    public int copyChapterFightId;
	public int star;
	
	public LevelResultAck()
    {
        SetTag("sLevelResult");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Four fields: chapter id, info text, the fight id and the star count; info stays a raw
        // string.
        chapterid = int.Parse(_datas[0]);
        info = _datas[1];
        copyChapterFightId = int.Parse(_datas[2]);
		star = int.Parse(_datas[3]);
    }
}

public class CrossCrFightResultAck : SCNetMsgBaseAck
{
    public int win;
    public int sumscore;
    public int getscore;
    public CrossCrFightResultAck()
    {
        SetTag("sCrossCrFightResult");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // win stays an integer rather than a bool; callers compare it themselves.
        win = int.Parse(_datas[0]);
        sumscore = int.Parse(_datas[1]);
        getscore = int.Parse(_datas[2]);
    }
}

/// <summary>
/// sLevel(c1star:h1star:allStar:info):n1:n2:n3:s4
/// 关卡信息刷新
/// 难度关卡的hardFightId标记为-1，表示还没有打过
/// hardChapterStar表示难度关卡字信息中第一个章节的星星数
/// allStar是对主线章节所获星星的计数，此数值*3之后参与排名计分
/// allStar_hard是对难度关卡所有获得星星的计数
/// allStar一旦计算，随后就不会变化，除非重置主界面
/// 
/// </summary>
public class LevelAck : SCNetMsgBaseAck
{
    public int easyFightId;
    public int easyChapterStar;
    public int hardFightId;
    public int hardChapterStar;
    public int allStar;
    public int allStar_hard;
    public string info;

    public LevelAck()
    {
        SetTag("sLevel");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Seven fields in this order: easy fight id and star, hard fight id and star, the two star
        // totals, then info.
        easyFightId = int.Parse(_datas[0]);
        easyChapterStar = int.Parse(_datas[1]);
        hardFightId = int.Parse(_datas[2]);
        hardChapterStar = int.Parse(_datas[3]);
        allStar = int.Parse(_datas[4]);
        allStar_hard = int.Parse(_datas[5]);
        info = _datas[6];
    }
}

public class ArenaResultAck : SCNetMsgBaseAck
{
    public ArenaResultAck()
    {
        SetTag("sArenaResult");
    }

    /// <summary>
    /// Empty body: the message's fields, if any, are not read.
    /// </summary>
    public override void OnDeserialize(string[] _datas)
    {
        
    }
}

/// <summary>
/// 挂机状态，state 为 HangState，info 为战斗结果时的奖励(ServerAwardData 格式)，无为 "0"
/// sHangState(state:chapterLevelid:info):n1:n2:s3
/// </summary>
public class HangStateAck : SCNetMsgBaseAck
{
    public int state;
    public int chapterLevelid;
    public string info;

    public HangStateAck()
    {
        SetTag("sHangState");
    }

    public override void OnDeserialize(string[] _datas)
    {
        state = int.Parse(_datas[0]);
        chapterLevelid = int.Parse(_datas[1]);
        // info keeps the raw award string, "0" included.
        info = _datas[2];
    }
}

/// <summary>
/// 离线挂机结果，mintime 为挂机秒数，info 为奖励(ServerAwardData 格式)
/// sHangResult(chapterid:info:mintime):n1:s2:n3
/// </summary>
public class HangResultAck : SCNetMsgBaseAck
{
    public int chapterid;
    public string info;
    public int mintime;

    public HangResultAck()
    {
        SetTag("sHangResult");
    }

    public override void OnDeserialize(string[] _datas)
    {
        chapterid = int.Parse(_datas[0]);
        info = _datas[1];
        // mintime is the third field, after info.
        mintime = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 封印区出现宝箱NPC
/// sSealedToBox(npcid):n1
/// </summary>
public class SealedToBoxAck : SCNetMsgBaseAck
{
    public long npcid;

    public SealedToBoxAck()
    {
        SetTag("sSealedToBox");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npcid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 竞技场对手与宝箱状态，cArenaQuery/cArenaRefresh 的回复；state 为每个宝箱一项的逗号表(1已领取，大于1为冷却)，
/// teams 为 "id,name,combatval,level,cloth,career,hasFight" 以分号连接
/// sArenaQuery(state:worldRefreshCD:teams):s1:s2:s3
/// </summary>
public class ArenaQueryAck : SCNetMsgBaseAck
{
    public string state;
    public string worldRefreshCD;
    public string teams;

    public ArenaQueryAck()
    {
        SetTag("sArenaQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        state = _datas[0];
        worldRefreshCD = _datas[1];
        teams = _datas[2];
    }

    /// <summary>
    /// Builds a new list from teams on each call. Entries are split by
    /// WinUtils.defineSemicolonSplitChar and their fields on ','.
    /// </summary>
    public System.Collections.Generic.List<ServerArenaTeam> GetTeamList()
    {
        System.Collections.Generic.List<ServerArenaTeam> list = new System.Collections.Generic.List<ServerArenaTeam>();
        foreach (string each in teams.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // Entries with fewer than seven fields are skipped, so a teams value of "0" gives one
            // short entry and an empty list.
            if (f.Length < 7)
                continue;
            ServerArenaTeam team = new ServerArenaTeam();
            team.id = long.Parse(f[0]);
            team.name = f[1];
            team.combatval = int.Parse(f[2]);
            team.level = int.Parse(f[3]);
            team.cloth = int.Parse(f[4]);
            team.career = int.Parse(f[5]);
            // Fields beyond the seventh are ignored; hasFight stays an integer.
            team.hasFight = int.Parse(f[6]);
            list.Add(team);
        }
        return list;
    }
}

/// <summary>
/// 竞技场宝箱状态(领取后)
/// sArenaBoxState(state):s1
/// </summary>
public class ArenaBoxStateAck : SCNetMsgBaseAck
{
    public string state;

    public ArenaBoxStateAck()
    {
        SetTag("sArenaBoxState");
    }

    public override void OnDeserialize(string[] _datas)
    {
        state = _datas[0];
    }
}

/// <summary>
/// 竞技场宝箱冷却已消除
/// sArenaKillBoxDelay(boxID):n1
/// </summary>
public class ArenaKillBoxDelayAck : SCNetMsgBaseAck
{
    public int boxID;

    public ArenaKillBoxDelayAck()
    {
        SetTag("sArenaKillBoxDelay");
    }

    public override void OnDeserialize(string[] _datas)
    {
        boxID = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 竞技场战报，"enemyId,enemyName,isWin,rank,time" 以分号连接，0为无
/// sArenaHistoryQuery(history):s1
/// </summary>
public class ArenaHistoryQueryAck : SCNetMsgBaseAck
{
    public System.Collections.Generic.List<ArenaHistoryInfo> history = new System.Collections.Generic.List<ArenaHistoryInfo>();

    public ArenaHistoryQueryAck()
    {
        SetTag("sArenaHistoryQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Clearing first keeps entries from an earlier message out of the list.
        history.Clear();
        foreach (string each in _datas[0].Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // A "0" history splits into a single one-field entry, which this check skips, leaving
            // the list empty.
            if (f.Length < 5)
                continue;
            ArenaHistoryInfo info = new ArenaHistoryInfo();
            info.enemyId = long.Parse(f[0]);
            info.enemyName = f[1];
            // isWin is true only for "1"; time is kept as a raw long.
            info.isWin = f[2] == "1";
            info.rank = int.Parse(f[3]);
            info.time = long.Parse(f[4]);
            history.Add(info);
        }
    }
}
