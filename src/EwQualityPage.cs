/*
 * Shows the quality-up panel for whatever equipment the nowEquip delegate currently returns. Awake
 * binds four attribute rows, named node0 to node3, and one material slot. RefreshQualityPage
 * switches between an empty state and an equipped state, which shows the markers, the button, the
 * gold cost, the needed material and up to four non-zero strengthen attributes. A gold change
 * refreshes only the cost label. Clicking the button opens EquipCombatWindow for the current
 * equipment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class EwQualityPage : MonoBehaviour
{
    /// <summary>
    /// Called again at every use, so each check in a refresh sees the equipment the owner reports
    /// at that moment.
    /// </summary>
    public GetCurEquipInfo nowEquip;

    #region Quality

    public Transform mTrQualityCantQuality;
    public Transform mTrQualityMaxQuality;
    /// <summary>
    /// 升品显示
    /// </summary>
    public Transform mTrQualityHaveEquip;
    /// <summary>
    /// 升品金币
    /// </summary>
    public UILabel mLabQualityNeedGold;
    /// <summary>
    /// 升品材料
    /// </summary>
    private ItemCountUI mQualityNeedItem;

    /// <summary>
    /// 升品材料显示
    /// </summary>
    public Transform mTrQualityItem;
    public Transform mTrQualityNoEquip;
    /// <summary>
    /// 升品按钮
    /// </summary>
    public Transform mTrQualityUp;
    /// <summary>
    /// 升品后预览显示
    /// </summary>
    public Transform mTrQualityAttributete;
    /// <summary>
    /// Holds exactly the four rows created in Awake, which caps how many attributes the panel can
    /// show.
    /// </summary>
    private List<BaseAttributeUI> mListEquipQualityAttributeUI = new List<BaseAttributeUI>();

    /// <summary>
    /// 升品按钮
    /// </summary>
    public UIButton mBtnQuality;
    public UISprite mSprQualityBtn;

    public UIEventListener lisQua;

    #endregion

    #region 面板模型
    public Transform mTrNoEquip;
    #endregion

    private void Awake()
    {
        //装备升品属性
        for (int i = 0; i < 4; i++)
        {
            Transform trItem = mTrQualityAttributete.Find("node" + i);
            mListEquipQualityAttributeUI.Add(new BaseAttributeUI(trItem));
        }
        //升品材料
        mQualityNeedItem = new ItemCountUI(mTrQualityItem.Find("needitem"));
        mQualityNeedItem.actionClickItem = OnClickQualityItem;

        lisQua.onClick = OnClickQuality;
    }

    public void RefreshQualityPage()
    {
        // Both groups are switched on first, and then the branch below sets the details for each
        // state.
        Utils.SetActive(mTrQualityHaveEquip, true);
        Utils.SetActive(mTrQualityNoEquip, true);
        if (nowEquip() == null)//裝備界面沒有裝備
        {
            Utils.SetActive(mTrNoEquip, true);
            Utils.SetActive(mTrQualityCantQuality, true);
            Utils.SetActive(mTrQualityAttributete, false);
            Utils.SetActive(mTrQualityMaxQuality, false);
            Utils.SetActive(mTrQualityItem, false);
            // With no equipment the button is disabled and the gold cost reads "0".
            mBtnQuality.enabled = false;
            mLabQualityNeedGold.text = "0";
        
            //下面是看需不需要材料
            List<int> itemid = Utils.GetIntListByComma(GameParamData.Instance.equipNeedItem);
            ItemInfo info = ItemInfo.NewItemInfo(itemid[2], 0);
            mQualityNeedItem.SetBagObjectInfo(info, 0);
        }
        else//有裝備才顯示裝備
        {
            Utils.SetActive(mTrNoEquip, false);
            // The max marker shows at maximum quality. The material shows when CanQualityUp is
            // true, the cannot-upgrade marker shows when neither is true, and the button is
            // enabled only when the item can upgrade and is not at maximum.
            Utils.SetActive(mTrQualityMaxQuality, nowEquip().isMaxQuality);
            Utils.SetActive(mTrQualityItem, nowEquip().CanQualityUp());
            Utils.SetActive(mTrQualityCantQuality, !nowEquip().CanQualityUp() && !nowEquip().isMaxQuality);
            Utils.SetActive(mTrQualityAttributete, true);
            mBtnQuality.enabled = nowEquip().CanQualityUp() && !nowEquip().isMaxQuality;
            // 材料和金钱
            int _nItemId = 0;
            int _nItemNum = 0;
            if (nowEquip().CanQualityUp() && !nowEquip().isMaxQuality)
            {
                _nItemId = nowEquip().qualityUpNeedItem;
                _nItemNum = nowEquip().qualityUpNeedItemNum;
                // The "N0" format adds group separators and no decimals, so 12500 reads "12,500"
                // under an English culture.
                mLabQualityNeedGold.text = nowEquip().qualityUpCost.ToString("N0");
                ItemInfo info = ItemInfo.NewItemInfo(_nItemId, 0);
                mQualityNeedItem.SetBagObjectInfo(info, nowEquip().qualityUpNeedItemNum);
            }

            // 属性
            int index = 0;
            // Attributes with a value of 0 are skipped and do not use up a row. For example,
            // attack 10, defence 0 and hp 50 fill row 0 with attack and row 1 with hp, and rows 2
            // and 3 are hidden below.
            foreach (var kvp in nowEquip().strengthenAttributeSet)
            {
                // 上面哪四条属性显示，类似强化的
                if (kvp.Value == 0)
                {
                    continue;
                }
                // Non-zero attributes past the fourth are still counted, but they are not shown.
                if (index < mListEquipQualityAttributeUI.Count)
                {
                    mListEquipQualityAttributeUI[index].Show(true);
                    mListEquipQualityAttributeUI[index].SetAttribute(kvp.Key, kvp.Value);
                }
                index++;
            }

            for (int i = index; i < mListEquipQualityAttributeUI.Count; i++)
            {
                mListEquipQualityAttributeUI[i].Show(false);
            }
        }
    }
    private void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }
    public void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    private void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // Only gold changes are handled, and they update the cost text alone.
            case TeamAttribute.gold:
                OnRrefreshQualityGold();
                break;
        }
    }  

    #region 升品材料
    /// <summary>
    /// 点击升品材料的响应
    /// </summary>
    /// <param name="_info"></param>
    private void OnClickQualityItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        // Here the argument is cast to ItemInfo; any other BagObjectInfo type would throw
        // InvalidCastException.
        ItemInfo info = (ItemInfo)_info;
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { info, ItemTipsOpenType.onlyget }, false);
    }

    /// <summary>
    /// Refreshes the gold cost and the material slot together.
    /// </summary>
    private void OnRefreshQualityCost()
    {
        OnRrefreshQualityGold();
        OnRefreshQualityItem();
    }

    /// <summary>
    /// 刷新升品金钱
    /// </summary>
    private void OnRrefreshQualityGold()
    {
        if (nowEquip() == null)
        { return; }
        // Uses the same "N0" format as RefreshQualityPage, so both paths show the same text.
        mLabQualityNeedGold.text = string.Empty + nowEquip().qualityUpCost.ToString("N0");
    }
    /// <summary>
    /// 刷新升品材料
    /// </summary>
    public void OnRefreshQualityItem()
    {
        if (nowEquip() == null)
        { return; }
        // Shows the material the current equipment needs, together with the required amount.
        ItemInfo info = ItemInfo.NewItemInfo(nowEquip().qualityUpNeedItem, 0);
        mQualityNeedItem.SetBagObjectInfo(info, nowEquip().qualityUpNeedItemNum);
    }
    #endregion
  
    /// <summary>
    /// 装备升品
    /// </summary>
    public void OnClickQuality(GameObject _go)
    {
        // In server PK, the click does nothing and shows no notice.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        // The upgrade itself runs in EquipCombatWindow, which receives the current equipment; with
        // no equipment, notice 484 is shown instead.
        if (nowEquip() != null)
            UIManager.Instance.OpenWindowByParamList<EquipCombatWindow>(new List<object>() { nowEquip() }, false);
        else
            GameNotice.ShowNotice(484);
    }
}
