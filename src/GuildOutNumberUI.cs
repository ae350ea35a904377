/*
 * A scroll row used in the member-removal list. It renders a guild member like the regular member
 * row, but it takes its selection state from the shared GuildManager.mListOutMenber list instead
 * of a delegate. A member shows as selected when their id is in that list, which switches both the
 * marker and the background sprite. The owning window toggles ids in the list and then calls
 * RefreshSelect on every row.
 */
using UnityEngine;
using DraviLix;

public class GuildOutNumberUI : BetterScrollObject 
{
    public System.Action<TeamInfo> actionClickTeamNumber;

    public Transform mTrData;
    public UILabel mLabName;
    //职位
    public UILabel mLabPost;
    //等级
    public UILabel mLabLevel;
    public UISprite mSprCareer;
    //国家
    public UISprite mSprCountry;
    //语言
    public UILabel mLabLanguage;
    //贡献
    public UILabel mLabContribution;
    //不在线时间
    public UILabel mLabOffLineTime;

    public UISprite mSpPlayerIcon;
    public UITexture mTexIcon;

    public UISprite mSpPlayerBg;

    public Transform mTrSelect;

    protected override void OnInit()
    {
        // The marker starts hidden until data is bound and the shared list is consulted.
        Utils.SetActive(mTrSelect, false);
    }

    public TeamInfo nowTeamInfo
    {
        get
        {
            if (Data != null)
            {
                return (TeamInfo)Data;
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
        TeamInfo info = nowTeamInfo;
        if (info != null)
        {
            mLabName.text = nowTeamInfo.name;
            mSprCountry.spriteName = nowTeamInfo.GetCountryIcon();
            mLabPost.text = nowTeamInfo.guildIdentityName;
            mLabLevel.text = nowTeamInfo.townLevel.ToString();
            mLabContribution.text = nowTeamInfo.daily_guild_contribution.ToString() + "/" + nowTeamInfo.guildContribution.ToString();
            mSprCareer.spriteName = nowTeamInfo.careerIcon;
            // A language value of 0 is mapped to 1 before the cast, as in the regular member row.
            mLabLanguage.text = LoaderManager.Instance.GetLanguageText((LanguageType)(nowTeamInfo.language == 0 ? 1 : nowTeamInfo.language));

            GameUtils.SetPlayerIcon(mSpPlayerIcon, mTexIcon, nowTeamInfo.id, nowTeamInfo.icon, nowTeamInfo.nowIconUrl);

            GuildInfo myGuildInfo = GuildManager.Instance.GetMyGuild();
            if (myGuildInfo != null && myGuildInfo.isOnLine(info.id))
            {
                mLabOffLineTime.text = LanguageManager.Instance.GetLanguage(36);
                Utils.SetGrey(mTrData, false);
                mLabLevel.color = GameUtils.GetQualityColor(nowTeamInfo.townLevelQulityCount);
            }
            else
            {
                mLabOffLineTime.text = GameUtils.GetCommonOffTimeString(info.offLineTime);
                Utils.SetGrey(mTrData, true);
                mLabLevel.color = Color.grey;
            }

            Utils.SetActive(mTrSelect, GuildManager.Instance.mListOutMenber.Contains(info.id));
            // RefreshSelect repeats the marker check and also sets the background: List_bg_8 for
            // members queued for removal, List_bg_7 otherwise.
            RefreshSelect();
        }

    }

    public void Revert()
    {
        if (mTexIcon.mainTexture != null)
        {
            LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
            mTexIcon.mainTexture = null;
        }
    }

    public void RefreshSelect()
    {
        if (nowTeamInfo != null)
        {
            // The shared list is scanned on each call; with no data, the marker and background are
            // left as they were.
            bool isSelect = GuildManager.Instance.mListOutMenber.Contains(nowTeamInfo.id);
            Utils.SetActive(mTrSelect,isSelect);
            mSpPlayerBg.spriteName=isSelect?"List_bg_8":"List_bg_7";
        }
    }

    public void OnClickNumber()
    {
        if (actionClickTeamNumber != null)
        {
            actionClickTeamNumber(nowTeamInfo);
        }
    }
}
