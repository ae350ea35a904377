/*
 * Runs a window built around one LiveSkillInfo and one NpcInfo, which OnSetWndParamList receives
 * and OnGetWndParamList returns in the same order. On open it reads config and team state to fill
 * the level and experience labels, the CAIJI_BAG grid, the vp cost label and the start/stop button
 * state. After that, manager events subscribed in OnRegisterEvent keep it current, along with a
 * per-frame countdown in OnUpdateCaiji. The button handlers only send requests or show notices,
 * and the results come back through those events. A pooled particle effect on mGoEffectPet follows
 * whether CAIJI_BAG holds items.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class LiveSkillWindow : MyWindow
{
    public Transform mTrCaiJi;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public UILabel mLabExp;
    public UISlider mSliRxp;
    public Transform right;
    public Transform mTrJinjiBtn;
	public Transform mTrRubao;
    /// <summary>
    /// Pooled particle instance. Each release path hands it back with RevertParticleCtrl under the
    /// same id 509 it was obtained with, then nulls the field so it is not handed back twice.
    /// </summary>
    private ParticleCtrl mParticleEffectPet;
    public GameObject mGoEffectPet;
    private UIEffect mUIEffectPet;
    private StraightAround mAroundEffectPet;

    private LiveSkillInfo mSkillInfo;
    private NpcInfo mNpcInfo;

    private int myVpValue;
    private int pertime;

    //采集包裹
    public BetterScrollView mBagScrollView;

    public UILabel mLabCaijiSp;

    public Transform startBtn;
    public Transform stopBtn;
    public UIProgressBar mBarProgress;
    public UILabel mLabBarinfo;
    public UILabel mLabAddSpeedRamain;
    public Transform mTrAddSpeedBtn;

    public Transform datatr;

    /// <summary>
    /// Config row for the item this NPC yields, looked up in OnRefreshCaiJi. RefreshCaiJiSp,
    /// StartCaiJi and OnUpdateCaiji read needSp from it directly, so they rely on OnRefreshCaiJi
    /// having found a row.
    /// </summary>
    CollectionNPCData cnData;

    /// <summary>
    /// Seconds left in the current cycle as shown on the bar label. OnRefreshTime seeds it with the
    /// full normalSpeed or speedup value, and OnUpdateCaiji lowers it each frame by
    /// GameTime.fixDeltaTime.
    /// </summary>
    float mLeftCaijiTime;
    float mCaijiCD;
    /// <summary>
    /// True while a cycle counts as running. It decides which of startBtn and stopBtn is shown, and
    /// it makes StartCaiJi send a stop request instead of a start.
    /// </summary>
    bool mbCaiji;
    /// <summary>
    /// Set by OnRefreshAddSpeed only when caijiAddSpeedTime is positive; it gates the per-frame
    /// speed-up countdown label.
    /// </summary>
    bool mbAddSpeed;

    /// <summary>
    /// Remaining speed-up time as a float. It is reloaded from caijiAddSpeedTime and counted down
    /// every frame so the label can tick between server updates.
    /// </summary>
    float remaintime;

    /// <summary>
    /// Collection item for this NPC. OnUpdateCaiji fills it on first need, and every StartCaiJi
    /// refreshes it.
    /// </summary>
    BagObjectInfo minfo = null;

    protected override void OnInitWindow()
    {
    }

    /// <summary>
    /// Index 0 is the skill and index 1 is the NPC, matching the casts in OnSetWndParamList.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mSkillInfo, mNpcInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The list needs at least two entries, and the direct casts throw InvalidCastException if
        // an entry has the wrong type.
        mSkillInfo = (LiveSkillInfo)_params[0];
        mNpcInfo = (NpcInfo)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {
        // Passes the live op type and this window's inherited mbIndependent flag to the related
        // purchase window.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.live, mbIndependent});
    }

	protected override void OnOpenWindow()
    {		
		// Activated first because OnRefreshEffect may hide it again when the bag is empty.
		mGoEffectPet.SetActive(true);
		OnRefreshEffect();

        myVpValue =  MyTeamInfo.Instance.vp;

        CollectionStateData data = LoaderManager.Instance.GetConfigData<CollectionStateData>(1);
        pertime = data.time;
        long stamp = MyTeamInfo.Instance.caijiAddSpeedTime;
        Utils.SetActive(right, true);
        // Reads mSkillInfo, so the window parameters must already be set.
        OnRefreshLevelExp();

        // Loads cnData, which the per-frame update reads, before the running state is worked out
        // by OnRefreshTime.
        OnRefreshCaiJi();

        OnRefreshTime();
    }

    protected override void OnCloseWindow()
    {
        // Closing does not move the items. It only shows a notice when CAIJI_BAG still holds any.
        List<BagObjectInfo> list = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.item, DraviLix.Place.CAIJI_BAG);
        if (list.Count >0)
        {
            GameNotice.ShowNotice(544);
        }
		
    }

    protected override void OnRegisterEvent()
    {
        // Every handler added here has a matching removal in OnUnRegister; without that removal
        // the manager singletons would keep calling into a closed window.
        LiveManager.Instance.actionLiveSkillAttributeUpdate += OnSkillAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChang;
        MyTeamInfo.Instance.actionCDProceessChange += OnCDProcessChange;
        BagManager.Instance.actionBagChange += OnRefreshBag;
        BagManager.Instance.actionToCaiJiBagSuccess += OnToBagSuccess;
        LiveManager.Instance.actionCaijiSuccess += OnCaijiSuccess;
    }

    protected override void OnUnRegister()
    {
        LiveManager.Instance.actionLiveSkillAttributeUpdate -= OnSkillAttributeUpdate;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChang;
        MyTeamInfo.Instance.actionCDProceessChange -= OnCDProcessChange;
        BagManager.Instance.actionBagChange -= OnRefreshBag;
        BagManager.Instance.actionToCaiJiBagSuccess -= OnToBagSuccess;
        LiveManager.Instance.actionCaijiSuccess -= OnCaijiSuccess;
		if (mParticleEffectPet != null) 
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(509,mParticleEffectPet); 
			mParticleEffectPet = null;
		}
    }

	/// <summary>
	/// Keeps the particle effect in step with CAIJI_BAG contents. UIEffect and StraightAround are
	/// created on the first non-empty bag and then reused. With items present and no live particle,
	/// one is obtained and aimed at mTrRubao. With items present and a live particle, it is
	/// returned to the pool and the object hidden. An empty bag always releases and hides.
	/// </summary>
	private void OnRefreshEffect()
	{
		List<BagObjectInfo> list = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.item, DraviLix.Place.CAIJI_BAG);
		if (list.Count >0)
		{
			if (mUIEffectPet == null)
			{
				mUIEffectPet = GameUtils.GetUIEffect(mGoEffectPet,100);
				mAroundEffectPet = Utils.GetOrAddComponent<StraightAround>(mGoEffectPet);
			}
			
			if(mParticleEffectPet == null)
			{
				mParticleEffectPet = GameUtils.ShowUIEffect(mParticleEffectPet,mUIEffectPet,509);
				mAroundEffectPet.SetTarget(mTrRubao);
			}
			else
			{
				mGoEffectPet.SetActive(true);
				
				if (mParticleEffectPet != null) 
				{
					ParticleCtrlPool.Instance.RevertParticleCtrl(509,mParticleEffectPet); 
					mParticleEffectPet = null;
				}
				mGoEffectPet.SetActive(false);
			}
		}
		else
		{
			if (mParticleEffectPet != null) 
			{
				ParticleCtrlPool.Instance.RevertParticleCtrl(509,mParticleEffectPet); 
				mParticleEffectPet = null;
			}
			mGoEffectPet.SetActive(false);
		}
	}

    protected override void OnUpdate()
    {
        OnUpdateCaiji();
    }

    /// <summary>
    /// Releases the particle the same way OnUnRegister does before asking UIManager to close this
    /// window.
    /// </summary>
    public void OnClickClose()
    {
		if (mParticleEffectPet != null) 
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(509,mParticleEffectPet); 
			mParticleEffectPet = null;
		}
		mGoEffectPet.SetActive(false);
		UIManager.Instance.CloseWindow<LiveSkillWindow>(false);
    }

    void OnRefreshLevelExp()
    {
        mLabName.text = mSkillInfo.name;
        // For level 12 with a max of 20, this reads "Lv.12/20".
        mLabLevel.text = "Lv." + mSkillInfo.level.ToString() + "/" + mSkillInfo.GetMaxLevel();
        mLabExp.text = mSkillInfo.proficiency + "/" + mSkillInfo.maxProficiency;
        // The float casts avoid integer division, so 30/120 gives 0.25. A zero maxProficiency
        // gives Infinity or NaN instead of throwing.
        mSliRxp.value = (float)mSkillInfo.proficiency / (float)mSkillInfo.maxProficiency;
    }

    /// <summary>
    /// Level and proficiency changes only redraw the labels. A stage change also shows notice 598
    /// and re-decides the jinji button. Other attributes are ignored.
    /// </summary>
    void OnSkillAttributeUpdate(LiveSkillInfo _skillinfo, DraviLix.LiveSkillAttribute _attri)
    {
        switch (_attri)
        {
            case DraviLix.LiveSkillAttribute.level:
            case DraviLix.LiveSkillAttribute.proficiency:
            {
                OnRefreshLevelExp();
                break;
            }
            case DraviLix.LiveSkillAttribute.stage:
            {
                GameNotice.ShowNotice(598);
                ShowJinjiBtn();
                OnRefreshLevelExp();
                break;
            }
        }
    }

    void OnTeamAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.vp:
            {
                // vp and bag capacity changes only matter to the display when the skill is of the
                // caiji type.
                if (mSkillInfo.skillType == DraviLix.LiveSkillType.caiji)
                {               
                    RefreshCaiJiSp();
                }
                break;
            }
            case DraviLix.TeamAttribute.caiji_bag_max:
            {
                if (mSkillInfo.skillType == DraviLix.LiveSkillType.caiji)
                {
                    RefreshCaiJiBag();
                }
                break;
            }
            case DraviLix.TeamAttribute.caiji_speed_time:
            {
                // The new value is formatted directly, and remaintime is resynced so the per-frame
                // countdown continues from the server value.
                mLabAddSpeedRamain.text = GameUtils.FormatSecondToTimeStr(_new);
                remaintime = MyTeamInfo.Instance.caijiAddSpeedTime;
                break;
            }
        }
    }

    /// <summary>
    /// Both long-valued cases first recompute mbAddSpeed and then rerun OnRefreshTime, so the cycle
    /// length and running state follow the new stamp or speed-up time.
    /// </summary>
    void OnTeamLongAttributeChang(DraviLix.TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            case DraviLix.TeamAttribute.caiji_speed_time:
            {
                if (mSkillInfo.skillType == DraviLix.LiveSkillType.caiji)
                {
                    OnRefreshAddSpeed();
                    OnRefreshTime();
                }
                break;
            }
            case DraviLix.TeamAttribute._unstamp_caiji:
            {
                if (mSkillInfo.skillType == DraviLix.LiveSkillType.caiji)
                {
                    OnRefreshAddSpeed();
                    OnRefreshTime();
                }
                break;
            }
        }
    }

    void OnToBagSuccess()
    {
		OnRefreshEffect();
    }

    void OnRefreshBag(DraviLix.ItemType _type, BagObjectInfo _item)
    {
        // Returns early before any skill is assigned, because the condition below reads
        // mSkillInfo.
        if (mSkillInfo == null)
        {
            return;
        }
		
		OnRefreshEffect();
		
        // The effect refresh runs for any bag change, but the grid is rebuilt only for item-type
        // changes on a caiji skill.
        if (mSkillInfo.skillType == DraviLix.LiveSkillType.caiji && _type == DraviLix.ItemType.item)
        {
            RefreshCaiJiBag();
        }
    }

    //caiji
    void OnRefreshCaiJi()
    {
        // The collection item's configID is the key into CollectionNPCData. If no row is found,
        // the error is only logged and the refreshes below still run.
        cnData = LoaderManager.Instance.GetConfigData<CollectionNPCData>(mSkillInfo.GetCollectionItemList(mNpcInfo.npcID).configID);
        if (cnData == null)
        {
            Debug.LogError("Can not Find CollectionNPCDataId = " + mSkillInfo.GetCollectionItemList(mNpcInfo.npcID).configID);
        }
        OnRefreshAddSpeed();
        RefreshCaiJiSp();
        RefreshCaiJiBag();
    }

    /// <summary>
    /// When a cycle is running, this shows confirm notice 160, whose callback sends the stop
    /// request, and returns true. Otherwise it returns false without prompting.
    /// </summary>
    bool TryStopCaiJi()
    {
        if (mbCaiji)
        {
            GameNotice.ShowNotice(160, (object a) =>
                {
                MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
                });
            return true;
        }

        return false;
    }

    /// <summary>
    /// The cycle end is caijiStamp plus the cycle seconds times 1000, compared with
    /// CurrentMilliTime, so caijiStamp is treated as milliseconds. For example, a stamp of
    /// 1,000,000 with normalSpeed 5 ends at 1,005,000; at 1,006,000 the cycle counts as finished
    /// and the start button returns. A nonzero caijiAddSpeedTime selects the speedup length.
    /// </summary>
    void OnRefreshTime()
    {
        CollectionSpeedCostData speedupData = LoaderManager.Instance.GetConfigData<CollectionSpeedCostData>(1);
        long endStamp = 0;
        if (MyTeamInfo.Instance.caijiAddSpeedTime == 0)
        {
            endStamp = MyTeamInfo.Instance.caijiStamp + speedupData.normalSpeed * 1000;
            mCaijiCD = speedupData.normalSpeed;
        }
        else
        {
            long nowStamp = GameTime.ServerDataTime.Second;
            endStamp = MyTeamInfo.Instance.caijiStamp + speedupData.speedup * 1000;
            mCaijiCD = speedupData.speedup;
        }

        if (endStamp < GameTime.CurrentMilliTime)
        {
            mbCaiji = false;
            Utils.SetActive(mLabBarinfo, false);
            Utils.SetActive(startBtn, true);
            Utils.SetActive(stopBtn, false);
        }
        else
        {
            // While still running, the countdown restarts at the full cycle length, not at the
            // time actually left until endStamp.
            if (MyTeamInfo.Instance.caijiAddSpeedTime == 0)
            {
                mLeftCaijiTime = speedupData.normalSpeed;
            }
            else
            {
                mLeftCaijiTime = speedupData.speedup;
            }
            
            mbCaiji = true;
            Utils.SetActive(mLabBarinfo, true);
            Utils.SetActive(startBtn, false);
            Utils.SetActive(stopBtn, true);
        }
    }

    void OnRefreshAddSpeed()
    {
        long addspeedTick = MyTeamInfo.Instance.caijiAddSpeedTime;

        // Only a positive value counts as active; zero or a negative value clears the flag.
        if (addspeedTick > 0)
        {
            mbAddSpeed = true;
        }
        else
        {
            mbAddSpeed = false;
        }
    }

    /// <summary>
    /// The arguments are ignored, and the bar shows the elapsed fraction from team state. With
    /// progressBarCD 10 and leftProgressTime 4, it shows 0.6.
    /// </summary>
    protected void OnCDProcessChange(int _type, float _cd, float _maxcd)
    {
        float value = (float)(MyTeamInfo.Instance.progressBarCD - MyTeamInfo.Instance.leftProgressTime) / (float)MyTeamInfo.Instance.progressBarCD;
        mBarProgress.value = value;
    }

    void OnUpdateCaiji()
    {
        if (mbCaiji)
        {
            mLeftCaijiTime -= GameTime.fixDeltaTime;

            float progress = (float)(MyTeamInfo.Instance.progressBarCD - MyTeamInfo.Instance.leftProgressTime) / (float)MyTeamInfo.Instance.progressBarCD;
            mBarProgress.value = progress;
            if (minfo == null)
            {
                minfo = mSkillInfo.GetCollectionItemList(mNpcInfo.npcID);
            }
            if (mLabBarinfo != null)
            {
                // The label shows the truncated seconds plus one: 2.3 left shows 3, and 0.4 shows
                // 1.
                mLabBarinfo.text = LanguageManager.Instance.GetLanguage(362, ((int)mLeftCaijiTime + 1).ToString(), minfo.name);
            }

            int time = (int)mLeftCaijiTime;
            if (time < 0)
            {
                time = 0;
            }
            // Reaching zero only stops the local countdown, and the bar drops to 0 on the next
            // frame. A new cycle starts only when an attribute event reruns OnRefreshTime.
            if (mLeftCaijiTime <= 0)
            {
                mbCaiji = false;
            }

            remaintime -= GameTime.fixDeltaTime;

            // When vp falls below needSp, the cycle stops locally and notice 94 is shown; no stop
            // request is sent from here.
            if (MyTeamInfo.Instance.vp < cnData.needSp)
            {
                mbCaiji = false;
                GameNotice.ShowNotice(94);
            }
        }
        else
        {
            mBarProgress.value = 0;
        }

        if (mbAddSpeed)
        {
            mLabAddSpeedRamain.text = GameUtils.FormatSecondToTimeStr((int)remaintime);
            
            // Once the local countdown passes zero, the flag is re-read from caijiAddSpeedTime, so
            // it clears only when the team value is no longer positive.
            if (remaintime < 0)
            {
                OnRefreshAddSpeed();
            }
        }
    }

    void OnCaijiSuccess()
    {
		OnRefreshEffect();

        // Notice 402 appears only when the skill sits at its current max level but
        // IsArriveLastMaxLevel is still false.
        if (mSkillInfo.level == mSkillInfo.GetMaxLevel()
            && !mSkillInfo.IsArriveLastMaxLevel(mSkillInfo))
        {
            GameNotice.ShowNotice(402);
        }
    }

    /// <summary>
    /// Takes the id of the last row in the speed-cost config as the purchase ceiling. The button is
    /// greyed unless caijiSpeedCount is at most that id and isCaiJi is false. An empty config list
    /// throws here.
    /// </summary>
    void ShowAddBtn()
    {
        List<CollectionSpeedCostData> listInfo = LoaderManager.Instance.GetAllConfigData<CollectionSpeedCostData>();
        int tMaxTime = listInfo[listInfo.Count - 1].id;
        if (MyTeamInfo.Instance.caijiSpeedCount <= tMaxTime && !MyTeamInfo.Instance.isCaiJi)
        {
            GameUtils.SetGreyBtn(mTrAddSpeedBtn, false, true);
        }
        else
        {
            GameUtils.SetGreyBtn(mTrAddSpeedBtn, true, true);
        }
    }

    void ShowJinjiBtn()
    {
        // The jinji button stays hidden once IsArriveLastMaxLevel reports true.
        if (mSkillInfo.IsArriveLastMaxLevel(mSkillInfo))
        {
            Utils.SetActive(mTrJinjiBtn, false);
        }
        else
        {
            Utils.SetActive(mTrJinjiBtn, true);
        }
    }

    public void OnClickAddVp()
    {
        UIManager.Instance.OpenWindowByParamList<ActivityWindow>(new List<object>() { ActivityPage.item }, false);
    }

    public void OnClickYincang()
    {
        UIManager.Instance.CloseWindow<LiveSkillWindow>(false);
    }

    void RefreshCaiJiBag()
    {
        int baglength = GameParamData.Instance.initcaijibag;
        // Notice 204 fires whenever the bag count is at or above initcaijibag, including on every
        // refresh while it stays full.
        if (BagManager.Instance.GetBagSumCount(DraviLix.Place.CAIJI_BAG) >= baglength)
        {
            GameNotice.ShowNotice(204);
        }

        remaintime = MyTeamInfo.Instance.caijiAddSpeedTime;
        mLabAddSpeedRamain.text = GameUtils.FormatSecondToTimeStr((int)remaintime);

        List<BagObjectInfo> listInfo = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.item, DraviLix.Place.CAIJI_BAG);
		// Pads the list with nulls so the grid shows empty slots up to capacity: 3 items and a
		// capacity of 8 add 5 nulls. When the count already meets capacity, nothing is added.
		for (int i = listInfo.Count;i < baglength; i++)
		{
            listInfo.Add(null);
        }

        mBagScrollView.ClearData();
        mBagScrollView.AddItemList(listInfo);
        mBagScrollView.ResetPosition();
    }
	
	void RefreshCaiJiSp()
	{
		// "N0" adds group separators and drops decimals, so needSp 1200 and vp 35000 show as
		// "1,200/35,000" under a culture that uses commas.
		mLabCaijiSp.text = cnData.needSp.ToString("N0") + "/" + MyTeamInfo.Instance.vp.ToString("N0");
	}

    public void OnClickStart()
    {
        // When not in a team but still matching, confirm notice 657 first sends a team match
        // request with false, then starts.
        if (!MyTeamInfo.Instance.hasTeam && MyTeamInfo.Instance.isTeamMatch)
        {
            GameNotice.ShowNotice(657, (object a) => {
                MsgManager.Instance.SendTeamMatchReq(MultiTeamManager.Instance.myMultiTeamTaskID, MultiTeamManager.Instance.myMultiTeamLevelStr, false);
                StartCaiJi();
            });
        }
        else
        {
            StartCaiJi();
        }
    }
	
	/// <summary>
	/// This acts as a toggle: while running it sends the stop request; otherwise it checks vp and
	/// sp before sending a start request.
	/// </summary>
	void StartCaiJi()
    {
        int distancelevel = -1;
        
        if (mbCaiji)
        {
            MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
        }
        else
        {
            if (MyTeamInfo.Instance.vp < cnData.needSp)
            {
                GameNotice.ShowNotice(94);
                return;
            }

            MyTeamInfo.Instance.masterPartner.GetLiveSkillType(mSkillInfo.skillTypeConfig);
            minfo = mSkillInfo.GetCollectionItemList(mNpcInfo.npcID);
            // The row key is skillTypeConfig times 100 plus level, so type 3 at level 12 reads row
            // 312.
            CollectionData collectionData = LoaderManager.Instance.GetConfigData<CollectionData>(mSkillInfo.skillTypeConfig * 100 + mSkillInfo.level);
            List<int> itemList = Utils.GetIntListByComma(collectionData.items);
            // distancelevel becomes the position of minfo.configID in the comma list, keeping the
            // last match, or stays -1 if absent. With items "101,205,330" and configID 205, it
            // becomes 1.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i] == minfo.configID)
                {
                    distancelevel = i;
                }
            }
            if (mSkillInfo.costSp > MyTeamInfo.Instance.sp)
            {
                GameNotice.ShowNotice(94);
                return;
            }
            // Sends the start request with configId times 100 plus level, together with the
            // position found above.
            MsgManager.Instance.SendLiveSkillCaijiReq(true, mSkillInfo.configId * 100 + mSkillInfo.level, distancelevel);
        }
    }

    public void OnClickAddSpeed()
    {
        // Reads the cost row for the next purchase, caijiSpeedCount plus 1.
        CollectionSpeedCostData data = LoaderManager.Instance.GetConfigData<CollectionSpeedCostData>((int)MyTeamInfo.Instance.caijiSpeedCount + 1);
        // Rejects the purchase when the headroom left is smaller than one purchase adds. With
        // maxSpeedupTime 7200, a current 6000 and speedupTime 1800, the headroom is 1200, which is
        // less than 1800, so notice 548 is shown.
        if (data.maxSpeedupTime - MyTeamInfo.Instance.caijiAddSpeedTime < data.speedupTime)
        {
            GameNotice.ShowNotice(548);
            return;
        }
        GameNotice.ShowNotice(198, (object a)=> {
            
            // The money check runs at confirm time and shows its own notice on failure. The
            // request carries no fields.
            if(GameUtils.hasEnoughMoney(DraviLix.ShopCostType.money,data.costValue,_shownotice: true))
            {
                LiveSkillSpeedReq req = new LiveSkillSpeedReq();
                NetworkManager.Instance.SendMsgToServer(req);
            }
        },
        null, null, data.costValue.ToString());
    }

    public void OnClickToBag()
    {
        // The main bag must have room and CAIJI_BAG must be non-empty. The result returns through
        // actionToCaiJiBagSuccess, which drives OnToBagSuccess.
        if (BagManager.Instance.isFull())
        {
            GameNotice.ShowNotice(1004);
            return;
        }
        List<BagObjectInfo> listInfo = BagManager.Instance.GetItemListByItemType(DraviLix.ItemType.item, DraviLix.Place.CAIJI_BAG);
        if (listInfo.Count == 0)
        {
            GameNotice.ShowNotice(168);
            return;
        }
        MsgManager.Instance.SendToBag(DraviLix.Place.CAIJI_BAG);
    }

    public void OnClickJinji()
    {
        
        // The career row is keyed by the skill's state. Its needitem decides which of the two
        // confirm notices is used.
        LiveCareerData careerdata = LoaderManager.Instance.GetConfigData<LiveCareerData> (mSkillInfo.state);
        ItemInfo neeedItemInfo = mSkillInfo.GetNeedItem (careerdata);

        string neededItemCount = mSkillInfo.GetNeedCount (careerdata).ToString ();
        string nowLv = mSkillInfo.level.ToString ();
        string moneyCount = careerdata.gold.ToString ();
        string neededItemStr = string.Empty;
        string maxLv = mSkillInfo.GetMaxLevel().ToString();
        string mineItemCount = string.Empty;
        // The item text, for example "name：3/5", is built only when a needed item exists;
        // otherwise the notice gets an empty string.
        if (neeedItemInfo != null) {
            mineItemCount = BagManager.Instance.GetItemCountByConfigID (neeedItemInfo.configID, DraviLix.Place.BAG).ToString ();
            neededItemStr = neeedItemInfo.name + "：" + mineItemCount + "/" + neededItemCount;
        }

        // A null needitem is not equal to string.Empty, so it would also take this branch.
        if (careerdata.needitem != string.Empty)
        {
			GameNotice.ShowNotice(200, (object a) => {
					// The conditions are rechecked when the player confirms. The first gold check
					// is silent; on failure only the first failing reason gets a notice, and the
					// gold check is repeated there with its own notice enabled.
					if (mSkillInfo.level >= mSkillInfo.GetMaxLevel()
                        && GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, careerdata.gold, false)
					    && mSkillInfo.IsHasEnoughLiveCareerItem(careerdata))
					{
						LiveSkillBreakUpReq req = new LiveSkillBreakUpReq();
						req.liveskillid = mSkillInfo.configId;
						NetworkManager.Instance.SendMsgToServer(req);
					}
					else
					{
						if (mSkillInfo.level < mSkillInfo.GetMaxLevel())
						{
							GameNotice.ShowNotice(542);
						}
						else if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, careerdata.gold, _shownotice: true))
						{
							GameNotice.ShowNotice(541);
						}
						else if (!mSkillInfo.IsHasEnoughLiveCareerItem(careerdata))
						{
							GameNotice.ShowNotice(540);
						}
					}
			}, 
			null, null, nowLv, moneyCount, neededItemStr, maxLv);
        }
        else{
			GameNotice.ShowNotice(242, (object a) => {
					// Same flow as the item variant, but the success test leaves out the item
					// requirement, and the notice gets one fewer argument.
					if (mSkillInfo.level >= mSkillInfo.GetMaxLevel()
                        && GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, careerdata.gold, false)
					    )
					{
						LiveSkillBreakUpReq req = new LiveSkillBreakUpReq();
						req.liveskillid = mSkillInfo.configId;
						NetworkManager.Instance.SendMsgToServer(req);
					}
					else
					{
						if (mSkillInfo.level < mSkillInfo.GetMaxLevel())
						{
							GameNotice.ShowNotice(542);
						}
						else if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, careerdata.gold, _shownotice: true))
						{
							GameNotice.ShowNotice(541);
						}
						else if (!mSkillInfo.IsHasEnoughLiveCareerItem(careerdata))
						{
							GameNotice.ShowNotice(540);
						}
					}
			},
                    null, null, nowLv, moneyCount, maxLv);
		}
    }
}
