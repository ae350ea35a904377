/*
 * Lets the player choose how many double-experience points to buy, then sends the purchase
 * request. Tapping or holding add and sub, and typing in the input box, all feed RefreshNum.
 * RefreshNum applies a change to count and clamps it between 1 and the purchases left (buydblExp
 * minus dExpBuyCount), then rewrites the input box and the price. OnClickBuy checks money against
 * count times cost before sending BuyDExpPointReq. The window reacts to a purchase only through
 * the team attribute event for the purchase counter, which closes it and ActivitydExpWindow and
 * reports how many points were bought.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
/// <summary>
/// 购买双倍经验道具界面
/// </summary>
public class ActivityBuyExpWindow : MyWindow
{
    private UIInput mInput;
    private UILabel price;
    private Transform add;
    private Transform sub;
    private int count;

    protected override void OnInitWindow()
    {
        Transform data = transform.Find("data");
        mInput = data.Find("num/input").GetComponent<UIInput>();
        price = data.Find("price/value").GetComponent<UILabel>();
        add = data.Find("num/add");
        sub = data.Find("num/sub");
        // Add and sub go through LongPressHelper instead of a plain click handler; each callback
        // moves count by one step through RefreshNum.
        LongPressHelper.Get(add.gameObject, (a) =>
        {
            OnClickAdd();
        }, 0.1f, 0.1f);
        LongPressHelper.Get(sub.gameObject, (a) =>
        {
            OnClickSub();
        }, 0.1f, 0.1f);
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
        // count is zeroed so each opening starts from RefreshNum(0), which lifts it to the minimum
        // of 1.
        count = 0;
        RefreshNum(count);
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
            case TeamAttribute.dexp_point_buy_count:
                UIManager.Instance.CloseWindow<ActivityBuyExpWindow>();
                UIManager.Instance.CloseWindow<ActivitydExpWindow>();
                // _new - _old is the number of points just bought, passed to the notice as its
                // argument.
                GameNotice.ShowNotice(15021, null, null, null, _new - _old);
                break;
            default:
                break;
        }
    }

    ///刷新数量
    void RefreshNum(int _num)
    {
        count += _num;
        // The lower bound is applied last, so it wins. Example: with buydblExp 5 and dExpBuyCount
        // 5, count is first clamped to 0 and then lifted to 1. With 4 purchases left, count 3 plus
        // 5 becomes 8, is clamped to 4, and the price shows 4*cost.
        if (count > GameParamData.Instance.buydblExp - MyTeamInfo.Instance.dExpBuyCount)
        {
            count = GameParamData.Instance.buydblExp - MyTeamInfo.Instance.dExpBuyCount;
        }
        if (count < 1)
        {
            count = 1;
        }
        mInput.value = count.ToString();
        price.text = count*GameParamData.Instance.cost + "";
    }

    void OnClickAdd()
    {
        RefreshNum(1);
    }

    void OnClickSub()
    {
        RefreshNum(-1);
    }

    public void Input()
    {
        // The typed value is turned into a delta against count so RefreshNum can clamp it; text
        // that is not a number counts as 0, which the clamp lifts to 1.
        int typed;
        int.TryParse(mInput.value, out typed);
        int num = typed-count;
        RefreshNum(num);
    }

    public void OnClickBuy()
    {
        // This uses the same count*cost shown in the price label; the request itself carries only
        // count.
        if (MyTeamInfo.Instance.money < count * GameParamData.Instance.cost)
        {
            GameNotice.ShowNotice(210);
        }
        else
        {
            BuyDExpPointReq sendMsg = new BuyDExpPointReq();
            sendMsg.count = count;
            NetworkManager.Instance.SendMsgToServer(sendMsg);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ActivityBuyExpWindow>();
    }
}
