using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game (TownNoticeManager.actionCommentShow). Rating opens the store
/// page; either answer closes the request for this session.
/// </summary>
public class CommentWindow : MyWindow
{
    protected override void OnInitWindow()
    {
        mbIndependent = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
    }

    protected override void OnCloseWindow()
    {
        TownNoticeManager.Instance.commentIsOpen = false;
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickComment()
    {
        PlatformAPI.Instance.GotoToGiveScore();
        UIManager.Instance.CloseWindow<CommentWindow>();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<CommentWindow>();
    }
}
