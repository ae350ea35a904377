/*
 * Drives the collapsible main-task panel on the right side, keeping a pooled list of SimpleTaskUI
 * cells that mirror TaskManager's trigger list and sliding the panel with a TweenPosition. Task,
 * bag, team, activity and time-notice events subscribed in OnRegisterEvent funnel into
 * OnRefreshTask or OnUpdateInfo. These fire FrameActions whose main actions either rebuild and lay
 * out the cells or just refresh them. Open state lives in FuncManager behind the isOpen and
 * isRecoveyOpen properties, whose setters also run the slide; isClick tells them whether a user
 * toggle or OnOpen is applying it. OnUnRegister removes each subscription OnRegisterEvent adds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System.Linq;

//点击右侧主任务代码 MasterTaskUI

public class MasterTaskUI : MonoBehaviour,IMasterUI
{
    public TweenPosition mTweenPosition;
    public UIScrollView mScroll;
    public Transform mTrRoot;
    public Transform mTrChangeBtn;
    public Transform mTrChange;
    public Transform mTrDownPos;
    public float bkMinH, bkMaxH;
    /// <summary>
    /// Extra timer button placed under mTrDownPos, created only in the climb tower or a sealed area
    /// and otherwise null; when set, OnFrameRefreshTask moves mTrDownPos below the task list.
    /// </summary>
    private MasterTimeUI mui;
    /// <summary>
    /// Base local position of mTrDownPos from Awake; the offset below the list is always added to
    /// this base rather than to the current position, so repeated refreshes do not drift.
    /// </summary>
    private Vector3 initDownPos;

    public Transform mTrFromPos;
    public Transform mTrToPos;
    /// <summary>
    /// Chooses which FuncManager flag the panel follows: false uses TaskOpenUI through isOpen, true
    /// uses TaskRecoveyOpenUI through isRecoveyOpen; OnTweenComplete also acts only when it is
    /// false.
    /// </summary>
    public bool isRecovey;

    /// <summary>
    /// mFrameActRefresh carries a bool param, set by OnRefreshTask and read by OnFrameRefreshTask,
    /// meaning the data list must be re-fetched; mFrameActUpdate only refreshes existing cells.
    /// </summary>
    FrameAction mFrameActRefresh = new FrameAction();
    FrameAction mFrameActUpdate = new FrameAction();

    //右侧ui 列表缓存
    List<SimpleTaskUI> mListTaskUI = new List<SimpleTaskUI>();

    //右侧ui 的数据列表
    List<TaskTriggerInfo> mCurTaskTriggerInfo = null;

    /// <summary>
    /// True only after OnClickChange and cleared by OnOpen, so the setters can tell a user toggle,
    /// which animates both ways, from restoring saved state.
    /// </summary>
    bool isClick=false;

    private void Awake()
    {
        //挑战塔
        if (ClimbTowerManager.Instance.curTowerNum > 0)
        {
            // In the tower the timer button is created only for the team leader or a player
            // without a team; OnTeamAttributeChange handles later _teampos changes.
            if (MyTeamInfo.Instance.isTeamHead||!MyTeamInfo.Instance.hasTeam)
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("MasterTimeBtnUI");
                Utils.SetTransParent(go, mTrDownPos);
                mui = go.GetComponent<MasterTimeUI>();
            }
           
        }

        //封印之地
        if(LevelManager.Instance.IsSealedArea())
        {
            // In a sealed area the button is created unconditionally; if the tower condition also
            // held, mui ends up referring to this second instance.
            GameObject go = LoaderManager.Instance.GetUIPrefab("MasterTimeBtnUI");
            Utils.SetTransParent(go, mTrDownPos);
            mui = go.GetComponent<MasterTimeUI>();
        }
        initDownPos = mTrDownPos.localPosition;
        // Bound here so any refresh fired after Awake reaches the handlers.
        mFrameActRefresh.mianAction = OnFrameRefreshTask;
        mFrameActUpdate.mianAction = OnFrameUpdateInfo;
    }


    public void OnOpen()
    {
        isClick = false;
        // Assigning the stored value back runs the setter, which applies rotation and position
        // with isClick false, so only the non-click branches run.
        if (!isRecovey)
        {
            isOpen = FuncManager.Instance.TaskOpenUI;
        }
        else 
        {
            isRecoveyOpen = FuncManager.Instance.TaskRecoveyOpenUI;
        }
        OpenTask();
    }

    public void OnRegisterEvent()
    {
        // 任务相关
        TaskManager.Instance.actionTaskUpdate += OnTaskUpdate;
        TaskManager.Instance.actionTaskAttriUpdate += OnTaskAttriUpdate;
        TaskManager.Instance.actionTaskTypeAttriUpdate += OnTaskTypeAttriUpdate;
        TaskManager.Instance.actionPetGrowStarChange += OnPetGrowStarChange;
        TaskManager.Instance.actionCanCauseAnLei += OnCanCauseAnLeiChange;
        BagManager.Instance.actionBagChange += OnBagChange;
        TaskManager.Instance.actionCanCauseNextLevel += OnCanCauseAnLeiChange;

        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
        MyTeamInfo.Instance.actionPartnerListChange += OnPartnerListChange;
        MyTeamInfo.Instance.actionCombatPartnerChange += OnCombatPartnerChange;
        // Partner state changes arrive through a FrameAction of MyTeamInfo, so the handler
        // receives that FrameAction rather than event data.
        MyTeamInfo.Instance.frameActionPartnerStateChange.mianAction += OnPartnerStateChange;

        ActivityManager.Instance.actionActivityLivenessUpdate += OnLivenessChange;
        ActivityManager.Instance.actionLivenessActivityOpen += OnLivenessActivityOpen;

        // 公会任务数据改变
        TimeNoticeManager.Instance.actionTimeNoticeActivityUpdate += OnRefreshGuildTask;
    }

    public void OnUnRegister()
    {
        TaskManager.Instance.actionTaskUpdate -= OnTaskUpdate;
        TaskManager.Instance.actionTaskAttriUpdate -= OnTaskAttriUpdate;
        TaskManager.Instance.actionTaskTypeAttriUpdate -= OnTaskTypeAttriUpdate;
        TaskManager.Instance.actionPetGrowStarChange -= OnPetGrowStarChange;
        TaskManager.Instance.actionCanCauseAnLei -= OnCanCauseAnLeiChange;
        BagManager.Instance.actionBagChange -= OnBagChange;
        TaskManager.Instance.actionCanCauseNextLevel -= OnCanCauseAnLeiChange;

        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
        MyTeamInfo.Instance.actionPartnerListChange -= OnPartnerListChange;
        MyTeamInfo.Instance.actionCombatPartnerChange -= OnCombatPartnerChange;
        MyTeamInfo.Instance.frameActionPartnerStateChange.mianAction -= OnPartnerStateChange;

        ActivityManager.Instance.actionActivityLivenessUpdate -= OnLivenessChange;
        ActivityManager.Instance.actionLivenessActivityOpen -= OnLivenessActivityOpen;

        TimeNoticeManager.Instance.actionTimeNoticeActivityUpdate -= OnRefreshGuildTask;

        // Besides unsubscribing, every pooled cell, hidden ones included, gets ReverEffect.
        foreach (var item in mListTaskUI)
        {
            item.ReverEffect();
        }
    }

    /// <summary>
    /// Reads and writes FuncManager.TaskOpenUI and, on every set, reactivates the tween object and
    /// drives the slide. With isClick, true plays from mTrFromPos to mTrToPos and false plays it
    /// back; without a click a stored false is forced back to true, so OnOpen always shows the
    /// panel in normal mode.
    /// </summary>
    bool isOpen
    {
        get { return FuncManager.Instance.TaskOpenUI; }
        set
        {
            FuncManager.Instance.TaskOpenUI = value;
            mTweenPosition.gameObject.SetActive(true);
            if (FuncManager.Instance.TaskOpenUI)
            {
                mTrChange.rotation = Quaternion.Euler(isOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                if (isClick)
                {
                    mTweenPosition.enabled = true;
                    mTweenPosition.from = mTrFromPos.localPosition;
                    mTweenPosition.to = mTrToPos.localPosition;
                    mTweenPosition.PlayForward();
                }
                else
                {
                    // Outside a click, a set recovery flag snaps the panel straight to the open
                    // position with the tween disabled instead of animating.
                    if (isRecoveyOpen)
                    {
                        mTweenPosition.enabled = false;
                        mTweenPosition.transform.localPosition = mTrToPos.localPosition;
                    }
                    else
                    {
                        mTweenPosition.enabled = true;
                        mTweenPosition.from = mTrFromPos.localPosition;
                        mTweenPosition.to = mTrToPos.localPosition;
                        mTweenPosition.PlayForward();
                    }
                  
                }
            }
            else
            {
                if (isClick)
                {
                    mTrChange.rotation = Quaternion.Euler(isOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                    mTweenPosition.enabled = true;
                    mTweenPosition.from = mTrFromPos.localPosition;
                    mTweenPosition.to = mTrToPos.localPosition;
                    mTweenPosition.PlayReverse();
                }
                else
                {
                    // isOpen is false here, so the negation picks the 0-degree rotation matching
                    // the open state the next line forces by writing FuncManager directly, which
                    // avoids re-entering this setter.
                    mTrChange.rotation = Quaternion.Euler(!isOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                    FuncManager.Instance.TaskOpenUI = true;
                    if (isRecoveyOpen)
                    {
                        mTweenPosition.enabled = false;
                        mTweenPosition.transform.localPosition = mTrToPos.localPosition;
                    }
                    else
                    {
                        mTweenPosition.enabled = true;
                        mTweenPosition.from = mTrFromPos.localPosition;
                        mTweenPosition.to = mTrToPos.localPosition;
                        mTweenPosition.PlayForward();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same pattern over FuncManager.TaskRecoveyOpenUI, but a non-click set never leaves it open: a
    /// stored true is forced to false and the panel slides back or snaps to mTrFromPos depending on
    /// TaskOpenUI. In recovery mode the panel therefore opens only through OnClickChange.
    /// </summary>
    bool isRecoveyOpen
    {
        get { return FuncManager.Instance.TaskRecoveyOpenUI; }
        set
        {
            FuncManager.Instance.TaskRecoveyOpenUI = value;
            mTweenPosition.gameObject.SetActive(true);
            if (FuncManager.Instance.TaskRecoveyOpenUI)
            {
                if (isClick)
                {
                    mTrChange.rotation = Quaternion.Euler(isRecoveyOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                    mTweenPosition.enabled = true;
                    mTweenPosition.from = mTrFromPos.localPosition;
                    mTweenPosition.to = mTrToPos.localPosition;
                    mTweenPosition.PlayForward();
                }
                else
                {
                    // isRecoveyOpen is still true here, so the negation yields 180 degrees, the
                    // closed rotation matching the reset on the next line.
                    mTrChange.rotation = Quaternion.Euler(!isRecoveyOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                    FuncManager.Instance.TaskRecoveyOpenUI = false;
                    if (isOpen)
                    {
                        mTweenPosition.enabled = true;
                        mTweenPosition.from = mTrFromPos.localPosition;
                        mTweenPosition.to = mTrToPos.localPosition;
                        mTweenPosition.PlayReverse();
                    }
                    else
                    {
                        mTweenPosition.enabled = false;
                        mTweenPosition.transform.localPosition = mTrFromPos.localPosition;
                    }
                }
            }
            else
            {
                mTrChange.rotation = Quaternion.Euler(isRecoveyOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
                if (isClick)
                {
                    mTweenPosition.enabled = true;
                    mTweenPosition.from = mTrFromPos.localPosition;
                    mTweenPosition.to = mTrToPos.localPosition;
                    mTweenPosition.PlayReverse();
                }
                else
                {
                    // With TaskOpenUI set the panel may sit at the open position, so it is played
                    // back; otherwise it snaps to the closed position with the tween disabled.
                    if (isOpen)
                    {
                        mTweenPosition.enabled = true;
                        mTweenPosition.from = mTrFromPos.localPosition;
                        mTweenPosition.to = mTrToPos.localPosition;
                        mTweenPosition.PlayReverse();
                    }
                    else
                    {
                        mTweenPosition.enabled = false;
                        mTweenPosition.transform.localPosition = mTrFromPos.localPosition;
                    }
                }
            }
        }
    }

    void OpenTask()
    {
        // 初始化
        OnRefreshTask();
    }

    void OnRefreshGuildTask(TimeNoticeInfo info)
    {
        OnRefreshTask();
    }

    void OnCombatPartnerChange()
    {
        OnRefreshTask();
    }

    void OnPartnerStateChange(FrameAction _fa)
    {
        OnRefreshTask();
    }

    /// <summary>
    /// Requests a refresh: _resetTask true asks for the data list to be re-fetched from
    /// TaskManager, false only re-lays out the cached list. The param is overwritten only while
    /// null or false, so a pending true is not replaced by a later false before OnFrameRefreshTask
    /// clears it.
    /// </summary>
    void OnRefreshTask(bool _resetTask = true)
    {
        if (mFrameActRefresh.param == null || (bool)(mFrameActRefresh.param) == false)
            mFrameActRefresh.param = _resetTask;
        mFrameActRefresh.FireAction();
    }

    void OnUpdateInfo()
    {
        mFrameActUpdate.FireAction();
    }

    void OnFrameRefreshTask(FrameAction _fa)
    {
        // Unity's overloaded comparison is true once this component is destroyed, guarding against
        // callbacks that arrive afterwards.
        if (this == null)
            return;

        // Re-fetches when nothing is cached yet or a re-fetch was requested, then clears the flag
        // so a later false request leaves it cleared.
        if (mCurTaskTriggerInfo == null || (bool)_fa.param)
        {
            mCurTaskTriggerInfo = TaskManager.Instance.GetTriggerTaskList().FindAll(a => 
            {
                // Guild refresh tasks are dropped; entries without a taskInfo are kept.
                if (a.taskInfo != null && a.taskInfo.subType != (int)TaskSubType.guildRefreshTask)
                    return true;
                else if (a.taskInfo == null)
                    return true;
                else
                    return false;
            });
            _fa.param = false;
        }

        float h = 0;
        // Cells are reused by index and created on demand, so the pool only grows; click callbacks
        // are wired once, at creation.
        for (int i = 0; i < mCurTaskTriggerInfo.Count; ++i)
        {
            SimpleTaskUI cell = null;
            if (i < mListTaskUI.Count)
            {
                cell = mListTaskUI[i];
            }
            else
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("SimpleTaskUI");
                Utils.SetTransParent(go, mTrRoot);
                cell = go.GetComponent<SimpleTaskUI>();
                cell.actionClickTaskInfo = OnClickTaskInfo;
                cell.actionClickTaskTypeInfo = OnClickTaskTypeInfo;
                cell.actionClickSealedAreaAuto = StartAutoSealedArea;
                mListTaskUI.Add(cell);
            }
            cell.gameObject.SetActive(true);
            // Cells stack downward: each sits at -h and then adds its height plus a 1-unit gap.
            // With heights 60 and 80, the first is at 0, the second at -61, and h ends at 142.
            Utils.SetLocalPositionY(cell.transform, -h);
            cell.SetTaskInfo(mCurTaskTriggerInfo[i]);
            h += cell.height + 1;
            if (mui != null) 
            {
                if (i == (mCurTaskTriggerInfo.Count - 1)) 
                {
                    // After the last cell the timer button moves below the list, capped at the
                    // scroll panel height. With panel height 300 and h 142 the offset is -152;
                    // with h 420 it is -300. With an empty list this never runs and the button
                    // keeps its last position.
                    mTrDownPos.localPosition = initDownPos + new Vector3(0, h > mScroll.panel.height ? -mScroll.panel.height : -h-10, 0);
                }
            }
        }
        // Cells left over from a longer earlier list are hidden, not destroyed.
        for (int i = mCurTaskTriggerInfo.Count; i < mListTaskUI.Count; ++i)
        {
            mListTaskUI[i].gameObject.SetActive(false);
        }
        float height = Mathf.Min(bkMinH + h, bkMaxH);
        
        if ((bool)(_fa.param))
        {
            mScroll.ResetPosition();
        }
    }

    void OnFrameUpdateInfo(FrameAction _fa)
    {
        if (this == null)
            return;

        // Refreshes every pooled cell, hidden ones included, without touching layout or the data
        // list.
        foreach (var item in mListTaskUI)
        {
            item.RefreshInfo();
        }
    }

    #region TaskUpdate

    void OnTaskUpdate(TaskInfo _info)
    {
        OnRefreshTask();
    }

    void OnTaskTypeAttriUpdate(TaskTypeInfo _task, TaskTypeAttr _attri)
    {
        OnRefreshTask();
    }

    void OnPetGrowStarChange()
    {
        OnUpdateInfo();
    }

    /// <summary>
    /// Bound to both the AnLei and next-level events; it refreshes only each cell's auto button,
    /// not the list.
    /// </summary>
    void OnCanCauseAnLeiChange(bool _open)
    {
        if (this == null)
            return;

        foreach (SimpleTaskUI item in mListTaskUI)
        {
            item.RefreshAotoBtn();
        }
    }

    void OnTaskAttriUpdate(TaskInfo _info, TaskAttr _attr)
    {
        // Only a task state change alters the list; other attributes are ignored.
        switch (_attr)
        {
            case TaskAttr.state:
                OnRefreshTask();
                break;
        }
    }


    void OnBagChange(ItemType _type, BagObjectInfo _info)
    {
        // Only bag changes involving task items matter, and they pass false so the cached task
        // list is reused instead of re-fetched.
        if(TaskManager.Instance.IsTaskItem(_info))
        {
            OnRefreshTask(false);
        }
    }

    void OnPartnerListChange(TeamInfo _t, bool isAdd)
    {
        OnRefreshTask();
    }

    void OnLivenessChange(TeamAttribute _attri, UserAttrAck msg)
    {
        if (_attri == TeamAttribute.liveness_info)
        {
            OnRefreshTask();
            UpdateTaskCountMax(msg);
        }
    }

    void OnLivenessActivityOpen()
    {
        OnRefreshTask();
    }

    void UpdateTaskCountMax(UserAttrAck msg)
    {
        if (!string.IsNullOrEmpty(msg.value))
        {
            // msg.value is read as comma-separated entries, of which only the first is used, split
            // on ':' into a config id and a number. For example "7:3" loads ActivityData 7 and
            // calls UpdateTask when its count equals 3. int.Parse throws on a malformed entry.
            string[] parames = msg.value.Split(',');
            string[] info = parames[0].Split(':');
            ActivityData ad = LoaderManager.Instance.GetConfigData<ActivityData>(int.Parse(info[0]));
            if (ad.count == int.Parse(info[1]))
            {
                // 刷新任务数量
                TaskManager.Instance.UpdateTask();
            }
        }
    }

    void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            case TeamAttribute.level:
                OnRefreshTask();
                break;

            //挑战塔
            case TeamAttribute._teampos:
                // In the tower, creates the timer button if Awake skipped it, then shows it only
                // to a leader or a player without a team and re-lays out the list.
                if (ClimbTowerManager.Instance.curTowerNum > 0)
                {
                    if (mui == null)
                    {
                        GameObject go = LoaderManager.Instance.GetUIPrefab("MasterTimeBtnUI");
                        Utils.SetTransParent(go, mTrDownPos);
                        mui = go.GetComponent<MasterTimeUI>();
                    }
                    if (MyTeamInfo.Instance.isTeamHead||!MyTeamInfo.Instance.hasTeam)
                    {
                        Utils.SetActive(mui.transform, true);
                        OnRefreshTask(false);
                    }
                    else
                        Utils.SetActive(mui.transform, false);
                }
                break;
            case TeamAttribute.tower_level:
            case TeamAttribute.tower_level_hard:
            case TeamAttribute.tower_chest_cnt:
            case TeamAttribute.tower_chest_cnt_hard:
            case TeamAttribute.tower_boss_cnt:
            case TeamAttribute.tower_boss_cnt_hard:
                OnRefreshTask();
                break;
            case TeamAttribute.sealed_area_level:
            case TeamAttribute.sealed_area_boss_flag:
            case TeamAttribute.sealed_area_box_flag:
                // Sealed-area progress changes call StartAutoSealedArea with true, whereas the
                // cell's button passes false.
                GameUtils.StartAutoSealedArea(true);
                OnRefreshTask();
                break;
        }
    }

    void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            case TeamAttribute.guild_id:
                OnRefreshTask();
                break;
        }
    }

  
   
    /// <summary>
    /// 主任务收缩
    /// </summary>
    public void OnClickChange()
    {
        // Set before toggling so the setter animates in both directions; it stays true until the
        // next OnOpen.
        isClick = true;
        if (!isRecovey)
            isOpen = !isOpen;
        else
            isRecoveyOpen = !isRecoveyOpen;
    }

    /// <summary>
    /// 任务
    /// </summary>
    public void OnClickOpenTask()
    {
        // Returns without opening the task window when IsServerPk reports true for the task system
        // on a normal map.
        if (GameUtils.IsServerPk(ServiceMapType.normal, true,(int)SystemTableType.task))
        {
            return;
        }
        UIManager.Instance.OpenWindow<TaskWindow>(false);
    }

    void OnClickTaskInfo(TaskInfo _taskinfo)
    {
        GameUtils.OnTriggerTask(_taskinfo, "");
    }

    // 封印之地自动战斗
    void StartAutoSealedArea()
    {
        GameUtils.StartAutoSealedArea(false);
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    /// <param name="_taskType"></param>
    void OnClickTaskTypeInfo(TaskTypeInfo _taskType)
    {
        if (_taskType.type == (int)TaskType.checkGuild || _taskType.type == (int)TaskType.editGuildMsg) 
        {
            // A guild id of 0 is treated as no guild: the guild list opens with a notice instead
            // of pathfinding to the task's NPC.
            if (MyTeamInfo.Instance.guildId == 0)
            {
                UIManager.Instance.OpenWindowByParam<GuildWindow>(GuildPage.guildlist);
                GameNotice.ShowNotice((int)Language_ID.GUILD_TASK);
            }
            else
            {
                LevelManager.Instance.GoFinder(_taskType.npcID);
            }
        }
        else if (_taskType.livenessActivityType == LivenessActivityType.mob_treasure_fall || _taskType.livenessActivityType == LivenessActivityType.mob_invade)
        {
            // 讨伐来袭/宝箱怪都在世界地图
            UIManager.Instance.OpenWindow<WorldMapWindow>(false);
            // The notice text depends on which of the two activity types matched.
            GameNotice.ShowNotice(_taskType.livenessActivityType == LivenessActivityType.mob_treasure_fall ? (int)Language_ID.TREASURE_FALL_TIP : (int)Language_ID.DEFINE_MOB_INVAD_TIP);
        }
        else
        {
            LevelManager.Instance.GoFinder(_taskType.npcID);
        }
    }


    /// <summary>
    /// In normal mode, hides the tween object once the panel has finished closing, then lets
    /// GuideManager update; in recovery mode it does nothing, so the object stays active.
    /// </summary>
    public void OnTweenComplete()
    {
        if (!isRecovey)
        {
            if (!isOpen)
                mTweenPosition.gameObject.SetActive(false);
            GuideManager.Instance.UpdateGuide();
        }
    }
    #endregion
}
