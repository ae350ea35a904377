/*
 * Parses a "mapID,players" string into a map line entry and splits mapID into level id and line
 * using LevelManager.levelIDBase.
 */
using System;
using DraviLix;

public class MapLineInfo
{
	public long mapID;

	public int nowPlayer;

	public int maxPlayer;

	public MapLineInfo()
	{
	}

	public int levelID
	{
		get
		{
			return (int)(this.mapID / LevelManager.levelIDBase);
		}
	}

	public int line
	{
		get
		{
			return (int)(this.mapID % LevelManager.levelIDBase);
		}
	}

	public static MapLineInfo NewMapLineInfo(string _info)
	{
		string[] array = _info.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
		MapLineInfo result;
		if (array.Length >= 2)
		{
			MapLineInfo mapLineInfo = new MapLineInfo();
			// Non-numeric fields make Parse throw.
			mapLineInfo.mapID = long.Parse(array[0]);
			mapLineInfo.nowPlayer = int.Parse(array[1]);
			LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(mapLineInfo.levelID);
			if (levelInfo != null)
			{
				mapLineInfo.maxPlayer = levelInfo.maxPlayerCount;
			}
			// If no level info is found, maxPlayer stays 0 and the player count is clamped to 0.
			mapLineInfo.nowPlayer = System.Math.Min(mapLineInfo.nowPlayer, mapLineInfo.maxPlayer);
			result = mapLineInfo;
		}
		else
		{
			result = null;
		}
		return result;
	}
}
