/*
 * Serializable row giving an itemId with a minLevel to maxLevel range.
 */
using System;
using UnityEngine;
[Serializable]
public class TreasureKingData
{
    public int id;
    public int itemId;
    public int minLevel;
    public int maxLevel;
}
