using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One behaviour of a town NPC (an NpcAIData row), run by the NPC every frame: every interval
/// seconds a talk AI (type 0) says the next of its lines (param, ',' separated language ids) to
/// players within distance for waitTime seconds, and a move AI (type 1) walks to the next of its
/// points (param, "x,y,z;..." positions) at speed.
/// </summary>
public class NpcAIInfo
{
    public const int talkType = 0;
    public const int moveType = 1;

    private NpcAIData mData;
    private float mTime;
    private int mIndex = -1;
    private List<int> mListTalk = new List<int>();
    private List<Vector3> mListPos = new List<Vector3>();

    public Action<NpcAIInfo, int> actionTalk;
    public Action<NpcAIInfo, Vector3, float> actionMove;

    protected NpcAIInfo(NpcAIData _data)
    {
        mData = _data;
        if (string.IsNullOrEmpty(_data.param))
            return;
        if (_data.type == moveType)
        {
            string[] points = _data.param.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string each in points)
            {
                string[] xyz = each.Split(',');
                if (xyz.Length >= 3)
                    mListPos.Add(new Vector3(float.Parse(xyz[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyz[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyz[2], System.Globalization.CultureInfo.InvariantCulture)));
            }
        }
        else
        {
            mListTalk = Utils.GetIntListByComma(_data.param);
        }
    }

    /// <summary>
    /// Null when the AI has no config row.
    /// </summary>
    public static NpcAIInfo NewNpcAIInfo(int _id)
    {
        NpcAIData data = LoaderManager.Instance.GetConfigData<NpcAIData>(_id);
        if (data == null)
        {
            Debuger.LogError("can not find the NpcAIData id = " + _id);
            return null;
        }
        return new NpcAIInfo(data);
    }

    public float distance
    {
        get { return mData.distance; }
    }

    public float waitTime
    {
        get { return mData.waitTime; }
    }

    public void OnUpdate(float _deltaTime)
    {
        mTime += _deltaTime;
        if (mTime < mData.interval)
            return;
        mTime = 0f;

        if (mData.type == moveType)
        {
            if (mListPos.Count == 0)
                return;
            mIndex = (mIndex + 1) % mListPos.Count;
            if (actionMove != null)
                actionMove(this, mListPos[mIndex], mData.speed);
        }
        else
        {
            if (mListTalk.Count == 0)
                return;
            mIndex = (mIndex + 1) % mListTalk.Count;
            if (actionTalk != null)
                actionTalk(this, mListTalk[mIndex]);
        }
    }
}
