/*
 * Serializable town AI row: Vector3 position, float range, minTime to maxTime span, string nextAi.
 */
using System;
using UnityEngine;
[Serializable]
public class TownAiData
{
    public int id;
    public int type;
    public int levelid;
    public Vector3 position;
    public float range;
    public float minTime;
    public float maxTime;
    public string nextAi;
}
