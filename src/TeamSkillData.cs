/*
 * Serializable team skill row; needCrystal and passiveStr are strings.
 */
using System;
[Serializable]
public class TeamSkillData
{
    public int id;
    public string needCrystal;
    public int needTeamLevel;
    public string passiveStr;
    public int passiveDesLid;
    public int tipsLid;
}
