using System;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class NoticeData{
	public int id;
	/// <summary>
	/// 标签id

	/// </summary>
	public int tabID;
	/// <summary>
	/// 标签类型

	/// </summary>
	public int tabType;
	/// <summary>
	/// 标签显示文本

	/// </summary>
	public string tabMark;
	/// <summary>
	/// 标签归属

	/// </summary>
	public int tabTag;
	/// <summary>
	/// 背景图名

	/// </summary>
	public string picture;
	/// <summary>
	/// 背景图远程URL: (当前目录)(apk目录)(下载目录)

	/// </summary>
	public string pictureUrl;
	/// <summary>
	/// 生效时间
	/// 起 X年X月X日X小X时X分

	/// </summary>
	public string beginTime;
	/// <summary>
	/// 终止时间
	/// 终 X年X月X日X小X时X分

	/// </summary>
	public string endTime;
	/// <summary>
	/// 开服X天之后出现

	/// </summary>
	public int openServiceDays;
	/// <summary>
	/// 标签标题

	/// </summary>
	[TranslateField] //转表时自动转换语言
	public string tabTitle;
	/// <summary>
	/// 内容文本

	/// </summary>
	[TranslateField] //转表时自动转换语言
	public string contentText;
}
