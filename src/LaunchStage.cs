/*
 * Runs the launch sequence as a chain of states: movie, version check, table load, language load,
 * auto enter, then wait for enter. Each state sends the event that moves it to the next one when
 * its work is done. A LaunchChangeArgs stage argument marks a re-entry, which skips the asset
 * check and the table load and, after the languages reload, goes to LoginStage. On a first launch,
 * auto login goes through the platform guest login, a server connection and an account request.
 * The login-success event then enters the game, or opens CreateRoleStage for team id 0. Most
 * failures fall back to LoginStage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fsm;

/// <summary>
/// Stage used to check the version, load tables and language, and log in.
/// </summary>
public class LaunchStage : Stage
{
    /// <summary>
    /// Event ids that trigger transitions. PlayerMovie is 0 and CheckVersion is 1; the others are
    /// numbered from 1005.
    /// </summary>
    public enum EventType
    {
        PlayerMovie,
        CheckVersion,
        LoadLanguage = 1005,
        LoadTableState = 1006,
        AutoEnterGame = 1007,
        WaitForEnter = 1008,
    }

    /// <summary>
    /// True when the stage was entered with LaunchChangeArgs; several states switch to their
    /// re-entry path on it.
    /// </summary>
    private bool reEnterLaunch;

    public LaunchStage() { }

    protected override bool OnInitStage()
    {
        base.OnInitStage();
        GameObject launch = MainGame.Instance.gameObject;
        LoaderManager load = launch.GetComponent<LoaderManager>();
        // Adds LoaderManager to the main game object only when it is missing.
        if (load == null)
        {
            launch.AddComponent<LoaderManager>();
        }
        if (stageArgs is LaunchChangeArgs)
        {            
           reEnterLaunch = true;
        }
        // Both handlers are removed again in OnDestroyStage.
        MsgManager.Instance.loginSuccess += LoginSuccess; 
        PlatformAPI.Instance.actionPlatformLogin += onPlatformLogin;

        return true;
    }

    protected override bool OnDestroyStage()
    {
        MsgManager.Instance.loginSuccess -= LoginSuccess; 
        PlatformAPI.Instance.actionPlatformLogin -= onPlatformLogin;
        return base.OnDestroyStage();
    }

    protected override void InitStateMachine()
    {
        base.InitStateMachine();
        State playMovieState = new State("playerMovie", mainloop);
        playMovieState.onEnter += EnterLoadMovieStage;
        
        State checkVersionState = new State("checkVersion", mainloop);
        checkVersionState.onEnter += EnterCheckVersion;

        State loadLanguageState = new State("LoadLanguageState", mainloop);
        loadLanguageState.onEnter += EnterLoadLanguageState;
        loadLanguageState.onAction += UpdateLoadLanguageState;
        
        State loadTableState = new State("LoadTableState", mainloop);
        loadTableState.onEnter += EnterLoadTableState;
        loadTableState.onAction += UpdateLoadTableState;

        State autoEnterGameState = new State("autoEnterGame", mainloop);
        autoEnterGameState.onEnter += EnterAutoEnterGameState;

        State waitForEntergame = new State("waitForEnter", mainloop);
        waitForEntergame.onAction += UpdateWaitForEnter;
        
        // Each state has one forward transition, fired by one event.
        playMovieState.Add<EventTransition>(checkVersionState, (int)EventType.CheckVersion);
        checkVersionState.Add<EventTransition>(loadTableState, (int)EventType.LoadTableState);
        loadTableState.Add<EventTransition>(loadLanguageState, (int)EventType.LoadLanguage);
        loadLanguageState.Add<EventTransition>(autoEnterGameState, (int)EventType.AutoEnterGame);
        autoEnterGameState.Add<EventTransition>(waitForEntergame, (int)EventType.WaitForEnter);
        GamePing.ClearPingSampling();
    }

    protected override void EnterStartState(State _from, State _to, Event _event)
    {
        // Coming back from create-role, town or combat, the stage unloads resources, reinstalls
        // game data and loads the Empty scene before running.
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

    protected void EnterLoadMovieStage(State _from, State _to, Event _event)
    {
        // Every branch sends CheckVersion at once. On a first launch with an existing MoviePlay
        // key, the key is also set to 1.
        if (!reEnterLaunch)
        {
            if (PlayerPrefs.HasKey("MoviePlay"))
            {
                PlayerPrefs.SetInt("MoviePlay", 1);
                stateMachine.Send((int)EventType.CheckVersion);
            }
            else
            {
                stateMachine.Send((int)EventType.CheckVersion);
            }
        }
        else
        {
            stateMachine.Send((int)EventType.CheckVersion);
        }
    }

    protected void EnterCheckVersion(State _from, State _to, Event _event)
    {
        LoaderManager.Instance.LoadLoaclLanguage();
        UIManager.Instance.OpenWindow<LaunchWindow>(false);           
        // A first launch checks the asset size; a re-entry skips straight to the table state.
        if (!reEnterLaunch)
        {
            CheckAssetSize();
        }      
        else
        {
            stateMachine.Send((int)EventType.LoadTableState);
        }
    }

    private void CheckAssetSize()
    {
        // Binary update: confirm downloads the app, cancel quits. Resource update: a size above 0
        // asks first, then downloads, saves the version id and moves to tables, while a zero size
        // saves and moves on at once. Maintenance opens MaintainWindow, an error offers retry or
        // quit, and any other result moves on.
        AssetLoader.Instance.UpdateAssetSize((VersionResult e, float size,List<string> paths) => 
        {
            if (e == VersionResult.BinaryUpdate)
            {    
                GameNotice.ShowNotice(900002, obj => {                                    
                PlatformAPI.Instance.DownloadApp(); }, 
                obj => { Application.Quit(); });
            }
            else if (e == VersionResult.ResUpdate)
            {
                if (size > 0)
                {
                    // The size is treated as KB: 2048 becomes 2.0 MB and 512 stays 512.0 KB. The
                    // scaled value and unit feed both the notice text and the progress reports.
                    float tempSize = size >= 1024 ? size / 1024 : size;
                    string unit = size >= 1024 ? "MB" : "KB";
                    // Notice 900001 is used on a LAN connection, 900000 otherwise.
                    int num = (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ? 900001 : 900000;
                    GameNotice.ShowNotice(num, 
                        obj => { 
                            AssetLoader.Instance.UpdateVersion(paths, progress => 
                            {
                                if (MainGame.Instance.actionLoadProgresUpdate != null)
                                {
                                    // Download progress times the scaled size gives the amount
                                    // shown; 0.5 of 2.0 MB, for example, reports 1.0 MB.
                                    float curSize = progress * tempSize;
                                    MainGame.Instance.actionLoadProgresUpdate(LoadProgressType.loadProgress, curSize, tempSize, unit);
                                }
                            },
                            () => {                           
                                AssetLoader.Instance.SaveVersionId();
                                stateMachine.Send((int)EventType.LoadTableState);
                            });
                        },
                        obj => { Application.Quit(); },
                        null, tempSize.ToString("0.0") + unit);
                }
                else
                {
                    AssetLoader.Instance.SaveVersionId();
                    stateMachine.Send((int)EventType.LoadTableState);
                }

            }
            else if (e == VersionResult.ServerMaintain)
            {
                UIManager.Instance.OpenWindow<MaintainWindow>(false);
            }
            else if (e== VersionResult.Error)
            {               
                GameNotice.ShowNotice(900004, obj => { CheckAssetSize(); }, obj => { Application.Quit(); });
                
            }
            else
            {
                stateMachine.Send((int)EventType.LoadTableState);
            }
        });
    }

    protected void EnterLoadLanguageState(State _from, State _to, Event _event)
    {
		if (reEnterLaunch)
        {
            // A re-entry disconnects from the server before the languages reload.
            NetworkManager.Instance.DisconnectToServer();
        }

        // Falls back to English when the saved language package cannot be shown.
        if (!LanguageManager.Instance.CanShow(GameSetting.languagePackage))
        {
            GameSetting.languagePackage = LanguageType.English;
        }

        LoaderManager.Instance.StartLoadLanguage();     
    }

    protected void UpdateLoadLanguageState(State _curState)
    {
        // Polled while in this state: it reports language progress and leaves once loading
        // completes.
        if (MainGame.Instance.actionProgresUpdate != null)
        {
            MainGame.Instance.actionProgresUpdate(LoadProgressType.languageProgress, LoaderManager.Instance.loadLanguageProgress);
        }
        if (LoaderManager.Instance.languageComplete)
        {
            // A re-entry returns to LoginStage; a first launch initialises the game data and moves
            // on to auto enter.
            if (reEnterLaunch)
            {
                MainGame.Instance.ChangeStage<LoginStage>();
            }
            else
            {
                MainGame.Instance.InitData();
                stateMachine.Send((int)EventType.AutoEnterGame);
            }           
        }
    }

    protected void EnterLoadTableState(State _from, State _to, Event _event)
    {
        // A re-entry skips table loading and goes straight to languages.
        if (reEnterLaunch)
        {            
            stateMachine.Send((int)EventType.LoadLanguage);
        }
        else
        {
            LoaderManager.Instance.StartLoadAsset();
        }  
    }

    protected void UpdateLoadTableState(State _curState)
    {
        if (MainGame.Instance.actionProgresUpdate != null)
        {
            // Table progress is scaled to at most 95% of the config progress.
            MainGame.Instance.actionProgresUpdate(LoadProgressType.configProgress, LoaderManager.Instance.loadTableProgress  * 0.95f);
        }

        // A re-entry already left this state from its enter handler, so only a first launch
        // advances here, once configs are complete.
        if (LoaderManager.Instance.configComplete && !reEnterLaunch)
        {
            stateMachine.Send((int)EventType.LoadLanguage);                              
        }
    }

    private void startAutoLogin()
    {
        // Uses the server list if it is already present. Otherwise it fetches the list once and
        // falls back to LoginStage if the list is still missing.
        if (PlatformAPI.Instance.hasServerList())
        {
            PlatformAPI.Instance.doGuestLogin();
        }
        else
        {
            PlatformAPI.Instance.getServerList(() =>
            {
                if (PlatformAPI.Instance.hasServerList())
                {
                    PlatformAPI.Instance.doGuestLogin();
                }
                else
                {
                    MainGame.Instance.ChangeStage<LoginStage>();
                }
            });
        }
    }

    private void onPlatformLogin()
    {
        // Needs both account info and a server list. A successful connection sends the account
        // request and waits; missing data or a failed connection goes to LoginStage.
        if (PlatformAPI.Instance.accountInfo != null && PlatformAPI.Instance.hasServerList())
        {
            NetworkManager.Connect((NetworkType _eventType) =>
            {
                if (_eventType == NetworkType.ConnectSucceed)
                {
                    MsgManager.Instance.SendAccountReq(PlatformAPI.Instance.accountInfo);
					stateMachine.Send((int)EventType.WaitForEnter);
                }
                else
                {
                    MainGame.Instance.ChangeStage<LoginStage>();
                }
            });
        }
        else
        {
            MainGame.Instance.ChangeStage<LoginStage>();      
        }
    }
    
    private void LoginSuccess()
    {
        // Team id 0 goes to role creation; any other id enters the game.
        if(MyTeamInfo.Instance.id != 0)
            NetworkManager.EnterGame();
        else
            MainGame.Instance.ChangeStage<CreateRoleStage>();  
    }

    private void EnterAutoEnterGameState(State _from, State _to, Event _event)
    {
        // Without auto enter enabled on the platform, the player goes to LoginStage.
        if (PlatformAPI.Instance.AutoEnterGame)
        {
            startAutoLogin();
        }
        else
        {
            MainGame.Instance.ChangeStage<LoginStage>();
        }
    }

    private void UpdateWaitForEnter(State _curState)
    {
        // While waiting for the login reply, a lost connection sends the player to LoginStage.
        if (!NetworkManager.Instance.Connected)
        {
            MainGame.Instance.ChangeStage<LoginStage>();
        }
    }
}

/// <summary>
/// Stage argument for LaunchStage; only its type is checked there, and its presence marks a launch
/// re-entry.
/// </summary>
public class LaunchChangeArgs : EventArgs
{
    public bool changelanguage;
}
