/// <summary>
/// One entry of the server list: id, address, state (ServerStatus), name, region, opening time
/// and flags. ip2 lists alternative addresses ("host*port|host"); the address actually used to
/// connect is the suggested one, which is ip:port until a speed test picks another.
/// </summary>
public class ServerItemInfo
{
    public int serverid;
    public string ip;
    public int port;
    public int status;
    public string name;
    public int areaId;
    public long createTime;
    public int isNew;
    public int recommend;
    public string ip2;

    private string mSuggestIp;
    private int mSuggestPort;

    public string getSuggestIp()
    {
        return string.IsNullOrEmpty(mSuggestIp) ? ip : mSuggestIp;
    }

    public int getSuggestPort()
    {
        return string.IsNullOrEmpty(mSuggestIp) ? port : mSuggestPort;
    }

    public void setSuggestIp(string _ip, int _port)
    {
        mSuggestIp = _ip;
        mSuggestPort = _port;
    }
}
