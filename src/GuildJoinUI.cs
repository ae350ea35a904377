/*
 * Displays one guild row in the guild browse or join list. RefreshUI fills in name, level,
 * prestige, member count, country, language and icon, and uses a different background for the
 * player's own guild. It shows an applied flag for guilds the guildless player has applied to, and
 * a top marker while the guild's leftTopTime is positive. The owning list supplies two callbacks:
 * actionSelect decides whether the row is highlighted and actionClickGuild receives the clicked
 * guild.
 */
using UnityEngine;
using DraviLix;

public class GuildJoinUI : BetterScrollObject {


    public System.Action<GuildInfo> actionClickGuild;
    /// <summary>
    /// Predicate used by OnRefreshSelect; if it is null, the row is never highlighted.
    /// </summary>
    public System.Func<GuildInfo, bool> actionSelect;

    #region SERIALIZE

    public Transform mTrFlag;

    public UILabel mLabName;

    public UILabel mLabLevel;

    public UILabel mLabPrestige;

    public UILabel mLabLanguage;

    public UILabel mLabNum;

    public UISprite mSprCountry;

    public Transform mTrSelect;

    public UISprite mSpbg;

	public Transform mTrTop;

	public UISprite mSprTopFlag;

	public UISprite mSpGuildIcon;


    private Color bgOldColor;

    protected override void OnInit ()
	{
        bgOldColor = mSpbg.color;
	}

    private GuildInfo nowGuildInfo
	{
		get
		{
			if (Data != null)
			{
				return Data as GuildInfo;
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
        GuildInfo mGuildInfo = nowGuildInfo;
        if (mGuildInfo == null)
        {
            return;
        }

		mSpbg.spriteName = mGuildInfo.id == MyTeamInfo.Instance.guildId ? "List_bg_9" : "List_bg_7";
		mLabName.text = mGuildInfo.name;
		mLabName.color = GameUtils.guildNameColor;
		mLabLevel.text = GameUtils.GetLevelString(mGuildInfo.level);
		mLabPrestige.text = mGuildInfo.prestige.ToString();
        GuildLevelData glInfo = mGuildInfo.GetLevelData();
        if (glInfo != null)
        {
			// Shown as current/max, for example 18/30; when there is no level data, the label is
			// left unchanged.
			mLabNum.text = mGuildInfo.numberCount.ToString() + "/" + glInfo.number;
        }
		mSprCountry.spriteName = mGuildInfo.GetCountryIcon();
		// A language value of 0 is shown as English.
		mLabLanguage.text = LoaderManager.Instance.GetLanguageText( mGuildInfo.guildLanguage == 0 ? LanguageType.English : (LanguageType)(mGuildInfo.guildLanguage));
		mSpGuildIcon.spriteName = mGuildInfo.GuildIconName;
        
        // The flag is shown only when the player has no guild and guildJionList contains this
        // guild; otherwise it is hidden.
        if (MyTeamInfo.Instance.guildId == 0)
        {
            Utils.SetActive(mTrFlag, true);
			if( MyTeamInfo.Instance.guildJionList.Contains(mGuildInfo.id) )
			{
				Utils.SetActive(mTrFlag, true);
			}
			else
			{
				Utils.SetActive(mTrFlag, false);
			}
        }
        else
        {
            Utils.SetActive(mTrFlag, false);
		}

		if( mGuildInfo.id == MyTeamInfo.Instance.guildId )
		{
			// For the player's own guild, the top time is read from GuildManager's copy rather
			// than the row data; if that copy is missing, mTrTop is left as it was.
			GuildInfo myGuild = GuildManager.Instance.GetMyGuild();
			if( myGuild != null )
			{
				Utils.SetActive( mTrTop, myGuild.leftTopTime > 0 );
			}
		}
		else
		{
			Utils.SetActive( mTrTop, mGuildInfo.leftTopTime > 0 );
		}


        OnRefreshSelect();
    }


    /// <summary>
    /// Public so the highlight can be updated alone, without a full RefreshUI.
    /// </summary>
    public void OnRefreshSelect()
    {
        if (actionSelect != null && actionSelect(nowGuildInfo))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
			Utils.SetActive(mTrSelect, false);
        }
    }
	#endregion

	#region Button Function
    public void OnClickJion()
    {
        GuildInfo _info = nowGuildInfo;
        if (_info != null)
        {
			// Requests the guild's purpose by id before handing the guild to the callback.
			MsgManager.Instance.SendGuildGetPurpose( (int)_info.id );
            if (actionClickGuild != null)
            {
                actionClickGuild(_info);

            }
        }
    }

	public void OnClickTop()
	{
		GuildInfo _info = nowGuildInfo;
		if( _info == null)
			return ;

		// Notice 426 shows leftTopTime divided by 60, so a value of 600 shows 10.
		GameNotice.ShowNotice( 426, null, null, null, (_info.leftTopTime / 60).ToString() );
	}
	#endregion
}
