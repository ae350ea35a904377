/*
 * Shows which external accounts are bound to the current player and lets the player change them,
 * reading every bound name from PlatformAPI.Instance.accountInfo. OnInitWindow hides the
 * GooglePlus and GameCenter rows where the platform check says they cannot be shown, and each open
 * redraws the four bind rows and writes the role name and id. The click handlers start a login
 * through PlatformAPI. Its actionPlatformLogin event, added in OnRegisterEvent and removed in
 * OnUnRegister, brings control back to onPlatformLogin, which redraws the rows and switches to
 * LoginStage once no account is logged in.
 */
using UnityEngine;

public class BindAccountWindow : MyWindow
{
    /// <summary>
    /// Each provider has a Bind label and an UnBind label, and OnRefreshBindStatus keeps exactly
    /// one of each pair active depending on whether that account string is empty.
    /// </summary>
    public UILabel mLabFB_Bind;
    public UILabel mLabFB_UnBind;
    public UILabel mLabGooglePlus_Bind;
    public UILabel mLabGooglePlus_UnBind;
    public UILabel mLabGameCenter_Bind;
    public UILabel mLabGameCenter_UnBind;
    public UILabel mLabGuest_Bind;
    public UILabel mLabGuest_UnBind;

    /// <summary>
    /// These show the bound account string, or placeholder text 266 when the provider is unbound;
    /// the Guest row has no name label.
    /// </summary>
    public UILabel mLabFBBindName;
    public UILabel mLabGoogleBindName;
    public UILabel mLabGameCenterName;

    public Transform mTrGoogleAccount;
    public Transform mTrGoogleBtn;

    public Transform mTrGameCenterAccount;
    public Transform mTrGameCenterBtn;

    public UILabel mLabRoleName;
    public UILabel mLabRoleId;

    protected override void OnInitWindow()
    {
        // The account row and its button are toggled from the same platform check, so a button
        // never shows without its row.
        Utils.SetActive(mTrGoogleAccount, PlatformAPI.Instance.canShowGoogleLogin());
        Utils.SetActive(mTrGoogleBtn, PlatformAPI.Instance.canShowGoogleLogin());

        Utils.SetActive(mTrGameCenterAccount, PlatformAPI.Instance.canShowGameCenterLogin());
        Utils.SetActive(mTrGameCenterBtn, PlatformAPI.Instance.canShowGameCenterLogin());
    }

    protected override System.Collections.Generic.List<object> OnGetWndParamList()
    {
        // The window carries no parameters, and OnSetWndParamList ignores whatever list it
        // receives.
        return null;
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<object> _params)
    {
    }

    protected override void OnOpenWindow()
    {
        // The bind rows are redrawn from accountInfo as it stands at open; the role labels keep
        // these values until the next open.
        OnRefreshBindStatus();
        mLabRoleName.text = MyTeamInfo.Instance.name;
        mLabRoleId.text = MyTeamInfo.Instance.id.ToString();
    }

    protected override void OnCloseWindow()
    {}

    protected override void OnRegisterEvent()
    {
        // This must stay paired with the removal in OnUnRegister, or a closed window would keep
        // receiving login callbacks and writing to its labels.
        PlatformAPI.Instance.actionPlatformLogin += onPlatformLogin;
    }

    protected override void OnUnRegister()
    {
        PlatformAPI.Instance.actionPlatformLogin -= onPlatformLogin;
    }

    protected override void OnUpdate()
    {}

