using UnityEngine;

/// <summary>
/// Row of the tutorial guide table, one per step. The target control is found by window name plus
/// control path.
/// </summary>
[System.Serializable]
public class GuideData
{
	public int id;//编号
	public int type;//面板类型
    public int key;  //密钥判断
	public int blackScreen; //黑屏（1）
	public string wndName;//目标窗口名字
	public string uiPath;//目标窗口控件路径
	public string param;//参与的参数
	public int effectID;//特效ID
	public int noticeType;//提示框出现位置
	public float noticeX;//坐标系X
	public float noticeY;//坐标系Y
	public int noticeLanID;//提示语ID
	/// <summary>
	/// -1 marks a turning point and 1 a half turning point.
	/// </summary>
	public int normalPoint;//是否转折点（-1 转折点  1 半转折点）
	public int needTaskID;//需要特定任务
	public int storyID;//剧情ID
	public int openLevel;//开放等级
	public int mobID;//头像ID
	/// <summary>
	/// Vector3 is a Unity type that serializes as a struct.
	/// </summary>
	public Vector3 arrowOffset;//箭头偏移值
	public int activityOpen;//活动开启(与任务ID一致)
	public float delayTime;//延迟时间
	/// <summary>
	/// After this step, the next step depends on whether a window is open.
	/// </summary>
	public int backStepHasWindow;//后置步骤(有窗口)
	public int backStepNoWindow;//后置步骤(没有窗口)
	public int needBreak;//等级需要的转生
	public int arrowDirection;//新手提示面板炮筒位置
	public int point_type;//是否等待完成
	/// <summary>
	/// Skip flag is 1 or -1, not 0 or 1.
	/// </summary>
	public int skip;//判断是否跳过对话 1/-1
	public int skipType;//对话在剧情跳过的位置
	/// <summary>
	/// Per-round drag coordinates are kept as one raw string.
	/// </summary>
	public string num;//每轮拖动出现在的坐标
}
