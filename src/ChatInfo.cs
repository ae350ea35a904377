using System.Collections.Generic;
using DraviLix;

/// <summary>
/// One chat line: who said it (player id, name, level, career, guild, clothes, country), on which
/// channel, and what. A text line carries a JSON list of parts ("Text", "Face", "Item", ...),
/// kept parsed in chatinfo; a voice line (talkType not 0) carries the voice id in info and its
/// length in talkTime. A translation fills translateChatInfo and sets translate.
/// </summary>
public class ChatInfo
{
    public ChatChannel channel;
    public long playerId;
    public string name = string.Empty;
    public int level;
    public int career;
    public string guildName = string.Empty;
    public long guildId;
    public int clotheID;
    public int country;
    /// <summary>
    /// Team the line invites to join (team channel), 0 when none.
    /// </summary>
    public long funid;
    public int talkType;
    /// <summary>
    /// Length of a voice line in seconds (the send time for text lines).
    /// </summary>
    public int talkTime;
    /// <summary>
    /// Raw text: the JSON parts of a text line, the voice id of a voice line.
    /// </summary>
    public string info = string.Empty;
    public int language;
    public int multiteamLevelId;
    /// <summary>
    /// Kind of the "go" button of a system line, 0 when none.
    /// </summary>
    public int noticeLinkBtnType;
    public string iconUrl = "0";

    public List<KeyValuePair<string, string>> chatinfo = new List<KeyValuePair<string, string>>();

    public bool translate;
    public List<KeyValuePair<string, string>> translateChatInfo;
    public int translateCountry;
    public string originalLang;
    public string targetLang;

    private TeamInfo mTeamInfo;

    public static ChatInfo NewChatInfo(ChatAck _msg)
    {
        ChatInfo chat = new ChatInfo();
        chat.channel = (ChatChannel)_msg.channel;
        chat.playerId = _msg.id;
        chat.name = _msg.name;
        chat.level = _msg.level;
        chat.career = _msg.career;
        chat.guildName = _msg.guilname;
        chat.guildId = _msg.guildId;
        chat.clotheID = _msg.clotheID;
        chat.country = _msg.country;
        chat.funid = _msg.teamid;
        chat.talkType = _msg.talktype;
        chat.talkTime = _msg.time;
        chat.language = _msg.language;
        chat.multiteamLevelId = _msg.multiteamlevel;
        chat.SetInfo(_msg.info);
        return chat;
    }

    /// <summary>
    /// Sets the raw text and parses the parts of a text line (plain text becomes one "Text" part).
    /// </summary>
    public void SetInfo(string _info)
    {
        info = _info == null ? string.Empty : _info;
        chatinfo.Clear();
        if (isTalk)
            return;
        List<KeyValuePair<string, string>> parts = null;
        if (info.StartsWith("["))
        {
            parts = GameUtils.ResolveJson(info);
        }
        if (parts != null && parts.Count > 0)
            chatinfo.AddRange(parts);
        else if (info.Length > 0)
            chatinfo.Add(new KeyValuePair<string, string>("Text", info));
    }

    public bool isTalk
    {
        get { return talkType != 0; }
    }

    /// <summary>
    /// A line that is one big face only.
    /// </summary>
    public bool isBigFace
    {
        get { return chatinfo.Count == 1 && chatinfo[0].Key == "BigFace"; }
    }

    /// <summary>
    /// The speaker as a team (null for system lines).
    /// </summary>
    public TeamInfo GetTeamInfo()
    {
        if (playerId == 0)
            return null;
        if (mTeamInfo == null)
        {
            mTeamInfo = new TeamInfo();
            mTeamInfo.id = playerId;
            mTeamInfo.name = name;
            mTeamInfo.level = level;
            mTeamInfo.SetCareer(career);
            mTeamInfo.guildName = guildName;
            mTeamInfo.clotheID = clotheID;
            mTeamInfo.SetTeamAttribute(TeamAttribute.country, country);
            mTeamInfo.nowIconUrl = iconUrl;
        }
        return mTeamInfo;
    }

    /// <summary>
    /// Head icon of the speaker (from the clothes worn).
    /// </summary>
    public string icon
    {
        get
        {
            TeamInfo team = GetTeamInfo();
            return team != null ? team.icon : string.Empty;
        }
    }
}
