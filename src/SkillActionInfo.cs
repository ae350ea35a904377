using UnityEngine;
using System.Collections.Generic;
public class SkillActionInfo
{
    SkillActionData mSkillActionData;

    /// <summary>
    /// 伤害数量和对应的倍率
    /// </summary>
    List<int> mListDamageMultiple;

    /// <summary>
    /// 触发伤害的时点,必须是相对时点
    /// </summary>
    List<float> mListDamageTime;

    /// <summary>
    /// Without damageMultiple there is one hit at 100 percent; without damageTime there are no set
    /// hit times.
    /// </summary>
    protected SkillActionInfo(SkillActionData _data)
    {
        mSkillActionData = _data;

        if (string.IsNullOrEmpty(_data.damageMultiple))
        {
            mListDamageMultiple = new List<int>() { 100 };
        }
        else
        {

            mListDamageMultiple = Utils.GetIntListByComma(_data.damageMultiple);
        }
        if (string.IsNullOrEmpty(_data.damageTime))
        {
            mListDamageTime = new List<float>();
        }
        else
        {
            mListDamageTime = Utils.GeFloatListByComma(_data.damageTime);
        }
    }

    /// <summary>
    /// Returns null and logs when the action id is not configured.
    /// </summary>
    public static SkillActionInfo NewSkillActionInfo(int _id)
    {
        SkillActionData _sdata = LoaderManager.Instance.GetConfigData<SkillActionData>(_id);
        if (_sdata != null)
        {
            return new SkillActionInfo( _sdata);
        }
        Debuger.LogError("Can not find the SkillActionData id = " + _id);
        return null;
    }

    /// <summary>
    /// 配置表数据ID
    /// </summary>
    public int configid { get { return mSkillActionData.id; } }

    /// <summary>
    /// 动作类型
    /// </summary>
    public SkillActionType actionType { get { return (SkillActionType)mSkillActionData.type; } }
    /// <summary>
    /// 魔魁专用 术士攻击动作
    /// </summary>
    public bool useMagicAttackAni { get { return mSkillActionData.attackAniType > 0; } }
    /// <summary>
    /// 动作速度 魔奎专用
    /// </summary>
    public float attackAniSpeed { get { return mSkillActionData.attackAniSpeed; } }
    /// <summary>
    /// 战斗回合动作前是否有攻击间隙,默认有
    /// </summary>
    public bool haveAttackSpace { get { return mSkillActionData.haveAttackSpace > 0; } }

    /// <summary>
    /// 返回伤害时点
    /// </summary>
    /// <param name="_count"></param>
    /// <returns></returns>
    public float GetDamageTime(int _count)
    {
        // Zero-based; an index past the list gives time 0.
        if (_count < mListDamageTime.Count)
        {
            return mListDamageTime[_count];
        }
        return 0;
    }
    /// <summary>
    /// 伤害后延时等待消失的时间
    /// </summary>
    public float damageEndWaitTime { get { return mSkillActionData.damageEndWaitTime; } }
    /// <summary>
    /// 发招特效
    /// </summary>
    public int casterEffectID { get { return mSkillActionData.casterEffectID; } }
    /// <summary>
    /// 发招声音
    /// </summary>
    public int casterSoundID { get { return mSkillActionData.casterSoundID; } }

    /// <summary>
    /// 伤音效
    /// </summary>
    public int damageSoundID { get { return mSkillActionData.damageSoundID; } }
    /// <summary>
    /// 伤特效
    /// </summary>
    public int damageEffectID { get { return mSkillActionData.damageEffectID; } }
    /// <summary>
    /// 主角防特效
    /// </summary>
    public int masterDefenseEffectID { get { return mSkillActionData.masterDefenseEffectID; } }
    /// <summary>
    /// 主角防音效
    /// </summary>
    public int masterDefenseSoundID { get { return mSkillActionData.masterDefenseSoundID; } }
    /// <summary>
    /// 伙伴防特效
    /// </summary>
    public int partnerDefenseEffectID { get { return mSkillActionData.partnerDefenseEffectID; } }
    /// <summary>
    /// 伙伴防音效
    /// </summary>
    public int partnerDefenseSoundID { get { return mSkillActionData.partnerDefenseSoundID; } }

    /// <summary>
    /// 伤害时需要隐藏的模型结束时间
    /// </summary>
    public float damageHideTime { get { return mSkillActionData.damageHideTime; } }
    /// <summary>
    /// 伤害效果回合是否播放
    /// </summary>
    public bool dodgePlayDamageEffect { get { return mSkillActionData.dodgePlayDamageEffect > 0; } }

    /// <summary>
    /// 飞行时间
    /// </summary>
    public float flyTime { get { return mSkillActionData.flyTime; } }
    /// <summary>
    /// 飞行特效
    /// </summary>
    public int bulletEffectID { get { return mSkillActionData.bulletEffectID; } }
    /// <summary>
    /// 飞行音效
    /// </summary>
    public int bulletSoundID { get { return mSkillActionData.bulletSoundID; } }
    /// <summary>
    /// 全场特效
    /// </summary>
    public int overallEffectID { get { return mSkillActionData.overallEffectID; } }
    /// <summary>
    /// 全场音效
    /// </summary>
    public int overallSoundID { get { return mSkillActionData.overallSoundID; } }
    /// <summary>
    /// 石化隐藏
    /// </summary>
    public bool jimpHide { get { return mSkillActionData.jimpHide > 0; } }
    /// <summary>
    /// 技能是否需要角色移动
    /// </summary>
    public bool isMove { get { return mSkillActionData.isMove > 0; } }
    /// <summary>
    /// 技能背景svgaid
    /// </summary>
    public int skillBk { get { return mSkillActionData.skillBk; } }
    /// <summary>
    /// 石化特效开始添加到单位后面
    /// </summary>
    public bool jimpBehind { get { return mSkillActionData.jimpBehind > 0; } }
    /// <summary>
    /// 石化特效
    /// </summary>
    public int jimpEffectID { get { return mSkillActionData.jimpEffectID; } }

    // ========================================================
    // 以下配置第二版使用

    /// <summary>
    /// 伤害间隔时间
    /// </summary>
    public float damageSpaceTime { get { return mSkillActionData.damageSpaceTime; } }

    /// <summary>
    /// 对应伤害次数的倍率
    /// </summary>
    public int damageCount { get { return mListDamageMultiple.Count; } }
    /// <summary>
    /// 伙伴忽略me=1 onother=2 受击动作
    /// </summary>
    public bool ignoreDefenseAni { get { return mSkillActionData.ignoreDefenseAni > 0; } }
    /// <summary>
    /// 所有人 忽略朝向自己的目标
    /// </summary>
    public bool ignoreLookTargeter { get { return mSkillActionData.ignoreLookTargeter > 0; } }

    /// <summary>
    /// 返回伤害系数
    /// </summary>
    /// <param name="_count"></param>
    /// <returns></returns>
    public int GetDamageRate(int _count)
    {
        // One-based, unlike GetDamageTime: hit 1 reads the first rate, and 0 or past the end gives
        // 0.
        if (_count >= 1 && _count <= mListDamageMultiple.Count)
        {
            return mListDamageMultiple[_count - 1];
        }
        return 0;
    }
}
