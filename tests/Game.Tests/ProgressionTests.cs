using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using Xunit;
using static Game;

public class ProgressionTests
{
    [Fact]
    public void TheCityMapWalksTheMasterToAnNpcAndTheOthersSeeIt()
    {
        Game.ToTown();
        Assert.True(Game.Until(() => NpcManager.Instance.FindNpcInfoByConfigID(101) != null), "town npc");
        NpcInfo npc = NpcManager.Instance.FindNpcInfoByConfigID(101);
        using (OtherPlayer other = new OtherPlayer(7001, "Walker"))
        {
            Assert.Equal("ok", Game.Do("click TownWindow.OnClickBigMap"));
            Game.Open<CityMapWindow>().OnClickNpc(npc);   // the NPC's entry on the map
            Assert.Null(Game.Open<CityMapWindow>());
            Assert.True(Game.Until(() => Vector3.Distance(MyTeamInfo.Instance.position, npc.position) < 5f, 20000), "arrived");
            // The town syncs positions (LevelData.updatepos): the other player there sees where the master stopped.
            string[] move = other.Expect("sMove");
            Assert.Equal(MyTeamInfo.Instance.id.ToString(), move[1]);
            Assert.True(Vector3.Distance(new Vector3(int.Parse(move[2]), 0, int.Parse(move[4])) / 10f, npc.position) < 5f);
        }
    }
}
