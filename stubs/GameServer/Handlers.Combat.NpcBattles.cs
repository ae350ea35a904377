// The game-server stand-in: the NPCs it makes appear (NpcData type normal), whose battles the others on the map may
// watch; the encounters of tasks (formats: src/MessageFight.cs, src/MessageTask.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>The running battle against each server NPC (its NpcData id, also its id on the map).</summary>
        private readonly Dictionary<int, long> mNpcBattles = new Dictionary<int, long>();

        partial void RegisterNpcBattles()
        {
            mWorld.entered += ServerNpcsAppear;
            Action<Session, string[]> challenge = mTable["cLevelChallenge"];
            mTable["cLevelChallenge"] = (s, f) =>
            {
                challenge(s, f);
                NpcBattleStart(s, long.Parse(f[1]));
                TaskEncounter(s, long.Parse(f[1]));
            };
        }

        /// <summary>The server's NPCs of a map: its NpcData rows of type normal (1, NpcType: an NPC the server makes appear).</summary>
        private List<JsonElement> ServerNpcs(int _map)
        {
            return mWorld.config.Rows("NpcTable").FindAll(n => Config.Int(n, "levelID") == _map && Config.Int(n, "type") == 1);
        }

        /// <summary>On entering a map: sNpcAppear of each of its server NPCs (its NpcData id as its id), with the battle
        /// fought against it now (idBattle), or 0.</summary>
        private void ServerNpcsAppear(Session _session)
        {
            foreach (JsonElement npc in ServerNpcs(_session.role.map))
            {
                int id = Config.Int(npc, "id");
                long battle;
                mNpcBattles.TryGetValue(id, out battle);
                int[] pos = Config.Pos10(npc, "position");
                _session.Send("sNpcAppear " + id + " " + id + " " + _session.role.map + " 0 0 " + pos[0] + " " + pos[1] + " " + pos[2]
                    + " " + Now() + " " + battle + " 0 0");
            }
        }

        /// <summary>A chapter level challenged at a server NPC of the role's map (cLevelChallenge levelid npcid type): while the
        /// battle runs, everyone on the map learns it as the NPC's battle_id (sNpcAttr id battle_id combatid), 0 once it
        /// is over.</summary>
        private void NpcBattleStart(Session _session, long _npcid)
        {
            Role role = _session.role;
            Battle b = BattleOf(role);
            if (b == null || !ServerNpcs(role.map).Exists(n => Config.Int(n, "id") == _npcid))
                return;
            int npc = (int)_npcid, map = role.map;
            mNpcBattles[npc] = b.id;
            NpcBattleId(map, npc, b.id);
            b.stopped += () =>
            {
                mNpcBattles.Remove(npc);
                NpcBattleId(map, npc, 0);
            };
        }

        /// <summary>The role's battle now, or null.</summary>
        private Battle BattleOf(Role _role)
        {
            foreach (Battle b in mBattles.Values)
            {
                if (b.role == _role)
                    return b;
            }
            return null;
        }

        /// <summary>An encounter task (TaskData combatState anLei 3) meets its NPC's chapter level while the role walks the
        /// NPC's map (cLevelChallenge levelid npcid 8, the NPC's config id): won, the task is done (sTaskFinish, its award).</summary>
        private void TaskEncounter(Session _session, long _npcid)
        {
            Role role = _session.role;
            Battle b = BattleOf(role);
            foreach (RoleTask t in role.tasks)
            {
                JsonElement row = NeedRow("TaskTable", t.configid);
                if (b == null || Config.Int(row, "combatState") != 3 || !IsTaskNpc(row, _npcid))
                    continue;
                b.stopped += () =>
                {
                    if (b.winners != null && b.winners.Contains(role.id) && role.tasks.Contains(t))
                        FinishTask(_session, role, t, row);
                };
                return;
            }
        }

        private void NpcBattleId(int _map, int _npc, long _battle)
        {
            foreach (Role r in mWorld.Roles())
            {
                Session s = mWorld.SessionOf(r);
                if (s != null && s.inMap && r.map == _map)
                    s.Send("sNpcAttr " + _npc + " battle_id " + _battle);
            }
        }
    }
}
