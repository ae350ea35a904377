/*
 * Builds one mall tab from its config row and creates its sub-pages. It then offers page lists
 * filtered for the buy page or other pages, and collects search entries from every page.
 */
using System.Collections.Generic;

public class MallMainPageInfo
{
	public int mainPageID;

	private MallMainPageData mMainPageData;

	private List<MallPageInfo> mListPageInfo = new List<MallPageInfo>();

	public MallMainPageInfo(int _id)
	{
		this.mainPageID = _id;
		if (_id > 0)
		{
			this.mMainPageData = LoaderManager.Instance.GetConfigData<MallMainPageData>(_id);
			// count reads mMainPageData, so the row must be loaded first. Page ids are mainPageID
			// * 100 + i, so main page 3 with count 4 tries 300 to 303 and skips missing rows.
			for (int i = 0; i < this.count; i++)
			{
				MallPageInfo mallPageInfo = MallPageInfo.NewMallPageInfo(this.mainPageID * 100 + i);
				if (mallPageInfo != null)
				{
					this.mListPageInfo.Add(mallPageInfo);
				}
			}
		}
	}

	public string pageName
	{
		get
		{
			string result;
			if (this.mMainPageData == null)
			{
				// Ids of 0 or less, or a missing row, fall back to language entry 345.
				result = LanguageManager.Instance.GetLanguage(345, new object[0]);
			}
			else
			{
				result = LanguageManager.Instance.GetLanguage(this.mMainPageData.nameLid, new object[0]);
			}
			return result;
		}
	}

	public int count
	{
		get
		{
			int result;
			if (this.mMainPageData == null)
			{
				result = 0;
			}
			else
			{
				result = this.mMainPageData.count;
			}
			return result;
		}
	}

	public List<MallPageInfo> mallPageInfoList(MallWndPage _page)
	{
		List<MallPageInfo> result;
		if (_page == MallWndPage.buy)
		{
			// The buy page gets the stored list itself; other pages get a new list holding only
			// pages with a show time.
			result = this.mListPageInfo;
		}
		else
		{
			result = this.mListPageInfo.FindAll((MallPageInfo a) => a.hasShowTime);
		}
		return result;
	}

	public MallPageInfo FindMallPageInfo(int _mallpageid)
	{
		return this.mListPageInfo.Find((MallPageInfo a) => a.mallPageID == _mallpageid);
	}

	public List<MallSearchInfo> GetMallSearchInfoList()
	{
		List<MallSearchInfo> list = new List<MallSearchInfo>();
		foreach (MallPageInfo current in this.mListPageInfo)
		{
			list.AddRange(current.GetMallSearchInfoList());
		}
		return list;
	}

	public bool hasShowTime
	{
		get
		{
			bool result;
			if (this.mMainPageData == null)
			{
				result = false;
			}
			else
			{
				result = (this.mMainPageData.showshop > 0);
			}
			return result;
		}
	}
}
