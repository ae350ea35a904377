/*
 * Drives a window for feeding items to a partner or mount: experience items, a growth item, or a
 * per-stat wash item, chosen by ExpOpType. OnOpenWindow fills the scroll list for the chosen type,
 * and each row's click is routed to OnClickItem. For experience, holding a row repeats uses from
 * Update, speeding up until each tick sends a bulk use. For growth and stat types, a click sends
 * one request. The window listens to bag changes and the partner's star-growth event to refresh
 * the list, and OnClearRegisterEvent must run before reopening or closing to drop those handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;
public class AddPartnerExpWindow : MonoBehaviour
{
    public enum ExpOpType
    {
        exp,
        growth,
        hp,
        matk,
        atk,
        def,
        speed
    }
    /// <summary>
    /// Upper bound on how many items one bulk use may send during a long press on an experience
    /// item.
    /// </summary>
    public int QuickUseCount = 50;
    
    public Transform mTrData;
    public UIPanel mPanel;
    public UILabel mLabDes;
    public BetterScrollView mScroll;
    public UIPanel mPanelScroll;
    public UISprite mSprBk;

    /// <summary>
    /// Background height captured in Awake; each Refresh method sets the sprite height as an offset
    /// from this base so repeated refreshes never accumulate.
    /// </summary>
    public float initBk;

    private PartnerInfo mPartnerInfo;
    private MountInfo mMountInfo;

    private ExpOpType mType;
    private bool isPress;
    private float pressTime;
    private float timer;
    private ItemInfo nowItemInfo;
    /// <summary>
    /// Interval between repeated uses while held; it starts at 0.4 seconds and Update lowers it per
    /// tick down to a 0.15 floor.
    /// </summary>
    private float changeSpeedTime = 0.4f;

    private List<AddPartnerExpUI> mListUI = new List<AddPartnerExpUI>();

    private List<ItemInfo> exp = new List<ItemInfo>();

    void Awake()
    {
        // The scroll view calls this after building its rows; every row is cast to AddPartnerExpUI
        // and wired to OnClickItem, and mListUI is rebuilt so RefreshListNum reaches the current
        // rows.
        mScroll.OnScrollInitFinish = delegate (BetterList<BetterScrollObject> a)
        {
            mListUI.Clear();
            foreach (var t in a)
            {
                AddPartnerExpUI old = t as AddPartnerExpUI;
                old.actionOnClickItem = OnClickItem;
                mListUI.Add(old);
            }
        };

        initBk = mSprBk.height;
    }

    public void OnOpenWindow(PartnerInfo _partner, ExpOpType _type, MountInfo _mount, int _depth)
    {
        // Dropping earlier handlers first keeps a reopened window from subscribing twice to the
        // bag and star-growth events.
        OnClearRegisterEvent();
        BagManager.Instance.actionBagChange += OnBagChange;
        SetPartnerInfo(_partner);
        mMountInfo = _mount;
        mType = _type;

        // Both panels sit just above the caller's depth, with the scroll panel above the main
        // panel.
        mPanel.depth = _depth + 1;
        mPanelScroll.depth = _depth + 2;

        // Experience builds its list from config, growth shows one item, and every stat type falls
        // to the wash view.
        switch (mType)
        {
            case ExpOpType.exp:
                RefreshPartnerExp();
                break;
            case ExpOpType.growth:
                RefreshGrowth();
                break;
            default:
                RefreshPetWash();
                break;
        }
        GuideManager.Instance.UpdateGuideLater();
    }

    /// <summary>
    /// Moves the star-growth handler from the previous partner to the new one; passing null only
    /// unsubscribes.
    /// </summary>
    void SetPartnerInfo(PartnerInfo _partnerinfo)
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionStarGrowChange -= OnStarGrowChange;
        }

        mPartnerInfo = _partnerinfo;

        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionStarGrowChange += OnStarGrowChange;
        }
    }

    void OnStarGrowChange(List<WinAttributeType> _attrList)
    {
        OnRefreshBag();
    }

    /// <summary>
    /// While a row is held, uses start after 0.3 seconds and then fire whenever timer passes
    /// changeSpeedTime. Each tick lowers the interval by 0.04: 0.4, 0.36, 0.32, 0.28, 0.24, 0.20
    /// and 0.16 give seven single uses. The next tick drops it to about 0.12, which is clamped to
    /// 0.15 and sends a bulk use; from then on every tick stays clamped and bulk.
    /// </summary>
    void Update()
    {
        if (isPress)
        {
            pressTime += Time.deltaTime;
            if (pressTime > 0.3f)
            {
                timer += Time.deltaTime;
                if (timer > changeSpeedTime)
                {
                    timer = 0;
                    changeSpeedTime -= 0.04f;

                    if (changeSpeedTime < 0.15f)
                    {
                        changeSpeedTime = 0.15f;

                        // No mount means the use targets the partner (type 1); otherwise it
                        // targets the mount (type 2).
                        if (mMountInfo == null)
                        {
                            SetMsg(1, true);
                        }
                        else
                        {
                            SetMsg(2, true);
                        }
                    }
                    else
                    {
                        if (mMountInfo == null)
                        {
                            SetMsg(1);
                        }
                        else
                        {
                            SetMsg(2);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called on both press (_state true) and release (_state false). Before any action it requires
    /// the bag to hold at least the row's count. For example, a row needing 3 with 1 owned opens
    /// the item tips window for the missing 2 instead.
    /// </summary>
    void OnClickItem(bool _state, ItemInfo _info)
    {
        if (_info != null)
        {
            int mnum = BagManager.Instance.GetItemCountByConfigID(_info.configID, Place.BAG);
            if (mnum > 0 && mnum >= _info.count)
            {
                // Non-experience types act only on press and send at most one request per click;
                // they never start the hold timer.
                if (mType != ExpOpType.exp)
                {
                    nowItemInfo = _info;
                    if (_state)
                    {
                        OnClickWash();
                    }
                }
                else
                {
                    isPress = _state;
                    nowItemInfo = _info;

                    // A release before the 0.3 second threshold counts as a tap and sends one use,
                    // since Update never fired for it.
                    if (!_state)
                    {
                        if (pressTime > 0 && pressTime < 0.3f)
                        {
                            if (mMountInfo == null)
                            {
                                SetMsg(1);
                            }
                            else
                            {
                                SetMsg(2);
                            }
                        }
                    }

                    // Resetting on both press and release starts every hold from a slow repeat
                    // rate.
                    pressTime = 0;
                    timer = 0;
                    changeSpeedTime = 0.4f;
                }
            }
            else
            {
                ItemInfo ii = ItemInfo.NewItemInfo(_info.configID);
                ii.count = _info.count - mnum;
                List<object> lt = new List<object>() { ii, ItemTipsOpenType.onlyget };
                UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(lt);
                isPress = false;
            }
        }
        else
        {
            // A null item sends the player toward the taming NPC when they are in a guild, closing
            // the partner window through a deferred FrameCount callback; without a guild it only
            // shows a notice.
            if (MyTeamInfo.Instance.guildId == 0)
            {
                GameNotice.ShowNotice(320);
            }
            else
            {
                FrameCount _fdata = FrameCount.CreateFrameCount();
                _fdata.Start(1, () =>
                {
                    UIManager.Instance.CloseWindow<PartnerWindow>();
                });
                LevelManager.Instance.GoFinder(GameParamData.Instance.tameNPC);
            }

            isPress = false;
        }
    }

    /// <summary>
    /// Growth reuses the item-use path with the partner as target. Each stat type maps to a server
    /// stat index, which must match the language index used in RefreshPetWash, and is refused once
    /// its star count reaches the maximum.
    /// </summary>
    void OnClickWash()
    {
        if (mType == ExpOpType.growth)
        {
            SetMsg(1);
        }
        else
        {
            int _type = 0;      //0: 气血， 1：力量， 2：灵巧， 3：速度  4 法术
            int _having = 0;
            int _max = 0;

            switch (mType)
            {
                case ExpOpType.hp:
                    _type = 0;
                    _having = mPartnerInfo.GetGrowStar(WinAttributeType.tilipoint);
                    _max = mPartnerInfo.GetMaxGrowStar(WinAttributeType.tilipoint );
                    break;
                case ExpOpType.atk:
                    _type = 1;
                    _having = mPartnerInfo.GetGrowStar(WinAttributeType.liliangpoint);
                    _max = mPartnerInfo.GetMaxGrowStar(WinAttributeType.liliangpoint);
                    break;
                case ExpOpType.def:
                    _type = 2;
                    _having = mPartnerInfo.GetGrowStar(WinAttributeType.lingqiaopoint);
                    _max = mPartnerInfo.GetMaxGrowStar(WinAttributeType.lingqiaopoint);
                    break;
                case ExpOpType.matk:
                    _type = 4;
                    _having = mPartnerInfo.GetGrowStar(WinAttributeType.jinshengpoint);
                    _max = mPartnerInfo.GetMaxGrowStar(WinAttributeType.jinshengpoint);
                    break;
                case ExpOpType.speed:
                    _type = 3;
                    _having = mPartnerInfo.GetGrowStar(WinAttributeType.sudupoint);
                    _max = mPartnerInfo.GetMaxGrowStar(WinAttributeType.sudupoint);
                    break;
            }
            if (_having >= _max)
            {
                GameNotice.ShowNotice(408);
                return;
            }

            PetAddStarPointReq v = new PetAddStarPointReq();
            v.petid = mPartnerInfo.id;
            v.type = _type;

            NetworkManager.Instance.SendMsgToServer(v);
        }
    }

    /// <summary>
    /// Sends an ItemUseReq for nowItemInfo. _partnertype 1 targets the partner, 2 targets the
    /// mount, and any other value, or 2 without a mount, sends nothing. Refusals also clear isPress
    /// so a held press stops repeating.
    /// </summary>
    void SetMsg(int _partnertype, bool fastUse = false)
    {
        if (nowItemInfo == null)
        {
            return;
        }

        // Stays 1 for stat types, which only set up the count for growth and experience.
        int _num = 1; ;

        switch (mType)
        {
            case ExpOpType.growth:
                if (mPartnerInfo.sumGrow >= mPartnerInfo.maxGrow)
                {
                    GameNotice.ShowNotice(405);
                    isPress = false;
                    return;
                }
                _num = 1;
                break;
            case ExpOpType.exp:
                if (mMountInfo == null)
                {
                    // Refused at max level, or when the level is at least team level plus 5 and
                    // this item would overflow the current level's experience.
                    if (mPartnerInfo.IsMaxLevel || (mPartnerInfo.level >= MyTeamInfo.Instance.level + 5 && mPartnerInfo.exp + nowItemInfo.itemValue > mPartnerInfo.maxExp))
                    {
                        GameNotice.ShowNotice(511);
                        isPress = false;
                        return;
                    }
                    if (mPartnerInfo.level >= mPartnerInfo.GetCareerMaxLevel())
                    {
                        GameNotice.ShowNotice(645);
                        isPress = false;
                        return;
                    }

                    //快速
                    if (fastUse)
                    {
                        // Caps a bulk use at QuickUseCount items: the items needed to fill the
                        // current level's gap, when fewer.
                        if ((mPartnerInfo.maxExp - mPartnerInfo.exp) / nowItemInfo.itemValue < QuickUseCount)
                        {
                            // Example: a gap of 1000 with itemValue 30 gives 33 items, below 50,
                            // so 33 are sent. A gap of 10 gives 0, raised to 1.
                            _num = Mathf.Max((int)(mPartnerInfo.maxExp - mPartnerInfo.exp) / nowItemInfo.itemValue, 1);
                        }
                        else
                        {
                            _num = QuickUseCount;
                        }
                    }
                    else
                    {
                        _num = 1;
                    }
                }
                else
                {
                    if (mMountInfo.IsMaxLevel || (mMountInfo.level >= MyTeamInfo.Instance.level + 5 && mMountInfo.exp + nowItemInfo.itemValue > mMountInfo.maxExp))
                    {
                        GameNotice.ShowNotice(609);
                        isPress = false;
                        return;
                    }
                    if (mMountInfo.level >= mMountInfo.GetCareerMaxLevel())
                    {
                        GameNotice.ShowNotice(646);
                        isPress = false;
                        return;
                    }

                    if (fastUse)
                    {
                        // Same bulk-count rule as for the partner, using the mount's experience
                        // gap.
                        if ((mMountInfo.maxExp - mMountInfo.exp) / nowItemInfo.itemValue < QuickUseCount)
                        {
                            _num = Mathf.Max((int)(mMountInfo.maxExp - mMountInfo.exp) / nowItemInfo.itemValue, 1);
                        }
                        else
                        {
                            _num = QuickUseCount;
                        }
                    }
                    else
                    {
                        _num = 1;
                    }
                }

                break;
        }

        // Rechecked here because a repeated press may have used up the stack since the row was
        // clicked.
        if (BagManager.Instance.GetItemCountByConfigID(nowItemInfo.configID, Place.BAG) < 1)
        {
            return;
        }

        long _itemid = BagManager.Instance.FindItemByConfigID(nowItemInfo.configID, Place.BAG).id;

        ItemUseReq v = new ItemUseReq();
        v.id = _itemid;

        // Caps the count at the size of the stack found by config ID, so a request never asks for
        // more than that stack holds.
        _num = Mathf.Min(_num, BagManager.Instance.GetItemCountByID(_itemid));

        v.num = _num;

        if (_partnertype == 1)
        {
            v.partnerid = mPartnerInfo.id;
        }
        else if(_partnertype == 2 && mMountInfo != null)
        {
            v.partnerid = mMountInfo.id;
        }
        else
        {
            return;
        }

        v.type = _partnertype;
        NetworkManager.Instance.SendMsgToServer(v);
    }

    public void OnClearRegisterEvent()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
        SetPartnerInfo(null);
    }

    void OnBagChange(ItemType _type, BagObjectInfo _item)
    {
        OnRefreshBag();
    }

    /// <summary>
    /// For experience, only the counts shown on the existing rows change. The other types rebuild
    /// their single row, since the required amount may change with the star count.
    /// </summary>
    void OnRefreshBag()
    {
        switch (mType)
        {
            case ExpOpType.exp:
                RefreshListNum();
                break;
            case ExpOpType.growth:
                RefreshGrowth();
                break;
            default:
                RefreshPetWash();
                break;
        }
    }

    /// <summary>
    /// Replaces the partner or mount only when the argument is non-null; a null argument keeps the
    /// current value.
    /// </summary>
    public void RefreshInfo(PartnerInfo _partner = null, MountInfo _mount = null)
    {
        if (_partner != null)
        {
            mPartnerInfo = _partner;
        }

        if (_mount != null)
        {
            mMountInfo = _mount;
        }
    }

    void RefreshListNum()
    {
        foreach (var t in mListUI)
        {
            t.RefreshNum();
        }
    }

    void RefreshPartnerExp()
    {
        mLabDes.text = LanguageManager.Instance.GetLanguage(485);


        // The row list comes from a comma-separated ID list in game parameters, one row per ID.
        var _list = Utils.GetIntListByComma(GameParamData.Instance.expItemID);
        List<ItemInfo> mlist = new List<ItemInfo>();
        for (int i = 0; i < _list.Count; i++)
        {
            var item = ItemInfo.NewItemInfo(_list[i]);
            mlist.Add(item);
        }
        // With hang-up open, one extra row is added and the background grows by one cell height to
        // fit it.
        if (HangUpManager.Instance.IsOpenHangUp())
        {
            mSprBk.height = (int)(initBk + mScroll.CellHeight);
            mlist.Add(ItemInfo.NewItemInfo(113));
        }
        else
        {
            mSprBk.height = (int)initBk;
        }

        // Clear, add, then reset position, so old rows never remain and the view starts scrolled
        // to the top.
        mScroll.ClearData();
        mScroll.AddItemList(mlist);
        mScroll.ResetPosition();
    }

    void RefreshGrowth()
    {
        // The single-row views shrink the background by two cell heights relative to the base.
        mSprBk.height = (int)(initBk - mScroll.CellHeight * 2);

        mLabDes.text = LanguageManager.Instance.GetLanguage(487);

        ItemInfo Item = ItemInfo.NewItemInfo(GameParamData.Instance.hollystoneItem);
        Item.count = 1;

        mScroll.ClearData();
        mScroll.AddItem(Item);
        mScroll.ResetPosition();
    }

    void RefreshPetWash()
    {
        mSprBk.height = (int)(initBk - mScroll.CellHeight * 2);

        // Leaves the list unchanged when the partner has no wash item, though the background
        // height above is already applied.
        ItemInfo _item = mPartnerInfo.washItem;
        if (_item == null)
        {
            return;
        }

        // Language indices follow the stat indices in OnClickWash, so matk uses index 4 and speed
        // uses 3.
        string[] _strarrray = LanguageManager.Instance.GetLanguageBuf(475);
        int _having = 0;

        switch (mType)
        {
            case ExpOpType.hp:
                _having = mPartnerInfo.GetGrowStar(WinAttributeType.tilipoint );
                mLabDes.text = LanguageManager.Instance.GetLanguage(128,_strarrray[0] );
                break;
            case ExpOpType.atk:
                _having = mPartnerInfo.GetGrowStar(WinAttributeType.liliangpoint);
                mLabDes.text = LanguageManager.Instance.GetLanguage(128, _strarrray[1]);
                break;
            case ExpOpType.def:
                _having = mPartnerInfo.GetGrowStar(WinAttributeType.lingqiaopoint);
                mLabDes.text = LanguageManager.Instance.GetLanguage(128, _strarrray[2]);
                break;
            case ExpOpType.matk:
                _having = mPartnerInfo.GetGrowStar(WinAttributeType.jinshengpoint);
                mLabDes.text = LanguageManager.Instance.GetLanguage(128, _strarrray[4]);
                break;
            case ExpOpType.speed:
                _having = mPartnerInfo.GetGrowStar(WinAttributeType.sudupoint );
                mLabDes.text = LanguageManager.Instance.GetLanguage(128, _strarrray[3]);
                break;
        }

        // The required count comes from config keyed by the current star count of the chosen stat.
        // When no entry exists, the list is left as it was.
        var data = LoaderManager.Instance.GetConfigData<updatePointGrowData>(_having);
        if (data == null)
        {
            return;
        }

        // This count is what OnClickItem compares against the bag before it sends a wash request.
        _item.count = data.num;

        mScroll.ClearData();
        mScroll.AddItem(_item);
        mScroll.ResetPosition();
    }

    /// <summary>
    /// Stops any held repeat so Update sends no more uses after closing.
    /// </summary>
    public void OnClickClose()
    {
        isPress = false;
    }
}
