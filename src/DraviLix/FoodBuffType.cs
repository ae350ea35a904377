using System;

namespace DraviLix
{
    /// <summary>
    /// 降神脯类型
    /// </summary>
    [Serializable]
    public enum FoodBuffType
    {
        /// <summary>
        /// exp is 0, so an unset buff type reads as exp.
        /// </summary>
        exp = 0,
        attirbute = 1,//属性类
    }
}
