/*
 * Is one chapter cell in a copy-selection scroll, drawn from the CopyInfo held in Data. RefreshUI
 * picks the star sprite colour by copy type, then decides three things. First, whether to show the
 * pet preview. Second, whether the cell is locked by team level or by the total star count. Third,
 * how the unlocked star counter or hang-up marker looks. After that it refreshes the selection
 * highlight and greys the cell when it is locked. SetFlag shows a marker when a star reward has
 * been reached but not yet claimed. actionSelect and actionClickCopy are supplied by the owner,
 * which decides the selection and handles clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChapterUI : BetterScrollObject
{
    public System.Func<CopyInfo, bool> actionSelect;
    public System.Action<CopyInfo> actionClickCopy;

    public Transform mTrGetFlag;

    public Transform mTrData;
    public UISprite mSprIcon;
    public UISprite mSprSelect;
    public UILabel mLabName;

    public Transform mTrNowStar;
    public UILabel mLabNowStar;
    public UISprite mSprStar;

    // 解锁条件
    public Transform mTrLock;
    // 显示等级
    public Transform mTrOpenStar;
    public UISprite mSprOpenStar;
    public UILabel mLabOpenStar;
    public UILabel mLabLevel;

    public Transform mTrCanHangup;

    public Transform mTrShowPet;
    public UISprite mSprShowPetIcon;
    public UISprite mSprShowPetBk;
    public UISprite mSprShowPetRare;

    protected override void OnInit()
    {}

    public CopyInfo nowCopyInfo
    {
        get
        {
            if (Data == null)
                return null;
            return (CopyInfo)Data;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        CopyInfo copyInfo = nowCopyInfo;
        if (copyInfo == null)
            return;

        // Easy copies use the yellow star sprite; any other type uses the blue one.
        mSprStar.spriteName = copyInfo.type == CopyType.easy ? HangUpManager.yellowStar : HangUpManager.blueStar;
        mSprOpenStar.spriteName = copyInfo.type == CopyType.easy ? HangUpManager.yellowStar : HangUpManager.blueStar;

        mSprIcon.spriteName = copyInfo.icon;
        mLabName.text = copyInfo.chapterStr;

        bool isshowpet = false;
        // Scans the comma-separated reward ids for a tier flagged showPet that has already been
        // claimed. The claim check uses the tier's position i in the list, not its id.
        if (copyInfo.award != null && copyInfo.award != "")
        {
            List<int> l = Utils.GetIntListByComma(copyInfo.award);
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i] <= 0)
                    continue;
                CopyChapterStarData data = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(l[i]);
                if (data == null)
                    continue;
                if (data.showPet != 1)
                    continue;
                // Once such a pet reward is claimed, the preview below is hidden even though
                // showPetId is set.
                if (copyInfo.HasGetAward(i))
                {
                    isshowpet = true;
                    break;
                }
            }
        }

        Utils.SetActive(mTrShowPet, copyInfo.showPetId > 0 && !isshowpet);

        if (copyInfo.showPetId > 0)
        {
            PartnerInfo pinfo = PartnerInfo.NewPartnerInfo(copyInfo.showPetId, null);
            if (pinfo != null)
            {
                mSprShowPetIcon.spriteName = pinfo.icon;
                mSprShowPetRare.spriteName = pinfo.qualityIcon;

                // The rare-effect UI is created lazily on first need and reused, sized to the
                // background sprite and drawn one depth above the icon.
                if (copyInfo.canShowPetEffect)
                {
                    if (ui == null)
                        ui = GameUtils.GetPetRareUI(mSprShowPetIcon.transform);
                    ui.Refresh(mSprShowPetBk.width, mSprShowPetBk.height, mSprShowPetIcon.depth + 1);
                    Utils.SetActive(ui.transform, true);
                }
            }
        }
        else if (ui != null)
        {
            ui.ReverEffect();
            Utils.SetActive(ui.transform, false);
        }

        // Locked when either the team level is below openLevel or the stars earned for this copy
        // type fall short of needStar.
        if (MyTeamInfo.Instance.level < copyInfo.openLevel ||
            HangUpManager.Instance.GetAllStarCount(copyInfo.type) < copyInfo.needStar)
        {
            Utils.SetActive(mTrLock, true);
            Utils.SetActive(mTrNowStar, false);
            Utils.SetActive(mTrCanHangup, false);

            // Only one unlock hint is shown. If the stars suffice, the missing level is the
            // blocker and the level label shows; otherwise the star requirement shows. For
            // example, with needStar 10 and 12 stars but too low a level, only the level label
            // appears.
            Utils.SetActive(mLabLevel, HangUpManager.Instance.GetAllStarCount(copyInfo.type) >= copyInfo.needStar);
            mLabLevel.text = GameUtils.GetNoCareerShowLevel(copyInfo.openLevel);
            Utils.SetActive(mTrOpenStar, HangUpManager.Instance.GetAllStarCount(copyInfo.type) < copyInfo.needStar);
            mLabOpenStar.text = copyInfo.needStar.ToString();
        }
        else
        {
            Utils.SetActive(mTrLock, false);
            // isMaxStar
            Utils.SetActive(mTrNowStar, !copyInfo.isMaxStar());
            // A fully starred copy swaps its star counter for the hang-up marker.
            Utils.SetActive(mTrCanHangup, copyInfo.isMaxStar());

            // 正在挂机中的副本
            List<CopyChapterInfo> copychapterlist = HangUpManager.Instance.GetCopyChapterInfoList(copyInfo.configId, copyInfo.type);
            bool isHangUpCopy = false;
            if (copychapterlist != null)
            {
                foreach (CopyChapterInfo chap in copychapterlist)
                {
                    ChapterLevelInfo nowChapterInfo = HangUpManager.Instance.nowChapterLevelInfo;
                    int configid = chap.hangUpChapLevelId;
                    isHangUpCopy = MyTeamInfo.Instance.isHangUp && nowChapterInfo != null && nowChapterInfo.configid == configid;
                    if (isHangUpCopy)
                        break;
                }
            }

            if (!copyInfo.isMaxStar())
            {
                // For example, 5 stars out of 9 is shown as "5/9".
                mLabNowStar.text = copyInfo.NowStarCount + "/" + copyInfo.maxStar;
            }
        }

        RefreshSelect();
        // Uses the same lock test as above to grey the cell's data area.
        GameUtils.SetGreyBtn(mTrData, (MyTeamInfo.Instance.level < copyInfo.openLevel ||
            HangUpManager.Instance.GetAllStarCount(copyInfo.type) < copyInfo.needStar), false);

        SetFlag();
    }

    /// <summary>
    /// Lets the owner remove the pet effect from this cell, for example when the list is torn down.
    /// </summary>
    public void Revert()
    {
        if (ui != null)
        {
            ui.ReverEffect();
            Utils.SetActive(ui.transform, false);
        }
    }

    private void SetFlag()
    {
        CopyInfo copyInfo = nowCopyInfo;
        if (copyInfo == null)
        {
            Utils.SetActive(mTrGetFlag, false);
            return;
        }
        // Tier i in the list is paired with claim slot i, so the order of the award string
        // matters.
        List<int> l = Utils.GetIntListByComma(copyInfo.award);
        if (l.Count == 0)
        {
            Utils.SetActive(mTrGetFlag, false);
            return;
        }
        for (int i = 0; i < l.Count; i++)
        {
            CopyChapterStarData data = LoaderManager.Instance.GetConfigData<CopyChapterStarData>(l[i]);
            if (data == null)
                continue;
            // The first tier whose star threshold is met but not yet claimed turns the marker on;
            // otherwise it ends off.
            if (copyInfo.NowStarCount >= data.needStar && !copyInfo.HasGetAward(i))
            {
                Utils.SetActive(mTrGetFlag, true);
                return;
            }
        }
        Utils.SetActive(mTrGetFlag, false);
    }

    public void OnClickShowPet()
    {
        CopyInfo copyInfo = nowCopyInfo;
        if (copyInfo == null)
            return;
        PartnerInfo pInfo = PartnerInfo.NewConfigPartnerInfo(copyInfo.showPetId);
        if (pInfo == null)
            return;
        // Marks the config-built partner with an unlock time of -1 before it is passed to the tips
        // window.
        pInfo.unlockTime = -1;
        UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(
                new List<object>() { pInfo, true });
    }

    public void RefreshSelect()
    {
        if (nowCopyInfo == null)
        {
            Utils.SetActive(mSprSelect, false);
            return;
        }

        // Without a selection callback the highlight stays off.
        if (actionSelect != null && actionSelect(nowCopyInfo))
        {
            Utils.SetActive(mSprSelect, true);
        }
        else
        {
            Utils.SetActive(mSprSelect, false);
        }
    }

    public void OnClickCopy()
    {
        if (actionClickCopy != null)
        {
            actionClickCopy(nowCopyInfo);
        }
    }

    private PetRareUI ui;
}
