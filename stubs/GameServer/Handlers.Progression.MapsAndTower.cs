// The game-server stand-in: travel between maps (transfer NPCs, the guild map), hang-up slots bought, the tower, the sealed grounds and the PK server (formats: src/Req_NetMsg.cs, src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>NpcType.transfer; NpcFunType.transfer; LevelType.guild.</summary>
        private const int NpcTypeTransfer = 2, FunTransfer = 18, LevelGuild = 2;

        /// <summary>A role's trip to the PK server (this same stand-in): the ServiceMapType it went for, the key its
        /// cPkLogin must show, and the map and position it left, to be back on when it logs in here again.</summary>
        private class PkTrip
        {
            public Account account;
            public int type;
            public string key;
            public bool arrived;
            public int map, x, y, z;
        }

        private readonly Dictionary<Role, PkTrip> mPkTrips = new Dictionary<Role, PkTrip>();

        /// <summary>ServiceMapType.livedekaron; CrossCombatState.start; CrossCombatAttribute num, challenge_count,
        /// relive_count, killcount, die.</summary>
        private const int ServiceDekaron = 1, DekaronStart = 1;
        private const int DkNum = 1, DkChallenges = 2, DkRelives = 3, DkKills = 12, DkDie = 13;
        /// <summary>How near (position * 10) a player must stand to be challenged (TownStage.OnHandleNetPlayer: 3).</summary>
        private const int DekaronReach = 30;

        /// <summary>A role's live dekaron on the PK server: challenges made, deaths, kills (and in a row).</summary>
        private class Dekaron
        {
            public int challenges, deaths, kills, inRow;
        }

        /// <summary>NpcFunType sealed_area_entrance; the LevelChallenge types of a sealed box (sealed_area_treasure) and of
        /// a sealed transfer; CopyMapType.sealedgrounds.</summary>
        private const int FunSealedEntrance = 37, SealedBox = 38, SealedTransfer = 39, CopySealed = 3;
        /// <summary>The boss battle each role fights in the sealed grounds.</summary>
        private readonly Dictionary<Role, Battle> mSealedBattles = new Dictionary<Role, Battle>();

        /// <summary>NpcFunType climbTower_entrance, climbTower_guard.</summary>
        private const int FunTowerEntrance = 20, FunTowerGuard = 21;
        /// <summary>The guard battle each role fights in the tower, and who swept it today.</summary>
        private readonly Dictionary<Role, Battle> mTowerBattles = new Dictionary<Role, Battle>();
        private readonly Dictionary<Role, DateTime> mTowerSwept = new Dictionary<Role, DateTime>();
        /// <summary>TeamPlayerConfirmType.tower_easy; a team's running vote: who confirmed.</summary>
        private const int VoteTowerEasy = 1;
        private readonly Dictionary<Team, HashSet<long>> mTowerVotes = new Dictionary<Team, HashSet<long>>();

        private readonly Dictionary<Role, Dekaron> mDekarons = new Dictionary<Role, Dekaron>();
        /// <summary>When the live dekaron started (Unix ms): with the stand-in's start.</summary>
        private readonly long mDekaronStart = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private readonly Random mPkRandom = new Random();

        partial void RegisterMapsAndTower()
        {
            mTable["cHangBuyPet"] = HangBuyPet;
            ChainBefore("cTriggerNpc", TransferNpc);
            Action<Session, string[]> enterMap = mTable["cEnterMap"];
            mTable["cEnterMap"] = (s, f) => { GuildMapCheck(s, f); enterMap(s, f); LeftTower(s); };

            mTable["cPVPEnlist"] = PvpEnlist;
            mTable["cPkLogin"] = PkLogin;
            Action<Session, string[]> account = mTable["cAccount"];
            mTable["cAccount"] = (s, f) => { account(s, f); BackFromPk(s); };
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) => { ToPkMap(s); loadUser(s, f); DekaronArrive(s); };
            mTable["cCrossChallenge"] = CrossChallenge;
            mTable["cCrossQueryRank"] = CrossQueryRank;

            ChainBefore("cTriggerNpc", SealedEnter);
            ChainBefore("cTriggerNpc", TowerTrigger);
            mTable["cMopTower"] = MopTower;
            mTable["cTeamVoteConfirm"] = TeamVoteConfirm;
            mTable["cTeamVoteQuit"] = TeamVoteQuit;
            ChainBefore("cLevelChallenge", SealedChallenge);
            foreach (string tag in new string[] { "cWinCombatStart", "cCombatOverTurn", "cWinCombatCommand", "cCombatGiveUp" })
            {
                Action<Session, string[]> played = mTable[tag];
                mTable[tag] = (s, f) => { played(s, f); SealedBossOver(s); TowerBattleOver(s); };
            }
        }

        /// <summary>Puts _handler before the tag's handler of another area, if any: _handler returns false for what it
        /// leaves to that one.</summary>
        private void ChainBefore(string _tag, Func<Session, string[], bool> _handler)
        {
            Action<Session, string[]> before;
            mTable.TryGetValue(_tag, out before);
            mTable[_tag] = (s, f) =>
            {
                if (_handler(s, f))
                    return;
                if (before == null)
                    throw new RequestException("not handled");
                before(s, f);
            };
        }

        // ---------------- hang-up slots ----------------

        /// <summary>cHangBuyPet → one more hang-up partner slot: the HangUpBuyPetData row hang_pet_buy_count + 1 gives its
        /// price (type ShopCostType, needMoney); no row, no more slots. sUserAttr of the currency, hang_pet_buy_count.</summary>
        private void HangBuyPet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long count = AttrOf(role, "hang_pet_buy_count");
            JsonElement? row = mWorld.config.Row("HangUpBuyPetTable", (int)count + 1);
            if (!row.HasValue)
                throw new RequestException("no more hang-up slots after " + count);
            if (!Pay(_session, role, Config.Int(row.Value, "type"), Config.Int(row.Value, "needMoney")))
                throw new RequestException("not enough money");
            SetAttr(_session, role, "hang_pet_buy_count", count + 1);
        }

        // ---------------- maps ----------------

        /// <summary>cTriggerNpc npcid 18: a transfer NPC (NpcData type 2) of the role's map takes it to its transferLevelid,
        /// on that map's birth point (sEnterMap). Other functions are another area's.</summary>
        private bool TransferNpc(Session _session, string[] _f)
        {
            if (int.Parse(_f[1]) != FunTransfer)
                return false;
            Role role = NeedMap(_session);
            JsonElement? npc = mWorld.config.Row("NpcTable", (int)long.Parse(_f[0]));
            if (!npc.HasValue || Config.Int(npc.Value, "type") != NpcTypeTransfer)
                throw new RequestException("npc " + _f[0] + " is no transfer npc");
            if (Config.Int(npc.Value, "levelID") != role.map)
                throw new RequestException("npc " + _f[0] + " is not on map " + role.map);
            int target = Config.Int(npc.Value, "transferLevelid");
            if (!mWorld.config.Row("LevelTable", target).HasValue)
                throw new RequestException("no level " + target);
            mWorld.SetBornPos(role, target);
            mWorld.EnterMap(_session, target);
            return true;
        }

        /// <summary>The guild map (LevelData levelType guild) is only for a guild's members, and only its own level's
        /// map (GuildLevelData levelid).</summary>
        private void GuildMapCheck(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int map = int.Parse(_f[0]);
            JsonElement? level = mWorld.config.Row("LevelTable", map);
            if (!level.HasValue || Config.Int(level.Value, "levelType") != LevelGuild)
                return;
            Guild guild = GuildOf(role);
            if (guild == null)
                throw new RequestException("no guild for the guild map " + map);
            JsonElement? guildLevel = mWorld.config.Row("GuildLevelTable", GrowthOf(guild).level);
            if (!guildLevel.HasValue || Config.Int(guildLevel.Value, "levelid") != map)
                throw new RequestException("map " + map + " is not the guild's");
        }

        // ---------------- the PK server ----------------

        /// <summary>The PK map of a ServiceMapType: the first LevelData (by id) of that serviceMap, or 0.</summary>
        private int PkMap(int _type)
        {
            int map = 0;
            foreach (JsonElement row in mWorld.config.Rows("LevelTable"))
            {
                int id = Config.Int(row, "id");
                if (_type != 0 && Config.Int(row, "serviceMap") == _type && (map == 0 || id < map))
                    map = id;
            }
            return map;
        }

        /// <summary>cPVPEnlist npvpType → sConnectPK(ip port type account idActor idKey name): the PK server of that
        /// ServiceMapType is this one, at the address the client reached; the key is new for each trip.</summary>
        private void PvpEnlist(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int type = int.Parse(_f[0]);
            if (PkMap(type) == 0)
                throw new RequestException("no PK map for service " + type);
            PkTrip trip = new PkTrip();
            trip.account = _session.account;
            trip.type = type;
            trip.key = mPkRandom.Next(100000, 1000000).ToString();
            trip.map = role.map;
            trip.x = role.x;
            trip.y = role.y;
            trip.z = role.z;
            mPkTrips[role] = trip;
            _session.Send("sConnectPK " + _session.local.Address + " " + _session.local.Port + " " + type + " " + role.accountId
                + " " + role.id + " " + trip.key + " " + role.name);
        }

        /// <summary>cPkLogin account idActor type idKey name: the connection to the PK server logs in with the key of
        /// its trip → sAccount(idActor); the role it then loads (cLoadUser) is put on the PK map.</summary>
        private void PkLogin(Session _session, string[] _f)
        {
            long accountId = long.Parse(_f[0]);
            long idActor = long.Parse(_f[1]);
            Role role = mWorld.FindRole(idActor);
            PkTrip trip;
            if (role == null || role.accountId != accountId || !mPkTrips.TryGetValue(role, out trip))
                throw new RequestException("no PK trip of role " + idActor);
            if (trip.key != _f[3] || trip.type != int.Parse(_f[2]))
                throw new RequestException("bad PK key or type");
            Account account = trip.account;
            if (account.session != null && account.session != _session)
                mWorld.Disconnect(account.session);
            _session.account = account;
            account.session = _session;
            trip.arrived = true;
            _session.Send("sAccount " + role.id);
        }

        /// <summary>A role that logged in to the PK server loads onto the PK map's birth point.</summary>
        private void ToPkMap(Session _session)
        {
            Role role = _session.role;
            PkTrip trip;
            if (role == null || !mPkTrips.TryGetValue(role, out trip) || !trip.arrived)
                return;
            int map = PkMap(trip.type);
            role.map = map;
            mWorld.SetBornPos(role, map);
        }

        /// <summary>A login to the own server (cAccount) ends the trip: the role is back where it left.</summary>
        private void BackFromPk(Session _session)
        {
            Role role = _session.role;
            PkTrip trip;
            if (role == null || !mPkTrips.TryGetValue(role, out trip))
                return;
            mPkTrips.Remove(role);
            if (!trip.arrived)
                return;
            role.map = trip.map;
            role.lastMap = trip.map;
            role.x = trip.x;
            role.y = trip.y;
            role.z = trip.z;
        }

        // ---------------- live dekaron ----------------

        private Dekaron DekaronOf(Role _role)
        {
            Dekaron d;
            if (!mDekarons.TryGetValue(_role, out d))
                mDekarons[_role] = d = new Dekaron();
            return d;
        }

        private JsonElement Survival()
        {
            JsonElement? row = mWorld.config.Row("SurvivalChallengeTable", 1);
            if (!row.HasValue)
                throw new RequestException("no SurvivalChallengeData");
            return row.Value;
        }

        private bool OnDekaronMap(Session _session)
        {
            return _session.role != null && _session.inMap && PkMap(ServiceDekaron) == _session.role.map;
        }

        /// <summary>On the live dekaron's map: sCrossCombatState(start, its start time), then the role's attributes
        /// (sCrossCombatAttr: num the players there, challenge_count, relive_count, killcount); the others there learn
        /// the new num.</summary>
        private void DekaronArrive(Session _session)
        {
            if (!OnDekaronMap(_session))
                return;
            _session.Send("sCrossCombatState " + DekaronStart + " " + mDekaronStart);
            Dekaron d = DekaronOf(_session.role);
            DekaronAttr(_session, _session.role, DkChallenges, d.challenges);
            DekaronAttr(_session, _session.role, DkRelives, d.deaths);
            DekaronAttr(_session, _session.role, DkKills, d.kills);
            List<Session> there = mWorld.Neighbours(_session);
            there.Add(_session);
            foreach (Session s in there)
                DekaronAttr(s, s.role, DkNum, there.Count);
        }

        private static void DekaronAttr(Session _session, Role _role, int _attr, int _value)
        {
            if (_session != null)
                _session.Send("sCrossCombatAttr " + _role.id + " " + _attr + " " + _value);
        }

        /// <summary>cCrossChallenge idActor levelid → sCombatStart of a fight (WinBattleType pvp) on the combat map levelid
        /// against a player on the same live dekaron map, within reach, not fighting; the challenger has challenges left
        /// (dekaronTime) and is not out (deathNumber deaths). Its end counts a kill for the winner, a death for the loser
        /// (out at deathNumber: die 1), a challenge for the challenger.</summary>
        private void CrossChallenge(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            if (!OnDekaronMap(_session))
                throw new RequestException("not on the live dekaron map");
            Role foe = mWorld.FindRole(long.Parse(_f[0]));
            Session foeSession = mWorld.SessionOf(foe);
            if (foe == null || foe == role || foeSession == null || !foeSession.inMap || foe.map != role.map || foe.line != role.line)
                throw new RequestException("no player " + _f[0] + " here");
            if (Math.Abs(foe.x - role.x) > DekaronReach || Math.Abs(foe.z - role.z) > DekaronReach)
                throw new RequestException("player " + foe.id + " out of reach");
            foreach (Battle other in mBattles.Values)
            {
                if (other.role == foe || other.foe == foe || other.role == role)
                    throw new RequestException("already fighting");
            }
            JsonElement survival = Survival();
            Dekaron mine = DekaronOf(role), theirs = DekaronOf(foe);
            if (mine.challenges >= Config.Int(survival, "dekaronTime"))
                throw new RequestException("no challenges left");
            if (mine.deaths >= Config.Int(survival, "deathNumber") || theirs.deaths >= Config.Int(survival, "deathNumber"))
                throw new RequestException("out of the live dekaron");
            int levelid = NeedPkMap(int.Parse(_f[1]));
            Battle b = NewBattle(role, 0, new List<string>(), foe);
            b.levelid = levelid;
            b.battleType = 2;
            b.ended = s => DekaronEnd(s, b);
            b.startLine = CombatStart(b, 2);
            mine.challenges++;
            DekaronAttr(_session, role, DkChallenges, mine.challenges);
            _session.Send(CombatStart(b));
        }

        private void DekaronEnd(Session _session, Battle _b)
        {
            bool won = _b.winners.Contains(_b.role.id);
            Role winner = won ? _b.role : _b.foe, loser = won ? _b.foe : _b.role;
            Dekaron w = DekaronOf(winner), l = DekaronOf(loser);
            w.kills++;
            w.inRow++;
            l.deaths++;
            l.inRow = 0;
            int deathNumber = Config.Int(Survival(), "deathNumber");
            foreach (Role r in new Role[] { winner, loser })
            {
                Session s = r == _b.role ? _session : mWorld.SessionOf(r);
                DekaronAttr(s, winner, DkKills, w.kills);
                DekaronAttr(s, loser, DkKills, l.kills);
                if (r == loser)
                {
                    DekaronAttr(s, loser, DkRelives, l.deaths);
                    if (l.deaths >= deathNumber)
                        DekaronAttr(s, loser, DkDie, 1);
                }
            }
        }

        /// <summary>cCrossQueryRank → sCrossQueryRank: who fought in the live dekaron, most kills first, as
        /// "name,kill,dead,continuekill,exp,honor,server,country" (no exp or honor kept: 0; server 1).</summary>
        private void CrossQueryRank(Session _session, string[] _f)
        {
            NeedRole(_session);
            List<string> rows = new List<string>();
            List<KeyValuePair<Role, Dekaron>> all = new List<KeyValuePair<Role, Dekaron>>(mDekarons);
            all.Sort((a, b) => b.Value.kills != a.Value.kills ? b.Value.kills - a.Value.kills : a.Value.deaths - b.Value.deaths);
            foreach (KeyValuePair<Role, Dekaron> e in all)
                if (e.Value.kills + e.Value.deaths > 0)
                    rows.Add(e.Key.name + "," + e.Value.kills + "," + e.Value.deaths + "," + e.Value.inRow + ",0,0,1," + e.Key.country);
            _session.Send("sCrossQueryRank " + (rows.Count == 0 ? "0" : string.Join(";", rows)));
        }

        // ---------------- sealed grounds ----------------

        /// <summary>The sealed grounds' map: the first LevelData (by id) of copyMap sealedgrounds, or 0.</summary>
        private int SealedMap()
        {
            int map = 0;
            foreach (JsonElement row in mWorld.config.Rows("LevelTable"))
            {
                int id = Config.Int(row, "id");
                if (Config.Int(row, "copyMap") == CopySealed && (map == 0 || id < map))
                    map = id;
            }
            return map;
        }

        private bool HasFun(JsonElement _npc, int _funType)
        {
            foreach (string each in Config.Str(_npc, "funIDs").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JsonElement? fun = mWorld.config.Row("NpcFunTable", int.Parse(each));
                if (fun.HasValue && Config.Int(fun.Value, "funType") == _funType)
                    return true;
            }
            return false;
        }

        private void SealedAttrs(Session _session, Role _role, long _level, long _boss, long _box)
        {
            SetAttr(_session, _role, "sealed_area_level", _level);
            SetAttr(_session, _role, "sealed_area_boss_flag", _boss);
            SetAttr(_session, _role, "sealed_area_box_flag", _box);
        }

        /// <summary>cTriggerNpc npcid 37: an NPC of the role's map with the entrance function takes it into the sealed
        /// grounds (their map's birth point), on its layer (sealed_area_level, the first when 0). Once the last layer
        /// (GameParamData sealedGroundsMaxLevel) is cleared there is no way in.</summary>
        private bool SealedEnter(Session _session, string[] _f)
        {
            if (int.Parse(_f[1]) != FunSealedEntrance)
                return false;
            Role role = NeedMap(_session);
            JsonElement? npc = mWorld.config.Row("NpcTable", (int)long.Parse(_f[0]));
            if (!npc.HasValue || Config.Int(npc.Value, "levelID") != role.map || !HasFun(npc.Value, FunSealedEntrance))
                throw new RequestException("npc " + _f[0] + " of map " + role.map + " leads into no sealed grounds");
            int map = SealedMap();
            if (map == 0)
                throw new RequestException("no sealed grounds");
            long level = AttrOf(role, "sealed_area_level");
            if (level >= ProgressionParam("sealedGroundsMaxLevel") && AttrOf(role, "sealed_area_box_flag") != 0)
                throw new RequestException("the sealed grounds are cleared");
            if (level == 0)
                SealedAttrs(_session, role, 1, 0, 0);
            mWorld.SetBornPos(role, map);
            mWorld.EnterMap(_session, map);
            return true;
        }

        /// <summary>cLevelChallenge on the sealed map. The layer's boss (sealedGroundsData mobID: its chapter level) is
        /// fought as any chapter level; its win sets sealed_area_boss_flag and sends sSealedToBox(boxID). Type 38, the
        /// layer's box, once the boss is beaten: its award (awardPreview, an AwardData id), sealed_area_box_flag. Type 39,
        /// the layer's transfer, once both are done: the next layer (flags cleared, the map's birth point), or after
        /// the last one out to the town.</summary>
        private bool SealedChallenge(Session _session, string[] _f)
        {
            Role role = _session.role;
            int map = SealedMap();
            if (role == null || map == 0 || role.map != map)
                return false;
            int type = int.Parse(_f[2]);
            long level = AttrOf(role, "sealed_area_level");
            JsonElement? layer = mWorld.config.Row("sealedGroundsTable", (int)level);
            if (!layer.HasValue)
                throw new RequestException("no sealed layer " + level);
            bool boss = AttrOf(role, "sealed_area_boss_flag") != 0, box = AttrOf(role, "sealed_area_box_flag") != 0;
            if (type == SealedBox)
            {
                if (!boss || box)
                    throw new RequestException(boss ? "the box is open" : "the boss of layer " + level + " stands");
                SealedAttrs(_session, role, level, 1, 1);
                int award;
                if (int.TryParse(Config.Str(layer.Value, "awardPreview").Split(',')[0], out award))
                    GiveAward(_session, role, award, 1);
                return true;
            }
            if (type == SealedTransfer)
            {
                if (!boss || !box)
                    throw new RequestException("layer " + level + " is not cleared");
                if (level >= ProgressionParam("sealedGroundsMaxLevel"))
                {
                    mWorld.SetBornPos(role, mWorld.TownLevel());
                    mWorld.EnterMap(_session, mWorld.TownLevel());
                    return true;
                }
                SealedAttrs(_session, role, level + 1, 0, 0);
                mWorld.SetBornPos(role, map);
                mWorld.EnterMap(_session, map);
                return true;
            }
            JsonElement? mob = mWorld.config.Row("NpcTable", Config.Int(layer.Value, "mobID"));
            if (boss || !mob.HasValue || int.Parse(_f[0]) != Config.Int(mob.Value, "chapterLevelID"))
                throw new RequestException("no boss to fight on layer " + level);
            return false;
        }

        /// <summary>After each battle step: the start of a sealed boss battle is noted; its won end beats the layer's boss.</summary>
        private void SealedBossOver(Session _session)
        {
            Role role = _session.role;
            if (role == null || role.map != SealedMap())
                return;
            Battle b;
            if (!mSealedBattles.TryGetValue(role, out b))
            {
                foreach (Battle each in mBattles.Values)
                {
                    if (each.role == role && each.foe == null && each.state != Battle.State.over)
                        mSealedBattles[role] = each;
                }
                return;
            }
            if (mBattles.ContainsKey(b.id))
                return;
            mSealedBattles.Remove(role);
            if (b.state != Battle.State.over || b.winners == null || !b.winners.Contains(role.id))
                return;
            long level = AttrOf(role, "sealed_area_level");
            JsonElement? layer = mWorld.config.Row("sealedGroundsTable", (int)level);
            if (!layer.HasValue)
                return;
            SealedAttrs(_session, role, level, 1, 0);
            _session.Send("sSealedToBox " + Config.Int(layer.Value, "boxID"));
        }

        // ---------------- the tower ----------------

        private JsonElement TowerConfig()
        {
            List<JsonElement> rows = mWorld.config.Rows("TowerConfigTable");
            if (rows.Count == 0)
                throw new RequestException("no TowerConfigData");
            return rows[0];
        }

        /// <summary>The map of a floor of the easy tower, or of the hard one (TowerSetData on a hard map), 0 when there is none.</summary>
        private int TowerMap(long _floor, bool _hard = false)
        {
            foreach (JsonElement row in mWorld.config.Rows("TowerSetTable"))
            {
                if (Config.Int(row, "TowerLevel") == _floor && (FloorMode(row) == TowerHard) == _hard)
                    return Config.Int(row, "LevelId");
            }
            return 0;
        }

        /// <summary>Puts the role on a floor (0: out, back on the config's BackLevelId): tower_level, sTowerInfo, the
        /// floor's map.</summary>
        private void ToFloor(Session _session, Role _role, long _floor)
        {
            SetAttr(_session, _role, "tower_level", _floor);
            if (_floor > AttrOf(_role, "tower_history_level"))
                SetAttr(_session, _role, "tower_history_level", _floor);
            _session.Send("sTowerInfo " + _floor);
            int map = _floor == 0 ? Config.Int(TowerConfig(), "BackLevelId") : TowerMap(_floor);
            mWorld.SetBornPos(_role, map);
            mWorld.EnterMap(_session, map);
        }

        /// <summary>cTriggerNpc npcid 20: an NPC of the role's map with the entrance takes a role of easyMinLevel, out of
        /// the tower, to its first floor. cTriggerNpc npcid 21: the guard of the role's floor is fought (its chapter level);
        /// a won fight takes the role a floor up, or out after the last (LevelCnt).</summary>
        private bool TowerTrigger(Session _session, string[] _f)
        {
            int fun = int.Parse(_f[1]);
            if (fun != FunTowerEntrance && fun != FunTowerGuard)
                return false;
            Role role = NeedMap(_session);
            JsonElement? npc = mWorld.config.Row("NpcTable", (int)long.Parse(_f[0]));
            if (!npc.HasValue || Config.Int(npc.Value, "levelID") != role.map || !HasFun(npc.Value, fun))
                throw new RequestException("npc " + _f[0] + " of map " + role.map + " has no function " + fun);
            long floor = AttrOf(role, "tower_level");
            if (fun == FunTowerEntrance)
            {
                Team team = TeamOf(role);
                List<Role> climbers = new List<Role>();
                if (team == null)
                    climbers.Add(role);
                else if (team.members[0] != role.id)
                    throw new RequestException("only the team's leader leads it into the tower");
                else
                    climbers.AddRange(team.members.ConvertAll(id => mWorld.FindRole(id)));
                foreach (Role r in climbers)
                {
                    Session s = mWorld.SessionOf(r);
                    if (s == null || !s.inMap || r.map != role.map)
                        throw new RequestException(r.name + " is not here");
                    if (AttrOf(r, "tower_level") != 0)
                        throw new RequestException(r.name + " is in the tower");
                    if (r.level < Config.Int(TowerConfig(), "easyMinLevel"))
                        throw new RequestException(r.name + "'s level is below the tower's");
                }
                if (team == null)
                {
                    ToFloor(_session, role, 1);
                    return true;
                }
                // A team votes first: sTeamVote(tower_easy) to each member; all confirm → all go in (TeamVoteConfirm).
                mTowerVotes[team] = new HashSet<long>();
                foreach (Role r in climbers)
                    mWorld.SessionOf(r).Send("sTeamVote " + VoteTowerEasy);
                return true;
            }
            if (floor == 0 || TowerMap(floor) != role.map)
                throw new RequestException("not on a floor of the tower");
            FightGuard(_session, role, npc.Value, mTowerBattles);
            return true;
        }

        /// <summary>The fight with a tower guard's chapter level, kept in _tracked for the role until it is over.</summary>
        private void FightGuard(Session _session, Role _role, JsonElement _npc, Dictionary<Role, Battle> _tracked)
        {
            LevelChallenge(_session, new string[] { Config.Int(_npc, "chapterLevelID").ToString(), "0", "0" });
            foreach (Battle b in mBattles.Values)
            {
                if (b.role == _role)
                    _tracked[_role] = b;
            }
        }

        /// <summary>The session's role once the fight kept for it in _tracked is over: forgotten there, and given back
        /// only when the role won it (else null).</summary>
        private Role WonTracked(Session _session, Dictionary<Role, Battle> _tracked)
        {
            Role role = _session.role;
            Battle b;
            if (role == null || !_tracked.TryGetValue(role, out b) || mBattles.ContainsKey(b.id))
                return null;
            _tracked.Remove(role);
            return b.state == Battle.State.over && b.winners != null && b.winners.Contains(role.id) ? role : null;
        }

        private void TowerBattleOver(Session _session)
        {
            Role role = WonTracked(_session, mTowerBattles);
            if (role == null)
                return;
            AddLiveness(_session, role, ActivityTower);
            long floor = AttrOf(role, "tower_level");
            if (floor >= Config.Int(TowerConfig(), "LevelCnt"))
            {
                SetAttr(_session, role, "tower_history_level", floor);
                ToFloor(_session, role, 0);
            }
            else
            {
                ToFloor(_session, role, floor + 1);
            }
        }

        /// <summary>cMopTower: a role out of the tower that once climbed all of it (tower_history_level LevelCnt) sweeps it,
        /// once a day, for GameParamData completeTower mall money: its level's LevelUpData easyTowerExp and easyTowerGold.</summary>
        private void MopTower(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            if (AttrOf(role, "tower_level") != 0 || AttrOf(role, "tower_history_level") < Config.Int(TowerConfig(), "LevelCnt"))
                throw new RequestException("the tower is not climbed");
            DateTime swept;
            if (mTowerSwept.TryGetValue(role, out swept) && swept == DateTime.Today)
                throw new RequestException("swept today");
            JsonElement? levelUp = mWorld.config.Row("LevelUpTable", role.level);
            if (!levelUp.HasValue)
                throw new RequestException("no LevelUpData " + role.level);
            if (!Pay(_session, role, 2, ProgressionParam("completeTower")))
                throw new RequestException("not enough mall money");
            mTowerSwept[role] = DateTime.Today;
            SetAttr(_session, role, "gold", AttrOf(role, "gold") + Config.Int(levelUp.Value, "easyTowerGold"));
            AddRoleExp(_session, role, Config.Int(levelUp.Value, "easyTowerExp"));
        }

        private Team NeedVote(Role _role)
        {
            Team team = TeamOf(_role);
            if (team == null || !mTowerVotes.ContainsKey(team))
                throw new RequestException("no vote running");
            return team;
        }

        /// <summary>cTeamVoteConfirm type: the member agrees; once every member has, they all go to the first floor.</summary>
        private void TeamVoteConfirm(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            Team team = NeedVote(role);
            HashSet<long> yes = mTowerVotes[team];
            yes.Add(role.id);
            if (!team.members.TrueForAll(yes.Contains))
                return;
            mTowerVotes.Remove(team);
            foreach (long id in team.members)
            {
                Role r = mWorld.FindRole(id);
                Session s = mWorld.SessionOf(r);
                if (s != null)
                    ToFloor(s, r, 1);
            }
        }

        /// <summary>cTeamVoteQuit: the member turns the tower down, which ends the vote: sTeamVoteQuit(its id) to each.</summary>
        private void TeamVoteQuit(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Team team = NeedVote(role);
            mTowerVotes.Remove(team);
            foreach (long id in team.members)
            {
                Session s = mWorld.SessionOf(mWorld.FindRole(id));
                if (s != null)
                    s.Send("sTeamVoteQuit " + role.id);
            }
        }

        /// <summary>A role that goes to a map other than its floor has left the tower: tower_level 0, sTowerInfo 0.</summary>
        private void LeftTower(Session _session)
        {
            Role role = _session.role;
            long floor = role == null ? 0 : AttrOf(role, "tower_level");
            if (floor == 0 || TowerMap(floor) == role.map)
                return;
            SetAttr(_session, role, "tower_level", 0);
            _session.Send("sTowerInfo 0");
        }
    }
}
