/*
 * A scroll row that renders one guild member from its TeamInfo data: name, post, level,
 * contributions, career, country, language, avatar and online state. The owning list supplies two
 * delegates: isSelect decides whether the selection marker shows, and actionClickTeamNumber
 * receives clicks. RefreshUI runs whenever the bound data changes and ends by re-evaluating the
 * selection, even for an empty row. Revert releases the avatar texture loaded into mTexIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildNumberUI : BetterScrollObject 
{
    public System.Action<TeamInfo> actionClickTeamNumber;

    public System.Func<TeamInfo, bool> isSelect;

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

    public UISprite mSprIcon;
    public UITexture mTexIcon;

    public UISprite mSpPlayerBg;
    
    public Transform mTrSelect;

    private Color bgOldColor;

    protected override void OnInit()
    {
        bgOldColor = mSpPlayerBg.color;
        UIEventListener.Get(mLabContribution.gameObject).onClick = OnClickContributionTips;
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
            // Shown as daily/total, e.g. 30 contributed today out of 1200 overall reads "30/1200".
            mLabContribution.text = nowTeamInfo.daily_guild_contribution.ToString() + "/" + nowTeamInfo.guildContribution.ToString();
            mSprCareer.spriteName = nowTeamInfo.careerIcon;
            // A language value of 0 is treated as 1 before the cast, so members with no language
            // set still get a label text.
            mLabLanguage.text = LoaderManager.Instance.GetLanguageText((LanguageType)(nowTeamInfo.language == 0 ? 1 : nowTeamInfo.language));

            GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, nowTeamInfo.id, nowTeamInfo.icon,nowTeamInfo.nowIconUrl);
            // The local player's own row gets a distinct background sprite; every other row uses
            // the default one.
            mSpPlayerBg.spriteName = info.id == MyTeamInfo.Instance.id ? "List_bg_9" : "List_bg_7";

            GuildInfo myGuildInfo = GuildManager.Instance.GetMyGuild();
            // If the guild is not loaded, the member is drawn as offline: greyed out, with grey
            // level text and an off-time string.
            if (myGuildInfo != null && myGuildInfo.isOnLine(info.id))
            {
                mLabOffLineTime.text =LanguageManager.Instance.GetLanguage(36);
                Utils.SetGrey(mTrData, false);
                mLabLevel.color = GameUtils.GetQualityColor(nowTeamInfo.townLevelQulityCount);
            }
            else
            {
                mLabOffLineTime.text = GameUtils.GetCommonOffTimeString(info. offLineTime);
                Utils.SetGrey(mTrData, true);
                mLabLevel.color = Color.grey;
            }
        }
        // This also runs when Data is null, which hides the marker on empty rows.
        RefreshSelect();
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
        TeamInfo info = nowTeamInfo;
        if (info == null)
        {
            Utils.SetActive(mTrSelect, false);
        }
        else
        {
            // With no isSelect delegate assigned, the marker stays hidden.
            Utils.SetActive(mTrSelect, isSelect != null && isSelect(info));
        }
    }

    //点击贡献提示
    void OnClickContributionTips(GameObject go)
    {
        string content = LanguageManager.Instance.GetLanguage(2852);
        // The tip window receives the text, a position derived from the contribution label, and a
        // centered side.
        UIManager.Instance.OpenWindowByParamList<TipsWindow>(new List<object>() { content, Utils.GetOffPosition(mLabContribution.transform, mLabContribution.transform), TipsShowSideType.center });
    }

    public void OnClickNumber()
    {
        // Clicks on a row that has no data are ignored.
        if (actionClickTeamNumber != null && Data != null)
        {
            actionClickTeamNumber(nowTeamInfo);
        }
    }
}
