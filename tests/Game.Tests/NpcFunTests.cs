using System;
using System.Linq;
using DraviLix;
using Xunit;
using static Game;

/// <summary>The NPC functions that the first round's NPCs did not offer, each at an NPC reached from the town; and the
/// master's, partner's and bag's pages and the gift menu, each opened from the town without an error.</summary>
public class NpcFunTests
{
    /// <summary>Each tab of the window's page bar pressed in turn: none throws or logs an exception, and each shows its
    /// page (the window's field of the shown page).</summary>
    static void Tabs<T>(int count, string pageField) where T : MyWindow
    {
        System.Reflection.FieldInfo page = typeof(T).GetField(pageField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        System.IO.TextWriter output = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetOut(log);
        try
        {
            for (int i = 0; i < count; i++)
            {
                Assert.Equal("ok", Do("click " + typeof(T).Name + ".OnClickChangePage mListCommonPageBtn" + (i == 0 ? "" : i.ToString())));
                Frames(3);
                Assert.Equal(i, Convert.ToInt32(page.GetValue(Open<T>())));
            }
        }
        finally { Console.SetOut(output); }
        Assert.DoesNotContain("Exception", log.ToString());
        Leave<T>();
    }

    [Fact]
    public void TheMastersPartnersAndBagsPagesAndTheGiftMenuOpenWithoutAnError()
    {
        ToTown();
        Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
        Assert.True(Until(() => Open<MasterWindow>() != null), "master window");
        Tabs<MasterWindow>(6, "mPage");

        Assert.Equal("ok", Do("click TownWindow.OnClickPartnerIcon"));
        Assert.True(Until(() => Open<PartnerWindow>() != null), "partner window");
        Tabs<PartnerWindow>(5, "mPartnerPage");

        const string Menu = "mTrRightDown/menu/MasterMenuUI(Clone)";
        Assert.Equal("ok", Do("click TownWindow/" + Menu + ".OnClickMenu " + Menu + "/bag"));
        Assert.True(Until(() => Open<BagWindow>() != null), "bag window");
        Tabs<BagWindow>(7, "mMainPage");

        Assert.Equal("ok", Do("click TownWindow.OnClickGift"));
        Assert.True(Until(() => Open<SimpleSelectWindow>() != null), "gift menu");
        Assert.NotNull(Row<SimpleSelectItemUI>(Open<SimpleSelectWindow>(), d => (OperateActivity)(int)((SimpleSelectInfo)d).param == OperateActivity.sign));
        Leave<SimpleSelectWindow>();
    }
}
