/*
 * UI-driven tests of chat and friends. Each test goes to town and connects a second scripted
 * client that talks to the same server. It drives the windows with text commands through Do
 * (click, type, show) and checks both sides: what that client receives through Expect, and what
 * the local chat, friend and mail managers hold. Soc turns the steps into command strings of the
 * form "Window/child/path.Method args" and waits with Until and Frames. The managers and the chat
 * cool-down outlast a test, so sending tests wait 40 frames first and every test closes the
 * windows it opened.
 */
using System;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The Player lines of the social roads that several tests walk.</summary>
internal static class Soc
{
    /// <summary>
    /// Any answer from Do other than "ok" fails the test at the step that caused it.
    /// </summary>
    public static void Click(string target) { Assert.Equal("ok", Do("click " + target)); }

    /// <summary>
    /// The text goes after the target and a space, and tests pass text with spaces in it, such as
    /// "just you".
    /// </summary>
    public static void Type(string target, string text) { Assert.Equal("ok", Do("type " + target + " " + text)); }

    public static T Wait<T>() where T : MyWindow
    {
        // The window's type name is the failure message. The window is fetched again below because
        // the lambda keeps nothing.
        Assert.True(Until(() => Open<T>() != null), typeof(T).Name);
        return Open<T>();
    }

    /// <summary>A button of the town's main menu (team, social, guild, rank).</summary>
    public static void Menu(string button) { Click("TownWindow/mTrRightDown/menu/MasterMenuUI(Clone)/" + button + ".OnClick"); }

    /// <summary>Closes the window with its own button, and the currency bar and toasts with it.</summary>
    public static void Close<T>(string button = "OnClickClose") where T : MyWindow
    {
        // Clicking only when the window is open lets a test close a window it may never have
        // opened; Leave<T> runs either way.
        if (Open<T>() != null)
        {
            Click(typeof(T).Name + "." + button);
            Assert.True(Until(() => Open<T>() == null), typeof(T).Name + " closes");
        }
        Leave<T>();
    }

    /// <summary>The chat window on that tab (chatPanelTrans/btn/…).</summary>
    public static ChatWindow Chat(string tab)
    {
        // The small chat bar's button opens the chat window only when it is not already open, so
        // calling Chat twice reuses the window.
        if (Open<ChatWindow>() == null) Click("ChatSmallWindow.OnClickChat");
        Wait<ChatWindow>();
        // The opened window gets a few frames before its tab button is pressed.
        Frames(5);
        Click("ChatWindow.OnClickChangePage chatPanelTrans/btn/" + tab);
        return Open<ChatWindow>();
    }

    /// <summary>The path of the shown chat line of that window that fits; the chat window's to-the-end button brings a line
    /// that came while its view was held up.</summary>
    public static string Line(MyWindow _wnd, Func<ChatInfo, bool> _fits)
    {
        ChatItemUI row = null;
        // The lambda stores the match in row as a side effect, so the loop, the Until and the
        // return all share one search. Rows that hold other data than a ChatInfo are skipped.
        Func<bool> shown = () => (row = _wnd.GetComponentsInChildren<ChatItemUI>().FirstOrDefault(i => i.Data is ChatInfo && _fits((ChatInfo)i.Data))) != null;
        // A first look of up to 100 frames. If it finds nothing, the to-the-end button is pressed
        // below, then Until waits as usual.
        for (int i = 0; i < 100 && !shown(); i++)
        {
            Frames(1);
            System.Threading.Thread.Sleep(2);
        }
        // Only the chat window has that button. For other windows the line must show up by itself.
        if (row == null && _wnd is ChatWindow) Click("ChatWindow.OnChatToEnd");
        Assert.True(Until(shown), "chat line");
        // The path is relative to the window, so callers put the window name and a slash in front
        // of it.
        return PathIn(_wnd, row);
    }

