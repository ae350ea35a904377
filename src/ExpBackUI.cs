/*
 * Displays one day's experience-retrieval entry and sends the retrieval request for it. RefreshUI
 * copies the date, level, exp and the half and full costs from expBackInfo, which must be assigned
 * first. Each button checks the currency named by that option's money type, returns if it is
 * insufficient, and then sends an ActivityFindExpReq with percentType 1 for half or 2 for full.
 */
using UnityEngine;
using DraviLix;

public class ExpBackUI : MonoBehaviour
{
    public UILabel taskName;
    public UILabel taskBackTime;
    public UILabel taskBackLevel;
    public UILabel taskBackExp;

    public UILabel taskBackMoney;
    public UILabel taskBackMoneyAll;

    public Transform halfGetBtn;
    public Transform allGetBtn;
    public Transform taskBackEffect;//挥拳效果
    /// <summary>
    /// Assigned by ExpBackWindow before it calls RefreshUI.
    /// </summary>
    public FindExpBackInfo expBackInfo;

    public void RefreshUI()
    {
        taskBackTime.text = expBackInfo.taskFindTime;
        taskBackLevel.text = GameUtils.GetCareerShowLevel(MyTeamInfo.Instance.career, expBackInfo.taskFindLevel);
        // The cast to int drops any fraction, so 1234.9 is shown as "1234".
        taskBackExp.text = ((int)expBackInfo.taskFindeExp).ToString();
        taskBackMoney.text = expBackInfo.taskFindHalfMoney.ToString("N0");
        taskBackMoneyAll.text = expBackInfo.taskFindAllMoney.ToString("N0");
    }

  
    public void OnClickBackHalf()
    {
        // Money types outside the three cases skip the balance check and send the request anyway.
        switch ((ActivityManager.ExpBackMoneyType)expBackInfo.taskHalfMoneyType)
        {
            case ActivityManager.ExpBackMoneyType.gold:
                bool ret1 = GameUtils.hasEnoughMoney(ShopCostType.gold, (int)expBackInfo.taskFindHalfMoney);
                if (!ret1)
                {
                    return;
                }
                break;

            case ActivityManager.ExpBackMoneyType.money:
                bool ret2 = GameUtils.hasEnoughMoney(ShopCostType.money, (int)expBackInfo.taskFindHalfMoney);
                if (!ret2)
                {
                    return;
                }
                break;
            case ActivityManager.ExpBackMoneyType.mallMoney:
                bool ret3 = GameUtils.hasEnoughMoney(ShopCostType.mallmoney, (int)expBackInfo.taskFindHalfMoney);
                if (!ret3)
                {
                    return;
                }
                break;
        }

        ActivityFindExpReq req = new ActivityFindExpReq();
        req.dayIdx = expBackInfo.dayIndexID;
        // 1 requests the half retrieval.
        req.percentType = 1;
        NetworkManager.Instance.SendMsgToServer(req);
    }
    public void OnClickBackAll()
    {
       
        // Mirrors OnClickBackHalf but uses the full-cost money type and amount.
        switch ((ActivityManager.ExpBackMoneyType)expBackInfo.taksAllMoneyType)
        {
            case ActivityManager.ExpBackMoneyType.gold:
                bool ret1 = GameUtils.hasEnoughMoney(ShopCostType.gold, (int)expBackInfo.taskFindAllMoney);
                if (!ret1)
                {
                    return;
                }
                break;
            case ActivityManager.ExpBackMoneyType.money:
                bool ret2 = GameUtils.hasEnoughMoney(ShopCostType.money, (int)expBackInfo.taskFindAllMoney);
                if (!ret2)
                {
                    return;
                }
                break;
            case ActivityManager.ExpBackMoneyType.mallMoney:
                bool ret3 = GameUtils.hasEnoughMoney(ShopCostType.mallmoney, (int)expBackInfo.taskFindAllMoney);
                if (!ret3)
                {
                    return;
                }
                break;
        }
        ActivityFindExpReq req = new ActivityFindExpReq();
        req.dayIdx = expBackInfo.dayIndexID;
        // 2 requests the full retrieval.
        req.percentType = 2;
        NetworkManager.Instance.SendMsgToServer(req);
    }

    
}
