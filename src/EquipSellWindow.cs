/*
 * Lists the player's unequipped equipment in a padded grid and lets the player switch on a sell
 * mode, pick items and sell them in one request. Opening the window resets the sort, redraws the
 * sell button and fills the grid; sort-tab clicks and bag-change events refill it. Each grid cell
 * reads the current sell mode, its selection state and its click handler through callbacks wired
 * once when the scroll view builds its items. Sell mode and the selection list are shared state:
 * entering sell mode, leaving it on an empty press, an equipment change or a confirmed sale clears
 * the selection, and each change redraws the button and all cells.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DraviLix;

public class EquipSellWindow : MyWindow
{
    /// <summary>
    /// With none, a click on an item opens its tips window; with sell, a click adds the item to
    /// mListSelectEquip or removes it.
    /// </summary>
    private EquipWindow.SellOp mSellOp = EquipWindow.SellOp.none;
    private enum SortType
    {
        combatvalue,
        level,
        type,
    }
    private SortType mSortType = SortType.combatvalue; 
    public BetterScrollView mScorll;
    public UILabel mLabSell;
    public UISprite mSprSell;
    private BagObjectInfo mBagObjectInfo = null;
    private List<BagObjectInfo> mListSelectEquip = new List<BagObjectInfo>();
    /// <summary>
    /// Maps each sort tab's "select" highlight node to its sort type, so OnRefershTypeFlag can show
    /// only the active tab's highlight.
    /// </summary>
    private Dictionary<Transform, SortType> mDicTrSort = new Dictionary<Transform, SortType>();
    /// <summary>
    /// The grid always shows at least 4 rows of 9 slots; extra items grow it by whole rows.
    /// </summary>
    private static int initbagnum = 4 * 9;
    private static int perrownum = 9;
    /// <summary>
    /// Filled from the scroll view's init callback; RefreshLimit redraws every cell from this list.
    /// </summary>
    private List<EquipPutItemUI> mListEquipPutItemUI = new List<EquipPutItemUI>();
    protected override void OnInitWindow()
    {
        // Each sort type's node is found by its enum name under "sorttype", so renaming an enum
        // value needs a matching rename of the node.
        foreach (var vare in Enum.GetValues(typeof(SortType)))
        {
            SortType sortType = (SortType)vare;
            Transform tr = transform.Find("sorttype/" + sortType.ToString() + "/select");
            Transform ordertrans = transform.Find("sorttype/" + sortType.ToString());
            UIEventListener lis = UIEventListener.Get(ordertrans.gameObject);
            // The sort type rides on the listener so OnClickSortFlag can read it back from the
            // clicked object.
            lis.parameter = sortType;
            lis.onClick = OnClickSortFlag;
            mDicTrSort.Add(tr, sortType);
        }
        mScorll.OnScrollInitFinish = (list) =>
        {
            foreach (var v in list)
            {
                EquipPutItemUI putui = v as EquipPutItemUI;
                putui.actionClickChosseItem = OnClickChooseBagObjectInfo;
                putui.isPutUI = false;
                putui.actionIsSelect = IsSelectItem;
                // A lambda rather than a copied value, so each cell sees the mode current at the
                // time it redraws.
                putui.nowSellOp = () =>
                {
                    return mSellOp;
                };
                mListEquipPutItemUI.Add(putui);
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {

    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Sell mode and selection are not reset here, so OnRefreshOp draws whatever mode was left
        // from before.
        mSortType = SortType.combatvalue;
        OnRefreshOp();
        OnRefershTypeFlag();
        OnRefreshEquipSellBag();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Must stay paired with OnUnRegister; an equipment change drops out of sell mode, and a
        // bag change of equipment refills the grid.
        MyTeamInfo.Instance.masterPartner.actionEquipChange += OnEquipChange;
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.masterPartner.actionEquipChange -= OnEquipChange;
        BagManager.Instance.actionBagChange -= OnBagChange;
    }
    public void OnEquipChange(EquipType _type,EquipInfo _old,EquipInfo _new)
    {
        CancelSell();
    }
    private void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        if (_type == ItemType.equip)
        {
            OnRefreshEquipSellBag();
        }
    }
    protected override void OnUpdate()
    {
    }

    private void OnRefreshEquipSellBag()
    {
        List<EquipInfo> _list = BagManager.Instance.GetAllEquip(false,null,false);
        // Sorting happens before padding, so the comparer only sees real equipment and the null
        // filler slots end up last.
        _list.Sort(CommonSortCompare);
        // Example: 40 items give more = 4, which rounds up to one extra row, so the list is padded
        // with nulls to 45; exactly 36 items take the else branch and get no padding; 10 items are
        // padded to 36.
        if (_list.Count > initbagnum)
        {
            int more = _list.Count - initbagnum;
            int morenum = 0;
            if (more % perrownum == 0)
            {
                morenum = more / perrownum;
            }
            else
            {
                morenum = more / perrownum + 1;
            }
            for (int i = _list.Count; i < initbagnum + morenum * perrownum; ++i)
            {
                _list.Add(null);
            }
        }
        else
        {
            for (int i = _list.Count; i < initbagnum; ++i)
            {
                _list.Add(null);
            }
        }
        // The scroll view is fully rebuilt, and the tab highlight is refreshed again afterwards.
        mScorll.ClearData();
        mScorll.AddItemList(_list);
        OnRefershTypeFlag();
    }
    private void OnClickSortFlag(GameObject _go)
    {
        UIEventListener mFlag = _go.GetComponent<UIEventListener>();
        mSortType = (SortType)mFlag.parameter; 
        OnRefershTypeFlag();
        OnRefreshEquipSellBag();
    }
    private void OnRefershTypeFlag()
    {
        foreach (var v in mDicTrSort)
        {
            Utils.SetActive(v.Key, mSortType == v.Value);
        }
    }
   

    /// <summary>
    /// Each sort type compares its own chain of keys and breaks out only on a full tie, falling to
    /// the shared last key: higher configID first. Descending keys swap the operands, e.g. combat
    /// 500 against 300 gives 300.CompareTo(500) &lt; 0, so the 500 item comes first.
    /// </summary>
    private int CommonSortCompare(BagObjectInfo _a, BagObjectInfo _b)
    {
        EquipInfo a = _a as EquipInfo;
        EquipInfo b = _b as EquipInfo;
        switch (mSortType)
        {
            // Order: higher combat value, then lower equipType, then higher required level.
            case SortType.combatvalue:
            {
                if (a.combatValue != b.combatValue)
                {
                    return b.combatValue.CompareTo(a.combatValue);
                }
                else if (a.equipType != b.equipType)
                {
                    return a.equipType.CompareTo(b.equipType);
                }
                else if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                else
                {
                    break;
                }
            }
            // Order: higher required level, then lower equipType, then higher combat value.
            case SortType.level:
            {
                 if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                else if (a.equipType != b.equipType)
                {
                    return a.equipType.CompareTo(b.equipType);
                }
                else if (a.combatValue != b.combatValue)
                {
                    return b.combatValue.CompareTo(a.combatValue);
                }
                else
                {
                    break;
                }
            }
            // Order: lower equipType, then lower subType, then higher required level, then higher
            // combat value.
            case SortType.type:
            {
                 if (a.equipType != b.equipType)
                {
                    return a.equipType.CompareTo(b.equipType);
                }
                 else if (a.subType != b.subType)
                 {
                     return a.subType.CompareTo(b.subType);
                 }
                else if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                else if (a.combatValue != b.combatValue)
                {
                    return b.combatValue.CompareTo(a.combatValue);
                }
                else
                {
                    break;
                }
            }
            default:
                break;
        }
        return _b.configID.CompareTo(_a.configID);
    }

    private void OnClickChooseBagObjectInfo(BagObjectInfo _info)
    {
        // Null is a padding slot added by OnRefreshEquipSellBag.
        if (_info == null)
        { 
            return;
        }
        if (mSellOp == EquipWindow.SellOp.sell)
        {
            // Equipment worn by someone or priced at zero cannot be picked; a notice is shown and
            // the selection stays unchanged.
            if (((EquipInfo)_info).owner != null || _info.price==0)
            {
                GameNotice.ShowNotice(535);
                return;
            }
            else
            {
                if (_info.price != 0)
                {
                    // Clicking a selected item again deselects it, so the list holds no
                    // duplicates.
                    if (mListSelectEquip.Contains(_info))
                    {
                        mListSelectEquip.Remove(_info);
                    }
                    else
                    {
                        mListSelectEquip.Add(_info);

                    }
                    OnRefreshOp();
                }
            }
            RefreshLimit();
        }
        else
        {
            //打开装备tips窗口
            UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { (EquipInfo)_info, EquipTipsOpenType.nobtn, null }); 
        }
    }

    private void OnRefreshOp()
    {
        // Button states: in sell mode yellow with an item selected and gray with none; outside
        // sell mode green, each with its own text.
        switch (mSellOp)
        {
            case EquipWindow.SellOp.sell:
                GameUtils.SetBtnColor(mListSelectEquip.Count > 0 ? BtnColor.yellow : BtnColor.gray, mSprSell, mLabSell);
                mLabSell.text = LanguageManager.Instance.GetLanguage(mListSelectEquip.Count > 0 ? 93 : 92);
                break;
            case EquipWindow.SellOp.none:
                GameUtils.SetBtnColor(BtnColor.green, mSprSell, mLabSell);
                mLabSell.text = LanguageManager.Instance.GetLanguage(186);
                break;
        }
        RefreshLimit();
    }
    private void RefreshLimit()
    {
        foreach(var v in mListEquipPutItemUI){
            v.RefreshUI();
        }
    }

    private bool IsSelectItem(BagObjectInfo _item)
    {
        // Outside sell mode no cell reports as selected, whatever the list still holds.
        if (mSellOp == EquipWindow.SellOp.sell)
        {
            return mListSelectEquip.Contains(_item);
        }
        return false;
    }

    /// <summary>
    /// Called on equipment change, so a selection made before the change is dropped rather than
    /// sent.
    /// </summary>
    public void CancelSell()
    {
        mSellOp = EquipWindow.SellOp.none;
        mListSelectEquip.Clear();
        OnRefreshOp();
    }
    /// <summary>
    /// 出售按钮
    /// </summary>
    public void OnClickSell()
    {
        // Both server checks run before any state change, so a blocked press leaves mode and
        // selection as they were.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        // One button works in three steps: the first press enters sell mode, a press with nothing
        // selected leaves it, and a press with a selection asks for confirmation.
        if (mSellOp != EquipWindow.SellOp.sell)
        {
            GameNotice.ShowNotice(696);
            mSellOp = EquipWindow.SellOp.sell;
            mListSelectEquip.Clear();
            OnRefreshOp();
        }
        else
        {
            if (mListSelectEquip.Count == 0)
            {
                mSellOp = EquipWindow.SellOp.none;
                OnRefreshOp();
            }
            else
            {
                // The total is price times count per entry, e.g. items of price 100 x1 and 50 x3
                // give 250, shown with group separators by the "N0" format.
                int price = 0;
                foreach (var v in mListSelectEquip)
                {
                    price += v.price * v.count;
                }
                GameNotice.ShowNotice(152, (_obj) =>
                {
                    // Runs only on confirmation; the list is read at that moment, then cleared,
                    // and the window returns to browsing mode.
                    MsgManager.Instance.SendItemSaleReq(mListSelectEquip);
                    mListSelectEquip.Clear();
                    mSellOp = EquipWindow.SellOp.none;
                    OnRefreshOp();
                }, null, null, mListSelectEquip.Count.ToString(), price.ToString("N0"));
            }
        }
    }
    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<EquipSellWindow>();
        // Reset after closing so the next opening starts outside sell mode with an empty
        // selection.
        mSellOp = EquipWindow.SellOp.none;
        if(mListSelectEquip!=null)
        mListSelectEquip.Clear();
    }
}
