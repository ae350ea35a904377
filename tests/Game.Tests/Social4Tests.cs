/*
 * Drives the running game from the town through its windows, network messages and a second client
 * to check social features: another player's voice lines (played on click and automatically), the
 * talk button without a microphone, the rank boards, the own profile (rename, country and sound
 * toggle), a title from an NPC, a guest's FaceBook treasure pages, guild announcements and a
 * declined challenge. Each fact starts with Game.ToTown and waits on asynchronous results by
 * polling with Game.Until. Windows are closed at the end, or in a finally block, so the next fact
 * starts from a clean town. The static voicePort is shared by every voice fact, so VoiceHere must
 * run before SayByVoice.
 */
using System.Linq;
using DraviLix;
using MoPhoGames.USpeak.Core;
using UnityEngine;
using Xunit;

public class Social4Tests
{
    /// <summary>The voice stand-in on a free port, handed to the loader as MainGame hands on gameconfig voice_ip.</summary>
    static void VoiceHere()
    {
        // Confirms that the loader's voiceIP field still holds the configured address before the
        // test replaces it, so a loader that took its address from elsewhere fails here.
        Assert.Equal(GameConfigManager.getVoiceIP(), Game.Get<string>(AssetLoader.Instance, "voiceIP"));
        // Zero only until the first call, so the voice service starts once per test process;
        // asking for port 0 lets it take a free port, which Start returns.
        if (voicePort == 0) voicePort = VoiceService.Start(0);
        AssetLoader.Instance.SetVoiceIP("127.0.0.1:" + voicePort);
    }
    /// <summary>
    /// Shared across facts; zero means the voice service has not been started yet.
    /// </summary>
    static int voicePort;

