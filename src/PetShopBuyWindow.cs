/*
 * Detail window for buying one shop pet. It receives a PetShopInfo through its window parameters,
 * shows its partner's name, icon, rare sprite and price, and fills a PartnerTips prefab placed
 * inside the tips scroll view. Left and right arrows step through PetShopManager's shop list by
 * finding the current entry with IndexOf, and each step reruns RefreshPartner. Buying checks mall
 * money before sending PetShopBuyReq, and any later change to the team's partner list shows a
 * notice and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PetShopBuyWindow : MyWindow
{

    Transform mTrTips;
    UIScrollView mScroll;

    Transform mTrTurnLeft;
    Transform mTrTurnRight;

    UISprite mSprIcon;
    UISprite mSprRare;

    UILabel mLabName;
    UILabel mLabPrice;

    UILabel mLabBtnPrice;

    PartnerTips mPartnerTips;

    PetShopInfo mSellInfo;

    PartnerInfo mPartnerInfo;

    protected override void OnInitWindow()
    {
        // Child paths are fixed; if a node is missing, Find returns null and the chained calls
        // throw.
        Transform childData = transform.Find("data");

        mTrTurnLeft = childData.Find("left");
        mTrTurnRight = childData.Find("right");

        mLabBtnPrice = childData.Find("buy/buy/price/value").GetComponent<UILabel>();

        Transform tr = childData.Find("item");

        mSprIcon = tr.Find("icon").GetComponent<UISprite>();
        mSprRare = tr.Find("icon/rare").GetComponent<UISprite>();
        mLabName = tr.Find("name").GetComponent<UILabel>();
        mLabPrice = tr.Find("price").GetComponent<UILabel>();

        mTrTips = childData.Find("tips");

        mScroll = mTrTips.Find("scroll").GetComponent<UIScrollView>();

        // The tips prefab is loaded once and parented under the scroll, so later refreshes only
        // refill it through SetPartner.
        GameObject go = LoaderManager.Instance.GetUIPrefab("PartnerTips", true);

        Utils.SetTransParent(go, mTrTips.Find("scroll"));

        mPartnerTips = go.GetComponent<PartnerTips>();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Holds only the sell info at index 0, matching what OnSetWndParamList reads back.
        return new List<object>() {
            mSellInfo
        };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 must hold a PetShopInfo, or the cast throws.
        mSellInfo = (PetShopInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshPartner();
    }

    protected override void OnCloseWindow()
    {
    }


    protected override void OnRegisterEvent()
    {
        // Must stay paired with the removal in OnUnRegister so the singleton does not keep calling
        // a closed window.
        MyTeamInfo.Instance.actionPartnerListChange += OnPartnerListChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionPartnerListChange -= OnPartnerListChange;
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<PetShopBuyWindow>();
    }

    void OnPartnerListChange(TeamInfo _team,bool isAdd)
    {
        // Any partner list change, add or remove, is handled the same way: notice 3, then close.
        GameNotice.ShowNotice(3);
        OnClickClose();
    }

    void RefreshPartner()
    {
        if (mSellInfo == null) { return; }

        List<PetShopInfo> list = PetShopManager.Instance.GetPetShopInfo();

        // If the entry is no longer in the list, index is -1: the left arrow hides, and the right
        // arrow shows whenever the list is non-empty.
        int index = list.IndexOf(mSellInfo);

        Utils.SetActive(mTrTurnLeft, index > 0);
        Utils.SetActive(mTrTurnRight, index + 1 < list.Count);

        mPartnerInfo = mSellInfo.sellPartnerInfo;

        mLabName.text = mPartnerInfo.name;
        mSprIcon.spriteName = mPartnerInfo.icon;
        // The sprite name is built from the quality number, e.g. quality 3 gives rare3.
        mSprRare.spriteName = "rare" + mPartnerInfo.quality;
        mLabPrice.text = mSellInfo.price.ToString("N0");
        mLabBtnPrice.text = mSellInfo.price.ToString("N0");

        RefreshTips();
    }


    void RefreshTips()
    {
        if (mPartnerInfo == null) { return; }

        mPartnerTips.SetPartner(mPartnerInfo, false);
        // Resets the scroll so the new partner's tips start from the beginning.
        mScroll.ResetPosition();
    }

    public void OnClickLeft()
    {
        List<PetShopInfo> list = PetShopManager.Instance.GetPetShopInfo();

        int index = list.IndexOf(mSellInfo);

        // With a missing entry (index -1) this test fails, so left does nothing.
        if (index - 1 >= 0)
        {
            mSellInfo = list[index - 1];
            RefreshPartner();
        }

    }

    public void OnClickRight()
    {
        List<PetShopInfo> list = PetShopManager.Instance.GetPetShopInfo();
        int index = list.IndexOf(mSellInfo);
        // With a missing entry, -1 + 1 = 0, so right jumps to the first item.
        if (index + 1 < list.Count)
        {
            mSellInfo = list[index + 1];
            RefreshPartner();
        }

    }

    public void OnClickBuy()
    {
        if (mSellInfo == null) { return; }

        // Without enough mall money the method stops without sending anything.
        if (!GameUtils.hasEnoughMoney(ShopCostType.mallmoney, mSellInfo.price))
        {
            return;
        }

        // Only the shop id is sent; the price shown is not part of the request.
        PetShopBuyReq msg = new PetShopBuyReq();

        msg.petShopID = mSellInfo.petshopid;

        NetworkManager.Instance.SendMsgToServer(msg);
    }
}
