using DraviLix;
using Xunit;
using static Game;

/// <summary>The guides: the Mentor (NpcData 2700) gives the new-player task (TaskData 2700, type 19); holding it
/// starts the new-player guide (GuideData 101: a notice, 102: the activity button). Turning it in opens the handbook
/// (its openGuideFunID 25), and the handbook's guide (201), waiting since the login, then points at its new button.</summary>
public class GuideTests
{
    const int Mentor = 2700, NewPlayerTask = (int)TaskType.guide;

    /// <summary>The guide step on screen, or 0.</summary>
    static int Shown()
    {
        return Open<GuideWindow>() != null && GuideManager.Instance.nowGuide != null ? GuideManager.Instance.nowGuide.condigID : 0;
    }

    static bool Says(string text) { return Do("show GuideWindow").Contains(text); }

    /// <summary>Back at the Mentor the task is turned in; its story (StoryData 2700) is closed once the handbook is open.</summary>
    static void TurnIn()
    {
        WalkToNpc(Mentor);
        Assert.True(Until(() => Open<NpcTalkWindow>() != null && TaskOfType(NewPlayerTask) == null
            && FuncManager.Instance.HasOpen(GuideFunType.handbook)), "turned in");
        Assert.Equal("ok", Do("click NpcTalkWindow.OnClickClose"));
    }

    [Fact]
    public void TheNewPlayersTaskStartsItsGuideAndTheFunctionItOpensIsPointedAt()
    {
        ToTown();
        ChooseNpcFun(Npc(Mentor), NpcFunType.taskType);
        Assert.True(Until(() => Shown() == 101 && Says("Your first task is in your list.")), "the first step");
        Assert.Equal("ok", Do("click GuideWindow.OnClickClose"));   // a notice ends with a tap anywhere
        Assert.True(Until(() => Shown() == 102 && Says("The day's activities are listed here.")), "the second step");
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickActivity"));
        // The handbook's step, ready too, waits: its button is not shown.
        Assert.True(Until(() => MyTeamInfo.Instance.guide == "102" && Open<ActivityWindow>() != null), "done, and kept by the server");
        Assert.Equal(0, Shown());
        Leave<ActivityWindow>();
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickChange"));   // the function menu folded
        Assert.False(FuncManager.Instance.LeftFuncUIOpen);

        // A fight on the way (the town's windows are built anew after it), then the task is turned in.
        ChooseNpcFun(Npc(2500), NpcFunType.challenge);   // the Drillmaster's
        Assert.True(Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null && Open<CombatWindow>() != null, 20000), "battle");
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
        BackInTown();
        Assert.False(FuncManager.Instance.LeftFuncUIOpen, "the menu stays folded");
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone).OnClickChange"));
        Assert.True(FuncManager.Instance.LeftFuncUIOpen);
        TurnIn();
        Assert.True(Until(() => Shown() == 201 && Says("The handbook keeps every partner you meet.")), "the handbook's step");
        Assert.Equal("ok", Do("click TownWindow/left/fun/MasterFunUI(Clone)/mTrFun/tujian.OnClickHandBook"));
        Assert.True(Until(() => MyTeamInfo.Instance.guide == "102,201" && Shown() == 0 && Open<HandBookWindow>() != null), "done");
        Leave<HandBookWindow>();

        // After a new login the finished guides stay finished: the task taken again brings no step.
        LogInAgain();
        Assert.True(Until(() => Open<SignWindow>() != null || MyTeamInfo.Instance.hasSigned), "the day's sign-in");
        if (Open<SignWindow>() != null) Assert.Equal("ok", Do("click SignWindow.OnClickClose"));
        Assert.Equal("102,201", MyTeamInfo.Instance.guide);
        ChooseNpcFun(Npc(Mentor), NpcFunType.taskType);
        Assert.True(Until(() => TaskOfType(NewPlayerTask) != null), "taken again");
        Frames(10);
        Assert.Equal(0, Shown());
        TurnIn();
        Frames(10);
        Assert.Equal(0, Shown());
    }
}
