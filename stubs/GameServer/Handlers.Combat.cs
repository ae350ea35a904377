// The game-server stand-in: battles (chapter level challenges, field encounters) played out turn by turn on the server; watching, replays.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>One fighter of a battle, with the attributes the damage formula reads (AttributeData).</summary>
    internal class Fighter
    {
        /// <summary>WinCombatCamp: Partner 0 (the role's side), Enemy 1.</summary>
        public const int CampPartner = 0, CampEnemy = 1;
        /// <summary>WinPbPlayerType.</summary>
        public const int TypePartner = 0, TypeMob = 1;

        public long id;
        public long ownerId;
        public int camp;
        public int type;
        public int configid;
        public string name = "0";
        public int pos;
        public int career;
        public int hp, maxhp, mp, maxmp;
        public int atk, def, matk, mdef, speed, bisha, mingzhong, shanbi;
        public int normalSkill;
        public List<int> skills = new List<int>();
        /// <summary>The learned skills' levels (1 when missing).</summary>
        public Dictionary<int, int> skillLevels = new Dictionary<int, int>();

        public int SkillLevel(int _skill)
        {
            int level;
            return skillLevels.TryGetValue(_skill, out level) ? level : 1;
        }
        /// <summary>Defending this turn: physical damage taken is halved.</summary>
        public bool defense;
        /// <summary>On the field (a partner called back by a summon is not).</summary>
        public bool onField = true;

        public bool isDie { get { return hp <= 0; } }

        /// <summary>WinPbPlayer: 15 "|" fields (skills "id,level,costmp" joined by ";", no buffs "0").</summary>
        public string ToWinPbPlayer(Config _config)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(id).Append('|').Append(ownerId).Append('|').Append(string.IsNullOrEmpty(name) ? "0" : name).Append('|')
              .Append(type).Append('|').Append(configid).Append('|').Append(pos).Append('|').Append(hp).Append('|').Append(maxhp)
              .Append('|').Append(mp).Append('|').Append(maxmp).Append('|').Append(defense ? 1 : 0).Append('|')
              .Append(isDie ? 1 : 0).Append('|');
            if (skills.Count == 0)
                sb.Append('0');
            for (int i = 0; i < skills.Count; i++)
                sb.Append(i > 0 ? ";" : "").Append(skills[i]).Append(',').Append(SkillLevel(skills[i])).Append(',')
                  .Append(Handlers.SkillCostMp(_config, skills[i], SkillLevel(skills[i])));
            sb.Append("|0|").Append(career);
            return sb.ToString();
        }

        /// <summary>WinPbSyncPlayer: "id|pos|hp|mp|defense|dieType|buffs".</summary>
        public string ToWinPbSyncPlayer()
        {
            return id + "|" + pos + "|" + hp + "|" + mp + "|" + (defense ? 1 : 0) + "|" + (isDie ? 1 : 0) + "|0";
        }
    }

    /// <summary>A battle of one role against mobs (of a chapter level, or a field's encounter).</summary>
    internal class Battle
    {
        /// <summary>Where the battle stands between the client's requests.</summary>
        public enum State { created, started, wait, played, over }

        public const int MaxTurn = 10;

        public long id;
        public Role role;
        public int chapterid;
        public int levelid;
        public int battleType = 1;  // WinBattleType.normalpve
        public int turn;
        public State state = State.created;
        public List<Fighter> fighters = new List<Fighter>();
        /// <summary>This turn's commands of the role's fighters: fighter id → (WinCommandType, info).</summary>
        public Dictionary<long, KeyValuePair<int, string>> commands = new Dictionary<long, KeyValuePair<int, string>>();
        /// <summary>The result once decided: WCResultType, WCResultExtraCode, winning team ids.</summary>
        public int resultType, extraCode;
        public List<long> winners;
        public Random random = new Random();
        /// <summary>The battle's start as a replay shows it (sCombatStart, CombatType 2), and each line the fighter got
        /// since (waits, turns, the result): what a replay plays.</summary>
        public string startLine;
        public List<string> record = new List<string>();
        /// <summary>The connections watching the battle.</summary>
        public List<Session> watchers = new List<Session>();
        /// <summary>The role fought instead of mobs (a duel, an arena opponent), and what ends the battle in place of the
        /// chapter level's result (Handlers.Progression.ArenaAndPvp.cs).</summary>
        public Role foe;
        /// <summary>The foe fights from its own client too (a duel, Handlers.Progression.ArenaAndPvp.cs): it is shown the battle as it
        /// goes, its fighters take its commands, and each step waits for the ask of every side whose client set it up.</summary>
        public bool foeFights;
        public HashSet<Role> joined = new HashSet<Role>(), asked = new HashSet<Role>();
        public Action<Session> ended;
        /// <summary>Raised once the battle is over or stopped (Handlers.Combat.NpcBattles.cs).</summary>
        public Action stopped;

        public Fighter Find(long _id)
        {
            return fighters.Find(f => f.id == _id);
        }

        public List<Fighter> Live(int _camp)
        {
            return fighters.FindAll(f => f.camp == _camp && f.onField && !f.isDie);
        }
    }

    internal partial class Handlers
    {
        /// <summary>WinCommandType.</summary>
        private const int CmdDefense = 0, CmdSwap = 1, CmdEscape = 2, CmdItem = 3, CmdSummon = 4, CmdAttack = 5, CmdSkill = 6,
            CmdNoteSkill = 7, CmdGrabPet = 8;
        /// <summary>DamageType.</summary>
        private const int DamageGongji = 0, DamageShanbi = 1, DamageBaoji = 2, DamageHide = 5;
        /// <summary>WinFormula.AttributeRate: attributes in per mille.</summary>
        private const int AttributeRate = 1000;

        private readonly Dictionary<long, Battle> mBattles = new Dictionary<long, Battle>();
        /// <summary>The last battle each role saw to its result.</summary>
        private readonly Dictionary<Role, long> mEnded = new Dictionary<Role, long>();
        /// <summary>The last won battle of each chapter level, for replays (cCombatRecord).</summary>
        private readonly Dictionary<int, Battle> mRecords = new Dictionary<int, Battle>();
        private long mNextBattleId = 1;

        partial void RegisterCombat()
        {
            mTable["cLevelChallenge"] = LevelChallenge;
            mTable["cTriggerBattleCheck"] = TriggerBattleCheck;
            mTable["cWinCombatStart"] = WinCombatStart;
            mTable["cCombatOverTurn"] = CombatOverTurn;
            mTable["cWinCombatCommand"] = WinCombatCommand;
            mTable["cCombatGiveUp"] = CombatGiveUp;
            mTable["cCombatSync"] = CombatSync;
            mTable["cWatchMatch"] = WatchMatch;
            mTable["cCombatRecord"] = CombatRecord;
        }

        // ---------------- start ----------------

        /// <summary>cLevelChallenge levelid npcid type → sCombatStart: the role fights the chapter level's mobs (CombatData of
        /// the same id, "mobId;ai" per slot, else its showMob) on the first combat map. The level's vp is paid. The role stays
        /// on its map meanwhile: after the battle the client goes back to it without asking.</summary>
        private void LevelChallenge(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int chapterid = int.Parse(_f[0]);
            JsonElement? chapter = mWorld.config.Row("ChapterLevelTable", chapterid);
            if (!chapter.HasValue)
                throw new RequestException("no chapter level " + chapterid);
            if (role.level < Config.Int(chapter.Value, "needLevel"))
                throw new RequestException("level " + role.level + " below chapter level " + chapterid);
            int needVp = Config.Int(chapter.Value, "needVp");
            long vp;
            role.attrs.TryGetValue("vp", out vp);
            if (vp < needVp)
                throw new RequestException("vp " + vp + " below " + needVp);
            List<string> mobs = CombatMobs(chapterid);
            if (mobs.Count == 0 && Config.Int(chapter.Value, "showMob") > 0)
                mobs.Add(Config.Int(chapter.Value, "showMob").ToString());
            Battle b = NewBattle(role, chapterid, mobs);
            AddWildPets(b, chapterid);
            if (needVp > 0)
            {
                role.attrs["vp"] = vp - needVp;
                Attr(_session, "vp", vp - needVp);
            }
            b.startLine = CombatStart(b, 2);
            _session.Send(CombatStart(b));
        }

        /// <summary>cTriggerBattleCheck (sent now and then while the role walks a map with step encounters, LevelData
        /// combatType 1, its level within combatLevelMin..combatLevelMax) → sCombatStart of a battle against the map's
        /// encounter team: CombatData of the map's id. Nothing on other maps.</summary>
        private void TriggerBattleCheck(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            JsonElement? level = mWorld.config.Row("LevelTable", role.map);
            if (!level.HasValue || Config.Int(level.Value, "combatType") != 1)
                throw new RequestException("map " + role.map + " has no step encounters");
            if (role.level < Config.Int(level.Value, "combatLevelMin") || role.level > Config.Int(level.Value, "combatLevelMax"))
                throw new RequestException("level " + role.level + " outside the encounters of map " + role.map);
            Battle b = NewBattle(role, 0, CombatMobs(role.map));
            AddWildPets(b, role.map);
            b.startLine = CombatStart(b, 2);
            _session.Send(CombatStart(b));
        }

        /// <summary>The "mobId;ai" entries of a CombatData row (one per slot), none when there is no such row.</summary>
        private List<string> CombatMobs(int _combatid)
        {
            List<string> mobs = new List<string>();
            JsonElement? combat = mWorld.config.Row("CombatTable", _combatid);
            if (combat.HasValue && combat.Value.TryGetProperty("mob", out JsonElement list) && list.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement m in list.EnumerateArray())
                    mobs.Add(m.GetString());
            }
            return mobs;
        }

        /// <summary>A new battle of the role against these mobs (by slot), or against another role's team, on the first combat
        /// map. A battle of the role the client never finished (it left or lost the connection) ends here.</summary>
        private Battle NewBattle(Role _role, int _chapterid, List<string> _mobs, Role _foe = null)
        {
            int levelid = CombatLevel();
            if (levelid == 0)
                throw new RequestException("no combat map");
            Battle b = new Battle();
            b.id = mNextBattleId++;
            b.role = _role;
            b.chapterid = _chapterid;
            b.levelid = levelid;
            AddRoleFighters(b, _role, Fighter.CampPartner);
            b.foe = _foe;
            if (_foe != null)
                AddRoleFighters(b, _foe, Fighter.CampEnemy);
            for (int pos = 0; pos < _mobs.Count; pos++)
            {
                if (string.IsNullOrEmpty(_mobs[pos]))
                    continue;
                int mobid = int.Parse(_mobs[pos].Split(';')[0]);
                if (mWorld.config.Row("MobTable", mobid).HasValue)
                    b.fighters.Add(NewMob(mobid, pos));
            }
            if (b.Live(Fighter.CampEnemy).Count == 0)
                throw new RequestException("no mobs to fight");
            foreach (Battle old in new List<Battle>(mBattles.Values))
            {
                if (old.role == _role)
                {
                    mBattles.Remove(old.id);
                    StopWatchers(old);
                }
            }
            mBattles[b.id] = b;
            return b;
        }

        /// <summary>The first combat map in LevelData (by id), or 0.</summary>
        private int CombatLevel()
        {
            int level = 0;
            foreach (JsonElement row in mWorld.config.Rows("LevelTable"))
            {
                int id = Config.Int(row, "id");
                if (Config.Int(row, "levelType") == World.LevelCombat && (level == 0 || id < level))
                    level = id;
            }
            return level;
        }

        /// <summary>A role's fighters on a side: its master partner in the back row (slot 7) and its combat partner (combat
        /// state 2) in front of it (slot 2).</summary>
        private void AddRoleFighters(Battle _b, Role role, int _camp)
        {
            foreach (Partner p in role.partners)
            {
                bool master = p.id == role.masterPartnerId;
                if (master || (p.combatState == 2 && !_b.fighters.Exists(f => f.ownerId == role.id && f.id != role.masterPartnerId)))
                {
                    Fighter f = NewPartner(role, p);
                    f.camp = _camp;
                    _b.fighters.Add(f);
                }
            }
        }

        /// <summary>A fighter of the role's partner, its attributes from its PartnerData's AttributeData, its skills those of
        /// its lineup.</summary>
        private Fighter NewPartner(Role _role, Partner _p)
        {
            bool master = _p.id == _role.masterPartnerId;
            JsonElement? data = mWorld.config.Row("PartnerTable", _p.configid);
            Fighter f = new Fighter();
            f.id = _p.id;
            f.ownerId = _role.id;
            f.camp = Fighter.CampPartner;
            f.type = Fighter.TypePartner;
            f.configid = _p.configid;
            f.name = master ? _role.name : _p.name;
            f.career = _p.career;
            f.pos = master ? 7 : 2;
            if (data.HasValue)
            {
                SetAttributes(f, Config.Int(data.Value, "attributeID"));
                f.normalSkill = Config.Int(data.Value, "normalSkill");
            }
            AddEquips(f, _role, _p);
            AddPoints(f, _p, master);
            foreach (PartnerSkill k in _p.skills)
            {
                if (k.place == 1)
                {
                    f.skills.Add(k.configid);
                    f.skillLevels[k.configid] = k.level;
                }
            }
            return f;
        }

        /// <summary>The pieces the partner wears, as EquipInfo sums them for PartnerInfo.CalculaAttribute: each drawn
        /// EquipAttributeData row, the piece's growAttributeID AttributeData times its strengthen level, each washed-in
        /// EquipSpecialData that is no skill (skillID 0) and each inlaid jewel's AttributeData (ItemData inlayWeapon on a
        /// weapon, type 0, else inlayArmor).</summary>
        private void AddEquips(Fighter _f, Role _role, Partner _p)
        {
            foreach (BagEquip e in _role.equips.FindAll(e => e.partnerid == _p.id))
            {
                JsonElement data = NeedRow("EquipTable", e.configid);
                foreach (string id in e.attributeid.Split(','))
                {
                    JsonElement? row = mWorld.config.Row("EquipAttributeTable", int.Parse(id));
                    if (row.HasValue)
                        AddAttribute(_f, Config.Str(row.Value, "attribute"), Config.Int(row.Value, "value"));
                }
                AddAttributeSet(_f, Config.Int(data, "growAttributeID"), e.strengthen);
                foreach (string id in e.washid.Split(','))
                {
                    JsonElement? special = mWorld.config.Row("EquipSpecialTable", int.Parse(id));
                    if (special.HasValue && Config.Int(special.Value, "skillID") <= 0)
                        AddAttribute(_f, Config.Str(special.Value, "attribute"), Config.Int(special.Value, "addvalue"));
                }
                foreach (string id in e.jewelid.Split(','))
                {
                    JsonElement? jewel = mWorld.config.Row("ItemTable", int.Parse(id));
                    if (jewel.HasValue)
                        AddAttributeSet(_f, Config.Int(jewel.Value, Config.Int(data, "type") == 0 ? "inlayWeapon" : "inlayArmor"), 1);
                }
            }
        }

        /// <summary>An AttributeData row's attributes, _times over.</summary>
        private void AddAttributeSet(Fighter _f, int _attributeid, int _times)
        {
            JsonElement? a = mWorld.config.Row("AttributeTable", _attributeid);
            if (a.HasValue)
            {
                foreach (JsonProperty attribute in a.Value.EnumerateObject())
                {
                    if (attribute.Name != "id")
                        AddAttribute(_f, attribute.Name, Config.Int(a.Value, attribute.Name) * _times);
                }
            }
        }

        private static void AddAttribute(Fighter _f, string _attribute, int _value)
        {
            var field = typeof(Fighter).GetField(_attribute);
            field?.SetValue(_f, (int)field.GetValue(_f) + _value);
        }

        /// <summary>The allocated points' part of the main attributes, as PartnerInfo.CalculaAttribute reckons it: each
        /// point times its weight in Master/PartnerAttributeGrowTable over 1000², times the growth over 1000 (1000 for the
        /// master, else PartnerGrowthData value + crystalBonusGrowth a holy stone), for a partner then times (1000 + star
        /// × its PartnerStarAttributeGrowTable weight) over 1000 for each point type.</summary>
        private void AddPoints(Fighter _f, Partner _p, bool _master)
        {
            JsonElement? growth = mWorld.config.Row("PartnerGrowthTable", _p.baseGrowth);
            long grow = _master ? 1000 : growth.HasValue ? Config.Int(growth.Value, "value") + ProgressionParam("crystalBonusGrowth") * _p.crystalNum : 0;
            foreach (JsonElement row in mWorld.config.Rows(_master ? "MasterAttributeGrowTable" : "PartnerAttributeGrowTable"))
            {
                string attribute = Config.Str(row, "attribute");
                long val = 0;
                for (int i = 0; i < WashPoints.Length; i++)
                    val += (long)_p.points[i] * Config.Int(row, WashPoints[i] + "point") / 1000 / 1000;
                val = val * grow / 1000;
                if (!_master)
                {
                    JsonElement star = mWorld.config.Rows("PartnerStarAttributeGrowTable").Find(r => Config.Str(r, "attribute") == attribute);
                    long stars = _p.starGrow;
                    for (int i = 0; i < WashPoints.Length; i++, stars /= 100)
                        if (Config.Int(star, WashPoints[i] + "point") > 0)
                            val = val * (1000 + stars % 100 * Config.Int(star, WashPoints[i] + "point")) / 1000;
                }
                AddAttribute(_f, attribute, (int)val);
            }
            _f.hp = _f.maxhp;
            _f.mp = _f.maxmp;
        }

        /// <summary>A mob at a slot; its id is negative and unique per slot (-mobid*100-pos), as the client numbers them.</summary>
        private Fighter NewMob(int _mobid, int _pos)
        {
            JsonElement mob = mWorld.config.Row("MobTable", _mobid).Value;
            Fighter f = new Fighter();
            f.id = -_mobid * 100L - _pos;
            f.ownerId = f.id;
            f.camp = Fighter.CampEnemy;
            f.type = Fighter.TypeMob;
            f.configid = _mobid;
            f.career = Config.Int(mob, "career");
            f.pos = _pos;
            SetAttributes(f, Config.Int(mob, "attributeID"));
            f.normalSkill = Config.Int(mob, "normalSkill");
            return f;
        }

        private void SetAttributes(Fighter _f, int _attributeid)
        {
            JsonElement? a = mWorld.config.Row("AttributeTable", _attributeid);
            if (!a.HasValue)
            {
                _f.maxhp = _f.hp = 1;
                return;
            }
            _f.maxhp = _f.hp = Math.Max(1, Config.Int(a.Value, "maxhp"));
            _f.maxmp = _f.mp = Config.Int(a.Value, "maxmp");
            _f.atk = Config.Int(a.Value, "atk");
            _f.def = Config.Int(a.Value, "def");
            _f.matk = Config.Int(a.Value, "matk");
            _f.mdef = Config.Int(a.Value, "mdef");
            _f.speed = Config.Int(a.Value, "speed");
            _f.bisha = Config.Int(a.Value, "bisha");
            _f.mingzhong = Config.Int(a.Value, "mingzhong");
            _f.shanbi = Config.Int(a.Value, "shanbi");
        }

        /// <summary>sCombatStart(combatType:combatid:combatturn:battleType:levelid:param:jumpAni:buffs:simpleplayer:n:owner1..n):
        /// the battle as it stands, to fight (CombatType 0), watch (1, joined running: jumpAni 1) or replay (2); the role's team (WinPbOwner, camp 0) against one team per mob (camp 1); param is the
        /// chapter level id; simpleplayer (WinPbSimplePlayer) lists the other partners of the role (or of the side it goes to), "id,summoned,hp" (a partner
        /// in the battle counts as summoned: it cannot be called in).</summary>
        private string CombatStart(Battle _b, int _combatType = 0, bool _jumpAni = false, Role _side = null)
        {
            Role role = _b.role, side = _side ?? role;
            List<string> owners = new List<string>();
            foreach (Role r in new Role[] { role, _b.foe })
            {
                Fighter master = r == null ? null : _b.Find(r.masterPartnerId);
                Fighter partner = r == null ? null : _b.fighters.Find(f => f.ownerId == r.id && f != master);
                if (master != null)
                    owners.Add(r.id + "#" + master.camp + "#0#" + r.cloth + "#0#0#0#" + r.country + "#0#" + master.ToWinPbPlayer(mWorld.config) + "#"
                        + (partner == null ? "0" : partner.ToWinPbPlayer(mWorld.config)) + "#0");
            }
            foreach (Fighter mob in _b.fighters)
            {
                if (mob.type == Fighter.TypeMob)
                    owners.Add(mob.id + "#1#0#0#0#0#0#0#0#" + mob.ToWinPbPlayer(mWorld.config) + "#" + WildPetOf(_b, mob) + "#0");
            }
            StringBuilder partners = new StringBuilder();
            foreach (Partner p in side.partners)
            {
                if (p.id == side.masterPartnerId)
                    continue;
                Fighter f = _b.Find(p.id);
                partners.Append(partners.Length > 0 ? ";" : "").Append(p.id).Append(',').Append(f != null ? 1 : 0)
                    .Append(',').Append(f != null ? f.hp : NewPartner(side, p).hp);
            }
            return "sCombatStart " + _combatType + " " + _b.id + " " + _b.turn + " " + _b.battleType + " " + _b.levelid + " " + _b.chapterid
                + (_jumpAni ? " 1" : " 0") + " 0 0|0|"
                + (partners.Length > 0 ? partners.ToString() : "0") + " " + owners.Count + " " + string.Join(" ", owners);
        }

        private Battle NeedBattle(Session _session, string _combatid)
        {
            Role role = NeedRole(_session);
            Battle b;
            if (!mBattles.TryGetValue(long.Parse(_combatid), out b) || (b.role != role && !(b.foeFights && b.foe == role)))
                throw new RequestException("no battle " + _combatid);
            return b;
        }

        /// <summary>cWinCombatStart combatid → sWinCombatStart(combatid): the client has set the battle up.</summary>
        private void WinCombatStart(Session _session, string[] _f)
        {
            Battle b = NeedBattle(_session, _f[0]);
            if (!b.joined.Add(_session.role))
                throw new RequestException("battle " + b.id + " already started");
            if (b.state == Battle.State.created)
                b.state = Battle.State.started;
            _session.Send("sWinCombatStart " + b.id);
        }

        // ---------------- turns ----------------

        /// <summary>cCombatOverTurn combatid turnCount: the client is ready for what comes next. After the start or a played
        /// turn: the next turn's command phase (sWinWait(combatid:turn:curTime:nowTime)), or once decided the result
        /// (sCombatResult, then sLevelResult). After the command phase: the turn is played (sBattleTurnResult). After the
        /// result, the client's last one (it has shown the result) gets nothing.</summary>
        private void CombatOverTurn(Session _session, string[] _f)
        {
            long ended;
            if (mEnded.TryGetValue(NeedRole(_session), out ended) && ended == long.Parse(_f[0]))
                return;
            Battle b = NeedBattle(_session, _f[0]);
            if (b.foeFights)
            {
                // Each side asks once per step (a late ask for a step gone by is dropped); the step is the role's.
                if ((_f.Length > 1 && int.Parse(_f[1]) < b.turn) || !b.asked.Add(_session.role) || !b.asked.IsSupersetOf(b.joined))
                    return;
                b.asked.Clear();
                _session = mWorld.SessionOf(b.role);
            }
            switch (b.state)
            {
                case Battle.State.started:
                case Battle.State.played:
                    if (b.winners != null)
                    {
                        EndBattle(_session, b);
                        return;
                    }
                    b.turn++;
                    b.commands.Clear();
                    b.state = Battle.State.wait;
                    Play(_session, b, "sWinWait " + b.id + " " + b.turn + " 0 " + DateTime.Now.Ticks);
                    break;
                case Battle.State.wait:
                    PlayTurn(_session, b);
                    break;
                default:
                    throw new RequestException("battle " + b.id + " is " + b.state);
            }
        }

        /// <summary>cWinCombatCommand combatid partnerid commandtype info: the command of one of the sender's fighters (the role's,
        /// or a fighting foe's) for this turn; once each of them has one, the team is ready (sWinReady(combatid:turn:ownerid)).</summary>
        private void WinCombatCommand(Session _session, string[] _f)
        {
            Battle b = NeedBattle(_session, _f[0]);
            long pid = long.Parse(_f[1]);
            int type = int.Parse(_f[2]);
            string info = _f.Length > 3 ? string.Join(" ", _f, 3, _f.Length - 3) : "0";
            Fighter f = b.Find(pid);
            if (b.state != Battle.State.wait)
                throw new RequestException("battle " + b.id + " is not waiting for commands");
            if (f == null || f.ownerId != _session.role.id || !f.onField || f.isDie)
                throw new RequestException("fighter " + pid + " is not the role's, on the field and standing");
            if (type < CmdDefense || type > CmdGrabPet)
                throw new RequestException("command type " + type);
            b.commands[pid] = new KeyValuePair<int, string>(type, info);
            if (b.fighters.TrueForAll(x => x.ownerId != _session.role.id || !x.onField || x.isDie || b.commands.ContainsKey(x.id)))
                _session.Send("sWinReady " + b.id + " " + b.turn + " " + _session.role.id);
        }

        /// <summary>Plays the turn: every live fighter on the field acts once, the fastest first (ties: the role's side,
        /// then by id). The role's fighters (and those of a foe that fights) do what they were told (an attack when told nothing); the others attack a random
        /// fighter of the role's side. Then the result is decided: one side stands alone, or after the last turn the side
        /// with more fighters standing wins, then the one with the higher share of its hp left.</summary>
        private void PlayTurn(Session _session, Battle _b)
        {
            foreach (Fighter f in _b.fighters)
                f.defense = false;
            List<string> cmds = new List<string>();
            List<Fighter> order = _b.fighters.FindAll(f => f.onField && !f.isDie);
            order.Sort((x, y) => x.speed != y.speed ? y.speed.CompareTo(x.speed) : x.camp != y.camp ? x.camp.CompareTo(y.camp) : x.id.CompareTo(y.id));
            bool escaped = false;
            foreach (Fighter f in order)
            {
                KeyValuePair<int, string> cmd;
                if (_b.commands.TryGetValue(f.id, out cmd) && cmd.Key == CmdDefense)
                    f.defense = true;
            }
            foreach (Fighter f in order)
            {
                if (f.isDie || !f.onField || escaped)
                    continue;
                KeyValuePair<int, string> cmd;
                if (!_b.commands.TryGetValue(f.id, out cmd))
                    cmd = new KeyValuePair<int, string>(CmdAttack, f.normalSkill + ";0");
                switch (cmd.Key)
                {
                    case CmdDefense:
                        cmds.Add(CmdDefense + "&" + f.id + ",0");
                        break;
                    case CmdEscape:
                        // WinFormula.JudgeEscapeSuccess: an escape always succeeds; the role's side leaves, nobody wins.
                        cmds.Add(CmdEscape + "&" + f.id + ",0");
                        escaped = true;
                        break;
                    case CmdItem:
                        cmds.AddRange(UseItem(_session, _b, f, cmd.Value));
                        break;
                    case CmdGrabPet:
                        cmds.Add(GrabPet(_session, _b, f, cmd.Value));
                        break;
                    case CmdSummon:
                        cmds.Add(Summon(_b, f, cmd.Value));
                        break;
                    case CmdSwap:
                        cmds.Add(CmdSwap + "&" + f.id + ",1");
                        break;
                    default:
                        cmds.Add(UseSkill(_b, f, cmd.Value));
                        break;
                }
            }
            _b.state = Battle.State.played;
            Play(_session, _b, "sBattleTurnResult " + _b.turn + " " + (cmds.Count == 0 ? "0" : string.Join("#", cmds)));
            if (escaped)
            {
                // The client leaves as soon as it sees its own escape: the battle is over, nobody won.
                _b.state = Battle.State.over;
                mBattles.Remove(_b.id);
                StopWatchers(_b);
                return;
            }
            Decide(_b);
        }

        /// <summary>The master calls a partner of the role that has not fought in this battle yet into the combat partner's
        /// slot; the one there leaves the field. WinSummonCommandRes: "4&amp;pid*ownerid*WinPbPlayer*result" (success 0,
        /// fail 1 with "0" for the player).</summary>
        private string Summon(Battle _b, Fighter _f, string _info)
        {
            long summonid;
            long.TryParse(_info, out summonid);
            Partner p = _f.id == _b.role.masterPartnerId ? _b.role.partners.Find(x => x.id == summonid && x.id != _f.id) : null;
            if (p == null || _b.Find(summonid) != null)
                return CmdSummon + "&" + _f.id + "*" + _f.ownerId + "*0*1";
            Fighter old = _b.fighters.Find(x => x.ownerId == _f.ownerId && x.id != _f.id && x.onField);
            if (old != null)
                old.onField = false;
            Fighter partner = NewPartner(_b.role, p);
            _b.fighters.Add(partner);
            return CmdSummon + "&" + _f.id + "*" + _f.ownerId + "*" + partner.ToWinPbPlayer(mWorld.config) + "*0";
        }

        /// <summary>A skill or attack, "skillid;t1,t2" or "skillid;0": the fighter's own skill (else its normal attack) on the
        /// chosen target when it still stands on the other side, else on a random one there. The mp cost is reported first,
        /// as a hidden damage. WinSkillCommandRes: "6&amp;pid*skillid*result*damage|damage".</summary>
        private string UseSkill(Battle _b, Fighter _f, string _info)
        {
            string[] parts = _info.Split(';');
            int skillid;
            int.TryParse(parts[0], out skillid);
            if (skillid != _f.normalSkill && !_f.skills.Contains(skillid))
                skillid = _f.normalSkill;
            int cost = skillid == _f.normalSkill ? 0 : SkillCostMp(mWorld.config, skillid, _f.SkillLevel(skillid));
            List<Fighter> foes = _b.Live(1 - _f.camp);
            if (cost > _f.mp)
                return CmdSkill + "&" + _f.id + "*" + skillid + "*1*";
            if (foes.Count == 0)
                return CmdSkill + "&" + _f.id + "*" + skillid + "*2*";
            Fighter target = null;
            if (parts.Length > 1)
            {
                foreach (string t in parts[1].Split(','))
                {
                    long tid;
                    if (long.TryParse(t, out tid) && tid != 0)
                        target = foes.Find(x => x.id == tid);
                    if (target != null)
                        break;
                }
            }
            if (target == null)
                target = foes[_b.random.Next(foes.Count)];
            List<string> damages = new List<string>();
            if (cost > 0)
            {
                _f.mp -= cost;
                damages.Add(Damage(_f.id, 0, DamageHide, skillid, 0, cost, _f));
            }
            damages.Add(Hit(_b, _f, target, skillid));
            return CmdSkill + "&" + _f.id + "*" + skillid + "*0*" + string.Join("|", damages);
        }

        /// <summary>One hit, as WinFormula.GetDamage works it out: a dodge (physical skills only), else a crit (physical
        /// only), then the damage (SkillDamage).</summary>
        private string Hit(Battle _b, Fighter _a, Fighter _t, int _skillid)
        {
            bool magic = IsMagic(_skillid);
            if (!magic && JudgeShanbi(_t.shanbi, _a.mingzhong, _b.random))
                return Damage(_t.id, 0, DamageShanbi, _skillid, 0, 0, _t);
            bool crit = !magic && JudgeCrit(_a.bisha, _b.random);
            int value = SkillDamage(_a, _t, _skillid, magic, crit, _b.random);
            int sub = Math.Min(value, _t.hp);
            _t.hp -= sub;
            return Damage(_t.id, value, crit ? DamageBaoji : DamageGongji, _skillid, sub, 0, _t);
        }

        /// <summary>WinDamage: "target;combo;value;type;skillid;helpers;subhp;submp;dieType;addbuffs;removebuffs".</summary>
        private static string Damage(long _target, int _value, int _type, int _skillid, int _subhp, int _submp, Fighter _t)
        {
            return _target + ";0;" + _value + ";" + _type + ";" + _skillid + ";0;" + _subhp + ";" + _submp + ";" + (_t.isDie ? 1 : 0) + ";0;0";
        }

        /// <summary>WinFormula.JudgeShanbi: dodge per mille = shanbi - 2 * mingzhong, at most 660 (900 from 5000 on).</summary>
        private static bool JudgeShanbi(int _defShanbi, int _atkMingzhong, Random _random)
        {
            int shanbi = Math.Min(_defShanbi - _atkMingzhong * 2, 660);
            if (_defShanbi >= 5000)
                shanbi = 900;
            return shanbi >= _random.Next(AttributeRate);
        }

        /// <summary>WinFormula.JudgeCrit: crit per mille, at most 750 (always from 5000 on).</summary>
        private static bool JudgeCrit(int _bisha, Random _random)
        {
            if (_bisha >= 5000)
                return true;
            return Math.Min(_bisha, 750) > _random.Next(AttributeRate);
        }

        /// <summary>WinFormula.SkillDamage with neutral element and race rates. Physical: atk and def count 30% above 480,
        /// atk²*3/(atk+3*def), × (1000 + the skill's atkbeishu)/1000, × 0.9–1.1, × 1.5 on a crit, halved against a defender.
        /// Magic: matk - mdef, × (1000 + matkbeishu)/1000, × 0.95–1.05. At least 1.</summary>
        private int SkillDamage(Fighter _a, Fighter _t, int _skillid, bool _magic, bool _crit, Random _random)
        {
            long value;
            if (_magic)
            {
                long factor = _a.matk - _t.mdef;
                value = factor * (AttributeRate + SkillAttribute(_skillid, _a.SkillLevel(_skillid), "matkbeishu")) / AttributeRate * _random.Next(950, 1050) / AttributeRate;
            }
            else
            {
                long atk = _a.atk >= 480 ? 480 + (_a.atk - 480) * 3 / 10 : _a.atk;
                long def = _t.def >= 480 ? 480 + (_t.def - 480) * 3 / 10 : _t.def;
                long factor = atk + def * 3 > 0 ? atk * atk * 3 / (atk + def * 3) : 0;
                value = factor * (AttributeRate + SkillAttribute(_skillid, _a.SkillLevel(_skillid), "atkbeishu")) / AttributeRate * _random.Next(900, 1100) / AttributeRate;
                if (_crit)
                    value = value * 3 / 2;
                if (_t.defense)
                    value /= 2;
            }
            return (int)Math.Max(1, value);
        }

        /// <summary>SkillData.groupID 2 is a magic skill.</summary>
        private bool IsMagic(int _skillid)
        {
            JsonElement? s = mWorld.config.Row("SkillTable", _skillid);
            return s.HasValue && Config.Int(s.Value, "groupID") == 2;
        }

        /// <summary>A value of the skill's combatAttribute at a level (GameUtils.GetAttributeSetByLevelStr): "name|v1|v2…" is
        /// field level; "name,base,step,every" is base + step*(level-1)/every.</summary>
        private int SkillAttribute(int _skillid, int _level, string _name)
        {
            JsonElement? s = mWorld.config.Row("SkillTable", _skillid);
            if (!s.HasValue)
                return 0;
            foreach (string each in Config.Str(s.Value, "combatAttribute").Split(';'))
            {
                if (each.Contains("|"))
                {
                    string[] v = each.Split('|');
                    int n;
                    if (v[0].Trim() == _name && _level >= 1 && _level < v.Length && int.TryParse(v[_level], out n))
                        return n;
                }
                else
                {
                    string[] v = each.Split(',');
                    if (v.Length >= 4 && v[0].Trim() == _name && int.Parse(v[3]) != 0)
                        return int.Parse(v[1]) + int.Parse(v[2]) * (_level - 1) / int.Parse(v[3]);
                }
            }
            return 0;
        }

        /// <summary>The mp cost of a skill at a level (SkillData.costmp, one value per level, the last one repeats).</summary>
        internal static int SkillCostMp(Config _config, int _skillid, int _level)
        {
            JsonElement? s = _config.Row("SkillTable", _skillid);
            if (!s.HasValue)
                return 0;
            string[] costs = Config.Str(s.Value, "costmp").Split(',');
            int n;
            return int.TryParse(costs[Math.Max(0, Math.Min(_level - 1, costs.Length - 1))], out n) ? n : 0;
        }

        /// <summary>Sets the result once a side stands alone, or after the last turn.</summary>
        private static void Decide(Battle _b)
        {
            List<Fighter> mine = _b.Live(Fighter.CampPartner);
            List<Fighter> foes = _b.Live(Fighter.CampEnemy);
            int wincamp = -1;
            if (mine.Count > 0 && foes.Count == 0)
                wincamp = Fighter.CampPartner;
            else if (foes.Count > 0 && mine.Count == 0)
                wincamp = Fighter.CampEnemy;
            else if (mine.Count > 0 && _b.turn < Battle.MaxTurn)
                return;
            else if (mine.Count > 0)
            {
                _b.resultType = 1;  // turnover
                if (mine.Count != foes.Count)
                {
                    _b.extraCode = 1;  // livecount
                    wincamp = mine.Count > foes.Count ? Fighter.CampPartner : Fighter.CampEnemy;
                }
                else
                {
                    _b.extraCode = 2;  // hprate
                    long my = HpPerMille(_b, Fighter.CampPartner), their = HpPerMille(_b, Fighter.CampEnemy);
                    if (my != their)
                        wincamp = my > their ? Fighter.CampPartner : Fighter.CampEnemy;
                }
            }
            _b.winners = new List<long>();
            foreach (Fighter f in _b.fighters)
            {
                if (f.camp == wincamp && !_b.winners.Contains(f.ownerId))
                    _b.winners.Add(f.ownerId);
            }
        }

        private static long HpPerMille(Battle _b, int _camp)
        {
            long hp = 0, max = 0;
            foreach (Fighter f in _b.fighters)
            {
                if (f.camp == _camp && f.onField)
                {
                    hp += Math.Max(0, f.hp);
                    max += f.maxhp;
                }
            }
            return max > 0 ? hp * AttributeRate / max : 0;
        }

        /// <summary>A line of the battle's play: to the fighter and the watchers, and into the record.</summary>
        private static void Play(Session _session, Battle _b, string _line)
        {
            _session.Send(_line);
            _b.record.Add(_line);
            foreach (Session w in _b.watchers)
                w.Send(_line);
        }

        /// <summary>The battle stopped before its end (given up, fled): its watchers see it end with no winner.</summary>
        private static void StopWatchers(Battle _b)
        {
            foreach (Session w in _b.watchers)
                w.Send("sCombatResult " + _b.battleType + " 0 0 0");
            _b.watchers.Clear();
            if (_b.stopped != null)
                _b.stopped();
        }

        // ---------------- watch, replay ----------------

        /// <summary>cWatchMatch type combatid: type 1 watches another role's running battle: sCombatStart of it as it
        /// stands (CombatType view, joined running), then its play as it goes on; type 0 stops watching (no answer).</summary>
        private void WatchMatch(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = int.Parse(_f[0]);
            long combatid = long.Parse(_f[1]);
            Battle b;
            if (!mBattles.TryGetValue(combatid, out b))
                throw new RequestException("no battle " + combatid);
            if (type == 0)
            {
                b.watchers.Remove(_session);
                return;
            }
            if (b.role == role)
                throw new RequestException("battle " + combatid + " is the role's own");
            if (!b.watchers.Contains(_session))
                b.watchers.Add(_session);
            _session.Send(CombatStart(b, 1, true));
        }

        /// <summary>cCombatRecord levelid → the replay of the last won battle of that chapter level: its start (sCombatStart,
        /// CombatType replay) and its play line by line. Nothing when no battle of it was won yet.</summary>
        private void CombatRecord(Session _session, string[] _f)
        {
            NeedRole(_session);
            int chapterid = int.Parse(_f[0]);
            Battle b;
            if (!mRecords.TryGetValue(chapterid, out b))
                throw new RequestException("no record of chapter level " + chapterid);
            _session.Send(b.startLine);
            foreach (string line in b.record)
                _session.Send(line);
        }

        // ---------------- end ----------------

        /// <summary>sCombatResult(battleType:resultType:extraCode:winids), then sLevelResult(chapterid:award:copyChapterFightId:
        /// star): a won chapter level gives its showGold and showExp ("gold,exp,0"); a lost one nothing ("0"). A copy fight's
        /// battle tells the copy fight fought and, won, its stars (StarsPerFight).</summary>
        private void EndBattle(Session _session, Battle _b)
        {
            _b.state = Battle.State.over;
            mBattles.Remove(_b.id);
            mEnded[_b.role] = _b.id;
            if (_b.foeFights)
                mEnded[_b.foe] = _b.id;
            WearDown(_b);
            Play(_session, _b, "sCombatResult " + _b.battleType + " " + _b.resultType + " " + _b.extraCode + " "
                + (_b.winners.Count == 0 ? "0" : string.Join(",", _b.winners)));
            _b.watchers.Clear();
            if (_b.stopped != null)
                _b.stopped();
            if (_b.ended != null)
            {
                _b.ended(_session);
                return;
            }
            if (_b.chapterid != 0 && _b.winners.Contains(_b.role.id))
                mRecords[_b.chapterid] = _b;
            string award = "0";
            JsonElement? chapter = mWorld.config.Row("ChapterLevelTable", _b.chapterid);
            if (_b.winners.Contains(_b.role.id) && chapter.HasValue)
            {
                int gold = Config.Int(chapter.Value, "showGold");
                int exp = Config.Int(chapter.Value, "showExp");
                long have;
                _b.role.attrs.TryGetValue("gold", out have);
                _b.role.attrs["gold"] = have + gold;
                Attr(_session, "gold", have + gold);
                AddRoleExp(_session, _b.role, exp);
                award = gold + "," + exp + ",0";
            }
            CopyProgress copy;
            bool copied = mCopies.TryGetValue(_b.role, out copy) && copy.battle == _b;
            _session.Send("sLevelResult " + _b.chapterid + " " + award + " " + (copied ? copy.fight : chapter.HasValue ? Config.Int(chapter.Value, "copyChapterFightId") : 0)
                + " " + (copied && _b.winners.Contains(_b.role.id) ? StarsPerFight : 0));
        }

        /// <summary>cCombatGiveUp combatid turnCount → sCombatGiveUp(combatid:success): the role leaves a running battle; it is
        /// lost.</summary>
        private void CombatGiveUp(Session _session, string[] _f)
        {
            Battle b = NeedBattle(_session, _f[0]);
            bool ok = b.state != Battle.State.created && b.state != Battle.State.over;
            if (ok)
            {
                mBattles.Remove(b.id);
                StopWatchers(b);
            }
            _session.Send("sCombatGiveUp " + b.id + " " + (ok ? 1 : 0));
        }

        /// <summary>cCombatSync playerinfo (the ids of the fighters the client still shows, or "0") → sCombatSync(WinPbSyncCombat:
        /// "combatid#turn#buffs#players#newplayers#simpleplayer") for the role's running battle, or sCombatSyncFail when it
        /// has none. A fighter standing on the field that the client lacks comes as a new player.</summary>
        private void CombatSync(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Battle b = BattleOf(role);
            if (b == null)
            {
                _session.Send("sCombatSyncFail");
                return;
            }
            HashSet<long> known = new HashSet<long>();
            foreach (string s in (_f.Length > 0 ? _f[0] : "0").Split(','))
            {
                long id;
                if (long.TryParse(s, out id) && id != 0)
                    known.Add(id);
            }
            List<string> players = new List<string>();
            List<string> added = new List<string>();
            foreach (Fighter f in b.fighters)
            {
                if (!f.onField)
                    continue;
                if (known.Contains(f.id))
                    players.Add(f.ToWinPbSyncPlayer());
                else if (!f.isDie)
                    added.Add(f.ToWinPbPlayer(mWorld.config));
            }
            // The client asks again for what comes next: a turn whose commands were pending is played first.
            _session.Send("sCombatSync " + b.id + "#" + b.turn + "#0#" + (players.Count == 0 ? "0" : string.Join("*", players)) + "#"
                + (added.Count == 0 ? "0" : string.Join("*", added)) + "#0");
        }
    }
}
