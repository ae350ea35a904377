/*
 * A marquee message editor: it counts the typed text's length live, checks it against the
 * configured limit, and either opens a preview of the announcement or sends it as a broadcast. The
 * same length rule appears in InputChange, OnClickProview and OnClickSend, so the counter, the
 * preview and the send all agree. OnOpenWindow must run first to clear the input and load the
 * limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class PlayerRideoWindow : MyWindow
{
	private Transform mTrChatInput = null;
	private UIInput mInput = null;
	private UILabel mLabNowLength = null;
	private UILabel mLabMaxLength = null;
	private Transform mTrFaceBtn = null;
	/// <summary>
	/// Start value only; OnOpenWindow replaces it with the configured marquee length.
	/// </summary>
	private int lengthlimit = 40;

	protected override void OnInitWindow()
	{
		mTrChatInput = transform.Find("chatInput");

		mTrFaceBtn = mTrChatInput.Find("face");
		mInput = mTrChatInput.transform.Find("input").GetComponent<UIInput>();
		mLabNowLength = transform.Find("limite/now").GetComponent<UILabel>();
		mLabMaxLength = transform.Find("limite/max").GetComponent<UILabel>();
		EventDelegate.Add(this.mInput.onChange, new EventDelegate.Callback(this.InputChange));
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{}

	protected override void OnOperateRelatedWindow ()
	{
		
	}

	protected override void OnOpenWindow ()
	{
		mInput.value = string.Empty;
		lengthlimit = GameParamData.Instance.marqueeNum;

		mLabMaxLength.text = " / " + lengthlimit;
		mLabNowLength.text = "0";
	}

	protected override void OnCloseWindow()
	{}

	protected override void OnRegisterEvent()
	{

	}

	protected override void OnUnRegister()
	{

	}

	protected override void OnUpdate()
	{

	}
	#region 跑马灯
	public void OnClickProview()
	{
		if (string.IsNullOrEmpty(mInput.value))
		{
			GameNotice.ShowNotice(15030);
			return;
		}

		var length = 0;
		// Characters at 0x3000 and above count as two, others as one, so "ab" followed by one CJK
		// character measures 4.
		foreach (var c in mInput.value)
		{
			if (c >= 0x3000)
			{
				length += 2;
			}
			else
			{
				length++;
			}
		}

		if (length > lengthlimit)
		{
			GameNotice.ShowNotice(15031, null, null, lengthlimit.ToString());
			return;
		}

		// The preview gets the text and the master partner's name; the other list slots are null
		// or true as the preview window expects.
		UIManager.Instance.OpenWindowByParamList<AnnouncementWindow>(new List<object>() { null, mInput.value, true, MyTeamInfo.Instance.masterPartner.name, null });
		TownNoticeManager.Instance.ShowAnnounceProview();
	}
	#endregion

	public void OnOpenExpressionWindow()
	{
		var vector = mTrFaceBtn.localPosition;
		// The face button is raised while the expression picker is open and put back at the origin
		// by the close callback.
		vector.y = 307f;
		mTrFaceBtn.localPosition = vector;
		ChatExpressionWindow.OpenExpression(mInput, delegate { mTrFaceBtn.localPosition = Vector3.zero; });
	}

	private void InputChange()
	{
		if (!string.IsNullOrEmpty(mInput.value))
		{
			var length = 0;
			foreach (var c in mInput.value)
			{
				if (c >= 0x3000)
				{
					length += 2;
				}
				else
				{
					length++;
				}
			}

			mLabNowLength.text = string.Empty + length;
			if (length > lengthlimit)
			{
				// Over the limit the counter turns red; otherwise it takes the max label's color.
				mLabNowLength.color = Color.red;
			}
			else
			{
				mLabNowLength.color = mLabMaxLength.color;
			}
		}
		else
		{
			mLabNowLength.text = "0";
			mLabNowLength.color = mLabMaxLength.color;
		}
	}

	public void OnClickSend()
	{
		if (string.IsNullOrEmpty(mInput.value))
		{
			GameNotice.ShowNotice(15030);
			return;
		}

		var length = 0;
		foreach (var c in mInput.value)
		{
			if (c >= 0x3000)
			{
				length += 2;
			}
			else
			{
				length++;
			}
		}

		if (length > lengthlimit)
		{
			GameNotice.ShowNotice(15031, null, null, lengthlimit.ToString());
			return;
		}

		var info = mInput.value;
		// The broadcast channel comes from the notice config found by the s16005 message id.
		var noticeData = LoaderManager.Instance.GetConfigData<GameNoticeData>((int)s16005.MsgId);

		BroadcastReq detail = new BroadcastReq();
		// ASCII spaces become ideographic spaces only after the length check, so the check
		// measures the text as typed.
		info = info.Replace(" ", "　");
		detail.info = info;
		detail.channel = noticeData.channel;
		NetworkManager.Instance.SendMsgToServer(detail);
		TownNoticeManager.Instance.ShowAnnounceSend();
		OnClickClose();
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<PlayerRideoWindow>();
	}
}
