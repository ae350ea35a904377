/*
 * Serializable arena level record with no logic. Nothing checks that startPoint stays at or below
 * endPoint.
 */
using System;

[Serializable]
public class ArenaLevelData
{
    public int id;
    public int nameLid;
    public int startPoint;
    public int endPoint;
    public int arenaWinPoint;
    public int arenaLosePoint;
    public int titleId;
    public int arenaexp;
    public int arenaGold;
}
