/*
 * Covers guild growth and teams. The guild tests cover donations, the level-up and its gift mail,
 * talents and history, paid pinning in the list, and timed activities. The team tests cover quick
 * matching, handing over the lead, stepping away and being called back, invitations, join requests
 * and team chat. The tests snapshot gold, diamonds, funds and contribution before each action and
 * assert exact differences against the config rows named in their comments. Guild tests reuse
 * Social2Tests' window helpers, while team tests wait on MyTeam(n) for the expected member count
 * and end with this class's own Disband, which opens the team window from the town menu.
 */
using System.Collections.Generic;
using System.Linq;
using DraviLix;
using Xunit;
using static Game;

/// <summary>The guild's growth and activities, and teams.</summary>
public class Social3Tests
{
    /// <summary>A guild of the player's own at level 1 (the one held is left first).</summary>
    static GuildInfo NewGuild()
    {
        // A guild is left only if it has grown past level 1, e.g. one raised to 2 by the donation
        // test. MyGuild then returns a guild for the master.
        if (MyTeamInfo.Instance.guildId != 0 && GuildManager.Instance.GetMyGuild().level > 1)
            Social2Tests.NoGuild();
        return MyGuild();
    }

    [Fact]
    public void AGoldDonationFundsALevelUpWhoseGiftMailIsClaimedOnceFromTheMailPage()
    {
        ToTown();
        GuildInfo guild = NewGuild();
        // The guild level, funds, gold and contribution are taken as baselines before any click.
        int level = guild.level, founds = guild.founds, gold = MyTeamInfo.Instance.gold;
        int contribution = MyTeamInfo.Instance.guildContribution;

        // GuildDonationData 1: 100 gold → 100 funds and 10 contribution; gold only once a day.
        Social2Tests.Guild("information");
        Soc.Click("GuildWindow.OnClickDonation");
        Soc.Wait<GuildDonationWindow>();
        Soc.Click("GuildDonationWindow.OnClickDonation data/op1/op");
        Assert.True(Until(() => guild.founds == founds + 100), "funds");
        // One gold donation takes 100 gold and adds 10 contribution.
        Assert.Equal(gold - 100, MyTeamInfo.Instance.gold);
        Assert.Equal(contribution + 10, MyTeamInfo.Instance.guildContribution);
        Soc.Click("GuildDonationWindow.OnClickDonation data/op1/op");
        Handled();
        // The second gold donation of the day is refused; Handled dismisses it, and funds keep the
        // single +100.
        Assert.Equal(founds + 100, guild.founds);
        // GuildDonationData 2 takes 50 diamonds, more than the career changes left: refused, nothing sent.
        int money = MyTeamInfo.Instance.money;
        Assert.True(money < 50, "too few diamonds");
        Soc.Click("GuildDonationWindow.OnClickDonation data/op2/op");
        // The notice is matched by its literal text.
        Assert.True(Until(() => Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("Not enough diamonds.")), "diamonds notice");
        Handled();
        Assert.Equal(founds + 100, guild.founds);
        // Diamonds are unchanged, so the refused donation spent nothing.
        Assert.Equal(money, MyTeamInfo.Instance.money);
        Soc.Close<GuildDonationWindow>();

        // GuildLevelData 1 needs 100 funds (taken); the window closes on success.
        Soc.Click("GuildWindow.OnClickLevelUp");
        Soc.Wait<GuildLevelUpWindow>();
        Soc.Click("GuildLevelUpWindow.OnClickLevelUp");
        // The level must rise by one, and the window must close by itself, since it closes only on
        // success.
        Assert.True(Until(() => guild.level == level + 1 && Open<GuildLevelUpWindow>() == null), "levelled up");
        // Funds return to the baseline: +100 from the donation, then -100 for the level-up.
        Assert.Equal(founds, guild.founds);
        Soc.Close<GuildWindow>();

        // The level-up gift (MailTable 2) carries 200 gold, paid once.
        MailInfo mail = null;
        // The gift is mail config 2 that is not yet in the ATTACH state, the state a mail reaches
        // once its attachment is claimed.
        Assert.True(Until(() => (mail = MailManager.Instance.GetAllMailList().Find(m => m.configID == 2 && m.mailState != MailStatus.ATTACH)) != null), "gift mail");
        // The level in the text is the new one, e.g. "level 2" after a level-1 guild levels up.
        Assert.Equal("Your guild reached level " + (level + 1) + ". A gift of gold is attached.", mail.info);
        Soc.Menu("social");
        FriendsMailWindow wnd = Soc.Wait<FriendsMailWindow>();
        // The first common page button is the mail page.
        Soc.Click("FriendsMailWindow.OnClickChangePage mListCommonPageBtn1");
        string row = null;
        // The row is matched by reference to the same MailInfo found above.
        Assert.True(Until(() => (row = Row<MailUI>(wnd, d => d == mail)) != null), "listed");
        Soc.Click("FriendsMailWindow/" + row + ".OnClickMail");
        int before = MyTeamInfo.Instance.gold;
        Soc.Click("FriendsMailWindow.OnClickGetBtn");
        // Claiming adds exactly 200 gold and moves the mail to ATTACH.
        Assert.True(Until(() => MyTeamInfo.Instance.gold == before + 200 && mail.mailState == MailStatus.ATTACH), "gold claimed");
        Soc.Click("FriendsMailWindow.OnClickGetBtn");   // nothing left to take
        Handled();
        Assert.Equal(before + 200, MyTeamInfo.Instance.gold);
        Soc.Click("FriendsMailWindow.OnClickDelBtn");   // taken: no "unclaimed award" question
        Assert.True(Until(() => MailManager.Instance.GetAllMailList().Find(m => m.id == mail.id) == null), "deleted");
        // No confirm window may appear after deleting a claimed mail.
        Assert.Null(Open<ComfirmWindow>());
        // The close handler name OnClickCloceWindow is passed as it stands.
        Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
    }

