// The game-server stand-in: the Cr battle (cross-realm 1v1): its window, the seek on the own server, the match's trip to
// the PK server, the loading of both sides and the fight (formats: src/Req_NetMsg.cs, src/MessagePvp.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>ServiceMapType.cr; CrCombatResultWindow.CrResult lose, win, tie; the fights of a day that give exp
        /// and an award.</summary>
        private const int ServiceCr = 4, CrLose = 0, CrWin = 1, CrTie = 2, CrAwardedFights = 3;

        /// <summary>A role's Cr record: crowns, fights, wins, and the day of its last fight.</summary>
        private class CrRecord
        {
            public int crown, fights, wins;
            public DateTime day;
        }

        /// <summary>A Cr match: the role that waited fights, the other's team is played by the server (he is shown the fight); who of
        /// the two has loaded on the PK server.</summary>
        private class CrMatch
        {
            public Role role, foe;
            public HashSet<Role> arrived = new HashSet<Role>();
        }

        private readonly Dictionary<Role, CrRecord> mCrRecords = new Dictionary<Role, CrRecord>();
        private readonly List<Role> mCrSeeking = new List<Role>();
        private readonly List<CrMatch> mCrMatches = new List<CrMatch>();

        partial void RegisterCrBattle()
        {
            mTable["cCrWnd"] = CrWnd;
            Action<Session, string[]> enlist = mTable["cPVPEnlist"];
            mTable["cPVPEnlist"] = (s, f) => { if (int.Parse(f[0]) == ServiceCr) CrSeek(s); else enlist(s, f); };
            mTable["cCRmatchCancel"] = CrCancel;
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) => { if (!CrArrive(s, f)) loadUser(s, f); };
            mTable["cCrLoading"] = CrLoading;
            mWorld.offline += r => mCrSeeking.Remove(r);
        }

        private CrRecord CrOf(Role _role)
        {
            CrRecord r;
            if (!mCrRecords.TryGetValue(_role, out r))
                mCrRecords[_role] = r = new CrRecord();
            return r;
        }

        /// <summary>cCrWnd isentry → sCrWnd(isentry:remaintime:winfight:winrate:crown:crownrank): the role's record; the
        /// season ends with the week (next Monday); the crown rank is the place among those who fought, 0 before a fight.</summary>
        private void CrWnd(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            CrRecord r = CrOf(role);
            DateTime now = DateTime.Now;
            int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            int left = (int)(now.Date.AddDays(days == 0 ? 7 : days) - now).TotalSeconds;
            int rank = 0;
            if (r.fights > 0)
            {
                rank = 1;
                foreach (CrRecord other in mCrRecords.Values)
                    if (other.fights > 0 && other.crown > r.crown)
                        rank++;
            }
            _session.Send("sCrWnd " + (_f[0] == "1" ? 1 : 0) + " " + left + " " + r.wins + " "
                + (r.fights == 0 ? 0 : r.wins * 100 / r.fights) + "% " + r.crown + " " + rank);
        }

        /// <summary>cPVPEnlist 4: the role seeks a Cr match. With another role seeking (online, on a map) the two are
        /// matched, the one that waited fights, and both go to the PK server (sConnectPK, as any trip there); else the
        /// role waits: sPVPEnlist(4).</summary>
        private void CrSeek(Session _session)
        {
            Role role = NeedMap(_session);
            if (mCrSeeking.Contains(role))
                throw new RequestException("already seeking a Cr match");
            mCrMatches.RemoveAll(m => m.role == role || m.foe == role);
            mCrSeeking.RemoveAll(r => mWorld.SessionOf(r) == null || !mWorld.SessionOf(r).inMap);
            if (mCrSeeking.Count == 0)
            {
                mCrSeeking.Add(role);
                _session.Send("sPVPEnlist " + ServiceCr);
                return;
            }
            CrMatch match = new CrMatch();
            match.role = mCrSeeking[0];
            match.foe = role;
            mCrSeeking.RemoveAt(0);
            mCrMatches.Add(match);
            string[] cr = { ServiceCr.ToString() };
            PvpEnlist(mWorld.SessionOf(match.role), cr);
            PvpEnlist(_session, cr);
        }

        /// <summary>cCRmatchCancel: the role stops seeking (no answer: the client closed its window).</summary>
        private void CrCancel(Session _session, string[] _f)
        {
            if (!mCrSeeking.Remove(NeedRole(_session)))
                throw new RequestException("not seeking a Cr match");
        }

        private CrMatch CrMatchOf(Role _role)
        {
            CrMatch m = mCrMatches.Find(x => x.role == _role || x.foe == _role);
            if (m == null)
                throw new RequestException("no Cr match");
            return m;
        }

        /// <summary>cLoadUser on the PK server after a Cr trip: the role's attributes, partners and sUser, but no map: the
        /// player stays where he was until the fight. Once both have loaded: sCrMatch(my:other) to each, and the fight
        /// (WinBattleType pvp) on the Cr map to the one that waited; the other, whose team the server plays, is shown it as it
        /// goes. False for any other load.</summary>
        private bool CrArrive(Session _session, string[] _f)
        {
            Role role = _session.role;
            PkTrip trip;
            if (role == null || !mPkTrips.TryGetValue(role, out trip) || !trip.arrived || trip.type != ServiceCr)
                return false;
            CrMatch m = CrMatchOf(role);
            if (long.Parse(_f[0]) != role.id)
                throw new RequestException("role " + _f[0] + " is not the account's");
            foreach (KeyValuePair<string, long> a in role.attrs)
                Attr(_session, a.Key, a.Value);
            foreach (Partner p in role.partners)
                _session.Send("sPet " + p.ToServerPet());
            _session.Send("sUser " + role.id + " " + role.livenessInfo + " " + role.livenessWeekInfo + " " + role.livenessAward);
            m.arrived.Add(role);
            if (m.arrived.Count < 2)
                return true;
            mWorld.SessionOf(m.role).Send("sCrMatch " + CrTeam(m.role) + " " + CrTeam(m.foe));
            mWorld.SessionOf(m.foe).Send("sCrMatch " + CrTeam(m.foe) + " " + CrTeam(m.role));
            Battle b = NewBattle(m.role, 0, new List<string>(), m.foe);
            b.levelid = NeedPkMap(PkMap(ServiceCr));
            b.battleType = 2;
            b.ended = s => CrEnd(m, b);
            b.startLine = CombatStart(b, 2);
            mWorld.SessionOf(m.role).Send(CombatStart(b));
            b.watchers.Add(mWorld.SessionOf(m.foe));
            mWorld.SessionOf(m.foe).Send(CombatStart(b));
            return true;
        }

        /// <summary>"id,name,level,career,cloth,country,guildname,crown".</summary>
        private string CrTeam(Role _role)
        {
            Guild guild = GuildOf(_role);
            return _role.id + "," + _role.name + "," + _role.level + "," + _role.career + "," + _role.cloth + "," + _role.country
                + "," + (guild == null ? "0" : guild.name.Replace(' ', '_').Replace(',', '_')) + "," + CrOf(_role).crown;
        }

        /// <summary>cCrLoading rate: the player's loading (0-100) → sCrLoading(id:rate) to the other side of its match.</summary>
        private void CrLoading(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            CrMatch m = CrMatchOf(role);
            Session other = mWorld.SessionOf(m.role == role ? m.foe : m.role);
            if (other != null)
                other.Send("sCrLoading " + role.id + " " + Math.Max(0, Math.Min(100, int.Parse(_f[0]))));
        }

        /// <summary>The Cr fight's end, for each side: PvpWinPoint crowns to the winner, PvpLosePoint off the loser's (not
        /// below 0), none on a tie; today_cr_fight counted; the first fights of a day give exp (LevelUpData activityExp ×
        /// the crown tier's expWin/expLose/expTie) and the tier's awardWin/awardLose/awardTie. Then
        /// sCrossCrFightResult(win:sumscore:getscore); the side the server played is sent home (sCrossActivityEnd).</summary>
        private void CrEnd(CrMatch _m, Battle _b)
        {
            mCrMatches.Remove(_m);
            foreach (Role r in new Role[] { _m.role, _m.foe })
            {
                int result = _b.winners.Count == 0 ? CrTie : _b.winners.Contains(r.id) ? CrWin : CrLose;
                CrRecord rec = CrOf(r);
                int before = rec.crown;
                rec.crown = result == CrWin ? before + PvpWinPoint : result == CrLose ? Math.Max(0, before - PvpLosePoint) : before;
                rec.fights++;
                if (result == CrWin)
                    rec.wins++;
                Session s = mWorld.SessionOf(r);
                long today = (rec.day == DateTime.Today ? AttrOf(r, "today_cr_fight") : 0) + 1;
                rec.day = DateTime.Today;
                SetAttr(s, r, "today_cr_fight", today);
                AddLiveness(s, r, ActivityCr);
                JsonElement? tier = CrTier(rec.crown);
                JsonElement? levelUp = mWorld.config.Row("LevelUpTable", r.level);
                if (today <= CrAwardedFights && tier.HasValue)
                {
                    string[] kind = { "Lose", "Win", "Tie" };
                    int exp = (levelUp.HasValue ? Config.Int(levelUp.Value, "activityExp") : 0) * Config.Int(tier.Value, "exp" + kind[result]);
                    GiveAward(s, r, Config.Int(tier.Value, "award" + kind[result]), 1);
                    if (exp > 0)
                        AddRoleExp(s, r, exp);
                }
                if (s == null)
                    continue;
                s.Send("sCrossCrFightResult " + result + " " + before + " " + (rec.crown - before));
                if (r == _m.foe)
                    s.Send("sCrossActivityEnd");
            }
        }

        /// <summary>The PvPGroupAwardData row whose min..max holds the crowns; below all the lowest, above all the highest
        /// (PvpActivityManager.GetCrRankIdByCrown).</summary>
        private JsonElement? CrTier(int _crown)
        {
            JsonElement? lowest = null, highest = null;
            foreach (JsonElement row in mWorld.config.Rows("PvPGroupAwardTable"))
            {
                if (_crown >= Config.Int(row, "min") && _crown <= Config.Int(row, "max"))
                    return row;
                if (!lowest.HasValue || Config.Int(row, "min") < Config.Int(lowest.Value, "min"))
                    lowest = row;
                if (!highest.HasValue || Config.Int(row, "max") > Config.Int(highest.Value, "max"))
                    highest = row;
            }
            return lowest.HasValue && _crown < Config.Int(lowest.Value, "min") ? lowest : highest;
        }
    }
}
