/*
 * Serializable red envelope row: cd, needLevel, count and seeTime integers.
 */
using System;
[Serializable]
public class RedEnvelopData
{
    public int id;
    public int cd;
    public int needLevel;
    public int count;
    public int seeTime;
}
