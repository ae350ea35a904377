/*
 * Turns server messages about PVP and cross-server events into typed fields. Each constructor
 * passes its message name to SetTag, and OnDeserialize reads the field array by position, in the
 * order given in the class summary. Numbers go through int.Parse or long.Parse, so a missing field
 * throws IndexOutOfRangeException and a non-numeric one throws FormatException. List fields arrive
 * as one string of semicolon-separated records with comma-separated fields. The parsers skip
 * records that have too few fields, so the placeholder "0" yields an empty list. PAQueryAck reuses
 * PAEggAck.ToEgg, so both egg messages parse the same four fields.
 */
using System;
using System.Collections.Generic;
using Message;
using DraviLix;

/// <summary>
/// PVP活动匹配开始/结束，start 大于0为开始，npvpType 为 PvpActivityType
/// sPvpMatchStart(start:npvpType):n1:n2
/// </summary>
public class PvpMatchStartAck : SCNetMsgBaseAck
{
    public int start;
    public int npvpType;

    public PvpMatchStartAck()
    {
        SetTag("sPvpMatchStart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The order here is start then type, the reverse of PvpActivityStartAck below, so copying
        // indexes between the two classes would swap the values.
        start = int.Parse(_datas[0]);
        npvpType = int.Parse(_datas[1]);
    }
}

/// <summary>
/// PVP活动开启/关闭
/// sPvpActivityStart(npvpType:start):n1:n2
/// </summary>
public class PvpActivityStartAck : SCNetMsgBaseAck
{
    public int npvpType;
    public int start;

    public PvpActivityStartAck()
    {
        SetTag("sPvpActivityStart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Type comes first in this message, unlike sPvpMatchStart above.
        npvpType = int.Parse(_datas[0]);
        start = int.Parse(_datas[1]);
    }
}

/// <summary>
/// PVP活动一场战斗的结果，success 大于0为胜利
/// sPvpCombatResult(npvpType:turn:name:point:success):n1:n2:s3:n4:n5
/// </summary>
public class PvpCombatResultAck : SCNetMsgBaseAck
{
    public int npvpType;
    public int turn;
    public string name;
    public int point;
    public int success;

    public PvpCombatResultAck()
    {
        SetTag("sPvpCombatResult");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npvpType = int.Parse(_datas[0]);
        turn = int.Parse(_datas[1]);
        // name is stored as received with no parsing; the other four fields are integers.
        name = _datas[2];
        point = int.Parse(_datas[3]);
        success = int.Parse(_datas[4]);
    }
}

/// <summary>
/// PVP活动战绩，PVPQueryReq 的回复，npvpType 为 PvpActivityType
/// sPVPQuery(npvpType:combatCount:winCount:score):n1:n2:n3:n4
/// </summary>
public class PVPQueryAck : SCNetMsgBaseAck
{
    public int npvpType;
    public int combatCount;
    public int winCount;
    public int score;

    public PVPQueryAck()
    {
        SetTag("sPVPQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npvpType = int.Parse(_datas[0]);
        combatCount = int.Parse(_datas[1]);
        winCount = int.Parse(_datas[2]);
        score = int.Parse(_datas[3]);
    }
}

/// <summary>
/// 跨服活动通知(需同意登录跨服)，type 为 ServiceMapType
/// sCrossActivity(type):n1
/// </summary>
public class CrossActivityAck : SCNetMsgBaseAck
{
    public int type;

