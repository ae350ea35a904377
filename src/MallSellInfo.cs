/// <summary>
/// Tracks one of the player's sale slots by index. UpdateInfo fills the slot from server data or,
/// given null, clears every field so that isEmpty reports true. The timing getters count seconds
/// from GameTime.CurrentTime to the stored deadlines.
/// </summary>
public class MallSellInfo
{
	public int index;

	public long mallid;

	public int price;

	private long mOverTime;

	private int mQuality;

	public int mallmoney;

	public bool isShow;

	private long mShowTime;

	public BagObjectInfo sellItemInfo;

	public SeverMallSaleData serverData;

	protected MallSellInfo()
	{
	}

	public MallSellInfo(int _index)
	{
		this.index = _index;
	}

	public int sumPrice
	{
		get
		{
			// Unit price times the item count.
			return this.price * this.sellItemInfo.count;
		}
	}

	public int leftTime
	{
		get
		{
			return (int)(this.mOverTime - GameTime.CurrentTime);
		}
	}

	public int quality
	{
		get
		{
			return this.mQuality;
		}
	}

	public bool isOverTime
	{
		get
		{
			// A slot is over time once its overtime deadline has passed.
			return this.leftTime < 0;
		}
	}

	public bool isEmpty
	{
		get
		{
			return this.mallid == 0L;
		}
	}

	public bool isGet
	{
		get
		{
			return this.mallmoney > 0;
		}
	}

	public int showTime
	{
		get
		{
			return (int)(this.mShowTime - GameTime.CurrentTime);
		}
	}

	public void UpdateInfo(SeverMallSaleData _severdata)
	{
		this.serverData = _severdata;
		if (_severdata == null)
		{
			this.mallid = 0L;
			this.sellItemInfo = null;
			this.mOverTime = 0L;
			this.price = 0;
			this.mallmoney = 0;
			this.isShow = false;
			this.mShowTime = 0L;
			this.mQuality = 0;
		}
		else
		{
			this.mallid = _severdata.mallid;
			this.sellItemInfo = BagManager.Instance.NewBagObjectInfo((DraviLix.ItemType)_severdata.type, _severdata.configid, _severdata.id);
			this.sellItemInfo.count = _severdata.count;
			this.mOverTime = _severdata.overtime;
			this.price = _severdata.price;
			this.mallmoney = _severdata.mallmoney;
			this.isShow = (_severdata.isshow > 0);
			MallPageData configData = LoaderManager.Instance.GetConfigData<MallPageData>(this.sellItemInfo.mallPage);
			if (configData != null)
			{
				// Reverses MallItemInfo's shift: overtime 1400, sellTime 500 and showTime 100 give
				// a show deadline of 1000. A missing page row gives 0.
				this.mShowTime = _severdata.overtime - configData.sellTime + configData.showTime;
			}
			else
			{
				this.mShowTime = 0L;
			}
			if (this.sellItemInfo.itemType == DraviLix.ItemType.equip)
			{
				EquipInfo equipInfo = (EquipInfo)this.sellItemInfo;
				equipInfo.SetQuality(_severdata.quality);
				equipInfo.strengthenLevel = _severdata.strengthenlevel;
				this.mQuality = _severdata.quality;
			}
			else if (this.sellItemInfo.itemType == DraviLix.ItemType.partner)
			{
				BagPartnerInfo bagPartnerInfo = (BagPartnerInfo)this.sellItemInfo;
				bagPartnerInfo.partnerInfo.level = _severdata.strengthenlevel;
				bagPartnerInfo.partnerInfo.careerID = _severdata.careerid;
				this.mQuality = this.sellItemInfo.quality;
				// Partners take their quality from the item and treat a positive server quality as
				// rare; equipment takes its quality from the server.
				bagPartnerInfo.partnerInfo.isRarePet = (_severdata.quality > 0);
			}
			else
			{
				this.mQuality = this.sellItemInfo.quality;
			}
		}
	}
}
