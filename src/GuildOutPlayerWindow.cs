/*
 * A window for choosing guild members to remove and sending the removal requests. It lists members
 * of the player's guild in the current sort order, dropping the player and anyone whose
 * guildIdentity is not greater than the player's. Clicking a row toggles that member's id in
 * GuildManager.mListOutMenber, and the rows read that list for their selection look. The confirm
 * button is greyed and its collider disabled while the list is empty. Confirming sends one leave
 * request per id and clears the list, and closing the window clears it as well. Sort toggles are
 * told apart by their GameObject names, which must parse as GuildInfo.SortType values.
 */
using UnityEngine;
using DraviLix;
using System;
using System.Collections.Generic;

public class GuildOutPlayerWindow : MyWindow
{
    private List<GuildOutNumberUI> mListGuildNumberUI;
    #region UI
    public BetterScrollView guildMenberScroll;

    [Tooltip("在线状态select")]
    public UIToggle mTgSortTypeOnLine;
    [Tooltip("贡献selected")]
    public UIToggle mTgSortTypeContr;

    [Tooltip("踢出成员按钮")]
    public Transform mTrGetOutPlayerBtn;
    public BoxCollider mBoxGetOutPlayerBtn;

    private TeamInfo mCurSelectTeamInfo;

    protected override void OnInitWindow()
    {
        // The list is ordered by offline time until a sort toggle changes it.
        sortType = GuildInfo.SortType.offtime;

        mListGuildNumberUI = new List<GuildOutNumberUI>();
        // The click handler is attached whenever the scroll reports its rows built, and the cached
        // list is rebuilt from scratch so that RefreshSelect reaches each current row.
        guildMenberScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            mListGuildNumberUI.Clear();
            foreach (var item in _list)
            {
                GuildOutNumberUI tmpUI = item as GuildOutNumberUI;
                tmpUI.actionClickTeamNumber = OnClickTeamNumber;
                mListGuildNumberUI.Add(tmpUI);
            }
        };

        UIEventListener.Get(mTgSortTypeOnLine.gameObject).onClick = OnSortTypeChange;
        UIEventListener.Get(mTgSortTypeContr.gameObject).onClick = OnSortTypeChange;
    }

   
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        
    }

    protected override void OnRegisterEvent()
    {
        GuildManager.Instance.actionGuildMemberUpdate += OnGuildMemberUpdate;
    }


    protected override void OnUnRegister()
    {
        GuildManager.Instance.actionGuildMemberUpdate -= OnGuildMemberUpdate;
        // Each row releases its avatar texture when the window unregisters.
        foreach (var item in mListGuildNumberUI)
        {
            item.Revert();
        }
    }

    

    protected override void OnOpenWindow()
    {
        RefreshOutMenberList();
        RefreshGetOutOkBtn();
    }

    public void RefreshOutMenberList()
    {
        GuildInfo tmpInfo = GuildManager.Instance.GetMyGuild();
        if (tmpInfo != null)
        {
            List<TeamInfo> tmpTeamInfoList = tmpInfo.GetNumberList(sortType,true);

            tmpTeamInfoList.RemoveAll(a =>
            {
                // Keeps only members with a strictly greater guildIdentity than the player's, e.g.
                // with the player at 2, members at 1 or 2 are dropped and a member at 3 is kept;
                // the player's own entry is also removed.
                return a.id == MyTeamInfo.Instance.id || !(a.guildIdentity > MyTeamInfo.Instance.guildIdentity);
            });

            guildMenberScroll.ClearData();
            guildMenberScroll.AddItemList(tmpTeamInfoList);
            guildMenberScroll.ResetPosition();
        }
    }

    private void OnGuildMemberUpdate(GuildInfo _info)
    {
        RefreshOutMenberList();
    }

    private void OnClickTeamNumber(TeamInfo _teaminfo)
    {
        // A click toggles membership: the first click adds the id and a second click removes it,
        // so no id is queued twice.
        if (!GuildManager.Instance.mListOutMenber.Contains(_teaminfo.id))
        {
            GuildManager.Instance.mListOutMenber.Add(_teaminfo.id);
        }
        else
        {
            GuildManager.Instance.mListOutMenber.Remove(_teaminfo.id);
        }

        if (mListGuildNumberUI.Count > 0)
        {
            foreach (var item in mListGuildNumberUI)
            {
                item.RefreshSelect();
            }
        }
        RefreshGetOutOkBtn();
    }

    /// <summary>
    /// 刷新踢出按钮状态
    /// </summary>
    private void RefreshGetOutOkBtn()
    {
        // Any queued id enables the button; with none it is greyed and its collider is turned off
        // so clicks do not reach it.
        bool isOpen = GuildManager.Instance.mListOutMenber.Count > 0;
        Utils.SetGrey(mTrGetOutPlayerBtn, !isOpen);
        mBoxGetOutPlayerBtn.enabled = isOpen;
    }

    private GuildInfo.SortType sortType;

    public  void OnSortTypeChange(GameObject go)
    {
        try
        {
            // Enum.Parse throws if the name does not match a SortType; the catch logs it and keeps
            // the current order.
            GuildInfo.SortType tmpType = (GuildInfo.SortType)Enum.Parse(typeof(GuildInfo.SortType), go.name);
            if (tmpType != sortType)
            {
                sortType = tmpType;
                RefreshOutMenberList();
            }
        }
        catch (Exception e)
        {
            Debug.Log("GuildWindow 386"+e);
        }

    }

    public void OnGetOutMenberClick()
    {
        List<long> outMenbersList = GuildManager.Instance.mListOutMenber;
        if (outMenbersList.Count > 0)
        {
            for (int i = 0; i < outMenbersList.Count; i++) 
            {
                MsgManager.Instance.SendGuildLeaveReq(outMenbersList[i]);
            }
            // The displayed members change once GuildManager raises actionGuildMemberUpdate, which
            // calls RefreshOutMenberList.
            GuildManager.Instance.mListOutMenber.Clear();
        }
    }

    public void  CancelClick()
    {
        UIManager.Instance.CloseWindow<GuildOutPlayerWindow>();
    }

    protected override void OnCloseWindow()
    {
        // The queue lives on the GuildManager singleton, so it is cleared here to stop selections
        // carrying over to the next opening.
        GuildManager.Instance.mListOutMenber.Clear();
    }
    #endregion
}
