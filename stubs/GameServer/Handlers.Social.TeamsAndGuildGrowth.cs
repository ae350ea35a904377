// The game-server stand-in: the social requests left by Handlers.Social.cs (guild level and donation, the gold gift mail, team invitations and join requests, timed guild activities, FaceBook answered as not signed in), formats as src/Req_NetMsg.cs and src/Message*.cs read them.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>What a guild has grown to: its level (GuildLevelTable row) and its funds.</summary>
    internal class GuildGrowth
    {
        public int level = 1;
        public long founds;
        /// <summary>TimeNoticeActivityType → how often it ran and when the running one ends (0: not running).</summary>
        public readonly Dictionary<int, int> activityCount = new Dictionary<int, int>();
        public readonly Dictionary<int, long> activityEnd = new Dictionary<int, long>();
    }

    /// <summary>A team: its members in position order (the first leads), the task type and level range it formed for.</summary>
    internal class Team
    {
        public long id;
        public int tasktype;
        public string levelstr = "0";
        public readonly List<long> members = new List<long>();
        /// <summary>Who asked the leader to join and waits for the answer.</summary>
        public readonly List<long> applied = new List<long>();
    }

    internal partial class Handlers
    {
        /// <summary>The MailTable row of the gift each member gets when the guild levels up (param: the new level;
        /// the gold comes from the row).</summary>
        private const int MailGuildLevelUp = 2;
        /// <summary>ShopCostType values.</summary>
        private const int CostGold = 0, CostMoney = 1, CostMallMoney = 2;

        /// <summary>Guild id → its growth.</summary>
        private readonly Dictionary<long, GuildGrowth> mGrowth = new Dictionary<long, GuildGrowth>();

        /// <summary>Team id → team.</summary>
        private readonly Dictionary<long, Team> mTeams = new Dictionary<long, Team>();
        private long mNextTeamId = 1;

        partial void RegisterTeamsAndGuildGrowth()
        {
            mTable["cTeamInvite"] = TeamInvite;
            mTable["cTeamInviteJoin"] = TeamInviteJoin;
            mTable["cTeamApply"] = TeamApply;
            mTable["cTeamApplyJoin"] = TeamApplyJoin;
            mTable["cTeamChargeLead"] = TeamChargeLead;
            // A member whose connection ends leaves the team.
            mWorld.offline += r =>
            {
                Team t = TeamOf(r);
                if (t != null)
                    LeaveTeam(t, r.id);
            };
            // The guild and team a player is seen with on the map (sPlayerEnter).
            mWorld.guildTeam = r =>
            {
                Guild g = GuildOf(r);
                Team t = TeamOf(r);
                return (g == null ? "0 0 0" : g.id + " " + g.name + " " + g.members[r.id]) + " " + (t == null ? "0 0 0"
                    : t.id + " " + (t.members.IndexOf(r.id) + 1) + " " + (AwayOf(t).Contains(r.id) ? TeamAway : TeamIn));
            };
            mTable["cGuildContribution"] = GuildContribution;
            mTable["cGuildLevelUpdate"] = GuildLevelUpdate;
            mTable["cGuildActivities"] = GuildActivities;
            mTable["cFBLikeQuery"] = FBLikeQuery;
            mTable["cFBInviteQuery"] = FBInviteQuery;
            mTable["cFBPreciousQuery"] = FBPreciousQuery;
            mTable["cFBFriendsQuery"] = FBNotSignedIn;
            mTable["cFBLikeAward"] = FBNotSignedIn;
            mTable["cFBInviteAward"] = FBNotSignedIn;
            mTable["cFBInvitedBy"] = FBNotSignedIn;
            mTable["cFBPreciousAward"] = FBNotSignedIn;
            mTable["cFBPreciousHelp"] = FBNotSignedIn;
        }

        private GuildGrowth GrowthOf(Guild _g)
        {
            GuildGrowth g;
            if (!mGrowth.TryGetValue(_g.id, out g))
            {
                g = new GuildGrowth();
                mGrowth.Add(_g.id, g);
            }
            return g;
        }

        private Guild NeedGuild(Role _me)
        {
            Guild guild = GuildOf(_me);
            if (guild == null)
                throw new RequestException("not in a guild");
            return guild;
        }

        /// <summary>cGuildContribution typeid → pays GuildDonationData typeid's gold (once a day: only while
        /// guild_donation_count is 0) or money; the guild's funds grow by its founds (sGuildAttr founds to the members),
        /// the donor's guild_contribution by its contribution and guild_donation_count by one.</summary>
        private void GuildContribution(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedGuild(me);
            int typeid = int.Parse(_f[0]);
            JsonElement? row = mWorld.config.Row("GuildDonationTable", typeid);
            if (!row.HasValue)
                throw new RequestException("no donation " + typeid);
            int needGold = Config.Int(row.Value, "needGold");
            if (needGold > 0 && AttrOf(me, "guild_donation_count") > 0)
                throw new RequestException("gold already donated");
            bool paid = needGold > 0 ? Pay(_session, me, CostGold, needGold)
                : Pay(_session, me, CostMoney, Config.Int(row.Value, "needMoney"));
            if (!paid)
                throw new RequestException("too little to donate " + typeid);
            SetAttr(_session, me, "guild_contribution", AttrOf(me, "guild_contribution") + Config.Int(row.Value, "contribution"));
            SetAttr(_session, me, "guild_donation_count", AttrOf(me, "guild_donation_count") + 1);
            GuildGrowth growth = GrowthOf(guild);
            growth.founds += Config.Int(row.Value, "founds");
            ToMembers(guild, "sGuildAttr founds " + growth.founds);
        }

        /// <summary>cGuildLevelUpdate → the head or subhead raises the guild a level when the next GuildLevelData row
        /// exists, the funds cover the current row's needFounds (taken) and the player pays its costFounds in mall
        /// money (as GuildLevelUpWindow checks). The members get sGuildAttr founds and level, sGuildLevelUpdate and
        /// the level-up gift mail.</summary>
        private void GuildLevelUpdate(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedGuild(me);
            if (guild.members[me.id] > 2)
                throw new RequestException("not the head of the guild");
            GuildGrowth growth = GrowthOf(guild);
            JsonElement? now = mWorld.config.Row("GuildLevelTable", growth.level);
            if (!now.HasValue || !mWorld.config.Row("GuildLevelTable", growth.level + 1).HasValue)
                throw new RequestException("guild level " + growth.level + " is the top");
            int needFounds = Config.Int(now.Value, "needFounds");
            if (growth.founds < needFounds)
                throw new RequestException("guild funds " + growth.founds + " below " + needFounds);
            if (!Pay(_session, me, CostMallMoney, Config.Int(now.Value, "costFounds")))
                throw new RequestException("too little mall money to level the guild");
            growth.founds -= needFounds;
            growth.level++;
            ToMembers(guild, "sGuildAttr founds " + growth.founds);
            ToMembers(guild, "sGuildAttr level " + growth.level);
            ToMembers(guild, "sGuildLevelUpdate " + guild.id);
            foreach (long id in guild.members.Keys)
            {
                Role r = mWorld.FindRole(id);
                if (r != null)
                    SendGiftMail(r, MailGuildLevelUp, growth.level.ToString());
            }
        }

        /// <summary>TimeNoticeActivityType values (the guild activity ids are these values).</summary>
        private const int ActivityGuildFire = 1, ActivityGuildRobber = 2;
        /// <summary>How long a guild activity runs once started.</summary>
        private const int GuildActivitySeconds = 1800;

        /// <summary>cGuildActivities id → the head or subhead starts the guild's activity id (bonfire 1, robbers 2)
        /// when it is not running: every member gets sTimeNotice id count 1 endtime (one who logs in while it runs, at
        /// login: SendRunningActivities); when its time is up they get sTimeNotice id count 0 endtime.</summary>
        private void GuildActivities(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedGuild(me);
            int type = int.Parse(_f[0]);
            if (type != ActivityGuildFire && type != ActivityGuildRobber)
                throw new RequestException("no guild activity " + type);
            if (guild.members[me.id] > 2)
                throw new RequestException("not the head of the guild");
            GuildGrowth growth = GrowthOf(guild);
            long end;
            if (growth.activityEnd.TryGetValue(type, out end) && end > Now())
                throw new RequestException("guild activity " + type + " is running");
            int count;
            growth.activityCount.TryGetValue(type, out count);
            growth.activityCount[type] = ++count;
            end = Now() + GuildActivitySeconds;
            growth.activityEnd[type] = end;
            ToMembers(guild, "sTimeNotice " + type + " " + count + " 1 " + end);
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer(_ =>
            {
                lock (mWorld)
                {
                    long now;
                    if (growth.activityEnd.TryGetValue(type, out now) && now == end && mGuilds.ContainsKey(guild.id))
                        ToMembers(guild, "sTimeNotice " + type + " " + count + " 0 " + end);
                }
                timer.Dispose();
            }, null, GuildActivitySeconds * 1000L, System.Threading.Timeout.Infinite);
        }

        /// <summary>At login: the guild's activities still running, as their start told the members then online.</summary>
        private void SendRunningActivities(Session _session, Guild _g)
        {
            GuildGrowth growth = GrowthOf(_g);
            foreach (KeyValuePair<int, long> a in growth.activityEnd)
                if (a.Value > Now())
                    _session.Send("sTimeNotice " + a.Key + " " + growth.activityCount[a.Key] + " 1 " + a.Value);
        }

        /// <summary>A mail carrying the gold of its MailTable row (the "gold" field), sent as SendMail sends.</summary>
        private void SendGiftMail(Role _to, int _mailid, string _param)
        {
            JsonElement? row = mWorld.config.Row("MailTable", _mailid);
            Mail m = new Mail();
            m.id = mNextMailId++;
            m.mailid = _mailid;
            m.param = string.IsNullOrEmpty(_param) ? "0" : _param;
            m.gold = row.HasValue ? Config.Int(row.Value, "gold") : 0;
            m.sendTime = Now();
            m.expiry = m.sendTime + MailLifeDays * 86400L;
            SocialOf(_to).mails.Add(m);
            SendTo(_to, MailLine(m));
            SendTo(_to, "sMailNew");
        }

        // ---------------- team ----------------

        private Team TeamOf(Role _role)
        {
            foreach (Team t in mTeams.Values)
                if (t.members.Contains(_role.id))
                    return t;
            return null;
        }

        private Role NeedOnline(long _id)
        {
            Role r = mWorld.FindRole(_id);
            if (r == null || mWorld.SessionOf(r) == null)
                throw new RequestException(_id + " is offline");
            return r;
        }

        /// <summary>sTeamInfo teamid tasktype levelstr players leavelist partners applycount; players
        /// "id_name_partnerid_career_level_state;…" in position order (state 0: in the team).</summary>
        private void SendTeamInfo(Team _t)
        {
            List<string> players = new List<string>();
            foreach (long id in _t.members)
            {
                Role r = mWorld.FindRole(id);
                players.Add(r.id + "_" + r.name + "_" + r.partnerid + "_" + r.career + "_" + r.level + "_0");
            }
            string line = "sTeamInfo " + _t.id + " " + _t.tasktype + " " + _t.levelstr + " " + string.Join(";", players)
                + " " + TeamLeaveList(_t) + " 0 " + _t.applied.Count;   // who stepped away: Handlers.Social.GuildListAndTeamMatching.cs
            foreach (long id in _t.members)
                SendTo(mWorld.FindRole(id), line);
            SendTeamPositions(_t);
        }

        /// <summary>Puts the role in the team (at most MaxTeam members): it and each member become each other's recent
        /// teammates, sTeamJoin to it, sTeamInfo to all.</summary>
        private void JoinTeam(Team _t, Role _r)
        {
            if (TeamOf(_r) != null)
                throw new RequestException(_r.id + " is already in a team");
            if (_t.members.Count >= MaxTeam)
                throw new RequestException("team " + _t.id + " is full");
            foreach (long id in _t.members)
                MeetRecent(_r, mWorld.FindRole(id), FlTeammate);
            _t.members.Add(_r.id);
            SendTo(_r, "sTeamJoin " + _t.id);
            SendTeamInfo(_t);
        }

        /// <summary>Takes the member out (sUserAttr _team 0 to it, its map sees it without); the next member leads; an
        /// empty team ends.</summary>
        private void LeaveTeam(Team _t, long _id)
        {
            _t.members.Remove(_id);
            mWorld.Reenter(mWorld.FindRole(_id));
            Session s = mWorld.SessionOf(mWorld.FindRole(_id));
            if (s != null)
                Attr(s, "_team", 0);
            if (_t.members.Count == 0)
                mTeams.Remove(_t.id);
            else
                SendTeamInfo(_t);
        }

        /// <summary>MultiTeamManager.maxTeamNum.</summary>
        private const int MaxTeam = 5;

        /// <summary>cTeamInvite id tasktype levelstr teamTarget → the player, who leads a team or has none, invites
        /// another player without a team: sTeamInvite inviterid name tasktype levelstr teamTarget.</summary>
        private void TeamInvite(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Role other = NeedOnline(long.Parse(_f[0]));
            Team mine = TeamOf(me);
            if (other == me || TeamOf(other) != null)
                throw new RequestException("can not invite " + other.id);
            if (mine != null && mine.members[0] != me.id)
                throw new RequestException("only the leader invites");
            string levelstr = _f.Length > 2 && _f[2].Length > 0 ? _f[2] : "0";
            string target = _f.Length > 3 ? string.Join("\u3000", _f, 3, _f.Length - 3).Trim('\u3000') : "";
            mInvites[other.id] = me.id;
            SendTo(other, "sTeamInvite " + me.id + " " + me.name + " " + (_f.Length > 1 ? _f[1] : "0") + " " + levelstr
                + " " + (target.Length == 0 ? "0" : target));
        }

        /// <summary>Invited role id → the inviter whose invitation waits.</summary>
        private readonly Dictionary<long, long> mInvites = new Dictionary<long, long>();

        /// <summary>cTeamInviteJoin playerid tasktype levelstr state → the answer to playerid's invitation: accepted
        /// (1), the invitee joins the inviter's team, made for the task type and levels when the inviter had none
        /// (sTeamCreate to the inviter); declined (0), the invitation ends.</summary>
        private void TeamInviteJoin(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            long inviterId = long.Parse(_f[0]);
            long waiting;
            if (!mInvites.TryGetValue(me.id, out waiting) || waiting != inviterId)
                throw new RequestException("no invitation from " + inviterId);
            mInvites.Remove(me.id);
            Role inviter = mWorld.FindRole(inviterId);
            Team team = TeamOf(inviter);
            if (int.Parse(_f[3]) != 1)
                return;
            NeedOnline(inviterId);
            if (team == null)
            {
                team = new Team();
                team.id = mNextTeamId++;
                int.TryParse(_f[1], out team.tasktype);
                team.levelstr = _f[2].Length > 0 ? _f[2] : "0";
                team.members.Add(inviter.id);
                mTeams.Add(team.id, team);
                SendTo(inviter, "sTeamCreate " + team.id);
            }
            else if (team.members[0] != inviter.id)
                throw new RequestException(inviterId + " no longer leads");
            JoinTeam(team, me);
        }

        /// <summary>cTeamApply teamid → a player without a team asks; the leader gets sTeamApply id name level.</summary>
        private void TeamApply(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Team team;
            if (!mTeams.TryGetValue(long.Parse(_f[0]), out team))
                throw new RequestException("no team " + _f[0]);
            if (TeamOf(me) != null)
                throw new RequestException("already in a team");
            if (!team.applied.Contains(me.id))
                team.applied.Add(me.id);
            SendTo(mWorld.FindRole(team.members[0]), "sTeamApply " + me.id + " " + me.name + " " + me.level);
        }

        /// <summary>cTeamApplyJoin playerid state → the leader's answer to playerid's request: 1 lets them in.</summary>
        private void TeamApplyJoin(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Team team = TeamOf(me);
            long id = long.Parse(_f[0]);
            if (team == null || team.members[0] != me.id || !team.applied.Remove(id))
                throw new RequestException("no request from " + id);
            if (int.Parse(_f[1]) == 1)
                JoinTeam(team, NeedOnline(id));
        }

        /// <summary>cTeamChargeLead id → the leader offers the lead to a member, or with 0 disbands the team.</summary>
        private void TeamChargeLead(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Team team = TeamOf(me);
            long id = long.Parse(_f[0]);
            if (team == null || team.members[0] != me.id)
                throw new RequestException("not the leader");
            if (id == 0)
            {
                foreach (long m in team.members.ToArray())
                    LeaveTeam(team, m);
                return;
            }
            if (id == me.id || !team.members.Contains(id))
                throw new RequestException(id + " is not another member");
            OfferLead(me, id);   // the member answers with cTeamAcceptLead (Handlers.Social.GuildListAndTeamMatching.cs)
        }

        // ---------------- FaceBook (stand-in: no FaceBook sign-in here) ----------------
        // The stand-in reaches no FaceBook service, so it can check no token and no binding: every player counts as
        // not signed in. Queries answer what such a player has (no likes read, no invites, no box, nothing taken);
        // everything that needs FaceBook is refused.

        /// <summary>cFBLikeQuery token → sFBLikeQuery "0" (no like award taken) and sFBLikeCount 0 (the page's likes
        /// are not read without a sign-in).</summary>
        private void FBLikeQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            _session.Send("sFBLikeQuery 0");
            _session.Send("sFBLikeCount 0");
        }

        /// <summary>cFBInviteQuery isBinding → sFBInviteQuery 0 "0": nobody invited, nothing taken.</summary>
        private void FBInviteQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            _session.Send("sFBInviteQuery 0 0");
        }

        /// <summary>cFBPreciousQuery isBinding token → sFBPrecious 0 0 0: no treasure box without a sign-in.</summary>
        private void FBPreciousQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            _session.Send("sFBPrecious 0 0 0");
        }

        /// <summary>The requests that need FaceBook (friends, awards, help, who invited the player): refused.</summary>
        private void FBNotSignedIn(Session _session, string[] _f)
        {
            NeedRole(_session);
            throw new RequestException("not signed in to FaceBook");
        }
    }
}
