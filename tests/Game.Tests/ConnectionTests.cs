using DraviLix;
using UnityEngine;
using Xunit;

/// <summary>The start jobs beyond the first way to the town: the game language, the sign-in services, pause,
/// kicks and reconnects.</summary>
public class ConnectionTests
{
    /// <summary>From the login window back to the town with the guest account, whose role already exists.</summary>
    static void LogInFromTheLoginWindow()
    {
        Game.LogIn();
        InTown();
    }

    /// <summary>TownWindow's settings button: RoleInformationWindow on its settings page, with the currency bar beside it.</summary>
    static void OpenSettings()
    {
        Assert.Equal("ok", Game.Do("click TownWindow.OnClickShe"));
        Assert.True(Game.Until(() => Game.Open<RoleInformationWindow>() != null && Game.Open<EasyBuyWindow>() != null), "role information");
    }

    static void CloseSettings()
    {
        Game.Frames(10);
        if (Game.Open<ChangeLanguageWindow>() != null) Assert.Equal("ok", Game.Do("click ChangeLanguageWindow.OnClickClose"));
        if (Game.Open<RoleInformationWindow>() != null) Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickClose"));
        Assert.True(Game.Until(() => Game.Open<ChangeLanguageWindow>() == null && Game.Open<RoleInformationWindow>() == null),
            "settings closed");
    }

