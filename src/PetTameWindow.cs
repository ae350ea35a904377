/*
 * Shows the selectable pet list beside a taming panel where the player picks how many taming items
 * to spend on the chosen pet, previews the intimacy and time that would add, and sends the request
 * to the server. The chosen pet in mPartnerInfo is the shared state: SetNowPartner swaps it and
 * its attribute-change subscription, the list items read it to draw their highlight, and
 * RefreshAttr redraws every label and button from it and from useNum. RefreshAttr dereferences
 * mPartnerInfo, so a partner must be set through the window parameters before the window opens.
 */
using UnityEngine;
using DraviLix;
using System.Collections.Generic;

public class PetTameWindow : MyWindow
{
	private Transform mTrData = null;
	private Transform mTrScroll = null;
	/// <summary>
	/// Seconds gathered since the last whole minute was taken off time; reset on open and after
	/// each use so the countdown restarts.
	/// </summary>
	private float timer = 0;

	private List<PetTameUI> mListPetUI = new List<PetTameUI>();
	private PartnerInfo mPartnerInfo = null;

	private UILabel mLabPetCount = null;
	private BetterScrollView mScroll = null;

	private Transform mTrModle = null;
	private RenderCamera mRenderCamera = null;
	private UITexture mTexPreviews = null;
	private UILabel mLabLeftNum = null;
	private UILabel mLabIntimacy = null;
	private UILabel mLabAddIntimacy = null;
	private UISprite mSprIntimacy = null;

	private Transform mTrBtn = null;
	private UILabel mLabBtn = null;
	private Transform mTrIsOnTame = null;
	
	private UISprite mSprItem = null;
	private UILabel mLabItemNum = null;
	
	private UILabel mLabLeftTime = null;
	private UIInput mInpuit = null;
	private Transform mTrAdd = null;
	private Transform mTrSub = null;
	/// <summary>
	/// Items queued for use on the current pet, not yet sent; reset on open, on sending and when
	/// the selected pet changes.
	/// </summary>
	private int useNum = 0;

	/// <summary>
	/// Remaining taming time in minutes as last computed by RefreshAttr and counted down by
	/// OnUpdate.
	/// </summary>
	private int time = 0;

	/// <summary>
	/// Pet that useNum belongs to; RefreshAttr compares its id with the current pet to tell when
	/// the queued count has to be discarded.
	/// </summary>
	private PartnerInfo mOldPartnerInfo = null;

	protected override void OnInitWindow ()
	{
		mTrData = transform.Find("data");
		mTrScroll = transform.Find("scroll");
		
		OnInitPetList();
		OnInitAttr();
	}

	protected override List<object> OnGetWndParamList ()
	{
		// The current pet is the only window parameter; OnSetWndParamList expects it back at index
		// 0 and casts it to PartnerInfo.
		return new List<object>(){mPartnerInfo};
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		SetNowPartner((PartnerInfo)_params[0]);
	}

	protected override void OnOperateRelatedWindow ()
	{}

	protected override void OnOpenWindow ()
	{
		useNum = 0;
		timer = 0;
		SetPetList();
		RefreshAttr();
		// While a taming is running, a refresh request for this pet is sent so the server can
		// report its current state.
		if(mPartnerInfo.tameTime > 0)
		{
			SendRefreshMsg();
		}
	}

	protected override void OnCloseWindow ()
	{
		if(mRenderCamera != null)
		{
			// The texture is detached before the camera is released, so the preview does not keep
			// pointing at a texture from a released camera.
			mTexPreviews.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
			mRenderCamera = null;
		}
	}

	protected override void OnRegisterEvent ()
	{
		BagManager.Instance.actionBagChange += OnBagChange;
	}

	protected override void OnUnRegister ()
	{
		BagManager.Instance.actionBagChange -= OnBagChange;
		// Clearing the partner here also removes the attribute-change subscription on the last
		// shown pet.
		SetNowPartner(null);
	}

	/// <summary>
	/// Local countdown: every 60 seconds of real time one minute is taken off and the time label is
	/// redrawn, without asking the server.
	/// </summary>
	protected override void OnUpdate ()
	{
		if(time > 0)
		{
			timer += Time.deltaTime;
			if(timer > 60)
			{
				timer = 0;
				time--;
				RefreshLeftTime();
			}
		}
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<PetTameWindow>();
	}

