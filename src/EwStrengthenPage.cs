/*
 * Drives the equipment strengthening panel for whatever equipment the nowEquip delegate returns,
 * and sends the strengthen request when the button is clicked. Awake wires the click listeners and
 * builds four attribute rows. RefreshStrengthenPage re-subscribes to gold/vp changes and
 * strengthen results, then shows or hides sections based on whether there is equipment, whether it
 * is at max level, and its equipment type. The canClick flag blocks repeat requests until a
 * strengthen result arrives or the page is refreshed. The protect-checkbox state is loaded from
 * EquipManager by SetProtectItemState and written back by OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class EwStrengthenPage : MonoBehaviour
{
	/// <summary>
	/// Delegate called on every read, so each nowEquip() call re-fetches the current equipment,
	/// which may be null.
	/// </summary>
	public GetCurEquipInfo nowEquip;
	public Transform mTrStrengthenHaveEquip;//有装备显示
	public Transform mTrStrengthenNotHaveEquip;//没装备显示

	public Transform mTrStrengthenAttributetr;//强化成功率一栏
	public Transform mTrStrengthenTop;//顶部没强化
	public UILabel mLabStrengthenTop;//顶部没强化的描述
	public Transform mTrStrengthenNotTop;//顶部没强化，不显示强化属性一栏
	public Transform mTrStrengthenUnder;//未强化界面灰色的部分
	public Transform mTrStrengthenCant;//不能强化显示
	public UILabel mLabNeedStrengthenGold;//强化要的金币
	public UILabel mLabNeedStrengthenVp;//强化要的活力
	public UILabel mLabStrengthenRate;//强化成功率
	public UILabel mLabEffectDes;//强化时是否有失败补偿
	
	public UISprite mSprStrengthenProtectFlag;//是否勾选保护按钮
	/// <summary>
	/// Built in Awake from the btn/needitem child of mTrStrengthenNotTop; clicking its icon opens
	/// the item tips through OnClickStrengthenItem.
	/// </summary>
	ItemCountUI mStrengthenNeedItem;					//需要的物品      
	public Transform mTrStrengthenProtectItem;//保护物品
	public Transform mTrProtectItemIcon;//ico父物体
    public UILabel mLabProtectItemNum;  //保护物个数
    public UISprite mSprProtectItemIcon;    //ico
    public UISprite mSprProtectItemRare;    //rare
    public UILabel mLabProtectDes;  //保护物描述
	
	/// <summary>
	/// Filled in Awake with one row per child node0 to node3; refresh fills them in order and hides
	/// the unused ones.
	/// </summary>
	List<BaseAttributeUI> mListEquipAttributeUI = new List<BaseAttributeUI>();

	public Transform mTrStrengthenBtn;//强化按钮

	public UIEventListener lisst;
	public UIEventListener listips;
		
	public UIEventListener lispr;
	
	/// <summary>
	/// Cleared once a strengthen request has been issued; set back to true by OnStrengthenResult or
	/// by RefreshStrengthenPage.
	/// </summary>
	bool canClick = true;
	void Awake()
	{
		for (int i = 0; i < 4; ++i)
		{
			Transform tr = mTrStrengthenAttributetr.Find("node" + i);
			mListEquipAttributeUI.Add(new BaseAttributeUI(tr));
		}
		lisst.onClick = OnClickStrengthen;
		listips.onClick = OnClickShowTips;
		mStrengthenNeedItem = new ItemCountUI(mTrStrengthenNotTop.Find("btn/needitem"));
		mStrengthenNeedItem.actionClickItem = OnClickStrengthenItem;
		lispr.onClick = OnClickUseProtectStrengthen;

	}
	public void RefreshStrengthenPage()
	{	
		// Removing before adding keeps repeated refreshes from stacking duplicate handlers on the
		// shared events.
		OnUnRegister();
		OnRegisterEvent();
		// A refresh re-enables the button even if no strengthen result has come back.
		canClick = true;
		if (nowEquip() == null)
		{
			Utils.SetActive(mTrStrengthenAttributetr, false);
			Utils.SetActive(mTrStrengthenNotHaveEquip, true);
			Utils.SetActive(mTrStrengthenTop, false);
			Utils.SetActive(mTrStrengthenCant, false);
			Utils.SetActive(mTrStrengthenUnder, false);		
			Utils.SetActive(mTrStrengthenProtectItem, false);
			mLabNeedStrengthenGold.text = "0";
			// With no equipment, the first entry of the comma list in equipNeedItem is shown with
			// a count of 0; the wash page uses the second entry.
			int itemid= Utils.GetIntListByComma(GameParamData.Instance.equipNeedItem)[0];
			ItemInfo info = ItemInfo.NewItemInfo(itemid);
			mStrengthenNeedItem.SetBagObjectInfo(info,0);
			mLabStrengthenRate.text = string.Empty;
			mLabEffectDes.text = string.Empty;
			
			
		}
		else
		{
			Utils.SetActive(mTrStrengthenAttributetr, true);
			Utils.SetActive(mTrStrengthenNotHaveEquip, false);
			// At max level only the top description is shown; the cost, protect and rate updates
			// in the else branch are skipped.
			if (nowEquip().IsMaxStrengthenLevel)
			{
				Utils.SetActive(mTrStrengthenTop, true);
				mLabStrengthenTop.text = nowEquip().GetMaxQualityDes;
				Utils.SetActive(mTrStrengthenUnder, false);	
				Utils.SetActive(mTrStrengthenCant, false);	
				Utils.SetActive(mTrStrengthenAttributetr, true);
			}
			else
			{
				Utils.SetActive(mTrStrengthenTop, false);
				// Compares enum positions, so every equipment type declared after pants counts as
				// not strengthenable.
				if((int)nowEquip().equipType > (int)DraviLix.CareerEquipType.pants)
				{
	
						Utils.SetActive(mTrStrengthenCant, true);	
						Utils.SetActive(mTrStrengthenAttributetr, false);
						Utils.SetActive(mTrStrengthenUnder, false);	
				}
				else 
				{
					Utils.SetActive(mTrStrengthenCant, false);	
					Utils.SetActive(mTrStrengthenAttributetr, true);
					Utils.SetActive(mTrStrengthenUnder, true);	
					
					OnRefreshStrengthenGold();
					OnRefreshStrengthenVp();
					OnRefreshStrengthenItem();
					
					EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
					SetStengProtect (data);
					
					// Divides the configured rate by 100 before adding the percent sign, so a rate
					// of 5000 shows as "50%".
					mLabStrengthenRate.text =  (data.rate/100).ToString()+ "%";
					
					// failType 2 selects CNProtectDesc_2; every other value selects
					// CNProtectDesc_4.
					mLabProtectDes.text = data.failType== 2? LanguageManager.Instance.GetLanguage ("CNProtectDesc_2") : LanguageManager.Instance.GetLanguage ("CNProtectDesc_4");
					
					
	
					// The protect item row is hidden only when failType is 1.
					Utils.SetActive(mTrStrengthenProtectItem, data.failType == 1? false : true);
				}
			
				
			}
			// Runs for every equipped case, including max level and non-strengthenable types.
			RefreshEffectLab();
			WinAttributeSet wins = nowEquip ().GetStrengthenGrowAttribute();
			int _index = 0;
        
			// Skips zero-valued attributes and fills rows in order; e.g. {atk:10, def:0, hp:5}
			// puts atk in row 0 and hp in row 1, and the loop below hides rows 2 and 3.
			foreach (KeyValuePair<DraviLix.WinAttributeType, int> item in nowEquip().strengthenAttributeSet)///强化属性
			{
				if (item.Value == 0)
				{
					continue;
				}
				if (_index < mListEquipAttributeUI.Count)
				{
				   
					int _curLevelValue = 0;
					// The grow value from wins is passed only while mTrStrengthenNotTop is
					// inactive; otherwise the row gets 0.
					if (!mTrStrengthenNotTop.gameObject.activeSelf)
					{
						_curLevelValue = wins.GetAttributeValue(item.Key);
					}                    
					mListEquipAttributeUI[_index].Show(true);
					mListEquipAttributeUI[_index].SetAttribute(item.Key, item.Value, _curLevelValue);
					
				}
				// Keeps counting past the row limit, so with more than four nonzero attributes the
				// extras are dropped and the hide loop does nothing.
				++_index;
			}
            for (int _i = _index; _i < mListEquipAttributeUI.Count; ++_i)
            {
                mListEquipAttributeUI[_i].Show(false);
            }			
		}
	}
	/// <summary>
	/// Weapons look up the strengthen config for their current level: null or effect 0 shows text
	/// 939, effect 1 shows 940, effect 2 clears the label, and any other effect leaves the label
	/// unchanged. Non-weapons always show 941.
	/// </summary>
	void RefreshEffectLab()
	{
		if (nowEquip().equipType == EquipType.weapon)//武器
		{
			EquipStrengthenData data = LoaderManager.Instance.GetConfigData<EquipStrengthenData>(nowEquip().strengthenLevel);
			if(data == null || data.effect ==0)
			{
				mLabEffectDes.text = LanguageManager.Instance.GetLanguage(939);
			}
			else if(data.effect ==1 )
			{
				mLabEffectDes.text = LanguageManager.Instance.GetLanguage (940);
			}
			else if(data.effect ==2)
			{
				mLabEffectDes.text = string.Empty;
			}
		}
		else
		{
			mLabEffectDes.text = LanguageManager.Instance.GetLanguage (941);
		}
	}
    #region 注册事件
    void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        EquipManager.Instance.actionStrengthenResult += OnStrengthenResult;
    }
    public void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        EquipManager.Instance.actionStrengthenResult -= OnStrengthenResult;
    }
    #endregion
    
    /// <summary>
    /// Any result, success or not, re-enables the strengthen button.
    /// </summary>
    void OnStrengthenResult(EquipStrengthenAck _msg)
    {
        canClick = true;
    }
    /// <summary>
    /// Only gold and vp changes refresh their cost labels; other team attributes are ignored.
    /// </summary>
    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case TeamAttribute.gold:
                OnRefreshStrengthenGold();
                break;
            case TeamAttribute.vp:
                OnRefreshStrengthenVp();
                break;
        }
    }
    /// <summary>
    /// Null is ignored; the cast throws if the cell holds something other than an ItemInfo.
    /// </summary>
    void OnClickStrengthenItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        ItemInfo item = (ItemInfo)_info;
		
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { item, ItemTipsOpenType.onlyget, false });
    }
    /// <summary>
    /// Shows the protect items held in the bag against the amount required, e.g. "3 / 5", along
    /// with the item's icon and rarity sprite.
    /// </summary>
    void SetStengProtect(EquipStrengthenData _data)
    {
        
        ItemInfo item = ItemInfo.NewItemInfo(_data.protectItem);
        
        mLabProtectItemNum.text = BagManager.Instance.GetItemCountByConfigID(_data.protectItem, Place.BAG) + " / " +_data.protectItemNum;
        mSprProtectItemIcon.spriteName = item.icon;
        mSprProtectItemRare.spriteName = item.qualitySpriteName;
    }
	void OnRefreshStrengthenGold()
	{
		if(nowEquip() == null)
		{
			return ;
		}
		EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
		if (data != null)
		{
			// "N0" adds digit grouping and drops decimals, so 12500 is shown as "12,500" in
			// cultures that use commas.
			mLabNeedStrengthenGold.text = string.Empty + data.needGold.ToString("N0");
		}
	}
	void OnRefreshStrengthenVp()
	{
		if (nowEquip() == null)
		{
			return;
		}
		EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
		if (data != null)
		{
			// Shows the vp required over the vp currently held, e.g. "10/120".
			mLabNeedStrengthenVp.text = data.needVp + "/" + MyTeamInfo.Instance.vp;
		}
	}
	public void OnRefreshStrengthenItem()
	{
		if (nowEquip() == null)
		{
			return;
		}
		EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
		if (data != null)
		{
			// The need-item cell is left unchanged if the config is missing or the item info is
			// null.
			ItemInfo info = ItemInfo.NewItemInfo(data.needItem);
			if (info != null)
			{
				mStrengthenNeedItem.SetBagObjectInfo(info, data.needItemNum);
			}
		}
	}
	bool mIsProtectStrengthen = false;
    /// <summary>
    /// Setting this property also shows or hides the checkmark sprite, so all writes should go
    /// through it rather than the field.
    /// </summary>
    protected bool isProtectStrengthen
    {
        get
        {
            return mIsProtectStrengthen;
        }
        set
        {
            mIsProtectStrengthen = value;//使用保护符
            Utils.SetActive(mSprStrengthenProtectFlag, isProtectStrengthen);
        }
    }
    /// <summary>
    /// 点击使用保护符
    /// </summary>
    /// <param name="_go"></param>
    void OnClickUseProtectStrengthen(GameObject _go)
    {
        isProtectStrengthen = !isProtectStrengthen;//勾选保护符
    }
    /// <summary>
    /// Opens tips for the protect item configured for the equipment's current strengthen level.
    /// </summary>
    void OnClickShowTips(GameObject _go)
    {
        UIEventListener e = _go.GetComponent<UIEventListener>();
        EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
        ItemInfo item = ItemInfo.NewItemInfo(data.protectItem);
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { item, ItemTipsOpenType.onlyget, false });
    }
    /// <summary>
    /// Paired with OnClose, so the checkbox choice persists between openings of the page.
    /// </summary>
    public void SetProtectItemState()
    {
        isProtectStrengthen = EquipManager.Instance.isProtectStrengthen;
    }
    /// <summary>
    /// 点击强化
    /// </summary>
    /// <param name="_go"></param>
    void OnClickStrengthen(GameObject _go)
    {
        // The checks run in this order: the server-level check, then the pending-click lock, then
        // missing equipment, then max level, and finally gold and material.
        if (GameUtils.IsCurLevelServerPk (ServiceMapType.normal,true,566))
        {
            return;
        }
        if (!canClick)
        {
            return;
        }
        if (nowEquip() == null)
        {
            return;
        }
        else if (nowEquip().IsMaxStrengthenLevel)
        {
            return;
        }
        EquipStrengthenData data = nowEquip().GetEquipStrengthenData();
        if (data != null)
        {
            // Insufficient gold shows notice 4 and stops; too few materials shows notice 154 and
            // stops.
            bool isEnoughGold = GameUtils.hasEnoughMoney(ShopCostType.gold, data.needGold);
            if (!isEnoughGold)
            {
                GameNotice.ShowNotice(4);
                return;
            }
            int count = BagManager.Instance.GetItemCountByConfigID(data.needItem, Place.BAG);
            if (data.needItemNum > count)
            {
                GameNotice.ShowNotice(154);
                return;
            }
        }
        // When protection is ticked but too few protect items are held, notice 255 asks for
        // confirmation and its callback strengthens without protection.
        if (isProtectStrengthen)//勾选保护符
        {
            int count = BagManager.Instance.GetItemCountByConfigID(data.protectItem, Place.BAG);
            if (count < data.protectItemNum)
            {
                GameNotice.ShowNotice(255, delegate(object a)
                {
                    MsgManager.Instance.SendEquipStrengthenReq(nowEquip().id, false);
                });
            }
            else
            {
                MsgManager.Instance.SendEquipStrengthenReq(nowEquip().id, isProtectStrengthen);
            }
        }
        else
        {
            // Without protection, failType 3 requires confirming notice 294 before the request is
            // sent.
            if(data != null && data.failType == 3)
            {
                GameNotice.ShowNotice(294, delegate(object a)
                {
                    MsgManager.Instance.SendEquipStrengthenReq(nowEquip().id, isProtectStrengthen);
                });
            }
            else
            {
                MsgManager.Instance.SendEquipStrengthenReq(nowEquip().id, isProtectStrengthen);
            }
        }
        // Set as soon as a request is issued or a confirmation is shown, so further clicks are
        // ignored until a result or a refresh.
        canClick = false;
    }
	
    /// <summary>
    /// Stores the checkbox state in EquipManager, where SetProtectItemState reads it back.
    /// </summary>
    public void OnClose()
    {
        EquipManager.Instance.isProtectStrengthen = isProtectStrengthen;
    }
}
