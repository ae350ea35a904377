using System.Collections.Generic;
using System.Reflection;
using DraviLix;
using Xunit;
using static Game;

public class Social2Tests
{
    [Fact]
    public void AGoldDonationFundsTheGuildWhoseLevelUpMailsAGiftOfGold()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        int level = guild.level, founds = guild.founds, gold = MyTeamInfo.Instance.gold;
        int contribution = MyTeamInfo.Instance.guildContribution;

        // GuildDonationData 1: 100 gold → 100 funds and 10 contribution; gold only once.
        UIManager.Instance.OpenWindow<GuildDonationWindow>();
        Assert.True(Game.Until(() => Game.Open<GuildDonationWindow>() != null), "donation window");
        Assert.Equal("ok", Game.Do("click GuildDonationWindow.OnClickDonation data/op1/op"));
        Assert.True(Game.Until(() => guild.founds == founds + 100), "funds");
        Assert.Equal(gold - 100, MyTeamInfo.Instance.gold);
        Assert.Equal(contribution + 10, MyTeamInfo.Instance.guildContribution);
        Assert.Equal(1, MyTeamInfo.Instance.guildDonationCount);
        Assert.Equal("ok", Game.Do("click GuildDonationWindow.OnClickDonation data/op1/op"));
        Game.Frames(20);
        Assert.Equal(founds + 100, guild.founds);
        Assert.Equal("ok", Game.Do("click GuildDonationWindow.OnClickClose"));
        Assert.True(Game.Until(() => Game.Open<GuildDonationWindow>() == null), "donation window closes");

        // GuildLevelData 1 needs 100 funds (taken); the window closes on success.
        UIManager.Instance.OpenWindow<GuildLevelUpWindow>();
        Assert.True(Game.Until(() => Game.Open<GuildLevelUpWindow>() != null), "level-up window");
        Assert.Equal("ok", Game.Do("click GuildLevelUpWindow.OnClickLevelUp"));
        Assert.True(Game.Until(() => guild.level == level + 1 && Game.Open<GuildLevelUpWindow>() == null), "levelled up");
        Assert.Equal(founds, guild.founds);

