// The game-server stand-in: the hero ghost, born on its map on the clock of the ghost activity, and the daily fights at the
// award NPCs (formats: src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>EnumNpcAwardType.hero_ghost (the NpcData npcAwardID of the hero ghost); LivenessActivityType.mob_ghost
        /// (the HeroghostData type of its schedule).</summary>
        private const int AwardHeroGhost = 4, ActivityMobGhost = 10;
        /// <summary>The end (Unix seconds) of the slot whose ghost each role on a ghost's map was shown.</summary>
        private readonly Dictionary<Role, long> mGhostSlots = new Dictionary<Role, long>();
        /// <summary>The fights each role began at each award NPC (NpcAwardData id) on the day kept beside them.</summary>
        private readonly Dictionary<Role, Dictionary<int, int>> mAwardFights = new Dictionary<Role, Dictionary<int, int>>();
        private readonly Dictionary<Role, DateTime> mAwardDays = new Dictionary<Role, DateTime>();

        partial void RegisterHeroGhost()
        {
            Action<Session, string[]> heart = mTable["cHeart"];
            mTable["cHeart"] = (s, f) => { heart(s, f); HeroghostRound(s); };
            mWorld.entered += s => { HeroghostRound(s); AwardFights(s); };
            Action<Session, string[]> challenge = mTable["cLevelChallenge"];
            mTable["cLevelChallenge"] = (s, f) => { challenge(s, f); AwardFight(s, long.Parse(f[1])); };
        }

        /// <summary>cLevelChallenge levelid npcid type, answered, at an award NPC (NpcData award with an npcAwardID): one
        /// more of the role's fights there today (a new day counts from 0) → sNpcAwardAttr npcAwardID count(0) fights; at the
        /// hero ghost one more of its activity too (AddLiveness mob_ghost).</summary>
        private void AwardFight(Session _session, long _npcid)
        {
            JsonElement? npc = mWorld.config.Row("NpcTable", (int)_npcid);
            int award = npc.HasValue && Config.Int(npc.Value, "type") == NpcTypeAward ? Config.Int(npc.Value, "npcAwardID") : 0, count;
            if (award == 0)
                return;
            Role role = _session.role;
            DateTime day;
            if (!mAwardDays.TryGetValue(role, out day) || day != DateTime.Today)
            {
                mAwardDays[role] = DateTime.Today;
                mAwardFights[role] = new Dictionary<int, int>();
            }
            mAwardFights[role].TryGetValue(award, out count);
            mAwardFights[role][award] = ++count;
            _session.Send("sNpcAwardAttr " + award + " 0 " + count);
            if (award == AwardHeroGhost)
                AddLiveness(_session, role, ActivityMobGhost);
        }

        /// <summary>On entering a map (a client logged in again knows none): today's fights at each award NPC → sNpcAwardAttr.</summary>
        private void AwardFights(Session _session)
        {
            Dictionary<int, int> fights;
            if (mAwardFights.TryGetValue(_session.role, out fights) && mAwardDays[_session.role] == DateTime.Today)
            {
                foreach (KeyValuePair<int, int> f in fights)
                    _session.Send("sNpcAwardAttr " + f.Key + " 0 " + f.Value);
            }
        }

        /// <summary>On the clock (each heartbeat) and on entering a map: the day's mob_ghost HeroghostData row ("weekday,hour", read as
        /// ActivityManager.GetActivityRefreshTime reads it) cuts lastTime seconds from that hour into slots of resetTime;
        /// in each slot a role on the map of the hero ghost (NpcData award, npcAwardID hero_ghost) sees it born once, until
        /// the slot's end: sNpcAppear (its NpcData id as its id), sTriggerHeroghost id end resetTime. The ghost of the slot
        /// before goes (sNpcDisappear). Off that map the role's ghost is forgotten. No table gives cd: it is the slot's
        /// length, so one who comes late sees the bar part full (the window starts it at cd - (end - now)).</summary>
        private void HeroghostRound(Session _session)
        {
            Role role = _session.role;
            if (role == null || !_session.inMap)
                return;
            JsonElement? ghost = null;
            foreach (JsonElement npc in mWorld.config.Rows("NpcTable"))
            {
                if (Config.Int(npc, "levelID") == role.map && Config.Int(npc, "type") == NpcTypeAward && Config.Int(npc, "npcAwardID") == AwardHeroGhost)
                    ghost = npc;
            }
            if (!ghost.HasValue)
            {
                mGhostSlots.Remove(role);
                return;
            }
            DateTime now = DateTime.Now;
            long end = 0;
            int cd = 0;
            foreach (JsonElement row in mWorld.config.Rows("HeroghostTable"))
            {
                string[] day = Config.Str(row, "startDay").Split(',');
                if (Config.Int(row, "type") != ActivityMobGhost || day.Length < 2 || day[0] != ((int)now.DayOfWeek).ToString())
                    continue;
                cd = Config.Int(row, "resetTime");
                DateTime start = now.Date.AddHours(int.Parse(day[1]));
                for (int i = 1; cd > 0 && i <= Config.Int(row, "lastTime") / cd && end == 0; i++)
                {
                    if (start.AddSeconds(i * cd) > now && start.AddSeconds((i - 1) * cd) <= now)
                        end = new DateTimeOffset(start.AddSeconds(i * cd)).ToUnixTimeSeconds();
                }
                break;
            }
            long shown;
            if (end == 0 || (mGhostSlots.TryGetValue(role, out shown) && shown == end))
                return;
            int id = Config.Int(ghost.Value, "id");
            int[] pos = Config.Pos10(ghost.Value, "position");
            if (mGhostSlots.ContainsKey(role))
                _session.Send("sNpcDisappear " + id);
            mGhostSlots[role] = end;
            _session.Send("sNpcAppear " + id + " " + id + " " + role.map + " 0 0 " + pos[0] + " " + pos[1] + " " + pos[2] + " " + Now() + " 0 0 0");
            _session.Send("sTriggerHeroghost " + id + " " + end + " " + cd);
        }
    }
}
