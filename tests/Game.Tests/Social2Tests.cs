/*
 * Drives the guild UI through the Soc helpers (menu, click, type, wait, close), while simulated
 * players act on the server through their own connections. They found guilds, apply, accept and
 * edit, and the master's client state and windows are asserted after each step. The helpers at the
 * top are shared with Social3Tests: Guild opens the window on a page, NoGuild leaves the current
 * guild, Founded has another player found one and returns its id, and GuildRow finds a guild's
 * list row. Text sent by simulated players has its spaces replaced with U+3000, and several stored
 * fields keep that character, so comparisons spell it out where it is expected.
 */
using System.Linq;
using DraviLix;
using Xunit;
using static Game;

/// <summary>The guild roads: finding and joining one, founding one, its members and its edits.</summary>
public class Social2Tests
{
    /// <summary>The guild window from the town's menu (the guild list without a guild, the members with one).</summary>
    internal static GuildWindow Guild(string page = null)
    {
        // Soc.Wait returns the window once it is open. Without a guild it shows the guild list;
        // with one, it shows the members.
        Soc.Menu("guild");
        GuildWindow wnd = Soc.Wait<GuildWindow>();
        // The page name is the tab's child under btntr, e.g. "guildlist", "information",
        // "history", "activities" or "number".
        if (page != null) Soc.Click("GuildWindow.OnClickChangeType btntr/" + page);
        return wnd;
    }

    /// <summary>The player leaves their guild from the guild list's leave button (a guild left by its last member ends).</summary>
    internal static void NoGuild()
    {
        // A guildId of 0 means no guild, so there is nothing to leave and no window is opened.
        if (MyTeamInfo.Instance.guildId == 0) return;
        Guild("guildlist");
        // The leave button lives on the guild list page, which is why that page is opened first.
        Soc.Click("GuildWindow/exitbtn.OnClick");
        Confirm();
        // Leaving closes the guild window by itself, so its closing is part of the wait.
        Assert.True(Until(() => MyTeamInfo.Instance.guildId == 0 && Open<GuildWindow>() == null), "left the guild");
        Leave<GuildWindow>();
    }

    static long Founded(OtherPlayer _head, string _name)
    {
        _head.net.SendMsgToServer(new GuildCreateReq { guildname = _name.Replace(' ', '\u3000'), guildLanugage = (int)LanguageType.English });
        // Field 1 of the head's sGuild reply is parsed as the new guild's id, which tests use to
        // find its row.
        return long.Parse(_head.Expect("sGuild")[1]);
    }

    static string GuildRow(GuildWindow _wnd, long _id)
    {
        string row = null;
        // Row returns the path of the first row whose data matches, or null. The guild list
        // arrives asynchronously, so the lookup is retried until the row appears.
        Assert.True(Until(() => (row = Row<GuildJoinUI>(_wnd, d => ((GuildInfo)d).id == _id)) != null), "guild " + _id + " listed");
        return row;
    }

