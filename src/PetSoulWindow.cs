/*
 * Shows the bag items a partner can learn a soul skill from, grouped into tabs by the soul
 * combination configs, and sends the learn request once the player confirms. OnInitWindow builds
 * the tabs once and hooks each scroll item's click. OnOpenWindow and every tab click call
 * RefreshSoul, which filters the bag by the selected config's item list, drops items that are the
 * learn cost of soul skills the partner already has, sorts the rest and fills the scroll. When
 * nothing is left, a preview model is rendered through a render camera that OnCloseWindow
 * releases. A successful learn event closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;
using System;

public class PetSoulWindow : MyWindow
{
    /// <summary>
    /// Selected tab id, used as the SoulCombinData config id in RefreshSoul; it starts at 1 because
    /// OnRefreshSoulSubType gives the first tab the id i + 1 = 1.
    /// </summary>
    private int id = 1;

    public BetterScrollView scroll; 
    List<BagObSelectUI> mListSubTypeUI = new List<BagObSelectUI>();
    public GameObject mGoSubTypeUI;
    public UIGrid mGrid;
    /// <summary>
    /// Set from the first window parameter; RefreshSoul and OnClickLearnSoul dereference it with no
    /// null check, so the window has to be opened with a PartnerInfo.
    /// </summary>
    private PartnerInfo mPartnerInfo;
    
    public Transform mTrModel;
    /// <summary>
    /// Created lazily by RefreshModel and released in OnCloseWindow; it is null whenever no preview
    /// is held.
    /// </summary>
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;

    protected override void OnInitWindow()
    {
        // The scroll view creates its own item objects, so the click handler is attached each time
        // it finishes initializing; the cast expects every item to be a PetSoulLearnUI.
        scroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            foreach (BetterScrollObject obj in _list)
            {
                PetSoulLearnUI item = obj as PetSoulLearnUI;
                item.actionOnClickInfo = OnClickLearnSoul;
            }
        };
        OnRefreshSoulSubType();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object> { mPartnerInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPartnerInfo = (PartnerInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshSoul();
    }

    protected override void OnCloseWindow()
    {
        if (mRenderCamera != null)
        {
            // The texture is cleared before the camera is released because RefreshModel returns
            // early while mainTexture is set; without this, the next empty list would not render a
            // preview again.
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    protected override void OnRegisterEvent()
    {
        SkillManager.Instance.actionLeanSkillSuccess += OnLeanSkillSuccess;
    }

    protected override void OnUnRegister()
    {
        SkillManager.Instance.actionLeanSkillSuccess -= OnLeanSkillSuccess;
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<PetSoulWindow>();
    }

    public void OnClickUI()
    {
        UIManager.Instance.OpenWindow<PetSoulTips>();
    }

    void OnClickSubTypeUI(int _id)
    {
        // The id is stored first because both the highlight refresh and the list refresh read it.
        id = _id;
        RefreshSubTypeSelect();
        RefreshSoul();
    }

    void RefreshSubTypeSelect()
    {
        foreach (BagObSelectUI subUI in mListSubTypeUI)
        {
            subUI.RefreshSelect(id);
        }
    }

    void OnRefreshSoulSubType()
    {
        // Children named "ui0", "ui1", ... under the grid are reused, and a copy of mGoSubTypeUI
        // is made only when a name is missing, so reopening does not duplicate tabs.
        List<SoulCombinData> list = LoaderManager.Instance.GetAllConfigData<SoulCombinData>();
        mListSubTypeUI.Clear();
        for (int i = 0; i < list.Count; ++i)
        {
            Transform tr = mGrid.transform.Find("ui" + i);
            if (tr == null)
            {
                GameObject goItem = Instantiate(mGoSubTypeUI) as GameObject;
                goItem.name = "ui" + i;
                Utils.SetTransParent(goItem, mGrid.transform);
                tr = goItem.transform;
            }
            BagObSelectUI item = tr.GetComponent<BagObSelectUI>();
            // The tab at index i is given id i + 1, which is the id RefreshSoul later passes to
            // GetConfigData.
            item.RefreshUI(i + 1, LanguageManager.Instance.GetLanguage(list[i].groupLid));
            item.actionOnClick = OnClickSubTypeUI;

            Utils.SetActive(tr, true);
            mListSubTypeUI.Add(item);
        }
        
        // Hides children left over from a longer earlier list, stopping at the first missing name
        // or at index 99; for example, with 3 configs and 5 children, ui3 and ui4 are hidden and
        // the search stops at ui5.
        for (int i = mListSubTypeUI.Count; i < 100; ++i)
        {
            Transform tr = mGrid.transform.Find("ui" + i);

            if (tr != null)
            {
                Utils.SetActive(tr, false);
            }
            else
            {
                break;
            }
        }
        RefreshSubTypeSelect();
        mGrid.Reposition();
    }
    
    void RefreshSoul()
    {
        List<BagObjectInfo> list = new List<BagObjectInfo>();
        SoulCombinData data = LoaderManager.Instance.GetConfigData<SoulCombinData>(id);
        // Without a config for the selected id, the scroll keeps whatever it showed before.
        if (data == null) return;

        // useItems is a comma-separated list of item config ids, and int.Parse throws on an entry
        // that is not a number; only ids found in the bag are kept.
        string[] str = data.useItems.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < str.Length; i++)
        {
            ItemInfo item = BagManager.Instance.FindItemByConfigID(int.Parse(str[i]), DraviLix.Place.BAG);
            if (item != null)
            {
                list.Add(item);
            }
        }

        List<SkillInfo> fishSkills = mPartnerInfo.GetPetSoulSkill();
        List<int> fishItemCostIDs = new List<int>();
        List<int> soulItemList = new List<int>();
        List<BagObjectInfo> laernFishItems = new List<BagObjectInfo>();
        for (int i = 0; i < fishSkills.Count; i++)
        {
            soulItemList.Add(fishSkills[i].learnCostItem);
        }
        // Collects the bag items whose config id equals the learnCostItem of one of the partner's
        // existing soul skills, so that they can be removed from the list below.
        for (int i = 0; i < list.Count; i++)
        {
            for (int j = 0; j < soulItemList.Count; j++)
            {
                if (list[i].configID == soulItemList[j])
                {
                    laernFishItems.Add(list[i]);
                }
            }
        }
        for (int i = 0; i < laernFishItems.Count; i++)
        {
            list.Remove(laernFishItems[i]);
        }

        // Sorting happens after filtering, so only the items that will be shown are ordered.
        list.Sort(PetSoulSort);

        scroll.ClearData();
        scroll.AddItemList(list);
        scroll.ResetPosition();

        // The preview model is shown only when there is nothing left to learn, and mTrModel is
        // shown under the same condition.
        if (list.Count == 0)
        {
            RefreshModel();
        }

        Utils.SetActive(mTrModel, list.Count == 0);
    }

    /// <summary>
    /// Orders by quality from high to low, then by config id from low to high; for example,
    /// qualities 3 and 5 put the 5 first, and two quality-3 items with ids 20 and 12 come out as 12
    /// then 20.
    /// </summary>
    private int PetSoulSort(BagObjectInfo _a, BagObjectInfo _b)
    {
        int qualityA = _a.quality;
        int qualityB = _b.quality;

        if (qualityA != qualityB)
        {
            return qualityB.CompareTo(qualityA);
        }
        else
        {
            return _a.configID.CompareTo(_b.configID);
        }
    }

    private void OnClickLearnSoul(BagObjectInfo _info)
    {

        // The clicked item's itemValue is read as the skill config id, and that skill's
        // learnCostItem supplies the name and quality shown in the confirmation text.
        ItemInfo itemInfo = ItemInfo.NewItemInfo(_info.configID);
        if (itemInfo == null) return;
        SkillInfo sk = SkillInfo.NewSkillInfo(itemInfo.itemValue);
        if (sk == null) return;

        ItemInfo cost = ItemInfo.NewItemInfo(sk.learnCostItem);
        if(cost == null)
        {
            Debug.LogError("cant find item id = " + sk.learnCostItem);
            return;
        }

        // Both branches send the same SkillSoulLearnReq; only the notice id differs, depending on
        // whether the partner has any soul skill yet.
        if (mPartnerInfo.GetPetSoulSkill().Count == 0)
        {
            GameNotice.ShowNotice(550, delegate(object _result)
            {
                // The request is sent only from the notice's callback, and the window stays open
                // until actionLeanSkillSuccess fires.
                SkillSoulLearnReq req = new SkillSoulLearnReq();
                req.petid = mPartnerInfo.id;
                req.skillid = sk.configID;
                NetworkManager.Instance.SendMsgToServer(req);
            }, null, null, GameUtils.GetColorFormatStringByQuality(cost.name, cost.quality));
        }
        else
        {
            GameNotice.ShowNotice(323, delegate(object _result)
            {
                SkillSoulLearnReq req = new SkillSoulLearnReq();
                req.petid = mPartnerInfo.id;
                req.skillid = sk.configID;
                NetworkManager.Instance.SendMsgToServer(req);
            }, null, null, GameUtils.GetColorFormatStringByQuality(cost.name, cost.quality));
        }
    }

    void OnLeanSkillSuccess(SkillInfo _info)
    {
        GameNotice.ShowNotice(324);
        OnClickCloseWindow();
    }

    void RefreshModel()
    {
        // Returns early while a preview texture exists, so repeated empty refreshes do not rebuild
        // the render.
        if (mTexPreviews.mainTexture != null) return;

        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        // The model comes from GameParamData.showModelID, not from the partner shown in the
        // window.
        NpcInfo npcInfo = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID);

        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, npcInfo, RenderTextureType.npc, string.Empty, WrapMode.Loop, Vector3.zero);
    }
}
