using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 战斗：one battle, its teams (WinOwner) and their fighters (WinPlayer) in two camps of
    /// CombatNum slots (rows of CombatCol, row 0 in front). It answers the rules' questions
    /// (targets, ranges, items) and, when no server drives the battle, runs it itself: a wait
    /// phase collects commands until every team is ready or the time is up, then the turn is
    /// played and reported, and the next request ends it (next wait, or the result).
    /// </summary>
    public class WinCombat
    {
        /// <summary>
        /// 合击：the fighters that join an attack on the same target.
        /// </summary>
        public class CooperativeData
        {
        }

        /// <summary>
        /// Slots in a row.
        /// </summary>
        public static int CombatCol = 5;
        /// <summary>
        /// Slots in a camp: two rows.
        /// </summary>
        public static int CombatNum = CombatCol * 2;

        private const int mMaxTurn = 10;
        private const long mWaitTicks = 30 * TimeSpan.TicksPerSecond;

        private enum TurnState
        {
            none,
            wait,
            turn,
            over,
        }

        public long id;
        public string battleParam;
        public int maxItemUseCount;
        public Random random = new Random();
        public int nowCombatTurn;

        public Action<WinCombat, WinCombatStartResult> actionCombatStart;
        public Action<WinCombat, WinWaitResult> actionWaitStart;
        public Action<WinCombat, WinReadyResult> actionWaitReady;
        public Action<WinCombat, WinTurnResult> actionTurnStart;
        public Action<WinCombat, WinCombatResult> actionCombatSuccess;

        private List<WinOwner> mListOwner = new List<WinOwner>();
        private Dictionary<long, List<WinItem>> mDicItem = new Dictionary<long, List<WinItem>>();
        private WinGlobalParam[] mGlobalParams;
        private Dictionary<long, WinCommand> mDicCommand = new Dictionary<long, WinCommand>();
        private HashSet<long> mSetReadyOwner = new HashSet<long>();
        private HashSet<WinPlayer> mSetLeave = new HashSet<WinPlayer>();
        private TurnState mTurnState = TurnState.none;
        private long mWaitStartTime;

        public WinCombat(long _id)
        {
            id = _id;
            mGlobalParams = new WinGlobalParam[]
            {
                new WinGlobalParam(GlobalType.Partner, this),
                new WinGlobalParam(GlobalType.Enemy, this),
                new WinGlobalParam(GlobalType.All, this),
            };
        }

        #region 数据
        /// <summary>
        /// Adds a team; its combat partner joins the team's partner list.
        /// </summary>
        public void AddOwner(WinOwner _owner)
        {
            if (_owner == null || mListOwner.Contains(_owner))
            {
                return;
            }
            if (_owner.combatPartner != null && !_owner.partners.Contains(_owner.combatPartner))
            {
                _owner.partners.Add(_owner.combatPartner);
            }
            mListOwner.Add(_owner);
        }

        public WinOwner FindWinOwner(long _ownerId)
        {
            return mListOwner.Find((a) =>
            {
                return a.id == _ownerId;
            });
        }

        /// <summary>
        /// Gives a team an item it can use in this battle.
        /// </summary>
        public void AddWinItem(long _ownerid, WinItem _item)
        {
            List<WinItem> list;
            if (!mDicItem.TryGetValue(_ownerid, out list))
            {
                list = new List<WinItem>();
                mDicItem.Add(_ownerid, list);
            }
            list.Add(_item);
        }

        public WinItem GetWinItem(long _ownerId, long _itemId)
        {
            List<WinItem> list;
            if (mDicItem.TryGetValue(_ownerId, out list))
            {
                return list.Find((a) =>
                {
                    return a.id == _itemId;
                });
            }
            return null;
        }

        /// <summary>
        /// The first item of that config the team still has.
        /// </summary>
        public WinItem GetWinItemByconfigID(long _ownerId, int _configid)
        {
            List<WinItem> list;
            if (mDicItem.TryGetValue(_ownerId, out list))
            {
                return list.Find((a) =>
                {
                    return a.configid == _configid && a.count > 0;
                });
            }
            return null;
        }

        /// <summary>
        /// The battle-wide buffs of a side: GlobalType Partner (0), Enemy (1) or All (2).
        /// </summary>
        internal WinGlobalParam GetGlobalParam(long _type)
        {
            if (_type >= 0 && _type < mGlobalParams.Length)
            {
                return mGlobalParams[_type];
            }
            return null;
        }

        /// <summary>
        /// Any fighter of any team, on the field or not.
        /// </summary>
        public WinPlayer FindPlayer(long _id)
        {
            foreach (WinOwner wo in mListOwner)
            {
                if (wo.ownerPlayer != null && wo.ownerPlayer.id == _id)
                {
                    return wo.ownerPlayer;
                }
                if (wo.combatPartner != null && wo.combatPartner.id == _id)
                {
                    return wo.combatPartner;
                }
                if (wo.assistPartners != null)
                {
                    WinPlayer ap = wo.assistPartners.Find((a) => a != null && a.id == _id);
                    if (ap != null)
                    {
                        return ap;
                    }
                }
                WinPlayer pp = wo.FindPartner(_id);
                if (pp != null)
                {
                    return pp;
                }
            }
            return null;
        }

        /// <summary>
        /// The fighter on the field in that camp's slot.
        /// </summary>
        public WinPlayer FindPlayer(WinCombatCamp _camp, int _pos)
        {
            return GetFieldPlayers().Find((a) =>
            {
                return a.camp == _camp && a.combatPos == _pos;
            });
        }

        /// <summary>
        /// The fighters on the field of the camp opposite _camp, the dead ones only with
        /// _containDie.
        /// </summary>
        public List<WinPlayer> GetOtherCampPlayerList(WinCombatCamp _camp, bool _containDie)
        {
            return GetFieldPlayers().FindAll((a) =>
            {
                return a.camp != _camp && (_containDie || !a.isDie);
            });
        }

        /// <summary>
        /// Someone tries to catch a pet this turn.
        /// </summary>
        public bool HasGrapPet()
        {
            foreach (WinCommand cmd in mDicCommand.Values)
            {
                if (cmd.commandType == WinCommandType.grabpet)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every fighter on the field: each team's player, combat partner and assist partners,
        /// less those that escaped or were caught.
        /// </summary>
        private List<WinPlayer> GetFieldPlayers()
        {
            List<WinPlayer> list = new List<WinPlayer>();
            foreach (WinOwner wo in mListOwner)
            {
                AddFieldPlayer(list, wo.ownerPlayer);
                AddFieldPlayer(list, wo.combatPartner);
                if (wo.assistPartners != null)
                {
                    foreach (WinPlayer ap in wo.assistPartners)
                    {
                        AddFieldPlayer(list, ap);
                    }
                }
            }
            return list;
        }

        private void AddFieldPlayer(List<WinPlayer> _list, WinPlayer _wp)
        {
            if (_wp != null && !mSetLeave.Contains(_wp) && !_list.Contains(_wp))
            {
                _list.Add(_wp);
            }
        }
        #endregion

        #region 目标
        /// <summary>
        /// The fighters the skill may aim at, by its select type (its side, alive or dead, the user
        /// itself, and for the selectable types the reach targetDistance), ordered by its find type
        /// (random; opposite: nearest column first) and then by the user's AI.
        /// </summary>
        public List<WinPlayer> GetTargetPlayerBySelectType(WinPlayer _player, WinSkill _sk)
        {
            List<WinPlayer> all = GetFieldPlayers();
            List<WinPlayer> list;
            switch (_sk.selectType)
            {
                case CombatSkillSelectType.myself:
                    list = new List<WinPlayer>() { _player };
                    break;
                case CombatSkillSelectType.live:
                    list = all.FindAll((a) => IsTargetSide(_player, _sk, a) && !a.isDie && InReach(_player, a, _sk));
                    break;
                case CombatSkillSelectType.dead:
                    list = all.FindAll((a) => IsTargetSide(_player, _sk, a) && a.isDie && InReach(_player, a, _sk));
                    break;
                case CombatSkillSelectType.allLive:
                    list = all.FindAll((a) => !a.isDie && InReach(_player, a, _sk));
                    break;
                case CombatSkillSelectType.allDead:
                    list = all.FindAll((a) => a.isDie && InReach(_player, a, _sk));
                    break;
                case CombatSkillSelectType.exceptMyLive:
                    list = all.FindAll((a) => !a.isDie && a != _player && InReach(_player, a, _sk));
                    break;
                case CombatSkillSelectType.exceptMyDead:
                    list = all.FindAll((a) => a.isDie && a != _player && InReach(_player, a, _sk));
                    break;
                default:
                    list = all.FindAll((a) => IsTargetSide(_player, _sk, a) && !a.isDie);
                    break;
            }

            switch (_sk.targetFind)
            {
                case TargetFindType.random:
                    for (int i = list.Count - 1; i > 0; --i)
                    {
                        int j = random.Next(i + 1);
                        WinPlayer tmp = list[i];
                        list[i] = list[j];
                        list[j] = tmp;
                    }
                    break;
                case TargetFindType.opposite:
                    list.Sort((a, b) =>
                    {
                        int da = Math.Abs(a.col - _player.col);
                        int db = Math.Abs(b.col - _player.col);
                        return da != db ? da.CompareTo(db) : a.combatPos.CompareTo(b.combatPos);
                    });
                    break;
                default:
                    list.Sort((a, b) => a.combatPos.CompareTo(b.combatPos));
                    break;
            }

            _player.OnAiGetTargets(list, _sk);
            return list;
        }

        /// <summary>
        /// How many of _targets the attack range would hit with _center as the main target.
        /// </summary>
        public int GetPlayerNumByTargets(List<WinPlayer> _targets, WinPlayer _center, AttackRangeType _range, bool _containDie)
        {
            List<WinPlayer> candidates = _targets.FindAll((a) => _containDie || !a.isDie);
            if (!candidates.Contains(_center))
            {
                return 0;
            }
            if (_range == AttackRangeType.TargetRadom)
            {
                return candidates.Count;
            }
            return GetRangePlayers(candidates, _center, _range, 0).Count;
        }

        /// <summary>
        /// The main target first, then the candidates of its camp the range adds: its row, its
        /// column, the cross (its neighbours in the row and the other row's slot of its column),
        /// its sides (neighbours in the row), or _radomNum random others.
        /// </summary>
        internal List<WinPlayer> GetRangePlayers(List<WinPlayer> _candidates, WinPlayer _center, AttackRangeType _range, int _radomNum)
        {
            List<WinPlayer> list = new List<WinPlayer>() { _center };
            List<WinPlayer> others = _candidates.FindAll((a) => a != _center && a.camp == _center.camp);
            switch (_range)
            {
                case AttackRangeType.TargetRow:
                    list.AddRange(others.FindAll((a) => a.row == _center.row));
                    break;
                case AttackRangeType.TargetCol:
                    list.AddRange(others.FindAll((a) => a.col == _center.col));
                    break;
                case AttackRangeType.TargetCross:
                    list.AddRange(others.FindAll((a) =>
                        (a.row == _center.row && Math.Abs(a.col - _center.col) == 1) || a.col == _center.col));
                    break;
                case AttackRangeType.TargetSide:
                    list.AddRange(others.FindAll((a) => a.row == _center.row && Math.Abs(a.col - _center.col) == 1));
                    break;
                case AttackRangeType.TargetRadom:
                    while (_radomNum > 0 && others.Count > 0)
                    {
                        int k = random.Next(others.Count);
                        list.Add(others[k]);
                        others.RemoveAt(k);
                        _radomNum--;
                    }
                    break;
            }
            return list;
        }

        private bool IsTargetSide(WinPlayer _player, WinSkill _sk, WinPlayer _target)
        {
            return (_sk.targetSide == TargetSideType.Our) == (_target.camp == _player.camp);
        }

        /// <summary>
        /// Reach counts rows: 1, or 2 from behind a living front fighter, and one more to a target
        /// behind a living front fighter.
        /// </summary>
        private bool InReach(WinPlayer _player, WinPlayer _target, WinSkill _sk)
        {
            int distance = HasFrontPlayer(_player) ? 2 : 1;
            if (HasFrontPlayer(_target))
            {
                distance++;
            }
            return distance <= _sk.targetDistance;
        }

        private bool HasFrontPlayer(WinPlayer _wp)
        {
            if (_wp.row == 0)
            {
                return false;
            }
            WinPlayer front = FindPlayer(_wp.camp, GetOffPos(_wp.combatPos));
            return front != null && !front.isDie;
        }

        /// <summary>
        /// The slot of the same column in the other row.
        /// </summary>
        private static int GetOffPos(int _pos)
        {
            return _pos < CombatCol ? _pos + CombatCol : _pos - CombatCol;
        }
        #endregion

        #region 回合
        /// <summary>
        /// The battle is set up: the AI is readied, the start is reported and the first turn's wait
        /// begins.
        /// </summary>
        public void OnFinishInit()
        {
            foreach (WinPlayer wp in GetFieldPlayers())
            {
                wp.InitAI();
            }
            if (actionCombatStart != null)
            {
                WinCombatStartResult start = new WinCombatStartResult();
                start.timeStamp = WinUtils.nowTime;
                actionCombatStart(this, start);
            }
            StartWait();
        }

        /// <summary>
        /// Ends the wait when its time is up.
        /// </summary>
        public void OnUpdate()
        {
            if (mTurnState == TurnState.wait && WinUtils.nowTime - mWaitStartTime >= mWaitTicks)
            {
                RunTurn();
            }
        }

        /// <summary>
        /// A fighter's command for this turn; a later one replaces it.
        /// </summary>
        public void OnCommand(WinCommand _cmd)
        {
            if (_cmd != null && mTurnState != TurnState.over)
            {
                mDicCommand[_cmd.playerid] = _cmd;
            }
        }

        /// <summary>
        /// A team asks to go on with turn _turnCount. In the wait phase the team is ready (the
        /// turn is played once every team that commands its fighters is); after the turn has
        /// been played it ends the turn. Requests for another turn are ignored.
        /// </summary>
        public void OnReqOverTurn(long _teamId, int _turnCount)
        {
            if (_turnCount != nowCombatTurn)
            {
                return;
            }
            if (mTurnState == TurnState.wait)
            {
                if (mSetReadyOwner.Add(_teamId) && actionWaitReady != null)
                {
                    WinReadyResult ready = new WinReadyResult();
                    ready.turnCount = nowCombatTurn;
                    ready.ownerid = _teamId;
                    ready.timeStamp = WinUtils.nowTime;
                    actionWaitReady(this, ready);
                }
                if (IsAllReady())
                {
                    RunTurn();
                }
            }
            else if (mTurnState == TurnState.turn)
            {
                EndTurn();
            }
        }

        private void StartWait()
        {
            nowCombatTurn++;
            mDicCommand.Clear();
            mSetReadyOwner.Clear();
            foreach (WinPlayer wp in GetFieldPlayers())
            {
                wp.isDefense = false;
            }
            mTurnState = TurnState.wait;
            mWaitStartTime = WinUtils.nowTime;
            if (actionWaitStart != null)
            {
                WinWaitResult wait = new WinWaitResult();
                wait.turnCount = nowCombatTurn;
                wait.nowTime = mWaitStartTime;
                wait.timeStamp = mWaitStartTime;
                actionWaitStart(this, wait);
            }
        }

        /// <summary>
        /// Teams whose own player has no AI give their commands themselves and must be ready.
        /// </summary>
        private bool IsAllReady()
        {
            foreach (WinOwner wo in mListOwner)
            {
                WinPlayer master = wo.ownerPlayer;
                if (master == null || mSetLeave.Contains(master) || master.playertype != WinPbPlayerType.partner || master.hasAI)
                {
                    continue;
                }
                if (!mSetReadyOwner.Contains(wo.id))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Plays the turn: fighters without a command let their AI choose, or use their base
        /// attack; the turn-start buffs act; the commands run, defence first and then by speed;
        /// the turn-end buffs act; and the results are reported.
        /// </summary>
        private void RunTurn()
        {
            mTurnState = TurnState.turn;
            WinTurnResult turnres = new WinTurnResult();
            turnres.turnCount = nowCombatTurn;
            turnres.timeStamp = WinUtils.nowTime;

            List<WinPlayer> actors = GetFieldPlayers().FindAll((a) => !a.isDie);
            foreach (WinPlayer wp in actors)
            {
                if (!mDicCommand.ContainsKey(wp.id) && wp.hasAI)
                {
                    wp.StartAI();
                }
                if (!mDicCommand.ContainsKey(wp.id) && wp.defineSkill != null)
                {
                    WinSkillCommand def = new WinSkillCommand();
                    def.playerid = wp.id;
                    def.skillid = wp.defineSkill.skillID;
                    mDicCommand[wp.id] = def;
                }
                wp.ReSetRadom();
            }

            AddBuffDamage(turnres, WinBuffTriggerType.selfTurnStart);
            AddBuffDamage(turnres, WinBuffTriggerType.combatTurnStart);

            actors.Sort((a, b) =>
            {
                bool da = IsDefenseCommand(a);
                bool db = IsDefenseCommand(b);
                if (da != db)
                {
                    return da ? -1 : 1;
                }
                int sa = a.speed;
                int sb = b.speed;
                return sa != sb ? sb.CompareTo(sa) : a.reSetRadomValue.CompareTo(b.reSetRadomValue);
            });
            foreach (WinPlayer wp in actors)
            {
                if (GetWinCamp() != null)
                {
                    break;
                }
                WinCommand cmd;
                if (wp.isDie || mSetLeave.Contains(wp) || !mDicCommand.TryGetValue(wp.id, out cmd))
                {
                    continue;
                }
                OnRunCommand(wp, cmd, turnres);
            }

            AddBuffDamage(turnres, WinBuffTriggerType.endAttack);
            AddBuffDamage(turnres, WinBuffTriggerType.combatTurnEnd);

            if (actionTurnStart != null)
            {
                actionTurnStart(this, turnres);
            }
        }

        private bool IsDefenseCommand(WinPlayer _wp)
        {
            WinCommand cmd;
            return mDicCommand.TryGetValue(_wp.id, out cmd) && cmd.commandType == WinCommandType.defense;
        }

        /// <summary>
        /// The buffs of that trigger act on every fighter, team and side; what they do is reported
        /// as a command of player 0.
        /// </summary>
        private void AddBuffDamage(WinTurnResult _turnres, WinBuffTriggerType _type)
        {
            List<WinDamage> list = new List<WinDamage>();
            foreach (WinPlayer wp in GetFieldPlayers())
            {
                list.AddRange(wp.UpdateBuff(_type));
            }
            foreach (WinOwner wo in mListOwner)
            {
                list.AddRange(wo.UpdateBuff(_type));
            }
            foreach (WinGlobalParam gp in mGlobalParams)
            {
                list.AddRange(gp.UpdateBuff(_type));
            }
            AddDamageRes(_turnres, 0, 0, list);
        }

        private void AddDamageRes(WinTurnResult _turnres, long _playerid, int _skillid, List<WinDamage> _list)
        {
            if (_list != null && _list.Count > 0)
            {
                WinSkillCommandRes res = new WinSkillCommandRes();
                res.playerid = _playerid;
                res.skillid = _skillid;
                res.result = WinSkillCommandResult.success;
                res.damages.AddRange(_list);
                _turnres.turnList.Add(res);
            }
        }

        private void OnRunCommand(WinPlayer _wp, WinCommand _cmd, WinTurnResult _turnres)
        {
            switch (_cmd.commandType)
            {
                case WinCommandType.defense:
                    {
                        WinDefenseCommandRes res = new WinDefenseCommandRes();
                        res.playerid = _wp.id;
                        res.result = _wp.IsShihua() ? WinDefenseCommandResult.shihua
                            : _wp.IsHunShui() ? WinDefenseCommandResult.hunshui
                            : _wp.IsSwoon() ? WinDefenseCommandResult.swoon : WinDefenseCommandResult.success;
                        if (res.result == WinDefenseCommandResult.success)
                        {
                            _wp.isDefense = true;
                        }
                        _turnres.turnList.Add(res);
                    }
                    break;
                case WinCommandType.swap:
                    {
                        WinSwapCommandRes res = new WinSwapCommandRes();
                        res.playerid = _wp.id;
                        res.result = _wp.IsShihua() ? WinSwapCommandResult.shihua
                            : _wp.IsHunShui() ? WinSwapCommandResult.hunshui
                            : _wp.IsSwoon() ? WinSwapCommandResult.swoon : WinSwapCommandResult.success;
                        if (res.result == WinSwapCommandResult.success)
                        {
                            _wp.combatPos = GetOffPos(_wp.combatPos);
                            if (_wp.isMaster && _wp.combatPartner != null)
                            {
                                _wp.combatPartner.combatPos = GetOffPos(_wp.combatPartner.combatPos);
                            }
                        }
                        _turnres.turnList.Add(res);
                    }
                    break;
                case WinCommandType.escape:
                    {
                        WinEscapeCommandRes res = new WinEscapeCommandRes();
                        res.playerid = _wp.id;
                        res.result = _wp.IsShihua() ? WinEscapeCommandResult.shihua
                            : _wp.IsHunShui() ? WinEscapeCommandResult.hunshui
                            : _wp.IsSwoon() ? WinEscapeCommandResult.swoon
                            : WinFormula.JudgeEscapeSuccess(random) ? WinEscapeCommandResult.success : WinEscapeCommandResult.fail;
                        if (res.result == WinEscapeCommandResult.success)
                        {
                            if (_wp.isMaster)
                            {
                                // The whole team leaves with its player.
                                foreach (WinPlayer fp in GetFieldPlayers())
                                {
                                    if (fp.owner == _wp.owner)
                                    {
                                        mSetLeave.Add(fp);
                                    }
                                }
                            }
                            mSetLeave.Add(_wp);
                        }
                        _turnres.turnList.Add(res);
                    }
                    break;
                case WinCommandType.summon:
                    _turnres.turnList.Add(OnSummon(_wp, _cmd as WinSummonCommand));
                    break;
                case WinCommandType.item:
                    OnUseItem(_wp, _cmd as WinItemCommand, _turnres);
                    break;
                case WinCommandType.grabpet:
                    _turnres.turnList.Add(OnGrabPet(_wp, _cmd as WinGrabPetCommand));
                    break;
                case WinCommandType.attack:
                case WinCommandType.skill:
                case WinCommandType.noteskill:
                    OnUseSkill(_wp, _cmd as WinSkillCommand, _turnres);
                    break;
            }
        }

        /// <summary>
        /// The team's player calls a partner of its team that has not fought yet; the partner
        /// takes the player's slot in the other row and the former combat partner leaves.
        /// </summary>
        private WinSummonCommandRes OnSummon(WinPlayer _wp, WinSummonCommand _cmd)
        {
            WinSummonCommandRes res = new WinSummonCommandRes();
            res.playerid = _wp.id;
            res.ownerid = _wp.ownerid;
            res.result = _wp.IsShihua() ? WinSummonCommandResult.shihua
                : _wp.IsHunShui() ? WinSummonCommandResult.hunshui
                : _wp.IsSwoon() ? WinSummonCommandResult.swoon : WinSummonCommandResult.success;
            if (res.result != WinSummonCommandResult.success)
            {
                return res;
            }
            WinPlayer partner = _cmd == null || !_wp.isMaster ? null : _wp.owner.FindPartner(_cmd.summonid);
            if (partner == null || partner.isDie || partner.hasSummon || partner == _wp.combatPartner)
            {
                res.result = WinSummonCommandResult.fail;
                return res;
            }
            if (_wp.combatPartner != null)
            {
                mSetLeave.Add(_wp.combatPartner);
            }
            mSetLeave.Remove(partner);
            partner.combatPos = GetOffPos(_wp.combatPos);
            partner.hasSummon = true;
            partner.isDefense = false;
            _wp.combatPartner = partner;
            res.partner = partner.GetWinPbPlayer();
            return res;
        }

        /// <summary>
        /// Uses a battle item of the team (by id, else by config) on the chosen targets; the
        /// team's item count is limited by maxItemUseCount when that is set. What the item does is
        /// reported as a command of player 0.
        /// </summary>
        private void OnUseItem(WinPlayer _wp, WinItemCommand _cmd, WinTurnResult _turnres)
        {
            WinItemCommandRes res = new WinItemCommandRes();
            res.playerid = _wp.id;
            res.itemid = _cmd != null ? _cmd.configid : 0;
            res.result = _wp.IsShihua() ? WinItemCommandResult.shihua
                : _wp.IsHunShui() ? WinItemCommandResult.hunshui
                : _wp.IsSwoon() ? WinItemCommandResult.swoon : WinItemCommandResult.success;
            List<WinDamage> damages = null;
            if (res.result == WinItemCommandResult.success)
            {
                WinOwner wo = _wp.owner;
                WinItem item = _cmd == null ? null : wo.FindItem(_cmd.itemid);
                if (item == null && _cmd != null)
                {
                    item = wo.FindItemByconfigID(_cmd.configid);
                }
                if (item == null || item.count <= 0 || (maxItemUseCount > 0 && wo.useItemCount >= maxItemUseCount))
                {
                    res.result = WinItemCommandResult.noitem;
                }
                else
                {
                    List<WinPlayer> targets = GetPlayers(_cmd.targets);
                    damages = item.OnUseItem(_wp, this, targets);
                    item.count--;
                    wo.useItemCount++;
                    wo.AddCostItem(item.id);
                    res.itemid = item.configid;
                }
            }
            _turnres.turnList.Add(res);
            AddDamageRes(_turnres, 0, 0, damages);
        }

        /// <summary>
        /// Tries to catch a wild pet: the chance is the catcher's grabpetrate per mille; a caught
        /// pet leaves the field.
        /// </summary>
        private WinGrabPetCommandRes OnGrabPet(WinPlayer _wp, WinGrabPetCommand _cmd)
        {
            WinGrabPetCommandRes res = new WinGrabPetCommandRes();
            res.playerid = _wp.id;
            res.targetid = _cmd != null ? _cmd.targetid : 0;
            WinPlayer target = FindPlayer(res.targetid);
            if (_wp.IsShihua())
            {
                res.result = WinGrabPetCommandResult.shihua;
            }
            else if (_wp.IsHunShui())
            {
                res.result = WinGrabPetCommandResult.hunshui;
            }
            else if (_wp.IsSwoon())
            {
                res.result = WinGrabPetCommandResult.swoon;
            }
            else if (target == null || target.isDie || mSetLeave.Contains(target))
            {
                res.result = WinGrabPetCommandResult.targetdie;
            }
            else if (target.canGrab && random.Next(WinFormula.AttributeRate) < _wp.GetValue(WinAttributeType.grabpetrate))
            {
                res.result = WinGrabPetCommandResult.success;
                mSetLeave.Add(target);
            }
            else
            {
                res.result = WinGrabPetCommandResult.fail;
            }
            return res;
        }

        /// <summary>
        /// Uses a skill (the base attack when the fighter lacks it). A silenced fighter can only
        /// use the base attack. The mp cost is reported first, as a hidden record.
        /// </summary>
        private void OnUseSkill(WinPlayer _wp, WinSkillCommand _cmd, WinTurnResult _turnres)
        {
            WinSkill skill = _cmd == null ? null : _wp.FindSkill(_cmd.skillid);
            if (skill == null)
            {
                skill = _wp.defineSkill;
            }
            WinSkillCommandRes res = new WinSkillCommandRes();
            res.playerid = _wp.id;
            res.skillid = skill != null ? skill.skillID : 0;
            if (skill == null)
            {
                res.result = WinSkillCommandResult.notarget;
            }
            else if (_wp.IsShihua())
            {
                res.result = WinSkillCommandResult.shihua;
            }
            else if (_wp.IsHunShui())
            {
                res.result = WinSkillCommandResult.hunshui;
            }
            else if (_wp.IsSwoon())
            {
                res.result = WinSkillCommandResult.swoon;
            }
            else if (_wp.IsChenmo() && skill != _wp.defineSkill)
            {
                res.result = WinSkillCommandResult.chenmo;
            }
            else if (skill.costmp > _wp.mp)
            {
                res.result = WinSkillCommandResult.mpnotenough;
            }
            else
            {
                List<WinDamage> damages = skill.GetDamageList(_wp, this, GetPlayers(_cmd.targets), null);
                if (damages.Count == 0)
                {
                    res.result = WinSkillCommandResult.notarget;
                }
                else
                {
                    res.result = WinSkillCommandResult.success;
                    if (skill.costmp > 0)
                    {
                        WinDamage cost = new WinDamage(_wp.id, DamageType.hidedamage, DamageTriggle.none);
                        cost.submp = skill.costmp;
                        _wp.OnDamage(_wp, skill, cost);
                        res.damages.Add(cost);
                    }
                    res.damages.AddRange(damages);
                }
            }
            _turnres.turnList.Add(res);
        }

        private List<WinPlayer> GetPlayers(List<long> _ids)
        {
            if (_ids == null)
            {
                return null;
            }
            List<WinPlayer> list = new List<WinPlayer>();
            foreach (long pid in _ids)
            {
                WinPlayer wp = FindPlayer(pid);
                if (wp != null)
                {
                    list.Add(wp);
                }
            }
            return list;
        }

        /// <summary>
        /// After the turn: the result when the battle is over, else the next turn's wait.
        /// </summary>
        private void EndTurn()
        {
            WinCombatResult result = GetResult();
            if (result == null)
            {
                StartWait();
                return;
            }
            mTurnState = TurnState.over;
            if (actionCombatSuccess != null)
            {
                actionCombatSuccess(this, result);
            }
        }

        /// <summary>
        /// The camp that has won: the other has nobody left standing on the field. Null while both
        /// have.
        /// </summary>
        private WinCombatCamp? GetWinCamp()
        {
            List<WinPlayer> field = GetFieldPlayers();
            bool partnerlive = field.Exists((a) => a.camp == WinCombatCamp.Partner && !a.isDie);
            bool enemylive = field.Exists((a) => a.camp == WinCombatCamp.Enemy && !a.isDie);
            if (partnerlive && !enemylive)
            {
                return WinCombatCamp.Partner;
            }
            if (enemylive && !partnerlive)
            {
                return WinCombatCamp.Enemy;
            }
            if (!enemylive && !partnerlive)
            {
                // Nobody left: no winner; a distinct value that is neither camp.
                return (WinCombatCamp)(-1);
            }
            return null;
        }

        /// <summary>
        /// The result once a camp stands alone, or after the last turn (the camp with more
        /// fighters standing wins, then the one with the higher share of its hp left).
        /// </summary>
        private WinCombatResult GetResult()
        {
            WinCombatResult result = new WinCombatResult();
            result.timeStamp = WinUtils.nowTime;
            WinCombatCamp? wincamp = GetWinCamp();
            if (wincamp == null)
            {
                if (nowCombatTurn < mMaxTurn)
                {
                    return null;
                }
                result.wcResultType = WinCombatResult.WCResultType.turnover;
                List<WinPlayer> field = GetFieldPlayers();
                int partnerlive = field.FindAll((a) => a.camp == WinCombatCamp.Partner && !a.isDie).Count;
                int enemylive = field.FindAll((a) => a.camp == WinCombatCamp.Enemy && !a.isDie).Count;
                if (partnerlive != enemylive)
                {
                    result.wcResultExtraCode = WinCombatResult.WCResultExtraCode.livecount;
                    wincamp = partnerlive > enemylive ? WinCombatCamp.Partner : WinCombatCamp.Enemy;
                }
                else
                {
                    result.wcResultExtraCode = WinCombatResult.WCResultExtraCode.hprate;
                    long partnerhp = GetHpPerMille(field, WinCombatCamp.Partner);
                    long enemyhp = GetHpPerMille(field, WinCombatCamp.Enemy);
                    if (partnerhp != enemyhp)
                    {
                        wincamp = partnerhp > enemyhp ? WinCombatCamp.Partner : WinCombatCamp.Enemy;
                    }
                }
            }
            if (wincamp != null)
            {
                foreach (WinOwner wo in mListOwner)
                {
                    if (wo.camp == wincamp.Value)
                    {
                        result.winidlist.Add(wo.id);
                    }
                }
            }
            return result;
        }

        private static long GetHpPerMille(List<WinPlayer> _field, WinCombatCamp _camp)
        {
            long hp = 0;
            long maxhp = 0;
            foreach (WinPlayer wp in _field)
            {
                if (wp.camp == _camp)
                {
                    hp += wp.hp;
                    maxhp += wp.maxHp;
                }
            }
            return maxhp > 0 ? hp * WinFormula.AttributeRate / maxhp : 0;
        }
        #endregion
    }
}
