/*
 * Runs the login screen. It shows either an editable account field or the platform sign-in
 * buttons, starts one of several platform logins, and reacts to the platform's login callback by
 * fetching the server list and swapping the login panel for the start panel. The selected server
 * is stored on PlatformAPI.Instance.currentServer: the server-list popup writes it through
 * OnSelectServer, and RefreshCurrentServer copies it into the name label and the status sprite.
 * Each login button sets mbHandingLogin and OnPlatformLogin clears it, so further login clicks are
 * ignored until the callback arrives. OnRegisterEvent and OnUnRegister add and remove the same
 * handler on actionPlatformLogin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LoginWindow : MyWindow
{
    /// <summary>
    /// Shown only when the platform does not use auth login. On guest login, non-empty text in this
    /// field is parsed as a long and stored as the device id.
    /// </summary>
    public UIInput mInputAccount;
    Transform dataTrans;

    public Transform mTransCurrentServer;
    UILabel mLabCurrentServerName;
    UISprite mSPCurrentServerStatus;

    public Transform mTransServerList;
    public BetterScrollView mSVServer;
    public BetterScrollView mSVLastLoginServer;


    public Transform mTrLoginContainer;
    public Transform mTrStartContainer;
    public Transform mTrGoogleLogin;
    public Transform mTrGameCenterLogin;

    /// <summary>
    /// Caches the "name" label and "Condition" sprite under mTransCurrentServer and wires both
    /// server scroll views so that clicking a row selects that server.
    /// </summary>
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mbLockDepth = true;
        dataTrans = transform.Find("data");
        // Without auth login, the account field starts out holding the current device id and can
        // be edited before a guest login.
        if( !PlatformAPI.Instance.authLogin)
        {
            mInputAccount.gameObject.SetActive( true);
            mInputAccount.value = PlatformAPI.Instance.GetDeviceId();
        }
        else
        {
            mInputAccount.gameObject.SetActive( false);
        }

        Utils.SetActive( mTrGoogleLogin, PlatformAPI.Instance.canShowGoogleLogin()  );
        Utils.SetActive( mTrGameCenterLogin, PlatformAPI.Instance.canShowGameCenterLogin() );

        mLabCurrentServerName = mTransCurrentServer.Find("name").GetComponent<UILabel>();
        mSPCurrentServerStatus = mTransCurrentServer.Find("Condition").GetComponent<UISprite>();

        // Both scroll views share this callback. After a view builds its rows, each row's click
        // goes to OnSelectServer, and clicks that carry a null server info are dropped.
        BetterScrollView.BetterScrollCallBack act = delegate( BetterList<BetterScrollObject> _list){            
            foreach (BetterScrollObject soi in _list)
			{
                LoginServerItemUI item = soi as LoginServerItemUI;
                item.actionClickSelect = delegate(ServerItemInfo serverItemInfo)
				{
                    if (serverItemInfo != null)
					{
						OnSelectServer(serverItemInfo);
					}
				};
			}
        };
        mSVServer.OnScrollInitFinish = act;
        mSVLastLoginServer.OnScrollInitFinish = act;

        mbFullScreen = true;
    }

    /// <summary>
    /// Stores the choice on PlatformAPI, closes the list popup and repaints the current-server
    /// display.
    /// </summary>
    void OnSelectServer(ServerItemInfo serverItemInfo)
    {
        	PlatformAPI.Instance.currentServer = serverItemInfo;
        
			Utils.SetActive( mTransServerList, false);
            RefreshCurrentServer();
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

    /// <summary>
    /// Every open returns to the login panel with the server list hidden. It repaints the current
    /// server, which may be empty, applies the visible-player cap and reports game step 2 to the
    /// platform.
    /// </summary>
    protected override void OnOpenWindow()
    {
        Utils.SetActive( mTransServerList, false);

        Utils.SetActive( mTrStartContainer, false );
        Utils.SetActive( mTrLoginContainer, true );

        RefreshCurrentServer();
        SetMaxVisiblePlayer();
        
        PlatformAPI.Instance.TraceGameStep( 2);

        
    }

    /// <summary>
    /// Clears the in-flight flag first, so the login buttons work again even when the account turns
    /// out to be missing. A null accountInfo shows notice 584 and leaves the login panel in place.
    /// Otherwise the server list is requested and the start panel replaces the login panel.
    /// </summary>
    void OnPlatformLogin()
    {
		mbHandingLogin = false;
		//自动整体登陆成功
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>( false);
        if (PlatformAPI.Instance.accountInfo == null)
        {
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
            GameNotice.ShowNotice(584);
            return;
        }
		getServerList();
        Utils.SetActive( mTrStartContainer, true );
        Utils.SetActive( mTrLoginContainer, false );
    }

    /// <summary>
    /// True from a login button click until OnPlatformLogin runs. While it is set, the login
    /// handlers return early.
    /// </summary>
    bool mbHandingLogin = false;
    protected override void OnUpdate()
    {
    }

    protected override void OnCloseWindow()
    {
		
    }

    protected override void OnRegisterEvent()
    {
        PlatformAPI.Instance.actionPlatformLogin += OnPlatformLogin;
    }

    protected override void OnUnRegister()
    {
        PlatformAPI.Instance.actionPlatformLogin -= OnPlatformLogin;
    }

    /// <summary>
    /// The typed account is applied as the device id before the in-flight check. As with the other
    /// buttons, the platform call receives -1.
    /// </summary>
    public void OnClickGuestLogin()
    {
        if (!string.IsNullOrEmpty(mInputAccount.value))
            PlatformAPI.Instance.SetDeviceId(long.Parse(mInputAccount.value));

        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
		if( mbHandingLogin)
		{
			return;
		}
		mbHandingLogin = true;
        PlatformAPI.Instance.doGuestLogin( -1 );
    }

    /// <summary>
    /// Facebook, Google and Game Center logins follow the same order: check the flag, set it, show
    /// the loading window, then call the platform.
    /// </summary>
    public void OnClickFBLogin()
    {
        if (mbHandingLogin)
        {
            return;
        }
        mbHandingLogin = true;

        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
        PlatformAPI.Instance.doFBLogin(-1);
    }

    public void OnClickGoogleLogin()
    {
        if (mbHandingLogin)
        {
            return;
        }
        mbHandingLogin = true;
        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
        PlatformAPI.Instance.doGoogleLogin(-1);
    }

    public void OnClickGameCenterLogin()
    {
        if (mbHandingLogin)
        {

            return;
        }
        mbHandingLogin = true;
        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
        PlatformAPI.Instance.doIOSGameCenterLogin(-1);
    }

    /// <summary>
    /// Reads currentServer's status without a null check, so a server must already be selected. A
    /// server in maintain status opens MaintainWindow. Otherwise, entering the game is left to
    /// whichever handler is registered on actionStartGame, if any.
    /// </summary>
    public void OnClickStartGame()
    {
        if (PlatformAPI.Instance.currentServer.status == (int)ServerStatus.maintain)
        {
            UIManager.Instance.OpenWindow<MaintainWindow>(false);
            return;
        }

        if (PlatformAPI.Instance.actionStartGame != null)
            PlatformAPI.Instance.actionStartGame();
    }

    /// <summary>
    /// Returns to the login panel and calls GameDataManager.Reinstall.
    /// </summary>
    public void OnClickBackLogin()
    {
        Utils.SetActive( mTrStartContainer, false );
        Utils.SetActive( mTrLoginContainer, true );
        GameDataManager.Instance.Reinstall();
    }

    /// <summary>
    /// viewPlayerNum is a comma list. If the player's ViewPlayerNum setting is 0, the first entry
    /// is used, so "20,30" gives 20; a nonzero setting is used as is. PlayerNumOpen == 1 then
    /// forces the cap to 0. If viewPlayerNum is empty, nothing changes.
    /// </summary>
    public void SetMaxVisiblePlayer()
    {
        if (!string.IsNullOrEmpty(GameParamData.Instance.viewPlayerNum))
        {
            MainGame.Instance.maxVisiblePlayer = GameSetting.ViewPlayerNum == 0 ? int.Parse(GameParamData.Instance.viewPlayerNum.Split(',')[0]) : GameSetting.ViewPlayerNum;
            if (GameSetting.PlayerNumOpen == 1)
                MainGame.Instance.maxVisiblePlayer = 0;
        }
    }

    public void OnClickseverlist()
    {
		Utils.SetActive( mTransServerList, false);
    }
	
	/// <summary>
	/// With no server selected, the name is blanked and the sprite takes the colour for
	/// ServerStatus.hot.
	/// </summary>
	void RefreshCurrentServer()
	{
        ServerItemInfo serverInfo = PlatformAPI.Instance.currentServer;
        if (serverInfo != null)
        {
            mLabCurrentServerName.text = serverInfo.name;
            mSPCurrentServerStatus.color = GameUtils.getServerStatusColor((ServerStatus)serverInfo.status);
        }
        else
        {
            mLabCurrentServerName.text = string.Empty;
            mSPCurrentServerStatus.color = GameUtils.getServerStatusColor(ServerStatus.hot);
        }
	}

    /// <summary>
    /// If no list is cached, this only requests one, and the popup opens on a later click.
    /// Otherwise it fills the full list and a recent list of at most two servers, taken in
    /// roleServers order. Ids missing from the server list are skipped, so roleServers [5, 9, 7]
    /// with 9 absent gives [5, 7].
    /// </summary>
    public void OnClickCurrentServer()
    {
        if( !PlatformAPI.Instance.hasServerList() )
			getServerList();
		else
		{
            Utils.SetActive(mTransServerList, true);

            mSVServer.ClearData();
            mSVServer.AddItemList<ServerItemInfo>(PlatformAPI.Instance.serverList);
            mSVServer.ResetPosition();

            List<ServerItemInfo> lastloginserverList = new List<ServerItemInfo>();
            List<int> roleServerList = PlatformAPI.Instance.accountInfo.roleServers;
            for (int i = 0; i < roleServerList.Count; ++i)
            {
                int serverId = roleServerList[i];
                ServerItemInfo serverItemInfo = PlatformAPI.Instance.serverList.Find(delegate(ServerItemInfo server)
                                                     {
                                                         return server.serverid == serverId;
                                                     });
                if (serverItemInfo != null)
                {
                    lastloginserverList.Add(serverItemInfo);
                }

                if (lastloginserverList.Count >= 2)
                {
                    break;
                }
            }

            mSVLastLoginServer.ClearData();
            mSVLastLoginServer.AddItemList<ServerItemInfo>(lastloginserverList);
            mSVLastLoginServer.ResetPosition();
        }
    }

    /// <summary>
    /// Clears the cached list before requesting, so hasServerList stays false until the reply fills
    /// it. An empty reply shows notice 584, and that notice's callback calls this method again. A
    /// filled reply only repaints the current server and does not open the popup.
    /// </summary>
    void getServerList()
    {
        PlatformAPI.Instance.serverList.Clear();
        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
        PlatformAPI.Instance.getServerList(delegate(){
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
            if( !PlatformAPI.Instance.hasServerList() )
			{
                GameNotice.ShowNotice(584,delegate(object o)
                                                    {
                    getServerList();
                });
			}
			else
			{
				RefreshCurrentServer();
			}
        });
    }

}
