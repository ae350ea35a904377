/*
 * Buff holders keep a list of active buffs sorted by buff ID, and allow one buff per series. They
 * tick those buffs for a given trigger type, turning the effects into damage records, and work out
 * attribute values that can be scaled by a paired rate attribute. WinDamage is one damage record:
 * it encodes type and trigger in one int and converts to and from a semicolon-separated message
 * string. WinGlobalParam is a combat-wide holder that applies the buff adds and removals carried
 * by damage records. WinOwner is one side of a combat: its players, partners, equipment ids and
 * spent items, plus the snapshots built from them. WinItem is a usable item that defers to its
 * skill.
 */
using System;
using System.Collections.Generic;

namespace DraviLix
{
    /// <summary>
    /// Buff拥有者基类
    /// </summary>
    public abstract class WinBuffCtrl
    {
        /// <summary>
        /// Combat context. Both subclasses set it in their constructors. It is handed to every buff
        /// in OnTransAttackDamageByBuff, and WinOwner uses it for item lookups.
        /// </summary>
        protected WinCombat mWinCombat;

        protected WinBuffCtrl()
        {
        }

        /// <summary>
        /// Used as the target id of the removal records that UpdateBuff builds. WinGlobalParam
        /// returns its GlobalType number and WinOwner returns its id.
        /// </summary>
        public abstract long buffCtrlID { get; }
        /// <summary>
        /// Packed into the type of removal records (trigger × 1000 + damage type), so a receiver
        /// can tell which kind of holder produced them.
        /// </summary>
        protected abstract DamageTriggle damageTriggle { get; }

        /// <summary>
        /// Called by UpdateBuff once per buff that produced anything, with that buff's damages plus
        /// any removal record made for it.
        /// </summary>
        public abstract void OnBuffDamage(List<WinDamage> _list);

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it skip the OnAddBuff and
        /// OnRemoveBuff hooks and the ID ordering kept by AddBuff.
        /// </summary>
        public List<WinBuff> buffList
        {
            get
            {
                return mListBuff;
            }
        }

        /// <summary>
        /// Linear scan that returns the first buff with this ID, or null when none matches.
        /// RemoveBuff accepts that null and does nothing.
        /// </summary>
        public WinBuff FindBuff(int _buffid)
        {
            foreach (WinBuff wb in mListBuff)
            {
                if (_buffid == wb.buffID)
                {
                    return wb;
                }
            }
            return null;
        }

        /// <summary>
        /// Null and buffs not in the list are ignored. The hook runs while the buff is still in the
        /// list, and removal happens afterwards.
        /// </summary>
        protected void RemoveBuff(WinBuff _winbuff)
        {
            if (_winbuff != null && mListBuff.Contains(_winbuff))
            {
                _winbuff.OnRemoveBuff();
                mListBuff.Remove(_winbuff);
            }
        }

        /// <summary>
        /// Builds a new list of every buff whose effect type WinUtils.IsBuffRemoveType matches
        /// against the remove type. The list is empty when nothing matches.
        /// </summary>
        public List<WinBuff> FinfBuffList(BuffRemoveType _type)
        {
            List<WinBuff> list = new List<WinBuff>();
            foreach (WinBuff wb in mListBuff)
            {
                if (WinUtils.IsBuffRemoveType(wb.buffEffectType, _type))
                {
                    list.Add(wb);
                }
            }
            return list;
        }

        /// <summary>
        /// FindAll returns a new list, so callers may change it without touching mListBuff.
        /// </summary>
        public List<WinBuff> FindBuffList(WinAttributeType _attri)
        {
            return mListBuff.FindAll((a)=>{
                return a.attributeType == _attri;
            });
        }

        /// <summary>
        /// Returns the first buff in the series, or null. AddBuff relies on this to allow at most
        /// one buff per series.
        /// </summary>
        public WinBuff FindBuffBySeries(int _eriesid)
        {
            return mListBuff.Find((a)=>{
                return a.buffSeries == _eriesid;
            });
        }

        /// <summary>
        /// The type test also accepts subclasses of T, so asking for a base buff type returns every
        /// derived buff as well.
        /// </summary>
        public List<T> FindBuffList<T>() where T : WinBuff
        {
            List<T> list = new List<T>();
            foreach (WinBuff wb in mListBuff)
            {
                if (wb is T)
                {
                    list.Add(wb as T);
                }
            }
            return list;
        }

