/*
 * Drives the running game from xUnit through the shared Game helpers. Do sends a text command and
 * answers "ok" on success. Until polls a condition, Open<T> finds an open window and Leave<T>
 * closes it. Each test starts in the town, usually reaches an NPC through At, waits for the window
 * that NPC's function opens, checks what it shows and closes it, so the next test starts from the
 * town again.
 */
using System;
using DraviLix;
using Xunit;
using static Game;

/// <summary>More NPC functions, each at an NPC reached from the town; and the
/// master's, partner's and bag's pages and the gift menu, each opened from the town without an error.</summary>
public class NpcFunTests
{
    /// <summary>Each tab of the window's page bar pressed in turn: none throws or logs an exception, and each shows its
    /// page (the window's field of the shown page).</summary>
    static void Tabs<T>(int count, string pageField) where T : MyWindow
    {
        // The window's private instance field for its current page. If pageField names no such
        // field, GetField returns null and the GetValue below throws.
        System.Reflection.FieldInfo page = typeof(T).GetField(pageField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        System.IO.TextWriter output = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        // Console output is captured here so that exceptions the game only logs, rather than
        // throws, still fail the test at the check after the loop.
        Console.SetOut(log);
        try
        {
            for (int i = 0; i < count; i++)
            {
                // The first tab's button has no suffix and later ones are numbered. For example, i
                // = 2 on MasterWindow sends "click MasterWindow.OnClickChangePage
                // mListCommonPageBtn2".
                Assert.Equal("ok", Do("click " + typeof(T).Name + ".OnClickChangePage mListCommonPageBtn" + (i == 0 ? "" : i.ToString())));
                // A few frames let the page switch finish before its field is read.
                Frames(3);
                // The field's value is converted to an int, so the shown page must be at index i
                // of the bar.
                Assert.Equal(i, Convert.ToInt32(page.GetValue(Open<T>())));
            }
        }
        finally { Console.SetOut(output); }
        // The check runs after the finally block has put the console back, so a failure here does
        // not leave later tests' output captured.
        Assert.DoesNotContain("Exception", log.ToString());
        // Closing the window returns the caller to the town for its next click.
        Leave<T>();
    }

    [Fact]
    public void TheMastersPartnersAndBagsPagesAndTheGiftMenuOpenWithoutAnError()
    {
        ToTown();
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        // The counts passed for each window are its number of page tabs, and every one is walked.
        Tabs<MasterWindow>(6, "mPage");

        Assert.Equal("ok", Do("click TownWindow.OnClickPartnerIcon"));
        Assert.True(Until(() => Open<PartnerWindow>() != null), "partner window");
        Tabs<PartnerWindow>(5, "mPartnerPage");

        const string Menu = "mTrRightDown/menu/MasterMenuUI(Clone)";
        // The text after the handler names the menu entry pressed, here the bag under the cloned
        // menu.
        Assert.Equal("ok", Do("click TownWindow/" + Menu + ".OnClickMenu " + Menu + "/bag"));
        Assert.True(Until(() => Open<BagWindow>() != null), "bag window");
        Tabs<BagWindow>(7, "mMainPage");

        Assert.Equal("ok", Do("click TownWindow/mTrJiangli.OnClickGift"));
        Assert.True(Until(() => Open<SimpleSelectWindow>() != null), "gift menu");
        // The gift menu must contain a row whose param is the sign activity.
        Assert.NotNull(Row<SimpleSelectItemUI>(Open<SimpleSelectWindow>(), d => (OperateActivity)(int)((SimpleSelectInfo)d).param == OperateActivity.sign));
        Leave<SimpleSelectWindow>();
    }

    // NpcData on the town's city map (functional NPCs): the Courier (a money task, TaskData 2600, given and taken in by
    // him), the Card Sage, the Hunter (ChapterLevelData 10003, MobData 1001 the Goblin), the Arena Keeper, the Broker,
    // the Storyteller (language 2610), the Guild Registrar; the Seal Keeper stands in the sealed grounds.
    const int Courier = 2600, CardSage = 2601, Hunter = 2602, ArenaKeeper = 2603, Broker = 2604, Storyteller = 2605, Registrar = 2606, SealKeeper = 2607;

    /// <summary>
    /// Combines the NPC lookup with choosing one of its functions, so each test names only the NPC
    /// and the function type.
    /// </summary>
    static void At(int npc, NpcFunType type) { ChooseNpcFun(Npc(npc), type); }

    [Fact]
    public void TheCouriersTaskIsTurnedInByHisTaskRow()
    {
        ToTown();
        At(Courier, NpcFunType.taskType);
        Assert.True(Until(() => TaskOfType((int)TaskType.money_task) != null), "the courier's task");
        TaskInfo task = TaskOfType((int)TaskType.money_task);
        // Gold is read before the turn-in so the award can be checked as an exact gain of 100.
        int gold = MyTeamInfo.Instance.gold;
        // Back at him (TaskData.openNpcFunWnd) his window offers the task's turn-in (NpcFunData 2: masterTask).
        NpcFunWindow wnd = ToNpc(Courier);
        Assert.DoesNotContain("can not find", Do("show NpcFunWindow"));   // his greeting, his functions' names
        // Row returns the row's path inside the window, which is joined to "NpcFunWindow/" to
        // address that row's handler.
        Assert.Equal("ok", Do("click NpcFunWindow/" + Row<NpcFunUI>(wnd, d => ((NpcFunInfo)d).funType == NpcFunType.masterTask) + ".OnClickFun"));
        // Both changes are waited on together, since the task's removal and the gold can arrive at
        // different times.
        Assert.True(Until(() => TaskManager.Instance.FindTask(task.id) == null && MyTeamInfo.Instance.gold == gold + 100), "turned in");   // AwardData 900101
    }

    [Fact]
    public void TheCardSageOpensTheMastersPetCards()
    {
        ToTown();
        At(CardSage, NpcFunType.qualityUp);
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        // The window opens straight on the pet card page, not on its first tab.
        Assert.Equal(MasterWindow.MasterWndPage.PetCard, Open<MasterWindow>().getCurMasterWndPage);
        Assert.NotNull(Row<PetCardUI>(Open<MasterWindow>(), d => ((MasterWuXingData)d).id == 1));
        Leave<MasterWindow>();
    }

    [Fact]
    public void TheHunterOpensHangUpOnHisChapterAndMob()
    {
        ToTown();
        At(Hunter, NpcFunType.hangup);
        Assert.True(Until(() => Open<HangUpWindow>() != null), "hang-up window");
        Assert.Equal("Goblin", Open<HangUpWindow>().mLabMobName.text);
        Leave<HangUpWindow>();
    }

    [Fact]
    public void TheArenaKeeperOpensTheArenaWithItsChallengers()
    {
        ToTown();
        At(ArenaKeeper, NpcFunType.arena);
        // A positive refresh countdown is taken as the sign that the challenger list has arrived.
        Assert.True(Until(() => Open<ArenaWindow>() != null && ActivityManager.Instance.ArenaWorldRefreshCD > 0), "challengers listed");
        Leave<ArenaWindow>();
    }

    [Fact]
    public void TheBrokerOpensTheMarket()
    {
        ToTown();
        At(Broker, NpcFunType.mall);
        Assert.True(Until(() => Open<AuctionHouseWindow>() != null), "auction house");
        // The market's page rows fill in after the window opens, so the lookup itself is polled.
        Assert.True(Until(() => Row<MallMainPageUI>(Open<AuctionHouseWindow>(), d => ((MallMainPageInfo)d).mainPageID == 1) != null), "the market's pages");
        Leave<AuctionHouseWindow>();
    }

    [Fact]
    public void TheStorytellerTellsHisSaying()
    {
        ToTown();
        At(Storyteller, NpcFunType.tips);
        Assert.True(Until(() => Open<TextTipsWindow>() != null), "tips");
        Assert.Equal("A slow road still leads home.", Open<TextTipsWindow>().mLabInfo.text);
        Leave<TextTipsWindow>();
    }

    [Fact]
    public void TheGuildRegistrarListsTheGuilds()
    {
        ToTown();
        // A second connection on account 2601 founds the guild. Disposing it at the end of the
        // block disconnects it.
        using (OtherPlayer head = new OtherPlayer(2601, "HeronHead"))
        {
            head.net.SendMsgToServer(new GuildCreateReq { guildname = "Grey\u3000Herons", guildLanugage = (int)LanguageType.English });
            // Field 1 of the server's sGuild line is the new guild's id, which must then appear as
            // a row in the guild window.
            long herons = long.Parse(head.Expect("sGuild")[1]);
            At(Registrar, NpcFunType.guildListOpen);
            Assert.True(Until(() => Open<GuildWindow>() != null), "guild window");
            Assert.True(Until(() => Row<GuildJoinUI>(Open<GuildWindow>(), d => ((GuildInfo)d).id == herons) != null), "the herons listed");
            Leave<GuildWindow>();
        }
    }

    [Fact]
    public void TheSealKeeperShowsTheLayersAwards()
    {
        ToTown();
        // NPC 162 leads into the sealed grounds. The finally block returns to the town even if a
        // step fails.
        At(162, NpcFunType.sealed_area_entrance);   // the Steward
        try
        {
            // Entering map 71 and getting a layer number can take longer than the default wait, so
            // the limit is raised to 20000.
            Assert.True(Until(() => OnMap(71) && MyTeamInfo.Instance.sealeLevelNum > 0, 20000), "in the sealed grounds");
            int layer = MyTeamInfo.Instance.sealeLevelNum;
            At(SealKeeper, NpcFunType.sealed_area_awardpreview);
            Assert.True(Until(() => Open<SealeGiftWindow>() != null), "award preview");
            // The label reads the layer over the maximum of 2, for example "1/2" on layer 1.
            Assert.Equal(layer + "/2", Open<SealeGiftWindow>().mLabLevel.text);   // GameParamData.sealedGroundsMaxLevel
            // The layer's own award (SealedGroundsAwardPreviewData 1, 2), not the other's.
            string shown = Do("show SealeGiftWindow");
            // Layer 1 must list Goblin Tooth and not Copper Ore. Any other layer is checked the
            // other way round.
            Assert.Contains(layer == 1 ? "Goblin Tooth" : "Copper Ore", shown);
            Assert.DoesNotContain(layer == 1 ? "Copper Ore" : "Goblin Tooth", shown);
            Leave<SealeGiftWindow>();
            Assert.Equal("ok", Do("click TownWindow.OnClickGoBack"));
            // Leaving must land on map 1, the town, within the longer wait.
            Assert.True(Until(() => OnMap(1), 20000), "back in the town");
        }
        finally { Progression6Tests.BackToTown(); }
    }
}
