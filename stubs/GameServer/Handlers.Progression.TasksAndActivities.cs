// The game-server stand-in: five-ring task matching, tasks turned in with a chosen item, team-synced story talk, game targets, the share activity, liveness and its boxes, and double-exp points (formats: src/Req_NetMsg.cs, src/MessageTask.cs, src/MessageTeam.cs, src/MessageActivity.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>TaskType.five_ring_team: the team task whose partner a player without a team is matched with.</summary>
        private const int FiveRingTeam = 10;

        /// <summary>The roles waiting for a five-ring partner, longest waiting first.</summary>
        private readonly List<long> mRingQueue = new List<long>();
        /// <summary>Offered role → the role that asked for a partner, while the offered one has not answered.</summary>
        private readonly Dictionary<long, long> mRingOffers = new Dictionary<long, long>();

        /// <summary>The day (days since 0001-01-01, UTC) each role last had its double-exp points given.</summary>
        private readonly Dictionary<Role, long> mDExpDay = new Dictionary<Role, long>();

        partial void RegisterTasksAndActivities()
        {
            // A player without a team who accepts the five-ring task asks for a partner; with a team it is accepted as before.
            Action<Session, string[]> accept = mTable["cAcceptTask"];
            mTable["cAcceptTask"] = (s, f) =>
            {
                if (int.Parse(f[0]) == FiveRingTeam && s.role != null && TeamOf(s.role) == null)
                    RingMatch(s);
                else
                    accept(s, f);
            };
            mTable["cTaskAcceptMatch"] = TaskAcceptMatch;
            mTable["cTaskCancelMatch"] = TaskCancelMatch;
            mWorld.offline += r => RingDrop(r.id);

            // A task that asks for any item of a kind (TaskData.itemTaskNeed), or for a partner, takes the one the player chose.
            Action<Session, string[]> submit = mTable["cSubmitTask"];
            mTable["cSubmitTask"] = (s, f) =>
            {
                if (!SubmitChosenItem(s, f) && !SubmitChosenPartner(s, f))
                    submit(s, f);
            };

            mTable["cTeamTalk"] = TeamTalk;

            mTable["cGameTargetQuery"] = GameTargetQuery;
            mTable["cGameTargetAward"] = GameTargetAward;

            mTable["cShare"] = Share;
            mTable["cTaskAward"] = TaskAward;

            mTable["cTakeDExpPoint"] = TakeDExpPoint;
            mTable["cBuyDExpPoint"] = BuyDExpPoint;
            // Each day the role logs in on, the system gives GameParamData.givedblExp double-exp points to take,
            // and buying starts again; they go out with the role's other attributes.
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                Role role = s.role;
                long today = DateTime.UtcNow.Date.Ticks / TimeSpan.TicksPerDay;
                long day;
                if (role != null && (!mDExpDay.TryGetValue(role, out day) || day != today))
                {
                    mDExpDay[role] = today;
                    role.attrs["dexp_point_pool_sys"] = ProgressionParam("givedblExp");
                    role.attrs["dexp_point_buy_count"] = 0;
                    if (!role.attrs.ContainsKey("dexp_point_pool"))
                        role.attrs["dexp_point_pool"] = 0;
                }
                loadUser(s, f);
            };
        }

        // ---------------- five-ring matching ----------------

        /// <summary>"id name level clothes career" of a role, as FiveRingTaskInviteAck reads it.</summary>
        private static string RingPlayer(Role _r)
        {
            return _r.id + " " + _r.name + " " + _r.level + " " + _r.cloth + " " + _r.career;
        }

        /// <summary>cAcceptTask 10 0 without a team → the role looks for a partner. A new request drops its last offer
        /// (the change button). When another role waits (online, without a team), the two are matched: the asker gets
        /// sFiveRingTaskInvite with the partner, the partner sFiveRingTaskAccept with the asker and answers with
        /// cTaskAcceptMatch; else the role waits in the queue.</summary>
        private void RingMatch(Session _session)
        {
            Role me = NeedRole(_session);
            if (me.tasks.Exists(t => t.type == FiveRingTeam))
                throw new RequestException("already on the five-ring task");
            if (!TaskOfType(me, FiveRingTeam, 0).HasValue)
                throw new RequestException("no five-ring task for level " + me.level);
            RingDrop(me.id);
            Role partner = null;
            foreach (long id in mRingQueue)
            {
                Role r = mWorld.FindRole(id);
                if (r != null && mWorld.SessionOf(r) != null && TeamOf(r) == null)
                {
                    partner = r;
                    break;
                }
            }
            if (partner == null)
            {
                mRingQueue.Add(me.id);
                return;
            }
            mRingQueue.Remove(partner.id);
            mRingOffers[partner.id] = me.id;
            _session.Send("sFiveRingTaskInvite " + RingPlayer(partner));
            SendTo(partner, "sFiveRingTaskAccept " + RingPlayer(me));
        }

        /// <summary>The role stops matching: out of the queue, and its open offer, asked or offered, ends; the other
        /// side gets sFiveRingTaskCancel(id).</summary>
        private void RingDrop(long _id)
        {
            mRingQueue.Remove(_id);
            foreach (KeyValuePair<long, long> offer in new List<KeyValuePair<long, long>>(mRingOffers))
            {
                if (offer.Key != _id && offer.Value != _id)
                    continue;
                mRingOffers.Remove(offer.Key);
                SendTo(mWorld.FindRole(offer.Key == _id ? offer.Value : offer.Key), "sFiveRingTaskCancel " + _id);
            }
        }

        /// <summary>cTaskAcceptMatch id type → the offered role's answer to the asker id. 1: the two make a team for
        /// the five-ring task, the asker leading (sTeamCreate, sTeamJoin, sTeamInfo), and each gets the task (sTask);
        /// 0: the asker gets sFiveRingTaskCancel.</summary>
        private void TaskAcceptMatch(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            long asker = long.Parse(_f[0]);
            int type = int.Parse(_f[1]);
            long waiting;
            if (!mRingOffers.TryGetValue(me.id, out waiting) || waiting != asker)
                throw new RequestException("no five-ring offer from " + asker);
            mRingOffers.Remove(me.id);
            Role other = mWorld.FindRole(asker);
            if (type != 1)
            {
                SendTo(other, "sFiveRingTaskCancel " + me.id);
                return;
            }
            NeedOnline(asker);
            if (TeamOf(me) != null || TeamOf(other) != null)
                throw new RequestException("one of the pair has a team now");
            Team team = new Team();
            team.id = mNextTeamId++;
            team.tasktype = FiveRingTeam;
            team.members.Add(other.id);
            mTeams.Add(team.id, team);
            SendTo(other, "sTeamCreate " + team.id);
            JoinTeam(team, me);
            foreach (Role r in new Role[] { other, me })
            {
                JsonElement? row = TaskOfType(r, FiveRingTeam, 0);
                if (!row.HasValue || r.tasks.Exists(t => t.type == FiveRingTeam))
                    continue;
                RoleTask task = new RoleTask();
                task.id = NextObjectId(r);
                task.configid = Config.Int(row.Value, "id");
                task.type = FiveRingTeam;
                r.tasks.Add(task);
                SendTo(r, task.ToAck());
            }
        }

        /// <summary>cTaskCancelMatch → the role stops looking for a five-ring partner (RingDrop).</summary>
        private void TaskCancelMatch(Session _session, string[] _f)
        {
            RingDrop(NeedRole(_session).id);
        }

        // ---------------- a chosen item turned in ----------------

        /// <summary>cSubmitTask npcid itemtype 0 id with an item id: the task this NPC takes in asks for any item of
        /// a kind (TaskData.itemTaskNeed, matched by ItemData.taskNeed); the chosen bag item id is taken, one of it,
        /// then sTaskFinish and the award. False when the request is not of that kind.</summary>
        private bool SubmitChosenItem(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long npc = long.Parse(_f[0]);
            long id = long.Parse(_f[3]);
            if (id == 0 || int.Parse(_f[2]) != 0)
                return false;
            foreach (RoleTask t in role.tasks)
            {
                JsonElement data = NeedRow("TaskTable", t.configid);
                int need = Config.Int(data, "itemTaskNeed");
                if (need == 0 || !IsTaskNpc(data, npc))
                    continue;
                if (Config.Int(data, "itemType") != 1)
                    throw new RequestException("task " + t.configid + " asks for an item kind the stand-in does not keep");
                BagItem item = role.items.Find(i => i.id == id && i.place == PlaceBag);
                if (item == null)
                    throw new RequestException("no bag item " + id);
                if (Config.Int(NeedRow("ItemTable", item.configid), "taskNeed") != need)
                    throw new RequestException("item " + item.configid + " is not what task " + t.configid + " asks for");
                TakeItem(_session, role, item, 1);
                FinishTask(_session, role, t, data);
                return true;
            }
            return false;
        }

        /// <summary>ItemType.partner.</summary>
        private const int ItemTypePartner = 2;

        /// <summary>cSubmitTask npcid 2 0 partnerid: the task this NPC takes in asks for a partner (TaskData.itemType partner,
        /// itemID its PartnerData id); the chosen one is given up, if it may be (PartnerInfo.CanSubmitTask: not the master,
        /// free, untrained — level 1, no exp, holy stones or intimacy —, of a PartnerRareData (its rare) that canSumbit, no more soul
        /// places than it starts with, and only assist skills at level 1): sUserAttr idpetid 0 when it followed,
        /// sPetDisband, then sTaskFinish and the award. False when the request is not of that kind.</summary>
        private bool SubmitChosenPartner(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long npc = long.Parse(_f[0]);
            if (int.Parse(_f[1]) != ItemTypePartner)
                return false;
            foreach (RoleTask t in role.tasks)
            {
                JsonElement data = NeedRow("TaskTable", t.configid);
                if (Config.Int(data, "itemType") != ItemTypePartner || Config.Int(data, "itemID") == 0 || !IsTaskNpc(data, npc))
                    continue;
                Partner p = NeedPartner(role, long.Parse(_f[3]));
                JsonElement? rare = mWorld.config.Row("PartnerRareTable", Math.Max(1, Config.Int(NeedRow("PartnerTable", p.configid), "rare")));
                if (p.configid != Config.Int(data, "itemID") || p.id == role.masterPartnerId || p.combatState != 0
                    || p.level > 1 || p.exp > 0 || p.crystalNum > 0 || p.intimacy > 0
                    || !rare.HasValue || Config.Int(rare.Value, "canSumbit") == 0 || p.soulPlaces > Config.Int(rare.Value, "initBeastSoulNum")
                    || p.skills.Count > 0 || p.soulSkills.Count > 0 || p.assistSkills.Count == 0 || p.assistSkills.Exists(k => k.level > 1))
                    throw new RequestException("partner " + p.id + " can not be turned in for task " + t.configid);
                role.partners.Remove(p);
                if (AttrOf(role, "idpetid") == p.id)
                    SetAttr(_session, role, "idpetid", 0);
                _session.Send("sPetDisband " + p.id);
                FinishTask(_session, role, t, data);
                return true;
            }
            return false;
        }

        // ---------------- team-synced talk ----------------

        /// <summary>cTeamTalk storyid step → the leader's story step goes to the other members: sTeamTalk storyid step.
        /// Only a team's leader leads the talk.</summary>
        private void TeamTalk(Session _session, string[] _f)
        {
            Role me = NeedRole(_session);
            int storyid = int.Parse(_f[0]);
            int step = int.Parse(_f[1]);
            NeedRow("StoryTable", storyid);
            Team team = TeamOf(me);
            if (team == null || team.members[0] != me.id)
                throw new RequestException("only a team's leader leads the talk");
            foreach (long id in team.members)
            {
                if (id != me.id)
                    SendTo(mWorld.FindRole(id), "sTeamTalk " + storyid + " " + step);
            }
        }
    
        // ---------------- game targets ----------------

        /// <summary>TargetData.type of a condition the stand-in counts: the role's level.</summary>
        private const int TargetLevel = 1;

        /// <summary>"configID:state:progress" of a GameTargetData row (GameTargetAck): progress is the count of each
        /// condition (TargetData of GameTargetData.targets) in order, state 2 once its award is taken (bit configID of
        /// target_award), 1 when every condition has its targetCount, else 0.</summary>
        private string TargetState(Role _role, JsonElement _target)
        {
            int id = Config.Int(_target, "id");
            List<string> counts = new List<string>();
            bool done = true;
            foreach (string each in Config.Str(_target, "targets").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JsonElement condition = NeedRow("TargetTable", int.Parse(each));
                int count = Config.Int(condition, "type") == TargetLevel ? _role.level : 0;
                done &= count >= Config.Int(condition, "targetCount");
                counts.Add(count.ToString());
            }
            int state = (AttrOf(_role, "target_award") & (1L << id)) != 0 ? 2 : done && counts.Count > 0 ? 1 : 0;
            return id + ":" + state + ":" + (counts.Count == 0 ? "0" : string.Join(",", counts));
        }

        /// <summary>cGameTargetQuery → sGameTarget with every GameTargetData row.</summary>
        private void GameTargetQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            List<string> list = new List<string>();
            foreach (JsonElement row in mWorld.config.Rows("GameTargetTable"))
                list.Add(TargetState(role, row));
            _session.Send("sGameTarget " + (list.Count == 0 ? "0" : string.Join(";", list)));
        }

        /// <summary>cGameTargetAward configID → the target's award (GameTargetData.awardId), once, from its needLevel and
        /// with every condition met: sUserAttr target_award (bit configID), the award, sGameTarget of the target.</summary>
        private void GameTargetAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int id = int.Parse(_f[0]);
            JsonElement target = NeedRow("GameTargetTable", id);
            if (id <= 0 || id > 62)
                throw new RequestException("target " + id + " has no award bit");
            if (role.level < Config.Int(target, "needLevel"))
                throw new RequestException("target " + id + " needs level " + Config.Int(target, "needLevel"));
            string state = TargetState(role, target).Split(':')[1];
            if (state != "1")
                throw new RequestException("target " + id + " is " + (state == "2" ? "already claimed" : "not reached"));
            SetAttr(_session, role, "target_award", AttrOf(role, "target_award") | (1L << id));
            GiveAward(_session, role, Config.Int(target, "awardId"), 1);
            _session.Send("sGameTarget " + TargetState(role, target));
        }
    
        // ---------------- double-exp points ----------------

        /// <summary>cTakeDExpPoint → the day's points still in the system pool move to the role's own:
        /// sUserAttr dexp_point_pool, then dexp_point_pool_sys 0.</summary>
        private void TakeDExpPoint(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long sys = AttrOf(role, "dexp_point_pool_sys");
            if (sys <= 0)
                throw new RequestException("no double-exp points to take today");
            SetAttr(_session, role, "dexp_point_pool", AttrOf(role, "dexp_point_pool") + sys);
            SetAttr(_session, role, "dexp_point_pool_sys", 0);
        }

        /// <summary>cBuyDExpPoint count → count points, at most GameParamData.buydblExp a day, for GameParamData.cost
        /// money each: sUserAttr money, dexp_point_pool, then dexp_point_buy_count.</summary>
        private void BuyDExpPoint(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int count = int.Parse(_f[0]);
            long bought = AttrOf(role, "dexp_point_buy_count");
            if (count <= 0 || bought + count > ProgressionParam("buydblExp"))
                throw new RequestException("buy " + count + " double-exp points after " + bought + " of " + ProgressionParam("buydblExp"));
            if (!Pay(_session, role, CostMoney, (long)ProgressionParam("cost") * count))
                throw new RequestException("not enough money for " + count + " double-exp points");
            SetAttr(_session, role, "dexp_point_pool", AttrOf(role, "dexp_point_pool") + count);
            SetAttr(_session, role, "dexp_point_buy_count", bought + count);
        }
    
        // ---------------- activities and liveness ----------------

        /// <summary>LivenessActivityType.activity_Shares.</summary>
        private const int ActivityShare = 25;
        /// <summary>LivenessActivityType of the other activities the stand-in ends: activity_arena, hang (a gathering),
        /// activity_tower and activity_tower_hard (a floor), pvp_cr, colosseum, hangup (a round).</summary>
        private const int ActivityArena = 2, ActivityGathering = 27, ActivityTower = 1, ActivityTowerHard = 29, ActivityCr = 31,
            ActivityColosseum = 34, ActivityHangUp = 35;

        /// <summary>The role's count of a LivenessActivityType today, from its liveness_info ("type:count,…", "0": none).</summary>
        private static int LivenessCount(Role _role, int _type)
        {
            foreach (string each in _role.livenessInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(':');
                if (pair.Length == 2 && int.Parse(pair[0]) == _type)
                    return int.Parse(pair[1]);
            }
            return 0;
        }

        /// <summary>One more of the activity (an ActivityData row) done today, up to its count a day (0: no limit): its
        /// ActivityData.liveness, as far as today's maxliveness of it allows, added to liveness_point and
        /// liveness_week_point, then liveness_info with the new count (sUserAttr, when there is a session). Called where
        /// each activity ends; an activity without a row counts nothing.</summary>
        private void AddLiveness(Session _session, Role _role, int _type)
        {
            JsonElement? data = mWorld.config.Row("ActivityTable", _type);
            int count = LivenessCount(_role, _type) + 1;
            if (!data.HasValue || (Config.Int(data.Value, "count") > 0 && count > Config.Int(data.Value, "count")))
                return;
            int liveness = Config.Int(data.Value, "liveness"), max = Config.Int(data.Value, "maxliveness");
            int gained = Math.Min(count * liveness, max) - Math.Min((count - 1) * liveness, max);
            if (gained > 0)
            {
                SetAttr(_session, _role, "liveness_point", AttrOf(_role, "liveness_point") + gained);
                SetAttr(_session, _role, "liveness_week_point", AttrOf(_role, "liveness_week_point") + gained);
            }
            List<string> list = new List<string>();
            foreach (string each in _role.livenessInfo.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(':');
                if (pair.Length == 2 && int.Parse(pair[0]) != _type)
                    list.Add(each);
            }
            list.Add(_type + ":" + count);
            _role.livenessInfo = string.Join(",", list);
            if (_session != null)
                Attr(_session, "liveness_info", _role.livenessInfo);
        }

        /// <summary>cTaskAward type id, type 1: liveness box id (LivenessAwardData; 1-4 daily, against liveness_point, 5 and
        /// up weekly, against liveness_week_point) whose activation is reached and not taken yet: its award
        /// (LivenessAwardData.awardID), then bit id of liveness_award (sUserAttr).</summary>
        private void TaskAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int type = int.Parse(_f[0]), id = int.Parse(_f[1]);
            if (type != 1)
                throw new RequestException("task award type " + type);
            JsonElement box = NeedRow("LivenessAwardTable", id);
            long liveness = AttrOf(role, id < 5 ? "liveness_point" : "liveness_week_point");
            if ((role.livenessAward & 1 << id) != 0 || liveness < Config.Int(box, "activation"))
                throw new RequestException("liveness box " + id + " cannot be taken with " + liveness);
            role.livenessAward |= 1 << id;
            GiveAward(_session, role, Config.Int(box, "awardID"), 1);
            Attr(_session, "liveness_award", role.livenessAward);
        }

        /// <summary>cShare → the share activity (ActivityData activity_Shares) counts once more for today, up to its count
        /// a day; its liveness is the reward (AddLiveness).</summary>
        private void Share(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            JsonElement data = NeedRow("ActivityTable", ActivityShare);
            if (role.level < Config.Int(data, "needLevel"))
                throw new RequestException("sharing opens at level " + Config.Int(data, "needLevel"));
            if (LivenessCount(role, ActivityShare) >= Config.Int(data, "count"))
                throw new RequestException("already shared " + Config.Int(data, "count") + " times today");
            AddLiveness(_session, role, ActivityShare);
        }
    }
}
