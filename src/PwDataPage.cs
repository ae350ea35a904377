/*
 * Shows one partner's data page: a rotatable 3D preview rendered to a texture, the level and exp
 * bar, intimacy progress, attribute widgets, combat, follow and stall status, and the action
 * buttons. Awake wires drag rotation and builds an attribute widget map from the children of
 * attributetr, whose names must be WinAttributeType values. RefreshData switches the page to
 * another partner: it detaches the handlers from the old partner, stores the new one, re-attaches
 * the handlers and redraws. Events from the partner, MyTeamInfo and the stall info then trigger
 * partial redraws. Button handlers check the server PK state and the partner's state, then send
 * network requests or raise the public actions for the owning window. OnClose releases the render
 * camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class PwDataPage : MonoBehaviour
{
    /// <summary>
    /// These actions are raised by button and attribute handlers so that the owner can open its own
    /// panels. Each one is null-checked before it is invoked.
    /// </summary>
    public System.Action actionClickIntiMacy;
    public System.Action actionClickAddExp;
    public System.Action actionClickAddPoint;
    public System.Action actionFreePointChange;

    public Transform mTrModle;
    private RenderCamera mRenderCamera;
    public UITexture mTexPreviews;
    public UISlider mSliderExp;
    public UILabel mLabExp;
    public WuxingBehaviour mWuxingBh;
    public Transform mTrWuxing;
    public UIGrid mGridWuxing;
    public Transform mTrCombatBtn;
    public Transform mTrNotCombat;
    public Transform mTrIsCombat;
    public UISprite mSprFollow;
    public UILabel mLabFollow;
    public UILabel mLabPetStallInfo;

    public UILabel mLabLevel;
    public UISprite mSprRace;

    public UIButton disbandbtn;
    public UIButton addexpbtn;
    public UIButton intimacybtn;
    public UIButton baitan;
    public UIButton followbtn;
    public UIButton combatbtn;
    public UIButton pointbtn;

    public UILabel mLabCombatValue;

    public Transform attributetr;
    public UIEventListener combatlis;

    public Transform mTrForwardBtn;
    public Transform mTrAfterBtn;

    private PartnerInfo mPartnerInfo;
    private Dictionary<WinAttributeType, UILabel> mDicPointLab = new Dictionary<WinAttributeType, UILabel>();
    private Dictionary<WinAttributeType, ShowAttributeUI> mDicAttributeUI = new Dictionary<WinAttributeType, ShowAttributeUI>();

    private void Awake()
    {
        UIEventListener listener = UIEventListener.Get(mTexPreviews.gameObject);
        listener.onDrag = OnDragModlePreview;

        //显示3D模型
        Utils.SetActive(mTrModle, true);

        // Each child's name is parsed case-insensitively as a WinAttributeType. A name that
        // matches no value makes Enum.Parse throw, and two children naming the same attribute make
        // Dictionary.Add throw.
        foreach (Transform findChild in attributetr)
        {
            WinAttributeType attri = (WinAttributeType)Enum.Parse(typeof(WinAttributeType), findChild.name, true);
            ShowAttributeUI ui = findChild.GetComponent<ShowAttributeUI>();
            ui.mAttri = attri;
            mDicAttributeUI.Add(attri, ui);
            UIEventListener lis = UIEventListener.Get(findChild.gameObject);
            // Stores the attribute on the listener so the single shared click handler can tell
            // which widget was clicked.
            lis.parameter = attri;
            lis.onClick = OnClickShowTips;
        }
    }

    private bool canDisband = true;

    /// <summary>
    /// Unregistering before the swap detaches the handlers from the old partner. Because the team
    /// and stall handlers are removed and added again in the same pair, repeated calls never stack
    /// duplicate subscriptions. A null partner still re-registers the team and stall handlers but
    /// skips the redraw.
    /// </summary>
    public void RefreshData(PartnerInfo _info)
    {
        OnUnRegister();
        mPartnerInfo = _info;
        OnRegisterEvent();
        if (_info != null)
        {
            OnRefreshCurPartner();
            canDisband = true;
        }
    }

    void OnRefreshCurPartner()
    {
        //摆摊按钮是灰色还是颜色显示，根据PartnerInfo的属性表现
        GameUtils.SetGreyBtn(baitan.transform, MallManager.Instance.myStallPartnerInfo.petStallState == PetStallState.stall && !mPartnerInfo.isStallPartner, true);

        // One render camera is created lazily and reused for every later partner. Only OnClose
        // releases it.
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }

        // Re-renders the preview as a 768x768 texture for the new partner on the preview layer.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mPartnerInfo, RenderTextureType.partner, string.Empty,WrapMode.Loop);
        mLabLevel.text = mPartnerInfo.showLevel;
        mSprRace.spriteName = mPartnerInfo.raceIcon;

        foreach (KeyValuePair<WinAttributeType, UILabel> child in mDicPointLab)
        {
            child.Value.text = string.Empty + (mPartnerInfo.GetPoint(child.Key) / GameUtils.pointBase).ToString();
        }

        if (mPartnerInfo.partnerCombatState == PartnerCombatState.combat)
        {
            Utils.SetActive(mTrNotCombat, false);
            Utils.SetActive(mTrIsCombat, true);
        }else
        {
            Utils.SetActive(mTrIsCombat, false);
            Utils.SetActive(mTrNotCombat, true);
        }
        if (mPartnerInfo.id == MyTeamInfo.Instance.showPartnerID)
        {
            mSprFollow.spriteName = "gensui_icon";
            mLabFollow.text = LanguageManager.Instance.GetLanguage(424);
        }else
        {
            mSprFollow.spriteName = "gensui_icon";
            mLabFollow.text = LanguageManager.Instance.GetLanguage(425);
        }

        mWuxingBh.SetPartnerInfo(mPartnerInfo);
        mGridWuxing.Reposition();

        GameUtils.SetGreyBtn(disbandbtn.transform, !FuncManager.Instance.HasOpen(GuideFunType.pet_disband), true);
        // Whichever seat is current gets its button greyed: seat 0 greys the forward button and
        // seat 1 greys the after button. The same rule is applied again when the seat changes.
        GameUtils.SetGreyBtn(mTrForwardBtn, MyTeamInfo.Instance.combatSeat == 0, true);
        GameUtils.SetGreyBtn(mTrAfterBtn, MyTeamInfo.Instance.combatSeat == 1, true);

        OnRefreshPetStall();
        OnRefreshLevelExp();
        OnRefreshAttribute();
    }

    void OnRegisterEvent()
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            mPartnerInfo.actionLongAttributeChange += OnLongAttributeChange;
            mPartnerInfo.actionUpdateAttribute += OnUpdateAttribute;
        }
        MyTeamInfo.Instance.actionTeamAttributeChange += OnMyTeamAttributeChange;
        MyTeamInfo.Instance.actionPetDisbandQuery += OnPetDisbandQuery;
        MallManager.Instance.myStallPartnerInfo.actionPetStallAttributeChange += OnPetStallAttributeChange;
    }

    public void OnUnRegister()
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            mPartnerInfo.actionLongAttributeChange -= OnLongAttributeChange;
            mPartnerInfo.actionUpdateAttribute -= OnUpdateAttribute;
        }
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnMyTeamAttributeChange;
        MyTeamInfo.Instance.actionPetDisbandQuery -= OnPetDisbandQuery;
        MallManager.Instance.myStallPartnerInfo.actionPetStallAttributeChange -= OnPetStallAttributeChange;
    }

    void OnClickShowTips(GameObject _go)
    {
        // Recovers the attribute that Awake stored in the listener parameter and uses it to look
        // up that attribute's widget.
        UIEventListener listener = _go.GetComponent<UIEventListener>();
        WinAttributeType attri = (WinAttributeType)listener.parameter;
        ShowAttributeUI ui = mDicAttributeUI[attri];
        // The tip opens 40 units above the widget, with the position measured relative to this
        // page.
        List<object> list = new List<object>() { Utils.GetOffPosition(ui.tr,this.transform) + new Vector3(0, 40, 0), GameUtils.GetAttributeDes(attri) };
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(list);
    }

    public void OnClickShowRaceTips()
    {
        if(mPartnerInfo == null)
        {
            return;
        }
        List<object> list = new List<object>() { Utils.GetOffPosition(mSprRace.transform,this.transform) + new Vector3(14,-76,0), this.mPartnerInfo.raceName};
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(list);
    }

    /// <summary>
    /// Handles the answer to a disband query. The query is ignored when the partner is not in
    /// MyTeamInfo. Partners with a mall skill get a different confirmation entry, but both
    /// confirmations send the same type 1 request and pass the name, townLevel, gold and mall money
    /// as notice arguments.
    /// </summary>
    void OnPetDisbandQuery(long petid, int soul, int gold, int mallmoney)
    {
        PartnerInfo info = MyTeamInfo.Instance.GetPartnerInfo(petid);
        if (info == null)
        {
            return;
        }
        if (info.HasMallSkill)
        {
            GameNotice.ShowNotice(358, (a) =>
            {
                PetDisbandReq req = new PetDisbandReq();
                req.petid = petid.ToString();
                req.type = 1;
                NetworkManager.Instance.SendMsgToServer(req);
                this.canDisband = true;
            },null,null,info.name,info.townLevel,gold,mallmoney);
        }else
        {
            GameNotice.ShowNotice(357, (a) =>
            {
                PetDisbandReq req = new PetDisbandReq();
                req.petid = petid.ToString();
                req.type = 1;
                NetworkManager.Instance.SendMsgToServer(req);
                this.canDisband = true;
            }, null, null, info.name,info.townLevel,gold,mallmoney);
        }
    }

    void OnDragModlePreview(GameObject _go, Vector2 _drag)
    {
        if (mRenderCamera != null)
        {
            mRenderCamera.Rotate(_drag);
        }
    }

    /// <summary>
    /// Only changes to the isstall attribute redraw the stall text; all other stall attributes are
    /// ignored.
    /// </summary>
    void OnPetStallAttributeChange(PetStallAttribute _attri)
    {
        switch(_attri)
        {
            case PetStallAttribute.isstall:
                OnRefreshPetStall();
                break;
        }
    }

    void OnMyTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        switch(_attr)
        {
            case TeamAttribute.combatseat:
                // Each seat change shows one of two notices depending on the new seat, then
                // re-greys the seat buttons by the same rule used in OnRefreshCurPartner.
                GameNotice.ShowNotice(MyTeamInfo.Instance.combatSeat == 0 ? 601 : 602);
                GameUtils.SetGreyBtn(mTrForwardBtn, MyTeamInfo.Instance.combatSeat == 0, true);
                GameUtils.SetGreyBtn(mTrAfterBtn, MyTeamInfo.Instance.combatSeat == 1, true);
                break;
        }
    }

    void OnRefreshPetStall()
    {
        mLabPetStallInfo.text = LanguageManager.Instance.GetLanguage(MallManager.Instance.myStallPartnerInfo.petStallState == PetStallState.stall ? 698 : 699);
    }

    void OnRefreshLevelExp()
    {
        mLabLevel.text = mPartnerInfo.showLevel;

        // Exp is shown as a ratio, for example 300 of 1200 gives a slider value of 0.25 and the
        // label "300/1200".
        float value = (float)mPartnerInfo.exp / (float)mPartnerInfo.maxExp;

        mSliderExp.value = value;
        mLabExp.text = string.Empty + mPartnerInfo.exp + "/" + mPartnerInfo.maxExp;
    }

    void OnRefreshAttribute()
    {
        // The intimacy progress uses the config values of the current level and the next level.
        // For example, intimacy 150 at level 3 with values 100 and 300 gives (150 - 100) / (300 -
        // 100) * 100 = 25, shown as "Lv.3 ( 25% )". The int cast truncates the percentage. When no
        // next level exists only the level is shown, and a missing current config shows the raw
        // ID.
        IntimacyData cura = LoaderManager.Instance.GetConfigData<IntimacyData>(mPartnerInfo.intimacyLevel);
        IntimacyData next = LoaderManager.Instance.GetConfigData<IntimacyData>(mPartnerInfo.intimacyLevel + 1);
        string showLevel = string.Empty;
        if (cura == null)
        {
            showLevel = "Not data ID = " + mPartnerInfo.intimacyLevel;
        }else if(next != null)
        {
            showLevel = "Lv." + mPartnerInfo.intimacyLevel + " ( " + (int)(((float)mPartnerInfo.intimacy - cura.value) / ((float)next.value - cura.value) * 100) + "% )";
        }else
        {
            showLevel = "Lv." + mPartnerInfo.intimacyLevel;
        }
        // The intimacy text goes into this label, and then every attribute widget redraws itself
        // from the partner.
        mLabCombatValue.text = showLevel;
        foreach(KeyValuePair<WinAttributeType,ShowAttributeUI> child in mDicAttributeUI)
        {
            child.Value.RefreshUI(mPartnerInfo);
        }
    }

    void OnUpdateAttribute(WinAttributeSet _old, WinAttributeSet _new)
    {
        OnRefreshAttribute();
    }

    /// <summary>
    /// Level and career changes redraw the level and exp and play a sound. A free-point change is
    /// only forwarded to the owner. Intimacy, hp and mp changes redraw the attributes. Every other
    /// attribute is ignored here.
    /// </summary>
    void OnAttributeChange(WinAttributeType _type, int _old, int _new)
    {
        switch(_type)
        {
            case WinAttributeType.level:
                OnRefreshLevelExp();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(108);
                break;
            case WinAttributeType.career:
                OnRefreshLevelExp();
                SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(112);
                break;
            case WinAttributeType.free_point:
                if(actionFreePointChange != null)
                {
                    actionFreePointChange();
                }
                break;
            case WinAttributeType.intimacy:
                OnRefreshAttribute();
                break;
            case WinAttributeType.hp:
                OnRefreshAttribute();
                break;
            case WinAttributeType.mp:
                OnRefreshAttribute();
                break;
        }
    }

    /// <summary>
    /// Of the long-valued attributes only exp is handled, and it redraws the exp bar.
    /// </summary>
    public void OnLongAttributeChange(WinAttributeType _type, long _old, long _new)
    {
        switch(_type)
        {
            case WinAttributeType.exp:
                OnRefreshLevelExp();
                break;
        }
    }

    public void OnClickPartnerFollow()
    {
        // Both server PK checks come first, and either one can cancel the click.
        if(GameUtils.IsServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        PartnerInfo info = this.mPartnerInfo;
        if (info != null)
        {
            // This works as a toggle: it sends 0 when this partner is already the shown one and
            // sends its id otherwise. The notice choice reads showPartnerID before any reply has
            // arrived, so it reflects the state before the toggle.
            MsgManager.Instance.SendPetFollowReq(MyTeamInfo.Instance.showPartnerID == info.id ? 0 : info.id);
            if(mPartnerInfo.id == MyTeamInfo.Instance.showPartnerID)
            {
                GameNotice.ShowNotice(226);
            }else
            {
                GameNotice.ShowNotice(225);
            }
        }
    }

    public void OnClickChooseCombat()
    {
        if(GameUtils.IsServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }
        //摆摊中
        if(this.mPartnerInfo.isStallPartner)
        {
            GameNotice.ShowNotice(636);
            return;
        }
        PartnerInfo info = this.mPartnerInfo;
        if (info != null)
        {
            // An assisting partner always gets a confirmation, and its wording depends on whether
            // a first combat partner exists. Other partners get a confirmation only when a first
            // combat partner exists; otherwise the request is sent at once.
            if (info.partnerCombatState == PartnerCombatState.assist)
            {
                PartnerInfo first = MyTeamInfo.Instance.GetFirstCombatPartner();
                if(first != null)
                {
                    //第一个助战宠物信息
                    GameNotice.ShowNotice(12013, (a) => {
                        MsgManager.Instance.SendPetSetStateReq(info.id, PartnerCombatState.combat);
                        if(MainGame.Instance.isInCombat)
                        {
                            //设置阵法位置
                            GameNotice.ShowNotice(368);
                        }
                    }, null,null, info.name);
                }else
                {
                    GameNotice.ShowNotice(12014, (a) => {
                        MsgManager.Instance.SendPetSetStateReq(info.id, PartnerCombatState.combat);
                        if(MainGame.Instance.isInCombat)
                        {
                            //设置阵法位置
                            GameNotice.ShowNotice(368);
                        }
                    }, null, null, info.name);
                }
            }
            else
            {
                PartnerInfo first = MyTeamInfo.Instance.GetFirstCombatPartner();
                if (first != null)
                {
                    //第一个助战宠物信息
                    GameNotice.ShowNotice(12013, (a) => {
                        MsgManager.Instance.SendPetSetStateReq(info.id, PartnerCombatState.combat);
                        if(MainGame.Instance.isInCombat)
                        {
                            //设置阵法位置
                            GameNotice.ShowNotice(368);
                        }
                    }, null, null, info.name);
                }else
                {
                    // On this direct path the in-combat notice is shown before the request,
                    // whereas the confirm callbacks send the request first.
                    if(MainGame.Instance.isInCombat)
                    {
                        //设置阵法位置
                        GameNotice.ShowNotice(368);
                    }
                    MsgManager.Instance.SendPetSetStateReq(info.id, PartnerCombatState.combat);
                }
            }
        }
    }

    public void OnClickDisband()
    {
        if(GameUtils.IsServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        if (mPartnerInfo != null)
        {
            //助战
            if(mPartnerInfo.partnerCombatState == PartnerCombatState.assist)
            {
                GameNotice.ShowNotice(647);
                return;
            }
            //摆摊
            if(mPartnerInfo.isStallPartner)
            {
                GameNotice.ShowNotice(648);
                return;
            }

            PetDisbandReq req = new PetDisbandReq();
            //宠物遣散
            req.type = 0;
            req.petid = mPartnerInfo.id.ToString();
            NetworkManager.Instance.SendMsgToServer(req);
            canDisband = false;
        }
    }

    public void OnClickMoreAttr()
    {
        if(mPartnerInfo == null)
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<MyAttribyteWindow>(new List<object>(){mPartnerInfo});
    }

    public void OnClickIntiMacyBtn()
    {
        if(actionClickIntiMacy != null)
        {
            actionClickIntiMacy();
        }
    }

    public void OnClickExpBtn()
    {
        if(actionClickAddExp != null)
        {
            actionClickAddExp();
        }
    }

    public void OnClickBaitan()
    {
        if(GameUtils.IsServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        // Partners in combat or assist state get distinct refusal notices. Any other partner opens
        // the stall window with itself as the parameter.
        if (mPartnerInfo.partnerCombatState == PartnerCombatState.combat)
        {
            GameNotice.ShowNotice(281);
        }
        else if (mPartnerInfo.partnerCombatState == PartnerCombatState.assist)
        {
            GameNotice.ShowNotice(282);
        }else
        {
            UIManager.Instance.OpenWindowByParam<PetStallWindow>(mPartnerInfo);
        }

    }

    public void OnClickPointBtn()
    {
        // Runs only the current-level PK check. Below GameParamData's Autopointlevel the click is
        // silently ignored.
        if(GameUtils.IsCurLevelServerPk(ServiceMapType.normal,true, 566))
        {
            return;
        }
        if (mPartnerInfo.level < GameParamData.Instance.Autopointlevel)
        {
            //等级不足开启自动加点
            return;
        }
        if (actionClickAddPoint != null)
        {
            actionClickAddPoint();
        }
    }

    public void OnClose()
    {
        // Clears the texture before releasing the camera and then nulls the field, so the next
        // RefreshData creates a fresh camera.
        if(mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    public void OnClickSetCombatPos()
    {
        // The request is sent with no local checks. The seat buttons update later, in
        // OnMyTeamAttributeChange, when the combatseat attribute changes.
        ChangeSeatReq req = new ChangeSeatReq();
        NetworkManager.Instance.SendMsgToServer(req);

        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(368);
        }
    }
}
