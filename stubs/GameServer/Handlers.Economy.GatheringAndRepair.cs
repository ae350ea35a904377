// The game-server stand-in: gathering with a live skill, the gathered and hang-up places and taking them to the bag, equipment wear and repair (formats: src/Req_NetMsg.cs, src/MessageSkill.cs, src/MessageBag.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>One live skill of a role as ServerLiveSkillData reads it; state is its LiveCareerData id.</summary>
    internal class LiveSkill
    {
        public int configid;
        public int type;
        public int level = 1;
        public int state = 1;
        public int proficiency;

        public string ToAck()
        {
            return "sLiveSkill " + configid + "," + level + "," + state + "," + proficiency;
        }
    }

    internal partial class Handlers
    {
        /// <summary>Place: what was gathered, what hang-up won.</summary>
        private const int PlaceCaiji = 1, PlaceGuaji = 2;
        /// <summary>ItemAttribute.place; EquipAttribute.durable; LiveSkillAttribute level, proficiency, stage.</summary>
        private const int ItemAttrPlace = 1, EquipAttrDurable = 7, LiveAttrLevel = 0, LiveAttrProficiency = 1, LiveAttrStage = 2;
        /// <summary>Durability a worn piece loses in each battle (invented plain value).</summary>
        private const int DurableLossPerBattle = 10;
        /// <summary>caiji_bag_max of a new role: the most of one gathered item the gathered place holds (invented plain value).</summary>
        private const int StartCaijiBagMax = 20;

        /// <summary>A running gather: the skill, the item it yields and the start of the running cycle (unix ms).</summary>
        private class Gathering
        {
            public LiveSkill skill;
            public int item;
            public int needSp;
            public long stamp;
        }

        private readonly Dictionary<Role, List<LiveSkill>> mLiveSkills = new Dictionary<Role, List<LiveSkill>>();
        private readonly Dictionary<Role, Gathering> mGathering = new Dictionary<Role, Gathering>();
        /// <summary>Gathering runs on the server's clock: every GatherClockMs the finished gathers are handed out.</summary>
        private System.Threading.Timer mGatherClock;
        private const int GatherClockMs = 200;

        partial void RegisterGatheringAndRepair()
        {
            mTable["cLiveSkillCaiji"] = LiveSkillCaiji;
            mTable["cLiveSkillSpeed"] = LiveSkillSpeed;
            mTable["cLiveSkillStage"] = LiveSkillStage;
            mTable["cLiveSkillHarvest"] = LiveSkillHarvest;
            mTable["cEquipFix"] = EquipFix;
            mGatherClock = new System.Threading.Timer(_ => GatherAll(), null, GatherClockMs, GatherClockMs);
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                Role role = NeedRole(s);
                // A reconnected role does not gather on: gathering stops with the connection.
                mGathering.Remove(role);
                role.attrs["collection_state"] = 0;
                role.attrs["_unstamp_caiji"] = 0;
                if (!role.attrs.ContainsKey("caiji_bag_max"))
                {
                    role.attrs["caiji_bag_max"] = StartCaijiBagMax;
                    role.attrs["caiji_speed_time"] = 0;
                    role.attrs["caiji_speed_count"] = 0;
                }
                loadUser(s, f);
                foreach (LiveSkill skill in LiveSkills(role))
                    s.Send(skill.ToAck());
            };
        }

        // ---------------- live skills, gathering ----------------

        /// <summary>A role knows every live skill (LiveSkillData) from the start, at level 1 of its first stage: nothing in
        /// the client learns one (cLiveSkillLearn is never sent).</summary>
        private List<LiveSkill> LiveSkills(Role _role)
        {
            List<LiveSkill> list;
            if (!mLiveSkills.TryGetValue(_role, out list))
            {
                list = new List<LiveSkill>();
                foreach (JsonElement row in mWorld.config.Rows("LiveSkillTable"))
                {
                    LiveSkill skill = new LiveSkill();
                    skill.configid = Config.Int(row, "id");
                    skill.type = Config.Int(row, "type");
                    list.Add(skill);
                }
                mLiveSkills[_role] = list;
            }
            return list;
        }

        private LiveSkill NeedLiveSkill(Role _role, int _configid)
        {
            LiveSkill skill = LiveSkills(_role).Find(k => k.configid == _configid);
            if (skill == null)
                throw new RequestException("no live skill " + _configid);
            return skill;
        }

        /// <summary>The level a skill can reach at its stage (LiveSkillInfo.GetMaxLevel): the stage's upskilllevel, the
        /// skill's maxlevel from stage careerupNum on.</summary>
        private int LiveSkillMaxLevel(LiveSkill _skill)
        {
            JsonElement data = NeedRow("LiveSkillTable", _skill.configid);
            if (_skill.state >= Config.Int(data, "careerupNum"))
                return Config.Int(data, "maxlevel");
            return Config.Int(NeedRow("LiveCareerTable", _skill.state), "upskilllevel");
        }

        private static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>cLiveSkillCaiji type skilllv matpos. type 1 starts gathering with the skill (skilllv = configid*100 +
        /// its level) the matpos-th item of CollectionData(skill type*100 + level): its CollectionNPCData.needSp vp and the
        /// level's costsp sp must be there; collection_state 1, _unstamp_caiji the start (unix ms). Each cycle then yields
        /// one (GatherTick). type 0 stops it: collection_state 0.</summary>
        private void LiveSkillCaiji(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int type = int.Parse(_f[0]);
            if (type == 0)
            {
                GatherTick(_session);
                if (!mGathering.ContainsKey(role))
                    throw new RequestException("not gathering");
                StopGather(_session, role);
                return;
            }
            int skilllv = int.Parse(_f[1]);
            int matpos = int.Parse(_f[2]);
            if (mGathering.ContainsKey(role))
                throw new RequestException("already gathering");
            LiveSkill skill = NeedLiveSkill(role, skilllv / 100);
            if (skill.level != skilllv % 100)
                throw new RequestException("live skill " + skill.configid + " is level " + skill.level);
            string[] items = Config.Str(NeedRow("CollectionTable", skill.type * 100 + skill.level), "items").Split(',');
            if (matpos < 0 || matpos >= items.Length)
                throw new RequestException("level " + skill.level + " gathers no item " + matpos);
            int item = int.Parse(items[matpos]);
            int needSp = Config.Int(NeedRow("CollectionNPCTable", item), "needSp");
            if (AttrOf(role, "vp") < needSp)
                throw new RequestException("vp below " + needSp);
            if (AttrOf(role, "sp") < Config.Int(NeedRow("LiveSkillLevelTable", skill.type * 100 + skill.level), "costsp"))
                throw new RequestException("too little sp");
            Gathering g = new Gathering();
            g.skill = skill;
            g.item = item;
            g.needSp = needSp;
            g.stamp = NowMs();
            mGathering[role] = g;
            SetAttr(_session, role, "collection_state", 1);
            SetAttr(_session, role, "_unstamp_caiji", g.stamp);
        }

        private void StopGather(Session _session, Role _role)
        {
            mGathering.Remove(_role);
            SetAttr(_session, _role, "collection_state", 0);
            SetAttr(_session, _role, "_unstamp_caiji", 0);
        }

        /// <summary>The gathers a role's time has finished: each cycle (CollectionSpeedCostData 1: normalSpeed seconds, speedup
        /// while caiji_speed_time lasts, which the cycle uses up) costs needSp vp and puts one item in the gathered place
        /// (its stack up to caiji_bag_max, at most GameParamData.initcaijibag stacks) → sLiveSkillCaiji item; the skill gains
        /// a proficiency point, a level at LiveSkillLevelData.exp up to its stage's level. Out of vp or room, it stops.</summary>
        private void GatherTick(Session _session)
        {
            Role role = _session.role;
            Gathering g;
            if (role == null || !mGathering.TryGetValue(role, out g))
                return;
            JsonElement speed = NeedRow("CollectionSpeedCostTable", 1);
            bool gathered = false;
            while (true)
            {
                long speedTime = AttrOf(role, "caiji_speed_time");
                int cycle = Config.Int(speed, speedTime > 0 ? "speedup" : "normalSpeed");
                if (NowMs() - g.stamp < cycle * 1000L)
                    break;
                BagItem stack = role.items.Find(i => i.place == PlaceCaiji && i.configid == g.item);
                bool room = stack != null ? stack.count < AttrOf(role, "caiji_bag_max")
                    : role.items.FindAll(i => i.place == PlaceCaiji).Count < Config.Int(NeedRow("GameParamTable", 1), "initcaijibag");
                if (AttrOf(role, "vp") < g.needSp || !room)
                {
                    StopGather(_session, role);
                    return;
                }
                g.stamp += cycle * 1000L;
                gathered = true;
                SetAttr(_session, role, "vp", AttrOf(role, "vp") - g.needSp);
                if (speedTime > 0)
                    SetAttr(_session, role, "caiji_speed_time", Math.Max(0, speedTime - cycle));
                GivePlaced(_session, role, g.item, 1, PlaceCaiji);
                GainProficiency(_session, g.skill);
                _session.Send("sLiveSkillCaiji " + g.item);
                AddLiveness(_session, role, ActivityGathering);
            }
            if (gathered)
                SetAttr(_session, role, "_unstamp_caiji", g.stamp);
        }

        private void GatherAll()
        {
            lock (mWorld)
            {
                foreach (Role role in new List<Role>(mGathering.Keys))
                {
                    Session session = mWorld.SessionOf(role);
                    try
                    {
                        if (session != null && session.role == role)
                            GatherTick(session);
                    }
                    catch (Exception e)
                    {
                        GameServer.Log(session + " gathering stopped: " + e.Message);
                        mGathering.Remove(role);
                    }
                }
            }
        }

        private void GainProficiency(Session _session, LiveSkill _skill)
        {
            int exp = Config.Int(NeedRow("LiveSkillLevelTable", _skill.type * 100 + _skill.level), "exp");
            int p = _skill.proficiency + 1;
            if (p >= exp && _skill.level < LiveSkillMaxLevel(_skill))
            {
                _skill.level++;
                p = 0;
                _session.Send("sLiveSkillAttr " + _skill.configid + " " + LiveAttrLevel + " " + _skill.level);
            }
            _skill.proficiency = Math.Min(p, exp);
            _session.Send("sLiveSkillAttr " + _skill.configid + " " + LiveAttrProficiency + " " + _skill.proficiency);
        }

        /// <summary>cLiveSkillSpeed → the next speed-up of the day, CollectionSpeedCostData(caiji_speed_count + 1), for its
        /// costValue in money: caiji_speed_time + speedupTime seconds (at most maxSpeedupTime), caiji_speed_count + 1.</summary>
        private void LiveSkillSpeed(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            GatherTick(_session);
            JsonElement row = NeedRow("CollectionSpeedCostTable", (int)AttrOf(role, "caiji_speed_count") + 1);
            long time = AttrOf(role, "caiji_speed_time");
            if (Config.Int(row, "maxSpeedupTime") - time < Config.Int(row, "speedupTime"))
                throw new RequestException("speed-up time " + time + " is near the most");
            if (!Pay(_session, role, 1, Config.Int(row, "costValue")))
                throw new RequestException("can not pay the speed-up");
            SetAttr(_session, role, "caiji_speed_time", time + Config.Int(row, "speedupTime"));
            SetAttr(_session, role, "caiji_speed_count", AttrOf(role, "caiji_speed_count") + 1);
        }

        /// <summary>cLiveSkillStage liveskillid → a skill at the last level of its stage (short of stage careerupNum) advances:
        /// LiveCareerData(stage).gold and its needitem "id,count" from the bag are paid; stage = nextCareer (sLiveSkillAttr
        /// stage).</summary>
        private void LiveSkillStage(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            LiveSkill skill = NeedLiveSkill(role, int.Parse(_f[0]));
            if (skill.state >= Config.Int(NeedRow("LiveSkillTable", skill.configid), "careerupNum"))
                throw new RequestException("live skill " + skill.configid + " is at its last stage");
            if (skill.level < LiveSkillMaxLevel(skill))
                throw new RequestException("live skill " + skill.configid + " below its stage's level");
            JsonElement career = NeedRow("LiveCareerTable", skill.state);
            string[] need = Config.Str(career, "needitem").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            BagItem item = null;
            int count = need.Length > 1 ? int.Parse(need[1]) : 0;
            if (count > 0)
            {
                item = role.items.Find(i => i.place == PlaceBag && i.configid == int.Parse(need[0]));
                if (item == null || item.count < count)
                    throw new RequestException("the stage needs " + count + " of item " + need[0]);
            }
            if (!Pay(_session, role, 0, Config.Int(career, "gold")))
                throw new RequestException("can not pay the stage");
            if (item != null)
                TakeItem(_session, role, item, count);
            skill.state = Config.Int(career, "nextCareer");
            _session.Send("sLiveSkillAttr " + skill.configid + " " + LiveAttrStage + " " + skill.state);
        }

        // ---------------- the gathered and hang-up places ----------------

        /// <summary>Adds to the role's stack of the item in _place (a new one when there is none): sItem.</summary>
        private void GivePlaced(Session _session, Role _role, int _configid, int _num, int _place)
        {
            BagItem item = _role.items.Find(i => i.place == _place && i.configid == _configid);
            if (item == null)
            {
                item = new BagItem();
                item.id = NextObjectId(_role);
                item.configid = _configid;
                item.place = _place;
                _role.items.Add(item);
            }
            item.count += _num;
            _session.Send(item.ToAck());
        }

        /// <summary>What a hang-up round wins besides gold and exp: the items of the chapter level's AwardData (awardId) go to
        /// the hang-up place (at most GameParamData.hangbagmax stacks). Returns them as HangState RESULT lists them
        /// ("id*count|…", "0" for none).</summary>
        private string HangItems(Session _session, Role _role, JsonElement _chapter)
        {
            JsonElement? award = mWorld.config.Row("AwardTable", Config.Int(_chapter, "awardId"));
            if (!award.HasValue)
                return "0";
            int max = Config.Int(NeedRow("GameParamTable", 1), "hangbagmax");
            List<string> won = new List<string>();
            foreach (string each in Config.Str(award.Value, "item").Split(new char[] { '|', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split('*');
                int id = int.Parse(pair[0]);
                int count = pair.Length > 1 ? int.Parse(pair[1]) : 1;
                if (!_role.items.Exists(i => i.place == PlaceGuaji && i.configid == id)
                    && _role.items.FindAll(i => i.place == PlaceGuaji).Count >= max)
                    continue;
                GivePlaced(_session, _role, id, count, PlaceGuaji);
                won.Add(id + "*" + count);
            }
            return won.Count > 0 ? string.Join("|", won) : "0";
        }

        /// <summary>cLiveSkillHarvest place (1 gathered, 2 hang-up) → each stack there goes to the bag: onto the bag's stack of
        /// the item (sItemAttr num; the moved stack sItem count 0), else into a free bag slot (sItemAttr place 0). What finds
        /// no room stays.</summary>
        private void LiveSkillHarvest(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int place = int.Parse(_f[0]);
            if (place != PlaceCaiji && place != PlaceGuaji)
                throw new RequestException("place " + place);
            GatherTick(_session);
            List<BagItem> moved = role.items.FindAll(i => i.place == place);
            if (moved.Count == 0)
                throw new RequestException("nothing in place " + place);
            foreach (BagItem item in moved)
            {
                BagItem stack = role.items.Find(i => i.place == PlaceBag && i.configid == item.configid);
                if (stack != null)
                {
                    stack.count += item.count;
                    _session.Send("sItemAttr " + stack.id + " " + ItemAttrNum + " " + stack.count);
                    role.items.Remove(item);
                    item.count = 0;
                    _session.Send(item.ToAck());
                }
                else if (role.items.FindAll(i => i.place == PlaceBag).Count < AttrOf(role, "bagcount"))
                {
                    item.place = PlaceBag;
                    _session.Send("sItemAttr " + item.id + " " + ItemAttrPlace + " " + PlaceBag);
                }
            }
        }

        // ---------------- wear and repair ----------------

        /// <summary>After each battle of a role: every piece its partners wear loses DurableLossPerBattle durability, down to
        /// 0 (sEquipAttr durable). Pieces without durability (EquipData.initendure 0) keep none.</summary>
        private void WearDown(Battle _b)
        {
            Session session = mWorld.SessionOf(_b.role);
            foreach (BagEquip equip in _b.role.equips)
            {
                if (equip.partnerid == 0 || equip.durable <= 0)
                    continue;
                equip.durable = Math.Max(0, equip.durable - DurableLossPerBattle);
                if (session != null)
                    session.Send("sEquipAttr " + equip.id + " " + EquipAttrDurable + " " + equip.durable);
            }
        }

        /// <summary>cEquipFix equipid (0: every worn piece) → each piece short of its EquipData.initendure is repaired for
        /// requireCost * (initendure - durable) / initendure gold (EquipInfo.requireCost), paid at once: sEquipAttr durable
        /// for each, then sEquipFix equipid. Nothing to repair, or too little gold: refused.</summary>
        private void EquipFix(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long id = long.Parse(_f[0]);
            List<BagEquip> pieces = id == 0 ? role.equips.FindAll(e => e.partnerid != 0) : new List<BagEquip> { NeedEquip(role, id) };
            List<BagEquip> fixing = new List<BagEquip>();
            long cost = 0;
            foreach (BagEquip equip in pieces)
            {
                JsonElement data = NeedRow("EquipTable", equip.configid);
                int max = Config.Int(data, "initendure");
                if (max <= 0 || equip.durable >= max)
                    continue;
                cost += Config.Int(data, "requireCost") * (max - equip.durable) / max;
                fixing.Add(equip);
            }
            if (fixing.Count == 0)
                throw new RequestException("nothing to repair");
            if (!Pay(_session, role, 0, cost))
                throw new RequestException("can not pay " + cost + " gold");
            foreach (BagEquip equip in fixing)
            {
                equip.durable = Config.Int(NeedRow("EquipTable", equip.configid), "initendure");
                _session.Send("sEquipAttr " + equip.id + " " + EquipAttrDurable + " " + equip.durable);
            }
            _session.Send("sEquipFix " + id);
        }
    }
}
