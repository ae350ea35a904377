/*
 * Serializable row pairing TowerLevel with LevelId, both integers.
 */
using System;
[Serializable]
public class TowerSetData
{
    public int id;
    public int TowerLevel;
    public int LevelId;
}
