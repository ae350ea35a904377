/*
 * Displays one bag item as a cell in a scroll list. BetterScrollObject sets Data and calls
 * OnChange, which redraws the cell through RefreshUI. The owner supplies actionIsSelect to decide
 * whether the selection mark shows, and actionClickItem to receive clicks.
 */
using UnityEngine;
using DraviLix;

public class SimpleBagItemUI : BetterScrollObject {
	public System.Action<BagObjectInfo> actionClickItem;			//需要在此回调方法里清该scrollview
	public System.Func<BagObjectInfo,bool> actionIsSelect;
	public Transform mTrItem;
	public UISprite mSprIcon;
	public UILabel mLabNum;
	public Transform mTrSelect;
	public UISprite mSprRare;
	public Transform mTrTimeLock;
	public UILabel mLabStrengthen;

    private PetRareUI rareui;

	protected override void OnInit ()
	{
	}

	public BagObjectInfo nowInfo {
		get{
			if(Data != null)
				return Data as BagObjectInfo;
			return null;
		}
	}

	protected override void OnChange ()
	{

		RefreshUI ();
	}

	public void RefreshUI()
	{
		BagObjectInfo itemInfo = nowInfo;
		if (itemInfo != null) {
			Utils.SetActive (mTrItem, true);
			GameUtils.SetBagItemIcon(mSprIcon,itemInfo);
			// Items locked for timed sale get a tinted icon and also show the lock mark below.
			mSprIcon.color = itemInfo.LockType == ItemLockType.timeSell ? GameUtils.timeLockColor : new Color(255,255,255,255);
			// When changColor is above zero, a PetRareUI replaces the quality sprite; it is
			// created lazily and hidden again for other items.
			if (itemInfo.itemType == ItemType.item && (itemInfo as ItemInfo).changColor > 0) {
                if (rareui == null)
                {
					rareui= GameUtils.GetPetRareUI (mSprIcon.transform);
				}
				rareui.Refresh (mSprRare.width, mSprRare.height, mSprRare.depth);
				Utils.SetActive (rareui.transform, true);
				Utils.SetActive (mSprRare, false);
			}
			else {
				mSprRare.spriteName = itemInfo.qualitySpriteName;
				Utils.SetActive (mSprRare, true);
				if(rareui!= null)
				{
					rareui.ReverEffect ();
					Utils.SetActive(rareui.transform,false);
				}
			}
			Utils.SetActive (mTrTimeLock, itemInfo.LockType == ItemLockType.timeSell);
			if (itemInfo.itemType == ItemType.equip) {
				EquipInfo equipInfo = itemInfo as EquipInfo;
				// Equipment shows "+" and its strengthen level only when the level is above 0.
				mLabStrengthen.text = "+" + equipInfo.strengthenLevelStr;
				Utils.SetActive (mLabStrengthen, equipInfo.strengthenLevel > 0);
			}else if(itemInfo.itemType == DraviLix.ItemType.item) {
				var itemInfo1 = itemInfo as ItemInfo;
				Utils.SetActive (mLabStrengthen, itemInfo1.subType == ItemSubType.jewel);
				// The text is set for every item, but it is shown only for jewels. The level is
				// the last two digits of configID, so 30512 gives "Lv.12".
				mLabStrengthen.text = "Lv."+itemInfo1.configID%100;
			}else{
				Utils.SetActive (mLabStrengthen, false);
			}
			if (itemInfo.count > 1) {
				Utils.SetActive (mLabNum, true);
				mLabNum.text = itemInfo.count.ToString ();
			} else {
				Utils.SetActive (mLabNum, false);
			}
		} 
		else {
            // An empty cell hides the item and returns the rare effect.
            if (rareui != null)
            {
                rareui.ReverEffect();
                Utils.SetActive(rareui.transform, false);
            }
			Utils.SetActive (mTrItem,false);
		}
		RefreshSelect ();
	}

    /// <summary>
    /// Returns the rare effect but leaves it active; the owner calls this when it tears the list
    /// down.
    /// </summary>
    public void Revert()
    {
        if (rareui != null)
        {
            rareui.ReverEffect();
        }
    }
	public void RefreshSelect()
	{
		BagObjectInfo itemInfo = nowInfo;
		if (itemInfo == null) {
			Utils.SetActive (mTrSelect, false);
			return;
		}
		// With no predicate set, every item shows as unselected.
		if (actionIsSelect != null && actionIsSelect(itemInfo)) {
			Utils.SetActive (mTrSelect, true);
		} else {
			Utils.SetActive (mTrSelect, false);
		}
	}

	public void OnClickItem()
	{
		// Empty cells raise no click.
		if (actionClickItem != null && Data != null) {
			actionClickItem (nowInfo);
		}
	}
}
