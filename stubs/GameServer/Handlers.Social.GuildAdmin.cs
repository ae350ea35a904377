// The game-server stand-in: the social requests left by Handlers.Social*.cs (guild search and fast join, the applicants
// cleared or all taken in, auto join, appointments, combining, icon, language, country and name; the member list of the
// player's own guild; the guild board; the leader's step away answered), formats as src/Req_NetMsg.cs and src/Message*.cs
// read them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>GameNoticeData "The leader can not step away from the team."</summary>
        private const int NoticeLeaderStays = 53301;
        private const int IdentityHead = 1, IdentitySubhead = 2, IdentityMaster = 3;
        /// <summary>RankWindowType: the guild board.</summary>
        private const int RankGuild = 3;

        partial void RegisterGuildAdmin()
        {
            mTable["cGuildSearch"] = GuildSearch;
            mTable["cGuildFastJoin"] = GuildFastJoin;
            mTable["cGuildClearApply"] = GuildClearApply;
            mTable["cGuildSetAutoJoin"] = GuildSetAutoJoin;
            mTable["cGuildIdentitySet"] = GuildIdentitySet;
            mTable["cGuildCombine"] = GuildCombine;
            mTable["cSetGuildIcon"] = SetGuildIcon;
            mTable["cGuildLanguage"] = GuildLanguage;
            mTable["cChooseGuildCountry"] = ChooseGuildCountry;
            mTable["cChangeGuildName"] = ChangeGuildName;

            // The player's own guild comes with its members; a change of members sends them again to every member.
            Wrap("cGuildQuery", (s, f, run) =>
            {
                run();
                Guild g = GuildOf(NeedRole(s));
                if (g != null && long.Parse(f[0]) == g.id)
                    SendMembers(g, s);
            });
            foreach (string tag in new[] { "cGuildConfirmJoin", "cGuildLeave" })
                Wrap(tag, (s, f, run) =>
                {
                    Guild g = GuildOf(NeedRole(s));
                    run();
                    if (g != null && mGuilds.ContainsKey(g.id))
                        SendMembers(g, null);
                });
            // A guild that takes applicants in at once admits who applies.
            Wrap("cGuildJoin", (s, f, run) =>
            {
                run();
                Guild g;
                if (mGuilds.TryGetValue(long.Parse(f[0]), out g) && g.autoJoin == 1 && g.applicants.Contains(s.role.id))
                    Admit(g, s.role.id);
            });
            Wrap("cTeamSetStatus", (s, f, run) =>
            {
                Team t = TeamOf(NeedRole(s));
                if (t != null && t.members[0] == s.role.id && int.Parse(f[1]) == TeamAway)
                    s.Send("sText " + NoticeLeaderStays);
                else
                    run();
            });
            Wrap("cRank", (s, f, run) =>
            {
                if (int.Parse(f[0]) == RankGuild)
                    GuildRank(s, int.Parse(f[1]));
                else
                    run();
            });
        }

        private Guild NeedHead(Role _me)
        {
            Guild guild = GuildOf(_me);
            if (guild == null || guild.members[_me.id] != IdentityHead)
                throw new RequestException("not the head of a guild");
            return guild;
        }

        /// <summary>The guild's members (sGuildMemberClear, sGuildMember "id,name,level,career,partnerid,identity,
        /// contribution,offtime,teamid,country;…", sGuildMemberEnd) and who of them is online (sGuildOnlineList), to one
        /// session or (null) to every member online.</summary>
        private void SendMembers(Guild _g, Session _to)
        {
            List<Role> members = _g.members.Keys.Select(mWorld.FindRole).Where(r => r != null).ToList();
            string list = string.Join(";", members.Select(r =>
            {
                Team t = TeamOf(r);
                return r.id + "," + r.name + "," + r.level + "," + r.career + "," + r.partnerid + "," + _g.members[r.id] + ","
                    + AttrOf(r, "guild_contribution") + "," + (mWorld.SessionOf(r) != null ? 0 : Now()) + "," + (t == null ? 0 : t.id)
                    + "," + r.country;
            }));
            List<long> online = members.Where(r => mWorld.SessionOf(r) != null).Select(r => r.id).ToList();
            foreach (Role r in members)
            {
                Session s = _to ?? mWorld.SessionOf(r);
                if (s == null || (_to != null && s.role != r))
                    continue;
                s.Send("sGuildMemberClear");
                s.Send("sGuildMember " + _g.id + " " + (list.Length == 0 ? "0" : list));
                s.Send("sGuildMemberEnd");
                s.Send("sGuildOnlineList " + _g.id + " " + (online.Count == 0 ? "0" : string.Join(",", online)));
            }
        }

        /// <summary>The applicant joins as a common member (as an officer's yes in cGuildConfirmJoin) while the guild's level
        /// has room (GuildLevelData.number); the members get the new member list.</summary>
        private void Admit(Guild _g, long _id)
        {
            JsonElement? level = mWorld.config.Row("GuildLevelTable", GrowthOf(_g).level);
            if (level.HasValue && _g.members.Count >= Config.Int(level.Value, "number"))
            {
                GameServer.Log("guild " + _g.id + " is full");
                return;
            }
            Role applicant = mWorld.FindRole(_id);
            bool joins = applicant != null && GuildOf(applicant) == null;
            AnswerApplicant(_g, _id, true);
            if (!joins)
                return;
            AddHistory(_g, EvJoined, applicant.name);
            SendMembers(_g, null);
        }

        /// <summary>cGuildSearch key → sGuildList of the guilds whose name holds the key (any case; spaces as U+3000).</summary>
        private void GuildSearch(Session _session, string[] _f)
        {
            NeedRole(_session);
            string key = string.Join(" ", _f).Trim().Replace(' ', '\u3000');
            if (key.Length == 0)
                throw new RequestException("empty key");
            _session.Send(GuildListLine(mGuilds.Values.Where(g => g.name.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)));
        }

        /// <summary>cGuildFastJoin → a player without a guild applies to every guild not yet asked, oldest first, up to
        /// GuildApplyMax applications (as cGuildJoin does each).</summary>
        private void GuildFastJoin(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            if (GuildOf(me) != null)
                throw new RequestException("already in a guild");
            foreach (Guild g in mGuilds.Values.OrderBy(g => g.id).ToList())
            {
                if (GuildOf(me) != null || mGuilds.Values.Count(x => x.applicants.Contains(me.id)) >= GuildApplyMax)
                    break;
                if (!g.applicants.Contains(me.id))
                    mTable["cGuildJoin"](_session, new[] { g.id.ToString(), "1" });
            }
        }

        /// <summary>cGuildClearApply type: an officer takes every applicant in (0; as far as the guild has room) or turns
        /// them all away (1).</summary>
        private void GuildClearApply(Session _session, string[] _f)
        {
            Guild guild = NeedOfficer(NeedRole(_session));
            int type = int.Parse(_f[0]);
            if (type != 0 && type != 1)
                throw new RequestException("clear apply type " + type);
            foreach (long id in guild.applicants.ToList())
            {
                if (type == 0)
                    Admit(guild, id);
                else
                    mTable["cGuildConfirmJoin"](_session, new[] { id.ToString(), "0" });
            }
        }

        /// <summary>cGuildSetAutoJoin isOpen → an officer lets applicants join at once (1) or not (0); the members get
        /// sGuildAttr jion_state.</summary>
        private void GuildSetAutoJoin(Session _session, string[] _f)
        {
            Guild guild = NeedOfficer(NeedRole(_session));
            guild.autoJoin = int.Parse(_f[0]) == 1 ? 1 : 0;
            ToMembers(guild, "sGuildAttr jion_state " + guild.autoJoin);
        }

        /// <summary>cGuildIdentitySet id identity → an officer gives a member of a lower rank a title, as GuildTitleData of
        /// the officer allows (commandFirst… commandFour; GuildManager.IsVaildGuildTitleOperate) and within the number of
        /// subheads and elders the guild's level allows (managerTwo, managerThree). Head (1) goes only to a subhead, and the
        /// head takes the subhead's place. Each changed member gets guild_identity, the members the guild and its
        /// members.</summary>
        private void GuildIdentitySet(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedOfficer(me);
            long id = long.Parse(_f[0]);
            int identity = int.Parse(_f[1]);
            int theirs;
            if (!guild.members.TryGetValue(id, out theirs) || id == me.id)
                throw new RequestException(id + " is no other member");
            int mine = guild.members[me.id];
            JsonElement? title = mWorld.config.Row("GuildTitleTable", mine);
            string[] commands = { "commandFirst", "commandSecond", "commandThrid", "commandFour" };
            if (!title.HasValue || identity < IdentityHead || identity > IdentityCommon || Config.Int(title.Value, commands[identity - 1]) <= 0
                || (identity == IdentityHead ? theirs != IdentitySubhead : mine >= theirs || theirs == identity))
                throw new RequestException("may not give " + id + " title " + identity);
            JsonElement? level = mWorld.config.Row("GuildLevelTable", GrowthOf(guild).level);
            string limit = identity == IdentitySubhead ? "managerTwo" : identity == IdentityMaster ? "managerThree" : null;
            if (limit != null && level.HasValue && guild.members.Values.Count(v => v == identity) >= Config.Int(level.Value, limit))
                throw new RequestException("no room for another title " + identity);
            guild.members[id] = identity;
            if (identity == IdentityHead)
            {
                guild.members[me.id] = theirs;
                guild.master = id;
                guild.masterName = mWorld.FindRole(id).name;
                Attr(_session, "guild_identity", theirs);
            }
            Session s = mWorld.SessionOf(mWorld.FindRole(id));
            if (s != null)
                Attr(s, "guild_identity", identity);
            ToMembers(guild, GuildLine(guild));
            SendMembers(guild, null);
        }

        /// <summary>cGuildCombine type → the head asks for the guild to be merged into another (1) or takes it back (0); the
        /// members get sGuildAttr needCombine.</summary>
        private void GuildCombine(Session _session, string[] _f)
        {
            Guild guild = NeedHead(NeedRole(_session));
            guild.needCombine = int.Parse(_f[0]) == 1 ? 1 : 0;
            ToMembers(guild, "sGuildAttr needCombine " + guild.needCombine);
        }

        /// <summary>cSetGuildIcon iconId → the head sets the guild's GuildIconTable icon; the members get sGuildAttr icon.</summary>
        private void SetGuildIcon(Session _session, string[] _f)
        {
            Guild guild = NeedHead(NeedRole(_session));
            int icon = int.Parse(_f[0]);
            if (!mWorld.config.Row("GuildIconTable", icon).HasValue)
                throw new RequestException("no guild icon " + icon);
            guild.icon = icon;
            ToMembers(guild, "sGuildAttr icon " + icon);
        }

        /// <summary>cGuildLanguage language → the head sets the guild's LanguageDefineTable language; the members get
        /// sGuildAttr language.</summary>
        private void GuildLanguage(Session _session, string[] _f)
        {
            Guild guild = NeedHead(NeedRole(_session));
            int language = int.Parse(_f[0]);
            if (!mWorld.config.Row("LanguageDefineTable", language).HasValue)
                throw new RequestException("no language " + language);
            guild.language = language;
            ToMembers(guild, "sGuildAttr language " + language);
        }

        /// <summary>cChooseGuildCountry id → the head sets the guild's CountryTable country; the members get sGuildAttr
        /// country.</summary>
        private void ChooseGuildCountry(Session _session, string[] _f)
        {
            Guild guild = NeedHead(NeedRole(_session));
            int country = int.Parse(_f[0]);
            if (!mWorld.config.Row("CountryTable", country).HasValue)
                throw new RequestException("no country " + country);
            guild.country = country;
            ToMembers(guild, "sGuildAttr country " + country);
        }

        /// <summary>cChangeGuildName name → the head renames the guild (the name as at creation: 12 units, unique), paying
        /// GuildCreateData 1's changeMoney of money; the members get sGuildAttr name and guild_name.</summary>
        private void ChangeGuildName(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            Guild guild = NeedHead(me);
            string name = string.Join(" ", _f);
            CheckGuildName(name);
            JsonElement? row = mWorld.config.Row("GuildCreateTable", 1);
            if (!Pay(_session, me, CostMoney, row.HasValue ? Config.Int(row.Value, "changeMoney") : 0))
                throw new RequestException("can not pay the guild's new name");
            guild.name = name;
            ToMembers(guild, "sGuildAttr name " + name);
            foreach (long id in guild.members.Keys)
            {
                Session s = mWorld.SessionOf(mWorld.FindRole(id));
                if (s != null)
                    Attr(s, "guild_name", name);
            }
        }

        /// <summary>The guild board (cRank 3 subtype): subtype 1 ranks the guilds by level, 2 by funds (then who came
        /// first); rows "id,name,level,funds", the player's guild's row first ("0" without a guild).</summary>
        private void GuildRank(Session _session, int _subtype)
        {
            Role me = NeedRole(_session);
            if (_subtype != 1 && _subtype != 2)
                throw new RequestException("guild board " + _subtype);
            List<Guild> board = (_subtype == 1 ? mGuilds.Values.OrderByDescending(g => GrowthOf(g).level)
                : mGuilds.Values.OrderByDescending(g => GrowthOf(g).founds)).ThenBy(g => g.id).ToList();
            Func<Guild, string> row = g => g.id + "," + g.name + "," + GrowthOf(g).level + "," + GrowthOf(g).founds;
            Guild mine = GuildOf(me);
            string info = (mine == null ? "0" : row(mine)) + string.Concat(board.Select(g => ";" + row(g)));
            _session.Send("sRank " + RankGuild + " " + _subtype + " " + (mine == null ? -1 : board.IndexOf(mine) + 1) + " " + info + " 0");
        }
    }
}
