/*
 * Renders one row of a ranking list inside a scrolling view. When the scroll view assigns data,
 * OnChange calls RefreshUI, which reads the row's RankInfo and lays out the rank, a pool of cloned
 * text labels, a country flag and a title at X slots across the shared static width. It then hides
 * any labels the current ranking's column configuration does not use. RefreshUI reads the
 * ranking's main page id from a delegate that the owning window must set first, because the
 * delegate is invoked before any null check. Clicking the rank sends a player query, but only for
 * player entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Supplies the currently selected main ranking page id; RankWindow's closure returns its live
/// field, so each call sees the latest page.
/// </summary>
public delegate int GetRankMainPage();

public class RankItemUI : BetterScrollObject
{
    public GetRankMainPage OnGetRankMainPage;

    /// <summary>
    /// Shared by every row and by the window's headers; RankWindow sets it to the scroll cell width
    /// minus 80 at init, and it is passed to Utils.GetPerLocation for each column position.
    /// </summary>
    public static   float distance = 0.0f;     //整体数据间距       
    public  Transform       mTrData;           //数据区域
    public  Transform       mTrRank;           //排名
    public  UILabel         mLabRank;         
    public  Transform       mTrTitle;          //称号
    public  Transform       mTrCountry;        //国旗

    public  UILabel         mLabTitleName;
    public  UISprite        mSprCountry;
    public  Transform       mTrStlab;

    /// <summary>
    /// Pool of labels cloned from mTrStlab; it grows on demand and is reused across refreshes, and
    /// rows never destroy these labels.
    /// </summary>
    private List<UILabel>   mListText = new List<UILabel>(); //记录动态生成的数据

    protected override void OnInit()
    {
        // The template label stays hidden; only its clones are activated, individually, in
        // RefreshUI.
        Utils.SetActive(mTrStlab, false);
    }

    RankInfo nowRankInfo
    {
        get
        {
            if (Data != null)
            {
                return Data as RankInfo;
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
        int nMainType = OnGetRankMainPage();
        RankInfo rankInfo = nowRankInfo;

        if(rankInfo != null)
        {
            // The rank itself occupies one text slot, so one fewer label is needed; e.g.
            // pageTextNum 5 gives labels 0 to 3 placed at slots 1 to 4.
            int nShowTextNum = rankInfo.pageTextNum -1;
            int nPageCount = rankInfo.pageCount;
            Utils.SetLocalPositionX(mTrRank, Utils.GetPerLocation(distance, 0, nPageCount));
            mLabRank.text = rankInfo.rank.ToString();
            
            for (int i = 0; i < nShowTextNum; i++)
            {
                UILabel uiLab = null;
                if (i >= mListText.Count)
                {
                    GameObject goText = GameObject.Instantiate((mTrStlab as Transform).gameObject) as GameObject;
                    Utils.SetTransParent(goText, mTrData);
                    uiLab = goText.GetComponent<UILabel>();
                    mListText.Add(uiLab);
                }
                else
                {
                    uiLab = mListText[i];
                }

                Utils.SetLocalPositionX(uiLab.transform, Utils.GetPerLocation(distance, i+1, nPageCount));
                uiLab.text = rankInfo.GetPageInfo(i);
                Utils.SetActive(uiLab, true);
            }

            RankData rankData = LoaderManager.Instance.GetConfigData<RankData>(nMainType);
            int nRes = rankData.pageList.Count;
            if (rankInfo.showCountry)
            {
                Utils.SetActive(mTrCountry, true);
                Utils.SetLocalPositionX(mTrCountry.transform, Utils.GetPerLocation(distance, nPageCount - 1, nPageCount));
                if (mListText.Count > 0)
                {
                    // The last filled label (index pageTextNum - 2) carries the country id as
                    // text, which is parsed to an int and mapped to a flag sprite; an empty string
                    // maps to id 0.
                    int nCountry = mListText[rankInfo.pageTextNum-2].text == string.Empty ? 0 : int.Parse(mListText[rankInfo.pageTextNum - 2].text);
                    mSprCountry.spriteName = GameUtils.GetCountryIconById(nCountry);
                }

                for (int i = 0; i < mListText.Count; i++)
                {
                    Utils.SetActive(mListText[i], false);
                }

                // Two of the configured nRes columns go to the rank and the flag, so only the
                // first nRes - 2 labels stay visible; when the label holding the country id falls
                // beyond that count, it stays hidden.
                for (int i = 0; i < nRes - 2; i++)
                {
                    Utils.SetActive(mListText[i], true);
                }
            }
            else
            {
                Utils.SetActive(mTrCountry, false);

                for (int i = 0; i < mListText.Count; i++)
                {
                    Utils.SetActive(mListText[i], false);
                }

                // Without a flag only the rank column is reserved, and the count is also capped by
                // how many labels were filled during this refresh.
                for (int i = 0; i < Math.Min(nRes - 1, nShowTextNum); i++)
                {
                    Utils.SetActive(mListText[i], true);
                }
            }

            if (rankInfo.showTitle)
            {
                TitleData titleData = rankInfo.GetAwardTitle();
                if (titleData != null)
                {
                    Utils.SetActive(mTrTitle, true);
                    Utils.SetLocalPositionX(mTrTitle.transform, Utils.GetPerLocation(distance, nPageCount - 1, nPageCount));
                    mLabTitleName.text = LanguageManager.Instance.GetLanguage(titleData.nameLid);
                }
                else
                {
                    Utils.SetActive(mTrTitle, false);
                }
            }
            else
            {
                Utils.SetActive(mTrTitle, false);
            }
        }
    }
    

    public void RefreshSelect()
    {
    }
    
    //称号点击
    public void OnClickTitle()
    {
    }

    public void OnClickRank()
    {
        RankInfo rankInfo = nowRankInfo;

        // Only player entries trigger the query; other entries ignore the click.
        if(rankInfo != null && rankInfo.isPlayer)
        {
            MsgManager.Instance.SendPlayerQueryReq(rankInfo.id, DraviLix.PlayerQueryType.rank, OperateFrom.townPlayer);
        }
    }
}
