/*
 * Holds one equipment quality entry as public fields with no logic; protect and decomposition
 * rewards each pair an item id with a count.
 */
using UnityEngine;

[System.Serializable]
public class EquipQualityData
{
    public int id;
    public int strengthLevel;
    public int isCanQualityUp;
    public int QualityUpNeedStrengthenLevel;
    public int QualityUpSucessPro;
    public int desLid;
    public int protectItem;
    public int protectItemNum;
    public int decompositionGetItem;
    public int decompositionGetItemNum;
    public int canSell;
    public int maxBonusAttributeNum;
    public int maxQualityLid;
    public int showEffect;
}
