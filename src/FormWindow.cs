/*
 * Edits the player's partner formation using three views: a scroll list of partners not yet
 * placed, a right-hand grid of slots indexed from 0, and an optional left-hand roster for the
 * fight view. currentForm maps slot index to partner and is the working copy. Every placement,
 * swap or removal edits it, then OperationOver rebuilds the list and slots from it.
 * mFormOperation, mPartnerInfo and changePetUI hold the pending two-step action, so a slot click
 * means place, swap or open the slot menu depending on which is set. Opening sends a type 1 query;
 * slots fill when ColosseumManager reports the form through OnFormUpdate. Closing the form view
 * sends changes only when ChangeForm is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class FormWindow : MyWindow
{
    #region 成员变量

    public UnityEngine.Transform mTrLeft;
    public UnityEngine.Transform mTrRight;
    public UnityEngine.Transform mTrForm;

    public UnityEngine.Transform mTrGridLeft;
    public UnityEngine.Transform mTrGridRight;

    public UnityEngine.Transform mTrClose;
    public UnityEngine.Transform mTrFightInfo;
    public UnityEngine.Transform mTrInfo;

    public UILabel infoTxt;
    public UILabel fightNumTxt;
    public BetterScrollView mScroll;

    private CommonPageCtrl<FormType> mCommonPageCtrl;
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();
    private FormType mFormType = FormType.One;
    private ViewType mViewType = ViewType.Form;
    /// <summary>
    /// Up means a partner from the list is chosen and waiting for a slot. Change means an occupied
    /// slot is chosen and waiting for a target slot.
    /// </summary>
    private FormOperation mFormOperation = FormOperation.None;

    /// <summary>
    /// Partner picked in the scroll list for an Up operation; head cells compare against it to show
    /// their selection.
    /// </summary>
    private PartnerInfo mPartnerInfo;

    private List<ColosseumFormPartnerHeadUI> mListPartnerHeadUI = new List<ColosseumFormPartnerHeadUI>();
    private List<ColosseumFormPetUI> mListPetLeft = new List<ColosseumFormPetUI>();
    private List<ColosseumFormPetUI> mListPetRight = new List<ColosseumFormPetUI>();
    /// <summary>
    /// Slot index to partner. Partners in it are left out of the scroll list through HasOn.
    /// </summary>
    private Dictionary<int, PartnerInfo> currentForm = new Dictionary<int, PartnerInfo>();
    public enum FormOperation
    {
        None,
        Up,
        Change,
    }

    public enum FormType
    {
        One,
        Two,
        Three
    }

    public enum ViewType
    {
        Form,
        Fight,
    }

    #endregion

    #region 初始化

    protected override void OnInitWindow()
    {
        // Left slots are taken in child order and get no click handler.
        for (int i = 0,iMax = mTrGridLeft.childCount ; i < iMax; i++)
        {
            ColosseumFormPetUI petUI = mTrGridLeft.GetChild(i).gameObject.GetComponent<ColosseumFormPetUI>();
            mListPetLeft.Add(petUI);
        }

        for (int i = 0, iMax = mTrGridRight.childCount; i < iMax; i++)
        {
            // Right slots are found by the names Pet0, Pet1 and so on, and that number becomes the
            // slot index used as currentForm's key. The names must therefore run from 0 without
            // gaps up to the child count minus one.
            ColosseumFormPetUI petUI = mTrGridRight.Find("Pet" + i).gameObject.GetComponent<ColosseumFormPetUI>();
            petUI.actionClick = OnClickRight;
            petUI.index = i;
            mListPetRight.Add(petUI);
        }

        mCommonPageCtrl = new CommonPageCtrl<FormType>(mListCommonPageBtn, OnClickChangePage);
        UIEventListener infoEvent = mTrInfo.gameObject.AddComponent<UIEventListener>();
        infoEvent.onClick = OnSprBox;
        OnInitScrollViews();
    }
    #endregion

    #region 父类方法

    /// <summary>
    /// Reopening restores only the form view; other state is reset in OnCloseWindow.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>()
        {
            ViewType.Form
        };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // With no parameters, the previous mViewType is kept, which OnCloseWindow resets to Form.
        if (_params != null && _params.Count > 0)
        {
            mViewType =(ViewType)_params[0];
        }
    }

    protected override void OnOpenWindow()
    {
        // Slots are not filled here; they are drawn when OnFormUpdate receives the form.
        MatrixQueryReq send = new MatrixQueryReq();
        send.type = 1;
        NetworkManager.Instance.SendMsgToServer(send);
        
        if (mViewType == ViewType.Form)
        { 
            Utils.SetActive(mTrForm, true);
            Utils.SetActive(mTrLeft, false);
            Utils.SetActive(mTrFightInfo, false);
        }
        else
        {
            Utils.SetActive(mTrForm, false);
            Utils.SetActive(mTrLeft, true);
            Utils.SetActive(mTrFightInfo, true);
        }

        PitFightNumData pid = ColosseumManager.Instance.GetPitFightNum();
        // The info button stays visible while the current slot limit is below 9.
        if (pid != null && pid.num < 9)
        {
            Utils.SetActive(mTrInfo, true);
        }
        else
        {
            Utils.SetActive(mTrInfo, false);
        }

    }

    protected override void OnCloseWindow()
    {
        for (int i = 0; i < mListPetLeft.Count; i++)
        {
            mListPetLeft[i].ReleaseCamera();
        }
        for (int i = 0; i < mListPetRight.Count; i++)
        {
            mListPetRight[i].ReleaseCamera();
        }

        // Resetting the pending operation and clearing currentForm means a reopened window starts
        // empty until OnFormUpdate refills it.
        mFormType = FormType.One;
        mViewType = ViewType.Form;
        mFormOperation = FormOperation.None;
        mPartnerInfo = null;
        changePetUI = null;
        if (currentForm != null)
        {
            currentForm.Clear();
        }
        
    }

    protected override void OnRegisterEvent()
    {
        // Paired with the removal in OnUnRegister.
        ColosseumManager.Instance.actionFromUpdate += OnFormUpdate;
    }

    protected override void OnUnRegister()
    {
        ColosseumManager.Instance.actionFromUpdate -= OnFormUpdate;
    }
    #endregion

    #region 监听
    public void OnClickClose()
    {
        // In the fight view, the first close only hides an open form panel. A second close shuts
        // the window without saving.
        if (mViewType == ViewType.Fight)
        {
            if (!mTrForm.gameObject.activeSelf)
            {
                UIManager.Instance.CloseWindow<FormWindow>(false);
                CancelFormOperation();
            }
            else
            {
                Utils.SetActive(mTrForm, false);
            }
        }
        else
        {
            PitFightNumData pitFightNum = ColosseumManager.Instance.GetPitFightNum();
            // If fewer partners are placed than the slot limit allows, notice 788 is shown, and
            // saving and closing happen only in its callback. Otherwise the form is saved and the
            // window closed at once.
            if (pitFightNum != null && currentPets != null && currentForm.Count < pitFightNum.num)
            {
            GameNotice.ShowNotice(788, (obj)=> 
            {
                SendSaveForm();
                UIManager.Instance.CloseWindow<FormWindow>(false);
            }, null, null, new string[] { string.Empty, string.Empty});  
                return;
            }

            SendSaveForm();
            UIManager.Instance.CloseWindow<FormWindow>(false);
        }
    }


    public void OnClickFight()
    {
    }

    public void OnClickForm()
    {
        Utils.SetActive(mTrForm, true);
        UpdateAllPets();
    }

    public void OnClickSave()
    {
        CancelFormOperation();
    }

    /// <summary>
    /// Auto fills the form with the strongest partners. The first maxPartnerCount partners are
    /// sorted by combat value and level, and the top ones, up to the slot limit, go into slots 0,
    /// 1, 2 and so on. ChangeForm marks the result for saving.
    /// </summary>
    public void OnClickAuto()
    {
        CancelFormOperation();
        List<PartnerInfo> list = new List<PartnerInfo>();
        List<PartnerInfo> partnerInfos = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define);

        // list is empty here, so the loop starts at 0 and copies at most maxPartnerCount partners.
        for (int i = list.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
        {
            if (i < partnerInfos.Count)
            {
                list.Add(partnerInfos[i]);
            }
        }

        list.Sort(CommonSortCompare);
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();

        currentForm.Clear();
        ChangeForm = true;

        PitFightNumData pitFightNum = ColosseumManager.Instance.GetPitFightNum();
        for (int i = 0,iMax = list.Count ; i < iMax; i++)
        {
            if (i < pitFightNum.num)
            {
                // Example: with 5 partners and a limit of 3, the three highest go into slots 0 to
                // 2 and the other two stay off.
                AddCurrent(i, list[i]);
            }
        }

        // RefreshUI rebuilds the scroll list through UpdateAllPets, which hides the partners just
        // placed.
        RefreshUI();
    }
    #endregion

    #region 功能函数
    private void OnSprBox(GameObject go)
    {
        string s = string.Empty;
        PitFightNumData nextPointData = ColosseumManager.Instance.GetNextPitFightNum();
        // The tip shows the level at which the next slot count applies, and only while that count
        // is at most 9. Nothing opens if the language text is missing.
        if (nextPointData != null && nextPointData.num <= 9)
        {
            s = nextPointData.level.ToString();
            string str = LanguageManager.Instance.GetLanguage(6110, s);
            if (str == null)
            {
                return;
            }
            UnityEngine.Vector3 pos = Utils.GetOffPosition(mTrInfo, mTrInfo) +  new UnityEngine.Vector3(0,-100,0);
            UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>()
                {
                    pos,str

                },false);
        }
    }

    /// <summary>
    /// Set by each click-driven edit to currentForm and cleared after sending; SendSaveForm does
    /// nothing while it is false.
    /// </summary>
    private bool ChangeForm = false;

    void SendSaveForm()
    {
        if (ChangeForm)
        {
            string strFmt = string.Empty;
            // Each slot becomes "slot,1,partnerId", joined by semicolons in the dictionary's
            // enumeration order. Substring drops the leading separator and " 0 0" is appended.
            // Example: slot 0 with partner 11 and slot 2 with partner 12 give "0,1,11;2,1,12 0 0".
            foreach (var aDic in currentForm)
            {
                strFmt = strFmt + ";" + aDic.Key + ",1," + aDic.Value.id; //1 标记 后面是partnerId
            }
            strFmt = strFmt.Substring(1, strFmt.Length - 1) + " 0 0";
            MatrixSetReq send = new MatrixSetReq();
            send.type = 1;
            send.first = strFmt;
            NetworkManager.Instance.SendMsgToServer(send);
            ChangeForm = false;
        }
    }

    /// <summary>
    /// Sorts descending by combat value, then descending by level on ties. For example, 700 comes
    /// before 500, and at equal combat value level 30 comes before level 20.
    /// </summary>
    private int CommonSortCompare(PartnerInfo _a, PartnerInfo _b)
    {
        if (_a.combatValue == _b.combatValue)
        {
            return _b.level.CompareTo(_a.level);
        }
        return _b.combatValue.CompareTo(_a.combatValue);
    }

    private void OnClickChangePage(GameObject _go)
    {
        UIEventListener eventListener = _go.GetComponent<UIEventListener>();
        // The page buttons carry their FormType in the listener's parameter; a click on the
        // current page does nothing.
        FormType newformType = (FormType)eventListener.parameter;
        if (mFormType != newformType)
        {
            mFormType = newformType;
            mCommonPageCtrl.SetSelect(newformType);
            CancelFormOperation();
        }
    }

    /// <summary>
    /// Does nothing when no operation is pending. Otherwise it clears the list selection and the
    /// swap source and redraws the slots.
    /// </summary>
    private void CancelFormOperation()
    {
        if (mFormOperation != FormOperation.None)
        {
            mFormOperation = FormOperation.None;
            changePetUI = null;
            UpdateSelectPet();
            UpdateRight();
        }
    }

    private void RefreshUI()
    {
        // The left roster is refreshed only in the fight view.
        UpdateAllPets();

        if (mViewType == ViewType.Fight)
        {
            UpdateLeft();
        }
        UpdateRight();
    }
    #endregion
    #region 刷新左侧
    private List<PartnerInfo> currentPets;

    private void UpdateAllPets()
    {
        List<PartnerInfo> list = new List<PartnerInfo>();
        List<PartnerInfo> partnerInfos = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define);

        // Only the first maxPartnerCount partners are considered, and any already in currentForm
        // are skipped. The result is kept in currentPets for the check in OnClickClose.
        for (int i = list.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
        {
            if (i < partnerInfos.Count && !HasOn(partnerInfos[i]))
            {
                list.Add(partnerInfos[i]);
            }
        }

        list.Sort(CommonSortCompare);
        currentPets = list;
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
    }

    private void UpdateLeft()
    {
        List<PartnerInfo> list = new List<PartnerInfo>();
        List<PartnerInfo> partnerInfos = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define);

        for (int i = list.Count; i < MyTeamInfo.Instance.maxPartnerCount; i++)
        {
            if (i < partnerInfos.Count)
            {
                list.Add(partnerInfos[i]);
            }
            else
            {
                list.Add(null);
            }
        }

        // After the roster is padded to maxPartnerCount with nulls, one more empty entry is added
        // when the team limit is below the game-wide limit, and another is always added. Example:
        // a limit of 3 with 2 partners, below a game-wide 5, gives A, B, empty, empty, empty.
        if (MyTeamInfo.Instance.maxPartnerCount < GameParamData.Instance.maxPartnerCount)
        {
            list.Add(null);
        }
        list.Add(null);

        // Left slots beyond the list's length get null.
        for (int i = 0; i < mListPetLeft.Count; i++)
        {
            PartnerInfo info = null;
            if (list.Count > i)
            {
                info = list[i];
            }
            mListPetLeft[i].RefreshModle(info);
        }
    }
    #endregion

    #region 刷新右侧
    private void UpdateRight()
    {
        for (int i = 0; i < mListPetRight.Count; i++)
        {
            PartnerInfo info = null;
            // Slots without an entry in currentForm are drawn empty.
            if (currentForm.ContainsKey(i))
            {
                info = currentForm[i];
            }
            mListPetRight[i].RefreshModle(info);
        }
        UpdateState();
        UpdateFightNum();
    }

    private void UpdateState()
    {
        for (int i = 0; i < mListPetRight.Count; i++)
        {
            mListPetRight[i].UpdateState(mFormOperation, mPartnerInfo);
        }
    }

    private void UpdateFightNum()
    {
        PitFightNumData num = ColosseumManager.Instance.GetPitFightNum();
        if (num != null)
        {
            // Shows placed count over the slot limit, for example 2/3.
            fightNumTxt.text = currentForm.Count + "/" + num.num;
        }
    }

    private void OnInitScrollViews()
    {
        mScroll.OnScrollInitFinish = (_list) =>
        {
            mListPartnerHeadUI.Clear();
            foreach (BetterScrollObject item in _list)
            {
                ColosseumFormPartnerHeadUI info = item as ColosseumFormPartnerHeadUI;
                info.actionClickPartner = OnClickChoosePartner;
                // Each head cell asks this callback whether it holds the selected partner;
                // UpdateSelectPet makes every cell check again.
                info.actionSelect = (_info) =>
                {
                    return _info == mPartnerInfo;
                };
                mListPartnerHeadUI.Add(info);
            }
        };
    }

    private void OnClickChoosePartner(PartnerInfo _info)
    {
        // Picking a partner starts an Up operation; picking the already selected one changes
        // nothing. It also overrides a pending Change, because OnClickRight checks mPartnerInfo
        // before changePetUI.
        if (mPartnerInfo != _info)
        {
            UpdateSelectPet(_info);
            if (mFormOperation != FormOperation.Up)
            {
                mFormOperation = FormOperation.Up;
                UpdateState();
            }
        }
    }

    private void UpdateSelectPet(PartnerInfo _info = null)
    {
        mPartnerInfo = _info;
        foreach (ColosseumFormPartnerHeadUI item in mListPartnerHeadUI)
        {
            item.RefreshSelect();
        }
    }

    /// <summary>
    /// Inserts or overwrites, so a partner placed on an occupied slot replaces its occupant.
    /// </summary>
    private void AddCurrent(int index, PartnerInfo info)
    {
        if (!currentForm.ContainsKey(index))
        {
            currentForm.Add(index, info);
        }
        else
        {
            currentForm[index] = info;
        }
    }

    ColosseumFormPetUI changePetUI = null;

    /// <summary>
    /// A slot click completes the pending operation. With a partner picked, that partner goes into
    /// the slot. With a swap source set, the two slots exchange partners. Otherwise an occupied
    /// slot opens its menu and an empty one does nothing.
    /// </summary>
    void OnClickRight(ColosseumFormPetUI value)
    {
        PartnerInfo info = null;
        var index = value.index;
        if (mPartnerInfo != null)
        {
            PitFightNumData pitFightNum = ColosseumManager.Instance.GetPitFightNum();
            // A full form blocks only placing into an empty slot. Placing onto an occupied slot
            // replaces its occupant and keeps the count.
            if (currentForm.Count >= pitFightNum.num && !currentForm.ContainsKey(index))
            {
                GameNotice.ShowNotice(782);
                return;
            }
            info = mPartnerInfo;
            AddCurrent(index, info);
            OperationOver();
            mPartnerInfo = null;
            ChangeForm = true;
        }
        else if (changePetUI != null)
        {
            // Example: source slot 1 holds A and target slot 4 holds B; slot 1 becomes B and slot
            // 4 becomes A. If slot 4 was empty, slot 1 is cleared and A moves.
            info = changePetUI.partnerInfo;
            PartnerInfo replaceInfo = value.partnerInfo;
            var replace = changePetUI.index;
            if (replaceInfo != null)
            {
                AddCurrent(replace, replaceInfo);
            }
            else if (currentForm.ContainsKey(changePetUI.index))
            {
                currentForm.Remove(changePetUI.index);
            }
            AddCurrent(index, info);
            OperationOver();
            changePetUI = null;
            ChangeForm = true;
        }
        else if(value.partnerInfo != null)
        {
            OpenMenu(value);
        }
    }

    void OpenMenu(ColosseumFormPetUI value)
    {
        List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();
        // Three entries, change, remove and info, each with its label from the language table.
        SimpleSelectInfo changeInfo = new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(6137), null, SimpleSelectInfoType.Change);
        list.Add(changeInfo);
        SimpleSelectInfo downInfo = new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(6138), null, SimpleSelectInfoType.Down);
        list.Add(downInfo);
        SimpleSelectInfo infoInfo = new SimpleSelectInfo(LanguageManager.Instance.GetLanguage(6139), null, SimpleSelectInfoType.Info);
        list.Add(infoInfo);
        Action<SimpleSelectInfo> actionSelect = (info) =>
        {
            if (info.type == SimpleSelectInfoType.Change)
            {
                mFormOperation = FormOperation.Change;
                changePetUI = value;
                UpdateState();
            }
            else if (info.type == SimpleSelectInfoType.Down)
            {
                // The last placed partner cannot be removed; notice 784 is shown instead.
                if (currentForm.Count == 1)
                {
                    GameNotice.ShowNotice(784);
                    return;
                }
                changePetUI = value;
                if (currentForm.ContainsKey(changePetUI.index))
                {
                    currentForm.Remove(changePetUI.index);
                    OperationOver();
                    changePetUI = null;
                }
                ChangeForm = true;
            }
            else if (info.type == SimpleSelectInfoType.Info)
            {
                UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>()
                {
                    value.partnerInfo
                });
            }
        };
        // The menu opens at the slot's world position shifted by a fixed offset. The title is
        // empty, so no title row is shown.
        UnityEngine.Vector3 position = value.transform.position + new UnityEngine.Vector3(0.16666669f, 0.77777785f, 0);
        UIManager.Instance.OpenWindowByParamList<FormMenuWindow>(new List<object>()
        {
            position,
            actionSelect,
            list,
            string.Empty
        });
    }

    /// <summary>
    /// Clears the pending operation and redraws both the partner list and the slots from
    /// currentForm.
    /// </summary>
    private void OperationOver()
    {
        mFormOperation = FormOperation.None;
        UpdateAllPets();
        UpdateRight();
    }

    /// <summary>
    /// True when the partner already sits in any slot; used to hide placed partners from the scroll
    /// list.
    /// </summary>
    private bool HasOn(PartnerInfo info)
    {
        foreach (PartnerInfo p in currentForm.Values)
        {
            if (p == info)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 位置换算
    int[] posArr = new int[]
    {
        0,5,1,6,2,7,3,8,4,9
    };

    private int GetPos(int index)
    {
        
        return posArr[index];
    }
    #endregion

    #region 监听Ready
    private void OnFormUpdate(List<FormPosInfo> list)
    {
        // Replaces the whole working form with the reported one. Entries whose partner ID is not
        // found in the team are dropped.
        currentForm.Clear();
        for (int i = 0, iMax = list.Count ; i < iMax; i++)
        {
            FormPosInfo info = list[i];
            PartnerInfo p = MyTeamInfo.Instance.GetPartnerInfo(info.id);
            if (p != null)
            {
                AddCurrent(info.pos, p);
            }
        }
        RefreshUI();
    }
    #endregion
}