        // The level-up gift (MailTable 2) carries 200 gold; claiming it from the mail page pays it once.
        MailInfo mail = null;
        Assert.True(Game.Until(() => (mail = MailManager.Instance.GetAllMailList().Find(m => m.configID == 2)) != null), "gift mail");
        Assert.True(mail.hasAward);
        Assert.Equal("Your guild reached level " + (level + 1) + ". A gift of gold is attached.", mail.info);
        SocialTestsCurrencyBar();
        UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.mail, FriendListType.friend, 0L });
        Assert.True(Game.Until(() => Game.Open<FriendsMailWindow>() != null), "mail window");
        typeof(FriendsMailWindow).GetMethod("OnClickMail", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Game.Open<FriendsMailWindow>(), new object[] { mail });
        int before = MyTeamInfo.Instance.gold;
        Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickGetBtn"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == before + 200), "gold claimed");
        Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickGetBtn"));   // nothing left to take
        Game.Frames(20);
        Assert.Equal(before + 200, MyTeamInfo.Instance.gold);

        Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickDelBtn"));
        if (Game.Until(() => Game.Open<ComfirmWindow>() != null, 20))
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => MailManager.Instance.GetAllMailList().Find(m => m.id == mail.id) == null), "mail deleted");
        Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickCloceWindow"));
        Assert.True(Game.Until(() => Game.Open<FriendsMailWindow>() == null && Game.Open<ComfirmWindow>() == null), "mail window closes");
    }

    [Fact]
    public void TheFaceBookPagesOfAGuestShowNothingSignedInAndNoBoxOpens()
    {
        Game.ToTown();
        bool box = false, likes = false, invites = false;
        System.Action onBox = () => box = true, onLikes = () => likes = true, onInvites = () => invites = true;
        TreasureManager.Instance.actionTressureBox += onBox;
        TreasureManager.Instance.actionLikeCount += onLikes;
        TreasureManager.Instance.actionInviteGetGiftList += onInvites;
        try
        {
            Assert.Equal("ok", Game.Do("click TownWindow.OnClickFbTreasure"));
            Assert.True(Game.Until(() => Game.Open<TreasureWindow>() != null && box), "treasure page and its box");
            Assert.Equal(0, TreasureManager.Instance.GetCurrentTreasureBoxId());
            Assert.Equal(0, TreasureManager.Instance.GetCurrentTreasureBoxHelpNum());
            Assert.Equal("ok", Game.Do("click TreasureWindow.OnCloseTreasureWindow"));
            Assert.True(Game.Until(() => Game.Open<TreasureWindow>() == null), "closes");

            foreach (TreasureWindow.TreasureWndPage page in new[] { TreasureWindow.TreasureWndPage.like, TreasureWindow.TreasureWndPage.invitation })
            {
                UIManager.Instance.OpenWindowByParamList<TreasureWindow>(new List<object>() { page });
                Assert.True(Game.Until(() => Game.Open<TreasureWindow>() != null), page + " page");
                Assert.Equal("ok", Game.Do("click TreasureWindow.OnCloseTreasureWindow"));
                Assert.True(Game.Until(() => Game.Open<TreasureWindow>() == null), "closes");
            }
            Assert.True(Game.Until(() => likes && invites), "like and invite answers");
            Assert.Equal(0, TreasureManager.Instance.GetLikeCount());
            Assert.Equal(0, TreasureManager.Instance.GetInviteCount());
            Assert.False(TreasureManager.Instance.ISGetThisLikeGift(1));

            // A claim without a sign-in is refused: no box answer comes back.
            box = false;
            TreasureManager.Instance.SendFBPreciousAward();   // TreasureWindow.OnClickBox, after its animation
            Game.Frames(40);
            Assert.False(box);
        }
        finally
        {
            TreasureManager.Instance.actionTressureBox -= onBox;
            TreasureManager.Instance.actionLikeCount -= onLikes;
            TreasureManager.Instance.actionInviteGetGiftList -= onInvites;
        }
    }

    [Fact]
    public void TheHeadStartsTheGuildRobbersOnceAndTheTimedNoticeTellsTheirEnd()
    {
        Game.ToTown();
        MyGuild();
        MsgManager.Instance.SendGuildActivitiesReq((int)TimeNoticeActivityType.guildrobber);   // GuildWindow.OnClickJionActivities
        TimeNoticeInfo robbers = null;
        Assert.True(Game.Until(() => (robbers = TimeNoticeManager.Instance.GetGuildActiveTimeNotice((int)TimeNoticeActivityType.guildrobber)).inTime), "robbers in time");
        Assert.InRange(robbers.leftTime, 1700, 1800);
        int count = robbers.count;
        Assert.True(count >= 1);
        Assert.Equal(1, GameSetting.GuildActivityIsLook);

        // Running already: a second start is refused.
        MsgManager.Instance.SendGuildActivitiesReq((int)TimeNoticeActivityType.guildrobber);
        Game.Frames(20);
        Assert.Equal(count, robbers.count);
    }

    [Fact]
    public void AnInvitationToATeamIsAcceptedInTheNoticeAndTheLeaderDisbands()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3101, "Captain"))
        {
            other.net.SendMsgToServer(new TeamInviteReq { id = MyTeamInfo.Instance.id, tasktype = 2, levelstr = "1,20" });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "invitation");
            Assert.Contains("Captain invites you to a team. Join?", Game.Do("show ComfirmWindow"));
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            long teamid = long.Parse(other.Expect("sTeamCreate")[1]);
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(teamid, MyTeamInfo.Instance.teamid);
            Assert.Equal(other.id, team.GetTeamByPos(1).id);
            Assert.Equal(2, team.TaskType);
            Assert.Equal("1,20", team.LevelType);

            other.net.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    [Fact]
    public void TheLeaderInvitesThenDeclinesAndAcceptsAJoinRequestAndAMemberWhoLogsOffLeaves()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer mate = new OtherPlayer(3102, "Mate"))
        using (OtherPlayer asker = new OtherPlayer(3103, "Asker"))
        {
            MsgManager.Instance.SendTeamInviteReq(mate.id);   // GuildWindow.OnClickGuildNumberMakeTeam
            string[] invite = mate.Expect("sTeamInvite");
            Assert.Equal(me.ToString(), invite[1]);
            mate.net.SendMsgToServer(new TeamInviteJoinReq { playerid = me, tasktype = int.Parse(invite[3]), levelstr = invite[4], state = 1 });
            MultiTeamInfo team = MyTeam(2);
            Assert.Equal(me, team.GetTeamByPos(1).id);
            Assert.NotNull(team.GetTeamByID(mate.id));

            asker.net.SendMsgToServer(new TeamApplyReq { teamid = team.teamID });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "join request");
            Assert.Contains("Asker (level 1) asks to join your team. Accept?", Game.Do("show ComfirmWindow"));
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickCancel"));
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() == null), "declined");
            // The decline is on the server before the second request goes: a beat sent after it comes back after it.
            NetworkManager net = NetworkManager.Instance;
            ulong beat = net.sendHeartIndex++;
            net.SendMsgToServer(new HeartReq { idx = beat });
            Assert.True(Game.Until(() => net.ackHeartIndex == beat + 1), "decline delivered");
            asker.net.SendMsgToServer(new TeamApplyReq { teamid = team.teamID });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked again");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.Equal(team.teamID.ToString(), asker.Expect("sTeamJoin")[1]);
            MyTeam(3);

            asker.Dispose();
            MyTeam(2);
            NetworkManager.Instance.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    static void SocialTestsCurrencyBar()
    {
        typeof(SocialTests).GetMethod("CurrencyBarCells", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }
}
