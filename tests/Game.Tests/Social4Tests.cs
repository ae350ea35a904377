using System.Reflection;
using DraviLix;
using MoPhoGames.USpeak.Core;
using UnityEngine;
using Xunit;

public class Social4Tests
{
    /// <summary>The voice stand-in on a free port, handed to the loader as MainGame hands on gameconfig voice_ip.</summary>
    static void VoiceHere()
    {
        Assert.Equal(GameConfigManager.getVoiceIP(), typeof(AssetLoader).GetField("voiceIP", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AssetLoader.Instance));
        if (voicePort == 0) voicePort = VoiceService.Start(0);
        AssetLoader.Instance.SetVoiceIP("127.0.0.1:" + voicePort);
    }
    static int voicePort;

    /// <summary>The other player records seconds of sound as GameSpeaker does (USpeak's compressor, gain 10), uploads it
    /// as AssetLoader.UpLoad does and sends the voice line as VoiceCtrl does.</summary>
    static void SayByVoice(OtherPlayer other, int seconds)
    {
        AudioClip clip = AudioClip.Create("Microphone", seconds * 8000, 1, 8000, false);
        float[] samples = new float[seconds * 8000];
        for (int i = 0; i < samples.Length; i++) samples[i] = 0.05f;
        clip.SetData(samples, 0);
        WWWForm form = new WWWForm();
        form.AddBinaryData("voice", USpeakAudioClipCompressor.CompressAudioClip(clip, BandMode.Narrow, 10f));
        WWW upload = new WWW("http://127.0.0.1:" + voicePort + "/upload.php", form);
        Assert.True(Game.Until(() => upload.isDone), "uploaded");
        Assert.Null(upload.error);
        other.net.SendMsgToServer(new ChatReq { channel = (int)ChatChannel.world, talktype = 1, time = seconds, info = upload.text });
    }

    /// <summary>GameSpeaker's source (on the object it makes for itself), once it exists.</summary>
    static AudioSource Speaker()
    {
        GameSpeaker speaker = Object.FindObjectOfType<GameSpeaker>();
        return speaker == null ? null : speaker.GetComponent<AudioSource>();
    }

    [Fact]
    public void AnotherPlayersVoiceLinePlaysWhenClickedAndByItselfOnceAutoPlayIsOn()
    {
        Game.ToTown();
        VoiceHere();
        using (OtherPlayer other = new OtherPlayer(3401, "Crier"))
        try
        {
            SayByVoice(other, 3);
            Assert.True(Game.Until(() => ChatManager.Instance.GetChatInfoList(ChatChannel.world).Exists(c => c.playerId == other.id && c.isTalk)), "the voice line comes");
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            Game.Frames(5);
            Assert.Equal("ok", Game.Do("click ChatWindow.OnClickChangePage chatPanelTrans/btn/world"));
            ChatWindow chat = Game.Open<ChatWindow>();
            ChatItemUI item = null;
            Assert.True(Game.Until(() => (item = System.Array.Find(chat.GetComponentsInChildren<ChatItemUI>(true),
                i => i.Data is ChatInfo && ((ChatInfo)i.Data).playerId == other.id && ((ChatInfo)i.Data).isTalk)) != null), "the voice line");
            Assert.True(item.voiceTrans.gameObject.activeSelf);
            Assert.Equal("3\"", item.voiceSceond.text);

            // The bubble's play button (its clone's name is not unique in the list, so the Player can't name it).
            item.OnClickPlayVoice();
            Assert.True(Game.Until(() => Speaker() != null && Speaker().isPlaying), "plays");
            AudioClip played = Speaker().clip;
            Assert.Equal(3f, played.length);
            float[] heard = new float[1];
            played.GetData(heard, 100);
            Assert.Equal(0.05f, heard[0], 3);   // gain 10 on the way in, 0.1 on the way out
            Assert.False(Speaker().mute);

            // With auto-play on for the world channel, the next voice line plays by itself.
            Assert.Equal("ok", Game.Do("click ChatWindow/chatPanelTrans/autoVoice/world.OnClick"));   // the toggle flips,
            Assert.Equal("ok", Game.Do("click ChatWindow.ToggleChange chatPanelTrans/autoVoice/world"));   // its listener tells the window
            Assert.True(GameSetting.GetAutoVoiceOpen(ChatChannel.world));
            SayByVoice(other, 2);
            Assert.True(Game.Until(() => Speaker().clip != played && Speaker().clip != null && Speaker().isPlaying), "plays by itself");
            Assert.Equal(2f, Speaker().clip.length);
        }
        finally
        {
            GameSetting.SetAutoVoiceOpen(ChatChannel.world, false);
            if (Game.Open<ChatWindow>() != null) Assert.Equal("ok", Game.Do("click ChatWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() == null), "chat window closes");
        }
    }

    [Fact]
    public void HoldingTheTalkButtonWithoutAMicrophoneOnlyWarnsAndSendsNothing()
    {
        Game.ToTown();
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        try
        {
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            System.Console.SetOut(log);
            // Twice: the first refusal must leave the button ready to be held again.
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("ok", Game.Do("click ChatWindow/voiceCtrl.OnPress True"));
                Game.Frames(5);
                Assert.Equal("ok", Game.Do("click ChatWindow/voiceCtrl.OnPress False"));
            }
            Game.Frames(40);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "voice chat not sent: NoDevice").Count);
            Assert.False(Microphone.IsRecording(null));
            Assert.DoesNotContain(ChatManager.Instance.GetChatInfoList(ChatChannel.world), c => c.isTalk && c.playerId == MyTeamInfo.Instance.id);
        }
        finally
        {
            System.Console.SetOut(console);
            if (Game.Open<ChatWindow>() != null) Assert.Equal("ok", Game.Do("click ChatWindow.OnClickClose"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() == null), "chat window closes");
        }
    }
}
