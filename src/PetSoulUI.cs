/*
 * One slot in a partner's soul skill list. OnRefreshUI chooses the slot state by comparing the
 * 0-based CurIndex with the partner's data, and shows only that state's background from the
 * dictionary filled in OnInit. The owner supplies the partner through nowGetPartnerInfo, decides
 * selection through actionSelect and receives clicks with state, skill and position through
 * actionOnClickSoulUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The four states a soul slot can show, chosen from its position in OnRefreshUI.
/// </summary>
public enum PetSoulUIType
{
    hasdata,
    nodata,
    lockdata,
    limitdata,
}

public class PetSoulUI : BetterScrollObject {
    /// <summary>
    /// Called with this slot's position; true shows the selection marker.
    /// </summary>
    public Func<int, bool> actionSelect;

    

    /// <summary>
    /// Must be set before data arrives, because OnRefreshUI reads the partner from it on every
    /// refresh.
    /// </summary>
    public GetPartnerInfo nowGetPartnerInfo;

    public Action<PetSoulUIType, SkillInfo,int> actionOnClickSoulUI;

    public Transform mTrSelect;

    #region //底板按顺序
    public Transform mTrHasdata;  //  0
    public UISprite mSprIcon;
    public UILabel mLabName;   
    public UILabel mLabRare;
    public UISprite mSprRare;   

    public Transform mTrNoData;  //   1
    public Transform mTrLockSkill;

    public Transform mTrLockData;  //   2

    public Transform mTrLimitData;   //3
    public UILabel mLabLimit;

    #endregion



    private PartnerInfo mPartnerInfo;
    private string mPartnerRareString;

    private int placepos;

    /// <summary>
    /// If the position is past every threshold, no branch assigns this field and it keeps its
    /// previous value.
    /// </summary>
    private PetSoulUIType mPetSoulUIType;

    private Dictionary<PetSoulUIType, Transform> mDicTranPage = new Dictionary<PetSoulUIType, Transform>();

    protected override void OnInit()
    {
       
        mDicTranPage.Add(PetSoulUIType.hasdata, mTrHasdata);
        mDicTranPage.Add(PetSoulUIType.nodata, mTrNoData);
        mDicTranPage.Add(PetSoulUIType.lockdata,mTrLockData);
        mDicTranPage.Add(PetSoulUIType.limitdata, mTrLimitData);
        
    }

    public int GetPos
    {
        get {
            return placepos;
        }
    }

    public PetSoulUIType getUiType
    {
        get {
            return mPetSoulUIType; 
        }
    }

    public SkillInfo nowSkillInfo
    {
        get
        {
            if (Data != null)
            {
                return (SkillInfo)Data;
            }
            else
            {
                return null;
            }
        }
    }

    protected override void OnChange()
    {
        OnRefreshUI();
    }

    public void OnRefreshUI()
    {
        mPartnerInfo = nowGetPartnerInfo();

        List<PartnerRareData> _rarelist = LoaderManager.Instance.GetAllConfigData<PartnerRareData>();

        PartnerRareData _rare0 = LoaderManager.Instance.GetConfigData<PartnerRareData>(2);
        PartnerRareData _rare1 = LoaderManager.Instance.GetConfigData<PartnerRareData>(3);
        PartnerRareData _rare2 = LoaderManager.Instance.GetConfigData<PartnerRareData>(4);
        PartnerRareData _rare3 = LoaderManager.Instance.GetConfigData<PartnerRareData>(5);
        PartnerRareData _rare4 = LoaderManager.Instance.GetConfigData<PartnerRareData>(6);
        // Rarity rows are looked up by quality plus one; for example, quality 3 reads row 4.
        PartnerRareData _rareCurr = LoaderManager.Instance.GetConfigData<PartnerRareData>(mPartnerInfo.quality + 1);

        List<int> _petSoulcountList = new List<int>();
       
        for (int i = 0;i < _rarelist.Count;i++)
        {
            _petSoulcountList.Add(_rarelist[i].maxBeastSoulNum);
        }
        

        // Rows without a valid index stop here, after the config lookups.
        if (CurIndex < 0)
            return;

        placepos = CurIndex;    //本身的位置，从0开始

 
        // Example: with 2 learned skills, petsoulSkillCount 4, a rarity max of 5 and a global max
        // of 6, positions 0-1 are hasdata, 2-3 nodata, 4 lockdata and 5 limitdata.
        if (placepos < mPartnerInfo.GetPetSoulSkill().Count)
        {
            mPetSoulUIType = PetSoulUIType.hasdata;
        }
        else if (placepos < mPartnerInfo.petsoulSkillCount)
        {
            mPetSoulUIType = PetSoulUIType.nodata;
        }
        else if (placepos < _rareCurr.maxBeastSoulNum)
        {
            mPetSoulUIType = PetSoulUIType.lockdata;
        }
        else if (placepos < GameParamData.Instance.beastSoulMaxNum)
        {
            mPetSoulUIType = PetSoulUIType.limitdata;
        }

        

        foreach (KeyValuePair<PetSoulUIType, Transform> _kvp in mDicTranPage)
        {
            Utils.SetActive(_kvp.Value, _kvp.Key == mPetSoulUIType);
        }

        if (nowSkillInfo != null)
        {
            IntimacyData _intimacyData = LoaderManager.Instance.GetConfigData<IntimacyData>(mPartnerInfo.intimacyLevel);

            // The icon and rarity sprite come from the skill's learn-cost item. If that item
            // cannot be built, the row logs an error and returns before the selection marker is
            // updated.
            ItemInfo _tips = ItemInfo.NewItemInfo(nowSkillInfo.learnCostItem);

            if (_tips == null)
            {
                Debug.LogError("SkillDataId = " + nowSkillInfo.id + "'s learnCostItem value is null");
                return;
            }

            #region //刷新
            mSprIcon.spriteName = _tips.icon;
            mSprRare.spriteName = _tips.qualitySpriteName;
            mLabName.text = nowSkillInfo.name;
            #endregion

            string _valueName = string.Empty;
            string _labEffect = string.Empty;

            _valueName = GameUtils.GetAttributeStringValue(
                                                            nowSkillInfo.GetSoulAttr,
                                                            nowSkillInfo.passiveAttribute.GetAttributeValue(nowSkillInfo.GetSoulAttr));

            // The text is the localized name of the skill's soul attribute, then "  +" and the
            // formatted passive value of that attribute.
            _labEffect = _labEffect + LanguageManager.Instance.GetLanguage("AttributeType" + nowSkillInfo.GetSoulAttr) + "  +" + _valueName;

            mLabRare.text = _labEffect;

            // mTrLockSkill is shown exactly when the skill's isOn is set.
            if (nowSkillInfo.isOn)
            {
                Utils.SetActive(mTrLockSkill, true);
            }
            else
            {
                Utils.SetActive(mTrLockSkill, false);
            }
            
        }
        else
        {
            mLabLimit.text = mPartnerRareString;
        }

        RefreshSelect();
    }
    void RefreshSelect()
    {
        // Without an actionSelect callback the marker stays hidden.
        if(actionSelect != null && actionSelect(placepos))
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickPetSoulUI()
    {
        if(actionOnClickSoulUI != null)
        {
            actionOnClickSoulUI(mPetSoulUIType,nowSkillInfo, placepos);
        }
    }

    public void OnClickPetSoulTips()
    {
        // Opens skill tips with the skill, the partner, false and null, in that order.
        UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>() { nowSkillInfo, mPartnerInfo, false, null });
    }
}
