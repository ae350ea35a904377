// The game-server stand-in: viewing another player's pet stall goods, another guild's purpose, recovering the exp of
// missed days (formats: src/Req_NetMsg.cs, src/MessageShop.cs, src/MessageGuild.cs, src/MessageActivity.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        partial void RegisterViewsAndExpRecovery()
        {
            mTable["cPetStallQuery"] = PetStallQuery;
            mTable["cGuildGetPurpose"] = GuildGetPurpose;
            mTable["cFindExp"] = FindExp;
            // On login the days missed since the last one are counted and the recoverable days are told.
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                loadUser(s, f);
                CountMissedDays(s.role);
                SendFindExpInfo(s, s.role);
            };
        }

        /// <summary>cPetStallQuery id → the goods of that role's open stall (on the asker's map and line): its market
        /// listings with something left: sPetStallQuery id name level career lefttime "listing;…" ("0" for none).</summary>
        private void PetStallQuery(Session _session, string[] _f)
        {
            Role me = NeedMap(_session);
            Role owner = mWorld.FindRole(long.Parse(_f[0]));
            if (owner == null || !owner.stall.Running() || owner.stall.map != me.map || owner.stall.line != me.line)
                throw new RequestException("no open stall of " + _f[0] + " here");
            List<string> goods = new List<string>();
            foreach (MallListing l in mWorld.mallListings)
            {
                if (l.ownerid == owner.id && l.count > 0)
                    goods.Add(l.ToItemData());
            }
            _session.Send("sPetStallQuery " + owner.id + " " + owner.name + " " + owner.level + " " + owner.career + " "
                + (owner.stall.end - Now()) + " " + (goods.Count > 0 ? string.Join(";", goods) : "0"));
        }

        /// <summary>cGuildGetPurpose guildid → sGuildGetPurpose purpose, as cGuildModifyPurpose set it ("~none~" for
        /// none).</summary>
        private void GuildGetPurpose(Session _session, string[] _f)
        {
            NeedRole(_session);
            Guild guild;
            if (!mGuilds.TryGetValue(long.Parse(_f[0]), out guild))
                throw new RequestException("no guild " + _f[0]);
            _session.Send("sGuildGetPurpose " + (guild.purpose == "0" ? "~none~" : guild.purpose));
        }

        // ---------------- exp recovery ----------------

        /// <summary>ActivityManager.FindType: the share recovered by cFindExp percentType 1 and 2.</summary>
        private const int FindSeventyPercent = 1, FindHundredPercent = 2;

        /// <summary>A login on a later day than the last one: the days between (after the last login day, up to
        /// yesterday) become the recoverable days, at the role's level; what was left of older ones lapses. A fresh
        /// role has missed nothing.</summary>
        private static void CountMissedDays(Role _role)
        {
            DateTime today = DateTime.Today;
            if (_role.lastLogin != default(DateTime) && _role.lastLogin.Date < today)
            {
                _role.expBackLevels.Clear();
                for (DateTime day = _role.lastLogin.Date.AddDays(1); day < today; day = day.AddDays(1))
                    _role.expBackLevels.Add(_role.level);
            }
            _role.lastLogin = today;
        }

        /// <summary>sActivityFindExpInfo "activities;level|…", a day each, oldest first: "0" (no activity done that
        /// day, all recoverable) or, once claimed, "-1"; "0" when there is no day.</summary>
        private static void SendFindExpInfo(Session _session, Role _role)
        {
            List<string> days = _role.expBackLevels.ConvertAll(l => (l > 0 ? "0;" + l : "-1;" + -l));
            _session.Send("sActivityFindExpInfo " + (days.Count > 0 ? string.Join("|", days) : "0"));
        }

        /// <summary>What a missed day at that level gives back, as ActivityManager.SetExpBack counts it: over the
        /// ActivityData rows with expGetBack >= 0 and needLevel within the level, LevelUpData.circleTaskExp * exp, the
        /// first price LevelUpData.gold * costOneValue and the second LevelUpData.mallmoney * costTwoValue, paid in
        /// the last such row's costOneType / costTwoType.</summary>
        private void DayExpBack(int _level, out long _exp, out long _price1, out int _type1, out long _price2, out int _type2)
        {
            JsonElement levelUp = NeedRow("LevelUpTable", _level);
            _exp = _price1 = _price2 = 0;
            _type1 = _type2 = 0;
            foreach (JsonElement a in mWorld.config.Rows("ActivityTable"))
            {
                if (Config.Int(a, "expGetBack") < 0 || Config.Int(a, "needLevel") > _level)
                    continue;
                _exp += (long)Config.Int(levelUp, "circleTaskExp") * Config.Int(a, "exp");
                _price1 += (long)Config.Int(levelUp, "gold") * Config.Int(a, "costOneValue");
                _price2 += (long)Config.Int(levelUp, "mallmoney") * Config.Int(a, "costTwoValue");
                _type1 = Config.Int(a, "costOneType");
                _type2 = Config.Int(a, "costTwoType");
            }
        }

        /// <summary>cFindExp dayIdx percentType → a missed day not yet claimed gives back its exp: 1 (FindType
        /// seventyPercent) 70 % for the first price, 2 (hundredPercent) all of it for the second (ExpBackMoneyType
        /// gold, money, mall money). sUserAttr exp, sActivityFindExpSucc dayIdx percentType exp.</summary>
        private void FindExp(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int day = int.Parse(_f[0]);
            int type = int.Parse(_f[1]);
            if (day < 0 || day >= role.expBackLevels.Count || role.expBackLevels[day] <= 0)
                throw new RequestException("no missed day " + day + " to recover");
            if (type != FindSeventyPercent && type != FindHundredPercent)
                throw new RequestException("find type " + type);
            long exp, price1, price2;
            int type1, type2;
            DayExpBack(role.expBackLevels[day], out exp, out price1, out type1, out price2, out type2);
            if (exp <= 0)
                throw new RequestException("nothing to recover on day " + day);
            if (type == FindSeventyPercent ? !Pay(_session, role, type1, price1) : !Pay(_session, role, type2, price2))
                throw new RequestException("can not pay the exp recovery");
            long back = type == FindSeventyPercent ? exp * 70 / 100 : exp;
            role.expBackLevels[day] = -role.expBackLevels[day];
            AddRoleExp(_session, role, back);
            _session.Send("sActivityFindExpSucc " + day + " " + type + " " + back);
        }
    }
}
