/*
 * Serializable treasure map rank row holding only count besides id.
 */
using System;
using UnityEngine;
[Serializable]
public class TreasureMapRankData
{
    public int id;
    public int count;
}
