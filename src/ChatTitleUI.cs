using System;
using UnityEngine;

/// <summary>
/// One title in the chat link picker (TitleInfo): its name in its quality colour; clicking links
/// it into the chat input.
/// </summary>
public class ChatTitleUI : BetterScrollObject
{
    public Action<TitleInfo> clickTitleItem;

    public UILabel mLabName;

    public TitleInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (TitleInfo)Data;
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
            mLabName.text = nowInfo.name;
            mLabName.color = nowInfo.qualityColor;
        }
    }

    public void OnClickItem()
    {
        if (nowInfo != null && clickTitleItem != null)
        {
            clickTitleItem(nowInfo);
        }
    }
}
