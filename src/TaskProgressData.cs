/*
 * Serializable task progress row; time is a float, the rest integers.
 */
using System;
[Serializable]
public class TaskProgressData
{
    public int id;
    public int textLanId;
    public float time;
    public int levelID;
    public int noticeID;
    public int guildTask;
}
