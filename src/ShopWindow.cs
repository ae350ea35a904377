using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC, guild or activity shop. The shop itself is the CwShopPage on the window, which takes the
/// window parameters { int shopId, int shopItemId (optional) }.
/// </summary>
public class ShopWindow : MyWindow
{
    public CwShopPage mCwShopPage;

    private List<object> mParams;

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return mParams;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mParams = _params;
    }

    protected override void OnOperateRelatedWindow()
    {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        if (mParams == null)
        {
            return;
        }
        // The page registers its handlers when it takes the parameters, so any earlier
        // registration (the window was already open) is dropped first.
        mCwShopPage.OnUnRegister();
        mCwShopPage.OnSetWndParamList(mParams);
        mCwShopPage.OnRefreshUI();
    }

    protected override void OnCloseWindow()
    {
        mCwShopPage.OnClose();
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
        mCwShopPage.OnUnRegister();
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ShopWindow>();
    }
}
