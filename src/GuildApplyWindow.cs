/*
 * Lists the players applying to join the player's guild and lets officers accept or clear them all
 * and toggle auto-join. Opening only sends a list request. The reply arrives through
 * GuildManager's applicant-change event, which rebuilds the scroll list and requests applicant
 * icons. Icon replies update the stored applicant data in place and refresh the visible rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildApplyWindow:MyWindow
{
    public Transform mTrClearAllApply;

    public Transform mTrAgressAllApply;
    public BetterScrollView mScrollAppy;
    public Transform mTrApplyTips;
    public Transform mTrAutoJoin;
    public UIToggle mTgAutoJoin;

    private List<GuildAppyNumberUI> mListGuildAppyNumberUI = new List<GuildAppyNumberUI>();
    /// <summary>
    /// After a refresh this is the same list object as the guild's appyNumberList, so the url
    /// writes in OnFbIconChange reach the data that the scroll rows show.
    /// </summary>
    private List<ServerGuildAppyNumber> mListServerGuildAppyNumber = new List<ServerGuildAppyNumber>();

    protected override void OnInitWindow()
    {
        Utils.SetActive(mTrAutoJoin, false);
        // The auto-join row stays hidden and off until guild data arrives in
        // OnRefreshShowNumberType.
        mTgAutoJoin.value = false;
        mScrollAppy.gameObject.SetActive(true);
        mScrollAppy.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListGuildAppyNumberUI.Clear();
            foreach(BetterScrollObject _item in _list)
            {
                GuildAppyNumberUI item = _item as GuildAppyNumberUI;
                mListGuildAppyNumberUI.Add(item);
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        GuildJoinListReq req = new GuildJoinListReq();
        NetworkManager.Instance.SendMsgToServer(req);
    }


    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        GuildManager.Instance.actionMyAppyNumberChange += OnGuildAppyNumberUpdate;
        GuildManager.Instance.updateClearApplyNumber += OnRefreshShowNumberType;

        RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
    }

    protected override void OnUnRegister()
    {
        GuildManager.Instance.actionMyAppyNumberChange -= OnGuildAppyNumberUpdate;
        GuildManager.Instance.updateClearApplyNumber -= OnRefreshShowNumberType;

        RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
        foreach(GuildAppyNumberUI numberUI in mListGuildAppyNumberUI)
        {
            numberUI.Revert();
        }
    }

    private void OnGuildAppyNumberUpdate(List<ServerGuildAppyNumber> _list)
    {
        OnRefreshShowNumberType();
    }


    protected override void OnUpdate()
    {
       
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuildApplyWindow>();
    }

    public void OnChangeAutoJoin()
    {
        GuildSetAutoJoinReq req = new GuildSetAutoJoinReq();
        // Sends the toggle's new state as 1 for on and 0 for off.
        req.isOpen = mTgAutoJoin.value ? 1 : 0;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    private void OnRefreshShowNumberType()
    {
        GuildInfo guildInfo = GuildManager.Instance.GetMyGuild();
        if(guildInfo == null)
            return;
        // Two title lookups are used: the guild's own title data decides whether the auto-join row
        // shows, and the config entry for the player's guildIdentity decides the clear-all and
        // agree-all buttons.
        GuildTitleData guildTitleData=guildInfo.GetTitleData();
        if(guildTitleData != null)
        {
            Utils.SetActive(mTrAutoJoin, guildTitleData.guildJoin == 1);
        }
        mTgAutoJoin.value = guildInfo.jion_State == 1;
        mListServerGuildAppyNumber=guildInfo.appyNumberList;
        List<long> roleids = new List<long>();
        foreach(ServerGuildAppyNumber _apply in guildInfo.appyNumberList)
        {
            roleids.Add(_apply.id);
        }
        // Icons for all applicants are requested before the list is rebuilt; the answers come back
        // through OnFbIconChange.
        MsgManager.Instance.SendQueryIconMsg(roleids, "cur");
        mScrollAppy.ClearData();
        mScrollAppy.AddItemList<ServerGuildAppyNumber>(guildInfo.appyNumberList);
        mScrollAppy.ResetPosition();

        if(guildInfo.appyNumberList!=null&& guildInfo.appyNumberList.Count>0)
        {
            Utils.SetActive(mTrApplyTips,false);
        }
        else
        {
            Utils.SetActive(mTrApplyTips,true);
        }

        GuildTitleData titleData = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
        if(titleData != null && titleData.guildJoin == 1)
        {
            Utils.SetActive(mTrClearAllApply, true);
            Utils.SetActive(mTrAgressAllApply, true);
        }
        else
        {
            Utils.SetActive(mTrClearAllApply, false);
            Utils.SetActive(mTrAgressAllApply, false);
        }
    }

    private void OnFbIconChange(List<FbIconInfo> _list)
    {
        foreach(FbIconInfo fbInfo in _list)
        {
            FbIconInfo info = fbInfo;
            // Finds the stored applicant with the same id; an applicant whose url already matches
            // is left unchanged.
            ServerGuildAppyNumber number = mListServerGuildAppyNumber.Find((ServerGuildAppyNumber a) => { return a.id == info.id; });
            if(number != null && number.iconUrl != info.url)
            {
                number.iconUrl=info.url;
            }
        }
        foreach(GuildAppyNumberUI guildApplyNumberUI in mListGuildAppyNumberUI)
        {
            guildApplyNumberUI.RefreshUI();
        }
    }
    public void OnClickClearAll()
    {
        GuildClearApplyReq req = new GuildClearApplyReq();
        // Type 1 asks the server to clear every pending application; OnClickAgreeAll sends type 0
        // to accept them all.
        req.type = 1;
        NetworkManager.Instance.SendMsgToServer(req);
    }


    public void OnClickAgreeAll()
    {
        GuildInfo guildInfo = GuildManager.Instance.GetMyGuild();
        if(guildInfo!=null)
        {
            GuildLevelData gldata = guildInfo.GetLevelData();
            // Blocks acceptance when numberCount plus appynumber exceeds the level's number. With
            // number 30, numberCount 25 and appynumber 6, the sum 31 exceeds 30, so notice 658 is
            // shown. Nothing is sent when the player has no guild.
            if(gldata!=null&& gldata.number< guildInfo.numberCount+guildInfo.appynumber)
            {
                GameNotice.ShowNotice(658);
                return;
            }
            GuildClearApplyReq req = new GuildClearApplyReq();
            req.type = 0;
            NetworkManager.Instance.SendMsgToServer(req);
        }
    }


}
