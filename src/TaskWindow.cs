/*
 * Shows the player's triggered tasks in a scroll list, with a detail panel for one selected task.
 * When there are no tasks, it shows an empty panel with a preview model instead. RefreshUI
 * rebuilds the list from TaskManager, keeps the current selection or falls back to the first
 * entry, then calls RefreshCurTaskInfo to fill in the description, countdown, drop button and
 * award items. Task, bag and activity events hooked in OnRegisterEvent trigger either this full
 * refresh or only the detail refresh. Each TaskUI row gets callbacks to ask whether it is selected
 * and to report clicks. OnUpdate redraws the countdown each frame, and OnCloseWindow releases the
 * preview render camera.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DraviLix;

public class TaskWindow : MyWindow
{
	/// <summary>
	/// Award widget pool reused across selections; it only grows, and surplus entries are hidden
	/// rather than destroyed.
	/// </summary>
	private List<FinalItemUI> mListAwardItemUI = new List<FinalItemUI>();
	/// <summary>
	/// Filled once by the scroll init callback, so RefreshSelect can redraw every row's highlight.
	/// </summary>
	private List<TaskUI> mListTaskUI = new List<TaskUI>();
	private BetterScrollView mScroll;
	private UILabel mLabTaskDes;
	private Transform mTrTaskCD;
	private UILabel mLabTaskCDValue;
	private UIGrid mGirdAward;
	private Transform mTrDrop;
	private Transform mTrData;
	private Transform mTrEmpty;
	/// <summary>
	/// The selected task, or null when the filtered list is empty; it is matched by reference in
	/// IsSelectTask and in the Contains check of RefreshUI.
	/// </summary>
	private TaskTriggerInfo mTaskTriggerInfo = null;
	/// <summary>
	/// npc模型预览节点
	/// </summary>
	public Transform mTrModel;
	
	/// <summary>
	/// Created lazily by RefreshModel and released in OnCloseWindow.
	/// </summary>
	private RenderCamera mRenderCamera = null;
	
	public UITexture mTexPreviews;
	
	protected override void OnInitWindow ()
	{
		mScroll = transform.Find ("scroll").GetComponent<BetterScrollView> ();
		// Each row the scroll view builds gets the selection query and click handler and is
		// recorded for RefreshSelect.
		mScroll.OnScrollInitFinish = (_list) => {
			foreach (BetterScrollObject obj in _list) {
				TaskUI _ui = (TaskUI)obj;
				_ui.actionIsSelect = IsSelectTask;
				_ui.actionClickTask = OnClickChooseTask;
				mListTaskUI.Add (_ui);
			}
		};
		
		mTrData = transform.Find ("data");
		mLabTaskDes = mTrData.Find ("des").GetComponent<UILabel> ();
		mTrTaskCD = mTrData.Find ("cd");
		mLabTaskCDValue = mTrTaskCD.Find ("value").GetComponent<UILabel> ();
		mGirdAward = mTrData.Find ("award").GetComponent<UIGrid> ();
		mTrDrop = mTrData.Find ("drop");
		mTrEmpty = transform.Find ("empty");
	}
	
	private bool IsSelectTask (TaskTriggerInfo _info)
	{
		// Reference comparison, so a row is highlighted only when TaskManager hands back the very
		// same instance.
		return mTaskTriggerInfo == _info;
	}
	
	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}
	
	protected override void OnSetWndParamList (List<object> _params)
	{
	}
	
	protected override void OnOperateRelatedWindow ()
	{
	}
	
	protected override void OnOpenWindow ()
	{
		AudioSourceManager.Instance.PlayMusic (103);
		
		RefreshUI ();
	}
	
	protected override void OnCloseWindow ()
	{
		if (mRenderCamera != null) {
			mTexPreviews.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera (mRenderCamera);
			mRenderCamera = null;
		}
	}
	
	protected override void OnRegisterEvent ()
	{
		TaskManager.Instance.actionTaskUpdate += OnTaskUpdate;
		TaskManager.Instance.actionTaskAttriUpdate += OnTaskAttriUpdate;
		
		BagManager.Instance.actionBagChange += OnBagChange;
		
		ActivityManager.Instance.actionLivenessActivityOpen += OnLivenessActivityOpen;
	}
	
	protected override void OnUnRegister ()
	{
		TaskManager.Instance.actionTaskUpdate -= OnTaskUpdate;
		TaskManager.Instance.actionTaskAttriUpdate -= OnTaskAttriUpdate;
		
		BagManager.Instance.actionBagChange -= OnBagChange;
		
		ActivityManager.Instance.actionLivenessActivityOpen -= OnLivenessActivityOpen;
	}
	
	protected override void OnUpdate ()
	{
		// The countdown is redrawn only while its node is visible, which RefreshCurTaskInfo ties
		// to isLimitTime.
		if (mTaskTriggerInfo != null && mTaskTriggerInfo.taskInfo != null && mTrTaskCD.gameObject.activeSelf) {
			int lefttime = mTaskTriggerInfo.taskInfo.taskLeftTime;
			if (lefttime > 0) {
				// Seconds are formatted as hh:mm:ss; for example, 3725 gives 3725/3600=1, 125/60=2
				// and 125%60=5, so "01:02:05". At zero or below, the label keeps its last text.
				mLabTaskCDValue.text = (lefttime / 3600).ToString ("00") + ":" + (lefttime % 3600 / 60).ToString ("00") + ":" + (lefttime % 3600 % 60).ToString ("00");
			}
		}
	}

	public void OnClickClose ()
	{
		AudioSourceManager.Instance.PlayMusic (104);
		
		UIManager.Instance.CloseWindow<TaskWindow> ();
	}

	
	private void RefreshUI ()
	{
		List<TaskTriggerInfo> _list = TaskManager.Instance.GetTriggerTaskList (true);
		// Drops only entries whose taskInfo exists with subType 1; entries without taskInfo are
		// kept.
		_list = _list.FindAll (delegate(TaskTriggerInfo obj) {
			return (obj.taskInfo != null && obj.taskInfo.subType != 1) || obj.taskInfo == null;
		});
		if (_list.Count <= 0) {
			mTaskTriggerInfo = null;
		} else {
			// The previous selection survives if it is still listed; otherwise the first entry
			// becomes selected.
			if (mTaskTriggerInfo == null || !_list.Contains (mTaskTriggerInfo)) {
				mTaskTriggerInfo = _list [0];
			}
		}
		
		// Clearing before adding replaces the rows, and ResetPosition scrolls back to the start on
		// every refresh.
		mScroll.ClearData ();
		mScroll.AddItemList<TaskTriggerInfo> (_list);
		mScroll.ResetPosition ();
		
		RefreshCurTaskInfo ();
	}
	
	private void RefreshCurTaskInfo ()
	{
		// With no selection, the preview model is shown in the empty panel.
		if (mTaskTriggerInfo == null) {
			Utils.SetActive (mTrData, false);
			Utils.SetActive (mTrEmpty, true);
			
			RefreshModel ();
		} else {
			Utils.SetActive (mTrData, true);
			Utils.SetActive (mTrEmpty, false);
			
			mLabTaskDes.text = mTaskTriggerInfo.showDes;
			TaskInfo taskinfo = mTaskTriggerInfo.taskInfo;
			if (taskinfo != null) {
				// Entries without taskInfo show neither the countdown nor the drop button.
				Utils.SetActive (mTrTaskCD, taskinfo.isLimitTime);
				Utils.SetActive (mTrDrop, taskinfo.canCancel);
			} else {
				Utils.SetActive (mTrTaskCD, false);
				Utils.SetActive (mTrDrop, false);
			}
			
			TaskTypeInfo typeinfo = mTaskTriggerInfo.GetTaskTypeInfo ();
			if (typeinfo != null) {
				if (typeinfo.awardInfo != null) {
					// Widgets are reused by index and new ones are loaded only past the pool size.
					// For example, with a pool of 3 and 5 awards, 0–2 are reused and 3–4 are
					// created; a later 2-award task shows 0–1 and hides 2–4.
					for (int i = 0; i < typeinfo.awardInfo.awardItemList.Count; i ++) {
						FinalItemUI item = null;
						if (i < mListAwardItemUI.Count) {
							item = mListAwardItemUI [i];
						} else {
							GameObject obj = LoaderManager.Instance.GetUIPrefab ("FinalItemUI", true);
							Utils.SetTransParent (obj, mGirdAward.transform);
							item = obj.GetComponent<FinalItemUI> ();
							mListAwardItemUI.Add (item);
						}
						item.gameObject.SetActive (true);
						item.SetItem (typeinfo.awardInfo.awardItemList [i], false, false, false);
					}
					for (int i = typeinfo.awardInfo.awardItemList.Count; i < mListAwardItemUI.Count; i ++) {
						mListAwardItemUI [i].gameObject.SetActive (false);
					}
					mGirdAward.Reposition ();
				}
			}
			// If the block above did not run, every pooled widget is hidden so the previous task's
			// awards don't linger.
			if (typeinfo == null || typeinfo.awardInfo == null) {
				foreach (FinalItemUI _award in mListAwardItemUI) {
					_award.gameObject.SetActive (false);
				}
			}
		}
	}
	
	private void RefreshSelect ()
	{
		// Rows re-query IsSelectTask so the highlight follows the new selection.
		foreach (TaskUI _task in mListTaskUI) {
			_task.RefreshUI ();
		}
	}
	
	#region 事件响应
	
	private void OnTaskUpdate (TaskInfo _taskinfo)
	{
		RefreshUI ();
	}
	
	private void OnTaskAttriUpdate (TaskInfo _info, DraviLix.TaskAttr _attr)
	{
		switch (_attr) {
		// Only item-removal changes refresh the detail panel; other attributes are ignored.
		case TaskAttr.TASK_ATTR_REMOVE_ITEM:
			RefreshCurTaskInfo ();
			break;
		}
	}
	
	private void OnBagChange (ItemType _type, BagObjectInfo _info)
	{
		// The detail panel is refreshed only when the changed bag item belongs to the selected
		// task.
		if (mTaskTriggerInfo != null && mTaskTriggerInfo.taskInfo != null && _info != null && mTaskTriggerInfo.taskInfo.IsCurTaskItem (_info)) {
			RefreshCurTaskInfo ();
		}
	}
	
	private void OnLivenessActivityOpen ()
	{
		RefreshUI ();
	}
	
	private void OnClickChooseTask (TaskTriggerInfo _riggerinfo)
	{
		// Clicking the already selected task does nothing.
		if (mTaskTriggerInfo != _riggerinfo) {
			mTaskTriggerInfo = _riggerinfo;
			RefreshCurTaskInfo ();
			RefreshSelect ();
		}
	}
	
	public void OnClickDrop ()
	{
		// Entries without taskInfo have no task id to send, so nothing is requested for them.
		if (mTaskTriggerInfo.taskInfo != null) {
			GiveupTaskReq _req = new GiveupTaskReq ();
			_req.taskid = mTaskTriggerInfo.taskInfo.id;
			NetworkManager.Instance.SendMsgToServer (_req);
		}
	}
	
	public void OnClickGo ()
	{
		if (mTaskTriggerInfo == null) {
			return;
		}
		// Tasks that already exist are triggered directly; entries with only type info path-find
		// to that type's npc instead.
		if (mTaskTriggerInfo.taskInfo != null) {
			GameUtils.OnTriggerTask (mTaskTriggerInfo.taskInfo);
		} else {
			if (mTaskTriggerInfo.taskTypeInfo != null) {
				LevelManager.Instance.GoFinder (mTaskTriggerInfo.taskTypeInfo.npcID, null);
			}
		}
	}
	
	private void RefreshModel ()
	{
		// Once a texture is assigned, the model is not rebuilt until OnCloseWindow clears it; the
		// render camera is reused.
		if (mTexPreviews.mainTexture != null) {
			return;
		}
		if (mRenderCamera == null) {
			mRenderCamera = RenderCameraManager.CreateRenderCamera ();
		}
		
		NpcInfo npcinfo = NpcInfo.NewNPCInfo (GameParamData.Instance.showModelID, 0);
		
		// Renders the model id from GameParamData into a 768×768 texture on the preview layer.
		mTexPreviews.mainTexture = mRenderCamera.CreateTexture (768, 768, LayerManager.previewLayer, npcinfo, RenderTextureType.npc, string.Empty, WrapMode.Loop, Vector3.zero);
	}
	#endregion
}
