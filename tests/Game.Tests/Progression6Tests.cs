using System.Collections.Generic;
using DraviLix;
using UnityEngine;
using Xunit;
using static Game;

public class Progression6Tests
{
    // LevelData; the village is city 101 of world map 1; the arena is the PK server's live dekaron map.
    const int Town = 1, Village = 11, GuildHall = 31, Arena = 51, Sealed = 71;
    // NpcData: the town's steward (guild hall, world map, PK server, sealed grounds), the village's villager, the sealed
    // grounds' warden (their boss), chest and gate.
    const int Steward = 162, Villager = 163, Warden = 171, Chest = 172, Gate = 173;

    /// <summary>World map → the city → one of its NPCs: the master walks there, through the ferryman when it is on another map.</summary>
    static void TravelTo(int city, int level, int npcid)
    {
        if (MainGame.Instance.GetCurLevelInfo().levelID == Town)
            ChooseNpcFun(Npc(Steward), NpcFunType.map);
        else
            UIManager.Instance.OpenWindow<WorldMapWindow>(false);     // TownWindow.OnClickWorldMap, from level 10
        Assert.True(Game.Until(() => Game.Open<WorldMapWindow>() != null), "world map");
        Assert.Equal("ok", Game.Do("click WorldMapWindow.OnClickCity mTrCity/" + city));
        Assert.True(Game.Until(() => Game.Open<CityMapWindow>() != null && Game.Open<WorldMapWindow>() == null), "city map");
        NpcInfo target = LevelManager.Instance.GetLevelInfo(level).GetNodeList().Find(n => n.configID == npcid);
        Game.Open<CityMapWindow>().OnClickNpc(target);
        Assert.True(Game.Until(() => OnMap(level) && Vector3.Distance(MyTeamInfo.Instance.position, target.position) < 5f, 30000), "at npc " + npcid);
        Assert.Null(LevelManager.Instance.nowFinderInfo);
    }

    [Fact]
    public void TheWorldMapWalksThroughTheFerrymanToAVillagerAndBack()
    {
        Game.ToTown();
        try
        {
            TravelTo(101, Village, Villager);
            TravelTo(100, Town, 101);
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void TheStewardTakesAGuildMemberToTheGuildHallButNoOneElse()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(6601, "Outsider6"))
        {
            // Without a guild the hall is closed: the first map entered is the field asked next.
            other.net.SendMsgToServer(new EnterMapReq { sceneid = GuildHall, flag = 1 });
            other.net.SendMsgToServer(new EnterMapReq { sceneid = 21, flag = 1 });
            Assert.Equal("21", other.Expect("sEnterMap")[1]);
        }
        if (MyTeamInfo.Instance.guildId == 0)
        {
            // As SocialTests founds it, from the chat.
            Assert.Equal("ok", Game.Do("click ChatSmallWindow.OnClickChat"));
            Assert.True(Game.Until(() => Game.Open<ChatWindow>() != null), "chat window");
            Assert.Equal("ok", Game.Do("click ChatWindow.OnCreateGuild"));
            Assert.True(Game.Until(() => Game.Open<GuildCreateWindow>() != null), "guild create window");
            Assert.Equal("ok", Game.Do("type GuildCreateWindow.mInputName Iron Wolves"));
            Assert.Equal("ok", Game.Do("click GuildCreateWindow.OnClickCreate"));
            Assert.True(Game.Until(() => GuildManager.Instance.GetMyGuild() != null && GuildManager.Instance.GetMyGuild().purpose != string.Empty), "guild");
        }
        ChooseNpcFun(Npc(Steward), NpcFunType.guildEnter);
        try
        {
            Assert.True(Game.Until(() => OnMap(GuildHall), 20000), "in the guild hall");
            MainGame.Instance.OnBackTown();
            Assert.True(Game.Until(() => OnMap(Town), 20000), "back in town");
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void HangUpSlotsAreBoughtInTheirOrderWhileTheMoneyLasts()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        Assert.Equal(0, team.hangPetBuyCount);
        int gold = team.gold;
        Assert.True(gold >= 20 && team.mallMoney < 5000, "gold for the first slot, too little mall money for the second");
        UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>
        {
            ChapterLevelInfo.NewChapterLevelInfo(10002), MobInfo.NewMobInfo(1001)
        });
        Assert.True(Game.Until(() => Game.Open<HangUpWindow>() != null), "hang-up window");
        try
        {
            // The slots: the master, one open from level 1, one from level 30, then the two to buy (HangUpBuyPetData 1: 20 gold).
            Assert.Equal("ok", Game.Do("click HangUpWindow/mPetHangUpScroll/itemPrefab3.OnClickPartner"));
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked to pay");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Game.Until(() => team.hangPetBuyCount == 1), "bought");
            Assert.Equal(gold - 20, team.gold);
            Assert.Equal(2, HangUpManager.Instance.sumOpenCount);

            // The second (5000 mall money) is more than the role has: the server refuses it.
            NetworkManager.Instance.SendMsgToServer(new HangBuyPetReq());
            Game.Frames(100);
            Assert.Equal(1, team.hangPetBuyCount);
        }
        finally
        {
            UIManager.Instance.CloseWindow<HangUpWindow>();
            Game.Until(() => Game.Open<ComfirmWindow>() == null && Game.Open<NoticeWindow>() == null);
        }
    }

