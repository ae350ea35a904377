/*
 * Shows the name and description of the task config whose id arrives as the first window
 * parameter. The window closes on the close button, on any free click, or on any click UICamera
 * reports.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TaskTipsWindow : MyWindow
{
    UILabel mLabName;
    UILabel mLabDes;
    int mTaskConfigID;
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mLabDes = transform.Find("des").GetComponent<UILabel>();
    }

    protected override List<object> OnGetWndParamList()
    {
       return new List<object>{mTaskConfigID};
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mTaskConfigID = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        // A missing config or a null TaskInfo leaves the labels showing whatever text they already
        // had.
        TaskData tkd = LoaderManager.Instance.GetConfigData<TaskData>(mTaskConfigID);
        if (tkd != null)
        {
            TaskInfo tki = TaskInfo.NewTaskInfo(tkd, 0);
            if (tki != null)
            {
                mLabName.text = tki.taskName;
				// Task type 4 uses the guild name color; every other type uses RGB 255, 204, 0.
				if (tki.taskType == 4)
				{
					mLabName.color = GameUtils.guildNameColor;
				}
				else
				{
                	mLabName.color = GameUtils.RgbToColor(0xFF, 0xCC, 0x00);
				}

                // Drops the first parenthesised part of the text. For example, "Collect herbs
                // (0/5) now" becomes "Collect herbs  now", while text with no '(' is shown
                // unchanged.
                string strInfo = tki.taskInfo.IndexOf('(') == -1? tki.taskInfo : tki.taskInfo.Substring(0, tki.taskInfo.IndexOf('(')) + tki.taskInfo.Substring(tki.taskInfo.IndexOf(')') + 1);
                mLabDes.text = strInfo;
            }
        }
    }
    protected override void OnCloseWindow()
    {
    }
    protected override void OnRegisterEvent()
    {
        TownNoticeManager.Instance.actionFreeClick += OnFreeClick;
        // Both handlers are removed again in OnUnRegister, so they do not outlive the window.
        UICamera.onClick += OnClickGameObject;
    }
    protected override void OnUnRegister()
    {
        TownNoticeManager.Instance.actionFreeClick -= OnFreeClick;
        UICamera.onClick -= OnClickGameObject;
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<TaskTipsWindow>();
    }

    private void OnFreeClick(int _type, Vector3 _pos)
    {
        UIManager.Instance.CloseWindow<TaskTipsWindow>();
    }

    private void OnClickGameObject(GameObject _go)
    {
        UIManager.Instance.CloseWindow<TaskTipsWindow>();
    }

}
