/// <summary>
/// 用于采样的服务器场景，主要为了区分需要sample的值
/// </summary>
public enum PingSampling
{
    /// <summary>
    /// No explicit values, so member order sets each code; append new members only.
    /// </summary>
    HeartConn,  // 游戏Connected状态下的heart ping包（保守采样调整策略）
    Move,//移动（线上跑验证包）
    Rank//排行榜（线上跑验证包）
}
