using System.Collections.Generic;
using System.Reflection;
using DraviLix;
using Xunit;

public class Social2Tests
{
    /// <summary>The player's guild, created from the chat window's create-guild button when there is none (as
    /// SocialTests does).</summary>
    static GuildInfo MyGuild()
    {
        if (MyTeamInfo.Instance.guildId != 0)
            return GuildManager.Instance.GetMyGuild();
        Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
        Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
        Assert.Equal("ok", Game.Do("click ChatWindow.OnCreateGuild"));
        Assert.True(Game.Until(() => Game.Open<GuildCreateWindow>() != null && Game.Open<ChatWindow>() == null), "guild create window");
        Assert.Equal("ok", Game.Do("type GuildCreateWindow.mInputName Iron Wolves"));
        Assert.Equal("ok", Game.Do("click GuildCreateWindow.OnClickCreate"));
        Assert.True(Game.Until(() => GuildManager.Instance.GetMyGuild() != null && GuildManager.Instance.GetMyGuild().purpose != string.Empty), "guild");
        Assert.True(Game.Until(() => TownNoticeManager.Instance.AnnounceListIsEmpty() && Game.Open<AnnouncementWindow>() == null), "its announcement scrolls away");   // the sText came before the purpose
        return GuildManager.Instance.GetMyGuild();
    }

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

    static void SocialTestsCurrencyBar()
    {
        typeof(SocialTests).GetMethod("CurrencyBarCells", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }
}
