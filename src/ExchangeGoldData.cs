/*
 * Holds one gold exchange entry; rate is a string, unlike the int fields.
 */
using UnityEngine;

[System.Serializable]
public class ExchangeGoldData
{
	public int id;
	public int cost;
	public int gold;
	public int param;
	public string rate;
}
