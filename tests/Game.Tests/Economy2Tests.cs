using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;

/// <summary>Items and economy, the second part: washing equipment.</summary>
public class Economy2Tests
{
    const int KnightPlate = 30003;

    static int Purse() { return MyTeamInfo.Instance.gold + MyTeamInfo.Instance.mallMoney; }

    static List<int> Wash(EquipInfo equip, EquipInfo.SpecialAttriType type)
    {
        return equip.GetSpecialInfoList(type).Select(s => s.skillID).ToList();
    }

    [Fact]
    public void WashingDrawsNewAttributesThatReplaceTheOldOnlyWhenKept()
    {
        // EquipWashCostData 1 and 2: a wash of a piece with one slot (quality 0: EquipQualityData(1).maxBonusAttributeNum)
        // costs 30, then 60 gold; there is no third row, so the day's washes end there. The draw is one of the
        // EquipSpecialData rows up to quality 1 (skills 1 and 2).
        Game.ToTown();
        EquipInfo plate = BagManager.Instance.GetAllEquip().First(e => e.configID == KnightPlate);
        Assert.Equal(0, MyTeamInfo.Instance.todayWashCount);
        UIManager.Instance.OpenWindowByParam<EquipWashWindow>(plate, false);
        Assert.True(Game.Until(() => Game.Open<EquipWashWindow>() != null), "wash window");
        EquipWashWindow window = Game.Open<EquipWashWindow>();
        GameObject button = window.gameObject;
        Assert.False(plate.hasReplaceSpecialInfo);

        int purse = Purse();
        window.OnClickRecast(button);
        Assert.True(Game.Until(() => plate.hasReplaceSpecialInfo && MyTeamInfo.Instance.todayWashCount == 1), "washed");
        List<int> drawn = Wash(plate, EquipInfo.SpecialAttriType.temp);
        Assert.Single(drawn);
        Assert.Contains(drawn[0], new[] { 1, 2 });
        Assert.Empty(Wash(plate, EquipInfo.SpecialAttriType.now));
        Assert.Equal(purse - 30, Purse());
        // The window shows the drawn skill's name in its first "new" slot.
        List<SpecialAttrbuteUI> shown = (List<SpecialAttrbuteUI>)typeof(EquipWashWindow)
            .GetField("mLabTempWashAttribute", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        Assert.Equal(drawn[0] == 1 ? "Keen Edge" : "Iron Skin", shown[0].mLabDes.text);

        // Kept: the drawn attribute becomes the plate's and nothing is left to keep.
        window.OnClickReplace(button);
        Assert.True(Game.Until(() => !plate.hasReplaceSpecialInfo), "kept");
        Assert.Equal(drawn, Wash(plate, EquipInfo.SpecialAttriType.now));

        // The second wash of the day costs 60 and leaves the kept attribute as it is until kept again.
        window.OnClickRecast(button);
        Assert.True(Game.Until(() => plate.hasReplaceSpecialInfo && MyTeamInfo.Instance.todayWashCount == 2), "washed again");
        Assert.Equal(purse - 90, Purse());
        Assert.Equal(drawn, Wash(plate, EquipInfo.SpecialAttriType.now));

        // No third wash today: nothing is sent, nothing paid.
        window.OnClickRecast(button);
        Game.Frames(30);
        Assert.Equal(2, MyTeamInfo.Instance.todayWashCount);
        Assert.Equal(purse - 90, Purse());
        UIManager.Instance.CloseWindow<EquipWashWindow>();
        Assert.True(Game.Until(() => Game.Open<EquipWashWindow>() == null), "closed");
    }
}
