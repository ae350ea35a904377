/*
 * Window for picking one jewel from the bag for a gem-combine slot. Open parameters arrive in the
 * fixed order: selected item, CombinItemInfo, callback. A row of group tabs built from every
 * GemCombinData entry sets id. RefreshBag then lists the bag jewels of that group, minus those
 * counted in LiveManager.mMakeNeedJewelListId, filtered by CombinItemInfo.canaddgemlevel and
 * sorted by mSortPage. Choosing a row hands it to the callback and closes the window. An empty
 * list shows a rendered model preview, and its render camera is released on close.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using System;

public class BagObjectSelectWindow : MyWindow
{
	public BetterScrollView mBagScroll;
	public UILabel mLabSortPage;
	public UISprite mSprSortPageSpr;
	Vector3 sortbtnpos;
    public UILabel mLabText;
    public Transform mTrData;
	
    private BagObjectInfo mSelectItem;
    private Action<BagObjectInfo> actionCallBack;

    private CombinItemInfo mCombinItemInfo; 

    /// <summary>
    /// Indexes both the sort-label text table and BagSortType; it is replaced through the
    /// page-select window.
    /// </summary>
    private int mSortPage = 3;
	public Transform SortPos;
    public UILabel mLabEmpty;
	
	public UIScrollView mSubTypeScroll;
	List<BagObSelectUI> mListSubTypeUI = new List<BagObSelectUI>();
    /// <summary>
    /// 1-based GemCombinData id of the selected group tab; tab i carries id i + 1.
    /// </summary>
    private int id = 1;
    public GameObject mGoSubTypeUI;
    public UIGrid mGrid;

    //model
    public Transform mTrModel;
    private RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    private List<int> mMakeNeedJewelListId = new List<int>();
    protected override void OnInitWindow()
    {
        mBagScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (var item in _list)
            {
                BagObjectSelectItemUI ui = item as BagObjectSelectItemUI;

                ui.actionClickChosseItem = OnClickChosseItem;
                ui.actionIsSelect = IsSelectItem;
            }
        };

		InitSubType();
    }


    protected override List<object> OnGetWndParamList()
    {
        // Same order that OnSetWndParamList reads.
        return new List<object>() { this.mSelectItem, mCombinItemInfo, actionCallBack };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mSelectItem = (BagObjectInfo)_params[0];
        mCombinItemInfo = (CombinItemInfo)_params[1];
        actionCallBack = (Action<BagObjectInfo>)_params[2];
    }

    protected override void OnOperateRelatedWindow()
    {
        
    }

    protected override void OnOpenWindow()
    {

        mTrData.localPosition = Vector3.zero;

        BagObjectInfo info = mCombinItemInfo.GetTargetItem(0);

        mLabText.text = LanguageManager.Instance.GetLanguage(630);
      
        RefreshBag();
    }

    private void RefreshBag()
    {
        string[] langList = LanguageManager.Instance.GetLanguageBuf(434);
        mLabSortPage.text = langList[mSortPage];
        List<GemCombinData> list = LoaderManager.Instance.GetAllConfigData<GemCombinData>();

        // list[id - 1] relies on the same position-to-id mapping that InitSubType uses to number
        // the tabs.
        mLabEmpty.text = LanguageManager.Instance.GetLanguage(mCombinItemInfo.canaddgemlevel > 1 ? 1781 : 1780,
            "Lv." + mCombinItemInfo.canaddgemlevel, LanguageManager.Instance.GetLanguage(list[id - 1].groupLid));
        GemCombinData gData = LoaderManager.Instance.GetConfigData<GemCombinData>(id);
        // An unknown group id returns before ClearData, leaving the list and preview as they were.
        if (gData == null)
        {
            return;
        }
        // Comma-separated ids of the jewels allowed in this group.
        List<int> jeList = Utils.GetIntListByComma(gData.useItems);
        List<BagObjectInfo> temp = BagManager.Instance.GetItemListByItemType(ItemType.item, 
            delegate(BagObjectInfo a)
        {
            return ((ItemInfo)a).subType == ItemSubType.jewel && a.place == Place.BAG;
        }
        );
        List<BagObjectInfo> jeList0 = new List<BagObjectInfo >();
        for (int i = 0; i < temp.Count; i++)
        {
            // Each bag jewel becomes a new entry built from its configID and carrying the bag
            // count; the decrements below change these entries.
            ItemInfo iteminfo = ItemInfo.NewItemInfo(temp[i].configID);
            iteminfo.count = temp[i].count;
            jeList0.Add(iteminfo);
        }

        List<BagObjectInfo> jeList2 = new List<BagObjectInfo>();
        for (int i = 0; i < jeList0.Count; i++)
        {
            if (jeList.Contains(jeList0[i].configID))
            {
                jeList2.Add(jeList0[i]);
            }
        }

		// Each listed id takes one from the first matching entry, and an entry reaching 0 is
		// dropped. An id listed twice against a count of 3 leaves 1. Against a count of 1, the
		// first occurrence removes the entry and the second matches nothing.
		mMakeNeedJewelListId = LiveManager.Instance.mMakeNeedJewelListId;
        for ( int i = 0; i < mMakeNeedJewelListId.Count; i ++)
		{
			for (int j = 0; j < jeList2.Count; j++)
			{
				if (jeList2[j].configID == mMakeNeedJewelListId[i])
				{
					jeList2[j].count--;
					if (jeList2[j].count == 0)
					{
						// The scan stops right after this, so no entry slides past j unseen.
						jeList2.Remove(jeList2[j]);
					}
					break;
				}
			}
		}

        jeList2.Sort(SortJewel);
        // Only jewels whose needLevel is at most canaddgemlevel are offered: with canaddgemlevel
        // 3, a needLevel of 4 is left out.
        List<BagObjectInfo> jeList3 = jeList2.FindAll(delegate(BagObjectInfo a) 
        {
			return a.needLevel <= mCombinItemInfo.canaddgemlevel;
        });

        mBagScroll.ClearData();
        mBagScroll.AddItemList(jeList3);
        mBagScroll.ResetPosition();

        // The preview appears only when nothing can be picked.
        if(jeList3.Count==0)
        {
            RefreshModel();
        }
        Utils.SetActive(mTrModel, jeList3.Count == 0);
    }

    protected override void OnCloseWindow()
    {
        // Clearing the texture lets RefreshModel build a fresh preview next time, since it returns
        // early while a texture is set.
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
        
    }

    protected override void OnUpdate()
    {

    }

    public void OnClickClose()
    {
        OnClose();
    }

    void OnClose()
    {
        UIManager.Instance.CloseWindow<BagObjectSelectWindow>();
    }

    private void OnClickChosseItem(BagObjectInfo _info)
    {
        mSelectItem = _info;
        // The callback runs only with a non-null choice, but the window closes either way.
        if (actionCallBack != null&&mSelectItem!=null)
        {
            actionCallBack(mSelectItem);
        }

        OnClose();
    }

    public void OnClickChangeSortPage()
    {
        sortbtnpos = Utils.GetOffPosition(SortPos, transform);
        Action<int> page = delegate(int a)
        {
            mSortPage = a;
            RefreshBag();
			mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0,0,-90f));
        };
        // BagPageSelectWindow reads the list by position. The delegate stores the chosen page and
        // reruns RefreshBag.
        UIManager.Instance.OpenWindowByParamList<BagPageSelectWindow>(new List<object>() { 7, mSortPage, page, BagPageSelectWindow.Page.sortpage, sortbtnpos });
		// The arrow turns to 90 while the select window is open and back to -90 once a page is
		// chosen.
		mSprSortPageSpr.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90f));
    }

    private int SortJewel(BagObjectInfo _a, BagObjectInfo _b)
    {
        // Only needlevel mode orders by needLevel, highest first (5 before 3). Ties and every
        // other mode fall back to ascending configID.
        switch ((BagSortType)mSortPage)
        {
            case BagSortType.needlevel:
                if (_a.needLevel != _b.needLevel)
                {
                    return _b.needLevel.CompareTo(_a.needLevel);
                }
                break;
        }
        return _a.configID.CompareTo(_b.configID);
    }
    private bool IsSelectItem(BagObjectInfo _info)
    {
        // Compares by reference with the current choice.
        return mSelectItem == _info;
    }

    public void OnClickCheckFrom()
    {
        int gemid = GameParamData.Instance.gemID;
		ItemInfo mitem = ItemInfo.NewItemInfo(gemid);
        UIManager.Instance.OpenWindowByParam<ItemGetTipsWindow>(mitem);
    }

    private void InitSubType()
    {
       List <GemCombinData> gatList = LoaderManager.Instance.GetAllConfigData<GemCombinData>();
       mListSubTypeUI.Clear();
        for (int i = 0; i < gatList.Count; i++)
        {
            // Tabs are found by the name "ui" + index, so existing children are reused before new
            // ones are cloned from mGoSubTypeUI.
            Transform ob = mGrid.transform.Find("ui" + i);
            if (ob == null)
            {
                GameObject go = GameObject.Instantiate(mGoSubTypeUI) as GameObject;
                go.name = "ui" + i;
                Utils.SetTransParent(go, mGrid.transform);
                ob = go.transform;
            }

            BagObSelectUI ui = ob.GetComponent<BagObSelectUI>();
            ui.RefreshUI(i + 1, LanguageManager.Instance.GetLanguage(gatList[i].groupLid));
            ui.actionOnClick = OnClickSubTypeUI;
            Utils.SetActive(ob, true);
            mListSubTypeUI.Add(ui);
        }
        // Hides leftover tabs past the config count, stopping at the first missing name and going
        // no further than ui99.
        for (int j = mListSubTypeUI.Count; j < 100; j++)
        {
            Transform ob = mGrid.transform.Find("ui" + j);
            if (ob != null)
            {
                Utils.SetActive(ob, false);
            }
            else
            {
                break;
            }
        }
        RefreshSubTypeSelect();
        mGrid.Reposition();
    }

    private void OnClickSubTypeUI(int _id)
    {
        id = _id;
        RefreshSubTypeSelect();
        RefreshBag();
    }

    private void RefreshSubTypeSelect()
    {
        foreach (BagObSelectUI ui in mListSubTypeUI)
        {
            ui.RefreshSelect(id);
        }
    }



    private void RefreshModel()
    {
        // A preview that already exists is kept, so the model is built at most once per opening.
        if (mTexPreviews.mainTexture != null)
        {
            return;
        }
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        NpcInfo pNpcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);

        // Renders the configured model at 1024×1024 on the preview layer into the preview texture.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, pNpcInfo, RenderTextureType.npc, string.Empty, WrapMode.Loop);
    }
}
