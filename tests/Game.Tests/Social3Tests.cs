using System.Collections.Generic;
using System.Reflection;
using DraviLix;
using Xunit;
using static Game;

public class Social3Tests
{
    /// <summary>Closes the window with its own close button; the currency bar it opened beside it goes with it.</summary>
    static void Close<T>(string button = "OnClickClose") where T : MyWindow
    {
        if (Game.Open<NoticeWindow>() != null) UIManager.Instance.CloseWindow<NoticeWindow>();
        if (Game.Open<T>() != null) Assert.Equal("ok", Game.Do("click " + typeof(T).Name + "." + button));
        Assert.True(Game.Until(() => Game.Open<T>() == null && Game.Open<NoticeWindow>() == null && Game.Open<ComfirmWindow>() == null
            && Game.Open<EasyBuyWindow>() == null), typeof(T).Name + " closes");
    }

    static GuildWindow OpenGuild(GuildPage page)
    {
        UIManager.Instance.OpenWindowByParam<GuildWindow>(page);
        Assert.True(Game.Until(() => Game.Open<GuildWindow>() != null), "guild window");
        return Game.Open<GuildWindow>();
    }

    [Fact]
    public void ATalentIsLearnedInTheTalentWindowAndTheGuildHistoryTellsIt()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        OpenGuild(GuildPage.information);   // asks for the guild (and its talents)
        Game.Frames(10);
        Close<GuildWindow>();

        UIManager.Instance.OpenWindow<GuildTalentWindow>();
        Assert.True(Game.Until(() => Game.Open<GuildTalentWindow>() != null), "talent window");
        GuildTalentInfo talent = GuildManager.Instance.FindGuildTalentInfoByConfig(1);   // the first, chosen at open
        int level = talent.level, contribution = MyTeamInfo.Instance.guildContribution;
        Assert.Equal("ok", Game.Do("click GuildTalentWindow.OnClickLevelUp"));
        Assert.True(Game.Until(() => talent.level == level + 1), "talent up");
        Assert.Equal(contribution - LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(level + 1).contribution, MyTeamInfo.Instance.guildContribution);
        Assert.Contains((level + 1) + "/" + talent.GetMaxLevel(guild.level), Game.Do("show GuildTalentWindow"));
        // The next level costs more contribution than the player has: the window says so and sends nothing.
        Assert.True(LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(level + 2).contribution > MyTeamInfo.Instance.guildContribution);
        Assert.Equal("ok", Game.Do("click GuildTalentWindow.OnClickLevelUp"));
        Assert.True(Game.Until(() => Game.Open<NoticeWindow>() != null), "too little contribution");
        Game.Frames(20);
        Assert.Equal(level + 1, talent.level);
        Close<GuildTalentWindow>();

