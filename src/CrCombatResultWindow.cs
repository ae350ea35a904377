/*
 * Shows the outcome of one cr match: win, lose or tie, the crown total after the change, the rank
 * names before and after, and the experience and items earned. OnInitWindow wraps the award slots
 * once. OnSetWndParamList stores the result and crown numbers. OnOpenWindow reads those stored
 * values, MyTeamInfo and config tables to fill the widgets. Pooled particle effects taken while
 * opening are handed back by ReverEffect when the window closes.
 */
using UnityEngine;
using System.Collections.Generic;


public class CrCombatResultWindow : MyWindow {
	public enum CrResult{
		lose = 0,
		win,
		tie,
	}

	public enum CrLevelResult{
		none = 0,
		jinji,
		jiangji,
	}

	/// <summary>
	/// Wraps one award slot; its transform must have children named "icon" and "value", looked up
	/// once in the constructor.
	/// </summary>
	public class AwardNode{
		public Transform tr;
		public UISprite icon;
		public UILabel value;

		public AwardNode(Transform _tr){
			tr = _tr;
			icon = _tr.Find("icon").GetComponent<UISprite>();
			value = _tr.Find("value").GetComponent<UILabel>();
		}

		public void SetItemInfo(BagObjectInfo _info){
			icon.spriteName = _info.icon;
			value.text = _info.count + "";
		}
	}

	public UILabel mLabName;
	public UILabel mLabServer;
	public UILabel mLabGuild;
	public UILabel mLabLevel;
	public UISprite mSprIcon;
	public UISprite mSprCareer;
	public UISprite mSprCountry;
	public UILabel mLabCrown;
	public Transform mTrJiangji;
	public UILabel mLabCrownChange;
	public Transform mTrExp;
	public UILabel mLabExp;
	public UIGrid mExpGrid;
	public Transform mTrAward;
	public UIGrid mAwardGrid;
	public UILabel mLabFormValue;
	public UILabel mLabToValue;
	public Transform mTrjinjiArrow;
	public Transform mTrjiangjiArrow;
	public Transform mTrWin;
	public Transform mTrLose;
	public Transform mTrTie;
	public TweenPosition mTweenExp;
	public TweenPosition mTweenAward;

	private List<AwardNode> mAwardNodeList = new List<AwardNode>();
	private CrResult mCrResult;
	/// <summary>
	/// jinji when the crown total after the match maps to a higher rank id than before, jiangji
	/// when lower, none when equal; set in OnOpenWindow.
	/// </summary>
	private CrLevelResult mCrLevelResult;
	private int mSumCrown;
	private int mChangeCrown;

	private UIEffect mEffect;
	private ParticleCtrl mParticleEffect;
	public GameObject effectgameobj;

	private UIEffect mwinEffect;
	private ParticleCtrl mwinParticleEffect;
	public GameObject wineffectgameobj;
	


	protected override void OnInitWindow ()
	{
		// Four slots, award/node0 to award/node3; award lists longer than this have their extra
		// items left unshown.
		for (int i = 0; i < 4; ++i) {
			AwardNode node = new AwardNode(transform.Find("award/node" + i));
			mAwardNodeList.Add(node);
		}		
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		// Reads three boxed ints in this order: the result as a CrResult value, the crown total
		// before the match, and the crown change.
		mCrResult = (CrResult)(int)_params [0];
		mSumCrown = (int)_params [1];
		mChangeCrown = (int)_params[2];
	}

	protected override void OnOperateRelatedWindow ()
	{
	}