    void OnClickChangePage(GameObject _go)
    {}

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<BindAccountWindow>(false);
    }

    /// <summary>
    /// An unbound account starts a login with argument 1. A bound one starts a login with argument
    /// 2, but only while getBindCount() is above 1 and only after the player confirms notice 632.
    /// With a single binding, notice 633 is shown and no login call is made.
    /// </summary>
    public void OnClickFBBind()
    {
        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount))
        {
            PlatformAPI.Instance.doFBLogin(1);
        }
        else
        {
            if (PlatformAPI.Instance.getBindCount() > 1)
            {
                GameNotice.ShowNotice(632, (o) =>
                {
					PlatformAPI.Instance.doFBLogin(2);
                });
            }
            else
            {
                GameNotice.ShowNotice(633);
            }
        }
    }

    /// <summary>
    /// Same three-way rule as OnClickFBBind, applied to bindGameCenterAccount and written as an
    /// else-if chain.
    /// </summary>
    public void OnClickIOSGameCenter()
    {
        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGameCenterAccount))
        {
            PlatformAPI.Instance.doIOSGameCenterLogin(1);
        }
        else if (PlatformAPI.Instance.getBindCount() > 1)
        {
            GameNotice.ShowNotice(632, (o) =>
            {
                PlatformAPI.Instance.doIOSGameCenterLogin(2);
            });
        }
        else
        {
            GameNotice.ShowNotice(633);
        }
    }

    /// <summary>
    /// Same rule as OnClickFBBind, applied to bindGoogleAccount.
    /// </summary>
    public void OnClickGooglePlusBind()
    {
        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGoogleAccount))
        {
            PlatformAPI.Instance.doGoogleLogin(1);
        }
        else
        {
            if (PlatformAPI.Instance.getBindCount() > 1)
            {
                GameNotice.ShowNotice(632, (o) =>
                {
                    PlatformAPI.Instance.doGoogleLogin(2);
                });
            }
            else
            {
                GameNotice.ShowNotice(633);
            }
        }
    }

    /// <summary>
    /// Unlike the other providers, an unbound guest account does nothing here. A bound one uses
    /// notices 631 and 630 for the same count check, and calls doGuestLogin(2) only after
    /// confirmation.
    /// </summary>
    public void OnClickGuest()
    {
        if (!string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGuestAccount))
        {
            if (PlatformAPI.Instance.getBindCount() > 1)
            {
                GameNotice.ShowNotice(631, (o) =>
                {
                    PlatformAPI.Instance.doGuestLogin(2);
                });
            }
            else
            {
                GameNotice.ShowNotice(630);
            }
        }
    }

    /// <summary>
    /// This runs on every actionPlatformLogin raised while the window is registered, not only on
    /// logins started by this window.
    /// </summary>
    void onPlatformLogin()
    {
		Debug.Log ("BindAccountWindow actionPlatformLogin");
        OnRefreshBindStatus();
        // An empty or null current account name means no login is active, so the game leaves this
        // window for LoginStage.
        string curAccount = PlatformAPI.Instance.getCurrentLoginAccountName();
        if (string.IsNullOrEmpty(curAccount))
        {
			MainGame.Instance.ChangeStage<LoginStage>();
        }
    }

    /// <summary>
    /// Each provider block is independent. An empty account string shows the Bind label with its
    /// own text and placeholder 266 in the name label, and a set string shows the UnBind label and
    /// the account name. For example, an empty bindGoogleAccount and a set bindFBAccount leave the
    /// GooglePlus Bind label and the FB UnBind label visible.
    /// </summary>
    void OnRefreshBindStatus()
    {
        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindFBAccount))
        {
            mLabFB_Bind.gameObject.SetActive(true);
            mLabFB_Bind.text = LanguageManager.Instance.GetLanguage(3872);
            mLabFB_UnBind.gameObject.SetActive(false);
            mLabFBBindName.text = LanguageManager.Instance.GetLanguage(266);
        }
        else
        {
            mLabFB_Bind.gameObject.SetActive(false);
            mLabFB_UnBind.gameObject.SetActive(true);
            mLabFB_UnBind.text = LanguageManager.Instance.GetLanguage(3873);
            mLabFBBindName.text = PlatformAPI.Instance.accountInfo.bindFBAccount;
        }

        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGoogleAccount))
        {
            mLabGooglePlus_Bind.gameObject.SetActive(true);
            mLabGooglePlus_Bind.text = LanguageManager.Instance.GetLanguage(3876);
            mLabGooglePlus_UnBind.gameObject.SetActive(false);
            mLabGoogleBindName.text = LanguageManager.Instance.GetLanguage(266);
        }
        else
        {
            mLabGooglePlus_Bind.gameObject.SetActive(false);
            mLabGooglePlus_UnBind.gameObject.SetActive(true);
            mLabGooglePlus_UnBind.text = LanguageManager.Instance.GetLanguage(3877);
            mLabGoogleBindName.text = PlatformAPI.Instance.accountInfo.bindGoogleAccount;
        }

        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGameCenterAccount))
        {
            mLabGameCenter_Bind.gameObject.SetActive(true);
            mLabGameCenter_Bind.text = LanguageManager.Instance.GetLanguage(100105);
            mLabGameCenter_UnBind.gameObject.SetActive(false);
            mLabGameCenterName.text = LanguageManager.Instance.GetLanguage(266);
        }
        else
        {
            mLabGameCenter_Bind.gameObject.SetActive(false);
            mLabGameCenter_UnBind.gameObject.SetActive(true);
            mLabGameCenter_UnBind.text = LanguageManager.Instance.GetLanguage(100106);
            mLabGameCenterName.text = PlatformAPI.Instance.accountInfo.bindGameCenterAccount;
        }

        // The guest block only swaps the two labels, because there is no guest name label to fill.
        if (string.IsNullOrEmpty(PlatformAPI.Instance.accountInfo.bindGuestAccount))
        {
            mLabGuest_Bind.gameObject.SetActive(true);
            mLabGuest_Bind.text = LanguageManager.Instance.GetLanguage(1554);
            mLabGuest_UnBind.gameObject.SetActive(false);
        }
        else
        {
            mLabGuest_Bind.gameObject.SetActive(false);
            mLabGuest_UnBind.gameObject.SetActive(true);
            mLabGuest_UnBind.text = LanguageManager.Instance.GetLanguage(1553);
        }
    }
}
