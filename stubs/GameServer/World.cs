// The game-server stand-in: the in-memory world (accounts, roles, their partners, who stands on which map).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
    internal class Account
    {
        public long id;
        public string platform;
        public string name;
        /// <summary>The account's role on this server, or null before one is created.</summary>
        public Role role;
        /// <summary>The connection logged in to this account, or null.</summary>
        public Session session;
    }

    /// <summary>One partner as the client's ServerPet reads it.</summary>
    internal class Partner
    {
        public long id;
        public int configid;
        /// <summary>"0": the config's name.</summary>
        public string name = "0";
        public int level = 1;
        public long exp = 0;
        public int hp = 0;
        public int mp = 0;
        public int career;
        /// <summary>PartnerCombatState: free 0, assist 1, combat 2.</summary>
        public int combatState;
        /// <summary>huangstate: 1 while it idles with the role's hang-up (Handlers.Progression.HangUpAndCopies.cs).</summary>
        public int hangState;
        public int skillPos;
        /// <summary>Allocated attribute points (server units, 1000 a point): tili, liliang, lingqiao, sudu, jinsheng.</summary>
        public int[] points = new int[5];
        /// <summary>Star growth of the five point attributes, two decimal digits each (star_point_grow), and the washed
        /// value waiting to be applied (tmpstargrow).</summary>
        public long starGrow, tmpStarGrow;
        /// <summary>basegrowth: the PartnerGrowthData row of its growth.</summary>
        public int baseGrowth;
        /// <summary>Learned attack skills (Handlers.Progression.cs).</summary>
        public List<PartnerSkill> skills = new List<PartnerSkill>();
        /// <summary>Holy stones used (crystalnum), intimacy, soul-skill places (petsoulskillcount), tame items fed
        /// (tamecount) and when the running tame ends (server clock, 0: none), and the learned soul skills
        /// (Handlers.Progression.PartnersAndMounts.cs).</summary>
        public int crystalNum, intimacy, soulPlaces, tameCount;
        public DateTime tameEnd;
        public List<PartnerSkill> soulSkills = new List<PartnerSkill>();
        /// <summary>Assist skills, drawn from PartnerData.assistantSkillPool when the partner is made (Handlers.Progression.cs).</summary>
        public List<PartnerSkill> assistSkills = new List<PartnerSkill>();
        /// <summary>tametime: the seconds the running tame has left.</summary>
        public int TameLeft()
        {
            return tameEnd > DateTime.UtcNow ? (int)Math.Ceiling((tameEnd - DateTime.UtcNow).TotalSeconds) : 0;
        }
        /// <summary>Points each level gives to allocate (server units).</summary>
        public const int PointsPerLevel = 5000;

        /// <summary>free_point: what the level gives minus what is allocated.</summary>
        public int FreePoint()
        {
            int free = level * PointsPerLevel;
            foreach (int p in points)
                free -= p;
            return free;
        }

        /// <summary>"id,configid,name,level,exp,hp,mp,career,combat_state,assistcombatpos,skillPos,free_point,
        /// tili,liliang,lingqiao,sudu,jinsheng,star_point_grow,tmpstargrow,basegrowth,tmpbasegrowth,crystalnum,
        /// crystalPoint,intimacy,petsoulskillcount,exchange_unlock_time,tamecount,tametime,huangstate,skills,
        /// assistantSkills,soulSkills"; what the stand-in does not keep is 0.</summary>
        public string ToServerPet()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(id).Append(',').Append(configid).Append(',').Append(name).Append(',').Append(level).Append(',')
              .Append(exp).Append(',').Append(hp).Append(',').Append(mp).Append(',').Append(career).Append(',')
              .Append(combatState).Append(",0,").Append(skillPos).Append(',').Append(FreePoint());
            foreach (int p in points)
                sb.Append(',').Append(p);
            sb.Append(',').Append(starGrow).Append(',').Append(tmpStarGrow).Append(',').Append(baseGrowth);
            sb.Append(",0,").Append(crystalNum).Append(",0,").Append(intimacy).Append(',').Append(soulPlaces)
              .Append(",0,").Append(tameCount).Append(',').Append(TameLeft());
            sb.Append(',').Append(hangState);
            sb.Append(',').Append(PartnerSkill.Join(skills, id)).Append(',').Append(PartnerSkill.Join(assistSkills, id)).Append(',').Append(PartnerSkill.Join(soulSkills, id));
            return sb.ToString();
        }
    }

    internal class Role
    {
        public long id;
        public long accountId;
        public string name;
        public int level = 1;
        public long exp = 0;
        public int career;
        /// <summary>The PartnerData id of the master partner (the hero chosen at creation).</summary>
        public int partnerid;
        public int cloth;
        public int country;
        /// <summary>Counters and other attributes by TeamAttribute name (gold, money, vp…).</summary>
        public Dictionary<string, long> attrs = new Dictionary<string, long>();
        public string useTitle = "0";
        public string livenessInfo = "0";
        public string livenessWeekInfo = "0";
        public int livenessAward = 0;
        public List<Partner> partners = new List<Partner>();
        /// <summary>Partners taken by exchange so far, by PartnerData id (Handlers.Progression.cs).</summary>
        public Dictionary<int, int> exchanged = new Dictionary<int, int>();
        /// <summary>Accepted tasks (Handlers.Progression.cs).</summary>
        public List<RoleTask> tasks = new List<RoleTask>();
        /// <summary>The last TaskData given of each task type (Handlers.Progression.cs).</summary>
        public Dictionary<int, int> lastTasks = new Dictionary<int, int>();
        /// <summary>Bag and equipment (Handlers.Economy.cs): the items, the equipment (worn or not), the shop items
        /// bought (ShopItemData id → count) and the last object id handed out; kitGiven once the start kit is in.</summary>
        public List<BagItem> items = new List<BagItem>();
        public List<BagEquip> equips = new List<BagEquip>();
        public Dictionary<int, int> shopBuyCounts = new Dictionary<int, int>();
        public long lastObjectId;
        public bool kitGiven;
        /// <summary>The TreasureMapData / TreasureKingData id drawn for the role and not yet claimed, 0 for none
        /// (Handlers.Economy.PetShopAndTreasure.cs).</summary>
        public int treasureMapDraw, treasureKingDraw;
        /// <summary>The role's pet stall (Handlers.Economy.PetShopAndTreasure.cs).</summary>
        public PetStall stall = new PetStall();
        /// <summary>Experience recovery (Handlers.Economy.ViewsAndExpRecovery.cs): the day of the last login (none yet for a fresh role), and
        /// the role's level on each day missed before it, oldest first (negative once claimed).</summary>
        public DateTime lastLogin;
        public List<int> expBackLevels = new List<int>();

        /// <summary>The map (LevelData id), its line and the position * 10 on it.</summary>
        public int map;
        public int line;
        public int x, y, z;
        /// <summary>The last map that is not a combat map.</summary>
        public int lastMap;
        public bool paused;

        public long masterPartnerId
        {
            get { return id * World.MasterPartnerIdParam; }
        }
    }

    internal class World
    {
        /// <summary>The master partner's id is the role id times this (GameUtils.masterPartnerIDParam).</summary>
        public const long MasterPartnerIdParam = 1000;
        /// <summary>LevelData.levelType of a town and of a combat map (DraviLix.LevelType).</summary>
        public const int LevelTown = 1;
        public const int LevelCombat = 4;

        public readonly Config config;
        private readonly Dictionary<long, Account> mAccounts = new Dictionary<long, Account>();
        private readonly List<Role> mRoles = new List<Role>();
        private long mNextRoleId = 10001;
        /// <summary>The market's listings and trades (Handlers.Economy.cs) and the last listing id handed out.</summary>
        public readonly List<MallListing> mallListings = new List<MallListing>();
        public readonly List<MallRecord> mallRecords = new List<MallRecord>();
        public long lastMallId;
        /// <summary>Recorded colosseum (pet arena) fights by battle_record_id: the lines a replay sends, in order (sCombatStart
        /// as a replay of an autopet battle, then sAutoPetBattle); recorded by Handlers.Progression.ArenaAndPvp.cs.</summary>
        public readonly Dictionary<long, List<string>> PetArenaRecords = new Dictionary<long, List<string>>();
        /// <summary>The pet shop's listings and the last listing id handed out (Handlers.Economy.PetShopAndTreasure.cs).</summary>
        public readonly List<PetListing> petListings = new List<PetListing>();
        public long lastPetShopId;

        public World(Config _config)
        {
            config = _config;
        }

        public Account GetAccount(long _id, string _platform, string _name)
        {
            Account account;
            if (!mAccounts.TryGetValue(_id, out account))
            {
                account = new Account();
                account.id = _id;
                mAccounts.Add(_id, account);
            }
            account.platform = _platform;
            account.name = _name;
            return account;
        }

        public Role FindRoleByName(string _name)
        {
            return mRoles.Find(r => r.name == _name);
        }

        public Role FindRole(long _id)
        {
            return mRoles.Find(r => r.id == _id);
        }

        /// <summary>Every role of the server, in creation order.</summary>
        public List<Role> Roles()
        {
            return new List<Role>(mRoles);
        }

        /// <summary>The connection playing the role, or null when it is offline.</summary>
        public Session SessionOf(Role _role)
        {
            Account a;
            return _role != null && mAccounts.TryGetValue(_role.accountId, out a) ? a.session : null;
        }

        /// <summary>A new level-1 role on the town's birth point, with its master partner.</summary>
        public Role CreateRole(Account _account, string _name, int _partnerid, int _cloth, int _country)
        {
            Role role = new Role();
            role.id = mNextRoleId++;
            role.accountId = _account.id;
            role.name = _name;
            role.partnerid = _partnerid;
            role.cloth = _cloth;
            role.country = _country;
            JsonElement? partner = config.Row("PartnerTable", _partnerid);
            role.career = partner.HasValue ? Config.Int(partner.Value, "career") : 0;

            JsonElement? levelUp = config.Row("LevelUpTable", role.level);
            int vp = levelUp.HasValue ? Config.Int(levelUp.Value, "vp") : 0;
            role.attrs["gold"] = 0;
            role.attrs["money"] = 0;
            role.attrs["mall_money"] = 0;
            role.attrs["freechangecareercount"] = 1;
            role.attrs["vp"] = vp;
            role.attrs["maxVp"] = vp;

            Partner master = new Partner();
            master.id = role.masterPartnerId;
            master.configid = _partnerid;
            master.career = role.career;
            // Its own state stays free: combat marks the pet fighting beside it (TeamInfo.GetFirstCombatPartner).
            master.skillPos = partner.HasValue ? Config.Int(partner.Value, "initSkillCount") : 0;
            role.partners.Add(master);

            int town = TownLevel();
            role.map = town;
            role.lastMap = town;
            SetBornPos(role, town);

            _account.role = role;
            mRoles.Add(role);
            return role;
        }

        /// <summary>The first town in LevelData (by id), or 0.</summary>
        public int TownLevel()
        {
            int town = 0;
            foreach (JsonElement row in config.Rows("LevelTable"))
            {
                int id = Config.Int(row, "id");
                if (Config.Int(row, "levelType") == LevelTown && (town == 0 || id < town))
                    town = id;
            }
            return town;
        }

        public void SetBornPos(Role _role, int _level)
        {
            JsonElement? level = config.Row("LevelTable", _level);
            int[] pos = level.HasValue ? Config.Pos10(level.Value, "bornPos") : new int[3];
            _role.x = pos[0];
            _role.y = pos[1];
            _role.z = pos[2];
        }

        /// <summary>maxexp: the exp the role's level needs (LevelUpData.exp).</summary>
        public long MaxExp(Role _role)
        {
            JsonElement? levelUp = config.Row("LevelUpTable", _role.level);
            return levelUp.HasValue ? Config.Int(levelUp.Value, "exp") : 0;
        }

        /// <summary>The roles on the same map and line as this one, other than itself, with their sessions.</summary>
        public List<Session> Neighbours(Session _session)
        {
            List<Session> list = new List<Session>();
            Role me = _session.role;
            foreach (Role r in mRoles)
            {
                Account a;
                if (r == me || !mAccounts.TryGetValue(r.accountId, out a) || a.session == null || !a.session.inMap)
                    continue;
                if (r.map == me.map && r.line == me.line)
                    list.Add(a.session);
            }
            return list;
        }

        /// <summary>The lowest line of the map with room (LevelData.maxCount players a line; 0 = no limit).</summary>
        public int FreeLine(int _map, Role _except)
        {
            JsonElement? level = config.Row("LevelTable", _map);
            int max = level.HasValue ? Config.Int(level.Value, "maxCount") : 0;
            if (max <= 0)
                return 0;
            Dictionary<int, int> count = new Dictionary<int, int>();
            foreach (Role r in mRoles)
            {
                Account a;
                if (r == _except || r.map != _map || !mAccounts.TryGetValue(r.accountId, out a) || a.session == null || !a.session.inMap)
                    continue;
                int n;
                count.TryGetValue(r.line, out n);
                count[r.line] = n + 1;
            }
            int line = 0;
            int c;
            while (count.TryGetValue(line, out c) && c >= max)
                line++;
            return line;
        }

        /// <summary>Takes the role off its map: the others there see it leave.</summary>
        public void LeaveMap(Session _session)
        {
            if (!_session.inMap)
                return;
            foreach (Session other in Neighbours(_session))
                other.Send("sPlayerLeave " + _session.role.id);
            _session.inMap = false;
        }

        /// <summary>Puts the role on _map (its position already set): sEnterMap to it, then each player there to it
        /// and it to each of them.</summary>
        public void EnterMap(Session _session, int _map)
        {
            LeaveMap(_session);
            Role role = _session.role;
            JsonElement? level = config.Row("LevelTable", _map);
            if (level.HasValue && Config.Int(level.Value, "levelType") != LevelCombat)
                role.lastMap = _map;
            role.map = _map;
            role.line = FreeLine(_map, role);
            _session.Send("sEnterMap " + role.map + " " + role.line + " " + role.x + " " + role.y + " " + role.z);
            _session.inMap = true;
            foreach (Session other in Neighbours(_session))
            {
                _session.Send(PlayerEnter(other.role));
                other.Send(PlayerEnter(role));
            }
            if (entered != null)
                entered(_session);
        }

        /// <summary>Raised (under the world's lock) when a role has entered a map.</summary>
        public Action<Session> entered;

        /// <summary>sPlayerEnter(id:level:career:partnerid:petid:name:guildId:guildname:guildidentity:teamid:teampos:
        /// teamstate:usetitle:x:y:z:weaponid:clothesid:headwearid:shieldid:mountid:combatid:countryid:petName:
        /// weaponStrengthenLevel); the role's guild and team from guildTeam; no pet, mount or equipment yet.</summary>
        public string PlayerEnter(Role _r)
        {
            return "sPlayerEnter " + _r.id + " " + _r.level + " " + _r.career + " " + _r.partnerid + " 0 " + _r.name
                + " " + guildTeam(_r) + " " + _r.useTitle + " " + _r.x + " " + _r.y + " " + _r.z
                + " 0 " + _r.cloth + " 0 0 0 0 " + _r.country + " 0 0";
        }

        /// <summary>The role's "guildId guildname guildidentity teamid teampos teamstate" (set by the handlers).</summary>
        public Func<Role, string> guildTeam = r => "0 0 0 0 0 0";

        /// <summary>The role's enter record again to the players on its map, after its leave: the client takes a new
        /// guild or team of a player there only from a new entry.</summary>
        public void Reenter(Role _r)
        {
            Session s = SessionOf(_r);
            if (s == null || !s.inMap)
                return;
            foreach (Session other in Neighbours(s))
            {
                other.Send("sPlayerLeave " + _r.id);
                other.Send(PlayerEnter(_r));
            }
        }

        /// <summary>A connection ended: its role leaves the map, its account is free again.</summary>
        public void Disconnect(Session _session)
        {
            if (_session.account == null)
                return;
            LeaveMap(_session);
            if (_session.account.session == _session)
            {
                _session.account.session = null;
                if (offline != null && _session.role != null)
                    offline(_session.role);
            }
        }

        /// <summary>Raised (under the world's lock) when a role's connection ends.</summary>
        public Action<Role> offline;
    }
}
