// The game-server stand-in: the requests it answers, as a table tag → handler (formats: src/Req_NetMsg.cs, src/Message*.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>CreateUserState.</summary>
        private const int CreateOk = 0, CreateDupName = 1, CreateForbidChar = 2, CreateNameLength = 3;
        /// <summary>GameNotice id of a kick after which the client may log in again.</summary>
        private const int KickReconnect = 591;

        private readonly World mWorld;
        private readonly Dictionary<string, Action<Session, string[]>> mTable;

        public Handlers(World _world)
        {
            mWorld = _world;
            mTable = new Dictionary<string, Action<Session, string[]>>
            {
                { "cAccount", Account },
                { "cCreateUser", CreateUser },
                { "cLoadUser", LoadUser },
                { "cEnterMap", EnterMap },
                { "cHeart", Heart },
                { "cMove", Move },
                { "cClientPause", ClientPause },
            };
            RegisterCombat();
            RegisterEconomy();
            RegisterWashAndDeposit();
            RegisterSocial();
            RegisterTeamsAndGuildGrowth();
            RegisterProgression();
            RegisterHangUpAndCopies();
            RegisterStart();
            RegisterCombatItemsAndCatching();
            RegisterGatheringAndRepair();
            RegisterPetShopAndTreasure();
            RegisterGuildListAndTeamMatching();
            RegisterPartnersAndMounts();
            RegisterTasksAndActivities();
            RegisterArenaAndPvp();
            RegisterMapsAndTower();
            RegisterViewsAndExpRecovery();
            RegisterDekaronChests();
            RegisterHardTower();
            RegisterCrBattle();
            RegisterKingFight();
            RegisterHeroGhost();
            RegisterTimedItemsAndCrafting();
            RegisterBookmarksAndRecharge();
            RegisterFirstPartner();
            RegisterHolidayGift();
            RegisterGuildAdmin();
            RegisterNpcBattles();
            RegisterGuide();
            RegisterPlayOn();
        }

        /// <summary>Each area's handlers, added to the table (Handlers.Combat.cs, Handlers.Economy.cs, …).</summary>
        partial void RegisterCombat();
        partial void RegisterEconomy();
        partial void RegisterWashAndDeposit();
        partial void RegisterSocial();
        partial void RegisterTeamsAndGuildGrowth();
        partial void RegisterProgression();
        partial void RegisterHangUpAndCopies();
        partial void RegisterStart();
        partial void RegisterCombatItemsAndCatching();
        partial void RegisterGatheringAndRepair();
        partial void RegisterPetShopAndTreasure();
        partial void RegisterGuildListAndTeamMatching();
        partial void RegisterPartnersAndMounts();
        partial void RegisterTasksAndActivities();
        partial void RegisterArenaAndPvp();
        partial void RegisterMapsAndTower();
        partial void RegisterViewsAndExpRecovery();
        partial void RegisterDekaronChests();
        partial void RegisterHardTower();
        partial void RegisterCrBattle();
        partial void RegisterKingFight();
        partial void RegisterHeroGhost();
        partial void RegisterTimedItemsAndCrafting();
        partial void RegisterBookmarksAndRecharge();
        partial void RegisterFirstPartner();
        partial void RegisterHolidayGift();
        partial void RegisterGuildAdmin();
        partial void RegisterNpcBattles();
        partial void RegisterGuide();
        partial void RegisterPlayOn();

        /// <summary>Handles one checked request line "cTag f1 f2 …" under the world's lock. A request without a handler,
        /// with bad fields, or that needs a login or a role the connection lacks is logged and dropped.</summary>
        public void Handle(Session _session, string _msg)
        {
            string[] tokens = _msg.Split(' ');
            Action<Session, string[]> handler;
            if (!mTable.TryGetValue(tokens[0], out handler))
            {
                GameServer.Log(_session + " no handler, dropped: " + _msg);
                return;
            }
            string[] fields = new string[tokens.Length - 1];
            Array.Copy(tokens, 1, fields, 0, fields.Length);
            lock (mWorld)
            {
                try
                {
                    handler(_session, fields);
                }
                catch (RequestException e)
                {
                    GameServer.Log(_session + " " + e.Message + ", dropped: " + _msg);
                }
                catch (Exception e)
                {
                    GameServer.Log(_session + " bad request, dropped: " + _msg + " (" + e.Message + ")");
                }
            }
        }

        private class RequestException : Exception
        {
            public RequestException(string _message) : base(_message) { }
        }

        private static Role NeedRole(Session _session)
        {
            if (_session.account == null)
                throw new RequestException("not logged in");
            if (_session.role == null)
                throw new RequestException("no role");
            return _session.role;
        }

        private static Role NeedMap(Session _session)
        {
            Role role = NeedRole(_session);
            if (!_session.inMap)
                throw new RequestException("not on a map");
            return role;
        }

        // ---------------- login, role ----------------

        /// <summary>cAccount accountId platform token accountName → sAccount(idActor), 0 when the account has no role
        /// here. An older connection of the same account is kicked.</summary>
        private void Account(Session _session, string[] _f)
        {
            long accountId = long.Parse(_f[0]);
            if (accountId == 0)
                throw new RequestException("account 0");
            string name = string.Join(" ", _f, 3, _f.Length - 3);
            Account account = mWorld.GetAccount(accountId, _f[1], name);

            if (_session.account != null && _session.account != account)
                mWorld.Disconnect(_session);
            if (account.session != null && account.session != _session)
            {
                Session old = account.session;
                mWorld.Disconnect(old);
                old.Send("sKick " + KickReconnect);
                old.Close();
            }
            _session.account = account;
            account.session = _session;
            _session.Send("sAccount " + (account.role == null ? 0 : account.role.id));
        }

        /// <summary>cCreateUser idActor partnerid cloth countryId name → sCreateUser(state:idActor). The partner must be
        /// one PartnerCreateData offers and the cloth one of its models; an unknown country is none (0).</summary>
        private void CreateUser(Session _session, string[] _f)
        {
            Account account = _session.account;
            if (account == null)
                throw new RequestException("not logged in");
            long idActor = long.Parse(_f[0]);
            int partnerid = int.Parse(_f[1]);
            int cloth = int.Parse(_f[2]);
            int country = int.Parse(_f[3]);
            string name = string.Join(" ", _f, 4, _f.Length - 4);
            if (idActor != account.id)
                throw new RequestException("idActor " + idActor + " is not the account");
            if (!Offered(partnerid, cloth))
                throw new RequestException("partner " + partnerid + " with cloth " + cloth + " is not offered");

            if (account.role != null)
            {
                // One role per account and server: the existing one is entered.
                GameServer.Log(_session + " already has role " + account.role.id);
                _session.Send("sCreateUser " + CreateOk + " " + account.role.id);
                return;
            }

            int state = CheckName(name);
            if (state != CreateOk)
            {
                _session.Send("sCreateUser " + state);
                return;
            }
            if (!mWorld.config.Row("CountryTable", country).HasValue)
                country = 0;
            Role role = mWorld.CreateRole(account, name, partnerid, cloth, country);
            GameServer.Log(_session + " created role " + role.id + " " + role.name);
            _session.Send("sCreateUser " + CreateOk + " " + role.id);
        }

        private bool Offered(int _partnerid, int _cloth)
        {
            foreach (JsonElement row in mWorld.config.Rows("PartnerCreateTable"))
            {
                if (Config.Int(row, "partnerid") != _partnerid)
                    continue;
                foreach (string model in Config.Str(row, "modelids").Split(','))
                {
                    int id;
                    if (int.TryParse(model.Trim(), out id) && id == _cloth)
                        return true;
                }
            }
            return false;
        }

        /// <summary>The client's own limit (CreateRoleWindow): 12, a character above U+2FFF counting 2; the client
        /// sends a space as U+3000 (GameUtils.ReplaceToBigSpace), which counts 1 as the space did. A plain space (it
        /// would split the line) and the protocol's list separators are refused.</summary>
        private int CheckName(string _name)
        {
            int length = 0;
            foreach (char c in _name)
                length += c > 12287 && c != '\u3000' ? 2 : 1;
            if (length == 0 || length > 12)
                return CreateNameLength;
            if (_name == "0" || _name.IndexOfAny(new char[] { ' ', ',', ';', '|' }) >= 0)
                return CreateForbidChar;
            if (mWorld.FindRoleByName(_name) != null)
                return CreateDupName;
            return CreateOk;
        }

        /// <summary>cLoadUser idActor → the role's attributes (sUserAttr), its partners (sPet), sUser, then the role is
        /// put on its map (sEnterMap and the players there).</summary>
        private void LoadUser(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long id = long.Parse(_f[0]);
            if (id != role.id)
                throw new RequestException("role " + id + " is not the account's");

            Attr(_session, "name", role.name);
            Attr(_session, "career", role.career);
            Attr(_session, "level", role.level);
            Attr(_session, "exp", role.exp);
            Attr(_session, "maxexp", mWorld.MaxExp(role));
            Attr(_session, "country", role.country);
            Attr(_session, "clothes", role.cloth);
            Attr(_session, "use_title", role.useTitle);
            foreach (KeyValuePair<string, long> a in role.attrs)
                Attr(_session, a.Key, a.Value);
            foreach (Partner p in role.partners)
                _session.Send("sPet " + p.ToServerPet());
            _session.Send("sUser " + role.id + " " + role.livenessInfo + " " + role.livenessWeekInfo + " " + role.livenessAward);
            mWorld.EnterMap(_session, role.map);
        }

        private static void Attr(Session _session, string _attr, object _value)
        {
            _session.Send("sUserAttr " + _attr + " " + _value);
        }

        // ---------------- map ----------------

        /// <summary>cEnterMap sceneid flag → sEnterMap. sceneid -1: back to the last map that is not a combat map; -2:
        /// to the town. flag 1 moves to the map's birth point; 0 (back after a battle) keeps the position on the same
        /// map.</summary>
        private void EnterMap(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int sceneid = int.Parse(_f[0]);
            int flag = int.Parse(_f[1]);
            int map = sceneid == -1 ? role.lastMap : sceneid == -2 ? mWorld.TownLevel() : sceneid;
            JsonElement? level = mWorld.config.Row("LevelTable", map);
            if (!level.HasValue)
                throw new RequestException("no level " + map);
            if (Config.Int(level.Value, "levelType") == World.LevelCombat)
                throw new RequestException("level " + map + " is a combat map");
            if (flag != 0 || map != role.map)
                mWorld.SetBornPos(role, map);
            mWorld.EnterMap(_session, map);
        }

        /// <summary>cMove levelid x y z (position * 10) → the others on the map get sMove(id:x:y:z).</summary>
        private void Move(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int levelid = int.Parse(_f[0]);
            if (levelid != role.map)
                throw new RequestException("move on level " + levelid + " while on " + role.map);
            role.x = int.Parse(_f[1]);
            role.y = int.Parse(_f[2]);
            role.z = int.Parse(_f[3]);
            foreach (Session other in mWorld.Neighbours(_session))
                other.Send("sMove " + role.id + " " + role.x + " " + role.y + " " + role.z);
        }

        // ---------------- connection ----------------

        /// <summary>cHeart idx → sHeart(idx).</summary>
        private void Heart(Session _session, string[] _f)
        {
            ulong idx = ulong.Parse(_f[0]);
            _session.Send("sHeart " + idx);
        }

        /// <summary>cClientPause pause (1 to the background, 0 back) → the role's _pause attribute.</summary>
        private void ClientPause(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int pause = int.Parse(_f[0]);
            if (pause != 0 && pause != 1)
                throw new RequestException("pause " + pause);
            role.paused = pause == 1;
            Attr(_session, "_pause", pause);
        }
    }
}
