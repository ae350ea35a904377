using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class ItemMallData
{
	/// <summary>
	/// Same page fields as ItemData; keep both in step when the page layout changes.
	/// </summary>
	public int id;
	public int mallPage;	
	public int mallPageSubType;
}
