/*
 * Parses mail messages. MailNewAck reads no fields, MailDelAck reads one mail id, and MailBreifAck
 * reads a 22-field mail summary only when enough fields arrived, reporting the outcome in
 * notwrong.
 */
using Message;

/// <summary>
/// sMailNew:n1:s2
/// </summary>
public class MailNewAck : SCNetMsgBaseAck
{
    public MailNewAck()
    {
        SetTag("sMailNew");
    }

    /// <summary>
    /// Empty body; only the tag matters for this message.
    /// </summary>
    public override void OnDeserialize(string[] _datas)
    {

    }
}

/// <summary>
/// sMailDel:n1:n2
/// </summary>
public class MailDelAck : SCNetMsgBaseAck
{
    public long id;

    public MailDelAck()
    {
        SetTag("sMailDel");
    }


    public override void OnDeserialize(string[] _datas)
    {
        id = long.Parse(_datas[0]);
    }
}

public class MailBreifAck : SCNetMsgBaseAck
{
    public long id;          //邮件唯一ID
    public int state;      //状态，未开启为0，已开启为1
    public int mailid;     //邮件ID
    public string items;   //邮件附件列表
    public string title;
    public string writer;
    public string info;
    public long unCreateTim;
    public int type;
    public string param;
    public int gold;
    public int mallmoney;
    public int money;
    public int vp;
    public int guildcontribution;
    public int trophy;
    public int crown;
    public int honor;
    public int kind;
    public int soul;
    public int awardid;
    public long detail;// 给副本通关玩家的额外奖励

    /// <summary>
    /// Set by OnDeserialize; it is true only when at least 22 fields arrived and parsing went
    /// ahead.
    /// </summary>
    public bool notwrong = false;

    public MailBreifAck()
    {
        SetTag("sMailBreif");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // With fewer than 22 fields nothing else is read, and the other fields keep their earlier
        // values (defaults on a new object). Callers should check notwrong first.
        notwrong = _datas.Length >= 22;
        if (!notwrong)
            return;

        id = long.Parse(_datas[0]);
        state = int.Parse(_datas[1]);
        mailid = int.Parse(_datas[2]);
        // items, title, writer, info and param stay raw strings.
        items = _datas[3];
        title = _datas[4];
        writer = _datas[5];
        info = _datas[6];
        unCreateTim = long.Parse(_datas[7]);
        type = int.Parse(_datas[8]);
        param = _datas[9];
        gold = int.Parse(_datas[10]);
        mallmoney = int.Parse(_datas[11]);
        money = int.Parse(_datas[12]);
        vp = int.Parse(_datas[13]);
        guildcontribution = int.Parse(_datas[14]);
        trophy = int.Parse(_datas[15]);
        crown = int.Parse(_datas[16]);
        honor = int.Parse(_datas[17]);
        kind = int.Parse(_datas[18]);
        soul = int.Parse(_datas[19]);
        awardid = int.Parse(_datas[20]);
        detail = long.Parse(_datas[21]);
    }
}