	private void OnAttributeChange(WinAttributeType mAttr, int _old, int _new)
	{
		// Only taming count, taming time and intimacy changes redraw; any other attribute is
		// ignored.
		switch(mAttr)
		{
			case WinAttributeType.tamecount:
			case WinAttributeType.tametime:
			case WinAttributeType.intimacy:
				RefreshPetList();
				RefreshAttr();
				break;
		}
	}

	private void OnBagChange(ItemType _type, BagObjectInfo _info)
	{
		RefreshAttr();
	}

	private void SetNowPartner(PartnerInfo _info)
	{
		// The old pet is unsubscribed first so its later attribute changes no longer redraw this
		// window; null is allowed and just clears the selection.
		if(mPartnerInfo != null)
		{
			mPartnerInfo.actionAttributeChange -= OnAttributeChange;
		}
		mPartnerInfo = _info;
		if(mPartnerInfo != null)
		{
			RefreshModle();
			mPartnerInfo.actionAttributeChange += OnAttributeChange;
		}
		RefreshPetSelect();
	}
	
	private void SendRefreshMsg()
	{
		if(mPartnerInfo == null)
		{
			return;
		}
		PetTameRefreshReq msg = new PetTameRefreshReq();
		msg.petid = mPartnerInfo.id;
		NetworkManager.Instance.SendMsgToServer(msg);
	}

	#region 伙伴选择
	private void OnInitPetList()
	{
		mScroll = mTrScroll.GetComponent<BetterScrollView>();
		// Runs when the scroll view has built its items; the list is rebuilt from scratch so it
		// holds only the live item objects.
		mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list) {
			mListPetUI.Clear();
			foreach(BetterScrollObject bso in _list)
			{
				PetTameUI pbui = bso as PetTameUI;
				pbui.actionClickPartner = OnClickPartner;
				// The highlight test reads mPartnerInfo when called, not when wired, so it follows
				// later SetNowPartner calls by reference equality.
				pbui.actionSelect = delegate(PartnerInfo a) {
					return a == mPartnerInfo;
				};
				mListPetUI.Add(pbui);
			}
		};
		
