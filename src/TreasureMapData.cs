/*
 * Serializable treasure map row holding only awardID besides id.
 */
using System;
using UnityEngine;
[Serializable]
public class TreasureMapData
{
    public int id;
    public int awardID;
}
