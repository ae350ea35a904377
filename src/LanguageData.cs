using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class LanguageData
{
	/// <summary>
	/// Other records keep their text keys as ints, so this id type has to match them.
	/// </summary>
	public int id;
	/// <summary>
	/// 描述
	/// </summary>
	[TranslateField]
	public string data;	
}
