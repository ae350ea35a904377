/*
 * Serializable title row with integer group, level, quality, time, condition and display fields.
 */
using System;
[Serializable]
public class TitleData
{
    public int id;
    public int groupID;
    public int level;
    public int quality;
    public int time;
    public int condition;
    public int nameLid;
    public int desLid;
    public int noticeLid;
    public int attributeid;
    public int isShow;
}
