/*
 * Drives an in-world pet stall object. The static factory builds a GameObject under a parent and
 * initialises it, and the base lifecycle hooks then handle the rest: they show a pooled title
 * above the head, refresh it when attribute-change events arrive, and periodically pop a speech
 * bubble with the stall's content. Visibility needs a view check and approval from the shared
 * dynamic-show controller, which holds the stall id while it is in view. The title is fetched
 * lazily through stallTitleGo and returned to the pool in RevertEffect.
 */
using UnityEngine;
using DraviLix;

public class PetStallBehaviour : BaseBehaviour {
	protected GameObject mGoStallTitle;
	protected UILabel mLabStallTitleName;
	protected UISprite mSprStallTitleBk;

	private float mConectTempTime;

	/// <summary>
	/// Runs as a field initializer at construction, reading repeat from config entry 2; OnUpdate
	/// compares it with realtimeSinceStartup differences, so it acts as seconds between bubbles.
	/// </summary>
	private int talkTime = LoaderManager.Instance.GetConfigData<PetStallData>(2).repeat;

	/// <summary>
	/// Fetches the title from the pool on first use, parents it under the head UI, and caches its
	/// label and background; it also clears the grey state that a click sets.
	/// </summary>
	protected GameObject stallTitleGo {
		get {
			if (mGoStallTitle == null) {
				mGoStallTitle = UIEffectPool.Instance.GetEffect (UIeffectType.TownPetStallTitle);
				Utils.SetTransParent (mGoStallTitle, mTrHeadUI);
				mLabStallTitleName = mGoStallTitle.transform.Find ("name").GetComponent<UILabel> ();
				mLabStallTitleName.SetGrey (false);
				mSprStallTitleBk = mGoStallTitle.transform.Find ("bk").GetComponent<UISprite> ();
			}
			return mGoStallTitle;
		}
	}

	public static PetStallBehaviour NewPetStallBehaviour(PartnerInfo _info, Transform _fartrans, Vector3 _pos) {
		// For example, id 15 gives the name "petStall15".
		GameObject go = new GameObject ("petStall" + _info.id);
		Utils.SetTransParent (go, _fartrans);
		PetStallBehaviour behaviour = go.AddComponent<PetStallBehaviour> ();
		behaviour.InitInfo (_info, _pos, Quaternion.identity);
		return behaviour;
	}

	/// <summary>
	/// The cast throws InvalidCastException if mWinInfo holds another type.
	/// </summary>
	public StallPartnerInfo stallPartnerInfo { get { return(StallPartnerInfo)mWinInfo; } }

	public int levelIndex { get { return stallPartnerInfo.levelIndex; } }

	/// <summary>
	/// 添加载入对象一次
	/// </summary>
	protected override void OnInit() {
		base.OnInit ();
	}

