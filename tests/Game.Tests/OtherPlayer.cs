using System;
using System.Collections.Generic;
using Xunit;

/// <summary>A second player on the same server, through a second instance of the game's own NetworkManager and TcpPipe.</summary>
internal sealed class OtherPlayer : IDisposable
{
    public readonly NetworkManager net = new NetworkManager();
    public readonly long id;
    public readonly int map;
    readonly long account;
    readonly string name;
    readonly List<string> received = new List<string>();

    public OtherPlayer(long account, string name)
    {
        this.account = account;
        this.name = name;
        net.pipe = new TcpPipe("127.0.0.1", Game.Port);
        net.pipe.Connect();
        Assert.True(Game.Until(() => net.pipe.Connected), "other player connects");
        net.SendMsgToServer(new AccountReq { accountId = account, platform = "SDK_GALVIBEX", accountName = "test" });
        id = long.Parse(Expect("sAccount")[1]);
        if (id == 0)
        {
            net.SendMsgToServer(new CreateUserReq { idActor = account, partnerid = 5, cloth = 51, name = name });
            id = long.Parse(Expect("sCreateUser")[2]);
        }
        net.SendMsgToServer(new LoadUserReq { idAcconut = id });
        map = int.Parse(Expect("sEnterMap")[1]);
    }

    /// <summary>The fields of the next line with this tag that the server sends this player.</summary>
    public string[] Expect(string tag)
    {
        string found = null;
        Game.Until(() =>
        {
            for (string line = net.pipe.CheckMsg(); line != null; line = net.pipe.CheckMsg()) received.Add(line);
            found = received.Find(l => l.StartsWith(tag + " "));
            return found != null;
        });
        Assert.True(found != null, "other player gets " + tag);
        received.Remove(found);
        return found.Split(' ');
    }

    /// <summary>The trip to the PK server of that service, as the client makes it: the enlist, then the login there with
    /// the trip's key, and the load.</summary>
    public void ToPkServer(DraviLix.ServiceMapType type)
    {
        net.SendMsgToServer(new PVPEnlistReq { npvpType = (int)type });
        string key = Expect("sConnectPK")[6];
        net.InitSerialNum();
        net.SendMsgToServer(new PkLoginReq { account = account, idActor = id, type = (int)type, idKey = key, name = name });
        net.SendMsgToServer(new LoadUserReq { idAcconut = id });
    }

    public void Dispose() { net.pipe.Disconnect(); }
}
