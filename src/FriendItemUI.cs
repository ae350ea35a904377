/*
 * Row of a collapsible friend list that draws either a group header or a single friend, depending
 * on the bound FriendNodeInfo. Headers show the group name, an online/total count and an arrow
 * that turns when the group is open. Friend rows show the icon, career, town level and online
 * state, greyed when the friend is offline. The owner supplies three callbacks: header clicks go
 * to actionClickFriendList, friend clicks go to actionSelectFriendInfo, and funIsSelect decides
 * the highlight.
 */
using UnityEngine;
using System;

/// <summary>
/// 移动到Scrollview里面显示的角色节点
/// </summary>
public class FriendItemUI : BetterScrollObject
{
	public Action<FriendInfo> actionSelectFriendInfo;
	public Action<FriendNodeInfo> actionClickFriendList;
	public Func<FriendInfo, bool> funIsSelect;

	public Transform mTrNode;
	public Transform mTrListNode;

	public Transform mTrIcon;
	public UISprite mSprIcon;
	public UITexture mTexIcon;
	public UISprite mSprCareerIcon;
	public UISprite mSprSelect;
	public UILabel mLabName;
	public UILabel mLabLevel;
	public UILabel mLabOnLineInfo;

	public UILabel mLabListName;
	public UILabel mLabListNum;
	public Transform mTrOpenFlag;

	protected override void OnInit()
	{
	}

	private FriendNodeInfo nowFirendInfo
	{
		get
		{
			if (Data != null)
			{
				return (FriendNodeInfo)Data;
			}
			
			return null;
		}
	}

	protected override void OnChange()
	{
		if (nowFirendInfo != null)
		{
			RefreshUI();
		}
	}

	public void RefreshUI()
	{
		FriendNodeInfo _info = nowFirendInfo;
		if (_info == null)
		{
			return;
		}

		// Only one of the two child subtrees is active, chosen by isListNode, which is true when
		// no FriendInfo is attached.
		if (_info.isListNode)
		{
			Utils.SetActive(mTrNode ,false);
			Utils.SetActive(mTrListNode, true);

			mLabListName.text = LanguageManager.Instance.GetFriendListTypeName(_info.friendType);
			mLabListNum.text = FriendsManager.Instance.GetFriendOnLineNum(_info.friendType) + "/" + FriendsManager.Instance.GetFriendNum(_info.friendType);
			if (_info.isOpen)
			{
				// An open group turns the flag -90 degrees about Z, and a closed one resets it to
				// no rotation.
				mTrOpenFlag.localRotation = Quaternion.Euler(0f, 0f, -90f);
			}
			else
			{
				mTrOpenFlag.localRotation = Quaternion.identity;
			}
		}
		else
		{
			Utils.SetActive(mTrNode, true);
			Utils.SetActive(mTrListNode, false);

			SetFriend(_info.friendInfo);
		}
	}

	public void SetFriend(FriendInfo _finfo)
	{
		GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, _finfo.teamInfo.id, _finfo.teamInfo.icon, _finfo.teamInfo.nowIconUrl);
		GameUtils.SetGreyBtn(mTrIcon, !_finfo.isOnLine, false);
		mSprCareerIcon.SetGrey(!_finfo.isOnLine);
		mLabName.text = _finfo.name;
		mSprCareerIcon.spriteName = _finfo.teamInfo.careerIcon;
		mLabLevel.text = _finfo.teamInfo.townLevel.ToString();
		// Offline friends get a grey level label; online ones get the quality colour for
		// townLevelQulityCount.
		mLabLevel.color = _finfo.isOnLine ? GameUtils.GetQualityColor(_finfo.teamInfo.townLevelQulityCount) : Color.grey;

		mLabOnLineInfo.text = LanguageManager.Instance.GetLanguage(_finfo.isOnLine ? "Friend09" : "Friend12");
		RefreshSelect();
	}

	public void Revert()
	{
		if(mTexIcon.mainTexture != null)
		{
			LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
			mTexIcon.mainTexture = null;
		}
	}

	public void OnClickFriendInfo()
	{
		FriendNodeInfo _fnInfo = nowFirendInfo;
		if (_fnInfo != null && _fnInfo.friendInfo != null)
		{
			FriendsManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.firend, _fnInfo.friendInfo.teamInfo);
		}
	}
	
	public void OnClickFriendOp()
	{
		FriendNodeInfo _fnInfo = nowFirendInfo;
		if (_fnInfo != null)
		{
			if (_fnInfo.isListNode)
			{
				if (actionClickFriendList != null)
				{
					actionClickFriendList(_fnInfo);
				}
			}
			else
			{
				if (actionSelectFriendInfo != null && _fnInfo.friendInfo != null)
				{
                    // For a blocked player the team-info notice is raised first, and the selection
                    // callback still runs afterwards.
                    bool isBlack = FriendsManager.Instance.IsBlack(_fnInfo.friendInfo.id);
					if (isBlack)
					{
						OnClickFriendInfo();
					}
					actionSelectFriendInfo(_fnInfo.friendInfo);
				}
			}
		}
	}

	public void RefreshSelect()
	{
		FriendNodeInfo _fnInfo = nowFirendInfo;
		if (_fnInfo != null)
		{
			// The highlight shows only when a predicate is set and returns true; for a header row
			// the predicate receives null.
			Utils.SetActive(mSprSelect, funIsSelect != null && funIsSelect(_fnInfo.friendInfo));
		}
	}
}
