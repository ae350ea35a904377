using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class Progression4Tests
{
    const int Token = 20401;   // ItemData taskNeed 7: what task 3004 asks for; the guild task 5001 gives one

    static int Bag(int configid)
    {
        return BagManager.Instance.GetItemCountByConfigID(configid, Place.BAG);
    }

    static void GiveUp(TaskInfo task)
    {
        NetworkManager.Instance.SendMsgToServer(new GiveupTaskReq { taskid = task.id });
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "task given up");
    }

    [Fact]
    public void TheGuildTaskIsFinishedAtOnceByPayingOrElseAccepted()
    {
        Game.ToTown();
        int gold = MyTeamInfo.Instance.gold, tokens = Bag(Token);
        // The NPC's task-type entry for the guild task (type 5): a career past tier 0 is offered the instant finish.
        GameUtils.SendAcceptTask(5);
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "instant finish offered");
        Assert.Contains("Finish the guild task at once", Game.Do("show ComfirmWindow"));
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null && Game.Do("show ComfirmWindow").Contains("Go on?")), "reward shown");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => Bag(Token) == tokens + 1), "finished: award item");
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100), "award gold");
        Assert.Null(TaskOfType(5));

        // Declining the offer accepts the task the usual way.
        GameUtils.SendAcceptTask(5);
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "offered again");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickCancel"));
        Assert.True(Game.Until(() => TaskOfType(5) != null), "accepted");
        Assert.Equal(5001, TaskOfType(5).taskID);
        GiveUp(TaskOfType(5));
    }

    [Fact]
    public void AFiveRingPartnerIsMatchedAndOnAgreeingTheTwoTeamUpForTheTask()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(7401, "Ringer"))
        {
            // Without a team the five-ring task looks for a partner; closing the window keeps looking.
            GameUtils.SendAcceptTask(MultiTaskType.rt_love_task);
            Assert.NotNull(Game.Open<KindWindow>());
            Assert.Equal("ok", Game.Do("click KindWindow.OnClickClose"));
            Game.Frames(20);

            // The next one to look is matched with the Hero, who is asked to agree.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            string[] invite = other.Expect("sFiveRingTaskInvite");
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), invite[1]);
            Assert.Equal("Hero", invite[2]);
            Assert.True(Game.Until(() => Game.Open<KindWindow>() != null), "asked to agree");
            Assert.Equal("ok", Game.Do("click KindWindow.OnClickAgress"));

            // The asker leads the new team, and both have the task.
            MultiTeamInfo team = null;
            Assert.True(Game.Until(() => (team = MultiTeamManager.Instance.GetMyMultiTeamInfo()) != null && team.teamlist.Count == 2), "team");
            Assert.Equal(other.id, team.GetTeamByPos(1).id);
            Assert.Equal(MultiTaskType.rt_love_task, team.TaskType);
            Assert.Equal("10001", other.Expect("sTask")[2]);
            Assert.True(Game.Until(() => TaskOfType(MultiTaskType.rt_love_task) != null), "task");
            Assert.Null(Game.Open<KindWindow>());

            GiveUp(TaskOfType(MultiTaskType.rt_love_task));
            other.net.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    static KindWindow.KindMatchType Page()
    {
        return (KindWindow.KindMatchType)typeof(KindWindow).GetField("mKindMatchType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(Game.Open<KindWindow>());
    }

    [Fact]
    public void AFiveRingMatchEndsWhenCancelledOrRefused()
    {
        Game.ToTown();
        long me = MyTeamInfo.Instance.id;
        using (OtherPlayer other = new OtherPlayer(7402, "RingSeeker"))
        {
            // The other looks first; the Hero's search finds it and waits on the match page for its answer.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            Game.Frames(20);
            GameUtils.SendAcceptTask(MultiTaskType.rt_love_task);
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskAccept")[1]);
            Assert.True(Game.Until(() => Game.Open<KindWindow>() != null && Page() == KindWindow.KindMatchType.match), "match page");

            // The Hero cancels: the other's offer ends, and agreeing to it after that makes no team.
            Assert.Equal("ok", Game.Do("click KindWindow.OnClickChancelMatch"));
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskCancel")[1]);
            other.net.SendMsgToServer(new TaskAcceptMatchReq { id = me, type = 1 });

            // Matched again, the other refuses: the Hero's window goes back to searching.
            other.net.SendMsgToServer(new AcceptTaskReq { tasktype = MultiTaskType.rt_love_task });
            Game.Frames(20);
            GameUtils.SendAcceptTask(MultiTaskType.rt_love_task);
            Assert.Equal(me.ToString(), other.Expect("sFiveRingTaskAccept")[1]);
            Assert.True(Game.Until(() => Game.Open<KindWindow>() != null && Page() == KindWindow.KindMatchType.match), "matched again");
            other.net.SendMsgToServer(new TaskAcceptMatchReq { id = me, type = 0 });
            Assert.True(Game.Until(() => Page() == KindWindow.KindMatchType.matching), "searching again");
            Assert.Equal("ok", Game.Do("click KindWindow.OnClickChancelMatchIng"));
            Assert.Null(Game.Open<KindWindow>());
            Game.Frames(35 * 6);   // the search that the refusal scheduled stays stopped
            Assert.Equal(0, MyTeamInfo.Instance.teamid);
        }
        Assert.Null(TaskOfType(MultiTaskType.rt_love_task));
    }

    [Fact]
    public void ATaskAskingForAnyItemOfAKindTakesTheOneChosen()
    {
        Game.ToTown();
        MsgManager.Instance.SendTaskCompleteReq(5);   // the guild task's award: a token
        Assert.True(Game.Until(() => Bag(Token) > 0), "token");
        int tokens = Bag(Token), gold = MyTeamInfo.Instance.gold;
        MsgManager.Instance.SendAcceptTaskReq(3, 3004);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "task 3004");
        TaskInfo task = TaskOfType(3);
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);

        // An item of another kind, or one the bag does not hold, is refused.
        ItemInfo other = BagManager.Instance.GetItemListByItemType(ItemType.item, a => a.place == Place.BAG && ((ItemInfo)a).taskNeed != 7)[0] as ItemInfo;
        MsgManager.Instance.SendSubmitTaskReq(npc, ItemType.item, 0, other.id);
        MsgManager.Instance.SendSubmitTaskReq(npc, ItemType.item, 0, 999999);
        Game.Frames(100);
        Assert.NotNull(TaskManager.Instance.FindTask(task.id));

        // Turning it in at the NPC lets the player choose the item; the token chosen first is taken.
        GameUtils.OnTriggleTaskInfo(npc, task);
        Assert.NotNull(Game.Open<SumbitItemWindow>());
        Assert.Equal("ok", Game.Do("click SumbitItemWindow.OnClickSumbit"));
        Assert.Null(Game.Open<SumbitItemWindow>());
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "turned in");
        Assert.True(Game.Until(() => Bag(Token) == tokens - 1 && MyTeamInfo.Instance.gold == gold + 100), "token taken, award");
    }

    [Fact]
    public void ATaskAskingForAPartnerTakesTheOneChosen()
    {
        Game.ToTown();
        // PartnerData 1004 (rare 2: PartnerRareData 2 may be turned in) comes with its pool's assist skill.
        int pets = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1004).Count;
        NetworkManager.Instance.SendMsgToServer(new PetExchangeReq { configid = 1004, count = 1 });
        Assert.True(Game.Until(() => MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1004).Count == pets + 1), "partner");
        PartnerInfo pet = MyTeamInfo.Instance.GetPartnerList(p => p.configID == 1004)[pets];
        Assert.True(pet.CanSubmitTask());
        int gold = MyTeamInfo.Instance.gold;
        MsgManager.Instance.SendAcceptTaskReq(3, 3005);
        Assert.True(Game.Until(() => TaskOfType(3) != null), "task 3005");
        TaskInfo task = TaskOfType(3);
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);

        // The master is not taken.
        MsgManager.Instance.SendSubmitTaskReq(npc, ItemType.partner, 0, MyTeamInfo.Instance.masterPartner.id);
        Game.Frames(100);
        Assert.NotNull(TaskManager.Instance.FindTask(task.id));

        // Turning it in lets the player choose among the partners that may go; the one chosen leaves.
        GameUtils.OnTriggleTaskInfo(npc, task);
        Assert.NotNull(Game.Open<SumbitPartnerWindow>());
        Assert.Equal("ok", Game.Do("click SumbitPartnerWindow.OnClickSumbit"));
        Assert.Null(Game.Open<SumbitPartnerWindow>());
        Assert.True(Game.Until(() => TaskManager.Instance.FindTask(task.id) == null), "turned in");
        Assert.Null(MyTeamInfo.Instance.GetPartnerInfo(pet.id));
        Assert.True(Game.Until(() => MyTeamInfo.Instance.gold == gold + 100), "award");
    }

    [Fact]
    public void TheTeamLeadersStoryTalkReachesTheMembers()
    {
        Game.ToTown();
        using (OtherPlayer mate = new OtherPlayer(7403, "Listener"))
        {
            MultiTeamInfo team = TeamWith(mate);
            Assert.Equal(MyTeamInfo.Instance.id, team.GetTeamByPos(1).id);

            // A story the leader plays for the team (as an NPC's challenge story does for the head) sends each step it shows.
            StoryTalkInfo story = StoryTalkInfo.NewTaskTalkInfo(null, 51, true, null);
            story.needSync = true;
            UIManager.Instance.OpenWindowByParam<NpcTalkWindow>(story, true);
            string[] talk = mate.Expect("sTeamTalk");
            Assert.Equal("51", talk[1]);
            Assert.Equal("0", talk[2]);
            Assert.Equal("ok", Game.Do("click NpcTalkWindow.OnClickClose"));
            Assert.Null(Game.Open<NpcTalkWindow>());

            NetworkManager.Instance.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
            Assert.True(Game.Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        }
    }

    [Fact]
    public void AnNpcWithoutFunctionsSaysItsLinesInTurn()
    {
        Game.ToTown();
        Assert.True(Game.Until(() => NpcManager.Instance.FindNpcInfoByConfigID(141) != null), "town npc");
        NpcBehaviour npc = TownStage.Instance.FindNpcBehaviour(NpcManager.Instance.FindNpcInfoByConfigID(141));
        // What reaching the NPC does (NpcData 141: no functions, the lines 14101 and 14102).
        MasterBehaviour.Instance.OnTriggerNpcFun(npc);
        Assert.NotNull(Game.Open<NpcTalkWindow>());
        Assert.Contains("Fine weather for a walk.", Game.Do("show NpcTalkWindow"));
        Assert.Equal("ok", Game.Do("click NpcTalkWindow.OnClickClose"));
        Assert.Null(Game.Open<NpcTalkWindow>());
        MasterBehaviour.Instance.OnTriggerNpcFun(npc);
        Assert.Contains("The ferry runs all day.", Game.Do("show NpcTalkWindow"));
        Assert.Equal("ok", Game.Do("click NpcTalkWindow.OnClickClose"));
        Assert.Null(Game.Open<NpcTalkWindow>());
    }
}
