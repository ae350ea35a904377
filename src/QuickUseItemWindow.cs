/*
 * Runs a popup that pulls quick-use notices from TownNoticeManager one at a time, at least
 * waitTime seconds apart. Each notice is shown in a ShowUI widget built from a prefab chosen by
 * its function type. Finished widgets report back through a callback that pools them for reuse and
 * drops them from the showing list during the next update. The window closes itself once nothing
 * is queued and nothing is showing, and on unregister it hands still-showing notices back to the
 * manager. It also shows combat-power notices when the master partner's equipment changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DraviLix;

public class QuickUseItemWindow :MyWindow
{
    // 背景
    public Transform mTrRoot;

    private ItemInfo mInfo;
    //开启式层级
    private int mNowDepth;

    private float mLastShowTime;
    //等待时间
    private static float waitTime = 0.2f;
    //在显示的ui
    private List<ShowUI> mListShowIngUI = new List<ShowUI>();
    //在等待的UI
    private List<ShowUI> mListWaitShowUI = new List<ShowUI>();
    //需要移除的UI
    private List<ShowUI> mRemoveList = new List<ShowUI>();

    private int combatValue;

    /// <summary>
    /// Widgets are reused in this order. For item notices, a showing widget with the same bag
    /// object is taken first, so that item updates in place. Otherwise a pooled widget of the same
    /// function type is used, and failing that a new one is built from a prefab.
    /// </summary>
    private ShowUI GetShowUI(QuickNoticeData _qndata)
    {
        ShowUI newUI = null;
        if (_qndata.bagInfo.itemType == ItemType.item)
        {
            foreach (ShowUI mSU in mListShowIngUI)
            {
                if (mSU.mQuickNoticeData.bagInfo == _qndata.bagInfo)
                {
                    newUI = mSU;
                    break;
                }
            }
        }

        if (newUI == null)
        {
            foreach (ShowUI mSU in mListWaitShowUI)
            {
                if (mSU.funType == _qndata.funType)
                {
                    newUI = mSU;
                    break;
                }
            }
        }
        if (newUI == null)
        {
            GameObject showObj = null;
            switch (_qndata.funType)
            {
                case QuickNoticeData.FunType.equipfix:
                    showObj = LoaderManager.Instance.GetUIPrefab("EquipFixShowUI");
                    break;

                case QuickNoticeData.FunType.equipput: showObj = LoaderManager.Instance.GetUIPrefab("EquipShowUI");
                    break;

                default:
                        showObj = LoaderManager.Instance.GetUIPrefab("ItemShowUI");
                    break;

            }
            Utils.SetTransParent(showObj, mTrRoot);
            showObj.SetActive(true);
            newUI = showObj.GetComponent<ShowUI>();
            // A finished widget is queued for removal and pooled at once. The actual removal waits
            // for OnUpdate's removal step, which keeps mListShowIngUI unchanged while OnUpdate
            // loops over it.
            newUI.actionEndCallBack = (ShowUI _showui) =>
            {
                mRemoveList.Add(_showui);
                mListWaitShowUI.Add(_showui);
            };

            newUI.actionMoveOver = () =>
            {
                GuideManager.Instance.UpdateGuide();
            };
        }
        else
        {
            // A reused pooled widget leaves the wait pool so it cannot be handed out twice.
            mListWaitShowUI.Remove(newUI);
        }
        return newUI;
    }

    protected override void OnInitWindow()
    {   
        mbIndependent = true;
        mbHideGuide = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        
    }

    protected override void OnOperateRelatedWindow()
    {
        
    }

    protected override void OnOpenWindow()
    {
        
    }

    protected override void OnCloseWindow()
    {
        
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.masterPartner.actionEquipChange += OnEquipChange;
        MyTeamInfo.Instance.masterPartner.actionAttributeChange += OnAttributeChange;
        BagManager.Instance.actionBagChange += OnBagChange;
    }

    protected override void OnUnRegister()
    {
        // Walks the showing widgets backwards and pushes their notices back to TownNoticeManager,
        // then empties the list. The treasure-map and count checks on mInfo decide which notices
        // are skipped.
        for (int i = mListShowIngUI.Count - 1; i >= 0; i--)
        {
            if (mListShowIngUI[i].mQuickNoticeData.bagInfo.itemType == ItemType.item)
            {
                mInfo = mListShowIngUI[i].mQuickNoticeData.bagInfo as ItemInfo;
            }
            if (mInfo != null && (mInfo.subType == ItemSubType.treasuremap || mInfo.subType == ItemSubType.treasuremap_high))
            {
                continue;
            }
            if (mInfo != null && mInfo.count <= 0)
            {
                continue;
            }
            TownNoticeManager.Instance.PushQuickNotice(mListShowIngUI[i].mQuickNoticeData.bagInfo,
                                    mListShowIngUI[i].funType, false);
        }
        mListShowIngUI.Clear();
        // The master partner is null-checked here before detaching.
        if (MyTeamInfo.Instance.masterPartner != null)
        {
            MyTeamInfo.Instance.masterPartner.actionAttributeChange -= OnAttributeChange;
            MyTeamInfo.Instance.masterPartner.actionEquipChange -= OnEquipChange;
        }
        BagManager.Instance.actionBagChange -= OnBagChange;
    }

    private void OnAttributeChange(WinAttributeType _attr, int _old, int _new)
    {
    }

    public override int maxDepth
    {
        // Reports the depth given to the most recently shown widget.
        get { return mNowDepth; }
    }

    protected override void OnUpdate()
    {
        //如果是不在显示ui不是等待状态ui
        if (TownNoticeManager.Instance.hasQuickUseItem == false && mListShowIngUI.Count == 0)
        {
            UIManager.Instance.CloseWindow<QuickUseItemWindow>();
        }

            //有需要被显示的内容
        else if (UnityEngine.Time.realtimeSinceStartup - mLastShowTime > waitTime)
        {
            QuickNoticeData qData = TownNoticeManager.Instance.DequeueQuickNoticeData();
            if (qData != null)
            {
                mLastShowTime = UnityEngine.Time.realtimeSinceStartup;
                ShowUI newUI = GetShowUI(qData);
                // A reused showing widget is already in the list, so it is not added twice.
                if (!mListShowIngUI.Contains(newUI))
                {
                    mListShowIngUI.Add(newUI);
                }
                // Each shown notice gets a depth one above the highest current UI depth.
                mNowDepth = UIManager.Instance.GetTheHighestDepth(null) + 1;
                newUI.Show(qData, mNowDepth);
            }
        }

        //移除显示完的
        if (mRemoveList.Count > 0)
        {
            foreach (ShowUI mShowUI in mRemoveList)
            {
                mListShowIngUI.Remove(mShowUI);
            }
            mRemoveList.Clear();
        }
        //ui 刷新

        foreach (ShowUI mShowUI in mListShowIngUI)
        {
            mShowUI.OnUpdate();
        }
    }

    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        foreach (ShowUI mShowUI in mListShowIngUI)
        {
            // Every showing widget refreshes its count on any bag change.
            mShowUI.RefreshCount();
        }
    }


    /// <summary>
    /// 装备改变
    /// </summary>
    public void OnEquipChange(EquipType _type, EquipInfo _old, EquipInfo _new)
    {
        int newpower = _new != null ? _new.combatValue : 0;
        int oldpower = _old != null ? _old.combatValue : 0; 
        // value is the new combat value minus the old, with a missing equip counted as 0. For
        // example, old 120 and new 150 give +30.
        int value = newpower - oldpower;
        // While BagManager flags an equip change, deltas add up in combatValue and a notice shows
        // only when an equip is put on, after which the sum resets. For example, removing an item
        // worth 100 and then equipping one worth 140 shows a single notice for 40.
        if (BagManager.Instance.isEquipChange)
        {
            combatValue += value;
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
        else
        {
            // Outside a flagged change each delta shows at once. A positive delta uses the first
            // notice, and zero or negative uses the other with the value negated.
            if (value > 0)
            {
                GameNotice.ShowNotice(554, null, null, null, value);
            }
            else
            {
                GameNotice.ShowNotice(555, null, null, null, -value);
            }
        }
    }

    /// <summary>
    /// 给Box Collider 添加输入事件，消息传递到上面的Root时的入口
    /// </summary>
    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<QuickUseItemWindow>();
    }
}
