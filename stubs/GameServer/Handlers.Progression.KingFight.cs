// The game-server stand-in: the cross-server king fight on the PK server (formats: src/Req_NetMsg.cs, src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>ServiceMapType.king; PvpServerActivity.king (its KingFightData id); CrossKingFightState start, fight,
        /// end; CrossKingFightWinState win, lost.</summary>
        private const int ServiceKing = 2, KingActivity = 1, KfStart = 1, KfFight = 2, KfEnd = 4, KfWin = 1, KfLost = 2;

        /// <summary>A king fight: its phase and round, its entrants in the order they came, each one's win state per round
        /// and points, the state each was last told, this round's pairs (both ways) and running battles.</summary>
        private class KingFight
        {
            public int state = KfStart, round;
            public List<Role> entrants = new List<Role>();
            public Dictionary<Role, List<int>> results = new Dictionary<Role, List<int>>();
            public Dictionary<Role, int> points = new Dictionary<Role, int>();
            public Dictionary<Role, string> told = new Dictionary<Role, string>();
            public Dictionary<Role, Role> foes = new Dictionary<Role, Role>();
            public List<Battle> battles = new List<Battle>();
        }

        /// <summary>The king fight on the PK server; a new one begins with the first arrival after the last one ended.</summary>
        private KingFight mKingFight;

        partial void RegisterKingFight()
        {
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) => { loadUser(s, f); KingArrive(s); };
            Action<Session, string[]> giveUp = mTable["cCombatGiveUp"];
            mTable["cCombatGiveUp"] = (s, f) => { giveUp(s, f); KingGaveUp(s); };
            mTable["cKingCombatQuery"] = KingCombatQuery;
            mTable["cKingCombatWatch"] = KingCombatWatch;
            mTable["cPKKingFinishExit"] = PKKingFinishExit;
        }

        private KingFight NeedKingFight(Role _role)
        {
            if (mKingFight == null || !mKingFight.entrants.Contains(_role))
                throw new RequestException(_role.name + " is in no king fight");
            return mKingFight;
        }

        private bool OnKingMap(Role _role)
        {
            Session s = mWorld.SessionOf(_role);
            return s != null && s.inMap && _role.map == PkMap(ServiceKing);
        }

        /// <summary>"career,icon,isRole,level,showName" of each fighter of a role (its master, the role, and its combat
        /// partner; the icon its PartnerData's ModelData icon), "0" for none.</summary>
        private string KingSide(Role _role)
        {
            if (_role == null)
                return "0";
            Battle t = new Battle();
            AddRoleFighters(t, _role, Fighter.CampPartner);
            List<string> list = new List<string>();
            foreach (Fighter f in t.fighters)
            {
                JsonElement? data = mWorld.config.Row("PartnerTable", f.configid);
                JsonElement? model = data.HasValue ? mWorld.config.Row("ModelTable", Config.Int(data.Value, "modelID")) : null;
                bool master = f.id == _role.masterPartnerId;
                list.Add(f.career + "," + (model.HasValue ? Config.Str(model.Value, "icon") : "") + "," + (master ? 1 : 0) + ","
                    + _role.partners.Find(p => p.id == f.id).level + "," + f.name);
            }
            return list.Count == 0 ? "0" : string.Join(";", list);
        }

        /// <summary>sPvpServerActivityState(king:state:endTime:roundInfo), when the role was not told it yet: the phase, no
        /// end time (0: the stand-in keeps no clock), the role's win state in each round so far; then sKingCombatQuery(king:
        /// my:other): its and its foe's fighters this round.</summary>
        private void KingInfo(Session _session, KingFight _k, Role _role)
        {
            List<int> results = _k.results[_role];
            string state = "sPvpServerActivityState " + KingActivity + " " + _k.state + " 0 " + (results.Count == 0 ? "0" : string.Join(",", results));
            string told;
            if (!_k.told.TryGetValue(_role, out told) || told != state)
                _session.Send(state);
            _k.told[_role] = state;
            Role foe;
            _k.foes.TryGetValue(_role, out foe);
            _session.Send("sKingCombatQuery " + KingActivity + " " + KingSide(_role) + " " + KingSide(foe));
        }

        /// <summary>A role that loads onto the king map (ServiceMapType king) enters its king fight, as one that waited out
        /// the rounds so far, learns how it stands (its client, new there, is told the state again), and may start the
        /// next round.</summary>
        private void KingArrive(Session _session)
        {
            Role role = _session.role;
            if (role == null || !_session.inMap || role.map != PkMap(ServiceKing))
                return;
            if (mKingFight == null || mKingFight.state == KfEnd)
                mKingFight = new KingFight();
            KingFight k = mKingFight;
            if (!k.entrants.Contains(role))
            {
                k.entrants.Add(role);
                k.results[role] = new List<int>(new int[k.round]);
                k.points[role] = 0;
            }
            k.told.Remove(role);
            KingInfo(_session, k, role);
            KingRound(k, null);
        }

        /// <summary>Once a round's battles are over: after the last round (KingFightData round) or with fewer than two
        /// entrants left who lost no round, the king fight ends, and the entrants on the king map learn it (but the one
        /// whose client still shows its battle's end: it learns it when it asks). Else, with two or more of them on the
        /// map, the next round: the phase fight, pairs in the order they came (an odd one waits the round out), each
        /// learns how it stands, and each pair's first one fights the other's team, which the server plays (WinBattleType
        /// pvp, on the king map's pvp map).</summary>
        private void KingRound(KingFight _k, Role _busy)
        {
            if (_k.state == KfEnd || _k.battles.Count > 0)
                return;
            List<Role> left = _k.entrants.FindAll(r => !_k.results[r].Contains(KfLost));
            if (_k.round > 0 && (_k.round >= Config.Int(NeedRow("KingFightTable", KingActivity), "round") || left.Count < 2))
            {
                _k.state = KfEnd;
                foreach (Role r in _k.entrants)
                    if (r != _busy && OnKingMap(r))
                        KingInfo(mWorld.SessionOf(r), _k, r);
                return;
            }
            List<Role> here = left.FindAll(OnKingMap);
            if (here.Count < 2)
                return;
            JsonElement? map = mWorld.config.Row("LevelTable", PkMap(ServiceKing));
            int levelid = NeedPkMap(map.HasValue ? Config.Int(map.Value, "pvpLevelID") : 0);
            _k.state = KfFight;
            _k.round++;
            _k.foes.Clear();
            foreach (Role r in _k.entrants)
                _k.results[r].Add(0);
            for (int i = 0; i + 1 < here.Count; i += 2)
            {
                _k.foes[here[i]] = here[i + 1];
                _k.foes[here[i + 1]] = here[i];
            }
            foreach (Role r in _k.entrants)
                if (OnKingMap(r))
                    KingInfo(mWorld.SessionOf(r), _k, r);
            for (int i = 0; i + 1 < here.Count; i += 2)
            {
                Battle b = NewBattle(here[i], 0, new List<string>(), here[i + 1]);
                b.levelid = levelid;
                b.battleType = 2;
                b.ended = s => KingBattleEnd(_k, b);
                b.startLine = CombatStart(b, 2);
                _k.battles.Add(b);
                mWorld.SessionOf(here[i]).Send(CombatStart(b));
            }
        }

        /// <summary>A king battle's end, for each side: the round won or lost; a win gives PvpWinPoint points; the master
        /// gets its level's LevelUpData circleTaskExp (half for a loss); sCrossKingFightAward(success:type:masterexp:petexp:
        /// point1:point2): no pet exp, the points won and in all, type 2 (the crown) for the last one left. Then the next
        /// round or the end.</summary>
        private void KingBattleEnd(KingFight _k, Battle _b)
        {
            _k.battles.Remove(_b);
            Role[] sides = new Role[] { _b.role, _b.foe };
            foreach (Role r in sides)
                _k.results[r][_k.round - 1] = _b.winners.Contains(r.id) ? KfWin : KfLost;
            int left = _k.entrants.Count(r => !_k.results[r].Contains(KfLost));
            foreach (Role r in sides)
            {
                bool won = _k.results[r][_k.round - 1] == KfWin;
                int point = won ? PvpWinPoint : 0;
                int exp = Config.Int(NeedRow("LevelUpTable", r.level), "circleTaskExp") / (won ? 1 : 2);
                _k.points[r] += point;
                Session s = mWorld.SessionOf(r);
                AddRoleExp(s, r, exp);
                if (s == null)
                    continue;
                s.Send("sCrossKingFightAward " + (won ? 1 : 0) + " " + (won && left == 1 ? 2 : 1) + " " + exp + " 0 " + point + " " + _k.points[r]);
            }
            KingRound(_k, _b.role);
        }

        /// <summary>A king battle given up (cCombatGiveUp) is lost by the one who gave it up.</summary>
        private void KingGaveUp(Session _session)
        {
            Battle b = mKingFight == null ? null : mKingFight.battles.Find(x => x.role == _session.role && !mBattles.ContainsKey(x.id));
            if (b == null)
                return;
            b.winners = new List<long> { b.foe.id };
            KingBattleEnd(mKingFight, b);
        }

        /// <summary>cKingCombatQuery → how the role's king fight stands (sPvpServerActivityState, sKingCombatQuery).</summary>
        private void KingCombatQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            KingInfo(_session, NeedKingFight(role), role);
        }

        /// <summary>cKingCombatWatch: an entrant on the king map watches a running battle of its king fight that it does not
        /// play itself (cWatchMatch 1).</summary>
        private void KingCombatWatch(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            Battle b = NeedKingFight(role).battles.Find(x => x.role != role);
            if (b == null)
                throw new RequestException("no king battle to watch");
            WatchMatch(_session, new string[] { "1", b.id.ToString() });
        }

        /// <summary>cPKKingFinishExit: once its king fight is over, an entrant leaves it → sCrossActivityEnd (back to its own
        /// server).</summary>
        private void PKKingFinishExit(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (NeedKingFight(role).state != KfEnd)
                throw new RequestException("the king fight is not over");
            _session.Send("sCrossActivityEnd");
        }
    }
}
