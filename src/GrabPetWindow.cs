/*
 * Lets the player try to catch the NPC passed in as the window parameter, using one of a
 * configured set of items, and plays the result on a rendered preview of that NPC. Opening fills
 * the scroll list from a comma-separated item id list and renders the NPC. Clicking an item runs
 * checks, sends a catch request and sets mbShowing. The server's result starts a timed sequence of
 * animations and effects that ends by clearing mbShowing. While mbShowing is set, closing and
 * further item use are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrabPetWindow : MyWindow
{
    public TweenScale mTweenPreview;
    public UITexture mTexPreview;

    public BetterScrollView mScrollItem;
    public GameObject mGoUIEffect;
    public Transform mTrStart;
    public Transform mTrTarget;

    protected RenderCamera mRenderCamera;
    protected UIEffect mUIEffect;
    private NpcInfo mNpcInfo;

    private bool mbShowing;

    /// <summary>
    /// Filled by the scroll view's init callback rather than at open; OnRefreshBag walks it so
    /// every item cell refreshes when the bag changes.
    /// </summary>
    protected List<GrabPetItemUI> mListCombatItemUI = new List<GrabPetItemUI>();

    protected override void OnInitWindow()
    {
        mbIndependent=true;
        // Runs once the scroll view has built its cell objects; each cell is cast to GrabPetItemUI
        // and its use action is wired to OnClickUseItem, so clicks on list cells reach this
        // window.
        mScrollItem.OnScrollInitFinish=delegate (BetterList<BetterScrollObject> _list ) 
        {
            mListCombatItemUI.Clear();
            foreach(BetterScrollObject _item in _list)
            {
                GrabPetItemUI item=_item as GrabPetItemUI;
                item.actionUseItem = OnClickUseItem;
                mListCombatItemUI.Add(item);
            }
            };
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mNpcInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mNpcInfo = _params[0] as NpcInfo;
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        mTexPreview.transform.localScale = Vector3.one;

        // Each id in the comma list becomes an ItemInfo built with 0 as its second argument, kept
        // in list order; the real stock is read from the bag only when an item is clicked.
        List<int> iditems = Utils.GetIntListByComma(GameParamData.Instance.grabPetItemID);
        List<ItemInfo> listinfo = new List<ItemInfo>();
        for (int i = 0; i < iditems.Count; i++)
        {
            ItemInfo itemData = ItemInfo.NewItemInfo(iditems[i], 0);
            listinfo.Add(itemData);
        }

        mScrollItem.ClearData();
        mScrollItem.AddItemList(listinfo);
        mScrollItem.ResetPosition();
        RefreshNormalModel();

        mbShowing=false;
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        TownNoticeManager.Instance.actionGrabPetResult+=OnGrabPetResult;

        BagManager.Instance.frameActionBagChange.mianAction += OnRefreshBag;
    }

    protected override void OnUnRegister()
    {
        TownNoticeManager.Instance.actionGrabPetResult-=OnGrabPetResult;

        BagManager.Instance.frameActionBagChange.mianAction -= OnRefreshBag;
        // The render camera is created lazily by the model refresh methods, so releasing it here
        // and clearing the texture makes the next open create a fresh one.
        if(mRenderCamera != null)
        {
            mTexPreview.mainTexture=null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera=null;
        }
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        if(mbShowing)
            return;
        UIManager.Instance.CloseWindow<GrabPetWindow>();
    }

    private void OnClickUseItem(ItemInfo _item)
    {
        // The checks run in order, and the first one that fails stops the attempt. If the team
        // level is below the NPC's needLevel, notice 683 shows the required level. If the bag
        // holds no copies, the item tips open in get-only mode. If the partner roster is full,
        // notice 1005 is shown.
        if(_item==null||mbShowing)
            return;
        if (mNpcInfo.needLevel > MyTeamInfo.Instance.level)
        {
            GameNotice.ShowNotice(683, null, null, null, mNpcInfo.needLevel.ToString());
            return;
        }
        int count = BagManager.Instance.GetItemCountByConfigID(_item.configID);
        if(count <= 0)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>(){_item,ItemTipsOpenType.onlyget});
            return;
        }
        if(MyTeamInfo.Instance.partnerCount>=MyTeamInfo.Instance.maxPartnerCount)
        {
            GameNotice.ShowNotice(1005);
            return;
        }
        PetCatchReq msg=new PetCatchReq();
        msg.npcid=mNpcInfo.configID;
        msg.itemid=_item.configID;
        NetworkManager.Instance.SendMsgToServer(msg);
        // Set only after the request is sent, and it stays set until the result sequence's
        // callback clears it.
        mbShowing=true;
    }


    private void OnRefreshBag(FrameAction _faction)
    {
        foreach(GrabPetItemUI itemUI in mListCombatItemUI)
        {
            itemUI.RefreshUI();
        }
    }



    /// <summary>
    /// _configid is the item that was used and selects the effect ids; a _petid above 0 means the
    /// catch succeeded and is the new partner's id, otherwise the failure effect plays.
    /// </summary>
    private void OnGrabPetResult(int _configid,long _petid)
    {
        ItemInfo itemData = ItemInfo.NewItemInfo(_configid, 0);
        if(itemData==null)
            return;
        // Runs at the end of either effect sequence. On success it opens PetGetWindow for the
        // partner found by id; in both cases it clears mbShowing so the window accepts input
        // again. The this==null check uses Unity's destroyed-object comparison to skip the work if
        // the window is gone.
        Action callback=()=>
        {
            if(this==null)
                return;
            if(_petid>0)
            {
                PartnerInfo petInfo=MyTeamInfo.Instance.FindPartnerById(_petid);
                if(petInfo!=null)
                    UIManager.Instance.OpenWindowByParamList<PetGetWindow>(new List<object>() { petInfo,GameMonthCardPetType.grabpet ,true});
            }
            mbShowing=false;
        };
        if(_petid>0)
            ShowSuccessEffect(itemData.effectId,callback);
        else
            ShowFailEffect(itemData.failEffectId, callback);
    }



    /// <summary>
    /// At 0.5s the preview switches to the struggle animation, and at 1.75s the preview tween plays
    /// forward. At 3.4s the callback runs, the tween reverses, the normal model returns and the
    /// particle goes back to the pool. If the effect could not be shown, the callback runs at once.
    /// </summary>
    private void ShowSuccessEffect(int effectId, Action _callback)
    {
        if( mRenderCamera != null)
        {
            if(mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoUIEffect, 100);
            }
            ParticleCtrl effectpc = GameUtils.ShowUIEffect(null, mUIEffect, effectId);
            if(effectpc!=null)
            {
                Timer timerWobble = Timer.CreateTimer();
                timerWobble.Start(0.50f, () =>
                    {
                        if(this == null)
                            return;
                        RefreshStruggkeModel();
                    });
                Timer timerDo = Timer.CreateTimer();
                timerDo.Start(1.75f, () =>
                    {
                        if(this == null)
                            return;
                        mTweenPreview.PlayForward();
                    });
                Timer timerComplete = Timer.CreateTimer();
                timerComplete.Start(3.40f, () =>
                    {
                        if(this == null)
                            return;
                        _callback();
                        mTweenPreview.PlayReverse();
                        RefreshNormalModel();
                        ParticleCtrlPool.Instance.RevertParticleCtrl(effectId, effectpc);
                    });
            }
            else
            {
                _callback();
            }
        }
    }

    /// <summary>
    /// Follows the ShowSuccessEffect timeline, except that at 1.5s a second UI effect, 1035, is
    /// shown instead of the preview tween, and nothing is reversed at 3.4s.
    /// </summary>
    private void ShowFailEffect(int effectId, Action _callback)
    {
        if (mRenderCamera != null)
        {
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoUIEffect, 100);
            }
            ParticleCtrl effectpc = GameUtils.ShowUIEffect(null, mUIEffect, effectId);
            if (effectpc != null)
            {
                Timer timerWobble = Timer.CreateTimer();
                timerWobble.Start(0.50f, () =>
                {
                    if (this == null)
                        return;
                    RefreshStruggkeModel();
                });
                Timer timerDo = Timer.CreateTimer();
                timerDo.Start(1.5f, () =>
                {
                    if (this == null)
                        return;
                    GameUtils.ShowUIEffect(null, mUIEffect, 1035);
                });
                Timer timerComplete = Timer.CreateTimer();
                timerComplete.Start(3.40f, () =>
                {
                    if (this == null)
                            return;
                    _callback();
                    RefreshNormalModel();
                    ParticleCtrlPool.Instance.RevertParticleCtrl(effectId, effectpc);
                });
            }
            else
            {
                _callback();
            }
        }
    }

    private void RefreshNormalModel()
    {
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // Renders mNpcInfo into a 768 by 768 texture on the preview layer with no animation name;
        // RefreshStruggkeModel differs only in passing the Struggle animation name.
        mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mNpcInfo,RenderTextureType.npc,string.Empty);
    }

    private void RefreshStruggkeModel()
    {
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mNpcInfo, RenderTextureType.npc,mNpcInfo.GetCurAniName(ModleActionType.Struggle));
    }



    public void OnClickOpenHandbook()
    {
        UIManager.Instance.OpenWindowByParam<HandBookWindow>(HandBookPage.book);
    }
}
