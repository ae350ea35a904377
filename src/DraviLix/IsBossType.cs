/*
 * Serializable mob rank: 0 for an ordinary mob, 1 for a boss.
 */
using System;

namespace DraviLix
{
    [Serializable]
    public enum IsBossType
    {
        soldier=0,//小怪
        boss=1//boss
    }
}
