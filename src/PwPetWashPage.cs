/*
 * Drives a pet attribute-wash page. At wake it binds one ShowPetWashUI per WinAttributeType whose
 * child exists under attr/Grid. Each row's wash-button clicks go out through actionClickWashBtn,
 * and clicks on the row itself open a tip window. RefreshWashPage takes a PartnerInfo, reattaches
 * the bag-change handler, fills the growth label and slider, refreshes every bound row and sets
 * the crystal flag. Later bag changes only re-run the flag check, which reads the stored
 * PartnerInfo, so RefreshWashPage must run once before any bag event arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class PwPetWashPage:MonoBehaviour
{
    public System.Action actionClickCrystal;
    public System.Action<DraviLix.WinAttributeType> actionClickWashBtn;
    public Transform wash;
    public UILabel mLabGrowthValue;
    public UISlider mSliderGrowth;
    public UIEventListener lisgrowth;
    public Transform mTrCrystalFlag;
    public Transform mTrGrowthBtn;
    private PartnerInfo mPartnerInfo;
    private List<ShowPetWashUI> mListWash = new List<ShowPetWashUI>();
    
    private void Awake()
    {   
        lisgrowth.onClick = OnClickGrowthAttr;
        mListWash.Clear();
        // Children are found by the enum member's name, so a type with no matching child gets no
        // row. For example, if only tilipoint and sudupoint exist under attr/Grid, mListWash ends
        // up with two entries.
        foreach (WinAttributeType type in Enum.GetValues(typeof(DraviLix.WinAttributeType)))
        {
            Transform washTrans = wash.Find("attr/Grid/" + type);
            if (washTrans != null)
            {
                
                UIEventListener washlisten = UIEventListener.Get(washTrans.gameObject);
                // The type is stored on the listener so OnClickAttr can cast parameter back to
                // choose its tip text.
                washlisten.parameter = type;
                washlisten.onClick = OnClickAttr;
                ShowPetWashUI washUI = washTrans.GetComponent<ShowPetWashUI>();
                washUI.actionOnClickBtn = OnClickWashBtn;
                washUI.mAttri = type;
                mListWash.Add(washUI);
            }
        }
    }

    public List<ShowPetWashUI> GetListShowPetWashUI()
    {
        return mListWash;
    }

    private void OnClickWashBtn(WinAttributeType _attr)
    {
        // With no external handler attached, the wash click is dropped.
        if (actionClickWashBtn != null)
        {
            actionClickWashBtn(_attr);
        }
    }
    
    public void RefreshWashPage(PartnerInfo _info)
    {
        // A null partner leaves the page showing whatever it last displayed.
        if (_info == null)
            return;

        // Detaching before attaching keeps exactly one bag handler even when the page is refreshed
        // many times.
        OnUnRegister();
        mPartnerInfo = _info;
        OnRegisterEvent();
        OnRefreshPetWash();
        SetFlag();
    }

    private void OnRegisterEvent()
    {
        BagManager.Instance.actionBagChange += OnBagChange;

    }

    /// <summary>
    /// Public so the owner can detach the bag handler when the page goes away.
    /// </summary>
    public void OnUnRegister()
    {
        BagManager.Instance.actionBagChange -= OnBagChange;
    }

    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        SetFlag();
    }

    private void OnClickGrowthAttr(GameObject _go)
    {
        string message = string.Empty;
        message = LanguageManager.Instance.GetLanguage(949);
        // An empty language entry opens no tip.
        if (string.IsNullOrEmpty(message))
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero,message });
    }
    
    private void OnClickAttr(GameObject _go)
    {
        UIEventListener listener = UIEventListener.Get(_go);
        WinAttributeType type = (WinAttributeType)listener.parameter;
        string message = string.Empty;
        // Attribute types without a case leave message empty, so no tip opens for them.
        switch (type)
        {
            case WinAttributeType.tilipoint:
                message = LanguageManager.Instance.GetLanguage(950); 
                break;
            case WinAttributeType.jinshengpoint:
                message = LanguageManager.Instance.GetLanguage(951); 
                break;
            case WinAttributeType.liliangpoint:
                message = LanguageManager.Instance.GetLanguage(952); 
                break;
            case WinAttributeType.lingqiaopoint:
                message = LanguageManager.Instance.GetLanguage(953); 
                break;
            case WinAttributeType.sudupoint:
                message = LanguageManager.Instance.GetLanguage(954); 
                break;
        }
        if (string.IsNullOrEmpty(message))
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, message });
    }
    
    private void OnRefreshPetWash()
    {
        int growth = mPartnerInfo.sumGrow;
        int maxgrowth = mPartnerInfo.maxGrow;
        mLabGrowthValue.text = growth.ToString()+"/"+maxgrowth;
        // The float cast avoids integer division, which would give 0 for any growth below max; for
        // example, 30 of 120 gives 0.25. The growth button shows only while growth is below max.
        mSliderGrowth.value = (float)growth / maxgrowth;
        Utils.SetActive(mTrGrowthBtn, growth < maxgrowth);
        RefreshListWash();
    }

    private void RefreshListWash()
    {
        foreach (ShowPetWashUI wash in mListWash)
        {
            wash.RefreshUI(mPartnerInfo);
        }
    }    

    private void SetFlag()
    {
        int itemCount = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.hollystoneItem, Place.BAG);
        // The flag shows only when the crystal is not maxed and the bag holds at least one of the
        // configured item; a count of 0 hides it whatever the crystal state.
        Utils.SetActive(mTrCrystalFlag, !mPartnerInfo.isMaxCrystal && itemCount > 0);
    }

    /// <summary>
    /// 打开神符合成界面
    /// </summary>
    public void OnClickCrtstalBtn()
    {
        // Returns early, without raising actionClickCrystal, when GameUtils reports the current
        // level as a server PK level for the normal map type.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))
        {
            return;
        }
        if (actionClickCrystal != null)
        {
            actionClickCrystal();
        }
    }

    public void OnClickDes()
    {
        string message = string.Empty;
        message = LanguageManager.Instance.GetLanguage(957);
        if (string.IsNullOrEmpty(message))
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, message });
    }
}
