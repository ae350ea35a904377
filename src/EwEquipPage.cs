/*
 * Drives the equipment page for the team's master partner. Awake builds one PartnerEquipUI slot
 * for each EquipType that has a matching child under equipRoot, and it wires the button listeners.
 * RefreshEquipPage subscribes to events again and then fills in the name, level, equip combat
 * value, slots, crystal and the 3D preview. The take-off and put-on buttons call
 * GameUtils.OnChangeEquip for each slot and set putCount and isPutFlag. OnEquipChange then adds up
 * the combat changes and shows a single notice once putCount changes have arrived. ClearData
 * resets that batch state, and OnClose releases the preview camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public delegate RepairInfo GetCurRepairInfo();

/// <summary>
/// EquipWindowPage的equip页面
/// </summary>
public class EwEquipPage : MonoBehaviour {

    public GetCurEquipInfo nowEquip;
    /// <summary>
    /// Each slot reads this field through a lambda at call time, so a handler assigned after Awake
    /// still reaches every slot.
    /// </summary>
    public GetCurEquipSellOpHandle nowSellOp;
    
    #region temp
    /// <summary>
    /// Created on the first refresh and released in OnClose, which lets the next refresh build it
    /// again.
    /// </summary>
    private RenderCamera mMyRenderCamera;
    public UITexture mTexMyPreview;

    public UILabel mLabMyName;
    public UILabel mLabMyLevel;
    public UILabel mLabMyEquipCombatValue;
    public Transform mTrCrystalEmpty;
    public UISprite mSprCrystal;
    public Transform mTrChangeColor;

    public UIEventListener liscc;
    public UIEventListener liscry;
    public UIEventListener lisMyPreview;
    #endregion

    #region equip

    public Transform equipRoot;
    public UIEventListener takeofflis;
    public UIEventListener putonlis;
    /// <summary>
    /// Only holds slot types whose child transform was found under equipRoot.
    /// </summary>
    private Dictionary<EquipType, PartnerEquipUI> mDicPartnerEquipUI = new Dictionary<EquipType, PartnerEquipUI>();
    /// <summary>
    /// Number of OnEquipChange calls that the current take-off or put-on batch waits for before it
    /// shows its notice.
    /// </summary>
    private int putCount = 0;
    /// <summary>
    /// When true, OnEquipChange adds each change to the running total instead of showing a notice
    /// for every change.
    /// </summary>
    private bool isPutFlag = false;
    /// <summary>
    /// Equip changes received so far in the current batch; it is compared against putCount.
    /// </summary>
    private int msgCount = 0;
    /// <summary>
    /// Running combat-value change that gets reported as one notice.
    /// </summary>
    private int combatValue;
    #endregion

    private void Awake()
    {
        liscc.onClick = OnClickChangeColor;
        liscry.onClick = OnClickShowCrystal;
        lisMyPreview.onDrag = OnDragModlePreview;

        foreach (EquipType eEquipType in Enum.GetValues(typeof(EquipType)))
        {
            // Slot transforms are looked up by the enum member name, so each child must be named
            // exactly after its EquipType value.
            Transform trEq = equipRoot.Find(eEquipType.ToString());
            if (trEq == null)
            {
                continue;
            }
            //可穿戴装备
            GameObject go = LoaderManager.Instance.GetUIPrefab("PartnerEquipUI", true);
            Utils.SetTransParent(go, trEq);
            PartnerEquipUI item = go.GetComponent<PartnerEquipUI>();
            // The lambda calls the current nowSellOp field each time, not the delegate that was
            // set when Awake ran.
            item.nowSellOp = new GetCurEquipSellOpHandle(() => { return nowSellOp(); });
            item.actionClickEquip = OnClickEquipType;
            mDicPartnerEquipUI.Add(eEquipType, item);
        }

        takeofflis.onClick = OnClickTakeOff;
        putonlis.onClick = OnClickPutOn;
    }
      
   
	/// <summary>
	/// 刷新装备界面
	/// </summary>
	public void RefreshEquipPage() {
		// Removes the handlers before adding them again, so repeated refreshes never subscribe
		// twice; in C#, removing a handler that was never added does nothing.
		OnUnRegister();
        OnRegisterEvent();

        //我的信息===================
        mLabMyName.text = MyTeamInfo.Instance.name + string.Empty;
        mLabMyLevel.text = MyTeamInfo.Instance.masterPartner.showLevel;
        mLabMyEquipCombatValue.text = MyTeamInfo.Instance.masterPartner.GetEquipCombatValue().ToString() + string.Empty;

        RefreshPartnerEquip();
        RefreshUIModle();
	}

    /// <summary>
    /// 注册事件
    /// </summary>
    private void OnRegisterEvent()
    {
        MyTeamInfo.Instance.masterPartner.actionEquipChange += OnEquipChange;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
    }
    public void OnUnRegister()
    {
        MyTeamInfo.Instance.masterPartner.actionEquipChange -= OnEquipChange;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    private void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        // Only a pet_card change triggers a redraw; all other team attributes are ignored here.
        switch (_attri)
        {
            case TeamAttribute.pet_card:
                RefreshPartnerCrystal();
                break;
        }
    }

    /// <summary>
    /// 刷新ui模型
    /// </summary>
    private void RefreshUIModle()
    {
        //当前RoleVisual
        if (mMyRenderCamera == null)
        {
            // The preview texture is built only once per camera, so later refreshes keep the
            // existing 768 by 768 render instead of creating a new one.
            mMyRenderCamera = RenderCameraManager.CreateRenderCamera();
            mTexMyPreview.mainTexture = mMyRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer,MyTeamInfo.Instance.masterPartner,
                RenderTextureType.partner, string.Empty, WrapMode.Loop, default(Vector3));
        }
    }

    private void RefreshPartnerCrystal()
    {
        //大地水火
        MasterWuXingData data = LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
        // A petCard with no config entry counts as empty and shows the placeholder instead of an
        // icon.
        if (data != null)
        {
            Utils.SetActive(mTrCrystalEmpty, false);
            Utils.SetActive(mSprCrystal, true);
            mSprCrystal.spriteName = data.icon;
        }
        else
        {
            Utils.SetActive(mTrCrystalEmpty, true);
            Utils.SetActive(mSprCrystal, false);
        }
    }

    /// <summary>
    /// 刷新伙伴的装备
    /// </summary>
    public void RefreshPartnerEquip()
    {
        /// 刷新战魂
        RefreshPartnerCrystal(); 
        foreach (var kvp in mDicPartnerEquipUI)
        {
            kvp.Value.SetInfo(MyTeamInfo.Instance.masterPartner, kvp.Key, false);
        }
    }
    private void OnClickChangeColor(GameObject _go)
    { }

    private void OnClickShowCrystal(GameObject _go)
    {
        // While the pet card function is locked, a notice is shown and no window opens.
        if (!FuncManager.Instance.HasOpen(GuideFunType.master_petcard))
        {
            GameNotice.ShowNotice(627);
            return;
        }
        UIManager.Instance.OpenWindowByParamList<MasterWindow>(new List<object>() { MasterWindow.MasterWndPage.PetCard, MyTeamInfo.Instance.petCard }, false);
    }

    /// <summary>
    /// 拖拽模型
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_drag"></param>
    private void OnDragModlePreview(GameObject _go, Vector2 _drag)
    {
        if (mMyRenderCamera != null)
        {
            // Drag deltas rotate the preview model; drags before the camera exists are ignored.
            mMyRenderCamera.Rotate(_drag);
        }
    }

    private void OnClickEquipType(BagObjectInfo _info)
    {
        // A null argument passes the explicit cast and is caught by the check below, but a
        // non-EquipInfo object throws InvalidCastException.
        EquipInfo info = (EquipInfo)_info;

        if (info == null)
        {
            return;
        }

        UIManager.Instance.OpenWindowByParamList<EquipTipsWindow>(new List<object>() { info, EquipTipsOpenType.bag, info }, false);
    }
    private void OnClickTakeOff(GameObject _go)
    {
        // Both PK checks make the button do nothing, without any notice.
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        bool _ret = false;//是否成功卸下装备
        // First counts the items currently worn so that bag space can be checked before anything
        // is removed.
        putCount = 0;
        foreach (EquipType eEquipType in Enum.GetValues(typeof(EquipType)))
        {
            EquipInfo oldInfo = MyTeamInfo.Instance.masterPartner.GetEqip(eEquipType);
            if (oldInfo != null)
                putCount++;
        }
        // For example, 6 worn items plus 45 equips in the bag against a capacity of 50 gives 51,
        // which is over 50, so nothing is removed and notice 2031 is shown.
        if (putCount + BagManager.Instance.GetAllEquipCount(false) > MyTeamInfo.Instance.equipBagCount)
        {
            GameNotice.ShowNotice(2031);
            return;
        }
        //遍历装备类型
        foreach (EquipType eEquipType in Enum.GetValues(typeof(EquipType)))
        {
            //从悦宝身上找往出脱
            EquipInfo oldInfo = MyTeamInfo.Instance.masterPartner.GetEqip(eEquipType);
            if (oldInfo != null)
            {
                GameUtils.OnChangeEquip(oldInfo, MyTeamInfo.Instance.masterPartner, false);
                
                // Each removal adds to putCount's total, which was counted above, so the batch
                // expects one change event per item taken off.
                _ret = true;
            }
        }
        if (_ret)
        {
            isPutFlag = true;
            GameNotice.ShowNotice(428);
        }
        // The in-combat notice is shown whether or not anything was removed.
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(368);
        }
    }
    private void OnClickPutOn(GameObject _go)
    {
        if (GameUtils.IsServerPk(ServiceMapType.normal))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal))
        {
            return;
        }
        bool _ret = false;//是否成功穿上一个装备
        putCount = 0;       
        int _totalCount = 0;
        // Set when the best weapon is two-handed, and then used to skip the shield. This only
        // works because Enum.GetValues returns values sorted by their underlying value, and weapon
        // must sort before shield.
        bool throwHandle = false;
        //遍历装备类型
        foreach (EquipType eEquipType in Enum.GetValues(typeof(EquipType)))
        {
            //从包裹找最好的装备穿上
            EquipInfo bestEquip = BagManager.Instance.GetBestEquip(eEquipType,MyTeamInfo.Instance.masterPartner);
            if (bestEquip != null)
            {
                //超过时间的装备
                if (bestEquip.isOverTimeEquip)
                {
                    // Expired equipment is announced by name and skipped, and it does not affect
                    // the shield rule.
                    GameNotice.ShowNotice(1043, null, null, null, bestEquip.name);
                    continue;
                }
                //单持武器,带上后不能带盾牌
                if (bestEquip.equipType == EquipType.weapon && !bestEquip.isSingleHandWeapon())
                {
                    // This is set before the CanEquip check, so a two-handed best weapon blocks
                    // the shield even when that weapon is not equipped itself.
                    throwHandle = true;
                }
                //满足穿上条件
                if (BagManager.Instance.CanEquip(bestEquip))
                {
                    //盾牌满足条件下有了大盾牌就不用戴了
                    if (bestEquip.equipType == EquipType.shield && throwHandle)
                    { continue; }
                    EquipInfo oldInfo = MyTeamInfo.Instance.masterPartner.GetEqip(eEquipType);

                    // A best item that the master partner already wears causes no change and no
                    // count.
                    if (bestEquip.owner != MyTeamInfo.Instance.masterPartner)
                    {
                        //穿上
                        GameUtils.OnChangeEquip(bestEquip, MyTeamInfo.Instance.masterPartner, false);
                        // Each item put on counts one expected change, plus one more when it
                        // replaces a worn item. For example, filling an empty slot and replacing
                        // another item gives 1 plus 2, which is 3.
                        putCount++;
                        if (oldInfo != null)
                            putCount++;
                        _ret = true;
                    }                   
                }
            }
        }
        if (_ret)
        {
            isPutFlag = true;
            GameNotice.ShowNotice(429);
        }
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(368);
        }
    }
    /// <summary>
    /// 装备穿戴脱下装备改变
    /// </summary>
    /// <param name="_type"></param>
    /// <param name="_old"></param>
    /// <param name="_new"></param>
	public void OnEquipChange(EquipType _type, EquipInfo _old, EquipInfo _new)
    {
        PartnerEquipUI partnerEquip;
        // Only the slot that changed is redrawn; types without a slot are skipped, but the total
        // still updates.
        if (mDicPartnerEquipUI.TryGetValue(_type, out partnerEquip))
        {
            partnerEquip.SetInfo(MyTeamInfo.Instance.masterPartner, _type, false);
        }
        mLabMyEquipCombatValue.text = MyTeamInfo.Instance.masterPartner.GetEquipCombatValue().ToString() + string.Empty;
        //对比涨多少战力
        int _newCv = _new != null ? _new.combatValue : 0;
        int _oldCv = _old != null ? _old.combatValue : 0;
        int cvValue = _newCv - _oldCv;
        // Inside a batch, deltas add up until msgCount equals putCount. For example, +70 and -20
        // with putCount 2 give one notice of 50, and then the batch state is reset.
        if (isPutFlag)
        {
            msgCount++;
            combatValue += cvValue;
            if (msgCount == putCount)
            {
                // Gains use notice 554 and everything else uses 555 with the sign removed, so a
                // net 0 shows as notice 555 with 0.
                if (combatValue > 0)
                {
                    GameNotice.ShowNotice(554, null, null, null, combatValue);
                }
                else
                {
                    GameNotice.ShowNotice(555, null, null, null, -combatValue);
                }
                combatValue = 0;
                msgCount = 0;
                isPutFlag = false;
            }
        }
        else
        {
            // During a bag reset, the removal half (where _new is null) only adds to the total,
            // and the notice appears when the matching put-on arrives.
            if (BagManager.Instance.isEquipChange) //重置背包时，会连续出两次变换战力的值，这里把之前的累加
            {
                combatValue += cvValue;
                if (_new != null)
                {
                    if (combatValue > 0)
                    {
                        GameNotice.ShowNotice(554, null, null, null, combatValue);
                    }
                    else
                    {
                        GameNotice.ShowNotice(555, null, null, null, -combatValue);
                    }
                    combatValue = 0;
                }
            }
            else if (cvValue > 0)
            {
                GameNotice.ShowNotice(554, null, null, null, cvValue);
            }
            else
            {
                GameNotice.ShowNotice(555, null, null, null, -cvValue);
            }
        }
    }
    /// <summary>
    /// Drops any unfinished batch. putCount is not reset here but is set again on the next button
    /// click.
    /// </summary>
    public void ClearData()
    {
        combatValue = 0;
        msgCount = 0;
        isPutFlag = false;
    }
    public void OnClose()
    {
        if (mMyRenderCamera != null)
        {
            // The texture is detached before the camera that renders into it is released.
            mTexMyPreview.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
            mMyRenderCamera = null;
        }
    }
}