        GuildManager.Instance.ClearEventListData();   // as leaving a guild does: the page asks again
        OpenGuild(GuildPage.history);
        Assert.True(Game.Until(() => GuildManager.Instance.GetEventList().Count > 0), "history");
        List<GuildEventItemData> events = GuildManager.Instance.GetEventList();
        Assert.Equal(53206, events[0].eventId);   // newest first
        Assert.Equal(MyTeamInfo.Instance.name + "," + (level + 1), events[0].param);
        Assert.Equal(53201, events[events.Count - 1].eventId);   // the founding comes first of all
        Assert.Contains(MyTeamInfo.Instance.name + " raised a guild talent to level " + (level + 1) + ".", Game.Do("show GuildWindow"));
        Close<GuildWindow>();
    }

    [Fact]
    public void TheGuildListShowsEveryGuildAndAPinnedGuildComesFirst()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        List<GuildInfo> shown = null;
        System.Action<List<GuildInfo>> seen = l => shown = l;
        GuildManager.Instance.actionGuildInfoListRefresh += seen;
        using (OtherPlayer other = new OtherPlayer(3201, "FoxLeader"))
        {
            try
            {
                other.net.SendMsgToServer(new GuildCreateReq { guildname = "Red\u3000Foxes", guildLanugage = (int)LanguageType.English });
                long rival = long.Parse(other.Expect("sGuild")[1]);
                OpenGuild(GuildPage.guildlist);   // asks for the list (cGuildQuery 0)
                Assert.True(Game.Until(() => shown != null && shown.Exists(g => g.id == rival) && shown.Exists(g => g.id == guild.id)), "guild list");
                Assert.Equal("Red Foxes", shown.Find(g => g.id == rival).name);
                Assert.Equal("FoxLeader", shown.Find(g => g.id == rival).masterName);

                // Pinning costs GameParamData.needGold money and puts the guild first for GameParamData.duration.
                int money = MyTeamInfo.Instance.money;
                Assert.Equal("ok", Game.Do("click GuildWindow.OnClickTopGuild"));
                Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "pin asked");
                Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
                Assert.True(Game.Until(() => guild.leftTopTime > 0 && shown[0].id == guild.id), "pinned first");
                Assert.InRange(shown[0].leftTopTime, 3500, 3600);
                Assert.Equal(money - GameParamData.Instance.needGold, MyTeamInfo.Instance.money);
                Close<GuildWindow>();
            }
            finally
            {
                GuildManager.Instance.actionGuildInfoListRefresh -= seen;
            }
        }
    }

    [Fact]
    public void TheHeadStartsTheBonfireFromTheGuildActivityList()
    {
        Game.ToTown();
        MyGuild();
        TimeNoticeInfo fire = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildfire);
        Assert.False(fire.inTime);
        OpenGuild(GuildPage.activities);
        Assert.Equal("ok", Game.Do("click GuildWindow.OnClickChooseActivities mScrollActive/node1/bk"));   // the bonfire row
        Assert.Equal("ok", Game.Do("click GuildWindow.OnClickJionActivities"));
        Assert.True(Game.Until(() => fire.inTime), "bonfire lit");
        Assert.Contains("mLabActiveCost: ", Game.Do("show GuildWindow"));   // the countdown
        Close<GuildWindow>();
    }

    [Fact]
    public void AClaimedGiftMailShowsAsTaken()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        // The gift comes when a guild levels up: the player leaves their guild (it ends with them; it is founded again
        // at the end) for one that levels up now.
        bool had = MyTeamInfo.Instance.guildId != 0;
        if (had)
        {
            MsgManager.Instance.SendGuildLeaveReq(me);   // GuildWindow.OnClickLeaveGuild
            Assert.True(Game.Until(() => MyTeamInfo.Instance.guildId == 0), "left the guild");
        }
        using (OtherPlayer head = new OtherPlayer(3202, "Giver"))
        {
            head.net.SendMsgToServer(new GuildCreateReq { guildname = "Gift\u3000Givers", guildLanugage = (int)LanguageType.English });
            long gid = long.Parse(head.Expect("sGuild")[1]);
            NetworkManager.Instance.SendMsgToServer(new GuildJoinReq { guildid = gid, flag = (int)GuildJoinType.apply });
            head.Expect("sGuildJoinList");
            head.net.SendMsgToServer(new GuildConfirmJoinReq { id = me, agree = 1 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.guildId == gid), "joined");
            head.net.SendMsgToServer(new GuildContributionReq { typeid = 1 });
            head.net.SendMsgToServer(new GuildLevelUpdateReq());
            MailInfo mail = null;
            Assert.True(Game.Until(() => (mail = MailManager.Instance.GetAllMailList().Find(m => m.configID == 2 && m.mailState != MailStatus.ATTACH)) != null), "gift mail");

            typeof(SocialTests).GetMethod("CurrencyBarCells", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.mail, FriendListType.friend, 0L });
            Assert.True(Game.Until(() => Game.Open<FriendsMailWindow>() != null), "mail window");
            typeof(FriendsMailWindow).GetMethod("OnClickMail", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game.Open<FriendsMailWindow>(), new object[] { mail });
            Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickGetBtn"));
            Assert.True(Game.Until(() => mail.mailState == MailStatus.ATTACH), "taken");
            // Translated through the translation stand-in: the text comes back marked with the player's language.
            TranslateHere();
            Assert.Equal("ok", Game.Do("click FriendsMailWindow.translate"));
            Assert.True(Game.Until(() => mail.translate), "mail translated");
            Assert.Equal("[" + MyLanTag() + "] " + GameUtils.GetStringWithNnBBC(mail.info), mail.translateInfo);
            // Taken, it goes without the "unclaimed award" question.
            Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickDelBtn"));
            Assert.True(Game.Until(() => !MailManager.Instance.GetAllMailList().Contains(mail)), "deleted");
            Assert.Null(Game.Open<ComfirmWindow>());
            Close<FriendsMailWindow>("OnClickCloceWindow");

            MsgManager.Instance.SendGuildLeaveReq(me);
            Assert.True(Game.Until(() => MyTeamInfo.Instance.guildId == 0), "left the gift guild");
        }
        if (had) MyGuild();
    }

    static void Answer(bool ok)
    {
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked");
        Assert.Equal("ok", Game.Do(ok ? "click ComfirmWindow.OnClickOk" : "click ComfirmWindow.OnClickCancel"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() == null), "answered");
    }

    [Fact]
    public void QuickTeamMatchingFormsATeamWhoseLeadIsHandedOverAndWhoseAwayMembersAreCalledBack()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer mate = new OtherPlayer(3203, "Seeker"))
        {
            // The quick-team target, as the NPC's team function or the make window set it, then the match button.
            MultiTeamManager.Instance.SetMyMultiTeamList(7, new List<int> { 1, 100 });
            UIManager.Instance.OpenWindowByParam<MultiTeamWindow>(MultiTeamPage.AutoTeam);
            Assert.True(Game.Until(() => Game.Open<MultiTeamWindow>() != null), "team window");
            Assert.Equal("ok", Game.Do("click MultiTeamWindow.OnClickMatch"));
            Assert.True(Game.Until(() => MyTeamInfo.Instance.isTeamMatch), "matching");
            mate.net.SendMsgToServer(new TeamMatchReq { tasktype = 8, match = 1, levelstr = "1,100" });   // another task: no match
            Assert.Equal("1", mate.Expect("sTeamMatch")[1]);
            mate.net.SendMsgToServer(new TeamMatchReq { tasktype = 7, match = 1, levelstr = "1,100" });
            Assert.Equal(mate.Expect("sTeamJoin")[1], MyTeam(2).teamID.ToString());
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(me, team.GetTeamByPos(1).id);
            Assert.Equal(7, team.TaskType);
            Assert.True(Game.Until(() => MyTeamInfo.Instance.isTeamHead), "leader");
            Assert.Equal("ok", Game.Do("click MultiTeamWindow.OnClickCancelMatch"));
            Assert.True(Game.Until(() => !MyTeamInfo.Instance.isTeamMatch), "no longer matching");

            // The lead handed over from the member's menu: the member takes it.
            UIManager.Instance.OpenWindowByParam<MultiTeamOperateWindow>(team.GetTeamByID(mate.id));
            Assert.True(Game.Until(() => Game.Open<MultiTeamOperateWindow>() != null), "member menu");
            Assert.Equal("ok", Game.Do("click MultiTeamOperateWindow.OnClickChargeLead"));
            Assert.Equal(me.ToString(), mate.Expect("sTeamChargeLead")[1]);
            mate.net.SendMsgToServer(new TeamAcceptLeadReq { playerid = me, accept = 1 });
            Assert.True(Game.Until(() => !MyTeamInfo.Instance.isTeamHead && MyTeam(2).GetTeamByPos(1).id == mate.id), "lead passed");

            // The new leader calls the player back after they stepped away; the player returns.
            Assert.Equal("ok", Game.Do("click MultiTeamWindow.OnClickLeave"));
            Assert.True(Game.Until(() => MyTeamInfo.Instance.isLeaveTeam && MyTeam(2).GetTeamByID(me).isLeaveTeam), "stepped away");
            mate.net.SendMsgToServer(new TeamCallBackReq { playerid = me });
            Answer(true);
            Assert.True(Game.Until(() => !MyTeamInfo.Instance.isLeaveTeam && !MyTeam(2).GetTeamByID(me).isLeaveTeam), "back");
            // Only one who stepped away is called back.
            mate.net.SendMsgToServer(new TeamCallBackReq { playerid = me });
            Game.Frames(20);
            Assert.Null(Game.Open<ComfirmWindow>());

            // The leader offers the lead back; declined it stays, accepted it returns.
            mate.net.SendMsgToServer(new TeamChargeLeadReq { id = me });
            Answer(false);
            bool told = false;
            System.Action<MultiTeamInfo> seen = t => told = true;
            MultiTeamManager.Instance.actionMultiTeamInfoChange += seen;
            MsgManager.Instance.SendTeamInfoReq();   // after the answer on the same line: the answer has been taken
            Assert.True(Game.Until(() => told), "team told");
            MultiTeamManager.Instance.actionMultiTeamInfoChange -= seen;
            Assert.False(MyTeamInfo.Instance.isTeamHead);
            mate.net.SendMsgToServer(new TeamChargeLeadReq { id = me });
            Answer(true);
            Assert.True(Game.Until(() => MyTeamInfo.Instance.isTeamHead && MyTeam(2).GetTeamByPos(1).id == me), "lead taken");

            Assert.Equal("ok", Game.Do("click MultiTeamWindow.OnClickDisband"));
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
            Close<MultiTeamMakeWindow>();
            Close<MultiTeamWindow>();
            MultiTeamManager.Instance.SetMyMultiTeamList(0, null);   // no quick-team target left behind
        }
    }

    [Fact]
    public void ATeamLinkInChatShowsTheTeamAndItsLeaderLetsThePlayerIn()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer lead = new OtherPlayer(3204, "Hunter"))
        using (OtherPlayer mate = new OtherPlayer(3205, "Tracker"))
        {
            lead.net.SendMsgToServer(new TeamMatchReq { tasktype = 9, match = 1, levelstr = "1,100" });
            lead.Expect("sTeamMatch");   // the first who looks leads
            mate.net.SendMsgToServer(new TeamMatchReq { tasktype = 9, match = 1, levelstr = "1,100" });
            long teamid = long.Parse(lead.Expect("sTeamCreate")[1]);

            NetworkManager.Instance.SendMsgToServer(new TeamTaskQueryReq { teamid = teamid, teamTarget = "boar hunt" });   // ChatItemUI.OnClickTeam
            Assert.True(Game.Until(() => Game.Open<MultiTeamJionWindow>() != null), "team shown");
            string shown = Game.Do("show MultiTeamJionWindow");
            Assert.Contains("boar hunt", shown);
            Assert.Contains("Hunter", shown);
            Assert.Equal("ok", Game.Do("click MultiTeamJionWindow.OnClickJion"));
            Assert.Equal(me.ToString(), lead.Expect("sTeamApply")[1]);
            lead.net.SendMsgToServer(new TeamApplyJoinReq { playerid = me, state = 1 });
            Assert.Equal(lead.id, MyTeam(3).GetTeamByPos(1).id);
            Assert.Null(Game.Open<MultiTeamJionWindow>());

            lead.net.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    /// <summary>The translation stand-in on a free port, named by the translate_url setting as gameconfig names it.</summary>
    static void TranslateHere()
    {
        if (translatePort == 0) translatePort = TranslateService.Start(0);
        string config = System.IO.File.ReadAllText(UnityEngine.Application.streamingAssetsPath + "/gameconfig.property");
        GameConfigManager.SetConfig(System.Text.RegularExpressions.Regex.Replace(config, "translate_url=.*", "translate_url=http://127.0.0.1:" + translatePort + "/translate3.php"));
    }
    static int translatePort;

    static string MyLanTag()
    {
        return LoaderManager.Instance.GetConfigData<LanguageDefineData>((int)GameSetting.languagePackage).lanTag;
    }

    [Fact]
    public void AChatLineIsTranslatedToThePlayersLanguageAndBack()
    {
        Game.ToTown();
        TranslateHere();
        using (OtherPlayer other = new OtherPlayer(3206, "Juan"))
        {
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            Game.Frames(5);
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/world"));
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, language = 6, info = "hola amigos" });   // Spanish
            ChatItemUI item = null;
            Assert.True(Game.Until(() => (item = System.Array.Find(Game.Open<ChatWindow>().GetComponentsInChildren<ChatItemUI>(true),
                i => i.Data is ChatInfo && ((ChatInfo)i.Data).playerId == other.id)) != null), "the line");
            ChatInfo line = (ChatInfo)item.Data;
            MethodInfo translate = typeof(ChatItemUI).GetMethod("translate", BindingFlags.Instance | BindingFlags.NonPublic);
            translate.Invoke(item, null);   // the line's menu: "translate"
            Assert.True(Game.Until(() => line.translate), "translated");
            Assert.Equal("[" + MyLanTag() + "] hola amigos", line.translateChatInfo[0].Value);
            Assert.Equal("es", line.originalLang);
            translate.Invoke(item, null);   // "show the original"
            Assert.False(line.translate);
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() == null), "chat window closes");
        }
    }
}
