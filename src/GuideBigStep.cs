/*
 * Groups the guide rows that share one big id and tracks the player's position in that group. A
 * full id is big id × 100 plus a 1-based small id, so 1203 is big 12, step 3, and step n reads
 * guideList[n-1].
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuideBigStep
{

    public const int DotNum = 100;

    private int _id;
    public int currentStepId;

    public List<GuideData> guideList = new List<GuideData>();

    public GuideBigStep()
    {
    }

    public int id
    {
        get { return _id; }
        set { _id = value; }
    }

    public bool isComplete()
    {
        // Complete once the small id passes the last row: with 3 rows, 1204 gives 4 > 3. A small
        // id of 0 counts as not complete.
        int smallId = convertToSmallId(currentStepId);
        if (smallId <= guideList.Count)
        {
            return false;
        }
        return true;
    }

    public GuideData getGuideData(int stepId)
    {
        // Looks up the row for the stepId argument.
        int smallId = convertToSmallId(stepId);
        // Small ids 0 and anything past the last row both return null.
        if (smallId > guideList.Count || smallId < 1)
        {
            return null;
        }
        return guideList[smallId - 1];
    }

    public static int convertToBigId(int fullid)
    {
        return Mathf.FloorToInt(fullid / DotNum);
    }

    public static int convertToSmallId(int fullid)
    {
        return fullid % DotNum;
    }

}
