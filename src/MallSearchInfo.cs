/// <summary>
/// Turns one mall item config row into a search entry by building the bag object it sells and
/// copying that object's mall page, sub-page type and name. The sub-type label is filled in later
/// by MallPageInfo.
/// </summary>
public class MallSearchInfo
{
	public int mallPageID;

	public int mallSubPageType;

	public string subType;

	public string subName;

	public MallSearchInfo()
	{
	}

	public string showStr
	{
		get
		{
			return this.subName;
		}
	}

	public static MallSearchInfo NewMallSearchInfo(int _mallitemid)
	{
		MallItemData configData = LoaderManager.Instance.GetConfigData<MallItemData>(_mallitemid);
		MallSearchInfo result;
		if (configData == null)
		{
			Debuger.LogError("Can not find the MallItem Id = " + _mallitemid, 0);
			result = null;
		}
		else
		{
			// A missing row logs an error, while an object that cannot be built returns null
			// without logging.
			BagObjectInfo bagObjectInfo = BagManager.Instance.NewBagObjectInfo((DraviLix.ItemType)configData.itemtype, configData.itemid, 0L);
			if (bagObjectInfo == null)
			{
				result = null;
			}
			else
			{
				MallSearchInfo mallSearchInfo = new MallSearchInfo();
				mallSearchInfo.mallPageID = bagObjectInfo.mallPage;
				mallSearchInfo.mallSubPageType = bagObjectInfo.mallPageSubType;
				mallSearchInfo.subName = bagObjectInfo.name;
				result = mallSearchInfo;
			}
		}
		return result;
	}
}
