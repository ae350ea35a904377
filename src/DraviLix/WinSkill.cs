using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 战斗技能：the rules of one skill in battle. GetDamageList picks the targets, lets the skill
    /// type compute its damage records (OnDamageList) and applies them (HandleDamageList); each
    /// WinSkillType has its subclass, made by WinSkillGet.
    /// </summary>
    public abstract class WinSkill
    {
        public int skillID;
        public int skillGroupID;
        public TargetSideType targetSide;
        public TargetFindType targetFind;
        public int targetDistance;
        public AttackRangeType attackRange;
        public BuffRemoveType buffRemoveType;
        public int removeBuffCount;
        public int buffRemoveID;
        public float time;
        public float turnTime;
        public int level;
        public int targetRadomNum;
        public CombatSkillSelectType selectType;
        public int costmp;
        public int wuxing;
        /// <summary>
        /// The buffs the skill can put on its targets.
        /// </summary>
        public List<WinBuffData> buffList = new List<WinBuffData>();
        /// <summary>
        /// Attributes the skill adds to its user while it is used (for a passive skill: always).
        /// </summary>
        public WinAttributeSet winAttributeSet = new WinAttributeSet();

        public abstract WinSkillType winSkillType { get; }

        /// <summary>
        /// A magic skill (skill group 2): it is not dodged, does not crit and is not guarded.
        /// </summary>
        public bool isMagic
        {
            get { return skillGroupID == 2; }
        }

        /// <summary>
        /// The skill aims at dead fighters (a revive).
        /// </summary>
        public bool containDie
        {
            get
            {
                return selectType == CombatSkillSelectType.dead || selectType == CombatSkillSelectType.allDead
                    || selectType == CombatSkillSelectType.exceptMyDead;
            }
        }

        /// <summary>
        /// A guard (YuanHuBuff) may take the skill's hit for its target: physical attacks on the
        /// other camp.
        /// </summary>
        public bool canYuanHu
        {
            get { return targetSide == TargetSideType.Other && !isMagic; }
        }

        public int GetAttributeValue(WinAttributeType _type)
        {
            return winAttributeSet.GetAttributeValue(_type);
        }

        public WinBuffData GetWinBuffData(int _buffid)
        {
            return buffList.Find((a) =>
            {
                return a.buffID == _buffid;
            });
        }

        /// <summary>
        /// Whether the AI would find a target for this skill now.
        /// </summary>
        public bool TryAiTargets(WinCombat _combat, WinPlayer _player)
        {
            return _combat.GetTargetPlayerBySelectType(_player, this).Count > 0;
        }

        /// <summary>
        /// Uses the skill: one pass, plus one for each point of the user's attackcount. Each pass
        /// picks its targets (the player's choice while it is still valid), lets a guard take a
        /// single physical hit, computes and applies the damage, and tags the records with the
        /// 0-based pass. The passes stop when the user dies or no target is left.
        /// </summary>
        public virtual List<WinDamage> GetDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers,
            WinCombat.CooperativeData _cooperdata)
        {
            List<WinDamage> damageList = new List<WinDamage>();
            int count = _player.GetValue(WinAttributeType.attackcount, this) + 1;
            for (int i = 0; i < count; i++)
            {
                List<WinPlayer> targetPlayers = OnGetTargetPlayer(_player, _combat, _selectPlayers);
                if (_player.isDie || targetPlayers.Count == 0)
                {
                    break;
                }
                List<WinDamage> addlist = new List<WinDamage>();
                List<WinDamage> tempList = null;
                List<YuanHuBuff> yuanHuBuffList = targetPlayers[0].FindBuffList<YuanHuBuff>();
                if (canYuanHu && targetPlayers.Count == 1 && yuanHuBuffList.Count > 0 && yuanHuBuffList[0].CanYuanHu())
                {
                    yuanHuBuffList[0].SetYuanHu();
                    tempList = OnDamageList(_player, _combat, new List<WinPlayer>() { yuanHuBuffList[0].yuanHuer }, addlist);
                    foreach (WinDamage damage in tempList)
                    {
                        damage.SetType(damage.damageType, DamageTriggle.yuanhu);
                        damage.objectid = targetPlayers[0].id;
                    }
                }
                else
                {
                    tempList = OnDamageList(_player, _combat, targetPlayers, addlist);
                }
                List<WinDamage> tempDamageList = HandleDamageList(tempList, addlist, _player, _combat);
                foreach (WinDamage damage in tempDamageList)
                {
                    damage.damageCount = i;
                }
                damageList.AddRange(tempDamageList);
            }
            return damageList;
        }

        /// <summary>
        /// The damage records of one pass on the targets. The base: a formula hit on each living
        /// target (dodge, crit, skill buffs). Records for the user or extra effects go to
        /// _addlist.
        /// </summary>
        protected virtual List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            List<WinDamage> damageList = new List<WinDamage>();
            foreach (WinPlayer target in _targetlist)
            {
                WinDamage damage = WinFormula.GetDamage(_player, target, this, _combat.random, DamageTriggle.none);
                if (damage != null)
                {
                    if (damage.damageType != DamageType.shanbi)
                    {
                        OnRemoveBuff(target, damage, _combat);
                    }
                    damageList.Add(damage);
                }
            }
            return damageList;
        }

        /// <summary>
        /// The targets of one pass: the main target first, then those the attack range adds. The
        /// main target is the taunter when the user is taunted, else the first of the player's
        /// choice still valid, else the first of the valid targets in AI order.
        /// </summary>
        protected List<WinPlayer> OnGetTargetPlayer(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers)
        {
            List<WinPlayer> candidates = _combat.GetTargetPlayerBySelectType(_player, this);
            if (candidates.Count == 0)
            {
                return candidates;
            }
            WinPlayer main = null;
            if (targetSide == TargetSideType.Other)
            {
                foreach (ChaoFenBuff cf in _player.FindBuffList<ChaoFenBuff>())
                {
                    if (cf.attackTarget != null && candidates.Contains(cf.attackTarget))
                    {
                        main = cf.attackTarget;
                        break;
                    }
                }
            }
            if (main == null && _selectPlayers != null)
            {
                main = _selectPlayers.Find((a) =>
                {
                    return candidates.Contains(a);
                });
            }
            if (main == null)
            {
                main = candidates[0];
            }
            int radomnum = targetRadomNum + _player.GetValue(WinAttributeType.targetrandomnum, this);
            return _combat.GetRangePlayers(candidates, main, attackRange, radomnum);
        }

        /// <summary>
        /// Applies the records of a pass, the hits (_damagelist) first and then the extra records
        /// (_addlist), and returns them all with what they caused: a hit passes the target's
        /// buffs (absorb, reflect, waking), and a physical hit on an enemy that survives can be
        /// countered (DamageTriggle.fanji). Records for a side's battle-wide buffs
        /// (DamageTriggle.global) go to that side.
        /// </summary>
        protected List<WinDamage> HandleDamageList(List<WinDamage> _damagelist, List<WinDamage> _addlist, WinPlayer _player, WinCombat _combat)
        {
            List<WinDamage> result = new List<WinDamage>();
            if (_damagelist != null)
            {
                foreach (WinDamage wd in _damagelist)
                {
                    HandleDamage(wd, true, result, _player, _combat);
                }
            }
            if (_addlist != null)
            {
                foreach (WinDamage wd in _addlist)
                {
                    HandleDamage(wd, false, result, _player, _combat);
                }
            }
            return result;
        }

        private void HandleDamage(WinDamage _wd, bool _ishit, List<WinDamage> _result, WinPlayer _player, WinCombat _combat)
        {
            if (_result.Contains(_wd))
            {
                return;
            }
            _result.Add(_wd);
            if (_wd.damageTriggle == DamageTriggle.global)
            {
                WinGlobalParam param = _combat.GetGlobalParam(_wd.targetid);
                if (param != null)
                {
                    param.OnDamage(_player, this, _wd);
                }
                return;
            }
            WinPlayer target = _combat.FindPlayer(_wd.targetid);
            if (target == null)
            {
                return;
            }

            List<WinDamage> extra = new List<WinDamage>();
            bool ishit = _ishit && target != _player && _wd.damageType != DamageType.shanbi;
            if (ishit)
            {
                extra.AddRange(target.OnTransAttackDamageByBuff(_player, this, _wd));
                foreach (WinBuff wb in new List<WinBuff>(target.buffList))
                {
                    WinDamage bd = wb.OnBeAttackDamage(target, _combat, _player, this, _wd);
                    if (bd != null)
                    {
                        extra.Add(bd);
                    }
                }
            }
            target.OnDamage(_player, this, _wd);

            foreach (WinDamage ed in extra)
            {
                WinPlayer edtarget = _combat.FindPlayer(ed.targetid);
                if (edtarget != null)
                {
                    edtarget.OnDamage(target, null, ed);
                    _result.Add(ed);
                }
            }

            if (ishit && _wd.damageTriggle == DamageTriggle.none && !isMagic && target.camp != _player.camp
                && (_wd.damageType == DamageType.gongji || _wd.damageType == DamageType.baoji)
                && !target.isDie && !_player.isDie
                && !target.IsShihua() && !target.IsHunShui() && !target.IsSwoon()
                && target.defineSkill != null && WinFormula.JudgeFanJi(target, _combat.random))
            {
                WinDamage counter = WinFormula.GetDamage(target, _player, target.defineSkill, _combat.random, DamageTriggle.fanji);
                if (counter != null)
                {
                    // objectid names the fighter that counters.
                    counter.objectid = target.id;
                    _player.OnDamage(target, target.defineSkill, counter);
                    _result.Add(counter);
                }
            }
        }

        /// <summary>
        /// Marks the target's buffs the skill takes off in the record: the buff buffRemoveID, and
        /// up to removeBuffCount (all when 0) of the kind buffRemoveType. They are removed when the
        /// record is applied.
        /// </summary>
        protected void OnRemoveBuff(WinPlayer _target, WinDamage _damage, WinCombat _combat)
        {
            if (buffRemoveID > 0 && _target.FindBuff(buffRemoveID) != null && !_damage.removeBuffList.Contains(buffRemoveID))
            {
                _damage.removeBuffList.Add(buffRemoveID);
            }
            if (buffRemoveType != BuffRemoveType.none)
            {
                int count = 0;
                foreach (WinBuff wb in _target.FinfBuffList(buffRemoveType))
                {
                    if (removeBuffCount > 0 && count >= removeBuffCount)
                    {
                        break;
                    }
                    if (!_damage.removeBuffList.Contains(wb.buffID))
                    {
                        _damage.removeBuffList.Add(wb.buffID);
                        count++;
                    }
                }
            }
        }
    }
}
