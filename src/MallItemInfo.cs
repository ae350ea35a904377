/// <summary>
/// Builds the buyer-side view of one listed mall item from server data. It creates the bag object,
/// copies equipment strength or partner level and career, and derives display and sale deadlines.
/// </summary>
public class MallItemInfo
{
	public long mallid;

	public long id;

	public int price;

	public long ownerid;

	public long endtime;

	private int mQuality;

	public BagObjectInfo sellItemInfo;

	private long mShowTime;

	public MallItemInfo(long _maillid)
	{
		this.mallid = _maillid;
	}

	public int quality
	{
		get
		{
			return this.mQuality;
		}
	}

	public bool isViewItem
	{
		get
		{
			return MyTeamInfo.Instance.IsViewMallItem(this.mallid);
		}
	}

	public int showTime
	{
		get
		{
			return (int)(this.mShowTime - GameTime.CurrentTime);
		}
	}

	public void UpdateInfo(ServerMallItemData _data)
	{
		this.price = _data.price;
		this.ownerid = _data.ownerid;
		this.id = _data.id;
		this.sellItemInfo = BagManager.Instance.NewBagObjectInfo((DraviLix.ItemType)_data.type, _data.configid, _data.id);
		this.sellItemInfo.count = _data.count;
		MallPageData configData = LoaderManager.Instance.GetConfigData<MallPageData>(this.sellItemInfo.mallPage);
		if (configData != null)
		{
			// endtime shifts the server time from the show window to the sell window: server
			// endtime 1000, showTime 100 and sellTime 500 give 1400. A missing page row gives 0.
			this.endtime = _data.endtime - configData.showTime + configData.sellTime;
		}
		else
		{
			this.endtime = 0L;
		}
		this.mShowTime = _data.endtime;
		if (this.sellItemInfo.itemType == DraviLix.ItemType.equip)
		{
			EquipInfo equipInfo = (EquipInfo)this.sellItemInfo;
			equipInfo.SetQuality(_data.quality);
			equipInfo.strengthenLevel = _data.strengthenlevel;
			this.mQuality = _data.quality;
		}
		else if (this.sellItemInfo.itemType == DraviLix.ItemType.partner)
		{
			BagPartnerInfo bagPartnerInfo = (BagPartnerInfo)this.sellItemInfo;
			bagPartnerInfo.partnerInfo.level = _data.strengthenlevel;
			bagPartnerInfo.partnerInfo.careerID = _data.careerid;
			this.mQuality = this.sellItemInfo.quality;
			// A positive server quality marks a partner as rare, while the shown quality is the
			// item's own.
			bagPartnerInfo.partnerInfo.isRarePet = (_data.quality > 0);
		}
		else
		{
			this.mQuality = this.sellItemInfo.quality;
		}
	}

	public int showEndTime
	{
		get
		{
			// Seconds left until endtime; the value is negative once it has passed.
			return (int)(this.endtime - GameTime.CurrentTime);
		}
	}
}
