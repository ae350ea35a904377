using System;

namespace DraviLix
{
    [Serializable]
    public enum HangState
    {
        /// <summary>
        /// NONE is 0, so an unset state reads as NONE.
        /// </summary>
        NONE = 0, //无
        SEEK = 1, //图找怪
        COMBAT = 2, //战斗中
        RESULT = 3//获得战利品
    }
}
