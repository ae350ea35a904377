/*
 * Is one row of a scrolling level list and takes its LevelInfo from the scroll's Data. In OnInit
 * it looks up the child widgets by path: name, count, the open and limit groups, a star sprite per
 * LevelInfo.maxStarNum and up to three mob slots. A challenge click passes the row's level to
 * actionChallenge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChapterMapLevelUI : BetterScrollObject
{
    public System.Action<LevelInfo> actionChallenge;

    private UILabel mLabName;

    private UILabel mLabCount;

    private Transform mTrOpen;
    private UILabel mLabNeedVp;

    private Transform mTrNotOpen;
    private UILabel mLabNeedLevel;

    private Transform mTrMasterFlag;

    /// <summary>
    /// Fixed count of mob slots; OnInit expects children "mob/mob0" to "mob/mob2".
    /// </summary>
    private static int maxShowMobUINum = 3;
    private List<MobUI> mListMobUI = new List<MobUI>();
    private List<UISprite> mListStar = new List<UISprite>();

    protected override void OnInit()
    {
        mLabName = transform.Find("name").GetComponent<UILabel>();

        mLabCount = transform.Find("count").GetComponent<UILabel>();

        mTrOpen = transform.Find("open");

        // Star sprites are found as "star/star0" and onward under the open group, one for each
        // possible star.
        for (int i = 0; i < LevelInfo.maxStarNum; i++)
        {
            mListStar.Add(mTrOpen.Find("star/star" + i).GetComponent<UISprite>());
        }
        mLabNeedVp = mTrOpen.Find("combat/needvp").GetComponent<UILabel>();

        mTrNotOpen = transform.Find("limit");
        mLabNeedLevel = mTrNotOpen.Find("needlv").GetComponent<UILabel>();

        mTrMasterFlag = transform.Find("masterflag");

        for (int i = 0; i < maxShowMobUINum; i++)
        {
            mListMobUI.Add(new MobUI(transform.Find("mob/mob" + i)));
        }
    }

    public LevelInfo nowLevelInfo
    {
        get
        {
            // Returns null for an empty row rather than failing on the cast.
            if (Data == null)
                return null;
            return (LevelInfo)Data;
        }
    }

    class MobUI
    {
        private Transform mTr;
        private UISprite mSprIcon;
        private UISprite mSprRare;

        public MobUI(Transform _tr)
        {
            mTr = _tr;
            mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
            mSprRare = _tr.Find("rare").GetComponent<UISprite>();
        }

        /// <summary>
        /// A null win info hides the slot, so unused slots can be cleared by passing null.
        /// </summary>
        public void SetInfo(WinInfo _winfo)
        {
            if (_winfo != null)
            {
                Utils.SetActive(mTr, true);
                mSprIcon.spriteName = _winfo.icon;
            }
            else
            {
                Utils.SetActive(mTr, false);
            }
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {}

    public void OnClickChallenge()
    {
        // Nothing happens if no handler was assigned; the handler may receive null when the row
        // has no data.
        if (actionChallenge != null)
        {
            actionChallenge(nowLevelInfo);
        }
    }
}
