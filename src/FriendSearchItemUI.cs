/*
 * Scroll-list row for a player found by search, showing the icon sprite, formatted level, name and
 * career from the bound FriendInfo. Clicking OK sends a friend application for that id and deletes
 * the player from the search list that FriendsManager holds.
 */
using UnityEngine;

/// <summary>
/// 搜索到的玩家
/// </summary>
public class FriendSearchItemUI : BetterScrollObject
{
	private UISprite mSprIcon;
	private UILabel mLabName;
	private UILabel mLabLevel;
	private UILabel mLabCareer;
	
	protected override void OnInit()
	{
		mSprIcon = this.transform.Find("icon").GetComponent<UISprite>();
		mLabName = this.transform.Find("name").GetComponent<UILabel>();
		mLabLevel = this.transform.Find("level").GetComponent<UILabel>();
		mLabCareer = this.transform.Find("career").GetComponent<UILabel>();
	}
	
	private FriendInfo nowFriendInfo
	{
		get
		{
			if (Data != null)
			{
				return (FriendInfo)Data;
			}
			
			return null;
		}
	}
	
	protected override void OnChange()
	{
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info != null)
		{
			mSprIcon.spriteName = _info.icon;
			mLabLevel.text = GameUtils.GetLevelString(_info.level);
			mLabName.text = _info.name;
			mLabCareer.text = _info.careerName;
		}
	}
	
	public void OnClickOk()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info != null)
		{
			MsgManager.Instance.SendFriendApplyReq(_info.id, "0");
			// The id comes from the info read before the deletion, so the request and the removal
			// target the same player.
			FriendsManager.Instance.DelFriend(DraviLix.FriendListType.search, _info.id);
		}
	}
}
