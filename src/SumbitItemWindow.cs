/*
 * Lets the player pick one bag item to submit for a task and hands the pick back through a
 * callback. The opener passes a TaskInfo and an Action<BagObjectInfo>. OnOpenWindow filters the
 * bag by the task's item type and need, pads the list to twenty slots and fills the recycled
 * scroll. Slots report clicks to OnClickItem, which updates mNowBagObjectInfo, has every slot
 * re-check its highlight and redraws the tips panel. When nothing is chosen, an empty state with a
 * rendered NPC preview is shown instead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SumbitItemWindow : MyWindow
{
    public Transform mTrEmpty;
    public Transform mTrItemTips;
    public UIScrollView mScrollView;

    private ItemTips mItemTips;
    private EquipTips mEquipTips;

    public Transform mTrData;
    public Transform mTrTips;
    public BetterScrollView mScroll;

    public UILabel mLabExpCount;

    private TaskInfo mTaskInfo;
    private Action<BagObjectInfo> actionCallBack;
    /// <summary>
    /// Holds the slot components the scroll reported, refilled each time its init callback runs.
    /// OnClickItem uses it to refresh highlights.
    /// </summary>
    private List<SumbitItemUI> mListSimpleBagItemUI = new List<SumbitItemUI>();

    private BagObjectInfo mNowBagObjectInfo;

    public Transform mTrModel;
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    protected override void OnInitWindow()
    {
        mbIndependent = true;

        // Wires every slot the scroll reports after init. Clicks go to OnClickItem, and a slot is
        // highlighted when its item is the same object as mNowBagObjectInfo.
        mScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list)=>
        {
            mListSimpleBagItemUI.Clear();
            foreach (BetterScrollObject obj in _list)
            {
                SumbitItemUI ui = (SumbitItemUI)obj;
                ui.actionClickItem = OnClickItem;
                ui.actionIsSelect = (BagObjectInfo a) =>
                {
                    return mNowBagObjectInfo == a;
                };
                mListSimpleBagItemUI.Add(ui);
            }
        };

        // Both tips prefabs are parented under mScrollView and start hidden. OnRefreshItemTips
        // shows only the one that matches the chosen item's type.
        GameObject goItemTips = LoaderManager.Instance.GetUIPrefab("ItemTips", true);
        Utils.SetTransParent(goItemTips, mScrollView.transform);
        mItemTips = goItemTips.GetComponent<ItemTips>();
        mItemTips.SetCollider();
        mItemTips.SetScrollView(mScrollView);
        Utils.SetActive(mItemTips.transform, false);

        GameObject goEquipTips = LoaderManager.Instance.GetUIPrefab("EquipTips", true);
        Utils.SetTransParent(goEquipTips, mScrollView.transform);
        mEquipTips = goEquipTips.GetComponent<EquipTips>();
        Utils.SetActive(mEquipTips.transform, false);
    }

    protected override List<object> OnGetWndParamList()
    {
        // Returns the same two values, in the same order, that OnSetWndParamList reads.
        return new List<object>() { mTaskInfo, actionCallBack};
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The parameter order is fixed: index 0 is the TaskInfo and index 1 is the callback. A
        // shorter list or other types make this throw.
        mTaskInfo = (TaskInfo)_params[0];
        actionCallBack = (Action<BagObjectInfo>)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        List<BagObjectInfo> list;
        // An itemType of 0 selects equipment matched with isTaskNeed. Any other value selects
        // plain items whose taskNeed equals the task's. In both cases only items whose place is
        // BAG are offered.
        if (mTaskInfo.itemType == 0)
        {
            list = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.equip, (BagObjectInfo a) =>
            {
                return a.place == Place.BAG && ((EquipInfo)a).isTaskNeed(mTaskInfo.itemTaskNeed);
            });
        }
        else
        {
            list = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.item, (BagObjectInfo a) =>
            {
                return a.place == Place.BAG && ((ItemInfo)a).taskNeed == mTaskInfo.itemTaskNeed;
            });
        }

        if (mNowBagObjectInfo != null && !list.Contains(mNowBagObjectInfo))
        {
            mNowBagObjectInfo = null;
        }

		if (list.Count > 0 && mNowBagObjectInfo == null)
        {
			mNowBagObjectInfo = list[0];
		}
        else
		{
        	mNowBagObjectInfo = null;
		}

        // Pads with nulls so the grid always shows at least twenty slots. For example, 3 matches
        // give 3 items and 17 empty slots; a list already at twenty or more is left as is.
        for (int i = list.Count; i < 20; i++)
        {
            list.Add(null);
        }



        mScroll.ClearData();
        mScroll.AddItemList<BagObjectInfo>(list);
        mScroll.ResetPosition();

        OnRefreshItemTips();

    }
    protected override void OnCloseWindow()
    {
        // Clearing the choice and releasing the render camera lets the next opening start fresh
        // and build a new preview.
        mNowBagObjectInfo = null;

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
        if (mItemTips != null)
        {
            mItemTips.Revert();
        }
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SumbitItemWindow>();
    }

    private void OnClickItem(BagObjectInfo _baginfo)
    {
        // Clicking the current choice again does nothing. Otherwise every slot re-evaluates its
        // highlight against the new choice.
        if (mNowBagObjectInfo != _baginfo)
        {
            mNowBagObjectInfo = _baginfo;

            foreach (SumbitItemUI ui in mListSimpleBagItemUI)
            {
                ui.RefreshSelect();
            }

            OnRefreshItemTips();
        }
    }

    public void OnClickSumbit()
    {
        // With no choice the button does nothing and the window stays open.
        if (mNowBagObjectInfo == null)
        {
            return;
        }

        if (actionCallBack != null)
        {
            actionCallBack(mNowBagObjectInfo);
        }

        UIManager.Instance.CloseWindow<SumbitItemWindow>();
    }

    private void OnRefreshItemTips()
    {
        if (mNowBagObjectInfo != null)
        {
            Utils.SetActive(mTrTips, true);

            Utils.SetActive(mItemTips.transform, mNowBagObjectInfo.itemType == DraviLix.ItemType.item);
            Utils.SetActive(mEquipTips.transform, mNowBagObjectInfo.itemType == DraviLix.ItemType.equip);

            if (mNowBagObjectInfo.itemType == DraviLix.ItemType.item)
            {
                mItemTips.SetItem((ItemInfo)mNowBagObjectInfo,false,false);

                // The task value is divided by 10 before it is formatted into language entry
                // 100075, so 25 shows as 2.5.
                mLabExpCount.text = LanguageManager.Instance.GetLanguage(100075, ((ItemInfo)mNowBagObjectInfo).taskValue / 10f);
            }
            else if (mNowBagObjectInfo.itemType == DraviLix.ItemType.equip)
            {
                mEquipTips.SetEquip((EquipInfo)mNowBagObjectInfo, null);

                mLabExpCount.text = LanguageManager.Instance.GetLanguage(100075, ((EquipInfo)mNowBagObjectInfo).GetTaskValue() / 10f);
            }

            mScrollView.ResetPosition();

            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mTrData, true);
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
        // An assigned texture means the preview was already built during this opening.
        // OnCloseWindow clears it, so the preview is rebuilt at most once per opening.
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }
		if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // The model id comes from GameParamData.showModelID and is rendered to a 768 by 768
        // texture on the preview layer.
        NpcInfo npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);

        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, npcInfo, RenderTextureType.npc);
    }
}
