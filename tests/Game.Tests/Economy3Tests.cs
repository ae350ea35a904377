using System.Collections.Generic;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>Items and economy, the third part: the hang-up place taken to the bag.</summary>
public class Economy3Tests
{
    const int GoblinTooth = 20202;

    static int Count(int configId, Place place) { return BagManager.Instance.GetItemCountByConfigID(configId, place); }

    [Fact]
    public void WhatHangUpWinsWaitsInItsPlaceUntilCollected()
    {
        // ChapterLevelData 10003: 10 hang points a round, its AwardData 900302 a Goblin Tooth.
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Assert.True(team.hangPoint >= 10, "hang points for a round");
        UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object> { ChapterLevelInfo.NewChapterLevelInfo(10003), MobInfo.NewMobInfo(1001) });
        Assert.True(Game.Until(() => Game.Open<HangUpWindow>() != null), "hang-up window");
        int won = Count(GoblinTooth, Place.GUAJI_BAG), bag = Count(GoblinTooth, Place.BAG);

        Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Game.Until(() => Count(GoblinTooth, Place.GUAJI_BAG) > won), "a tooth won");
        Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickStopHangUp"));
        Assert.True(Game.Until(() => !team.isHangUp), "stopped");
        won = Count(GoblinTooth, Place.GUAJI_BAG);

        Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickGetItem"));
        Assert.True(Game.Until(() => Count(GoblinTooth, Place.BAG) == bag + won), "collected");
        Assert.Empty(BagManager.Instance.GetItemListByItemType(ItemType.item, Place.GUAJI_BAG));

        // Nothing left to collect: the window says so and sends nothing.
        Assert.Equal("ok", Game.Do("click HangUpWindow.OnClickGetItem"));
        Game.Frames(30);
        Assert.Equal(bag + won, Count(GoblinTooth, Place.BAG));
        Leave<HangUpWindow>();
    }
}
