using System.Collections.Generic;
using DraviLix;

/// <summary>
/// One attack to play: who attacks with which skill, and the damage records of one pass of the
/// skill sorted by what they show and when.
/// - damages: the hits, by the fighter hit (a guard redirect is keyed by the guard).
/// - GetDieRecover: a revive (deathrecovery) a fighter gets if the hit kills it.
/// - GetExDamageDataList: the other records on a fighter hit, applied after its hit.
/// - exDirectdamages: value records on fighters not hit (life steal, reflected damage), applied
///   with the final hit when a single fighter is hit.
/// Buff records on fighters not hit, and battle-wide records, take effect when the attack
/// starts; value records on fighters not hit, when more than one fighter is hit, when it ends
/// (both through CtrlAttackNode).
/// </summary>
public class AttackParamInfo
{
    public WinCtrl attackCtrl;
    public SkillInfo skillInfo;
    public SkillActionInfo actionInfo;
    /// <summary>
    /// The main target: the fighter the attack goes at (for a guarded hit, the guarded one).
    /// </summary>
    public WinCtrl targetCtrl;
    /// <summary>
    /// The guard that takes the hit in place of targetCtrl, or null.
    /// </summary>
    public WinCtrl yuanhuCtrl;
    public bool isFanji;
    /// <summary>
    /// The attack is one of several played for the same skill use.
    /// </summary>
    public bool isComplexAttack;
    public Dictionary<WinCtrl, List<WinDamage>> damages = new Dictionary<WinCtrl, List<WinDamage>>();
    public Dictionary<WinCtrl, List<WinDamage>> exDirectdamages = new Dictionary<WinCtrl, List<WinDamage>>();
    /// <summary>
    /// The fighters that join the attack (from the hits' helper lists).
    /// </summary>
    public List<WinCtrl> cooperativeCtrls = new List<WinCtrl>();

    private Dictionary<WinCtrl, WinDamage> mDicDieRecover = new Dictionary<WinCtrl, WinDamage>();
    private Dictionary<WinCtrl, List<ExDamageTriggleData>> mDicExDamage = new Dictionary<WinCtrl, List<ExDamageTriggleData>>();
    private List<KeyValuePair<WinCtrl, WinDamage>> mListStartDamage = new List<KeyValuePair<WinCtrl, WinDamage>>();
    private List<KeyValuePair<WinCtrl, WinDamage>> mListEndDamage = new List<KeyValuePair<WinCtrl, WinDamage>>();
    private int mAttackerCount = 1;

    /// <summary>
    /// The attack of one pass of a skill. A list of counter-attacks (DamageTriggle.fanji) is
    /// played by the fighter that counters (the records' objectid) against the one they hit.
    /// </summary>
    public AttackParamInfo(WinCtrl _attacker, SkillInfo _skill, List<WinDamage> _damages)
    {
        attackCtrl = _attacker;
        skillInfo = _skill;
        List<WinDamage> list = _damages != null ? _damages : new List<WinDamage>();
        isFanji = list.Count > 0 && list.TrueForAll((a) => a.damageTriggle == DamageTriggle.fanji);
        if (isFanji)
        {
            WinCtrl counter = CombatStage.Instance.FindWinCtrl(list[0].objectid);
            if (counter != null)
            {
                attackCtrl = counter;
            }
        }
        actionInfo = skillInfo != null ? skillInfo.action : null;

        // The hits first, so every fighter hit is known before the other records are sorted.
        List<WinDamage> others = new List<WinDamage>();
        foreach (WinDamage wd in list)
        {
            WinCtrl wc = wd.damageTriggle == DamageTriggle.global ? null : CombatStage.Instance.FindWinCtrl(wd.targetid);
            if (wc != null && IsHit(wd))
            {
                AddDamage(damages, wc, wd);
                if (targetCtrl == null)
                {
                    if (wd.damageTriggle == DamageTriggle.yuanhu)
                    {
                        yuanhuCtrl = wc;
                        targetCtrl = CombatStage.Instance.FindWinCtrl(wd.objectid);
                    }
                    if (targetCtrl == null)
                    {
                        targetCtrl = wc;
                    }
                }
                foreach (long helperid in wd.helperList)
                {
                    WinCtrl helper = CombatStage.Instance.FindWinCtrl(helperid);
                    if (helper != null && helper != attackCtrl && !helper.isDie && !cooperativeCtrls.Contains(helper))
                    {
                        cooperativeCtrls.Add(helper);
                    }
                }
            }
            else
            {
                others.Add(wd);
            }
        }
        foreach (WinDamage wd in others)
        {
            WinCtrl wc = wd.damageTriggle == DamageTriggle.global ? null : CombatStage.Instance.FindWinCtrl(wd.targetid);
            if (wc != null && wd.damageType == DamageType.deathrecovery)
            {
                mDicDieRecover[wc] = wd;
            }
            else if (wc != null && damages.ContainsKey(wc))
            {
                GetExData(wc).damages.Add(wd);
            }
            else if (wc == null || wd.damageType == DamageType.attackbuff)
            {
                if (wd.damageTriggle == DamageTriggle.global || wc != null)
                {
                    mListStartDamage.Add(new KeyValuePair<WinCtrl, WinDamage>(wc, wd));
                }
            }
            else if (damages.Count <= 1)
            {
                AddDamage(exDirectdamages, wc, wd);
            }
            else
            {
                mListEndDamage.Add(new KeyValuePair<WinCtrl, WinDamage>(wc, wd));
            }
        }
        if (targetCtrl == null)
        {
            // No fighter is hit (say every record was a counter): the attack plays on the spot.
            targetCtrl = attackCtrl;
        }
        mAttackerCount = cooperativeCtrls.Count + 1;
    }

