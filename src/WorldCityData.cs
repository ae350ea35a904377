/*
 * Serializable world city row; levelIDs is a string, other fields integers.
 */
using System;
[Serializable]
public class WorldCityData
{
    public int id;
    public int nameLid;
    public string levelIDs;
    public int showLevel;
}
