/*
 * Shows a partner's current growth values beside a pending temporary wash result, and lets the
 * player spend a wash item to request a new wash or apply the pending one. The partner comes in
 * through the param list, and the registered partner and bag events drive RefreshWindow and its
 * sub-refreshes. When a temporary result raises combat value and reaches a threshold from
 * ShowCdGrowStar, the wash button locks for cdtime seconds, counted down in OnUpdate. sendflag
 * blocks a second wash request until the temporary result arrives. A preview model is rendered
 * into mTexPreviews through a render camera that OnClickClose releases.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using DraviLix;

public class PetWashWindow : MyWindow
{
	#region inspector
	public Transform mTrData;
    public Transform mTrItem;
    public UISprite mSprItemIcon;
    public UILabel mLabItemName;
    public UILabel mLabItemNum;
    public Transform mTrSelect;
    public Transform mTrNoSelect;
    public Transform mTrWashBtn;
    public Transform mTrWashApplyBtn;
    public UILabel mLabBtnWash;

    private PartnerInfo mPartner;
    /// <summary>
    /// Seconds elapsed since the wash lock began; RefreshCD resets it to 0.
    /// </summary>
    private float time;
    /// <summary>
    /// Lock length in seconds; OnUpdate compares the float elapsed time against it but shows only
    /// whole seconds.
    /// </summary>
    private float cdtime = 3;
    /// <summary>
    /// Base-growth threshold for the lock, taken from the last entry of the ShowCdGrowStar list.
    /// </summary>
    private int ShowCdBaseGrowth;
    /// <summary>
    /// False from the moment a wash request is sent until OnTmpStarGrowChange reports a result.
    /// </summary>
    private bool sendflag = true;

    private bool isOnCD = false;
    /// <summary>
    /// Per-attribute grow-star thresholds filled by SetCdStar in WinUtils.pointAttribute order; a
    /// value of 0 skips that attribute's check.
    /// </summary>
    private Dictionary<WinAttributeType, int> mDicShowCdGrowStar = new Dictionary<WinAttributeType, int>();
    #endregion

    #region  attribute
    public UILabel mLabNowGrowthValue;
    public UISlider mSliderNowGrowth;
    public UILabel mLabNowRare;
    public UILabel mLabNowCombat;

    public List<PetWashShowAttributeUI> mListNow = new List<PetWashShowAttributeUI>();

    public UILabel mLabSelectGrowthValue;
    public UISlider mSliderSelectGrowth;
    public UILabel mLabSelectRare;
    public UILabel mLabSelectCombat;
    #endregion

    #region render camera
    public Transform mTrModel;
    RenderCamera mRenderCamera;
    public UITexture mTexPreviews;
    #endregion
    #region wUnityMessageFunc
    /// <summary>
    /// InitNow and InitSelect look up their controls by child path, replacing whatever the
    /// inspector fields held.
    /// </summary>
    protected override void OnInitWindow()
    {
        InitNow();
        InitSelect();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mPartner };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first param must be a PartnerInfo, and the cast throws otherwise; OnRegisterEvent
        // subscribes to this same instance.
        mPartner = (PartnerInfo)_params[0];

    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // Re-enables sending on each open, so a request that got no reply before the last close
        // does not block washing.
        sendflag = true;
        // Thresholds are loaded before RefreshWindow so the lock checks in OnTmpStarGrowChange
        // have values.
        SetCdStar();
        RefreshWindow();
        RefreshModel();
    }

    protected override void OnCloseWindow()
    {
        // Closing clears the lock, so the wash button is usable again on the next open.
        isOnCD = false;
    }

    protected override void OnRegisterEvent()
    {

        // Subscriptions target mPartner, so OnSetWndParamList must run first; OnUnRegister must
        // remove them from the same partner object.
        mPartner.actionAttributeChange += OnAttributeChange;
        mPartner.actionTempStarGrowChange += OnTmpStarGrowChange;
        mPartner.actionStarGrowChange += OnStarGrowChange;

        BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
        mPartner.actionAttributeChange -= OnAttributeChange;
        mPartner.actionTempStarGrowChange -= OnTmpStarGrowChange;
        mPartner.actionStarGrowChange -= OnStarGrowChange;
        BagManager.Instance.actionBagChange -= OnBagChange;
    }

    protected override void OnUpdate()
    {
        if (isOnCD)
        {
            time += Time.deltaTime;
            // The countdown uses integer parts: with cdtime 3 and time 1.4 the label shows 2, and
            // at time 3.0 it shows 0 until time exceeds 3.
            int cd = (int)cdtime - (int)time;
            mLabBtnWash.text = LanguageManager.Instance.GetLanguage(479, cd);
            if (time > cdtime)
            {
                // Once elapsed time passes cdtime, the lock lifts and RefreshCD restores the
                // normal button label.
                isOnCD = false;
                RefreshCD();
            }
        }
    }
    #endregion
    void RefreshWindow()
    {
        // The "no select" panel shows only while both temporary values are 0; otherwise the select
        // panel shows and the apply button stops being grey.
        Utils.SetActive(mTrNoSelect, mPartner.mTmpBaseGrow == 0 && mPartner.tmpStarGrow == 0);
        Utils.SetActive(mTrSelect, mPartner.mTmpBaseGrow != 0 || mPartner.tmpStarGrow != 0);

        GameUtils.SetGreyBtn(mTrWashApplyBtn, mPartner.mTmpBaseGrow == 0 && mPartner.tmpStarGrow == 0);
        RefreshCD();

        RefreshNow();
        RefreshSelect();
        RefreshItem();
    }
    /// <summary>
    /// Resets the timer and greys the wash button while locked; while the lock lasts, OnUpdate
    /// rewrites the label every frame.
    /// </summary>
    void RefreshCD()
    {
        time = 0;
        GameUtils.SetGreyBtn(mTrWashBtn, isOnCD);
        if (!isOnCD)
        {
            mLabBtnWash.text = LanguageManager.Instance.GetLanguage(478);
        }
    }

    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        // Only changes to the wash item's config ID update the item count.
        if (_info.configID == mPartner.washItem.configID)
        {
            RefreshItem();
        }
    }
    /// <summary>
    /// Returns the highest config id among growth rows whose type equals the partner's
    /// baseGrowthPool, e.g. ids 101, 102 and 105 give 105, or 0 when no config is loaded.
    /// </summary>
    int GetMaxGrowth()
    {
        List<PartnerGrowthData> data = LoaderManager.Instance.GetAllConfigData<PartnerGrowthData>();

        if (data == null)
        {
            return 0;
        }

        List<int> growthlist = new List<int>();

        growthlist.Clear();

        foreach (PartnerGrowthData p in data)
        {
            if (p.type == mPartner.baseGrowthPool)
            {
                growthlist.Add(p.id);
            }

        }
        return growthlist.Max();
    }

    #region attribute change
    void OnStarGrowChange(List<WinAttributeType> _attrList)
    {
        // The server confirmed the applied growth: show the notice and lift any wash lock.
        GameNotice.ShowNotice(319);
        isOnCD = false;
        RefreshCD();
    }

    void OnTmpStarGrowChange()
    {
        // A result arrived, so another wash request may be sent.
        sendflag = true;
        // The lock applies only when the temporary combat value is above the current one, and then
        // when base growth reaches ShowCdBaseGrowth or any attribute with a nonzero threshold
        // reaches it.
        if (mPartner.GetTmpCombatValue() > mPartner.combatValue)
        {
            if (mPartner.tmpBaseGrow >= ShowCdBaseGrowth)
            {
                isOnCD = true;
                GameNotice.ShowNotice(318);
                RefreshCD();
            }
            else
            {
                foreach (WinAttributeType arr in WinUtils.pointAttribute)
                {
                    if (mDicShowCdGrowStar[arr] == 0) { continue; }
                    if (mPartner.GetTmpGrowStar(arr) >= mDicShowCdGrowStar[arr])
                    {
                        isOnCD = true;
                        GameNotice.ShowNotice(318);
                        RefreshCD();
                        // One attribute reaching its threshold is enough, so the loop stops to
                        // avoid repeating the notice.
                        break;
                    }
                }
            }

        }
        // Runs whether or not the lock was set, so both panels always show the new result.
        RefreshWindow();

    }

    void SetCdStar()
    {
        // The comma list holds per-attribute thresholds in pointAttribute order followed by the
        // base-growth threshold; with four point attributes, "2,3,0,4,80" gives thresholds 2, 3,
        // 0, 4 and base threshold 80.
        List<int> list = Utils.GetIntListByComma(mPartner.ShowCdGrowStar());

        if (list.Count <= 0)
        {
            // An empty list leaves the earlier thresholds and ShowCdBaseGrowth as they were.
            return;
        }
        int i = 0;

        foreach (WinAttributeType arr in WinUtils.pointAttribute)
        {
            if (i >= list.Count)
            {
                break;
            }

            mDicShowCdGrowStar[arr] = list[i];
            i++;
        }

        ShowCdBaseGrowth = list[list.Count - 1];

    }

    #endregion


    void RefreshItem()
    {
        if (mPartner.washItem == null)
        {
            return;
        }

        mSprItemIcon.spriteName = mPartner.washItem.icon;
        mLabItemName.text = mPartner.washItem.name;
        // Shows owned count from the bag over the count one wash needs, e.g. "3/1".
        mLabItemNum.text = (BagManager.Instance.GetItemCountByConfigID(mPartner.washItem.configID, Place.BAG)) + "/" + mPartner.washItem.count;
    }

    #region UI message fuc
    public void OnClickWash()
    {

        // Ignores clicks while a sent wash request is still waiting for its result.
        if (!sendflag)
            return;

        if (mPartner == null || mPartner.washItem == null) { return; }

        // Not enough items shows a notice; while the lock is on, the click does nothing.
        if (BagManager.Instance.GetItemCountByConfigID(mPartner.washItem.configID, Place.BAG) < mPartner.washItem.count)
        {
            GameNotice.ShowNotice(157);
        }
        else if (!isOnCD)
        {
            if (mPartner == null) { return; }
            PetWashReq petWashReq = new PetWashReq();
            petWashReq.petid = mPartner.id;
            NetworkManager.Instance.SendMsgToServer(petWashReq);

            // Cleared here and set back by OnTmpStarGrowChange.
            sendflag = false;
        }

    }

    public void OnClcikWashApply()
    {
        if (mPartner == null) { return; }

        // The apply request is sent only from the confirmation callback, never directly on click.
        GameNotice.ShowNotice(317, (a) =>
        {
            PetWashApplyReq _msg = new PetWashApplyReq();

            _msg.petid = mPartner.id;

            NetworkManager.Instance.SendMsgToServer(_msg);
        });

    }

    public void OnClickItem()
    {
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(
            new List<object>() { mPartner.washItem, ItemTipsOpenType.onlyget, false });
    }
    #endregion



    /// <summary>
    /// Only combat value changes are handled; other attribute changes are ignored.
    /// </summary>
    void OnAttributeChange(WinAttributeType _type, int _old, int _new)
    {
        switch (_type)
        {
            case WinAttributeType.combatValue:
                mLabNowCombat.text = mPartner.combatValue.ToString();
                break;
        }
    }


    public void OnClickClose()
    {
        // Releasing the camera and clearing the texture lets RefreshModel build a new preview on
        // the next open.
        UIManager.Instance.CloseWindow<PetWashWindow>();
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    #region show
    //Attribute
    void InitNow()
    {
        // Controls for the current-value panel live under the "now" child of mTrData.
        Transform mTrNow = mTrData.Find("now");
        mLabNowGrowthValue = mTrNow.Find("Grid/growth/slider/value").GetComponent<UILabel>();
        mSliderNowGrowth = mTrNow.Find("Grid/growth/slider").GetComponent<UISlider>();
        mLabNowRare = mTrNow.Find("rare").GetComponent<UILabel>();

        // Adds one attribute row for each WinAttributeType value that has a child of the same name
        // under Grid; values without a child are skipped.
        mListNow.Clear();
        foreach (WinAttributeType arr in Enum.GetValues(typeof(WinAttributeType)))
        {
            var item = mTrNow.Find("Grid/" + arr);
            if (item != null)
            {
                mListNow.Add(new PetWashShowAttributeUI(arr, item));
            }
        }


    }

    void RefreshNow()
    {
        var p = mPartner;
        // Growth is shown against the grow total for the largest growth id, e.g. sumGrow 450
        // against 600 gives "450/600" and a slider value of 0.75.
        mLabNowGrowthValue.text = p.sumGrow + "/" + p.GetGrowByBaseGrowth(GetMaxGrowth());
        mLabNowCombat.text = p.combatValue.ToString();
        mSliderNowGrowth.value = (float)p.sumGrow / (float)p.GetGrowByBaseGrowth(GetMaxGrowth());

        // The rarity text comes from the growth config row keyed by the partner's current
        // baseGrowth.
        PartnerGrowthData pg = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(mPartner.baseGrowth);

        mLabNowRare.text = LanguageManager.Instance.GetLanguage(pg.desLid);

        foreach (var arr in mListNow)
        {
            // false marks these rows as showing current values.
            arr.RefreshUI(p, false);
        }
    }


    //Attribute
    void InitSelect()
    {
        // Same layout as InitNow but under the "select" child, holding the pending result.
        Transform mTrNow = mTrData.Find("select");
        mLabSelectGrowthValue = mTrNow.Find("Grid/growth/slider/value").GetComponent<UILabel>();
        mSliderSelectGrowth = mTrNow.Find("Grid/growth/slider").GetComponent<UISlider>();
        mLabSelectRare = mTrNow.Find("rare").GetComponent<UILabel>();

        mListSelect.Clear();
        foreach (WinAttributeType arr in Enum.GetValues(typeof(WinAttributeType)))
        {
            var item = mTrNow.Find("Grid/" + arr);
            if (item != null)
            {
                mListSelect.Add(new PetWashShowAttributeUI(arr, item));
            }
        }

    }

    public List<PetWashShowAttributeUI> mListSelect = new List<PetWashShowAttributeUI>();

    void RefreshSelect()
    {
        var p = mPartner;
        if (p == null)
            return;
        // The select panel uses the temporary values and the temporary combat value.
        mLabSelectGrowthValue.text = p.tmpBaseGrow + "/" + p.GetGrowByBaseGrowth(GetMaxGrowth());
        mLabSelectCombat.text = p.GetTmpCombatValue().ToString();
        mSliderSelectGrowth.value = (float)p.tmpBaseGrow / (float)p.GetGrowByBaseGrowth(GetMaxGrowth());

        PartnerGrowthData pg = LoaderManager.Instance.GetConfigData<PartnerGrowthData>(mPartner.mTmpBaseGrow);

        // Without a matching config row the rarity label is left empty.
        mLabSelectRare.text = pg != null ? LanguageManager.Instance.GetLanguage(pg.desLid) : string.Empty;

        foreach (var arr in mListSelect)
        {
            // true marks these rows as showing the temporary values.
            arr.RefreshUI(p, true);
        }
    }
    #endregion

    #region render camera
    void RefreshModel()
    {
        // An existing texture means the preview is already built, so the model is created only
        // once per camera.
        if (mTexPreviews.mainTexture != null)
            return;
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // The preview model comes from GameParamData.showModelID and is rendered at 768 by 768 on
        // the preview layer.
        NpcInfo npc = NpcInfo.NewNPCInfo(GameParamData.Instance.showModelID, 0);

        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(
            768,
            768,
            LayerManager.previewLayer,
            npc,
            RenderTextureType.npc);

    }
    #endregion
}
