/*
 * Keeps the client-side inventory in two dictionaries keyed by instance id, one for stackable
 * items and one for equipment, and answers many filtered queries over them. Server updates enter
 * through UpdateItem, UpdateItemAttribute, AddEquip, UpdateEquipAttr and DeleEquip; these change
 * the dictionaries and then call OnBagChange, which raises actionBagChange and
 * frameActionBagChange. A piece of equipment counts as lying in the bag only while its owner is
 * null, and owner changes are mirrored into the partner through SetEquip. Init must run first,
 * because several methods reach the manager through the static Instance. A separate lottery list
 * is rebuilt from each lottery ack and exposed by reference.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DraviLix;

public class BagManager : IGameData
{
    /// <summary>
    /// Raised by OnBagChange with the changed object, which can be null: UpdateItem still reports a
    /// change when no item existed or none could be created. A removed item arrives with count 0
    /// and is already gone from the dictionary.
    /// </summary>
    public System.Action<ItemType, BagObjectInfo> actionBagChange;
    /// <summary>
    /// Assigned only by Init. A later Init replaces it, so calls made through Instance go to
    /// whichever manager ran Init last.
    /// </summary>
    public static BagManager Instance;
    /// <summary>
    /// Fired right after actionBagChange on every OnBagChange call, so both channels see the same
    /// changes.
    /// </summary>
    public FrameAction frameActionBagChange = new FrameAction();

    /// <summary>
    /// Keyed by the server instance id passed to UpdateItem. A stack whose count drops to zero is
    /// removed rather than kept at zero.
    /// </summary>
    private Dictionary<long, ItemInfo> mDicItems = new Dictionary<long, ItemInfo>();

    /// <summary>
    /// 装备
    /// </summary>
    private Dictionary<long, EquipInfo> mDicEquips = new Dictionary<long, EquipInfo>();

    /// <summary>
    /// Raised at the end of every UpdateEquipAttr call that finds the equipment, for every
    /// attribute kind, with the attribute that changed.
    /// </summary>
    public System.Action<EquipInfo, EquipAttribute> actionEquipAttributeChange;

    /// <summary>
    /// Raised only from FixEquipSuccess. Nothing in this class changes durability when it fires.
    /// </summary>
    public System.Action actionFixSuccess;

    /// <summary>
    /// Raised by SetLotteryItemList only when the rebuilt list is not empty.
    /// </summary>
    public System.Action actionLotteryChange;
    /// <summary>
    /// 从采集包放到背包成功回调
    /// </summary>
    public System.Action actionToCaiJiBagSuccess;

    /// <summary>
    /// Holds the rewards of the last lottery ack. GetLotteryItemList returns this same list, so a
    /// caller's reference is cleared and refilled by the next SetLotteryItemList. Clear does not
    /// empty it.
    /// </summary>
    private List<BagObjectInfo> mListLotteryItem = new List<BagObjectInfo>();

    /// <summary>
    /// Must run before any call that goes through Instance, such as UpdateItemAttribute,
    /// PushTreasureToQuickUse or SetLotteryItemList.
    /// </summary>
    public void Init()
    {
        Instance = this;
    }
    public void Clear()
    {
        // Empties both dictionaries without raising bag-change events and without unsetting
        // equipment on partners. The lottery list and all subscribed delegates stay as they are.
        mDicItems.Clear();
        mDicEquips.Clear();
    }

    /// <summary>
    /// Single notification point for bag contents. UpdateItem calls it on every path, while
    /// AddEquip and DeleEquip call it only for equipment that is not worn.
    /// </summary>
    private void OnBagChange(ItemType _type, BagObjectInfo _obj)
    {
        if (actionBagChange != null)
        {
            actionBagChange(_type, _obj);
        }
        frameActionBagChange.FireAction();
    }
    #region public query function 背包的公开查询方法

    /// <summary>
    /// 根据类型找列表
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public List<BagObjectInfo> GetItemListByItemSubType(ItemSubType _type)
    {
        // Filters items by sub type only. Place is not checked, so stacks outside the main bag are
        // included. Equipment is never returned.
        List<BagObjectInfo> list = new List<BagObjectInfo>();
        foreach (var item in mDicItems.Values)
        {
            if (item.subType == _type)
            {
                list.Add(item);
            }
        }
        return list;
    }
    /// <summary>
    /// 根据物品小类查询列表
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public List<ItemInfo> GetItemInfoListByType(ItemSubType _type)
    {
        // Same filter as GetItemListByItemSubType, but typed as ItemInfo so callers can read item
        // fields without casting.
        List<ItemInfo> list = new List<ItemInfo>();
        foreach (var item in mDicItems.Values)
        {
            if (item.subType == _type)
            {
                list.Add(item);
            }
        }
        return list;
    }
    /// <summary>
    /// 根据物品主类查询物品列表
    /// </summary>
    /// <param name="_itemtype"></param>
    /// <param name="_pace"></param>
    /// <returns></returns>
    public List<BagObjectInfo> GetItemListByItemType(ItemType _itemtype, Place _pace = Place.BAG)
    {
        // Equipment is returned only when unworn and in the given place, and items only when in
        // that place. Any other ItemType, such as partner, falls through the switch and yields an
        // empty list.
        List<BagObjectInfo> list = new List<BagObjectInfo>();

        switch (_itemtype)
        {
            case ItemType.equip:
                foreach (var item in mDicEquips.Values)
                {
                    if (item.owner == null && item.place == _pace)
                    {
                        list.Add(item);
                    }
                }
                break;
            case ItemType.item:
                foreach (var item in mDicItems.Values)
                {
                    if (item.place == _pace)
                    {
                        list.Add(item);
                    }
                }
                break;
        }
        return list;
    }
    /// <summary>
    ///功能性宝石列表 
    /// </summary>
    /// <returns></returns>
    public List<BagObjectInfo> GetJewelItemList()
    {
        // Only bag stacks of the jewel sub type whose needLevel is below 10 qualify. For example,
        // needLevel 9 is included and needLevel 10 is left out.
        Place _pace = Place.BAG;
        List<BagObjectInfo> list = new List<BagObjectInfo>();
        foreach (var item in mDicItems.Values)
        {
            if (item.place == _pace && item.subType == ItemSubType.jewel && item.needLevel < 10)
            {
                list.Add(item);
            }
        }
        return list;
    }
    /// <summary>
    /// Looks the object up again by id, so the answer reflects current contents rather than the
    /// passed instance. An item needs a positive count, while equipment counts whether worn or not
    /// and whatever its place. Any other type returns false.
    /// </summary>
    public bool HasBagItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return false;
        }
        switch (_info.itemType)
        {
            case ItemType.item:
                ItemInfo itemInfo = FindItemByID(_info.id);
                return itemInfo != null && itemInfo.count > 0;
            case ItemType.equip:
                EquipInfo equipInfo = FindEquip(_info.id);
                return equipInfo != null;
        }
        return false;
    }

    public int GetMaxBagCount
    {
        // Both properties read configuration on every access. isFull and EquipBagIsFull compare
        // against the team's current capacities instead.
        get { return GameParamData.Instance.maxBagNum; }
    }
    public int GetMaxEquipCount
    {
        get { return GameParamData.Instance.equipBagMax; }
    }

    /// <summary>
    /// 获得指定类型和id的物品
    /// </summary>
    /// <param name="_itemtype"></param>
    /// <param name="_id"></param>
    /// <returns></returns>
    public BagObjectInfo FindBagObjectInfo(ItemType _itemtype, long _id)
    {
        // Returns null for an unknown id or for any type other than equip or item.
        BagObjectInfo info = null;
        switch (_itemtype)
        {
            case ItemType.equip:
                info = FindEquip(_id);
                break;
            case ItemType.item:
                info = FindItemByID(_id);
                break;
        }
        return info;
    }
    #endregion

    #region 按条件查找 通用背包方法 

    /// <summary>
    /// Predicates for the generic search methods. None of the methods that take them check the
    /// predicate for null, except the counting methods whose parameter defaults to null.
    /// </summary>
    public delegate bool BagObjectJudgeHandle(BagObjectInfo _item);
    public delegate bool ItemJudgeHandle(ItemInfo _item);
    public delegate bool EquipJudgeHandle(EquipInfo _equip);

    /// <summary>
    /// 按条件查找
    /// </summary>
    /// <param name="_itemtype"></param>
    /// <param name="_fun"></param>
    /// <returns></returns>
    public List<BagObjectInfo> GetItemListByItemType(ItemType _itemtype, BagObjectJudgeHandle _fun)
    {
        // Unlike the place-based overload, items here are not filtered by place. Worn equipment is
        // skipped before the predicate runs, so _fun never sees it. Other types again give an
        // empty list.
        List<BagObjectInfo> list = new List<BagObjectInfo>();

        switch (_itemtype)
        {
            case ItemType.equip:
                foreach (var item in mDicEquips.Values)
                {
                    if (item.owner == null && _fun(item))
                    {
                        list.Add(item);
                    }
                }
                break;
            case ItemType.item:
                foreach (var item in mDicItems.Values)
                {
                    if (_fun(item))
                    {
                        list.Add(item);
                    }
                }
                break;
        }
        return list;
    }
    #endregion

    #region (通用方法)new  BagObjectInfo
    /// <summary>
    /// Builds a detached object and does not insert it into either dictionary. Equipment is created
    /// with no owner, and _id defaults to 0 when the caller has no server id. Any unsupported type
    /// yields null.
    /// </summary>
    public BagObjectInfo NewBagObjectInfo(ItemType _type, int _configid, long _id = 0)
    {
        switch (_type)
        {
            case ItemType.equip:
                return EquipInfo.NewEquipInfo(_configid, _id, null);
            case ItemType.item:
                return ItemInfo.NewItemInfo(_configid, _id);
            case ItemType.partner:
                return BagPartnerInfo.NewBagPartnerInfo(_configid, _id);
            default:
                return null;
        }
    }
    #endregion

    #region items

    /// <summary>
    /// 更加Id查找物品
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public ItemInfo FindItemByID(long _id)
    {
        // A direct dictionary lookup that returns null for an unknown id; place and count are not
        // checked.
        ItemInfo item = null;

        if (mDicItems.TryGetValue(_id, out item))
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// 根据物品Id查找装备
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public EquipInfo FindEquipByID(long _id)
    {
        // Performs the same lookup in the equipment dictionary as FindEquip.
        EquipInfo item = null;

        if (mDicEquips.TryGetValue(_id, out item))
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// 根据物品配置id查找物品
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public ItemInfo FindItemByConfigID(int _id, Place _place = Place.BAG)
    {
        // Returns the first stack with this config id in dictionary enumeration order. When
        // several stacks share the id, which one comes back is not fixed by this code.
        foreach (var item in mDicItems.Values)
        {
            if (item.configID == _id && item.place == _place)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// 找到指定物品数量，没有的话返回0
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public int GetItemCountByID(long _id)
    {
        // Yields 0 both for an unknown id and for a stack whose count is zero.
        ItemInfo item = FindItemByID(_id);
        if (item != null)
        {
            return item.count;
        }
        return 0;
    }

    /// <summary>
    /// 根据task需求配置获取物品 item/bagitem/equip
    /// </summary>
    /// <param name="_itemTaskNeed"></param>
    /// <param name="_itemtype"></param>
    /// <param name="_place"></param>
    /// <returns></returns>
    public int GetItemCountByItemTaskNeed(int _itemTaskNeed, ItemType _itemtype = ItemType.item, Place _place = Place.BAG)
    {
        // For equipment, the count fields of unworn pieces in the place are summed when isTaskNeed
        // matches. For every other type, items whose taskNeed equals the value are summed. The
        // equipment branch returns early, so the two sets are never added together.
        int count = 0;
        if (_itemtype == ItemType.equip)
        {
            //如果需求为装备
            foreach (var item in mDicEquips.Values)
            {
                if (item.isTaskNeed(_itemTaskNeed) && item.place == _place && item.owner == null)
                {
                    count += item.count;
                }
            }
            return count;
        }
        foreach (var item in mDicItems.Values)
        {
            if (item.taskNeed == _itemTaskNeed && item.place == _place)
            {
                count += item.count;
            }
        }
        return count;
    }
    /// <summary>
    /// 根据指定配置id的数量 包括绑定
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public int GetItemCountByConfigID(int _configid, Place _place = Place.BAG)
    {
        // Adds up every stack of the config id in the place, bound or not. For example, stacks of
        // 5 and 3 give 8.
        int count = 0;
        foreach (var item in mDicItems.Values)
        {
            if (item.configID == _configid && item.place == _place)
            {
                count += item.count;
            }
        }
        return count;
    }
    /// <summary>
    /// 根据指定配置id的不绑定数量
    /// </summary>
    /// <param name="_configid"></param>
    /// <returns></returns>
    public int GetNotBindItemCountByConfigID(int _configid, Place _place = Place.BAG)
    {
        // Leaves out only stacks whose LockType is notSell; stacks with any other lock type count.
        int count = 0;
        foreach (var item in mDicItems.Values)
        {
            if (item.LockType != ItemLockType.notSell && item.configID == _configid && item.place == _place)
            {
                count += item.count;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums unit counts, not stacks, over every item that passes _fun, regardless of place.
    /// </summary>
    public int GetItemCount(ItemJudgeHandle _fun)
    {
        int count = 0;

        foreach (var item in mDicItems.Values)
        {
            if (_fun(item))
            {
                count += item.count;
            }
        }

        return count;
    }

    /// <summary>
    /// No place filter is applied; the predicate decides everything.
    /// </summary>
    public List<ItemInfo> GetItemList(ItemJudgeHandle _fun)
    {
        List<ItemInfo> list = new List<ItemInfo>();

        foreach (var item in mDicItems.Values)
        {
            if (_fun(item))
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    /// <param name="_count"></param>
    /// <param name="_configid"></param>
    /// <param name="_id"></param>
    /// <param name="_place"></param>
    /// <param name="_unlockTime"></param>
    /// <param name="_init"></param>
    private void UpdateItem(ItemInfo _item, long _id, int _configid, int _count, Place _place, int _unlockTime, bool _init = false)
    {
        // _count is the new absolute total, not a delta. addCount is the gain over the stored
        // count: going from 3 to 5 gives 2 and raises a notice for 2, while going from 5 to 3
        // gives -2 and raises no notice. For a newly created stack, the gain is measured against
        // whatever count NewItemInfo set.
        int addCount = 0;
        if (_count > 0)
        {
            if (_item == null)
            {
                _item = ItemInfo.NewItemInfo(_configid, _id);
                if (_item != null)
                {
                    // Only a successfully created stack is stored. If creation fails, _item stays
                    // null and the later steps see null.
                    mDicItems.Add(_id, _item);
                }
            }
            if (_item != null)
            {
                addCount = _count - _item.count;

                _item.count = _count;
                _item.place = _place;
                _item.unLockTime = _unlockTime;
            }
        }
        else
        {
            if (_item != null)
            {
                // The count is set to zero before removal, so code still holding this object sees
                // an empty stack.
                _item.count = 0;
                mDicItems.Remove(_id);
                // The collection-bag callback depends on the place argument, not on where the
                // stack was stored.
                if (_place == Place.CAIJI_BAG && actionToCaiJiBagSuccess != null)
                {
                    actionToCaiJiBagSuccess();
                }
            }
        }

        // Fires even when nothing changed or _item is null, so listeners must accept a null
        // object.
        OnBagChange(ItemType.item, _item);

        // Initial loads stay silent. Otherwise only a real increase of a stack in the main bag
        // triggers the add notice, the optional quick-use card and the task hook, so moves and
        // decreases trigger none of them.
        if (!_init && _item != null)
        {
            if (_item.place == Place.BAG && addCount > 0)
            {
                TownNoticeManager.Instance.AddBagItemAddNotice(_item, addCount);
                if (_item.quickShow)
                {
                    TownNoticeManager.Instance.PushQuickNotice(_item, QuickNoticeData.FunType.itemuse, true);
                }

                TaskManager.Instance.OnStartAotoTaskByAddItem(_item);
            }
        }

    }
    /// <summary>
    /// Finds any existing stack by id first, so the same id always updates in place. _configid is
    /// used only when a new stack must be created; an existing stack keeps its own config.
    /// </summary>
    public void UpdateItem(long _id, int _configid, int _count, Place _place, int _unlockTime, bool _init = false)
    {
        ItemInfo item = FindItemByID(_id);
        UpdateItem(item, _id, _configid, _count, _place, _unlockTime, _init);
    }


    /// <summary>
    /// Goes through Instance rather than this, and silently ignores an unknown id. A num value of 0
    /// or less removes the stack. A place change keeps the count, so the gain is 0 and no add
    /// notice appears. An unlock-time change only writes the field and raises no bag event.
    /// </summary>
    public void UpdateItemAttribute(long _id, ItemAttribute _attri, int _value)
    {
        ItemInfo info = Instance.FindItemByID(_id);
        if (info == null)
        {
            //?? _id 获取不到 道具
            return;
        }
        switch (_attri)
        {
            case ItemAttribute.num:
                UpdateItem(info, _id, info.configID, _value, info.place, info.unLockTime, false);
                break;
            case ItemAttribute.place:
                UpdateItem(info, _id, info.configID, info.count, (Place)_value, info.unLockTime, false);
                break;
            case ItemAttribute.exchange_unlock_time:
                info.unLockTime = _value;
                break;
        }
    }
    #endregion

    #region treasuremap
    /// <summary>
    /// Type 1 acts on the first ordinary treasure map, but if the bag is full it shows notice 1004
    /// and stops. Type 2 pushes a continue-use card for the first high-level map. Other values do
    /// nothing. "First" follows dictionary order, and the place is not checked.
    /// </summary>
    public void PushTreasureToQuickUse(int _type)
    {
        if (_type == 1)
        {
            List<ItemInfo> list = GetItemList(u => u.subType == ItemSubType.treasuremap);
            if (list.Count > 0)
            {
                if (Instance.isFull())
                {
                    GameNotice.ShowNotice(1004, null, null, null, new object[0]);
                    return;
                }
                GameUtils.FindTreasureMap(list[0]);
            }
        }
        else if (_type == 2)
        {
            List<ItemInfo> list = GetItemList(u => u.subType == ItemSubType.treasuremap_high);
            if (list.Count > 0)
            {
                TownNoticeManager.Instance.PushQuickNotice(list[0], QuickNoticeData.FunType.continueUse, true);

            }
        }

    }

    #endregion

    #region equip

    /// <summary>
    /// 根据Id查找装备
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public EquipInfo FindEquip(long _id)
    {
        EquipInfo item = null;

        if (mDicEquips.TryGetValue(_id, out item))
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// A partner id of 0 means the piece lies in the bag. A duplicate id is only logged and the
    /// stored piece is left unchanged. Notices and the task hook run only when this is not an
    /// initial load and the piece has no partner.
    /// </summary>
    public void AddEquip(ServerEquip _serverequip, bool _init = false)
    {
        EquipInfo equip = FindEquip(_serverequip.id);
        if (equip == null)
        {
            PartnerInfo info = _serverequip.partnerid == 0 ? null : MyTeamInfo.Instance.GetPartnerInfo(_serverequip.partnerid);//主角信息
            equip = EquipInfo.NewEquipInfo(_serverequip, info);
            AddEquip(equip);
            if (!_init)
            {
                if (info == null)
                {
                    TownNoticeManager.Instance.AddBagItemAddNotice(equip, 1);
                    if (equip.owner == null && GameUtils.IsCanEquip(equip, MyTeamInfo.Instance.masterPartner))
                    {
                        EquipInfo oldEquip = MyTeamInfo.Instance.masterPartner.GetEqip(equip.equipType);
                        // Because && binds tighter than ||, the card is pushed when the slot is
                        // empty, or when the new piece has more combat value, fits the master's
                        // career and passes IsBestEquip. For example, old 100 and new 120 pushes
                        // the card; old 120 and new 100 does not.
                        if (oldEquip == null || (oldEquip.combatValue < equip.combatValue && equip.CanEquipByCareer(MyTeamInfo.Instance.masterPartner.careerID)) && IsBestEquip(oldEquip, equip))
                        {
                            TownNoticeManager.Instance.PushQuickNotice(equip, QuickNoticeData.FunType.equipput, true);
                        }
                    }

                    TaskManager.Instance.OnStartAotoTaskByAddItem(equip);
                }
            }
        }
        else
        {
            Debuger.LogError("have repeat equip id = " + _serverequip.id);
        }
    }

    /// <summary>
    /// Worn pieces are registered with their owner through SetEquip and raise no bag event. Unworn
    /// pieces raise one. A duplicate id is logged and not stored again.
    /// </summary>
    public void AddEquip(EquipInfo _equip)
    {
        if (!mDicEquips.ContainsKey(_equip.id))
        {
            mDicEquips.Add(_equip.id, _equip);
            if (_equip.owner != null)
            {
                _equip.owner.SetEquip(_equip.equipType, _equip, true);
            }
            if (_equip.owner == null)
            {
                OnBagChange(ItemType.equip, _equip);
            }
        }
        else
        {
            Debuger.LogError("have reapet equipid = " + _equip.id);
        }
    }
    /// <summary>
    /// 根据页面类型查找装备
    /// </summary>
    /// <param name="_mainpage"></param>
    /// <param name="_subpage"></param>
    /// <returns></returns>
    public List<EquipInfo> GetEquipByPageType(int _mainpage, int _subpage, Place _place = Place.BAG)
    {
        // A main page of 0 returns every unworn piece in the place and ignores the sub page. A sub
        // page of 0 returns the whole main page. Results are sorted by page, then sub page, then
        // config id, so (2,1,50) comes before (2,3,10).
        List<EquipInfo> list = new List<EquipInfo>();

        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null || item.place != _place)
            {
                //不是背包里的装备
                continue;
            }
            if (_mainpage != 0)
            {
                if (_mainpage == item.pageType)
                {
                    if (_subpage != 0)
                    {
                        if (_subpage == item.subPageType)
                        {
                            list.Add(item);
                        }
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
            }
            else
            {
                list.Add(item);
            }
        }

        list.Sort((a, b) =>
        {
            if (a.pageType != b.pageType)
            {
                return a.pageType.CompareTo(b.pageType);
            }
            else if (a.subPageType != b.subPageType)
            {
                return a.subPageType.CompareTo(b.subPageType);
            }
            else
            {
                return a.configID.CompareTo(b.configID);
            }
        });

        return list;
    }

    /// <summary>
    /// 更改装备属性
    /// </summary>
    /// <param name="_equipid"></param>
    /// <param name="_attr"></param>
    /// <param name="_value"></param>
    public void UpdateEquipAttr(long _equipid, EquipAttribute _attr, string _value)
    {
        // The value arrives as a string and is parsed according to the attribute. For the numeric
        // cases, non-numeric text makes int.Parse or long.Parse throw. An unknown equipment id
        // returns before any event fires.
        EquipInfo equipInfo = FindEquip(_equipid);
        if (equipInfo == null)
        {
            return;
        }
        switch (_attr)
        {
            case EquipAttribute.partner:
                long ownerid = long.Parse(_value);
                // An owner id of 0 means back to the bag. If the owner is unchanged, nothing is
                // touched and no bag event fires.
                PartnerInfo owner = ownerid == 0 ? null : MyTeamInfo.Instance.GetPartnerInfo(ownerid);
                if (owner != equipInfo.owner)
                {
                    PartnerInfo oldOwner = equipInfo.owner;
                    // The owner field is set before either SetEquip call, so both partners already
                    // see the new owner. The old owner's slot is cleared before the new owner's
                    // slot is set.
                    equipInfo.owner = owner;
                    if (oldOwner != null)
                    {
                        oldOwner.SetEquip(equipInfo.equipType, null, oldOwner != owner);
                    }

                    if (owner != null)
                    {
                        owner.SetEquip(equipInfo.equipType, equipInfo, true);
                    }

                    // Fires on both equip and unequip, because the piece leaves or enters the bag
                    // views that filter on owner.
                    OnBagChange(ItemType.equip, equipInfo);
                }
                break;
            case EquipAttribute.attribute:
                equipInfo.attributeID = _value;
                break;
            case EquipAttribute.strengthen:
                equipInfo.strengthenLevel = int.Parse(_value);
                break;
            case EquipAttribute.tempwashid:
                equipInfo.SetSpecialInfo(EquipInfo.SpecialAttriType.temp, _value, true);
                break;
            case EquipAttribute.washid:
                equipInfo.SetSpecialInfo(EquipInfo.SpecialAttriType.now, _value, true);
                break;
            case EquipAttribute.quality:
                equipInfo.SetQuality(int.Parse(_value));
                break;
            case EquipAttribute.validterm:
                equipInfo.overdueTime = long.Parse(_value);
                break;
            case EquipAttribute.durable:
                equipInfo.durable = int.Parse(_value);
                // A worn piece that has lost durability offers the repair card.
                if (equipInfo.owner != null && equipInfo.durable < equipInfo.maxDurable)
                {
                    TownNoticeManager.Instance.PushQuickNotice(equipInfo, QuickNoticeData.FunType.equipfix);
                }
                break;
            case EquipAttribute.exchange_unlock_time:
                equipInfo.unlockTime = int.Parse(_value);
                break;
        }

        // Fires after the partner branch's bag event, so listeners of both channels see the new
        // owner.
        if (actionEquipAttributeChange != null)
        {
            actionEquipAttributeChange(equipInfo, _attr);
        }
    }

    public void FixEquipSuccess()
    {
        if (actionFixSuccess != null)
        {
            actionFixSuccess();
        }
    }

    /// <summary>
    /// 删除装备
    /// </summary>
    /// <param name="_equipid"></param>
    public void DeleEquip(long _equipid)
    {
        // An unknown id does nothing. A worn piece is removed from its owner's slot; the owner
        // field itself is not cleared here. The bag event fires only when the piece has no owner,
        // mirroring AddEquip.
        EquipInfo equip = FindEquip(_equipid);

        if (equip != null)
        {
            mDicEquips.Remove(_equipid);
            if (equip.owner != null)
            {
                equip.owner.SetEquip(equip.equipType, null, true);
            }
            if (equip.owner == null)
            {
                OnBagChange(ItemType.equip, equip);
            }
        }
    }

    public List<EquipInfo> GetEquipList(EquipJudgeHandle _fun, bool _includePartner = false)
    {
        // With _includePartner false, worn pieces are skipped before _fun runs. With true, every
        // piece is offered to the predicate.
        List<EquipInfo> list = new List<EquipInfo>();

        foreach (var item in mDicEquips.Values)
        {
            if (!_includePartner)
            {
                if (item.owner != null)
                {
                    continue;
                }
            }
            if (_fun(item))
            {
                list.Add(item);
            }
        }

        return list;
    }

    /// <summary>
    /// 队中气血不够
    /// </summary>
    /// <returns></returns>
    public bool NotEnoughHp()
    {
        // Uses a strict comparison: with a threshold of 500, team HP of 499 returns true and 500
        // returns false.
        int teamHp = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.team_hp);

        if (teamHp < GameParamData.Instance.leasthp)//战斗时自动吃药的阈值
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 队中蓝量不够
    /// </summary>
    /// <returns></returns>
    public bool NotEnoughMp()
    {
        // Uses the same strict comparison as NotEnoughHp, against the MP threshold.
        int mpHp = MyTeamInfo.Instance.GetTeamAttribute(TeamAttribute.team_mp);

        if (mpHp < GameParamData.Instance.leastmp)//战斗时自动吃药的阈值
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 获得碧玉膏
    /// </summary>
    /// <returns></returns>
    public ItemInfo GetBagHpSaveItem()
    {
        // Scans cook stacks in any place, and the loop never breaks, so the last stack with
        // itemValue 1 in enumeration order is returned. Null means none was found.
        ItemInfo item = null;
        List<ItemInfo> list = GetItemInfoListByType(DraviLix.ItemSubType.cook);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].itemValue == 1)
            {
                item = list[i];
            }
        }
        return item;
    }

    /// <summary>
    /// 获得凝魂膏
    /// </summary>
    /// <returns></returns>
    public ItemInfo GetBagMpSaveItem()
    {
        // Same scan as GetBagHpSaveItem, but matches itemValue 2.
        ItemInfo item = null;
        List<ItemInfo> list = GetItemInfoListByType(DraviLix.ItemSubType.cook);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].itemValue == 2)
            {
                item = list[i];
            }
        }
        return item;
    }
    /// <summary>
    /// 队伍装备耐久度为0的装备
    /// </summary>
    /// <returns></returns>
    public List<EquipInfo> GetHasOwnerZeroDurEquip()
    {
        // Only worn pieces are checked. Pieces whose maxDurable is 0 are left out, so items
        // without durability never count as broken.
        List<EquipInfo> list = new List<EquipInfo>();

        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null)
            {
                if (item.maxDurable != 0 && item.durable == 0)
                {
                    list.Add(item);
                }
            }
        }

        return list;
    }
    /// <summary>
    /// 所有装备是否满了
    /// </summary>
    /// <returns></returns>
    public bool AllOwnerEquipIsMax()
    {
        // True when every worn piece is at full durability, including when nothing is worn (0
        // equals 0). A piece whose durable and maxDurable are both 0 counts as full.
        List<EquipInfo> listAll = new List<EquipInfo>();
        int count = 0;
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null)
            {
                if (item.durable == item.maxDurable)
                {
                    count++;
                }
                listAll.Add(item);
            }
        }
        if (count == listAll.Count)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the first worn piece of this slot type for any owner, not only the master partner,
    /// in dictionary order.
    /// </summary>
    public EquipInfo GetMyOwnEquipByType(EquipType _type)
    {
        EquipInfo equipInfo = null;
        foreach (var item in mDicEquips.Values)
        {
            if (item != null && item.owner != null)
            {
                if (item.equipType == _type)
                {
                    return item;
                }
            }
        }
        return equipInfo;
    }
    /// <summary>
    /// Sums combat value over every worn piece of every partner.
    /// </summary>
    public int GetOwnerAllEquipCombat()
    {
        int allCombat = 0;

        foreach (var item in mDicEquips.Values)
        {
            if (item != null && item.owner != null)
            {
                allCombat += item.combatValue;
            }
        }

        return allCombat;
    }
    /// <summary>
    /// 所有有耐久度的装备还原所需费用
    /// </summary>
    /// <returns></returns>
    public int GetAllEquipFixCost()
    {
        // Sums requireCost for every worn piece whose durability differs from its maximum. It uses
        // the same condition as GetRepareEquipCount, so the cost and the count describe the same
        // pieces.
        int cost = 0;
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null)
            {
                if (item.durable != item.maxDurable)
                {
                    cost += item.requireCost;
                }
            }
        }
        return cost;
    }
    /// <summary>
    /// 需要修复的装备
    /// </summary>
    public int GetRepareEquipCount
    {
        get
        {
            int count = 0;
            foreach (var item in mDicEquips.Values)
            {
                if (item.owner != null)
                {
                    if (item.durable != item.maxDurable)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }


    /// <summary>
    /// 获取部位装备
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_includePartner"></param>
    /// <returns></returns>
    public List<EquipInfo> GetEquipListByType(EquipType _type, int _career, bool _includePartner = false)
    {
        // Passes the slot and career tests to GetEquipList, so worn pieces are included only when
        // _includePartner is true.
        return GetEquipList(a => { return a.equipType == _type && a.CanEquipByCareer(_career); }, _includePartner);
    }
    /// <summary>
    /// 获取装备数量
    /// </summary>
    /// <param name="_config">装备id</param>
    public int GetEquipCountByConfigID(int _config)
    {
        // Counts only unworn pieces, because GetNotOwnerEquipCount is called with _includePartner
        // false.
        return GetNotOwnerEquipCount(a => { return a.configID == _config; });
    }

    /// <summary>
    /// 获取不是主角的装备数量
    /// </summary>
    /// <returns></returns>
    public int GetNotOwnerEquipCount(EquipJudgeHandle _fun = null, bool _includePartner = false)
    {
        // A null _fun counts every piece that passes the owner check. _includePartner true counts
        // worn pieces too.
        int count = 0;

        foreach (var item in mDicEquips.Values)
        {
            if (!_includePartner)
            {
                if (item.owner != null)
                {
                    continue;
                }
            }
            if (_fun == null || _fun(item))
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 获取所有装备数量
    /// </summary>
    /// <returns></returns>
    public int GetAllEquipCount(bool hasOwner = true, EquipJudgeHandle _fun = null, bool _includePartner = false)
    {
        // With hasOwner true, every match counts. With false, only pieces worn by the master
        // partner are left out, so unowned pieces and pieces worn by other partners still count.
        int count = 0;
        foreach (var item in mDicEquips.Values)
        {
            if (_fun == null || _fun(item))
            {
                if (hasOwner)
                {
                    count++;
                }
                else if (item.owner != MyTeamInfo.Instance.masterPartner)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 获取所有装备数量
    /// </summary>
    /// <returns></returns>
    public List<EquipInfo> GetAllEquip(bool hasOwner = true, EquipJudgeHandle _fun = null, bool _includePartner = false)
    {
        List<EquipInfo> list = new List<EquipInfo>();
        foreach (var item in mDicEquips.Values)
        {
            if (_fun == null || _fun(item))
            {
                if (hasOwner)
                {
                    list.Add(item);
                }
                else if (item.owner != MyTeamInfo.Instance.masterPartner)
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }

    public bool EquipBagIsFull
    {
        get
        {
            // Full when capacity is at most the count that excludes the master's worn pieces. For
            // example, capacity 50 with 48 unworn pieces and 2 worn by another partner gives 50,
            // which is full.
            return MyTeamInfo.Instance.equipBagCount <= GetAllEquipCount(false);
        }
    }

    /// <summary>
    /// A null _a always loses and a null _b always fails. Otherwise _b wins on higher combat value
    /// or on higher strengthen level alone. For example, combat 200 at level 1 against combat 150
    /// at level 3 returns true. The test is not symmetric.
    /// </summary>
    bool IsBestEquip(EquipInfo _a, EquipInfo _b)
    {
        if (_a == null)
        {
            return true;
        }
        else if (_b == null)
        {
            return false;
        }
        else if (_b.combatValue > _a.combatValue)
        {
            return true;
        }
        else if (_b.strengthenLevel > _a.strengthenLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 推送功能.逻辑:取得装备最大战力的装备所在部位.对比主角和伙伴,战力大的装备是最差装备.次最好装备,用于直接装备.
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_info"></param>
    /// <returns></returns>
    public EquipInfo GetBestEquip(EquipType _type, PartnerInfo _info)
    {
        // Considers unworn pieces and pieces worn by _info. Career is checked against the master
        // partner, while level is checked against _info. The candidate is replaced whenever
        // IsBestEquip says so, and because that test is not a total order, the result can depend
        // on enumeration order.
        EquipInfo equipInfo = null;
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null && item.owner != _info)
            {
                continue;
            }
            if (item.equipType == _type && item.CanEquipByCareer(MyTeamInfo.Instance.masterPartner.careerID) && IsBestEquip(equipInfo, item) && item.needLevel <= _info.level)
            {
                equipInfo = item;
            }
        }

        return equipInfo;
    }

    /// <summary>
    /// 获取cb最高但比指定装备cb低,且可以装备的部位装备
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public EquipInfo GetComBatBestEquip(EquipInfo _equipinfo, PartnerInfo _info)
    {
        // The first loop keeps the last worn piece of the same slot, from any owner, as the
        // baseline; with none, the baseline is 0. The second loop keeps the last unworn piece in
        // enumeration order that fits _info and beats the baseline. With a baseline of 300,
        // candidates at 350 and 400 both qualify, and the one enumerated later is returned.
        EquipInfo _equipInfo = null;
        foreach (var item in mDicEquips.Values)
        {
            if (item.equipType == _equipinfo.equipType)
            {
                if (item.owner != null)
                {
                    _equipInfo = item;
                }
            }
        }
        EquipInfo bestEquipInfo = null;
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null && item.owner != _info)
            {
                continue;
            }
            int v = 0;
            if (_equipInfo != null)
            {
                v = _equipInfo.combatValue;
            }
            if (item.CanEquipByCareer(_info.careerID) && item.owner == null && item.equipType == _equipinfo.equipType && item.needLevel <= _info.level && item.combatValue > v)
            {
                bestEquipInfo = item;
            }
        }
        return bestEquipInfo;
    }
    /// <summary>
    /// 首饰列表
    /// </summary>
    /// <returns></returns>
    public List<BagObjectInfo> GetMallInfoList()
    {
        // Items qualify in any place. Equipment worn by the master partner is skipped, but pieces
        // worn by other partners can appear.
        List<BagObjectInfo> list = new List<BagObjectInfo>();

        foreach (var item in mDicItems.Values)
        {
            if (item.mallPage != 0 && item.isRare&&!item.isBind)
            {
                list.Add(item);
            }
        }
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != MyTeamInfo.Instance.masterPartner)
            {
                if (item.mallPage != 0 && item.isRare && !item.isBind)
                {
                    list.Add(item);
                }
            }
        }

        return list;
    }
    /// <summary>
    /// 根据页id排列
    /// </summary>
    /// <returns></returns>
    public List<BagObjectInfo> GetBagObjectInfoList(int _mainpage = 0, int _subpage = 0, Place _place = Place.BAG)
    {
        // Items come first, then unworn equipment, and the list is not sorted. The page filter
        // follows the same rules as GetEquipByPageType.
        List<BagObjectInfo> list = new List<BagObjectInfo>();

        foreach (var item in mDicItems.Values)
        {
            if (item.place != _place)
            {
                //不是背包里的物品
                continue;
            }
            if (_mainpage != 0)
            {
                if (_mainpage == item.pageType)
                {
                    if (_subpage != 0)
                    {
                        if (_subpage == item.subPageType)
                        {
                            list.Add(item);
                        }
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
            }
            else
            {
                //放入总列表
                list.Add(item);
            }
        }


        foreach (var item in mDicEquips.Values)
        {
            if (item.owner != null || item.place != _place)
            {
                //不是背包里的装备
                continue;
            }
            if (_mainpage != 0)
            {
                if (_mainpage == item.pageType)
                {
                    if (_subpage != 0)
                    {
                        if (_subpage == item.subPageType)
                        {
                            list.Add(item);
                        }
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
            }
            else
            {
                //放入总列表
                list.Add(item);
            }
        }
        return list;
    }
    public int GetBagSumCount(Place _place = Place.BAG)
    {
        // Counts stacks, not units, and ignores equipment. One stack of 20 counts as 1, which is
        // how isFull measures slots.
        int sum = 0;

        foreach (var item in mDicItems.Values)
        {
            if (item.place == _place)
            {
                sum += 1;
            }
        }
        return sum;
    }
    public List<BagObjectInfo> GetMountEatItemList()
    {
        // Items are taken from any place, while equipment must be unworn.
        List<BagObjectInfo> list = new List<BagObjectInfo>();
        foreach (var item in mDicItems.Values)
        {
            if (item.mountEatValue > 0)
            {
                list.Add(item);
            }
        }
        foreach (var item in mDicEquips.Values)
        {
            if (item.owner == null)
            {
                if (item.mountEatValue > 0)
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }
    /// <summary>
    /// 获取背包当前格子状态
    /// </summary>
    /// <returns></returns>
    public int GetNowBagState()
    {
        // Integer division turns extra slots into an expansion step. For example, 60 slots, a base
        // of 40 and a step of 10 give state 2. The step comes from config row 1, and a step of 0
        // would throw DivideByZeroException.
        BagData bagData = LoaderManager.Instance.GetConfigData<BagData>(1);
        return (MyTeamInfo.Instance.bagcount - GameParamData.Instance.initBagNum) / bagData.num;
    }
    /// <summary>
    /// 获取装备背包当前格子状态
    /// </summary>
    /// <returns></returns>
    public int GetNowEquipBagState()
    {
        // Uses the same formula as GetNowBagState, with the equipment bag's minimum and the step
        // from config row 1.
        EquipBagData bagData = LoaderManager.Instance.GetConfigData<EquipBagData>(1);
        return (MyTeamInfo.Instance.equipBagCount - GameParamData.Instance.equipBagMin) / bagData.num;
    }
    /// <summary>
    /// 背包格子增长是否达到最高等级
    /// </summary>
    /// <returns></returns>
    public bool IsBagMaxState()
    {
        // Compares the current state number with the id of the last config entry. The state counts
        // as maximal only if the entry ids follow the same numbering and the last entry is the
        // highest.
        List<BagData> bagData = LoaderManager.Instance.GetAllConfigData<BagData>();
        if (GetNowBagState() == bagData[bagData.Count - 1].id)
        {
            return true;
        }
        return false;
    }
    public bool isFull()
    {
        // Counts stacks in the main bag against the team's capacity. Being exactly at capacity
        // already counts as full.
        if (this.GetBagSumCount(Place.BAG) >= MyTeamInfo.Instance.bagcount)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A flag stored for other code. Nothing in this class reads or sets it.
    /// </summary>
    bool isChangEquip = false;
    public bool isEquipChange
    {
        set
        {
            isChangEquip = value;
        }
        get
        {
            return isChangEquip;
        }
    }
    /// <summary>
    /// Checks only the weapon-and-shield pairing for the master partner. Level, career, usability
    /// and equipping a shield over a two-handed weapon are not checked here, unlike in CanEquip.
    /// </summary>
    public bool CanChangeEquip(EquipInfo _info)
    {
        if (_info.equipType == EquipType.weapon)
        {
            //装备武器
            EquipInfo equip = MyTeamInfo.Instance.masterPartner.GetEqip(EquipType.shield);
            if (equip != null)
            {
                // Rejects a two-handed weapon while a shield is worn, the same rule as CanEquip
                // below.
                if (!_info.isSingleHandWeapon())
                {
                    //已经装备盾牌,现装备双手武器.
                    return false;
                }
            }
        }
        return true;
    }
    public List<BagObjectInfo> GetLotteryItemList()
    {
        return mListLotteryItem;
    }

    public void SetLotteryItemList(ItemLotteryAck _msg)
    {
        // Rebuilds the list from scratch. A field equal to "0" means that kind of reward is
        // absent.
        mListLotteryItem.Clear();
        if (!_msg.iteminfo.Equals("0"))
        {
            // Entries are split by the semicolon character constant, and each entry by the comma
            // constant into a config id and a count. Entries with fewer than two fields are
            // skipped, and non-numeric fields make int.Parse throw.
            string[] items = _msg.iteminfo.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in items)
            {
                string[] info = item.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
                if (info.Length >= 2)
                {
                    ItemInfo itemInfo = ItemInfo.NewItemInfo(int.Parse(info[0]), 0);
                    itemInfo.count = int.Parse(info[1]);
                    mListLotteryItem.Add(itemInfo);
                }
            }
        }

        if (!_msg.equipinfo.Equals("0"))
        {
            string[] eqiupIds = _msg.equipinfo.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var eqiupId in eqiupIds)
            {
                // Reward equipment is looked up by id in the bag, so it must already have been
                // added. An id that is not found adds a null entry.
                BagObjectInfo equipInfo = Instance.FindBagObjectInfo(ItemType.equip, long.Parse(eqiupId));
                mListLotteryItem.Add(equipInfo);
            }
        }

        if (_msg.gold > 0)
        {
            // Currencies are appended after equipment in this order: gold, mall money, money.
            // Amounts of 0 or less are skipped.
            ItemInfo gold = ItemInfo.NewItemInfo(TeamAttribute.gold, _msg.gold);
            mListLotteryItem.Add(gold);
        }
        if (_msg.mallmoney > 0)
        {
            ItemInfo gold = ItemInfo.NewItemInfo(TeamAttribute.mall_money, _msg.mallmoney);
            mListLotteryItem.Add(gold);
        }

        if (_msg.money > 0)
        {
            ItemInfo gold = ItemInfo.NewItemInfo(TeamAttribute.money, _msg.money);
            mListLotteryItem.Add(gold);
        }

        if (!_msg.partnerinfo.Equals("0"))
        {
            string[] partners = _msg.partnerinfo.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var pId in partners)
            {
                // Partner rewards are looked up in the team by id and wrapped with that partner's
                // config id and id.
                PartnerInfo info = MyTeamInfo.Instance.GetPartnerInfo(long.Parse(pId));
                BagPartnerInfo bagPartnerInfo = BagPartnerInfo.NewBagPartnerInfo(info.configID, info.id);
                mListLotteryItem.Add(bagPartnerInfo);
            }
        }

        // An empty result clears the list without notifying anyone.
        if (mListLotteryItem.Count > 0)
        {
            if (actionLotteryChange != null)
            {
                actionLotteryChange();
            }
        }
    }
    //是否能装备 人物职业  人物等级 双人矛 盾牌 武器是否是双手武器
    public bool CanEquip(EquipInfo _info)
    {
        // The checks run in a fixed order, and the first failure returns false. The order is:
        // null, server PK map, current level PK map, team level, master career, CanUse, then the
        // hand pairing. A two-handed weapon is refused while a shield is worn, and a shield is
        // refused while a two-handed weapon is worn. A one-handed weapon with a shield passes.
        if (_info == null)
        {
            return false;
        }
        //服务器
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return false;
        }
        //关卡
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return false;
        }
        if (_info.needLevel > MyTeamInfo.Instance.level)
        {
            //level not enough
            return false;
        }

        if (!_info.CanEquipByCareer(MyTeamInfo.Instance.masterPartner.careerID))
        {
            //career
            return false;
        }
        if (!_info.CanUse())
        {
            return false;
        }
        if (_info.equipType == EquipType.weapon)
        {
            //装备武器
            EquipInfo shield = MyTeamInfo.Instance.masterPartner.GetEqip(EquipType.shield);
            if (shield != null)
            {
                if (!_info.isSingleHandWeapon())
                {
                    return false;
                }
            }
        }
        else if (_info.equipType == EquipType.shield)
        {
            EquipInfo oldWeapon = MyTeamInfo.Instance.masterPartner.GetEqip(EquipType.weapon);
            if (oldWeapon != null)
            {
                if (!oldWeapon.isSingleHandWeapon())
                {
                    return false;
                }
            }
        }

        return true;
    }
    #endregion
}