    [Fact]
    public void TheTalentButtonWalksToTheSageWhoseTalentIsLearnedOnceAndTheHistoryTellsIt()
    {
        ToTown();
        Social2Tests.NoGuild();   // a new guild: no talent learned, its history not asked yet
        GuildInfo guild = MyGuild();
        Social2Tests.Guild("information");
        Soc.Click("GuildWindow.OnClickGuildTalent");
        // The talent button closes the guild window and sends the master walking to the sage.
        Assert.True(Until(() => Open<GuildWindow>() == null), "off to the sage");
        NpcFunWindow fun = null;
        // The walk crosses the town, hence the longer wait for the sage's function window.
        Assert.True(Until(() => (fun = Open<NpcFunWindow>()) != null, 40000), "at the sage");
        string row = null;
        // Of the sage's functions, the row whose funType is guildTalent opens the talent window.
        Assert.True(Until(() => (row = Row<NpcFunUI>(fun, d => ((NpcFunInfo)d).funType == NpcFunType.guildTalent)) != null), "talent function");
        Soc.Click("NpcFunWindow/" + row + ".OnClickFun");
        Soc.Wait<GuildTalentWindow>();
        GuildTalentInfo talent = null;
        // Talent config 1's info may arrive after the window opens, so it is waited for.
        Assert.True(Until(() => (talent = GuildManager.Instance.FindGuildTalentInfoByConfig(1)) != null), "talents");
        int level = talent.level, contribution = MyTeamInfo.Instance.guildContribution;
        Soc.Click("GuildTalentWindow.OnClickLevelUp");   // the first talent, chosen at open
        Assert.True(Until(() => talent.level == level + 1), "talent up");
        // The cost is the contribution in the GuildTalentLevelData row for the new level, e.g. row
        // 1 for a rise from 0 to 1.
        Assert.Equal(contribution - LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(level + 1).contribution, MyTeamInfo.Instance.guildContribution);
        // The window shows "level/max", where the max comes from the talent for the guild's
        // current level.
        Assert.Contains((level + 1) + "/" + talent.GetMaxLevel(guild.level), Do("show GuildTalentWindow"));
        // The next level costs more contribution than the player has: the window says so and sends nothing.
        Assert.True(LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(level + 2).contribution > MyTeamInfo.Instance.guildContribution);
        Soc.Click("GuildTalentWindow.OnClickLevelUp");
        Assert.True(Until(() => Open<NoticeWindow>() != null), "too little contribution");
        Handled();
        // The refused click must leave the talent level where it was.
        Assert.Equal(level + 1, talent.level);
        Soc.Close<GuildTalentWindow>();
        Leave<NpcFunWindow>();

        Social2Tests.Guild("history");
        Assert.True(Until(() => GuildManager.Instance.GetEventList().Count > 0), "history");
        List<GuildEventItemData> events = GuildManager.Instance.GetEventList();
        Assert.Equal(53206, events[0].eventId);   // newest first
        // The event's param carries the master's name and the new level, joined by a comma.
        Assert.Equal(MyTeamInfo.Instance.name + "," + (level + 1), events[0].param);
        Assert.Equal(53201, events[events.Count - 1].eventId);   // the founding comes first of all
        Assert.Contains(MyTeamInfo.Instance.name + " raised a guild talent to level " + (level + 1) + ".", Do("show GuildWindow"));
        Soc.Close<GuildWindow>();
    }

