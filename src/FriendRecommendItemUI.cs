/*
 * Scroll-list row for a recommended player, showing name, career, state and level and offering
 * chat or a friend application. OnInit finds the labels and the two marker nodes by child name.
 * RefreshUI shows the recommend node and hides the hasrecommend node. OnClickRecommend sends an
 * application with an empty string as its second argument and then redraws the row.
 */
using UnityEngine;
using System;

/// <summary>
/// 移动到Scrollview里面显示的角色节点
/// </summary>
public class FriendRecommendItemUI : BetterScrollObject
{
	private UILabel mLabName;
	private UILabel mLabCareer;
	private UILabel mLabState;
	private UILabel mLabLevel;

	private Transform mTrRecommend;
	private Transform mTrHasRecommend;

	protected override void OnInit()
	{
		mLabName = this.transform.Find("name").GetComponent<UILabel>();
		mLabCareer = this.transform.Find("career").GetComponent<UILabel>();
		mLabState = this.transform.Find("state").GetComponent<UILabel>();
		mLabLevel = this.transform.Find("level").GetComponent<UILabel>();

		mTrRecommend = this.transform.Find("recommend");
		mTrHasRecommend = this.transform.Find("hasrecommend");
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
			mLabState.text = _info.stateStr;
			mLabLevel.text = _info.level.ToString();
			Utils.SetActive(mTrRecommend,true);
			Utils.SetActive(mTrHasRecommend, false);
		}
	}
	
	public void OnClickChat()
	{
		// Stores this player as the personal-chat target before opening the chat window on the
		// personal channel.
		ChatManager.Instance.SetPersonalChat(nowFriendInfo);
		UIManager.Instance.OpenWindowByParam<ChatWindow>(DraviLix.ChatChannel.personal);
	}
	
	public void OnClickRecommend()
	{
		FriendInfo _info = nowFriendInfo;
		if (_info != null)
		{
			MsgManager.Instance.SendFriendApplyReq(_info.id, String.Empty);
			RefreshUI();
		}
	}
}
