/*
 * Draws one task row in a recycled scroll list from TaskTriggerInfo Data. Selection is decided by
 * the owner's actionIsSelect, and clicks are forwarded through actionClickTask.
 */
using System;
using UnityEngine;

public class TaskUI : BetterScrollObject
{
    public System.Action<TaskTriggerInfo> actionClickTask;
    public System.Func<TaskTriggerInfo, bool> actionIsSelect;

    public UILabel mLabName;//名字
    public UISprite mSprIcon;
    public UISprite mSprSelect;
    public UILabel mLabCount;

    protected override void OnInit()
    {
    }

    public TaskTriggerInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (TaskTriggerInfo)Data;
            }

            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        TaskTriggerInfo info = nowInfo;
        if (info != null)
        {

            // A task type info of type 4 makes the name guild colored. A null type info or any
            // other type falls back to white.
            if (info.GetTaskTypeInfo() != null && info.GetTaskTypeInfo().type == 4)
            {
                mLabName.color = GameUtils.guildNameColor;
            }
            else
            {
                mLabName.color = Color.white;
            }

            mLabName.text = info.showUIName;

            mLabCount.text = info.showUICount;

            // The highlight is evaluated only here, on each refresh. With no predicate, the row is
            // never highlighted.
            if (actionIsSelect != null && actionIsSelect(nowInfo))
            {
                Utils.SetActive(mSprSelect, true);
            }
            else
            {
                Utils.SetActive(mSprSelect, false);
            }
        }
        else
        {
            Utils.SetActive(mSprSelect, false);
        }
    }

    public void OnClickTaskInfo()
    {
        // Rows without Data ignore clicks.
        if (actionClickTask != null && Data != null)
        {
            actionClickTask(nowInfo);
        }
    }
}
