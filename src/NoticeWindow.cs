/*
 * Queues notices that arrive as window parameters and releases at most one every 0.3 s, routing it
 * by noticeType to a notice stack or a popnotice stack. Each stack takes a hidden node from its
 * pool queue. If the pool is empty, it reuses the oldest shown node once the cap is reached (5 or
 * 4), or else clones the template. The newest node goes to index 0, and every shown node is
 * restacked. The public OnFinishShow methods hide the oldest node and return it to its pool.
 * OnCheckState then closes the window once nothing is shown or waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NoticeWindow : MyWindow
{
	protected class NoticeStData
	{
		public GameNoticeData mData;

		public string mStrInfo;

		public NoticeStData(GameNoticeData _data, string _str)
		{
			mData = _data;
			mStrInfo = _str;
		}
	}

	private static int popmaxShowCount = 4;

	private static int maxShowCount = 5;

	public Transform mTrNotice;

	public NoticeNodeUI mGoNoticeNode;

	public Transform mTrPopnotice;

	public NoticeNodeUI mGoPopnoticeNode;

	private float mUpdateLastTime;

	private Queue<NoticeNodeUI> mQuNotice = new Queue<NoticeNodeUI>();

	private GameNoticeData mData;

	private string mStrInfo;

	public List<NoticeNodeUI> mListShowingNotice = new List<NoticeNodeUI>();

	public List<NoticeNodeUI> mListShowingPopNotice = new List<NoticeNodeUI>();

	private Queue<NoticeNodeUI> mQuPopnotice = new Queue<NoticeNodeUI>();

	private Queue<NoticeNodeUI> mQuShowingPopnotice = new Queue<NoticeNodeUI>();

	private Queue<NoticeStData> mQu = new Queue<NoticeStData>();

	private float mLastTime;

	protected override void OnInitWindow()
	{
		mbIndependent = true;
		mbLockDepth = true;
		Utils.SetActive(mGoNoticeNode.transform, false);
		// The template node goes into the pool hidden, so the first notice reuses it instead of
		// cloning.
		mQuNotice.Enqueue(mGoNoticeNode);
		Utils.SetActive(mGoPopnoticeNode.transform, false);
		mQuPopnotice.Enqueue(mGoPopnoticeNode);
	}

	protected override List<object> OnGetWndParamList()
	{
		return null;
	}

	protected override void OnSetWndParamList(List<object> _params)
	{
		// Expects index 0 to be the GameNoticeData and index 1 the text; each call queues one
		// notice.
		mQu.Enqueue(new NoticeStData((GameNoticeData)_params[0], (string)_params[1]));
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
	}

	protected override void OnCloseWindow()
	{
	}

	protected override void OnRegisterEvent()
	{
	}

	protected override void OnUnRegister()
	{
	}

	protected override void OnUpdate()
	{
		// With three notices queued, they are released about 0.3 s apart.
		if (GameTime.time - mUpdateLastTime > 0.3f)
		{
			mUpdateLastTime = GameTime.time;
			if (mQu.Count > 0)
			{
				NoticeStData noticeStData = mQu.Dequeue();
				mData = noticeStData.mData;
				mStrInfo = noticeStData.mStrInfo;
				if (mData.noticeType == GameNoticeType.notice)
				{
					OnShowNotice();
				}
				else if (mData.noticeType == GameNoticeType.popnotice)
				{
					OnShowPopnotice();
				}
			}
		}
	}

	private void OnShowNotice()
	{
		NoticeNodeUI noticeNodeUI;
		if (mQuNotice.Count > 0)
		{
			noticeNodeUI = mQuNotice.Dequeue();
		}
		else
		{
			// The oldest shown node is moved to the front with new text, without being hidden.
			if (mListShowingNotice.Count >= maxShowCount)
			{
				noticeNodeUI = mListShowingNotice[mListShowingNotice.Count - 1];
				mListShowingNotice.RemoveAt(mListShowingNotice.Count - 1);
			}
			else
			{
				GameObject original = UnityEngine.Object.Instantiate(mGoNoticeNode.gameObject) as GameObject;
				Utils.SetTransParent(original, mTrNotice);
				noticeNodeUI = original.transform.GetComponent<NoticeNodeUI>();
			}
		}
		noticeNodeUI.mLabInfo.text = mStrInfo;
		Utils.SetActive(noticeNodeUI.transform, true);
		Utils.RePlayForward(noticeNodeUI.transform);
		mListShowingNotice.Insert(0, noticeNodeUI);
		// Nodes are stacked from index 0 upward, each offset by label height plus 10. With heights
		// 20 then 30, they sit at y=30 and y=70.
		float num = 0f;
		for (int i = 0; i < mListShowingNotice.Count; i++)
		{
			num += (float)mListShowingNotice[i].mLabInfo.height + 10f;
			Utils.SetLocalPositionY(mListShowingNotice[i].transform, num);
		}
	}

	public void OnFinishShowNotice()
	{
		if (mListShowingNotice.Count > 0)
		{
			// The oldest node is removed, whichever node's display actually finished.
			NoticeNodeUI noticeNodeUI = mListShowingNotice[mListShowingNotice.Count - 1];
			mListShowingNotice.RemoveAt(mListShowingNotice.Count - 1);
			Utils.SetActive(noticeNodeUI.transform, false);
			mQuNotice.Enqueue(noticeNodeUI);
		}
		OnCheckState();
	}

	private void OnShowPopnotice()
	{
		// A popnotice arriving within 0.7 s of the previous one is not shown, and since it was
		// already dequeued it is not retried.
		if (!(GameTime.time - mLastTime <= 0.7f))
		{
			mLastTime = GameTime.time;
			NoticeNodeUI noticeNodeUI;
			if (mQuPopnotice.Count > 0)
			{
				noticeNodeUI = mQuPopnotice.Dequeue();
			}
			else
			{
				if (mListShowingPopNotice.Count >= popmaxShowCount)
				{
					noticeNodeUI = mListShowingPopNotice[mListShowingPopNotice.Count - 1];
					mListShowingPopNotice.RemoveAt(mListShowingPopNotice.Count - 1);
					// The reused node is filtered out of the showing queue, so re-enqueuing it
					// below does not leave it in the queue twice.
					mQuShowingPopnotice = new Queue<NoticeNodeUI>(mQuShowingPopnotice.Where(n => n != noticeNodeUI));
				}
				else
				{
					GameObject original = UnityEngine.Object.Instantiate(mGoPopnoticeNode.gameObject) as GameObject;
					Utils.SetTransParent(original, mTrPopnotice);
					noticeNodeUI = original.transform.GetComponent<NoticeNodeUI>();
				}
			}
			noticeNodeUI.mLabInfo.text = mStrInfo;
			mQuShowingPopnotice.Enqueue(noticeNodeUI);
			Utils.SetActive(noticeNodeUI.transform, true);
			Utils.RePlayForward(noticeNodeUI.transform);
			mListShowingPopNotice.Insert(0, noticeNodeUI);
			float num = 0f;
			for (int i = 0; i < mListShowingPopNotice.Count; i++)
			{
				num += (float)mListShowingPopNotice[i].mLabInfo.height + 10f;
				Utils.SetLocalPositionY(mListShowingPopNotice[i].transform, num);
			}
		}
	}

	public void OnFinishShowPopnotice()
	{
		if (mListShowingPopNotice.Count > 0)
		{
			// The list entry and the queued node are removed separately; both hold the showing
			// nodes in the same order, so the removed entry is the node that gets hidden.
			mListShowingPopNotice.RemoveAt(mListShowingPopNotice.Count - 1);
		}
		if (mQuShowingPopnotice.Count > 0)
		{
			NoticeNodeUI noticeNodeUI = mQuShowingPopnotice.Dequeue();
			Utils.SetActive(noticeNodeUI.transform, false);
			mQuPopnotice.Enqueue(noticeNodeUI);
		}
		OnCheckState();
	}

	private void OnCheckState()
	{
		// The popnotice side is checked through the showing queue; the window stays open while any
		// notice is queued but not yet shown.
		if (mListShowingNotice.Count == 0 && mQuShowingPopnotice.Count == 0 && mQu.Count == 0)
		{
			UIManager.Instance.CloseWindow<NoticeWindow>(false);
		}
	}
}
