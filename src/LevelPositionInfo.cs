/*
 * Holds the preset positions of one level, grouped by position type, and returns one either at
 * random or by a wrapped index. The factory loads the level's position row and fills four types
 * from separator-delimited strings, one position per entry. Every filled type gets a list even
 * when its string is empty. A missing or empty list makes both lookups return Vector3.zero.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class LevelPositionInfo
{

	private Dictionary<LevelPositionType, List<Vector3>> mDicPos = new Dictionary<LevelPositionType, List<Vector3>>();
	public LevelPositionInfo()
	{
	}

	public static LevelPositionInfo NewLevelPositionInfo(int _id)
	{
        LevelPositionData data = LoaderManager.Instance.GetConfigData<LevelPositionData>(_id);
		if (data != null)
		{
            LevelPositionInfo levelpositioninfo = new LevelPositionInfo();
            levelpositioninfo.SetPositionData(data);
            return levelpositioninfo;
		}
        Debuger.LogError("Can not find the LevelPositionData level id = " + _id);
		return null;
	}

    public void SetPositionData(LevelPositionData _data)
    {
        SetInfo(LevelPositionType.aoto, _data.aotoPosition);
        SetInfo(LevelPositionType.mob, _data.mobPosition);
        SetInfo(LevelPositionType.stall, _data.stallPosition);
		SetInfo(LevelPositionType.treasure, _data.treasurePosition);
    }

	private void SetInfo(LevelPositionType _type,string _str)
	{
		List<Vector3> list;
		if(!mDicPos.TryGetValue(_type, out list))
		{
			list = new List<Vector3>();
			mDicPos.Add(_type, list);
		}
		// Clearing before the refill means a second SetPositionData call replaces the positions
		// instead of appending to them.
		list.Clear();
		if(!string.IsNullOrEmpty(_str))
		{
			string[] posstr = _str.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
			foreach(string str in posstr)
			{
				list.Add(Utils.GetPositonByString(str));
			}
		}
	}

    public Vector3 GetRandomPosition(LevelPositionType _type)
	{
		List<Vector3> list;
		if (mDicPos.TryGetValue(_type, out list))
		{
			if (list.Count > 0)
			{
				return list[GameRandom.Range(0, list.Count - 1)];
			}
		}
        return Vector3.zero;
	}

    public Vector3 GetLevelPosition(LevelPositionType _type, int _pos)
    {
        List<Vector3> list;
        if (mDicPos.TryGetValue(_type, out list))
        {
            if (list.Count > 0)
            {
                // The index wraps around the list, e.g. position 7 with 3 entries picks index 1.
                int idx = _pos % list.Count;
                return list[idx];
            }
        }
        return Vector3.zero;
    }
}
