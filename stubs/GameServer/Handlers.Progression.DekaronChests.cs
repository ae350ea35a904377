// The game-server stand-in: the chests of the live dekaron on the PK server, fought over (formats: src/Req_NetMsg.cs, src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>NpcType.award; NpcSubType.livedekaron; the LevelChallenge type of an award NPC (NpcFunType.award).</summary>
        private const int NpcTypeAward = 7, SubLiveDekaron = 2, ChestOpen = 25;

        /// <summary>The chest (NpcData id) each role is opening, and the chests opened in this live dekaron.</summary>
        private readonly Dictionary<Role, int> mChestOpenings = new Dictionary<Role, int>();
        private readonly HashSet<int> mChestsOpened = new HashSet<int>();

        partial void RegisterDekaronChests()
        {
            ChainBefore("cLevelChallenge", ChestStart);
            Action<Session, string[]> progress;
            mTable.TryGetValue("cTaskProgress", out progress);
            mTable["cTaskProgress"] = (s, f) => { if (!ChestDone(s, f) && progress != null) progress(s, f); };
            Action<Session, string[]> challenge = mTable["cCrossChallenge"];
            mTable["cCrossChallenge"] = (s, f) =>
            {
                challenge(s, f);
                mChestOpenings.Remove(s.role);
                Role foe = mWorld.FindRole(long.Parse(f[0]));
                if (foe != null)
                    mChestOpenings.Remove(foe);
            };
        }

        /// <summary>cLevelChallenge levelid npcid 25 on the live dekaron map: the chest of that map (NpcData award, subtype
        /// livedekaron, its chapterLevelID levelid), not opened yet and not being opened by another still there, starts opening →
        /// sStartOpenBox(npcid), and everyone else on the map learns who opens it (sPickBoxPlayer id name), to challenge him.</summary>
        private bool ChestStart(Session _session, string[] _f)
        {
            if (int.Parse(_f[2]) != ChestOpen || !OnDekaronMap(_session))
                return false;
            Role role = NeedMap(_session);
            int chest = 0;
            foreach (JsonElement npc in mWorld.config.Rows("NpcTable"))
            {
                if (Config.Int(npc, "levelID") == role.map && Config.Int(npc, "type") == NpcTypeAward
                    && Config.Int(npc, "npcSubType") == SubLiveDekaron && Config.Int(npc, "chapterLevelID") == int.Parse(_f[0]))
                    chest = Config.Int(npc, "id");
            }
            if (chest == 0)
                throw new RequestException("no chest " + _f[0] + " on map " + role.map);
            if (mChestsOpened.Contains(chest))
                throw new RequestException("chest " + chest + " is open");
            foreach (KeyValuePair<Role, int> e in mChestOpenings)
            {
                Session opener = mWorld.SessionOf(e.Key);
                if (e.Value == chest && e.Key != role && opener != null && opener.inMap && e.Key.map == role.map)
                    throw new RequestException(e.Key.name + " opens chest " + chest);
            }
            mChestOpenings[role] = chest;
            _session.Send("sStartOpenBox " + chest);
            foreach (Session s in mWorld.Neighbours(_session))
                s.Send("sPickBoxPlayer " + role.id + " " + role.name);
            return true;
        }

        /// <summary>cTaskProgress progressid: the progress bar of the chest being opened (its NpcData progressID) is done,
        /// unless a challenge broke it meanwhile: the chest is open, its award is the chapter level's awardId.</summary>
        private bool ChestDone(Session _session, string[] _f)
        {
            Role role = _session.role;
            int chest;
            if (role == null || !mChestOpenings.TryGetValue(role, out chest))
                return false;
            JsonElement npc = NeedRow("NpcTable", chest);
            if (Config.Int(npc, "progressID") != int.Parse(_f[0]))
                return false;
            mChestOpenings.Remove(role);
            mChestsOpened.Add(chest);
            JsonElement? chapter = mWorld.config.Row("ChapterLevelTable", Config.Int(npc, "chapterLevelID"));
            if (chapter.HasValue)
                GiveAward(_session, role, Config.Int(chapter.Value, "awardId"), 1);
            return true;
        }
    }
}
