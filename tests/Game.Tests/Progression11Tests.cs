using Xunit;
using static Game;

public class Progression11Tests
{
    // LevelData: the town, the village (through the town's ferryman, NpcData 161, and back through the village's, 164).
    // NpcData 165: the village's hero ghost (award, npcAwardID hero_ghost, model 34 with icon Wizard4). HeroghostData
    // mob_ghost: every day from 0h, a ghost each 20 s.
    const int Town = 1, Village = 11, Ferryman = 161, BackFerryman = 164, Ghost = 165;

    [Fact]
    public void InTheVillageTheHeroGhostIsBornWithItsSummonBarWhichClosesItselfWhenFull()
    {
        Game.ToTown();
        try
        {
            WalkToNpc(Ferryman);
            Assert.True(Game.Until(() => OnMap(Village), 20000), "in the village");
            TriggerHeroghostWindow w = null;
            Assert.True(Game.Until(() => (w = Game.Open<TriggerHeroghostWindow>()) != null, 20000), "the summon bar");
            Assert.NotNull(NpcManager.Instance.FindNpcInfo(Ghost));
            Assert.Equal("Wizard4", Get<UISprite>(w, "mSprIcon").spriteName);
            UISlider bar = Get<UISlider>(w, "mSlider");
            Game.Frames(1);
            float first = bar.value, last = first;
            // The bar runs to the slot's end (at most 20 s) and the window then closes itself.
            Assert.True(Game.Until(() =>
            {
                if (Game.Open<TriggerHeroghostWindow>() == null) return true;
                last = bar.value;
                return false;
            }, 2000), "closes itself");
            Assert.True(last > first && last > 0.9f, "the bar filled up: " + first + " → " + last);
        }
        finally
        {
            Game.Frames(10);
            if (Game.Open<TriggerHeroghostWindow>() != null) Game.Do("click TriggerHeroghostWindow.OnClickClose");
            if (OnMap(Village))
                WalkToNpc(BackFerryman);
            Assert.True(Game.Until(() => OnMap(Town), 20000), "back in the town");
        }
    }
}
