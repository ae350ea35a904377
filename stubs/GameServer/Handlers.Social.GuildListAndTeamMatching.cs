// The game-server stand-in: the social requests left by Handlers.Social.cs and Handlers.Social.TeamsAndGuildGrowth.cs (guild query and list, talents, history, top list; team matching, stepping away, call back, lead hand-over, team links), formats as src/Req_NetMsg.cs and src/Message*.cs read them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>What the stand-in keeps of a guild beyond Guild and GuildGrowth: its talents, its history and how
    /// long it is pinned to the top of the guild list.</summary>
    internal class GuildExtra
    {
        /// <summary>GuildTalentData id → level.</summary>
        public readonly Dictionary<int, int> talents = new Dictionary<int, int>();
        /// <summary>"eventId|time|param", oldest first.</summary>
        public readonly List<string> history = new List<string>();
        /// <summary>When the pin ends (Unix seconds; 0: never pinned).</summary>
        public long topEnd;
    }

    /// <summary>A player or team looking for members for a task type in a level range.</summary>
    internal class TeamMatch
    {
        /// <summary>The player, or the leader of the team, who asked.</summary>
        public long id;
        public int tasktype;
        public string levelstr = "0";
    }

    internal partial class Handlers
    {
        /// <summary>GameNoticeData ids of the guild history (EnglishNotice.json): founded (founder), joined (name),
        /// left (name), expelled (name, by), level (name, level), talent (name, level), top (name,
        /// minutes) and activity ("activity_guild_start_id", name).</summary>
        private const int EvFounded = 53201, EvJoined = 53202, EvLeft = 53203, EvExpelled = 53204, EvLevel = 53205,
            EvTalent = 53206, EvTop = 53207, EvActivity = 53208;
        private const int HistoryMax = 50;
        /// <summary>TeamStateType: in the team 0, stepped away 1.</summary>
        private const int TeamIn = 0, TeamAway = 1;

        private readonly Dictionary<long, GuildExtra> mGuildExtra = new Dictionary<long, GuildExtra>();
        /// <summary>Team id → the members who stepped away.</summary>
        private readonly Dictionary<long, HashSet<long>> mTeamAway = new Dictionary<long, HashSet<long>>();
        /// <summary>Member id → the leader who called them back / offered them the lead, waiting for the answer.</summary>
        private readonly Dictionary<long, long> mCallBacks = new Dictionary<long, long>();
        private readonly Dictionary<long, long> mLeadOffers = new Dictionary<long, long>();
        /// <summary>Who looks for members, in the order they asked.</summary>
        private readonly List<TeamMatch> mMatching = new List<TeamMatch>();

        partial void RegisterGuildListAndTeamMatching()
        {
            mTable["cGuildQuery"] = GuildQuery;
            mTable["cGuildTalentLevelUp"] = GuildTalentLevelUp;
            mTable["cGuildHistoryQuery"] = GuildHistoryQuery;
            mTable["cGuildTop"] = GuildTop;
            mTable["cTeamMatch"] = TeamMatchReq;
            mTable["cTeamSetStatus"] = TeamSetStatus;
            mTable["cTeamCallBack"] = TeamCallBack;
            mTable["cTeamAgreeCallBack"] = TeamAgreeCallBack;
            mTable["cTeamAcceptLead"] = TeamAcceptLead;
            mTable["cTeamTaskQuery"] = TeamTaskQuery;
            mTable["cTeamInfo"] = TeamInfoQuery;
            mWorld.offline += r => mMatching.RemoveAll(m => m.id == r.id);

            // The guild's history records what the guild requests of Handlers.Social*.cs did.
            Wrap("cGuildCreate", (s, f, run) =>
            {
                bool had = GuildOf(s.role) != null;
                run();
                Guild g = GuildOf(s.role);
                if (!had && g != null)
                    AddHistory(g, EvFounded, s.role.name);
            });
            Wrap("cGuildConfirmJoin", (s, f, run) =>
            {
                Guild g = GuildOf(s.role);
                Role r = mWorld.FindRole(long.Parse(f[0]));
                bool had = r != null && GuildOf(r) == g;
                run();
                if (r != null && !had && GuildOf(r) == g)
                    AddHistory(g, EvJoined, r.name);
            });
            Wrap("cGuildLeave", (s, f, run) =>
            {
                Guild g = GuildOf(s.role);
                Role r = mWorld.FindRole(long.Parse(f[0]));
                run();
                if (g != null && r != null && !g.members.ContainsKey(r.id))
                {
                    if (r == s.role)
                        AddHistory(g, EvLeft, r.name);
                    else
                        AddHistory(g, EvExpelled, r.name + "," + s.role.name);
                }
            });
            Wrap("cGuildLevelUpdate", (s, f, run) =>
            {
                Guild g = GuildOf(s.role);
                int level = g == null ? 0 : GrowthOf(g).level;
                run();
                if (g != null && GrowthOf(g).level != level)
                    AddHistory(g, EvLevel, s.role.name + "," + GrowthOf(g).level);
            });
            Wrap("cGuildActivities", (s, f, run) =>
            {
                run();
                Guild g = GuildOf(s.role);
                if (g != null)
                    AddHistory(g, EvActivity, "activity_guild_start_" + int.Parse(f[0]) + "," + s.role.name);
            });
        }

        /// <summary>Replaces the handler of _tag by _wrap, which gets the request and the old handler to run.</summary>
        private void Wrap(string _tag, Action<Session, string[], Action> _wrap)
        {
            Action<Session, string[]> old = mTable[_tag];
            mTable[_tag] = (s, f) => _wrap(s, f, () => old(s, f));
        }

        // ---------------- guild ----------------

        private GuildExtra ExtraOf(Guild _g)
        {
            GuildExtra e;
            if (!mGuildExtra.TryGetValue(_g.id, out e))
            {
                e = new GuildExtra();
                mGuildExtra.Add(_g.id, e);
            }
            return e;
        }

        /// <summary>When the guild's pin to the top of the list ends (GuildLine's leftTopTime field).</summary>
        private long TopEnd(Guild _g)
        {
            return ExtraOf(_g).topEnd;
        }

        private void AddHistory(Guild _g, int _eventId, string _param)
        {
            List<string> history = ExtraOf(_g).history;
            history.Add(_eventId + "|" + Now() + "|" + _param);
            if (history.Count > HistoryMax)
                history.RemoveAt(0);
        }

        /// <summary>sGuildTalent "configid,level;…" of the guild's learned talents ("0" for none).</summary>
        private string TalentLine(Guild _g)
        {
            Dictionary<int, int> t = ExtraOf(_g).talents;
            return "sGuildTalent " + (t.Count == 0 ? "0" : string.Join(";", t.Select(p => p.Key + "," + p.Value)));
        }

        /// <summary>cGuildQuery guildid: 0 → sGuildList, every guild as GuildInfo(string) reads it
        /// ("id,rank,name,level,prestige,members,mastername,0,topEnd,language,country,masterid,icon;…", "0" for
        /// none); a guild's id → its sGuild, and for the player's own guild its talents (sGuildTalent).</summary>
        private void GuildQuery(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            long id = long.Parse(_f[0]);
            if (id == 0)
            {
                _session.Send(GuildListLine(mGuilds.Values));
                return;
            }
            Guild guild;
            if (!mGuilds.TryGetValue(id, out guild))
                throw new RequestException("no guild " + id);
            _session.Send(GuildLine(guild));
            if (GuildOf(me) == guild)
                _session.Send(TalentLine(guild));
        }

        /// <summary>sGuildList of the guilds as GuildInfo(string) reads them ("id,rank,name,level,prestige,members,mastername,
        /// 0,topEnd,language,country,masterid,icon;…", "0" for none).</summary>
        private string GuildListLine(IEnumerable<Guild> _guilds)
        {
            List<string> list = _guilds.Select(g => g.id + ",0," + g.name + "," + GrowthOf(g).level + ",0,"
                + g.members.Count + "," + g.masterName + ",0," + TopEnd(g) + "," + g.language + "," + g.country + "," + g.master + "," + g.icon).ToList();
            return "sGuildList " + (list.Count == 0 ? "0" : string.Join(";", list));
        }

        /// <summary>cGuildTalentLevelUp configid → a member raises the guild's GuildTalentData configid a level,
        /// below the level its levelStr allows at the guild's level ("cap at level 1,cap at level 2,…"), paying
        /// GuildTalentLevelData (new level).contribution of their guild_contribution; the members get
        /// sGuildTalentAttr configid level newlevel.</summary>
        private void GuildTalentLevelUp(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedGuild(me);
            int configid = int.Parse(_f[0]);
            JsonElement? talent = mWorld.config.Row("GuildTalentTable", configid);
            if (!talent.HasValue)
                throw new RequestException("no guild talent " + configid);
            GuildExtra extra = ExtraOf(guild);
            int level;
            extra.talents.TryGetValue(configid, out level);
            string[] caps = Config.Str(talent.Value, "levelStr").Split(',');
            int guildLevel = GrowthOf(guild).level;
            int cap = guildLevel >= 1 && guildLevel <= caps.Length ? int.Parse(caps[guildLevel - 1].Trim()) : 0;
            if (level >= cap)
                throw new RequestException("talent " + configid + " is at its cap " + cap);
            JsonElement? cost = mWorld.config.Row("GuildTalentLevelTable", level + 1);
            if (!cost.HasValue)
                throw new RequestException("no talent level " + (level + 1));
            int contribution = Config.Int(cost.Value, "contribution");
            long have = AttrOf(me, "guild_contribution");
            if (have < contribution)
                throw new RequestException("guild contribution " + have + " below " + contribution);
            SetAttr(_session, me, "guild_contribution", have - contribution);
            extra.talents[configid] = level + 1;
            ToMembers(guild, "sGuildTalentAttr " + configid + " level " + (level + 1));
            AddHistory(guild, EvTalent, me.name + "," + (level + 1));
        }

        /// <summary>cGuildHistoryQuery → sGuildHistory of the player's guild, oldest first ("0" for none).</summary>
        private void GuildHistoryQuery(Session _session, string[] _f)
        {
            Guild guild = NeedGuild(NeedRole(_session));
            List<string> history = ExtraOf(guild).history;
            _session.Send("sGuildHistory " + (history.Count == 0 ? "0" : string.Join(";", history)));
        }

        /// <summary>cGuildTop → a member pins the guild to the top of the guild list for GameParamData.duration
        /// seconds more (from now, or from the end of the pin still running), paying GameParamData.needGold of
        /// money; the members get sGuildAttr topDuration with the end time.</summary>
        private void GuildTop(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedGuild(me);
            int duration = SocialParam("duration");
            if (duration <= 0)
                throw new RequestException("no pin duration");
            if (!Pay(_session, me, CostMoney, SocialParam("needGold")))
                throw new RequestException("too little money to pin the guild");
            GuildExtra extra = ExtraOf(guild);
            extra.topEnd = Math.Max(extra.topEnd, Now()) + duration;
            ToMembers(guild, "sGuildAttr topDuration " + extra.topEnd);
            AddHistory(guild, EvTop, me.name + "," + duration / 60);
        }

        // ---------------- team ----------------

        private HashSet<long> AwayOf(Team _t)
        {
            HashSet<long> away;
            if (!mTeamAway.TryGetValue(_t.id, out away))
            {
                away = new HashSet<long>();
                mTeamAway.Add(_t.id, away);
            }
            away.RemoveWhere(id => !_t.members.Contains(id));
            return away;
        }

        /// <summary>sTeamInfo's leavelist: the members who stepped away, "id,id" ("0" for none).</summary>
        private string TeamLeaveList(Team _t)
        {
            HashSet<long> away = AwayOf(_t);
            return away.Count == 0 ? "0" : string.Join(",", away);
        }

        /// <summary>Each member's own place and state (sUserAttr _teampos, 1 = leader, and _teamstate), and to the players
        /// on its map (World.Reenter).</summary>
        private void SendTeamPositions(Team _t)
        {
            HashSet<long> away = AwayOf(_t);
            for (int i = 0; i < _t.members.Count; i++)
            {
                Session s = mWorld.SessionOf(mWorld.FindRole(_t.members[i]));
                if (s == null)
                    continue;
                Attr(s, "_teampos", i + 1);
                Attr(s, "_teamstate", away.Contains(_t.members[i]) ? TeamAway : TeamIn);
                mWorld.Reenter(s.role);
            }
        }

        private Team NeedTeam(Role _me)
        {
            Team t = TeamOf(_me);
            if (t == null)
                throw new RequestException("no team");
            return t;
        }

        /// <summary>"low,high" (either order) or "0" for any level: whether _level lies in it.</summary>
        private static bool InLevels(string _levelstr, int _level)
        {
            int[] l = _levelstr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            if (l.Length < 2)
                return true;
            return _level >= Math.Min(l[0], l[1]) && _level <= Math.Max(l[0], l[1]);
        }

        private void SetMatching(Role _r, int _match)
        {
            Team t = TeamOf(_r);
            foreach (long id in t == null ? new List<long> { _r.id } : t.members)
                SendTo(mWorld.FindRole(id), "sTeamMatch " + _match);
        }

        /// <summary>cTeamMatch tasktype match levelstr: 1 — the player without a team, or the leader of a team with
        /// room, looks for members for the task type within the level range (sTeamMatch 1 to them); 0 — stops
        /// (sTeamMatch 0). Whenever two who look for the same task type fit each other's level range they are put
        /// together: a player joins the team, two players form one led by who asked first. Who is then in a full
        /// team, or joined one, stops looking.</summary>
        private void TeamMatchReq(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            int tasktype = int.Parse(_f[0]);
            int match = int.Parse(_f[1]);
            string levelstr = _f.Length > 2 && _f[2].Length > 0 ? _f[2] : "0";
            Team mine = TeamOf(me);
            if (mine != null && mine.members[0] != me.id)
                throw new RequestException("only the leader matches");
            mMatching.RemoveAll(m => m.id == me.id);
            if (match == 0)
            {
                SetMatching(me, 0);
                return;
            }
            if (match != 1)
                throw new RequestException("match " + match);
            if (mine != null && mine.members.Count >= MaxTeam)
                throw new RequestException("the team is full");
            TeamMatch mm = new TeamMatch { id = me.id, tasktype = tasktype, levelstr = levelstr };
            mMatching.Add(mm);
            SetMatching(me, 1);
            PairMatches();
        }

        private void PairMatches()
        {
            for (bool paired = true; paired;)
            {
                paired = false;
                for (int i = 0; i < mMatching.Count && !paired; i++)
                {
                    for (int j = i + 1; j < mMatching.Count && !paired; j++)
                    {
                        TeamMatch a = mMatching[i], b = mMatching[j];
                        Role ra = mWorld.FindRole(a.id), rb = mWorld.FindRole(b.id);
                        Team ta = TeamOf(ra), tb = TeamOf(rb);
                        if (a.tasktype != b.tasktype || (ta != null && tb != null))
                            continue;
                        // The one with a team (or who asked first) takes the other in.
                        TeamMatch host = tb != null ? b : a, guest = host == a ? b : a;
                        Role rh = host == a ? ra : rb, rg = host == a ? rb : ra;
                        if (!InLevels(host.levelstr, rg.level) || (TeamOf(rh) == null && !InLevels(guest.levelstr, rh.level)))
                            continue;
                        Team team = TeamOf(rh);
                        if (team == null)
                        {
                            team = new Team();
                            team.id = mNextTeamId++;
                            team.tasktype = host.tasktype;
                            team.levelstr = host.levelstr;
                            team.members.Add(rh.id);
                            mTeams.Add(team.id, team);
                            SendTo(rh, "sTeamCreate " + team.id);
                        }
                        mMatching.Remove(guest);
                        SendTo(rg, "sTeamMatch 0");
                        JoinTeam(team, rg);
                        if (team.members.Count >= MaxTeam)
                        {
                            mMatching.Remove(host);
                            SetMatching(rh, 0);
                        }
                        paired = true;
                    }
                }
            }
        }

        /// <summary>cTeamSetStatus playerid leave: a member other than the leader steps away from the team (1) or
        /// back into it (0), which also answers a call back; everyone gets the team (sTeamInfo leavelist).</summary>
        private void TeamSetStatus(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Team team = NeedTeam(me);
            long id = long.Parse(_f[0]);
            int leave = int.Parse(_f[1]);
            if (id != me.id)
                throw new RequestException("only the member sets their own state");
            if (team.members[0] == me.id)
                throw new RequestException("the leader does not step away");
            if (leave == TeamAway)
                AwayOf(team).Add(me.id);
            else if (leave == TeamIn)
                AwayOf(team).Remove(me.id);
            else
                throw new RequestException("team state " + leave);
            mCallBacks.Remove(me.id);
            SendTeamInfo(team);
        }

        /// <summary>cTeamCallBack playerid → the leader calls a member who stepped away back: sTeamCallBack
        /// leaderid name to them, who answers with cTeamSetStatus (back) or cTeamAgreeCallBack (stays away).</summary>
        private void TeamCallBack(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Team team = NeedTeam(me);
            long id = long.Parse(_f[0]);
            if (team.members[0] != me.id)
                throw new RequestException("not the leader");
            if (!AwayOf(team).Contains(id))
                throw new RequestException(id + " has not stepped away");
            mCallBacks[id] = me.id;
            SendTo(mWorld.FindRole(id), "sTeamCallBack " + me.id + " " + me.name);
        }

        /// <summary>cTeamAgreeCallBack → the member called back stays away: the call ends.</summary>
        private void TeamAgreeCallBack(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            if (!mCallBacks.Remove(me.id))
                throw new RequestException("no call back");
        }

        /// <summary>The lead offered by cTeamChargeLead: the member gets sTeamChargeLead leaderid name.</summary>
        private void OfferLead(Role _leader, long _id)
        {
            mLeadOffers[_id] = _leader.id;
            SendTo(mWorld.FindRole(_id), "sTeamChargeLead " + _leader.id + " " + _leader.name);
        }

        /// <summary>cTeamAcceptLead playerid accept → the member answers playerid's offer of the lead: accepted
        /// (1) while playerid still leads their team, the member takes the lead (first place) and everyone gets the
        /// team; declined (0), the offer ends.</summary>
        private void TeamAcceptLead(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            long leader = long.Parse(_f[0]);
            long offered;
            if (!mLeadOffers.TryGetValue(me.id, out offered) || offered != leader)
                throw new RequestException("no lead offered by " + leader);
            mLeadOffers.Remove(me.id);
            if (int.Parse(_f[1]) != 1)
                return;
            Team team = NeedTeam(me);
            if (team.members[0] != leader)
                throw new RequestException(leader + " no longer leads");
            team.members.Remove(me.id);
            team.members.Insert(0, me.id);
            AwayOf(team).Remove(me.id);
            mMatching.RemoveAll(m => m.id == leader);
            SendTeamInfo(team);
        }

        /// <summary>cTeamTaskQuery teamid teamTarget (a team link in chat) → sTeamTaskQuery teamid tasktype levelstr
        /// players curturn teamTarget (spaces as U+3000, "0" for none).</summary>
        private void TeamTaskQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            Team team;
            if (!mTeams.TryGetValue(long.Parse(_f[0]), out team))
                throw new RequestException("no team " + _f[0]);
            string target = string.Join("\u3000", _f, 1, _f.Length - 1).Trim('\u3000');
            _session.Send("sTeamTaskQuery " + team.id + " " + team.tasktype + " " + team.levelstr + " " + TeamPlayers(team)
                + " 0 " + (target.Length == 0 ? "0" : target));
        }

        /// <summary>sTeamInfo's players: "id_name_partnerid_career_level_state;…" in position order.</summary>
        private string TeamPlayers(Team _t)
        {
            HashSet<long> away = AwayOf(_t);
            return string.Join(";", _t.members.Select(mWorld.FindRole).Select(r => r.id + "_" + r.name + "_" + r.partnerid
                + "_" + r.career + "_" + r.level + "_" + (away.Contains(r.id) ? TeamAway : TeamIn)));
        }

        /// <summary>cTeamInfo → sTeamInfo of the player's team, to its members.</summary>
        private void TeamInfoQuery(Session _session, string[] _f)
        {
            SendTeamInfo(NeedTeam(NeedRole(_session)));
        }
    }
}
