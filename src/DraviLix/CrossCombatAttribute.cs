/*
 * Enums for cross-server combat: attribute keys, the duel state, and the state and win state of
 * the king fight, each starting at 0.
 */
using System;


namespace DraviLix
{
    public enum CrossCombatAttribute
    {
        /// <summary>
        /// start is 0 and has no comment; the named attributes run from 1 to 13.
        /// </summary>
        start = 0,
        num = 1, //单挑当前排名，0未上榜
        challenge_count = 2,//挑战次数限制
        relive_count = 3,//复活次数限制
        atk = 4,//怪物数值：基础-物攻
        matk = 5,//怪物数值：基础-法攻
        def = 6,//怪物数值：基础-物防
        mdef = 7,//怪物数值：基础-法防
        hp = 8,//怪物数值：基础-生命
        honor = 9,//vb: 荣誉
        exp = 10,//经验
        rank = 11,//排名
        killcount = 12, //四强赛，击溃次数
        die = 13,
    }

    /// <summary>
    /// 跨服决斗状态
    /// </summary>
    [Serializable]
    public enum CrossCombatState
    {
        wait = 0,
        start = 1,
        end = 2
    }

    //目前限定阶段通过时间控制，进程需逐时同步，故状态变化通过系统通知，无需数据保存
    [Serializable]
    public enum CrossKingFightState
    {
        wait = 0,
        start = 1,
        fight = 2,
        ready = 3,
        end = 4
    }

    [Serializable]
    public enum CrossKingFightWinState
    {
        ready = 0,
        win = 1,
        lost = 2
    }
}
