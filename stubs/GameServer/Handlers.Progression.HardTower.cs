// The game-server stand-in: the hard tower and each member's confirm in a team's tower vote (formats: src/Req_NetMsg.cs, src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>NpcFunType climbTower_entrance_hard; CopyMapType.hard (the LevelData copyMap of the hard tower's
        /// floors, EasyHardType hard in tower_type); TeamPlayerConfirmType.tower_hard.</summary>
        private const int FunTowerHard = 27, TowerHard = 2, VoteTowerHard = 2;
        /// <summary>The teams whose running vote (mTowerVotes) is for the hard tower.</summary>
        private readonly HashSet<Team> mHardVotes = new HashSet<Team>();
        /// <summary>The guard battle each role fights in the hard tower.</summary>
        private readonly Dictionary<Role, Battle> mHardBattles = new Dictionary<Role, Battle>();

        partial void RegisterHardTower()
        {
            ChainBefore("cTriggerNpc", HardTowerTrigger);
            Action<Session, string[]> confirm = mTable["cTeamVoteConfirm"];
            mTable["cTeamVoteConfirm"] = (s, f) => HardTowerVoteConfirm(s, f, confirm);
            Action<Session, string[]> quit = mTable["cTeamVoteQuit"];
            mTable["cTeamVoteQuit"] = (s, f) => { Team team = TeamOf(NeedRole(s)); quit(s, f); mHardVotes.Remove(team); };
            Action<Session, string[]> enterMap = mTable["cEnterMap"];
            mTable["cEnterMap"] = (s, f) => { enterMap(s, f); LeftHardTower(s); };
            foreach (string tag in new string[] { "cWinCombatStart", "cCombatOverTurn", "cWinCombatCommand", "cCombatGiveUp" })
            {
                Action<Session, string[]> played = mTable[tag];
                mTable[tag] = (s, f) => { played(s, f); HardBattleOver(s); };
            }
        }

        // ---------------- the hard tower ----------------

        /// <summary>The LevelData copyMap of a TowerSetData row's map: which tower the floor is of.</summary>
        private int FloorMode(JsonElement _towerSet)
        {
            JsonElement? level = mWorld.config.Row("LevelTable", Config.Int(_towerSet, "LevelId"));
            return level.HasValue ? Config.Int(level.Value, "copyMap") : 0;
        }

        /// <summary>Puts the role on a floor of the hard tower (0: out, back on the config's BackLevelId): tower_type,
        /// tower_level_hard, sTowerInfo, the floor's map.</summary>
        private void ToHardFloor(Session _session, Role _role, long _floor)
        {
            SetAttr(_session, _role, "tower_type", _floor == 0 ? 0 : TowerHard);
            SetAttr(_session, _role, "tower_level_hard", _floor);
            _session.Send("sTowerInfo " + _floor);
            int map = _floor == 0 ? Config.Int(TowerConfig(), "BackLevelId") : TowerMap(_floor, true);
            mWorld.SetBornPos(_role, map);
            mWorld.EnterMap(_session, map);
        }

        /// <summary>cTriggerNpc npcid 27: an NPC of the role's map with the hard entrance takes roles of hardMinLevel,
        /// out of both towers and at least TeamNumbr of them, to the hard tower's first floor; a team's leader starts the
        /// team's vote first (sTeamVote tower_hard). cTriggerNpc npcid 21 on a floor of the hard tower: its guard is
        /// fought; a won fight takes the role a floor up, or out after the last (hardLevelCnt). An easy entrance starts
        /// an easy vote (another area's).</summary>
        private bool HardTowerTrigger(Session _session, string[] _f)
        {
            int fun = int.Parse(_f[1]);
            Role role = _session.role;
            if (fun == FunTowerEntrance && role != null && TeamOf(role) != null)
                mHardVotes.Remove(TeamOf(role));
            bool guard = fun == FunTowerGuard && role != null && AttrOf(role, "tower_level_hard") != 0;
            if (fun != FunTowerHard && !guard)
                return false;
            role = NeedMap(_session);
            JsonElement? npc = mWorld.config.Row("NpcTable", (int)long.Parse(_f[0]));
            if (!npc.HasValue || Config.Int(npc.Value, "levelID") != role.map || !HasFun(npc.Value, fun))
                throw new RequestException("npc " + _f[0] + " of map " + role.map + " has no function " + fun);
            JsonElement config = TowerConfig();
            if (guard)
            {
                if (TowerMap(AttrOf(role, "tower_level_hard"), true) != role.map)
                    throw new RequestException("not on a floor of the hard tower");
                FightGuard(_session, role, npc.Value, mHardBattles);
                return true;
            }
            Team team = TeamOf(role);
            List<Role> climbers = new List<Role>();
            if (team == null)
                climbers.Add(role);
            else if (team.members[0] != role.id)
                throw new RequestException("only the team's leader leads it into the tower");
            else
                climbers.AddRange(team.members.ConvertAll(id => mWorld.FindRole(id)));
            if (climbers.Count < Config.Int(config, "TeamNumbr"))
                throw new RequestException("the hard tower needs " + Config.Int(config, "TeamNumbr") + " climbers");
            foreach (Role r in climbers)
            {
                Session s = mWorld.SessionOf(r);
                if (s == null || !s.inMap || r.map != role.map)
                    throw new RequestException(r.name + " is not here");
                if (AttrOf(r, "tower_level") != 0 || AttrOf(r, "tower_level_hard") != 0)
                    throw new RequestException(r.name + " is in the tower");
                if (r.level < Config.Int(config, "hardMinLevel"))
                    throw new RequestException(r.name + "'s level is below the hard tower's");
            }
            if (team == null)
            {
                ToHardFloor(_session, role, 1);
                return true;
            }
            mTowerVotes[team] = new HashSet<long>();
            mHardVotes.Add(team);
            foreach (Role r in climbers)
                mWorld.SessionOf(r).Send("sTeamVote " + VoteTowerHard);
            return true;
        }

        private void HardBattleOver(Session _session)
        {
            Role role = WonTracked(_session, mHardBattles);
            if (role == null)
                return;
            AddLiveness(_session, role, ActivityTowerHard);
            long floor = AttrOf(role, "tower_level_hard");
            ToHardFloor(_session, role, floor >= Config.Int(TowerConfig(), "hardLevelCnt") ? 0 : floor + 1);
        }

        /// <summary>A role that goes to a map other than its hard floor has left the hard tower.</summary>
        private void LeftHardTower(Session _session)
        {
            Role role = _session.role;
            long floor = role == null ? 0 : AttrOf(role, "tower_level_hard");
            if (floor == 0 || TowerMap(floor, true) == role.map)
                return;
            SetAttr(_session, role, "tower_type", 0);
            SetAttr(_session, role, "tower_level_hard", 0);
            _session.Send("sTowerInfo 0");
        }

        /// <summary>cTeamVoteConfirm: each member learns who confirmed (sTeamVoteConfirm its id); once every member has,
        /// a hard vote takes them all to the hard tower's first floor (an easy one to the easy tower's).</summary>
        private void HardTowerVoteConfirm(Session _session, string[] _f, Action<Session, string[]> _easy)
        {
            Role role = NeedMap(_session);
            Team team = NeedVote(role);
            foreach (long id in team.members)
            {
                Session s = mWorld.SessionOf(mWorld.FindRole(id));
                if (s != null)
                    s.Send("sTeamVoteConfirm " + role.id);
            }
            if (!mHardVotes.Contains(team))
            {
                _easy(_session, _f);
                return;
            }
            HashSet<long> yes = mTowerVotes[team];
            yes.Add(role.id);
            if (!team.members.TrueForAll(yes.Contains))
                return;
            mTowerVotes.Remove(team);
            mHardVotes.Remove(team);
            foreach (long id in team.members)
            {
                Role r = mWorld.FindRole(id);
                Session s = mWorld.SessionOf(r);
                if (s != null)
                    ToHardFloor(s, r, 1);
            }
        }
    }
}
