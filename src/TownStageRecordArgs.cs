/*
 * Holds a position, a string and a distance as EventArgs, so Stage's AddRecord and PopRecord can
 * keep them per stage type.
 */
using System;
using UnityEngine;

public class TownStageRecordArgs : EventArgs
{
    public Vector3 playerPos;
    public string mCombatUIHashStr;

    public float targetDistance;
}
