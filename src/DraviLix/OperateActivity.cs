/*
 * Serializable kinds of prompt for an operated activity opening or closing, numbered 0 to 6.
 */
using System;
namespace DraviLix
{
    /// <summary>
    /// 运营活动开启，关闭的消息提示类型
    /// </summary>
    [Serializable]
    public enum OperateActivity
    {
        levelgift = 0,
        firstcost = 1,
        gametarget=2,
        holidaygift = 3,
        monthcost = 4,
        allcost = 5,
        sign=6
    }
}
