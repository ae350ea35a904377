namespace DraviLix
{
    /// <summary>
    /// 攻击范围类型
    /// </summary>
    public enum AttackRangeType
    {
        /// <summary>
        /// Values set explicitly, 0 to 5; keep them when reordering.
        /// </summary>
        Target = 0, //指定目标
        TargetRow = 1, //指定目标所在的行
        TargetCol = 2, //指定目标所在的列
        TargetCross = 3, //指定目标的十字线
        TargetSide = 4, //指定目标的两侧
        TargetRadom = 5  //随机指定目标
    }
}
