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
    /// <summary>
    /// Coordinates are sent as integers scaled by 10, so 153 means 15.3.
    /// </summary>
    public int x;           //x/10就是真正的x值
    public int y;           //y/10就是真正的y值
    public int z;           //z/10就是真正的z值
    public long createtime; // clienttime
    /// <summary>
    /// Never set by OnDeserialize, so it keeps its default of 0.
    /// </summary>
    public int usetime;     
    /// <summary>
    /// Never set by OnDeserialize, so it keeps its default of 0.
    /// </summary>
    public int progress;    // 采集进度
    public long idBattle;
    public string name;     // 名字
    public int add_exp_count;

    public NpcAppearAck()
    {
        SetTag("sNpcAppear");
    }

    public Vector3 pos
    {
        // Divides by 10.0f rather than 10 so the tenths are kept: x=153 gives 15.3, not 15.
        get { return new Vector3(x/10.0f,y/10.0f,z/10.0f); }
    }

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
        // Field 9 is the battle id, not usetime as the header lists; the wire order in this method
        // wins over the summary.
        idBattle = long.Parse(_datas[9]);
        name = _datas[10];
        // Needs at least 12 fields; a shorter reply throws IndexOutOfRangeException.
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
        // The name picks which NPC attribute the value updates.
        name = _datas[1];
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

    public List<DamageRankInfo> GetDamageRankInfoList()
    {
        List<DamageRankInfo> list = new List<DamageRankInfo>();
        // "0" means no entries; any other text is split into "name,damage" pairs.
        if (info != "0")
        {
            string[] stringarray = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            int rank = 0;
            foreach (string s in stringarray)
            {
                string[] sub = s.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                // Segments with fewer than two parts are skipped, and they do not use up a rank
                // number.
                if (sub.Length >= 2)
                {
                    DamageRankInfo rankInfo = new DamageRankInfo();
                    // Ranks start at 1 and follow the server's order, so the list must already be
                    // sorted by damage.
                    rankInfo.rank = ++rank;
                    rankInfo.name = sub[0];
                    // int.Parse throws on a non-numeric damage value and drops the whole list.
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
