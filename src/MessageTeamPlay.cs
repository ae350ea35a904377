/*
 * Parses text, team-matching and equipment-strengthening replies; each ack sets its tag and reads
 * its fields by position.
 */
using System;
using Message;
using UnityEngine;
using DraviLix;

/// <summary>
/// sText回包
/// </summary>
public class TextAck : SCNetMsgBaseAck
{
    // 文字ID
    public int id;

    // 文字中的参数
    public string param;

    public TextAck()
    {
        SetTag("sText");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = int.Parse(_datas[0]);

        // The parameter field is optional and param is empty without it. When present, only field
        // 1 is passed to Utils.GetSpaceString and any later fields are ignored.
        if (_datas.Length >= 2)
        {
            param = Utils.GetSpaceString(_datas[1]);
        }
        else
        {
            param = string.Empty;
        }
    }
}

public class TeamMatchAck : SCNetMsgBaseAck
{
    public int match;

    public TeamMatchAck()
    {
        SetTag("sTeamMatch");
    }

    public override void OnDeserialize(string[] _datas)
    {
        match = int.Parse(_datas[0]);
    }
}

public class EquipAllStrengthenAck : SCNetMsgBaseAck
{
    public long idpet;
    public string info;
    public EquipAllStrengthenAck()
    {
        SetTag("sEquipAllStrengthen");
    }
    public override void OnDeserialize(string[] _datas)
    {
        // Int64.Parse is long.Parse; info stays raw.
        idpet = System.Int64.Parse(_datas[0]);
        info = _datas[1];
    }
}