    static void InTown()
    {
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && Game.Open<TownWindow>() != null
            && Game.Open<WaitForLoadingWindow>() == null && Game.Open<ComfirmWindow>() == null && NetworkManager.Instance.Connected), "town");
    }

    /// <summary>RoleInformationWindow settings → ChangeLanguageWindow → the notice → LaunchStage again.</summary>
    static void ChangeLanguage(LanguageType language)
    {
        OpenSettings();
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.ClickLanguage"));
        Assert.True(Game.Until(() => Game.Open<ChangeLanguageWindow>() != null), "language window");
        Assert.Equal("ok", Game.Do("click ChangeLanguageWindow.OnClickChange mGrid/" + language));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.language == (int)language), "the server keeps the language");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => MainGame.Instance.curstage is LaunchStage), "launch again");
    }

    [Fact]
    public void ChangingTheLanguageLaunchesAgainInIt()
    {
        Game.ToTown();
        try
        {
            ChangeLanguage(LanguageType.French);
            Assert.Equal(LanguageType.French, GameSetting.languagePackage);
            LogInFromTheLoginWindow();
            Assert.Equal("Bienvenue", LanguageManager.Instance.GetLanguage(1000006));
            Assert.Contains("mLabMapName: Ville", Game.Do("show TownWindow"));
            Assert.Equal((int)LanguageType.French, MyTeamInfo.Instance.language);   // sent again with the role
            CloseSettings();   // the town may come back as it was left (UIManager.RecoveryLastNode): the settings open
            // the role window, its proclamation board and its switch-account notice read French too
            OpenSettings();
            string role = Game.Do("show RoleInformationWindow");
            Assert.Contains("mLabTitle: Infos", role);
            Assert.Contains("mLabGuild: Sans guilde", role);
            Assert.Contains("mLabServer: Serveur : ", role);
            Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickProclamation"));
            Assert.True(Game.Until(() => Game.Open<GameProclamationWindow>() != null), "board");
            Assert.Contains("mLabTitle: Bienvenue sur le serveur", Game.Do("show GameProclamationWindow"));
            Assert.Equal("ok", Game.Do("click GameProclamationWindow.OnClickClose"));
            Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickSwitchAccount"));
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "switch account notice");
            Assert.Contains("mLabContent: Quitter ce compte et revenir à la connexion ?", Game.Do("show ComfirmWindow"));
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickCancel"));
            CloseSettings();
        }
        finally
        {
            if (GameSetting.languagePackage != LanguageType.English)
            {
                ChangeLanguage(LanguageType.English);
                LogInFromTheLoginWindow();
            }
        }
        Assert.Contains("mLabMapName: Town", Game.Do("show TownWindow"));
        CloseSettings();
    }

    [Fact]
    public void ALanguageThatIsNotOpenIsNotOffered()
    {
        Game.ToTown();
        Assert.False(LanguageManager.Instance.CanShow(LanguageType.German));
        OpenSettings();
        // the view-distance slider's ends: fewest and most players shown (GameParamData viewPlayerNum)
        Assert.Equal("5", Game.Open<RoleInformationWindow>().mLabMinPlayerNum.text);
        Assert.Equal("20", Game.Open<RoleInformationWindow>().mLabMaxPlayerNum.text);
        // the players seen moved to 10, then 20, and the sound volume: kept, and shown so when the window opens again
        Game.Frames(1);   // the sliders are on the screen (started) before a drag
        Assert.Equal("ok", Game.Do("type RoleInformationWindow.mPlayerNumSlider 0.5"));
        Assert.Equal(10, MainGame.Instance.maxVisiblePlayer);
        Assert.Equal("ok", Game.Do("type RoleInformationWindow.mPlayerNumSlider 1"));
        Assert.Equal("ok", Game.Do("type RoleInformationWindow.mSoundSlider 0.25"));
        CloseSettings();
        OpenSettings();
        Assert.Equal(20, MainGame.Instance.maxVisiblePlayer);
        Assert.Equal(20, PlayerPrefs.GetInt("ViewPlayerNum", 0));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("soundEffectVolume", 1f));
        Assert.Equal(1f, Game.Open<RoleInformationWindow>().mPlayerNumSlider.value);
        Assert.Equal(0.25f, Game.Open<RoleInformationWindow>().mSoundSlider.value);
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.ClickLanguage"));
        ChangeLanguageWindow window = Game.Open<ChangeLanguageWindow>();
        Assert.NotNull(window);
        Assert.Equal("no mGrid/German in " + window.name, Game.Do("click ChangeLanguageWindow.OnClickChange mGrid/German"));   // greyed
        Assert.True(window.mGrid.transform.Find("French").GetComponent<BoxCollider>().enabled);
        // the language in use: nothing is sent, nothing restarts
        Assert.Equal("ok", Game.Do("click ChangeLanguageWindow.OnClickChange mGrid/English"));
        Game.Frames(10);
        Assert.Null(Game.Open<ComfirmWindow>());
        Assert.Equal("ok", Game.Do("click ChangeLanguageWindow.OnClickClose"));
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickClose"));
        Assert.True(Game.Until(() => Game.Open<RoleInformationWindow>() == null && Game.Open<ChangeLanguageWindow>() == null));
    }

    [Fact]
    public void GameCenterAnswersNotSignedIn()
    {
        Game.ToTown();
        long id = MyTeamInfo.Instance.id;
        // binding from the town: no sign-in, nothing bound, still logged in
        OpenSettings();
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickBindAccount"));
        Assert.True(Game.Until(() => Game.Open<BindAccountWindow>() != null), "bind window");
        Assert.Equal("ok", Game.Do("click BindAccountWindow.OnClickIOSGameCenter"));
        Game.Frames(5);
        Assert.Null(PlatformAPI.Instance.accountInfo.bindGameCenterAccount);
        Assert.True(Game.Open<BindAccountWindow>().mLabGameCenter_Bind.gameObject.activeSelf);
        Assert.True(MainGame.Instance.curstage is TownStage && NetworkManager.Instance.Connected);
        Assert.Equal("ok", Game.Do("click BindAccountWindow.OnClickClose"));
        // the Google games menu: its sign-in row reaches no SDK either
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickGoogleGame"));
        Assert.True(Game.Until(() => Game.Open<SimpleSelectWindow>() != null), "the Google games menu");
        Assert.Equal("ok", Game.Do("click SimpleSelectWindow/node/offset/scroll/scroll/itemPrefab0.OnClickSelect"));
        Assert.True(Game.Until(() => Game.Open<SimpleSelectWindow>() == null), "the menu closes");
        Assert.False(PlatformAPI.Instance.isGoogleGameLogin());
        Assert.True(MainGame.Instance.curstage is TownStage && NetworkManager.Instance.Connected);

        // signing in with it from the login window: the notice, the sign-in panel stays, the guest way still works
        Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickSwitchAccount"));
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => Game.Open<LoginWindow>() != null), "login window");
        Assert.Equal("ok", Game.Do("click LoginWindow.OnClickGameCenterLogin"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "notice");
        Assert.Null(PlatformAPI.Instance.accountInfo);
        Assert.Null(Game.Open<WaitForLoadingWindow>());
        Assert.True(Game.Open<LoginWindow>().mTrLoginContainer.gameObject.activeSelf);
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        LogInFromTheLoginWindow();
        Assert.Equal(id, MyTeamInfo.Instance.id);
        CloseSettings();
        Assert.Null(Game.Open<BindAccountWindow>());
    }

    [Fact]
    public void PauseAndResumeAreToldToTheServer()
    {
        Game.ToTown();
        System.Collections.Generic.List<int> told = new System.Collections.Generic.List<int>();
        System.Action<TeamAttribute, int, int> heard = (a, o, n) => { if (a == TeamAttribute._pause) told.Add(n); };
        MyTeamInfo.Instance.actionTeamAttributeChange += heard;
        // In the background the game runs no frames: the server's answers are read on the return.
        Assert.Equal("ok", Game.Do("pause"));
        Assert.Equal("ok", Game.Do("resume"));
        Assert.True(Game.Until(() => told.Count == 2), "paused and resumed");
        MyTeamInfo.Instance.actionTeamAttributeChange -= heard;
        Assert.Equal(new[] { 1, 0 }, told);
    }

    [Fact]
    public void ASecondLoginKicksAndTheKickedGameConnectsAgain()
    {
        Game.ToTown();
        long id = MyTeamInfo.Instance.id;
        using (OtherPlayer other = new OtherPlayer(1000, "Hero"))   // the same guest account on another device
        {
            Assert.Equal(id, other.id);
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "the kick notice");
            Assert.Equal(-1, GameNotice.kickoutCode);   // shown once
            Assert.Contains("Connect again?", Game.Do("show ComfirmWindow"));
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            InTown();
            Assert.Equal("591", other.Expect("sKick")[1]);   // now the other device is kicked
        }
        Assert.Equal(id, MyTeamInfo.Instance.id);
        Assert.Equal("Hero", MyTeamInfo.Instance.name);
    }

    /// <summary>The server goes down and comes back on its port: every connection to it is lost.</summary>
    static void ServerRestarts()
    {
        Game.Server.Stop();
        Game.Server.Start(Game.Port);
    }

    [Fact]
    public void ALostConnectionIsOfferedAgainAndRestored()
    {
        Game.ToTown();
        ServerRestarts();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "the lost connection notice");
        Assert.Contains("lost", Game.Do("show ComfirmWindow"));
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        InTown();
        ulong sent = NetworkManager.Instance.sendHeartIndex;
        Game.Frames(MainGame.FrameRate * 6);
        Assert.True(Game.Until(() => NetworkManager.Instance.ackHeartIndex == NetworkManager.Instance.sendHeartIndex
            && NetworkManager.Instance.sendHeartIndex > sent), "heartbeat after the reconnect");
    }

    [Fact]
    public void AConnectionLostInBattleIsRestoredOnTheMap()
    {
        Game.ToTown();
        Game.ChooseNpcFun(Game.Npc(2500), NpcFunType.challenge);   // the Drillmaster's challenge
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "combat");
        ServerRestarts();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "the lost connection notice");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        InTown();
        Game.Frames(5);
        Assert.Null(Game.Open<NpcTalkWindow>());   // the first-game story came with the role's first game only
    }
}
