/*
 * A scroll row for one guild talent that shows its type icon, its icon and its current/max level,
 * where the maximum depends on the guild's level. The owning window supplies actionIsSelect to
 * decide whether the selection marker shows and actionClickTalent to receive clicks.
 */
using UnityEngine;
using System;
using DraviLix;

public class GuildTalentUI : BetterScrollObject 
{
    public Action<GuildTalentInfo> actionClickTalent;

    public Func<GuildTalentInfo, bool> actionIsSelect;

    public UISprite mSprSkillType;
    public UISprite mSprIcon;
    public UILabel mLabLevel;

    public Transform mTrSelect;

    protected override void OnInit()
    {
        
    }

    public GuildTalentInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (GuildTalentInfo)Data;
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
        GuildTalentInfo tmpInfo = nowInfo;
        if (tmpInfo != null)
        {
            GuildInfo guild = GuildManager.Instance.GetMyGuild();
            if (guild == null)
            {
                // Without a loaded guild the row is left as it was, and RefreshSelect is skipped
                // as well.
                return;
            }

            mSprSkillType.spriteName = tmpInfo.othericon;

            int maxLv = tmpInfo.GetMaxLevel(guild.level);

            mSprIcon.spriteName = tmpInfo.icon;
            mLabLevel.text = tmpInfo.level + "/" + maxLv;
            // A maximum of 0 greys the whole row, e.g. a level-0 talent reads "0/0"; the talent
            // window treats the same case by showing the talent's opening level.
            if (maxLv == 0)
            {
                Utils.SetGrey(transform, true);
            }
            else
            {
                Utils.SetGrey(transform, false);
            }
        }

        RefreshSelect();
    }

    public void RefreshSelect()
    {
        // With no delegate assigned, the marker stays hidden.
        if (actionIsSelect != null && actionIsSelect(nowInfo))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickGuildTalent()
    {
        if (actionClickTalent != null)
        {
            actionClickTalent(nowInfo);
        }
    }
}
