// The game-server stand-in: the social requests left by Handlers.Social.cs (guild level and donation, gold mail), formats as src/Req_NetMsg.cs and src/Message*.cs read them.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>What a guild has grown to: its level (GuildLevelTable row) and its funds.</summary>
    internal class GuildGrowth
    {
        public int level = 1;
        public long founds;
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

        partial void RegisterSocial2()
        {
            mTable["cGuildContribution"] = GuildContribution;
            mTable["cGuildLevelUpdate"] = GuildLevelUpdate;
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
