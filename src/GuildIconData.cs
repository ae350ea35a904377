/*
 * Pairs a guild icon id with its icon string, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class GuildIconData
{
	public int id;
	public string icon;
}
