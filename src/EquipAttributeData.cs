using UnityEngine;

/// <summary>
/// Row of the equipment attribute table; the random value and display step are kept as whole
/// numbers.
/// </summary>
[System.Serializable]
public class EquipAttributeData
{
    public int id;//编号
	public string attribute;//属性
	public int value;//对应的随机值
	public int step;//强化时显示几率上涨的阶
}
