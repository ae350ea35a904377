using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ServerShopPartnerData
{
    public int configid;
    public int num;

    public ServerShopPartnerData(string _info)
    {
        // Expects "configid,num"; RemoveEmptyEntries means an empty part shifts the indexes and an
        // index error is thrown.
        string[] partnerInfo = _info.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        configid = int.Parse(partnerInfo[0]);
        num = int.Parse(partnerInfo[1]);
    }
}

/// <summary>
/// sShopRefresh(type):n1:s2
/// </summary>
public class ShopRefreshAck : Message.SCNetMsgBaseAck
{
    public int type;
    public string info;

    public ShopRefreshAck()
    {
        SetTag("sShopRefresh");
    }

    public List<ServerShopPartnerData> GetPartnerList()
    {
        List<ServerShopPartnerData> list = new List<ServerShopPartnerData>();

        // Unlike the other lists there is no "0" check, so a "0" reply would become one entry and
        // fail inside the constructor.
        string[] sublist = info.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string str in sublist)
        {
            list.Add(new ServerShopPartnerData(str));
        }
        return list;
    }

    public override void OnDeserialize(string[] _datas)
    {
        type = int.Parse(_datas[0]);
        info = _datas[1];
    }
}
