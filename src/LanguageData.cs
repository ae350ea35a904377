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
	/// A text looked up by name (GetLanguage(string), e.g. "Friend09") has this key in place of an id.
	/// </summary>
	public string key;
	/// <summary>
	/// 描述
	/// </summary>
	[TranslateField]
	public string data;	
}
