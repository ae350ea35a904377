using DraviLix;
using UnityEngine;
using Xunit;

public class Combat4Tests
{
    const int Chapter = 10001;          // two goblins (CombatData 10001)
    const long Goblin0 = -100100;

    [Fact]
    public void HoldingAFingerOnAFighterForASecondShowsItsBuffs()
    {
        Game.ToTown();
        GameUtils.OnChallengeChapterLevel(Chapter, 0, (int)NpcFunType.challenge);
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "first command asked for");
        WinCtrl goblin = CombatStage.Instance.FindWinCtrl(Goblin0);
        // With no scene art every slot and the camera sit at the origin: the goblin stands aside, the camera steps back.
        goblin.trans.position = new Vector3(4f, 0f, 0f);
        Camera.main.transform.position = new Vector3(0f, 1f, -10f);
        Vector3 at = Camera.main.WorldToScreenPoint(goblin.trans.position + Vector3.up * 0.5f);
        Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 20"));   // a tap: let go before the second
        Game.Frames(60);
        Assert.Null(Game.Open<DetailBuffWindow>());
        Assert.Equal("ok", Game.Do("press " + (int)at.x + " " + (int)at.y + " 40"));   // 40 frames, over the second a long press takes
        Assert.True(Game.Until(() => Game.Open<DetailBuffWindow>() != null, 60), "the buff details");
        // The stand-in server's battles put no buffs on a fighter.
        Assert.Empty(goblin.GetCurBuffList());
        Assert.Equal("name: Goblin\ninfo: No buffs", Game.Do("show DetailBuffWindow"));
        Assert.Equal("ok", Game.Do("click DetailBuffWindow.OnClickClose"));

        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
        Assert.True(Game.Until(() => MainGame.Instance.curstage is TownStage && Game.Open<TownWindow>() != null, 40000), "back in town");
    }
}
