/*
 * Hosts six character tab pages in one window; each page prefab is loaded on first display and
 * kept afterwards. A tab click reaches OnClickChangePage through CommonPageCtrl. That handler lets
 * the old page drop its handlers, records the new page and its parameter, then calls ShowPage.
 * ShowPage loads the page if needed, shows only that page and pushes the master partner into it.
 * Four tabs are gated by guide functions in mDicGuideFun, and OnFunOpen re-hides locked buttons
 * whenever a function opens. mPage and mPageParam round-trip through the window parameters, and
 * each page field stays null until that page is first loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The main character's window. Each tab is a page prefab loaded under "page" the first time it is
/// shown: attribute points, equipment, skills, mounts, career rank and pet cards, all working on
/// the master partner. Parameters: { MasterWndPage page, int pageParam } where pageParam is the
/// pet card (wuxing) id on the PetCard page.
/// </summary>
public class MasterWindow : MyWindow
{
    /// <summary>
    /// Tabs in bar order (the guide addresses them by index + 1).
    /// </summary>
    public enum MasterWndPage
    {
        Attribute = 0,
        Equip,
        Skill,
        Mounts,
        CareerUp,
        PetCard,
    }

    /// <summary>
    /// Each button carries its page and is handed to CommonPageCtrl. Its handler reads the page
    /// back from the clicked object's listener parameter.
    /// </summary>
    public List<CommonPageBtn> mListCommonPageBtn = new List<CommonPageBtn>();

    private CommonPageCtrl<MasterWndPage> mCommonPageCtrl;
    private MasterWndPage mPage = MasterWndPage.Attribute;
    /// <summary>
    /// Only the PetCard page reads this; every other tab keeps it at 1.
    /// </summary>
    private int mPageParam = 1;
    private Transform mTrPage;
    /// <summary>
    /// A key's presence is what marks a page as loaded; pages are never removed.
    /// </summary>
    private Dictionary<MasterWndPage, Transform> mDicPageTr = new Dictionary<MasterWndPage, Transform>();
    /// <summary>
    /// Attribute and Equip have no entry here, which IsPageOpen treats as always open.
    /// </summary>
    private Dictionary<MasterWndPage, GuideFunType> mDicGuideFun = new Dictionary<MasterWndPage, GuideFunType>();

    private AttributeAddPointUI mAttributePage;
    private MwEquipPage mEquipPage;
    private MwSkillPage mSkillPage;
    private MwMountsPage mMountsPage;
    private MwCareerUpPage mCareerUpPage;
    private MwPetCardPage mPetCardPage;

    public MasterWndPage getCurMasterWndPage { get { return mPage; } }

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        mTrPage = transform.Find("page");
        mCommonPageCtrl = new CommonPageCtrl<MasterWndPage>(mListCommonPageBtn, OnClickChangePage);

        mDicGuideFun.Add(MasterWndPage.Skill, GuideFunType.master_skill);
        mDicGuideFun.Add(MasterWndPage.Mounts, GuideFunType.master_mount);
        mDicGuideFun.Add(MasterWndPage.CareerUp, GuideFunType.master_careerup);
        mDicGuideFun.Add(MasterWndPage.PetCard, GuideFunType.master_petcard);
    }

    protected override List<object> OnGetWndParamList()
    {
        // Same order that OnSetWndParamList reads back: the page first, then its parameter.
        return new List<object>() { mPage, mPageParam };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mPage = (MasterWndPage)_params[0];
        // A missing second parameter defaults to 1. Convert also accepts boxed numbers other than
        // int.
        mPageParam = _params.Count > 1 ? Convert.ToInt32(_params[1]) : 1;
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opens EasyBuyWindow as a related window, passing the normal operation type and this
        // window's mbIndependent flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object> { EasyBuyOpType.normal, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        // Button visibility is refreshed before the page is chosen, so locked tabs are already
        // hidden when the window shows.
        OnFunOpen();
        // A tab whose function is still locked falls back to the attribute page.
        if (!IsPageOpen(mPage))
        {
            mPage = MasterWndPage.Attribute;
        }
        ShowPage(mPage);
    }

    protected override void OnCloseWindow()
    {
        if (mEquipPage != null)
        {
            mEquipPage.OnClose();
        }
        if (mMountsPage != null)
        {
            mMountsPage.ClearMountInfo();
        }
        if (mPetCardPage != null)
        {
            mPetCardPage.OnClose();
        }
    }

    protected override void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
        MyTeamInfo.Instance.masterPartner.actionSkillChange += OnSkillChange;
    }

    protected override void OnUnRegister()
    {
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
        MyTeamInfo.Instance.masterPartner.actionSkillChange -= OnSkillChange;
        // The page currently shown is left here too, so its handlers do not outlive the window's
        // own.
        LeavePage(mPage);
    }

    protected override void OnUpdate()
    {
    }

    private bool IsPageOpen(MasterWndPage _page)
    {
        GuideFunType fun;
        // Equip returns true at once; Skill is open only once FuncManager reports master_skill as
        // opened.
        return !mDicGuideFun.TryGetValue(_page, out fun) || FuncManager.Instance.HasOpen(fun);
    }

    private void OnFunOpen()
    {
        foreach (var node in mCommonPageCtrl.mListBtn)
        {
            Utils.SetActive(node.pageBtn.transform, IsPageOpen(node.page));
        }
    }

    /// <summary>
    /// A skill learned or swapped (in SkillWindow) is shown on the skill page at once.
    /// </summary>
    private void OnSkillChange(SkillInfo _old, SkillInfo _now)
    {
        if (mPage == MasterWndPage.Skill && mSkillPage != null)
        {
            // Passes the new skill here, whereas ShowPage passes null.
            mSkillPage.SetSkill(MyTeamInfo.Instance.masterPartner, _now, depth);
        }
    }

    private void OnClickChangePage(GameObject _go)
    {
        MasterWndPage page = (MasterWndPage)UIEventListener.Get(_go).parameter;
        // Clicking the current tab or a locked one changes nothing, so the page is not left and
        // shown again.
        if (page == mPage || !IsPageOpen(page))
        {
            return;
        }
        // Called before mPage changes, since it acts on whichever page it is given.
        LeavePage(mPage);
        mPage = page;
        // Entering PetCard takes the team's current petCard as the parameter; any other tab resets
        // it to 1.
        mPageParam = page == MasterWndPage.PetCard ? MyTeamInfo.Instance.petCard : 1;
        ShowPage(mPage);
    }

    private void ShowPage(MasterWndPage _page)
    {
        // Loading comes first, so the new page is already in mDicPageTr and its field is set
        // before the visibility loop and the switch run.
        LoadPage(_page);
        mCommonPageCtrl.SetSelect(_page);
        foreach (var item in mDicPageTr)
        {
            Utils.SetActive(item.Value, item.Key == _page);
        }

        PartnerInfo master = MyTeamInfo.Instance.masterPartner;
        switch (_page)
        {
            case MasterWndPage.Attribute:
                mAttributePage.SetPartnerInfo(master);
                break;
            case MasterWndPage.Equip:
                mEquipPage.OnRefresh();
                break;
            case MasterWndPage.Skill:
                mSkillPage.SetSkill(master, null, depth);
                break;
            case MasterWndPage.Mounts:
                mMountsPage.SetPartnerInfo(master);
                break;
            case MasterWndPage.CareerUp:
                mCareerUpPage.SetPartnerInfo(master);
                break;
            case MasterWndPage.PetCard:
                mPetCardPage.SetPage(mPageParam);
                break;
        }
    }

    /// <summary>
    /// Lets the page drop its event handlers and pooled effects when another tab is shown or the
    /// window closes.
    /// </summary>
    private void LeavePage(MasterWndPage _page)
    {
        // A page that was never shown has no component yet, hence the null check in each case.
        switch (_page)
        {
            case MasterWndPage.Attribute:
                if (mAttributePage != null) mAttributePage.OnClearRegisterEvent();
                break;
            case MasterWndPage.Equip:
                if (mEquipPage != null) mEquipPage.OnUnRegister();
                break;
            case MasterWndPage.Skill:
                if (mSkillPage != null) mSkillPage.OnClearRegisterEvent();
                break;
            case MasterWndPage.Mounts:
                if (mMountsPage != null) mMountsPage.OnClearRegisterEvent();
                break;
            case MasterWndPage.CareerUp:
                if (mCareerUpPage != null) mCareerUpPage.OnClearRegisterEvent();
                break;
            case MasterWndPage.PetCard:
                if (mPetCardPage != null) mPetCardPage.OnClearRegisterEvent();
                break;
        }
    }

    private static string PagePrefabName(MasterWndPage _page)
    {
        switch (_page)
        {
            case MasterWndPage.Attribute: return "AttributeAddPointUI";
            case MasterWndPage.Equip: return "MwEquipPage";
            case MasterWndPage.Skill: return "MwSkillPage";
            case MasterWndPage.Mounts: return "MwMountsPage";
            case MasterWndPage.CareerUp: return "MwCareerUpPage";
            // PetCard falls through to the default; each name is passed to GetUIPrefab as is.
            default: return "MwPetCardPage";
        }
    }

    private void LoadPage(MasterWndPage _page)
    {
        // A page is loaded at most once per window; later visits only toggle its visibility.
        if (mDicPageTr.ContainsKey(_page))
        {
            return;
        }
        GameObject pageObj = LoaderManager.Instance.GetUIPrefab(PagePrefabName(_page));
        Utils.SetTransParent(pageObj, mTrPage);
        mDicPageTr.Add(_page, pageObj.transform);
        switch (_page)
        {
            case MasterWndPage.Attribute:
                mAttributePage = pageObj.GetComponent<AttributeAddPointUI>();
                break;
            case MasterWndPage.Equip:
                mEquipPage = pageObj.GetComponent<MwEquipPage>();
                break;
            case MasterWndPage.Skill:
                mSkillPage = pageObj.GetComponent<MwSkillPage>();
                break;
            case MasterWndPage.Mounts:
                mMountsPage = pageObj.GetComponent<MwMountsPage>();
                // Lets the mounts page ask the window to re-sort panels later, the same call that
                // follows each load.
                mMountsPage.actionSortPanel = ReSortPanel;
                break;
            case MasterWndPage.CareerUp:
                mCareerUpPage = pageObj.GetComponent<MwCareerUpPage>();
                break;
            case MasterWndPage.PetCard:
                mPetCardPage = pageObj.GetComponent<MwPetCardPage>();
                break;
        }
        // The new page's panels are stacked into the window's depth order.
        ReSortPanel();
    }

    public void OnClickClose()
    {
        // Plays a different music id from the one OnOpenWindow starts, before the window closes.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<MasterWindow>();
    }
}