        /// <summary>
        /// Adds the buff only when no buff of the same series is present. Otherwise the list and
        /// the new buff are left untouched and addBuff stays unassigned, which OnDamage reads as a
        /// rejection. This method never sets removeBuff.
        /// </summary>
        public WinBuffAddResult AddBuff(WinBuff _newbuff)
        {
            WinBuffAddResult addresult = new WinBuffAddResult();
            WinBuff oldbuff = FindBuffBySeries(_newbuff.buffSeries);
            if (oldbuff == null)
            {
                // The add hook runs before the buff joins the list.
                _newbuff.OnAddBuff();
                mListBuff.Add(_newbuff);
                // Re-sorting after each insert keeps mListBuff in ascending buff ID, which is the
                // order in which UpdateBuff and FindBuff walk it. List.Sort is not stable, so
                // buffs sharing an ID may change their relative order.
                mListBuff.Sort((a, b) => {
                    return a.buffID.CompareTo(b.buffID);
                });
                addresult.addBuff = _newbuff;
            }

            return addresult;
        }

        /// <summary>
        /// buff持续伤害
        /// </summary>
        public List<WinDamage> UpdateBuff(WinBuffTriggerType _triggerType)
        {
            // Collects every damage and removal record from this tick, in buff order, for the
            // caller.
            List<WinDamage> list = new List<WinDamage>();
            // Iterates over a snapshot because buff effects and OnBuffDamage can remove buffs from
            // mListBuff. Changing a List during foreach over it throws.
            List<WinBuff> templist = new List<WinBuff>(mListBuff);
            foreach (WinBuff buff in templist)
            {
                // Skips buffs that an earlier buff's processing already removed during this tick.
                if (!mListBuff.Contains(buff))
                {
                    continue;
                }
                // A false result means this buff does not act on this trigger type, so it yields
                // no damage and is not checked for removal.
                if (!buff.UpdateBuff(_triggerType))
                {
                    continue;
                }
                // May be null when the effect produces nothing.
                List<WinDamage> damages = buff.OnBuffEffect();
                if (damages != null)
                {
                    list.AddRange(damages);
                }

                // An expired buff produces an onlybuff record that targets this holder and lists
                // the buff's ID for removal. The record goes both to the caller and to
                // OnBuffDamage. WinGlobalParam then removes the buff through OnDamage, while
                // WinOwner's empty OnBuffDamage leaves it in the list.
                if (buff.CanRemove())
                {
                    WinDamage wd = new WinDamage(buffCtrlID, DamageType.onlybuff, damageTriggle);
                    wd.removeBuffList.Add(buff.buffID);
                    if (damages == null)
                    {
                        damages = new List<WinDamage>();
                    }
                    list.Add(wd);
                    damages.Add(wd);
                }
                // OnBuffDamage is called only when this buff produced damages or a removal record.
                if (damages != null)
                {
                    OnBuffDamage(damages);
                }
            }
            return list;
        }

        /// <summary>
        /// Asks every buff, in ID order over the live list, for extra damages in reaction to an
        /// incoming attack, and merges the non-null results. The base returns an empty list when
        /// there are no buffs.
        /// </summary>
        public virtual List<WinDamage> OnTransAttackDamageByBuff(WinPlayer _attacker, WinSkill _winsk, WinDamage _wd)
        {
            List<WinDamage> list = new List<WinDamage>();
            foreach (WinBuff wb in mListBuff)
            {
                List<WinDamage> addlist = wb.OnTransAttackDamage(_attacker, mWinCombat, _winsk, _wd);
                if (addlist != null)
                {
                    list.AddRange(addlist);
                }
            }
            return list;
        }

        /// <summary>
        /// True when any buff has exactly this effect type. Find returns null when nothing matches.
        /// </summary>
        public bool hasBuff(WinBuffEffectType _effectType)
        {
            return mListBuff.Find((a) =>
            {
                if (a.buffEffectType == _effectType)
                {
                	return true;
                }
                return false;
            }) != null;
        }

