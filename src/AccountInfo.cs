using System.Collections.Generic;

/// <summary>
/// The signed-in platform account: the game account id and token the game server checks, the
/// SDK login it came from, the other platform accounts bound to it (null when none) and the ids
/// of the servers where it already has a role, most recent first.
/// </summary>
public class AccountInfo
{
    public long accountId;
    public string accountName;
    public string platform;
    public string token;
    public string sdkToken;
    public string sdkAccountId;
    public string uuid;

    public string bindFBAccount;
    public string bindGoogleAccount;
    public string bindGuestAccount;
    public string bindGameCenterAccount;

    public List<int> roleServers = new List<int>();
}
