/*
 * Serializable time gift row: needTime, awardId and needCard integers.
 */
using System;
[Serializable]
public class TimeGiftData
{
    public int id;
    public int needTime;
    public int awardId;
    public int needCard;
}
