/*
 * Turns a skill cast into lists of WinDamage entries, one WinSkill subclass per skill type. Most
 * classes override OnDamageList, which gets the caster, the combat, the resolved targets and an
 * _addlist for side entries. The returned list holds the main per-target entries, and _addlist
 * collects buff carriers and self-effects. LuanSheSkill and ZuiJiSkill override GetDamageList
 * instead: on each pass they pick targets, call OnDamageList and HandleDamageList, and stamp the
 * results with the pass index. Heal and MP-restore skills skip dead targets and store negated
 * attribute or formula values in value or submp.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    // 全局BUFF技能
    public class GlobalMySkill : WinSkill
    {
        /// <summary>
        /// Each subclass reports its type tag through this override, and the rest of the combat
        /// code can branch on it; ZhaShaSkill reports WinSkillType.ZhanShaSkill.
        /// </summary>
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.GlobalMySkill; }
        }

        /// <summary>
        /// Every target gets a plain entry in _addlist, and the returned list always stays empty.
        /// The buff carrier is keyed 0 when the caster is in the Partner camp and 1 otherwise.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                // These per-target entries carry no value, buffs or submp of their own; they only
                // record which targets the cast touched.
                var damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                _addlist.Add(damage);
            }

            WinDamage globalDamage = null;
            if (_player.camp == WinCombatCamp.Partner)
            {
                globalDamage = new WinDamage(0, DamageType.attackbuff, DamageTriggle.global);
            }
            else
            {
                globalDamage = new WinDamage(1, DamageType.attackbuff, DamageTriggle.global);
            }
            // Every configured buff is copied into the carrier whatever its triggerRate, unlike
            // MySelfBuffSkill and NoDamageSkill, which keep only buffs with triggerRate 0.
            foreach (var buff in buffList)
            {
                globalDamage.AddBuff(buff.buffID, buff.round, buff.addValue);
            }
            _addlist.Add(globalDamage);
            return DamageList;
        }
    }

    /// <summary>
    /// Same as GlobalMySkill with the side ids swapped: 1 for a Partner-camp caster, 0 otherwise.
    /// </summary>
    public class GlobalOtherSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.GlobalOtherSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                var damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                _addlist.Add(damage);
            }

            WinDamage globalDamage = null;
            if (_player.camp == WinCombatCamp.Partner)
            {
                globalDamage = new WinDamage(1, DamageType.attackbuff, DamageTriggle.global);
            }
            else
            {
                globalDamage = new WinDamage(0, DamageType.attackbuff, DamageTriggle.global);
            }
            foreach (var buff in buffList)
            {
                globalDamage.AddBuff(buff.buffID, buff.round, buff.addValue);
            }
            // The global carrier is appended after all the per-target entries, so it is always the
            // last element this method adds to _addlist.
            _addlist.Add(globalDamage);
            return DamageList;
        }
    }

    // Hp增加
    public class HpAddSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.HpAddSkill; }
        }

        /// <summary>
        /// Gives one entry per living target whose value is the negated gudingshanghai attribute of
        /// this skill, so an attribute of 500 yields value -500 for each target.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                // Dead targets get no entry, so a target list where every target is dead returns
                // an empty list.
                if (target.isDie)
                {
                    continue;
                }
                var damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                damage.value = -GetAttributeValue(WinAttributeType.gudingshanghai);
                if (damage != null)
                {
                    damageList.Add(damage);
                }
            }

            return damageList;
        }
    }

    // Hp/Mp增加
    public class HpMpAddSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.HpMpAddSkill; }
        }

        /// <summary>
        /// Each living target gets two separate entries, HP first and then MP. Three living targets
        /// therefore yield six entries. The first has value set to minus gudingshanghai, and the
        /// second has only submp set, to minus exgudingshanghai.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                damage.value = -GetAttributeValue(WinAttributeType.gudingshanghai);
                damageList.Add(damage);

                var mpdamage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                mpdamage.submp = -GetAttributeValue(WinAttributeType.exgudingshanghai);
                damageList.Add(mpdamage);
            }

            return damageList;
        }
    }

    // Hp;Mp百分比
    public class HpMpRateSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.HpMpRateSkill; }
        }

        /// <summary>
        /// For each living target, the HP entry from WinFormula.GetTreatmentByRate and then the MP
        /// entry from WinFormula.GetMpByRate are added, each dropped if the formula returns null. A
        /// target can yield zero, one or two entries.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var damage = WinFormula.GetTreatmentByRate(_player, target, this, _combat.random);
                if (damage != null)
                {
                    damageList.Add(damage);
                }
                var mpdamage = WinFormula.GetMpByRate(_player, target, this, _combat.random);
                if (mpdamage != null)
                {
                    damageList.Add(mpdamage);
                }
            }

            return damageList;
        }
    }

    /// <summary>
    /// Heal-only counterpart of HpMpRateSkill. It calls just GetTreatmentByRate for each living
    /// target and drops null results.
    /// </summary>
    public class HpRateSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.HpRateSkill; }
        }

        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var damage = WinFormula.GetTreatmentByRate(_player, target, this, _combat.random);
                if (damage != null)
                {
                    DamageList.Add(damage);
                }
            }

            return DamageList;
        }
    }

    /// <summary>
    /// Multi-hit skill: it reselects targets on each pass and scales every hit down by how many
    /// times that target has already been hit in the current cast.
    /// </summary>
    public class LuanSheSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.LuanSheSkill; }
        }

        /// <summary>
        /// Hit count per target id for the current cast. GetDamageList clears it at the start, so
        /// counts never carry over from one cast to the next even though the field lives on the
        /// skill instance.
        /// </summary>
        private Dictionary<long, int> mDicCount = new Dictionary<long, int>();

        /// <summary>
        /// Returns 0 for a target id not yet hit in this cast.
        /// </summary>
        public int GetAttactCount(long _id)
        {
            int count = 0;
            if (mDicCount.TryGetValue(_id, out count))
            {
                return count;
            }

            return count;
        }

        /// <summary>
        /// Scaling factor for the nth hit on the same target: 1000 for the first hit, then 450, 300
        /// and 150, and 50 for the fifth hit onward. The caller divides the scaled value by
        /// WinFormula.AttributeRate. A count of 0 or below also falls to the default of 50.
        /// </summary>
        public long GetDamageParam(int _count)
        {
            switch (_count)
            {
                case 1:
                    return 1000;
                case 2:
                    return 450;
                case 3:
                    return 300;
                case 4:
                    return 150;
                default:
                    return 50;
            }
        }

        public override List<WinDamage> GetDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers,
            WinCombat.CooperativeData _cooperdata)
        {
            mDicCount.Clear();
            var damageList = new List<WinDamage>();

            // Pass count is the attackcount attribute plus one, so an attribute of 0 gives one
            // pass and an attribute of 2 gives three.
            int count = _player.GetValue(WinAttributeType.attackcount, this) + 1; 
            for (int i = 0; i < count; i++)
            {
                List<WinDamage> tempList = null;
                var addlist = new List<WinDamage>();
                var targetPlayers = OnGetTargetPlayer(_player, _combat, _selectPlayers);
                // Only the first pass uses the caller's selection. Later passes call
                // OnGetTargetPlayer with null.
                _selectPlayers = null;
                // The loop stops at the first pass that gets no targets, so fewer than count
                // passes may run.
                if (targetPlayers == null || targetPlayers.Count == 0)
                {
                    break;
                }

                tempList = OnDamageList(_player, _combat, targetPlayers, addlist);
                if (tempList != null)
                {
                    foreach (var damage in tempList)
                    {
                        // Example: a target on its second hit gets tempcount 2, so its value is
                        // multiplied by 450, divided by AttributeRate and truncated to int. Each
                        // entry counts separately, so two entries for one target in the same pass
                        // count as two hits.
                        int tempcount = GetAttactCount(damage.targetid) + 1;
                        var tempdamager = (damage.value * GetDamageParam(tempcount)) / WinFormula.AttributeRate;
                        // The floor of 1 keeps every scaled main entry at a value of at least 1,
                        // however small the factor makes it. The side entries in addlist are not
                        // scaled.
                        damage.value = Math.Max(1, (int)tempdamager);

                        mDicCount[damage.targetid] = tempcount;
                    }
                }

                var tempDamageList = HandleDamageList(tempList, addlist, _player, _combat);
                foreach (var damage in tempDamageList)
                {
                    // damageCount is the zero-based pass index, so entries from the first pass get
                    // 0.
                    damage.damageCount = i;
                }
                damageList.AddRange(tempDamageList);
            }

            return damageList;
        }
    }

    // MP增加
    public class MpAddSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.MpAddSkill; }
        }

        /// <summary>
        /// Gives one entry per living target with only submp set, to the negated exgudingshanghai
        /// attribute; value is left as constructed.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var mpdamage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                mpdamage.submp = -GetAttributeValue(WinAttributeType.exgudingshanghai);

                if (mpdamage != null)
                {
                    damageList.Add(mpdamage);
                }
            }

            return damageList;
        }
    }

    // MP百分比
    public class MpRateSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.MpRateSkill; }
        }

        /// <summary>
        /// MP-only counterpart of HpMpRateSkill. It uses WinFormula.GetMpByRate for each living
        /// target and drops null results.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var mpdamage = WinFormula.GetMpByRate(_player, target, this, _combat.random);
                if (mpdamage != null)
                {
                    damageList.Add(mpdamage);
                }
            }

            return damageList;
        }
    }

    public class MySelfBuffSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.MySelfBuffSkill; }
        }

        /// <summary>
        /// Keeps the base result unchanged and adds a caster-targeted carrier with the buffs whose
        /// triggerRate is 0. The carrier goes into _addlist only if it holds at least one buff, so
        /// no empty self entry is queued.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            var damage = new WinDamage(_player.id, DamageType.attackbuff, DamageTriggle.none);
            foreach (var buff in buffList)
            {
                if (buff.triggerRate == 0)
                {
                    damage.AddBuff(buff.buffID, buff.round, buff.addValue);
                }
            }
            if (damage.addBuffList.Count > 0)
            {
                _addlist.Add(damage);
            }

            return DamageList;
        }
    }

    /// <summary>
    /// Adds only its type tag; all target selection and damage calculation come from WinSkill.
    /// </summary>
    public class NewBieSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.NewBieSkill; }
        }
    }

    public class NoDamageSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.NoDamageSkill; }
        }

        /// <summary>
        /// Dead targets are not skipped here. Each target's empty entry is passed through
        /// WinFormula.TriggleBuffBySkill and then OnRemoveBuff before being queued in _addlist. The
        /// returned list stays empty, so the cast yields no main hits.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                var damage = new WinDamage(target.id, DamageType.gongji, DamageTriggle.none);
                WinFormula.TriggleBuffBySkill(damage, target, this, _combat.random);
                OnRemoveBuff(target, damage, _combat);
                _addlist.Add(damage);
            }

            // Same self-carrier rule as MySelfBuffSkill: only triggerRate 0 buffs, and the carrier
            // is queued only when non-empty.
            WinDamage skilldamage = new WinDamage(_player.id, DamageType.attackbuff, DamageTriggle.none);
            foreach (var buff in buffList)
            {
                if (buff.triggerRate == 0)
                {
                    skilldamage.AddBuff(buff.buffID, buff.round, buff.addValue);
                }
            }
            if (skilldamage.addBuffList.Count > 0)
            {
                _addlist.Add(skilldamage);
            }
            return damageList;
        }
    }

    /// <summary>
    /// Adds only its type tag; all behaviour is inherited from WinSkill.
    /// </summary>
    public class NormalSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.Normal; }
        }
    }

    // 消耗MP
    public class SubMpSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.SubMpSkill; }
        }

        /// <summary>
        /// Rewrites the base hits as MP drain. Entries of type shanbi stay untouched. For every
        /// other entry whose target is found, value is set to 0 and submp becomes target.mp times
        /// the target's own mpratadamage attribute divided by AttributeRate. Entries whose target
        /// FindPlayer does not return are left as the base produced them.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            foreach (var damage in DamageList)
            {
                if (damage.damageType != DamageType.shanbi)
                {
                    var target = _combat.FindPlayer(damage.targetid);
                    if (target != null)
                    {
                        damage.value = 0;
                        var rate = target.GetValue(WinAttributeType.mpratadamage, this);
                        damage.submp = (target.mp * rate) / WinFormula.AttributeRate;
                        // Integer division can truncate a small drain to 0. A target with 0 mp
                        // also gives 0. In either case the drain is raised to 1, so a non-dodged
                        // hit always drains something.
                        if (damage.submp <= 0)
                        {
                            damage.submp = 1;
                        }
                    }
                }
            }

            return DamageList;
        }
    }

    // 吸生
    public class XiShengSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.XiShengSkill; }
        }

        /// <summary>
        /// Passes the base result straight through, so casting behaves exactly as WinSkill's
        /// default OnDamageList.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var DamageList = base.OnDamageList(_player, _combat, _targetlist, _addlist);
            return DamageList;
        }
    }

    // 吸血
    public class XiXueSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.XiXueSkill; }
        }

        /// <summary>
        /// Dead targets are not filtered here. The values of all non-null hits are summed, and a
        /// single xixue entry on the caster gets the negated sum times the caster's xixue attribute
        /// divided by AttributeRate.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            int allDamage = 0;

            foreach (var target in _targetlist)
            {
                var damage = WinFormula.GetDamage(_player, target, this, _combat.random, DamageTriggle.none);
                if (damage != null)
                {
                    allDamage += damage.value;
                    damageList.Add(damage);
                }
            }

            var selfDamage = new WinDamage(_player.id, DamageType.xixue, DamageTriggle.none);
            var tempvalue = _player.GetValue(WinAttributeType.xixue, this);
            // The sum is negated before multiplying, and C# integer division truncates toward
            // zero. The self entry is added even when allDamage is 0, in which case its value is
            // 0.
            selfDamage.value = (int)((-allDamage * tempvalue) / WinFormula.AttributeRate);
            _addlist.Add(selfDamage);
            return damageList;
        }
    }

    // 斩杀
    public class ZhaShaSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.ZhanShaSkill; }
        }

        /// <summary>
        /// A hit is treated as lethal when the target's current hp minus the hit's value is at or
        /// below zero.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                var damage = WinFormula.GetDamage(_player, target, this, _combat.random, DamageTriggle.none);
                if (damage != null)
                {
                    damageList.Add(damage);
                    if(target.hp - damage.value <= 0)
                    {
                        // One carrier is queued per lethal hit, so killing two targets in a cast
                        // queues two self carriers. Unlike MySelfBuffSkill, the carrier is queued
                        // even if no buff qualifies.
                        var skilldamage = new WinDamage(_player.id, DamageType.attackbuff, DamageTriggle.none);
                        foreach (var buff in buffList)
                        {
                            if (buff.triggerRate <= 0)
                            {
                                // Buffs with triggerRate 0 or below are built through
                                // WinBuffGet.Get. The caster is passed in both player slots, along
                                // with the lethal damage entry.
                                var winbuff = WinBuffGet.Get(buff, _player, _player, damage);
                                skilldamage.AddBuff(winbuff);
                            }
                        }
                        _addlist.Add(skilldamage);
                    }
                }
            }

            return damageList;
        }
    }

    // 治疗
    public class ZhiLiaoSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.ZhiLiaoSkill; }
        }

        /// <summary>
        /// For each living target, the entry comes from WinFormula.GetTreatment, and null results
        /// are dropped.
        /// </summary>
        protected override List<WinDamage> OnDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _targetlist,
            List<WinDamage> _addlist)
        {
            var damageList = new List<WinDamage>();
            foreach (var target in _targetlist)
            {
                if (target.isDie)
                {
                    continue;
                }
                var damage = WinFormula.GetTreatment(_player, target, this, _combat.random);
                if (damage != null)
                {
                    damageList.Add(damage);
                }
            }
            return damageList;
        }
    }

    // 罪己
    public class ZuiJiSkill : WinSkill
    {
        public override WinSkillType winSkillType
        {
            get { return WinSkillType.ZuiJiSkill; }
        }

        /// <summary>
        /// Multi-pass skill that keeps hitting the same targets while any of them is alive and
        /// reselects only when all of them are dead. It stops before any pass in which the caster
        /// is dead or no targets are found.
        /// </summary>
        public override List<WinDamage> GetDamageList(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers,
            WinCombat.CooperativeData _cooperdata)
        {
            var damageList = new List<WinDamage>();
            var targetPlayers = new List<WinPlayer>();
            int count = _player.GetValue(WinAttributeType.attackcount, this) + 1; 

            for (int i = 0; i < count; i++)
            {
                List<WinDamage> tempList = null;
                var addlist = new List<WinDamage>();
                // The flag stays true when the list is empty, as on the first pass, or when every
                // current target is dead. Only then is OnGetTargetPlayer called, and the caller's
                // selection is used only the first time.
                bool IsMainTarget = true; 
                foreach (var target in targetPlayers)
                {
                    if (!target.isDie)
                    {
                        IsMainTarget = false;
                        break;
                    }
                }
                if (IsMainTarget)
                {
                    targetPlayers = OnGetTargetPlayer(_player, _combat, _selectPlayers);
                    _selectPlayers = null;
                }

                if (_player.isDie || targetPlayers == null || targetPlayers.Count == 0)
                {
                    break;
                }

                // Only the first target's YuanHuBuff list is checked, and only its first buff's
                // CanYuanHu decides the outcome.
                var yuanHuBuffList = targetPlayers[0].FindBuffList<YuanHuBuff>();
                bool HaveYuanHu = canYuanHu && yuanHuBuffList.Count > 0;
                if (HaveYuanHu && yuanHuBuffList[0].CanYuanHu())
                {
                    // When protection applies, the whole pass hits just the buff's yuanHuer
                    // instead of every current target.
                    tempList = OnDamageList(_player, _combat, new List<WinPlayer>() { yuanHuBuffList[0].yuanHuer }, addlist);
                    foreach (var damage in tempList)
                    {
                        // Redirected entries are retagged with DamageTriggle.yuanhu and keep their
                        // damage type. objectid records the first target's id.
                        damage.SetType(damage.damageType, DamageTriggle.yuanhu);
                        damage.objectid = targetPlayers[0].id;
                    }
                }
                else
                {
                    tempList = OnDamageList(_player, _combat, targetPlayers, addlist);
                }
                var tempDamageList = HandleDamageList(tempList, addlist, _player, _combat);
                foreach (var damage in tempDamageList)
                {
                    // damageCount is the zero-based pass index, as in LuanSheSkill.
                    damage.damageCount = i;
                }
                damageList.AddRange(tempDamageList);
            }

            return damageList;
        }
    }
}