    public CrossActivityAck()
    {
        SetTag("sCrossActivity");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 跨服活动结束，返回本服
/// sCrossActivityEnd
/// </summary>
public class CrossActivityEndAck : SCNetMsgBaseAck
{
    public CrossActivityEndAck()
    {
        SetTag("sCrossActivityEnd");
    }

    public override void OnDeserialize(string[] _datas)
    {
    }
}

/// <summary>
/// 跨服王者之战奖励，success 为1胜利，type 为2是皇冠
/// sCrossKingFightAward(success:type:masterexp:petexp:point1:point2):n1:n2:n3:n4:n5:n6
/// </summary>
public class CrossKingFightAwardAck : SCNetMsgBaseAck
{
    public int success;
    public int type;
    /// <summary>
    /// The two experience rewards use long.Parse, so they accept values beyond the int range, while
    /// point1 and point2 are still limited to int.
    /// </summary>
    public long masterexp;
    public long petexp;
    public int point1;
    public int point2;

    public CrossKingFightAwardAck()
    {
        SetTag("sCrossKingFightAward");
    }

    public override void OnDeserialize(string[] _datas)
    {
        success = int.Parse(_datas[0]);
        type = int.Parse(_datas[1]);
        masterexp = long.Parse(_datas[2]);
        petexp = long.Parse(_datas[3]);
        point1 = int.Parse(_datas[4]);
        point2 = int.Parse(_datas[5]);
    }
}

/// <summary>
/// 跨服活动(PvpServerActivity)的阶段(CrossKingFightState)，endTime 为阶段结束时间(毫秒)，roundInfo 为自己各轮的 CrossKingFightWinState 以逗号连接，无为 "0"
/// sPvpServerActivityState(type:state:endTime:roundInfo):n1:n2:n3:s4
/// </summary>
public class PvpServerActivityStateAck : SCNetMsgBaseAck
{
    public int type;
    public int state;
    /// <summary>
    /// Kept as long because a count of milliseconds overflows int after 2^31 ms, about 24.8 days.
    /// </summary>
    public long endTime;
    /// <summary>
    /// roundInfo is stored unsplit; nothing in this class turns it into per-round values.
    /// </summary>
    public string roundInfo;

    public PvpServerActivityStateAck()
    {
        SetTag("sPvpServerActivityState");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        state = int.Parse(_datas[1]);
        endTime = long.Parse(_datas[2]);
        roundInfo = _datas[3];
    }
}

/// <summary>
/// 王者之战本轮双方的出战者，KingCombatQueryReq 的回复，每个 "career,icon,isRole,level,showName" 以分号连接，无为 "0"
/// sKingCombatQuery(type:my:other):n1:s2:s3
/// </summary>
public class KingCombatQueryAck : SCNetMsgBaseAck
{
    public int type;
    public List<ServerKingCombatPlayerInfo> myList;
    public List<ServerKingCombatPlayerInfo> otherList;

    public KingCombatQueryAck()
    {
        SetTag("sKingCombatQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        // Both sides go through ToPlayers, so each message gets fresh lists, and a side sent as
        // "0" gets an empty list rather than null.
        myList = ToPlayers(_datas[1]);
        otherList = ToPlayers(_datas[2]);
    }

    /// <summary>
    /// Splits on the characters in WinUtils.defineSemicolonSplitChar, dropping empty entries, then
    /// splits each record on commas. For example, "3,h1,1,50,X;0" gives one player (career 3, icon
    /// h1, isRole true, level 50, showName X) and skips "0", which has one field instead of five.
    /// </summary>
    private static List<ServerKingCombatPlayerInfo> ToPlayers(string _data)
    {
        List<ServerKingCombatPlayerInfo> list = new List<ServerKingCombatPlayerInfo>();
        foreach (string each in _data.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // Records with fewer than five fields are skipped instead of throwing; fields after
            // the fifth are ignored.
            if (f.Length < 5)
                continue;
            ServerKingCombatPlayerInfo info = new ServerKingCombatPlayerInfo();
            info.career = int.Parse(f[0]);
            info.icon = f[1];
            // Only the exact text "1" counts as true; "0", "2" or "true" all give false.
            info.isRole = f[2] == "1";
            info.level = int.Parse(f[3]);
            info.showName = f[4];
            list.Add(info);
        }
        return list;
    }
}

/// <summary>
/// 连接PK(跨)服，登录时用 account,idActor,idKey,name,type 发 cPkLogin；type 为4时保留当前窗口
/// sConnectPK(ip:port:type:account:idActor:idKey:name):s1:n2:n3:n4:n5:s6:s7
/// </summary>
public class ConnectPKAck : SCNetMsgBaseAck
{
    public string ip;
    public int port;
    public int type;
    public long account;
    public long idActor;
    public string idKey;
    public string name;

    public ConnectPKAck()
    {
        SetTag("sConnectPK");
    }

    public override void OnDeserialize(string[] _datas)
    {
        ip = _datas[0];
        port = int.Parse(_datas[1]);
        type = int.Parse(_datas[2]);
        account = long.Parse(_datas[3]);
        idActor = long.Parse(_datas[4]);
        // idKey and name are stored unparsed, so they keep leading zeros or any other text exactly
        // as sent.
        idKey = _datas[5];
        name = _datas[6];
    }
}

/// <summary>
/// 报名跨服(PVPEnlistReq)已受理，开始匹配；npvpType 为 ServiceMapType
/// sPVPEnlist(npvpType):n1
/// </summary>
public class PVPEnlistAck : SCNetMsgBaseAck
{
    public int npvpType;

    public PVPEnlistAck()
    {
        SetTag("sPVPEnlist");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npvpType = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 乱斗战场(Cr)界面数据，CrWndReq 的回复：isentry 为1时打开界面；赛季剩余秒数、胜场、胜率、皇冠、皇冠排名(0为未上榜)
/// sCrWnd(isentry:remaintime:winfight:winrate:crown:crownrank):n1:n2:n3:s4:n5:n6
/// </summary>
public class CrWndAck : SCNetMsgBaseAck
{
    public int isentry;
    public int remaintime;
    public int winfight;
    /// <summary>
    /// winrate is kept as a string, so its formatting reaches the display as sent instead of being
    /// recomputed from winfight.
    /// </summary>
    public string winrate;
    public int crown;
    public int crownrank;

    public CrWndAck()
    {
        SetTag("sCrWnd");
    }

    public override void OnDeserialize(string[] _datas)
    {
        isentry = int.Parse(_datas[0]);
        remaintime = int.Parse(_datas[1]);
        winfight = int.Parse(_datas[2]);
        winrate = _datas[3];
        crown = int.Parse(_datas[4]);
        crownrank = int.Parse(_datas[5]);
    }
}

/// <summary>
/// 乱斗战场匹配成功：双方 "id,name,level,career,cloth,country,guildname,crown"(guildname 无为0)
/// sCrMatch(my:other):s1:s2
/// </summary>
public class CrMatchAck : SCNetMsgBaseAck
{
    public TeamInfo myTeam;
    public TeamInfo otherTeam;

    public CrMatchAck()
    {
        SetTag("sCrMatch");
    }

    /// <summary>
    /// Unlike the list parsers, this has no length check: a record with fewer than eight comma
    /// fields throws IndexOutOfRangeException. For example, "12,X,40,2,5,1,0,30" gives id 12, level
    /// 40, career 2, clotheID 5, country 1, guildName "0" and crCrown 30.
    /// </summary>
    private static TeamInfo ToTeam(string _data)
    {
        string[] f = _data.Split(',');
        TeamInfo team = new TeamInfo();
        team.id = long.Parse(f[0]);
        team.name = f[1];
        team.level = int.Parse(f[2]);
        team.career = int.Parse(f[3]);
        team.clotheID = int.Parse(f[4]);
        // Country goes into the team's attribute store through SetTeamAttribute rather than into a
        // field of its own.
        team.SetTeamAttribute(TeamAttribute.country, int.Parse(f[5]));
        // guildName keeps the literal "0" when there is no guild; nothing here converts it to
        // empty.
        team.guildName = f[6];
        team.crCrown = int.Parse(f[7]);
        return team;
    }

    public override void OnDeserialize(string[] _datas)
    {
        myTeam = ToTeam(_datas[0]);
        otherTeam = ToTeam(_datas[1]);
    }
}

/// <summary>
/// 乱斗战场对方的加载进度(0-100)
/// sCrLoading(id:rate):n1:n2
/// </summary>
public class CrLoadingAck : SCNetMsgBaseAck
{
    public long id;
    public int rate;

    public CrLoadingAck()
    {
        SetTag("sCrLoading");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // rate is stored as sent, with no clamping to the 0-100 range.
        id = long.Parse(_datas[0]);
        rate = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 斗兽场每日奖励，group 为所在组，rank 为名次
/// sPADailyBonus(group:rank):n1:n2
/// </summary>
public class PADailyBonusAck : SCNetMsgBaseAck
{
    public int group;
    public int rank;

    public PADailyBonusAck()
    {
        SetTag("sPADailyBonus");
    }

    public override void OnDeserialize(string[] _datas)
    {
        group = int.Parse(_datas[0]);
        rank = int.Parse(_datas[1]);
    }
}

/// <summary>
/// 斗兽场战斗回应，eggId 为获得的蛋，0为无
/// sPABattle(eggId):n1
/// </summary>
public class PABattleAck : SCNetMsgBaseAck
{
    public long eggId;

    public PABattleAck()
    {
        SetTag("sPABattle");
    }

    public override void OnDeserialize(string[] _datas)
    {
        eggId = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 斗兽场升组
/// sPAGroupLevelUp(group):n1
/// </summary>
public class PAGroupLevelUpAck : SCNetMsgBaseAck
{
    public int group;

    public PAGroupLevelUpAck()
    {
        SetTag("sPAGroupLevelUp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        group = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 斗兽场信息，PAQueryReq 的回复：所在组和名次，同列的玩家 "serverId,roleId,name,job,level,head,country,group,rank" 以分号连接，
/// 蛋 "id,quality,status,left_seconds" 以分号连接(left_seconds 为孵化结束时间)，无为 "0"
/// sPAQuery(group:rank:players:eggs):n1:n2:s3:s4
/// </summary>
public class PAQueryAck : SCNetMsgBaseAck
{
    /// <summary>
    /// All three containers are created once with the message and refilled on each OnDeserialize,
    /// so a reused instance never carries rows from an earlier message.
    /// </summary>
    public ColosseumPlayerInfo playerInfo = new ColosseumPlayerInfo();
    public List<ColosseumPosInfo> players = new List<ColosseumPosInfo>();
    public List<PAEggsInfo> eggs = new List<PAEggsInfo>();

    public PAQueryAck()
    {
        SetTag("sPAQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        playerInfo.group = int.Parse(_datas[0]);
        playerInfo.rank = int.Parse(_datas[1]);
        // Clearing first means the list holds only this message's rows; a "0" field leaves it
        // empty.
        players.Clear();
        foreach (string each in _datas[2].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // Nine fields are required; shorter records, including the "0" placeholder, are
            // skipped.
            if (f.Length < 9)
                continue;
            ColosseumPosInfo info = new ColosseumPosInfo();
            info.serverId = int.Parse(f[0]);
            info.roleId = long.Parse(f[1]);
            info.name = f[2];
            info.job = int.Parse(f[3]);
            info.level = int.Parse(f[4]);
            info.head = int.Parse(f[5]);
            info.country = int.Parse(f[6]);
            info.group = int.Parse(f[7]);
            info.rank = int.Parse(f[8]);
            players.Add(info);
        }
        eggs.Clear();
        foreach (string each in _datas[3].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            // ToEgg returns null for records with fewer than four fields; those are dropped, so
            // the list never holds null.
            PAEggsInfo egg = PAEggAck.ToEgg(each.Split(','));
            if (egg != null)
                eggs.Add(egg);
        }
    }
}

/// <summary>
/// 斗兽场一个蛋的变化，status 1空 2未孵化 3孵化中 4可领取，left_seconds 为孵化结束时间
/// sPAEgg(id:quality:status:left_seconds):n1:n2:n3:n4
/// </summary>
public class PAEggAck : SCNetMsgBaseAck
{
    public PAEggsInfo egg;

    public PAEggAck()
    {
        SetTag("sPAEgg");
    }

    /// <summary>
    /// Expects id, quality, status and left_seconds in that order and returns null when fewer than
    /// four fields are given. It throws if any of those fields is not a number. It serves both
    /// sPAEgg, where _f is the whole field array, and each comma record of sPAQuery.
    /// </summary>
    public static PAEggsInfo ToEgg(string[] _f)
    {
        if (_f.Length < 4)
            return null;
        PAEggsInfo egg = new PAEggsInfo();
        egg.id = int.Parse(_f[0]);
        egg.quality = int.Parse(_f[1]);
        egg.status = int.Parse(_f[2]);
        egg.left_seconds = long.Parse(_f[3]);
        return egg;
    }

    public override void OnDeserialize(string[] _datas)
    {
        // egg is null when the message carries fewer than four fields, so readers must check it
        // before use.
        egg = ToEgg(_datas);
    }
}

/// <summary>
/// 阵型，MatrixQueryReq/MatrixSetReq 的回复，first 为 "pos,1,partnerId" 以分号连接，无为 "0"
/// sMatrixQuery(type:first):n1:s2
/// </summary>
public class MatrixQueryAck : SCNetMsgBaseAck
{
    public int type;
    public List<FormPosInfo> form = new List<FormPosInfo>();

    public MatrixQueryAck()
    {
        SetTag("sMatrixQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        form.Clear();
        foreach (string each in _datas[1].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // Only the first field (pos) and the third (id) are kept; the middle field is skipped.
            // For example, "1,1,9001" gives pos 1 and id 9001, while "0" is skipped for having one
            // field.
            if (f.Length < 3)
                continue;
            FormPosInfo info = new FormPosInfo();
            info.pos = int.Parse(f[0]);
            info.id = long.Parse(f[2]);
            form.Add(info);
        }
    }
}

/// <summary>
/// 斗兽场战报，"type,time,enemy_name,enemy_id,rank_pos,battle_record_id" 以分号连接，旧的在前，无为 "0"
/// sPABattleHistory(history):s1
/// </summary>
public class PABattleHistoryAck : SCNetMsgBaseAck
{
    public List<HistoryInfo> history = new List<HistoryInfo>();

    public PABattleHistoryAck()
    {
        SetTag("sPABattleHistory");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Rows are added in the order received and never sorted, so index 0 stays the oldest
        // entry.
        history.Clear();
        foreach (string each in _datas[0].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            if (f.Length < 6)
                continue;
            HistoryInfo info = new HistoryInfo();
            info.type = int.Parse(f[0]);
            // time is parsed as a long, like the ids, and stored with no unit conversion.
            info.time = long.Parse(f[1]);
            info.enemy_name = f[2];
            info.enemy_id = long.Parse(f[3]);
            info.rank_pos = int.Parse(f[4]);
            info.battle_record_id = long.Parse(f[5]);
            history.Add(info);
        }
    }
}

/// <summary>
/// 跨服单挑的阶段(CrossCombatState)及其计时起点(毫秒)
/// sCrossCombatState(state:time):n1:n2
/// </summary>
public class CrossCombatStateAck : SCNetMsgBaseAck
{
    public int state;
    /// <summary>
    /// time is a long millisecond value, like endTime in PvpServerActivityStateAck.
    /// </summary>
    public long time;

    public CrossCombatStateAck()
    {
        SetTag("sCrossCombatState");
    }

    public override void OnDeserialize(string[] _datas)
    {
        state = int.Parse(_datas[0]);
        time = long.Parse(_datas[1]);
    }
}

/// <summary>
/// 跨服单挑中某玩家的属性(CrossCombatAttribute)，id 为0或自己时是自己的
/// sCrossCombatAttr(id:attr:value):n1:n2:n3
/// </summary>
public class CrossCombatAttrAck : SCNetMsgBaseAck
{
    public long id;
    public int attr;
    public int value;

    public CrossCombatAttrAck()
    {
        SetTag("sCrossCombatAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // id is kept as sent; nothing here maps 0 to the local player's id.
        id = long.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        value = int.Parse(_datas[2]);
    }
}

/// <summary>
/// 跨服单挑中开始开宝箱: npcid 为宝箱的 NpcData id
/// sStartOpenBox(npcid):n1
/// </summary>
public class StartOpenBoxAck : SCNetMsgBaseAck
{
    public int npcid;

    public StartOpenBoxAck()
    {
        SetTag("sStartOpenBox");
    }

    public override void OnDeserialize(string[] _datas)
    {
        npcid = int.Parse(_datas[0]);
    }
}

/// <summary>
/// 跨服单挑排行，每行 "name,kill,dead,continuekill,exp,honor,server,country"，以分号分隔，"0" 为空
/// sCrossQueryRank(info):s1
/// </summary>
public class CrossQueryRankAck : SCNetMsgBaseAck
{
    public List<ServerCrossQueryRankData> rankList = new List<ServerCrossQueryRankData>();

    public CrossQueryRankAck()
    {
        SetTag("sCrossQueryRank");
    }

    public override void OnDeserialize(string[] _datas)
    {
        rankList.Clear();
        foreach (string each in _datas[0].Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] f = each.Split(',');
            // Rows need all eight fields; shorter ones, including the "0" placeholder, are
            // skipped.
            if (f.Length < 8)
                continue;
            ServerCrossQueryRankData data = new ServerCrossQueryRankData();
            data.name = f[0];
            data.kill = int.Parse(f[1]);
            data.dead = int.Parse(f[2]);
            data.continuekill = int.Parse(f[3]);
            // exp and honor use int.Parse, so a value above 2147483647 throws OverflowException.
            data.exp = int.Parse(f[4]);
            data.honor = int.Parse(f[5]);
            data.server = int.Parse(f[6]);
            data.country = int.Parse(f[7]);
            rankList.Add(data);
        }
    }
}
