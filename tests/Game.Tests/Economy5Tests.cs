using System.Linq;
using DraviLix;
using Xunit;

/// <summary>Items and economy, the fifth part: another guild's purpose; the exp of missed days recovered. ActivityData 4
/// alone is recoverable: per missed day LevelUpData.circleTaskExp * 2 exp, 70 % for LevelUpData.gold gold, all of it for
/// LevelUpData.mallmoney (200 a level) diamonds.</summary>
public class Economy5Tests
{
    static void Close<T>() where T : MyWindow
    {
        if (Game.Open<T>() != null) UIManager.Instance.CloseWindow(Game.Open<T>());
        Assert.True(Game.Until(() => Game.Open<T>() == null), "closed");
    }

    /// <summary>The guild list's row of that guild (the rows are the window's own).</summary>
    static GuildJoinUI Row(GuildWindow window, long guildid)
    {
        var rows = (System.Collections.Generic.List<GuildJoinUI>)typeof(GuildWindow)
            .GetField("mListGuildJoinUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        return rows.FirstOrDefault(r => r.Data != null && ((GuildInfo)r.Data).id == guildid);
    }

    [Fact]
    public void AGuildChosenInTheGuildListShowsItsPurpose()
    {
        Game.ToTown();
        using (OtherPlayer owl = new OtherPlayer(7852, "OwlLeader5"))
        {
            owl.net.SendMsgToServer(new GuildCreateReq { guildname = "Grey\u3000Owls", guildLanugage = (int)LanguageType.English });
            long owls = long.Parse(owl.Expect("sGuild")[1]);
            UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
            Assert.True(Game.Until(() => Game.Open<GuildWindow>() != null && Row(Game.Open<GuildWindow>(), owls) != null), "guild list");
            GuildWindow window = Game.Open<GuildWindow>();
            Game.Frames(20);

            // No purpose yet: the label is cleared.
            window.mLabGuildPurpose.text = "?";
            Row(window, owls).OnClickJion();
            Assert.True(Game.Until(() => window.mLabGuildPurpose.text == string.Empty), "no purpose");

            // The head sets one; chosen again, the guild shows it.
            owl.net.SendMsgToServer(new GuildModifyPurposeReq { purpose = "Hunt\u3000by\u3000night" });
            owl.Expect("sGuildAttr");
            Row(window, owls).OnClickJion();
            Assert.True(Game.Until(() => window.mLabGuildPurpose.text == "Hunt by night"), "purpose");
            Close<GuildWindow>();
            Close<NoticeWindow>();
        }
    }
    /// <summary>The server stand-in's last-login day of the hero's role (its state, not the game's).</summary>
    static void SetLastLogin(System.DateTime day)
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        object world = typeof(GameServer).GetField("mWorld", Any).GetValue(Game.Server);
        object role = world.GetType().GetMethod("FindRole").Invoke(world, new object[] { MyTeamInfo.Instance.id });
        role.GetType().GetField("lastLogin").SetValue(role, day);
    }

    [Fact]
    public void TheExpOfDaysMissedSinceTheLastLoginIsRecoveredForGoldButNotForDiamondsNotHeld()
    {
        // A role logging in on the day of its last login has missed nothing.
        Game.ToTown();
        Assert.Empty(ActivityManager.Instance.GetExpBackList());

        // Last seen three days ago: back after a lost connection, the two days between are recoverable.
        SetLastLogin(System.DateTime.Today.AddDays(-3));
        NetworkManager.Instance.DisconnectToServer();
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "the lost connection notice");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => ActivityManager.Instance.GetExpBackList() != null && ActivityManager.Instance.GetExpBackList().Count == 2 && Game.Open<TownWindow>() != null
            && Game.Open<ComfirmWindow>() == null && NetworkManager.Instance.Connected), "two days back");
        int level = MyTeamInfo.Instance.level;
        FindExpBackInfo day0 = ActivityManager.Instance.GetExpBackList()[0];
        Assert.Equal(level * 40 * 2, (int)day0.taskFindeExp);
        Assert.Equal(level * 50, (int)day0.taskFindHalfMoney);
        Assert.Equal(level * 200, (int)day0.taskFindAllMoney);

        // The window's first row: 70 % of the exp for the gold.
        UIManager.Instance.OpenWindow<ExpBackWindow>();
        Assert.True(Game.Until(() => Game.Open<ExpBackWindow>() != null), "exp back window");
        long exp = MyTeamInfo.Instance.exp;
        int gold = MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney;
        Assert.Equal("ok", Game.Do("click ExpBackWindow/canBackGrid/ExpBackUI0.OnClickBackHalf"));
        Assert.True(Game.Until(() => !ActivityManager.Instance.GetExpBackList().ContainsKey(0)), "day 0 recovered");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.exp == exp + level * 80 * 70 / 100), "exp");
        Assert.Equal(gold - level * 50, MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney);

        // All of the second day wants more diamonds than the hero has: the row refuses, and so does the server; a
        // claimed day is not claimed again.
        int money = MyTeamInfo.Instance.money;
        Assert.True(money < level * 200);
        Assert.Equal("ok", Game.Do("click ExpBackWindow/canBackGrid/ExpBackUI1.OnClickBackAll"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "not enough diamonds");
        UIManager.Instance.CloseWindow(Game.Open<ComfirmWindow>());
        NetworkManager.Instance.SendMsgToServer(new ActivityFindExpReq { dayIdx = 1, percentType = 2 });
        NetworkManager.Instance.SendMsgToServer(new ActivityFindExpReq { dayIdx = 0, percentType = 1 });
        Game.Frames(30);
        Assert.True(ActivityManager.Instance.GetExpBackList().ContainsKey(1));
        Assert.Equal(exp + level * 80 * 70 / 100, MyTeamInfo.Instance.exp);
        Assert.Equal(money, MyTeamInfo.Instance.money);
        Close<ExpBackWindow>();
        Close<ComfirmWindow>();
        Close<NoticeWindow>();
    }
}
