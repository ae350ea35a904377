/*
 * A plain activity record made only of public fields, with no logic. The Serializable attribute
 * lets serializers that honour it save and load every public field, so renaming or retyping a
 * field changes the stored shape.
 */
using System;

[Serializable]
public class ActivityData
{
    public int id;
    public int nameLid;
    public string icon;
    public int type;
    public int cueLid;
    public string npcId;
    public int needLevel;
    public int count;
    public int taskType;
    public int liveness;
    public int maxliveness;
    /// <summary>
    /// Times, weekday and several ids are plain strings. Nothing here parses or checks them, so an
    /// empty or malformed value passes through unchanged.
    /// </summary>
    public string startTime;
    public string endTime;
    public string weekday;
    public int descriptionLid;
    public int numLid;
    public int timeLid;
    public string itemId;
    public int recommend;
    public int attentLid;
    public int weektimeLid;
    public int obshow;
    public string recammendlevel;
    public int MultiTeamId;
    public string MultiTeamLevelId;
    public int endSub;
    public int lastTime;
    public int guildActivity;

    public int getAll;
    public int expGetBack;
    public int exp;
    public int costOneType;
    public int costOneValue;
    public int costTwoType;
    public int costTwoValue;
    public int order;
    public int faketype;
    public int noticeId;
    public string npcfunId;
    public int makeTask;
    public int daily;
    public string picture;
    public int showDes;
    public int showAward;
}