    /// <summary>The other player records seconds of sound as GameSpeaker does (USpeak's compressor, gain 10), uploads it
    /// as AssetLoader.UpLoad does and sends the voice line as VoiceCtrl does.</summary>
    static void SayByVoice(OtherPlayer other, int seconds)
    {
        // At 8000 samples per second in one channel, seconds * 8000 samples make a clip exactly
        // that long: 3 gives 24000 samples, a 3-second clip, which the first fact later checks
        // through played.length.
        AudioClip clip = AudioClip.Create("Microphone", seconds * 8000, 1, 8000, false);
        float[] samples = new float[seconds * 8000];
        // A constant level means any sample read back can be compared with a single expected
        // value.
        for (int i = 0; i < samples.Length; i++) samples[i] = 0.05f;
        clip.SetData(samples, 0);
        WWWForm form = new WWWForm();
        // The compressed bytes go under the form field "voice"; the text the upload answers with
        // becomes the info of the chat line.
        form.AddBinaryData("voice", USpeakAudioClipCompressor.CompressAudioClip(clip, BandMode.Narrow, 10f));
        WWW upload = new WWW("http://127.0.0.1:" + voicePort + "/upload.php", form);
        Assert.True(Game.Until(() => upload.isDone), "uploaded");
        // A null error is required before the response text is trusted as the line's payload.
        Assert.Null(upload.error);
        // talktype 1 marks the line as voice, and time carries the length in seconds that the
        // bubble later shows.
        other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, talktype = 1, time = seconds, info = upload.text });
    }

    /// <summary>GameSpeaker's source (on the object it makes for itself), once it exists.</summary>
    static AudioSource Speaker()
    {
        // Returns null until a GameSpeaker exists, so callers inside Game.Until check for null
        // before reading isPlaying.
        GameSpeaker speaker = Object.FindObjectOfType<GameSpeaker>();
        return speaker == null ? null : speaker.GetComponent<AudioSource>();
    }

    [Fact]
    public void AnotherPlayersVoiceLinePlaysWhenClickedAndByItselfOnceAutoPlayIsOn()
    {
        Game.ToTown();
        VoiceHere();
        // The try sits inside the using, so the chat window is closed before the other player is
        // disposed.
        using (OtherPlayer other = new OtherPlayer(3401, "Crier"))
        try
        {
            SayByVoice(other, 3);
            // Waits for the line to reach the world channel's list before any window is opened, so
            // later UI waits don't race the network.
            Assert.True(Game.Until(() => ChatManager.Instance.GetChatInfoList(ChatChannel.world).Exists(c => c.playerId == other.id && c.isTalk)), "the voice line comes");
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            // Gives the window a few frames to build its pages before the channel button is
            // clicked.
            Game.Frames(5);
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/world"));
            ChatWindow chat = Game.Open<ChatWindow>();
            ChatItemUI item = null;
            // Includes inactive children (true) and assigns item inside the predicate, so the row
            // found by the last successful poll is the one asserted on below.
            Assert.True(Game.Until(() => (item = System.Array.Find(chat.GetComponentsInChildren<ChatItemUI>(true),
                i => i.Data is ChatInfo && ((ChatInfo)i.Data).playerId == other.id && ((ChatInfo)i.Data).isTalk)) != null), "the voice line");
            Assert.True(item.voiceTrans.gameObject.activeSelf);
            // Shows the seconds followed by a double quote: the 3 sent by SayByVoice becomes 3".
            Assert.Equal("3\"", item.voiceSceond.text);

            // PathIn gives the row's path relative to the window, so the click reaches this row's
            // play handler.
            Soc.Click("ChatWindow/" + Game.PathIn(chat, item) + ".OnClickPlayVoice");   // the bubble's play button
            Assert.True(Game.Until(() => Speaker() != null && Speaker().isPlaying), "plays");
            // Kept so the auto-play check can tell a new clip from this one.
            AudioClip played = Speaker().clip;
            Assert.Equal(3f, played.length);
            float[] heard = new float[1];
            // Reads one sample at offset 100, well inside the 24000 samples of the 3-second clip.
            played.GetData(heard, 100);
            Assert.Equal(0.05f, heard[0], 3);   // gain 10 on the way in, 0.1 on the way out
            // The speaker must not be muted, or the clip would play without being heard.
            Assert.False(Speaker().mute);

            // With auto-play on for the world channel, the next voice line plays by itself.
            Assert.Equal("ok", Game.Do("click ChatWindow/chatPanelTrans/autoVoice/world.OnClick"));   // the toggle flips,
            Assert.Equal("ok", Game.Do("click ChatWindow.ToggleChange chatPanelTrans/autoVoice/world"));   // its listener tells the window
            Assert.True(GameSetting.GetAutoVoiceOpen(ChatChannel.world));
            SayByVoice(other, 2);
            // Requiring a clip different from the first keeps a still-playing first line from
            // passing the check.
            Assert.True(Game.Until(() => Speaker().clip != played && Speaker().clip != null && Speaker().isPlaying), "plays by itself");
            Assert.Equal(2f, Speaker().clip.length);
            // Turns auto-play back off; the assertion after the second click confirms the setting
            // really changed.
            Assert.Equal("ok", Game.Do("click ChatWindow/chatPanelTrans/autoVoice/world.OnClick"));   // off again
            Assert.Equal("ok", Game.Do("click ChatWindow.ToggleChange chatPanelTrans/autoVoice/world"));
            Assert.False(GameSetting.GetAutoVoiceOpen(ChatChannel.world));
        }
        finally
        {
            // Runs even when an assertion fails, so the chat window never stays open into the next
            // fact.
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void HoldingTheTalkButtonWithoutAMicrophoneOnlyWarnsAndSendsNothing()
    {
        Game.ToTown();
        // Kept so the real console can be restored in the finally block.
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        try
        {
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            // Redirected only after the window is open, so the log captures what the talk button
            // writes and not the window's start-up output.
            System.Console.SetOut(log);
            // Twice: the first refusal must leave the button ready to be held again.
            for (int i = 0; i < 2; i++)
            {
                // OnPress True then False acts as holding the button and letting it go.
                Assert.Equal("ok", Game.Do("click ChatWindow/voiceCtrl.OnPress True"));
                Game.Frames(5);
                Assert.Equal("ok", Game.Do("click ChatWindow/voiceCtrl.OnPress False"));
            }
            // Gives any delayed send or warning time to appear before the log is counted.
            Game.Frames(40);
            // Exactly two matches prove that each hold was refused once and that the second hold
            // was not blocked by the first.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "voice chat not sent: NoDevice").Count);
            Assert.False(Microphone.IsRecording(null));
            // No voice line from this player may reach the world channel.
            Assert.DoesNotContain(ChatManager.Instance.GetChatInfoList(ChatChannel.world), c => c.isTalk && c.playerId == MyTeamInfo.Instance.id);
        }
        finally
        {
            // Restores the console before closing the window, so later output is not swallowed by
            // the StringWriter.
            System.Console.SetOut(console);
            Soc.Close<ChatWindow>();
        }
    }

    [Fact]
    public void TheRankButtonShowsTheLevelBoardTheGuildBoardsSubPagesAndTheLastSeasonWhoseRowsOpenAPlayersInformation()
    {
        Game.ToTown();
        // Read before the rank window opens, so the guild's id can be matched against the guild
        // board's rows.
        GuildInfo guild = Game.MyGuild();
        using (OtherPlayer other = new OtherPlayer(3402, "Ranker"))
        {
            Soc.Menu("rank");
            RankWindow wnd = Soc.Wait<RankWindow>();
            // Game.Row returns a row path whose data matches; any row belonging to someone else
            // shows that the level board has loaded.
            Assert.True(Game.Until(() => Game.Row<RankItemUI>(wnd, d => ((RankInfo)d).id != MyTeamInfo.Instance.id) != null), "the level board");
            RankInfo mine = RankManager.Instance.GetMyRankInfo();
            Assert.Equal(MyTeamInfo.Instance.id, mine.id);

            // The guild board (the second main button) opens on its first sub page: the guilds by level.
            Soc.Click("RankWindow/mTrBtn/mainbtn(Clone)[1].OnClick");
            // Switching boards replaces the "my rank" entry with the guild's, and the guild's own
            // row carries type 3 and sub type 1.
            Assert.True(Game.Until(() => RankManager.Instance.GetMyRankInfo() != null && RankManager.Instance.GetMyRankInfo().id == guild.id
                && Game.Row<RankItemUI>(wnd, d => ((RankInfo)d).id == guild.id && ((RankInfo)d).type == 3 && ((RankInfo)d).subType == 1) != null), "guilds by level");
            // The treasure board and its last season: nobody ranked in either here.
            Soc.Click("RankWindow/mTrBtn/mainbtn(Clone)[2].OnClick");
            // The predicate that is always true matches any row, so a null means the board is
            // empty; the button offers "Last season" while this season is shown.
            Assert.True(Game.Until(() => Game.Row<RankItemUI>(wnd, d => true) == null && Game.Do("show RankWindow").Contains("Last season")), "this season");
            Soc.Click("RankWindow.OnClickLastSeason");
            // After the click the label offers "This season", which shows that last season is now
            // on display.
            Assert.True(Game.Until(() => Game.Do("show RankWindow").Contains("This season")), "last season");

            // Back on the level board, another player's row opens their menu, whose view button their information.
            Soc.Click("RankWindow/mTrBtn/mainbtn(Clone)[0].OnClick");
            string row = null;
            // type 1 limits the search to level-board rows, so a leftover row from another board
            // can't be picked.
            Assert.True(Game.Until(() => (row = Game.Row<RankItemUI>(wnd, d => ((RankInfo)d).id != MyTeamInfo.Instance.id && ((RankInfo)d).type == 1)) != null), "the level board again");
            // The row's data is read before clicking, so the opened information can be compared
            // with the player who was clicked.
            RankInfo theirs = (RankInfo)wnd.transform.Find(row).GetComponent<RankItemUI>().Data;
            Soc.Click("RankWindow/" + row + ".OnClickRank");
            Soc.Wait<FriendsOperateWindow>();
            Soc.Click("FriendsOperateWindow.OnClickView");
            // Requires the manager to hold that player's id as well as the window to be open, so
            // an information window for someone else doesn't pass.
            Assert.True(Game.Until(() => RoalInfoManager.Instance.id == theirs.id && Game.Open<RoleInformationWindow>() != null), "their information");
            RoleInformationWindow info = Game.Open<RoleInformationWindow>();
            Assert.Contains("mLabPlayerid: " + theirs.id, Game.Do("show RoleInformationWindow"));
            Assert.True(Game.Until(() => Game.Row<OtherPlayerPartnerHeadUI>(info, d => true) != null), "their partners");
            Assert.NotEmpty(RoalInfoManager.Instance.GetPlayerPartnerInfo());
            // Closed from the innermost window out, the same order they were opened in.
            Soc.Close<RoleInformationWindow>();
            Soc.Close<RankWindow>();
        }
    }

    /// <summary>
    /// Opens the rename dialog from the profile, types the name and confirms; it doesn't wait for
    /// the answer, so callers check the outcome.
    /// </summary>
    static void Rename(string _name)
    {
        Soc.Click("RoleInformationWindow.OnClickRename");
        Soc.Wait<ChangeNameWindow>();
        Soc.Type("ChangeNameWindow.mInput", _name);
        Soc.Click("ChangeNameWindow.OnChangeName");
    }

    [Fact]
    public void TheOwnProfileRenamesButNotToANameInUseChoosesACountryAndKeepsTheSoundSetting()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3403, "Taken"))
        {
            // Opens the player's own profile from the town window.
            Soc.Click("TownWindow.OnClickShe");
            Soc.Wait<RoleInformationWindow>();
            Game.Frames(2);   // its toggles start
            // The current value is read so that two clicks can be checked to flip it and then
            // restore it.
            bool mute = GameSetting.soundEffectMute;
            Soc.Click("RoleInformationWindow/mSoundMute.OnClick");
            Assert.Equal(!mute, GameSetting.soundEffectMute);
            Soc.Click("RoleInformationWindow/mSoundMute.OnClick");
            Assert.Equal(mute, GameSetting.soundEffectMute);

            Soc.Click("RoleInformationWindow.OnClickChangePage mListCommonPageBtn");   // the information page
            // "Taken" is the other player's name, so the rename must be refused.
            Rename("Taken");
            Game.Handled();
            // The name stays as it was, and the dialog stays open.
            Assert.Equal("Hero", MyTeamInfo.Instance.name);
            Assert.NotNull(Game.Open<ChangeNameWindow>());   // it waits for the new name
            Soc.Close<ChangeNameWindow>();
            Rename("Heroine");
            // Waits for both the new name and the dialog closing, since the name may arrive before
            // the window shuts.
            Assert.True(Game.Until(() => MyTeamInfo.Instance.name == "Heroine" && Game.Open<ChangeNameWindow>() == null), "renamed");
            Assert.True(Game.Until(() => Game.Do("show RoleInformationWindow").Contains("mLabMyName: Heroine")), "the new name shown");
            // Renames back, so later facts still find the name "Hero".
            Rename("Hero");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.name == "Hero" && Game.Open<ChangeNameWindow>() == null), "renamed back");

            Soc.Click("RoleInformationWindow.OnClickCountryWindow");
            ChooseCountryWindow countries = Soc.Wait<ChooseCountryWindow>();
            CountryUI country = null;
            // Picks a country other than the current one, so the change can be seen in countryId.
            Assert.True(Game.Until(() => (country = countries.GetComponentsInChildren<CountryUI>().FirstOrDefault(c => c.nowCountryData.id != MyTeamInfo.Instance.countryId)) != null), "countries");
            int chosen = country.nowCountryData.id;
            Soc.Click("ChooseCountryWindow/" + Game.PathIn(countries, country) + ".OnClickCountryIcon");
            Assert.True(Game.Until(() => MyTeamInfo.Instance.countryId == chosen), "country");
            Game.Leave<ChooseCountryWindow>();
            Soc.Close<RoleInformationWindow>();
        }
    }

    [Fact]
    public void TheHeraldGivesATitle()
    {
        Game.ToTown();
        Game.ChooseNpcFun(Game.Npc(2401), NpcFunType.title);   // NpcFunData 2401: TitleData 1
        // The NPC gives title 1; title 2 stays unowned, so only the one title was granted.
        Assert.True(Game.Until(() => TitleManager.Instance.FindTitleInfo(1).hasGet), "title owned");
        Assert.False(TitleManager.Instance.FindTitleInfo(2).hasGet);
        Game.Leave<NpcFunWindow>();
    }

    [Fact]
    public void TheFaceBookPagesOfAGuestShowNothingSignedInAndTheBoxOpensNothing()
    {
        Game.ToTown();
        bool likes = false, invites = false;
        System.Action onLikes = () => likes = true, onInvites = () => invites = true;
        // Subscribed before any page is clicked, so the answers can't arrive unseen; the finally
        // block unsubscribes so the handlers don't stay on the singleton.
        TreasureManager.Instance.actionLikeCount += onLikes;
        TreasureManager.Instance.actionInviteGetGiftList += onInvites;
        try
        {
            Soc.Click("TownWindow.OnClickFbTreasure");
            Soc.Wait<TreasureWindow>();
            Game.Handled();   // the box asked for: none without a sign-in
            // Zero means no box is held.
            Assert.Equal(0, TreasureManager.Instance.GetCurrentTreasureBoxId());
            // Box 0 (PreciousAwardData 0) asks for a FaceBook binding.
            string shown = Game.Do("show TreasureWindow");
            Assert.Contains("boxLevel: Box level 0", shown);
            Assert.Contains("conditionDes: Bind your Facebook account to open it.", shown);
            // The boxes' final award (GameParamData.fbshowAwardId, AwardData 900702: two Lucky Charms) is listed.
            var finals = Game.Get<System.Collections.Generic.List<FinalItemUI>>(Game.Open<TreasureWindow>(), "finalItemUIList");
            // Assert.Single fails unless exactly one final item is listed; its item is checked by
            // config id.
            Assert.Equal(20004, Game.Get<BagObjectInfo>(Assert.Single(finals), "mInfo").configID);
            Soc.Click("TreasureWindow.OnClickBox");
            Game.Frames(70);   // the box opens, then it is claimed: refused, no box comes
            Game.Handled();
            // Still zero after the claim is refused.
            Assert.Equal(0, TreasureManager.Instance.GetCurrentTreasureBoxId());

            Soc.Click("TreasureWindow.OnClickPage mListCommonPageBtn2");   // like
            Soc.Click("TreasureWindow.OnClickPage mListCommonPageBtn1");   // invitation
            // Both flags are set by the manager's events, so both answers arrived before the
            // counts are read.
            Assert.True(Game.Until(() => likes && invites), "like and invite answers");
            Assert.Equal(0, TreasureManager.Instance.GetLikeCount());
            Assert.Equal(0, TreasureManager.Instance.GetInviteCount());
            Assert.False(TreasureManager.Instance.ISGetThisLikeGift(1));
            // The award lists (LikeAwardData 1, InviteAwardData 1: one like, one invitation) show their rows, none reached.
            TreasureWindow treasure = Game.Open<TreasureWindow>();
            Assert.NotNull(Game.Row<FBGetLikeAwardItemUI>(treasure, d => ((LikeAwardData)d).id == 1));
            Assert.NotNull(Game.Row<FBGetInvitAwardItemUI>(treasure, d => ((InviteAwardData)d).id == 1));
            // The like row shows none of the one required like.
            Assert.Contains("mLabRequire: 0/1", Game.Do("show TreasureWindow"));
            Soc.Click("TreasureWindow.OnClickPage mListCommonPageBtn4");   // friends: none
            Assert.True(Game.Until(() => Game.Open<TreasureWindow>().noneFriends.gameObject.activeSelf), "no friends");
            // This window closes through its own named handler.
            Soc.Close<TreasureWindow>("OnCloseTreasureWindow");
        }
        finally
        {
            TreasureManager.Instance.actionLikeCount -= onLikes;
            TreasureManager.Instance.actionInviteGetGiftList -= onInvites;
        }
    }

    [Fact]
    public void ANewGuildIsAnnouncedToEveryone()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3404, "Owl"))
        {
            // The name contains an ideographic space, U+3000.
            other.net.SendMsgToServer(new GuildCreateReq { guildname = "Night\u3000Owls", guildLanugage = (int)LanguageType.English });
            // The join message's second field echoes the name with the same U+3000 space.
            Assert.Equal("Night\u3000Owls", other.Expect("sGuildJoin")[1]);
            // An earlier guild's announcement may still be scrolling: this one follows it.
            Assert.True(Game.Until(() => Game.Do("show AnnouncementWindow").Contains("Owl founded the guild Night Owls."), 20000), "announcement");
            Assert.True(Game.Until(() => Game.Open<AnnouncementWindow>() == null), "the bar scrolls away");
        }
    }

    [Fact]
    public void AChallengeIsAskedAndDeclined()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(3405, "Duelist"))
        {
            // The other client challenges this player by id.
            other.net.SendMsgToServer(new ChallengeReq { id = MyTeamInfo.Instance.id });
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "challenge asked");
            // The pending challenge holds the challenger's name and id while the confirm window is
            // open.
            Assert.Equal("Duelist", PKManager.Instance.pkMsg.name);
            Assert.Equal(other.id, PKManager.Instance.pkMsg.id);
            Soc.Click("ComfirmWindow.OnClickCancel");
            // Cancelling must clear the pending challenge and close the confirm window.
            Assert.True(Game.Until(() => PKManager.Instance.pkMsg == null && Game.Open<ComfirmWindow>() == null), "declined");
        }
    }
}
