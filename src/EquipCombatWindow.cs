/*
 * Shows an equipment's current nonzero strengthen attributes beside the range each could reach
 * after a quality-up, plus the gold price and the required item. OnInitWindow finds widgets under
 * data by path, wraps four rows in each grid and loads a FinalItemUI prefab if none exists. The
 * EquipInfo arrives as the first window parameter, and Refresh fills both grids on open.
 * OnClickCombat checks quality-up eligibility, gold and the bag's item count before showing a
 * notice whose callback sends the equip-up request. A quality change reported by BagManager closes
 * the window.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System.Linq;

public class EquipCombatWindow : MyWindow
{
    private UIGrid mGridNow;
    private UIGrid mGridCombat;
    private UILabel price;
    private Transform mTrItem;

    private FinalItemUI ui;

    //属性
    private EquipInfo mEquip;
    private List<BaseAttributeUI> mNowAttribute = new List<BaseAttributeUI>();
    private List<CombatAttributeUI> mCombatAttribute = new List<CombatAttributeUI>();

    protected override void OnInitWindow()
    {
        Transform trData = this.transform.Find("data");
        mGridNow = trData.Find("now/attribute").GetComponent<UIGrid>();
        mGridCombat = trData.Find("combat/attribute").GetComponent<UIGrid>();
        price = trData.Find("btn/price/value").GetComponent<UILabel>();
        mTrItem = trData.Find("item");

        mNowAttribute.Clear();
        // Four rows per grid cap what can be listed. Later nonzero attributes still advance index
        // but are not shown.
        for (int i = 0; i < 4; i++)
        {
            Transform tr = mGridNow.transform.Find("node" + i);
            mNowAttribute.Add(new BaseAttributeUI(tr));
        }

        mCombatAttribute.Clear();
        for (int i = 0; i < 4; i++)
        {
            Transform tr = mGridCombat.transform.Find("node" + i);
            mCombatAttribute.Add(new CombatAttributeUI(tr));
        }

        // Reuses an existing child named item. Otherwise it loads the prefab and parents it under
        // mTrItem.
        Transform trtmp = mTrItem.Find("item");
        if (trtmp == null)
        {
            GameObject go = LoaderManager.Instance.GetUIPrefab("FinalItemUI");
            go.name = "item";
            Utils.SetTransParent(go, mTrItem);
            trtmp = go.transform;
        }

        ui = trtmp.GetComponent<FinalItemUI>();
        // Clicking the required item opens its tips window through OnClickItem.
        ui.actionClickItem = OnClickItem;
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object> { mEquip };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mEquip = (EquipInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        Refresh();
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;
    }

    protected override void OnUnRegister()
    {
        BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;
    }

    protected override void OnUpdate()
    {

    }

    //点击道具
    private void OnClickItem(BagObjectInfo _info)
    {
        if(_info == null)
        {
            return;
        }

        ItemInfo info = (ItemInfo)_info;
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object> { info , ItemTipsOpenType.onlyget});
    }

    //装备属性变化
    private void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
    {
        switch (_attri)
        {
            // Only a quality change closes the window. Every other equip attribute change is
            // ignored.
            case EquipAttribute.quality:
                OnClickClose();
                break;
            default:
                break;
        }
    }

	//刷新界面
	private void Refresh()
	{
        if (mEquip == null)
        {
            return;
        }

		int index = 0;
		// Zero values are skipped, so row i holds the i-th nonzero attribute.
		foreach(var item in mEquip.strengthenAttributeSet)
		{
			if(item.Value == 0 )
			{
				continue;
			}

			if(index < mNowAttribute.Count)
			{
				mNowAttribute[index].Show(true);
				mNowAttribute[index].SetAttribute(item.Key,item.Value,0);
			}

			index++;
        }

		// Hides the remaining rows so values from an earlier equip do not stay on screen.
		for(int i = index; i < mNowAttribute.Count;i++)
		{
			mNowAttribute[i].Show(false);
		}

		// Indexing dic throws if a nonzero attribute in strengthenAttributeSet has no range entry.
		var dic = mEquip.GetEquipAttributeRangeInfo();
		var inits = mEquip.GetInitAttribute();
		index = 0;
		// Uses the same skip rule as the first loop, so both grids list the same attributes.
		foreach(var item in mEquip.strengthenAttributeSet)
		{
			if(item.Value == 0 )
			{
				continue;
			}

			if(index < mCombatAttribute.Count)
			{
				mCombatAttribute[index].Show(true);
				int initord = inits.GetAttributeValue(item.Key);
				// Swaps the initial part of the value for the quality range. Value 150, initial
				// 100 and range 90–130 give 150 + 90 - 100 = 140 and 150 + 130 - 100 = 180, shown
				// as "140~180".
				string min = GameUtils.GetAttributeStringValue(item.Key, item.Value + dic[item.Key].minValue - initord);
                string max = GameUtils.GetAttributeStringValue(item.Key, item.Value + dic[item.Key].maxValue - initord);
				string str = min + "~" + max;
				mCombatAttribute[index].SetAttribute(item.Key, str);
			}

			index++;
        }

		for(int i = index;i < mCombatAttribute.Count;i++)
		{
			mCombatAttribute[i].Show(false);
		}

        mGridCombat.Reposition();
        mGridNow.Reposition();

		price.text = mEquip.qualityUpCost.ToString("N0");
        // Builds an ItemInfo for the needed item only to display it, with the required count
        // passed separately.
        ItemInfo ininfo = ItemInfo.NewItemInfo(mEquip.qualityUpNeedItem,0);
        ui.SetItem(ininfo, mEquip.qualityUpNeedItemNum);
    }

    //点击洗练
    public void OnClickCombat()
    {
		if(mEquip == null)
		{
			return;
		}

		if(!mEquip.CanQualityUp())
		{
			//到达最大品质
			return;
		}
		
        // Gold is checked before the item count, so a player short on both is stopped by the gold
        // check.
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, mEquip.qualityUpCost, true))
        {
            return;
        }

		 //检测需要道具
        int needitemcount = BagManager.Instance.GetItemCountByConfigID(mEquip.qualityUpNeedItem, Place.BAG);
        // Only items in Place.BAG count toward the requirement.
        if (needitemcount < mEquip.qualityUpNeedItemNum)
        {
            GameNotice.ShowNotice(154);
            return;
        }

		// Nothing is sent here. The request goes out from the notice callback, which ignores its
		// argument.
		GameNotice.ShowNotice(509, (value) =>
            {
                MsgManager.Instance.SendEquipUpReq(mEquip.id);
            });
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<EquipCombatWindow>();
    }

    /// <summary>
    /// Unlike BaseAttributeUI, SetAttribute takes a preformatted string and does not show the row,
    /// so Refresh calls Show(true) itself.
    /// </summary>
    private class CombatAttributeUI
    {
        private Transform mTr;
        private UILabel mLabName;
        private UILabel mLabValue;

        public CombatAttributeUI(Transform _tr)
        {
            mTr = _tr;
            mLabName = _tr.Find("name").GetComponent<UILabel>();
            mLabValue = _tr.Find("value").GetComponent<UILabel>();
        }

        public void Show(bool _show)
        {
            Utils.SetActive(mTr,_show);
        }
        
        public void SetAttribute(WinAttributeType _attr,string _val)
        {
            mLabName.text = LanguageManager.Instance.GetAttribueName(_attr);
            mLabValue.text = _val;
        }
    }
}