	protected override void OnFinishInit () {
		base.OnFinishInit ();
		// Starting the timer here makes the first bubble wait a full talkTime.
		mConectTempTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 销毁行为对象
	/// </summary>
	protected override void OnDestroy() {
		base.OnDestroy ();
		// Drops the id so the controller keeps no entry for a destroyed stall.
		MainGame.Instance.dynamicShowCtrl.RemoveBehav (BehavType.petstall, mWinInfo.id);
	}

	/// <summary>
	/// 注册动态显示或隐藏事件
	/// </summary>
	protected override void OnRegisterVisibleEvent() {
		base.OnRegisterVisibleEvent ();
		// Paired with the removal in OnUnRegisterVisibleEvent; unbalanced calls would stack
		// duplicate handlers.
		stallPartnerInfo.actionPetStallAttributeChange += OnPetStallAttributeChange;
	}

	/// <summary>
	/// 注销动态显示或隐藏事件
	/// </summary>
	protected override void OnUnRegisterVisibleEvent() {
		base.OnUnRegisterVisibleEvent ();
		stallPartnerInfo.actionPetStallAttributeChange -= OnPetStallAttributeChange;
	}

	/// <summary>
	/// 对象正常更新
	/// </summary>
	protected override void OnUpdate() {
		base.OnUpdate ();
		// With talkTime 10 and init at 100s, a bubble appears on the first frame after 110s and
		// the timer resets. Without content the timer never resets, so a bubble shows at once when
		// content appears.
		if ((stallPartnerInfo.hasContent) && (Time.realtimeSinceStartup - mConectTempTime > talkTime)) {
			mConectTempTime = Time.realtimeSinceStartup;
			GameObject go = UIEffectPool.Instance.ShowEffect(UIeffectType.CommonStory, position, 2f);
			CommonStory cs = go.GetComponent<CommonStory> ();
			cs.SetText (this, stallPartnerInfo.contentStr, Camera.main);
			cs.HideBg(false);
		}
	}

	/// <summary>
	/// 是否显示对象
	/// 资源没有载入，则不会执行此主干
	/// </summary>
	protected override bool VisibleCondition() {
		if (mWinInfo == null) {
			return false;
		}
		bool viewCheck = CheckView ();
		if (viewCheck) {
			MainGame.Instance.dynamicShowCtrl.AddBehav (BehavType.petstall, mWinInfo.id);
			// A stall can be in view yet still be hidden by the controller.
			if (!MainGame.Instance.dynamicShowCtrl.IsShow (BehavType.petstall, mWinInfo.id)) {
				return false;
			}
		} else {
			MainGame.Instance.dynamicShowCtrl.RemoveBehav (BehavType.petstall, mWinInfo.id);
		}
		return viewCheck && base.VisibleCondition ();
	}

	/// <summary>
	/// 对象显示时
	/// </summary>
	protected override void OnVisible() {
		base.OnVisible ();
	}

	/// <summary>
	/// 对象隐藏时
	/// </summary>
	protected override void OnNotVisible() {
		base.OnNotVisible ();
	}

	/// <summary>
	/// 摊位属性变化
	/// </summary>
	/// <param name="_attri">Attribute.</param>
	private void OnPetStallAttributeChange (PetStallAttribute _attri) {
		UpdateStallTitleName ();
	}
	/// <summary>
	/// 更新头顶的名称
	/// </summary>
	public override void UpdateName() {
	}

	/// <summary>
	/// 更新头顶的UI
	/// </summary>
	protected override float OnUpdateHeadUI() {
		float offsetY = 0f;
		// Returns 20 when a title exists, otherwise 0.
		if (mGoStallTitle != null) {
			offsetY += 20;
			Utils.SetLocalPositionY(mGoStallTitle.transform, offsetY);
		}
		return offsetY;
	}

	public override bool createName {
		get {
			// False keeps the base from making its own name, because the stall title takes that
			// role.
			return false;
		}
	}

	public void OnClickStallTitle() {
		mLabStallTitleName.SetGrey (true);
		// 自己摊位，管理摊位
		if (stallPartnerInfo.id == MyTeamInfo.Instance.id) {
			PartnerInfo partner = MyTeamInfo.Instance.GetPartnerInfo (MallManager.Instance.myStallPartnerInfo.stallPartnerID);
			if (partner != null) {
				UIManager.Instance.OpenWindowByParam<PetStallWindow> (partner, false);
			}
		} else {
			UIManager.Instance.OpenWindowByParam<PetMallWindow> (stallPartnerInfo, false);
		}
	}
		
	/// <summary>
	/// 初始化对象特效(镜头可见，并且onvisible后调用)
	/// </summary>
	protected override void InitEffect() {
		base.InitEffect ();
		UpdateStallTitleName ();
	}

	/// <summary>
	/// 回收对象特效(镜头不可见时调用)
	/// </summary>
	protected override void RevertEffect() {
		base.RevertEffect ();
		if (mGoStallTitle != null) {
			UIEffectPool.Instance.RevertEffect (UIeffectType.TownPetStallTitle, mGoStallTitle);
			// Clearing the field makes the next stallTitleGo access fetch a new title.
			mGoStallTitle = null;
		}
	}

	private void UpdateStallTitleName() {
		// Reading stallTitleGo creates the title if it is missing.
		if(stallTitleGo != null) {
			PetStallInfo info = stallPartnerInfo.GetPetStallInfo ();
			if (info != null) {
				// The background changes only when stall info exists; the name is always set.
				mSprStallTitleBk.spriteName = info.bkIcon;
			}
			mLabStallTitleName.text = stallPartnerInfo.name;
		}
	}
}
