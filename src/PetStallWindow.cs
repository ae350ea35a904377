/*
 * Lets the player set up, edit and stop a pet stall, and lists the player's own mall sales.
 * OnInitWindow binds the scroll's item clicks and builds one StallUI per entry of
 * MallManager.petStallInfoList. OnOpenWindow either asks the server for stall type 1, when no
 * stall exists, or fills the panel, and then requests the sale list. Server replies arrive through
 * the events hooked in OnRegisterEvent: attribute changes refresh parts of the panel, sale events
 * rebuild or redraw the list, and a stall partner change closes the window. OnRegisterEvent
 * subscribes to the mStallPartnerInfo captured in OnSetWndParamList, so parameters have to be set
 * before events are registered.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PetStallWindow : MyWindow
{
    public Transform mTrData;

    public UIInput mInputName;
    public UILabel mLabLeftTime;
    public UILabel mLabCostInfo;
    public UISprite mSprCostInfo;
    public Transform mTrInfo;
    public UIInput mInputNotice;
    public UILabel mLabNoticeInfo;
    public Transform mTrNoInfo;
    public Transform mTrStallBtn;
    public UILabel mLabStallOpenLab;
    public UILabel mLabStallCloseLab;

    public Transform mTrNoitem;

    public Transform mTrGo;
    public UILabel mLabGo;

    public BetterScrollView mScroll;

    PartnerInfo mPartnerInfo;
    /// <summary>
    /// Captured from MallManager.Instance.myStallPartnerInfo when parameters are set; several
    /// methods still read the manager's property directly instead of this field.
    /// </summary>
    StallPartnerInfo mStallPartnerInfo;

    /// <summary>
    /// Rebuilt from the scroll's live items each time the scroll initializes; used for in-place
    /// redraws and for Revert on unregister.
    /// </summary>
    List<MallSellPlaceItemUI> mListMallUI = new List<MallSellPlaceItemUI>();
    List<StallUI> mListStallUI = new List<StallUI>();
    /// <summary>
    /// View for one stall type: its name label and the flag/value marker that shows whether it is
    /// the current type. mId holds the type's config id.
    /// </summary>
    struct StallUI
    {
        public Transform tr;
        public UILabel nameLab;
        public Transform select;

        private int mId;
        
        public StallUI(Transform _tr, int _id)
        {
            tr = _tr;
            mId = _id;
            nameLab = _tr.Find("name").GetComponent<UILabel>();
            select = _tr.Find("flag/value");
        }

        public void RefreshSelcet()
        {
            // The marker is shown only when this type's id equals the stall id in the manager's
            // own stall record.
            Utils.SetActive(select, mId == MallManager.Instance.myStallPartnerInfo.stallID);
        }
    }

    protected override void OnInitWindow()
    {
        mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
                                     {
                                         mListMallUI.Clear();
                                         foreach(var _item in _list)
                                         {
                                             MallSellPlaceItemUI item = _item as MallSellPlaceItemUI;
                                             item.actionClickSellMallItem = OnClickSellItem;
                                             mListMallUI.Add(item);
                                         }
                                     };

        foreach(var _stallInfo in MallManager.Instance.petStallInfoList)
        {
            // Nodes are named node0, node1, ..., so configID 1 maps to gird/node0.
            Transform node = mTrInfo.Find("gird/node" + (_stallInfo.configID-1));
            StallUI ui = new StallUI(node, _stallInfo.configID);
            // stallTime is divided by 60 with integer division before formatting; for example,
            // 3600 becomes "60".
            ui.nameLab.text = LanguageManager.Instance.GetLanguage(625, _stallInfo.name, (_stallInfo.stallTime/60).ToString());
            mListStallUI.Add(ui);

            UIEventListener listener = UIEventListener.Get(node.Find("flag").gameObject);
            // The config id is stored on the flag's listener, and OnClickChooseStallType reads it
            // back from there.
            listener.parameter = _stallInfo.configID;
            listener.onClick = OnClickChooseStallType;
        }
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPartnerInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPartnerInfo = (PartnerInfo)_params[0];
        mStallPartnerInfo = MallManager.Instance.myStallPartnerInfo;
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // With no stall yet, asks the server to set stall type 1; a stalltype attribute change
        // then reaches OnPetStallAttributeChange, which calls RefreshUI. Otherwise the panel is
        // filled directly.
        if (MallManager.Instance.myStallPartnerInfo.petStallState == DraviLix.PetStallState.none)
        {
            MsgManager.Instance.SendPetStallSetReq(PetStallAttribute.stalltype, 1.ToString());
        } 
        else
        {
            RefreshUI();
        }
        // The sale list is requested on every open; the scroll is filled only when a sale event
        // later calls RefreshMall.
        RefreshMallItem();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        mStallPartnerInfo.actionPetStallAttributeChange += OnPetStallAttributeChange;
        MallManager.Instance.actionStallPartnerChange += OnStallPartnerChange;

        MallManager.Instance.actionMallSaleRefresh += OnMallSaleRefresh;
        MallManager.Instance.actionMallSaleUpdate += OnMallSaleUpdate;
    }

    protected override void OnUnRegister()
    {
        mStallPartnerInfo.actionPetStallAttributeChange -= OnPetStallAttributeChange;
        MallManager.Instance.actionStallPartnerChange -= OnStallPartnerChange;

        MallManager.Instance.actionMallSaleRefresh -= OnMallSaleRefresh;
        MallManager.Instance.actionMallSaleUpdate -= OnMallSaleUpdate;

        // Reverts each item view bound in the scroll's init callback, after the handlers are
        // removed.
        foreach (var _mallUI in mListMallUI)
        {
            _mallUI.Revert();
        }
    }

    protected override void OnUpdate()
    {
        // Recomputes the countdown every frame as endTime minus the current time, cast to int;
        // once endTime has passed, the difference is negative.
        mLabLeftTime.text = LanguageManager.Instance.GetLanguage(627,
            GameUtils.FormatSecondToTimeStr((int)(mStallPartnerInfo.endTime - GameTime.CurrentTime)));
    }

    void OnStallPartnerChange(StallPartnerInfo _info, bool _create)
    {
        UIManager.Instance.CloseWindow<PetStallWindow>();
    }

    void OnMallSaleRefresh()
    {
        RefreshMall();
    }

    void OnMallSaleUpdate(MallSellInfo _info, MallManager.MallSaleOpType _op)
    {
        // A modify only redraws the existing item views; any other operation rebuilds and
        // refilters the whole list.
        if (_op == MallManager.MallSaleOpType.modify)
        {
            OnUpdateCurMySellInfo();
        }
        else
        {
            RefreshMall();
        }
    }

    void OnUpdateCurMySellInfo()
    {
        foreach(var _item in mListMallUI)
        {
            _item.RefreshUI();
        }
    }

    void RefreshMallItem()
    {
        MallSelfReq mallReq  = new MallSelfReq();
        NetworkManager.Instance.SendMsgToServer(mallReq);
    }

    void RefreshUI()
    {
        mInputName.value = mStallPartnerInfo.name;

        // The countdown and the go button appear only once a stall exists.
        Utils.SetActive(mLabLeftTime, (mStallPartnerInfo.petStallState != DraviLix.PetStallState.none));

        Utils.SetActive(mTrGo, (MallManager.Instance.myStallPartnerInfo.petStallState != DraviLix.PetStallState.none));

        PetStallInfo stallInfo = mStallPartnerInfo.GetPetStallInfo();
        // Without a stall type config, the cost, open/close labels, notice box, talk counter and
        // type markers are left as they were.
        if (stallInfo == null) return;
        mLabCostInfo.text = LanguageManager.Instance.GetLanguage(629, stallInfo.costValue.ToString());
        GameUtils.SetShopCostTypeIcon(mSprCostInfo, stallInfo.costType);
        mLabStallOpenLab.text = LanguageManager.Instance.GetLanguage(698);
        // Exactly one of the open and close labels is visible: open while there is no stall, close
        // once there is one.
        Utils.SetActive(mLabStallOpenLab, mStallPartnerInfo.petStallState == DraviLix.PetStallState.none);

        mLabStallCloseLab.text = LanguageManager.Instance.GetLanguage(699);
        Utils.SetActive(mLabStallCloseLab, mStallPartnerInfo.petStallState != DraviLix.PetStallState.none);

        // A stall type with talkLen 0 hides the notice input and shows mTrNoInfo instead.
        if (stallInfo.talkLen > 0)
        {
            Utils.SetActive(mTrNoInfo, false);
            mInputNotice.gameObject.SetActive(true);
            mInputNotice.value = mStallPartnerInfo.contentStr;
        }
        else
        {
            mInputNotice.gameObject.SetActive(false);
            Utils.SetActive(mTrNoInfo, true);
        }
        
        // Runs after mInputNotice.value is loaded, so the counter counts the stored notice.
        RefreshTalkInfo();
        RefreshStallType();
    }

    void RefreshMall()
    {
        PetStallInfo info = mStallPartnerInfo.GetPetStallInfo();
        // Rebuilt from the manager's full sale list each time rather than patched, so filter
        // changes and removals are always reflected.
        List<MallSellInfo> list = MallManager.Instance.mallSellInfoList.FindAll(
            delegate(MallSellInfo a)
            {
                // Shows only items whose quality is at least the stall type's minimum and whose
                // time has not run out. Without a stall type config, quality is not filtered.
                return a.sellItemInfo != null && 
                    (info == null || a.sellItemInfo.quality >= info.canShowQuality) && a.leftTime > 0; 
            });
        
        // The no-item marker shows when the filter leaves nothing.
        Utils.SetActive(mTrNoitem, (list.Count == 0));

        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
    }

    void RefreshTalkInfo()
    {
        PetStallInfo info = mStallPartnerInfo.GetPetStallInfo();
        if (info != null)
        {
            // Shows the notice length against the type's limit; for example, a 12-character notice
            // on a type with talkLen 30 passes "12" and "30".
            mLabNoticeInfo.text = LanguageManager.Instance.GetLanguage(626, mInputNotice.value.Length.ToString(), info.talkLen.ToString());
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetStallWindow>();
    }

    public void OnClickChooseTitle()
    {
        Utils.SetActive(mTrInfo, true);
    }

    public void OnClickView()
    {
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>()
            {
                AuctionHousePage.mall,MallWndPage.sell
            });
    }

    public void OnClickGo()
    {
        OnGoStallPlace();
    }

    /// <summary>
    /// Travels to the stall level linked to the current level: to its spawn position when no stall
    /// exists, or to the running stall's position otherwise.
    /// </summary>
    private void OnGoStallPlace()
    {
        LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo();
        if (curLevelInfo == null) return;

        LevelInfo stallLevelInfo = LevelManager.Instance.GetLevelInfo(curLevelInfo.stallLevelID);
        if(stallLevelInfo == null)
        {
            Debuger.LogError("Can not find the stallLevelID = " + curLevelInfo.stallLevelID + " in the level id = " + curLevelInfo.levelID, 0);
            return;
        }
        
        Vector3 bornPos = Vector3.zero;

        if (MallManager.Instance.myStallPartnerInfo.petStallState == PetStallState.none)
        {
            bornPos = stallLevelInfo.bornPos;
        }
        else
        {
            bornPos = MallManager.Instance.myStallPartnerInfo.position;
        }

        // A zero vector counts as no position, and only an error is logged.
        if (bornPos != Vector3.zero)
        {
            // The callback reopens the partner window on its data page and this window for the
            // same pet; both windows are closed right after GoFinder is called, before the
            // callback runs.
            LevelManager.Instance.GoFinder(stallLevelInfo, bornPos, delegate(object _result)
            {
                UIManager.Instance.OpenWindowByParamList<PartnerWindow>(new List<object>() { mPartnerInfo, PartnerWindow.PartnerPage.data });
                UIManager.Instance.OpenWindowByParam<PetStallWindow>(mPartnerInfo);
            });

            UIManager.Instance.CloseWindow<PetStallWindow>();
            UIManager.Instance.CloseWindow<PartnerWindow>();
        } 
        else
        {
            Debuger.LogError("can not find the stall position in level = " + curLevelInfo.levelID, 0);
        }
    }

    public void OnClickSell()
    {
        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object>()
            {
                AuctionHousePage.mall,MallWndPage.sell
            });
    }

    /// <summary>
    /// Guard order: the pet has to be on the team; with no stall, stalling has to be allowed and
    /// the cost affordable. When a stall is already running, a confirmation notice ends it instead.
    /// </summary>
    public void OnClickStall()
    {
        if (MyTeamInfo.Instance.FindPartnerById(mPartnerInfo.id) == null)
        {
            GameNotice.ShowNotice(649);
            return;
        }

        if (MallManager.Instance.myStallPartnerInfo.petStallState == DraviLix.PetStallState.none)
        {
            if (!MallManager.Instance.canPetStall())
            {
                GameNotice.ShowNotice(521);
                return;
            }
            PetStallInfo stallInfo = mStallPartnerInfo.GetPetStallInfo();
            if (!GameUtils.hasEnoughMoney(stallInfo.costType, stallInfo.costValue, true))
            {
                GameNotice.ShowNotice(27, LanguageManager.Instance.GetShopCostTypeName(stallInfo.costType));
            }
            else
            {
                if (mPartnerInfo == null || MasterBehaviour.Instance == null) return;
                // Branches on mStallPartnerInfo's own state: anything other than stall starts one,
                // and stall sends a finish request.
                if (mStallPartnerInfo.petStallState != DraviLix.PetStallState.stall)
                {
                    LevelInfo petGoInfo = MainGame.Instance.GetCurLevelInfo();
                    if (petGoInfo == null) return;
                    // A stall is started at the player's position only when the current level is
                    // its own stall level; otherwise OnGoStallPlace moves the player there and
                    // reopens the window.
                    if (petGoInfo.stallLevelID == petGoInfo.levelID)
                    {
                        MsgManager.Instance.SendPetStallReq(mPartnerInfo.id, MasterBehaviour.Instance.position, mStallPartnerInfo.name);
                    }
                    else
                    {
                        OnGoStallPlace();
                    }
                }
                else
                {
                    MsgManager.Instance.SendPetStallFinishReq();
                }
            }
        }
        else
        {
            GameNotice.ShowNotice(15039, delegate(object _result)
            {
                MsgManager.Instance.SendPetStallFinishReq();
            });
        }
    }

    void OnClickSellItem(MallSellInfo _info)
    {
        // Three slot cases: a claimable sale sends a get request at once, an empty slot opens the
        // sell window on its item page, and any other slot asks for confirmation before the same
        // get request.
        if (_info == null) return;
        if (_info.isGet)
        {
            MsgManager.Instance.SendMallGetReq(_info.mallid);
        }
        else if (_info.isEmpty)
        {
            UIManager.Instance.OpenWindowByParamList<MallSellWindow>(new List<object>() { MallSellOpenType.sell, MallSellWindow.MallSellPage.item, null, false }, false);
        }
        else if(_info != null)
        {
            string name = string.Empty;
            // Only partner items get their name coloured by quality.
            if(_info.sellItemInfo.itemType == DraviLix.ItemType.partner)
            {
                name = GameUtils.GetColorFormatStringByQuality(_info.sellItemInfo.name, _info.sellItemInfo.quality);
            }
            else
            {
                name = _info.sellItemInfo.name;
            }

            if(_info.leftTime > 0)
            {
                // Divides leftTime by 60 twice with integer division, so 9000 becomes 2, and then
                // appends a localized suffix.
                string lastTime = _info.leftTime / 60 / 60 + LanguageManager.Instance.GetLanguage(339);
                GameNotice.ShowNotice(
                    641,
                    delegate(object _result) { MsgManager.Instance.SendMallGetReq(_info.mallid); },
                    null, null, 
                    name, lastTime);
            }
            else
            {
                GameNotice.ShowNotice(
                    642, 
                    delegate(object _result) { MsgManager.Instance.SendMallGetReq(_info.mallid); },
                    null, null,
                    name);
            }
        }
    }

    public void OnNoticeInputChange()
    {
        RefreshTalkInfo();
    }

    public void OnNoticeInputSubmit()
    {
        // Empty input is not sent, so clearing the field leaves the server's value unchanged.
        if (string.IsNullOrEmpty(mInputNotice.value)) return;
        MsgManager.Instance.SendPetStallSetReq(PetStallAttribute.content, mInputNotice.value);
    }

    public void OnNameInputSubmit()
    {
        if (string.IsNullOrEmpty(mInputName.value)) return;
        MsgManager.Instance.SendPetStallSetReq(PetStallAttribute.title, mInputName.value);
    }

    public void OnClickCloseChooseType()
    {
    }

    public void OnClickTips()
    {
        string text = LanguageManager.Instance.GetLanguage(2295);
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, text });
    }

    void OnClickChooseStallType(GameObject _go)
    {
        // The stall type can change only while no stall exists.
        if(MallManager.Instance.myStallPartnerInfo.petStallState != DraviLix.PetStallState.none)
        {
            GameNotice.ShowNotice(520);
            return;
        }

        UIEventListener listener = _go.GetComponent<UIEventListener>();
        int id = (int)listener.parameter;

        PetStallInfo ps = MallManager.Instance.GetPetStallInfo(id);
        if (ps == null) return;

        // Sends a request only when the choice differs from the current type; the markers update
        // when the stalltype change event arrives.
        if (ps.configID != mStallPartnerInfo.stallID)
        {
            MsgManager.Instance.SendPetStallSetReq(PetStallAttribute.stalltype, ps.configID.ToString());
        }
    }

    void RefreshStallType()
    {
        foreach (var _item in mListStallUI)
        {
            _item.RefreshSelcet();
        }
    }

    void OnPetStallAttributeChange(DraviLix.PetStallAttribute _attr)
    {
        // Refreshes only what the changed attribute affects; type and stall-state changes refill
        // the whole panel, and other attributes are ignored.
        switch (_attr)
        {
            case DraviLix.PetStallAttribute.stalltype:
            case DraviLix.PetStallAttribute.isstall:
                RefreshUI();
                break;
            case DraviLix.PetStallAttribute.content:
                mInputNotice.value = mStallPartnerInfo.contentStr;
                break;
            case DraviLix.PetStallAttribute.title:
                mInputName.value = mStallPartnerInfo.name;
                break;
            case DraviLix.PetStallAttribute.remaintime:
                // Divides leftTime by 3600 with integer division; for example, 7199 becomes "1".
                mLabLeftTime.text = LanguageManager.Instance.GetLanguage(627, (mStallPartnerInfo.leftTime / 3600).ToString());
                break;
        }
    }

    public void OnClickSellInfo()
    {
        string text = LanguageManager.Instance.GetLanguage(2295);
        if (string.IsNullOrEmpty(text)) return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, text });
    }
}
