/*
 * Serializable skill action row mixing float timings, integer effect and sound ids, and integer
 * flags such as haveAttackSpace, isMove and ignoreLookTargeter.
 */
using System;
[Serializable]
public class SkillActionData
{
    public int id;
    public int type;
    public int attackAniType;
    /// <summary>
    /// attackAniSpeed, damageEndWaitTime, damageHideTime, flyTime and damageSpaceTime are the only
    /// float fields in this row.
    /// </summary>
    public float attackAniSpeed;
    public int haveAttackSpace;
    public float damageEndWaitTime;
    public int casterEffectID;
    public int damageEffectID;
    public int masterDefenseEffectID;
    public int partnerDefenseEffectID;
    public float damageHideTime;
    public int dodgePlayDamageEffect;
    public float flyTime;
    public int bulletEffectID;
    public int overallEffectID;
    /// <summary>
    /// damageTime and damageMultiple are kept as raw strings, unlike the surrounding numeric
    /// fields.
    /// </summary>
    public string damageTime;
    public string damageMultiple;
    public int jimpHide;
    public int jimpEffectID;
    public int jimpBehind;
    public int isMove;
    public int skillBk;
    public float damageSpaceTime;
    public int ignoreDefenseAni;
    public int ignoreLookTargeter;
    public int casterSoundID;
    public int damageSoundID;
    public int bulletSoundID;
    public int overallSoundID;
    public int masterDefenseSoundID;
    public int partnerDefenseSoundID;
}
