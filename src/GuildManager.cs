/*
 * Client-side cache and event hub for guild state. Server acknowledgements feed GuildInfo objects
 * keyed by guild id, and the manager raises Action callbacks so UI code can redraw.
 * UpdateGuildInfo is the only place a GuildInfo is created and registered, so the member, apply
 * and level methods do nothing for a guild id that has not first arrived through it. The player's
 * own guild is found through MyTeamInfo.Instance.guildId, where 0 means no guild. Init must run
 * first, because several methods call through the static Instance. The same class also keeps boss
 * damage ranking, guild talents, the guild event list and title permission checks backed by config
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviLix;

/// <summary>
/// 帮会管理
/// </summary>
public class GuildManager : IGameData
{
    /// <summary>
    /// Guilds seen so far, keyed by guild id. Entries are added only by UpdateGuildInfo and are
    /// removed only when Clear empties the whole map.
    /// </summary>
    private Dictionary<long, GuildInfo> mDicGuildInfo = new Dictionary<long, GuildInfo>();

    /// <summary>
    /// Raised only for attribute changes of the player's own guild, as filtered by
    /// OnGuildAttributeChange.
    /// </summary>
    public Action<GuildInfo, GuildAttribute> actionMyGuildAttributeChange;
    public Action<List<ServerGuildAppyNumber>> actionMyAppyNumberChange;

    // 排序后的帮ID
    private List<GuildInfo> mListCurGuildInfo;
    // 帮派刷新
    public Action<List<GuildInfo>> actionGuildInfoListRefresh;
    // 帮派通知改变
    public Action<GuildNoticeAck> actionGuildNoticeUpdate;
    public Action startRefreshGuildUI;

    public Action<string> viewOtherGuildPurpose;

    //列表自动刷新事件
    public Action startRefreshGuildEventList;
    // 成员改变
    public Action<GuildInfo> actionGuildMemberUpdate;

    //帮派信息变化
    public Action<GuildInfo> actionGuildInfoUpdate;

    /// <summary>
    /// 成功加入帮派
    /// </summary>
    public Action<string> actionGuildJionSuccess;

    /// <summary>
    /// 帮派升级成功事件
    /// </summary>
    public Action<GuildInfo> actionGuildLevelUpSuccess;

    public Action updateMasterMenuGuildFlag;

    public List<long> mListOutMenber = new List<long>();

    /// <summary>
    /// Set by Init. Several methods call Instance.GetGuildInfo, so Init must run before any of
    /// them.
    /// </summary>
    public static GuildManager Instance;
    public void Init()
    {
        Instance = this;
    }
    public void Clear()
    {
        // Empties only the guild map. The sorted list, talents, event list and boss ranking are
        // kept.
        mDicGuildInfo.Clear();
    }

    // 我的帮派信息
    public GuildInfo GetMyGuild()
    {
        // A guildId of 0 means the player has no guild, so no lookup is made.
        if (MyTeamInfo.Instance.guildId == 0)
        {
            return null;
        }
        return GetGuildInfo(MyTeamInfo.Instance.guildId);
    }

    public GuildCreateData GetMyGuildCreateData()
    {
        // Always reads config row 1, whichever guild the player belongs to.
        return LoaderManager.Instance.GetConfigData<GuildCreateData>(1);
    }

    /// <summary>
    /// 我的帮派等级
    /// </summary>
    /// <returns></returns>
    public GuildLevelData GetMyGuildLevelData()
    {
        // Returns null both when the player has no guild and when that guild has not been cached
        // yet.
        GuildInfo m_myGuild = GuildManager.Instance.GetMyGuild();
        if (m_myGuild != null)
        {
            return m_myGuild.GetLevelData();
        }
        return null;
    }

    public GuildInfo GetGuildInfo(long _id)
    {
        GuildInfo guild;
        if (mDicGuildInfo.TryGetValue(_id, out guild))
        {
            return guild;
        }
        return null;
    }


    /// <summary>
    /// On the first ack for a guild id, this creates and registers a GuildInfo and hooks its change
    /// events before the message is applied, so any change raised by that first update is
    /// forwarded. Later acks for the same id reuse the same object.
    /// </summary>
    public void UpdateGuildInfo(GuildAck _msg)
    {
        GuildInfo guild = GetGuildInfo(_msg.guildid);
        if (guild == null)
        {
            guild = new GuildInfo(_msg.guildid);
            guild.actionGuildAttributeChange += OnGuildAttributeChange;
            guild.actionAppyNumberChange += OnAppyNumberChange;
            mDicGuildInfo.Add(_msg.guildid, guild);
        }
        guild.UpdateGuildInfo(_msg);
        // Fires for every ack, whichever guild it concerns.
        if (startRefreshGuildUI != null) startRefreshGuildUI();
    }

    /// <summary>
    /// Filters per-guild attribute events down to the player's own guild before raising them again.
    /// </summary>
    private void OnGuildAttributeChange(GuildInfo _guild, GuildAttribute _attri)
    {
        if (_guild.id == MyTeamInfo.Instance.guildId && actionMyGuildAttributeChange != null)
        {
            actionMyGuildAttributeChange(_guild, _attri);
        }
    }
    /// <summary>
    /// Same filter as OnGuildAttributeChange, but only the list is passed on, without the guild.
    /// </summary>
    private void OnAppyNumberChange(GuildInfo _guild, List<ServerGuildAppyNumber> _list)
    {
        if (_guild.id == MyTeamInfo.Instance.guildId && actionMyAppyNumberChange != null)
        {
            actionMyAppyNumberChange(_list);
        }
    }

    /// <summary>
    /// Adds a batch of members without raising actionGuildMemberUpdate; EndGuildMemberList raises
    /// it once the batch is done. Unknown guild ids are ignored.
    /// </summary>
    public void SetGuildMemberList(long _guildid, List<ServerGuildMember> _list)
    {
        GuildInfo guild = GetGuildInfo(_guildid);

        if (guild != null)
        {
            foreach (ServerGuildMember sg in _list)
            {
                guild.AddGuildMember(sg);
            }
        }
    }
    public void EndGuildMemberList()
    {
        // Looks up the player's guild, not the guild the batch went to, so batches for other
        // guilds produce no signal.
        GuildInfo guild = GetGuildInfo(MyTeamInfo.Instance.guildId);
        if (guild != null && actionGuildMemberUpdate != null)
        {
            actionGuildMemberUpdate(guild);
        }
    }
    /// <summary>
    /// Works on the player's own guild only, and does nothing if that guild is not cached.
    /// </summary>
    public void ClearGuildMemberList()
    {
        GuildInfo guild = GetGuildInfo(MyTeamInfo.Instance.guildId);
        if (guild != null)
        {
            guild.ClearNumber();
        }
    }

    /// <summary>
    /// Unlike SetGuildMemberList, this raises actionGuildMemberUpdate right after adding the single
    /// member.
    /// </summary>
    public void UpdateGuildMember(long _guildid,ServerGuildMember _sm)
    {
        GuildInfo guild = GetGuildInfo(_guildid);
        if (guild != null)
        {
            guild.AddGuildMember(_sm);

            if (actionGuildMemberUpdate != null)
            {
                actionGuildMemberUpdate(guild);
            }
        }
    }

    /// <summary>
    /// Removes a member by account id and raises actionGuildMemberUpdate. Unknown guilds are
    /// ignored.
    /// </summary>
    public void RemoveGuildNumber(long _guildid, long _idacount)
    {
        GuildInfo guild = Instance.GetGuildInfo(_guildid);
        if (guild != null)
        {
            guild.RemoveNumber(_idacount);
            if (actionGuildMemberUpdate != null)
            {
                actionGuildMemberUpdate(guild);
            }
        }

    }

    public Action updateClearApplyNumber;
    /// <summary>
    /// Empties the apply list and sets the appynumber attribute to 0 together, so the shown count
    /// matches the list. It then raises both the member callback and the clear-apply callback.
    /// </summary>
    public void ClearApply(long _guildid)
    {
        GuildInfo guild = Instance.GetGuildInfo(_guildid);

        if (guild != null)
        {
            guild.appyNumberList.Clear();
            guild.SetValue(GuildAttribute.appynumber, 0);
            if (actionGuildMemberUpdate != null)
            {
                actionGuildMemberUpdate(guild);
            }
            if (updateClearApplyNumber != null)
            {
                updateClearApplyNumber();
            }
        }
    }
    public void ShowGuildInfoList(List<GuildInfo> _list)
    {
        // Keeps the caller's list reference and sorts it in place, so the caller's own list is
        // reordered as well.
        mListCurGuildInfo = _list;
        UpdateCurGuildInfoList();

    }
    /// <summary>
    /// Copies the new top end time onto the first entry in the shown list with the same id, then
    /// re-sorts. Does nothing when no list has been shown.
    /// </summary>
    public void UpdateMyTopGuildTime(GuildInfo _info)
    {
        if (mListCurGuildInfo != null)
        {
            foreach (GuildInfo info in mListCurGuildInfo)
            {
                if (info.id == _info.id)
                {
                    info.TopEndTime = _info.TopEndTime;
                    break;
                }
            }
            UpdateCurGuildInfoList();
        }
    }

    /// <summary>
    /// Sorts the shown list in place and passes it to actionGuildInfoListRefresh. When no list has
    /// been shown, listeners receive an empty list so they can still clear.
    /// </summary>
    public void UpdateCurGuildInfoList()
    {
        if (mListCurGuildInfo != null)
        {
            // Sort order is larger leftTopTime first, then ascending guildLanguage, then fewer
            // members first, then lower id. For example, two guilds with equal leftTopTime and
            // language and 10 and 25 members come out as 10, then 25.
            mListCurGuildInfo.Sort((a, b) =>
            {
                if (a.leftTopTime != b.leftTopTime)
                {
                    return b.leftTopTime.CompareTo(a.leftTopTime);
                }
                else if (a.guildLanguage != b.guildLanguage)
                {
                    return a.guildLanguage.CompareTo(b.guildLanguage);
                }
                else if (a.numberCount != b.numberCount)
                {
                    return a.numberCount.CompareTo(b.numberCount);
                }
                else
                {
                    return a.id.CompareTo(b.id);
                }
            });



            // Only for a player without a guild are the guilds they applied to (ids in
            // guildJionList) moved to the front.
            if (MyTeamInfo.Instance.guildId == 0)
            {
                List<GuildInfo> m_jioned = new List<GuildInfo>();
                for (int i = 0; i < mListCurGuildInfo.Count; i++)
                {
                    if (MyTeamInfo.Instance.guildJionList.Contains(mListCurGuildInfo[i].id))
                    {
                        m_jioned.Add(mListCurGuildInfo[i]);
                    }
                }

                if (m_jioned.Count > 0)
                {
                    // Each match is moved to index 0 in turn, so the applied guilds end up in
                    // reverse of their sorted order. If A sorted before B, the list starts B, A.
                    foreach (GuildInfo it in m_jioned)
                    {
                        mListCurGuildInfo.Remove(it);
                        mListCurGuildInfo.Insert(0, it);
                    }
                }
            }
            if (actionGuildInfoListRefresh != null)
            {
                actionGuildInfoListRefresh(mListCurGuildInfo);
            }
        }
        else
        {
            if (actionGuildInfoListRefresh != null)
            {
                actionGuildInfoListRefresh(new List<GuildInfo>());
            }
        }

    }

    /// <summary>
    /// 通知我的公告
    /// </summary>
    /// <param name="_msg"></param>
    public void ShowGuildNotice(GuildNoticeAck _msg)
    {
        if (actionGuildNoticeUpdate != null)
        {
            actionGuildNoticeUpdate(_msg);
        }
    }

    /// <summary>
    /// 通知加入成功
    /// </summary>
    public void OnGuildJionSuccess(string _name)
    {
		// The name is rewritten by GameUtils.ReplaceToSmallSpace before both the notice and the
		// callback, so listeners receive the rewritten string.
		_name = GameUtils.ReplaceToSmallSpace(_name);
        GameNotice.ShowNotice(16, null, null, null, _name);


        if (actionGuildJionSuccess != null)
        {
            actionGuildJionSuccess(_name);
        }
    }

    /// <summary>
    /// Does nothing, not even the notice, when the guild is not cached.
    /// </summary>
    public void OnGuildLevelSuccess(long _guildid)
    {
        GuildInfo info = Instance.GetGuildInfo(_guildid);
        if (info != null)
        {
            // Notice 19 shows the level as last stored in the cached GuildInfo.
            GameNotice.ShowNotice(19, null, null, null, info.level);

            if (actionGuildLevelUpSuccess != null)
            {
                actionGuildLevelUpSuccess(info);
            }
        }
    }


    //////////////////////////////////////////
    //boss战排名
    public Action<List<DamageRankInfo>> actionBossDamageRankChange;
    public Action<int> actionMyBossDamageChange;
    private List<DamageRankInfo> mListBossDamageRank = new List<DamageRankInfo>();

    /// <summary>
    /// Assigning a list replaces the reference and raises actionBossDamageRankChange. Changing the
    /// list's contents in place raises nothing.
    /// </summary>
    public List<DamageRankInfo> bossDamageRankList
    {
        get { return mListBossDamageRank; }
        set
        {
            mListBossDamageRank = value;
            if (actionBossDamageRankChange != null) actionBossDamageRankChange(mListBossDamageRank);
        }
    }

    private int mMyBossDamage;
    /// <summary>
    /// Raises actionMyBossDamageChange on every assignment, even when the value is unchanged.
    /// </summary>
    public int myBossDamage
    {
        get { return mMyBossDamage; }
        set
        {
            mMyBossDamage = value;
            if (actionMyBossDamageChange != null) actionMyBossDamageChange(mMyBossDamage);
        }
    }

    /// <summary>
    /// Looks up the player's title row by guildIdentity; a missing row denies every operation.
    /// Contact is allowed for every title except id 1. Modifying the purpose and sending messages
    /// both need updateNotice above 0. Any other type is denied.
    /// </summary>
    public bool IsVaildGuildOperateType(GuildOperateType _type)
    {

        GuildTitleData data = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
        if (data == null)
        {
            return false;
        }
        switch (_type)
        {
            case GuildOperateType.contact:
                {
                    return data.id != 1;
                }
            case GuildOperateType.modifyPurpose:
                {
                    return data.updateNotice > 0;
                }
            case GuildOperateType.sendMessage:
                {
                    return data.updateNotice > 0;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Checks whether a member with title _opt may apply operation _optype to a member with title
    /// _bopt, using _opt's config row. Type 1 needs commandFirst and a target with title 2. Types 2
    /// to 4 need their command column, a target with a larger title number, and a target title that
    /// differs from the type number. Any other type counts as kicking out and needs kickout plus a
    /// larger target title. For example, _opt 2, _bopt 3, _optype 3 fails because _bopt equals
    /// _optype.
    /// </summary>
    public bool IsVaildGuildTitleOperate(int _opt, int _bopt, int _optype)
    {
        GuildTitleData data = LoaderManager.Instance.GetConfigData<GuildTitleData>(_opt);
        if (data == null)
        {
            return false;
        }
        switch (_optype)
        {
            case 1:
                return data.commandFirst > 0 && _bopt == 2;
            case 2:
                return data.commandSecond > 0 && _opt < _bopt && _bopt != _optype;
            case 3:
                return data.commandThrid > 0 && _opt < _bopt && _bopt != _optype;
            case 4:
                return data.commandFour > 0 && _opt < _bopt && _bopt != _optype;
            default:
                return data.kickout > 0 && _opt < _bopt;
        }
    }


    /////////////////////////////////////////////////
    //天赋
    private Dictionary<int, GuildTalentInfo> mDicGuildTalentInfo = new Dictionary<int, GuildTalentInfo>();

    public Action<GuildTalentInfo, GuildTalentAttribute> actionGuildTalentAttributeChange;

    /// <summary>
    /// Returns a new list, so callers can change it without touching the map, but the
    /// GuildTalentInfo objects themselves are shared.
    /// </summary>
    public List<GuildTalentInfo> GetGuildTalentInfoList()
    {
        return new List<GuildTalentInfo>(mDicGuildTalentInfo.Values);
    }

    /// <summary>
    /// Creates and stores an entry on the first request for a config id. If NewGuildTalentInfo
    /// returns null, that null is stored and returned for the id from then on.
    /// </summary>
    public GuildTalentInfo FindGuildTalentInfoByConfig(int _configid)
    {
        GuildTalentInfo info;
        if (!mDicGuildTalentInfo.TryGetValue(_configid, out info))
        {
            info = GuildTalentInfo.NewGuildTalentInfo(_configid);
            mDicGuildTalentInfo.Add(_configid, info);
        }
        return info;
    }

    public void AddGuildTalentInfo(ServerGuildTalentdData _serverdata)
    {
        GuildTalentInfo talent = GuildTalentInfo.NewGuildTalentInfo(_serverdata);
        if (talent != null)
        {
            // The indexer replaces any entry made earlier by FindGuildTalentInfoByConfig, so
            // objects handed out before are no longer the cached ones.
            mDicGuildTalentInfo[_serverdata.configid] = talent;
        }
    }
    /// <summary>
    /// Walks every GuildTalentData config row, creating missing entries along the way, and skips
    /// rows whose entry is null.
    /// </summary>
    public List<GuildTalentInfo> GetAllGuildTalentInfoList()
    {
        List<GuildTalentData> configList = LoaderManager.Instance.GetAllConfigData<GuildTalentData>();
        List<GuildTalentInfo> infoList = new List<GuildTalentInfo>();
        foreach (GuildTalentData data in configList)
        {
            GuildTalentInfo info = FindGuildTalentInfoByConfig(data.id);
            if (info != null)
            {
                infoList.Add(info);
            }
        }
        return infoList;
    }

    public void UpdateGuildTalentAttribute(int _configid, GuildTalentAttribute _attr, string _value)
    {
        GuildTalentInfo info = FindGuildTalentInfoByConfig(_configid);
        if (info == null) return;
        switch (_attr)
        {
            case GuildTalentAttribute.level:
                // Only level is applied; other attributes still raise the callback with the info
                // unchanged. A non-numeric value makes int.Parse throw before the callback runs.
                info.level = int.Parse(_value);
                break;
        }
        if (actionGuildTalentAttributeChange != null)
        {
            actionGuildTalentAttributeChange(info, _attr);
        }
    }

    //*******************************************
    //帮派活动列表
    private List<GuildEventItemData> eventList = new List<GuildEventItemData>();
    /// <summary>
    /// 帮派活动的列表
    /// </summary>
    public Action<List<GuildEventItemData>> actionGuildEventChange;

    /// <summary>
    /// 添加的新数据
    /// </summary>
    /// <param name="list"></param>
    public void AddEventList(List<GuildEventItemData> list)
    {
        // Each new item is inserted at index 0, so a batch [a, b, c] ends up as c, b, a, ahead of
        // older items.
        for (int i = 0; i < list.Count; i++)
        {
            eventList.Insert(0, list[i]);
        }
        // Signals a refresh without passing the list; listeners read it through GetEventList.
        if (startRefreshGuildEventList != null)
        {
            startRefreshGuildEventList();
        }
    }




    /// <summary>
    /// 帮派的邀请
    /// </summary>
    /// <param name="e"></param>
    public void GuildInviteAck(GuildInviteAck e)
    {
        // Notice 419 shows the inviter and guild names. Its callback sends a GuildJoinReq with
        // flag 1 for the guild id captured from the ack.
        GameNotice.ShowNotice(419, (obj) =>
        {
            GuildJoinReq m_req = new GuildJoinReq();
            m_req.guildid = e.guild_id;
            m_req.flag = 1;
            NetworkManager.Instance.SendMsgToServer(m_req);
        }, null, null, e.name, e.guild_name.ToString());

    }

    /// <summary>
    /// 清除帮派数据的列表
    /// </summary>
    public void ClearEventListData()
    {
        eventList.Clear();
    }

    /// <summary>
    /// 获取帮派的数据列表
    /// </summary>
    public List<GuildEventItemData> GetEventList()
    {
        // Returns the live list, not a copy.
        return eventList;
    }

    /// <summary>
    /// 有没有帮派活动
    /// </summary>
    public bool HasNewActivity()
    {
        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        TimeNoticeInfo bonfireNotice = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildfire);
        TimeNoticeInfo robberNotice = TimeNoticeManager.Instance.FindTimeNoticeInfo(TimeNoticeActivityType.guildrobber);

        ActivityData bonfireData = LoaderManager.Instance.GetConfigData<ActivityData>(19);
        ActivityData robberData = LoaderManager.Instance.GetConfigData<ActivityData>(20);
        NpcAwardInfo award = NpcManager.Instance.FindNpcAwardInfo(15);
        // A missing award entry for NPC 15 counts as 0 awards.
        int awardtime = award != null ? award.awardCount : 0;
        // True when the bonfire activity is in its time window with fewer bonfire exp runs than
        // config 19 allows, or when the robber activity is in its window with fewer awards than
        // config 20 allows. In both cases GameSetting.GuildActivityIsLook must also be 1.
        return ((bonfireNotice.inTime && MyTeamInfo.Instance.guild_BonfireExpTimes < bonfireData.count) || (robberNotice.inTime && awardtime < robberData.count)) && GameSetting.GuildActivityIsLook == 1;

    }


    /// <summary>
    /// 发送语言给服务器
    /// </summary>
    /// <param name="languageId"></param>
    public void SendGuildLanaguage(int languageId)
    {
        // Sends only the language id; no cached GuildInfo is changed here.
        GuildLanguageReq m_req = new GuildLanguageReq();
        m_req.language = languageId;
        NetworkManager.Instance.SendMsgToServer(m_req);
    }

}
