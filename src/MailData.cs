using System;

/// <summary>
/// 自动生成的类. Do not modify it.
/// </summary>
[Serializable]
public class MailData
{
	/// <summary>
	/// The title, writer and body all point to LanguageData rows by id.
	/// </summary>
	public int id;
	public int titleLid;
	public int writerLid;
	/// <summary>
	/// 邮件内容
	/// </summary>
	public int infoLid;	
	public int type;
}