    /// <summary>The other player says something on the world channel; its head in the chat window opens their menu.</summary>
    public static void PlayerMenu(OtherPlayer _other)
    {
        ChatWindow chat = Chat("world");
        // The line reaches this client through the server on the world channel. It is matched
        // below by its playerId, not by its text.
        _other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "it is " + _other.id });
        Click("ChatWindow/" + Line(chat, c => c.playerId == _other.id) + ".OnClickHead");
        Wait<FriendsOperateWindow>();
    }

    /// <summary>The translation stand-in on a free port, named by the translate_url setting as gameconfig names it.</summary>
    public static void TranslateHere()
    {
        // Port 0 lets the service choose a free port. The static keeps it, so the service starts
        // once and later tests reuse it.
        if (translatePort == 0) translatePort = TranslateService.Start(0);
        string config = System.IO.File.ReadAllText(Application.streamingAssetsPath + "/gameconfig.property");
        GameConfigManager.SetConfig(System.Text.RegularExpressions.Regex.Replace(config, "translate_url=.*", "translate_url=http://127.0.0.1:" + translatePort + "/translate3.php"));
    }
    static int translatePort;

    /// <summary>The tag of the player's language, as the translation marks its answer.</summary>
    public static string MyLanTag()
    {
        // The row of LanguageDefineData is looked up by the current languagePackage setting. Tests
        // expect a translated text to start with "[" + this tag + "] ".
        return LoaderManager.Instance.GetConfigData<LanguageDefineData>((int)GameSetting.languagePackage).lanTag;
    }

    /// <summary>Picks the only row of the select menu that a long press opened.</summary>
    public static void Select()
    {
        SimpleSelectWindow menu = Wait<SimpleSelectWindow>();
        string row = null;
        // Row returns null until the menu has filled itself, so Until retries. The predicate takes
        // any row, so the first one is picked.
        Assert.True(Until(() => (row = Row<SimpleSelectItemUI>(menu, d => true)) != null), "menu row");
        Click("SimpleSelectWindow/" + row + ".OnClickSelect");
        // Waiting for the menu to close keeps a later "show" from reading the old menu.
        Assert.True(Until(() => Open<SimpleSelectWindow>() == null), "menu closes");
    }

    /// <summary>The row of that player on the friend page of the social window: the group headers are pressed till only
    /// that player's group is open (the page shows a few rows at a time).</summary>
    public static string FriendRow(long _id, FriendListType _group = FriendListType.friend)
    {
        FriendsMailWindow wnd = Open<FriendsMailWindow>();
        Frames(2);
        // Headers are visited from top to bottom. The wanted group comes again at the end, as a
        // second try for its header if it was out of sight on its own turn.
        foreach (FriendListType g in new[] { FriendListType.contact, FriendListType.friend, FriendListType.teammate, FriendListType.foe, FriendListType.black, _group })
        {
            // A header below a long open group is out of sight; the groups above are closed first.
            FriendItemUI header = wnd.GetComponentsInChildren<FriendItemUI>().FirstOrDefault(i => i.Data != null
                && ((FriendNodeInfo)i.Data).isListNode && ((FriendNodeInfo)i.Data).friendType == g);
            // A header is pressed only when its state is wrong: open for the wanted group, closed
            // for every other. With _group friend and contact open, contact is pressed once and
            // friend only if it is closed. A header that is not shown (null) is skipped.
            if (header != null && ((FriendNodeInfo)header.Data).isOpen != (g == _group))
                Click("FriendsMailWindow/" + PathIn(wnd, header) + ".OnClickFriendOp");
        }
        string row = null;
        // Group headers are rows too, so rows whose friendInfo is null are left out before the id
        // is compared.
        Assert.True(Until(() => (row = Row<FriendItemUI>(wnd, d => ((FriendNodeInfo)d).friendInfo != null
            && ((FriendNodeInfo)d).friendInfo.id == _id)) != null), "friend row " + _id);
        return row;
    }

    /// <summary>A long press (over a second) on that child of an open window.</summary>
    public static void LongPress(string _target)
    {
        // The press and the release are two separate commands to the same target, with the frames
        // in between. The menu that opens is left for Select to pick from.
        Click(_target + ".OnPress True");
        Frames(40);
        Click(_target + ".OnPress False");
    }
}

