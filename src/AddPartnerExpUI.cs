/*
 * Shows one source of partner experience as a scroll-list row. The source is either an item from
 * the bag, or the special hang-up experience card. With no Data, the row shows a placeholder.
 * RefreshUI redraws everything, while RefreshNum updates only the owned-count label. Taps on the
 * hang-up card are handled here, and every other press and release is passed to actionOnClickItem.
 */
using UnityEngine;
using System;
using DraviLix;

public class AddPartnerExpUI : BetterScrollObject
{
    /// <summary>
    /// Receives the press state (true on press, false on release) and the row's item, which may be
    /// null.
    /// </summary>
    public Action<bool, ItemInfo> actionOnClickItem;
    public Transform tr;

    public UILabel mLabName;
    public UILabel mLabDes;
    public UISprite mSprIcon;
    public UILabel mLabNum;
    public Transform mTrBk;
    public UIEventListener mLisBk;

    protected override void OnInit()
    {
        // Set as onPress so OnClickItem sees both press and release.
        mLisBk.onPress = OnClickItem;
    }

    public ItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ItemInfo)Data;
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
        if (nowInfo != null)
        {
            // The hang-up card shows the experience of the current hang-up chapter level with a
            // fixed icon, and has no count.
            if (nowInfo.subType == ItemSubType.hangupexpcard)
            {
                ChapterLevelInfo info = HangUpManager.Instance.GetHangUpChapterLevelInfo();
                mLabDes.text = LanguageManager.Instance.GetLanguage(7705, info.showExp);
                mSprIcon.SetAtlasAndSpriteName("Comomatlas", "guaji_3D");
                mLabName.text = LanguageManager.Instance.GetLanguage(2890);
                Utils.SetActive(mLabNum, false);
            }
            else
            {
                mLabDes.text = LanguageManager.Instance.GetLanguage(nowInfo.simpleDesLid, nowInfo.itemValue);
                mLabName.text = nowInfo.name;
                GameUtils.SetBagItemIcon(mSprIcon, nowInfo);
                int count = BagManager.Instance.GetItemCountByConfigID(nowInfo.configID, Place.BAG);
                // A count of 0 means no required amount: the label shows only when the player owns
                // some. Otherwise it shows owned against required, for example "3/5".
                if (nowInfo.count == 0)
                {
                    Utils.SetActive(mLabNum, count > 0);
                    mLabNum.text = count > 0 ? count.ToString() : 0.ToString();
                }
                else
                {
                    Utils.SetActive(mLabNum, true);
                    mLabNum.text = count + "/" + nowInfo.count;
                }
            }

        }
        else
        {
            // Placeholder for an empty row, with a fixed icon and language texts 483/484.
            mSprIcon.SetAtlasAndSpriteName("Comomatlas", "guild_3D");
            Utils.SetActive(mLabNum, false);
            mLabName.text = LanguageManager.Instance.GetLanguage(483);
            mLabDes.text = LanguageManager.Instance.GetLanguage(484);
        }
    }

    /// <summary>
    /// Repeats only the count logic of RefreshUI, so callers can update stock after bag changes
    /// without redrawing the name, description or icon.
    /// </summary>
    public void RefreshNum()
    {
        if (nowInfo != null)
        {
            if (nowInfo.subType == ItemSubType.hangupexpcard)
            {
                Utils.SetActive(mLabNum, false);
            }
            else
            {
                int count = BagManager.Instance.GetItemCountByConfigID(nowInfo.configID, Place.BAG);
                if (nowInfo.count == 0)
                {
                    Utils.SetActive(mLabNum, count > 0);
                    mLabNum.text = count > 0 ? count.ToString() : 0.ToString();
                }
                else
                {
                    Utils.SetActive(mLabNum, true);
                    mLabNum.text = count + "/" + nowInfo.count;
                }
            }
        }
    }

    public void OnClickItem(GameObject _go, bool _state)
    {
        // The hang-up card acts only on press and ignores release. It is refused during combat
        // (notice 707). If hang-up is already running, it is reactivated; otherwise it is refused
        // in a team with more than one combat member (notice 189) or opens the hang-up window.
        if (nowInfo != null && nowInfo.subType == ItemSubType.hangupexpcard)
        {
            if (!_state)
                return;
            if (MainGame.Instance.isInCombat)
            {
                GameNotice.ShowNotice(707);
                return;
            }
            if (MyTeamInfo.Instance.isHangUp)
            {
                HangUpManager.Instance.SetHangUpActiveTrue();
            }
            else
            {
                if (MyTeamInfo.Instance.hasTeam && MultiTeamManager.Instance.GetTeamCombatNum() > 1)
                {
                    GameNotice.ShowNotice(189);
                    return;
                }
                if (nowInfo == null)
                {
                    GameNotice.ShowNotice(799);
                }
                else
                {
                    HangUpManager.Instance.OpenHangupWnd();
                }
            }
        }
        else
        {
            // Every other item forwards both press and release unchanged, leaving tap or hold
            // handling to the subscriber.
            if (actionOnClickItem != null)
                actionOnClickItem(_state, nowInfo);
        }
    }
}
