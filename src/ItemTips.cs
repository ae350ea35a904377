/*
 * Fills a single item tooltip from an ItemInfo and exposes the background sprite's size so a host
 * can lay itself out around it. SetItem must run before the panel shows anything meaningful. It
 * picks either an animated rarity overlay or a plain quality sprite, then fills the name, type,
 * level, count, description and lock-state lines. Revert undoes the overlay effect, and
 * SetCollider and SetScrollView let the tooltip sit inside a scrolling list.
 */
using System;
using UnityEngine;

public class ItemTips : MonoBehaviour
{
	public UISprite mSprBk;
	public UISprite mSprIcon;
	public UISprite mSprRare;
	public UILabel mLabName;
	public UILabel mLabType;
	public UILabel mLabLevel;
	public Transform mTrCount;
	public UILabel mLabCount;
	public UILabel mLabDes;
	public UILabel mLabTime;
	public UILabel mLabQualityLevel;

	private ItemInfo mItem;
	private PetRareUI rareui;

	private void Awake()
	{
	}

	public void SetItem(ItemInfo _item, bool noCount = false, bool noTime = false)
	{
		mItem = _item;
		// A null item is stored and the method returns at once, so every label keeps its text from
		// the previous call.
		if (mItem == null)
			return;
		Utils.SetActive(mLabTime, !noTime);
		GameUtils.SetBagItemIcon(mSprIcon, mItem);
		if (mItem.changColor > 0)
		{
			// The overlay is built once under the icon and reused on later calls; the else branch
			// hides it rather than destroying it.
			if (rareui == null)
			{
				rareui = GameUtils.GetPetRareUI(mSprIcon.transform);
			}
            // The overlay is drawn one depth above the icon so it renders over it.
            rareui.Refresh(mSprIcon.width, mSprIcon.height, mSprIcon.depth + 1);
            Utils.SetActive(rareui.transform, true);
			Utils.SetActive(mSprRare, false);
		}
		else
		{
			mSprRare.spriteName = mItem.qualitySpriteName;
			Utils.SetActive(mSprRare, true);
			if (rareui != null)
			{
				Utils.SetActive(rareui.transform, false);
			}
		}
		mLabName.text = mItem.name;
		
		mLabType.text = mItem.showTypeName;
		// Award items hide the quality, count and level rows; the level row is also hidden when
		// needLevel is 0.
		Utils.SetActive(mLabQualityLevel, mItem.subType != DraviLix.ItemSubType.award);
		Utils.SetActive(mTrCount, !noCount && mItem.subType != DraviLix.ItemSubType.award);
		Utils.SetActive(mLabLevel, mItem.subType != DraviLix.ItemSubType.award && mItem.needLevel > 0);
		mLabLevel.text = GameUtils.GetLevelString(mItem.showLevel);
        mLabCount.text = LanguageManager.Instance.GetLanguage(5820, mItem.count);

		mLabQualityLevel.text = mItem.qualityLevel;
        mLabDes.text = mItem.des;
		string _str = string.Empty;
		if (mItem.LockType == DraviLix.ItemLockType.canSell)
		{
			_str += LanguageManager.Instance.GetLanguage(3345);
		}
		else if (mItem.LockType == DraviLix.ItemLockType.timeSell)
		{
			// unLockTime is read as seconds after the fixed moment built here, with no time-zone
			// conversion; 90 seconds, for example, formats as "00:01" on that day.
			DateTime time = new DateTime(1970, 1, 1, 0, 0, 0);
			string _strTime = time.AddSeconds(mItem.unLockTime).ToString("dd/MM/yyyy HH:mm");
			_str += LanguageManager.Instance.GetLanguage(3347, _strTime);
		}
		else
		{
			_str += LanguageManager.Instance.GetLanguage(3346);
		}
		mLabTime.text = _str;
	}

	public void Revert()
	{
		if (rareui != null)
		{
            rareui.ReverEffect();
		}
	}

	public float width
	{
		get { return mSprBk.width; }
	}

	public float bkwidth
	{
		get { return mSprBk.width; }
	}

	public float height
	{
		get { return mSprBk.height; }
	}

	public void SetCollider()
	{
		NGUITools.AddMissingComponent<BoxCollider>(gameObject);
		// Because width and bkwidth both read mSprBk.width, the collider matches the background
		// size and its x offset works out to 0.
		gameObject.GetComponent<BoxCollider>().size = new Vector3(bkwidth, height, 0);
		gameObject.GetComponent<BoxCollider>().center = new Vector3((width - bkwidth) / 2, 0, 0);
	}

	/// <summary>
	/// 设置拖动关联滚动界面
	/// </summary>
	public void SetScrollView(UIScrollView _uiscrollview)
	{
		gameObject.AddComponent<UIDragScrollView>();
		gameObject.GetComponent<UIDragScrollView>().scrollView = _uiscrollview;
		// With width and bkwidth equal, this places the tooltip at x = -2.
		gameObject.transform.localPosition = new Vector3(-(width - bkwidth) / 2 - 2, 0, 0);
	}
}
