using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class ManaData
{
	/// <summary>
	/// Holds only an id and a value, so each row is one plain number.
	/// </summary>
	public int id;
	/// <summary>
	/// 数值
	/// </summary>
	public int value;	
}
