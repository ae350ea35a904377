/*
 * Turns the map and battle messages from the server into typed objects. Each message class gives
 * its tag to SetTag when built and, where it carries data, reads the string fields by position in
 * OnDeserialize. Map coordinates arrive multiplied by ten and are divided back to floats. Several
 * classes keep compact strings and expand them on demand, as GetWinTurnResult, GetWinCombatResult
 * and GetCombatChangeArgs build the battle types from them. AutoPetBattleAck reuses
 * BattleTurnResultAck and CombatResultAck to parse the turns and result packed into its single
 * field array, so their layouts must stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// sNpcAppear(id:configid:levelid:maxhp:hp:x:z:createtime:usetime:progress):s1:s2:n3
/// </summary>
public class NpcAppearAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int configid;
    public int levelid;
    public int maxhp;
    public int hp;
    public int x;           //x/10就是真正的x值
    public int y;           //y/10就是真正的y值
    public int z;           //z/10就是真正的z值
    public long createtime; // clienttime
    public int usetime;     
    public int progress;    // 采集进度
    public long idBattle;
    public string name;     // 名字
    public int add_exp_count;

    public NpcAppearAck()
    {
        SetTag("sNpcAppear");
    }

    /// <summary>
    /// Divides by 10.0f so the tenth is kept: x = 125, y = 0, z = -37 give (12.5, 0, -3.7).
    /// </summary>
    public Vector3 pos
    {
        get { return new Vector3(x/10.0f,y/10.0f,z/10.0f); }
    }

    /// <summary>
    /// Reads twelve fields in a fixed order. A shorter array throws IndexOutOfRangeException, and a
    /// non-numeric number field throws FormatException.
    /// </summary>
    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        configid = int.Parse(_datas[1]);
        levelid = int.Parse(_datas[2]);
        maxhp = int.Parse(_datas[3]);
        hp = int.Parse(_datas[4]);
        x = int.Parse(_datas[5]);
        y = int.Parse(_datas[6]);
        z = int.Parse(_datas[7]);
        createtime = long.Parse(_datas[8]);
        idBattle = long.Parse(_datas[9]);
        name = _datas[10];
        add_exp_count = int.Parse(_datas[11]);

    }
}

/// <summary>
/// sNpcDisappear(id):s1:n2
/// </summary>
public class NpcDisappearAck : Message.SCNetMsgBaseAck
{
    public long id;

    public NpcDisappearAck()
    {
        SetTag("sNpcDisappear");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// sNpcHpShow(id:hp):s1:n2
/// </summary>
public class NpcHpShowAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int hp;

    public NpcHpShowAck()
    {
        SetTag("sNpcHpShow");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        hp = int.Parse(_datas[1]);
    }
}

/// <summary>
/// sNpcAttr(id:value):s1:s2
/// </summary>
public class NpcAttrAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public string value;

    public NpcAttrAck()
    {
        SetTag("sNpcAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
        value = _datas[2];
    }
}

/// <summary>
/// sNpcAwardAttr(configid:attr:value):n1:n2:s3
/// </summary>
public class NpcAwardAttrAck : Message.SCNetMsgBaseAck
{
    public int configid;
    public int attr;
    public string value;

    public NpcAwardAttrAck()
    {
        SetTag("sNpcAwardAttr");
    }

    public override void OnDeserialize(string[] _datas)
    {
        configid = int.Parse(_datas[0]);
        attr = int.Parse(_datas[1]);
        value = _datas[2];
    }
}

public class BossDamageRankAck : Message.SCNetMsgBaseAck
{
    public string info;

    public BossDamageRankAck()
    {
        SetTag("sBossDamageRank");
    }

    /// <summary>
    /// Builds a new list on each call from info. Entries are separated by
    /// WinUtils.defineSemicolonSplitChar, and each is a name and a damage split by
    /// WinUtils.defineCommaSplitChar; an entry's position among the kept entries becomes its rank.
    /// </summary>
    public List<DamageRankInfo> GetDamageRankInfoList()
    {
        List<DamageRankInfo> list = new List<DamageRankInfo>();
        // The string "0" stands for an empty ranking and yields an empty list.
        if (info != "0")
        {
            string[] stringarray = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            int rank = 0;
            foreach (string s in stringarray)
            {
                string[] sub = s.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                // Entries with fewer than two parts are skipped, and parts after the second are
                // ignored.
                if (sub.Length >= 2)
                {
                    DamageRankInfo rankInfo = new DamageRankInfo();
                    // Pre-increment numbers kept entries from 1, and skipped entries take no
                    // number. So for entry A, then a malformed entry, then entry B, the ranks are
                    // 1 and 2.
                    rankInfo.rank = ++rank;
                    rankInfo.name = sub[0];
                    // A damage that is not a whole number within int range throws here and aborts
                    // the whole list.
                    rankInfo.damage = int.Parse(sub[1]);
                    list.Add(rankInfo);
                }
            }
        }

        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        info = _datas[0];
    }
}

public class MyBossDamageAck : Message.SCNetMsgBaseAck
{
    public int value;
    public MyBossDamageAck()
    {
        SetTag("sMyBossDamage");
    }

    public override void OnDeserialize(string[] _datas)
    {
        value = int.Parse(_datas[0]);
    }
}

public class PickBoxPlayerAck : Message.SCNetMsgBaseAck
{
    public long id;
    public string name;
    public PickBoxPlayerAck()
    {
        SetTag("sPickBoxPlayer");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        name = _datas[1];
    }
}

/// <summary>
/// 其他玩家进入地图，pos 为坐标*10，无帮派时 guildname 为 "0"
/// sPlayerEnter(id:level:career:partnerid:petid:name:guildId:guildname:guildidentity:teamid:teampos:teamstate:usetitle:x:y:z:weaponid:clothesid:headwearid:shieldid:mountid:combatid:countryid:petName:weaponStrengthenLevel):n1:n2:n3:n4:n5:s6:n7:s8:n9:n10:n11:n12:s13:n14:n15:n16:n17:n18:n19:n20:n21:n22:n23:s24:n25
/// </summary>
public class PlayerEnterAck : Message.SCNetMsgBaseAck
{
    public long id;
    public int level;
    public int career;
    public int partnerid;
    public int petid;
    public string name;
    public long guildId;
    public string guildname;
    public int guildidentity;
    public long teamid;
    public int teampos;
    public int teamstate;
    public string usetitle;
    public Vector3 pos;
    public int weaponid;
    public int clothesid;
    public int headwearid;
    public int shieldid;
    public int mountid;
    public long combatid;
    public int countryid;
    public string petName;
    public int weaponStrengthenLevel;

    public PlayerEnterAck()
    {
        SetTag("sPlayerEnter");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        level = int.Parse(_datas[1]);
        career = int.Parse(_datas[2]);
        partnerid = int.Parse(_datas[3]);
        petid = int.Parse(_datas[4]);
        name = _datas[5];
        guildId = long.Parse(_datas[6]);
        // "0" stands for no guild name, since an empty field cannot be sent.
        guildname = _datas[7] == "0" ? string.Empty : _datas[7];
        guildidentity = int.Parse(_datas[8]);
        teamid = long.Parse(_datas[9]);
        teampos = int.Parse(_datas[10]);
        teamstate = int.Parse(_datas[11]);
        usetitle = _datas[12];
        // Position arrives as tenths: fields "105", "20", "-33" become (10.5, 2.0, -3.3).
        pos = new Vector3(int.Parse(_datas[13]) / 10f, int.Parse(_datas[14]) / 10f, int.Parse(_datas[15]) / 10f);
        weaponid = int.Parse(_datas[16]);
        clothesid = int.Parse(_datas[17]);
        headwearid = int.Parse(_datas[18]);
        shieldid = int.Parse(_datas[19]);
        mountid = int.Parse(_datas[20]);
        combatid = long.Parse(_datas[21]);
        countryid = int.Parse(_datas[22]);
        petName = _datas[23];
        weaponStrengthenLevel = int.Parse(_datas[24]);
    }
}

/// <summary>
/// 其他玩家离开地图
/// sPlayerLeave(id):n1
/// </summary>
public class PlayerLeaveAck : Message.SCNetMsgBaseAck
{
    public long id;

    public PlayerLeaveAck()
    {
        SetTag("sPlayerLeave");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 其他玩家移动，x,y,z 为坐标*10
/// sMove(id:x:y:z):n1:n2:n3:n4
/// </summary>
public class MoveAck : Message.SCNetMsgBaseAck
{
    public long id;
    public Vector3 pos;

    public MoveAck()
    {
        SetTag("sMove");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
        // Same scaling as PlayerEnterAck; the three coordinates are fields 1 to 3, after the id.
        pos = new Vector3(int.Parse(_datas[1]) / 10f, int.Parse(_datas[2]) / 10f, int.Parse(_datas[3]) / 10f);
    }
}

/// <summary>
/// 一个回合的战斗结果，cmds 为各命令反馈 WinCommandRes.GetMsgString() 以 '#' 连接，无命令为 "0"
/// sBattleTurnResult(turnCount:cmds):n1:s2
/// </summary>
public class BattleTurnResultAck : Message.SCNetMsgBaseAck
{
    /// <summary>
    /// Shared and read-only; GetWinTurnResult splits the cmds string on '#' with it.
    /// </summary>
    public static readonly char[] defineCommandSplitChar = new char[] { '#' };

    public int turnCount;
    public string cmds;

    public BattleTurnResultAck()
    {
        SetTag("sBattleTurnResult");
    }

    /// <summary>
    /// Returns a new WinTurnResult with the turn count and one WinCommandRes per command that
    /// NewWinCommandRes recognises. The list is empty, not null, when cmds is "0".
    /// </summary>
    public WinTurnResult GetWinTurnResult()
    {
        WinTurnResult result = new WinTurnResult();
        result.turnCount = turnCount;
        result.turnList = new List<WinCommandRes>();
        if (cmds != "0")
        {
            // RemoveEmptyEntries drops the gaps left by doubled or trailing '#', so "a##b#" gives
            // two commands.
            string[] list = cmds.Split(defineCommandSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string cmd in list)
            {
                WinCommandRes res = NewWinCommandRes(cmd);
                // Commands NewWinCommandRes cannot build come back null and are left out rather
                // than added as gaps.
                if (res != null)
                {
                    result.turnList.Add(res);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// "type&amp;body": the command type picks the reply class, which parses the body.
    /// </summary>
    public static WinCommandRes NewWinCommandRes(string _str)
    {
        int split = _str.IndexOf('&');
        // IndexOf gives -1 when there is no '&' and 0 when the string starts with it; both mean no
        // type, so null is returned.
        if (split <= 0)
        {
            return null;
        }
        // The text before the first '&' must be an integer or int.Parse throws. For example,
        // "5&x&y" gives type 5 and body "x&y", since only the first '&' splits.
        WinCommandType type = (WinCommandType)int.Parse(_str.Substring(0, split));
        string body = _str.Substring(split + 1);
        switch (type)
        {
            case WinCommandType.defense:
                return new WinDefenseCommandRes(body);
            case WinCommandType.swap:
                return new WinSwapCommandRes(body);
            case WinCommandType.escape:
                return new WinEscapeCommandRes(body);
            case WinCommandType.item:
                return new WinItemCommandRes(body);
            case WinCommandType.summon:
                return new WinSummonCommandRes(body);
            case WinCommandType.grabpet:
                return new WinGrabPetCommandRes(body);
            // attack, skill and noteskill all share WinSkillCommandRes. Any type not listed in the
            // switch falls through to null.
            case WinCommandType.attack:
            case WinCommandType.skill:
            case WinCommandType.noteskill:
                return new WinSkillCommandRes(body);
        }
        return null;
    }

    public override void OnDeserialize(string[] _datas)
    {
        turnCount = int.Parse(_datas[0]);
        cmds = _datas[1];
    }
}

/// <summary>
/// 战斗结束结果，winids 为胜利方队伍ID以 ',' 连接，无为 "0"
/// sCombatResult(battleType:resultType:extraCode:winids):n1:n2:n3:s4
/// </summary>
public class CombatResultAck : Message.SCNetMsgBaseAck
{
    public int battleType;
    public int resultType;
    public int extraCode;
    public string winids;

    public CombatResultAck()
    {
        SetTag("sCombatResult");
    }

    /// <summary>
    /// Builds a new WinCombatResult by casting the three numbers to their enums without a range
    /// check and parsing winids into a list of team ids.
    /// </summary>
    public WinCombatResult GetWinCombatResult()
    {
        WinCombatResult result = new WinCombatResult();
        result.battleType = (WinBattleType)battleType;
        result.wcResultType = (WinCombatResult.WCResultType)resultType;
        result.wcResultExtraCode = (WinCombatResult.WCResultExtraCode)extraCode;
        result.winidlist = new List<long>();
        // With "0" the winner list stays empty. Otherwise each id between separators must parse as
        // long, or the call throws.
        if (winids != "0")
        {
            string[] ids = winids.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (string id in ids)
            {
                result.winidlist.Add(long.Parse(id));
            }
        }
        return result;
    }

    public override void OnDeserialize(string[] _datas)
    {
        battleType = int.Parse(_datas[0]);
        resultType = int.Parse(_datas[1]);
        extraCode = int.Parse(_datas[2]);
        winids = _datas[3];
    }
}

/// <summary>
/// 宠物自动战斗的全部过程，先是回合数n，再是n个回合(同 sBattleTurnResult 的两个字段)，最后是结果(同 sCombatResult 的四个字段)
/// sAutoPetBattle(n:turnCount1:cmds1:...:battleType:resultType:extraCode:winids):n1:n2:s3:...
/// </summary>
public class AutoPetBattleAck : Message.SCNetMsgBaseAck
{
    /// <summary>
    /// Created once with the object and cleared at the start of OnDeserialize, so a reused instance
    /// does not keep turns from an earlier message.
    /// </summary>
    public List<BattleTurnResultAck> turnResultList = new List<BattleTurnResultAck>();
    public CombatResultAck combatResultAck;

    public AutoPetBattleAck()
    {
        SetTag("sAutoPetBattle");
    }

    /// <summary>
    /// Layout: field 0 is the turn count n, then n pairs of turnCount and cmds, then four result
    /// fields. With n = 2 the pairs sit at 1-2 and 3-4 and the result at 5-8, so nine fields are
    /// needed.
    /// </summary>
    public override void OnDeserialize(string[] _datas)
    {
        int count = int.Parse(_datas[0]);
        int index = 1;
        turnResultList.Clear();
        for (int i = 0; i < count; i++)
        {
            BattleTurnResultAck turn = new BattleTurnResultAck();
            // Each pair is handed to a fresh BattleTurnResultAck as a two-element array, so turn
            // parsing stays in one place.
            turn.OnDeserialize(new string[] { _datas[index], _datas[index + 1] });
            turnResultList.Add(turn);
            index += 2;
        }
        combatResultAck = new CombatResultAck();
        string[] result = new string[4];
        // Array.Copy throws ArgumentException when fewer than four fields remain after the turns.
        Array.Copy(_datas, index, result, 0, 4);
        combatResultAck.OnDeserialize(result);
    }
}

/// <summary>
/// 战斗开始，服务器建立战斗后发来：owners 为 n 个 WinPbOwner.ToString()，buffs 为 WinPbBuff 以 ';' 连接，
/// simpleplayer 为 WinPbSimplePlayer，无为 "0"
/// sCombatStart(combatType:combatid:combatturn:battleType:levelid:param:jumpAni:buffs:simpleplayer:n:owner1:...):n1:n2:n3:n4:n5:s6:n7:s8:s9:n10:s11
/// </summary>
public class CombatStartAck : Message.SCNetMsgBaseAck
{
    public CombatType combatType;
    public long combatid;
    public int combatturn;
    public WinBattleType battleType;
    public int levelid;
    public string param;
    public bool jumpAni;
    public List<WinPbBuff> buffs;
    public WinPbSimplePlayer simpleplayer;
    public List<WinPbOwner> owners = new List<WinPbOwner>();

    public CombatStartAck()
    {
        SetTag("sCombatStart");
    }

    /// <summary>
    /// The stage's arguments: the teams on the own team's camp are mine, the others the enemy's.
    /// Each team's fighters become WinInfos; the own team's battle state comes from simpleplayer.
    /// </summary>
    public CombatChangeArgs GetCombatChangeArgs()
    {
        CombatChangeArgs args = new CombatChangeArgs();
        args.combatType = combatType;
        args.combatid = combatid;
        args.combatturn = combatturn;
        args.battleType = battleType;
        args.param = param;
        args.jumpAni = jumpAni;
        args.buffList = buffs;
        // The own team's combat info combines MyTeamInfo.Instance with simpleplayer, which is null
        // when the server sent the none marker.
        args.combatInfo = new CombatSelfInfo(MyTeamInfo.Instance, simpleplayer);
        args.masterPos = MyTeamInfo.Instance.position;
        // Finds the owner whose id equals the local team's id, to learn which camp is ours.
        WinPbOwner mine = owners.Find((a) => { return a.id == MyTeamInfo.Instance.id; });
        // If the local team is not among the owners, WinCombatCamp.Partner is taken as our camp.
        WinCombatCamp mycamp = mine != null ? mine.camp : WinCombatCamp.Partner;
        // Owners sharing our camp go to myCombatTeamList and the rest to otherCombatTeamList, in
        // the order they arrived.
        foreach (WinPbOwner owner in owners)
        {
            TeamInfo team = new TeamInfo();
            team.id = owner.id;
            team.SetTeamAttribute(TeamAttribute.wuxing, owner.wuxing);
            team.SetTeamAttribute(TeamAttribute.country, owner.countryid);
            // Every owner gets a master built from ownerPlayer. combatPartner and assistPartners
            // are optional and are skipped when null.
            team.combatMaster = GameUtils.CreateCombatWinInfo(owner.ownerPlayer);
            if (owner.combatPartner != null)
            {
                team.combatPartner = GameUtils.CreateCombatWinInfo(owner.combatPartner);
            }
            if (owner.assistPartners != null)
            {
                team.assistPartners = new List<WinInfo>();
                foreach (WinPbPlayer wp in owner.assistPartners)
                {
                    team.assistPartners.Add(GameUtils.CreateCombatWinInfo(wp));
                }
            }
            (owner.camp == mycamp ? args.myCombatTeamList : args.otherCombatTeamList).Add(team);
        }
        return args;
    }

    public override void OnDeserialize(string[] _datas)
    {
        combatType = (CombatType)int.Parse(_datas[0]);
        combatid = long.Parse(_datas[1]);
        combatturn = int.Parse(_datas[2]);
        battleType = (WinBattleType)int.Parse(_datas[3]);
        levelid = int.Parse(_datas[4]);
        param = _datas[5];
        // Only the exact string "1" turns the jump animation on; any other value gives false.
        jumpAni = _datas[6] == "1";
        // WinUtils.GetListBySplitString splits the buffs on ';' into WinPbBuff objects.
        buffs = WinUtils.GetListBySplitString<WinPbBuff>(_datas[7], ';');
        // A field equal to WinUtils.winNoneString leaves simpleplayer null; otherwise a
        // WinPbSimplePlayer is built from the text.
        simpleplayer = _datas[8] == WinUtils.winNoneString ? null : new WinPbSimplePlayer(_datas[8]);
        // The count in field 9 says how many owner strings follow from field 10. A count larger
        // than the remaining fields throws IndexOutOfRangeException.
        int count = int.Parse(_datas[9]);
        owners.Clear();
        for (int i = 0; i < count; i++)
        {
            WinPbOwner owner = new WinPbOwner();
            // Owners whose InitByString returns false are dropped, so owners can hold fewer
            // entries than the count.
            if (owner.InitByString(_datas[10 + i]))
            {
                owners.Add(owner);
            }
        }
    }
}

/// <summary>
/// 战斗开始确认，WinCombatStartReq 的回复
/// sWinCombatStart(combatid):n1
/// </summary>
public class WinCombatStartAck : Message.SCNetMsgBaseAck
{
    public long combatid;

    public WinCombatStartAck()
    {
        SetTag("sWinCombatStart");
    }

    public override void OnDeserialize(string[] _datas)
    {
        combatid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// 回合等待指令，curTime/nowTime 为服务器时间(ticks)，curTime 为 0 表示刚开始
/// sWinWait(combatid:turnCount:curTime:nowTime):n1:n2:n3:n4
/// </summary>
public class WinWaitAck : Message.SCNetMsgBaseAck
{
    public long combatid;
    public int turnCount;
    public long curTime;
    public long nowTime;

    public WinWaitAck()
    {
        SetTag("sWinWait");
    }

    /// <summary>
    /// Copies the turn and both times into a new WinWaitResult; combatid stays on the ack for the
    /// caller to check.
    /// </summary>
    public WinWaitResult GetWinWaitResult()
    {
        WinWaitResult result = new WinWaitResult();
        result.turnCount = turnCount;
        result.curTime = curTime;
        result.nowTime = nowTime;
        return result;
    }

    public override void OnDeserialize(string[] _datas)
    {
        combatid = long.Parse(_datas[0]);
        turnCount = int.Parse(_datas[1]);
        curTime = long.Parse(_datas[2]);
        nowTime = long.Parse(_datas[3]);
    }
}

/// <summary>
/// 某队伍本回合指令已下达完毕
/// sWinReady(combatid:turnCount:ownerid):n1:n2:n3
/// </summary>
public class WinReadyAck : Message.SCNetMsgBaseAck
{
    public long combatid;
    public int turnCount;
    public long ownerid;

    public WinReadyAck()
    {
        SetTag("sWinReady");
    }

    /// <summary>
    /// Copies turnCount and ownerid into a new WinReadyResult; combatid is not part of it.
    /// </summary>
    public WinReadyResult GetWinReadyResult()
    {
        WinReadyResult result = new WinReadyResult();
        result.turnCount = turnCount;
        result.ownerid = ownerid;
        return result;
    }

    public override void OnDeserialize(string[] _datas)
    {
        combatid = long.Parse(_datas[0]);
        turnCount = int.Parse(_datas[1]);
        ownerid = long.Parse(_datas[2]);
    }
}

/// <summary>
/// 战斗同步，CombatSyncReq 的回复，info 为 WinPbSyncCombat.ToString()
/// sCombatSync(info):s1
/// </summary>
public class CombatSyncAck : Message.SCNetMsgBaseAck
{
    public WinPbSyncCombat combat;

    public CombatSyncAck()
    {
        SetTag("sCombatSync");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // A new WinPbSyncCombat is made on every parse and filled from the single text field.
        combat = new WinPbSyncCombat();
        combat.InitByString(_datas[0]);
    }
}

/// <summary>
/// 战斗同步失败(没有进行中的战斗)
/// sCombatSyncFail
/// </summary>
public class CombatSyncFailAck : Message.SCNetMsgBaseAck
{
    /// <summary>
    /// Carries no fields and does not override OnDeserialize; the arrival of the message is its
    /// whole content.
    /// </summary>
    public CombatSyncFailAck()
    {
        SetTag("sCombatSyncFail");
    }
}

/// <summary>
/// 放弃战斗的结果
/// sCombatGiveUp(combatid:success):n1:n2
/// </summary>
public class CombatGiveUpAck : Message.SCNetMsgBaseAck
{
    public long combatid;
    public bool success;

    public CombatGiveUpAck()
    {
        SetTag("sCombatGiveUp");
    }

    public override void OnDeserialize(string[] _datas)
    {
        combatid = long.Parse(_datas[0]);
        // success is true only for the exact string "1".
        success = _datas[1] == "1";
    }
}
