/*
 * Runs the steward NPC's travel functions end to end through the UI driver: the world map and a
 * village walk, the guild hall, the PK server's live dekaron arena, the sealed grounds and the
 * tower. Each test starts in the town, picks one steward function, waits for the map, stage and
 * team state the client should reach, and then walks or clicks back. Each test body sits in
 * try/finally with BackToTown, so a failed assertion still returns the master to the town for the
 * next test. The internal static helpers are shared with other test classes, and a simulated
 * OtherPlayer joins where a second participant is needed.
 */
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The steward's roads (NpcData 162): the world map, the guild hall, the PK server's live dekaron,
/// the sealed grounds and the tower.</summary>
public class Progression6Tests
{
    // LevelData; the village is city 101 of world map 1; the arena is the PK server's live dekaron map.
    const int Town = 1, Village = 11, GuildHall = 31, Arena = 51, Sealed = 71;
    // NpcData: the village's villager and ferryman (back to the town); the sealed grounds' warden (their boss), chest
    // and gate.
    const int Steward = 162, Villager = 163, BackFerryman = 164, Warden = 171, Chest = 172, Gate = 173;

    [Fact]
    public void TheStewardsWorldMapWalksThroughTheFerrymanToAVillagerAndBack()
    {
        ToTown();
        try
        {
            // The town's own world map button waits for level 10.
            Assert.True(MyTeamInfo.Instance.masterPartner.level < 10);
            Assert.Equal("ok", Do("click TownWindow.OnClickWorldMap"));
            // The frames give the click time to open a window if it were going to, so the null
            // check is not passing only because the UI has not updated yet.
            Frames(5);
            Assert.Null(Open<WorldMapWindow>());

            // The steward's map function opens the same world map without the level gate.
            ChooseNpcFun(Npc(Steward), NpcFunType.map);
            Assert.True(Until(() => Open<WorldMapWindow>() != null), "world map");
            // The city button is found by its child name under mTrCity; 101 is the village's city
            // id.
            Assert.Equal("ok", Do("click WorldMapWindow.OnClickCity mTrCity/101"));
            Assert.True(Until(() => Open<CityMapWindow>() != null && Open<WorldMapWindow>() == null), "the village's map");
            // SearchNpc path-finds across the map change. Arrival is read as standing on the
            // village map with nowFinderInfo cleared, which is why the wait is longer than the
            // others.
            SearchNpc(Villager);
            Assert.True(Until(() => OnMap(Village) && LevelManager.Instance.nowFinderInfo == null, 30000), "at the villager");
            // The distance check (under 5 units) shows the finder stopped next to the villager and
            // was not cancelled somewhere else on the way.
            Assert.True(Vector3.Distance(MyTeamInfo.Instance.position, Npc(Villager).position) < 5f);
            // The ferryman stands on the village map, and reaching him is what sends the master
            // back to the town.
            WalkToNpc(BackFerryman);
            Assert.True(Until(() => OnMap(Town), 30000), "back in the town");
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void TheStewardTakesAGuildMemberToTheGuildHallAndItsButtonBack()
    {
        ToTown();
        // MyGuild gives the player a guild before the guildEnter function is chosen, because the
        // trip is for a guild member.
        MyGuild();
        ChooseNpcFun(Npc(Steward), NpcFunType.guildEnter);
        try
        {
            Assert.True(Until(() => OnMap(GuildHall), 20000), "in the guild hall");
            // The town window's go-back button is the guild hall's exit. BackToTown uses the same
            // button for every map other than the arena and the village.
            Assert.Equal("ok", Do("click TownWindow.OnClickGoBack"));
            Assert.True(Until(() => OnMap(Town), 20000), "back in town");
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void TheStewardSendsToThePkServerAndLeavingItComesBackHome()
    {
        ToTown();
        ChooseNpcFun(Npc(Steward), NpcFunType.serverpvp);
        try
        {
            Assert.True(Until(() => OnMap(Arena), 20000), "on the PK server's arena");
            // Besides the map id, the level's service map type must be the live dekaron, because
            // LeaveArena's rank window belongs to that mode.
            Assert.Equal(ServiceMapType.livedekaron, MainGame.Instance.GetCurLevelInfo().serviceMap);
            // The hero window's mount page refuses the ride button here (notice 20106).
            Assert.Equal("ok", Do("click TownWindow.OnClickIcon"));
            Assert.True(Until(() => Open<MasterWindow>() != null), "hero window");
            // The third common page button switches the hero window to its mount page, where the
            // ride button is clicked.
            Assert.Equal("ok", Do("click MasterWindow.OnClickChangePage mListCommonPageBtn3"));
            Assert.Equal("ok", Do("click MasterWindow/page/MwMountsPage(Clone).OnClickMountRide"));
            // The notice is matched by its literal text, so the assertion depends on that exact
            // message.
            Assert.True(Until(() => Open<NoticeWindow>() != null && Do("show NoticeWindow").Contains("Mounts can't be handled while on the cross-server.")), "refused");
            // The hero window is closed first, because LeaveArena starts from an icon on the town
            // window.
            Leave<MasterWindow>();
            LeaveArena();
        }
        finally
        {
            BackToTown();
        }
    }

    /// <summary>The team window's disband button (the leader's).</summary>
    internal static void Disband()
    {
        // Only the team leader has the disband button. The wait ends when the client's teamid
        // falls to 0, which happens after the server has acted.
        Assert.Equal("ok", Do("click TownWindow.OnClickTeam"));
        Assert.True(Until(() => Open<MultiTeamWindow>() != null), "team window");
        Assert.Equal("ok", Do("click MultiTeamWindow.OnClickDisband"));
        Assert.True(Until(() => MyTeamInfo.Instance.teamid == 0), "disbanded");
        Leave<MultiTeamWindow>();
    }

    /// <summary>What a failed test leaves behind: the master back in the town, as the user goes.</summary>
    internal static void BackToTown()
    {
        // This waits briefly for a pending confirm dialog to close by itself, then cancels any
        // that is still open so it cannot block the clicks below.
        Until(() => Open<ComfirmWindow>() == null, 100);
        if (Open<ComfirmWindow>() != null) Do("click ComfirmWindow.OnClickCancel");
        // A short wait covers the common case where the master is already in the town and returns
        // early.
        if (Until(() => OnMap(Town), 100)) return;
        // A test may fail during combat or loading, and the buttons used below exist only on the
        // town window, so this waits for a town stage with that window first.
        Until(() => MainGame.Instance.curstage is TownStage && Open<TownWindow>() != null, 20000);
        // The arena has no go-back button; it is left through the rank window.
        if (OnMap(Arena)) { LeaveArena(); return; }
        // The village is left by walking to the ferryman. Every other map, such as the guild hall,
        // the sealed grounds or a tower floor, is left through the go-back button.
        if (OnMap(Village)) WalkToNpc(BackFerryman);
        else Do("click TownWindow.OnClickGoBack");
        // None of the waits here is asserted, so a cleanup that cannot reach the town does not add
        // a failure of its own.
        Until(() => OnMap(Town), 20000);
    }

    /// <summary>The rank window (the head icon's button), its leave button, confirmed while the live dekaron runs.</summary>
    internal static void LeaveArena()
    {
        // The head icon is a cloned prefab under the town window's middle-top icon node, and its
        // own OnClickIcon opens the rank window.
        Assert.Equal("ok", Do("click TownWindow/mTrMiddletop/icon/LiveDekaronHeadUI(Clone).OnClickIcon"));
        Assert.True(Until(() => Open<LiveDekaronRankWindow>() != null), "rank window");
        Assert.Equal("ok", Do("click LiveDekaronRankWindow.OnClickLeave"));
        // Leaving asks for confirmation while the live dekaron runs, and Confirm accepts it.
        Confirm();
        Assert.True(Until(() => OnMap(Town), 20000), "back home");
        // The rank window must close together with the map change.
        Assert.Null(Open<LiveDekaronRankWindow>());
    }

    /// <summary>
    /// Sends the simulated player straight to the live dekaron through its own connection. Its
    /// sEnterMap reply must name the arena map in field 1, e.g. "51".
    /// </summary>
    internal static void ToArena(OtherPlayer other)
    {
        other.ToPkServer(ServiceMapType.livedekaron);
        Assert.Equal(Arena.ToString(), other.Expect("sEnterMap")[1]);
    }

    [Fact]
    public void OnTheArenaANearbyPlayerIsChallengedAndTheFightCountsForBoth()
    {
        ToTown();
        ChooseNpcFun(Npc(Steward), NpcFunType.serverpvp);
        try
        {
            Assert.True(Until(() => OnMap(Arena), 20000), "on the arena");
            LiveDekaronManager dekaron = LiveDekaronManager.Instance;
            // The live dekaron must be in its start state; the challenge below relies on it
            // running.
            Assert.Equal(CrossCombatState.start, dekaron.crossCombatState);
            using (OtherPlayer other = new OtherPlayer(6603, "Rival6"))
            {
                ToArena(other);
                // The num attribute counts the players on the arena: the master plus the rival
                // makes 2.
                Assert.True(Until(() => dekaron.GetCrossCombatAttribute(CrossCombatAttribute.num) == 2), "two on the arena");
                NetPlayerBehaviour rival = null;
                // FindObjectOfType returns the first networked player behaviour. With only the
                // rival present, that is the rival; the assignment inside the lambda keeps it for
                // the tap.
                Assert.True(Until(() => (rival = Object.FindObjectOfType<NetPlayerBehaviour>()) != null), "the rival stands by");
                // A tap on the rival, standing on the same birth point: the challenge.
                Vector3 at = Camera.main.WorldToScreenPoint(rival.trans.position + Vector3.up * 0.5f);
                // The tap point is the rival's position raised half a unit, projected to screen
                // pixels and truncated to whole numbers for the press command.
                Assert.Equal("ok", Do("press " + (int)at.x + " " + (int)at.y + " 2"));
                // FightItOut waits for the combat stage, then turns on auto-combat so the fight
                // ends without input.
                FightItOut();
                Assert.True(Until(() => OnMap(Arena), 40000), "back on the arena");
                // After one fight, exactly one of kill or death is counted, whichever side won, so
                // their sum must be 1.
                Assert.True(Until(() => dekaron.GetCrossCombatAttribute(CrossCombatAttribute.killcount)
                    + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.relive_count) == 1), "a kill or a death");
                Assert.Equal(1, dekaron.GetCrossCombatAttribute(CrossCombatAttribute.challenge_count));
                // The board has both; the rival's share of the fight is the other half.
                other.net.SendMsgToServer(new CrossQueryRankReq());
                // Field 1 of the rival's rank reply holds one row per player, separated by ';',
                // and each row begins "name,count,".
                string[] board = other.Expect("sCrossQueryRank")[1].Split(';');
                Assert.Equal(2, board.Length);
                // Each row's count is that player's kills. If the master won, its row reads 1 and
                // the rival's row reads the master's deaths, 0; if it lost, the rows read 0 and 1.
                Assert.Contains(board, r => r.StartsWith("Hero," + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.killcount) + ","));
                Assert.Contains(board, r => r.StartsWith("Rival6," + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.relive_count) + ","));
            }
        }
        finally
        {
            BackToTown();
        }
    }

    /// <summary>The master walks to the NPC through this map's city map; its arrival triggers it.</summary>
    static void WalkTo(int npcid)
    {
        // Arrival at the NPC runs its function. The finder clearing nowFinderInfo marks the end of
        // the walk, and the assertion message carries the NPC id.
        WalkToNpc(npcid);
        Assert.True(Until(() => LevelManager.Instance.nowFinderInfo == null, 20000), "at npc " + npcid);
    }

    [Fact]
    public void TheSealedGroundsOpenTheirChestOnlyAfterTheWardenFallsAndThenLeadALayerOn()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        ChooseNpcFun(Npc(Steward), NpcFunType.sealed_area_entrance);
        try
        {
            Assert.True(Until(() => OnMap(Sealed), 20000), "in the sealed grounds");
            Assert.True(LevelManager.Instance.IsSealedArea());
            // The layer number arrives after the map change, so it is waited for rather than read
            // at once.
            Assert.True(Until(() => team.sealeLevelNum == 1), "layer 1");
            Assert.Equal(LevelManager.SealeAreaStage.readycombat, LevelManager.Instance.nowSealeAreaStage);
            // Gold is taken as a baseline. Reaching the chest and the gate before the warden falls
            // must change neither gold nor the layer.
            int gold = team.gold;
            WalkTo(Chest);                                            // shut while the warden stands
            WalkTo(Gate);
            // The 50 frames give any reply to those two walks time to arrive before the unchanged
            // values are checked.
            Frames(50);
            Assert.Equal(gold, team.gold);
            Assert.Equal(1, team.sealeLevelNum);

            ChooseNpcFun(Npc(Warden), NpcFunType.challenge);      // CombatData 10001: two goblins, showGold 30
            FightItOut();
            // iskillboss is waited for together with the return to the sealed map, because the
            // fight ran on another stage.
            Assert.True(Until(() => OnMap(Sealed) && team.iskillboss, 40000), "the warden beaten");
            // The stages run readycombat, then readyaward after the warden falls, then readytransf
            // after the chest is opened.
            Assert.Equal(LevelManager.SealeAreaStage.readyaward, LevelManager.Instance.nowSealeAreaStage);
            // The seal's effect plays, then the master stands in the chest's area.
            Vector3 area = MainGame.Instance.GetCurLevelInfo().boxAreaBornPos;
            // The master must be placed within 1 unit of the level's boxAreaBornPos before the
            // chest is walked to, or the walk could start from the fight's old position.
            Assert.True(Until(() => Vector3.Distance(MyTeamInfo.Instance.position, area) < 1f), "in the chest's area");
            gold = team.gold;
            WalkTo(Chest);                                            // AwardData 900101: 100 gold
            // The chest must set isgetbox and add exactly 100 gold to the baseline taken just
            // before it.
            Assert.True(Until(() => team.isgetbox && team.gold == gold + 100), "the chest");
            Assert.Equal(LevelManager.SealeAreaStage.readytransf, LevelManager.Instance.nowSealeAreaStage);
            WalkTo(Gate);
            // Moving to layer 2 also clears iskillboss and isgetbox, so the next layer starts with
            // its warden standing and its chest shut.
            Assert.True(Until(() => team.sealeLevelNum == 2 && !team.iskillboss && !team.isgetbox && OnMap(Sealed), 20000), "layer 2");
        }
        finally
        {
            BackToTown();
        }
    }

