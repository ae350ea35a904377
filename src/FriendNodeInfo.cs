/*
 * Entry of the grouped friend list: it is a group header when friendInfo is null, and one friend
 * otherwise.
 */
using UnityEngine;

public class FriendNodeInfo
{
	public DraviLix.FriendListType friendType;
	public FriendInfo friendInfo;
	public bool isOpen = false;
	public bool isListNode
	{
		get
		{
			return friendInfo == null;
		}
	}
}
