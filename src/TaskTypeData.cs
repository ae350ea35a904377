/*
 * Serializable task type row; npcID, icon and levelIDs are strings, and every other field is an
 * integer setting or flag.
 */
using System;
[Serializable]
public class TaskTypeData
{
    public int id;
    public int nameLid;
    /// <summary>
    /// turn, count, needLevel and needGuild are plain integers with no range enforced in this
    /// class.
    /// </summary>
    public int turn;
    public int count;
    public string npcID;
    public int showAward;
    public int needLevel;
    public int needGuild;
    public int desLid;
    public int showContinue;
    public string icon;
    public int taskShow;
    public int getTaskShow;
    public int zeroTaskShow;
    public int activityId;
    public int activityType;
    public string levelIDs;
    public int type;
    public int showEffect;
    public int timeLid;
    public int advanceTime;
    public int advanceLid;
    public int topShow;
}
