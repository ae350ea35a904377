/*
 * Drives a pet-card page made of three parts: a scrolling list of every MasterWuXingData entry, a
 * panel for the card selected in that list, and a panel for the card the team has equipped
 * (MyTeamInfo.petCard). Awake builds the attribute rows and hooks the scroll's init callback.
 * SetPage then subscribes to bag and team-attribute events, sets the selected id and refreshes the
 * list, both panels and the preview model. nowMasterWuxingID is the shared state: card clicks
 * change it, and the list highlight, the selected panel and the Use/Get buttons all read it. Use
 * sends a ChangeWuxingReq, and the equipped panel updates when the pet_card team attribute
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class MwPetCardPage : MonoBehaviour
{
    public Transform mTrGetBtn;
    public Transform mTrUseBtn;
    public UIButton mBtnUse;
    public UISprite mSprBtnUse;
    public UILabel mLabBtnUse;
    public Transform mTrData;
    public Transform mTrLine0;
    public Transform mTrLine1;
    public Transform mTrSelect;
    /// <summary>
    /// Original local position of the Get button, captured in Awake so it can be restored after
    /// RefreshSelectCard has moved the button into the Use button's slot.
    /// </summary>
    Vector3 getPos;

    public BetterScrollView scroll;
    /// <summary>
    /// Id of the card currently selected in the list; it can differ from the equipped
    /// MyTeamInfo.petCard.
    /// </summary>
    int nowMasterWuxingID;
    /// <summary>
    /// Card widgets handed over by the scroll's init callback; SetSelectCard and RefreshCardUI walk
    /// this list.
    /// </summary>
    List<PetCardUI> mListPartnerCardUI = new List<PetCardUI>();

    public Transform mTrNow;
    public Transform mTrNoCard;           //未装备伙伴栏
    public UILabel mLabNowName;
    public Transform mTrNoattrNow;
    public UISprite mSprScrollNow;
    public UIGrid mGridNow;
    public UIGrid mGridNowWuxing;//灵骨
    public UIScrollView mScrollNow;
    public UIScrollViewArrow mScrollArrowNow;
    public UILabel mLabTime;
    public WuxingBehaviour mWuxingBhNow;// 灵骨
    /// <summary>
    /// Ten attribute rows for the equipped panel, filled by OnInitNowCard.
    /// </summary>
    List<ShowPetCardAttributeUI> mListNowShowAttr = new List<ShowPetCardAttributeUI>();
    public Transform attr0;

    //被选中状态
    public Transform mTrNoattrSelect;
    public UILabel mLabSelectName;
    public UISprite mSprSelectGrid;
    public UIGrid mGridSelect;
    public UIGrid mGridWuxingSelect;//灵骨
    public UIScrollView mScrollSelect;
    public UIScrollViewArrow mScrollArrowSelect;
    public WuxingBehaviour mWuxingBhSelect;// 灵骨
    /// <summary>
    /// Ten attribute rows for the selected panel, filled by OnInitSelectCard.
    /// </summary>
    List<ShowPetCardAttributeUI> mListShowAttr = new List<ShowPetCardAttributeUI>();
    public Transform SelectAttr0;
    public Transform attrSelect;
    public Transform mTrModel;
    /// <summary>
    /// Render camera for the preview texture; it is created lazily in RefreshModel and released in
    /// OnClose.
    /// </summary>
    RenderCamera mRenderCamera = null;
    public UITexture mTexPreviews;

    void Awake()
    {
        // Read before any refresh can reposition the Get button, so this is the layout position.
        getPos = mTrGetBtn.localPosition;
        OnInitBag();
        OnInitSelectCard();
        OnInitNowCard();
    }
    /// <summary>
    /// Entry point each time the page is shown; an id of 0 is treated as 1, so the selected panel
    /// always has an id to look up.
    /// </summary>
    public void SetPage(int _masterWuxingID = 1)
    {
        // Removing the handlers first keeps repeated SetPage calls from subscribing the same
        // handlers twice.
        OnClearRegisterEvent();
        BagManager.Instance.actionBagChange += OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        if (_masterWuxingID == 0)
        {
            _masterWuxingID = 1;
        }
        nowMasterWuxingID = _masterWuxingID;
        RefreshBag();
        RefreshSelectCard();
        ReFreshNowCard();
        RefreshModel();
    }

    public void OnClearRegisterEvent()
    {
        BagManager.Instance.actionBagChange -= OnRefreshBag;
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
    }

    void OnRefreshBag(ItemType _type, BagObjectInfo _item)
    {
        RefreshBag();
    }
    /// <summary>
    /// Only the pet_card attribute is handled; other team attributes are ignored.
    /// </summary>
    void OnTeamAttributeChange(TeamAttribute _attr, int _old, int _new)
    {
        switch (_attr)
        {
            case TeamAttribute.pet_card:
                {
                    ReFreshNowCard();
                    RefreshBag();
                    // Notice text needs the newly equipped card's config; if petCard has no config
                    // entry, the refreshes above still run but no notice is shown.
                    MasterWuXingData _masterWuXingData = LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
                    if (_masterWuXingData == null)
                    {
                        break;
                    }
                    ItemInfo itemData = ItemInfo.NewItemInfo(_masterWuXingData.needItem);
                    // A time of 0 uses a language string, otherwise the configured time divided by
                    // 60 goes into the notice.
                    string timeStr = _masterWuXingData.time == 0 ? LanguageManager.Instance.GetLanguage(239) : (_masterWuXingData.time / 60).ToString();
                    // Cards with id up to 4 get notice 547 with only the item name; higher ids get
                    // notice 375, which also carries the time string.
                    if (_new <= 4)
                    {
                        GameNotice.ShowNotice(547, null, null, null, itemData.name);
                    }
                    else
                    {
                        GameNotice.ShowNotice(375, null, null, null, itemData.name, timeStr);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Both server-type checks return early when they match, before the item-source tips for the
    /// selected card's needItem are opened.
    /// </summary>
    public void OnClickGet()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        // The config may be missing for the selected id, in which case nothing opens.
        MasterWuXingData pet = LoaderManager.Instance.GetConfigData<MasterWuXingData>(nowMasterWuxingID);
        if (pet == null)
        {
            return;
        }
        UIManager.Instance.OpenWindowByParam<ItemGetTipsWindow>(ItemInfo.NewItemInfo(pet.needItem), false);
    }

    /// <summary>
    /// If language entry 2299 is empty, no tip window opens.
    /// </summary>
    public void OnClickInfoBtn()
    {
        string content = LanguageManager.Instance.GetLanguage(2299);
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        // The tip window takes its parameters as a list of position then text.
        List<object> list = new List<object>();
        list.Add(Vector3.zero);
        list.Add(content);
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(list);
    }

    public void OnClickUse()
    {
        if (GameUtils.IsServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (GameUtils.IsCurLevelServerPk(DraviLix.ServiceMapType.normal, true, 566))
        {
            return;
        }
        if (MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice(368);
        }
        if (nowMasterWuxingID == 0)
        {
            return;
        }
        MasterWuXingData nData = LoaderManager.Instance.GetConfigData<MasterWuXingData>(nowMasterWuxingID);
        // Below the card's required level the click does nothing here; RefreshSelectCard also
        // disables the button in that case.
        if (MyTeamInfo.Instance.level < (int)nData.needLevel)
        {
            return;
        }
        // When a card is already equipped, a confirmation notice shows the old and new names
        // coloured by quality, and the request is sent only from its confirm callback.
        if (MyTeamInfo.Instance.petCard != 0)
        {
            MasterWuXingData oldPetCardConfig = LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
            string nName = GameUtils.GetColorFormatStringByQuality(ItemInfo.NewItemInfo(nData.needItem).name, nData.quality);
            string oldName = GameUtils.GetColorFormatStringByQuality(ItemInfo.NewItemInfo(oldPetCardConfig.needItem).name, oldPetCardConfig.quality);
            GameNotice.ShowNotice(371, (o) =>
            {
                ChangeWuxingReq msg = new ChangeWuxingReq();
                msg.num = nowMasterWuxingID;
                NetworkManager.Instance.SendMsgToServer(msg);
            }, null, null, oldName, nName);
        }
        else
        {
            ChangeWuxingReq msg = new ChangeWuxingReq();
            msg.num = nowMasterWuxingID;
            NetworkManager.Instance.SendMsgToServer(msg);
        }
    }

    /// <summary>
    /// Registers the callback the scroll runs once it has built its item widgets; each widget's
    /// click is routed to OnClickCard and the highlight is placed afterwards.
    /// </summary>
    void OnInitBag()
    {
        scroll.OnScrollInitFinish = (List) =>
        {
            mListPartnerCardUI.Clear();
            foreach (var item in List)
            {
                PetCardUI itemui = item as PetCardUI;
                itemui.actionClickCard = OnClickCard;
                mListPartnerCardUI.Add(itemui);
            }
            GuideManager.Instance.UpdateGuideLater();
            SetSelectCard();
        };
    }
    /// <summary>
    /// A card click only changes the selection and the panels; nothing is sent until Use is
    /// pressed.
    /// </summary>
    void OnClickCard(int _id)
    {
        nowMasterWuxingID = _id;
        RefreshCardUI();
        RefreshSelectCard();
        SetSelectCard();
    }
    /// <summary>
    /// 设置当前选择的伙伴
    /// </summary>
    void SetSelectCard()
    {
        // The highlight move is deferred through a FrameCount timer with a count of 2, so the
        // widget positions read inside the callback are those after the scroll lays them out.
        FrameCount timer = FrameCount.CreateFrameCount();
        timer.Start(2, () =>
        {
            // Unity's overloaded null check catches the page being destroyed before the timer
            // fires.
            if (this == null)
            {
                return;
            }
            for (int i = 0; i < mListPartnerCardUI.Count; i++)
            {
                if (mListPartnerCardUI[i].nowWuxingData == null)
                    continue;
                if (mListPartnerCardUI[i].nowWuxingData.id == nowMasterWuxingID)
                {
                    // The highlight copies the local position of the widget whose data id matches
                    // the selection; if none matches, it stays where it was.
                    mTrSelect.localPosition = mListPartnerCardUI[i].transform.localPosition;
                    break;
                }
            }
        });
    }

    void RefreshCardUI()
    {
        foreach (var item in mListPartnerCardUI)
        {
            item.RefreshUI();
        }

    }

    /// <summary>
    /// Rebuilds the whole list from config on every bag change, then scrolls to the entry for the
    /// current selection and re-places the highlight.
    /// </summary>
    void RefreshBag()
    {
        List<ItemInfo> list = new List<ItemInfo>();
        List<MasterWuXingData> allData = LoaderManager.Instance.GetAllConfigData<MasterWuXingData>();
        allData.Sort(CommonSortCompare);
        scroll.ClearData();
        scroll.AddItemList(allData);
        MasterWuXingData findData = allData.Find((a) =>
        {
            return a.id == nowMasterWuxingID;
        });
        scroll.MoveTo(findData);
        SetSelectCard();
    }
    /// <summary>
    /// Ids up to 4 form group 0 and all others group 1; groups sort first, then ids ascending.
    /// Example: ids 7, 3, 5, 2 sort to 2, 3, 5, 7, and 6, 1 sort to 1, 6.
    /// </summary>
    int CommonSortCompare(MasterWuXingData _a, MasterWuXingData _b)
    {
        int valueA = _a.id <= 4 ? 0 : 1;
        int valueB = _b.id <= 4 ? 0 : 1;
        if (valueA != valueB)
        {
            return valueA.CompareTo(valueB);
        }
        if (valueA != valueB && _a.needLevel != _b.needLevel)
        {
            return _b.needLevel.CompareTo(_a.needLevel);
        }
        return _a.id.CompareTo(_b.id);
    }

    #region now
    /// <summary>
    /// Makes sure rows attr0 to attr9 exist under the equipped grid, cloning attr0 for any that are
    /// missing, and caches their components in order.
    /// </summary>
    void OnInitNowCard()
    {
        Transform tr = mTrData.Find("now");
        mListNowShowAttr.Clear();
        for (int i = 0; i < 10; i++)
        {
            Transform tr2 = mGridNow.transform.Find("attr" + i);
            if (tr2 == null)
            {
                GameObject item = Instantiate(attr0.gameObject) as GameObject;
                Utils.SetTransParent(item, mGridNow.transform);
                item.name = "attr" + i;
                tr2 = item.transform;
            }
            mListNowShowAttr.Add(tr2.GetComponent<ShowPetCardAttributeUI>());
        }
    }
    /// <summary>
    /// Shows the empty slot when no card is equipped (petCard 0); otherwise it fills the equipped
    /// panel from that card's config.
    /// </summary>
    void ReFreshNowCard()
    {
        int petId = MyTeamInfo.Instance.petCard;
        if (petId == 0)
        {
            Utils.SetActive(mTrNow, false);
            Utils.SetActive(mTrNoCard, true);
            return;
        }
        else
        {
            Utils.SetActive(mTrNoCard, false);
            Utils.SetActive(mTrNow, true);
        }
        MasterWuXingData _masterWuXingData = LoaderManager.Instance.GetConfigData<MasterWuXingData>(petId);
        if (_masterWuXingData == null)
        {
            return;
        }
        mLabNowName.text = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(_masterWuXingData.name), _masterWuXingData.quality - 1);
        WinAttributeSet _setting = GameUtils.GetWinAttributeSet(_masterWuXingData.attributeid);
        // For timed cards the label is not set here; Update writes the countdown every frame
        // instead.
        if (_masterWuXingData.time <= 0)
        {
            mLabTime.text = LanguageManager.Instance.GetLanguage(239);
        }
        int showAttrIndex = 0;
        if (_setting != null)
        {
            using (var e = _setting.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var value = e.Current;
                    // Zero-valued attributes get no row.
                    if (value.Value == 0)
                        continue;
                    if (showAttrIndex < mListShowAttr.Count)
                    {
                        mListNowShowAttr[showAttrIndex].Show(true);
                        // Attribute types from bisha through shanbirata are shown as value divided
                        // by 10 with a percent sign, e.g. 150 becomes 15%; all others show the raw
                        // value.
                        if (value.Key >= DraviLix.WinAttributeType.bisha && value.Key <= DraviLix.WinAttributeType.shanbirata)
                        {
                            mListNowShowAttr[showAttrIndex].RefreshUI(value.Key, ((value.Value) / 10) + "%");
                        }
                        else
                        {
                            mListNowShowAttr[showAttrIndex].RefreshUI(value.Key, value.Value.ToString());
                        }
                    }
                    // The index still advances past the last row, so afterwards it holds the count
                    // of non-zero attributes.
                    showAttrIndex++;
                }
            }
        }
        for (int i = showAttrIndex; i < mListShowAttr.Count; i++)
        {
            mListNowShowAttr[i].Show(false);
        }
        // The no-attribute hint shows only when the count is 0; the scroll sprite shows above 6
        // rows and is sized count times cell height.
        Utils.SetActive(mTrNoattrNow, showAttrIndex == 0);
        Utils.SetActive(mSprScrollNow, showAttrIndex > 6);
        mSprScrollNow.height = showAttrIndex * (int)mGridNow.cellHeight;
        if (showAttrIndex == 0)
        {
            Utils.SetActive(mTrLine0, false);
            Utils.SetActive(mTrLine1, false);
        }
        else
        {
            Utils.SetActive(mTrLine0, true);
            Utils.SetActive(mTrLine1, true);
        }
        // With no wuxing id, the wuxing grid and scroll view are left as they were.
        if (_masterWuXingData.wuxingID == 0)
        {
            return;
        }
        mWuxingBhNow.SetPartnerWuxingId(_masterWuXingData.wuxingID);
        mGridNowWuxing.Reposition();
        mScrollNow.ResetPosition();
        mScrollArrowNow.RefreshArrow();
    }
    /// <summary>
    /// Only equipped cards with id above 4 have a countdown. The remaining seconds split into
    /// hours, minutes and seconds, each padded to two digits: 3725 seconds gives 1, 2 and 5, shown
    /// as 01:02:05.
    /// </summary>
    void Update()
    {
        if (MyTeamInfo.Instance.petCard > 4)
        {
            long time = MyTeamInfo.Instance.petCardTime - GameTime.CurrentTime;
            long _hour = time / 60 / 60;
            long _minute = (time - _hour * 60 * 60) / 60;
            long _second = time - _hour * 60 * 60 - _minute * 60;
            mLabTime.text = (string.Format("{0:D2}", _hour) + ":" + string.Format("{0:D2}", _minute)) + ":" + string.Format("{0:D2}", _second);
        }
    }
    #endregion



    #region slect
    /// <summary>
    /// Same row setup as OnInitNowCard, but under the select grid and cloned from SelectAttr0.
    /// </summary>
    void OnInitSelectCard()
    {
        Transform tr = mTrData.Find("select");
        mListShowAttr.Clear();
        for (int i = 0; i < 10; i++)
        {
            Transform tr2 = mGridSelect.transform.Find("attr" + i);
            if (tr2 == null)
            {
                GameObject item = Instantiate(SelectAttr0.gameObject) as GameObject;
                Utils.SetTransParent(item, mGridSelect.transform);
                item.name = "attr" + i;
                tr2 = item.transform;
            }
            mListShowAttr.Add(tr2.GetComponent<ShowPetCardAttributeUI>());
        }
    }
    /// <summary>
    /// Fills the selected panel and its buttons from the config of nowMasterWuxingID; without
    /// config nothing is changed.
    /// </summary>
    void RefreshSelectCard()
    {
        int _masterWuxingID = nowMasterWuxingID;
        MasterWuXingData _masterWuXingData = LoaderManager.Instance.GetConfigData<MasterWuXingData>(_masterWuxingID);
        if (_masterWuXingData == null)
        {
            return;
        }
        mLabSelectName.text = GameUtils.GetColorFormatStringByQuality(LanguageManager.Instance.GetLanguage(_masterWuXingData.name), _masterWuXingData.quality - 1);
        WinAttributeSet _setting = GameUtils.GetWinAttributeSet(_masterWuXingData.attributeid);
        int showAttrIndex = 0;
        if (_setting != null)
        {
            using (var e = _setting.GetEnumerator())
            {
                while (e.MoveNext())
                {
                    var value = e.Current;
                    if (value.Value == 0)
                        continue;
                    if (showAttrIndex < mListShowAttr.Count)
                    {
                        mListShowAttr[showAttrIndex].Show(true);
                        if (value.Key >= DraviLix.WinAttributeType.bisha && value.Key <= DraviLix.WinAttributeType.shanbirata)
                        {
                            mListShowAttr[showAttrIndex].RefreshUI(value.Key, ((value.Value) / 10) + "%");
                        }
                        else
                        {
                            mListShowAttr[showAttrIndex].RefreshUI(value.Key, value.Value.ToString());
                        }
                    }
                    showAttrIndex++;
                }
            }
        }
        for (int i = showAttrIndex; i < mListShowAttr.Count; i++)
        {
            mListShowAttr[i].Show(false);
        }
        Utils.SetActive(mTrNoattrSelect, showAttrIndex == 0);

        // The select grid has three attributes per row, so the height is rounded up to whole rows:
        // 6 attributes give 2 rows, 7 give 3.
        if (showAttrIndex % 3 == 0)
        {
            mSprSelectGrid.height = showAttrIndex / 3 * (int)mGridSelect.cellHeight;
        }
        else
        {
            mSprSelectGrid.height = (showAttrIndex / 3 + 1) * (int)mGridSelect.cellHeight;
        }
        mWuxingBhSelect.SetPartnerWuxingId(_masterWuXingData.wuxingID);
        mGridWuxingSelect.Reposition();
        mScrollSelect.ResetPosition();
        mScrollArrowSelect.RefreshArrow();

        // The Get button exists only for ids above 4.
        Utils.SetActive(mTrGetBtn, _masterWuXingData.id > 4);
        // Use shows when the needed item is in the bag, or for ids up to 4 that are not equipped
        // already. If Use is hidden, Get takes Use's slot; if it is shown, Get goes back to its
        // saved position.
        if (BagManager.Instance.FindItemByConfigID(_masterWuXingData.needItem, Place.BAG) != null || (_masterWuXingData.id <= 4 && _masterWuXingData.id != MyTeamInfo.Instance.petCard))
        {
            Utils.SetActive(mTrUseBtn, true);
            mTrGetBtn.localPosition = getPos;
        }
        else
        {
            Utils.SetActive(mTrUseBtn, false);
            mTrGetBtn.localPosition = mTrUseBtn.localPosition;
        }
        // Below the required level the Use button is disabled, tinted black and labelled with the
        // needed level; otherwise it uses language string 334.
        mBtnUse.enabled = _masterWuXingData.needLevel <= MyTeamInfo.Instance.level;
        mSprBtnUse.color = _masterWuXingData.needLevel > MyTeamInfo.Instance.level ? Color.black : Color.white;
        mLabBtnUse.text = _masterWuXingData.needLevel > MyTeamInfo.Instance.level ? LanguageManager.Instance.GetLanguage(9016, GameUtils.GetLevelUpShowLevel(_masterWuXingData.needLevel)) : LanguageManager.Instance.GetLanguage(334);
    }

    /// <summary>
    /// Clears the texture before releasing the camera, so the next RefreshModel sees no texture and
    /// builds a new preview.
    /// </summary>
    public void OnClose()
    {
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }

    /// <summary>
    /// Builds the preview only once: while the texture is set, this returns at once. The model
    /// shown comes from GameParamData, not from the selected card.
    /// </summary>
    void RefreshModel()
    {
        if (mTexPreviews.mainTexture != null) return;
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        int mountId = GameParamData.Instance.showModelID;
        NpcInfo ni = NpcInfo.NewNPCInfo(mountId);
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, ni,
             RenderTextureType.npc);
    }
    #endregion
}