    [Fact]
    public void AGuildPinnedForMoneyComesFirstInTheGuildList()
    {
        ToTown();
        GuildInfo guild = MyGuild();
        using (OtherPlayer other = new OtherPlayer(3201, "OwlLeader"))
        {
            // A second guild is founded, so the list has another guild for the pinned one to come
            // before.
            other.net.SendMsgToServer(new GuildCreateReq { guildname = "Grey\u3000Owls", guildLanugage = (int)LanguageType.English });
            other.Expect("sGuild");
            GuildWindow wnd = Social2Tests.Guild("guildlist");
            // The row lookup with an always-true match only waits for any list row to appear.
            Assert.True(Until(() => Row<GuildJoinUI>(wnd, d => true) != null), "the guild list");
            int money = MyTeamInfo.Instance.money;
            Soc.Click("GuildWindow/topbtn.OnClick");
            Confirm();
            Assert.True(Until(() => guild.leftTopTime > 0), "pinned");
            // leftTopTime must be in 3500–3600, a value just after pinning.
            Assert.InRange(guild.leftTopTime, 3500, 3600);
            // The pin is paid from money, the amount given by GameParamData's needGold.
            Assert.Equal(money - GameParamData.Instance.needGold, MyTeamInfo.Instance.money);
            Soc.Click("GuildWindow.OnClickChangeType btntr/number");
            // Switching away and back requests the list again, and only then does the new order
            // appear.
            Soc.Click("GuildWindow.OnClickChangeType btntr/guildlist");   // the list asked again
            // The first pooled row, itemPrefab0, must hold this guild.
            Assert.True(Until(() => Row<GuildJoinUI>(wnd, d => ((GuildInfo)d).id == guild.id) == "mScrollView/itemPrefab0"), "first");
            Soc.Close<GuildWindow>();
        }
    }