        /// <summary>
        /// Nested scan of buffs against the wanted IDs, which returns at the first match. An empty
        /// ID list always gives false.
        /// </summary>
        public bool hasBuff(List<int> _buffList)
        {
            foreach (WinBuff buff in mListBuff)
            {
                foreach (int buffid in _buffList)
                {
                    if (buff.buffID == buffid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs every buff's remove hook first, then empties the list in a single Clear.
        /// </summary>
        protected void RemoveAllBuff()
        {
            foreach (WinBuff wb in mListBuff)
            {
                wb.OnRemoveBuff();
            }
            mListBuff.Clear();
        }

        /// <summary>
        /// Base attribute values. Both GetAttributeValue overrides read from it.
        /// </summary>
        public WinAttributeSet winAttributeSet = new WinAttributeSet();

        public void AddAttributeValue(WinAttributeType _type, int _addvalue)
        {
            winAttributeSet.AddAttributeValue(_type, _addvalue);
        }

        /// <summary>
        /// If the type has a paired rate attribute, the base value is scaled by (AttributeRate +
        /// rate) / AttributeRate. For example, a base of 500 with a rate equal to half of
        /// AttributeRate gives 500 × 1.5 = 750. The product is computed in long before the
        /// truncating division and the cast back to int.
        /// </summary>
        public int GetValue(WinAttributeType _type, WinSkill _sk = null)
        {
            if (WinFormula.hasRateWinAttribute(_type))
            {
                long addvalue = GetAttributeValue(_type, _sk);
                long sumvalue = GetAttributeValue(WinFormula.GetRateWinAttribute(_type), _sk);
                return (int)(addvalue * (WinFormula.AttributeRate + sumvalue) / WinFormula.AttributeRate);
            }
            return GetAttributeValue(_type, _sk);
        }

        /// <summary>
        /// Both shown overrides return the set's value, plus the skill's own value for the same
        /// type when a skill is given.
        /// </summary>
        protected abstract int GetAttributeValue(WinAttributeType _type, WinSkill _sk = null);

        /// <summary>
        /// Kept in ascending buff ID order by AddBuff, with at most one buff per series when buffs
        /// enter through AddBuff.
        /// </summary>
        protected List<WinBuff> mListBuff = new List<WinBuff>();
    }

    /// <summary>
    /// 伤害值
    /// </summary>
    public class WinDamage
    {
        /// <summary>
        /// One buff carried by a damage record. It is serialised as a comma-terminated triple of
        /// ID, rounds and value.
        /// </summary>
        public class BuffDamageNode
        {
            public int buffid;
            public int round;
            public int value;
            public WinBuff winbuff;

            /// <summary>
            /// Nodes built from raw numbers, such as those parsed from a message, have no winbuff.
            /// OnDamage then rebuilds the buff from the skill's data when a skill is supplied.
            /// </summary>
            public BuffDamageNode(int _buffid, int _round, int _value)
            {
                buffid = _buffid;
                round = _round;
                value = _value;
            }

            /// <summary>
            /// Takes the live buff, its maxRound as the rounds and its addValue as the value.
            /// OnDamage adds this buff directly.
            /// </summary>
            public BuffDamageNode(WinBuff _buff)
            {
                winbuff = _buff;
                buffid = _buff.buffID;
                round = _buff.maxRound;
                value = _buff.addValue;
            }

            /// <summary>
            /// The trailing comma lets nodes be concatenated: ID 5, 2 rounds and value 30 give
            /// "5,2,30,". Parsing splits with RemoveEmptyEntries, so the final empty piece is
            /// dropped.
            /// </summary>
            public string GetMsgString()
            {
                return buffid + "," + round + "," + value + ",";
            }
        }

        private WinDamage()
        {
        }

        /// <summary>
        /// The trigger defaults to none, which adds nothing to the encoded type.
        /// </summary>
        public WinDamage(long _targetid, DamageType _dtype, DamageTriggle _dtriggle = DamageTriggle.none)
        {
            targetid = _targetid;
            SetType(_dtype, _dtriggle);
        }

        /// <summary>
        /// Reads the eleven fields in the order GetMsgString writes them: target, combo, value,
        /// type, skill ID, helpers, hp, mp, die type, added buffs and removed IDs. A field of "0"
        /// means an empty list, and a helper entry "0" is skipped. The buff field must hold a
        /// multiple of three numbers, and any piece that does not parse makes Parse throw.
        /// </summary>
        public WinDamage(string _serverinfo)
        {
            string[] info = _serverinfo.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            targetid = long.Parse(info[0]);
            damageCount = int.Parse(info[1]);
            value = int.Parse(info[2]);
            type = int.Parse(info[3]);
            objectid = long.Parse(info[4]);
            string[] helpers = info[5].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < helpers.Length; ++i)
            {
                if (helpers[i] == "0")
                {
                    continue;
                }
                helperList.Add(long.Parse(helpers[i]));
            }
            subhp = int.Parse(info[6]);
            submp = int.Parse(info[7]);
            dieType = (WinDieType)int.Parse(info[8]);
            if (info[9] != "0")
            {
                string[] bufflist = info[9].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                // Steps three items at a time, one ID/round/value triple per node.
                for (int i = 0; i < bufflist.Length; i += 3)
                {
                    AddBuff(int.Parse(bufflist[i]), int.Parse(bufflist[i + 1]), int.Parse(bufflist[i + 2]));
                }
            }
            if (info[10] != "0")
            {
                string[] removelist = info[10].Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < removelist.Length; ++i)
                {
                    removeBuffList.Add(int.Parse(removelist[i]));
                }
            }
        }

        public void AddBuff(int _buffid, int _round, int _value)
        {
            mAddBuffList.Add(new BuffDamageNode(_buffid, _round, _value));
        }

        public void AddBuff(WinBuff _buff)
        {
            mAddBuffList.Add(new BuffDamageNode(_buff));
        }

        public List<BuffDamageNode> addBuffList
        {
            get
            {
                return mAddBuffList;
            }
        }

        /// <summary>
        /// Packs both enums into one int. For example, damage type 3 with trigger 2 gives 3 + 2 ×
        /// 1000 = 2003. damageType reads 2003 % 1000 = 3 and damageTriggle reads 2003 / 1000 = 2.
        /// This requires damage type values from 0 to 999.
        /// </summary>
        public void SetType(DamageType _dtype, DamageTriggle _dtriggle)
        {
            type = (int)_dtype + (int)_dtriggle * 1000;
        }

        /// <summary>
        /// Writes the semicolon-separated layout that the string constructor parses. Empty helper,
        /// add and remove lists are written as "0", so no field is ever empty. A bare record looks
        /// like "7;0;0;1;0;0;0;0;D;0;0", where D is the die type number.
        /// </summary>
        public  string GetMsgString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
            sb.Append(targetid + ";" + damageCount + ";" + value + ";" + type + ";" + objectid + ";");
            if (helperList.Count == 0)
            {
                sb.Append("0");
            }
            else
            {
                for (int i = 0; i < helperList.Count; ++i)
                {
                    if (i > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(helperList[i]);
                }
            }
            sb.Append(";" + subhp + ";" + submp + ";" + (int)dieType + ";");
            if (addBuffList.Count > 0)
            {
                foreach (BuffDamageNode bd in addBuffList)
                {
                    sb.Append(bd.GetMsgString());
                }
            }
            else
            {
                sb.Append("0");
            }
            sb.Append(";");
            if (removeBuffList.Count > 0)
            {
                // Each removed ID is written with a trailing comma, for example "12,40,", which
                // the parser's empty-entry removal handles.
                foreach (int id in removeBuffList)
                {
                    sb.Append(id + ",");
                }
            }
            else
            {
                sb.Append("0");
            }
            return sb.ToString();
        
        }

        /// <summary>
        /// The lower three decimal digits of the packed type, as written by SetType.
        /// </summary>
        public DamageType damageType
        {
            get
            {
                return (DamageType)(type % 1000);
            }
        }

        public DamageTriggle damageTriggle
        {
            get
            {
                return (DamageTriggle)(type / 1000);
            }
        }

        /// <summary>
        /// Only the other record's value is merged in. The contributing player is recorded as a
        /// helper, and the other record's buffs, hp and mp are ignored.
        /// </summary>
        public void AddDamage(long _playerid, WinDamage _addd)
        {
            value += _addd.value;
            helperList.Add(_playerid);
        }

        /// <summary>
        /// True for every damage type except hidedamage, onlydamage and onlybuff, so buff-removal
        /// records built by UpdateBuff never count.
        /// </summary>
        public bool isContinueDamage
        {
            get
            {
                return damageType != DamageType.hidedamage && damageType != DamageType.onlydamage && damageType != DamageType.onlybuff;
            }
        }

        /// <summary>
        /// 目标
        /// </summary>
        public long targetid;
        /// <summary>
        /// combo
        /// </summary>
        public int damageCount;
        /// <summary>
        /// 伤害数值
        /// </summary>
        public int value;
        /// <summary>
        /// 类型
        /// </summary>
        private int type;
        /// <summary>
        /// 使用技能ID
        /// </summary>
        public long objectid;
        /// <summary>
        /// 追击加成ID
        /// </summary>
        public List<long> helperList = new List<long>();
        /// <summary>
        /// 目标死亡状态
        /// </summary>
        public WinDieType dieType = WinDieType.ignore;
        /// <summary>
        /// 负面状态附加：(BUFFID,ROUND,VALUE,)*
        /// </summary>
        private List<BuffDamageNode> mAddBuffList = new List<BuffDamageNode>();
        /// <summary>
        /// 抵消BUFF：(BUFFID,)*
        /// </summary>
        public List<int> removeBuffList = new List<int>();

        /// <summary>
        /// Serialised in field 6, right after the helpers.
        /// </summary>
        public int subhp;

        /// <summary>
        /// Serialised in field 7.
        /// </summary>
        public int submp;
    }

    /// <summary>
    /// Buff holder for one GlobalType in a combat. Its ticked buff damages are applied back onto
    /// itself through OnDamage.
    /// </summary>
    public class WinGlobalParam : WinBuffCtrl
    {
        private GlobalType mGlobalType;

        public WinGlobalParam(GlobalType _type, WinCombat _wincombat)
        {
            mGlobalType = _type;
            mWinCombat = _wincombat;
        }

        public GlobalType globalType
        {
            get
            {
                return mGlobalType;
            }
        }
        public void UpdateBuff(WinBuff _wb)
        {
        }

        /// <summary>
        /// The GlobalType number, cast to int and widened to long, is used as this holder's target
        /// id.
        /// </summary>
        public override long buffCtrlID
        {
            get
            {
                return (int)mGlobalType;
            }
        }

        protected override DamageTriggle damageTriggle
        {
            get
            {
                return DamageTriggle.global;
            }
        }

        /// <summary>
        /// Each record is applied to this holder with itself as the maker and no skill. Nodes
        /// without a winbuff are therefore dropped, and the removal records made by UpdateBuff take
        /// effect here.
        /// </summary>
        public override void OnBuffDamage(List<WinDamage> _list)
        {
            foreach (WinDamage wd in _list)
            {
                OnDamage(this, null, wd);
            }
        }

        /// <summary>
        /// 处理Combat技能的伤害效果
        /// </summary>
        /// <param name="_skill">技能</param>
        /// <param name="_wd">技能的伤害</param>
        public void OnDamage(WinBuffCtrl _maker, WinSkill _skill, WinDamage _wd)
        {
            // Rejected nodes are gathered and stripped after the loop, because removing them from
            // addBuffList inside the foreach would throw. Afterwards _wd lists only the buffs that
            // were actually added.
            List<WinDamage.BuffDamageNode> addlist = new List<WinDamage.BuffDamageNode>();
            List<WinBuff> removelist = new List<WinBuff>();
            foreach (WinDamage.BuffDamageNode node in _wd.addBuffList)
            {
                WinBuff newbuff = node.winbuff;
                // When a node has no buff and a skill is given, the buff is built from the skill's
                // data for that ID, with _maker as the source and this holder as the owner. An
                // unknown ID leaves the node unapplied.
                if (node.winbuff == null && _skill != null)
                {
                    //技能没有传BUFF结构，从技能中生成
                    WinBuffData wdata = _skill.GetWinBuffData(node.buffid);
                    if (wdata != null)
                    {
                        newbuff = WinBuffGet.Get(wdata, _maker, this, _wd);
                    }
                }
                if (newbuff != null)
                {
                    WinBuffAddResult result = AddBuff(newbuff);
                    // AddBuff rejects a buff whose series is already present, so that node is
                    // removed from the record.
                    if (result.addBuff == null)
                    {
                        addlist.Add(node);
                    }
                    // A buff reported as displaced is queued so its ID is appended to
                    // _wd.removeBuffList after the explicit removals.
                    if (result.removeBuff != null)
                    {
                        removelist.Add(result.removeBuff);
                    }
                }
            }
            // Removals run after all adds, so an ID both added and listed for removal in one
            // record ends up removed. IDs not found are ignored because FindBuff returns null and
            // RemoveBuff skips null.
            foreach (int buffid in _wd.removeBuffList)
            {
                WinBuff buff = FindBuff(buffid);
                RemoveBuff(buff);
            }
            foreach (WinDamage.BuffDamageNode node in addlist)
            {
                _wd.addBuffList.Remove(node);
            }
            // Appended after the removal pass, so these IDs are reported in _wd without being
            // looked up and removed again in this call.
            foreach (WinBuff wb in removelist)
            {
                _wd.removeBuffList.Add(wb.buffID);
            }
        }

        protected override int GetAttributeValue(WinAttributeType _type, WinSkill _sk = null)
        {
            if (_sk == null)
            {
                return winAttributeSet.GetAttributeValue(_type);
            }
            else
            {
                return winAttributeSet.GetAttributeValue(_type) + _sk.GetAttributeValue(_type);
            }
        }
    }

    /// <summary>
    /// Item in a combat. Using it delegates entirely to its skill.
    /// </summary>
    public class WinItem
    {
        public long id;
        public int configid;
        public int count;
        public WinSkill skill;

        public WinItem()
        {
        }

        /// <summary>
        /// Returns null when the item has no skill. Otherwise it returns the skill's damage list
        /// for the chosen players, passing null as the last argument.
        /// </summary>
        public List<WinDamage> OnUseItem(WinPlayer _player, WinCombat _combat, List<WinPlayer> _selectPlayers)
        {
            if (skill != null)
            {
                return skill.GetDamageList(_player, _combat, _selectPlayers, null);
            }
            return null;
        }

        /// <summary>
        /// Maps id to itemid and count to num.
        /// </summary>
        public WinPbItem GetWinPbItem()
        {
            return new WinPbItem
            {
                itemid = id,
                num = count
            };
        }
    }

    /// <summary>
    /// Buff的拥有者，玩家或NPC
    /// </summary>
    public class WinOwner : WinBuffCtrl
    {
        /// <summary>
        /// Used as buffCtrlID and as the owner key when the combat looks up items.
        /// </summary>
        public long id;

        /// <summary>
        /// Searched by FindPartner and GetLastCombatPartner, and iterated by GetWinPbSimplePlayer.
        /// The sync-based GetWinPbOwner can only resolve a combat partner through this list.
        /// </summary>
        public List<WinPlayer> partners = new List<WinPlayer>();

        public List<WinPlayerSeed> playerSeeds = new List<WinPlayerSeed>();
        public List<WinAISeed> aiSeeds = new List<WinAISeed>();

        public WinCombatCamp camp;

        public int weaponid;

        public int clotheid;

        public int headwearid;

        public int shieldidid;

        public int weaponStrengthenLevel;

        public int countryid;

        public int wuXingID;

        public int useItemCount;

        /// <summary>
        /// Dereferenced without a null check by both GetWinPbOwner overloads, so it must be set
        /// before building a snapshot.
        /// </summary>
        public WinPlayer ownerPlayer;

        /// <summary>
        /// Accessed through combatPartner so that lastCombatPartnerID stays in step.
        /// </summary>
        protected WinPlayer mCombatPartner;

        /// <summary>
        /// May be null. Every shown reader checks for null first, and GetAssistStrInfo encodes a
        /// null or empty list as "0".
        /// </summary>
        public List<WinPlayer> assistPartners;

        /// <summary>
        /// One record per item ID, with counts accumulated by AddCostItem.
        /// </summary>
        protected List<WinItemRecord> mListCostItem = new List<WinItemRecord>();
        /// <summary>
        /// 是否为该玩家第一次加载羁绊
        /// </summary>
        public bool initOnline = true;

        public bool initPause = false;

        /// <summary>
        /// Updated only when a non-null partner is assigned, so it still names the previous partner
        /// after the partner is cleared.
        /// </summary>
        public long lastCombatPartnerID;

        public WinOwner(WinCombat _winCombat)
        {
            mWinCombat = _winCombat;
        }

        public WinPlayer combatPartner
        {
            get
            {
                return mCombatPartner;
            }
            // Assigning null leaves lastCombatPartnerID unchanged, which lets
            // GetLastCombatPartner, GetDiePartnerCount and GetMinPartnerHpRate keep counting the
            // last partner.
            set
            {
                mCombatPartner = value;
                if (mCombatPartner != null)
                {
                    lastCombatPartnerID = mCombatPartner.id;
                }
            }
        }

        /// <summary>
        /// Linear search of partners for lastCombatPartnerID. It returns null when partners is null
        /// or no ID matches, including while the ID is still 0.
        /// </summary>
        public WinPlayer GetLastCombatPartner()
        {
            if (partners != null)
            {
                for (int i = 0; i < partners.Count; ++i)
                {
                    if (partners[i].id == lastCombatPartnerID)
                    {
                        return partners[i];
                    }
                }
            }
            return null;
        }

        public override long buffCtrlID
        {
            get
            {
                return id;
            }
        }

        protected override DamageTriggle damageTriggle
        {
            get
            {
                return DamageTriggle.owner;
            }
        }

        /// <summary>
        /// Empty, so removal records from UpdateBuff reach only the caller's returned list and
        /// expired buffs stay in mListBuff here.
        /// </summary>
        public override void OnBuffDamage(List<WinDamage> _list)
        {
        }

        protected override int GetAttributeValue(WinAttributeType _type, WinSkill _sk = null)
        {
            if (_sk == null)
            {
                return winAttributeSet.GetAttributeValue(_type);
            }
            else
            {
                return winAttributeSet.GetAttributeValue(_type) + _sk.GetAttributeValue(_type);
            }
        }

        /// <summary>
        /// Looks up the item through the combat, keyed by this owner's id and the item id.
        /// </summary>
        public WinItem FindItem(long _id)
        {
            return mWinCombat.GetWinItem(id, _id);
        }

        public WinItem FindItemByconfigID(int _configid)
        {
            return mWinCombat.GetWinItemByconfigID(id, _configid);
        }

        public WinPlayer FindPartner(long _pid)
        {
            return partners.Find((a) => {
                return a.id == _pid;
            });
        }

        /// <summary>
        /// Returns "0" when there are no assist partners, otherwise their IDs joined by commas, for
        /// example 11 and 12 give "11,12".
        /// </summary>
        public string GetAssistStrInfo()
        {
            if (assistPartners == null || assistPartners.Count <= 0)
            {
                return "0";
            }
            string info = string.Empty;
            foreach (WinPlayer wp in assistPartners)
            {
                if (info != string.Empty)
                {
                    info += ",";
                }
                info += wp.id;
            }
            return info;
        }

        /// <summary>
        /// Full snapshot from live state. The combat partner is included only while one is
        /// assigned, and assist partners only when the list exists.
        /// </summary>
        public WinPbOwner GetWinPbOwner()
        {
            WinPbOwner pbOwner = new WinPbOwner();
            pbOwner.id = id;
            pbOwner.camp = camp;
            pbOwner.weaponid = weaponid;
            pbOwner.clotheid = clotheid;
            pbOwner.headwearid = headwearid;
            pbOwner.shieldidid = shieldidid;
            pbOwner.weaponStrengthenLevel = weaponStrengthenLevel;
            pbOwner.countryid = countryid;
            pbOwner.wuxing = wuXingID;
            pbOwner.ownerPlayer = ownerPlayer.GetWinPbPlayer();
            if (combatPartner != null)
            {
                pbOwner.combatPartner = combatPartner.GetWinPbPlayer();
            }
            if (assistPartners != null)
            {
                pbOwner.assistPartners = new List<WinPbPlayer>();
                foreach (WinPlayer wp in assistPartners)
                {
                    pbOwner.assistPartners.Add(wp.GetWinPbPlayer());
                }
            }
            return pbOwner;
        }

        /// <summary>
        /// Compact state: owner id, item uses and the current partner's ID. The sync-based
        /// GetWinPbOwner treats a partner ID of 0 as none.
        /// </summary>
        public WinPbSyncOwner GetWinPbSyncOwner()
        {
            WinPbSyncOwner po = new WinPbSyncOwner();
            po.id = id;
            po.useItemCount = useItemCount;
            if (combatPartner != null)
            {
                po.combatPartner = combatPartner.id;
            }
            return po;
        }

        /// <summary>
        /// Rebuilds a full snapshot from sync data. Each player is paired with its synced entry by
        /// ID, and a synced partner ID missing from partners is left out.
        /// </summary>
        public WinPbOwner GetWinPbOwner(WinPbSyncOwner _syncOwner, WinPbSyncCombat _synccombat)
        {
            WinPbOwner pbOwner = new WinPbOwner();
            pbOwner.id = id;
            pbOwner.camp = camp;
            pbOwner.weaponid = weaponid;
            pbOwner.clotheid = clotheid;
            pbOwner.headwearid = headwearid;
            pbOwner.shieldidid = shieldidid;
            pbOwner.weaponStrengthenLevel = weaponStrengthenLevel;
            pbOwner.countryid = countryid;
            pbOwner.wuxing = wuXingID;
            pbOwner.ownerPlayer = ownerPlayer.GetWinPbPlayer(_synccombat.GetWinPbSyncPlayer(ownerPlayer.id));
            if (_syncOwner.combatPartner != 0)
            {
                WinPlayer wp = FindPartner(_syncOwner.combatPartner);
                if (wp != null)
                {
                    pbOwner.combatPartner = wp.GetWinPbPlayer(_synccombat.GetWinPbSyncPlayer(_syncOwner.combatPartner));
                }
            }
            if (assistPartners != null)
            {
				pbOwner.assistPartners = new List<WinPbPlayer>();
                foreach (WinPlayer wp in assistPartners)
                {
					pbOwner.assistPartners.Add(wp.GetWinPbPlayer(_synccombat.GetWinPbSyncPlayer(wp.id)));
                }
            }
            return pbOwner;
        }

        /// <summary>
        /// Includes every partner, not just the current one, together with the item use count and
        /// the combat's item limit.
        /// </summary>
        public WinPbSimplePlayer GetWinPbSimplePlayer()
        {
            WinPbSimplePlayer ownerSimplePlayer = new WinPbSimplePlayer();
            ownerSimplePlayer.useItemCount = useItemCount;
            ownerSimplePlayer.maxItemUseCount = mWinCombat.maxItemUseCount;
            foreach (WinPlayer wp in partners)
            {
                ownerSimplePlayer.partners.Add(wp.GetWinPbPartner());
            }
            return ownerSimplePlayer;
        }

        public List<WinItemRecord> costItems
        {
            get
            {
                return mListCostItem;
            }
        }

        /// <summary>
        /// Merges by item ID. Two calls for ID 9 with the default amount leave one record with num
        /// 2.
        /// </summary>
        public void AddCostItem(long _id, int _num = 1)
        {
            WinItemRecord itemrecord = mListCostItem.Find((a) => {
                return a.id == _id;
            });
            if (itemrecord != null)
            {
                itemrecord.num += _num;
            }
            else
            {
                itemrecord = new WinItemRecord();
                itemrecord.id = _id;
                itemrecord.num = _num;
                mListCostItem.Add(itemrecord);
            }
        }

        /// <summary>
        /// Counts dead members: the owner player, the last combat partner, and assist partners that
        /// are non-null, dead and hasStar. Each can add at most 1.
        /// </summary>
        public int GetDiePartnerCount()
        {
            int alldiecount = 0;
            if (ownerPlayer != null && ownerPlayer.isDie)
            {
                alldiecount++;
            }
            WinPlayer cp = GetLastCombatPartner();
            if (cp != null && cp.isDie)
            {
                alldiecount++;
            }
            if (assistPartners != null)
            {
                foreach (WinPlayer wp in assistPartners)
                {
                    if (wp != null && wp.isDie && wp.hasStar)
                    {
                        alldiecount++;
                    }
                }
            }
            return alldiecount;
        }

        /// <summary>
        /// Combined hp over combined max hp, as a truncated percentage, across the owner, the last
        /// combat partner and assist partners with hasStar. For example, 300/1000 and 200/1000 give
        /// 500 × 100 / 2000 = 25.
        /// </summary>
        public int GetMinPartnerHpRate()
        {
            int hp1 = 0;
            int hp2 = 0;

            if (ownerPlayer != null)
            {
                hp1 += ownerPlayer.hp;
                hp2 += ownerPlayer.maxHp;
            }
            WinPlayer wp = GetLastCombatPartner();
            if (wp != null)
            {
                hp1 += wp.hp;
                hp2 += wp.maxHp;
            }
            if (assistPartners != null)
            {
                foreach (WinPlayer ap in assistPartners)
                {
                    if (ap != null && ap.hasStar)
                    {
                        hp1 += ap.hp;
                        hp2 += ap.maxHp;
                    }
                }
            }
            // Needs a positive total maxHp. With no counted members hp2 is 0 and the integer
            // division throws, and very large hp totals can overflow the int product.
            return (hp1 * 100) / hp2;
        }
    }
}
