/*
 * Scroll-list row for a player on the block list, showing name, career and level from the bound
 * FriendInfo. RefreshUI writes to the labels OnInit finds by child name, so those children must
 * exist under the row.
 */
using UnityEngine;

/// <summary>
/// 黑名单玩家
/// </summary>
public class FriendBlackItemUI :BetterScrollObject 
{
	private UILabel mLabName;
	private UILabel mLabCareer;
	private UILabel mLabLevel;

	protected override void OnInit ()
	{
		mLabName = this.transform.Find("name").GetComponent<UILabel>();
		mLabCareer = this.transform.Find("career").GetComponent<UILabel>();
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
			mLabLevel.text = _info.level.ToString();
		}
	}
	
	public void OnClickOp()
	{
		
	}

	public void OnClickCancel()
	{
		FriendInfo _info = nowFriendInfo;
		// Sends the block request with false for this player's id; without bound data nothing is
		// sent.
		if(_info != null)
		MsgManager.Instance.SendFriendBlackReq(_info.id,false);
	}
}
