/*
 * Draws one row of a scrollable server list and reports clicks on it. OnInit caches child widgets
 * by name. Each time the scroll view assigns Data, the row redraws the name, the status colour,
 * the new-server marker and a marker for servers listed in the account's roleServers.
 * OnClickSelect passes the row's ServerItemInfo to whatever handler is attached.
 */
using UnityEngine;
using System;

public class LoginServerItemUI : BetterScrollObject
{
    public Action<ServerItemInfo> actionClickSelect;
    private UILabel mLabName;
    private UISprite mSpStatus;
    private Transform mTrNewServer;
    private Transform mTrHasMan;

    protected override void OnInit()
    {
        // Child lookups use exact names. A missing "name" or "Condition" child makes GetComponent
        // throw here.
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mSpStatus = transform.Find("Condition").GetComponent<UISprite>();
        mTrNewServer = transform.Find("New");
        mTrHasMan = transform.Find("Man");
    }

    /// <summary>
    /// Returns null while Data is unset, and throws if Data holds anything other than a
    /// ServerItemInfo.
    /// </summary>
    ServerItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ServerItemInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        ServerItemInfo info = nowInfo;
        if (info != null)
        {
            mLabName.text = info.name;
            ServerStatus stat = (ServerStatus)info.status;
            mSpStatus.color = GameUtils.getServerStatusColor(stat);
            Utils.SetActive(mTrNewServer, info.isNew > 0 ? true : false);
            //查询账号是否有该服务器角色
            System.Collections.Generic.List<int> serverList = PlatformAPI.Instance.accountInfo.roleServers;
            // IndexOf returns -1 when serverid is absent, so the marker shows only for servers
            // where the account has a role.
            Utils.SetActive(mTrHasMan, serverList.IndexOf(info.serverid) > -1 ? true : false);
        }
    }
    public void OnClickSelect()
    {
        // Clicks are dropped when no handler is attached; a row without Data passes null.
        if (actionClickSelect != null)
        {
            actionClickSelect(nowInfo);
        }
    }
}
