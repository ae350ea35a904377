using System;
using System.Linq;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class Progression11Tests
{
    // LevelData: the town, the village (through the town's ferryman, NpcData 161, and back through the village's, 164).
    // NpcData 165: the village's hero ghost (award, npcAwardID hero_ghost: NpcAwardData 4; chapter level 10001; model 34 with
    // icon Wizard4). HeroghostData mob_ghost: every day from 0h, a ghost each 20 s.
    const int Town = 1, Village = 11, Ferryman = 161, BackFerryman = 164, Ghost = 165;

    [Fact]
    public void InTheVillageTheHeroGhostIsBornWithItsSummonBarWhichClosesItselfWhenFullAndPressedIsFoughtTenTimesADay()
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
            // Pressed, the master walks to the ghost (NpcAwardData 4 allows 10 fights a day) and challenges it: its chapter
            // level's fight, each counted by the server. The press after the tenth shows the row's notice and starts none.
            NpcAwardInfo award = NpcManager.Instance.FindNpcAwardInfo(4);
            for (int fight = 1; fight <= 10; fight++)
            {
                for (int i = 0; i < 40 && !Game.AskedForCommand(); i++)
                    TowardsGhost();
                Assert.True(Game.AskedForCommand(), "fighting the ghost, fight " + fight);
                Game.AutoToTown();
                Assert.True(OnMap(Village));
                Assert.Equal(fight, award.awardCount);
                if (fight == 1)
                {
                    // The activity tab's Hero Ghost row (ActivityData mob_ghost, 10 a day) counts the fight.
                    Assert.Equal("ok", Game.Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
                    Assert.True(Game.Until(() => Game.Open<ActivityWindow>() != null), "activity window");
                    Assert.Equal("ok", Game.Do("click ActivityWindow.OnClickChangePage mTrBtn/activity"));
                    Assert.Equal("9/10", Game.Open<ActivityWindow>().GetComponentsInChildren<ActivityActPageUI>()
                        .Single(r => r.Data != null && ((ActivityInfo)r.Data).GetActivityType == LivenessActivityType.mob_ghost).mLabCount.text);
                    Game.Leave<ActivityWindow>();
                }
            }
            Func<bool> capped = () => Game.Do("show NoticeWindow").Contains("This is done for today.");
            for (int i = 0; i < 40 && !capped(); i++)
                TowardsGhost(capped);
            Assert.True(capped(), "the notice of NpcAwardData 4");
            Assert.False(Game.AskedForCommand(), "no eleventh fight");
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

    /// <summary>A press on the ghost once it stands on the screen, else on the bottom edge of the screen where the ground
    /// shown is nearest to it: the follow camera looks down along -x, so the master walks a short step at a time towards
    /// its +x side. A press on the ghost waits (6 s at most) for its fight, or for what reached tells.</summary>
    static void TowardsGhost(Func<bool> reached = null)
    {
        NpcBehaviour ghost = null;
        Assert.True(Game.Until(() => (ghost = TownStage.Instance.FindNpcBehaviourByNpcID(Ghost)) != null, 35 * 30), "the ghost");
        Vector3 at = Camera.main.WorldToScreenPoint(ghost.trans.position + Vector3.up * 0.5f);
        if (at.z > 0 && at.x >= 0 && at.y >= 0 && at.x < Screen.width && at.y < Screen.height)
        {
            Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 2"));
            Game.Until(reached ?? Game.AskedForCommand, 35 * 6);
            return;
        }
        float nearest = float.MaxValue, enter;
        Vector3 step = Vector3.zero;
        for (int x = 0; x <= Screen.width; x += Screen.width / 8)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, 1, 0));
            if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter) && Vector3.Distance(ray.GetPoint(enter), ghost.trans.position) < nearest)
            {
                nearest = Vector3.Distance(ray.GetPoint(enter), ghost.trans.position);
                step = ray.GetPoint(enter);
                at = new Vector3(x, 1, 0);
            }
        }
        Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 2"));
        Game.Until(() => Vector3.Distance(MasterBehaviour.Instance.position, step) < 0.5f, 35 * 3);
        Game.Frames(10);   // the camera catches up
    }
}
