using System;
using UnityEngine;

/// <summary>
/// One task in the chat link picker (TaskInfo): its name; clicking links it into the chat input.
/// </summary>
public class ChatTaskUI : BetterScrollObject
{
    public Action<TaskInfo> clickTaskItem;

    public UILabel mLabName;

    public TaskInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (TaskInfo)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        if (nowInfo != null)
        {
            mLabName.text = nowInfo.taskName;
        }
    }

    public void OnClickItem()
    {
        if (nowInfo != null && clickTaskItem != null)
        {
            clickTaskItem(nowInfo);
        }
    }
}
