using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Holds the chat lines received on each channel (the newest maxChatCount per channel, private
/// lines on the personal channel), the player's recent sent messages, the private chat target
/// and the chat box's expansion. Instance is set only in Init.
/// </summary>
public class ChatManager : IGameData
{
    /// <summary>
    /// Kind of the "go" button a system line can carry (ChatInfo.noticeLinkBtnType).
    /// </summary>
    public enum NoticeLinkBtnType
    {
        none = 0,
        /// <summary>
        /// Goes to the guild map.
        /// </summary>
        guild = 1,
    }

    public static ChatManager Instance;

    /// <summary>
    /// Number of small faces: an inline face is "&amp;N" with N from 0 to FaceCount.
    /// </summary>
    public const int FaceCount = 40;

    /// <summary>
    /// Lines kept per channel; older ones are dropped.
    /// </summary>
    public const int maxChatCount = 50;

    /// <summary>
    /// Sent messages kept for the history page.
    /// </summary>
    public const int maxHistoryCount = 9;

    /// <summary>
    /// Raised with the channel and the line for every line stored.
    /// </summary>
    public Action<ChatChannel, ChatInfo> actionChatInfoChange;
    /// <summary>
    /// Raised for a fast-chat line (a canned phrase shown as a bubble only).
    /// </summary>
    public Action<ChatChannel, ChatInfo> actionFastChatInfoChange;
    /// <summary>
    /// Raised when a line was translated or switched back to its original text.
    /// </summary>
    public Action<ChatChannel, ChatInfo> actionChatTranlateChange;
    /// <summary>
    /// Raised when the player joined a team (the team channel starts empty).
    /// </summary>
    public Action actionTeamJoin;
    /// <summary>
    /// Raised to close the fast-chat panel (when the chat window opens).
    /// </summary>
    public Action actionCloaseTheFastChat;
    /// <summary>
    /// Raised with the new state when the chat box is expanded or folded.
    /// </summary>
    public Action<bool> actionExpansionChange;

    /// <summary>
    /// The channel the chat window shows.
    /// </summary>
    public ChatChannel currentChatChannel = ChatChannel.world;

    private long mPersonalChatId;
    private bool mExpansion;

    private Dictionary<ChatChannel, List<ChatInfo>> mDicChatInfo = new Dictionary<ChatChannel, List<ChatInfo>>();
    /// <summary>
    /// Sent messages, newest first.
    /// </summary>
    private List<string> mListHistory = new List<string>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mDicChatInfo.Clear();
        mListHistory.Clear();
        mPersonalChatId = 0;
        mExpansion = false;
    }

    /// <summary>
    /// The target of private chat, 0 when none is chosen.
    /// </summary>
    public long personalChatId
    {
        get { return mPersonalChatId; }
    }

    /// <summary>
    /// The channel of a chat language: language + the LanguageType value.
    /// </summary>
    public ChatChannel getChannelByLanguage(LanguageType _type)
    {
        return (ChatChannel)((int)ChatChannel.language + (int)_type);
    }

    /// <summary>
    /// World and language channels open at the master level GameParamData.worldChatLv; the others
    /// are always open.
    /// </summary>
    public bool IsChannelOpen(ChatChannel _channel)
    {
        if (_channel == ChatChannel.world || _channel >= ChatChannel.language)
        {
            return MyTeamInfo.Instance.level >= GameParamData.Instance.worldChatLv;
        }
        return true;
    }

    /// <summary>
    /// The lines of the channel, oldest first; never null.
    /// </summary>
    public List<ChatInfo> GetChatInfoList(ChatChannel _channel)
    {
        List<ChatInfo> list;
        if (!mDicChatInfo.TryGetValue(_channel, out list))
        {
            list = new List<ChatInfo>();
            mDicChatInfo.Add(_channel, list);
        }
        return list;
    }

    /// <summary>
    /// The private lines from or to the player, oldest first.
    /// </summary>
    public List<ChatInfo> GetFriendChat(long _friendId)
    {
        List<ChatInfo> result = new List<ChatInfo>();
        foreach (ChatInfo info in GetChatInfoList(ChatChannel.personal))
        {
            if (info.playerId == _friendId || info.funid == _friendId)
            {
                result.Add(info);
            }
        }
        return result;
    }

    public void SetPersonalChat(FriendInfo _info)
    {
        mPersonalChatId = _info != null ? _info.id : 0;
    }

    #region history

    /// <summary>
    /// Keeps a sent message for the history page; a repeat moves to the front.
    /// </summary>
    public void SaveChatHistory(string _json)
    {
        if (string.IsNullOrEmpty(_json))
        {
            return;
        }
        mListHistory.Remove(_json);
        mListHistory.Insert(0, _json);
        if (mListHistory.Count > maxHistoryCount)
        {
            mListHistory.RemoveRange(maxHistoryCount, mListHistory.Count - maxHistoryCount);
        }
    }

    /// <summary>
    /// History slot 1..maxHistoryCount (1 = newest); empty when the slot is free.
    /// </summary>
    public string GetChatHistory(int _index)
    {
        if (_index < 1 || _index > mListHistory.Count)
        {
            return string.Empty;
        }
        return mListHistory[_index - 1];
    }

    #endregion

    #region receive

    /// <summary>
    /// A chat line (sChat, sBroadcast, or a local NPC line). Fast-chat lines only raise
    /// actionFastChatInfoChange; the others are stored on their channel and raise
    /// actionChatInfoChange. A line on the bare language channel goes to the channel of its
    /// language.
    /// </summary>
    public void AddChatInfo(ChatAck _ack)
    {
        ChatInfo info = ChatInfo.NewChatInfo(_ack);
        if (info.channel == ChatChannel.language && _ack.language > 0)
        {
            info.channel = getChannelByLanguage((LanguageType)_ack.language);
        }
        if (_ack.isFastChat > 0)
        {
            if (actionFastChatInfoChange != null)
            {
                actionFastChatInfoChange(info.channel, info);
            }
            return;
        }

        List<ChatInfo> list = GetChatInfoList(info.channel);
        list.Add(info);
        if (list.Count > maxChatCount)
        {
            list.RemoveRange(0, list.Count - maxChatCount);
        }

        if (actionChatInfoChange != null)
        {
            actionChatInfoChange(info.channel, info);
        }
        if (info.channel == ChatChannel.personal && info.playerId != MyTeamInfo.Instance.id
            && FriendsManager.Instance.actionUpdateMenuFrendsTip != null)
        {
            FriendsManager.Instance.actionUpdateMenuFrendsTip();
        }
    }

    public void ChangeTranlateChatInfo(ChatChannel _channel, ChatInfo _info)
    {
        if (actionChatTranlateChange != null)
        {
            actionChatTranlateChange(_channel, _info);
        }
    }

    /// <summary>
    /// The player joined a team: the team channel of an earlier team is dropped.
    /// </summary>
    public void OnTeamJoin()
    {
        GetChatInfoList(ChatChannel.team).Clear();
        if (actionTeamJoin != null)
        {
            actionTeamJoin();
        }
    }

    #endregion

    #region send

    /// <summary>
    /// Posts the guild's recruiting line (guild name, then purpose) on the channel; the line
    /// carries the guild id, so readers get a button to apply.
    /// </summary>
    public void GuildPurposeChatMethod(ChatChannel _channel, string _name, string _purpose)
    {
        ArrayList parts = new ArrayList();
        Dictionary<string, string> guild = new Dictionary<string, string>();
        guild["Guild"] = _name;
        parts.Add(guild);
        Dictionary<string, string> text = new Dictionary<string, string>();
        text["Text"] = _purpose;
        parts.Add(text);
        string json = XUPorterJSON.MiniJSON.jsonEncode(parts);
        MsgManager.Instance.SendChatRep(_channel, 0L, 0, 0, json, 0L, MyTeamInfo.Instance.guildId, 0, 0);
    }

    /// <summary>
    /// Asks the server for the player's current data; the answer (PlayerQueryAck, friendsOperate)
    /// opens the player menu. The id is the team's when one is given.
    /// </summary>
    public void SendGetPlayerTeamInfoNotice(OperateFrom _from, TeamInfo _team, long _playerId)
    {
        long id = _team != null ? _team.id : _playerId;
        if (id == 0)
        {
            return;
        }
        MsgManager.Instance.SendPlayerQueryReq(id, PlayerQueryType.friendsOperate, _from);
    }

    public void SendUpdateTeamInfoNotice(OperateFrom _from, TeamInfo _team)
    {
        if (_team == null)
        {
            return;
        }
        SendGetPlayerTeamInfoNotice(_from, _team, _team.id);
    }

    /// <summary>
    /// Opens the player menu on the answer to a query sent from chat.
    /// </summary>
    public void OpenFriendsOperateWindow(PlayerQueryAck _ack)
    {
        TeamInfo info = _ack.GetTeamInfo();
        UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object>() { info, OperateFrom.chat });
    }

    #endregion

    #region expansion

    /// <summary>
    /// Expands or folds the chat box; listeners hear only of a change.
    /// </summary>
    public void SetExpansion(bool _expansion)
    {
        if (mExpansion == _expansion)
        {
            return;
        }
        mExpansion = _expansion;
        if (actionExpansionChange != null)
        {
            actionExpansionChange(mExpansion);
        }
    }

    /// <summary>
    /// Whether the chat box is in the given state (true = expanded).
    /// </summary>
    public bool GetExpansion(bool _expansion)
    {
        return mExpansion == _expansion;
    }

    #endregion
}
