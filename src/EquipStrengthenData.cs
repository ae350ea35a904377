using UnityEngine;

/// <summary>
/// Row of the equipment strengthening table, one per level step. Success rate and failure type are
/// raw table integers.
/// </summary>
[System.Serializable]
public class EquipStrengthenData
{
    public int id;
    public int needGold;
	public int needVp;
	public int needItem;//需要ID
	public int needItemNum;//需要个数
	public int desLid;
	public int rate;//成功率
	public int failType;//失败类型
	public int bonusAttributeNum;//每次增加属性个数
	public int protectItem;//保护符
	public int protectItemNum;//保护符个数
	public int decompositionGetGold;
	public int extraLid;//宝石强化成功率公式对应的描述
	public int effect;//特效
}
