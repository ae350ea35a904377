using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// 战斗单位：one fighter of a team (the team's player, a partner or a mob). It holds the
    /// fighter's battle state (hp, mp, position, defence, death), its skills and AI, and as a
    /// WinBuffCtrl its attributes and buffs.
    /// </summary>
    public class WinPlayer : WinBuffCtrl
    {
        public long id;
        public WinPbPlayerType playertype;
        public int configid;
        /// <summary>
        /// Grid row (0 = front) and column of the fighter's slot in its camp.
        /// </summary>
        public int row;
        public int col;
        public int hp;
        public int mp;
        public bool isDefense;
        public WinDieType dieType;
        public int career;
        public int race;
        public int level;
        /// <summary>
        /// 是否召唤过：a partner that has been summoned into this battle cannot be summoned again.
        /// </summary>
        public bool hasSummon;
        /// <summary>
        /// Set while the fighter helps another's attack; such a hit can neither be dodged nor crit.
        /// </summary>
        public bool isCooperative;
        /// <summary>
        /// Whether the partner counts for the team's settlement (dead count and hp rate).
        /// </summary>
        public bool hasStar;
        /// <summary>
        /// Random sort key, renewed by ReSetRadom, that breaks ties between equal targets.
        /// </summary>
        public int reSetRadomValue;

        /// <summary>
        /// 主动技能：the first one is the base normal attack.
        /// </summary>
        public List<WinSkill> normallSkills = new List<WinSkill>();
        /// <summary>
        /// 被动技能：their attributes count as the fighter's own.
        /// </summary>
        public List<WinSkill> passiveSkills = new List<WinSkill>();

        protected WinOwner mOwner;
        protected WinAITree mAITree = new WinAITree();
        private int mWuxing;
        private int mInitHp;
        private int mInitMp;

        public WinPlayer(WinOwner _owner, WinCombat _combat)
        {
            mOwner = _owner;
            mWinCombat = _combat;
        }

        #region 基础信息
        public WinOwner owner
        {
            get { return mOwner; }
        }

        /// <summary>
        /// The id of the team (owner), not of the team's player.
        /// </summary>
        public long ownerid
        {
            get { return mOwner != null ? mOwner.id : 0; }
        }

        public WinCombatCamp camp
        {
            get { return mOwner != null ? mOwner.camp : WinCombatCamp.Partner; }
        }

        public WinPlayer ownerPlayer
        {
            get { return mOwner != null ? mOwner.ownerPlayer : null; }
        }

        /// <summary>
        /// The team's current combat partner; it is the team's, so it reads the same from every
        /// fighter of the team.
        /// </summary>
        public WinPlayer combatPartner
        {
            get { return mOwner != null ? mOwner.combatPartner : null; }
            set
            {
                if (mOwner != null)
                {
                    mOwner.combatPartner = value;
                }
            }
        }

        /// <summary>
        /// The team's own player.
        /// </summary>
        public bool isMaster
        {
            get { return mOwner != null && mOwner.ownerPlayer == this; }
        }

        /// <summary>
        /// A combat partner fighting beside its team's player.
        /// </summary>
        public bool haveMaster
        {
            get { return mOwner != null && mOwner.ownerPlayer != null && !isMaster && mOwner.combatPartner == this; }
        }

        /// <summary>
        /// A wild pet: a partner fighting for a team of mobs, which can be caught.
        /// </summary>
        public bool canGrab
        {
            get
            {
                WinPlayer master = ownerPlayer;
                return playertype == WinPbPlayerType.partner && master != null && master != this
                    && master.playertype == WinPbPlayerType.mob;
            }
        }

        /// <summary>
        /// A partner that is only knocked down: it stays on the field and can be revived. Mobs,
        /// and fighters knocked flying, leave the field when they die.
        /// </summary>
        public bool isDieCanRecover
        {
            get { return playertype == WinPbPlayerType.partner && dieType != WinDieType.fly; }
        }

        public int wuxing
        {
            get { return mWuxing; }
            set { mWuxing = value; }
        }

        /// <summary>
        /// Slot index in the camp: row * WinCombat.CombatCol + col.
        /// </summary>
        public int combatPos
        {
            get { return row * WinCombat.CombatCol + col; }
            set
            {
                row = value / WinCombat.CombatCol;
                col = value % WinCombat.CombatCol;
            }
        }

        /// <summary>
        /// Hp at the start of the battle; setting it also sets the current hp.
        /// </summary>
        public int inithp
        {
            get { return mInitHp; }
            set
            {
                mInitHp = value;
                hp = value;
            }
        }

        /// <summary>
        /// Mp at the start of the battle; setting it also sets the current mp.
        /// </summary>
        public int initmp
        {
            get { return mInitMp; }
            set
            {
                mInitMp = value;
                mp = value;
            }
        }
        #endregion

        #region 属性
        public bool isDie
        {
            get { return hp <= 0; }
        }

        public int maxHp
        {
            get { return GetValue(WinAttributeType.maxhp); }
        }

        public int maxMp
        {
            get { return GetValue(WinAttributeType.maxmp); }
        }

        /// <summary>
        /// Hp in percent of max hp (0 to 100).
        /// </summary>
        public float hpRate
        {
            get
            {
                int max = maxHp;
                return max > 0 ? hp * 100f / max : 0f;
            }
        }

        /// <summary>
        /// Mp in percent of max mp (0 to 100).
        /// </summary>
        public float mpRate
        {
            get
            {
                int max = maxMp;
                return max > 0 ? mp * 100f / max : 0f;
            }
        }

        public int speed
        {
            get { return GetValue(WinAttributeType.speed); }
        }

        public int atk
        {
            get { return GetValue(WinAttributeType.atk); }
        }

        public int def
        {
            get { return GetValue(WinAttributeType.def); }
        }

        public int mdef
        {
            get { return GetValue(WinAttributeType.mdef); }
        }

        /// <summary>
        /// 石化：petrified, by the state attribute or a ShiHuaBuff.
        /// </summary>
        public bool IsShihua()
        {
            return GetValue(WinAttributeType.shihua) > 0 || FindBuffList<ShiHuaBuff>().Count > 0;
        }

        /// <summary>
        /// 昏睡：asleep under a HunShuiBuff (a hit wakes it).
        /// </summary>
        public bool IsHunShui()
        {
            return FindBuffList<HunShuiBuff>().Count > 0;
        }

        /// <summary>
        /// 昏迷：stunned by the swoon state attribute.
        /// </summary>
        public bool IsSwoon()
        {
            return GetValue(WinAttributeType.swoon) > 0;
        }

        /// <summary>
        /// 沉默：silenced, only the base normal attack can be used.
        /// </summary>
        public bool IsChenmo()
        {
            return GetValue(WinAttributeType.chenmo) > 0;
        }
        #endregion

        #region 技能
        /// <summary>
        /// The default skill: the base normal attack.
        /// </summary>
        public WinSkill defineSkill
        {
            get { return normallSkills.Count > 0 ? normallSkills[0] : null; }
        }

        /// <summary>
        /// An active skill by config id, or null.
        /// </summary>
        public WinSkill FindSkill(int _skillid)
        {
            return normallSkills.Find((a) =>
            {
                return a != null && a.skillID == _skillid;
            });
        }

        /// <summary>
        /// A random active skill; with _exceptNormal the base normal attack is left out. Null when
        /// there is none to pick.
        /// </summary>
        public WinSkill GetRadomSkill(bool _exceptNormal)
        {
            List<WinSkill> list = normallSkills.FindAll((a) =>
            {
                return a != null && (!_exceptNormal || a != defineSkill);
            });
            if (list.Count == 0)
            {
                return null;
            }
            return list[mWinCombat.random.Next(list.Count)];
        }

        /// <summary>
        /// The active skills other than the base normal attack, highest level first.
        /// </summary>
        public List<WinSkill> GetSkillByLevel()
        {
            List<WinSkill> list = normallSkills.FindAll((a) =>
            {
                return a != null && a != defineSkill;
            });
            list.Sort((a, b) => b.level.CompareTo(a.level));
            return list;
        }

        public void ReSetRadom()
        {
            reSetRadomValue = mWinCombat.random.Next();
        }
        #endregion

        #region AI
        public void AddAi(WinAI _ai)
        {
            mAITree.AddAI(_ai);
        }

        internal bool hasAI
        {
            get { return mAITree.roots.Count > 0; }
        }

        internal void InitAI()
        {
            mAITree.Init();
        }

        /// <summary>
        /// Lets the AI give this turn's command (through WinCombat.OnCommand).
        /// </summary>
        internal void StartAI()
        {
            mAITree.StartAI(mWinCombat, this, WinAIParam.defineParam);
        }

        /// <summary>
        /// Every AI node may filter and sort the targets of a skill, roots first, depth first.
        /// </summary>
        internal void OnAiGetTargets(List<WinPlayer> _targets, WinSkill _sk)
        {
            foreach (WinAI ai in mAITree.roots)
            {
                OnAiGetTargets(ai, _targets, _sk);
            }
        }

        private void OnAiGetTargets(WinAI _ai, List<WinPlayer> _targets, WinSkill _sk)
        {
            _ai.OnGetTargets(_targets, mWinCombat, this, _sk);
            foreach (WinAI child in _ai.childs)
            {
                OnAiGetTargets(child, _targets, _sk);
            }
        }
        #endregion

        #region 伤害
        /// <summary>
        /// Applies a damage record to this fighter and completes it with what really happened:
        /// subhp and submp get the hp and mp taken (negative when restored, never past 0 or the
        /// maximum; a heal does not revive unless the record is a revive), buffs are removed and
        /// added (a buff refused because its series is held is dropped from the record, one it
        /// displaces is added to removeBuffList), and dieType records a death or a revival. A
        /// dead fighter loses all its buffs.
        /// </summary>
        internal void OnDamage(WinBuffCtrl _maker, WinSkill _skill, WinDamage _wd)
        {
            bool wasdie = isDie;
            int oldhp = hp;
            if (_wd.damageType != DamageType.shanbi && _wd.value != 0)
            {
                int sub = _wd.value;
                if (sub > 0)
                {
                    sub = Math.Min(sub, hp);
                }
                else if (wasdie && _wd.damageType != DamageType.fuhuo)
                {
                    sub = 0;
                }
                else
                {
                    sub = Math.Max(sub, hp - maxHp);
                }
                hp -= sub;
                _wd.subhp = sub;
            }
            if (_wd.submp != 0)
            {
                int submp = _wd.submp > 0 ? Math.Min(_wd.submp, mp) : Math.Max(_wd.submp, mp - maxMp);
                mp -= submp;
                _wd.submp = submp;
            }

            foreach (int buffid in _wd.removeBuffList)
            {
                RemoveBuff(FindBuff(buffid));
            }
            List<WinDamage.BuffDamageNode> refused = new List<WinDamage.BuffDamageNode>();
            List<WinBuff> displaced = new List<WinBuff>();
            foreach (WinDamage.BuffDamageNode node in _wd.addBuffList)
            {
                WinBuff newbuff = node.winbuff;
                if (newbuff == null && _skill != null)
                {
                    WinBuffData wdata = _skill.GetWinBuffData(node.buffid);
                    if (wdata != null)
                    {
                        newbuff = WinBuffGet.Get(wdata, _maker, this, _wd);
                    }
                }
                if (newbuff == null || isDie)
                {
                    continue;
                }
                WinBuffAddResult result = AddBuff(newbuff);
                if (result.addBuff == null)
                {
                    refused.Add(node);
                }
                if (result.removeBuff != null)
                {
                    displaced.Add(result.removeBuff);
                }
            }
            foreach (WinDamage.BuffDamageNode node in refused)
            {
                _wd.addBuffList.Remove(node);
            }
            foreach (WinBuff wb in displaced)
            {
                _wd.removeBuffList.Add(wb.buffID);
            }

            if (!wasdie && isDie)
            {
                _wd.dieType = _wd.value >= oldhp * WinFormula.dieFlyMultiple ? WinDieType.fly : WinDieType.normal;
                dieType = _wd.dieType;
                isDefense = false;
                RemoveAllBuff();
            }
            else if (wasdie && !isDie)
            {
                _wd.dieType = WinDieType.none;
                dieType = WinDieType.none;
            }
        }

        public override long buffCtrlID
        {
            get { return id; }
        }

        protected override DamageTriggle damageTriggle
        {
            get { return DamageTriggle.none; }
        }

        /// <summary>
        /// Damage and expiry records of this fighter's own buffs.
        /// </summary>
        public override void OnBuffDamage(List<WinDamage> _list)
        {
            foreach (WinDamage wd in _list)
            {
                OnDamage(this, null, wd);
            }
        }

        /// <summary>
        /// The fighter's own attributes, plus those of the skill in use, of its passive skills and
        /// of the battle-wide buffs of its camp and of both camps.
        /// </summary>
        protected override int GetAttributeValue(WinAttributeType _type, WinSkill _sk = null)
        {
            int value = winAttributeSet.GetAttributeValue(_type);
            if (_sk != null)
            {
                value += _sk.GetAttributeValue(_type);
            }
            foreach (WinSkill ps in passiveSkills)
            {
                if (ps != null)
                {
                    value += ps.GetAttributeValue(_type);
                }
            }
            if (mWinCombat != null)
            {
                WinGlobalParam campparam = mWinCombat.GetGlobalParam((long)camp);
                if (campparam != null)
                {
                    value += campparam.winAttributeSet.GetAttributeValue(_type);
                }
                WinGlobalParam allparam = mWinCombat.GetGlobalParam((long)GlobalType.All);
                if (allparam != null)
                {
                    value += allparam.winAttributeSet.GetAttributeValue(_type);
                }
            }
            return value;
        }
        #endregion

        #region 消息
        public WinPbPlayer GetWinPbPlayer()
        {
            WinPbPlayer pb = new WinPbPlayer();
            pb.playerid = id;
            pb.ownerid = ownerid;
            pb.name = string.Empty;
            pb.type = playertype;
            pb.configid = configid;
            pb.pos = combatPos;
            pb.hp = hp;
            pb.maxhp = maxHp;
            pb.mp = mp;
            pb.maxmp = maxMp;
            pb.isDefense = isDefense;
            pb.dietype = dieType;
            pb.career = career;
            foreach (WinSkill sk in normallSkills)
            {
                if (sk != null)
                {
                    pb.skilllist.Add(new WinPbSkill() { configid = sk.skillID, level = sk.level, costmp = sk.costmp });
                }
            }
            foreach (WinSkill sk in passiveSkills)
            {
                if (sk != null)
                {
                    pb.skilllist.Add(new WinPbSkill() { configid = sk.skillID, level = sk.level, costmp = sk.costmp });
                }
            }
            foreach (WinBuff wb in buffList)
            {
                pb.bufflist.Add(wb.GetWinPbBuff());
            }
            return pb;
        }

        /// <summary>
        /// As GetWinPbPlayer, with the position, hp, mp, defence, death and buffs taken from the
        /// snapshot when there is one.
        /// </summary>
        public WinPbPlayer GetWinPbPlayer(WinPbSyncPlayer _sync)
        {
            WinPbPlayer pb = GetWinPbPlayer();
            if (_sync != null)
            {
                pb.pos = _sync.pos;
                pb.hp = _sync.hp;
                pb.mp = _sync.mp;
                pb.isDefense = _sync.isDefense;
                pb.dietype = _sync.dietype;
                pb.bufflist = _sync.bufflist;
            }
            return pb;
        }

        public WinPbPartner GetWinPbPartner()
        {
            WinPbPartner pb = new WinPbPartner();
            pb.playerid = id;
            pb.hassummon = hasSummon;
            pb.hp = hp;
            return pb;
        }
        #endregion
    }
}
