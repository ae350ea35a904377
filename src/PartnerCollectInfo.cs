/*
 * Holds one race's collection count and a claim bitmask that the server sends as comma-separated
 * longs.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class PartnerCollectInfo
{
	public int race;
	public int num;	
	List<long> mListGet = new List<long>();

	public PartnerCollectInfo(int _race)
	{
		race = _race;
	}

	public void UpdateInfo(ServerPartnerCollectData _data)
	{
		num = _data.num;
		SetFlag(_data.flag);
	}

	public void SetFlag(string _info)
	{
		mListGet = Utils.GetLongListByComma(_info);
	}

	/// <summary>
	/// 是否已经领取
	/// </summary>
	/// <param name="_config"></param>
	/// <returns></returns>
	public bool HasGet(int _config)
	{
		// Each long holds 60 flags: config 125 checks bit 5 of the long at index 2, and an index
		// past the list reads as not claimed.
		int index = _config / 60;
		int disminute = _config % 60;
		if (index < mListGet.Count)
	   {
			if ((1L << disminute & mListGet[index]) > 0)
				return true;
	   }
		return false;
    }
}
