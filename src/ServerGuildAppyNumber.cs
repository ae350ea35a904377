using System;
using DraviLix;

/// <summary>
/// One player applying to join the guild, from the sGuildJoinList reply.
/// </summary>
public class ServerGuildAppyNumber
{
    public long id;
    public string name;
    public int level;
    public int career;
    /// <summary>
    /// Config id of the applicant's master partner.
    /// </summary>
    public int partnerid;
    public int country;
    /// <summary>
    /// Not sent by the server: filled in later from the FaceBook icon list.
    /// </summary>
    public string iconUrl;

    /// <summary>
    /// Parses "id,name,level,career,partnerid,country". With fewer than six parts or an empty
    /// name every field keeps its default and name stays null; GuildJoinListAck drops such
    /// entries.
    /// </summary>
    public ServerGuildAppyNumber(string _info)
    {
        string[] pi = _info.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        if (pi.Length < 6 || String.IsNullOrEmpty(pi[1])) return;

        id = long.Parse(pi[0]);
        name = pi[1];
        level = int.Parse(pi[2]);
        career = int.Parse(pi[3]);
        partnerid = int.Parse(pi[4]);
        country = int.Parse(pi[5]);
    }
}
