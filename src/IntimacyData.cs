using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class IntimacyData
{
	/// <summary>
	/// Each table row fills one of these records, so field names and types must stay in step with
	/// the table's columns.
	/// </summary>
	public int id;
	/// <summary>
	/// 数量
	/// </summary>
	public int value;	
	public int attributeID;
	public int desLid;
}
