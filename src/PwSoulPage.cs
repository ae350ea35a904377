/*
 * Shows and manages a partner's beast-soul skill slots in a scroll view. Each slot widget is wired
 * back to this page once the scroll builds it, so it can read the partner and the selected slot.
 * SetPartnerInfo moves event subscriptions to the new partner and to the bag and skill managers,
 * then rebuilds the slots, buttons and slot-opening cost. Partner, bag and skill-manager events
 * re-run parts of that refresh. The selected index placepos and the held skill mSkillinfo together
 * decide which lock, unlock, forget and add buttons are active or greyed. Button handlers confirm
 * through GameNotice and send delete, lock or buy-slot requests to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class PwSoulPage : MonoBehaviour
{
    
    public BetterScrollView scroll;
    // 开启状态
    public Transform mTrIsopen;
    // 锁定
    public Transform mTrLockSkillBtn;
    // 解锁
    public Transform mTrUnLockSkillBtn;
    // 遗忘
    public Transform mTrForgetBtn;
    // 未开启状态
    public Transform mTrIsnotopen;
    // 兽心技能
    public Transform mTrAddSoulBtn;

    // 兽心开放所需物品icon
    public UISprite mSprNeedItemIcon;
    // 兽心开放所需物品品质框
    public UISprite mSprRare;
    // 兽心开放所需物品数量
    public UILabel mLabNeedItemCount;

    private PartnerInfo mPartnerInfo;

    // 兽心开放数据
    private OpenBeastColumnData mOpenBeastColumnData;

    private ItemInfo mItemInfo;
    private ItemInfo mSkillToItem;

    private SkillInfo mSkillinfo;
    // 当前选中格子
    private int placepos;

    private List<PetSoulUI> mPetSoulUIList = new List<PetSoulUI>();
    
    private void Awake()
    {
        // Widgets are wired when the scroll finishes building them. The lambdas read mPartnerInfo
        // and placepos from this page each time they run, so later changes to either are seen
        // without rewiring.
        scroll.OnScrollInitFinish = _list => {
            foreach (var skillUI in _list)
            {
                PetSoulUI petSoulUi = skillUI as PetSoulUI;
                petSoulUi.nowGetPartnerInfo = () => mPartnerInfo;
                petSoulUi.actionSelect = (a) => {
                    // A slot counts as selected when its index equals placepos.
                    return a == placepos; 
                };
                petSoulUi.actionOnClickSoulUI = OnClickSkillUI;
                mPetSoulUIList.Add(petSoulUi);
            }
        };
    }

    public void SetPartnerInfo(PartnerInfo _partnerInfo, int _depth)
    {
        // The scroll panel is drawn one depth above the owner's depth.
        scroll.panel.depth = _depth + 1;
        // Detaching must happen before mPartnerInfo is overwritten, because OnClearRegisterEvent
        // reads that field to know which partner to detach from.
        OnClearRegisterEvent();

        mPartnerInfo = _partnerInfo;
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            mPartnerInfo.actionSkillChange += OnSkillChange;
        }

        BagManager.Instance.actionBagChange += OnBagChange;
        SkillManager.Instance.actionSkillDropSuccess += OnSkillDropSuccess;
        SkillManager.Instance.actionLeanSoulSuccess += LeanSoulSuccess;
        SkillManager.Instance.actionLockSkillSuccess += OnLockSkillSuccess;
        // Selection is reset to slot 0 here, and OnRefreshSkill then moves it to the first empty
        // slot if there is one.
        placepos = 0;
        OnRefreshSkill();
        OnRefreshBtn();
        OnRefreshItem();
    }

    public void OnClearRegisterEvent()
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            mPartnerInfo.actionSkillChange -= OnSkillChange;
        }

        BagManager.Instance.actionBagChange -= OnBagChange;
        SkillManager.Instance.actionSkillDropSuccess -= OnSkillDropSuccess;
        SkillManager.Instance.actionLeanSoulSuccess -= LeanSoulSuccess;
        SkillManager.Instance.actionLockSkillSuccess -= OnLockSkillSuccess;
    }

    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        OnRefreshItem();
    }

    //刷新技能
    protected void OnRefreshSkill(bool reposition = true)
    {
        List<SkillInfo> list = mPartnerInfo.GetPetSoulSkill();
        var partnerRareTables = LoaderManager.Instance.GetAllConfigData<PartnerRareData>();
        // The slot total comes from the PartnerRareData row keyed quality + 1. With 2 learned
        // skills and maxBeastSoulNum 5, three nulls are appended to stand for the empty slots.
        var defaultPracticeValue = LoaderManager.Instance.GetConfigData<PartnerRareData>(mPartnerInfo.quality + 1);
        int nStart = list.Count;
        for (int i = 0; i < (defaultPracticeValue.maxBeastSoulNum - nStart); i++)
        {
            list.Add(null);
        }
        // index ends on the first empty slot. If no slot is empty it stays 0, so a full list
        // selects slot 0.
        int index = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                index = i;
                break;
            }
        }
        // Only a repositioning refresh replaces the held skill, and when an empty slot exists
        // list[index] is null, so mSkillinfo becomes null. With reposition false, mSkillinfo keeps
        // its value while placepos still moves.
        if(reposition)
            mSkillinfo = list[index];
        placepos = index;
        // Clearing and re-adding on every call keeps the scroll matching the padded list.
        scroll.ClearData();
        scroll.AddItemList(list);
        if(reposition)
            scroll.ResetPosition();
    }

    /// <summary>
    /// 刷新技能选中
    /// </summary>
    private void RefreshUI()
    {
        for (int i = 0; i < mPetSoulUIList.Count; i++)
        {
            // Redraws each bound slot widget so selection changes made through placepos become
            // visible.
            mPetSoulUIList[i].OnRefreshUI();
        }
    }

    protected void OnRefreshItem()
    {
        // The cost for opening the next slot is keyed by petsoulSkillCount + 1; with 3 open slots
        // it reads row 4. When no row exists, the label, icon and frame keep their previous
        // values.
        mOpenBeastColumnData = LoaderManager.Instance.GetConfigData<OpenBeastColumnData>(mPartnerInfo.petsoulSkillCount + 1);
        if (mOpenBeastColumnData != null)
        {
            mItemInfo = ItemInfo.NewItemInfo(mOpenBeastColumnData.needItem);

            int itemCount = BagManager.Instance.GetItemCountByConfigID(mOpenBeastColumnData.needItem, Place.BAG);
            int needItemCount = mOpenBeastColumnData.needItemNum; 
            
            // Shown as owned/needed, for example 2/5.
            mLabNeedItemCount.text = itemCount + "/" + needItemCount;
            mSprNeedItemIcon.spriteName = mItemInfo.icon;
            mSprRare.spriteName = mItemInfo.qualitySpriteName;
        }
    }

    /// <summary>
    /// 更改按钮状态
    /// </summary>
    protected void OnRefreshBtn()
    {

        // The method branches on the 1-based slot number placepos + 1. Up to nowSoulCount, the
        // lock and forget buttons follow the held skill. Up to petsoulSkillCount, add is enabled
        // and the other buttons are greyed. Beyond that, the not-open panel shows. For example,
        // nowSoulCount 2, petsoulSkillCount 4 and placepos 2 give slot 3, which takes the second
        // branch.
        if (placepos + 1 <= mPartnerInfo.nowSoulCount)
        {
            // Returning here also skips the lock-button check at the end of the method.
            if (mSkillinfo == null)
                return;
            Utils.SetActive(mTrIsopen, true);
            Utils.SetActive(mTrIsnotopen, false);
            GameUtils.SetGreyBtn(mTrAddSoulBtn, true);
            // A skill with isOn set shows the unlock button and greys forget. Otherwise the lock
            // button shows and forget is enabled.
            if (mSkillinfo.isOn)
            {
                GameUtils.SetGreyBtn(mTrForgetBtn, true);
                Utils.SetActive(mTrLockSkillBtn, false);
                Utils.SetActive(mTrUnLockSkillBtn, true);
                GameUtils.SetGreyBtn(mTrUnLockSkillBtn, false);
            }
            else
            {
                GameUtils.SetGreyBtn(mTrForgetBtn, false);
                Utils.SetActive(mTrUnLockSkillBtn, false);
                Utils.SetActive(mTrLockSkillBtn, true);
            }
        }
        else if (placepos + 1 <= mPartnerInfo.petsoulSkillCount)
        {
            Utils.SetActive(mTrIsopen, true);
            Utils.SetActive(mTrIsnotopen, false);
            GameUtils.SetGreyBtn(mTrAddSoulBtn, false);
            Utils.SetActive(mTrForgetBtn, true);
            GameUtils.SetGreyBtn(mTrForgetBtn, true);
            GameUtils.SetGreyBtn(mTrUnLockSkillBtn, true);
            GameUtils.SetGreyBtn(mTrLockSkillBtn, true);
        }
        else
        {
            Utils.SetActive(mTrIsopen, false);
            Utils.SetActive(mTrIsnotopen, true);

        }
        List<SkillInfo> list = mPartnerInfo.GetPetSoulSkill();

        // The loop stops at the first skill with isOn set. The lock button is enabled only when no
        // skill has isOn and a skill is held, so it stays greyed while any skill is in that state.
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isOn)
            {
                count++;
                break;
            }
        }
        if (count == 0 && mSkillinfo != null)
        {
            GameUtils.SetGreyBtn(mTrLockSkillBtn, false);
        }
        else
        {
            GameUtils.SetGreyBtn(mTrLockSkillBtn, true);
        }
    }

    protected void OnAttributeChange(WinAttributeType _attri, int _old, int _new)
    {
        // Only petsoulskillcount changes are handled. The slots are rebuilt without resetting the
        // scroll position, then the cost row and buttons are refreshed.
        switch (_attri)
        {
            case WinAttributeType.petsoulskillcount:
                GameNotice.ShowNotice(322);
                OnRefreshSkill(false);
                OnRefreshItem();
                OnRefreshBtn();
                break;

        }
    }

    /// <summary>
    ///  初始化刷新
    /// </summary>
    private void OnRefreshInit(bool setNext = false)
    {
        List<SkillInfo> _allSoulSkillList = mPartnerInfo.GetPetSoulSkill();
        if (setNext)
        {
            // With setNext, selection moves to the slot after the last learned skill, or onto the
            // last learned skill once the list reaches maxSoulCount. With max 5, 3 skills select
            // slot 3 with no held skill, and 5 skills select slot 4 holding the fifth.
            if (_allSoulSkillList.Count >= mPartnerInfo.maxSoulCount)
            {
                if (_allSoulSkillList.Count > 0)
                {
                    mSkillinfo = _allSoulSkillList[_allSoulSkillList.Count - 1];
                }
                else
                {
                    mSkillinfo = null;
                }
                placepos = _allSoulSkillList.Count - 1;
            }
            else
            {
                mSkillinfo = null;
                placepos = _allSoulSkillList.Count;
            }
            RefreshUI();
            OnRefreshBtn();
            OnRefreshItem();
        }
        else
        {
            // This path holds the first skill and puts placepos on slot 0, so selection and held
            // skill match.
            if (_allSoulSkillList.Count > 0)
                mSkillinfo = _allSoulSkillList[0];
            else
                mSkillinfo = null;
            placepos = 0;
            RefreshUI();
            OnRefreshBtn();
            OnRefreshItem();
        }
    }

    protected void OnSkillChange(SkillInfo _old, SkillInfo _new)
    {
        // Slots are rebuilt without resetting the scroll. A removed skill (_new null) sends
        // selection back to slot 0, and any other change moves it on through the setNext path.
        OnRefreshSkill(false);

        if (_new == null)
        {
            OnRefreshInit(false);
        }
        else
        {
            OnRefreshInit(true);
        }
    }

    /// <summary>
    /// 点击替换
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_info"></param>
    /// <param name="_pos"></param>
    protected void OnClickSkillUI(PetSoulUIType _type, SkillInfo _info, int _pos)
    {
        // A click on the limit mask only shows a tip and leaves the selection unchanged.
        if (_type == PetSoulUIType.limitdata)
        {
            OnClickLimit();
            return;
        }
        mSkillinfo = _info;
        if (_info != null)
        {
            mSkillToItem = ItemInfo.NewItemInfo(mSkillinfo.learnCostItem);
            // A missing cost item is only logged, and mSkillToItem stays null.
            if (mSkillToItem == null)
            {
                Debug.LogError("cant find item id = " + mSkillinfo.learnCostItem);
            }
        }
        placepos = _pos;
        for (int i = 0; i < mPetSoulUIList.Count; i++)
        {
            mPetSoulUIList[i].OnRefreshUI();
        }
        OnRefreshBtn();
        OnRefreshItem();
        RefreshUI();
    }

    /// <summary>
    /// 点击上限蒙版
    /// </summary>
    private void OnClickLimit()
    {
        string msg = LanguageManager.Instance.GetLanguage(2297);
        if (string.IsNullOrEmpty(msg))
            return;
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, msg });
    }

    /// <summary>
    /// 点击遗忘技能
    /// </summary>
    public void OnClickForgetSoul()
    {
        // Like the other action handlers here, this returns early on a server PK level for the
        // normal map type.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))
        {
            return;
        }
        // The cost type and amount come from GameParamData and appear in the confirmation.
        // IsCanBuy is checked only after the player confirms, and the delete request goes out only
        // if that check passes.
        int moneytype = GameParamData.Instance.forgetBeastSoulType;
        int moneycost = GameParamData.Instance.forgetBeastSoulCost;
        if (this.mSkillinfo != null)
        {
            mSkillToItem = ItemInfo.NewItemInfo(mSkillinfo.learnCostItem);
            GameNotice.ShowNotice(326, (a) =>
            {
                if (GameUtils.IsCanBuy((ShopCostType)moneytype, moneycost))
                {
                    SkillDelReq quest = new SkillDelReq();
                    quest.skillid = mSkillinfo.id;
                    NetworkManager.Instance.SendMsgToServer(quest);
                }
            }, null, null, moneycost, GameUtils.GetShopCostTypeStringNmae((ShopCostType)moneytype), GameUtils.GetColorFormatStringByQuality(mSkillToItem.name, mSkillToItem.quality));

        }
    }

    private void OnSkillDropSuccess(SkillInfo _info)
    {
        // 遗忘兽心成功
        GameNotice.ShowNotice(327);
    }

    public void OnClickLockSoul()
    {
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))
        {
            return;
        }
        int moneytype = GameParamData.Instance.lockBeastSoulType;
        int moneycost = GameParamData.Instance.lockBeastSoulCost;
        if (this.mSkillinfo != null)
        {
            // The same SkillLockReq is sent in both cases. A skill with isOn set gets a
            // confirmation with no cost check; otherwise the confirmation checks IsCanBuy before
            // sending.
            if (mSkillinfo.isOn)
            {
                // 解锁兽心
                GameNotice.ShowNotice(330, (a) =>
                {
                    SkillLockReq quest = new SkillLockReq();
                    quest.skillid = mSkillinfo.id;
                    NetworkManager.Instance.SendMsgToServer(quest);
                });
            }
            else
            {
                // 你确定锁定兽心
                mSkillToItem = ItemInfo.NewItemInfo(mSkillinfo.learnCostItem);
                GameNotice.ShowNotice(328, (a) =>
                {
                    if (GameUtils.IsCanBuy((ShopCostType)moneytype, moneycost))
                    {
                        SkillLockReq quest = new SkillLockReq();
                        quest.skillid = mSkillinfo.id;
                        NetworkManager.Instance.SendMsgToServer(quest);
                    }
                }, null, null, moneycost, GameUtils.GetShopCostTypeStringNmae((ShopCostType)moneytype), GameUtils.GetColorFormatStringByQuality(mSkillToItem.name, mSkillToItem.quality));

            }

        }
    }

    /// <summary>
    /// 学习兽心成功
    /// </summary>
    /// <param name="info"></param>
    void LeanSoulSuccess(SkillInfo info)
    {
        // 领悟兽心成功
        GameNotice.ShowNotice(324);
        // Closes the soul library window opened by OnClickAddSoul, then selects slot 0 with the
        // first skill.
        UIManager.Instance.CloseWindow<PetSoulWindow>(false);
        OnRefreshInit();
    }

    private void OnLockSkillSuccess(SkillInfo _info, int islock)
    {
        if (_info != null)
        {
            // islock 1 shows one notice and any other value shows the other. A null skill skips
            // the notice but still refreshes.
            if (islock == 1)
            {
                GameNotice.ShowNotice(329);
            }
            else
            {
                GameNotice.ShowNotice(331);
            }
        }
        OnRefreshInit(true);
    }

    /// <summary>
    /// 打开兽心库
    /// </summary>
    public void OnClickAddSoul()
    {
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))
        {
            return;
        }
        // The partner is the window's only parameter.
        UIManager.Instance.OpenWindowByParamList<PetSoulWindow>(new List<object>() { this.mPartnerInfo });
    }

    /// <summary>
    /// 点击开放格子所需道具
    /// </summary>
    public void OnClickShowNeedItemTips()
    {
        // Shows the item cached by the last OnRefreshItem, so it reflects the slot cost as of that
        // refresh.
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { this.mItemInfo, ItemTipsOpenType.onlyget, false }, false);
    }

    /// <summary>
    /// 开放兽心格子
    /// </summary>
    public void OnClickOpenSoulGrid()
    {
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true))
        {
            return;
        }
        if (mPartnerInfo == null)
            return;
        // The cost row and bag count are read again at click time instead of trusting the cached
        // label. With too few items a notice shows and nothing is sent; otherwise confirming sends
        // a request carrying only the partner id.
        this.mOpenBeastColumnData = LoaderManager.Instance.GetConfigData<OpenBeastColumnData>(mPartnerInfo.petsoulSkillCount + 1);
        if (mOpenBeastColumnData != null)
        {
            ItemInfo needitemInfo = ItemInfo.NewItemInfo(this.mOpenBeastColumnData.needItem);
            int itemnum = BagManager.Instance.GetItemCountByConfigID(this.mOpenBeastColumnData.needItem, Place.BAG);
            int needitemnum = mOpenBeastColumnData.needItemNum;
            if (itemnum < needitemnum)
            {
                GameNotice.ShowNotice(157);
                return;
            }
            GameNotice.ShowNotice(321, (a) =>
            {
                PetBuySoulPlaceReq place = new PetBuySoulPlaceReq();
                place.petid = mPartnerInfo.id;
                NetworkManager.Instance.SendMsgToServer(place);

            });
        }
    }
}
