/*
 * Shows a team's profile page and a settings page inside one window, switching between them with
 * tab buttons. OnInitWindow maps each RoleInfoPage value to the child transform of the same name
 * and builds the tab controller. OnRefreshCurPage then shows one page root and fills either the
 * player view or the settings view. The shown team and page arrive through the window parameter
 * list, in the same order OnGetWndParamList returns them. Settings controls are reloaded from
 * GameSetting on each refresh, and their change handlers write back to GameSetting. Event
 * subscriptions made in OnRegisterEvent are removed in OnUnRegister, which also releases the
 * loaded icon texture.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class RoleInformationWindow : MyWindow
{
    /// <summary>
    /// Each value's name is also used with transform.Find to locate its page root, so renaming a
    /// value means renaming the matching child object too.
    /// </summary>
    public enum RoleInfoPage
    {
        infobtn,
        settingbtn,
    }
    
    /// <summary>
    /// Filled once in OnInitWindow with one entry per RoleInfoPage value. OnRefreshCurPage indexes
    /// it for every value, so a missing key would throw KeyNotFoundException.
    /// </summary>
    private Dictionary<RoleInfoPage, Transform> mDicTranPage = new Dictionary<RoleInfoPage, Transform>();

    public Transform mTrPlayer;
    public Transform mTrOtherPlayer;

    public Transform mTrSetting;

    public Transform mTrSetBtn;

    public Transform btntr;

    /// <summary>
    /// Defaults to the info page, but OnSetWndParamList overwrites it with the page passed in.
    /// </summary>
    private RoleInfoPage _page = RoleInfoPage.infobtn;
    public Transform mTrBindAcount;

    public Transform mTrGoogleGame;

    private CommonPageCtrl<RoleInfoPage> mCommonPageCtrl;
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    /// <summary>
    /// Compared against MyTeamInfo.Instance by reference in OnRefreshPlayer and SetAttr, but by id
    /// in SetLivelLevel, SetBtn and OnClickChangePage.
    /// </summary>
    TeamInfo mTeamInfo;

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        // The Google games button is only visible when the platform reports that Google login can
        // be shown.
        Utils.SetActive(mTrGoogleGame, PlatformAPI.Instance.canShowGoogleLogin());
        foreach (RoleInfoPage page in Enum.GetValues(typeof(RoleInfoPage)))
        {
            // Find looks up a direct child whose name matches the enum text, for example
            // "settingbtn".
            Transform tran = transform.Find(page.ToString());
            // Dictionary.Add throws on a duplicate key, so this loop must run only once per window
            // instance.
            mDicTranPage.Add(page, tran);
        }

        // Must exist before OnOpenWindow, because OnRefreshCurPage calls SetSelect on it. Tab
        // clicks are routed to OnClickChangePage.
        mCommonPageCtrl = new CommonPageCtrl<RoleInfoPage>(mListCommonPageBtn, OnClickChangePage);

        OnInitPlayer();
        OnInitSetting();
        Utils.SetActive(mSpNewNoticeFlag, false);
   }

    protected override List<object> OnGetWndParamList()
    {
        // Element 0 is the team and element 1 is the page; OnSetWndParamList reads them back by
        // these indices.
        return new List<object> { mTeamInfo, _page };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // A non-TeamInfo element becomes null through "as". OnRefreshPlayer then returns early and
        // leaves the player panels unfilled.
        mTeamInfo = _params[0] as TeamInfo;
        // A list with fewer than two elements throws ArgumentOutOfRangeException here.
        _page = (RoleInfoPage)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens the quick-buy window as a related window, passing the normal op type and this
        // window's independence flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        // Audio 103 plays on open and 104 on close (OnClickClose). The current page is refreshed
        // each time the window opens.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        OnRefreshCurPage();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Every subscription here has a matching removal in OnUnRegister; add and remove handlers
        // in pairs.
        MainGame.Instance.actionConnectPkServerResult += OnConnectPkServerResult;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnAttributeChange;
        MyTeamInfo.Instance.actionTeamStringAttributeChange += OnTeamStringAttributeChange;
        RoalInfoManager.Instance.actionLiveSkillListChange += OnLiveSkillChange;
        RoalInfoManager.Instance.actionFbIconChange += OnFbIconChange;
    }
    protected override void OnUnRegister()
    {
        MainGame.Instance.actionConnectPkServerResult -= OnConnectPkServerResult;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttributeChange;
        MyTeamInfo.Instance.actionTeamStringAttributeChange -= OnTeamStringAttributeChange;
        RoalInfoManager.Instance.actionLiveSkillListChange -= OnLiveSkillChange;
        RoalInfoManager.Instance.actionFbIconChange -= OnFbIconChange;
        // The list collects partner head items through the scroll callback set in OnInitPlayer;
        // each one has its effect reverted on unregister.
        if (otherPlayerPartnerHeadUIList != null)
        {
            foreach (var temp in otherPlayerPartnerHeadUIList)
            {
                temp.ReverEffect();
            }
        }
        // Reads the texture name before clearing the reference, so the loader can release the
        // texture it holds under that name.
        if (mTexFbIcon.mainTexture != null)
        {
            LoaderManager.Instance.RemoveUITexture(mTexFbIcon.mainTexture.name);
            mTexFbIcon.mainTexture = null;
        }
    }

    private void OnConnectPkServerResult(NetworkType _result)
    {
        // Any other connection result is ignored; only a failed PK server connect closes the
        // window.
        if (_result == NetworkType.ConnectFail)
            OnClickClose();
    }

    protected override void OnUpdate()
    {
    }

    void OnClickChangePage(GameObject _go)
    {
        UIEventListener cpb = _go.GetComponent<UIEventListener>();
        // Each tab button must carry a RoleInfoPage in its UIEventListener parameter, or this
        // unboxing cast throws.
        RoleInfoPage page = (RoleInfoPage)cpb.parameter;

        // Clicking the tab that is already shown does nothing.
        if (_page != page)
        {
            if (_page == RoleInfoPage.infobtn)
            {
                // Leaving the info page is blocked while another team is shown. For example,
                // viewing team id 42 while your own id is 7 shows notice 527, and _page stays
                // infobtn.
                if (mTeamInfo != null && mTeamInfo.id != MyTeamInfo.Instance.id)
                {
                    GameNotice.ShowNotice(527);
                    return;
                }
            }

            _page = page;
            OnRefreshCurPage();
        }
    }

    private void OnRefreshCurPage()
    {
        foreach (RoleInfoPage tab in Enum.GetValues(typeof(RoleInfoPage)))
        {
            // Turns on only the root for _page and turns off every other page root.
            Utils.SetActive(mDicTranPage[tab], tab == _page);
        }
        mCommonPageCtrl.SetSelect(_page);

        switch (_page)
        {
            // The info branch hides settings and leaves the own-or-other panel choice to
            // OnRefreshPlayer.
            case RoleInfoPage.infobtn:
                Utils.SetActive(mTrSetting, false);
                OnRefreshPlayer();
                break;
            case RoleInfoPage.settingbtn:
                // The settings branch hides both player panels and shows the settings button and
                // the settings root.
                Utils.SetActive(mTrPlayer, false);
                Utils.SetActive(mTrSetBtn, true);
                Utils.SetActive(mTrOtherPlayer, false);
                Utils.SetActive(mTrSetting, true);
                OnRefreshSetting();
                break;
        }
    }

    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<RoleInformationWindow>(false);
    }

/************************************************ 角色界面 ******************************************/
    #region 角色信息
    //基本信息
    public UISprite mSprIcon;               //头像
    public UILabel mLabName;                //名字
    public UILabel mLabLevel;               //等级
    public UILabel mLabGuild;               //公会
    public UISprite mSprArea;               //国家
    public UILabel mLabPlayerid;            //id
    public UILabel mLabGuildid;            //公会id
    public UILabel mLabServer;             //服务器

    public UISprite mSprSex;                //性别
    public UISprite mSpCareer;              //职业
    public UILabel mLabTitle;//称号信息


    //属性
    public UILabel mLabShengwang;           //声望
    public UILabel mLabPlayerCombat;        //角色战力
    public UILabel mLabPartnerCombat;       //伙伴战力
    public UILabel mLabMountsCombat;        //坐骑战力
    public UILabel mLabRank;                //排名
    
    //领取技能等级
    public UILabel mLabCaiji;               //采集技能等级
    public UILabel mLabWuqi;                //武器技能等级
    public UILabel mLabFangju;              //防具技能等级
    public UILabel mLabShicai;              //食材技能等级
    public UILabel mLabShipin;              //食品技能等级

    //按钮
    public Transform mTrAddFriend;          //添加好友
    public Transform mTrChangeIconBtn;
    public BetterScrollView mPartnerScroll;

    private void OnRefreshPlayer()
    {
        // With no team, the title and panels keep whatever they last showed.
        if (mTeamInfo == null)
            return;
        mLabTitle.text = LanguageManager.Instance.GetLanguage(3242);
        // Reference equality: a different TeamInfo object with your own id still takes the
        // other-player branch.
        if (mTeamInfo == MyTeamInfo.Instance)
        {
            Utils.SetActive(mTrOtherPlayer, false);
            Utils.SetActive(mTrPlayer, true);
            Utils.SetActive(mTrSetBtn, true);
            RefreshMySelfInfo();
        }
        else
        {
            Utils.SetActive(mTrOtherPlayer, true);
            Utils.SetActive(mTrPlayer, false);
            Utils.SetActive(mTrSetBtn, false);
            OnRefreshOtherPlayer();
        }
    }

    void OnInitPlayer()
    {
        // The change-icon button is greyed once at init; nothing here ungreys it.
        Utils.SetGrey(mTrChangeIconBtn, true);

        // Each item the scroll creates is appended to otherPlayerPartnerHeadUIList so OnUnRegister
        // can revert its effect. The foreach cast throws if an item is not an
        // OtherPlayerPartnerHeadUI.
        mPartnerScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (OtherPlayerPartnerHeadUI temp in _list)
            {
                otherPlayerPartnerHeadUIList.Add(temp);
            }
        };
    }
    //列表显示
    public List<OtherPlayerPartnerHeadUI> otherPlayerPartnerHeadUIList = new List<OtherPlayerPartnerHeadUI>();

    private void OnRefreshOtherPlayer()
    {
        if (mTeamInfo == null)
            return;
        // Fills the other-player widgets in order: basic info, attributes, live-skill levels,
        // friend button, then the partner list taken from RoalInfoManager.
        SetInfo();
        SetAttr();
        SetLivelLevel();
        SetBtn();
        OnRefreshPartnerList(mTeamInfo, true);
    }
    // 基本信息
    private void SetInfo()
    {
        mSprIcon.spriteName = mTeamInfo.icon;
        mLabName.text = mTeamInfo.name;
        mLabLevel.text = mTeamInfo.townLevel.ToString();
        mLabLevel.color = GameUtils.GetQualityColor(mTeamInfo.townLevelQulityCount);
        // A sex type other than man or woman leaves the previous sprite in place.
        switch (mTeamInfo.sexType)
        {
            case SexType.man:
                mSprSex.spriteName = "male_icon";
                break;
            case SexType.woman:
                mSprSex.spriteName = "female_icon";
                break;
        }
        // A guildId of 0 is treated as having no guild and shows text 320 for both the guild name
        // and the guild id.
        mLabGuild.text = mTeamInfo.guildId == 0 ? LanguageManager.Instance.GetLanguage(320) : mTeamInfo.guildName;
        mLabGuild.color = GameUtils.guildNameColor;

        mSprArea.spriteName = mTeamInfo.GetCountryIcon();       
        mLabPlayerid.text = mTeamInfo.id.ToString();
        mLabGuildid.text = mTeamInfo.guildId == 0 ? LanguageManager.Instance.GetLanguage(320) : mTeamInfo.guildId.ToString();
        mLabGuildid.color = GameUtils.guildNameColor;
        // The server label always uses the local client's current server name, not a value taken
        // from mTeamInfo.
        mLabServer.text = LanguageManager.Instance.GetLanguage(1552, PlatformAPI.Instance.currentServer.name);
    }

    private void SetAttr()
    {
        mSpCareer.spriteName = mTeamInfo.careerIcon;

        // For your own team the values come from local partner data and the mount label shows "-".
        // For others they come from the figures RoalInfoManager holds.
        if (mTeamInfo == MyTeamInfo.Instance)
        {
            mLabPlayerCombat.text = mTeamInfo.masterPartner.combatValue.ToString();
            // A null combat partner shows "0" instead of throwing.
            mLabPartnerCombat.text = mTeamInfo.combatPartner == null ? 0.ToString() : mTeamInfo.combatPartner.combatValue.ToString();
            mLabMountsCombat.text = "-";
            mLabRank.text = mTeamInfo.arenaRank.ToString();
        }
        else
        {
            mLabPlayerCombat.text = RoalInfoManager.Instance.roleFight.ToString();
            mLabPartnerCombat.text = RoalInfoManager.Instance.petFight.ToString();
            mLabMountsCombat.text = RoalInfoManager.Instance.mountsFight.ToString();
            mLabRank.text = RoalInfoManager.Instance.rank.ToString();
        }
    }

    private void SetLivelLevel()
    {
        List<int> levelList = new List<int>();
        List<LiveSkillInfo> liveSkillInfoList = new List<LiveSkillInfo>();
        // Only fills the labels when the shown team's id differs from your own. Otherwise the
        // labels keep their earlier text.
        if (mTeamInfo.id != MyTeamInfo.Instance.id)
        {
            levelList.Clear();
            foreach (DraviLix.LiveSkillType temp in Enum.GetValues(typeof(DraviLix.LiveSkillType)))
            {
                if (temp == DraviLix.LiveSkillType.caiji)
                    continue;
                // Only the first entry's level is taken from each non-caiji type's make-skill
                // list. Types with an empty list add nothing.
                if (RoalInfoManager.Instance.GetMakeSkillList(temp).Count > 0)
                {
                    levelList.Add(RoalInfoManager.Instance.GetMakeSkillList(temp)[0].level);
                }
            }
            // If no make-skill list other than caiji has any entries, the level shows 0. The
            // gathering label shows the highest first-entry level among the other skill types.
            mLabCaiji.text = LanguageManager.Instance.GetLanguage(69, levelList.DefaultIfEmpty().Max());

            // The second pass skips both caiji and shipin and labels every other type with its
            // highest level.
            foreach (DraviLix.LiveSkillType temp in Enum.GetValues(typeof(DraviLix.LiveSkillType)))
            {
                if (temp == DraviLix.LiveSkillType.caiji ||temp == DraviLix.LiveSkillType.shipin)
                    continue;
                liveSkillInfoList.Clear();
                liveSkillInfoList = RoalInfoManager.Instance.GetMakeSkillList(temp);
                levelList.Clear();
                foreach (var temp2 in liveSkillInfoList)
                {
                    levelList.Add(temp2.level);
                }
                // The child path is built from the enum name, so each labelled type needs a
                // matching "otherPlayer/livelevel/<name>/name" object.
                Transform obj = transform.Find("otherPlayer/livelevel/" + temp.ToString() + "/name");
                if (obj != null)
                {
                    // An empty fetched skill list shows level 0. The label is only written
                    // when a child named after the enum value exists under otherPlayer/livelevel.
                    obj.GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(69, levelList.DefaultIfEmpty().Max());
                }
            }

        }
    }

    void OnLiveSkillChange()
    {
        // Refreshes the other-player panel whichever page is shown, because live-skill data only
        // feeds that panel.
        OnRefreshOtherPlayer();
    }

    #region 按钮
    public void OnClickCaiji()
    {
        // Each of these four buttons opens LiveSkillTipsWindow with the shown team and one fixed
        // level type; only the type differs between them.
        UIManager.Instance.OpenWindowByParamList<LiveSkillTipsWindow>(new List<object> { mTeamInfo, LiveSkillTipsWindow.LiveSkillLevelType.caiji }, false);
    }

    public void OnClickWuqi()
    {
        UIManager.Instance.OpenWindowByParamList<LiveSkillTipsWindow>(new List<object> { mTeamInfo, LiveSkillTipsWindow.LiveSkillLevelType.wuqi }, false);
    }

    public void OnClickFangju()
    {
        UIManager.Instance.OpenWindowByParamList<LiveSkillTipsWindow>(new List<object> { mTeamInfo, LiveSkillTipsWindow.LiveSkillLevelType.fangju }, false);
    }

    public void OnClickShicai()
    {
        UIManager.Instance.OpenWindowByParamList<LiveSkillTipsWindow>(new List<object> { mTeamInfo, LiveSkillTipsWindow.LiveSkillLevelType.shicai }, false);
    }

    public void OnClickProclamation()
    {
        List<GameProclamationInfo> dateList = GameProclamationInfo.SelectProclamation();
        // With no proclamations, the open-history setting is reset to 0 and notice 599 is shown
        // instead of opening the window.
        if (dateList == null || dateList.Count == 0)
        {
            GameSetting.GameProclamationOpenHistory = 0;
            GameNotice.ShowNotice(599);
            return;
        }
           

        UIManager.Instance.OpenWindow<GameProclamationWindow>(false);
    }

    public void OnClickAddFriends()
    {
        // Sends a friend request to the shown team's id with an empty message.
        MsgManager.Instance.SendFriendApplyReq(mTeamInfo.id, string.Empty);
    }
    #endregion

    #region 伙伴
    private void OnRefreshPartnerList(TeamInfo info, bool isOtherPlayer)
    {
        // When isOtherPlayer is true, the list comes from RoalInfoManager and info is not read. A
        // null list leaves the scroll content unchanged.
        List<PartnerInfo> mpartnerInfo = isOtherPlayer ? RoalInfoManager.Instance.GetPlayerPartnerInfo() : info.GetAllPartnerInfo();
        if (mpartnerInfo != null)
        {
            // Clear comes before add so old entries never mix with new ones; ResetPosition then
            // returns the view to its start.
            mPartnerScroll.ClearData();
            mPartnerScroll.AddItemList(mpartnerInfo);
            mPartnerScroll.ResetPosition();
        }
    }

    private void RefreshMySelfInfo()
    {
        if (mTeamInfo != null)
        {
            mSprMyIcon.spriteName = mTeamInfo.icon;
            // The name is read from MyTeamInfo.Instance directly; the caller only reaches this
            // method when mTeamInfo is that same object.
            mLabMyName.text = MyTeamInfo.Instance.name;
            mLabMyLevel.text = mTeamInfo.townLevel.ToString();
            mLabMyLevel.color = GameUtils.GetQualityColor(mTeamInfo.townLevelQulityCount);
            mLabMyGuild.text = mTeamInfo.guildId == 0 ? LanguageManager.Instance.GetLanguage(320) : mTeamInfo.guildName;
            mLabMyGuild.color = GameUtils.guildNameColor;

            mSprMyArea.spriteName = mTeamInfo.GetCountryIcon();
            mLabMyId.text = mTeamInfo.id.ToString();
            // Unlike SetInfo, the server label here is the raw server name without the text 1552
            // format.
            mLabMyServer.text = PlatformAPI.Instance.currentServer.name;
            mLanguageText.text = LoaderManager.Instance.GetLanguageText(GameSetting.languagePackage);
            switch (mTeamInfo.sexType)
            {
                case SexType.man:
                    mSprMySex.spriteName = "male_icon";
                    break;
                case SexType.woman:
                    mSprMySex.spriteName = "female_icon";
                    break;
            }
            mSpMyCareer.spriteName = mTeamInfo.careerIcon;
            mLabMyCareerName.text = mTeamInfo.careerName;

            mLabCombatValue.text = mTeamInfo.masterPartner.combatValue.ToString();
            // SetIcon runs last so the bound-account check and selection marks match the data just
            // written.
            SetIcon();
        }
    }

    private void SetIcon()
    {
        // The account counts as bound when bindFBAccount is non-empty.
        bool isBindFB = !string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount);

        if (isBindFB)
        {
            // GameUtils.SetPlayerIcon receives both the sprite and the texture widget and decides
            // which to use, based on the master partner id, the current sprite name and the fb
            // url.
            GameUtils.SetPlayerIcon(mSprFbIcon, mTexFbIcon, MyTeamInfo.Instance.masterPartner.id, mSprMyIcon.spriteName, MyTeamInfo.Instance.masterPartner.fbUrl);
        }
        else
        {
            // Without a bound account, the sprite stays visible and the texture widget is hidden.
            Utils.SetActive(mSprFbIcon, true);
            Utils.SetActive(mTexFbIcon, false);
        }

        // Only the mark whose index equals the master partner's iconType value is shown. For
        // example, iconType 1 shows mListSelect[1] alone, and a value past the end shows no mark.
        for (int i = 0; i < mListSelect.Count; i++)
        {
            if (i == (int)MyTeamInfo.Instance.masterPartner.iconType)
            {
                Utils.SetActive(mListSelect[i], true);
            }
            else
            {
                Utils.SetActive(mListSelect[i], false);
            }
        }
    }

    void OnFbIconChange(List<FbIconInfo> _list)
    {
        // Refreshes at most once, and only when the changed icons include your own team id.
        foreach (var temp in _list)
        {
            if (temp.id == MyTeamInfo.Instance.id)
            {
                SetIcon();
                break;
            }
        }
    }

    private void SetBtn()
    {
        // The add-friend button is hidden only when the shown team is your own.
        if (mTeamInfo.id == MyTeamInfo.Instance.id)
        {
            Utils.SetActive(mTrAddFriend, false);
        }
        else
        {
            Utils.SetActive(mTrAddFriend, true);
        }
    }

    public void OnClickChangeNormalIcon()
    {
        //切换普通外观
        if (MyTeamInfo.Instance.masterPartner.nowIconUrl.Equals("0"))
        {
            return ;
        }
        // After notice 769 is confirmed, the request sends url "0"; the early return above skips
        // it when the current icon url is already "0".
        GameNotice.ShowNotice(769, delegate(object o)
        {
            UpdateFigureReq _req = new UpdateFigureReq();
            _req.type = QueryFigureType.cur.ToString();
            _req.url = "0";
            NetworkManager.Instance.SendMsgToServer<UpdateFigureReq>(_req);
        });
    }

    public void OnClickChangeFaceBookIcon()
    {
        bool isBindFB = !string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount);
        // Without a bound account, notice 770 offers to open BindAccountWindow and nothing is
        // sent.
        if (!isBindFB)
        {
            GameNotice.ShowNotice(770, delegate(object o)
            {
                UIManager.Instance.OpenWindow<BindAccountWindow>(false);
            });
            return ;
        }
        
        //切换FaceBook外观
        if (MyTeamInfo.Instance.masterPartner.nowIconUrl.Equals(MyTeamInfo.Instance.masterPartner.fbUrl))
        {
            return ;
        }
        GameNotice.ShowNotice(771, delegate(object o)
        {
            // The confirm callback sends nothing when fbUrl is "0", and the check above skips the
            // prompt when the current icon already uses fbUrl.
            if (!MyTeamInfo.Instance.masterPartner.fbUrl.Equals("0"))
            {
                UpdateFigureReq _req = new UpdateFigureReq();
                _req.type = QueryFigureType.cur.ToString();
                _req.url = MyTeamInfo.Instance.masterPartner.fbUrl;
                NetworkManager.Instance.SendMsgToServer<UpdateFigureReq>(_req);
            }
        });
    }
    public void UpSelfIcon()
    {
        GameNotice.ShowNotice(655);
    }
    public void OnClickChangeIcon()
    {
        GameNotice.ShowNotice(69);
    }

    public void OnClickRename()
    {
        // Renaming is refused when either PK check returns true; both checks get the same
        // arguments, including 566.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
            return;
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
            return;
        UIManager.Instance.OpenWindowByParam<ChangeNameWindow>(MyTeamInfo.Instance.masterPartner);
    }

    public void OnClickCountryWindow()
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
            return;
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
            return;
        // The chosen country is sent as a ChooseCountryReq. A later country attribute change
        // reaches OnAttributeChange, which refreshes the current page.
        Action<CountryData> action = delegate(CountryData data)
        {
            ChooseCountryReq req = new ChooseCountryReq();
            req.id = data.id;
            NetworkManager.Instance.SendMsgToServer<ChooseCountryReq>(req);
            
        };
        UIManager.Instance.OpenWindowByParam<ChooseCountryWindow>(action);
    }
    #endregion

    #endregion

    #region 设置
    //其他界面按钮
    public UISprite mSprMyIcon;      //头像
    public UISprite mSprFbIcon;
    public UITexture mTexFbIcon;     //fb头像
    public UILabel mLabMyName;       //名字
    public UILabel mLabMyLevel;      //等级
    public UILabel mLabMyGuild;      //公会
    public UISprite mSprMyArea;      //国家
    public UILabel mLabMyId;         //ID
    public UILabel mLabMyServer;     //服务器

    public UISprite mSprMySex;       //性别
    public UISprite mSpMyCareer;     //职业
    public UILabel mLabMyCareerName; //职业名
    public Transform mTrRename;      //改名按钮

    public UILabel mLabCombatValue;//总战力

    public UILabel mLanguageText;    //语言

    public Transform mTrRight;
    public Transform mTrLeft;

    public UISprite mSprStrangerNews;//拒绝陌生人
    public UISprite mSprTeamInvite;//允许组队
    public UISprite mSprQiecuo;    //允许切搓
    public UISprite mSprKindMatch;    //跨服排队
    public Transform mLanguage;    //语言转换

    public UISprite mSpSecrecy;   //隐私性

    public UISprite mSpNewNoticeFlag;      //是否有宣言更新

    //游戏设置
    public UISlider mQulitySlider;
    public UISlider mSoundSlider;
    public UISlider mBGMSlider;
    public UISlider mPlayerNumSlider;
    //增加语音
    public UISlider mSpeechSlider;
    //滑动条两端显示的数字
    public UILabel mLabMinPlayerNum;
    public UILabel mLabMaxPlayerNum;

    public UIToggle mSoundMute;
    public UIToggle mBGMMute;
    public UIToggle mQulity;
    public UIToggle mPlayerNum;
    public UIToggle mVoice;
    public UIToggle mToScreenDark;
    public UIToggle mToPush;

    void OnInitSetting()
    {

    }

    /// <summary>
    /// Indexed by the master partner's iconType in SetIcon; list order must follow that enum's
    /// numeric values.
    /// </summary>
    public List<UISprite> mListSelect = new List<UISprite>();

    private void OnRefreshSetting()
    {
        mLabTitle.text = LanguageManager.Instance.GetLanguage(3242);

        // SetInfo writes into the other-player widgets from mTeamInfo, which the settings page
        // does not show.
        SetInfo();
 
        // Each check mark is active exactly when its stored setting is true; the toggle handlers
        // below read these marks back.
        Utils.SetActive(mSprStrangerNews, GameSetting.GetGameSetting(GameSettingType.refuseStrangerNews));
        Utils.SetActive(mSprTeamInvite, GameSetting.GetGameSetting(GameSettingType.acceptTeamInvite));
        Utils.SetActive(mSprQiecuo, GameSetting.GetGameSetting(GameSettingType.acceptQiecuo));
        Utils.SetActive(mSprKindMatch, GameSetting.GetGameSetting(GameSettingType.taskmatch));

        Utils.SetActive(mSpSecrecy, GameSetting.GetGameSetting(GameSettingType.secrecy));

        // Maps the stored level onto the slider's 0..1 range. For example, 5 steps and level 2
        // give 2 / 4 = 0.5.
        mQulitySlider.value = (float)GameSetting.qulityLevel / (float)(mQulitySlider.numberOfSteps - 1);
        // An empty stored value falls back to "1", which puts the slider at its maximum.
        mSpeechSlider.value = float.Parse(string.IsNullOrEmpty(GameSetting.SpeechValue) == true ? "1" : GameSetting.SpeechValue);
        mSoundSlider.value = GameSetting.soundEffectVolume;
        mBGMSlider.value = GameSetting.BGMVolume;
        // Mute toggles are inverted: a checked toggle means sound is on, so the stored mute flag
        // is false.
        mSoundMute.value = !GameSetting.soundEffectMute;
        mBGMMute.value = !GameSetting.BGMMute;
        // The Open flags store 0 for on and 1 for off; the handlers below write them the same way.
        mQulity.value = GameSetting.QulityOpen == 0 ? true : false;
        mPlayerNum.value = GameSetting.PlayerNumOpen == 0 ? true : false;
        mVoice.value = GameSetting.VoiceOpen == 0 ? true : false;
        mToPush.value = GameSetting.PushNotification == 0 ? true : false;
        SetToggleValue();

        // EventDelegate.Set replaces any handlers already on each control, so repeated refreshes
        // never stack duplicate callbacks.
        EventDelegate.Set(mQulitySlider.onChange, OnGameQulityLevelChange);
        EventDelegate.Set(mSoundMute.onChange, OnSoundEffectMuteChange);
        EventDelegate.Set(mBGMMute.onChange, OnBGMMuteChange);
        EventDelegate.Set(mSoundSlider.onChange, OnSoundEffectChange);
        EventDelegate.Set(mBGMSlider.onChange, OnBGMEffectChange);
        EventDelegate.Set(mPlayerNumSlider.onChange, OnChangePlayerNum);
        EventDelegate.Set(mQulity.onChange, OnSetQulityChange);
        EventDelegate.Set(mPlayerNum.onChange, OnSetPlayerNumChange);
        EventDelegate.Set(mVoice.onChange, OnSetVoiceChange);
        EventDelegate.Set(mToPush.onChange, OnSetPushNotification);
        EventDelegate.Set(mSpeechSlider.onChange, OnSpeechValueChange);
    }

    void OnAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        // Game-setting changes reload only the settings controls, while a country change refreshes
        // whole current page.
        switch (_attri)
        {
            case TeamAttribute.gamesetting:
                OnRefreshSetting();
                break;
            case TeamAttribute.country:
                OnRefreshCurPage();
                break;
        }
    }

    void OnTeamStringAttributeChange(TeamAttribute _attri, string _old, string _new)
    {
        switch (_attri)
        {
            // A name change refreshes the whole current page so the new name shows.
            case TeamAttribute.nameModifyTime:
                //玩家信息
                OnRefreshCurPage();
                break;
            default:
                break;
        }
    }

    #region 基本
    public void RefuseStrangerNews()
    {
        // The new value is the inverse of whether the check mark is currently shown. The following
        // refresh redraws the mark from the stored setting, and the four handlers below follow the
        // same pattern.
        GameSetting.SetGameSetting(DraviLix.GameSettingType.refuseStrangerNews, !mSprStrangerNews.isActiveAndEnabled);
        OnRefreshSetting();
    }

    public void SetTeamInvite()
    {
        GameSetting.SetGameSetting(DraviLix.GameSettingType.acceptTeamInvite, !mSprTeamInvite.isActiveAndEnabled);
        OnRefreshSetting();
    }

    public void SetQiecuo()
    {
        GameSetting.SetGameSetting(DraviLix.GameSettingType.acceptQiecuo, !mSprQiecuo.isActiveAndEnabled);
        OnRefreshSetting();
    }

    public void SetKindMatch()
    {
        GameSetting.SetGameSetting(DraviLix.GameSettingType.taskmatch, !mSprKindMatch.isActiveAndEnabled);
        OnRefreshSetting();
    }

    public void OnClickSecrecy()
    {
        GameSetting.SetGameSetting(DraviLix.GameSettingType.secrecy, !mSpSecrecy.isActiveAndEnabled);
        OnRefreshSetting();
    }

    public void ClickLanguage()
    {
        // Opens the language window in personal mode; mLanguageText shows the chosen package when
        // RefreshMySelfInfo runs again.
        UIManager.Instance.OpenWindowByParamList<ChangeLanguageWindow>(new List<object> { ChangeLanguageWindow.SetLnagusgeType.personal }, false);
    }
    #endregion

    #region 游戏设置


    /// <summary>
    /// 打字速度
    /// </summary>
    private void OnSpeechValueChange()
    {
        // Stored as text, so OnRefreshSetting parses it back with float.Parse.
        GameSetting.SpeechValue = mSpeechSlider.value.ToString();
    }

    /// <summary>
    ///游戏画质等级
    /// </summary>
    private void OnGameQulityLevelChange()
    {
        // Slider moves are ignored while the quality toggle is off.
        if (mQulity.value)
        {
            // The 0.05 offset absorbs float error before truncation. For example, 4 steps and
            // value 0.6666 give 1.9998 + 0.05 = 2.0498, which truncates to 2; without the offset
            // it would truncate to 1.
            int mCurrent = (int)(mQulitySlider.value * (mQulitySlider.numberOfSteps - 1) + 0.05f);
            GameSetting.qulityLevel = mCurrent;
        }
    }

    private void OnSoundEffectChange()
    {
        GameSetting.soundEffectVolume = mSoundSlider.value;
    }

    private void OnBGMEffectChange()
    {
        GameSetting.BGMVolume = mBGMSlider.value;
    }

    private void OnSoundEffectMuteChange()
    {
        // Inverted like the BGM toggle below: checked means sound plays, so mute is stored as
        // false.
        GameSetting.soundEffectMute = !mSoundMute.value;
    }

    private void OnBGMMuteChange()
    {
        GameSetting.BGMMute = !mBGMMute.value;
    }

    private void OnSetVoiceChange()
    {
        // Stored as 0 when the toggle is checked and 1 when it is not.
        GameSetting.VoiceOpen = mVoice.value ? 0 : 1;
    }

    private void OnSetQulityChange()
    {
        GameSetting.QulityOpen = mQulity.value ? 0 : 1;
    }

    private void OnSetScreenDark()
    {
        GameSetting.ScreenDark = mToScreenDark.value ? 0 : 1;
        PlatformAPI.Instance.SetScreenAutoDarkOpen(mToScreenDark.value == true? true : false);
    }

    private void OnSetPushNotification()
    {
        // 0 means on: every notification is installed. Otherwise pending ones are cleared.
        GameSetting.PushNotification = mToPush.value ? 0 : 1;
        if (GameSetting.PushNotification == 0)
        {
            PlatformAPI.Instance.InstallAllNotification();
        }
        else
        {
            PlatformAPI.Instance.ClearNotification();
        }
             
    }

    private void OnSetPlayerNumChange()
    {
        GameSetting.PlayerNumOpen = mPlayerNum.value ? 0 : 1;
        // Turning the option off sets the visible-player cap to 0. Turning it on restores the
        // stored ViewPlayerNum.
        MainGame.Instance.maxVisiblePlayer = !mPlayerNum.value ? 0 : GameSetting.ViewPlayerNum;

    }


    public void OnChangePlayerNum()
    {
        if (mPlayerNum.value)
        {
            // The index is computed from this slider's value but scaled by the quality slider's
            // step count. For example, with steps 3, list "10,20,30" and value 0.5: 0.5 * 2 + 0.05
            // = 1.05, giving index 1 and a cap of 20. An index past the list end throws.
            int mCurrent = (int)(mPlayerNumSlider.value * (mQulitySlider.numberOfSteps - 1) + 0.05f);
            string[] mStr = GameParamData.Instance.viewPlayerNum.Split(',');
            int num = int.Parse(mStr[mCurrent]);
            MainGame.Instance.maxVisiblePlayer = num;
            GameSetting.ViewPlayerNum = num;
        }
    }

    private void SetToggleValue()
    {
        // The comma list of allowed counts comes from GameParamData; every entry must parse as an
        // int or int.Parse throws.
        string[] mStr = GameParamData.Instance.viewPlayerNum.Split(',');
        if (mStr.Length > 0)
        {
            // The end labels show the first and last entries of the list.
            mLabMinPlayerNum.text = mStr[0];
            mLabMaxPlayerNum.text = mStr[mStr.Length - 1];
        }
        for (int i = 0; i < mStr.Length; i++)
        {
            if (int.Parse(mStr[i]) == GameSetting.ViewPlayerNum)
            {
                // Places the slider at index / 2 for the entry equal to the stored count. For
                // example, list "10,20,30" and stored 30 give 1.0. With no match, the slider keeps
                // its value.
                mPlayerNumSlider.value = i / 2f;
            }
        }
        if (!mPlayerNum.value)
        {
            // With the option off, the visible-player cap is forced to 0 on every settings
            // refresh.
            MainGame.Instance.maxVisiblePlayer = 0;
        }
    }

    #endregion

    #region 新手指引控制界面
    public void OnClickSwitchAccount()
    {
        // Only after notice 549 is confirmed does the game return to the login stage and close
        // this window.
        GameNotice.ShowNotice(549, delegate(object o) 
        {
            MainGame.Instance.ChangeStage<LoginStage>(null, null);
            UIManager.Instance.CloseWindow<RoleInformationWindow>(false);
        });

    }

    public void OnClickBindAccount()
    {
        UIManager.Instance.OpenWindow<BindAccountWindow>(false);
    }

    public void OnClickHelp()
    {
        // All three help buttons call showHelpFAQ, each with its own fixed id.
        PlatformAPI.Instance.showHelpFAQ(-1);
    }

    public void OnClickYinsi()
    {
        PlatformAPI.Instance.showHelpFAQ(4453);
    }

    public void OnClickTiaoKuan()
    {
        PlatformAPI.Instance.showHelpFAQ(4452);
    }


    public void OnClickGoogleGame()
    {
        // The chosen entry's param holds the GoogleGameMenuType as an int, which this callback
        // casts back. A null selection does nothing.
        Action<SimpleSelectInfo> action = delegate(SimpleSelectInfo info)
        {
            if (info != null)
            {
                GoogleGameMenuType type = (GoogleGameMenuType)(int)info.param;
                switch (type)
                {
                    case GoogleGameMenuType.Login:
                        // The login entry toggles: it logs out when already logged in, otherwise
                        // it starts login with argument 3.
                        if (PlatformAPI.Instance.isGoogleGameLogin())
                        {
                            PlatformAPI.Instance.doGoogleLoginOut();
                        }
                        else
                        {
                            PlatformAPI.Instance.doGoogleLogin(3);
                        }
                        break;
                    case GoogleGameMenuType.Achievements:
                        {
                            PlatformAPI.Instance.ShowAchievements();
                            break;
                        }

                    case GoogleGameMenuType.Leaderboards:
                        {
                            PlatformAPI.Instance.ShowLeaderboards();
                            break;
                        }
                }
            }
        };
        var list = new List<SimpleSelectInfo>();
        // The login entry's label, 587 or 584, is chosen from the login state when the menu is
        // built and is not updated while the menu stays open.
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(PlatformAPI.Instance.isGoogleGameLogin() ? 587 : 584), (int)GoogleGameMenuType.Login, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(585), (int)GoogleGameMenuType.Achievements, SimpleSelectInfoType.all));
        list.Add(new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(586), (int)GoogleGameMenuType.Leaderboards, SimpleSelectInfoType.all));

        // The menu opens at the Google button's position relative to this window, shifted by
        // (-400, 200, 0). The parameter order is position, callback, entries, then an empty
        // string.
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object> { Utils.GetOffPosition(mTrGoogleGame, transform) + new Vector3(-400, 200, 0), action, list, "" });
    }
    #endregion

    #endregion
}
