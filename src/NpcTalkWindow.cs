/*
 * Plays a scripted conversation from a StoryTalkInfo one node at a time. OnSetWndParamList stores
 * the info, OnOpenWindow starts at node 0, and RefreshTlak shows the panel for the current node's
 * type. OnStoryGoOn either moves to the next node or closes the window and fires the end callback.
 * A node advances on a close click, on a town notice event carrying a step number, or on OnUpdate
 * timers measured from mTempTime, which RefreshTlak resets for each node. NpcTalkUI draws a
 * speaker's model into a texture through a RenderCamera, and ReleaseRender must run on close to
 * hand that camera back.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class NpcTalkUI : MonoBehaviour
{
    /// <summary>
    /// Shown and hidden together with the name label, so a side with no speaker shows neither.
    /// </summary>
    public Transform mTr;
    public UITexture mTexPreview;
    public UILabel mLabName;
    public UILabel mLabTalk;

    /// <summary>
    /// Created on the first UpdateInfo that has a speaker and kept until ReleaseRender, so later
    /// speakers reuse the same camera.
    /// </summary>
    private RenderCamera mRenderCamera;
    /// <summary>
    /// Last talkinfo drawn on this side. It is compared by reference, so consecutive nodes with the
    /// same speaker keep the existing texture instead of building a new one.
    /// </summary>
    private WinInfo mPreInfo;

    /// <summary>
    /// A null node, or a node without talkinfo, hides this side. The caller passes a fixed layer
    /// per side so the left and right renderers stay on separate layers.
    /// </summary>
    public void UpdateInfo(StoryTalkNode _node, int _layer)
    {
        if (_node == null || _node.talkinfo == null)
        {
            Utils.SetActive(mLabName.transform, false);
            Utils.SetActive(mTr, false);
        }
        else
        {
            Utils.SetActive(mLabName.transform, true);
            Utils.SetActive(mTr, true);

            if (mPreInfo != _node.talkinfo)
            {
                if (mRenderCamera == null)
                    mRenderCamera = RenderCameraManager.CreateRenderCamera();

                mTexPreview.mainTexture = mRenderCamera.CreateTexture(1024, 1024, _layer, _node.talkinfo,
                    RenderTextureType.talk, string.Empty, WrapMode.Loop);
            }

            // Name and text are refreshed on every call, even when the texture is reused.
            mLabName.text = _node.talkinfo.name;
            mLabTalk.text = _node.lanStr;
            mPreInfo = _node.talkinfo;
        }
    }

    /// <summary>
    /// A second call finds the camera field already null and only clears mPreInfo.
    /// </summary>
    public void ReleaseRender()
    {
        if (mRenderCamera != null)
        {
            mTexPreview.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;

        }
        // Cleared even when no camera existed, so the next UpdateInfo always rebuilds the texture.
        mPreInfo = null;
    }
}

public class NpcTalkWindow : MyWindow
{
    public NpcTalkUI mTalkUILeft;
    public NpcTalkUI mTalkUIRight;
    public UILabel mLabLineText;
    public LineCtrl mLineCtr;
    public Transform mCircleMask;

    /// <summary>
    /// Index into talkList of the node on screen, reset to 0 in OnOpenWindow.
    /// </summary>
    private int mNowTalkIndex;
    private StoryTalkNode mNowNode;
    
    /// <summary>
    /// Set only by OnSetWndParamList and handed back unchanged by OnGetWndParamList.
    /// </summary>
    private StoryTalkInfo mStoryTalkInfo;

    /// <summary>
    /// One panel per StoryNodeType, found under the child path "data/&lt;enum name&gt;".
    /// RefreshTlak activates only the panel that matches the current node's type.
    /// </summary>
    private Dictionary<StoryNodeType, Transform> mPanelDict = new Dictionary<StoryNodeType, Transform>();
    /// <summary>
    /// Time.realtimeSinceStartup when the current node appeared, so the OnUpdate timers ignore
    /// Time.timeScale.
    /// </summary>
    private float mTempTime;

    #region 重载接口

    protected override void OnInitWindow()
    {
        mbIndependent = true;
        foreach (StoryNodeType val in System.Enum.GetValues(typeof(StoryNodeType)))
        {
            mPanelDict.Add(val, transform.Find("data/" + val.ToString()));
        }
    }

    protected override List<System.Object> OnGetWndParamList()
    {
        return new List<object>(){mStoryTalkInfo};
    }

    protected override void OnSetWndParamList(List<System.Object> _params)
    {
        mStoryTalkInfo = (StoryTalkInfo)_params[0];
        mbFullScreen = mStoryTalkInfo.needFullScreen;
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mNowTalkIndex = 0;
        RefreshTlak();
    }

    protected override void OnCloseWindow()
    {
        mTalkUILeft.ReleaseRender();
        mTalkUIRight.ReleaseRender();

        if (GuideManager.Instance != null)
        {
            GuideManager.Instance.UpdateGuide();
        }
    }

    public override float alpha
    {
        set
        {
            // The alpha is applied to the Value of every entry in mListOrderPanel.
            for (int i = 0; i < mListOrderPanel.Count; ++i)
            {
                mListOrderPanel[i].Value.alpha = value;
            }
        }
    }

    protected override void OnRegisterEvent()
    {
        // Notices stay paused until OnUnRegister resumes them. actionNpcTalkNext lets other code
        // advance the conversation.
        TownNoticeManager.Instance.PauseShowNotice(true);
        TownNoticeManager.Instance.actionNpcTalkNext += OnNpcTalkNext;
    }

    protected override void OnUnRegister()
    {
        TownNoticeManager.Instance.PauseShowNotice(false);
        TownNoticeManager.Instance.actionNpcTalkNext -= OnNpcTalkNext;
    }

    protected override void OnUpdate()
    {
        //已经在进程中了 自动下一条
        if (mStoryTalkInfo != null && mStoryTalkInfo.isAotoNext)
        {
            // In auto-next mode every node lasts aotoTaskTime seconds, whatever its own time is.
            // Otherwise a node with time > 0 advances by itself, and one with time 0 or less waits
            // for input. For example, a node with time 3 shown at 10.0 advances on the first frame
            // at or after 13.0.
            if (Time.realtimeSinceStartup - mTempTime >= (GameParamData.Instance.aotoTaskTime))
            {
                OnStoryGoOn();
            }
        }
        else if (mNowNode != null && mNowNode.time > 0 && Time.realtimeSinceStartup - mTempTime >= mNowNode.time)
        {
            OnStoryGoOn();
        }
    }
    #endregion

    private void OnNpcTalkNext(int _storyid, int _step)
    {
        // A step behind the current index is ignored. At index 2, step 1 does nothing, while step
        // 2 or higher advances once.
        if (_step >= mNowTalkIndex)
        {
            OnStoryGoOn();
        }
    }

    public void OnClickClose()
    {
        OnStoryGoOn();
    }

    private void RefreshTlak()
    {
        // The timer restarts before the end check, so it is reset even when no node is shown.
        mTempTime = Time.realtimeSinceStartup;

        //剧情播放结束
        if (mNowTalkIndex >= mStoryTalkInfo.talkCount)
        {
            return;
        }

        // The node is kept in mNowNode so OnUpdate can read its time.
        mNowNode = mStoryTalkInfo.talkList[mNowTalkIndex];

        //设置面板
        foreach (StoryNodeType val in System.Enum.GetValues(typeof(StoryNodeType)))
        {
            Utils.SetActive(mPanelDict[val], val == mNowNode.type);
        }

        switch (mNowNode.type)
        {
            // The speaker appears on one side and the other side is cleared with null. Each side
            // always uses the same layer: previewLayer on the left and preview1Layer on the right.
            case StoryNodeType.normal:
                NpcTalkUI talkUI;
                int layer = LayerManager.previewLayer;
                if (mNowNode.isRight)
                {
                    mTalkUILeft.UpdateInfo(null, LayerManager.previewLayer);
                    talkUI = mTalkUIRight;
                    layer = LayerManager.preview1Layer;
                }
                else
                {
                    talkUI = mTalkUILeft;
                    mTalkUIRight.UpdateInfo(null, LayerManager.preview1Layer);
                }

                talkUI.UpdateInfo(mNowNode, layer);
                break;
            case StoryNodeType.wuxing:
                break;
            case StoryNodeType.winctrl:
                //给窗口加个箭头指向
                if (CombatStage.Instance != null)
                {
                    mLabLineText.text = mNowNode.lanStr;
                    if (!string.IsNullOrEmpty(mNowNode.param))
                    {
                        mLineCtr.gameObject.SetActive(true);
                        mCircleMask.gameObject.SetActive(true);
                        // Parameters are separated by the comma character: field 0 is the camp as
                        // an int, field 1 is the slot position, and optional fields 2 and 3 give
                        // the label's local x and y. When more than two fields are present, four
                        // are needed, because par[3] is read. int.Parse throws on any non-numeric
                        // field.
                        string[] par = mNowNode.param.Split(WinUtils.defineCommaSplitChar);
                        WinCombatCamp camp = (WinCombatCamp)(int.Parse(par[0]));
                        int pos = int.Parse(par[1]);

                        if (par.Length > 2)
                        {
                            Vector2 mPos = new Vector2(int.Parse(par[2]), int.Parse(par[3]));
                            mLabLineText.transform.localPosition = mPos;
                        }

                        WinCtrl ctrl = CombatStage.Instance.FindWinCtrlByPos(camp, pos);
                        if (ctrl != null)
                        {
                            // Takes the model's mid-height point (position plus half of
                            // modelHeight) to screen space with the main camera, then into UI
                            // world space with UICamera, then into the label parent's local space.
                            // That puts it in the same space as the label's localPosition.
                            Vector3 three = UnityEngine.Camera.main.WorldToScreenPoint(ctrl.position + new Vector3(0, ctrl.modelHeight/2f, 0));
                            Vector3 mapPos = UICamera.mainCamera.ScreenToWorldPoint(three);
                            Vector2 two = mLabLineText.transform.parent.InverseTransformPoint(mapPos);
                            // The line starts 125 units to the right of the target for the Enemy
                            // camp and 125 units to the left otherwise, and ends at the label. The
                            // circle mask is centred on the target itself.
                            mLineCtr.Connect(camp == WinCombatCamp.Enemy ? two+new Vector2(125,0): two -new Vector2(125,0), mLabLineText.transform.localPosition);
                            mCircleMask.localPosition = two;
                        }
                    }
                    else
                    {
                        mLineCtr.gameObject.SetActive(false);
                        mCircleMask.gameObject.SetActive(false);
                    }
                }
                break;
            default:
                break;
        }

        // Each node shown, including the first, sends its index together with beginStoryid.
        if (mStoryTalkInfo.needSync)
        {
            MsgManager.Instance.SendTeamTalkReq(mStoryTalkInfo.beginStoryid, mNowTalkIndex);
        }
    }

    private void OnEndCallBack()
    {
        // The callback receives the StoryTalkInfo's npcInfo.
        if (mStoryTalkInfo.actionOpCallBack != null)
        {
            mStoryTalkInfo.actionOpCallBack(mStoryTalkInfo.npcInfo);
        }
    }

    private void OnStoryGoOn()
    {
        // With talkCount 3, the index goes 0 to 1 to 2. At index 2 the window closes first, and
        // the end callback fires after that.
        if (mNowTalkIndex + 1 < mStoryTalkInfo.talkCount)
        {
            mNowTalkIndex++;
            RefreshTlak();
        }
        else
        {
            UIManager.Instance.CloseWindow<NpcTalkWindow>(true);
            OnEndCallBack();
        }
    }
}
