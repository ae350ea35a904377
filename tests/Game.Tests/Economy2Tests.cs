using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;

/// <summary>Items and economy, the second part: the deposit packages.</summary>
public class Economy2Tests
{
    static int Seconds(string hms)
    {
        int[] p = hms.Substring(hms.IndexOf('d') + 1).Split(':').Select(x => int.Parse(x.Trim())).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    [Fact]
    public void TheDepositPackagesCountDownToTheEndOfTheDayAndMonthWithNothingBought()
    {
        // SingleRechargeWindow asks on opening; the daily deals end at the next midnight, the monthly ones with the month.
        Game.ToTown();
        UIManager.Instance.OpenWindowByParamList<SingleRechargeWindow>(new List<object> { SingleRechargeWindow.SingleRechargePage.bigwelfare });
        Assert.True(Game.Until(() => Game.Open<SingleRechargeWindow>() != null
            && BuyGoldManager.Instance.HasOpenDayBuy() && BuyGoldManager.Instance.HasOpenMonthBuy()), "packages");
        System.DateTime now = System.DateTime.Now;
        int toMidnight = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        Assert.InRange(Seconds(BuyGoldManager.Instance.DayBuyTimes()), toMidnight - 5, toMidnight + 1);
        string month = BuyGoldManager.Instance.MonthBuyTimes();
        int toMonthEnd = (int)(new System.DateTime(now.Year, now.Month, 1).AddMonths(1) - now).TotalSeconds;
        Assert.InRange(int.Parse(month.Substring(0, month.IndexOf('d'))) * 86400 + Seconds(month), toMonthEnd - 5, toMonthEnd + 1);
        Assert.Equal(0, BuyGoldManager.Instance.GetBuySingleItemCount(1));

        // The daily deals tab opens now and shows the countdown.
        SingleRechargeWindow window = Game.Open<SingleRechargeWindow>();
        Dictionary<SingleRechargeWindow.SingleRechargePage, UIToggle> tabs = (Dictionary<SingleRechargeWindow.SingleRechargePage, UIToggle>)typeof(SingleRechargeWindow)
            .GetField("mDicTranPageBtn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        window.OnClickPage(tabs[SingleRechargeWindow.SingleRechargePage.dailydeal].gameObject);
        Assert.True(Game.Until(() => !string.IsNullOrEmpty(window.countdownLabDay.text)), "countdown");
        Assert.InRange(Seconds(window.countdownLabDay.text), toMidnight - 10, toMidnight + 1);
        UIManager.Instance.CloseWindow<SingleRechargeWindow>();
        if (Game.Open<EasyBuyWindow>() != null) UIManager.Instance.CloseWindow<EasyBuyWindow>();
        Assert.True(Game.Until(() => Game.Open<SingleRechargeWindow>() == null), "closed");
    }
}
