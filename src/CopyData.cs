/*
 * Serializable record with no logic. Nothing checks needStar against maxStar, and starId is an
 * unparsed string.
 */
using System;

[Serializable]
public class CopyData
{
    public int id;
    public int difficulty;
    public int numId;
    public int numberLid;
    public string picture;
    public int openLevel;
    public int needStar;
    public int maxStar;
    public string starId;
    public int nameLid;
    public int partnerid;
    public int effectshow;
}
