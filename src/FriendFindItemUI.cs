/*
 * Inspector-wired scroll-list row showing a friend's icon, name, level text and online state, with
 * a selection highlight that the owner toggles through SetSelect. RefreshUI greys the icon when
 * the friend is offline and picks the online or offline text from isOnLine. A click either raises
 * the team-info notice or passes the bound FriendInfo to actionSelectFriendInfo, and Revert
 * releases the loaded icon texture.
 */
using System;
using UnityEngine;

/// <summary>
/// 移动到Scrollview里面显示的角色节点
/// </summary>
public class FriendFindItemUI : BetterScrollObject
{
	public Action<FriendInfo> actionSelectFriendInfo;

	public Transform mTrIcon;
	public UISprite mSprIcon;
	public UITexture mTexIcon;
	public UISprite mSprSelect;
	public UILabel mLabName;
	public UILabel mLabLevel;
	public UILabel mLabOnLineInfo;

	protected override void OnInit()
	{
	}

	public FriendInfo nowInfo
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
		FriendInfo _info = nowInfo;
		if (_info != null)
		{
			GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, _info.teamInfo.id, GameUtils.GetPartnerIconByPartnerID(_info.teamInfo.partnerID), _info.teamInfo.nowIconUrl);
			GameUtils.SetGreyBtn(mTrIcon,!_info.isOnLine,false);
			mLabName.text = _info.name;
			mLabLevel.text = _info.showlevel;
			mLabOnLineInfo.text = LanguageManager.Instance.GetLanguage(_info.isOnLine ? "Friend09" : "Friend12");
		}
	}
	public void Revert()
	{
		// Frees the texture through the loader by its name and clears the reference, so a second
		// Revert does nothing.
		if( mTexIcon.mainTexture != null)
		{
			LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
			mTexIcon.mainTexture = null;
		}
	}
	public void OnClickFriendInfo()
	{
		if (nowInfo != null)
		{
			FriendsManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.firend, nowInfo.teamInfo);
		}
	}
	
	public void OnClickSelectFriend()
	{
		if (actionSelectFriendInfo != null && nowInfo != null)
		{
			actionSelectFriendInfo(nowInfo);
		}
	}
	
	public void SetSelect(bool _select)
	{
		Utils.SetActive(mSprSelect, _select);
	}
}
