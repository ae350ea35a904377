/*
 * Runs the equipment wash screen: current and pending wash attributes, the gold and item cost of
 * the next wash, and buttons to wash again or accept the pending result. OnInitWindow binds rows
 * and buttons, OnSetWndParamList receives the item, and OnOpenWindow calls OnRefreshWash to fill
 * everything. Team, bag and equipment events keep the display current: a changed daily wash count
 * reprices, bag changes redraw the item requirement, and attribute updates redraw the current or
 * pending rows. The two cost displays and the wash click share one lookup: cost row by today's
 * wash count plus one, quality row by quality plus one.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class EquipWashWindow : MyWindow
{
    private UILabel mLabWashNeedGold;
    private ItemCountUI mWashNeedItem;
    private Transform mTrReplaceBtn;
    private Transform mTrWashBtn;
    public UILabel mLabLab;

    /// <summary>
    /// Four effect slots with thresholds 1 to 4; a slot plays only when the item has at least that
    /// many special attributes.
    /// </summary>
    private List<SetEffect> mListEffect = new List<SetEffect>();

    protected override void OnInitWindow()
    {

        Transform effecttr = transform.Find("effect");
        mListEffect.Clear();
        // Children are expected as effect0 to effect3; child i gets threshold i + 1.
        for (int i = 0; i < 4; i++)
        {
            mListEffect.Add(new SetEffect(effecttr.Find("effect" + i.ToString()), i + 1));
        }

        Transform datatr = transform.Find("data");
        mLabWashNeedGold = datatr.Find("wash/needgold/value").GetComponent<UILabel>();
        mWashNeedItem = new ItemCountUI(datatr.Find("needitem"));
        mWashNeedItem.actionClickItem = OnClickItem;

        Transform tempnowwashattribute = datatr.Find("nowattr/now");
        temptr = datatr.Find("tempattr/temp");
        empty = datatr.Find("tempattr/empty");


        // Binds row attriN under both the current and the pending panel for each wash slot, so
        // index i in both lists refers to the same slot; UpdateWashAttribute relies on that shared
        // order.
        for (int i = 0; i < EquipInfo.washAttributeNum; i++)
        {
            SpecialAttrbuteUI tempLab = new SpecialAttrbuteUI();
            tempLab = tempnowwashattribute.Find("attri" + i).GetComponent<SpecialAttrbuteUI>();
            mLabNowWashAttribute.Add(tempLab);
            SpecialAttrbuteUI templab = new SpecialAttrbuteUI();
            templab = temptr.Find("attri" + i).GetComponent<SpecialAttrbuteUI>();
            mLabTempWashAttribute.Add(templab);
        }

        mTrReplaceBtn = datatr.Find("replace");
        mTrWashBtn = datatr.Find("wash");
        UIEventListener temprelistener = UIEventListener.Get(mTrReplaceBtn.gameObject);
        // Replace and wash clicks go to OnClickReplace and OnClickRecast, which only send
        // requests; the display changes through the registered events.
        temprelistener.onClick = OnClickReplace;

        UIEventListener tempwashlistener = UIEventListener.Get(mTrWashBtn.gameObject);
        tempwashlistener.onClick = OnClickRecast;
    }

    private EquipInfo mEquipInfo;

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mEquipInfo };
    }
    protected override void OnSetWndParamList(List<object> _params)
    {
        mEquipInfo = (EquipInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }
    protected override void OnOpenWindow()
    {
        OnRefreshWash();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        BagManager.Instance.actionEquipAttributeChange += OnEquipAttributeChange;
        BagManager.Instance.actionBagChange += OnBagChange;

    }
    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        BagManager.Instance.actionEquipAttributeChange -= OnEquipAttributeChange;
        BagManager.Instance.actionBagChange -= OnBagChange;

    }

    protected override void OnUpdate()
    {
    }

    private void OnClickItem(BagObjectInfo _info)
    {
        if (_info == null)
        {
            return;
        }
        ItemInfo bagInfo = (ItemInfo)_info;
        // The required wash item opens in onlyget mode.
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { bagInfo, ItemTipsOpenType.onlyget });
    }

    /// <summary>
    /// Today's wash count selects the cost row, so a change redraws both gold and item costs; other
    /// team attributes are ignored.
    /// </summary>
    private void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        TeamAttribute eAttr = _attri;
        switch (eAttr)
        {
            case TeamAttribute.todaywashcount:
                {
                    OnRefreshWashCost();
                }
                break;
        }
    }

    /// <summary>
    /// Any bag change may alter how many of the required item are held, so the requirement is
    /// redrawn whatever the item type.
    /// </summary>
    private void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        OnRefreshWashItem();
    }

    public void OnClickOpenWashTips()
    {
        if (mEquipInfo != null)
        {
            UIManager.Instance.OpenWindowByParam<AttributetipsWindow>(mEquipInfo);
        }
    }

    Transform empty;
    Transform temptr;
    /// <summary>
    /// When the current wash id changes, the pending panel gives way to the empty placeholder,
    /// current rows are redrawn and the effects play. When the pending wash id changes, the pending
    /// panel is shown only if the item now holds a pending result, and its rows are redrawn.
    /// </summary>
    void OnEquipAttributeChange(EquipInfo _equip, EquipAttribute _attri)
    {
        EquipAttribute eAttr = _attri;
        switch (eAttr)
        {
            case EquipAttribute.washid:
                {
                    Utils.SetActive(empty, true);
                    Utils.SetActive(temptr, false);
                    OnRefreshNowWashAttribute();
                    ShowWashEffect();
                }
                break;
            case EquipAttribute.tempwashid:
                {
                    if (_equip.hasReplaceSpecialInfo)
                    {
                        Utils.SetActive(empty, false);
                        Utils.SetActive(temptr, true);
                    }
                    OnRefreshTempWashAttribute();
                }
                break;
        }
    }

    private void ShowWashEffect()
    {
        foreach (var eff in mListEffect)
        {
            eff.ShowEffect(mEquipInfo.specialAttributeNum);
        }
    }
    /// <summary>
    /// Does nothing without an item. The empty placeholder and pending panel are toggled opposite
    /// each other, both keyed on whether a pending result exists.
    /// </summary>
    private void OnRefreshWash()
    {
        if (mEquipInfo != null)
        {
            OnRefreshNowWashAttribute();
            OnRefreshTempWashAttribute();
            OnRefreshWashCost();
            mLabLab.text = mEquipInfo.name + mEquipInfo.equiptitlename;
            Utils.SetActive(empty, !mEquipInfo.hasReplaceSpecialInfo);
            Utils.SetActive(temptr, mEquipInfo.hasReplaceSpecialInfo);
        }
    }

    List<SpecialAttrbuteUI> mLabNowWashAttribute = new List<SpecialAttrbuteUI>();
    List<SpecialAttrbuteUI> mLabTempWashAttribute = new List<SpecialAttrbuteUI>();
    private void OnRefreshNowWashAttribute()
    {
        if (mEquipInfo == null)
        {
            return;
        }
        UpdateWashAttribute(mLabNowWashAttribute, EquipInfo.SpecialAttriType.now);
    }

    /// <summary>
    /// Without a pending result the replace button is greyed and the pending rows are left
    /// untouched; with one, the button is enabled and the rows are filled.
    /// </summary>
    private void OnRefreshTempWashAttribute()
    {
        if (mEquipInfo == null)
        {
            return;
        }
        if (mEquipInfo.hasReplaceSpecialInfo == false)
        {
            Utils.SetGrey(mTrReplaceBtn, true);
        }
        else
        {
            Utils.SetGrey(mTrReplaceBtn, false);
            UpdateWashAttribute(mLabTempWashAttribute, EquipInfo.SpecialAttriType.temp);
        }
    }

    /// <summary>
    /// Three passes over the rows: existing attributes are filled, then unlocked but empty slots up
    /// to specialAttributeNum get placeholder text in the first quality colour, then locked slots
    /// up to washAttributeNum get lock text, which only indices 2 and 3 receive. Example: one
    /// attribute, specialAttributeNum 2, washAttributeNum 4 fills row 0, puts the placeholder in
    /// row 1 and lock text in rows 2 and 3.
    /// </summary>
    private void UpdateWashAttribute(List<SpecialAttrbuteUI> _lablist, EquipInfo.SpecialAttriType _type)
    {
        List<EquipSpecialInfo> washInfo = mEquipInfo.GetSpecialInfoList(_type);
        for (int i = 0; i < washInfo.Count; i++)
        {
            Utils.SetActive(_lablist[i].mTr, true);
            _lablist[i].SetAttribute(washInfo[i].GetDes());
            _lablist[i].SetSkillDes(washInfo[i].skillDes);
            _lablist[i].SetColor(washInfo[i].qualityColor);

        }
        int washNum = mEquipInfo.specialAttributeNum;
        for (int i = washInfo.Count; i < washNum; i++)
        {
            _lablist[i].SetAttribute(LanguageManager.Instance.GetLanguage(71), true);
            _lablist[i].SetColor(GameUtils.qualityColor[0]);
        }

        // Skill descriptions are hidden on every row after being set.
        foreach (var lab in _lablist)
        {
            lab.DesSetActive(false);
        }
        for (int i = washNum; i < EquipInfo.washAttributeNum; i++)
        {
            if (i == 2)
            {
                _lablist[i].SetLockStr(LanguageManager.Instance.GetLanguage(73));
            }
            if (i == 3)
            {
                _lablist[i].SetLockStr(LanguageManager.Instance.GetLanguage(74));
            }
        }
    }

    private void OnRefreshWashCost()
    {
        OnRrefreshWashGold();
        OnRefreshWashItem();
    }
    private void OnRrefreshWashGold()
    {
        // The cost row is keyed by today's wash count plus one, so with no washes yet today row 1
        // is read.
        EquipWashCostData equipWashCostData = LoaderManager.Instance.GetConfigData<EquipWashCostData>(MyTeamInfo.Instance.todayWashCount + 1);

        if (equipWashCostData == null)
        {
            return;
        }
        // The quality row gives the column: index is maxBonusAttributeNum minus one, so a maximum
        // of 3 reads costGold[2]; a maximum of 0 leaves the label unchanged.
        int equipdropquality = mEquipInfo.quality + 1;
        EquipQualityData equipqualitydata = LoaderManager.Instance.GetConfigData<EquipQualityData>(equipdropquality);
        if (equipqualitydata.maxBonusAttributeNum == 0)
        {
            return;
        }
        int equipmaxattrbute = equipqualitydata.maxBonusAttributeNum - 1;
        List<int> costGold = equipWashCostData.costGold;
        if (equipWashCostData != null)
        {
            // N0 formats the gold with thousands separators and no decimals.
            mLabWashNeedGold.text = "" + costGold[equipmaxattrbute].ToString("N0");
        }
    }
    /// <summary>
    /// Uses the same cost row and column as the gold display but reads needCount, and shows the
    /// required item built from its config id with that count.
    /// </summary>
    private void OnRefreshWashItem()
    {
        EquipWashCostData equipWashCostData = LoaderManager.Instance.GetConfigData<EquipWashCostData>(MyTeamInfo.Instance.todayWashCount + 1);
        if (equipWashCostData == null)
        {
            return;
        }

        int equipdropquality = mEquipInfo.quality + 1;
        EquipQualityData equipqualitydata = LoaderManager.Instance.GetConfigData<EquipQualityData>(equipdropquality);
        if (equipqualitydata.maxBonusAttributeNum == 0)
        {
            return;
        }
        int equipmaxattrbute = equipqualitydata.maxBonusAttributeNum - 1;
        List<int> washneeditem = equipWashCostData.needCount;
        ItemInfo bagInfo = ItemInfo.NewItemInfo(equipWashCostData.needItem);
        mWashNeedItem.SetBagObjectInfo(bagInfo, washneeditem[equipmaxattrbute], false);

    }

    /// <summary>
    /// One effect slot: a UI effect anchor plus the threshold that decides whether it plays.
    /// </summary>
    private class SetEffect
    {
        private UIEffect mEffect;
        private int mNum;
        private ParticleCtrl mParticleEffect;

        public SetEffect(Transform _tr, int num)
        {
            mEffect = _tr.GetComponent<UIEffect>();
            mNum = num;
        }

        /// <summary>
        /// Does nothing when the threshold exceeds count; with count 2, slots 1 and 2 play and
        /// slots 3 and 4 stay idle. Otherwise it takes a particle from the pool, moves it to the UI
        /// layer, parents it under the anchor, switches it on, then updates the UI effect.
        /// </summary>
        public void ShowEffect(int count)
        {
            if (mNum > count)
            {
                return;
            }

            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1006, true);
            Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
            Utils.SetTransParent(mParticleEffect.gameObject, mEffect.transform);
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(true);

            mEffect.UpdateUIEffect(null);
        }
    }

    /// <summary>
    /// Blocked by the current-level PK check; a request is sent only when the item has a pending
    /// result, and nothing on screen changes here.
    /// </summary>
    public void OnClickReplace(GameObject _go)
    {
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        UIEventListener click = _go.GetComponent<UIEventListener>();
        if (mEquipInfo == null)
        {
            return;
        }
        if (mEquipInfo.hasReplaceSpecialInfo)
        {
            EquipReplaceReq msg = new EquipReplaceReq();
            msg.equipid = mEquipInfo.id;
            NetworkManager.Instance.SendMsgToServer<EquipReplaceReq>(msg);
        }
    }

    /// <summary>
    /// Checks run in order: PK state, item, cost row, quality row, gold, held item count; only when
    /// all pass is the recast request sent. Costs are chosen exactly as the display chooses them,
    /// so the amounts checked are the amounts shown.
    /// </summary>
    public void OnClickRecast(GameObject _go)
    {
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        UIEventListener click = _go.GetComponent<UIEventListener>();

        if (mEquipInfo == null)
        {
            return;
        }

        EquipWashCostData equipWashCostData = LoaderManager.Instance.GetConfigData<EquipWashCostData>(MyTeamInfo.Instance.todayWashCount + 1);

        if (equipWashCostData == null)
        {
            return;
        }

        int equipdropquality = mEquipInfo.quality + 1;
        EquipQualityData equipqualitydata = LoaderManager.Instance.GetConfigData<EquipQualityData>(equipdropquality);
        if (equipqualitydata.maxBonusAttributeNum == 0)
        {
            return;
        }
        int equipmaxattrbute = equipqualitydata.maxBonusAttributeNum - 1;

        List<int> washGoldneed = equipWashCostData.costGold;
        int gold = washGoldneed[equipmaxattrbute];

        // Gold is checked before items, so a player short of both sees only the gold notice.
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold, gold, true))
        {
            GameNotice.ShowNotice(4);
            return;
        }


        List<int> washneeditem = equipWashCostData.needCount;
        // Only items in the bag count toward the requirement.
        int itemcount = BagManager.Instance.GetItemCountByConfigID(equipWashCostData.needItem, Place.BAG);

        if ((washneeditem[equipmaxattrbute]) > itemcount)
        {
            GameNotice.ShowNotice(154);
            return;
        }

        EquipRecastReq msg = new EquipRecastReq();
        msg.equipid = mEquipInfo.id;
        NetworkManager.Instance.SendMsgToServer<EquipRecastReq>(msg);
    }

    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<EquipWashWindow>();
    }
}
