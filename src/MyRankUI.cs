/*
 * Fills the player's own row in a ranking list: the rank, one text label per page value, and
 * optionally a country icon and an award title. Each element is placed by Utils.GetPerLocation
 * with RankItemUI.distance across info.pageCount columns, with the rank in column 0. Text labels
 * are cloned on demand from the template mTrStlab, which Awake hides, and kept in mListText for
 * reuse. OnGetMyRankMainPage supplies the current page id, whose RankData decides how many labels
 * stay visible.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class MyRankUI : MonoBehaviour {
    public Transform mTrData;
    public Transform mTrRank;
    public UILabel mLabRank;
    public Transform mTrTitle;
    public Transform mTrCountry;
    public UILabel mLabTitleName;
    public UISprite mSprCountry;
    public Transform mTrStlab;
    List<UILabel> mListText = new List<UILabel>();
    public static float distance;
    public GetRankMainPage OnGetMyRankMainPage;
    private void Awake()
    {
        Utils.SetActive(mTrStlab, false);
    }

    public void RefreshUI(RankInfo info)
    {
        // The delegate is called before the null check, so it must be assigned even when info is
        // null; a null info leaves the row unchanged.
        int page = OnGetMyRankMainPage();
        if (info != null)
        {
            // The rank label takes one page value, so pageTextNum - 1 labels are needed, and label
            // i goes to column i + 1.
            int textNum = info.pageTextNum - 1;
            int pageCount = info.pageCount;
            Utils.SetLocalPositionX(mTrRank.transform, Utils.GetPerLocation(RankItemUI.distance, 0, pageCount));
            // -1 shows a fixed text and anything above 100 shows "100+"; for example, 150 gives
            // "100+" and 42 gives "42".
            mLabRank.text = info.rank == -1 ? LanguageManager.Instance.GetLanguage(2859) : (info.rank > 100 ? 100 + "+" : info.rank.ToString());
            for (int i = 0; i < textNum; i++)
            {
                UILabel @lab = null;
                if (i >= mListText.Count)
                {
                    GameObject go = Instantiate(mTrStlab.gameObject) as GameObject;
                    Utils.SetTransParent(go, mTrData);
                    lab = go.GetComponent<UILabel>();
                    mListText.Add(lab);
                }
                else
                {
                    lab = mListText[i];
                }
                Utils.SetLocalPositionX(lab.transform, Utils.GetPerLocation(RankItemUI.distance, i + 1, pageCount));
                lab.text = info.GetPageInfo(i);
                Utils.SetActive(lab, true);
            }

            for (int i = textNum; i < mListText.Count; i++)
            {
                Utils.SetActive(mListText[i], false);
            }
            RankData rankData = LoaderManager.Instance.GetConfigData<RankData>(page);
            int pageNum = rankData.pageList.Count;
            if (info.showCountry)
            {
                Utils.SetActive(mTrCountry, true);
                Utils.SetLocalPositionX(mTrCountry.transform, Utils.GetPerLocation(RankItemUI.distance, pageCount - 1, pageCount));
                if (textNum > 0)
                {
                    // The country id is read back from the last text label, with empty text
                    // meaning 0.
                    int country = (mListText[textNum - 1].text == string.Empty ? 0 : int.Parse(mListText[textNum - 1].text));
                    mSprCountry.spriteName = GameUtils.GetCountryIconById(country);
                }
                // Visibility is then reset from RankData: with a country, the first pageList.Count
                // - 2 labels stay visible, and without one, pageList.Count - 1. For example, 5
                // entries show 3 or 4 labels.
                for (int i = 0; i < mListText.Count; i++)
                {
                    Utils.SetActive(mListText[i], false);
                }

                for (int i = 0; i < pageNum - 2; i++)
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

                for (int i = 0; i < pageNum - 1; i++)
                {
                    Utils.SetActive(mListText[i], true);
                }
            }

            if (info.showTitle)
            {
                TitleData data = info.GetAwardTitle();
                if (data != null)
                {
                    Utils.SetActive(mTrTitle, true);
                    // The title shares the last column with the country icon.
                    Utils.SetLocalPositionX(mTrTitle.transform, Utils.GetPerLocation(RankItemUI.distance, pageCount - 1, pageCount));
                    mLabTitleName.text = LanguageManager.Instance.GetLanguage(data.nameLid);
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
}
