// The game-server stand-in: progression (attribute points, partner roster and careers, pet wash, skills, tasks, sign-in and gifts).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>One learned skill of a partner, as ServerSkill reads it ("id*configid*level*partnerid*place").</summary>
    internal class PartnerSkill
    {
        public long id;
        public int configid;
        public int level = 1;
        /// <summary>0 off the lineup, 1 in it.</summary>
        public int place = 1;

        public string ToServerSkill(long _partnerid)
        {
            return id + "*" + configid + "*" + level + "*" + _partnerid + "*" + place;
        }

        /// <summary>ServerPet's skill field: the skills joined by '|', "0" for none.</summary>
        public static string Join(List<PartnerSkill> _skills, long _partnerid)
        {
            if (_skills.Count == 0)
                return "0";
            return string.Join("|", _skills.ConvertAll(k => k.ToServerSkill(_partnerid)));
        }
    }

    /// <summary>An accepted task, as ServerTaskData reads it (sTask id configid count createtime createparam).</summary>
    internal class RoleTask
    {
        public long id;
        public int configid;
        public int type;
        public int count;

        public string ToAck()
        {
            return "sTask " + id + " " + configid + " " + count + " 0 0";
        }
    }

    internal partial class Handlers
    {
        partial void RegisterProgression()
        {
            mTable["cPetAddGrowPoint"] = PetAddGrowPoint;
            mTable["cPetResetGrowPoint"] = PetResetGrowPoint;
            mTable["cPetFollow"] = PetFollow;
            mTable["cPetSetState"] = PetSetState;
            mTable["cChangeSeat"] = ChangeSeat;
            mTable["cPartnerRename"] = PartnerRename;
            mTable["cBuyPetPlace"] = BuyPetPlace;
            mTable["cPetExchange"] = PetExchange;
            mTable["cPetDisband"] = PetDisband;
            mTable["cSign"] = Sign;
            mTable["cChangeCareer"] = ChangeCareer;
            mTable["cPetUpdateStar"] = PetUpdateStar;
            mTable["cPetWash"] = PetWash;
            mTable["cPetWashApply"] = PetWashApply;
            mTable["cLevelGiftAward"] = LevelGiftAward;
            mTable["cSkillUse"] = SkillUse;
            mTable["cSkillUp"] = SkillUp;
            mTable["cAcceptTask"] = AcceptTask;
            mTable["cSubmitTask"] = SubmitTask;
            mTable["cGiveupTask"] = GiveupTask;
            mTable["cTaskComplete"] = TaskComplete;
            mTable["cTaskProgress"] = TaskProgress;

            // The open functions (by level, and those tasks opened) and the partner slots go out with the role's other
            // attributes; the accepted tasks come first, as the initial load (before sUser).
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                if (s.role != null)
                {
                    s.role.attrs["guide_fun"] = GuideFun(s.role) | AttrOf(s.role, "guide_fun");
                    if (!s.role.attrs.ContainsKey("partner_count"))
                        s.role.attrs["partner_count"] = FreePartnerSlots();
                    foreach (RoleTask t in s.role.tasks)
                        s.Send(t.ToAck());
                }
                loadUser(s, f);
            };
        }

        private static Partner NeedPartner(Role _role, long _id)
        {
            Partner p = _role.partners.Find(x => x.id == _id);
            if (p == null)
                throw new RequestException("no partner " + _id);
            return p;
        }

        /// <summary>GameParamData field (GameParamTable row 1), 0 when missing.</summary>
        private int ProgressionParam(string _field)
        {
            JsonElement? row = mWorld.config.Row("GameParamTable", 1);
            return row.HasValue ? Config.Int(row.Value, _field) : 0;
        }

        /// <summary>guide_fun: one bit (1 &lt;&lt; GuideFunType) for each GuideFunTable row whose needLevel the role has.</summary>
        private long GuideFun(Role _role)
        {
            long flag = 0;
            foreach (JsonElement row in mWorld.config.Rows("GuideFunTable"))
            {
                int id = Config.Int(row, "id");
                if (id > 0 && id < 64 && _role.level >= Config.Int(row, "needLevel"))
                    flag |= 1L << id;
            }
            return flag;
        }

        // ---------------- attribute points ----------------

        /// <summary>cPetAddGrowPoint id tili liliang lingqiao sudu jingshen (server units, 1000 a point) → sPet with the
        /// new points, then sPetAddGrowPoint(id). Negative amounts, or more than the free points, are refused.</summary>
        private void PetAddGrowPoint(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int[] add = new int[5];
            int sum = 0;
            for (int i = 0; i < 5; i++)
            {
                add[i] = int.Parse(_f[1 + i]);
                if (add[i] < 0)
                    throw new RequestException("negative points");
                sum += add[i];
            }
            if (sum == 0 || sum > p.FreePoint())
                throw new RequestException("points " + sum + " of free " + p.FreePoint());
            for (int i = 0; i < 5; i++)
                p.points[i] += add[i];
            _session.Send("sPet " + p.ToServerPet());
            _session.Send("sPetAddGrowPoint " + p.id);
        }

        /// <summary>cPetResetGrowPoint petid → every allocated point is free again, for GameParamData.masterResetCost
        /// (partnerResetCost for a pet) mall money: sUserAttr mall_money, sPet.</summary>
        private void PetResetGrowPoint(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            if (!Pay(_session, role, 2, ProgressionParam(p.id == role.masterPartnerId ? "masterResetCost" : "partnerResetCost")))
                throw new RequestException("not enough mall money");
            p.points = new int[5];
            _session.Send("sPet " + p.ToServerPet());
        }

        // ---------------- partner roster ----------------

        /// <summary>cPetFollow petid (0: none) → sUserAttr idpetid. The master itself does not follow.</summary>
        private void PetFollow(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long id = long.Parse(_f[0]);
            if (id != 0)
            {
                NeedPartner(role, id);
                if (id == role.masterPartnerId)
                    throw new RequestException("the master does not follow");
            }
            SetAttr(_session, role, "idpetid", id);
        }

        /// <summary>cPetSetState petid state (PartnerCombatState: free 0, assist 1, combat 2) → sPet of each partner that
        /// changed. One pet fights beside the master: a new combat pet sends the old one back to free. The master always
        /// fights.</summary>
        private void PetSetState(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            int state = int.Parse(_f[1]);
            if (state < 0 || state > 2)
                throw new RequestException("state " + state);
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master always fights");
            if (state == 2)
            {
                foreach (Partner other in role.partners)
                {
                    if (other != p && other.id != role.masterPartnerId && other.combatState == 2)
                    {
                        other.combatState = 0;
                        _session.Send("sPet " + other.ToServerPet());
                    }
                }
            }
            p.combatState = state;
            _session.Send("sPet " + p.ToServerPet());
        }

        /// <summary>cChangeSeat → the master's battle row swaps (combatseat 0 ⇄ 1): sUserAttr combatseat.</summary>
        private void ChangeSeat(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            SetAttr(_session, role, "combatseat", AttrOf(role, "combatseat") == 0 ? 1 : 0);
        }

        /// <summary>cPartnerRename id name → sPet with the new name, for GameParamData.partnerRenameCost of
        /// partnerRenameCostType. The name follows the role-name rules (CheckName); the master is named by its role.</summary>
        private void PartnerRename(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            string name = string.Join(" ", _f, 1, _f.Length - 1);
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master is named by its role");
            int length = 0;
            foreach (char c in name)
                length += c > 12287 && c != '\u3000' ? 2 : 1;
            if (length == 0 || length > 12 || name == "0" || name.IndexOfAny(new char[] { ' ', ',', ';', '|', '*' }) >= 0)
                throw new RequestException("bad name " + name);
            if (!Pay(_session, role, ProgressionParam("partnerRenameCostType"), ProgressionParam("partnerRenameCost")))
                throw new RequestException("cannot pay the rename");
            p.name = name;
            _session.Send("sPet " + p.ToServerPet());
        }

        /// <summary>cPetExchange configid count → count new partners of PartnerData configid, for PartnerExchangeData.needSoul
        /// soul each, at most PartnerExchangeData.count of them in all, and never more partners than
        /// GameParamData.maxPartnerCount: sUserAttr soul, sPet of each.</summary>
        private void PetExchange(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int configid = int.Parse(_f[0]);
            int count = int.Parse(_f[1]);
            JsonElement row = NeedRow("PartnerExchangeTable", configid);
            JsonElement data = NeedRow("PartnerTable", configid);
            int done;
            role.exchanged.TryGetValue(configid, out done);
            if (count <= 0 || done + count > Config.Int(row, "count"))
                throw new RequestException("exchange " + count + " after " + done + " of " + Config.Int(row, "count"));
            int max = ProgressionParam("maxPartnerCount");
            if (max > 0 && role.partners.Count + count > max)
                throw new RequestException("no room for " + count + " more partners");
            long soul = (long)Config.Int(row, "needSoul") * count;
            if (AttrOf(role, "soul") < soul)
                throw new RequestException("soul " + AttrOf(role, "soul") + " < " + soul);
            if (soul > 0)
                SetAttr(_session, role, "soul", AttrOf(role, "soul") - soul);
            role.exchanged[configid] = done + count;
            for (int i = 0; i < count; i++)
                _session.Send("sPet " + NewPet(role, configid).ToServerPet());
        }

        /// <summary>A new partner of PartnerData configid for the role, its hp full (its AttributeData maxhp).</summary>
        private Partner NewPet(Role _role, int _configid)
        {
            JsonElement data = NeedRow("PartnerTable", _configid);
            Partner p = new Partner();
            p.id = NextObjectId(_role);
            p.configid = _configid;
            p.career = Config.Int(data, "career");
            JsonElement? attr = mWorld.config.Row("AttributeTable", Config.Int(data, "attributeID"));
            p.hp = attr.HasValue ? Config.Int(attr.Value, "maxhp") : 0;
            p.skillPos = Config.Int(data, "initSkillCount");
            p.baseGrowth = BaseGrowth(Config.Int(data, "baseGrowthPool"));
            // Its assist skill: the first of PartnerData.assistantSkillPool ("skillid,weight;…"), at level 1.
            string[] pool = Config.Str(data, "assistantSkillPool").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (pool.Length > 0)
                p.assistSkills.Add(new PartnerSkill { id = NextObjectId(_role), configid = int.Parse(pool[0].Split(',')[0]) });
            _role.partners.Add(p);
            return p;
        }

        /// <summary>Soul a released partner gives back: SoulPerLevel for each of its levels.</summary>
        private const int SoulPerLevel = 10;

        /// <summary>cPetDisband type petid. Type 0 asks what releasing gives: sDisbandQuery(petid soul gold mallmoney); type 1
        /// releases it: sUserAttr soul (and idpetid 0 when it followed), sPetDisband(petid). The master, and a pet that
        /// assists, are not released.</summary>
        private void PetDisband(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = int.Parse(_f[0]);
            Partner p = NeedPartner(role, long.Parse(_f[1]));
            if (p.id == role.masterPartnerId)
                throw new RequestException("the master is not released");
            if (p.combatState == 1)
                throw new RequestException("an assisting partner is not released");
            int soul = p.level * SoulPerLevel;
            if (type == 0)
            {
                _session.Send("sDisbandQuery " + p.id + " " + soul + " 0 0");
                return;
            }
            if (type != 1)
                throw new RequestException("disband type " + type);
            role.partners.Remove(p);
            if (AttrOf(role, "idpetid") == p.id)
                SetAttr(_session, role, "idpetid", 0);
            SetAttr(_session, role, "soul", AttrOf(role, "soul") + soul);
            _session.Send("sPetDisband " + p.id);
        }

        /// <summary>The partner slots a new role has: the free PartnerPlaceData rows (money 0) before the first paid one.</summary>
        private int FreePartnerSlots()
        {
            int n = 0;
            JsonElement? row;
            while ((row = mWorld.config.Row("PartnerPlaceTable", n + 1)).HasValue && Config.Int(row.Value, "money") == 0)
                n++;
            return n;
        }

        /// <summary>A new partner's growth: the lowest PartnerGrowthData row of its pool (PartnerData.baseGrowthPool), or 0.</summary>
        private int BaseGrowth(int _pool)
        {
            int found = 0;
            foreach (JsonElement row in mWorld.config.Rows("PartnerGrowthTable"))
            {
                int id = Config.Int(row, "id");
                if (Config.Int(row, "type") == _pool && (found == 0 || id < found))
                    found = id;
            }
            return found;
        }

        /// <summary>cBuyPetPlace → one more partner slot: the PartnerPlaceData row partner_count + 1 gives its price
        /// (type ShopCostType, money); no row, no more slots. sUserAttr of the currency, partner_count.</summary>
        private void BuyPetPlace(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long count = AttrOf(role, "partner_count");
            JsonElement? row = mWorld.config.Row("PartnerPlaceTable", (int)count + 1);
            if (!row.HasValue)
                throw new RequestException("no more partner slots after " + count);
            if (!Pay(_session, role, Config.Int(row.Value, "type"), Config.Int(row.Value, "money")))
                throw new RequestException("not enough money");
            SetAttr(_session, role, "partner_count", count + 1);
        }

        // ---------------- skills ----------------

        /// <summary>LevelUpData of the partner's level: the cap of a skill of that SkillType (passive 1) — passiveSkillMaxLevel,
        /// else normalMaxSkillLevel for the master and partnerMaxSkillLevel for a pet (MwSkillPage.CheckCanLevelSkill).</summary>
        private int SkillMaxLevel(Role _role, Partner _p, JsonElement _skill)
        {
            JsonElement? levelUp = mWorld.config.Row("LevelUpTable", _p.level);
            if (!levelUp.HasValue)
                return 0;
            if (Config.Int(_skill, "type") == 1)
                return Config.Int(levelUp.Value, "passiveSkillMaxLevel");
            return Config.Int(levelUp.Value, _p.id == _role.masterPartnerId ? "normalMaxSkillLevel" : "partnerMaxSkillLevel");
        }

        /// <summary>Whether the partner's career may learn the skill: SkillData.learnCareer "careerId,level;…" names a career
        /// of the same CareerData.type with no higher qualityCount, at a level the partner has (SkillManager.CanLearnSkill).</summary>
        private bool CanLearn(Partner _p, JsonElement _skill)
        {
            JsonElement? career = mWorld.config.Row("CareerTable", _p.career);
            if (!career.HasValue)
                return false;
            foreach (string each in Config.Str(_skill, "learnCareer").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                JsonElement? listed = mWorld.config.Row("CareerTable", int.Parse(pair[0]));
                int level = pair.Length > 1 ? int.Parse(pair[1]) : 0;
                if (listed.HasValue && Config.Int(listed.Value, "type") == Config.Int(career.Value, "type")
                    && Config.Int(career.Value, "qualityCount") >= Config.Int(listed.Value, "qualityCount") && _p.level >= level)
                    return true;
            }
            return false;
        }

        /// <summary>cSkillUse idpet idskilldown idskillup. idskillup (a SkillData id ≥ 100 of group ≤ 3, that the career may
        /// learn, not yet learned) is learned at level 1 into a free skill slot (skillPos), or in place of idskilldown, for
        /// SkillData.needItem × needItemCount from the bag; with idskillup 0 the skill idskilldown is taken off. Answers:
        /// sSkillDel(partnerid skillid) for the one taken off, sSkill(id*configid*level*partnerid*place) for the new one.</summary>
        private void SkillUse(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            long down = long.Parse(_f[1]);
            int up = int.Parse(_f[2]);
            PartnerSkill old = null;
            if (down != 0)
            {
                old = p.skills.Find(k => k.id == down);
                if (old == null)
                    throw new RequestException("partner " + p.id + " has no skill " + down);
            }
            if (up == 0)
            {
                if (old == null)
                    throw new RequestException("nothing to learn or take off");
                p.skills.Remove(old);
                _session.Send("sSkillDel " + p.id + " " + old.id);
                return;
            }

            JsonElement data = NeedRow("SkillTable", up);
            if (up < 100 || Config.Int(data, "groupID") > 3)
                throw new RequestException("skill " + up + " is not taught");
            if (!CanLearn(p, data))
                throw new RequestException("career " + p.career + " may not learn skill " + up);
            if (p.skills.Exists(k => k.configid == up))
                throw new RequestException("skill " + up + " already learned");
            if (old == null && p.skills.Count >= p.skillPos)
                throw new RequestException("no free skill slot of " + p.skillPos);
            int needItem = Config.Int(data, "needItem");
            if (needItem != 0)
            {
                int needCount = Math.Max(1, Config.Int(data, "needItemCount"));
                BagItem item = role.items.Find(i => i.place == PlaceBag && i.configid == needItem && i.count >= needCount);
                if (item == null)
                    throw new RequestException("needs item " + needItem + " x" + needCount);
                TakeItem(_session, role, item, needCount);
            }
            if (old != null)
            {
                p.skills.Remove(old);
                _session.Send("sSkillDel " + p.id + " " + old.id);
            }
            PartnerSkill skill = new PartnerSkill();
            skill.id = NextObjectId(role);
            skill.configid = up;
            p.skills.Add(skill);
            _session.Send("sSkill " + skill.ToServerSkill(p.id));
        }

        /// <summary>cSkillUp skillid uplevel: uplevel &gt; 0 raises the skill that many levels, each paid by the
        /// SkillLevelUpData row of the level it leaves (gold for the master, partnerGold for a pet; mallMoney and
        /// partnerMallMoney when SkillData.updateCostType is mall money; a gold shortfall is taken from mall money), up
        /// to the cap of the partner's level (SkillMaxLevel); uplevel &lt; 0 sets the level back to -uplevel. The request
        /// is refused whole when a level is not allowed. Answers: the currency (sUserAttr), sSkillUp(partnerid skillid
        /// level).</summary>
        private void SkillUp(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long skillid = long.Parse(_f[0]);
            int uplevel = int.Parse(_f[1]);
            Partner p = role.partners.Find(x => x.skills.Exists(k => k.id == skillid));
            if (p == null)
                throw new RequestException("no skill " + skillid);
            PartnerSkill skill = p.skills.Find(k => k.id == skillid);
            if (uplevel == 0)
                throw new RequestException("uplevel 0");
            if (uplevel < 0)
            {
                if (-uplevel >= skill.level)
                    throw new RequestException("reset to " + -uplevel + " from " + skill.level);
                skill.level = -uplevel;
                _session.Send("sSkillUp " + p.id + " " + skill.id + " " + skill.level);
                return;
            }
            JsonElement data = NeedRow("SkillTable", skill.configid);
            bool master = p.id == role.masterPartnerId;
            int costType = Config.Int(data, "updateCostType");
            if (skill.level + uplevel > SkillMaxLevel(role, p, data))
                throw new RequestException("skill level " + (skill.level + uplevel) + " over the cap " + SkillMaxLevel(role, p, data));
            long cost = 0;
            for (int lv = skill.level; lv < skill.level + uplevel; lv++)
            {
                JsonElement row = NeedRow("SkillLevelUpTable", lv);
                cost += costType == 0 ? Config.Int(row, master ? "gold" : "partnerGold") : Config.Int(row, master ? "mallMoney" : "partnerMallMoney");
            }
            if (!Pay(_session, role, costType, cost))
                throw new RequestException("cannot pay " + cost + " for the skill");
            skill.level += uplevel;
            _session.Send("sSkillUp " + p.id + " " + skill.id + " " + skill.level);
        }

        // ---------------- tasks ----------------

        /// <summary>The TaskData of the type the role's level allows and it has not accepted: the one asked for when it is
        /// of that type, else the next (by id) after the last one given of the type, round the type's ring.</summary>
        private JsonElement? TaskOfType(Role _role, int _type, int _configid)
        {
            int last;
            _role.lastTasks.TryGetValue(_type, out last);
            JsonElement? found = null, first = null;
            foreach (JsonElement row in mWorld.config.Rows("TaskTable"))
            {
                int id = Config.Int(row, "id");
                if (Config.Int(row, "type") != _type || (_configid != 0 && id != _configid)
                    || Config.Int(row, "needLevel") > _role.level || _role.tasks.Exists(t => t.configid == id))
                    continue;
                if (!first.HasValue || id < Config.Int(first.Value, "id"))
                    first = row;
                if (id > last && (!found.HasValue || id < Config.Int(found.Value, "id")))
                    found = row;
            }
            return found ?? first;
        }

        /// <summary>cAcceptTask tasktype taskconfigid (0: the server picks) → sTask. One task of a type at a time.</summary>
        private void AcceptTask(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = int.Parse(_f[0]);
            int configid = int.Parse(_f[1]);
            if (role.tasks.Exists(t => t.type == type))
                throw new RequestException("a task of type " + type + " is already accepted");
            JsonElement? row = TaskOfType(role, type, configid);
            if (!row.HasValue)
                throw new RequestException("no task of type " + type + " for level " + role.level);
            RoleTask task = new RoleTask();
            task.id = NextObjectId(role);
            task.configid = Config.Int(row.Value, "id");
            task.type = type;
            role.tasks.Add(task);
            role.lastTasks[type] = task.configid;
            _session.Send(task.ToAck());
        }

        /// <summary>The NPC config ids TaskData.npcid names: "id", or "careerType,id;…" (GameUtils.GetCoversionNpcID).</summary>
        private static bool IsTaskNpc(JsonElement _task, long _npc)
        {
            foreach (string each in Config.Str(_task, "npcid").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                if (long.Parse(pair[pair.Length - 1]) == _npc)
                    return true;
            }
            return false;
        }

        /// <summary>sTaskFinish, then the task's award (AwardData of TaskData.awardID). A career task (type 1) done lets the
        /// master advance its career: career_up_task 1. A task with TaskData.openGuideFunID opens that function: guide_fun.
        /// A task of an activity's task type (ActivityData.taskType) counts for that activity's liveness. _award false:
        /// no award (the instant finish gives its own).</summary>
        private void FinishTask(Session _session, Role _role, RoleTask _task, JsonElement _data, bool _award = true)
        {
            _role.tasks.Remove(_task);
            _session.Send("sTaskFinish " + _task.id);
            if (_task.type == 1)
                SetAttr(_session, _role, "career_up_task", 1);
            if (Config.Int(_data, "openGuideFunID") > 0)
                SetAttr(_session, _role, "guide_fun", AttrOf(_role, "guide_fun") | 1L << Config.Int(_data, "openGuideFunID"));
            foreach (JsonElement activity in mWorld.config.Rows("ActivityTable"))
            {
                if (Config.Int(activity, "taskType") == _task.type)
                    AddLiveness(_session, _role, Config.Int(activity, "id"));
            }
            if (_award)
                GiveAward(_session, _role, Config.Int(_data, "awardID"), 1);
        }

        /// <summary>cSubmitTask npcid itemtype itemid id → the task this NPC (config id, for the level's own NPCs) takes in
        /// is finished: sTaskFinish and its award. A task that asks for an item (TaskData.itemType ItemType.item 1,
        /// itemID, taskCount at least 1) takes them from the bag.</summary>
        private void SubmitTask(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long npc = long.Parse(_f[0]);
            RoleTask task = null;
            JsonElement data = default(JsonElement);
            foreach (RoleTask t in role.tasks)
            {
                JsonElement row = NeedRow("TaskTable", t.configid);
                if (IsTaskNpc(row, npc))
                {
                    task = t;
                    data = row;
                    break;
                }
            }
            if (task == null)
                throw new RequestException("npc " + npc + " takes in no task of the role");
            int itemID = Config.Int(data, "itemID");
            if (itemID > 0)
            {
                if (Config.Int(data, "itemType") != 1)
                    throw new RequestException("task " + task.configid + " asks for an item kind the stand-in does not keep");
                int need = Math.Max(1, Config.Int(data, "taskCount"));
                BagItem item = role.items.Find(i => i.place == PlaceBag && i.configid == itemID && i.count >= need);
                if (item == null)
                    throw new RequestException("task " + task.configid + " needs item " + itemID + " x" + need);
                TakeItem(_session, role, item, need);
            }
            FinishTask(_session, role, task, data);
        }

        /// <summary>cGiveupTask taskid → sTaskDel, when TaskData.canCancel allows it.</summary>
        private void GiveupTask(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long id = long.Parse(_f[0]);
            RoleTask task = role.tasks.Find(t => t.id == id);
            if (task == null)
                throw new RequestException("no task " + id);
            if (Config.Int(NeedRow("TaskTable", task.configid), "canCancel") == 0)
                throw new RequestException("task " + task.configid + " cannot be given up");
            role.tasks.Remove(task);
            _session.Send("sTaskDel " + id);
        }

        /// <summary>cTaskComplete tasktype → the task of that type is done at once for GameParamData.completeTask mall
        /// money: the accepted one, else the next one of the type (sTask first). sUserAttr mall_money, sTaskFinish, then
        /// in place of its award what the confirm shows, from the level's LevelUpData: career (1) careerExp and
        /// careerGold, guild (5) guildExp, guildContribution and guildmoney (to the guild's funds), treasure (7) baotuExp
        /// and baotuGold.</summary>
        private void TaskComplete(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = int.Parse(_f[0]);
            RoleTask task = role.tasks.Find(t => t.type == type);
            JsonElement? row = task != null ? mWorld.config.Row("TaskTable", task.configid) : TaskOfType(role, type, 0);
            if (!row.HasValue)
                throw new RequestException("no task of type " + type);
            if (!Pay(_session, role, 2, ProgressionParam("completeTask")))
                throw new RequestException("not enough mall money");
            if (task == null)
            {
                task = new RoleTask();
                task.id = NextObjectId(role);
                task.configid = Config.Int(row.Value, "id");
                task.type = type;
                role.tasks.Add(task);
                role.lastTasks[type] = task.configid;
                _session.Send(task.ToAck());
            }
            FinishTask(_session, role, task, row.Value, false);
            JsonElement level = NeedRow("LevelUpTable", role.level);
            string kind = type == 1 ? "career" : type == 5 ? "guild" : "baotu";
            SetAttr(_session, role, "gold", AttrOf(role, "gold") + Config.Int(level, kind + "Gold"));
            if (type == 5)
            {
                SetAttr(_session, role, "guild_contribution", AttrOf(role, "guild_contribution") + Config.Int(level, "guildContribution"));
                Guild guild = GuildOf(role);
                if (guild != null)
                    ToMembers(guild, "sGuildAttr founds " + (GrowthOf(guild).founds += Config.Int(level, "guildmoney")));
            }
            AddRoleExp(_session, role, Config.Int(level, kind + "Exp"));
        }

        /// <summary>cTaskProgress progressid → the progress bar of the task whose next step (TaskData.taskProgress
        /// "id,id,…" at its count) is this one is done: sTaskAttr(id count(0) count+1).</summary>
        private void TaskProgress(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int progressid = int.Parse(_f[0]);
            foreach (RoleTask t in role.tasks)
            {
                string[] steps = Config.Str(NeedRow("TaskTable", t.configid), "taskProgress").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.count < steps.Length && int.Parse(steps[t.count]) == progressid)
                {
                    t.count++;
                    _session.Send("sTaskAttr " + t.id + " 0 " + t.count);
                    return;
                }
            }
            throw new RequestException("no task waits for progress " + progressid);
        }

        // ---------------- sign-in ----------------

        /// <summary>cSign → once a day: signed 1, sign (the day of the 7-day row, 1..7, a new row after the 7th) and
        /// sign2 (all signs, which picks the NewSignData row) go up.</summary>
        private void Sign(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (AttrOf(role, "signed") != 0)
                throw new RequestException("already signed today");
            long sign = AttrOf(role, "sign");
            if (sign >= 7)
                sign = 0;
            long all = AttrOf(role, "sign2");
            SetAttr(_session, role, "sign", sign + 1);
            SetAttr(_session, role, "sign2", all + 1);
            SetAttr(_session, role, "signed", 1);
            SignAward(_session, role, (int)(all / 7 + 1), (int)sign);
        }

        /// <summary>The day's reward: entry _day ("id,count", 0-based) of NewSignData.itemIcon, the row capped at the
        /// last one (OperationActivityManager.GetSignDataId).</summary>
        private void SignAward(Session _session, Role _role, int _rowId, int _day)
        {
            List<JsonElement> rows = mWorld.config.Rows("NewSignTable");
            if (rows.Count == 0)
                return;
            JsonElement? row = mWorld.config.Row("NewSignTable", Math.Min(_rowId, Config.Int(rows[rows.Count - 1], "id")));
            if (!row.HasValue)
                return;
            string[] items = Config.Str(row.Value, "itemIcon").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (_day >= items.Length)
                return;
            string[] pair = items[_day].Split(',');
            if (pair.Length < 2)
                return;
            GiveItem(_session, _role, int.Parse(pair[0]), int.Parse(pair[1]));
        }

        /// <summary>cLevelGiftAward giftid → the LevelGiftData gift, once (bit 1 &lt;&lt; giftid of level_gift_award) and from its
        /// needLevel: sUserAttr level_gift_award, then its award (AwardId).</summary>
        private void LevelGiftAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int id = int.Parse(_f[0]);
            JsonElement gift = NeedRow("LevelGiftTable", id);
            long flag = AttrOf(role, "level_gift_award");
            if (id <= 0 || id > 30 || (flag & (1L << id)) != 0)
                throw new RequestException("level gift " + id + " already claimed");
            if (role.level < Config.Int(gift, "needLevel"))
                throw new RequestException("level gift " + id + " needs level " + Config.Int(gift, "needLevel"));
            SetAttr(_session, role, "level_gift_award", flag | (1L << id));
            GiveAward(_session, role, Config.Int(gift, "AwardId"), 1);
        }

        // ---------------- career ----------------

        /// <summary>cChangeCareer careerid → the master takes another career of the same tier (CareerData.qualityCount):
        /// free while freechangecareercount lasts (or from a career of type 0), else for the new career's costNum of
        /// costType. sUserAttr of the currency or freechangecareercount, career, then the master's sPet.</summary>
        private void ChangeCareer(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int careerid = int.Parse(_f[0]);
            JsonElement target = NeedRow("CareerTable", careerid);
            JsonElement mine = NeedRow("CareerTable", role.career);
            if (careerid == role.career || Config.Int(target, "qualityCount") != Config.Int(mine, "qualityCount"))
                throw new RequestException("career " + careerid + " is no change from " + role.career);
            long free = AttrOf(role, "freechangecareercount");
            if (free > 0)
                SetAttr(_session, role, "freechangecareercount", free - 1);
            else if (Config.Int(mine, "type") != 0 && !Pay(_session, role, Config.Int(target, "costType"), Config.Int(target, "costNum")))
                throw new RequestException("cannot pay the career change");
            role.career = careerid;
            Partner master = NeedPartner(role, role.masterPartnerId);
            master.career = careerid;
            Attr(_session, "career", careerid);
            _session.Send("sPet " + master.ToServerPet());
        }

        /// <summary>cPetUpdateStar idpet → the partner advances to CareerData.nextCareer: from CareerData.needlevel (0: the
        /// last tier), with needIntimacy for a pet and the career task done (career_up_task) for the master, for
        /// CareerData.gold and needItem ("id,count;…") from the bag. Answers: the gold and items, career_up_task 0 and
        /// career for the master, the partner's sPet, then sPetUpdateStar(idpet).</summary>
        private void PetUpdateStar(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            bool master = p.id == role.masterPartnerId;
            JsonElement career = NeedRow("CareerTable", p.career);
            int next = Config.Int(career, "nextCareer");
            int needLevel = Config.Int(career, "needlevel");
            if (needLevel == 0 || next == 0)
                throw new RequestException("career " + p.career + " is the last tier");
            NeedRow("CareerTable", next);
            if (p.level < needLevel)
                throw new RequestException("career up needs level " + needLevel);
            if (master ? AttrOf(role, "career_up_task") == 0 : Config.Int(career, "needIntimacy") > 0)
                throw new RequestException(master ? "the career task is not done" : "career up needs intimacy " + Config.Int(career, "needIntimacy"));
            List<KeyValuePair<BagItem, int>> take = new List<KeyValuePair<BagItem, int>>();
            foreach (string each in Config.Str(career, "needItem").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                int id = int.Parse(pair[0]);
                int count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
                BagItem item = role.items.Find(i => i.place == PlaceBag && i.configid == id && i.count >= count);
                if (item == null)
                    throw new RequestException("career up needs item " + id + " x" + count);
                take.Add(new KeyValuePair<BagItem, int>(item, count));
            }
            if (AttrOf(role, "gold") < Config.Int(career, "gold") || !Pay(_session, role, 0, Config.Int(career, "gold")))
                throw new RequestException("career up needs gold " + Config.Int(career, "gold"));
            foreach (KeyValuePair<BagItem, int> t in take)
                TakeItem(_session, role, t.Key, t.Value);
            p.career = next;
            if (master)
            {
                role.career = next;
                SetAttr(_session, role, "career_up_task", 0);
                Attr(_session, "career", next);
            }
            _session.Send("sPet " + p.ToServerPet());
            _session.Send("sPetUpdateStar " + p.id);
        }

        // ---------------- pet wash ----------------

        private readonly Random mWashRandom = new Random();
        private static readonly string[] WashPoints = { "tili", "liliang", "lingqiao", "sudu", "jinsheng" };

        /// <summary>cPetWash petid → new star growth, each point attribute drawn between PartnerData.min…pointgrow and
        /// max…pointgrow, packed two decimal digits each in WinUtils.pointAttribute order (tili first, lowest), for
        /// transformItemNum of transformItem from the bag; it waits in tmpstargrow: the item, then sPet.</summary>
        private void PetWash(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            JsonElement data = NeedRow("PartnerTable", p.configid);
            int itemId = Config.Int(data, "transformItem");
            if (p.id == role.masterPartnerId || itemId == 0)
                throw new RequestException("partner " + p.configid + " is not washed");
            int need = Math.Max(1, Config.Int(data, "transformItemNum"));
            BagItem item = role.items.Find(i => i.place == PlaceBag && i.configid == itemId && i.count >= need);
            if (item == null)
                throw new RequestException("wash needs item " + itemId + " x" + need);
            TakeItem(_session, role, item, need);
            long packed = 0, unit = 1;
            foreach (string point in WashPoints)
            {
                int min = Config.Int(data, "min" + point + "pointgrow");
                int max = Math.Max(min, Config.Int(data, "max" + point + "pointgrow"));
                packed += Math.Min(99, mWashRandom.Next(min, max + 1)) * unit;
                unit *= 100;
            }
            p.tmpStarGrow = packed;
            _session.Send("sPet " + p.ToServerPet());
        }

        /// <summary>cPetWashApply petid → the washed star growth replaces the old one: sPet.</summary>
        private void PetWashApply(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            Partner p = NeedPartner(role, long.Parse(_f[0]));
            if (p.tmpStarGrow == 0)
                throw new RequestException("partner " + p.id + " has no wash to apply");
            p.starGrow = p.tmpStarGrow;
            p.tmpStarGrow = 0;
            _session.Send("sPet " + p.ToServerPet());
        }
    }
}
