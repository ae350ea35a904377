using System.Collections.Generic;
using DraviLix;

/// <summary>
/// What the friends window remembers between openings: the friend that was selected and, per
/// friend group, whether the group was unfolded.
/// </summary>
public class WndNoteData
{
    public FriendInfo friendInfo;
    public Dictionary<FriendListType, bool> openInfo = new Dictionary<FriendListType, bool>();
}
