/*
 * Displays one pending applicant in a guild join-request list and lets the player accept or reject
 * that applicant. OnChange redraws the row from its bound ServerGuildAppyNumber, building a
 * TeamInfo from it so the shared icon, career and level helpers can be used. The same TeamInfo is
 * passed on when the player's icon is clicked. The accept button is shown only if the viewer's
 * guild title allows approving joins. Accepting first checks whether the guild has room.
 */
using UnityEngine;
using DraviLix;

public class GuildAppyNumberUI : BetterScrollObject {

	#region SERIALIZE
    public UISprite mSprIcon;			//头像
	public UITexture mTexIcon;
	public UISprite mSprCareerIcon;		//职业Icon
    public UILabel mLabName;			//姓名
	public UILabel mLabLevel;			//等级
	public Transform mTrOk;
    public UISprite mSpCountry;			//国家Icon
	/// <summary>
	/// Built in RefreshUI, so it stays null until a row with data has been drawn; OnClickPlayerIcon
	/// passes it on.
	/// </summary>
	private TeamInfo newInfo;

	#endregion

	#region Setup
	protected override void OnInit ()
	{}
	
	public ServerGuildAppyNumber appyNumber
	{
		get
		{
			if (Data != null)
			{
				return Data as ServerGuildAppyNumber;
			}
			
			return null;
		}
	}

	
	protected override void OnChange ()
	{
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		ServerGuildAppyNumber item = appyNumber;
		if (item != null)
		{
			newInfo = new TeamInfo();
			newInfo.id = appyNumber.id;
			newInfo.SetTeamAttribute(DraviLix.TeamAttribute.country,item.country);
			newInfo.name = appyNumber.name;
			newInfo.SetCareer(appyNumber.career);
			// The master partner's id is the applicant id multiplied by
			// GameUtils.masterPartnerIDParam.
			PartnerInfo partner = newInfo.AddPartner(newInfo.id * GameUtils.masterPartnerIDParam,appyNumber.partnerid,null);
			newInfo.masterPartner = partner;
			newInfo.level = appyNumber.level;

			mSpCountry.spriteName = newInfo.GetCountryIcon();
			mSprCareerIcon.spriteName = newInfo.careerIcon;
			GameUtils.SetPlayerIcon( mSprIcon, mTexIcon, newInfo.id, newInfo.icon, item.iconUrl);
			mLabName.text = item.name;
			mLabLevel.text = newInfo.townLevel.ToString();
			mLabLevel.color = GameUtils.GetQualityColor(newInfo.townLevelQulityCount);
			//公会权限判断
			GuildTitleData mGtd = LoaderManager.Instance.GetConfigData<GuildTitleData>(MyTeamInfo.Instance.guildIdentity);
			if(mGtd != null && mGtd.guildJoin == 1)
			{
				Utils.SetActive (mTrOk,true);
			}else{
				Utils.SetActive (mTrOk,false);
			}
		}
	}
	public void Revert()
	{
		// Releases the loaded player texture by name through LoaderManager before clearing the
		// reference.
		if( mTexIcon.mainTexture != null)
		{
			LoaderManager.Instance.RemoveUITexture( mTexIcon.mainTexture.name );
			mTexIcon.mainTexture = null;
		}
	}
	public void OnClickPlayerIcon()
	{
		if( appyNumber != null)
		{
			UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new System.Collections.Generic.List<object>(){newInfo,OperateFrom.guildJoinList});	
		}
	}

	
	#endregion

	#region Button Function
	/// <summary>
	/// 确定加入公会
	/// </summary>
	public void OnClickOk()
	{
		GuildInfo gInfo = GuildManager.Instance.GetMyGuild();
		if(gInfo != null)
		{
			GuildLevelData glData = gInfo.GetLevelData();
			// Rejects when one more member would exceed the cap: with a limit of 30 and 30
			// members, 30 < 31, so notice 658 is shown and nothing is sent.
			if(glData != null && glData.number < gInfo.numberCount + 1)
			{
				GameNotice.ShowNotice(658, null, null, null);
				return;
			}
			MsgManager.Instance.SedGuildConfirmJoinReq( appyNumber.id, true);
		}
	}
	/// <summary>
	/// 拒绝加入公会
	/// </summary>
	public void OnClickCancel()
	{
		// Sends a reject without any capacity or permission check.
		MsgManager.Instance.SedGuildConfirmJoinReq( appyNumber.id, false);
	}
	#endregion
}
