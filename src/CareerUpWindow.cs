/*
 * Shows the master partner's current and next career tier, with level caps, unlocked careers,
 * requirements, and the gold and item cost, and sends the promote request. Opening stores
 * masterPartner in mPartnerInfo and calls OnRefresh, which loads the current, previous and next
 * CareerData from config and fills the item cost. It then hands off to MasterMaxCareerOp for the
 * final tier or to OnRefreshMasterCareerUp otherwise. Registered handlers call OnRefresh again on
 * a career change or a successful promotion, and update the item count on bag changes. Pooled
 * particles 509 and 1000 are borrowed here and returned in OnUnRegister.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class CareerUpWindow : MyWindow {

	public UISprite mSprNeedItem;
	public UILabel mLabNeedItemCount;

    public Transform trhasdata;
    public Transform mTrNeedItem;


	public UILabel mLabNeedChengHao0;
	public UILabel mLabNeedChengHao1;

	public Transform mTrMasterCareerUpBtn;
	public UILabel mLabNeedmasterLevel;
	public UILabel mLabNeedTaskName;
	public UILabel mLabNeedTaskNameFlag;
	public UILabel mLabNeedGold;
	public UILabel mLabNowSkillLevelMax;
	public UILabel mLabNextSkillLevelMax;
	public UILabel mLabNowEquipLevelMax;
	public UILabel mLabNextEquipLevelMax;
	public Transform mTrNeedTask;
	public Transform mTrNeedGold;
	ParticleCtrl mParticleEffect;

    ParticleCtrl mParticlePromoted;
	public GameObject mGoEffect;
	UIEffect mUIEffect;
	StraightAround mAroundEffect;



	public Transform mTrQuanlity;
	public UILabel mLabnowMaxLevel;
	public UILabel mLabnextMaxLevel;
	public Transform mTrunlockCareer;
	public UILabel mLabunlockCareer;
	public UILabel mLabgetPoint;
    public Transform mTrMasterMax;

    /// <summary>
    /// Receives the pooled promote particle (pool id 1000) each time OnRefreshMasterCareerUp
    /// finishes; the window keeps the particle and returns it to the pool on unregister.
    /// </summary>
    public static System.Action<ParticleCtrl> mActionOnShowPromoteEffectOnModel;
    protected override void OnInitWindow()
    {
        // Clicking the required-item icon opens item tips for mItemInfo, which OnRefresh must have
        // set.
        UIEventListener p_lister = UIEventListener.Get(mSprNeedItem.gameObject);
        p_lister.onClick = OnClickShowItemTips;

		InitMaster();
    }

	CareerData mCareerData;
	CareerData mNextCareerData;
	/// <summary>
	/// Config entry whose id is one below the current career; it is null when no such entry exists
	/// and feeds the current max-level label.
	/// </summary>
	CareerData mLastCareer;
	PartnerInfo mPartnerInfo;

	/// <summary>
	/// Both are taken from the last pair of the current career's needItem string in OnRefresh and
	/// reused by OnBagChange.
	/// </summary>
	int needitemcount = 0;
	ItemInfo mItemInfo = null;

	protected override List<object> OnGetWndParamList()
	{
		return null;
	}
	
	protected override void OnSetWndParamList(List<object> _params)
	{
	}

	protected override void OnOperateRelatedWindow()
	{
		
	}


	protected override void OnOpenWindow()
	{
		// Must be assigned before OnRefresh, which dereferences mPartnerInfo right away.
		mPartnerInfo = MyTeamInfo.Instance.masterPartner;
		
			OnRefresh();


	}

    protected override void OnCloseWindow()
    {
        
    }



    protected override void OnRegisterEvent()
    {
		// Each subscription here is removed in OnUnRegister, but only when masterPartner is
		// non-null at that time.
		MyTeamInfo.Instance.masterPartner.actionAttributeChange += OnAttributeChange;
		MyTeamInfo.Instance.actionCareerUpdateSuccess += OnCareerUpdateSuccess;
		BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
		// When masterPartner is null, no handler is removed and neither pooled particle is
		// returned.
		if(MyTeamInfo.Instance.masterPartner != null)
		{
			MyTeamInfo.Instance.masterPartner.actionAttributeChange -= OnAttributeChange;
			MyTeamInfo.Instance.actionCareerUpdateSuccess -= OnCareerUpdateSuccess;
			BagManager.Instance.actionBagChange -= OnBagChange;
			ReverEffect();
			
			if(mParticlePromoted != null)
			{
				// Pool id 1000 matches the id used to take mParticlePromoted in
				// OnRefreshMasterCareerUp.
				ParticleCtrlPool.Instance.RevertParticleCtrl(1000, mParticlePromoted);
				mParticlePromoted = null;
			}
		}
    }
    
    protected override void OnUpdate()
    {
        
    }

	void InitMaster()
	{
		UIEventListener p_listerNeedJinJie = UIEventListener.Get(mTrMasterCareerUpBtn.gameObject);
		p_listerNeedJinJie.onClick = OnClickJinJie;
	}
	

	void OnRefreshMasterCareerUp()
	{
		// A career type of 0 skips all label work, but the promote particle below is still fetched
		// and broadcast.
		if (mCareerData.type != 0)
		{
			// With no next tier in config, the window shows the maxed-out layout instead.
			if (mNextCareerData == null)
			{
				MasterMaxCareerOp();
				return;
			}

			mLabNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
			mLabNextSkillLevelMax.text = "Lv." + mNextCareerData.skillMaxLevelDesLid.ToString();
			
			mLabNowEquipLevelMax.text = "Lv." + mCareerData.equipMaxLevelDesLid.ToString();
			mLabNextEquipLevelMax.text = "Lv." + mNextCareerData.equipMaxLevelDesLid.ToString();
			
			int p_color = mCareerData.qualityCount;
			Utils.SetActive(mTrQuanlity, true);
			
			// Current cap comes from the previous tier and next cap from the current one; for
			// example maxLevel 120 and levelReduce 20 give "Lv.100".
			if(mLastCareer == null)
				mLabnowMaxLevel.text = "Lv.100";
			else
				mLabnowMaxLevel.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce);
			mLabnextMaxLevel.text = "Lv." + (mCareerData.maxLevel - mCareerData.levelReduce); 
			
			// Integer division, so a quality of 2500 shows " + 2".
			mLabgetPoint.text =  " + " + (mNextCareerData.quality/1000);
			
			
			string p_unlockDes = string.Empty;
			// openCareer is a comma list of career ids; unknown ids are skipped, names are joined
			// by newlines, and p_id counts names found so the panel hides when none resolve.
			List<int> p_earrerunlocklist = Utils.GetIntListByComma(mNextCareerData.openCareer);
			int p_id = 0;
			for(int i = 0; i < p_earrerunlocklist.Count; ++i)
			{
				CareerData p_careerdata = LoaderManager.Instance.GetConfigData<CareerData>(p_earrerunlocklist[i]);
				if(p_careerdata != null)
				{
					if(p_id != 0)
						p_unlockDes = p_unlockDes + '\n';
					p_unlockDes = p_unlockDes + LanguageManager.Instance.GetLanguage(p_careerdata.nameLid);
					++p_id;
				}
			}
			mLabunlockCareer.text = p_unlockDes;
			
			Utils.SetActive(mTrunlockCareer, (p_id > 0));
			
			List<string> needList = new List<string>();
			// needList slots are [0] status text (only when the flag label exists), [1] task
			// description and [2] the level requirement when below needlevel. Without the flag
			// label every entry shifts down one slot.
			TaskInfo task = TaskManager.Instance.FindTaskByType(mCareerData.needTask);
			// The two branches match, except that this one may start the button effect, hides
			// mUIEffect when not ready, and builds a TaskInfo at the end.
			if (task == null && mCareerData.needTask != 0)
			{
				// Ready means the career task is finished and showTownLevel reaches needlevel; the
				// button is then active and not greyed, and the task panel is hidden.
				if (MyTeamInfo.Instance.hasFinishCareerTask && MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel)
				{
					if (CanJinjie())
						ShowEffect();
					
					if (mLabNeedTaskNameFlag != null)
						needList.Add(LanguageManager.Instance.GetLanguage(3326));
					
					Utils.SetActive(mTrMasterCareerUpBtn, true);
					GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, false, true);
					Utils.SetActive(mTrNeedGold, true);
					Utils.SetActive(mTrNeedItem, true);
					
					Utils.SetActive(mTrNeedTask, false);
				}
				else 
				{
					if (mUIEffect != null)
						Utils.SetActive(mUIEffect.transform, false);

					if (mLabNeedTaskNameFlag != null)
						needList.Add(LanguageManager.Instance.GetLanguage(3327));
					Utils.SetActive(mTrMasterCareerUpBtn, true);
					GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, true, true);
					Utils.SetActive(mTrNeedGold, true);
					Utils.SetActive(mTrNeedItem, true);
					
					Utils.SetActive(mTrNeedTask, true);
				}
				
				
				// Below the level requirement, the localized level text is added after the task
				// description, filling slot 2 when the status entry exists.
				if (MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel)
				{
					needList.Add(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid));
				}
				else 
				{
					needList.Add(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid));
					needList.Add(LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel));
				}
				task = TaskInfo.NewTaskInfo(mCareerData.needTask, 0);
			}
			else
			{
				if (MyTeamInfo.Instance.hasFinishCareerTask && MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel)
				{
					if (mLabNeedTaskNameFlag != null)
						needList.Add(LanguageManager.Instance.GetLanguage(3326));
					
					Utils.SetActive(mTrMasterCareerUpBtn, true);
					GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, false, true);
					Utils.SetActive(mTrNeedGold, true);
					Utils.SetActive(mTrNeedItem, true);
					
					Utils.SetActive(mTrNeedTask, false);
				}
				else 
				{
					if (mLabNeedTaskNameFlag != null)
						needList.Add(LanguageManager.Instance.GetLanguage(3327));
					Utils.SetActive(mTrMasterCareerUpBtn, true);
					GameUtils.SetGreyBtn(mTrMasterCareerUpBtn, true, true);
					Utils.SetActive(mTrNeedGold, true);
					Utils.SetActive(mTrNeedItem, true);
					
					Utils.SetActive(mTrNeedTask, true);
				}
				
				if (MyTeamInfo.Instance.masterPartner.showTownLevel >= mCareerData.needlevel)
				{
					needList.Add(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid));
				}
				else 
				{
					needList.Add(LanguageManager.Instance.GetLanguage(mCareerData.taskDesLid));
					needList.Add(LanguageManager.Instance.GetLanguage(2296, "Lv." + mCareerData.needlevel));
				}

			}
			
			// Pads to three entries so the index reads below cannot go out of range; status plus
			// description alone gets one empty string, which blanks the level label.
			for (int i = needList.Count; i < 3; ++i)
			{
				needList.Add(string.Empty);
			}
			
			Utils.SetActive(mLabNeedmasterLevel, true);
			Utils.SetActive(mLabNeedTaskName, true);
			
			if (mLabNeedTaskNameFlag != null)
				Utils.SetActive(mLabNeedTaskNameFlag, true);
			
			mLabNeedmasterLevel.text = needList[2];
			mLabNeedTaskName.text = needList[1];
			
			if (mLabNeedTaskNameFlag != null)
				mLabNeedTaskNameFlag.text = needList[0];
			
			// "N0" formats with group separators from the current culture, for example 12000 as
			// "12,000".
			mLabNeedGold.text = string.Empty + mCareerData.gold.ToString("N0");
		}
        // The promote particle is taken from the pool once and reused on later refreshes, but it
        // is broadcast on every refresh.
        if(mParticlePromoted == null)
        {
            mParticlePromoted = ParticleCtrlPool.Instance.GetParticleCtrl(1000, true);
        }
        if (mActionOnShowPromoteEffectOnModel  != null)
        {
            mActionOnShowPromoteEffectOnModel(mParticlePromoted);
        }
	}

	/// <summary>
	/// Creates the UIEffect and StraightAround on mGoEffect only on first use, then shows particle
	/// 509 through them and points the around-motion at the promote button.
	/// </summary>
	void ShowEffect()
	{
		if (mUIEffect == null)
		{
			mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
			mAroundEffect = mGoEffect.GetOrAddComponent<StraightAround>();
		}

		mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 509);

		mAroundEffect.SetTarget(mTrMasterCareerUpBtn);
	}
	/// <summary>
	/// Reads mLastCareer without a null check, so it needs a config entry one id below the current
	/// career; it also hides the unlock, gold, item and task panels.
	/// </summary>
	void MasterMaxCareerOp()
	{
		string p_maxstr = LanguageManager.Instance.GetLanguage(448);

		mLabNowSkillLevelMax.text = "Lv." + mCareerData.skillMaxLevelDesLid.ToString();
		mLabNextSkillLevelMax.text = p_maxstr;

		mLabNowEquipLevelMax.text = "Lv." + mCareerData.equipMaxLevelDesLid.ToString();
		mLabNextEquipLevelMax.text = p_maxstr;

		mLabnowMaxLevel.text = "Lv." + (mLastCareer.maxLevel - mLastCareer.levelReduce);
		mLabnextMaxLevel.text = p_maxstr;
		mLabgetPoint.text =  p_maxstr;
		
		mLabNeedChengHao0.text = LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
		mLabNeedChengHao1.text = p_maxstr;
		
		Utils.SetActive(mTrMasterMax, true);
		Utils.SetActive(mTrunlockCareer, false);
		Utils.SetActive(mTrNeedGold, false);
		Utils.SetActive(mTrNeedItem, false);
		Utils.SetActive(mTrNeedTask, false);

	}

	/// <summary>
	/// Returning particle 509 and clearing the field lets the next ShowEffect take a fresh one.
	/// </summary>
	public void ReverEffect()
	{
		if (mParticleEffect != null)
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
			mParticleEffect = null;
		}
	}

	public void OnRefresh()
	{
		mCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mPartnerInfo.careerID);
		mLastCareer = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.id - 1);
		// Returning here skips loading mNextCareerData, so it keeps any value from an earlier
		// refresh.
		if (mPartnerInfo.isMaxCareer)
		{
			MasterMaxCareerOp();
			return;
		}
		else 
		{
			mNextCareerData = LoaderManager.Instance.GetConfigData<CareerData>(mCareerData.nextCareer);

			Utils.SetActive(mTrMasterMax, false);

			#region need item
			// Entries split on ';' and id from count on ','; only the last pair is kept, so
			// "1001,5;1002,3" gives item 1002 with count 3.
			Dictionary<int, int> p_needitem = Utils.GetIntDic(mCareerData.needItem, ';', ',');
			foreach (KeyValuePair<int, int> item in p_needitem)
			{
				mItemInfo = ItemInfo.NewItemInfo(item.Key, 0);
				needitemcount = item.Value;
			}
			GameUtils.SetBagItemIcon(mSprNeedItem, mItemInfo);
			#endregion
			
			// Both branches write the same "owned/needed" text, for example "3/5".
			if (GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id))
			{
				if (mLabNeedItemCount != null)
					mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID, Place.BAG)
						+ "/" + needitemcount;
			}
			else 
			{
				if (mLabNeedItemCount != null)
					mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID, Place.BAG)
					+ "/" + needitemcount;
			}
			
			mLabNeedChengHao0.text = LanguageManager.Instance.GetLanguage(mCareerData.nameLid);
			mLabNeedChengHao1.text = LanguageManager.Instance.GetLanguage(mNextCareerData.nameLid);
			
			OnRefreshMasterCareerUp();

		}
	}

	/// <summary>
	/// Only career attribute changes trigger a refresh; every other type is ignored.
	/// </summary>
	void OnAttributeChange(WinAttributeType _type, int _old, int _new)
	{
		
		switch (_type)
		{
		case WinAttributeType.career:
		{
			mPartnerInfo = MyTeamInfo.Instance.masterPartner;
			OnRefresh();
		}
			break;
			
		default:
			
			break;
		}
	}


	/// <summary>
	/// The notice uses careerName before refreshing. Afterwards OnRefresh runs, OpNewCareerWindow
	/// opens if the new career unlocks others, and this window closes.
	/// </summary>
	void OnCareerUpdateSuccess(long _id)
	{
		GameNotice.ShowNotice(158, null, null, null, mPartnerInfo.careerName);
		OnRefresh();
		
		CareerData _data = MyTeamInfo.Instance.masterPartner.GetCareerData();
		
		if (_data == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(_data.openCareer))
		{
			UIManager.Instance.OpenWindow<OpNewCareerWindow>(false);
		}
		
		UIManager.Instance.CloseWindow<CareerUpWindow>(false);
	}
	void OnBagChange(ItemType _type, BagObjectInfo _info)
	{
		if (_info == null || mItemInfo == null)
		{
			return;
		}
		if (_info.configID == mItemInfo.configID)
		{
			// Uses " / " with spaces, unlike the "/" written in OnRefresh.
			mLabNeedItemCount.text = BagManager.Instance.GetItemCountByConfigID(mItemInfo.configID, Place.BAG) + " / " + needitemcount;
		}
	}

	public void OnClickShowItemTips(GameObject _go)
	{
		if (_go == null)
		{
			return;
		}
		
		UIEventListener p_lister = _go.GetComponent<UIEventListener>();
		ItemTipsOpenType p_type = ItemTipsOpenType.onlyget;
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>(){mItemInfo, p_type, false}, false);
	}




	/// <summary>
	/// 是否能晋级
	/// </summary>
	public bool CanJinjie()
	{
			// All four must hold: level (the partner's level, not showTownLevel), finished career
			// task, enough gold and enough items.
			if (mCareerData.needlevel <= mPartnerInfo.level &&
			    MyTeamInfo.Instance.hasFinishCareerTask &&
			    GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true) &&
			    GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id))
				return true;
		return false;
	}


	public void OnClickJinJie(GameObject _go)
	{
        // This server-map check runs before any other check and ends the click when it returns
        // true.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }

		if (_go == null)
		{
			return;
		}
		
		UIEventListener p_lister = _go.GetComponent<UIEventListener>();


		// Master and other partners share the gold and item checks. Only the master needs the
		// career task, and only other partners need intimacy. The first unmet check shows a notice
		// and stops.
		if (mPartnerInfo.isMasterPartner)
		{
			if (mCareerData.needlevel > mPartnerInfo.level)
			{
				GameNotice.ShowNotice(22);
				return;
			}
			
			if (!MyTeamInfo.Instance.hasFinishCareerTask)
			{
				GameNotice.ShowNotice(218);
				return;
			}
			
			if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true))
			{
				GameNotice.ShowNotice(2);
				return;
			}
			
			if (!GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id))
			{
				GameNotice.ShowNotice(157);
				return;
			}
			
			// The request is sent only from the confirm notice's callback, and the next tier's
			// changeLevel is passed to that notice.
			GameNotice.ShowNotice(334, (_obj) =>
			{
				PetUpdateStarReq p_msg = new PetUpdateStarReq();
				p_msg.idpet = mPartnerInfo.id;
				NetworkManager.Instance.SendMsgToServer(p_msg);
                
			}, null, null, mNextCareerData.changeLevel);

			
				
		}
		else 
		{
			if (mCareerData.needlevel > mPartnerInfo.level)
			{
				GameNotice.ShowNotice(234);
				return;
			}
			
			if (mPartnerInfo.intimacy < mCareerData.needIntimacy)
			{
				GameNotice.ShowNotice(333);
				return;
			}
			
			if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mCareerData.gold, true))
			{
				GameNotice.ShowNotice(2);
				return;
			}
			
			if (!GameUtils.IsHasEnoughItemCountToCareerUp(mCareerData.id))
			{
				GameNotice.ShowNotice(157);
				return;
			}
			
			GameNotice.ShowNotice(335, (_obj) =>
			{
				PetUpdateStarReq p_msg = new PetUpdateStarReq();
				p_msg.idpet = mPartnerInfo.id;
				NetworkManager.Instance.SendMsgToServer(p_msg);
				
			}, null, null, mNextCareerData.changeLevel);
			
		}
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<CareerUpWindow>(false);
	}
}
