/*
 * Scroll-list row for an existing friend, showing name, career, friend points, state text and
 * level from the bound FriendInfo. OnInit looks up these labels by child name. The row's buttons
 * open a personal chat with that friend or raise the team-info notice for them.
 */
using UnityEngine;

/// <summary>
/// 移动到Scrollview里面显示的角色节点
/// </summary>
public class FriendListItemUI :BetterScrollObject 
{
	private UILabel mLabName;
	private UILabel mLabCareer;
	private UILabel mLabFriendPoint;
	private UILabel mLabState;
	private UILabel mLabLevel;
	
	protected override void OnInit()
	{
		mLabName = this.transform.Find("name").GetComponent<UILabel>();
		mLabCareer = this.transform.Find("career").GetComponent<UILabel>();
		mLabFriendPoint = this.transform.Find("friendpoint").GetComponent<UILabel>();
		mLabState = this.transform.Find("state").GetComponent<UILabel>();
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
			mLabName.text = _info.name;
			mLabCareer.text = _info.careerName;
			mLabFriendPoint.text = _info.friendpoint.ToString();
			mLabState.text = _info.stateStr;
			mLabLevel.text = _info.level.ToString();		
		}
	}
	
	public void OnClickChat()
	{
		// The chat target is stored on ChatManager before the chat window opens with the personal
		// channel as its parameter.
		ChatManager.Instance.SetPersonalChat(nowFriendInfo);
		UIManager.Instance.OpenWindowByParam<ChatWindow>(DraviLix.ChatChannel.personal);
	}
	
	public void OnClickOp()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info!=null)
		{
			FriendsManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.firend, _info.teamInfo);
		}
	}
}
