// The game-server stand-in: items used in battle, catching pets (in battle and at an NPC), replays of recorded pet battles.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>NpcFunType.grabpet: an NPC function whose param is the PartnerData id of the pet caught there.</summary>
        private const int FunGrabPet = 16;
        /// <summary>WinItemCommandResult and WinGrabPetCommandResult.</summary>
        private const int ItemSuccess = 0, ItemNoItem = 5;
        private const int GrabSuccess = 0, GrabTargetDie = 1, GrabPetEnough = 6, GrabFail = 7;
        /// <summary>DamageType.onlydamage: applied at once, with no attack played.</summary>
        private const int DamageOnly = 4;

        private readonly Random mCatchRandom = new Random();

        partial void RegisterCombatItemsAndCatching()
        {
            mTable["cPetCatch"] = PetCatch;
            mTable["cPAPlay"] = PAPlay;
        }

        /// <summary>cPAPlay battle_record_id → a recorded colosseum fight (World.PetArenaRecords, kept by Handlers.Progression.ArenaAndPvp.cs),
        /// line by line: its start (sCombatStart of an autopet battle), then sAutoPetBattle with all its turns and its
        /// result, which the client plays by itself; the same each time.</summary>
        private void PAPlay(Session _session, string[] _f)
        {
            NeedRole(_session);
            List<string> record;
            if (!mWorld.PetArenaRecords.TryGetValue(long.Parse(_f[0]), out record))
                throw new RequestException("no colosseum record " + _f[0]);
            foreach (string line in record)
                _session.Send(line);
        }

        // ---------------- battle items ----------------

        /// <summary>WinItemCommand "itemid;configid;targets": a combat item of the bag (ItemData.skillID above 0) is spent, and its
        /// skill (at ItemData.skillLevel) works on the first standing fighter of the user's side among the targets, else on the
        /// user: it gives back the skill's gudingshanghai hp and exgudingshanghai mp, up to the maximum. A bomb's skill (BoomSkill)
        /// works on the first standing foe among the targets, else on a random one: its gudingshanghai (at least 1) as damage.
        /// WinItemCommandRes (with the item's config id) comes first, then the skill's WinSkillCommandRes (a heal is a negative
        /// damage, shown at once). An item the bag lacks, one without a skill, or a bomb with no foe standing: noitem.</summary>
        private List<string> UseItem(Session _session, Battle _b, Fighter _f, string _info)
        {
            string[] p = _info.Split(';');
            long itemid;
            int configid;
            long.TryParse(p[0], out itemid);
            int.TryParse(p.Length > 1 ? p[1] : "0", out configid);
            BagItem item = _b.role.items.Find(i => i.id == itemid && i.place == PlaceBag && i.configid == configid && i.count > 0);
            JsonElement? data = mWorld.config.Row("ItemTable", configid);
            int skillid = data.HasValue ? Config.Int(data.Value, "skillID") : 0;
            JsonElement? skill = mWorld.config.Row("SkillTable", skillid);
            bool boom = skill.HasValue && Config.Str(skill.Value, "scriptType") == "BoomSkill";
            List<Fighter> side = _b.Live(boom ? 1 - _f.camp : _f.camp);
            List<string> res = new List<string>();
            if (item == null || skillid <= 0 || side.Count == 0)
            {
                res.Add(CmdItem + "&" + _f.id + "," + configid + "," + ItemNoItem);
                return res;
            }
            TakeItem(_session, _b.role, item, 1);
            Fighter target = null;
            foreach (string t in (p.Length > 2 ? p[2] : "0").Split(','))
            {
                long tid;
                if (target == null && long.TryParse(t, out tid))
                    target = side.Find(x => x.id == tid);
            }
            if (target == null)
                target = boom ? side[_b.random.Next(side.Count)] : _f;
            int level = Math.Max(1, Config.Int(data.Value, "skillLevel"));
            res.Add(CmdItem + "&" + _f.id + "," + configid + "," + ItemSuccess);
            if (boom)
            {
                int value = Math.Max(1, SkillAttribute(skillid, level, "gudingshanghai"));
                int sub = Math.Min(value, target.hp);
                target.hp -= sub;
                res.Add(CmdSkill + "&" + _f.id + "*" + skillid + "*0*" + Damage(target.id, value, DamageGongji, skillid, sub, 0, target));
                return res;
            }
            int heal = SkillAttribute(skillid, level, "gudingshanghai");
            int hp = Math.Max(0, Math.Min(heal, target.maxhp - target.hp));
            int mp = Math.Max(0, Math.Min(SkillAttribute(skillid, level, "exgudingshanghai"), target.maxmp - target.mp));
            target.hp += hp;
            target.mp += mp;
            res.Add(CmdSkill + "&" + _f.id + "*" + skillid + "*0*" + Damage(target.id, -heal, DamageOnly, skillid, -hp, -mp, target));
            return res;
        }

        // ---------------- catching pets ----------------

        /// <summary>The wild pets of a CombatData row ("pet": a PartnerData id per slot, beside "mob"): each fights as the combat
        /// partner of the mob in its slot, in the row behind it (slot + 5), numbered as the mobs are (-id*100-slot).</summary>
        private void AddWildPets(Battle _b, int _combatid)
        {
            JsonElement? combat = mWorld.config.Row("CombatTable", _combatid);
            if (!combat.HasValue || !combat.Value.TryGetProperty("pet", out JsonElement pets) || pets.ValueKind != JsonValueKind.Array)
                return;
            int pos = 0;
            foreach (JsonElement pet in pets.EnumerateArray())
            {
                int slot = pos++;
                int petid;
                Fighter mob = _b.fighters.Find(x => x.type == Fighter.TypeMob && x.pos == slot);
                JsonElement? data = int.TryParse(pet.GetString(), out petid) ? mWorld.config.Row("PartnerTable", petid) : null;
                if (mob == null || !data.HasValue)
                    continue;
                Fighter f = new Fighter();
                f.pos = slot + 5;
                f.id = -petid * 100L - f.pos;
                f.ownerId = mob.id;
                f.camp = mob.camp;
                f.type = Fighter.TypePartner;
                f.configid = petid;
                f.career = Config.Int(data.Value, "career");
                SetAttributes(f, Config.Int(data.Value, "attributeID"));
                f.normalSkill = Config.Int(data.Value, "normalSkill");
                _b.fighters.Add(f);
            }
        }

        /// <summary>A wild pet (WinPlayer.canGrab): a partner fighting for a mob.</summary>
        private static bool IsWildPet(Battle _b, Fighter _f)
        {
            Fighter owner = _b.Find(_f.ownerId);
            return _f.type == Fighter.TypePartner && owner != null && owner != _f && owner.type == Fighter.TypeMob;
        }

        /// <summary>The mob's wild pet as its team's combat partner in sCombatStart (WinPbPlayer), or "0".</summary>
        private string WildPetOf(Battle _b, Fighter _mob)
        {
            Fighter pet = _b.fighters.Find(x => x.ownerId == _mob.id && x != _mob && x.onField);
            return pet == null ? "0" : pet.ToWinPbPlayer(mWorld.config);
        }

        /// <summary>A catch item (one of GameParamData.grabPetItemID) in the role's bag, or null.</summary>
        private BagItem CatchItem(Role _role, Predicate<BagItem> _match)
        {
            JsonElement? param = mWorld.config.Row("GameParamTable", 1);
            List<string> ids = new List<string>((param.HasValue ? Config.Str(param.Value, "grabPetItemID") : "").Split(','));
            return _role.items.Find(i => i.place == PlaceBag && i.count > 0 && ids.Contains(i.configid.ToString()) && _match(i));
        }

        /// <summary>Room for one more partner besides the master in the role's partner slots (partner_count), as the client's
        /// TeamInfo.partnerCount and maxPartnerCount count them.</summary>
        private static bool PartnerRoom(Role _role)
        {
            return _role.partners.Count - 1 < AttrOf(_role, "partner_count");
        }

        /// <summary>Spends the catch item and rolls its chance: the grabpetrate (per mille) of the item's skill (ItemData.skillID
        /// at skillLevel). A caught pet joins the role's partners (sPet); its id, or 0.</summary>
        private long ThrowCatchItem(Session _session, Role _role, BagItem _item, int _petid, Random _random)
        {
            JsonElement data = NeedRow("ItemTable", _item.configid);
            int rate = SkillAttribute(Config.Int(data, "skillID"), Math.Max(1, Config.Int(data, "skillLevel")), "grabpetrate");
            TakeItem(_session, _role, _item, 1);
            if (_random.Next(AttributeRate) >= rate)
                return 0;
            Partner p = NewPet(_role, _petid);
            _session.Send("sPet " + p.ToServerPet());
            return p.id;
        }

        /// <summary>WinGrabPetCommand "itemid,targetid" (a catch item of the bag): thrown at a fighter still on the field, with room
        /// for one more partner, the item is spent; a wild pet it catches leaves the battle and joins the role's partners.
        /// WinGrabPetCommandRes "8&amp;pid,targetid,result": success, targetdie, petenough, or fail (no catch item, not a wild
        /// pet, or the chance missed).</summary>
        private string GrabPet(Session _session, Battle _b, Fighter _f, string _info)
        {
            string[] p = _info.Split(',');
            long itemid, targetid = 0;
            long.TryParse(p[0], out itemid);
            if (p.Length > 1)
                long.TryParse(p[1], out targetid);
            Fighter target = _b.Find(targetid);
            BagItem item = CatchItem(_b.role, i => i.id == itemid);
            int result = GrabFail;
            if (target == null || !target.onField || target.isDie)
                result = GrabTargetDie;
            else if (item != null && !PartnerRoom(_b.role))
                result = GrabPetEnough;
            else if (item != null && IsWildPet(_b, target))
            {
                if (ThrowCatchItem(_session, _b.role, item, target.configid, _b.random) != 0)
                {
                    target.onField = false;
                    result = GrabSuccess;
                }
            }
            else if (item != null)
                TakeItem(_session, _b.role, item, 1);
            return CmdGrabPet + "&" + _f.id + "," + targetid + "," + result;
        }

        /// <summary>cPetCatch npcid itemid: a catch item of the bag thrown at the pet of an NPC of the role's map that offers
        /// one (a function of type grabpet: its param is the pet's PartnerData id; NpcData.level the role's level at
        /// least), with room for one more partner. The item is spent (sItemAttr or sItem) → sPetCatch(itemid:petid), the
        /// caught pet's id (its sPet first), or 0 when the chance missed.</summary>
        private void PetCatch(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int npcid = int.Parse(_f[0]);
            int itemid = int.Parse(_f[1]);
            JsonElement npc = NeedRow("NpcTable", npcid);
            if (Config.Int(npc, "levelID") != role.map || Config.Int(npc, "level") > role.level)
                throw new RequestException("npc " + npcid + " is not on map " + role.map + " or above level " + role.level);
            int pet = 0;
            foreach (string fun in Config.Str(npc, "funIDs").Split(','))
            {
                int funid;
                JsonElement? row = int.TryParse(fun, out funid) ? mWorld.config.Row("NpcFunTable", funid) : null;
                if (row.HasValue && Config.Int(row.Value, "funType") == FunGrabPet)
                    pet = Config.Int(row.Value, "param");
            }
            if (!mWorld.config.Row("PartnerTable", pet).HasValue)
                throw new RequestException("npc " + npcid + " has no pet to catch");
            BagItem item = CatchItem(role, i => i.configid == itemid);
            if (item == null)
                throw new RequestException("no catch item " + itemid);
            if (!PartnerRoom(role))
                throw new RequestException("no room for another partner");
            _session.Send("sPetCatch " + itemid + " " + ThrowCatchItem(_session, role, item, pet, mCatchRandom));
        }
    }
}