/// <summary>
/// Each test uses another client id and name, so a predicate on id does not pick up a row or line
/// left by an earlier test.
/// </summary>
public class SocialTests
{
    static bool Said(ChatChannel _channel, long _playerId, string _text)
    {
        // Contains, not equality, so the name of a face also finds a line whose stored text holds
        // that face among other parts.
        return ChatManager.Instance.GetChatInfoList(_channel).Exists(c => c.playerId == _playerId && c.info.Contains(_text));
    }

    [Fact]
    public void AWorldLineCarriesAFaceAndAnItemAndAPrivateLineGoesFromThePlayersMenu()
    {
        ToTown();
        using (OtherPlayer other = new OtherPlayer(3001, "Pal"))
        {
            Soc.Chat("world");
            // The cool-down matters only for lines this player sends. The other client's lines are
            // not held back by it.
            Frames(40);   // the chat cool-down (GameParamData.ChatCD) since any earlier line
            Soc.Type("ChatWindow.mInput", "look");
            Soc.Click("ChatWindow.OnOpenExpressionWindow");
            Soc.Wait<ChatExpressionWindow>();
            Frames(5);   // the face page fills itself two frames after it opens
            Soc.Click("ChatExpressionWindow/pageTrans/face/faceScroll/grid/face_smile.OnClick");
            Soc.Click("ChatExpressionWindow/btnTrans/item.OnClick");
            string item = null;
            // Row returns null until the item page of the picker has filled from the bag. The
            // first item there is taken, whatever it is.
            Assert.True(Until(() => (item = Row<BagItemUI>(Open<ChatExpressionWindow>(), d => true)) != null), "the bag's items");
            Soc.Click("ChatExpressionWindow/" + item + ".OnClickItem");
            Soc.Close<ChatExpressionWindow>();
            Soc.Click("ChatWindow.OnClickSend");
            // Expect gives the received message as fields, which are joined back with spaces so
            // the checks below can match on the whole text.
            string line = string.Join(" ", other.Expect("sChat"));
            Assert.StartsWith("sChat 2 " + MyTeamInfo.Instance.id + " ", line);
            // The parts are sent as a JSON list in the order they were added: the text, then the
            // face, then the item.
            Assert.Contains("[{\"Text\":\"look\"},{\"Face\":\"face_smile\"},{\"Item\":\"1,", line);
            Assert.True(Until(() => Said(ChatChannel.world, MyTeamInfo.Instance.id, "face_smile")), "my line comes back");
            // The line that comes back is stored split into parts, and its first part holds the
            // typed text alone.
            Assert.Equal("look", ChatManager.Instance.GetChatInfoList(ChatChannel.world).Last(c => c.playerId == MyTeamInfo.Instance.id).chatinfo[0].Value);

            // Privately: the other's menu from their line, its chat button, the friend page's input.
            Soc.PlayerMenu(other);
            // The chat button of the player's menu leads to the friend page with its own input,
            // not to the world tab.
            Soc.Click("FriendsOperateWindow.OnClickChat");
            Soc.Wait<FriendsMailWindow>();
            Soc.Type("FriendsMailWindow.input", "just you");
            Soc.Click("FriendsMailWindow.OnClickSend");
            Assert.Contains("just you", string.Join(" ", other.Expect("sChat 5")));
            // A private answer goes out with the receiver's id, which is this player's id.
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.personal, id = MyTeamInfo.Instance.id, info = "just me" });
            // Only answers from the other side use the OtherFriendChatUI prefab, which is why the
            // row's name is checked.
            Assert.True(Until(() => Open<FriendsMailWindow>().GetComponentsInChildren<ChatItemUI>().Any(i => i.name == "OtherFriendChatUI(Clone)"
                && ((ChatInfo)i.Data).info == "just me")), "the friend's answer shows");
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void EachTabShowsItsChannelAndTheLanguageTabItsLanguagesChannel()
    {
        ToTown();
        using (OtherPlayer other = new OtherPlayer(3002, "Lingo"))
        {
            ChatWindow chat = Soc.Chat("world");
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "for all" });
            // Waiting for the line in the big window ensures it has arrived before the small chat
            // bar is read.
            Soc.Line(chat, c => c.playerId == other.id && c.info == "for all");
            // The small bar shows the line as "[World]name: text".
            Assert.Contains("[World]Lingo: for all", Do("show ChatSmallWindow"));
            // The system tab only reads.
            Soc.Click("ChatWindow.OnClickChangePage chatPanelTrans/btn/system");
            Assert.Equal(ChatChannel.system, ChatManager.Instance.currentChatChannel);
            Assert.False(chat.chatInput.gameObject.activeSelf);
            // The language tab takes the channel of the chat's language; pressed again it picks another.
            Soc.Click("ChatWindow.OnClickChangePage chatPanelTrans/btn/language");
            // The language channels are the values from ChatChannel.language up, so any of them
            // passes here.
            Assert.True(ChatManager.Instance.currentChatChannel >= ChatChannel.language);
            // A second press on the language tab opens the language picker instead of switching
            // channel.
            Soc.Click("ChatWindow.OnClickChangePage chatPanelTrans/btn/language");
            Soc.Wait<ChangeLanguageWindow>();
            Soc.Click("ChangeLanguageWindow/mGrid/Spain.OnClick");
            Assert.True(Until(() => Open<ChangeLanguageWindow>() == null), "picked");
            Frames(40);   // the chat cool-down
            Soc.Type("ChatWindow.mInput", "hola");
            Soc.Click("ChatWindow.OnClickSend");
            // The line must go out on the channel that getChannelByLanguage gives for the picked
            // language.
            Assert.Contains("hola", string.Join(" ", other.Expect("sChat " + (int)ChatManager.Instance.getChannelByLanguage(LanguageType.Spain))));
            // The sender's own line also comes back into the window on the new tab.
            Soc.Line(chat, c => c.playerId == MyTeamInfo.Instance.id && c.info.Contains("hola"));
            // Going back to the world tab leaves the channel as the other tests expect to find it.
            Soc.Click("ChatWindow.OnClickChangePage chatPanelTrans/btn/world");
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void AChatLineIsSentOnlyAfterTheCoolDown()
    {
        ToTown();
        using (OtherPlayer other = new OtherPlayer(3003, "Ear"))
        {
            Soc.Chat("world");
            Frames(40);
            Soc.Type("ChatWindow.mInput", "one");
            Soc.Click("ChatWindow.OnClickSend");
            // The first line after the wait goes out.
            Assert.Contains("one", string.Join(" ", other.Expect("sChat")));
            Soc.Type("ChatWindow.mInput", "two");
            Soc.Click("ChatWindow.OnClickSend");   // within GameParamData.ChatCD: refused, kept in the input
            // A refused line stays in the input, so the next send needs no typing.
            Assert.Equal("two", Open<ChatWindow>().mInput.value);
            Frames(40);
            // After the wait the same text is sent again, without being retyped.
            Soc.Click("ChatWindow.OnClickSend");
            Assert.Contains("two", string.Join(" ", other.Expect("sChat")));
            // Both are on the history page of the picker.
            Soc.Click("ChatWindow.OnOpenExpressionWindow");
            Soc.Wait<ChatExpressionWindow>();
            Soc.Click("ChatExpressionWindow/btnTrans/history.OnClick");
            // The history page of the picker lists earlier sent lines; "show" gives the window's
            // text for the checks.
            string shown = Do("show ChatExpressionWindow");
            Assert.Contains("one", shown);
            Assert.Contains("two", shown);
            Soc.Close<ChatExpressionWindow>();
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void AChatLineIsTranslatedFromItsLongPressMenuAndShownAgainAsWritten()
    {
        ToTown();
        Soc.TranslateHere();
        using (OtherPlayer other = new OtherPlayer(3004, "Juan"))
        {
            ChatWindow chat = Soc.Chat("world");
            // The line is marked as written in Spanish, which later shows as the note of the
            // language it came from.
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, language = (int)LanguageType.Spain, info = "hola amigos" });
            string row = Soc.Line(chat, c => c.playerId == other.id && c.info == "hola amigos");
            // The ChatInfo object itself is kept, because translating and showing the original
            // change its fields in place.
            ChatInfo line = ChatManager.Instance.GetChatInfoList(ChatChannel.world).Last(c => c.playerId == other.id);
            Soc.LongPress("ChatWindow/" + row + "/mGroup/Label");
            Assert.Contains("Translate", Do("show SimpleSelectWindow"));
            Soc.Select();
            Assert.True(Until(() => line.translate), "translated");
            // The translation comes back with the player's language tag in front of the text, and
            // it sits in translateChatInfo while info keeps the original.
            Assert.Equal("[" + Soc.MyLanTag() + "] hola amigos", line.translateChatInfo[0].Value);
            Assert.Equal("es", line.originalLang);
            Assert.Contains("from Español)", Do("show ChatWindow"));   // the note of the language it was written in
            // The row is found again by the same ChatInfo, not by text, since the shown text has
            // changed to the translation.
            Soc.LongPress("ChatWindow/" + Soc.Line(chat, c => c == line) + "/mGroup/Label");
            Assert.Contains("Show the original", Do("show SimpleSelectWindow"));
            Soc.Select();
            // "Show the original" clears the translate flag of the same object.
            Assert.False(line.translate);
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void AFriendFoundBySearchIsAskedAcceptedListedOnlineAndDeletedFromTheirMenu()
    {
        ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer other = new OtherPlayer(3005, "Findable"))
        {
            Soc.Menu("social");
            Soc.Wait<FriendsMailWindow>();
            Soc.Click("FriendsMailWindow.OnClickAddFriend");
            FriendsAddWindow add = Soc.Wait<FriendsAddWindow>();
            Soc.Type("FriendsAddWindow.mInputSearch", "findab");
            Soc.Click("FriendsAddWindow.OnClickSearch");
            string row = null;
            // The search text is part of the name in lower case, and the row is picked by the
            // found player's id.
            Assert.True(Until(() => (row = Row<FriendAddItemUI>(add, d => ((FriendInfo)d).id == other.id)) != null), "found");
            Soc.Click("FriendsAddWindow/" + row + ".OnClickAdd");
            // The third field of the request the other client gets starts with the asker's id and
            // a semicolon.
            Assert.StartsWith(me + ";", other.Expect("sFriendAdd " + (int)FriendListType.apply)[2]);
            // With type 1 the other client accepts the request.
            other.net.SendMsgToServer(new FriendAddReq { id = me, type = 1 });
            Assert.True(Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, other.id) != null), "friends");
            Soc.Close<FriendsAddWindow>("OnClickCloceWindow");

            // The friend page lists them, online; their menu from the row shows their guild and ends the friendship.
            Assert.True(FriendsManager.Instance.FindFriend(FriendListType.friend, other.id).isOnLine);
            // The guild name holds an ideographic space; the menu label is expected to show it as
            // a plain space.
            other.net.SendMsgToServer(new GuildCreateReq { guildname = "Blue\u3000Jays", guildLanugage = (int)LanguageType.English });
            // Once the other client is told that it joined, its guild is known before the player's
            // menu is opened.
            other.Expect("sGuildJoin");
            Soc.Click("FriendsMailWindow/" + Soc.FriendRow(other.id) + ".OnClickFriendInfo");
            Soc.Wait<FriendsOperateWindow>();
            Assert.Contains("mLabGuild: Blue Jays", Do("show FriendsOperateWindow"));
            Soc.Click("FriendsOperateWindow.OnClickDelFriend");
            Assert.True(Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, other.id) == null), "no longer friends");
            // The deleted friend is told, with the deleter's id as the third field.
            Assert.Equal(me.ToString(), other.Expect("sFriendDel")[2]);
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
        }
    }

    [Fact]
    public void AFriendWhoLogsOffShowsOfflineOnTheFriendPage()
    {
        ToTown();
        FriendInfo friend = null;
        using (OtherPlayer other = new OtherPlayer(3006, "Sleeper"))
        {
            // The request is sent before the social window opens, so the add window already opens
            // on it.
            other.net.SendMsgToServer(new FriendApplyReq { id = MyTeamInfo.Instance.id });
            Soc.Menu("social");
            Soc.Wait<FriendsMailWindow>();
            Soc.Click("FriendsMailWindow.OnClickAddFriend");
            FriendsAddWindow add = Soc.Wait<FriendsAddWindow>();   // it opens on the requests
            string row = null;
            Assert.True(Until(() => (row = Row<FriendAddItemUI>(add, d => ((FriendInfo)d).id == other.id)) != null), "request");
            // Accepting from the request row makes the asker a friend; the FriendInfo is kept in
            // friend to check later.
            Soc.Click("FriendsAddWindow/" + row + ".OnClickOk");
            Assert.True(Until(() => (friend = FriendsManager.Instance.FindFriend(FriendListType.friend, other.id)) != null), "friends");
            Soc.Close<FriendsAddWindow>("OnClickCloceWindow");
            // Only the row's presence is checked here; opening the friend group is what makes its
            // header text show.
            Soc.FriendRow(other.id);
            Assert.True(friend.isOnLine);
            // The group headers are named by text 324, in FriendListType order.
            string shown = Do("show FriendsMailWindow");
            Assert.Contains("mLabListName: Recent contacts", shown);
            Assert.Contains("mLabListName: Friends", shown);
        }
        // Leaving the using block disposes the other client, and the same FriendInfo object then
        // turns offline.
        Assert.True(Until(() => !friend.isOnLine), "offline");
        Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
    }

    [Fact]
    public void AllRequestsAreDeclinedOrAcceptedAtOnce()
    {
        ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer a = new OtherPlayer(3007, "AskerA"))
        using (OtherPlayer b = new OtherPlayer(3008, "AskerB"))
        {
            a.net.SendMsgToServer(new FriendApplyReq { id = me });
            // Waiting until the request is known makes sure "decline all" has something to
            // decline.
            Assert.True(Until(() => FriendsManager.Instance.FindFriend(FriendListType.apply, a.id) != null), "asked");
            Soc.Menu("social");
            Soc.Wait<FriendsMailWindow>();
            Soc.Click("FriendsMailWindow.OnClickAddFriend");
            Soc.Wait<FriendsAddWindow>();
            Soc.Click("FriendsAddWindow.OnClickCancelAll");
            // Declining empties the request list without making anyone a friend.
            Assert.True(Until(() => FriendsManager.Instance.GetFriendList(FriendListType.apply).Count == 0), "declined");
            Assert.Null(FriendsManager.Instance.FindFriend(FriendListType.friend, a.id));
            a.net.SendMsgToServer(new FriendApplyReq { id = me });
            b.net.SendMsgToServer(new FriendApplyReq { id = me });
            // Exactly two requests: the declined one did not come back alongside the new one.
            Assert.True(Until(() => FriendsManager.Instance.GetFriendList(FriendListType.apply).Count == 2), "asked again");
            Soc.Click("FriendsAddWindow.OnClickAgreeAll");
            Assert.True(Until(() => FriendsManager.Instance.FindFriend(FriendListType.friend, a.id) != null
                && FriendsManager.Instance.FindFriend(FriendListType.friend, b.id) != null), "both friends");
            Soc.Close<FriendsAddWindow>("OnClickCloceWindow");
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
        }
    }

    [Fact]
    public void ABlacklistedPlayerCanNotAskChatOrBeAcceptedUntilTakenOffTheListFromTheirRow()
    {
        ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer other = new OtherPlayer(3009, "Pest"))
        {
            // The player asked first; blacklisting the other before they answer ends that too.
            Soc.PlayerMenu(other);
            Soc.Click("FriendsOperateWindow.OnClickAddFriend");
            other.Expect("sFriendAdd " + (int)FriendListType.apply);
            Soc.PlayerMenu(other);
            Soc.Click("FriendsOperateWindow.OnClickBlack");
            // Blacklisting is done from a fresh menu after the friend request went out, so the
            // open request ends with it.
            Assert.True(Until(() => FriendsManager.Instance.IsBlack(other.id)), "blacklisted");
            other.net.SendMsgToServer(new FriendAddReq { id = me, type = 1 });
            other.net.SendMsgToServer(new FriendApplyReq { id = me });
            // Neither a private line nor a world line from the blacklisted player may reach the
            // chat lists.
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.personal, id = me, info = "psst" });
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, info = "to all" });
            other.net.SendMsgToServer(new FriendRecommendReq());
            other.Expect("sFriendRecommend");   // the server has handled the lines above
            // The frames let the local client handle whatever the server passed on before the
            // checks below.
            Frames(20);
            Assert.Null(FriendsManager.Instance.FindFriend(FriendListType.friend, other.id));
            Assert.Null(FriendsManager.Instance.FindFriend(FriendListType.apply, other.id));
            Assert.False(Said(ChatChannel.personal, other.id, "psst"));
            Assert.False(Said(ChatChannel.world, other.id, "to all"));
            // The chat window that PlayerMenu opened is closed before the social window.
            Soc.Close<ChatWindow>();

            // The blacklist group's row opens their menu, whose blacklist button now takes them off.
            Soc.Menu("social");
            Soc.Wait<FriendsMailWindow>();
            // FriendRow opens only the blacklist group, where the player's row is now listed.
            Soc.Click("FriendsMailWindow/" + Soc.FriendRow(other.id, FriendListType.black) + ".OnClickFriendOp");
            Soc.Wait<FriendsOperateWindow>();
            // For a blacklisted player the same button takes them off the list.
            Soc.Click("FriendsOperateWindow.OnClickBlack");
            Assert.True(Until(() => !FriendsManager.Instance.IsBlack(other.id)), "off the blacklist");
            other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.personal, id = me, info = "sorry" });
            // Taken off the list, their private line reaches the friend chat again.
            Assert.True(Until(() => ChatManager.Instance.GetFriendChat(other.id).Exists(c => c.info.Contains("sorry"))), "private line");
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
        }
    }

    [Fact]
    public void TheMailOfAnAcceptedRequestIsReadTranslatedAndDeletedOnTheMailPage()
    {
        ToTown();
        Soc.TranslateHere();
        using (OtherPlayer other = new OtherPlayer(3010, "Buddy"))
        {
            Soc.PlayerMenu(other);
            Soc.Click("FriendsOperateWindow.OnClickAddFriend");
            other.Expect("sFriendAdd " + (int)FriendListType.apply);
            // Accepting sends this player a mail; configID 1 and the sender's name at the start of
            // its text single it out.
            other.net.SendMsgToServer(new FriendAddReq { id = MyTeamInfo.Instance.id, type = 1 });
            MailInfo mail = null;
            Assert.True(Until(() => (mail = MailManager.Instance.GetAllMailList().Find(m => m.configID == 1 && m.info.StartsWith("Buddy "))) != null), "mail");
            Assert.Equal(MailStatus.NOREAD, mail.mailState);
            // The chat window from PlayerMenu is closed before the social window opens.
            Soc.Close<ChatWindow>();

            Soc.Menu("social");
            Soc.Wait<FriendsMailWindow>();
            // The mail list is on the window's second page, reached with this button.
            Soc.Click("FriendsMailWindow.OnClickChangePage mListCommonPageBtn1");
            string row = null;
            // Rows are matched by reference to the same MailInfo that the manager holds.
            Assert.True(Until(() => (row = Row<MailUI>(Open<FriendsMailWindow>(), d => d == mail)) != null), "listed");
            Soc.Click("FriendsMailWindow/" + row + ".OnClickMail");
            Assert.Contains("mLabMailContent: Buddy accepted your friend request.", Do("show FriendsMailWindow"));
            // Opening the mail marks it read, which updates the same object.
            Assert.True(Until(() => mail.mailState == MailStatus.READ), "read");
            // The long press on the mail text opens the same select menu as on chat lines, and its
            // only row translates.
            Soc.LongPress("FriendsMailWindow/mLabMailContent");
            Soc.Select();
            Assert.True(Until(() => mail.translate), "translated");
            Assert.Equal("[" + Soc.MyLanTag() + "] Buddy accepted your friend request.", mail.translateInfo);
            // The shown mail text changes to the translation.
            Assert.Equal(mail.translateInfo, Open<FriendsMailWindow>().mLabMailContent.text);
            Soc.Click("FriendsMailWindow.OnClickDelBtn");
            // The delete button removes the open mail from the manager's list, matched by its id.
            Assert.True(Until(() => MailManager.Instance.GetAllMailList().Find(m => m.id == mail.id) == null), "deleted");
            Soc.Close<FriendsMailWindow>("OnClickCloceWindow");
        }
    }
}