    /// <summary>
    /// A joining fighter's own attack on the main target: it shows the attack and deals no
    /// damage (its share is in the main attack's records).
    /// </summary>
    public AttackParamInfo(WinCtrl _attacker, SkillInfo _skill, WinCtrl _target)
    {
        attackCtrl = _attacker;
        skillInfo = _skill;
        actionInfo = skillInfo != null ? skillInfo.action : null;
        targetCtrl = _target != null ? _target : _attacker;
    }

    /// <summary>
    /// The attacker and the fighters that join it.
    /// </summary>
    public int attackerCount
    {
        get { return mAttackerCount; }
    }

    public bool hasCooperative
    {
        get { return cooperativeCtrls.Count > 0; }
    }

    /// <summary>
    /// The first fighter hit.
    /// </summary>
    public WinCtrl firstDamageWinCtrl
    {
        get
        {
            foreach (WinCtrl wc in damages.Keys)
            {
                return wc;
            }
            return null;
        }
    }

    public WinDamage GetDieRecover(WinCtrl _ctrl)
    {
        WinDamage wd;
        if (mDicDieRecover.TryGetValue(_ctrl, out wd))
        {
            return wd;
        }
        return null;
    }

    public List<ExDamageTriggleData> GetExDamageDataList(WinCtrl _ctrl)
    {
        List<ExDamageTriggleData> list;
        if (mDicExDamage.TryGetValue(_ctrl, out list))
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// The fighter's other records have been played and are dropped.
    /// </summary>
    public void RemoveExDamageList(WinCtrl _ctrl)
    {
        mDicExDamage.Remove(_ctrl);
    }

    /// <summary>
    /// The part of a record shown by hit _count (1-based) of the action: the hits split the
    /// record by the action's damage rates, so together they give exactly the record's value, hp
    /// and mp. With a single hit, or no action, the whole record.
    /// </summary>
    public PerDamageData GetCurDamageValue(WinDamage _damage, int _count, SkillActionInfo _actioninfo)
    {
        if (_actioninfo == null || _actioninfo.damageCount <= 1)
        {
            return new PerDamageData(_damage);
        }
        int total = 0;
        int before = 0;
        for (int i = 1; i <= _actioninfo.damageCount; ++i)
        {
            int rate = _actioninfo.GetDamageRate(i);
            total += rate;
            if (i < _count)
            {
                before += rate;
            }
        }
        int upto = before + _actioninfo.GetDamageRate(_count);
        if (total <= 0)
        {
            // No rates set: equal parts.
            total = _actioninfo.damageCount;
            before = _count - 1;
            upto = _count;
        }
        return new PerDamageData(Part(_damage.value, before, upto, total), Part(_damage.subhp, before, upto, total),
            Part(_damage.submp, before, upto, total));
    }

    /// <summary>
    /// Records that take effect when the attack starts: buffs on fighters not hit and
    /// battle-wide records (no fighter).
    /// </summary>
    public List<KeyValuePair<WinCtrl, WinDamage>> startDamages
    {
        get { return mListStartDamage; }
    }

    /// <summary>
    /// Value records on fighters not hit, applied once when the attack ends (when more than one
    /// fighter is hit).
    /// </summary>
    public List<KeyValuePair<WinCtrl, WinDamage>> endDamages
    {
        get { return mListEndDamage; }
    }

    private static int Part(int _value, int _before, int _upto, int _total)
    {
        long v = _value;
        return (int)(v * _upto / _total - v * _before / _total);
    }

    /// <summary>
    /// Records the hit plays: the damage and reaction types (hit, crit, dodge, assassination,
    /// absorb, revive, catch).
    /// </summary>
    private static bool IsHit(WinDamage _wd)
    {
        switch (_wd.damageType)
        {
            case DamageType.gongji:
            case DamageType.shanbi:
            case DamageType.baoji:
            case DamageType.fuhuo:
            case DamageType.yuanhu:
            case DamageType.ansha:
            case DamageType.absorb:
            case DamageType.benji:
            case DamageType.grabpet:
                return _wd.damageTriggle != DamageTriggle.global;
            default:
                return false;
        }
    }

    private ExDamageTriggleData GetExData(WinCtrl _ctrl)
    {
        List<ExDamageTriggleData> list;
        if (!mDicExDamage.TryGetValue(_ctrl, out list))
        {
            list = new List<ExDamageTriggleData>();
            list.Add(new ExDamageTriggleData());
            mDicExDamage.Add(_ctrl, list);
        }
        return list[0];
    }

    private static void AddDamage(Dictionary<WinCtrl, List<WinDamage>> _dic, WinCtrl _ctrl, WinDamage _wd)
    {
        List<WinDamage> list;
        if (!_dic.TryGetValue(_ctrl, out list))
        {
            list = new List<WinDamage>();
            _dic.Add(_ctrl, list);
        }
        list.Add(_wd);
    }
}