    [Fact]
    public void AGuildFoundBySearchIsAskedOnceCancelledAskedAgainAndJoined()
    {
        ToTown();
        // The master must hold no guild, because both the search and the apply button belong to
        // the guild list.
        NoGuild();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer head = new OtherPlayer(3101, "FoxHead"))
        {
            long foxes = Founded(head, "Red Foxes");
            GuildWindow wnd = Guild();
            // The search is for "red fox", lower case and only part of the name, yet it must still
            // list "Red Foxes".
            Soc.Type("GuildWindow.mInputName", "red fox");
            Soc.Click("GuildWindow/mTrSearchFind.OnClick");
            string row = GuildRow(wnd, foxes);
            // The listed name shows a plain space, although the guild was founded with U+3000.
            Assert.Equal("Red Foxes", ((GuildInfo)wnd.transform.Find(row).GetComponent<GuildJoinUI>().Data).name);
            // OnClickJion on a row only selects that guild; the window's apply button sends the
            // request.
            Soc.Click("GuildWindow/" + row + ".OnClickJion");
            Soc.Click("GuildWindow/applybtn.OnClick");
            // The head receives sGuildJoinList, and field 2 must begin with the applicant's id and
            // a comma.
            Assert.StartsWith(me + ",", head.Expect("sGuildJoinList")[2]);
            Assert.True(Until(() => MyTeamInfo.Instance.guildJionList.Contains(foxes)), "asked");
            Soc.Click("GuildWindow/applybtn.OnClick");   // the same button takes the request back
            // After the withdrawal, the head's list field is "0".
            Assert.Equal("0", head.Expect("sGuildJoinList")[2]);
            Assert.True(Until(() => !MyTeamInfo.Instance.guildJionList.Contains(foxes)), "taken back");
            Soc.Click("GuildWindow/applybtn.OnClick");
            // The third press asks again. Waiting for the head's notice makes sure the request is
            // on the server before the head accepts it.
            head.Expect("sGuildJoinList");
            // agree = 1 accepts the master's request on the head's side.
            head.net.SendMsgToServer(new GuildConfirmJoinReq { id = me, agree = 1 });
            Assert.True(Until(() => MyTeamInfo.Instance.guildId == foxes && GuildManager.Instance.GetMyGuild() != null), "joined");
            // A member admitted from an application holds the common identity.
            Assert.Equal((int)GuildIdentity.common, MyTeamInfo.Instance.guildIdentity);
            // With a guild, the same open window switches to the member list, which must include
            // the head.
            Assert.True(Until(() => Row<GuildNumberUI>(wnd, d => ((TeamInfo)d).id == head.id) != null), "the members");
            Leave<GuildWindow>();
            // The master leaves again, so the next test starts without a guild.
            NoGuild();
        }
    }

    [Fact]
    public void AGuildChosenInTheGuildListShowsItsPurpose()
    {
        ToTown();
        using (OtherPlayer owl = new OtherPlayer(3108, "BarnHead"))
        {
            long owls = Founded(owl, "Barn Owls");
            GuildWindow wnd = Guild();   // without a guild it opens on the list (the tabs are hidden)
            Soc.Type("GuildWindow.mInputName", "barn");
            Soc.Click("GuildWindow/mTrSearchFind.OnClick");
            Soc.Click("GuildWindow/" + GuildRow(wnd, owls) + ".OnClickJion");
            Assert.True(Until(() => Do("show GuildWindow").Contains("mLabGuildListName: Barn Owls")), "chosen");
            // A guild without a purpose renders no purpose line in the window's dump.
            Assert.DoesNotContain("mLabGuildPurpose:", Do("show GuildWindow"));   // none yet: the label is empty
            // The purpose is sent with U+3000 spaces. Waiting for sGuildAttr puts the change on
            // the server before the row is chosen again.
            owl.net.SendMsgToServer(new GuildModifyPurposeReq { purpose = "Hunt\u3000by\u3000night" });
            owl.Expect("sGuildAttr");
            // Selecting the row again fetches the guild's details, and the label shows the purpose
            // with plain spaces.
            Soc.Click("GuildWindow/" + GuildRow(wnd, owls) + ".OnClickJion");
            Assert.True(Until(() => wnd.mLabGuildPurpose.text == "Hunt by night"), "purpose");
            Soc.Close<GuildWindow>();
        }
    }

    [Fact]
    public void TheOneButtonAsksEveryGuildAndOneThatTakesApplicantsAtOnceLetsThePlayerIn()
    {
        ToTown();
        NoGuild();
        using (OtherPlayer slow = new OtherPlayer(3102, "SlowHead"))
        using (OtherPlayer open = new OtherPlayer(3103, "OpenHead"))
        {
            long slowId = Founded(slow, "Slow Snails");
            long openId = Founded(open, "Open Doors");
            // isOpen = 1 turns on auto-join for the second guild, and its jion_state attribute
            // reply confirms it.
            open.net.SendMsgToServer(new GuildSetAutoJoinReq { isOpen = 1 });
            open.Expect("sGuildAttr jion_state");
            GuildWindow wnd = Guild();
            // The one-click button applies to every listed guild. The auto-join guild admits the
            // master at once, while the other only records a request.
            Soc.Click("GuildWindow/onceapplybtn.OnClick");
            Assert.True(Until(() => MyTeamInfo.Instance.guildId == openId), "let in at once");
            // The other head still received the request: field 2 of its list contains the master's
            // id.
            Assert.Contains(MyTeamInfo.Instance.id + ",", slow.Expect("sGuildJoinList")[2]);
            // Joining one guild ends the pending request to the other, and the client drops that
            // guild from guildJionList.
            Assert.True(Until(() => !MyTeamInfo.Instance.guildJionList.Contains(slowId)), "the other request ends");
            Leave<GuildWindow>();
            NoGuild();
        }
    }

    [Fact]
    public void AGuildIsFoundedFromTheGuildWindowButNotWithoutANameAndItsChannelCarriesTheLine()
    {
        ToTown();
        NoGuild();
        Guild();
        Soc.Click("GuildWindow/createbtn.OnClick");
        Soc.Wait<GuildCreateWindow>();
        Soc.Type("GuildCreateWindow.mInputName", "");
        // An empty name is refused in the window, so Handled dismisses the notice and guildId
        // stays 0.
        Soc.Click("GuildCreateWindow.OnClickCreate");
        Handled();
        Assert.Equal(0, MyTeamInfo.Instance.guildId);
        Soc.Type("GuildCreateWindow.mInputName", "Iron Wolves");
        Soc.Click("GuildCreateWindow.OnClickCreate");
        // The wait needs the guild and also a non-empty purpose before its fields are read.
        Assert.True(Until(() => GuildManager.Instance.GetMyGuild() != null && GuildManager.Instance.GetMyGuild().purpose != string.Empty), "founded");
        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        Assert.Equal("Iron Wolves", guild.name);
        // The founder holds the head identity.
        Assert.Equal((int)GuildIdentity.head, MyTeamInfo.Instance.guildIdentity);
        Leave<GuildWindow>();
        Leave<GuildCreateWindow>();

        ChatWindow chat = Soc.Chat("guild");
        // The guild tab shows its input because the master now belongs to a guild.
        Assert.True(chat.chatInput.gameObject.activeSelf);
        Frames(40);   // the chat cool-down
        Soc.Type("ChatWindow.mInput", "wolves gather");
        Soc.Click("ChatWindow.OnClickSend");
        // Soc.Line waits for a chat line on the guild channel that contains the text and carries
        // this guild's id.
        Soc.Line(chat, c => c.channel == ChatChannel.guild && c.info.Contains("wolves gather") && c.guildId == guild.id);
        Soc.Close<ChatWindow>();
    }

    [Fact]
    public void TheHeadTakesAnApplicantInMakesThemSubheadAndExpelsThem()
    {
        ToTown();
        GuildInfo guild = MyGuild();
        using (OtherPlayer recruit = new OtherPlayer(3104, "Recruit"))
        {
            // The recruit applies through its own connection, with the apply join type.
            recruit.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = (int)GuildJoinType.apply });
            // The head sees the applicant in the client's appyNumberList before the apply window
            // is opened.
            Assert.True(Until(() => guild.appyNumberList.Exists(a => a.id == recruit.id)), "the head sees the applicant");
            GuildWindow wnd = Guild();
            Soc.Click("GuildWindow.OnClickGuildNumberCheck");
            GuildApplyWindow apply = Soc.Wait<GuildApplyWindow>();
            string row = null;
            Assert.True(Until(() => (row = Row<GuildAppyNumberUI>(apply, d => ((ServerGuildAppyNumber)d).id == recruit.id)) != null), "applicant row");
            Soc.Click("GuildApplyWindow/" + row + ".OnClickOk");
            Assert.Equal("Iron\u3000Wolves", recruit.Expect("sGuildJoin")[1]);
            Soc.Close<GuildApplyWindow>();

            Assert.True(Until(() => (row = Row<GuildNumberUI>(wnd, d => ((TeamInfo)d).id == recruit.id)) != null), "member row");
            // Clicking the member row selects it. The appoint button then acts on the selected
            // member.
            Soc.Click("GuildWindow/" + row + ".OnClickNumber");
            Soc.Click("GuildWindow.OnClickGuildNumberAppoint");
            Soc.Wait<GuildAppointWindow>();
            Soc.Click("GuildAppointWindow/mTrGird/node1.OnClick");   // GuildTitleData 2, the subhead
            // The new identity is read from the guild's member entry, which must turn subhead.
            Assert.True(Until(() => guild.FindTeam(recruit.id).guildIdentity == (int)GuildIdentity.subhead), "subhead");
            Leave<GuildAppointWindow>();

            // The member is still selected, so the second appoint window acts on the same recruit.
            Soc.Click("GuildWindow.OnClickGuildNumberAppoint");
            Soc.Wait<GuildAppointWindow>();
            Soc.Click("GuildAppointWindow/mTrGird/node4.OnClick");   // past the titles: expel
            GuildOutPlayerWindow expel = Soc.Wait<GuildOutPlayerWindow>();
            Assert.True(Until(() => (row = Row<GuildOutNumberUI>(expel, d => ((TeamInfo)d).id == recruit.id)) != null), "expel row");
            Soc.Click("GuildOutPlayerWindow/" + row + ".OnClickNumber");
            Soc.Click("GuildOutPlayerWindow.OnGetOutMenberClick");
            // After the expulsion, the recruit is gone and the general member count is back to 1,
            // the head alone.
            Assert.True(Until(() => guild.FindTeam(recruit.id) == null && guild.generalNumberCount == 1), "expelled");
            Leave<GuildOutPlayerWindow>();
            Leave<GuildAppointWindow>();
            Soc.Close<GuildWindow>();
        }
    }

    [Fact]
    public void AllApplicantsAreTurnedAwayOrTakenInAtOnceAndAutoJoinLetsTheNextInDirectly()
    {
        ToTown();
        GuildInfo guild = MyGuild();
        using (OtherPlayer a = new OtherPlayer(3105, "ApplicantA"))
        using (OtherPlayer b = new OtherPlayer(3106, "ApplicantB"))
        using (OtherPlayer c = new OtherPlayer(3107, "ApplicantC"))
        {
            // flag = 1 is sent as the join flag; the applicant must show in appyNumberList.
            a.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = 1 });
            Assert.True(Until(() => guild.appyNumberList.Exists(x => x.id == a.id)), "asked");
            Guild();
            Soc.Click("GuildWindow.OnClickGuildNumberCheck");
            Soc.Wait<GuildApplyWindow>();
            // Clear-all rejects every applicant: the list empties, and the applicant does not
            // become a member.
            Soc.Click("GuildApplyWindow.OnClickClearAll");
            Assert.True(Until(() => guild.appyNumberList.Count == 0), "turned away");
            Assert.Null(guild.FindTeam(a.id));
            a.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = 1 });
            b.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = 1 });
            // Two fresh applications are waited for together, so agree-all has both to take in.
            Assert.True(Until(() => guild.appyNumberList.Count == 2), "asked again");
            Soc.Click("GuildApplyWindow.OnClickAgreeAll");
            // Agree-all admits both applicants and leaves the application list empty.
            Assert.True(Until(() => guild.FindTeam(a.id) != null && guild.FindTeam(b.id) != null && guild.appyNumberList.Count == 0), "taken in");

            Soc.Click("GuildApplyWindow/mTgAutoJoin.OnClick");   // the toggle flips,
            Soc.Click("GuildApplyWindow.OnChangeAutoJoin");       // its listener tells the window
            // jion_State 1 means auto-join is on, and the flip below sets it back to 0.
            Assert.True(Until(() => guild.jion_State == 1), "auto join");
            c.net.SendMsgToServer(new GuildJoinReq { guildid = guild.id, flag = 1 });
            // With auto-join on, the third applicant becomes a member directly, without passing
            // through the list.
            Assert.True(Until(() => guild.FindTeam(c.id) != null), "let in directly");
            Soc.Click("GuildApplyWindow/mTgAutoJoin.OnClick");
            Soc.Click("GuildApplyWindow.OnChangeAutoJoin");
            Assert.True(Until(() => guild.jion_State == 0), "auto join off");
            Soc.Close<GuildApplyWindow>();
            Soc.Close<GuildWindow>();
            foreach (OtherPlayer m in new[] { a, b, c })
                m.net.SendMsgToServer(new GuildLeaveReq { id = m.id });
            Assert.True(Until(() => guild.generalNumberCount == 1), "they leave");
        }
    }

    [Fact]
    public void TheHeadEditsPurposeNoticeIconLanguageCountryAndName()
    {
        ToTown();
        GuildInfo guild = MyGuild();
        Guild("information");
        Soc.Click("GuildWindow.OnClickGuildModifyPurpose");
        Soc.Wait<InputWindow>();
        Soc.Click("InputWindow.OnClickModity");   // empty: refused
        // After an empty submit, the window must stay open.
        Assert.NotNull(Open<InputWindow>());
        Soc.Type("InputWindow.mInput", "Hunt together");
        Soc.Click("InputWindow.OnClickModity");
        // The purpose is stored with U+3000 in place of each space typed in the window.
        Assert.True(Until(() => guild.purpose == "Hunt\u3000together" && Open<InputWindow>() == null), "purpose");

        Soc.Click("GuildWindow.OnClickGuildSendMessage");
        Soc.Wait<InputWindow>();
        Soc.Type("InputWindow.mInput", "Meet at dusk");
        // The notice window uses OnClickSend, and the notice is stored with U+3000 spaces.
        Soc.Click("InputWindow.OnClickSend");
        Assert.True(Until(() => guild.notice == "Meet\u3000at\u3000dusk" && Open<InputWindow>() == null), "notice");

        Soc.Click("GuildWindow.OpenGuildIconChooseWindow");
        Soc.Wait<ChooseGuildIconWindow>();
        Soc.Click("ChooseGuildIconWindow.OnClickGuildIcon 2");
        Assert.True(Until(() => guild.GuildIconId == 2), "icon");

        Soc.Click("GuildWindow.OnClickLanuageSet");
        Soc.Wait<ChangeLanguageWindow>();
        Soc.Click("ChangeLanguageWindow/mGrid/Spain.OnClick");
        Assert.True(Until(() => guild.guildLanguage == (int)LanguageType.Spain), "language");

        Soc.Click("GuildWindow.OnClickChooseCounty");
        Soc.Wait<ChooseCountryWindow>();
        CountryUI country = null;
        // The country list fills after the window opens, so the first CountryUI is waited for. Its
        // child path is then clicked.
        Assert.True(Until(() => (country = Open<ChooseCountryWindow>().GetComponentsInChildren<CountryUI>().FirstOrDefault()) != null), "countries");
        Soc.Click("ChooseCountryWindow/" + PathIn(Open<ChooseCountryWindow>(), country) + ".OnClickCountryIcon");
        // Any non-zero countryId counts, since the first country in the list is chosen.
        Assert.True(Until(() => guild.countryId != 0), "country");
        Soc.Close<ChooseCountryWindow>("OnClickCloseWindow");

        Soc.Click("GuildWindow.OnClickReGuildName");
        Soc.Wait<ChangeNameWindow>();
        Soc.Click("ChangeNameWindow.OnChangeName");   // empty: refused
        Assert.NotNull(Open<ChangeNameWindow>());
        Soc.Type("ChangeNameWindow.mInput", "Grey Wolves");
        Soc.Click("ChangeNameWindow.OnChangeName");
        // The rename must reach both the guild record and the master's own guildName copy.
        Assert.True(Until(() => guild.name == "Grey Wolves" && MyTeamInfo.Instance.guildName == "Grey Wolves" && Open<ChangeNameWindow>() == null), "renamed");
        Soc.Click("GuildWindow.OnClickReGuildName");
        Soc.Wait<ChangeNameWindow>();
        // The name is set back, because other tests expect the guild to be called "Iron Wolves".
        Soc.Type("ChangeNameWindow.mInput", "Iron Wolves");
        Soc.Click("ChangeNameWindow.OnChangeName");
        Assert.True(Until(() => guild.name == "Iron Wolves" && Open<ChangeNameWindow>() == null), "renamed back");
        Soc.Close<GuildWindow>();
    }

    [Fact]
    public void TheHeadAsksForAMergerAndTakesItBack()
    {
        ToTown();
        GuildInfo guild = MyGuild();
        Assert.True(Until(() => !guild.isInProtect), "past its protection (GameParamData.guildProtectDay)");
        Guild("information");
        Soc.Click("GuildWindow.OnClickCombin");
        Soc.Wait<InputWindow>();
        // The merge request needs a confirmation, and Confirm accepts it.
        Soc.Click("InputWindow.OnClickCombin");
        Confirm();
        // isInCombin turns on, and the input window closes.
        Assert.True(Until(() => guild.isInCombin && Open<InputWindow>() == null), "asked to be merged");
        Soc.Click("GuildWindow.OnClickCombin");   // asked already: the button takes it back
        Assert.True(Until(() => !guild.isInCombin), "taken back");
        Soc.Close<GuildWindow>();
    }
}
