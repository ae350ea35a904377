/*
 * Serializable world map row; mapName is a string, the rest integers.
 */
using System;
[Serializable]
public class WorldMapData
{
    public int id;
    public int nameLid;
    public int levelCount;
    public string mapName;
}