	protected override void OnOpenWindow ()
	{
		// After more than three fights today the experience and award panels are hidden, though
		// their values are still filled below.
		if (MyTeamInfo.Instance.crTodayTotlefight > 3) {
			Utils.SetActive(mTrAward, false);
			Utils.SetActive(mTrExp, false);
		} else {
			Utils.SetActive(mTrAward, true);
			Utils.SetActive(mTrExp, true);
		}
		mExpGrid.Reposition();
		mTweenExp.PlayForward();
		// Both rank ids come from crown totals. With mSumCrown 100 and mChangeCrown -30, the new
		// rank uses 70 and the old rank uses 100, and comparing the two ids sets mCrLevelResult.
		int toRankId = PvpActivityManager.Instance.GetCrRankIdByCrown(mSumCrown + mChangeCrown);
		PvPGroupAwardData toData = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(toRankId);
		mLabToValue.text = LanguageManager.Instance.GetLanguage(toData.ratingName);
		int fromRankId = PvpActivityManager.Instance.GetCrRankIdByCrown(mSumCrown);
		PvPGroupAwardData formData = LoaderManager.Instance.GetConfigData<PvPGroupAwardData>(fromRankId);
		mLabFormValue.text = LanguageManager.Instance.GetLanguage(formData.ratingName);
		if (toRankId > fromRankId) {
			mCrLevelResult = CrLevelResult.jinji;
		} else if (toRankId == fromRankId) {
			mCrLevelResult = CrLevelResult.none;
		} else {
			mCrLevelResult = CrLevelResult.jiangji;
		}

		mLabName.text = MyTeamInfo.Instance.masterPartner.name;
		mLabServer.text = "[S" + MyTeamInfo.Instance.id % 10000 + "]";
		mLabGuild.text = MyTeamInfo.Instance.guildName;
		mLabLevel.text = MyTeamInfo.Instance.masterPartner.townLevel + "";
		mLabLevel.color = GameUtils.GetQualityColor(GameUtils.GetLevelQuality(MyTeamInfo.Instance.masterPartner.careerID));
		mSprIcon.spriteName = MyTeamInfo.Instance.masterPartner.icon;
		mSprCareer.spriteName = MyTeamInfo.Instance.masterPartner.careerIcon;
		mSprCountry.spriteName = MyTeamInfo.Instance.GetCountryIcon();
		// Only the shown total is clamped: 100 + (-120) displays "0", while the rank lookup above
		// still used -20.
		mLabCrown.text = (mSumCrown + mChangeCrown) < 0 ? "0" : (mSumCrown + mChangeCrown) + "";
		// Experience is the level's activityExp times the new rank row's multiplier for this
		// result, and the award row is also taken from the new rank, not the old one.
		LevelUpData upData = LoaderManager.Instance.GetConfigData<LevelUpData>(MyTeamInfo.Instance.masterPartner.level);
		AwardData awardData = null;
		int exp = 0;
		switch(mCrResult){
		case CrResult.lose:
			Utils.SetActive(mTrWin, false);
			Utils.SetActive(mTrLose, true);
			Utils.SetActive(mTrTie, false);

			exp = upData.activityExp * toData.expLose;
			awardData = LoaderManager.Instance.GetConfigData<AwardData>(toData.awardLose);
			// For a loss the change is printed as the raw number, so any minus sign comes from the
			// value itself; win and tie prepend "+".
			mLabCrownChange.text = string.Empty + mChangeCrown;
			break;
		case CrResult.win:
			Utils.SetActive(mTrWin, true);
			// The win effect plays only on a win; ShowEffect below plays only when the rank id
			// changed.
			ShowwinEffect();
			Utils.SetActive(mTrLose, false);
			Utils.SetActive(mTrTie, false);

			mLabCrownChange.text = "+" + mChangeCrown;
			exp = upData.activityExp * toData.expWin;
			awardData = LoaderManager.Instance.GetConfigData<AwardData>(toData.awardWin);
			break;
		case CrResult.tie:
			Utils.SetActive(mTrWin, false);
			Utils.SetActive(mTrLose, false);
			Utils.SetActive(mTrTie, true);

			mLabCrownChange.text = "+" + mChangeCrown;
			exp = upData.activityExp * toData.expTie;
			awardData = LoaderManager.Instance.GetConfigData<AwardData>(toData.awardTie);
			break;
		}
		mLabExp.text = exp + "";

		switch(mCrLevelResult){
		case CrLevelResult.none:
			Utils.SetActive(mTrJiangji, false);
			break;
		case CrLevelResult.jinji:
			Utils.SetActive(mTrJiangji, true);
			Utils.SetActive(mTrjinjiArrow, true);
			Utils.SetActive(mTrjiangjiArrow, false);

			ShowEffect();
			break;
		case CrLevelResult.jiangji:
			Utils.SetActive(mTrJiangji, true);
			Utils.SetActive(mTrjinjiArrow, false);
			Utils.SetActive(mTrjiangjiArrow, true);

			ShowEffect();
			break;
		}

		AwardInfo awardInfo = AwardInfo.NewAwardInfo(awardData);
		List<BagObjectInfo> awards = awardInfo.awardItemList;
		// Slots beyond the award count are hidden so items from an earlier opening do not stay
		// visible.
		for (int i = 0; i < mAwardNodeList.Count; i++) {
			if(i < awards.Count){
				Utils.SetActive(mAwardNodeList[i].tr, true);
				mAwardNodeList[i].SetItemInfo(awards[i]);
			}else{
				Utils.SetActive(mAwardNodeList[i].tr, false);
			}
		}
		mAwardGrid.Reposition();
	}

