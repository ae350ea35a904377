/*
 * Serializable title condition row: gold, money, prestige and level integers.
 */
using System;
[Serializable]
public class TitleConditionData
{
    public int id;
    public int gold;
    public int money;
    public int prestige;
    public int level;
}
