/*
 * Fills one row of a rank list from a RankInfo, reading its string dataList by position. Index 0
 * is the name, 1 and 4 feed the level, 2 is the model for the head icon, 3 is a second name or
 * "0", 4 is the career and 5 is the country.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColosseumRankUI : BetterScrollObject
{
    public Transform mTrBg;
    public UILabel mIndex;
    public UILabel mLevel;
    public UILabel mName;
    public UILabel mName2;
    public UISprite mHead;
	public UISprite mIcon;
	public UISprite mCountry;
	public UISprite indexSpr;


	private RankInfo info;

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
		info = (RankInfo)Data;
        
		if(info != null)
		{
			// Ranks 1 to 3 show a sprite named "no" plus the rank and clear the number label; rank
			// 4 and above show the number and clear the sprite.
			Utils.SetActive(indexSpr, info.rank <= 3);
			if(info.rank > 3)
			{
				mIndex.text = info.rank.ToString();
				indexSpr.spriteName = null;
			}
			else
			{
				indexSpr.spriteName = "no" + info.rank.ToString();
				mIndex.text = string.Empty;
			}
			List<string> dataList = info.dataList;

			mName.text = dataList[0];
			// Ids at or below 10000 replace the name with a fixed localized text.
			if(info.id <= 10000L)
			{
				mName.text = LanguageManager.Instance.GetLanguage(4472);
			}

			mLevel.text = ColosseumManager.Instance.GetLevel(int.Parse(dataList[4]), int.Parse(dataList[1])).ToString();
            mLevel.color = ColosseumManager.Instance.GetColor(int.Parse(dataList[4]));

			CareerData career = LoaderManager.Instance.GetConfigData<CareerData>(int.Parse(dataList[4]));
			mIcon.spriteName = career.icon;

			ModelData model = LoaderManager.Instance.GetConfigData<ModelData>(int.Parse(dataList[2]));
			if(model != null)
			{
				mHead.spriteName = model.icon;
			}

			if(dataList[3] != "0")
			{
				mName2.text = dataList [3];
			}
			else
			{
				mName2.text = string.Empty;
			}
            mCountry.spriteName = GameUtils.GetCountryIconById(int.Parse(dataList[5]));
        }
	}

	private void OnClickBg(GameObject go)
    {
    }
}
