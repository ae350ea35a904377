/*
 * Friend attribute keys from 0 to 4, and friend list kinds, where recommend is -1 and apply starts
 * at 1.
 */
using System;

namespace DraviLix
{
    [Serializable]
    public enum FriendAttribute
    {
        level = 0,
        friendly = 1,
        guildname = 2,
        name = 3,//备注
        career = 4
    }

    public enum FriendListType
    {
        recommend = -1,
        apply = 1,
        friend = 2,
        black = 3,
        teammate = 4,
        foe = 5,
        contact = 6,
        search =7
    }
}
