/*
 * Serializable skill level-up row with paired plain and partner-prefixed gold, item and mall money
 * costs, plus normal and passive level caps.
 */
using System;
[Serializable]
public class SkillLevelUpData
{
    public int id;
    public int gold;
    public int needItem;
    public int needItemCount;
    public int partnerGold;
    public int partnerNeedItem;
    public int partnerNeedItemCount;
    public int partnerSkillLevel;
    public int normalMaxSkillLevel;
    public int passiveSkillMaxLevel;
    public int mallMoney;
    public int partnerMallMoney;
}
