/*
 * Window for putting an owned pet up for sale. It receives an operation type and a
 * PetShopSellInfo, lists candidates in a BetterScrollView of PetShopSellHeadUI cells, and shows
 * tips and a price for the chosen one. The price starts from the partner's taskPrice and moves in
 * percent steps through long-pressable plus and minus buttons, while the listing fee comes from
 * GameParamData. Selling checks the fee against mall money, asks for confirmation, sends
 * PetShopSaleReq and closes. On shop list updates the list is rebuilt, or the window closes if no
 * sell partners remain.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PetShopSellWindow : MyWindow
{
    PetShopOpType mOpType;



    public UILabel mLabTitle;

    public Transform mTrPriceData;
    public UILabel mLabPriceInfo;
    public UILabel mLabPrice;

    public Transform mTrBtnData;
    public Transform mTrEmpty;
    public UILabel mLabSell;
    public UILabel mLabBtnPrice;

    public Transform mTrAdd;
    public Transform mTrSub;

    public Transform mTrSellBtnData;

    public Transform mTrTips;
    public UIScrollView mScrollTips;
    PartnerTips mPartnerTips;
    PetShopSellInfo mSellInfo;
    PartnerInfo initPartnerInfo;

    public BetterScrollView mScroll;

    /// <summary>
    /// Filled when the scroll finishes creating its cells; used to refresh selection marks and to
    /// release effects on unregister.
    /// </summary>
    List<PetShopSellHeadUI> mListPartnerHeadUI = new List<PetShopSellHeadUI>();

    PartnerInfo mNowPartnerInfo;
    /// <summary>
    /// Price that will be sent; 0 means nothing can be sold.
    /// </summary>
    int price;
    /// <summary>
    /// Percent added to taskPrice; reset to 0 when the choice changes.
    /// </summary>
    int mNowSellRate;

    public Transform mTrModel;
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    protected override void OnInitWindow()
    {
        // Cells are wired after the scroll creates them. The select callback compares by
        // reference, so a cell lights up only when its partner instance is the current choice.
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListPartnerHeadUI.Clear();
            foreach (var iter in _list)
            {
                PetShopSellHeadUI targetUI = (PetShopSellHeadUI)iter;
                targetUI.actionClickPartner = OnClickPartner;
                targetUI.actionSelect = (PartnerInfo a) =>
                {
                    return mNowPartnerInfo == a;
                };

                mListPartnerHeadUI.Add(targetUI);
            }
        };

        // Holding either button repeats the rate step through LongPressHelper.
        LongPressHelper.Get(mTrSub.gameObject, OnClickSubRate, 0.1f, 0.1f);
        LongPressHelper.Get(mTrAdd.gameObject, OnClickAddRate, 0.1f, 0.1f);

        GameObject go = LoaderManager.Instance.GetUIPrefab("PartnerTips", true);

        Utils.SetTransParent(go, mScrollTips.transform);

        mPartnerTips = go.GetComponent<PartnerTips>();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() {
            mOpType,
            mSellInfo
        };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 is unboxed as int before conversion, so it must hold an int or this enum; index
        // 1 must be a PetShopSellInfo.
        mOpType = (PetShopOpType)(int)_params[0];
        mSellInfo = (PetShopSellInfo)_params[1];

        // mSellInfo must be non-null here, or this line throws.
        initPartnerInfo = mSellInfo.partnerInfo;
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // The title comes from a language array indexed by the op type's integer value, so the
        // array needs an entry for each type used.
        string[] typestr = LanguageManager.Instance.GetLanguageBuf(3142);
        mLabTitle.text = typestr[(int)mOpType];

        RefreshPartnerList();
    }

    protected override void OnCloseWindow()
    {
        // Clears the texture and releases the camera, so RefreshModel starts fresh on the next
        // open.
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    protected override void OnRegisterEvent()
    {
        // Both handlers are on the same event. On each update the list is rebuilt once, then the
        // notice shows, then the window closes or rebuilds again.
        PetShopManager.Instance.actionMyPetShopInfoListUpdate += OnMyPetShopListChange;
        PetShopManager.Instance.actionMyPetShopInfoListUpdate += OnMyPetShopInfoListUpdate;
    }

    protected override void OnUnRegister()
    {
        PetShopManager.Instance.actionMyPetShopInfoListUpdate -= OnMyPetShopListChange;
        PetShopManager.Instance.actionMyPetShopInfoListUpdate -= OnMyPetShopInfoListUpdate;

        // Releases each head cell's effect together with the event handlers.
        foreach (var iter in mListPartnerHeadUI)
        {
            iter.Rever();
        }
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetShopSellWindow>();
    }

    void OnClickPartner(PartnerInfo _info)
    {
        // Clicking the current choice again keeps the current rate.
        if (mNowPartnerInfo != _info)
        {
            mNowPartnerInfo = _info;
            mNowSellRate =0;
            OnRefreshSelectPartner();
            RefreshTips();
            OnRefreshItemSellPrice();
        }
    }

    void OnRefreshSelectPartner()
    {
        foreach (var iter in mListPartnerHeadUI)
        {
            iter.RefreshSelect();
        }
    }

    void OnMyPetShopListChange()
    {
        RefreshPartnerList();
    }

    void OnMyPetShopInfoListUpdate()
    {
        GameNotice.ShowNotice(570);
        if (PetShopManager.Instance.GetMySellPartnerInfo().Count == 0)
        {
            UIManager.Instance.CloseWindow<PetShopSellWindow>();
        }
        else
        {
            RefreshPartnerList();
        }
    }

    void RefreshPartnerList()
    {
        List<PartnerInfo> partnerlist = null;
        // Only the sell type fills the list, so the Count check below needs mOpType to be sell.
        switch (mOpType)
        {
            case PetShopOpType.sell:
                {
                    partnerlist = PetShopManager.Instance.GetSellPetList();
                    break;
                }
        }

        if (mNowPartnerInfo != null)
        {
            switch (mOpType)
            {
                case PetShopOpType.sell:
                    {
                        // Drops the current choice when the manager no longer lists it, so a
                        // removed pet does not stay selected.
                        if (PetShopManager.Instance.FindSellPetByID(mNowPartnerInfo.id) == null)
                        {
                            mNowPartnerInfo = null;
                        }
                        break;
                    }
            }
        }


        // Falls back to the first candidate; with an empty list the choice stays null.
        if (mNowPartnerInfo == null && partnerlist.Count > 0)
        {
            mNowPartnerInfo = partnerlist[0];
        }

        if (mNowPartnerInfo == null)
        {
            // The preview model appears only when nothing can be chosen; RefreshModel returns
            // early if a texture already exists.
            RefreshModel();
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mTrTips, false);
            SetBtn();
        }
        else
        {
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrTips, true);

            // Base value only; OnRefreshItemSellPrice recomputes it with the current rate.
            price = mNowPartnerInfo.taskPrice;

            SetBtn();
            OnRefreshItemSellPrice();

            RefreshTips();
        }

        // The list is rebuilt only after the choice is settled, so the closing RefreshSelect pass
        // marks the right cell.
        mScroll.ClearData();

        mScroll.AddItemList(partnerlist);

        mScroll.ResetPosition();

        OnRefreshSelectPartner();
    }

    void SetBtn()
    {
        Utils.SetActive(mTrSellBtnData, mNowPartnerInfo != null);
    }

    void RefreshTips()
    {
        if (mNowPartnerInfo == null) { return; }

        mPartnerTips.SetPartner(mNowPartnerInfo, false);
        mScrollTips.ResetPosition();
    }

    void OnRefreshItemSellPrice()
    {
        // A null choice or zero taskPrice sets price to 0, which OnClickSell treats as not
        // sellable; the rate label is left as it was.
        if (mNowPartnerInfo == null)
        {
            mLabPrice.text = string.Empty;
            price = 0;
        }
        else if (mNowPartnerInfo.taskPrice == 0)
        {
            mLabPrice.text = string.Empty;
            price = 0;
        }
        else
        {
            // Rate label: zero shows the default text, a positive rate a red +n, a negative rate a
            // green n.
            if (mNowSellRate == 0)
            {
                mLabPriceInfo.text = LanguageManager.Instance.GetLanguage(100076);
                mLabPriceInfo.color = GameUtils.simpleSelectSelectColor;
            }
            else if (mNowSellRate > 0)
            {
                mLabPriceInfo.text = LanguageManager.Instance.GetLanguage(100077, "+" + mNowSellRate);
                mLabPriceInfo.color = Color.red;
            }
            else
            {
                mLabPriceInfo.text = LanguageManager.Instance.GetLanguage(100077, mNowSellRate.ToString());
                mLabPriceInfo.color = Color.green;
            }

            // Integer math truncates: taskPrice 1000 at +15 gives 1000*115/100 = 1150, and 999 at
            // -5 gives 94905/100 = 949.
            price = mNowPartnerInfo.taskPrice * (100 + mNowSellRate) / 100;

            mLabPrice.text = price.ToString("N0");
        }

        // The button shows the listing fee, not the sale price.
        mLabBtnPrice.text =  GameParamData.Instance.petshopcoeff.ToString("N0");

    }

    public void OnClickAddRate(GameObject _go)
    {
            SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);

        // The rate steps while still under the maximum, so the last step can pass it: max 25 with
        // step 10 goes 0, 10, 20, 30.
        if (mNowSellRate < GameParamData.Instance.mallMaxPriceRate)
        {
            mNowSellRate += GameParamData.Instance.mallPerPriceRate;
        }
        OnRefreshItemSellPrice();
    }

    public void OnClickSubRate(GameObject _go)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        // Mirrors the add step downward, so with the same values the rate can reach -30.
        if (mNowSellRate > -GameParamData.Instance.mallMaxPriceRate)
        {
            mNowSellRate -= GameParamData.Instance.mallPerPriceRate;
        }
        OnRefreshItemSellPrice();
    }


    public void OnClickSell()
    {
        if (price == 0)
        {
            return;
        }

        if (mNowPartnerInfo == null)
        {
            return;
        }

        // The fee, not the sale price, is checked against mall money.
        if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, GameParamData.Instance.petshopcoeff))
        {
            return;
        }

        string feestr = GameParamData.Instance.petshopcoeff.ToString("N0");

        string nameformat = LanguageManager.Instance.GetLanguage(100081, 1, GameUtils.GetColorFormatStringByQuality(mNowPartnerInfo.name, mNowPartnerInfo.quality));
        string selltimeStr = LanguageManager.Instance.GetLanguage(100082, 1, LanguageManager.Instance.GetLanguage(338));
        // Integer division by 10 drops the remainder, e.g. 55 gives 5.
        string tradeStr = (GameParamData.Instance.tradeEverydayTax / 10).ToString() + (string.Empty);

        // The request is built only in the confirm callback. It reads mNowPartnerInfo and price
        // from the window at confirm time, not at click time.
        GameNotice.ShowNotice(638, (object a) =>
        {
            PetShopSaleReq msg = new PetShopSaleReq();
            msg.petid = mNowPartnerInfo.id;
            msg.price = price;
            NetworkManager.Instance.SendMsgToServer(msg);

            // The window closes before notice 640 shows the sell time and tax strings.
            UIManager.Instance.CloseWindow<PetShopSellWindow>();

            GameNotice.ShowNotice(640, selltimeStr, tradeStr);

        }, null, null, nameformat, price, price, feestr);
    }


    void RefreshModel()
    {

        // An existing texture means the model is already shown; an existing camera is reused.
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }

        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        NpcInfo info = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0L);

        // Renders the configured model id into a 768x768 texture on the preview layer.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, info, RenderTextureType.npc);
    }
}
