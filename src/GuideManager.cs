/*
 * Runs the step-by-step tutorial. Init groups every GuideData row into a GuideBigStep by big id.
 * InitStartGuild restores each group's position from the saved id list and calls
 * prepareNewGuideStep, which builds a GuideBase for each group whose current step meets its task
 * and level requirements. UpdateGuide shows one prepared guide at a time as showingGuide. Once
 * that guide can finish, UpdateGuide advances its group and prepares the next step. Clicks,
 * achieved tasks, level-ups and window closes feed back into this cycle, and closing or destroying
 * an unfinished guide rewinds its group to a configured step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideManager:IGameData
{
    public static GuideManager Instance;
    public Action<long,long> actionGuideFunUpdate;
    /// <summary>
    /// 可以传入完整id的字典 value是badStep对象
    /// </summary>
    private Dictionary<int, GuideBigStep> allGuideStepDict;//所有step对象

    /// <summary>
    /// Keyed by the full step id the guide was prepared for; finishGuideStep and the close paths
    /// remove entries by that key.
    /// </summary>
    private Dictionary<int, GuideBase> mNowGuideBaseDict;//当前step对象，可被清除

    /// <summary>
    /// While this is set, UpdateGuide only checks whether it can finish and shows nothing else.
    /// </summary>
    private GuideBase showingGuide;//当前正在显示的guide

    /// <summary>
    /// Holds the saved full id per big id; the group resumes at the step after it.
    /// </summary>
    private Dictionary<int, int> guideStepProgress;
    
    public Action actionGuideIsPlayerMoving;

    public Action actionOpenMasterFunUI;

    public Action<MyWindow> actionClickWindowClose;

    public Action actionAddNewGuide;
    

    private bool mBoolIsRec = false;
    public bool isRecovery
    {
        get { return mBoolIsRec; }
        set { mBoolIsRec = value; }
    }

    public void Init()
    {
        Instance = this;

        // Keys are big ids, and every lookup below converts a full id first, so 1203 is found
        // under 12.
        allGuideStepDict = new Dictionary<int, GuideBigStep>();
        mNowGuideBaseDict = new Dictionary<int, GuideBase>();

        guideStepProgress = new Dictionary<int, int>();

        // Rows are appended in config order, so each group's rows must appear in ascending
        // small-id order for getGuideData's index to line up.
        List<GuideData> lg = LoaderManager.Instance.GetAllConfigData<GuideData>();
        for (int i = 0; i < lg.Count; i++ )
        {
            GuideData gd = lg[i];
            int _bigId = GuideBigStep.convertToBigId(gd.id);

            GuideBigStep badStep;
            if (allGuideStepDict.ContainsKey(_bigId))
            {
                badStep = allGuideStepDict[_bigId];
            }
            else
            {
                badStep = new GuideBigStep();
                allGuideStepDict.Add(_bigId, badStep);
            }

            badStep.id = _bigId;
            badStep.guideList.Add(gd);
        }
    }

    public bool isTaskFit(int taskId)
    {
        // Zero or negative means no task requirement; otherwise the step is fit only while
        // TaskManager finds a task for that id.
        if (taskId <= 0)
        {
            return true;
        }

        return TaskManager.Instance.FindTaskByType(taskId) != null;
    }

    private bool isLevelFit(int level)
    {
        // 0 means no level requirement; otherwise the team level must reach it.
        if (level != 0 && MyTeamInfo.Instance.level < level)
        {
            return false;
        }    
        return true;
    }

    private int getGuideProgress(int bigId)
    {
        int currentId;
        guideStepProgress.TryGetValue(bigId, out currentId);

        // A missing key leaves currentId at 0. A saved 1203 resumes at 1204, and with nothing
        // saved for big 12 the group starts at 1201.
        return currentId > 0 ? currentId + 1 : bigId * GuideBigStep.DotNum + 1;
    }

    private int getGuideStep(int bigId, int stepId)
    {
        // stepId is an absolute small id clamped to at least 1: big 12 with 0 or 1 gives 1201, and
        // with 3 gives 1203.
        return bigId * GuideBigStep.DotNum + Mathf.Max(1, stepId);
    }

    public void Clear()
    {
    }

    public GuideBase nowGuide
    {
        get { return showingGuide; }
    }
    /// <summary>
    /// 初始化一些东西只第一次登陆游戏调用
    /// </summary>
    public void InitStartGuild()
    {
        if (!string.IsNullOrEmpty(MyTeamInfo.Instance.guide))
        {
            // The saved string is comma-separated full ids; int.Parse throws on any non-numeric
            // piece, including the empty piece left by a trailing comma.
            string[] idArr = MyTeamInfo.Instance.guide.Split(new char[]{','});
            for (int i = 0; i < idArr.Length; i++ )
            {
                int fullId = int.Parse(idArr[i]);
                int bigId = GuideBigStep.convertToBigId(fullId);
                // Add throws if two saved ids share a big id, or if this runs twice, because
                // nothing here empties the dictionary.
                guideStepProgress.Add(bigId, fullId);
            }
        }

        foreach (GuideBigStep guideBadStep in allGuideStepDict.Values)
        {
            guideBadStep.currentStepId = getGuideProgress(guideBadStep.id);
        }
        // false means nothing is announced through actionAddNewGuide at login.
        prepareNewGuideStep(false);
    }

    private void prepareNewGuideStep(bool triggerAddNewGuide)
    {
        bool isPrepareNew = false;
        foreach (GuideBigStep currentGuide in allGuideStepDict.Values)
        {
            // Skips finished groups and groups already holding a guide for their current step, so
            // repeated calls do not create duplicates.
            if (!mNowGuideBaseDict.ContainsKey(currentGuide.currentStepId) && !currentGuide.isComplete())
            {
                GuideData gd = currentGuide.getGuideData(currentGuide.currentStepId);
                if (gd == null)//这个null判断不能去掉，指示当前小step结束。
                {
                    continue;
                }

                // A step whose task or level is not yet met waits for a later call, such as from
                // onTaskEvent or onLevelUp.
                if (isTaskFit(gd.needTaskID) && isLevelFit(gd.openLevel))
                {
                    GuideBase _newGuide = NewGuide(gd);
                    if (_newGuide != null)
                    {
                        // An unknown type yields null and is not stored, so that step is retried
                        // on every call and its group does not advance; isPrepareNew is still set.
                        mNowGuideBaseDict.Add(currentGuide.currentStepId, _newGuide);
                    }

                    Debuger.Log("add new guidestep:" + currentGuide.currentStepId);
                    isPrepareNew = true;
                }
            }
        }

        // Fires at most once per call, however many guides were prepared.
        if (triggerAddNewGuide && isPrepareNew && Instance.actionAddNewGuide != null)
        {
            Instance.actionAddNewGuide.Invoke();
        }
    }

    private void finishGuideStep(GuideBase guide)
    {
        guide.Finish();

        int bigId = GuideBigStep.convertToBigId(guide.condigID);
        // Moves to the next small id, so 1203 becomes 1204; after the last row the group is
        // complete.
        allGuideStepDict[bigId].currentStepId++;//可以直接++，策划保证不会跳。

        // Removal uses the guide's config id, so that id must equal the step id the guide was
        // stored under.
        mNowGuideBaseDict.Remove(guide.condigID);
    }

    private GuideBase NewGuide(GuideData gd)
    {
        if (gd != null)
        {
            // Unlisted types reach default and return null, so callers must handle a null guide.
            switch ((GuideType)gd.type)
            {
                case GuideType.normalClick://正常点击
                    return new GuideNormalClick(gd);
                case GuideType.shopItemClick://商店特殊点击：战仙武装加号
                    return new GuideShopItemClick(gd);
                case GuideType.BagItemClick://背包特殊点击:指定道具穿着
                    return new GuideBagItemClick(gd);
                case GuideType.combatSelect:
                    return new GuideCombatSelect(gd);
                case GuideType.aotoSelectClick://自动选择点击，如选装备选择自动搜索
                    return new GuideAotoSelectItemClick(gd);
                case GuideType.closeClick://关闭窗口点击
                    return new GuideCloseClick(gd);
                default:
                    return null;
            }
        }
        return null;
    }

    /// <summary>
    /// 逐步尝试开启新的step，直到没有东西显示。
    /// </summary>
    public void UpdateGuide()
    {
        if (showingGuide != null)
        {
            if (showingGuide.CanFinsh())
            {
                // Finishing, preparing with an announcement and then recursing lets the next step
                // show in the same call; the recursive call takes the else branch because
                // showingGuide is now null.
                finishGuideStep(showingGuide);
                showingGuide = null;
                prepareNewGuideStep(true);
                UpdateGuide();
            }
        }
        else
        {
            // When several guides are ready, the dictionary's enumeration order decides which one
            // wins.
            foreach (GuideBase guideBase in mNowGuideBaseDict.Values)
            {
                if (IsSkipGuide(guideBase))
                {
                    // The break is needed because OnSkipFinshGuide removes and adds entries, which
                    // would invalidate this enumerator, and it already reruns UpdateGuide itself.
                    OnSkipFinshGuide(guideBase);
                    break;
                }

                // The first guide that can show, unless a skippable one came before it, is shown,
                // and the loop stops so the others wait.
                if (guideBase.CanShow())
                {
                    guideBase.Show();
                    showingGuide = guideBase;

                    if (actionGuideIsPlayerMoving != null)
                    {
                        actionGuideIsPlayerMoving();
                    }
                    LevelManager.Instance.CancelFinder();
                    break;
                }
            }
        }
    }

    private bool updating = false;
    //update guide在5帧后再启动，为了避免事件onTaskEvent触发多次
    public void UpdateGuideLater()
    {
        if (updating)
        {
            return;
        }
        updating = true;
        // Calls made during the five-frame wait are dropped. The flag is cleared before
        // UpdateGuide runs so that a call made from inside it can schedule again.
        FrameCount.CreateFrameCount().Start(5, () =>
        {
            updating = false;
            UpdateGuide();
        });
    }

    private bool updatingAc = false;
    //update guide在5帧后再启动，为了避免事件onTaskEvent触发多次
    public void UpdateGuideLaterAction(Action _ac)
    {
        if (updatingAc)
        {
            return;
        }
        // Nothing here resets updatingAc; the passed action must set it false itself, as
        // OnCloseNowGuide's callback does, or every later call is ignored.
        updatingAc = true;
        FrameCount.CreateFrameCount().Start(5, _ac);
    }

    /// <summary>
    /// GM立即完成
    /// </summary>
    public void OnGMFinshGuide()
    {
        if (null == showingGuide)
        {
            return;
        }
        // Follows the same path as a finished guide in UpdateGuide but does not wait for CanFinsh.
        finishGuideStep(showingGuide);
        showingGuide = null;
        prepareNewGuideStep(true);
        UpdateGuide();
    }

    public void OnSkipFinshGuide(GuideBase _guide)
    {
        finishGuideStep(_guide);
        showingGuide = null;
        // false means skipped steps do not raise actionAddNewGuide.
        prepareNewGuideStep(false);
        UpdateGuide();
    }

    public bool IsSkipGuide(GuideBase _click)
    {
        // Only guides marked skippable whose window exists and is open qualify. Each window type
        // then compares its current selection with skipNum in the way skipType chooses.
        if (_click.isSkip)
        {
            MyWindow mWindow = _click.GetGuideWindow();
            if (null == mWindow)
            {
                return false;
            }

            if (!mWindow.hasOpen)
            {
                return false;
            }

            if (mWindow is PartnerWindow)
            {
                PartnerWindow mPartnerWindow = mWindow as PartnerWindow;
                // skipType 1 matches the selected item's config id. skipType 2 matches the current
                // page as a 1-based number, so enum value 0 matches skipNum 1.
                if (_click.skipType == 1)
                {
                    PartnerInfo mPartner = mPartnerWindow.mPartnerInfo;
                    if (mPartner.configID == _click.skipNum)
                        return true;
                }
                else if (_click.skipType == 2)
                {
                    PartnerWindow.PartnerPage page = mPartnerWindow.getCurPartnerPage;
                    if ((int)page + 1 == _click.skipNum)
                        return true;
                }
            }
            else if (mWindow is MasterWindow)
            {
                MasterWindow mMasterWindow = mWindow as MasterWindow;
                if (_click.skipType == 1)
                {
                    MasterWindow.MasterWndPage page = mMasterWindow.getCurMasterWndPage;
                    if (page == MasterWindow.MasterWndPage.Mounts)
                    {
                        Transform pageObject = mMasterWindow.transform.FindChild("page/MwMountsPage(Clone)");
                        MwMountsPage mountPage = pageObject.GetComponent<MwMountsPage>();
                        if (mountPage != null)
                        {
                            MountInfo mInfo = mountPage.getCurMountsInfo;
                            if (mInfo != null&&mInfo.configID == _click.skipNum)
                                return true;
                        }
                    }
                }
                else if (_click.skipType == 2)
                {
                    MasterWindow.MasterWndPage page = mMasterWindow.getCurMasterWndPage;
                    if ((int)page + 1 == _click.skipNum)
                        return true;
                }
            }
            else if (mWindow is ActivityWindow)
            {
                ActivityWindow mActivityWindow = mWindow as ActivityWindow;
                if (_click.skipType == 1)
                {
                }
                else if (_click.skipType == 2)
                {
                    ActivityPage page = mActivityWindow.mGetCurPage;
                    if ((int)page + 1 == _click.skipNum)
                        return true;
                }
            }
            else if (mWindow is HangUpChapterWindow)
            {
                HangUpChapterWindow mHangUpChapterWindow = mWindow as HangUpChapterWindow;
                if (_click.skipType == 1)
                {
                    CopyInfo page = mHangUpChapterWindow.getCurCopyInfo;
                    if (null != page && page.configId == _click.skipNum)
                        return true;
                }
                else if (_click.skipType == 2)
                {
                    // Here skipType 2 compares the copy type value directly, with no +1.
                    CopyType page = mHangUpChapterWindow.getCurCopyType;
                    if ((int)page == _click.skipNum)
                        return true;
                }
            }
            else if (mWindow is CombatOperaWindow)
            {
                CombatOperaWindow mCombatOperaWindow = mWindow as CombatOperaWindow;
                if (_click.skipType == 1)
                {
                }
                else if (_click.skipType == 2)
                {
                    CombatOperaWindow.CombatOperaType page = mCombatOperaWindow.getCurCombatOperaType;
                    if ((int)page + 1 == _click.skipNum)
                        return true;
                }
            }
            else if (mWindow is GameTargetWindow)
            {
                GameTargetWindow _GameTargetWindow = mWindow as GameTargetWindow;
                if (_click.skipType == 1)
                {
                }
                else if (_click.skipType == 2)
                {
                    GameTargetInfo _targetInfo = _GameTargetWindow.getCurGameTargetInfo;
                    // For this window, skipType 2 compares the current target's config id rather
                    // than a page.
                    if (_targetInfo != null)
                        return _targetInfo.configID == _click.skipNum;
                }
            }
            else if (mWindow is TownWindow)
            {
                // skipType 3 skips when the window named by skipWnd is found and open.
                if (_click.skipType == 3)
                {
                    TownWindow _TownWindow = mWindow as TownWindow;
                    if (string.IsNullOrEmpty(_click.skipWnd))
                        return false;

                    MyWindow _TempWindow = UIManager.Instance.FindWindow(_click.skipWnd);
                    if (_TempWindow != null) 
                        return _TempWindow.hasOpen;
                    else return false;
                }
            }
        }
        return false;
    }

    public void onTaskEvent(TaskInfo taskInfo, TaskUpdateCauseEvent e)
    {
        // Only achieved tasks can unlock steps here; other task updates are ignored.
        if (e == TaskUpdateCauseEvent.achieve)
        {
            prepareNewGuideStep(true);
            UpdateGuide();
        }
    }

    public void onLevelUp()
    {
        prepareNewGuideStep(true);
        UpdateGuide();
    }

    /// <summary>
    /// 点击事件判断是不是正在显示的这个step
    /// </summary>
    public void UpdateClick(GameObject _go)
    {
        if (showingGuide != null)
        {
            // A click on the guide's target schedules the update five frames later. An unrelated
            // click closes guides that have needBreak set while their window exists.
            if (showingGuide.OnClickGameObject(_go))
            {
                UpdateGuideLater();
            }
            else
            {
                if (showingGuide.needBreak > 0 && showingGuide.GetGuideWindow() != null)
                {
                    OnCloseNowGuide();
                }
            }
        }
    }

    public void OnCloseNowGuide()
    {
        if (showingGuide == null)
        {
            return;
        }

        Debuger.Log("close guide:" + showingGuide.condigID, Color.green);
        int bigId = GuideBigStep.convertToBigId(showingGuide.condigID);

        //引导能做下一步，说明已经结束
        if (showingGuide.CanFinsh())
        {
            // If the guide can already finish, closing it counts as completing it; otherwise it is
            // dropped and its group is rewound through tryBackToFirstStep.
            finishGuideStep(showingGuide);
            showingGuide = null;
        }
        else//否则回退2步或者3步
        {
            mNowGuideBaseDict.Remove(showingGuide.condigID);
            showingGuide.Close();
            tryBackToFirstStep(showingGuide);
            showingGuide = null;
        }
        // Runs before curStep is read, so the advanced or rewound step is prepared again.
        prepareNewGuideStep(false);

        // curStep is the group's position after finishing or rewinding.
        int curStep = allGuideStepDict[bigId].currentStepId;
        //计算下一步，然后进行避免引导直接跳过的显示操作
        if (allGuideStepDict.ContainsKey(bigId))
        {
            GuideBigStep badStep = allGuideStepDict[bigId];
            GuideData gd = badStep.getGuideData(curStep);
            if (gd != null)
            {
                // This guide is built only to read isSkip for the next step and is never stored.
                GuideBase _newGuide = NewGuide(gd);
                if (_newGuide.isSkip)
                {
                    // A skippable next step is handled five frames later: its own back-step fields
                    // rewind the group, then preparing and updating run. updatingAc is reset first
                    // so later deferred calls are accepted, and the return skips the immediate
                    // update.
                    UpdateGuideLaterAction(() =>
                    {
                        updatingAc = false;
                        tryBackToFirstStep(_newGuide);
                        prepareNewGuideStep(false);
                        UpdateGuide();
                    });
                    return;
                }
            }
        }
        Debuger.Log("curStep : " + curStep, Color.red);
        UpdateGuide();
    }

    public void OnDestroyNowGuide()
    {
        if (showingGuide == null)
        {
            return;
        }
        // Applies the same rewind as an unfinished close, but nothing is prepared or shown; the
        // step returns on the next prepareNewGuideStep call.
        mNowGuideBaseDict.Remove(showingGuide.condigID);
        showingGuide.Close();
        tryBackToFirstStep(showingGuide);
        showingGuide = null;
    }

    /// <summary>
    /// 尝试回到上个步骤。关闭窗口以后从temp回到上一步
    /// </summary>
    private void tryBackToFirstStep(GuideBase guide)
    {
        if (guide != null)
        {
            // A guide whose two back-step fields are both 0 leaves its group untouched.
            if (guide.backStepNoWindow > 0 || guide.backStepHasWindow > 0)
            {
                MyWindow w = guide.GetGuideWindow();
                int backStep = 1;
                // backStepHasWindow applies while the guide's window is open, and backStepNoWindow
                // applies otherwise.
                if (w != null && w.hasOpen)
                {
                    backStep = guide.backStepHasWindow;
                }
                else
                {
                    backStep = guide.backStepNoWindow;
                }

                int bigId = GuideBigStep.convertToBigId(guide.condigID);
                int smallId = GuideBigStep.convertToSmallId(guide.condigID);

                // backStep is an absolute small id, not a count: guide 1205 with its window closed
                // and backStepNoWindow 2 goes to 1202, and a chosen value of 0 clamps to step 1.
                allGuideStepDict[bigId].currentStepId = getGuideStep(bigId, backStep);
            }
        }
    }
}
