/*
 * Shows a scrollable list of titles beside a detail panel for the selected one, and lets the
 * player put on or take off that title by sending a request to the server. Opening the window
 * fills the scroll from TitleManager, picks a title if none is selected, then draws the details.
 * Each scroll item gets a click callback that changes the selection and a predicate that compares
 * against mSelectTitleInfo, so every redraw also refreshes the items. Redraws also follow title
 * updates from the manager and changes to the team's worn-title attribute, and the handlers are
 * added and removed in OnRegisterEvent and OnUnRegister.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class TitleWindow : MyWindow {
    //名字，描述，数据等
    UILabel mLabName;
    UILabel mLabDes;
    //限时信息
    Transform mTrCD;
    UILabel mLabCD;
    //获得标题信息
    Transform mTrGet;
    UILabel mLabOpText;
    //未获得信息
    Transform mTrNotGet;
    UILabel mLabGetNotice;
    //标题列表scroll
    BetterScrollView mTitleScroll;
    List<TitleItemUI> mListTitleItemUI = new List<TitleItemUI>();
    //属性信息
    Transform mTrAttribute;
    List<BaseAttributeUI> mListEquipAttributeUI = new List<BaseAttributeUI>();
    //当前选中的称号信息
    TitleInfo mSelectTitleInfo = null;

    protected override void OnInitWindow() {
        mbCloseCamera = true;
        mTitleScroll = transform.Find("scroll").GetComponent<BetterScrollView>();
        // Runs whenever the scroll builds its items and rebuilds mListTitleItemUI from scratch,
        // taking each scroll object as a TitleItemUI so later redraws reach the current items.
        mTitleScroll.OnScrollInitFinish = (BetterList<BetterScrollObject> _list) => {
            mListTitleItemUI.Clear();
            foreach(BetterScrollObject _bs in _list as BetterList<BetterScrollObject>) {
                TitleItemUI _itemui = _bs as TitleItemUI;
                _itemui.actionClickTitle = OnClickChooseTitleInfo;
                // Items hold no selection of their own; they ask this reference comparison, so
                // changing mSelectTitleInfo and calling RefreshUI is enough to move the highlight.
                _itemui.actionIsSelect = (TitleInfo _a) => {
                    return _a == mSelectTitleInfo;
                };
                mListTitleItemUI.Add(_itemui);
            }
        };

        Transform trData = transform.Find("data");
        mTrCD = trData.Find("cd");
        mLabCD = mTrCD.Find("value").GetComponent<UILabel>();
        mLabDes = trData.Find("des").GetComponent<UILabel>();
        mLabName = trData.Find("name").GetComponent<UILabel>();

        mTrGet = trData.Find("get");
        mLabOpText = mTrGet.Find("equip/name").GetComponent<UILabel>();

        mTrNotGet = trData.Find("notget");
        mLabGetNotice = mTrNotGet.Find("info").GetComponent<UILabel>();

        mTrAttribute = trData.Find("attribute");
        // Builds one BaseAttributeUI per child named node0 up to node(baseValueNum - 1), which
        // caps how many attributes the detail panel can show.
        for(int _i = 0; _i < EquipInfo.baseValueNum; _i++) {
            Transform _tr = mTrAttribute.Find("node/node" + _i);
            mListEquipAttributeUI.Add(new BaseAttributeUI(_tr));
        }
    }

    protected override List<object> OnGetWndParamList() {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params) {
    }

    protected override void OnOperateRelatedWindow() {
    }

    protected override void OnOpenWindow() {
        RefreshTitleScroll();
        OnRefreshTitleInfo();
    }

    protected override void OnCloseWindow() {
    }

    protected override void OnRegisterEvent() {
        TitleManager.Instance.actionTitleInfoUpdate += OnTitleInfoUpdate;
        MyTeamInfo.Instance.actionTeamStringAttributeChange += OnTeamStringAttributeChange;
    }

    protected override void OnUnRegister() {
        TitleManager.Instance.actionTitleInfoUpdate -= OnTitleInfoUpdate;
        MyTeamInfo.Instance.actionTeamStringAttributeChange -= OnTeamStringAttributeChange;
    }

    protected override void OnUpdate() {
    }

    private void RefreshTitleScroll() {
        List<TitleInfo> _list = TitleManager.Instance.GetShowTitleInfoList();
        mTitleScroll.ClearData();
        mTitleScroll.AddItemList<TitleInfo>(_list);
        mTitleScroll.ResetPosition();
        // An existing selection survives reopening; only when nothing is selected and the list is
        // not empty does the first shown title become selected.
        if(mSelectTitleInfo == null && _list.Count > 0) {
            mSelectTitleInfo = _list[0];
        }
    }

    private void OnRefreshTitleInfo() {
        if(mSelectTitleInfo == null) {
            return;
        }
        mLabName.text = mSelectTitleInfo.name;
        mLabName.color = mSelectTitleInfo.qualityColor;
        mLabDes.text = mSelectTitleInfo.desStr;
        if(mSelectTitleInfo.hasGet) {
            Utils.SetActive(mTrGet, true);
            Utils.SetActive(mTrNotGet, false);
            // Chooses language entry 237 when the title is currently worn and 238 when it is not,
            // so the button text follows the worn state.
            mLabOpText.text = LanguageManager.Instance.GetLanguage(MyTeamInfo.Instance.hasEquipTitle(mSelectTitleInfo.titleID) ? 237 : 238);
        } else {
            Utils.SetActive(mTrGet, false);
            Utils.SetActive(mTrNotGet, true);
            mLabGetNotice.text = mSelectTitleInfo.noticeStr;
        }
        // A lifeTime of zero hides the countdown node; any other value shows it.
        if(mSelectTitleInfo.lifeTime == 0) {
            Utils.SetActive(mTrCD, false);
        } else {
            Utils.SetActive(mTrCD, true);
        }
        WinAttributeSet _att = mSelectTitleInfo.GetWinAttributeSet();
        if(_att == null) {
            Utils.SetActive(mTrAttribute, false);
        } else {
            Utils.SetActive(mTrAttribute, true);
            int _num = 0;
            // Zero values are skipped so the shown slots stay packed. _num counts every nonzero
            // value, even past the slot count: with 5 nonzero values and 4 slots, slots 0 to 3 are
            // filled, _num ends at 5, and the hide loop below does nothing.
            foreach(KeyValuePair<WinAttributeType, int> _kv in _att) {
                if(_kv.Value == 0) {
                    continue;
                }
                if(_num < mListEquipAttributeUI.Count) {
                    mListEquipAttributeUI[_num].Show(true);
                    mListEquipAttributeUI[_num].SetAttribute(_kv.Key, _kv.Value);
                }
                _num++;
            }
            for(int _i = _num; _i < mListEquipAttributeUI.Count; _i++) {
                mListEquipAttributeUI[_i].Show(false);
            }
        }
        // Each item is redrawn so that its highlight and state match the selection just drawn.
        foreach(TitleItemUI _def in mListTitleItemUI) {
            _def.RefreshUI();
        }
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TitleWindow>();
    }

    private void SetSelectTitle(TitleInfo _info) {
        // Clicking the already selected title does nothing, which avoids a needless redraw.
        if(mSelectTitleInfo != _info) {
            mSelectTitleInfo = _info;
            OnRefreshTitleInfo();
        }
    }

    private void OnTitleInfoUpdate(TitleInfo _info) {
        OnRefreshTitleInfo();
    }

    private void OnTeamStringAttributeChange(TeamAttribute _atr,string _old,string _new) {
        if(_atr == TeamAttribute.use_title) {
            OnRefreshTitleInfo();
        }
    }

    public void OnClickEquipTitle() {
        if(mSelectTitleInfo != null) {
            // The cap only stops putting on another title; taking one off is always allowed.
            bool worn = MyTeamInfo.Instance.hasEquipTitle(mSelectTitleInfo.titleID);
            // Example: with maxEquipTitleNum 3 and a count of 3, choosing an unworn title shows
            // notice 128 and sends nothing.
            if(!worn && MyTeamInfo.Instance.GetShowTitileNum() >= GameParamData.Instance.maxEquipTitleNum) {
                GameNotice.ShowNotice(128);
                return;
            }
            TitleUseReq _req = new TitleUseReq();
            _req.titleid = mSelectTitleInfo.titleID;
            // Type 0 (take off) when the title is already worn and 1 (put on) when it is not; the
            // window waits for the server's update event to redraw.
            _req.type = worn ? 0 : 1;
            NetworkManager.Instance.SendMsgToServer<TitleUseReq>(_req);
        }
    }
    //点击选中称号
    private void OnClickChooseTitleInfo(TitleInfo _info) {
        SetSelectTitle(_info);
    }

    public void OnClickChangeType(GameObject _go) {
        UIEventListener _ev = _go.GetComponent<UIEventListener>();
    }
}
