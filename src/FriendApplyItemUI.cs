/*
 * Scroll-list row for one pending friend application, letting the player accept or decline it.
 * OnInit looks up the icon, name and level widgets by child name, and OnChange redraws them from
 * the bound FriendInfo. Both click handlers send an add reply with the applicant's id and a true
 * or false flag.
 */
using UnityEngine;

/// <summary>
/// 移动到Scrollview里面显示的角色节点
/// </summary>
[System.Obsolete("Use 'FriendAddItemUI' instead")]
public class FriendApplyItemUI : BetterScrollObject
{
	private UISprite mSprIcon;
	private UILabel mLabName;
	private UILabel mLabLevel;
	
	protected override void OnInit()
	{
		mSprIcon = this.transform.Find("icon").GetComponent<UISprite>();
		mLabName = this.transform.Find("name").GetComponent<UILabel>();
		mLabLevel = this.transform.Find("level").GetComponent<UILabel>();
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
		}
	}
	
	public void OnClickOk()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info != null)
		{
			// Accepting stops here with a notice once the friend count has reached friendLimitNum,
			// so no request is sent.
			if (FriendsManager.Instance.GetFriendNum(DraviLix.FriendListType.friend) >= GameParamData.Instance.friendLimitNum)
			{
				GameNotice.ShowNotice(629);
				return;
			}
			MsgManager.Instance.SendFriendAddReq(_info.id, true);
		}
	}
	
	public void OnClickCancel()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info != null)
		{
			MsgManager.Instance.SendFriendAddReq(_info.id, false);
		}
	}
}