    [Fact]
    public void TheStewardSendsToThePkServerAndLeavingItComesBackHome()
    {
        Game.ToTown();
        ChooseNpcFun(Npc(Steward), NpcFunType.serverpvp);
        try
        {
            Assert.True(Game.Until(() => OnMap(Arena), 20000), "on the PK server's arena");
            Assert.Equal(ServiceMapType.livedekaron, MainGame.Instance.GetCurLevelInfo().serviceMap);
            LeaveArena();
        }
        finally
        {
            BackToTown();
        }
    }

    /// <summary>What a failed test leaves behind: the master back in the town.</summary>
    static void BackToTown()
    {
        if (Game.Until(() => OnMap(Town), 100)) return;
        if (OnMap(Arena)) { LeaveArena(); return; }
        Game.Until(() => MainGame.Instance.curstage is TownStage, 20000);
        MainGame.Instance.OnBackTown();
        Game.Until(() => OnMap(Town), 20000);
    }

    /// <summary>The rank window's leave button, confirmed while the live dekaron runs.</summary>
    static void LeaveArena()
    {
        UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.normal);  // LiveDekaronHeadUI's button
        Assert.True(Game.Until(() => Game.Open<LiveDekaronRankWindow>() != null), "rank window");
        Assert.Equal("ok", Game.Do("click LiveDekaronRankWindow.OnClickLeave"));
        Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "asked to leave");
        Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
        Assert.True(Game.Until(() => OnMap(Town), 20000), "back home");
        Assert.Null(Game.Open<LiveDekaronRankWindow>());
    }

    static void ToArena(OtherPlayer other)
    {
        other.ToPkServer(ServiceMapType.livedekaron);
        Assert.Equal(Arena.ToString(), other.Expect("sEnterMap")[1]);
    }

    [Fact]
    public void OnTheArenaANearbyPlayerIsChallengedAndTheFightCountsForBoth()
    {
        Game.ToTown();
        ChooseNpcFun(Npc(Steward), NpcFunType.serverpvp);
        LiveDekaronManager dekaron = null;
        try
        {
            Assert.True(Game.Until(() => OnMap(Arena), 20000), "on the arena");
            dekaron = LiveDekaronManager.Instance;
            Assert.Equal(CrossCombatState.start, dekaron.crossCombatState);
            using (OtherPlayer other = new OtherPlayer(6603, "Rival6"))
            {
                ToArena(other);
                Assert.True(Game.Until(() => dekaron.GetCrossCombatAttribute(CrossCombatAttribute.num) == 2), "two on the arena");
                var players = (System.Collections.IDictionary)typeof(TownStage).GetField("mDicNetPlayerBehaviour",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TownStage.Instance);
                Assert.True(Game.Until(() => players.Count == 1), "the rival stands by");
                NetPlayerBehaviour rival = null;
                foreach (NetPlayerBehaviour b in players.Values) rival = b;
                // A tap on the rival, standing on the same birth point: the challenge.
                typeof(TownStage).GetMethod("OnHandleNetPlayer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(TownStage.Instance, new object[] { rival });
                FightItOut();
                Assert.True(Game.Until(() => OnMap(Arena), 40000), "back on the arena");
                Assert.True(Game.Until(() => dekaron.GetCrossCombatAttribute(CrossCombatAttribute.killcount)
                    + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.relive_count) == 1), "a kill or a death");
                Assert.Equal(1, dekaron.GetCrossCombatAttribute(CrossCombatAttribute.challenge_count));
                // The board has both; the rival's share of the fight is the other half.
                other.net.SendMsgToServer(new CrossQueryRankReq());
                string[] board = other.Expect("sCrossQueryRank")[1].Split(';');
                Assert.Equal(2, board.Length);
                Assert.Contains(board, r => r.StartsWith("Hero," + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.killcount) + ","));
                Assert.Contains(board, r => r.StartsWith("Rival6," + dekaron.GetCrossCombatAttribute(CrossCombatAttribute.relive_count) + ","));
            }
        }
        finally
        {
            BackToTown();
        }
    }

    [Fact]
    public void OnlyTheKeyOfATripToAServiceWithAMapLogsInToThePkServer()
    {
        Game.ToTown();
        using (OtherPlayer other = new OtherPlayer(6602, "Traveller6"))
        {
            other.net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)ServiceMapType.guildfight });   // no map of that service
            other.net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)ServiceMapType.livedekaron });
            string[] pk = other.Expect("sConnectPK");
            Assert.Equal(new[] { "127.0.0.1", Game.Port.ToString(), "1", "6602", other.id.ToString() }, pk[1..6]);
            foreach (string key in new[] { "0", pk[6] })
            {
                other.net.InitSerialNum();
                other.net.SendMsgToServer(new PkLoginReq { account = 6602, idActor = other.id, type = 1, idKey = key, name = "Traveller6" });
                other.net.SendMsgToServer(new LoadUserReq { idAcconut = other.id });
                Assert.Equal(key == "0" ? other.map.ToString() : Arena.ToString(), other.Expect("sEnterMap")[1]);
            }
        }
    }

    /// <summary>The master walks to the NPC; its arrival triggers it.</summary>
    static void WalkTo(int npcid)
    {
        Assert.NotNull(LevelManager.Instance.GoFinder(npcid));
        Assert.True(Game.Until(() => LevelManager.Instance.nowFinderInfo == null, 20000), "at npc " + npcid);
    }

    [Fact]
    public void TheSealedGroundsOpenTheirChestOnlyAfterTheWardenFallsAndThenLeadALayerOn()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        ChooseNpcFun(Npc(Steward), NpcFunType.sealed_area_entrance);
        try
        {
            Assert.True(Game.Until(() => OnMap(Sealed), 20000), "in the sealed grounds");
            Assert.True(LevelManager.Instance.IsSealedArea());
            Assert.True(Game.Until(() => team.sealeLevelNum == 1), "layer 1");
            Assert.Equal(LevelManager.SealeAreaStage.readycombat, LevelManager.Instance.nowSealeAreaStage);
            int gold = team.gold;
            WalkTo(Chest);                                            // shut while the warden stands
            WalkTo(Gate);
            Game.Frames(50);
            Assert.Equal(gold, team.gold);
            Assert.Equal(1, team.sealeLevelNum);

            ChooseNpcFun(Npc(Warden), NpcFunType.challenge);      // CombatData 10001: two goblins, showGold 30
            FightItOut();
            Assert.True(Game.Until(() => OnMap(Sealed) && team.iskillboss, 40000), "the warden beaten");
            Assert.Equal(LevelManager.SealeAreaStage.readyaward, LevelManager.Instance.nowSealeAreaStage);
            gold = team.gold;
            WalkTo(Chest);                                            // AwardData 900101: 100 gold
            Assert.True(Game.Until(() => team.isgetbox && team.gold == gold + 100), "the chest");
            Assert.Equal(LevelManager.SealeAreaStage.readytransf, LevelManager.Instance.nowSealeAreaStage);
            WalkTo(Gate);
            Assert.True(Game.Until(() => team.sealeLevelNum == 2 && !team.iskillboss && !team.isgetbox && OnMap(Sealed), 20000), "layer 2");
        }
        finally
        {
            BackToTown();
        }
    }

    static void FightItOut()
    {
        Assert.True(Game.Until(() => CombatStage.Instance != null && CombatStage.Instance.nowCommandCtrl != null, 20000), "the fight");
        Assert.Equal("ok", Game.Do("click CombatWindow.OnClickAoto"));
    }

    [Fact]
    public void TheTowerIsClimbedGuardByGuardAndOnceClimbedSweptOnceADay()
    {
        Game.ToTown();
        MyTeamInfo team = MyTeamInfo.Instance;
        ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
        try
        {
            // TowerSetData: floor 1 on map 81, floor 2 on map 82, each with its guard (NpcData 181, 182; CombatData 10001).
            for (int floor = 1; floor <= 2; floor++)
            {
                Assert.True(Game.Until(() => OnMap(80 + floor) && ClimbTowerManager.Instance.curTowerNum == floor && team.tower_level == floor,
                    40000), "floor " + floor);
                ChooseNpcFun(Npc(180 + floor), NpcFunType.climbTower_guard);
                FightItOut();
            }
            Assert.True(Game.Until(() => OnMap(Town) && ClimbTowerManager.Instance.curTowerNum == 0, 40000), "out, on the config's way back");
            Assert.Equal(2, team.tower_history_level);

            // Climbed once, the entrance offers the sweep: its price (GameParamData completeTower), then what it gives.
            int gold = team.gold;
            ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "sweep or climb");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null && Game.Do("show ComfirmWindow").Contains("The sweep gives")), "the sweep's award");
            Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
            int award = LoaderManager.Instance.GetConfigData<LevelUpData>(team.level).easyTowerGold;
            Assert.True(Game.Until(() => team.gold == gold + award), "swept");
            MsgManager.Instance.SendMopTowerReq();                    // once a day
            Game.Frames(100);
            Assert.Equal(gold + award, team.gold);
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
        Game.ToTown();
        using (OtherPlayer mate = new OtherPlayer(6604, "Climber6"))
        {
            TeamWith(mate);
            try
            {
                foreach (bool agree in new[] { false, true })
                {
                    ChooseNpcFun(Npc(Steward), NpcFunType.climbTower_entrance);
                    Assert.True(Game.Until(() => Game.Open<ComfirmWindow>() != null), "with the team?");
                    Assert.Equal("ok", Game.Do("click ComfirmWindow.OnClickOk"));
                    Assert.True(Game.Until(() => Game.Open<ClimbTowerConfirmWindow>() != null), "the vote");   // the leader agrees at once
                    Assert.Equal("1", mate.Expect("sTeamVote")[1]);
                    if (!agree)
                    {
                        mate.net.SendMsgToServer(new QuitTowerVoteReq());
                        Assert.True(Game.Until(() => Game.Open<ClimbTowerConfirmWindow>() == null), "the vote failed");
                        Assert.Equal(mate.id.ToString(), mate.Expect("sTeamVoteQuit")[1]);
                        Assert.True(OnMap(Town));
                        continue;
                    }
                    mate.net.SendMsgToServer(new ConfirmEnterTowerReq());
                    Assert.True(Game.Until(() => OnMap(81) && ClimbTowerManager.Instance.curTowerNum == 1, 20000), "the team on floor 1");
                    Assert.Equal("81", mate.Expect("sEnterMap")[1]);
                }
            }
            finally
            {
                NetworkManager.Instance.SendMsgToServer(new TeamChargeLeadReq { id = 0 });
                Game.Until(() => MyTeamInfo.Instance.teamid == 0);
                BackToTown();
            }
            Assert.True(Game.Until(() => ClimbTowerManager.Instance.curTowerNum == 0), "leaving its floor left the tower");
        }
    }
}
