/*
 * Window for buying vp. It shows today's purchase count against the VIP daily limit and the price
 * of the next purchase, and it redraws when the vip level or today's purchase count changes.
 * Buying hands off to VIPManager.ExchangeVp and closes the window immediately. Most of the window
 * lifecycle overrides are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ExchangeVpWindow : MyWindow
{
    UILabel mLabDayCount = null;
    Transform mTrHaveCount = null;
    Transform mTrNoCount = null;
    UILabel mLabInfo = null;

    protected override void OnInitWindow()
    {
        Transform tr = transform.Find("data");
        mLabDayCount = tr.Find("daycount").GetComponent<UILabel>();
        mTrHaveCount = tr.Find("havecount");
        mLabInfo = mTrHaveCount.Find("info").GetComponent<UILabel>();
        mTrNoCount = tr.Find("nocount");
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
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
       
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    protected override void OnUpdate()
    {
       
    }

    void RefreshUI()
    {
        // Text 433 is filled with the number bought today and the daily limit, e.g. "3" and "5".
        mLabDayCount.text = LanguageManager.Instance.GetLanguage(433, MyTeamInfo.Instance.todayBuyVpCount.ToString(), VIPManager.Instance.dayExchangeVpCount.ToString());
        // The sold-out block appears only when the limit is reached and the player is not at the
        // top VIP level; a top VIP at the limit still sees the purchase block, with text 432.
        if (MyTeamInfo.Instance.todayBuyVpCount >= VIPManager.Instance.dayExchangeVpCount && !VIPManager.Instance.isTopVip)
        {
            Utils.SetActive(mTrNoCount, true);
            Utils.SetActive(mTrHaveCount, false);
        }
        else
        {
            Utils.SetActive(mTrNoCount, false);
            Utils.SetActive(mTrHaveCount, true);
            if (MyTeamInfo.Instance.todayBuyVpCount < VIPManager.Instance.dayExchangeVpCount)
            {
                // The price row is keyed by the purchase count plus one, so after three buys row 4
                // is used; a missing row leaves the label unchanged.
                ExchangeVPData data = LoaderManager.Instance.GetConfigData<ExchangeVPData>(MyTeamInfo.Instance.todayBuyVpCount + 1);
                if (data != null)
                {
                    mLabInfo.text = LanguageManager.Instance.GetLanguage(431, data.cost.ToString(), data.vp.ToString());
                }
            }
            else
            {
                mLabInfo.text = LanguageManager.Instance.GetLanguage(432);
            }

        }
    }

    void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        switch (_attr)
        {
            case TeamAttribute.vip:
            // Both cases fall through to the same redraw.
            case TeamAttribute.todaybuyvpcount:
               RefreshUI();
                break;
        }
    }

    public void OnClickBuyVp()
    {
        // The window closes right after the exchange call, without checking counts or waiting for
        // a reply.
        VIPManager.Instance.ExchangeVp();
        UIManager.Instance.CloseWindow<ExchangeVpWindow>();
    }

    public void OnClickVip()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ExchangeVpWindow>();
    }
    
}
