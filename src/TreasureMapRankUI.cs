/*
 * Fills one rank row. It shows the position label, the reward count from the TreasureMapRankData
 * matching the position (capped at treasureMapRankCount), and the name, count, server and country
 * from the RankInfo data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class TreasureMapRankUI : BetterScrollObject
{
    public UILabel mLabRank;
    public UILabel mLabName;
    public UILabel mLabServer;
    public UILabel mLabNum;
    public UISprite mSprArea;
    public UILabel mLabAwardCount;
    enum specialtype
    {
        name,
        num,
        server,
        country,
    }
    List<System.Object> mListText = new List<System.Object>();

    protected override void OnInit()
    {
        // The order must follow specialtype, because RefreshInfo chooses the cast and formatting
        // by list index.
        mListText.Add(mLabName);
        mListText.Add(mLabNum);
        mListText.Add(mLabServer);
        mListText.Add(mSprArea);
    }

    public RankInfo nowInfo
    {
        get
        {
            if (Data != null)
                return (RankInfo)Data;
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        int index = CurIndex + 1;
        if (index < 1)
            return;
        // Ranks beyond the configured count reuse the last reward entry; with a count of 10 and
        // CurIndex 14 the label reads No.15 but config 10 is used.
        if (index > GameParamData.Instance.treasureMapRankCount)
            index = GameParamData.Instance.treasureMapRankCount;
        mLabRank.text = "No." + (CurIndex + 1);
        TreasureMapRankData mTreasureMapRankData = LoaderManager.Instance.GetConfigData<TreasureMapRankData>(index);
        if (mTreasureMapRankData == null)
            return;
        mLabAwardCount.text = "x" + mTreasureMapRankData.count.ToString();
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        for (int i = 0; i < mListText.Count; i++)
        {
            switch (i)
            {
                case (int)specialtype.name:
                case (int)specialtype.num:
                    (mListText[i] as UILabel).text = nowInfo.GetPageInfo(i);
                    break;
                case (int)specialtype.server:
                    (mListText[i] as UILabel).text = "["+"S"+nowInfo.GetPageInfo(i)+"]";
                    break;
                case (int)specialtype.country:
                    (mListText[i] as UISprite).spriteName = GameUtils.GetCountryIconById(int.Parse(nowInfo.GetPageInfo(i)));
                    break;
            }
        }
    }
}
