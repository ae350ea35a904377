/*
 * Tips window that shows two fixed descriptions and, below them, the ways to get the item
 * configured as getPartnerSoulType. It takes and returns no window parameters. Clicking a source
 * entry closes this window, and an NPC source also closes PartnerWindow.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetSoulTips : MyWindow {

    private Transform data;
    private UILabel mLabCareerTip0Des;
    private UILabel mLabCareerTip1Des;

    private Transform mTrGet;
    private ItemGetTips mItemGetTips;

    protected override void OnInitWindow()
    {
        data = transform.Find("data");
        mLabCareerTip0Des = data.Find("scroll/node/soul0/des").GetComponent<UILabel>();
        mLabCareerTip1Des = data.Find("scroll/node/soul1/des").GetComponent<UILabel>();

        mTrGet = transform.Find("gettips");

        GameObject go = LoaderManager.Instance.GetUIPrefab("ItemGetTips");
        Utils.SetTransParent(go, mTrGet);
        mItemGetTips = go.GetComponent<ItemGetTips>();
        mItemGetTips.actionClick = OnClickGetTips;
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
        RefreshJinJieTips();
        mItemGetTips.SetTips(ItemInfo.NewItemInfo(GameParamData.Instance.getPartnerSoulType), depth);

        ///重置锚点信息
        ReSortPanel();
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {

    }

    protected override void OnUnRegister()
    {

    }

    protected override void OnUpdate()
    {

    }

    public void RefreshJinJieTips()
    {
        // The texts are fixed language entries and do not depend on any partner.
        mLabCareerTip0Des.text = LanguageManager.Instance.GetLanguage(491);
        mLabCareerTip1Des.text = LanguageManager.Instance.GetLanguage(492);
    }

    void OnClickGetTips(BagObjectInfo _info, ItemGetType _type)
    {
        // Every click closes the tips. For an NPC source, PartnerWindow is closed too, and
        // CloseTips runs again after the switch.
        switch (_type)
        {
            case ItemGetType.npc:
                CloseTips();

                UIManager.Instance.CloseWindow<PartnerWindow>();
                break;
        }

        CloseTips();
    }
    public void CloseTips()
    {
        UIManager.Instance.CloseWindow<PetSoulTips>();
    }
}
