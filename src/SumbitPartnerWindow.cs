/*
 * Lets the player pick one partner to submit for a task. The TaskInfo supplies the candidates
 * through GetCanSumbitPartnerList, and PetShopSellHeadUI rows report clicks and ask whether they
 * are highlighted. Submitting passes the chosen PartnerInfo to the opener's callback. A partner
 * with a mall skill first goes through a notice whose action performs the hand-over. With nothing
 * chosen, the window shows an empty state with a rendered NPC preview.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SumbitPartnerWindow : MyWindow
{
    public Transform mTrData;
    public Transform mTrTips;
    public Transform mTrEmpty;

    public Transform mTrPartnerTips;
    public UIScrollView mScrollView;
    private PartnerTips mPartnerTips;

    public BetterScrollView mScroll;

    private TaskInfo mTaskInfo;
    private Action<PartnerInfo> actionCallBack;
    private List<PetShopSellHeadUI> mListMallSellPartnerUI = new List<PetShopSellHeadUI>();

    private PartnerInfo mPartnerInfo;

    public Transform mTrModel;
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    protected override void OnInitWindow()
    {
        mbIndependent = true;

        // Rows are wired after the scroll builds them. Clicks go to OnClickChoosePartner, and a
        // row is highlighted when its partner is the same object as mPartnerInfo.
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) =>
        {
            mListMallSellPartnerUI.Clear();
            foreach (BetterScrollObject obj in _list)
            {
                PetShopSellHeadUI ui = (PetShopSellHeadUI)obj;
                ui.actionClickPartner = OnClickChoosePartner;
                ui.actionSelect = (PartnerInfo a) =>
                {
                    return mPartnerInfo == a;
                };
                mListMallSellPartnerUI.Add(ui);
            }
        };

        // The tips prefab is parented under mScrollView, and mTrTips stays hidden until
        // OnRefreshPartnerTips finds a chosen partner.
        GameObject goCardTips = LoaderManager.Instance.GetUIPrefab("PartnerTips", true);
        Utils.SetTransParent(goCardTips, mScrollView.transform);
        mPartnerTips = goCardTips.GetComponent<PartnerTips>();
        Utils.SetActive(mTrTips, false);
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 must be the TaskInfo and index 1 the Action<PartnerInfo>, or the casts throw.
        mTaskInfo = (TaskInfo)_params[0];
        actionCallBack = (Action<PartnerInfo>)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        List<PartnerInfo> list = mTaskInfo.GetCanSumbitPartnerList();

        if (list.Count == 0)
        {
            mPartnerInfo = null;
        }
        else if (mPartnerInfo == null)
        {
            mPartnerInfo = list[0];
        }
        else if (list.Contains(mPartnerInfo))
        {
            mPartnerInfo = null;
        }
        else
        {
            mPartnerInfo = list[0];
        }

        mScroll.ClearData();
        mScroll.AddItemList<PartnerInfo>(list);
        mScroll.ResetPosition();

        OnRefreshPartnerTips();
    }
    protected override void OnCloseWindow()
    {
        mPartnerInfo = null;
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }
    protected override void OnRegisterEvent()
    {
    }
    protected override void OnUnRegister()
    {
        // Calls Rever on every row collected from the last scroll init.
        foreach (PetShopSellHeadUI ui in mListMallSellPartnerUI)
        {
            ui.Rever();
        }
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SumbitPartnerWindow>();
    }

    private void OnClickChoosePartner(PartnerInfo _p)
    {
        // Choosing the same partner again skips the refresh. A new choice makes every row re-check
        // its highlight and redraws the tips.
        if (mPartnerInfo != _p)
        {
            mPartnerInfo = _p;

            foreach (PetShopSellHeadUI ui in mListMallSellPartnerUI)
            {
                ui.RefreshSelect();
            }

            OnRefreshPartnerTips();
        }
    }

    public void OnClickSumbit()
    {
        if (mPartnerInfo == null)
        {
            return;
        }

        // A partner with a mall skill must also have an assistant skill to name. If
        // GetAssistantSkillInfo returns null, the submit stops without any message.
        if (mPartnerInfo.HasMallSkill)
        {
            SkillInfo skillInfo = mPartnerInfo.GetAssistantSkillInfo();
            if (skillInfo == null)
            {
                return;
            }
            // Notice 750 is formatted with the partner name and the skill name. The callback and
            // the close run only inside the action passed to the notice.
            GameNotice.ShowNotice(750, (object a) =>
            {
                if (actionCallBack != null)
                {
                    actionCallBack(mPartnerInfo);
                }

                UIManager.Instance.CloseWindow<SumbitPartnerWindow>();

            }, null, null, mPartnerInfo.name, skillInfo.name);

        }
        else
        {

            // Without a mall skill, the partner is handed over at once and then the window closes.
            if (actionCallBack != null)
            {
                actionCallBack(mPartnerInfo);
            }

            UIManager.Instance.CloseWindow<SumbitPartnerWindow>();
        }
    }

    private void OnRefreshPartnerTips()
    {
        if (mPartnerInfo != null)
        {
            Utils.SetActive(mTrTips, true);

            Utils.SetActive(mTrData, true);

            mPartnerTips.SetPartner(mPartnerInfo);

            // Returns the tips scroll to its start for the newly shown partner.
            mScrollView.ResetPosition();

            Utils.SetActive(mTrEmpty, false);
        }
        else
        {
            Utils.SetActive(mTrData, false);
            Utils.SetActive(mTrTips, false);
            Utils.SetActive(mTrEmpty, true);
			RefreshModel();
        }
    }

	private void RefreshModel()
    {
        // Skips the rebuild when a preview texture already exists. OnCloseWindow clears the
        // texture and releases the camera, so one preview is created per opening.
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }
		if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        NpcInfo npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);

        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, npcInfo, RenderTextureType.npc);
    }
}
