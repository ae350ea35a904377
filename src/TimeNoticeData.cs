/*
 * Serializable notice row with an icon string and nameLanID integer.
 */
using System;
[Serializable]
public class TimeNoticeData
{
    public int id;
    public string icon;
    public int nameLanID;
}
