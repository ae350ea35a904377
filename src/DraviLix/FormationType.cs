/*
 * Serializable formation kinds from 1: single player, 1v1, 3v3, guild boss, activity.
 */
using System;

namespace DraviLix
{
    [Serializable]
    public enum FormationType
    {
        normal = 1,  //1默认-单人
        pvp1v1 = 2,   //2 1v1
        pvp3v3 = 3,   //3 3v3
        guildboss = 4,
        Activity = 5
    }
}
