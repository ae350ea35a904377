using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// The progress of one attack a fighter plays (one AttackParamInfo): how many hits each target
/// took, and the callbacks of its player. The trigger callback runs at every hit (with that
/// target's hit count); the attack callback once every target hit has finished reacting; the
/// damage callback once every record of the targets' last hits, and their extra records, have
/// played. The attack's start records
/// take effect when the node is made, its end records with the attack callback.
/// </summary>
public class CtrlAttackNode
{
    private AttackParamInfo mParamInfo;
    private Action<int> mTriggleDamageCallBack;
    private Action mAttackCallBack;
    private Action mDamageCallBack;
    private Dictionary<WinCtrl, int> mDicTargetDamageCount = new Dictionary<WinCtrl, int>();
    private int mEndAttackCount;
    private int mEndDamageCount;
    private bool mHasTriggle;
    private bool mAttackOver;
    private bool mDamageOver;

    public CtrlAttackNode(AttackParamInfo _paraminfo, Action<int> _triggleDamageCallBack, Action _attackCallBack, Action _damageCallBack)
    {
        mParamInfo = _paraminfo;
        mTriggleDamageCallBack = _triggleDamageCallBack;
        mAttackCallBack = _attackCallBack;
        mDamageCallBack = _damageCallBack;

        foreach (KeyValuePair<WinCtrl, WinDamage> kvp in mParamInfo.startDamages)
        {
            if (kvp.Key == null)
            {
                CombatStage.Instance.OnDamageBuff(mParamInfo.attackCtrl, mParamInfo.skillInfo, kvp.Value);
            }
            else
            {
                kvp.Key.OnExDamage(mParamInfo.attackCtrl, mParamInfo.skillInfo, kvp.Value);
            }
        }
    }

    /// <summary>
    /// The fighters hit whose reactions the node waits for (at least one).
    /// </summary>
    private int targetCount
    {
        get { return Math.Max(1, mParamInfo.damages.Count); }
    }

    /// <summary>
    /// The records whose extra records the node waits for: each hit record of a target's last
    /// hit reports once (at least one).
    /// </summary>
    private int damageCount
    {
        get
        {
            int count = 0;
            foreach (List<WinDamage> list in mParamInfo.damages.Values)
            {
                count += list.Count;
            }
            return Math.Max(1, count);
        }
    }

    public int GetTargetDamageCount(WinCtrl _ctrl)
    {
        int count;
        mDicTargetDamageCount.TryGetValue(_ctrl, out count);
        return count;
    }

    public void SetTargetDamageCount(WinCtrl _ctrl, int _count)
    {
        mDicTargetDamageCount[_ctrl] = _count;
    }

    /// <summary>
    /// A hit has landed (_count: the target's hits so far).
    /// </summary>
    public void OnTriggleDamages(int _count)
    {
        mHasTriggle = true;
        if (mTriggleDamageCallBack != null)
        {
            mTriggleDamageCallBack(_count);
        }
    }

    /// <summary>
    /// A target has finished reacting to its last hit.
    /// </summary>
    public void OnEndAttack()
    {
        if (!mHasTriggle)
        {
            // An attack without hits still reports its moment of impact.
            OnTriggleDamages(0);
        }
        mEndAttackCount++;
        if (mEndAttackCount >= targetCount && !mAttackOver)
        {
            mAttackOver = true;
            foreach (KeyValuePair<WinCtrl, WinDamage> kvp in mParamInfo.endDamages)
            {
                kvp.Key.OnExDamage(mParamInfo.attackCtrl, mParamInfo.skillInfo, kvp.Value);
            }
            if (mAttackCallBack != null)
            {
                mAttackCallBack();
            }
        }
    }

    /// <summary>
    /// A record of a target's last hit, and the target's extra records, have played.
    /// </summary>
    public void OnEndAttackDamage()
    {
        mEndDamageCount++;
        if (mEndDamageCount >= damageCount && !mDamageOver)
        {
            mDamageOver = true;
            if (mDamageCallBack != null)
            {
                mDamageCallBack();
            }
        }
    }

    /// <summary>
    /// The attack has no records: it is over at once.
    /// </summary>
    public void FinishByNoDamage()
    {
        OnEndAttack();
        OnEndAttackDamage();
    }
}
