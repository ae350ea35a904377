/*
 * Builds one ranking row from a RankData config and a delimited server string. The first field
 * becomes id, the rest become display parameters, and some rank types rewrite certain parameters
 * for display. Page names, formats and flags come from RankData and RankPageData, and
 * GetAwardTitle looks up the title awarded for this row's type, sub type and rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankInfo
{
	#region member
	RankData mRankData;
	public long id;	//id 用于查看详情

	/// <summary>
	/// 排行榜类型
	/// </summary>
	public int type;

	public int subType;

	public int rank;

	Dictionary<string,string> mDicValue = new Dictionary<string, string>();

	List<string> mListParam = new List<string>();
	#endregion
	public RankInfo(RankData _data, int _type, int _subtype, int _rank, string _info, bool myinfo = false)
	{
		mRankData = _data;
		rank = _rank;
		type = _type;
        subType = _subtype;
		// 数据 用逗号隔开 id \0 属性1 \0 属性2 \0 属性3 ...
		string[] array = _info.Split(DraviLix.WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
		// The split drops empty fields, so parameter positions count only non-empty fields; input
		// with no fields leaves id at 0 and no parameters.
		if (array.Length > 0)
		{
			id = long.Parse(array[0]);
			for (int j = 1; j < array.Length; j++)
			{
				mListParam.Add(array[j]);
			}

			///如果sectid是排行榜类型的话 不是自己的信息
            if (!myinfo && _data.id == 2)
            {
                // For rank type 2 the last parameter is a partner config id; when it is non-zero
                // it is removed and every "~none~" is replaced by that partner's name, so
                // ["~none~","88","2005"] becomes [name of partner 2005, "88"].
                if (int.Parse(mListParam[mListParam.Count - 1]) != 0)
                {
                    PartnerInfo pinfo = PartnerInfo.NewPartnerInfo(int.Parse(mListParam[mListParam.Count - 1]), null);
                    mListParam.RemoveAt(mListParam.Count - 1);
                    for (int i = 0; i < mListParam.Count; ++i)
                    {
                        if (mListParam[i] == "~none~")
                        {
                            mListParam[i] = pinfo.name;
                        }
                    }
                }
            }
            else if (!myinfo && _data.id == 1)
            {
                // Index 2 here, and index 3 for types 4, 6 and 7, holds a level number that is
                // replaced by its display text; int.Parse throws if that field is not numeric.
                mListParam[2] = GameUtils.GetNoCareerShowLevel(int.Parse(mListParam[2]));
            }
            else if (!myinfo)
            {
                if (_data.id == 4 || _data.id == 6 || _data.id == 7)
                {
                    mListParam[3] = GameUtils.GetNoCareerShowLevel(int.Parse(mListParam[3]));
                }
            }
		}
        for (int i = 0; i < mListParam.Count; i++)
        {
            Debuger.Log (LanguageManager.Instance.GetLanguage(25108) + " param[" + i + "] = " + mListParam[i]);
        }
	}


    /// <summary>
    /// 每页text的数量
    /// </summary>
	public int pageTextNum { get { return mRankData.pageTextNum; } }

	public int pageCount { get { return mRankData.pageList.Count; } }

	public string GetPageName(int _idx)
	{
		if (_idx < pageCount)
			return mRankData.pageList[_idx];
		return string.Empty;
	}
    public string GetPageInfo(int _idx)
    {
        if (_idx >= mListParam.Count)
            return string.Empty;

        // Parameter i is formatted with page name i+1, so parameter 0 uses pageList[1] and
        // pageList[0] is never used here.
        string _pagename = GetPageName(_idx+1);
        RankPageData _pdata = LoaderManager.Instance.GetStringConfigData<RankPageData>(_pagename);  //获取配置表
        if (_pdata == null)
        {
            Debuger.LogError("Can not find the RankPageData page info = " + _pagename);
            return _pagename;
        }

        string subinfo = LanguageManager.Instance.GetLanguage(_pdata.dataFormatLid);
        if (_pdata != null && !string.IsNullOrEmpty(subinfo))
        {
            return string.Format(subinfo, mListParam[_idx]);
        }
		return mListParam[_idx];
    }

	public bool showTitle { get { return mRankData.showTitle; } }

    public bool showCountry { get { return mRankData.isShowCountry > 0; } }

	public List<string> dataList { get { return mListParam; } }

    /// <summary>
    /// 排名奖励的title
    /// </summary>
    public TitleData GetAwardTitle()
    {
        // The key is type*1000 + subType*100 + rank, so type 2, sub type 1, rank 3 reads row 2103;
        // keys stay distinct only while rank is below 100 and subType is below 10.
        RankAwardData _rankData = LoaderManager.Instance.GetConfigData<RankAwardData>(type * 1000 + subType * 100 +  rank );
        if (_rankData != null && _rankData.awardID > 0)
        {
            AwardInfo _ainfo = AwardInfo.NewAwardInfo(_rankData.awardID);
            if (_ainfo != null)
            {
                return _ainfo.titleData;
            }
            
        }
        return null;
    }
    /// <summary>
    /// 是否是玩家信息
    /// </summary>
    /// <returns></returns>
    public bool isPlayer
    {
        get { return mRankData.isPlayer > 0; }
    }

}
