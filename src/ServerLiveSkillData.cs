using System;
using DraviLix;

/// <summary>
/// One life skill as the server sends it, for LiveManager.AddLiveSkill,
/// RoalInfoManager.AddLiveSkill and LiveSkillInfo.UpdateServerLiveSkillData.
/// </summary>
public class ServerLiveSkillData
{
    public int configid;
    public int level;
    public int state;
    public int proficiency;

    /// <summary>
    /// Parses "configid,level,state,proficiency"; a short or non-numeric string throws.
    /// </summary>
    public ServerLiveSkillData(string _info)
    {
        string[] si = _info.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        configid = int.Parse(si[0]);
        level = int.Parse(si[1]);
        state = int.Parse(si[2]);
        proficiency = int.Parse(si[3]);
    }
}
