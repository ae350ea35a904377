/*
 * Wraps one mall page config row. When the row has a sub-type language id, the constructor splits
 * that language entry into named sub-pages whose list index is the sub-page type.
 * GetMallSearchInfoList walks the page's item rows and labels each search entry with its sub-page
 * name.
 */
using System;
using System.Collections.Generic;

public class MallPageInfo
{
	private MallPageData mMallPageData;

	private List<MallSubPageInfo> mListMallSubPageInfo = new List<MallSubPageInfo>();

	public MallPageInfo(MallPageData _info)
	{
		this.mMallPageData = _info;
		if (this.hasSubType)
		{
			string[] languageBuf = LanguageManager.Instance.GetLanguageBuf(this.mMallPageData.subTypeLid);
			if (languageBuf != null)
			{
				for (int i = 0; i < languageBuf.Length; i++)
				{
					this.mListMallSubPageInfo.Add(new MallSubPageInfo(i, languageBuf[i]));
				}
			}
		}
	}

	/// <summary>
	/// Returns null when no page row has the id.
	/// </summary>
	public static MallPageInfo NewMallPageInfo(int _id)
	{
		MallPageData configData = LoaderManager.Instance.GetConfigData<MallPageData>(_id);
		MallPageInfo result;
		if (configData != null)
		{
			MallPageInfo mallPageInfo = new MallPageInfo(configData);
			result = mallPageInfo;
		}
		else
		{
			result = null;
		}
		return result;
	}

	public List<MallSubPageInfo> subPageInfoList
	{
		get
		{
			return this.mListMallSubPageInfo;
		}
	}

	public int mallPageID
	{
		get
		{
			return this.mMallPageData.id;
		}
	}

	public string pageName
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(this.mMallPageData.nameLid, new object[0]);
		}
	}

	public bool hasSubType
	{
		get
		{
			return this.mMallPageData.subTypeLid > 0;
		}
	}

	public IconType iconType
	{
		get
		{
			return (IconType)this.mMallPageData.iconType;
		}
	}

	public string icon
	{
		get
		{
			return this.mMallPageData.icon;
		}
	}

	public DraviLix.ItemType ItemType
	{
		get
		{
			return (DraviLix.ItemType)this.mMallPageData.itemtype;
		}
	}

	public int quality
	{
		get
		{
			return this.mMallPageData.quality;
		}
	}

	public string GetSubTypeName(int _idx)
	{
		string result;
		// Indexes at or beyond the sub-page count give an empty string.
		if (_idx < this.mListMallSubPageInfo.Count)
		{
			result = this.mListMallSubPageInfo[_idx].subPageName;
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	public List<MallSearchInfo> GetMallSearchInfoList()
	{
		List<MallSearchInfo> list = new List<MallSearchInfo>();
		for (int i = 0; i < this.mMallPageData.count; i++)
		{
			// Item rows are keyed mallPageID * 1000 + i, so page 302 with count 2 reads rows
			// 302000 and 302001. Missing rows are left out.
			MallSearchInfo mallSearchInfo = MallSearchInfo.NewMallSearchInfo(this.mallPageID * 1000 + i);
			if (mallSearchInfo != null)
			{
				// Out-of-range subpage types leave subType unset.
				if (mallSearchInfo.mallSubPageType >= 0 && mallSearchInfo.mallSubPageType < this.mListMallSubPageInfo.Count)
				{
					mallSearchInfo.subType = this.mListMallSubPageInfo[mallSearchInfo.mallSubPageType].subPageName;
				}
				list.Add(mallSearchInfo);
			}
		}
		return list;
	}

	public bool hasShowTime
	{
		get
		{
			// Pages with a positive showTime are the ones MallMainPageInfo keeps for non-buy
			// views.
			return this.mMallPageData.showTime > 0;
		}
	}

	public int maxPage
	{
		get
		{
			return this.mMallPageData.queue;
		}
	}
}
