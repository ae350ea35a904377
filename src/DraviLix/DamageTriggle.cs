namespace DraviLix
{
    /// <summary>
    /// 伤害触发类型
    /// </summary>
    public enum DamageTriggle
    {
        none = 0,
        yuanhu = 1,  //援护，担任非暴击技能目标，不触发吸血（不触发本被动）
        fanji = 2,   //反击，被非暴击技能命中（不触发吸血，不触发本被动）
        /// <summary>
        /// The @ prefix lets the keyword global be used as a member name.
        /// </summary>
        @global = 3,    //受击全局（不触发吸血）
        owner = 4,   //攻击自身，主要用于治疗
    }

    /// <summary>
    /// 伤害类型
    /// </summary>
    public enum DamageType
    {
        /// <summary>
        /// Values 0 to 15 set explicitly; keep them fixed.
        /// </summary>
        gongji = 0,     //攻击
        shanbi = 1,     //闪避
        baoji = 2,      //暴击
        fuhuo = 3,  //复活
        onlydamage = 4,  //只伤害
        hidedamage = 5,  //隐秘伤害
        onlybuff = 6,  //只表现buff
        yuanhu = 7,    //援护
        fanshang = 8,  //反伤
        attackbuff = 9,  //攻击前生效buff
        deathrecovery = 10,  //回血触发的buff
        ansha = 11,//暗杀
        absorb = 12,//mp转移伤害
        benji = 13,//普通攻击暴击
        xixue = 14, //吸血表现
        grabpet = 15 //捕捉表现
    }
}
