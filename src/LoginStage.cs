using System;
using UnityEngine;
using fsm;
using Event = fsm.Event;

/// <summary>
/// Stage of the login screen: opens LoginWindow, and when the player starts the game
/// (PlatformAPI.actionStartGame) connects to the chosen server and logs the account in. An
/// account with a role then enters the game; one without goes to role creation.
/// </summary>
public class LoginStage : Stage
{
    private bool mbLogining;

    public LoginStage() { }

    protected override bool OnInitStage()
    {
        base.OnInitStage();
        PlatformAPI.Instance.actionStartGame += OnStartGame;
        MsgManager.Instance.loginSuccess += OnLoginSuccess;
        NetworkManager.Instance.networkNotif += OnNetworkNotif;
        return true;
    }

    protected override bool OnDestroyStage()
    {
        PlatformAPI.Instance.actionStartGame -= OnStartGame;
        MsgManager.Instance.loginSuccess -= OnLoginSuccess;
        NetworkManager.Instance.networkNotif -= OnNetworkNotif;
        return base.OnDestroyStage();
    }

    protected override void EnterStartState(State _from, State _to, Event _event)
    {
        // Whatever session was running ends here; a new one starts with the next login.
        MainGame.Instance.StartHeartConn(false);
        NetworkManager.Instance.DisconnectToServer();

        // Coming back from a game stage drops its resources and data and leaves its scene.
        if (lastStage == StageType.CreateRoleStage || lastStage == StageType.TownStage || lastStage == StageType.CombatStage)
        {
            ResourcesManager.Instance.UnLoadResources();
            GameDataManager.Instance.Reinstall();
            LoadScene("Empty", () => { RunStage(); });
        }
        else
        {
            RunStage();
        }
    }

    protected override bool OnInitScene()
    {
        base.OnInitScene();
        UIManager.Instance.OpenWindow<LoginWindow>(false);
        return true;
    }

    private void OnStartGame()
    {
        if (mbLogining)
            return;

        ServerItemInfo server = PlatformAPI.Instance.currentServer;
        if (PlatformAPI.Instance.accountInfo == null || server == null)
        {
            GameNotice.ShowNotice(584);
            return;
        }

        mbLogining = true;
        GameNotice.kickoutCode = -1;
        UIManager.Instance.OpenWindow<WaitForLoadingWindow>(false);
        // The probe picks the fastest of the server's addresses (at once when it has only one).
        NetPingManager.Test(server, () =>
        {
            NetworkManager.Connect(OnConnectResult);
        });
    }

    private void OnConnectResult(NetworkType _type)
    {
        if (!mbLogining)
            return;

        if (_type == NetworkType.ConnectSucceed)
        {
            NetworkManager.Instance.InitSerialNum();
            MsgManager.Instance.SendAccountReq(PlatformAPI.Instance.accountInfo);
        }
        else
        {
            OnLoginFail();
        }
    }

    private void OnLoginSuccess()
    {
        if (!mbLogining)
            return;

        // Team id 0 means the account has no role yet, so role creation is opened.
        if (MyTeamInfo.Instance.id != 0)
        {
            // The loading window stays up until the server moves the player into the map.
            NetworkManager.EnterGame();
        }
        else
        {
            UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
            MainGame.Instance.ChangeStage<CreateRoleStage>();
        }
    }

    private void OnNetworkNotif(NetworkType _type)
    {
        if (mbLogining && (_type == NetworkType.DisConnect || _type == NetworkType.Kick))
        {
            OnLoginFail();
        }
    }

    private void OnLoginFail()
    {
        mbLogining = false;
        UIManager.Instance.CloseWindow<WaitForLoadingWindow>(false);
        NetworkManager.Instance.DisconnectToServer();

        // A kick from the server (its notice id) explains the failure; otherwise the general
        // network error is shown.
        if (GameNotice.kickoutCode == 999999991)
        {
            UIManager.Instance.OpenWindow<MaintainWindow>(false);
        }
        else if (GameNotice.kickoutCode > -1)
        {
            object[] serverArgs = string.IsNullOrEmpty(GameNotice.kickoutParam) ? new object[0] : GameUtils.GetServerParamList(GameNotice.kickoutParam).ToArray();
            GameNotice.ShowNotice(GameNotice.kickoutCode, null, null, null, serverArgs);
        }
        else
        {
            GameNotice.ShowNotice(584);
        }
        GameNotice.kickoutCode = -1;
    }
}
