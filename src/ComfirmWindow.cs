using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Question box of GameNotice for the choose / comfirm / cancel notices and for any notice given a
/// button callback. Parameters: { GameNoticeData data, string text, Action&lt;object&gt; ok,
/// Action&lt;object&gt; cancel, object param }. The buttons close the box and then call their
/// callback with param. Questions asked while one is showing wait their turn.
/// </summary>
public class ComfirmWindow : MyWindow
{
    private class ComfirmNode
    {
        public GameNoticeData data;
        public string text;
        public Action<object> ok;
        public Action<object> cancel;
        public object param;
    }

    public UILabel mLabContent;
    public Transform mTrBtnOk;
    public Transform mTrBtnCancel;

    private Queue<ComfirmNode> mQuNode = new Queue<ComfirmNode>();
    private ComfirmNode mCurNode;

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
        ComfirmNode node = new ComfirmNode();
        node.data = (GameNoticeData)_params[0];
        node.text = _params.Count > 1 ? (string)_params[1] : string.Empty;
        node.ok = _params.Count > 2 ? (Action<object>)_params[2] : null;
        node.cancel = _params.Count > 3 ? (Action<object>)_params[3] : null;
        node.param = _params.Count > 4 ? _params[4] : null;
        mQuNode.Enqueue(node);
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mCurNode == null)
        {
            ShowNext();
        }
    }

    protected override void OnCloseWindow()
    {
        mCurNode = null;
        mQuNode.Clear();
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

    private void ShowNext()
    {
        mCurNode = mQuNode.Count > 0 ? mQuNode.Dequeue() : null;
        if (mCurNode == null)
        {
            return;
        }
        mLabContent.text = mCurNode.text;

        GameNoticeType type = mCurNode.data != null ? mCurNode.data.noticeType : GameNoticeType.choose;
        bool showOk;
        bool showCancel;
        switch (type)
        {
            case GameNoticeType.comfirm:
                showOk = true;
                showCancel = false;
                break;
            case GameNoticeType.cancel:
                showOk = false;
                showCancel = true;
                break;
            case GameNoticeType.choose:
                showOk = true;
                showCancel = true;
                break;
            default:
                // A plain notice given callbacks: ok always, cancel when there is one.
                showOk = true;
                showCancel = mCurNode.cancel != null;
                break;
        }
        Utils.SetActive(mTrBtnOk, showOk);
        Utils.SetActive(mTrBtnCancel, showCancel);
    }

    public void OnClickOk()
    {
        ComfirmNode node = Answer();
        if (node != null && node.ok != null)
        {
            node.ok(node.param);
        }
    }

    public void OnClickCancel()
    {
        ComfirmNode node = Answer();
        if (node != null && node.cancel != null)
        {
            node.cancel(node.param);
        }
    }

    /// <summary>
    /// Takes the answered question off the box (showing the next one, or closing the box) before
    /// its callback runs, so the callback may ask a new question.
    /// </summary>
    private ComfirmNode Answer()
    {
        ComfirmNode node = mCurNode;
        mCurNode = null;
        if (mQuNode.Count > 0)
        {
            ShowNext();
        }
        else
        {
            UIManager.Instance.CloseWindow<ComfirmWindow>();
        }
        return node;
    }
}