    [Fact]
    public void TheHeadLightsTheBonfireAndStartsTheRobbersOnceWhoseCountdownRunsAndWhoseButtonLeadsToTheGuildHall()
    {
        ToTown();
        NewGuild();
        TimeNoticeInfo fire = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildfire);
        TimeNoticeInfo robbers = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildrobber);
        Social2Tests.Guild("activities");
        // Each activity is started only when it is not already running, so the test also passes
        // while an earlier start is still running.
        if (!fire.inTime)
        {
            Soc.Click("GuildWindow.OnClickChooseActivities mScrollActive/node1/bk");   // the bonfire row
            Soc.Click("GuildWindow/mTrActiveFun.OnClickJionActivities");   // its start button shows
            Assert.True(Until(() => fire.inTime), "bonfire lit");
        }
        Soc.Click("GuildWindow.OnClickChooseActivities mScrollActive/node2/bk");   // the robbers row
        if (!robbers.inTime)
        {
            Soc.Click("GuildWindow.OnClickJionActivities");
            Assert.True(Until(() => robbers.inTime), "robbers in time");
        }
        // The robbers' remaining time must lie between 1 and 1800.
        Assert.InRange(robbers.leftTime, 1, 1800);
        // The setting is 1 after the activities page has been viewed.
        Assert.Equal(1, GameSetting.GuildActivityIsLook);
        // The regex allows 20 to 39 minutes left, e.g. a leftTime of 1500 renders "Ends in
        // 00:25:00". The test therefore expects at least 20 minutes to remain.
        Assert.True(Until(() => System.Text.RegularExpressions.Regex.IsMatch(Do("show GuildWindow"), "mLabActiveCost: Ends in 00:[23][0-9]:[0-9][0-9]")), "the countdown");
        // Running: the button leads to the guild hall, and the guild window's go button back.
        Soc.Click("GuildWindow.OnClickJionActivities");
        // While the robbers run, the button takes the master into the guild hall, marked by
        // isInGuild, with a town stage and town window loaded.
        Assert.True(Until(() => MainGame.Instance.isInGuild && MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null, 20000), "in the guild hall");
        Social2Tests.Guild();
        // The go-guild button in the hall takes the master back out, so isInGuild turns false.
        Soc.Click("GuildWindow.OnClickGoGuild");
        Assert.True(Until(() => !MainGame.Instance.isInGuild && MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null, 20000), "back in town");
        Leave<GuildWindow>();
        // Logged in again while they run, the robbers' row counts down still.
        LogInAgain();
        Social2Tests.Guild("activities");
        Soc.Click("GuildWindow.OnClickChooseActivities mScrollActive/node2/bk");
        Assert.True(Until(() => System.Text.RegularExpressions.Regex.IsMatch(Do("show GuildWindow"), "mLabActiveCost: Ends in 00:[23][0-9]:[0-9][0-9]")), "still running");
        Leave<GuildWindow>();
    }

    static void Answer(bool _ok)
    {
        // Waits for the dialog, answers it, then waits until it closes, so a later dialog is not
        // taken for this one.
        Assert.True(Until(() => Open<ComfirmWindow>() != null), "asked");
        Soc.Click(_ok ? "ComfirmWindow.OnClickOk" : "ComfirmWindow.OnClickCancel");
        Assert.True(Until(() => Open<ComfirmWindow>() == null), "answered");
    }

    static void Disband()
    {
        // Unlike the Progression6Tests version, this one opens the team window from the town menu
        // and closes it with Soc.
        Soc.Menu("team");
        Soc.Wait<MultiTeamWindow>();
        Soc.Click("MultiTeamWindow.OnClickDisband");
        Assert.True(Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        Soc.Close<MultiTeamWindow>();
    }

    [Fact]
    public void TheTeamHeraldsMatchFormsATeamWhoseLeadIsHandedOverAndWhoseAwayMemberIsCalledBack()
    {
        ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer mate = new OtherPlayer(3203, "Seeker"))
        {
            ChooseNpcFun(Npc(2403), NpcFunType.convenientTeam);   // the quick-team target: task 7, levels 1-100
            MultiTeamWindow wnd = Soc.Wait<MultiTeamWindow>();
            Soc.Click("MultiTeamWindow.OnClickMatch");
            // The client's isTeamMatch flag confirms the match search started.
            Assert.True(Until(() => MyTeamInfo.Instance.isTeamMatch), "matching");
            mate.net.SendMsgToServer(new TeamMatchReq { tasktype = 8, match = 1, levelstr = "1,100" });   // another task: no match
            // The mate's sTeamMatch reply carries "1" in field 1 when it is not put with the
            // master.
            Assert.Equal("1", mate.Expect("sTeamMatch")[1]);
            mate.net.SendMsgToServer(new TeamMatchReq { tasktype = 7, match = 1, levelstr = "1,100" });
            // MyTeam(2) waits for a team of two and returns it. The mate's sTeamJoin must name
            // that team.
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(team.teamID.ToString(), mate.Expect("sTeamJoin")[1]);
            // Position 1 holds the leader, here the master who started the match, and the team
            // takes task type 7.
            Assert.Equal(me, team.GetTeamByPos(1).id);
            Assert.Equal(7, team.TaskType);
            Soc.Click("MultiTeamWindow.OnClickCancelMatch");
            // Cancelling the match keeps the team, with the master still at its head.
            Assert.True(Until(() => !MyTeamInfo.Instance.isTeamMatch && MyTeamInfo.Instance.isTeamHead), "a leader no longer matching");
            Leave<MultiTeamMakeWindow>();

            // The leader steps away? Not from their own team.
            Soc.Click("MultiTeamWindow.OnClickLeave");
            // The refusal is read from the notice's literal text, and isLeaveTeam stays false.
            Assert.True(Until(() => Do("show NoticeWindow").Contains("The leader can not step away from the team.")), "refused");
            Assert.False(MyTeamInfo.Instance.isLeaveTeam);

            // The lead handed over from the member's slot: the member takes it.
            Soc.Click("MultiTeamWindow/mTrTeam/CommonMultiTeamUI(Clone)[1].OnClick");
            Soc.Wait<MultiTeamOperateWindow>();
            Soc.Click("MultiTeamOperateWindow.OnClickChargeLead");
            // The mate receives sTeamChargeLead with the master's id in field 1, and accept = 1
            // takes the lead.
            Assert.Equal(me.ToString(), mate.Expect("sTeamChargeLead")[1]);
            mate.net.SendMsgToServer(new TeamAcceptLeadReq { playerid = me, accept = 1 });
            // Position 1 now holds the mate, and the master is no longer head.
            Assert.True(Until(() => !MyTeamInfo.Instance.isTeamHead && MyTeam(2).GetTeamByPos(1).id == mate.id), "lead passed");

            // The new leader calls the player back after they stepped away; the player returns, once.
            Soc.Click("MultiTeamWindow.OnClickLeave");
            // Stepping away is checked both in the master's own flag and in its entry in the team.
            Assert.True(Until(() => MyTeamInfo.Instance.isLeaveTeam && MyTeam(2).GetTeamByID(me).isLeaveTeam), "stepped away");
            mate.net.SendMsgToServer(new TeamCallBackReq { playerid = me });
            Answer(true);
            Assert.True(Until(() => !MyTeamInfo.Instance.isLeaveTeam && !MyTeam(2).GetTeamByID(me).isLeaveTeam), "back");
            // A second call-back while the master is present opens no dialog, which 20 frames give
            // time to show if it were going to.
            mate.net.SendMsgToServer(new TeamCallBackReq { playerid = me });
            Frames(20);
            Assert.Null(Open<ComfirmWindow>());

            // The leader offers the lead back; declined it stays, accepted it returns.
            mate.net.SendMsgToServer(new TeamChargeLeadReq { id = me });
            // Declining the offered lead leaves a notice for Handled, and the master stays a
            // member.
            Answer(false);
            Handled();
            Assert.False(MyTeamInfo.Instance.isTeamHead);
            mate.net.SendMsgToServer(new TeamChargeLeadReq { id = me });
            Answer(true);
            // Accepting puts the master back at position 1 as head.
            Assert.True(Until(() => MyTeamInfo.Instance.isTeamHead && MyTeam(2).GetTeamByPos(1).id == me), "lead taken");
            Soc.Close<MultiTeamWindow>();

            // No arena while in a team (notice 20003).
            Activity(LivenessActivityType.activity_arena);
            // The arena entry is refused while in a team, and the notice text is matched
            // literally.
            Assert.True(Until(() => Do("show NoticeWindow").Contains("Leave your team to enter the arena.")), "no arena in a team");
            Leave<ActivityWindow>();
            // The master leads again, so the disband button is available.
            Disband();
        }
    }

    [Fact]
    public void AnInvitationIsAcceptedInItsNoticeAndTheLeaderDisbands()
    {
        ToTown();
        using (OtherPlayer other = new OtherPlayer(3204, "Captain"))
        {
            // The invitation carries task type 2 and the level range "1,20".
            other.net.SendMsgToServer(new TeamInviteReq { id = MyTeamInfo.Instance.id, tasktype = 2, levelstr = "1,20" });
            Assert.True(Until(() => Open<ComfirmWindow>() != null), "invitation");
            Assert.Contains("Captain invites you to a team. Join?", Do("show ComfirmWindow"));
            Soc.Click("ComfirmWindow.OnClickOk");
            // Field 1 of the inviter's sTeamCreate is the new team's id, which must match the
            // master's teamid.
            long teamid = long.Parse(other.Expect("sTeamCreate")[1]);
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(teamid, MyTeamInfo.Instance.teamid);
            Assert.Equal(other.id, team.GetTeamByPos(1).id);
            // The team keeps the inviter's level range as given.
            Assert.Equal("1,20", team.LevelType);
            // The leader's TeamChargeLeadReq with id 0 is sent, and the master's teamid falls to
            // 0.
            other.net.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    [Fact]
    public void ThePlayerInvitesFromAMenuDeclinesThenTakesAJoinRequestTalksToTheTeamAndAMemberWhoLogsOffLeaves()
    {
        ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer mate = new OtherPlayer(3205, "Mate"))
        using (OtherPlayer asker = new OtherPlayer(3206, "Asker"))
        {
            Soc.PlayerMenu(mate);
            Soc.Click("FriendsOperateWindow.OnClickTeam");
            // In sTeamInvite, field 1 is the inviter's id, field 3 the task type and field 4 the
            // level range. The reply sends them back with state 1.
            string[] invite = mate.Expect("sTeamInvite");
            Assert.Equal(me.ToString(), invite[1]);
            mate.net.SendMsgToServer(new TeamInviteJoinReq { playerid = me, tasktype = int.Parse(invite[3]), levelstr = invite[4], state = 1 });
            MultiTeamInfo team = MyTeam(2);
            // The master sent the invitation, so it leads the new team.
            Assert.Equal(me, team.GetTeamByPos(1).id);

            asker.net.SendMsgToServer(new TeamApplyReq { teamid = team.teamID });
            Assert.True(Until(() => Open<ComfirmWindow>() != null), "join request");
            // The request names the asker with its level, matched by its literal text.
            Assert.Contains("Asker (level 1) asks to join your team. Accept?", Do("show ComfirmWindow"));
            Answer(false);
            Handled();   // the decline is on the server before the second request goes
            asker.net.SendMsgToServer(new TeamApplyReq { teamid = team.teamID });
            Answer(true);
            // The asker's sTeamJoin names the team, and MyTeam(3) waits for the third member.
            Assert.Equal(team.teamID.ToString(), asker.Expect("sTeamJoin")[1]);
            MyTeam(3);

            // The team tab writes to the members only.
            Soc.Chat("team");
            Frames(40);   // the chat cool-down
            Soc.Type("ChatWindow.mInput", "stay close");
            Soc.Click("ChatWindow.OnClickSend");
            // The text must reach both members on the team channel; their sChat fields are joined
            // before searching.
            Assert.Contains("stay close", string.Join(" ", asker.Expect("sChat " + (int)ChatChannel.team)));
            Assert.Contains("stay close", string.Join(" ", mate.Expect("sChat " + (int)ChatChannel.team)));
            Soc.Close<ChatWindow>();

            // Disposing the asker takes it out of the game, and MyTeam(2) waits for the team to
            // shrink back to two.
            asker.Dispose();
            MyTeam(2);
            Disband();
        }
    }
}