    internal static void FightItOut()
    {
        // A non-null nowCommandCtrl means the combat stage takes commands. Clicking auto before
        // that could reach no combat window.
        Assert.True(Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
        Assert.Equal("ok", Do("click CombatWindow.OnClickAoto"));
    }

    [Fact]
    public void TheTowerIsClimbedGuardByGuardAndOnceClimbedSweptOnceADay()
    {
        ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        // The Artisan's combine window (NpcData 2000), open on its jewel page, goes along into the tower and back.
        ChooseNpcFun(Npc(2000), NpcFunType.combin);
        // The combine window is opened before the tower on purpose; after the climb it must reopen
        // with the same page.
        Assert.True(Until(() => Open<MachingWindow>() != null), "combine window");
        ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
        try
        {
            // TowerSetData: floor 1 on map 81, floor 2 on map 82, each with its guard (NpcData 181, 182; CombatData 10001).
            for (int floor = 1; floor <= 2; floor++)
            {
                // Floor n is on map 80+n, e.g. floor 2 on map 82. Both the manager's curTowerNum
                // and the team's tower_level must equal the floor.
                Assert.True(Until(() => OnMap(80 + floor) && ClimbTowerManager.Instance.curTowerNum == floor && team.tower_level == floor,
                    40000), "floor " + floor);
                // Floor n's guard is NPC 180+n, so 181 on floor 1 and 182 on floor 2.
                ChooseNpcFun(Npc(180 + floor), NpcFunType.climbTower_guard);
                FightItOut();
            }
            // After the last guard, the client returns to the town, and curTowerNum falls to 0.
            Assert.True(Until(() => OnMap(Town) && ClimbTowerManager.Instance.curTowerNum == 0, 40000), "out, on the config's way back");
            Assert.True(Until(() => Open<MachingWindow>() != null), "the combine window back");
            // The target label is matched by its literal text, markup included, showing the jewel
            // page came back as it was.
            Assert.Contains("mLabTarName: [139821]Lucky Charm[-]", Do("show MachingWindow"));
            Leave<MachingWindow>();
            // tower_history_level records the highest floor climbed, here 2, which is what unlocks
            // the sweep.
            Assert.Equal(2, team.tower_history_level);

            // Climbed once, the entrance offers the sweep: its price (GameParamData completeTower), then what it gives; a
            // second sweep the same day gives nothing.
            int award = LoaderManager.Instance.GetConfigData<LevelUpData>(team.level).easyTowerGold;
            for (int sweep = 0; sweep < 2; sweep++)
            {
                int gold = team.gold;
                ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
                // Once the tower has been climbed, the entrance asks between sweep and climb, and
                // OK chooses the sweep.
                Assert.True(Until(() => Open<ComfirmWindow>() != null), "sweep or climb");
                Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
                if (sweep == 1)
                {
                    // On the second sweep of the day, the OK leads only to a refusal, which
                    // Handled dismisses; gold stays at the baseline.
                    Handled();
                    Assert.Equal(gold, team.gold);
                    break;
                }
                // The first sweep shows a second confirm with the award text, and its OK collects
                // the award.
                Assert.True(Until(() => Open<ComfirmWindow>() != null && Do("show ComfirmWindow").Contains("The sweep gives")), "the sweep's award");
                Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
                // Gold must rise by exactly the LevelUpData award over the baseline taken in this
                // round.
                Assert.True(Until(() => team.gold == gold + award), "swept");
            }
            // Sweeping never leaves the town.
            Assert.True(OnMap(Town));
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void ATeamClimbsTheTowerOnlyWhenEveryMemberAgrees()
    {
        ToTown();
        using (OtherPlayer mate = new OtherPlayer(6604, "Climber6"))
        {
            // TeamWith forms a team of the master and the mate. Disband in the finally needs the
            // master to be its leader.
            TeamWith(mate);
            try
            {
                // The same team runs two rounds: first the mate quits the vote, then it agrees.
                foreach (bool agree in new[] { false, true })
                {
                    ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
                    Assert.True(Until(() => Open<ComfirmWindow>() != null), "with the team?");
                    Assert.Equal("ok", Do("click ComfirmWindow.OnClickOk"));
                    // The leader agrees as the vote opens: its own confirm comes back, its button goes grey.
                    Assert.True(Until(() => Open<ClimbTowerConfirmWindow>() != null && ClimbTowerManager.Instance.isTeamReady(MyTeamInfo.Instance.id)), "the vote");
                    // The leader's own confirm button has its collider disabled, so it cannot vote
                    // twice.
                    Assert.False(Open<ClimbTowerConfirmWindow>().mTrConfirmBtn.GetComponent<BoxCollider>().enabled);
                    Assert.False(ClimbTowerManager.Instance.isTeamReady(mate.id));
                    // The mate receives the vote notice, and its field 1 must be "1".
                    Assert.Equal("1", mate.Expect("sTeamVote")[1]);
                    if (!agree)
                    {
                        // A quit from any member closes the vote window for the leader, and the
                        // team stays in the town.
                        mate.net.SendMsgToServer(new QuitTowerVoteReq());
                        Assert.True(Until(() => Open<ClimbTowerConfirmWindow>() == null), "the vote failed");
                        Assert.Equal(mate.id.ToString(), mate.Expect("sTeamVoteQuit")[1]);
                        Assert.True(OnMap(Town));
                        continue;
                    }
                    mate.net.SendMsgToServer(new ConfirmEnterTowerReq());
                    // The mate's readiness may show only briefly before the whole team moves, so
                    // either the ready flag or the arrival on floor 1 ends the wait.
                    Assert.True(Until(() => ClimbTowerManager.Instance.isTeamReady(mate.id) || OnMap(81)), "the mate's confirm");
                    Assert.True(Until(() => OnMap(81) && ClimbTowerManager.Instance.curTowerNum == 1, 20000), "the team on floor 1");
                    // The mate's own client is sent to the same floor map, 81.
                    Assert.Equal("81", mate.Expect("sEnterMap")[1]);
                }
            }
            finally
            {
                // The team is disbanded on floor 1; BackToTown then takes the master off the floor
                // with the go-back button.
                Disband();
                BackToTown();
            }
            // Leaving the floor map must reset curTowerNum to 0.
            Assert.True(Until(() => ClimbTowerManager.Instance.curTowerNum == 0), "leaving its floor left the tower");
        }
    }
}
