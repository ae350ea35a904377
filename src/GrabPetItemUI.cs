/*
 * A scroll-list row for the ItemInfo bound as its data: it shows the icon, name, combat
 * description and the bag count for that config id, and passes the item to actionUseItem when
 * clicked.
 */
using UnityEngine;
using DraviLix;

public class GrabPetItemUI : BetterScrollObject {

	public System.Action<ItemInfo> actionUseItem = null;
	
	private Transform mTrItem;
	
	private UILabel mLabName;
	private UILabel mLabDes;
	private UILabel mLabNum;
	private UISprite mSprIcon;
	
	protected override void OnInit () {

		mTrItem = transform.Find("item");
		mSprIcon = mTrItem.Find("icon").GetComponent<UISprite>();
		mLabNum = mTrItem.Find("num").GetComponent<UILabel>();
		mLabName = mTrItem.Find("name").GetComponent<UILabel>();
		mLabDes = mTrItem.Find("des").GetComponent<UILabel>();
	}
	
	public ItemInfo nowItemInfo {
		get {
			if(Data != null) {
				return (ItemInfo)Data;
			}
			return null;
		}
	}

	protected override void OnChange() {
		RefreshUI();
	}

	public void RefreshUI() {
		ItemInfo info = nowItemInfo;
		if (info != null) {
			// The count is read from the bag rather than from the item, so it only updates when
			// RefreshUI runs again.
			mLabNum.text = "" + BagManager.Instance.GetItemCountByConfigID(info.configID, Place.BAG);
			mSprIcon.spriteName = info.icon;
			mLabName.text = info.name;
			mLabDes.text = info.combatDes;
		}

	}
	
	public void OnClickUseItem() {
		if(actionUseItem != null) {
			// Passes null when no data is bound.
			actionUseItem(nowItemInfo);
		}
	}
}
