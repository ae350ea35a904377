/*
 * Wraps one item config row as a bag object; most properties read straight from that row, and a
 * few derive their values. The factories look the row up through LoaderManager by config ID and
 * return null when it is missing, so mItemData is attached by ReSetItemData before any property is
 * read. Names and descriptions go through LanguageManager. The lock state combines the row's mall
 * page, the per-instance unlock time and the game clock. Treasure-map data takes the low 24 bits
 * of the instance id, and a skill book's SkillInfo is built on first request and cached.
 */
using UnityEngine;
using DraviLix;

public class ItemInfo
	: BagObjectInfo
{
	/// <summary>
	/// Backing row for nearly every property below; it is null until ReSetItemData runs, so an
	/// instance built without the factories throws on first property access.
	/// </summary>
	private ItemData mItemData;

	/// <summary>
	/// 解锁时间(为0 则永久解锁，）
	/// </summary>
	private int mUnLockTime;

	/// <summary>
	/// 技能书时 需要创建
	/// </summary>
	private SkillInfo mSkillInfo;

	/// <summary>
	/// Protected, so code outside the class hierarchy must use the static factories, which attach
	/// the config row right after construction.
	/// </summary>
	protected ItemInfo(long _id)
		: base(_id)
	{

	}

	/// <summary>
	/// 根据配表ID 创建物品
	/// </summary>
	public static ItemInfo NewItemInfo(int _itemid, long _id = 0)
	{
		// _id becomes the bag object's instance id and defaults to 0; the config row is shared by
		// config ID while the instance id is per item.
		ItemData data = LoaderManager.Instance.GetConfigData<ItemData>(_itemid);
		if (data != null)
		{
			ItemInfo iteminfo = new ItemInfo(_id);
			iteminfo.ReSetItemData(data);
			return iteminfo;
		}
		// A missing row is logged and null is returned, so every caller of the factories must
		// handle null.
		Debuger.LogError("can not find the ItemData id = " + _itemid);
		return null;
	}

    /// <summary>
    /// 新建虚拟道具
    /// </summary>
    public static ItemInfo NewNullItem()
    {
        // Config ID 14 is also what isNullItem tests for, so both must change together.
        ItemInfo item = NewItemInfo(14);
        if (item == null)
        {
            Debug.LogError("Cannot Find Item ID : " + 14);
        }
        return item;
    }

	/// <summary>
	/// Maps a team currency attribute to a fixed item config ID and stores the amount as the stack
	/// count, e.g. TeamAttribute.gold with 500 gives item config 2 with count 500.
	/// </summary>
	public static ItemInfo NewItemInfo(TeamAttribute _attri, int _value)
	{
		int itemid = 0;
		switch (_attri)
		{
			case TeamAttribute.money:
				itemid = 1;
				break;
			case TeamAttribute.gold:
				itemid = 2;
				break;
			case TeamAttribute.arenapoint:
				itemid = 3;
				break;
			case TeamAttribute.exp:
				itemid = 4;
				break;
			case TeamAttribute.soul:
				itemid = 5;
				break;
			case TeamAttribute.guild_contribution:
				itemid = 6;
				break;
			case TeamAttribute.mall_money:
				itemid = 7;
				break;
			case TeamAttribute.vp:
				itemid = 8;
				break;
			case TeamAttribute.trophy:
				itemid = 9;
				break;
			case TeamAttribute.crown:
				itemid = 10;
				break;
			case TeamAttribute.honor:
				itemid = 11;
				break;
			case TeamAttribute.kind:
				itemid = 12;
				break;
            case TeamAttribute.pit_point:
                itemid = 47;
			    break;
		}
		// Attributes with no case leave itemid at 0 and return null without a lookup or a log
		// entry.
		if (itemid == 0)
		{
			return null;
		}
		ItemInfo item = NewItemInfo(itemid);
		if (item != null)
		{
			// The count is set only when the lookup succeeded; a missing row has already been
			// logged by NewItemInfo.
			item.count = _value;
		}
		return item;
	}

	protected void ReSetItemData(ItemData _data)
	{
		mItemData = _data;
	}

	public override int configID
	{
		get { return mItemData.id; }
	}
	public int mallLid
	{
		get { return mItemData.mallLid; }
	}
	public string windowLid
	{
		get { return mItemData.windowLid; }
	}
	public string npcLid
	{
		get { return mItemData.npcLid; }
	}
	public int buyLid
	{
		get { return mItemData.buyLid; }
	}
	public override ItemType itemType
	{
		get { return ItemType.item; }
	}

	/// <summary>
	/// 物品子类型
	/// </summary>
	public ItemSubType subType
	{
		// A plain enum cast, so a config value with no named ItemSubType member still casts
		// without error and matches no check below.
		get { return (ItemSubType)mItemData.type; }
	}

	/// <summary>
	/// 任务需要物品数量
	/// </summary>
	public int taskNeed
	{
		get { return mItemData.taskNeed; }
	}

    public bool needShowContinueUse
    {
        get
        {
            return subType == ItemSubType.treasuremap || subType == ItemSubType.treasuremap_high;
        }
    }

	/// <summary>
	/// 物品类型名称 
	/// </summary>
	public override string showTypeName
	{
		get { return LanguageManager.Instance.GetItemTypeName(subType); }
	}

	public override int minMallPrice
	{
		get { return mItemData.minPrice; }
	}

	/// <summary>
	/// 图标
	/// </summary>
	public override string icon
	{
		get { return mItemData.icon; }
	}

	/// <summary>
	/// 名称
	/// </summary>
	public override  string name
	{
		get
		{
			// Returns the localized name wrapped in the colour formatting for this quality, so it
			// carries markup; nameId gives the raw language ID instead.
			return GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(mItemData.nameLid), quality);
		}
	}

    public override int nameId
    {
        get { return mItemData.nameLid; }
    }

	/// <summary>
	/// 物品描述
	/// </summary>
	public override string des
	{
		get { return LanguageManager.Instance.GetLanguage(mItemData.desLid); }
	}

	/// <summary>
	/// 简单描述语言编号
	/// </summary>
	public int simpleDesLid
	{
		get { return mItemData.simpleDesLid; }
	}
	/// <summary>
	/// 简单描述
	/// </summary>
	public string simpleDes
	{
		get { return LanguageManager.Instance.GetLanguage(mItemData.simpleDesLid); }
	}

	/// <summary>
	/// 打开使用获得的物品
	/// </summary>
	public int costItemID
	{
		get { return mItemData.costItemID; }
	}

	public int noticeID
	{
		get { return mItemData.noticeID; }
	}

	/// <summary>
	/// 使用战斗中显示提示内容编号
	/// </summary>
	public string combatDes
	{
		get { return LanguageManager.Instance.GetLanguage(mItemData.combatDesLanID); }
	}
	/// <summary>
	/// 使用描述
	/// </summary>
	public string useDes
	{
		get { return LanguageManager.Instance.GetLanguage(mItemData.useLid); }
	}

	/// <summary>
	/// 品质
	/// </summary>
	public override int quality
	{
		get { return mItemData.quality; }
	}

	/// <summary>
	/// 交易时的价格
	/// </summary>
	public override int price
	{
		get { return mItemData.price; }
	}
    
    public int priceGlod
    {
        get { return mItemData.priceGold; }
    }

	/// <summary>
	/// 默认商城界面 （对应商城图片）
	/// </summary>
	public override int mallPage
	{
		get { return mItemData.mallPage; }
	}

	public override int mallPageSubType
	{
		get { return mItemData.mallPageSubType; }
	}

	public override int initTradePrice
	{
		get { return mItemData.initTradePrice; }
	}

	/// <summary>
	/// 是否绑定物品
	/// </summary>
	public override bool isBind
	{
		// Any positive initBound counts as bound; 0 or a negative value means unbound.
		get { return mItemData.initBound > 0; }
	}

	public int skillID
	{
		get { return mItemData.skillID; }
	}

	public int skillLevel
	{
		get { return mItemData.skillLevel; }
	}

	/// <summary>
	/// 物品类型大分类
	/// </summary>
	public override int pageType
	{
		get { return mItemData.pageType; }
	}

	/// <summary>
	/// 物品类型 小分类
	/// </summary>
	public override int subPageType
	{
		get { return mItemData.subPageType; }
	}

	/// <summary>
	/// 快捷方式中是否显示
	/// </summary>
	public bool quickShow
	{
		get { return mItemData.quickShow > 0; }
	}

	/// <summary>
	/// 奖励ID
	/// </summary>
	public int awardID
	{
		get { return mItemData.awardID; }
	}

	public override int needLevel
	{
		get { return mItemData.needLevel; }
	}

	public override IconType iconType
	{
		get
		{
			// The five subtypes listed here use the equip2 icon frame, pet, pet card and mount
			// card use none, and every other subtype uses the plain item frame.
			if (subType == ItemSubType.erhuan || subType == ItemSubType.jiezi ||
				subType == ItemSubType.shouzhuo || subType == ItemSubType.xianglian ||
				subType == ItemSubType.toushi)
			{
				return IconType.equip2;
			}
            return (subType == ItemSubType.pet || subType == ItemSubType.petcard || subType == ItemSubType.mountscard) ? IconType.none : IconType.item;
		}
	}

	/// <summary>
	/// 需要等级显示的等级
	/// </summary>
	public override  int showLevel
	{
		get
		{
			return GameUtils.GetLevelUpShowLevel(needLevel);
		}
	}

	/// <summary>
	/// 物品经验值
	/// </summary>
	public int expValue
	{
		get
		{
			// Experience comes from the award row linked by awardID, not from the item row; a
			// missing award row yields 0.
			AwardData data = LoaderManager.Instance.GetConfigData<AwardData>(awardID);
			if (data != null)
				return data.exp;
			return 0;
		}
	}

    /// <summary>
    /// 是否为稀有物品
    /// rare 为1 且拥有物品可交易才出公告
    /// </summary>
    public override bool isRare
    {
        // The rare flag alone is not enough: LockType must also be other than notSell, which needs
        // a positive mall page and a non-negative unlock time.
        get { return mItemData.rare > 0 && LockType != ItemLockType.notSell; }
    }

	public override  int buyShopItemID
	{
		get { return mItemData.shopItemID; }
	}

	public override  int mountEatValue
	{
		get { return mItemData.mountEatValue; }
	}

    public int grabLevel
    {
        // Reads the same itemValue column as the itemValue property further down.
        get { return mItemData.itemValue; }
    }

	public int effectId
	{
		get { return mItemData.effectId; }
	}

	public int failEffectId
	{
		get { return mItemData.failEffectId; }
	}

	/// <summary>
	/// 物品等阶
	/// </summary>
	public string qualityLevel
	{
		get
		{
			// Partner rarity rows are keyed by quality + 1, e.g. quality 0 reads row 1; the text
			// is then coloured by that same quality.
			PartnerRareData rareData = 
				LoaderManager.Instance.GetConfigData<PartnerRareData>(quality + 1);
			return GameUtils.GetColorFormatStringByQuality
					(LanguageManager.Instance.GetLanguage(rareData.typeLid), quality);
		}
	}

	/// <summary>
	/// 解锁时间
	/// </summary>
	public int unLockTime
	{
		get { return mUnLockTime; }
		set
		{
			if (mUnLockTime != value)
			{
				mUnLockTime = value;
			}
		}
	}
	/// <summary>
	/// 物品能否出售
	/// </summary>
	public override ItemLockType LockType
	{
		get
		{
            // Fetches the row again by configID instead of using mItemData.
            ItemData itemData = LoaderManager.Instance.GetConfigData<ItemData>(configID);
			// Only items with a positive mall page and a non-negative unlock time can be sold at
			// all. For those items the unlock time is compared with GameTime.CurrentTime: unlock
			// 1000 at time 1200 gives canSell, and at time 900 gives timeSell. An unlock time of 0
			// gives canSell whenever the clock reads 0 or more.
			if (itemData.mallPage > 0 && unLockTime >= 0)
			{
				if (unLockTime - GameTime.CurrentTime <= 0)
				{
					return ItemLockType.canSell;
				}
				else
				{
					return ItemLockType.timeSell;
				}
			}
			return ItemLockType.notSell;
		}
	}

    public int itemValue
    {
        get { return mItemData.itemValue; }
    }

    /// <summary>
    /// 获得藏宝图关卡
    /// </summary>
    public int treasureLevelID
    {
        // The low 24 bits of the instance id select the treasure level, e.g. id 0x01000005 passes
        // index 5 to GameUtils.GetLevelByIndex.
        get { return GameUtils.GetLevelByIndex(LevelRadomType.treasure,
            (int)(id & 0xFFFFFF)); }
    }

    /// <summary>
    /// 藏宝图坐标
    /// </summary>
    public Vector3 treasurePosition
    {
        get
        {
            LevelInfo levelinfo = LevelManager.Instance.GetLevelInfo(treasureLevelID);
            if (levelinfo != null)
            {
                // The same 24-bit index picks the treasure spot in that level. LevelPositionInfo
                // wraps the index modulo its list length, and a level that cannot be found gives
                // Vector3.zero.
                return levelinfo.levelPositionInfo.GetLevelPosition(LevelPositionType.treasure,
                    (int)(id & 0xFFFFFF));
            }
            return Vector3.zero;
        }
    }

    public string useBtn
    {
        get { return mItemData.useBtn; }
    }

    public int combinBtn
    {
        get { return mItemData.combinBtn; }
    }

    public int makeBtn
    {
        get { return mItemData.makeBtn; }
    }

    public int getType
    {
        get { return mItemData.getType; }
    }

    public int workBtn
    {
        get { return mItemData.workBtn; }
    }

    /// <summary>
    /// 技能书 获得技能信息
    /// </summary>
    public SkillInfo GetSkillInfo()
    {
        // Created once from skillID at level 0 and then reused; ReSetItemData does not clear this
        // cache.
        if (mSkillInfo == null)
        {
            mSkillInfo = SkillInfo.NewSkillInfo(skillID,0,null);
        }
        return mSkillInfo;
    }

	public bool ShowBagEffect
	{
		get { return mItemData.blink > 0; }
	}

    public bool isVpItem
    {
        // Config IDs 8 and 58 both count as vp items; 8 is also the ID that the TeamAttribute
        // factory uses for TeamAttribute.vp.
        get { return configID == 8 || configID == 58; }
    }

    public bool isNullItem
    {
        get { return configID == 14; }
    }

    public int taskValue
    {
        get { return mItemData.taskValue; }
    }

    public int changColor
    {
        get { return mItemData.changeColor; }
    }
}