	/// <summary>
	/// Plays the award panel tween forward; OnOpenWindow itself starts only the experience tween.
	/// </summary>
	private void ExpTweenFinish(){
		mTweenAward.PlayForward();
	}

	protected override void OnCloseWindow ()
	{
		// Hands both particles back to the pool, so the next opening takes them from the pool
		// again.
		ReverEffect();
	}

	protected override void OnRegisterEvent ()
	{
	}

	protected override void OnUnRegister ()
	{
	}

	protected override void OnUpdate ()
	{
	}

	public void OnClickCloseWindow(){
		UIManager.Instance.CloseWindow<CrCombatResultWindow>();
		// Closing by this button also sends the player back to their own server.
		MainGame.Instance.GoBackOwnServer();
	}


	/// <summary>
	/// Builds the UIEffect on effectgameobj once and takes a particle from the pool under key 1036,
	/// moving it to the UI layer under effectgameobj. Later calls reuse that particle until
	/// ReverEffect clears it.
	/// </summary>
	private void ShowEffect()
	{
		if (mParticleEffect == null) {
			if (mEffect == null) {
				mEffect = GameUtils.GetUIEffect(effectgameobj, 100);
			}
			mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1036, true);
			if (mParticleEffect != null) {
				Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
				Utils.SetTransParent(mParticleEffect.cacheTrans, effectgameobj);
			}
		}
		mParticleEffect.TurnOn = true;
		mParticleEffect.gameObject.SetActive(true);
		mEffect.UpdateUIEffect();
	}

	public void ReverEffect(){
		if (mParticleEffect != null) {
			// The particle is returned under the same key it was taken with, and the field is
			// nulled so ShowEffect fetches one again next time.
			ParticleCtrlPool.Instance.RevertParticleCtrl(1036, mParticleEffect);
			mParticleEffect = null;
		}
		if (mwinParticleEffect != null) {
			ParticleCtrlPool.Instance.RevertParticleCtrl(1037, mwinParticleEffect);
			mwinParticleEffect = null;
		}
	}

	/// <summary>
	/// Same steps as ShowEffect, using pool key 1037 and wineffectgameobj.
	/// </summary>
	private void ShowwinEffect()
	{
		if (mwinParticleEffect == null) {
			if (mwinEffect == null) {
				mwinEffect = GameUtils.GetUIEffect(wineffectgameobj, 100);
			}
			mwinParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1037, true);
			if (mwinParticleEffect != null) {
				Utils.SetLayer(mwinParticleEffect.gameObject, LayerManager.uiLayer);
				Utils.SetTransParent(mwinParticleEffect.cacheTrans, wineffectgameobj);
			}
		}
		mwinParticleEffect.TurnOn = true;
		mwinParticleEffect.gameObject.SetActive(true);
		mwinEffect.UpdateUIEffect();
	}
}
