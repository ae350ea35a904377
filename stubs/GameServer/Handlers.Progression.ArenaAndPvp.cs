// The game-server stand-in: the arena (opponents, fights, award boxes), player duels, the colosseum (pet arena) and the PvP activities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>A role's arena: its 15 opponents (3 groups of 5; group 0 the strongest, its box the best), those fought,
    /// the box of each group (0 shut, 1 opened, else the time its delay ends) and when the opponents change by
    /// themselves.</summary>
    internal class ArenaState
    {
        public List<Role> opponents = new List<Role>();
        public HashSet<long> fought = new HashSet<long>();
        public DateTime[] boxEnd = new DateTime[3];
        public bool[] boxOpened = new bool[3];
        public DateTime refreshAt;
        /// <summary>"enemyId,enemyName,isWin,rank,time", newest first.</summary>
        public List<string> history = new List<string>();
    }

    /// <summary>A place on the colosseum ladder (a role, or a robot of id 1..PitRobots), its pet formation ("pos,1,partnerId"
    /// entries), its eggs, the day its daily bonus was last claimed and its fight reports (oldest first).</summary>
    internal class PitPlace
    {
        public Role role;
        public List<KeyValuePair<int, long>> form = new List<KeyValuePair<int, long>>();
        public PitEgg[] eggs = new PitEgg[4];
        public DateTime bonusDay;
        public List<string> history = new List<string>();
    }

    /// <summary>A colosseum egg: PitEggData id (quality), status (1 none, 2 laid, 3 hatching, 4 hatched) and the hatch end.</summary>
    internal class PitEgg
    {
        public int id, quality, status = 1;
        public DateTime end;
    }

    internal partial class Handlers
    {
        /// <summary>ArenaManager.arenaGroupNum, arenaBattePlayerNum.</summary>
        private const int ArenaGroups = 3, ArenaGroupSize = 5;
        /// <summary>The opponents of every arena change by themselves this often.</summary>
        private static readonly TimeSpan ArenaRefreshPeriod = TimeSpan.FromHours(2);
        private const int ArenaHistoryMax = 20;

        /// <summary>PvP activity records: role id → PvpActivityType → fights, wins, score; the roles waiting for a
        /// match, with the type.</summary>
        private readonly Dictionary<long, Dictionary<int, int[]>> mPvpRecords = new Dictionary<long, Dictionary<int, int[]>>();
        private readonly List<KeyValuePair<Role, int>> mPvpWaiting = new List<KeyValuePair<Role, int>>();
        /// <summary>Score a PvP activity fight wins or loses.</summary>
        private const int PvpWinPoint = 20, PvpLosePoint = 10;

        private readonly Dictionary<long, ArenaState> mArenas = new Dictionary<long, ArenaState>();
        /// <summary>Arena robots (opponents that are no role) get ids below 0.</summary>
        private long mNextRobotId = -1;

        partial void RegisterArenaAndPvp()
        {
            mTable["cArenaQuery"] = ArenaQuery;
            mTable["cArenaRefresh"] = ArenaRefresh;
            mTable["cArenaChallenge"] = ArenaChallenge;
            mTable["cArenaAwardBox"] = ArenaAwardBox;
            mTable["cArenaKillBoxDelay"] = ArenaKillBoxDelay;
            mTable["cArenaHistoryQuery"] = ArenaHistoryQuery;
            mTable["cBattleStart"] = DuelStart;
            mTable["cPVPQuery"] = PvpQuery;
            mTable["cPVPStartMatch"] = PvpStartMatch;
            mTable["cPvpActivityStart"] = PvpActivityStart;
            mTable["cPVPAwardGet"] = PvpAwardGet;
            mTable["cPAQuery"] = PAQuery;
            mTable["cPADailyBonus"] = PADailyBonus;
            mTable["cMatrixQuery"] = MatrixQuery;
            mTable["cMatrixSet"] = MatrixSet;
            mTable["cPABattle"] = PABattle;
            mTable["cPAHatchEgg"] = PAHatchEgg;
            mTable["cPAClearHatchingTime"] = PAClearHatchingTime;
            mTable["cPAGetEggAward"] = PAGetEggAward;
            mTable["cPABattleHistory"] = PABattleHistory;
        }

        // ---------------- arena ----------------

        private ArenaState ArenaOf(Role _role)
        {
            ArenaState a;
            if (!mArenas.TryGetValue(_role.id, out a))
            {
                a = new ArenaState();
                mArenas[_role.id] = a;
            }
            if (DateTime.Now >= a.refreshAt)
                NewOpponents(_role, a);
            return a;
        }

        /// <summary>New opponents: the other roles nearest in arena score, then robots at the role's level, strongest
        /// first; nobody fought, every box shut.</summary>
        private void NewOpponents(Role _role, ArenaState _a)
        {
            long score = AttrOf(_role, "arenascore");
            List<Role> list = mWorld.Roles().Where(r => r != _role).OrderBy(r => Math.Abs(AttrOf(r, "arenascore") - score))
                .Take(ArenaGroups * ArenaGroupSize).ToList();
            List<JsonElement> heroes = mWorld.config.Rows("PartnerCreateTable");
            while (list.Count < ArenaGroups * ArenaGroupSize && heroes.Count > 0)
                list.Add(ArenaRobot(_role.level, heroes[list.Count % heroes.Count]));
            _a.opponents = list.OrderByDescending(r => TeamCombatValue(r)).ToList();
            _a.fought.Clear();
            _a.boxEnd = new DateTime[ArenaGroups];
            _a.boxOpened = new bool[ArenaGroups];
            _a.refreshAt = DateTime.Now + ArenaRefreshPeriod;
        }

        /// <summary>A robot: a hero of the creation choices (its first cloth) at a level, with only its master partner.</summary>
        private Role ArenaRobot(int _level, JsonElement _hero)
        {
            Role r = new Role();
            r.id = mNextRobotId--;
            r.partnerid = Config.Int(_hero, "partnerid");
            int cloth;
            int.TryParse(Config.Str(_hero, "modelids").Split(',')[0], out cloth);
            r.cloth = cloth;
            r.name = "Gladiator" + (-r.id);
            r.level = _level;
            JsonElement? data = mWorld.config.Row("PartnerTable", r.partnerid);
            r.career = data.HasValue ? Config.Int(data.Value, "career") : 0;
            Partner master = new Partner();
            master.id = r.masterPartnerId;
            master.configid = r.partnerid;
            master.career = r.career;
            master.level = _level;
            master.combatState = 2;
            r.partners.Add(master);
            return r;
        }

        /// <summary>The fighting strength of a role's team: its fighters' strengths added up.</summary>
        private int TeamCombatValue(Role _role)
        {
            Battle b = new Battle();
            b.role = _role;
            AddRoleFighters(b, _role, Fighter.CampPartner);
            return b.fighters.Sum(f => CombatValue(f));
        }

        /// <summary>A fighter's strength as the client reckons it (WinFormula.GetCombatValue): its attributes, each times its
        /// AttributeParamData combatParam (the rows above 0, as MainGame.InitData loads them).</summary>
        private int CombatValue(Fighter _f)
        {
            return mWorld.config.Rows("AttributeParamTable").Where(r => Config.Int(r, "combatParam") > 0)
                .Sum(r => (int)(typeof(Fighter).GetField(Config.Str(r, "attribute"))?.GetValue(_f) ?? 0) * Config.Int(r, "combatParam"));
        }

        /// <summary>The box state list as ArenaManager reads it: 1 opened, the seconds of delay left, else 0.</summary>
        private static string ArenaBoxState(ArenaState _a)
        {
            List<string> state = new List<string>();
            for (int i = 0; i < ArenaGroups; i++)
            {
                int left = (int)Math.Ceiling((_a.boxEnd[i] - DateTime.Now).TotalSeconds);
                state.Add(_a.boxOpened[i] ? "1" : left > 1 ? left.ToString() : "0");
            }
            return string.Join(",", state);
        }

        private static bool ArenaGroupFought(ArenaState _a, int _group)
        {
            for (int i = _group * ArenaGroupSize; i < (_group + 1) * ArenaGroupSize; i++)
            {
                if (i >= _a.opponents.Count || !_a.fought.Contains(_a.opponents[i].id))
                    return false;
            }
            return true;
        }

        /// <summary>The role's arena attributes (score, rank among all roles by score, fights rewarded today), then
        /// sArenaQuery(state:worldRefreshCD:teams), a team "id,name,combatval,level,cloth,career,hasFight".</summary>
        private void SendArena(Session _session, Role _role, ArenaState _a)
        {
            long score = AttrOf(_role, "arenascore");
            Attr(_session, "arenascore", score);
            Attr(_session, "arenarank", 1 + mWorld.Roles().Count(r => AttrOf(r, "arenascore") > score));
            Attr(_session, "arena_exp_count", AttrOf(_role, "arena_exp_count"));
            List<string> teams = new List<string>();
            foreach (Role r in _a.opponents)
                teams.Add(r.id + "," + r.name + "," + TeamCombatValue(r) + "," + r.level + "," + r.cloth + "," + r.career + ","
                    + (_a.fought.Contains(r.id) ? 1 : 0));
            _session.Send("sArenaQuery " + ArenaBoxState(_a) + " " + (int)Math.Ceiling((_a.refreshAt - DateTime.Now).TotalSeconds) + " "
                + (teams.Count == 0 ? "0" : string.Join(";", teams)));
        }

        /// <summary>cArenaQuery → the arena as it stands (new opponents once the refresh time has passed).</summary>
        private void ArenaQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            SendArena(_session, role, ArenaOf(role));
        }

        /// <summary>cArenaRefresh → new opponents now, for GameParamData.refreshMallMoney mall money.</summary>
        private void ArenaRefresh(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            ArenaState a = ArenaOf(role);
            JsonElement? param = mWorld.config.Row("GameParamTable", 1);
            if (!Pay(_session, role, 2, param.HasValue ? Config.Int(param.Value, "refreshMallMoney") : 0))
                throw new RequestException("too little mall money to refresh the arena");
            NewOpponents(role, a);
            SendArena(_session, role, a);
        }

        /// <summary>cArenaChallenge id sceneid → sCombatStart of an arena battle (WinBattleType arena) on the combat map
        /// sceneid against a listed opponent not fought yet; its team is played by the server.</summary>
        private void ArenaChallenge(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long id = long.Parse(_f[0]);
            ArenaState a = ArenaOf(role);
            Role foe = a.opponents.Find(r => r.id == id);
            if (foe == null || a.fought.Contains(id))
                throw new RequestException("opponent " + id + " is not listed or already fought");
            int levelid = NeedPkMap(int.Parse(_f[1]));
            Battle b = NewBattle(role, 0, new List<string>(), foe);
            b.levelid = levelid;
            b.battleType = 3;
            b.ended = s => ArenaEnd(s, b, a);
            b.startLine = CombatStart(b, 2);
            _session.Send(CombatStart(b));
        }

        private int NeedPkMap(int _levelid)
        {
            JsonElement? level = mWorld.config.Row("LevelTable", _levelid);
            if (!level.HasValue || Config.Int(level.Value, "levelType") != World.LevelCombat)
                throw new RequestException("level " + _levelid + " is no combat map");
            return _levelid;
        }

        /// <summary>An arena battle's end: the opponent counts as fought; a win adds the arena level's arenaWinPoint, a
        /// loss takes its arenaLosePoint; the first wins of the day (the arena activity's count) give the level's exp
        /// and gold (LevelUpData circleTaskExp and gold × arenaexp, arenaGold / 10). A group all fought starts its box's
        /// delay (ArenaAwardData.delay minutes). Then sArenaResult.</summary>
        private void ArenaEnd(Session _session, Battle _b, ArenaState _a)
        {
            Role role = _b.role;
            Role foe = _b.foe;
            bool won = _b.winners.Contains(role.id);
            _a.fought.Add(foe.id);
            long score = AttrOf(role, "arenascore");
            JsonElement? level = ArenaLevel(score);
            if (level.HasValue)
                score = won ? score + Config.Int(level.Value, "arenaWinPoint") : Math.Max(0, score - Config.Int(level.Value, "arenaLosePoint"));
            SetAttr(_session, role, "arenascore", score);
            Attr(_session, "arenarank", 1 + mWorld.Roles().Count(r => AttrOf(r, "arenascore") > score));
            JsonElement? activity = mWorld.config.Row("ActivityTable", 2);
            long count = AttrOf(role, "arena_exp_count");
            JsonElement? levelUp = mWorld.config.Row("LevelUpTable", role.level);
            if (won && level.HasValue && levelUp.HasValue && activity.HasValue && count < Config.Int(activity.Value, "count"))
            {
                SetAttr(_session, role, "arena_exp_count", count + 1);
                SetAttr(_session, role, "gold", AttrOf(role, "gold") + Config.Int(levelUp.Value, "gold") * Config.Int(level.Value, "arenaGold") / 10);
                AddRoleExp(_session, role, Config.Int(levelUp.Value, "circleTaskExp") * Config.Int(level.Value, "arenaexp") / 10);
            }
            int group = _a.opponents.IndexOf(foe) / ArenaGroupSize;
            JsonElement? box = mWorld.config.Row("ArenaAwardTable", group + 1);
            if (ArenaGroupFought(_a, group) && box.HasValue)
                _a.boxEnd[group] = DateTime.Now.AddMinutes(Config.Int(box.Value, "delay"));
            _a.history.Insert(0, foe.id + "," + foe.name + "," + (won ? 1 : 0) + "," + (1 + mWorld.Roles().Count(r => AttrOf(r, "arenascore") > score))
                + "," + DateTimeOffset.Now.ToUnixTimeSeconds());
            if (_a.history.Count > ArenaHistoryMax)
                _a.history.RemoveAt(ArenaHistoryMax);
            AddLiveness(_session, role, ActivityArena);
            _session.Send("sArenaResult");
        }

        /// <summary>The ArenaLevelData row whose point range holds the score, else the last (ArenaManager.GetArenaLevelData).</summary>
        private JsonElement? ArenaLevel(long _score)
        {
            JsonElement? last = null;
            foreach (JsonElement row in mWorld.config.Rows("ArenaLevelTable"))
            {
                last = row;
                if (_score >= Config.Int(row, "startPoint") && _score <= Config.Int(row, "endPoint"))
                    return row;
            }
            return last;
        }

        /// <summary>cArenaAwardBox idx → a box whose group is all fought, shut and past its delay opens: its award
        /// (ArenaAwardData.awardID), then sArenaBoxState.</summary>
        private void ArenaAwardBox(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int idx = int.Parse(_f[0]);
            ArenaState a = ArenaOf(role);
            JsonElement box = NeedRow("ArenaAwardTable", idx + 1);
            if (idx < 0 || idx >= ArenaGroups || !ArenaGroupFought(a, idx) || a.boxOpened[idx] || a.boxEnd[idx] > DateTime.Now)
                throw new RequestException("arena box " + idx + " cannot be opened");
            a.boxOpened[idx] = true;
            GiveAward(_session, role, Config.Int(box, "awardID"), 1);
            _session.Send("sArenaBoxState " + ArenaBoxState(a));
        }

        /// <summary>cArenaKillBoxDelay boxID → a box's running delay ends at once, for ArenaAwardData.needMoney money a
        /// started oneTime minutes left (one minute at least), then sArenaKillBoxDelay(boxID).</summary>
        private void ArenaKillBoxDelay(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int idx = int.Parse(_f[0]);
            ArenaState a = ArenaOf(role);
            JsonElement box = NeedRow("ArenaAwardTable", idx + 1);
            if (idx < 0 || idx >= ArenaGroups || a.boxOpened[idx] || a.boxEnd[idx] <= DateTime.Now)
                throw new RequestException("arena box " + idx + " has no delay");
            int minutes = Math.Max(1, (int)(a.boxEnd[idx] - DateTime.Now).TotalMinutes);
            int oneTime = Math.Max(1, Config.Int(box, "oneTime"));
            if (!Pay(_session, role, 1, (minutes + oneTime - 1) / oneTime * Config.Int(box, "needMoney")))
                throw new RequestException("too little money to open arena box " + idx + " early");
            a.boxEnd[idx] = DateTime.MinValue;
            _session.Send("sArenaKillBoxDelay " + idx);
        }

        /// <summary>cArenaHistoryQuery → sArenaHistoryQuery(history), newest first, "0" when none.</summary>
        private void ArenaHistoryQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            ArenaState a = ArenaOf(role);
            _session.Send("sArenaHistoryQuery " + (a.history.Count == 0 ? "0" : string.Join(";", a.history)));
        }

        // ---------------- duel ----------------

        /// <summary>cBattleStart levelid targetid: the answer to the challenge of targetid (cChallenge, Handlers.Social.cs)
        /// → sCombatStart of a duel (WinBattleType pvp) on the combat map levelid against the challenger's team, to both:
        /// each fights it from its own client (a side whose client does not set it up is played by the server). The
        /// challenger must still be online. The two become each other's recent foes.</summary>
        private void DuelStart(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long target = long.Parse(_f[1]);
            long from;
            if (!mChallenges.TryGetValue(role.id, out from) || from != target)
                throw new RequestException("no challenge from " + target);
            Role foe = mWorld.FindRole(target);
            if (foe == null || mWorld.SessionOf(foe) == null)
                throw new RequestException(target + " is offline");
            int levelid = NeedPkMap(int.Parse(_f[0]));
            mChallenges.Remove(role.id);
            Battle b = NewBattle(role, 0, new List<string>(), foe);
            b.levelid = levelid;
            b.battleType = 2;
            b.ended = s => { };
            b.foeFights = true;
            b.startLine = CombatStart(b, 2);
            _session.Send(CombatStart(b));
            b.watchers.Add(mWorld.SessionOf(foe));
            mWorld.SessionOf(foe).Send(CombatStart(b, 0, false, foe));
            MeetRecent(role, foe, FlFoe);
        }

        // ---------------- PvP activities (1v1, 5v5) ----------------

        /// <summary>PvpActivityType pvp1v1 1, pvp5v5 5: the activities played on this server.</summary>
        private static int NeedPvpType(string _f)
        {
            int type = int.Parse(_f);
            if (type != 1 && type != 5)
                throw new RequestException("pvp type " + type);
            return type;
        }

        private int[] PvpRecord(Role _role, int _type)
        {
            Dictionary<int, int[]> records;
            if (!mPvpRecords.TryGetValue(_role.id, out records))
                mPvpRecords[_role.id] = records = new Dictionary<int, int[]>();
            int[] r;
            if (!records.TryGetValue(_type, out r))
                records[_type] = r = new int[3];
            return r;
        }

        /// <summary>sPVPQuery(npvpType:combatCount:winCount:score).</summary>
        private void SendPvpRecord(Session _session, Role _role, int _type)
        {
            int[] r = PvpRecord(_role, _type);
            _session.Send("sPVPQuery " + _type + " " + r[0] + " " + r[1] + " " + r[2]);
        }

        /// <summary>cPVPQuery npvpType → the role's claimed awards (pvpaward) and its record in the activity.</summary>
        private void PvpQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = NeedPvpType(_f[0]);
            Attr(_session, "pvpaward", AttrOf(role, "pvpaward"));
            SendPvpRecord(_session, role, type);
        }

        /// <summary>Takes the role off the waiting list; sPvpMatchStart(0:type) when it was waiting.</summary>
        private void PvpStopWaiting(Session _session, Role _role)
        {
            int i = mPvpWaiting.FindIndex(w => w.Key == _role);
            if (i < 0)
                return;
            int type = mPvpWaiting[i].Value;
            mPvpWaiting.RemoveAt(i);
            if (_session != null)
                _session.Send("sPvpMatchStart 0 " + type);
        }

        /// <summary>cPVPStartMatch npvpType start: 1 matches the role with a player already waiting for the activity (online,
        /// on a map): both stop waiting (sPvpMatchStart 0) and the role fights the other's team, which the server plays
        /// (sCombatStart, WinBattleType pvp, on the town's pvp map); with nobody waiting the role waits
        /// (sPvpMatchStart 1). 0 stops waiting.</summary>
        private void PvpStartMatch(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int type = NeedPvpType(_f[0]);
            PvpStopWaiting(_session, role);
            if (_f[1] != "1")
                return;
            mPvpWaiting.RemoveAll(w => mWorld.SessionOf(w.Key) == null || !mWorld.SessionOf(w.Key).inMap);
            KeyValuePair<Role, int> other = mPvpWaiting.Find(w => w.Value == type);
            if (other.Key == null)
            {
                mPvpWaiting.Add(new KeyValuePair<Role, int>(role, type));
                _session.Send("sPvpMatchStart 1 " + type);
                return;
            }
            Role foe = other.Key;
            PvpStopWaiting(mWorld.SessionOf(foe), foe);
            _session.Send("sPvpMatchStart 0 " + type);
            JsonElement? town = mWorld.config.Row("LevelTable", mWorld.TownLevel());
            int levelid = NeedPkMap(town.HasValue ? Config.Int(town.Value, "pvpLevelID") : 0);
            Battle b = NewBattle(role, 0, new List<string>(), foe);
            b.levelid = levelid;
            b.battleType = 2;
            b.ended = s => PvpEnd(b, type);
            b.startLine = CombatStart(b, 2);
            _session.Send(CombatStart(b));
        }

        /// <summary>A PvP activity fight's end, for each side: a fight counted, a win and PvpWinPoint score to the winner,
        /// PvpLosePoint off the loser's (not below 0); sPvpCombatResult(npvpType:turn:name:point:success) with the other's
        /// name, then the record (sPVPQuery).</summary>
        private void PvpEnd(Battle _b, int _type)
        {
            foreach (Role r in new Role[] { _b.role, _b.foe })
            {
                Role other = r == _b.role ? _b.foe : _b.role;
                bool won = _b.winners.Contains(r.id);
                int[] rec = PvpRecord(r, _type);
                int before = rec[2];
                rec[0]++;
                if (won)
                    rec[1]++;
                rec[2] = won ? rec[2] + PvpWinPoint : Math.Max(0, rec[2] - PvpLosePoint);
                Session s = mWorld.SessionOf(r);
                if (s == null)
                    continue;
                s.Send("sPvpCombatResult " + _type + " " + _b.turn + " " + other.name + " " + (rec[2] - before) + " " + (won ? 1 : 0));
                SendPvpRecord(s, r, _type);
            }
        }

        /// <summary>cPvpActivityStart npvpType start → sPvpActivityStart(npvpType:start); leaving (0) stops waiting for a
        /// match.</summary>
        private void PvpActivityStart(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = NeedPvpType(_f[0]);
            int start = _f[1] == "1" ? 1 : 0;
            if (start == 0)
                PvpStopWaiting(_session, role);
            _session.Send("sPvpActivityStart " + type + " " + start);
        }

        /// <summary>cPVPAwardGet npvpType idx → the award of PVPAwardData type*100+idx once its count is reached (fights
        /// for type 0, else wins) and not claimed yet: its AwardData (awardID), and its bit (idx, 10+idx outside 1v1)
        /// set in pvpaward.</summary>
        private void PvpAwardGet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = NeedPvpType(_f[0]);
            int idx = int.Parse(_f[1]);
            JsonElement row = NeedRow("PVPAwardTable", type * 100 + idx);
            int[] rec = PvpRecord(role, type);
            long bit = 1L << (type == 1 ? idx : 10 + idx);
            long claimed = AttrOf(role, "pvpaward");
            if ((Config.Int(row, "type") == 0 ? rec[0] : rec[1]) < Config.Int(row, "count") || (claimed & bit) != 0)
                throw new RequestException("pvp award " + type + "/" + idx + " cannot be claimed");
            SetAttr(_session, role, "pvpaward", claimed | bit);
            GiveAward(_session, role, Config.Int(row, "awardID"), 1);
        }

        // ---------------- colosseum (pet arena) ----------------

        /// <summary>The ladder, best first; robots hold its first places until roles beat them.</summary>
        private readonly List<PitPlace> mPitLadder = new List<PitPlace>();
        private const int PitRobots = 30, PitListed = 5;
        private int mNextEggId = 1;
        private long mNextPetRecordId = 1;

        private PitPlace PitPlaceOf(Role _role)
        {
            if (mPitLadder.Count == 0)
            {
                List<JsonElement> heroes = mWorld.config.Rows("PartnerCreateTable");
                for (int i = 1; i <= PitRobots && heroes.Count > 0; i++)
                {
                    Role robot = ArenaRobot(1, heroes[i % heroes.Count]);
                    robot.id = i;
                    robot.partners[0].id = robot.masterPartnerId;
                    PitPlace p = new PitPlace();
                    p.role = robot;
                    p.form.Add(new KeyValuePair<int, long>(0, robot.masterPartnerId));
                    mPitLadder.Add(p);
                }
            }
            PitPlace place = mPitLadder.Find(p => p.role == _role);
            if (place == null)
            {
                place = new PitPlace();
                place.role = _role;
                for (int i = 0; i < place.eggs.Length; i++)
                    place.eggs[i] = new PitEgg();
                mPitLadder.Add(place);
            }
            foreach (PitEgg e in place.eggs)
            {
                if (e.status == 3 && e.end <= DateTime.Now)
                    e.status = 4;
            }
            return place;
        }

        /// <summary>The PitData row (group) whose rank range holds the rank, else the last.</summary>
        private int PitGroup(int _rank)
        {
            int group = 0;
            foreach (JsonElement row in mWorld.config.Rows("PitTable"))
            {
                group = Config.Int(row, "id");
                if (_rank >= Config.Int(row, "rank_min") && _rank <= Config.Int(row, "rank_max"))
                    break;
            }
            return group;
        }

        private static string PitEggLine(PitEgg _e)
        {
            return _e.id + "," + _e.quality + "," + _e.status + "," + (_e.status == 3 ? new DateTimeOffset(_e.end).ToUnixTimeSeconds() : 0);
        }

        /// <summary>sPAQuery(group:rank:players:eggs): the role's place, the PitListed places just above it (the ones it may
        /// challenge; below it at the top), its eggs; then sPADailyBonus(group:rank) of the bonus waiting today, 0 0 once
        /// claimed.</summary>
        private void SendPA(Session _session, PitPlace _place)
        {
            int rank = mPitLadder.IndexOf(_place) + 1;
            List<string> players = new List<string>();
            int from = Math.Max(0, Math.Min(rank - 1 - PitListed, mPitLadder.Count - 1 - PitListed));
            for (int i = from; i < mPitLadder.Count && players.Count < PitListed; i++)
            {
                Role r = mPitLadder[i].role;
                if (r != _place.role)
                    players.Add("0," + r.id + "," + r.name + "," + r.career + "," + r.level + "," + r.partnerid + "," + r.country + ","
                        + PitGroup(i + 1) + "," + (i + 1));
            }
            List<string> eggs = new List<string>();
            foreach (PitEgg e in _place.eggs)
                eggs.Add(PitEggLine(e));
            _session.Send("sPAQuery " + PitGroup(rank) + " " + rank + " " + (players.Count == 0 ? "0" : string.Join(";", players)) + " "
                + string.Join(";", eggs));
            _session.Send(_place.bonusDay == DateTime.Today ? "sPADailyBonus 0 0" : "sPADailyBonus " + PitGroup(rank) + " " + rank);
        }

        /// <summary>cPAQuery → the role's colosseum (it joins the ladder at the bottom the first time).</summary>
        private void PAQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            SendPA(_session, PitPlaceOf(role));
        }

        /// <summary>cPADailyBonus → once a day, the daily_bonus AwardData of the group of the role's place, then
        /// sPADailyBonus 0 0.</summary>
        private void PADailyBonus(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            PitPlace place = PitPlaceOf(role);
            if (place.bonusDay == DateTime.Today)
                throw new RequestException("colosseum bonus already claimed today");
            JsonElement row = NeedRow("PitTable", PitGroup(mPitLadder.IndexOf(place) + 1));
            place.bonusDay = DateTime.Today;
            GiveAward(_session, role, Config.Int(row, "daily_bonus"), 1);
            _session.Send("sPADailyBonus 0 0");
        }

        /// <summary>sMatrixQuery(type:first), first "pos,1,partnerId;…" or "0".</summary>
        private static void SendForm(Session _session, PitPlace _place)
        {
            _session.Send("sMatrixQuery 1 " + (_place.form.Count == 0 ? "0" : string.Join(";", _place.form.Select(p => p.Key + ",1," + p.Value))));
        }

        /// <summary>cMatrixQuery type (1: the colosseum formation) → sMatrixQuery.</summary>
        private void MatrixQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (_f[0] != "1")
                throw new RequestException("formation type " + _f[0]);
            SendForm(_session, PitPlaceOf(role));
        }

        /// <summary>cMatrixSet 1 "pos,1,partnerId;…" 0 0 → the formation: the role's own partners, each once, on distinct
        /// places 0..8, no more than PitFightNumData allows at its level; then sMatrixQuery.</summary>
        private void MatrixSet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (_f[0] != "1")
                throw new RequestException("formation type " + _f[0]);
            List<KeyValuePair<int, long>> form = new List<KeyValuePair<int, long>>();
            foreach (string each in _f[1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = each.Split(',');
                int pos = int.Parse(p[0]);
                long id = long.Parse(p[2]);
                if (pos < 0 || pos > 8 || form.Exists(x => x.Key == pos || x.Value == id) || !role.partners.Exists(x => x.id == id))
                    throw new RequestException("formation entry " + each);
                form.Add(new KeyValuePair<int, long>(pos, id));
            }
            int allowed = 0;
            foreach (JsonElement row in mWorld.config.Rows("PitFightNumTable"))
            {
                if (Config.Int(row, "level") <= role.level)
                    allowed = Math.Max(allowed, Config.Int(row, "num"));
            }
            if (form.Count > allowed)
                throw new RequestException(form.Count + " pets in the formation, " + allowed + " allowed");
            PitPlace place = PitPlaceOf(role);
            place.form = form;
            SendForm(_session, place);
        }

        /// <summary>cPABattle enemy_player_id → the role's formation fights that of a place listed for it, all turns played by
        /// the server and kept in World.PetArenaRecords (the lines a replay sends: sCombatStart as a replay of an autopet
        /// battle, then sAutoPetBattle). A win takes the enemy's place (the enemy moves one down), lays an egg in a free
        /// slot (PitEggData by weight) and, into a better group, gives its first_award (sPAGroupLevelUp). Both sides get a
        /// report; then sPABattle(eggId, 0 none) and the colosseum (sPAQuery).</summary>
        private void PABattle(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long enemyId = long.Parse(_f[0]);
            PitPlace place = PitPlaceOf(role);
            PitPlace enemy = mPitLadder.Find(p => p.role.id == enemyId);
            int rank = mPitLadder.IndexOf(place);
            int from = Math.Max(0, Math.Min(rank - PitListed, mPitLadder.Count - 1 - PitListed));
            if (enemy == null || enemy == place || mPitLadder.IndexOf(enemy) < from || mPitLadder.IndexOf(enemy) >= from + PitListed + 1)
                throw new RequestException("colosseum place " + enemyId + " is not listed");
            if (place.form.Count == 0)
                throw new RequestException("no formation");

            Battle b = new Battle();
            b.id = mNextPetRecordId++;
            b.role = role;
            b.foe = enemy.role;
            b.battleType = 4;   // WinBattleType.autopet
            b.levelid = CombatLevel();
            foreach (PitPlace side in new PitPlace[] { place, enemy })
            {
                foreach (KeyValuePair<int, long> p in side.form)
                {
                    Partner partner = side.role.partners.Find(x => x.id == p.Value);
                    if (partner == null)
                        continue;
                    Fighter f = NewPartner(side.role, partner);
                    f.camp = side == place ? Fighter.CampPartner : Fighter.CampEnemy;
                    f.pos = p.Key;
                    b.fighters.Add(f);
                }
            }
            List<string> owners = new List<string>();
            foreach (PitPlace side in new PitPlace[] { place, enemy })
            {
                List<string> pets = b.fighters.FindAll(x => x.ownerId == side.role.id).Select(x => x.ToWinPbPlayer(mWorld.config)).ToList();
                if (pets.Count > 0)
                    owners.Add(side.role.id + "#" + (side == place ? 0 : 1) + "#0#0#0#0#0#" + side.role.country + "#0#" + pets[0] + "#"
                        + (pets.Count > 1 ? pets[1] : "0") + "#" + (pets.Count > 2 ? string.Join("*", pets.Skip(2)) : "0"));
            }
            // CombatType fight: only a fight plays the recorded turns (ColosseumManager.replay makes it a replay).
            string start = "sCombatStart 0 " + b.id + " 0 " + b.battleType + " " + b.levelid + " 0 0 0 0 " + owners.Count + " " + string.Join(" ", owners);
            List<string> turns = new List<string>();
            while (b.winners == null)
            {
                b.turn++;
                List<Fighter> order = b.fighters.FindAll(x => !x.isDie);
                order.Sort((x, y) => x.speed != y.speed ? y.speed.CompareTo(x.speed) : x.camp != y.camp ? x.camp.CompareTo(y.camp) : x.id.CompareTo(y.id));
                List<string> cmds = new List<string>();
                foreach (Fighter x in order)
                {
                    if (!x.isDie)
                        cmds.Add(UseSkill(b, x, x.normalSkill + ";0"));
                }
                turns.Add(b.turn + " " + (cmds.Count == 0 ? "0" : string.Join("#", cmds)));
                Decide(b);
            }
            mWorld.PetArenaRecords[b.id] = new List<string> { start, "sAutoPetBattle " + turns.Count + " " + string.Join(" ", turns) + " "
                + b.battleType + " " + b.resultType + " " + b.extraCode + " " + (b.winners.Count == 0 ? "0" : string.Join(",", b.winners)) };

            bool won = b.winners.Contains(role.id);
            int oldGroup = PitGroup(rank + 1);
            if (won && mPitLadder.IndexOf(enemy) < rank)
            {
                int to = mPitLadder.IndexOf(enemy);
                mPitLadder.Remove(place);
                mPitLadder.Insert(to, place);
            }
            int newRank = mPitLadder.IndexOf(place) + 1;
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            place.history.Add("1," + now + "," + enemy.role.name + "," + enemy.role.id + "," + newRank + "," + b.id);
            enemy.history.Add("2," + now + "," + role.name + "," + role.id + "," + (mPitLadder.IndexOf(enemy) + 1) + "," + b.id);
            int eggId = 0;
            PitEgg free = Array.Find(place.eggs, e => e.status == 1);
            if (won && free != null)
            {
                List<JsonElement> kinds = mWorld.config.Rows("PitEggTable");
                int roll = b.random.Next(Math.Max(1, kinds.Sum(k => Config.Int(k, "weight"))));
                foreach (JsonElement k in kinds)
                {
                    roll -= Config.Int(k, "weight");
                    if (roll < 0)
                    {
                        free.quality = Config.Int(k, "id");
                        break;
                    }
                }
                free.id = eggId = mNextEggId++;
                free.status = 2;
                _session.Send("sPAEgg " + PitEggLine(free).Replace(',', ' '));
            }
            int group = PitGroup(newRank);
            if (group < oldGroup)
            {
                JsonElement? row = mWorld.config.Row("PitTable", group);
                if (row.HasValue)
                    GiveAward(_session, role, Config.Int(row.Value, "first_award"), 1);
                _session.Send("sPAGroupLevelUp " + group);
            }
            AddLiveness(_session, role, ActivityColosseum);
            _session.Send("sPABattle " + eggId);
            SendPA(_session, place);
        }

        private PitEgg NeedEgg(PitPlace _place, string _id, int _status)
        {
            int id = int.Parse(_id);
            PitEgg e = Array.Find(_place.eggs, x => x.id == id && x.status == _status);
            if (e == null)
                throw new RequestException("no egg " + id + " of status " + _status);
            return e;
        }

        /// <summary>cPAHatchEgg eggId → a laid egg hatches for its PitEggData time (seconds): sPAEgg.</summary>
        private void PAHatchEgg(Session _session, string[] _f)
        {
            PitPlace place = PitPlaceOf(NeedRole(_session));
            PitEgg e = NeedEgg(place, _f[0], 2);
            e.status = 3;
            e.end = DateTime.Now.AddSeconds(Config.Int(NeedRow("PitEggTable", e.quality), "time"));
            _session.Send("sPAEgg " + PitEggLine(e).Replace(',', ' '));
        }

        /// <summary>cPAClearHatchingTime eggId → a hatching egg hatches now, for one money a started time / cost seconds left:
        /// sPAEgg.</summary>
        private void PAClearHatchingTime(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            PitPlace place = PitPlaceOf(role);
            PitEgg e = NeedEgg(place, _f[0], 3);
            JsonElement row = NeedRow("PitEggTable", e.quality);
            long left = Math.Max(1, (long)Math.Ceiling((e.end - DateTime.Now).TotalSeconds));
            long cost = (left - 1) / Math.Max(1, Config.Int(row, "time") / Math.Max(1, Config.Int(row, "cost"))) + 1;
            if (!Pay(_session, role, 1, cost))
                throw new RequestException("too little money to hatch egg " + e.id);
            e.status = 4;
            _session.Send("sPAEgg " + PitEggLine(e).Replace(',', ' '));
        }

        /// <summary>cPAGetEggAward eggId → a hatched egg gives its PitEggData awardID and its slot empties: sPAEgg.</summary>
        private void PAGetEggAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            PitPlace place = PitPlaceOf(role);
            PitEgg e = NeedEgg(place, _f[0], 4);
            GiveAward(_session, role, Config.Int(NeedRow("PitEggTable", e.quality), "awardID"), 1);
            e.status = 1;
            _session.Send("sPAEgg " + PitEggLine(e).Replace(',', ' '));
        }

        /// <summary>cPABattleHistory → sPABattleHistory(history), the role's reports, oldest first.</summary>
        private void PABattleHistory(Session _session, string[] _f)
        {
            PitPlace place = PitPlaceOf(NeedRole(_session));
            _session.Send("sPABattleHistory " + (place.history.Count == 0 ? "0" : string.Join(";", place.history)));
        }
    }
}
