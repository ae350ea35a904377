/*
 * Shows the player's double-experience status and leads on to claiming or buying points. Refresh
 * fills the labels once per opening from MyTeamInfo and GameParamData: current points, purchases
 * left out of buydblExp, and claimable points out of givedblExp. Claiming sends TakeDExpPointReq
 * unless nothing is claimable. Buying opens ActivityBuyExpWindow and closes this window unless the
 * purchase limit is reached. A change of the dexp_point_pool_sys team attribute closes the window
 * instead of refreshing it.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
/// <summary>
/// 双倍经验活动
/// </summary>
public class ActivitydExpWindow : MyWindow
{
    private UILabel nowCount;
    private UILabel canGetCount;
    private UILabel canBuyCount;
    private UILabel des;

    protected override void OnInitWindow()
    {
        Transform data = transform.Find("data");

        nowCount = data.Find("nowcount/value").GetComponent<UILabel>();
        canGetCount = data.Find("cangetcount/value").GetComponent<UILabel>();
        canBuyCount = data.Find("canbuycount/value").GetComponent<UILabel>();
        des = data.Find("des").GetComponent<UILabel>();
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
        Refresh();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnAttrChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttrChange;
    }

    protected override void OnUpdate()
    {
    }

    void OnAttrChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case TeamAttribute.dexp_point_pool_sys:
                // The labels are filled only when the window opens, so this closes it; new values
                // appear only when it is opened again.
                UIManager.Instance.CloseWindow<ActivitydExpWindow>();
                break;
            default:
                break;
        }
    }

    void Refresh()
    {
        nowCount.text = MyTeamInfo.Instance.nowDExpCount.ToString();
        canBuyCount.text = (GameParamData.Instance.buydblExp - MyTeamInfo.Instance.dExpBuyCount)+"/"+GameParamData.Instance.buydblExp;
        canGetCount.text = MyTeamInfo.Instance.canGetDExpCount + "/" + GameParamData.Instance.givedblExp;
        des.text = LanguageManager.Instance.GetLanguage(2281);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ActivitydExpWindow>();
    }

    public void OnClickGet()
    {
        // The claim request has no fields, so this check against zero is the only client-side
        // condition before sending.
        if (MyTeamInfo.Instance.canGetDExpCount == 0)
        {
            GameNotice.ShowNotice(15028);
            return;
        }
        TakeDExpPointReq sendMsg = new TakeDExpPointReq();
        NetworkManager.Instance.SendMsgToServer(sendMsg);
    }

    public void OnClickBuy()
    {
        // Opening is blocked only when the bought count equals the limit exactly; the purchase
        // window then clamps the chosen count on its own.
        if (GameParamData.Instance.buydblExp == MyTeamInfo.Instance.dExpBuyCount)
        {
            GameNotice.ShowNotice(15027);
            return;
        }
        UIManager.Instance.OpenWindow<ActivityBuyExpWindow>();
        // This window closes once the purchase window is open; a successful purchase closes both
        // types anyway.
        OnClickClose();
    }
}
