/*
 * Serializable record of six int settings, with no logic or validation.
 */
using System;

[Serializable]
public class BroadcastData
{
    public int id;
    public int type;
    public int noticeID;
    public int displayType;
    public int speed;
    public int priority;
}
