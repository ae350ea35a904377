/*
 * Shows the master partner's worn equipment in per-slot widgets and the equipment bag in a scroll
 * view, with a one-click action that equips the best item for each slot. Awake builds the slot
 * widgets and wires the scroll items' callbacks once. Event handlers are attached only through
 * OnRefresh. Every redraw goes through OnRefreshBagAndNow, which resets the combat-value counters,
 * rebuilds the sorted bag list and refreshes the slots and the sort label. Equipment-change events
 * turn combat-value differences into gain or loss notices, and after a one-click equip they are
 * summed into one notice using putCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class MwEquipPage : MonoBehaviour
{
    public BetterScrollView mBagScroll;
    public UILabel mLabSortPage;
    public UISprite mSprSortPageSpr;
    public Transform sortPos;
    /// <summary>
    /// Position of sortPos relative to this transform, moved 34 units down; it is passed to the
    /// sort-page selection window.
    /// </summary>
    Vector3 sortbtnpos;
    public Transform mTrScrollSelect;
    public UIEventListener putonlis;
    public UIGrid mGridNowEquip;

    /// <summary>
    /// Keyed by equipment type; only types with a matching child under mGridNowEquip get an entry.
    /// </summary>
    public Dictionary<EquipType, PartnerEquipUI> mListNowEquipUI = new Dictionary<EquipType, PartnerEquipUI>();

    /// <summary>
    /// Compared with each scroll item's info to place mTrScrollSelect; OnClose clears it.
    /// </summary>
    BagObjectInfo mBagObjectInfo;
    /// <summary>
    /// Filled by the scroll view's init callback, one entry per scroll object, and searched to
    /// place the highlight.
    /// </summary>
    List<EquipPutItemUI> mListEquipPutItemUI = new List<EquipPutItemUI>();
    /// <summary>
    /// Rebuilt by RefreshNowEquip: worn items in grid child order, followed by the filtered bag
    /// items.
    /// </summary>
    List<EquipInfo> allEquipList = new List<EquipInfo>();
    /// <summary>
    /// Number of equipment-change events expected from the last one-click equip: 1 for each empty
    /// slot filled and 2 for each occupied slot swapped.
    /// </summary>
    int putCount;
    /// <summary>
    /// When set, OnEquipChange holds back notices until msgCount reaches putCount.
    /// </summary>
    bool isPutFlag = false;

    /// <summary>
    /// Cast to BagSortType in CommonSortCompare and used as the index of the sort label.
    /// </summary>
    int mSortPage = 4;
    // 当前装备界面
    int mCurPage;
    /// <summary>
    /// msgCount counts events received during a batched equip, and combatValue sums their
    /// combat-value differences.
    /// </summary>
    int msgCount;
    int combatValue;

    void Awake()
    {
        // Runs once, when the object wakes, to build the widgets; event subscription waits for
        // OnRefresh.
        OnInitBag();
    }

    void OnRegisterEvent()
    {
        // Called only from OnRefresh, right after OnUnRegister.
        BagManager.Instance.actionBagChange += OnBagChange;
        MyTeamInfo.Instance.masterPartner.actionEquipChange += OnEquipChange;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;

    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so this is harmless before the
    /// first OnRefresh.
    /// </summary>
    public void OnUnRegister()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
        MyTeamInfo.Instance.masterPartner.actionEquipChange -= OnEquipChange;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;
    }

    /// <summary>
    /// Raises the click put on event.
    /// </summary>
    void OnClickPutOn(GameObject _go)
    {
        // 跨服不能换装备
        if(GameUtils.IsServerPk(ServiceMapType.normal,true))return;
        // Both cross-server checks return before any equipment is touched.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))return;

        bool isputequip = false;
        putCount = 0;
        bool isherhand = false;
        // Visits every EquipType value in enum order. The two-handed flag set on the weapon pass
        // blocks a shield on later passes.
        foreach (EquipType part in Enum.GetValues(typeof(EquipType)))
        {
            // 找到最好的装备
            EquipInfo _bestEquip = BagManager.Instance.GetBestEquip(part, MyTeamInfo.Instance.masterPartner);

            if (_bestEquip == null)
                continue;

            // Expired equipment gets notice 1043 with its name and is skipped.
            if (_bestEquip.isOverTimeEquip)
            {
                GameNotice.ShowNotice(1043, null, null, null, _bestEquip.name);
                continue;
            }

            // The flag comes from the best weapon even when that weapon then fails CanEquip.
            if (_bestEquip.equipType == EquipType.weapon && !_bestEquip.isSingleHandWeapon())
            {
                isherhand = true;
            }

            //查看是否可穿戴
            if (BagManager.Instance.CanEquip(_bestEquip))
            {
                //盾牌不能装备在双手武器上
                if (_bestEquip.equipType == EquipType.shield && isherhand)
                    continue;

                // 穿着的装备
                EquipInfo _curEquip = MyTeamInfo.Instance.masterPartner.GetEqip(part);

                //不能已经装备
                if (_bestEquip.owner != MyTeamInfo.Instance.masterPartner)
                {
                    //装备
                    GameUtils.OnChangeEquip(_bestEquip, MyTeamInfo.Instance.masterPartner, false);
                    // Example: a weapon into an empty slot plus a helmet over a worn helmet gives
                    // putCount 3, which OnEquipChange waits for.
                    putCount++;
                    if (_curEquip != null)
                    {
                        putCount++;
                    }
                    isputequip = true;

                }

            }
        }

        // Set only when at least one change was requested, so an unchanged press never starts a
        // batch.
        if (isputequip)
        {
            isPutFlag = true;
            GameNotice.ShowNotice(429);
        }

        //战斗中不能使用装备
        if (MainGame.Instance.isInCombat)
        {
            // Shown after the changes were already requested; the loop itself does not check
            // combat.
            GameNotice.ShowNotice(368);
        }

        // Zero means no slot had an equippable best item that was not already worn.
        if (putCount == 0)
        {
            GameNotice.ShowNotice(668);
        }
    }

    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        //装备
        if (_type == ItemType.equip)
        {
            // Any change to equipment in the bag redraws everything, and this also resets the
            // combat counters through ClearData.
            OnRefreshBagAndNow();
        }
    }

    /// <summary>
    /// Inits the bag.
    /// </summary>
    void OnInitBag()
    {
        //一键穿戴
        putonlis.onClick = OnClickPutOn;

        // 当前装备
        mListNowEquipUI.Clear();

        //当前角色的装备
        foreach (EquipType _key in Enum.GetValues(typeof(EquipType)))
        {
            // Slots are found by a child name equal to the EquipType name; a type without such a
            // child gets no widget.
            Transform _parent = mGridNowEquip.transform.Find(_key.ToString());
            if (_parent == null)
                continue;

            // The prefab object is parented under the slot transform it belongs to.
            GameObject _go = LoaderManager.Instance.GetUIPrefab("PartnerEquipUI");
            Utils.SetTransParent(_go, _parent);

            PartnerEquipUI _script = _go.GetComponent<PartnerEquipUI>();
            _script.actionIsSelect = IsSelectItem;
            // Worn-slot widgets and bag items both report SellOp.none, and IsSelectItem always
            // returns false, so this page never enters a sell or select state.
            _script.nowSellOp = () =>
            {
                return EquipWindow.SellOp.none;
            };
            _script.actionClickEquip = OnClickChooseBagObjectInfo;
            mListNowEquipUI.Add(_key, _script);
        }

        // Computed once here and reused each time the sort window opens.
        sortbtnpos = Utils.GetOffPosition(sortPos, transform) + new Vector3(0, -34, 0);

        //初始化背包
        mBagScroll.OnScrollInitFinish = (_list) => 
        {
            foreach (BetterScrollObject _obj in _list)
            {
                EquipPutItemUI _script = _obj as EquipPutItemUI;
                _script.actionClickChosseItem = OnClickChooseBagObjectInfo;
                _script.actionIsSelect = IsSelectItem;
                _script.nowSellOp = () => 
                {
                    return EquipWindow.SellOp.none;
                };

                mListEquipPutItemUI.Add(_script);
            }
        };
    }

    /// <summary>
    /// Raises the click choose bag object info event.
    /// </summary>
    /// <param name="_info">Info.</param>
    void OnClickChooseBagObjectInfo(BagObjectInfo _info)
    {
        // Opens the tips window with the clicked item, the bag mode and the item worn in the same
        // slot (null if that slot is empty), for comparison.
        if (_info == null)
            return;


        EquipInfo _equip = MyTeamInfo.Instance.masterPartner.GetEqip(((EquipInfo)_info).equipType);
        UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { (EquipInfo)_info, EquipTipsOpenType.bag, _equip}, false);
    }
    /// <summary>
    /// Determines the is select item.
    /// </summary>
    /// <returns><c>true</c>, if select item was ised, <c>false</c> otherwise.</returns>
    /// <param name="_item">Item.</param>
    bool IsSelectItem(BagObjectInfo _item)
    {
        // Always false, so no item is shown as selected.
        return false;
    }

    /// <summary>
    /// Raises the refresh event.
    /// </summary>
    public void OnRefresh()
    {
        // Unregistering first means repeated calls leave one subscription per event.
        OnUnRegister();
        OnRegisterEvent();
        OnRefreshBagAndNow();
    }

    private void OnRefreshBagAndNow()
    {
        // The counters are reset before the redraw, so a batch still in progress is dropped.
        ClearData();
        RefreshBag(true);
        RefreshNowEquip();
        OnRefreshBtns();
    }

    /// <summary>
    /// Refreshs the bag.
    /// </summary>
    void RefreshBag(bool resetPosition = true, bool toEnd = false)
    {
        // Nothing in this class assigns mCurPage, so it keeps its default of 0 and every sub-page
        // passes the filter.
        List<EquipInfo> _list = BagManager.Instance.GetEquipList(a => mCurPage == 0 || mCurPage == a.subPageType);
        // The sort runs before null padding, so the comparator never receives null.
        _list.Sort(CommonSortCompare);
        // Pads with nulls up to the bag capacity so empty cells show; for example, 7 items and a
        // capacity of 20 add 13 nulls.
        for (int i = _list.Count; i < MyTeamInfo.Instance.equipBagCount; i++)
            _list.Add(null);

        // One more null while capacity is below the maximum; for example, capacity 20 and maximum
        // 50 give 21 entries.
        if (MyTeamInfo.Instance.equipBagCount < GameParamData.Instance.equipBagMax)
            _list.Add(null);
        
        mBagScroll.ClearData();
        mBagScroll.AddItemList(_list);
        if (resetPosition)
        {
            mBagScroll.ResetPosition();
        }
        if (toEnd)
        {
            mBagScroll.ToEnd();
        }
        // The highlight is placed again after the list is rebuilt.
        RefreshSelectEquip();
    }

    /// <summary>
    /// Refreshs the select equip.
    /// </summary>
    void RefreshSelectEquip()
    {
        // 当前装备
        foreach (var _kv in mListNowEquipUI)
        {
            // Lets each slot widget update its own selected look, which IsSelectItem keeps off.
            _kv.Value.OnRefreshSelect();
        }

        // 从当前背包捡
        int _selectCount = 0;
        foreach (EquipPutItemUI _part in mListEquipPutItemUI)
        {
            // Stops at the first match. With no selection, a match on an empty cell is still
            // hidden by the null check below.
            if (_part.nowBagObjectInfo == mBagObjectInfo)
            {
                mTrScrollSelect.localPosition = _part.transform.localPosition;
                _selectCount++;
                break;
            }
        }
        Utils.SetActive(mTrScrollSelect, mBagObjectInfo != null && _selectCount > 0);
    }

    int CommonSortCompare(BagObjectInfo _a, BagObjectInfo _b)
    {
        EquipInfo _ae = (EquipInfo)_a;
        EquipInfo _be = (EquipInfo)_b;

        // Combat-value order: higher combat value first, then equip type ascending, then higher
        // need level; for example, 500 sorts before 300.
        switch ((BagSortType)mSortPage)
        {
            case BagSortType.combatvalue:

                if (_ae.combatValue != _be.combatValue)
                        return _be.combatValue.CompareTo(_ae.combatValue);
                if (_ae.equipType != _be.equipType)
                    return _ae.equipType.CompareTo(_be.equipType);
                if (_a.needLevel != _b.needLevel)
                    return _b.needLevel.CompareTo(_a.needLevel);
                break;
            // Need-level order: higher level first, then equip type, then higher combat value.
            case BagSortType.needlevel:

                if (_a.needLevel != _b.needLevel)
                    return _b.needLevel.CompareTo(_a.needLevel);
                if (_ae.equipType != _be.equipType)
                    return _ae.equipType.CompareTo(_be.equipType);
                if (_ae.combatValue != _be.combatValue)
                    return _be.combatValue.CompareTo(_ae.combatValue);
                break;
            // Config order: equip type, then subtype ascending, then higher level, then higher
            // combat value.
            case BagSortType.configId:
                if (_ae.equipType != _be.equipType)
                    return _ae.equipType.CompareTo(_be.equipType);
                if (_ae.subType != _be.subType)
                    return _ae.subType.CompareTo(_be.subType);
                if (_a.needLevel != _b.needLevel)
                    return _b.needLevel.CompareTo(_a.needLevel);
                if (_ae.combatValue != _be.combatValue)
                    return _be.combatValue.CompareTo(_ae.combatValue);
                break;
        }

        // Final tie-break is the higher configID first; it is also the only rule for sort pages
        // matching no case.
        return _b.configID.CompareTo(_a.configID);
    }

    /// <summary>
    /// Refreshs the now equip.
    /// </summary>
    void RefreshNowEquip()
    {
        allEquipList.Clear();

        //检查没有装备的部位
        foreach (var _kv in mListNowEquipUI)
        {
            _kv.Value.SetInfo(MyTeamInfo.Instance.masterPartner, _kv.Key);
        }
        foreach (Transform _tran in mGridNowEquip.transform)
        {
            // Every child of the grid must be named after an EquipType value, because Enum.Parse
            // throws otherwise.
            EquipType _key = (EquipType)Enum.Parse(typeof(EquipType), (_tran.name));
            EquipInfo _info = MyTeamInfo.Instance.masterPartner.GetEqip(_key);
            if (_info != null)
                allEquipList.Add(_info);
        }
        allEquipList.AddRange(BagManager.Instance.GetEquipList(a => mCurPage == 0 || mCurPage == a.subPageType));
        mGridNowEquip.Reposition();
    }

    /// <summary>
    /// Refreshs the btns.
    /// </summary>
    void OnRefreshBtns()
    {
        // Language buffer 434 gives one label per sort page. The label changes only when there are
        // at least as many entries as BagSortType values.
        string[] _sortArray = LanguageManager.Instance.GetLanguageBuf(434);
        if (_sortArray.Length >= Enum.GetValues(typeof(BagSortType)).Length)
        {
            mLabSortPage.text = _sortArray[mSortPage];
        }
    }

    void OnEquipChange(EquipType _type, EquipInfo _old, EquipInfo _new)
    {
        // The difference is new minus old, with a missing item counted as 0. For example,
        // replacing 300 with 450 gives +150 and notice 554 with 150, and removing a 300 item gives
        // notice 555 with 300.
        int _newValue = _new != null ? _new.combatValue : 0;
        int _oldValue = _old != null ? _old.combatValue : 0;
        int _value = _newValue - _oldValue;

        if(isPutFlag)
        {
            msgCount ++;
            combatValue += _value;
            // When the event count reaches putCount, one summed notice is shown and the batch
            // state is reset; a sum of 0 goes to notice 555.
            if(msgCount == putCount)
            {
                
                if(combatValue > 0)
                {
                    GameNotice.ShowNotice(554,null,null,null,combatValue);
                }else
                {
                    GameNotice.ShowNotice(555,null,null,null,-combatValue);
                }
                combatValue = 0;
                msgCount = 0;
                isPutFlag = false;
            }
        }else if(BagManager.Instance.isEquipChange)
        {
            // Differences add up, and a notice fires only on an event with a new item, so an
            // unequip event is folded into the next equip's notice.
            combatValue += _value;
            if(_new != null)
            {

                if(combatValue > 0)
                {
                    GameNotice.ShowNotice(554,null,null,null,combatValue);
                }else
                {
                    GameNotice.ShowNotice(555,null,null,null,-combatValue);
                }
                combatValue = 0;

            }
        }else
        {
            // Outside both modes each event gets its own notice; a difference of 0 shows notice
            // 555 with 0.
            if (_value > 0)
            {
                GameNotice.ShowNotice(554, null, null, null, _value);
            }
            else
            {
                GameNotice.ShowNotice(555, null, null, null, -_value);
            }

        }
    }

    /// <summary>
    /// Reset on every redraw and at the end of each batch.
    /// </summary>
    void ClearData()
    {
        combatValue = 0;
        msgCount = 0;
        isPutFlag = false;
    }

    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {

            case TeamAttribute.equipbagcount:
                // Shows the new capacity and the maximum, then rebuilds without resetting the
                // scroll position but jumps to the end so the added cells show.
                GameNotice.ShowNotice(594, null, null, null, _new, BagManager.Instance.GetMaxEquipCount);
                RefreshBag(false, true);
                break;
        }
    }

    void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
    {
        // Any equipment attribute change causes a full redraw.
        OnRefreshBagAndNow();
    }

    public void OnClickChangeSortPage()
    {
        // Stores the chosen sort index, re-sorts, updates the label and turns the arrow back to 0
        // degrees.
        Action<int> _onSelect = (int a)=> 
        {
            mSortPage = a;
            RefreshBag();
            OnRefreshBtns();
            mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        };
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>() { 8, mSortPage, _onSelect,BagPageSelectWindow.Page.sortpage,sortbtnpos }, false);
        // The arrow stays turned 180 degrees while the window is open; the selection callback
        // turns it back.
        mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
    }

    public void OnClose()
    {
        // Clears only the selection, so the highlight is hidden on the next refresh; event
        // handlers stay attached until OnUnRegister.
        mBagObjectInfo = null;
    }
}