		mLabPetCount = mTrData.Find("count/value").GetComponent<UILabel>();
	}

	private void SetPetList()
	{
		List<PartnerInfo> list = new List<PartnerInfo>();
		// Copies the pets in define order, stopping at maxPartnerCount, so at most that many items
		// reach the scroll view.
		for(int i = list.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
		{
			if(i < MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define).Count)
			{
				list.Add(MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define)[i]);
			}
		}
		
		// The count label shows the listed pets over the cap, e.g. 7 pets with a cap of 10 gives
		// "7/10".
		mLabPetCount.text = (list.Count > MyTeamInfo.Instance.maxPartnerCount ? MyTeamInfo.Instance.maxPartnerCount : 
			list.Count) + "/" + MyTeamInfo.Instance.maxPartnerCount;
		mScroll.ClearData();
		mScroll.AddItemList<PartnerInfo>(list);
		mScroll.ResetPosition();
	}

	private void RefreshPetList()
	{
		foreach (PetTameUI ptui in mListPetUI)
		{
			ptui.RefreshUI();
		}
		RefreshPetSelect();
	}

	private void RefreshPetSelect()
	{
		foreach (PetTameUI ptui in mListPetUI)
		{
			ptui.RefreshSelect();
		}
	}

	private void OnClickPartner(PartnerInfo _info)
	{
		if(_info == null)
		{
			return;
		}
		// Switching pets then redrawing lets RefreshAttr see the new id and reset useNum.
		SetNowPartner(_info);
		RefreshAttr();
	}
	#endregion

	#region 食速调整
	private void OnInitAttr()
	{
		mTrBtn = mTrData.Find("usebtn");
		mLabBtn = mTrData.Find("usebtn/Label").GetComponent<UILabel>();
		mTrIsOnTame = mTrData.Find("isontame");
		mTrModle = mTrData.Find("modle");
		mTexPreviews = mTrModle.Find("rendetex").GetComponent<UITexture>();
		UIEventListener uiel = UIEventListener.Get(mTexPreviews.gameObject);
		uiel.onDrag = OnDragModlePreview;
		Transform mTrItem = mTrData.Find("item");
		mSprItem = mTrItem.Find("icon").GetComponent<UISprite>();
		mLabItemNum = mTrItem.Find("num").GetComponent<UILabel>();
		mLabLeftNum = mTrData.Find("leftnum").GetComponent<UILabel>();
		mLabIntimacy = mTrData.Find("intimacy/value").GetComponent<UILabel>();
		mLabAddIntimacy = mTrData.Find("intimacy/addvalue").GetComponent<UILabel>();
		mSprIntimacy  = mTrData.Find("intimacy/Sprite").GetComponent<UISprite>();
		mLabLeftTime = mTrData.Find("lefttime/value").GetComponent<UILabel>();
		Transform mTrtUseNum = mTrData.Find("usenum");
		mInpuit = mTrtUseNum.Find("input").GetComponent<UIInput>();
		mTrAdd = mTrtUseNum.Find("add");
		// Add and Sub are wired through LongPressHelper; each callback steps useNum by one.
		LongPressHelper.Get(mTrAdd.gameObject, delegate(GameObject a) {
			OnClickAdd();
		}, 0.1f, 0.1f);
		mTrSub = mTrtUseNum.Find("sub");
		LongPressHelper.Get(mTrSub.gameObject, delegate(GameObject a) {
			OnClickSub();
		}, 0.1f, 0.1f);
	}

	private void OnDragModlePreview(GameObject _go, Vector2 _drag)
	{
		if(mRenderCamera != null)
		{
			mRenderCamera.Rotate(_drag);
		}
	}

	private void RefreshAttr()
	{
		// On the first call the pet is just remembered; afterwards a different id throws away the
		// count queued for the previous pet.
		if(mOldPartnerInfo == null)
		{
			mOldPartnerInfo = mPartnerInfo;
		}
		else if(mOldPartnerInfo.id != mPartnerInfo.id)
		{
			useNum = 0;
			mOldPartnerInfo = mPartnerInfo;
		}

		mLabLeftNum.text = LanguageManager.Instance.GetLanguage(1654, mPartnerInfo.leftTameCount - useNum);
		
		//亲密度
		int _time = (GameParamData.Instance.tameTime - mPartnerInfo.tameTime) 
					/ GameParamData.Instance.tameCycle * GameParamData.Instance.tameIntimacy;
		// Gain from queued items, worked left to right in integer steps: with useNum 2, 2 * 60 /
		// 10 * 5 = 60, so the label above reads "(+75)".
		int _useTime = useNum * (GameParamData.Instance.tameTime / 60) 
					/ (GameParamData.Instance.tameCycle / 60) * GameParamData.Instance.tameIntimacy;
		int all = GameParamData.Instance.tameTime / GameParamData.Instance.tameCycle 
					* GameParamData.Instance.tameIntimacy;
		int _leftTime = all - _time;
		
		mLabIntimacy.text = mPartnerInfo.intimacy.ToString("N0");
		mLabAddIntimacy.text = "(+" + (_leftTime + _useTime) + ")";
		Utils.SetActive(mLabAddIntimacy, mPartnerInfo.tameTime > 0 || useNum > 0);
		Utils.SetActive(mSprIntimacy, mPartnerInfo.tameTime > 0);
		
		// Minutes left including queued items; e.g. 1800 s running plus 2 items of 3600 s gives
		// 9000 / 60 = 150 minutes, shown as 2 and 30 through key 1656; 60 or fewer uses the
		// minutes-only key 1657.
		time = (mPartnerInfo.tameTime + useNum * GameParamData.Instance.tameTime) / 60;
		string timeStr = string.Empty;
		if(time > 60)
		{
			timeStr = LanguageManager.Instance.GetLanguage(1656, time / 60, time % 60);
		}
		else
		{
			timeStr = LanguageManager.Instance.GetLanguage(1657, time);
		}
		mLabLeftTime.text = LanguageManager.Instance.GetLanguage(1655, 
			timeStr, (GameParamData.Instance.tameCycle / 60));

		int count = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem);
		
		Utils.SetActive(mTrSub, useNum > 0);
		// More items can be queued only while no taming is running and the bag holds at least one
		// taming item.
		Utils.SetActive(mTrAdd, mPartnerInfo.tameTime <= 0 && count > 0);
		
		RefreshItem();
		
		mInpuit.value = useNum.ToString();
		
		// The use button hides only while a taming runs with nothing queued; that is the case the
		// isontame marker covers.
		Utils.SetActive(mTrBtn, mPartnerInfo.tameTime <= 0 || useNum > 0);
		mLabBtn.text = mPartnerInfo.tameTime > 0 ? 
			LanguageManager.Instance.GetLanguage(3134) : 
			LanguageManager.Instance.GetLanguage(3133);

		Utils.SetActive(mTrIsOnTame, mPartnerInfo.tameTime > 0 && !(useNum > 0));
	}

	private void RefreshLeftTime()
	{
		// Same formatting as in RefreshAttr, but from the counted-down time alone, so nothing is
		// recomputed from the pet.
		string timeStr = time > 60 ? LanguageManager.Instance.GetLanguage(1656, time / 60, time % 60) :
			LanguageManager.Instance.GetLanguage(1657, time);
		mLabLeftTime.text = LanguageManager.Instance.GetLanguage(1655, 
			timeStr, (GameParamData.Instance.tameCycle / 60));
	}

	private void RefreshItem()
	{
		ItemInfo info = ItemInfo.NewItemInfo(GameParamData.Instance.tameItem);
		int num = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem);
		mSprItem.spriteName = info.icon;
		mLabItemNum.text = num + "/" + useNum;
	}
	
	private void RefreshModle()
	{
		// One render camera is created on first use and reused for later pets; OnCloseWindow
		// releases it.
		if(mRenderCamera == null)
		{
			mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, 
			mPartnerInfo, RenderTextureType.partner, string.Empty, UnityEngine.WrapMode.Repeat, Vector3.zero);
	}

	private void SetUseNum(int _value)
	{
		// The step is clamped to zero below, then to the taming count still allowed for the pet,
		// then to the items held in the bag; for example 4 allowed and 2 in the bag caps useNum at
		// 2.
		if(useNum + _value < 0)
		{
			useNum = 0;
			return;
		}
		if(useNum + _value > GameParamData.Instance.tameCount - mPartnerInfo.tameCount)
		{
			useNum = GameParamData.Instance.tameCount - mPartnerInfo.tameCount;
			return;
		}
		if(useNum + _value > BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem))
		{
			useNum = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem);
			return;
		}

		useNum += _value;
		RefreshAttr();
	}
	
	public void OnClickAdd()
	{
		SetUseNum(1);
	}
	
	public void OnClickSub()
	{
		SetUseNum(-1);
	}
	
	public void OnInput()
	{
		int value;
		// Text that fails to parse leaves value at 0.
		int.TryParse(mInpuit.value, out value);
		useNum = value;
		RefreshAttr();
	}

	public void OnClickUse()
	{
		if(mPartnerInfo == null)
		{
			return;
		}
		
		// Both checks run locally before anything is sent, showing a notice and returning on zero
		// or too many items.
		if(useNum <= 0)
		{
			GameNotice.ShowNotice(NoticeKey.s340);
			return;
		}
		if(useNum > BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem))
		{
			GameNotice.ShowNotice(NoticeKey.s533);
			return;
		}

		PetTameReq msg = new PetTameReq();
		msg.petid = mPartnerInfo.id;
		msg.num = useNum;
		NetworkManager.Instance.SendMsgToServer(msg);
		// Local state is cleared right after sending.
		useNum = 0;
		timer = 0;
		mInpuit.value = useNum.ToString();
	}

	public void OnClickItem()
	{
		// A tameItem of 0 means there is no item to show tips for.
		if(GameParamData.Instance.tameItem == 0)
		{
			return;
		}
		ItemInfo info = ItemInfo.NewItemInfo(GameParamData.Instance.tameItem);
		// The tips window gets the bag count of the item, not a count of one.
		info.count = BagManager.Instance.GetItemCountByConfigID(GameParamData.Instance.tameItem);
		UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>(){
			info, ItemTipsOpenType.onlyget, false}
		);
	}
	#endregion
}
