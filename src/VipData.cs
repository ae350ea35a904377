/*
 * Serializable VIP row: money plus per-day counts for exchanges, tower and arena purchases and
 * hang-up doubling.
 */
using System;
using UnityEngine;
[Serializable]
public class VipData
{
    public int id;
    public string name;
    public string icon;
    public int money;
    public int dayExchangeGoldCount;
    public int dayExchangeVpCount;
    public int dayClimbTowerBuyCount;
    public int dayArenaBuyCount;
    public int dayHangUpDoubleCount;
}
