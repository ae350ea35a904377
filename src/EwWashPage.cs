/*
 * Drives the equipment wash panel: it lists the equipment's current special attributes and the
 * cost of the next wash, and the wash button opens EquipWashWindow. RefreshWashPage re-subscribes
 * to team attribute and equipment attribute events, then shows or hides sections based on whether
 * there is equipment and whether it has a quality. Cost lookups combine the wash-cost config row
 * for today's count plus one with the quality config row for the equipment's quality plus one.
 * Wash-id changes redraw the attribute labels and play a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class EwWashPage : MonoBehaviour
{
	public GetCurEquipInfo nowEquip;
	public Transform mTrWashHaveEquip;//有装备显示
	public Transform mTrCantWash;
	public Transform mTrWashUnder;
	public UILabel mLabWashNeedGold;
	ItemCountUI mWashNeedItem;							//需要的背包物品
	
	
	public Transform mTrWashBtn;//洗练按钮
	
	/// <summary>
	/// UpdateWashAttribute indexes these labels up to EquipInfo.washAttributeNum, so the list needs
	/// at least that many entries.
	/// </summary>
	public List<UILabel> mLabNowWashAttribute = new List<UILabel>();
	public Transform nowtr;

	public UIEventListener lisrewash;
    void Awake()
    {
		
		mWashNeedItem = new ItemCountUI(mTrWashHaveEquip.Find("under/needitem"));
		mWashNeedItem.actionClickItem = OnClickWashItem;
		lisrewash.onClick = OnClickRecast;
    }
	public void RefreshWashPage()
	{
		// Removing before adding keeps repeated refreshes from stacking duplicate handlers.
		OnUnRegister();
		OnRegisterEvent();
		if (nowEquip() == null)
		{
			Utils.SetActive(mTrCantWash, false);
			Utils.SetActive(nowtr, false);
			Utils.SetActive(mTrWashUnder, false);
			mLabWashNeedGold.text =  "0";
			// With no equipment, the second entry of equipNeedItem is shown with a count of 0.
			int itemid= Utils.GetIntListByComma(GameParamData.Instance.equipNeedItem)[1];
			ItemInfo info = ItemInfo.NewItemInfo(itemid);
			mWashNeedItem.SetBagObjectInfo(info,0);
			Utils.SetActive(mTrCantWash , true);
			
		}
		else
		{
			Utils.SetActive(mTrCantWash, false);
			// Equipment with noquality still shows its attributes, but the cost area is hidden and
			// the cannot-wash hint is shown.
			if (nowEquip().quality != (int)EquipQualityType.noquality)
			{
                
				Utils.SetActive(nowtr, true);
				Utils.SetActive(mTrWashUnder, true);
				Utils.SetActive(mTrCantWash, false);
				
			}
			else
			{
				Utils.SetActive(nowtr, true);
				Utils.SetActive(mTrWashUnder, false);
				Utils.SetActive(mTrCantWash, true);
			}
			OnRefreshNowWashAttribute();
			OnRefreshWashCost();
		}
	}
	#region 注册事件
	void OnRegisterEvent()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
		BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;
	}
	public void OnUnRegister()
	{
		
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
		BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;
	}
	#endregion
	void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
	{
		switch (_attri)
		{
			case TeamAttribute.gold:
				OnRrefreshWashGold();
				break;
            // A change in today's wash count moves the cost lookup to a new config row.
            case TeamAttribute.todaywashcount:
                OnRefreshWashCost();
                break;

			default:
				break;
		}
	}
	void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
	{
		switch (_attri)
		{
			case EquipAttribute.washid:
				OnRefreshNowWashAttribute();
               SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(111);//开始播放洗练音乐
				break;
		}
	}
    /// <summary>
    /// Works in three passes. Slots with info get the description and quality color. Slots up to
    /// specialAttributeNum without info get text 71 in qualityColor[0]. Slots up to
    /// washAttributeNum are blanked in white. Finally, the last (washAttributeNum minus
    /// GetAttriMaxNum()) labels of the list are hidden. With four labels, two infos, three special
    /// slots and a max of three: labels 0 and 1 are filled, 2 is a placeholder, and 3 is blanked
    /// then hidden.
    /// </summary>
    void UpdateWashAttribute(List<UILabel> _lablist, EquipInfo.SpecialAttriType _type)
    {
		List<EquipSpecialInfo> specialInfoList = nowEquip().GetSpecialInfoList(_type);
		
		for (int i = 0; i < specialInfoList.Count; ++i)
		{
			Utils.SetActive(_lablist[i], true);
			
			_lablist[i].text = specialInfoList[i].GetDes();
			_lablist[i].color = specialInfoList[i].qualityColor; 
		}
		
		int num = nowEquip().specialAttributeNum;
		for (int i = specialInfoList.Count; i < num; ++i)
		{
			_lablist[i].text = LanguageManager.Instance.GetLanguage(71);
			_lablist[i].color = GameUtils.qualityColor[0]; 
		}
		
		for (int i = num; i < EquipInfo.washAttributeNum; ++i)
		{
			_lablist[i].text = string.Empty;
			_lablist[i].color = Color.white;
		}
		
		for (int i = 0; i < _lablist.Count; ++i)
		{
			Utils.SetActive(_lablist[i], true);
		}
		for (int i = 0; i < (EquipInfo.washAttributeNum  - nowEquip().GetAttriMaxNum()); ++i)
		{
			Utils.SetActive(_lablist[_lablist.Count - i - 1] , false);
		}
	}
	
	void OnRefreshNowWashAttribute()
	{
		if (nowEquip() == null)
		{
			return;
		}
        UpdateWashAttribute(mLabNowWashAttribute, EquipInfo.SpecialAttriType.now);
		
       
	}

	
	public void OnRefreshWashCost()
	{
        OnRrefreshWashGold();
        OnRefreshWashItem();
	}
	
	void OnRrefreshWashGold()
	{
		if (nowEquip() == null)
		{
			return ;
		}
        // The row key is today's wash count plus one, so after two washes today the third row
        // prices the next wash.
        EquipWashCostData data = LoaderManager.Instance.GetConfigData<EquipWashCostData>(MyTeamInfo.Instance.todayWashCount + 1);
		if (data == null)
		{
			return;
		}

		// The quality row is looked up at quality plus one; a maxBonusAttributeNum of 0 leaves the
		// label as it was.
		int HaveEquipQuality = nowEquip().quality +1;
		EquipQualityData datass = LoaderManager.Instance.GetConfigData<EquipQualityData>(HaveEquipQuality);
        if (datass.maxBonusAttributeNum == 0)
        {
            return;
        }
		// The list index is maxBonusAttributeNum minus one, so a quality allowing 3 bonus
		// attributes reads costGold[2].
		int carentnum = datass.maxBonusAttributeNum -1;
		
		List<int> costList = data.costGold;
		
		if (data != null)
		{
			mLabWashNeedGold.text = string.Empty + costList[carentnum].ToString("N0");
		}
	}
	void OnRefreshWashItem()
	{
		if (nowEquip() == null)
		{
			return;
		}
        EquipWashCostData data = LoaderManager.Instance.GetConfigData<EquipWashCostData>(MyTeamInfo.Instance.todayWashCount + 1);
		if (data == null)
		{
			return;
		}

		int HaveEquipQuality = nowEquip().quality +1;
		EquipQualityData datass = LoaderManager.Instance.GetConfigData<EquipQualityData>(HaveEquipQuality);
        if (datass.maxBonusAttributeNum == 0)
        {
            return;
        }
		// The same index is used into needCount, keeping the item count aligned with the gold
		// cost.
		int carentnum = datass.maxBonusAttributeNum -1;
		
		List<int> costList = data.needCount;
		
		ItemInfo info = ItemInfo.NewItemInfo(data.needItem);

		mWashNeedItem.SetBagObjectInfo(info, costList[carentnum]);
	}

	void OnClickWashItem(BagObjectInfo _info)
	{
		if (_info == null)
		{
			return;
		}
		ItemInfo item = (ItemInfo)_info;

		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { item, ItemTipsOpenType.onlyget });
	}
	/// <summary>
	///点击洗练
	/// </summary>
	/// <param name="_go"></param>
    public void OnClickRecast(GameObject _go)
	{
		if (nowEquip() != null)
		{
		UIManager.Instance.OpenWindowByParam<EquipWashWindow>(nowEquip(), false);
		}			
		else
		{
		GameNotice.ShowNotice(484);
		return;
		}
    }

}
