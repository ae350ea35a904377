using System;


namespace DraviLix
{
    /// <summary>
    /// buff移除类型
    /// </summary>
    public enum BuffRemoveType
    {
        /// <summary>
        /// Values set explicitly 0 to 5; gainanddebuff (4) is its own code, not a bit mix: 1 | 2 is
        /// 3, which is neutral.
        /// </summary>
        none = 0,
        gain = 1,
        debuff = 2,
        neutral = 3,
        gainanddebuff = 4,
        all = 5
    }

    [System.Serializable]
    public enum CROSS_ERROR_INFO
    {
        /// <summary>
        /// SUC is 0; ERR and KEY_OUT follow as 1 and 2.
        /// </summary>
        SUC = 0,
        ERR,
        KEY_OUT
    }

    /// <summary>
    /// 聊天频道
    /// </summary>
    public enum ChatChannel
    {
        /// <summary>
        /// 所有频道 主频道客户端处理
        /// </summary>
        all = 0,

        //（客户端详解（0.系统）：可以接收服务器的系统消息）
        /// <summary>
        /// 地图频道
        /// </summary>
        map = 1,

        ///     （客户端详解（1.世界房间）：同一服务器同一世界区域）
        /// <summary>
        /// 世界频道
        /// </summary>
        world = 2,

        ///     （客户端详解（2.帮会房间）：同一服务器只有帮会的玩家才可以在一起对话）
        /// <summary>
        /// 帮会频道
        /// </summary>
        guild = 3,

        ///     （客户端详解（3.队伍房间）：同一服务器只能加入队伍的玩家才可以在一起对话）
        /// <summary>
        /// 队伍频道
        /// </summary>
        team = 4,

        ///     （客户端详解（5.私聊房间）：消息不会在服务器端转发,只需要目标角色UID,装都一样）
        /// <summary>
        /// 私聊频道
        /// </summary>
        personal = 5, //不会在服务器端转发,只需要目标角色UID,无language,无setchannel

        /// <summary>
        /// system 6, crossteam 7, crchat 8; no member has 9.
        /// </summary>
        system = 6,
        crossteam = 7,//暂未跨服
        crchat = 8,//跨服聊天1v1&3v3
        /// <summary>
        /// 聊天多语种当做一个频道处理
        /// </summary>
        language = 10, //聊天多语种当做一个频道处理
        /// <summary>
        /// Language members run 11 to 28, kept apart from room channels 0 to 8 and language 10.
        /// </summary>
        Chinese = 11,
        ChineseTraditional = 12,
        English = 13,
        Korean = 14,
        Thailand = 15,
        Spain = 16,
        Turkey = 17,
        Portugal = 18,
        Indonesia = 19,
        Russia = 20,
        Arabic = 21,
        Vietnamese = 22,
        German = 23,
        French = 24,
        Italian = 25,
        Japanese = 26,
        Dutch = 27,
        Polish = 28,
    }

    [System.Serializable]
    public enum ClimbTowerMode
    {
        /// <summary>
        /// 简单模式
        /// </summary>
        easy = 1,

        /// <summary>
        /// 困难模式
        /// </summary>
        hard = 2
    }

    /// <summary>
    /// 传送类型
    /// </summary>
    [System.Serializable]
    public enum ClimbTowerTransferType
    {
        /// <summary>
        /// 进入
        /// </summary>
        none = 1,

        /// <summary>
        /// 向上
        /// </summary>
        to_last = 2,

        /// <summary>
        /// 向下
        /// </summary>
        to_next = 3
    }

    /// <summary>
    /// 战斗记录类型
    /// </summary>
    public enum CombatRecordType
    {
        none = 0,
        first = 1,
        fastest = 2
    }

    /// <summary>
    /// 技能目标选择类型
    /// </summary>
    public enum CombatSkillSelectType
    {
        /// <summary>
        /// none is 0; selection kinds are set explicitly 1 to 7.
        /// </summary>
        none = 0,
        live = 1,
        dead = 2,
        myself = 3,
        allLive = 4,
        allDead = 5,
        exceptMyLive = 6,
        exceptMyDead = 7
    }

    /// <summary>
    /// 战斗状态
    /// </summary>
    public enum CombatState
    {
        /// <summary>
        /// start is 0, so an unset combat state reads as start.
        /// </summary>
        start = 0,
        wait = 1,
        combat = 2,
        over = 3
    }

    /// <summary>
    /// 战斗类型
    /// </summary>
    [System.Serializable]
    public enum CombatType
    {
        fight = 0,
        view = 1,
        replay = 2
    }

    [System.Serializable]
    public enum CombinMaterialSubType
    {
        kuangshi = 1,
        mianma = 2,
        shicai = 3,
        tuzhi = 4,
        pengren = 5
    }

    public enum CopyMapType
    {
        /// <summary>
        /// easy and hard reuse the numbers 1 and 2 from ClimbTowerMode.
        /// </summary>
        none = 0,
        easy = 1,
        hard = 2,
        sealedgrounds = 3
    }
}
