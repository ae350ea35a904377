/*
 * Shows a pop-up notice for one bag item, with an icon, a rarity frame, a count, an action button
 * and a close button. Show fills the widgets from a QuickNoticeData, stores it, then plays the
 * slide-in tween and the particle effect. The use, close and icon clicks lead to OnEnd, which
 * hides the panel, returns the effects and records the end time. OnUpdate must be called from
 * outside each frame: once the tween duration has passed since OnEnd, it raises actionEndCallBack
 * one time. Subclasses can replace OnShow, OnEnd, OnUse and funType.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class ShowUI : MonoBehaviour
{
	public System.Action<ShowUI> actionEndCallBack;
	public System.Action actionMoveOver;
	public Transform mTr;
	public UIPanel mPanel;
	public UILabel mBtnName;
	public UILabel mItemName;
	public TweenPosition mTweenPos;
	public Transform mTrCloseBtn;
	public UISprite mSprIcon;
	public UISprite mSprRare;
	public UILabel mLabCount;

	/// <summary>
	/// Reads through mQuickNoticeData, so it only has a value after Show has stored the data.
	/// </summary>
	protected BagObjectInfo mItem
	{
		get { return mQuickNoticeData.bagInfo; }
	}

	//记录数据
	public QuickNoticeData mQuickNoticeData;

	public Transform usetr;
	public Transform icon;
	public Transform closetr;
    public GameObject mGoEffect;
    protected UIEffect mEffect;
    private StraightAround mAroundEffect;
    public Transform mTrEffectAroundBk;
    private PetRareUI rareui;
	void Awake ()
	{
		Utils.SetActive (transform, false);

		if (usetr != null) {
			UIEventListener listener = UIEventListener.Get (usetr.gameObject);
			listener.onClick = OnClickUse;
		}
		if (closetr != null) {
			UIEventListener listener = UIEventListener.Get (closetr.gameObject);
			listener.onClick = OnClickClose;
		}
	}

	void OnFinishedMove()
	{
		if (null != actionMoveOver) {
			actionMoveOver ();
		}
	}

	public void Show(QuickNoticeData _info,int _depth)
	{
		// The close button appears only above team level 20, so level 20 hides it and level 21
		// shows it.
		Utils.SetActive (closetr, MyTeamInfo.Instance.level> 20);
		mPanel.depth = _depth;
		// These are the same handlers Awake sets, assigned again here on each Show.
		if (usetr != null) {
			UIEventListener listener = UIEventListener.Get (usetr.gameObject);
			listener.onClick = OnClickUse;
		}
		if (closetr != null) {
			UIEventListener listener = UIEventListener.Get (closetr.gameObject);
			listener.onClick = OnClickClose;
		}
		UIEventListener iconlistener = UIEventListener.Get (mSprIcon.gameObject);
		iconlistener.onClick = OnClickIcon;
		// OnClickIcon reads the item back from this parameter, not from mQuickNoticeData.
		iconlistener.parameter = _info.bagInfo;

		GameUtils.SetBagItemIcon (mSprIcon, _info.bagInfo);
		// Items with changColor above zero use a PetRareUI in place of the quality sprite; it is
		// created under the icon on first need and reused after that.
		if (_info.bagInfo.itemType == ItemType.item && (_info.bagInfo as ItemInfo).changColor > 0) {
			if (rareui == null) {
				rareui= GameUtils.GetPetRareUI (mSprIcon.transform);
			}
			rareui.Refresh (mSprRare.width, mSprRare.height, mSprRare.depth);
			Utils.SetActive (rareui.transform, true);
			Utils.SetActive (mSprRare, false);
		}
		else {
			mSprRare.spriteName = _info.bagInfo.qualitySpriteName;
			Utils.SetActive (mSprRare, true);
			if (rareui!= null) {
				rareui.ReverEffect ();
				Utils.SetActive (rareui.transform, false);
			}
		}

		// The count label is hidden only for exactly 1, so a count of 0 still shows "0".
		if (_info.bagInfo.count == 1) {
			Utils.SetActive (mLabCount, false);
		} else {
			Utils.SetActive (mLabCount, true);
			mLabCount.text = _info.bagInfo.count + "";
		}

		string[] nameList = LanguageManager.Instance.GetLanguageBuf (3147);
		// The button text is picked by the item type's enum value; if the list is missing or too
		// short, the text stays as it was.
		if (null != nameList && (int)_info.bagInfo.itemType < nameList.Length) {
			mBtnName.text = nameList[(int)_info.bagInfo.itemType];
		}

		// An equipfix notice always uses its own button text, replacing the one picked above.
		if (_info.funType == QuickNoticeData.FunType.equipfix) {
			mBtnName.text = LanguageManager.Instance.GetLanguage (2851);
		}

		mItemName.text = _info.bagInfo.name;

		mQuickNoticeData = _info;
		OnShow ();
	}

	/// <summary>
	/// Ends the notice when equipment is no longer found in the bag by id, or when a non-equipment
	/// count drops to 0 or below; otherwise it only updates the count label.
	/// </summary>
	public void RefreshCount()
	{
		if (mItem != null) {
			if (mItem.itemType == ItemType.equip) { //装备
				if (BagManager.Instance.FindEquipByID (mItem.id) == null) {
					OnEnd ();
				}
			} 
			else
			{
				if(mItem.count > 0)
				{
					if (mItem.count == 1) {
						Utils.SetActive (mLabCount, false);
					} else {
						Utils.SetActive (mLabCount, true);
						mLabCount.text = mItem.count + "";
					}
				}
				else
				{
					OnEnd ();
				}
			}
		}
	}
	public virtual QuickNoticeData.FunType funType {
		get{
			return QuickNoticeData.FunType.itemuse;
		}
	}

	private bool mbOver = false;
	private float mTempTime = 0;
	public void OnUpdate()
	{
		// Uses real time, so timeScale does not affect it: with OnEnd at 10.0 s and a tween
		// duration of 0.3 s, the callback fires on the first call at or after 10.3 s. mbOver is
		// then cleared so it fires only once.
		if(mbOver && Time.realtimeSinceStartup - mTempTime >= mTweenPos.duration)
		{
			if(null != actionEndCallBack)
			{
				actionEndCallBack(this);
			}
			mbOver = false;
		}
	}

	protected virtual void OnShow()
	{
		Utils.SetActive (mTr, true);
		// Clearing mbOver cancels an end callback still pending from an earlier OnEnd.
		mbOver = false;
		// Resetting before playing restarts the slide from its start position on each show.
		mTweenPos.ResetToBeginning();
		mTweenPos.PlayForward();
        ShowEffect();
	}

	protected virtual void OnEnd()
	{
		Utils.SetActive (mTr, false);
		mbOver = true;
		mTempTime = Time.realtimeSinceStartup;
        ReverEffect();
	}

	protected virtual void OnUse()
	{
		// For equipfix the panel stays visible; a notice is shown only when the item has left the
		// bag.
		if (mQuickNoticeData.funType == QuickNoticeData.FunType.equipfix) {
            if (!BagManager.Instance.HasBagItem (mQuickNoticeData.bagInfo)) {
                GameNotice.ShowNotice(620);
                return;
            }
			return;
		}
		Utils.SetActive (mTr, false);
	}

	private void OnClickIcon(GameObject _go)
	{
		UIEventListener listener = _go.GetComponent<UIEventListener>();
		// For equipfix, clicking the icon uses the item, and the notice ends only when
		// AllOwnerEquipIsMax reports true.
		if (mQuickNoticeData.funType == QuickNoticeData.FunType.equipfix) 
		{
			OnUse ();
            if (BagManager.Instance.AllOwnerEquipIsMax())
            {
                OnEnd ();
            }
			return;
		} 
		BagObjectInfo bagInfo = listener.parameter as BagObjectInfo;
		// Only item and equipment types open a tips window; other types do nothing.
		switch (bagInfo.itemType) {
		case ItemType.item:
			ItemInfo itemInfo = bagInfo as ItemInfo;

			UIManager.Instance.OpenWindowByParamList<ItemTipsWindow> (new List<object>() { itemInfo ,ItemTipsOpenType.notbag,false});
			break;
		case ItemType.equip:
			EquipInfo equipInfo = bagInfo as EquipInfo;
			UIManager.Instance.OpenWindowByParamList<EquipTipsWindow> (new List<object> (){equipInfo, EquipTipsOpenType.nobtn, null });
			break;
		}
	}

	private void OnClickUse(GameObject _go)
	{
		// Without a bag item, clicking does nothing and the notice does not end.
		if (mItem != null) {
			OnUse();

			OnEnd();
		}
	}

	private void OnClickClose(GameObject _go)
	{
		OnEnd ();
	}

	private void ShowEffect()
	{
		// The UI effect and StraightAround component are set up once and kept for later shows.
		if (mEffect == null) {
			mEffect = GameUtils.GetUIEffect (mGoEffect, 100);
            mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
		}
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect , mEffect, 509);
        mAroundEffect.SetTarget (mTrEffectAroundBk);
	}

    public void ReverEffect()
    {
        if(mParticleEffect != null)
        {
            // Returns the particle under the same id 509 that ShowEffect used. Clearing the handle
            // makes a second call do nothing.
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if (mEffect != null)
            {
                mEffect.ClearMat();
            }
            mParticleEffect = null;
        }

        if (rareui != null)
        {
            rareui.ReverEffect();
            Utils.SetActive(rareui.transform, false);
        }
    }

    private ParticleCtrl mParticleEffect;
}
