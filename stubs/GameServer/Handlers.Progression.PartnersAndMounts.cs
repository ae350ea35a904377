// The game-server stand-in: raising partners and mounts with items, taming, mounts, the five-element pet card, soul skills, the hand book, combining and exchange offers (formats: src/Req_NetMsg.cs, src/MessagePet.cs, src/MessageSkill.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>A running tame: when it began and the tame cycles already paid out in intimacy.</summary>
        private class Tame
        {
            public DateTime start;
            public int paid;
        }

        private readonly Dictionary<Partner, Tame> mTames = new Dictionary<Partner, Tame>();

        /// <summary>ItemUseReq.type of an item used on a partner, on a mount.</summary>
        private const int UseOnPartner = 1, UseOnMount = 2;

        /// <summary>A role's mount, as HorseAck reads it (no mount skills yet).</summary>
        private class Mount
        {
            public long id;
            public int configid;
            public int level = 1;
            public long exp;
            public int career;

            public string ToAck()
            {
                return "sHorse " + id + " " + configid + " " + level + " " + exp + " " + career + " 0";
            }
        }

        private readonly Dictionary<Role, List<Mount>> mMounts = new Dictionary<Role, List<Mount>>();
        /// <summary>CareerData.type of the mounts' careers.</summary>
        private const int MountCareerType = 9;

        private List<Mount> Mounts(Role _role)
        {
            List<Mount> list;
            if (!mMounts.TryGetValue(_role, out list))
                mMounts[_role] = list = new List<Mount>();
            return list;
        }

        private Mount NeedMount(Role _role, long _id)
        {
            Mount m = Mounts(_role).Find(x => x.id == _id);
            if (m == null)
                throw new RequestException("no mount " + _id);
            return m;
        }

        /// <summary>The role's level cap of a partner or mount of that career: CareerData.nowMaxLevel (maxLevel for a
        /// mount), the role's level + 5, and the last LevelUpData row.</summary>
        private int RaiseCap(Role _role, int _career, string _field, int _level)
        {
            int cap = Math.Min(Config.Int(NeedRow("CareerTable", _career), _field), _role.level + 5);
            return mWorld.config.Row("LevelUpTable", _level + 1).HasValue ? cap : Math.Min(cap, _level);
        }

        /// <summary>Adds _add exp, levelling up through LevelUpData.PartnerLevelUpExp (_need) while below _cap.</summary>
        private void AddExp(ref int _level, ref long _exp, long _add, int _cap, string _need = "PartnerLevelUpExp")
        {
            _exp += _add;
            long need;
            while (_level < _cap && mWorld.config.Row("LevelUpTable", _level + 1).HasValue
                && _exp >= (need = Config.Int(NeedRow("LevelUpTable", _level), _need)))
            {
                _exp -= need;
                _level++;
            }
        }

        /// <summary>Adds _add exp to the role, levelling up through LevelUpData.exp up to the last row; the master partner
        /// keeps the role's level and exp. The client (when _session is set) gets sUserAttr exp and the master's exp; on a
        /// level up sUserAttr level, maxexp, maxVp (the level's LevelUpData.vp) and guide_fun (the functions opened by
        /// level), the master's level, then its sPet (the free points a level gives).</summary>
        private void AddRoleExp(Session _session, Role _role, long _add)
        {
            int level = _role.level;
            AddExp(ref _role.level, ref _role.exp, _add, int.MaxValue, "exp");
            Partner master = _role.partners.Find(p => p.id == _role.masterPartnerId);
            master.level = _role.level;
            master.exp = _role.exp;
            if (_role.level != level)
                _role.attrs["maxVp"] = Config.Int(NeedRow("LevelUpTable", _role.level), "vp");
            if (_session == null)
                return;
            Attr(_session, "exp", _role.exp);
            if (_role.level == level)
            {
                PetAttr(_session, master, "exp", master.exp);
                return;
            }
            Attr(_session, "level", _role.level);
            Attr(_session, "maxexp", mWorld.MaxExp(_role));
            Attr(_session, "maxVp", _role.attrs["maxVp"]);
            SetAttr(_session, _role, "guide_fun", GuideFun(_role) | AttrOf(_role, "guide_fun"));
            PetAttr(_session, master, "level", master.level);
            _session.Send("sPet " + master.ToServerPet());
        }

        partial void RegisterPartnersAndMounts()
        {
            // An item used on a partner (partnerid set) raises it; any other use is the bag's (Handlers.Economy.cs).
            Action<Session, string[]> itemUse = mTable["cItemUse"];
            mTable["cItemUse"] = (s, f) =>
            {
                if (f.Length > 3 && long.Parse(f[2]) != 0 && int.Parse(f[3]) == UseOnPartner)
                    PartnerItemUse(s, f);
                else if (f.Length > 3 && long.Parse(f[2]) != 0 && int.Parse(f[3]) == UseOnMount)
                    MountItemUse(s, f);
                else
                    itemUse(s, f);
            };
            mTable["cHorseGet"] = HorseGet;
            mTable["cHorseUse"] = HorseUse;
            mTable["cHouseCareerUp"] = HouseCareerUp;
            // The role's mounts come with its other data (the ridden one is the attribute horseuse).
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                List<Mount> mounts;
                if (s.role != null && mMounts.TryGetValue(s.role, out mounts))
                {
                    foreach (Mount m in mounts)
                        s.Send(m.ToAck());
                }
                loadUser(s, f);
            };
            mTable["cPetAddStarPoint"] = PetAddStarPoint;
            mTable["cPetTame"] = PetTame;
            mTable["cPetTameRefresh"] = PetTameRefresh;
            mTable["cChangeWuxing"] = ChangeWuxing;
            mTable["cSkillSoulLearn"] = SkillSoulLearn;
            mTable["cSkillDel"] = SkillDel;
            mTable["cSkillLock"] = SkillLock;
            mTable["cPetBuySoulPlace"] = PetBuySoulPlace;
            mTable["cPokedexQuery"] = PokedexQuery;
            mTable["cPetExchangeQuery"] = PetExchangeQuery;
            mTable["cPetCombin"] = PetCombin;
            // An exchange done (Handlers.Progression.cs) tells how many of it are taken: sPetExchangeNum(configid num).
            Action<Session, string[]> exchange = mTable["cPetExchange"];
            mTable["cPetExchange"] = (s, f) =>
            {
                int configid = int.Parse(f[0]);
                int before, after;
                Role role = NeedRole(s);
                role.exchanged.TryGetValue(configid, out before);
                exchange(s, f);
                role.exchanged.TryGetValue(configid, out after);
                if (after != before)
                    s.Send("sPetExchangeNum " + configid + " " + after);
            };
        }

        private static void PetAttr(Session _session, Partner _p, string _attr, long _value)
        {
            _session.Send("sPetAttr " + _p.id + " " + _attr + " " + _value);
        }

        /// <summary>A bag stack of the item with at least _num in it, or the request is refused.</summary>
        private static BagItem NeedBagItem(Role _role, int _configid, int _num)
        {
            BagItem item = _role.items.Find(i => i.place == PlaceBag && i.configid == _configid && i.count >= _num);
            if (item == null)
                throw new RequestException("needs item " + _configid + " x" + _num);
            return item;
        }

        // ---------------- raising a partner with items ----------------

        /// <summary>cItemUse id num partnerid 1 → num of the item are used on the partner (not the master), by what
        /// GameParamData makes of it: an expItemID gives ItemData.itemValue exp each, the partner levelling up through
        /// LevelUpData.PartnerLevelUpExp to its cap (CareerData.nowMaxLevel, the role's level + 5, the last LevelUpData
        /// row); hollystoneItem adds a crystal (crystalBonusGrowth growth) while the growth is below
        /// CareerData.bonusGrowthServer + PartnerData.maxBaseGrowth; intimacyItem gives itemValue intimacy each, below
        /// the last IntimacyData value. Answers: the item, then sPetAttr of what changed (and sPet on a new level).</summary>
        private void PartnerItemUse(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            BagItem item = NeedItem(role, long.Parse(_f[0]));
            int num = int.Parse(_f[1]);
            Partner p = NeedPartner(role, long.Parse(_f[2]));
            if (num <= 0 || num > item.count || item.place != PlaceBag)
                throw new RequestException("use " + num + " of " + item.count);
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master is not raised with items");
            JsonElement param = NeedRow("GameParamTable", 1);
            int value = Config.Int(NeedRow("ItemTable", item.configid), "itemValue");
            if (Array.IndexOf(Config.Str(param, "expItemID").Split(','), item.configid.ToString()) >= 0)
            {
                int cap = RaiseCap(role, p.career, "nowMaxLevel", p.level);
                if (p.level >= cap)
                    throw new RequestException("partner level " + p.level + " is at its cap");
                TakeItem(_session, role, item, num);
                int level = p.level;
                AddExp(ref p.level, ref p.exp, (long)value * num, cap);
                if (p.level != level)
                {
                    PetAttr(_session, p, "level", p.level);
                    _session.Send("sPet " + p.ToServerPet());   // the free points the new level gives
                }
                PetAttr(_session, p, "exp", p.exp);
            }
            else if (item.configid == Config.Int(param, "hollystoneItem"))
            {
                JsonElement? growth = mWorld.config.Row("PartnerGrowthTable", p.baseGrowth);
                int sum = (growth.HasValue ? Config.Int(growth.Value, "value") : 0) + Config.Int(param, "crystalBonusGrowth") * p.crystalNum;
                int max = Config.Int(NeedRow("CareerTable", p.career), "bonusGrowthServer") + Config.Int(NeedRow("PartnerTable", p.configid), "maxBaseGrowth");
                if (sum + Config.Int(param, "crystalBonusGrowth") * (num - 1) >= max)
                    throw new RequestException("growth " + sum + " reaches " + max);
                TakeItem(_session, role, item, num);
                p.crystalNum += num;
                PetAttr(_session, p, "crystalnum", p.crystalNum);
            }
            else if (item.configid == Config.Int(param, "intimacyItem"))
            {
                int top = 0;
                foreach (JsonElement row in mWorld.config.Rows("IntimacyTable"))
                    top = Math.Max(top, Config.Int(row, "value"));
                if (p.intimacy >= top)
                    throw new RequestException("intimacy " + p.intimacy + " is the most");
                TakeItem(_session, role, item, num);
                p.intimacy += value * num;
                PetAttr(_session, p, "intimacy", p.intimacy);
            }
            else
            {
                throw new RequestException("item " + item.configid + " does not raise a partner");
            }
        }

        /// <summary>cPetAddStarPoint petid type → one more star (updatePointGrowData.addPointGrow, at least 1) on the point
        /// attribute type (0 tili, 1 liliang, 2 lingqiao, 3 sudu, 4 jinsheng: the packing order of star_point_grow), up to
        /// PartnerData.max…pointgrow, for updatePointGrowData(stars now).num of PartnerData.transformItem from the bag:
        /// the item, then sPetAttr stargrow.</summary>
        private void PetAddStarPoint(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int type = int.Parse(_f[1]);
            if (type < 0 || type >= WashPoints.Length)
                throw new RequestException("star type " + type);
            JsonElement data = NeedRow("PartnerTable", p.configid);
            int itemId = Config.Int(data, "transformItem");
            if (p.id == role.masterPartnerId || itemId == 0)
                throw new RequestException("partner " + p.configid + " takes no stars");
            long unit = 1;
            for (int i = 0; i < type; i++)
                unit *= 100;
            int stars = (int)(p.starGrow / unit % 100);
            int max = Math.Min(99, Config.Int(data, "max" + WashPoints[type] + "pointgrow"));
            if (stars >= max)
                throw new RequestException("stars " + stars + " of " + max);
            JsonElement step = NeedRow("updatePointGrowTable", stars);
            int add = Math.Min(max - stars, Math.Max(1, Config.Int(step, "addPointGrow")));
            TakeItem(_session, role, NeedBagItem(role, itemId, Math.Max(1, Config.Int(step, "num"))), Math.Max(1, Config.Int(step, "num")));
            p.starGrow += add * unit;
            PetAttr(_session, p, "stargrow", p.starGrow);
        }

        // ---------------- taming ----------------

        /// <summary>Pays out the intimacy of the tame cycles (GameParamData.tameCycle seconds, tameIntimacy each) the
        /// running tame has gone through since the last time; a finished tame is dropped.</summary>
        private bool PayTame(Partner _p)
        {
            Tame tame;
            if (!mTames.TryGetValue(_p, out tame))
                return false;
            JsonElement param = NeedRow("GameParamTable", 1);
            int cycle = Math.Max(1, Config.Int(param, "tameCycle"));
            DateTime now = DateTime.UtcNow < _p.tameEnd ? DateTime.UtcNow : _p.tameEnd;
            int cycles = (int)((now - tame.start).TotalSeconds / cycle);
            int add = (cycles - tame.paid) * Config.Int(param, "tameIntimacy");
            tame.paid = cycles;
            if (_p.TameLeft() == 0)
                mTames.Remove(_p);
            _p.intimacy += add;
            return add > 0;
        }

        /// <summary>cPetTame petid num → num GameParamData.tameItem from the bag feed a pet (not the master): tamecount goes
        /// up by num (at most tameCount in all; the soul-skill places follow it, as the client's PartnerInfo.tameCount does)
        /// and a tame of num × tameTime seconds begins, or a running one lasts that much longer (PetTameWindow counts it into
        /// its minutes and "(+n)"). The item, then sPetAttr tamecount, tametime.</summary>
        private void PetTame(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int num = int.Parse(_f[1]);
            JsonElement param = NeedRow("GameParamTable", 1);
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master is not tamed");
            if (num <= 0 || p.tameCount + num > Config.Int(param, "tameCount"))
                throw new RequestException("tame " + num + " after " + p.tameCount);
            TakeItem(_session, role, NeedBagItem(role, Config.Int(param, "tameItem"), num), num);
            PayTame(p);
            p.tameCount += num;
            p.soulPlaces = p.tameCount;
            if (!mTames.ContainsKey(p))
            {
                p.tameEnd = DateTime.UtcNow;
                mTames[p] = new Tame { start = DateTime.UtcNow };
            }
            p.tameEnd = p.tameEnd.AddSeconds((double)num * Config.Int(param, "tameTime"));
            PetAttr(_session, p, "tamecount", p.tameCount);
            PetAttr(_session, p, "tametime", p.TameLeft());
        }

        /// <summary>cPetTameRefresh petid → the tame's state now: sPetAttr intimacy (when cycles were paid out), tametime.</summary>
        private void PetTameRefresh(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            if (PayTame(p))
                PetAttr(_session, p, "intimacy", p.intimacy);
            PetAttr(_session, p, "tametime", p.TameLeft());
        }

        // ---------------- five-element pet card ----------------

        /// <summary>cChangeWuxing num → the master takes the MasterWuXingData card num, from its needLevel, for one needItem
        /// from the bag; it lasts its time in seconds (0: for good). The item, then sUserAttr pet_cardtime (end, unix
        /// seconds; 0 for good) and pet_card.</summary>
        private void ChangeWuxing(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int num = int.Parse(_f[0]);
            JsonElement card = NeedRow("MasterWuXingTable", num);
            if (role.level < Config.Int(card, "needLevel"))
                throw new RequestException("pet card " + num + " needs level " + Config.Int(card, "needLevel"));
            TakeItem(_session, role, NeedBagItem(role, Config.Int(card, "needItem"), 1), 1);
            int time = Config.Int(card, "time");
            SetAttr(_session, role, "pet_cardtime", time == 0 ? 0 : DateTimeOffset.UtcNow.ToUnixTimeSeconds() + time);
            SetAttr(_session, role, "pet_card", num);
        }

        // ---------------- soul skills ----------------

        /// <summary>ServerSkill place of a soul skill: 1 locked, 0 not.</summary>
        private const int SoulLocked = 1;

        /// <summary>cSkillSoulLearn petid skillid → the soul skill (SkillData type soul 2) is learned into a free soul
        /// place (below petsoulskillcount) of a partner that does not have it, for its needItem (× needItemCount) from
        /// the bag: the item, then sSkillSoul(id*configid*level*partnerid*place).</summary>
        private void SkillSoulLearn(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int skillid = int.Parse(_f[1]);
            JsonElement data = NeedRow("SkillTable", skillid);
            if (Config.Int(data, "type") != 2)
                throw new RequestException("skill " + skillid + " is no soul skill");
            if (p.soulSkills.Exists(k => k.configid == skillid))
                throw new RequestException("soul skill " + skillid + " already learned");
            if (p.soulSkills.Count >= p.soulPlaces)
                throw new RequestException("no free soul place of " + p.soulPlaces);
            int needItem = Config.Int(data, "needItem");
            if (needItem != 0)
            {
                int count = Math.Max(1, Config.Int(data, "needItemCount"));
                TakeItem(_session, role, NeedBagItem(role, needItem, count), count);
            }
            PartnerSkill skill = new PartnerSkill();
            skill.id = NextObjectId(role);
            skill.configid = skillid;
            skill.place = 0;
            p.soulSkills.Add(skill);
            _session.Send("sSkillSoul " + skill.ToServerSkill(p.id));
        }

        /// <summary>cSkillDel skillid → a partner's attack skill is taken off; a soul skill is forgotten, unless locked,
        /// for GameParamData.forgetBeastSoulCost of forgetBeastSoulType. sSkillDel(partnerid skillid).</summary>
        private void SkillDel(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long skillid = long.Parse(_f[0]);
            foreach (Partner p in role.partners)
            {
                PartnerSkill skill = p.skills.Find(k => k.id == skillid);
                if (skill != null)
                {
                    p.skills.Remove(skill);
                    _session.Send("sSkillDel " + p.id + " " + skillid);
                    return;
                }
                skill = p.soulSkills.Find(k => k.id == skillid);
                if (skill == null)
                    continue;
                if (skill.place == SoulLocked)
                    throw new RequestException("soul skill " + skillid + " is locked");
                if (!Pay(_session, role, ProgressionParam("forgetBeastSoulType"), ProgressionParam("forgetBeastSoulCost")))
                    throw new RequestException("cannot pay to forget");
                p.soulSkills.Remove(skill);
                _session.Send("sSkillDel " + p.id + " " + skillid);
                return;
            }
            throw new RequestException("no skill " + skillid);
        }

        /// <summary>cSkillLock skillid → a soul skill is locked, for GameParamData.lockBeastSoulCost of lockBeastSoulType,
        /// or a locked one unlocked for nothing: sSkillLock(partnerid skillid islock).</summary>
        private void SkillLock(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long skillid = long.Parse(_f[0]);
            Partner p = role.partners.Find(x => x.soulSkills.Exists(k => k.id == skillid));
            if (p == null)
                throw new RequestException("no soul skill " + skillid);
            PartnerSkill skill = p.soulSkills.Find(k => k.id == skillid);
            if (skill.place != SoulLocked && !Pay(_session, role, ProgressionParam("lockBeastSoulType"), ProgressionParam("lockBeastSoulCost")))
                throw new RequestException("cannot pay to lock");
            skill.place = skill.place == SoulLocked ? 0 : SoulLocked;
            _session.Send("sSkillLock " + p.id + " " + skillid + " " + skill.place);
        }

        /// <summary>cPetBuySoulPlace petid → one more soul place, below PartnerRareData(rare).maxBeastSoulNum, for
        /// OpenBeastColumnData(places + 1) needItemNum × needItem from the bag: the item, then sPetAttr petsoulskillcount.</summary>
        private void PetBuySoulPlace(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int rare = Math.Max(1, Config.Int(NeedRow("PartnerTable", p.configid), "rare"));
            if (p.soulPlaces >= Config.Int(NeedRow("PartnerRareTable", rare), "maxBeastSoulNum"))
                throw new RequestException("soul places " + p.soulPlaces + " are the most");
            JsonElement column = NeedRow("OpenBeastColumnTable", p.soulPlaces + 1);
            int count = Math.Max(1, Config.Int(column, "needItemNum"));
            TakeItem(_session, role, NeedBagItem(role, Config.Int(column, "needItem"), count), count);
            p.soulPlaces++;
            PetAttr(_session, p, "petsoulskillcount", p.soulPlaces);
        }

        // ---------------- hand book, combine, exchange ----------------

        /// <summary>The PartnerData ids each role has ever had (the hand book's "got" marks).</summary>
        private readonly Dictionary<Role, HashSet<int>> mPokedex = new Dictionary<Role, HashSet<int>>();

        /// <summary>cPokedexQuery → sPokedexQuery(the PartnerData ids above 100 the role has ever had, "0" for none), then
        /// for each race of PartnerData sPartnerCollectAttr(race num count) of those got.</summary>
        private void PokedexQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            HashSet<int> got;
            if (!mPokedex.TryGetValue(role, out got))
                mPokedex[role] = got = new HashSet<int>();
            foreach (Partner p in role.partners)
            {
                if (p.configid > 100)
                    got.Add(p.configid);
            }
            List<int> ids = new List<int>(got);
            ids.Sort();
            _session.Send("sPokedexQuery " + (ids.Count == 0 ? "0" : string.Join(",", ids)));
            SortedDictionary<int, int> races = new SortedDictionary<int, int>();
            foreach (JsonElement row in mWorld.config.Rows("PartnerTable"))
            {
                int id = Config.Int(row, "id");
                if (id <= 100)
                    continue;
                int race = Config.Int(row, "race"), n;
                races.TryGetValue(race, out n);
                races[race] = n + (got.Contains(id) ? 1 : 0);
            }
            foreach (KeyValuePair<int, int> r in races)
                _session.Send("sPartnerCollectAttr " + r.Key + " num " + r.Value);
        }

        /// <summary>cPetExchangeQuery → sPetExchangeQuery("configid,partnerid,count;…"): each PartnerExchangeData offer, the
        /// partner it gives (the stand-in's offers give the PartnerData of their own id, Handlers.Progression.cs
        /// PetExchange; an offer without that row is left out) and how many of it the role has taken.</summary>
        private void PetExchangeQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            List<string> offers = new List<string>();
            foreach (JsonElement row in mWorld.config.Rows("PartnerExchangeTable"))
            {
                int id = Config.Int(row, "id"), done;
                if (!mWorld.config.Row("PartnerTable", id).HasValue)
                    continue;
                role.exchanged.TryGetValue(id, out done);
                offers.Add(id + "," + id + "," + done);
            }
            _session.Send("sPetExchangeQuery " + (offers.Count == 0 ? "0" : string.Join(";", offers)));
        }

        /// <summary>cPetCombin combinID → the CombinItemData recipe of a partner (targetType ItemType.partner 2) makes a new
        /// partner of PartnerData targetItem, from its lvlimit, for its needMaterial ("id,count;…") from the bag and needGold,
        /// with room under GameParamData.maxPartnerCount: the items, gold, then sPet.</summary>
        private void PetCombin(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            JsonElement recipe = NeedRow("CombinItemTable", int.Parse(_f[0]));
            if (Config.Int(recipe, "targetType") != 2)
                throw new RequestException("recipe " + Config.Int(recipe, "id") + " makes no partner");
            JsonElement data = NeedRow("PartnerTable", Config.Int(recipe, "targetItem"));
            if (role.level < Config.Int(recipe, "lvlimit"))
                throw new RequestException("recipe needs level " + Config.Int(recipe, "lvlimit"));
            int max = ProgressionParam("maxPartnerCount");
            if (max > 0 && role.partners.Count >= max)
                throw new RequestException("no room for another partner");
            List<KeyValuePair<BagItem, int>> take = new List<KeyValuePair<BagItem, int>>();
            foreach (string each in Config.Str(recipe, "needMaterial").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                int count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
                take.Add(new KeyValuePair<BagItem, int>(NeedBagItem(role, int.Parse(pair[0]), count), count));
            }
            if (AttrOf(role, "gold") < Config.Int(recipe, "needGold") || !Pay(_session, role, 0, Config.Int(recipe, "needGold")))
                throw new RequestException("recipe needs gold " + Config.Int(recipe, "needGold"));
            foreach (KeyValuePair<BagItem, int> t in take)
                TakeItem(_session, role, t.Key, t.Value);
            Partner p = new Partner();
            p.id = NextObjectId(role);
            p.configid = Config.Int(data, "id");
            p.career = Config.Int(data, "career");
            p.skillPos = Config.Int(data, "initSkillCount");
            p.baseGrowth = BaseGrowth(Config.Int(data, "baseGrowthPool"));
            role.partners.Add(p);
            _session.Send("sPet " + p.ToServerPet());
        }

        // ---------------- mounts ----------------

        /// <summary>cItemUse id num mountid 2 → num exp items (GameParamData.expItemID, ItemData.itemValue exp each) raise
        /// the mount, up to its cap (RaiseCap with CareerData.maxLevel): the item, then sHorseAttr level, exp.</summary>
        private void MountItemUse(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            BagItem item = NeedItem(role, long.Parse(_f[0]));
            int num = int.Parse(_f[1]);
            Mount m = NeedMount(role, long.Parse(_f[2]));
            if (num <= 0 || num > item.count || item.place != PlaceBag)
                throw new RequestException("use " + num + " of " + item.count);
            if (Array.IndexOf(ProgressionParamStr("expItemID").Split(','), item.configid.ToString()) < 0)
                throw new RequestException("item " + item.configid + " does not raise a mount");
            int cap = RaiseCap(role, m.career, "maxLevel", m.level);
            if (m.level >= cap)
                throw new RequestException("mount level " + m.level + " is at its cap");
            TakeItem(_session, role, item, num);
            int level = m.level;
            AddExp(ref m.level, ref m.exp, (long)Config.Int(NeedRow("ItemTable", item.configid), "itemValue") * num, cap);
            if (m.level != level)
                _session.Send("sHorseAttr " + m.id + " level " + m.level);
            _session.Send("sHorseAttr " + m.id + " exp " + m.exp);
        }

        private string ProgressionParamStr(string _field)
        {
            JsonElement? row = mWorld.config.Row("GameParamTable", 1);
            return row.HasValue ? Config.Str(row.Value, _field) : "";
        }

        /// <summary>cHorseGet configid → the mount of MountData configid, not had yet, from its needLevel, for its needItem
        /// ("id*count;…") from the bag; it starts at the first mount career (CareerData of type MountCareerType with the
        /// lowest qualityCount, then id). The items, then sHorse.</summary>
        private void HorseGet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int configid = int.Parse(_f[0]);
            JsonElement data = NeedRow("MountTable", configid);
            if (Mounts(role).Exists(x => x.configid == configid))
                throw new RequestException("mount " + configid + " already had");
            if (role.level < Config.Int(data, "needLevel"))
                throw new RequestException("mount " + configid + " needs level " + Config.Int(data, "needLevel"));
            List<KeyValuePair<BagItem, int>> take = new List<KeyValuePair<BagItem, int>>();
            foreach (string each in Config.Str(data, "needItem").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split('*');
                if (pair[0] == "0")
                    continue;
                int count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
                take.Add(new KeyValuePair<BagItem, int>(NeedBagItem(role, int.Parse(pair[0]), count), count));
            }
            int career = 0, quality = 0;
            foreach (JsonElement row in mWorld.config.Rows("CareerTable"))
            {
                int id = Config.Int(row, "id"), q = Config.Int(row, "qualityCount");
                if (Config.Int(row, "type") == MountCareerType && (career == 0 || q < quality || (q == quality && id < career)))
                {
                    career = id;
                    quality = q;
                }
            }
            foreach (KeyValuePair<BagItem, int> t in take)
                TakeItem(_session, role, t.Key, t.Value);
            Mount m = new Mount();
            m.id = NextObjectId(role);
            m.configid = configid;
            m.career = career;
            Mounts(role).Add(m);
            _session.Send(m.ToAck());
        }

        /// <summary>cHorseUse id ride → ride 1: the role rides the mount (horseuse its config id); ride 0: it gets off the
        /// mount it rides (horseuse 0). sUserAttr horseuse.</summary>
        private void HorseUse(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Mount m = NeedMount(role, long.Parse(_f[0]));
            int ride = int.Parse(_f[1]);
            if (ride == 1)
                SetAttr(_session, role, "horseuse", m.configid);
            else if (ride == 0 && AttrOf(role, "horseuse") == m.configid)
                SetAttr(_session, role, "horseuse", 0);
            else
                throw new RequestException("ride " + ride + " of mount " + m.configid);
        }

        /// <summary>cHouseCareerUp id → the mount advances to CareerData.nextCareer, from its needlevel, while its career's
        /// qualityCount is below the master's, for the career's gold and needItem ("id,count;…") from the bag: gold and
        /// items, then sHorseAttr career.</summary>
        private void HouseCareerUp(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Mount m = NeedMount(role, long.Parse(_f[0]));
            JsonElement career = NeedRow("CareerTable", m.career);
            int next = Config.Int(career, "nextCareer");
            if (next == 0 || Config.Int(career, "needlevel") == 0)
                throw new RequestException("mount career " + m.career + " is the last");
            NeedRow("CareerTable", next);
            if (m.level < Config.Int(career, "needlevel"))
                throw new RequestException("mount career up needs level " + Config.Int(career, "needlevel"));
            if (Config.Int(career, "qualityCount") >= Config.Int(NeedRow("CareerTable", role.career), "qualityCount"))
                throw new RequestException("the master's career must rise first");
            List<KeyValuePair<BagItem, int>> take = new List<KeyValuePair<BagItem, int>>();
            foreach (string each in Config.Str(career, "needItem").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                int count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
                take.Add(new KeyValuePair<BagItem, int>(NeedBagItem(role, int.Parse(pair[0]), count), count));
            }
            if (AttrOf(role, "gold") < Config.Int(career, "gold") || !Pay(_session, role, 0, Config.Int(career, "gold")))
                throw new RequestException("mount career up needs gold " + Config.Int(career, "gold"));
            foreach (KeyValuePair<BagItem, int> t in take)
                TakeItem(_session, role, t.Key, t.Value);
            m.career = next;
            _session.Send("sHorseAttr " + m.id + " career " + next);
        }
    }
}
