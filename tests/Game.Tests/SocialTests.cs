using System.Collections.Generic;
using System.Reflection;
using DraviLix;
using Xunit;
using static Game;

public class SocialTests
{
    /// <summary>The currency bar (EasyBuyWindow) the mail and rank windows open beside them holds three cells in its
    /// prefab; the engine stand-in's blank prefab holds one, so the test adds two (as EconomyTests does).</summary>
    static void CurrencyBarCells()
    {
        EasyBuyWindow bar = UIManager.Instance.FindWindow<EasyBuyWindow>();
        bool opened = bar == null;
        if (opened)
        {
            UIManager.Instance.OpenWindowByParamList<EasyBuyWindow>(new List<object> { EasyBuyOpType.kind, false });
            bar = UIManager.Instance.FindWindow<EasyBuyWindow>();
        }
        while (bar.mListValue.Count < 3)
            bar.mListValue.Add(UnityEngine.Object.Instantiate(bar.mListValue[0], bar.mListValue[0].transform.parent));
        FieldInfo routines = typeof(UnityEngine.MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (EasyBuySetValue cell in bar.GetComponentsInChildren<EasyBuySetValue>(true))
            if (routines.GetValue(cell) == null) routines.SetValue(cell, System.Activator.CreateInstance(routines.FieldType));
        if (opened)
            UIManager.Instance.CloseWindow<EasyBuyWindow>();
    }

    static bool HasLine(ChatChannel channel, long playerId, string text)
    {
        return ChatManager.Instance.GetChatInfoList(channel).Exists(c => c.playerId == playerId && c.info.Contains(text));
    }

    [Fact]
    public void WorldChatReachesTheOthersAndTheirsReachesMe()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3001, "Pal"))
        {
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            Game.Frames(5);
            // The system tab only reads (no input); the world tab writes.
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/system"));
            Assert.Equal(ChatChannel.system, ChatManager.Instance.currentChatChannel);
            Assert.False(Game.Open<ChatWindow>().chatInput.gameObject.activeSelf);
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/world"));
            Assert.True(Game.Open<ChatWindow>().chatInput.gameObject.activeSelf);
            Assert.Equal(ChatChannel.world, ChatManager.Instance.currentChatChannel);
            Game.Frames(40);   // the chat cool-down (GameParamData.ChatCD) since any earlier line
            Assert.Equal("ok", Game.Do("type ChatWindow.mInput hello all"));
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickSend"));

            string[] line = other.Expect("sChat");
            Assert.Equal("2", line[1]);
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), line[2]);
            Assert.Contains("hello all", string.Join(" ", line));
            Assert.True(Game.Until(() => HasLine(ChatChannel.world, MyTeamInfo.Instance.id, "hello all")), "my line comes back");

            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "hi Hero" });
            Assert.True(Game.Until(() => HasLine(ChatChannel.world, other.id, "hi Hero")), "the other's line");

            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() == null), "chat window closes");
            Assert.Contains("Pal: hi Hero", Game.Do("show ChatSmallWindow"));
        }
    }

    /// <summary>The player menu the chat head opens (ChatItemUI.OnClickHead): the server's sPlayerQuery opens it.</summary>
    static void OpenPlayerMenu(long id)
    {
        ChatManager.Instance.SendGetPlayerTeamInfoNotice(OperateFrom.chat, null, id);
        Assert.True(Game.Until(() => Game.Open<FriendsOperateWindow>() != null), "player menu");
    }

    [Fact]
    public void AFriendRequestAcceptedMakesFriendsAndMailsTheApplicantWhoReadsAndDeletesIt()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3002, "Buddy"))
        {
            long me = MyTeamInfo.Instance.id;
            OpenPlayerMenu(other.id);
            Assert.Equal("ok", Game.Do("click FriendsOperateWindow.OnClickAddFriend"));
            string[] apply = other.Expect("sFriendAdd");
            Assert.Equal(((int)FriendListType.apply).ToString(), apply[1]);
            Assert.StartsWith(me + ";", apply[2]);

            other.net.SendMsgToServer(new FriendAddReq { id = me, type = 1 });
            Assert.True(Game.Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, other.id) != null), "friends");
            Assert.True(FriendsManager.Instance.FindFriend(FriendListType.friend, other.id).isOnLine);
            Assert.Equal(((int)FriendListType.friend).ToString(), other.Expect("sFriendAdd")[1]);

            // The acceptance mail: unread until the mail page shows it, then deleted from there.
            Assert.True(Game.Until(() => MailManager.Instance.GetNewMailNum(MailType.all) == 1), "mail");
            MailInfo mail = MailManager.Instance.GetAllMailList()[0];
            Assert.Equal("Buddy accepted your friend request.", mail.info);
            Assert.True(mail.isShowNewFlag);
            CurrencyBarCells();
            UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.mail, FriendListType.friend, 0L });
            Assert.True(Game.Until(() => Game.Open<FriendsMailWindow>() != null), "mail window");
            Assert.Equal(MailStatus.READ, mail.mailState);
            Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickDelBtn"));
            Assert.True(Game.Until(() => MailManager.Instance.GetAllMailList().Count == 0), "mail deleted");
            Assert.Equal("ok", Game.Do("click FriendsMailWindow.OnClickCloceWindow"));
            Assert.True(Game.Until(() => Game.Open<FriendsMailWindow>() == null), "mail window closes");

            OpenPlayerMenu(other.id);
            Assert.Equal("ok", Game.Do("click FriendsOperateWindow.OnClickDelFriend"));
            Assert.True(Game.Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, other.id) == null), "no longer friends");
            Assert.Equal(me.ToString(), other.Expect("sFriendDel")[2]);
            Assert.Null(Game.Open<FriendsOperateWindow>());
        }
    }

    [Fact]
    public void ABlacklistedPlayerCanNotAskOrChatPrivately()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3003, "Pest"))
        {
            long me = MyTeamInfo.Instance.id;
            OpenPlayerMenu(other.id);
            Assert.Equal("ok", Game.Do("click FriendsOperateWindow.OnClickBlack"));
            Assert.True(Game.Until(() => FriendsManager.Instance.IsBlack(other.id)), "blacklisted");

            other.net.SendMsgToServer(new FriendApplyReq { id = me });
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.personal, id = me, info = "psst" });
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "to all" });
            other.net.SendMsgToServer(new FriendRecommendReq());
            other.Expect("sFriendRecommend");   // the server has handled the lines above
            Game.Frames(20);
            Assert.Empty(FriendsManager.Instance.GetFriendList(FriendListType.apply));
            Assert.False(HasLine(ChatChannel.personal, other.id, "psst"));
            Assert.False(HasLine(ChatChannel.world, other.id, "to all"));

            MsgManager.Instance.SendFriendBlackReq(other.id, false);   // FriendBlackItemUI.OnClickCancel
            Assert.True(Game.Until(() => !FriendsManager.Instance.IsBlack(other.id)), "off the blacklist");
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.personal, id = me, info = "sorry" });
            Assert.True(Game.Until(() => ChatManager.Instance.GetFriendChat(other.id).Exists(c => c.info.Contains("sorry"))), "private line");
        }
    }

    [Fact]
    public void TheLevelBoardRanksThePlayersAndShowsMyRow()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3004, "Ranker"))
        {
            List<RankInfo> board = null;
            System.Action<int, int, int, List<RankInfo>> take = (type, sub, rank, list) => board = list;
            RankManager.Instance.actionRankUpdate += take;
            try
            {
                CurrencyBarCells();
                UIManager.Instance.OpenWindowByParamList<RankWindow>(new List<object>() { (int)RankWindowType.local_partner });   // MasterMenuUI's rank button
                Assert.True(Game.Until(() => board != null), "board");
            }
            finally
            {
                RankManager.Instance.actionRankUpdate -= take;
            }
            RankInfo mine = RankManager.Instance.GetMyRankInfo();
            Assert.Equal(MyTeamInfo.Instance.id, mine.id);
            Assert.Equal(MyTeamInfo.Instance.name, mine.dataList[0]);
            Assert.Equal(mine.id, board[mine.rank - 1].id);
            Assert.Contains(board, r => r.id == other.id);
            Assert.Equal("ok", Game.Do("click RankWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<RankWindow>() == null), "rank window closes");
        }
    }

    [Fact]
    public void AnObtainedTitleIsPutOnAndTakenOffInTheTitleWindow()
    {
        Game.ToTown();
        MsgManager.Instance.SendTitleGetReq(1);   // an NPC's title function (NpcFunWindow.OnFun)
        Assert.True(Game.Until(() => TitleManager.Instance.FindTitleInfo(1).hasGet), "title owned");
        Assert.False(TitleManager.Instance.FindTitleInfo(2).hasGet);

        UIManager.Instance.OpenWindow<TitleWindow>();
        Assert.True(Game.Until(() => Game.Open<TitleWindow>() != null), "title window");
        Assert.Equal("ok", Game.Do("click TitleWindow.OnClickEquipTitle"));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.hasEquipTitle(1)), "title worn");
        Assert.Equal("ok", Game.Do("click TitleWindow.OnClickEquipTitle"));
        Assert.True(Game.Until(() => !MyTeamInfo.Instance.hasEquipTitle(1)), "title taken off");
        Assert.Equal("ok", Game.Do("click TitleWindow.OnClickClose"));
        Assert.True(Game.Until(() => Game.Open<TitleWindow>() == null), "title window closes");
    }

    [Fact]
    public void AChallengeIsAskedAndDeclined()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3005, "Duelist"))
        {
            other.net.SendMsgToServer(new ChallengeReq { id = MyTeamInfo.Instance.id });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "challenge asked");
            Assert.Equal("Duelist", PKManager.Instance.pkMsg.name);
            Assert.Equal(other.id, PKManager.Instance.pkMsg.id);
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickCancel"));
            Assert.True(Game.Until(() => PKManager.Instance.pkMsg == null && Game.Open<ComfirmWindow>() == null), "declined");
        }
    }

    [Fact]
    public void ViewingAnotherPlayerShowsTheirPartnersAndRank()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3006, "Viewed"))
        {
            OpenPlayerMenu(other.id);
            Assert.Equal("ok", Game.Do("click FriendsOperateWindow.OnClickView"));
            Assert.True(Game.Until(() => Game.Open<RoleInformationWindow>() != null), "player information");
            Assert.Equal(other.id, RoalInfoManager.Instance.id);
            Assert.Single(RoalInfoManager.Instance.GetPlayerPartnerInfo());
            Assert.InRange(RoalInfoManager.Instance.rank, 1, 100);
            Assert.Equal("ok", Game.Do("click RoleInformationWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<RoleInformationWindow>() == null), "closes");
        }
    }

    [Fact]
    public void AGuildIsCreatedFromTheChatAndItsChannelCarriesTheLine()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        Assert.Equal("Iron Wolves", guild.name);
        Assert.Equal(MyTeamInfo.Instance.id, guild.masterPlayerID);
        Assert.Equal((int)GuildIdentity.head, MyTeamInfo.Instance.guildIdentity);

        // The guild tab now writes; a line there comes back with the guild.
        Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
        Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
        Game.Frames(5);
        Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/guild"));
        Assert.Equal(ChatChannel.guild, ChatManager.Instance.currentChatChannel);
        Assert.True(Game.Open<ChatWindow>().chatInput.gameObject.activeSelf);
        Game.Frames(40);   // the chat cool-down
        Assert.Equal("ok", Game.Do("type ChatWindow.mInput wolves gather"));
        Assert.Equal("ok", Game.Do("click ChatWindow.OnClickSend"));
        Assert.True(Game.Until(() => ChatManager.Instance.GetChatInfoList(ChatChannel.guild).Exists(c => c.info.Contains("wolves gather") && c.guildId == guild.id)), "guild line");
        Assert.Equal("ok", Game.Do("click ChatWindow.OnClickClose"));
        Assert.True(Game.Until(() => Game.Open<ChatWindow>() == null), "chat window closes");
    }

    static void Rename(string name)
    {
        UIManager.Instance.OpenWindowByParam<ChangeNameWindow>(MyTeamInfo.Instance.masterPartner);   // RoleInformationWindow.OnClickRename
        Assert.True(Game.Until(() => Game.Open<ChangeNameWindow>() != null), "rename window");
        Assert.Equal("ok", Game.Do("type ChangeNameWindow.mInput " + name));
        Assert.Equal("ok", Game.Do("click ChangeNameWindow.OnChangeName"));
    }

    [Fact]
    public void TheMasterIsRenamedButNotToANameInUse()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3007, "Taken"))
        {
            Rename("Taken");
            Game.Frames(20);
            Assert.Equal("Hero", MyTeamInfo.Instance.name);
            Assert.NotNull(Game.Open<ChangeNameWindow>());   // it waits for the new name
            Assert.Equal("ok", Game.Do("click ChangeNameWindow.OnClickClose"));

            Rename("Heroine");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.name == "Heroine" && Game.Open<ChangeNameWindow>() == null), "renamed");
            Rename("Hero");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.name == "Hero" && Game.Open<ChangeNameWindow>() == null), "renamed back");
        }
    }

    [Fact]
    public void AnApplicantAcceptedByTheHeadJoinsTheGuildTalksThereAndLeaves()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        using (OtherPlayer other = new OtherPlayer(3008, "Recruit"))
        {
            other.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = (int)GuildJoinType.apply });
            Assert.True(Game.Until(() => guild.appyNumberList.Exists(a => a.id == other.id)), "the head sees the applicant");

            NetworkManager.Instance.SendMsgToServer(new GuildJoinListReq());   // GuildApplyWindow.OnOpenWindow
            MsgManager.Instance.SedGuildConfirmJoinReq(other.id, true);         // GuildAppyNumberUI.OnClickOk
            Assert.Equal("Iron\u3000Wolves", other.Expect("sGuildJoin")[1]);
            Assert.True(Game.Until(() => guild.appyNumberList.Count == 0 && guild.generalNumberCount == 2), "joined");

            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.guild, info = "hello wolves" });
            Assert.True(Game.Until(() => ChatManager.Instance.GetChatInfoList(ChatChannel.guild).Exists(c => c.playerId == other.id && c.info == "hello wolves")), "guild line");

            other.net.SendMsgToServer(new GuildLeaveReq { id = other.id });
            Assert.True(Game.Until(() => guild.generalNumberCount == 1), "left");
        }
    }

    [Fact]
    public void ANewGuildIsAnnouncedToEveryone()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3009, "Owl"))
        {
            other.net.SendMsgToServer(new GuildCreateReq { guildname = "Night\u3000Owls", guildLanugage = (int)LanguageType.English });
            Assert.Equal("Night\u3000Owls", other.Expect("sGuildJoin")[1]);
            // An earlier guild's announcement may still be scrolling: this one follows it.
            Assert.True(Game.Until(() => Game.Do("show AnnouncementWindow").Contains("Owl founded the guild Night Owls."), 20000), "announcement");
            Assert.True(Game.Until(() => Game.Open<AnnouncementWindow>() == null), "the bar scrolls away");
        }
    }

    [Fact]
    public void TheHeadRewritesThePurposeAndPostsANotice()
    {
        Game.ToTown();
        GuildInfo guild = MyGuild();
        UIManager.Instance.OpenWindowByParam<InputWindow>(InputWindow.InputType.modifyPurpose);   // GuildWindow's purpose button
        Assert.True(Game.Until(() => Game.Open<InputWindow>() != null), "input window");
        Assert.Equal("ok", Game.Do("type InputWindow.mInput Hunt together"));
        Assert.Equal("ok", Game.Do("click InputWindow.OnClickModity"));
        Assert.True(Game.Until(() => guild.purpose == "Hunt\u3000together" && Game.Open<InputWindow>() == null), "purpose");

        UIManager.Instance.OpenWindowByParam<InputWindow>(InputWindow.InputType.sendNotice);
        Assert.True(Game.Until(() => Game.Open<InputWindow>() != null), "input window");
        Assert.Equal("ok", Game.Do("type InputWindow.mInput Meet at dusk"));
        Assert.Equal("ok", Game.Do("click InputWindow.OnClickSend"));
        Assert.True(Game.Until(() => guild.notice == "Meet\u3000at\u3000dusk" && Game.Open<InputWindow>() == null), "notice");
    }

    [Fact]
    public void AFriendWhoLogsOffShowsOffline()
    {
        Game.ToTown();
        FriendInfo friend;
        using (OtherPlayer other = new OtherPlayer(3010, "Sleeper"))
        {
            other.net.SendMsgToServer(new FriendApplyReq { id = MyTeamInfo.Instance.id });
            Assert.True(Game.Until(() => FriendsManager.Instance.FindFriend(FriendListType.apply, other.id) != null), "request");
            MsgManager.Instance.SendFriendAddReq(other.id, true);   // FriendAddItemUI.OnClickOk
            Assert.True(Game.Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, other.id) != null), "friends");
            friend = FriendsManager.Instance.FindFriend(FriendListType.friend, other.id);
            Assert.True(friend.isOnLine);
            Assert.Empty(FriendsManager.Instance.GetFriendList(FriendListType.apply));
        }
        Assert.True(Game.Until(() => !friend.isOnLine), "offline");
    }
}
