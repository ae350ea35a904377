/*
 * Shows one task entry in a task list: its name, description, an optional countdown row, a combat
 * marker and an optional auto button. It sizes its background sprite and click collider to fit
 * whichever rows are visible. Awake measures a base height and starts a one-second timer, so
 * SetTaskInfo must come after Awake; SetTaskInfo stores the task, fills the labels, stacks the
 * rows and adds each visible row's height. The timer rewrites the countdown while that row is
 * active. Clicks on the entry or the auto button toggle TaskManager flags and forward to the
 * owner's callbacks, and a highlight effect appears only on the entry matching the first eligible
 * trigger task.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleTaskUI : MonoBehaviour
{
    /// <summary>
    /// Callbacks set by the owner; OnClickTask and OnClickSealedTask invoke them only when they are
    /// not null.
    /// </summary>
    public System.Action<TaskInfo> actionClickTaskInfo = null;
    public System.Action<TaskTypeInfo> actionClickTaskTypeInfo = null;
    public System.Action actionClickSealedAreaAuto = null;

    public UISprite mSprBk;
    public BoxCollider mBoxCollider;
    public UILabel mLabName;
    public UILabel mLabDes;
    public UILabel mLabCD;
    public Transform mTrCombat;
    public Transform mTrAotoBtn;
    public UISprite mSprBtn;

    /// <summary>
    /// Background height with every variable row taken out, measured once in Awake; SetTaskInfo
    /// adds the measured rows back onto it.
    /// </summary>
    private float mInitHeight = 0;
    private ParticleCtrl mParticleEffect;
    public GameObject mGoEffect;
    private UIEffect mUIEffect;
    private StraightAround mAroundEffect;

    private Timer mTimer = null;
    private TaskTriggerInfo mTaskInfo;
    /// <summary>
    /// Full entry height computed by SetTaskInfo and exposed through the height property.
    /// </summary>
    private float mHeight = 0;

    void Awake()
    {
        // OnUpdate runs on this timer about once a second until OnDestroy disposes it.
        mTimer = Timer.CreateTimer();
        mTimer.Start(1.0f, TimeMode.Pre, OnUpdate);
        // Subtracts two description lines, the description spacing, and the countdown, name and
        // button heights plus the button's offset from the prefab background. For example 200 -
        // 20*2 - 4 - 20 - 24 - 40 - 10 leaves 62 of fixed padding.
        mInitHeight = mSprBk.height - mLabDes.fontSize * 2 - mLabDes.spacingY - mLabCD.height - mLabName.height - mSprBtn.height - Mathf.Abs(mSprBtn.transform.GetLocalPositionY());
    }

    void OnDestroy()
    {
        if (mTimer != null)
        {
            mTimer.Dispose();
            mTimer = null;
        }
    }

    public void SetTaskInfo(TaskTriggerInfo _task)
    {
        mTaskInfo = _task;
        // Labels are filled first so that the heights read below match the new text.
        RefreshInfo();
        mLabDes.transform.SetLocalPositionY(mLabName.transform.GetLocalPositionY() - mLabName.height - mLabDes.spacingY);

        // Starts from the base padding plus the real name and description heights; the countdown
        // and button rows are added below only when shown.
        mHeight = mInitHeight + mLabName.height + mLabDes.height;
        mTrCombat.SetActive(mTaskInfo.needCombat);
        // The countdown row appears for limited-time tasks that either have time left or carry a
        // non-empty activity open time.
        if (mTaskInfo.isLimitTime && (mTaskInfo.taskLeftTime > 0 ||
               (mTaskInfo.taskTypeInfo != null && mTaskInfo.taskTypeInfo.activityInfo != null && !string.IsNullOrEmpty(mTaskInfo.taskTypeInfo.activityInfo.openTime))))
        {
            mLabCD.SetActive(true);
            mLabCD.transform.SetLocalPositionY(mLabDes.transform.GetLocalPositionY() - mLabDes.height - mLabDes.spacingY);
            mHeight += mLabCD.height;
        }
        else
        {
            mLabCD.SetActive(false);
        }

        // Loaded before the test, but the short-circuit reads groundData only when the task flag
        // is off and the level is a sealed area.
        sealedGroundsData groundData = LoaderManager.Instance.GetConfigData<sealedGroundsData>(MyTeamInfo.Instance.sealeLevelNum);
        // The auto button shows when the task allows auto-find, or when the current level is a
        // sealed area whose config has auto equal to 1.
        if ((mTaskInfo != null && mTaskInfo.taskInfo != null && mTaskInfo.taskInfo.aotoFindCauseAnLei) ||
            (LevelManager.Instance.IsSealedArea() && groundData.auto == 1))
        {
            mTrAotoBtn.SetActive(true);
            // The button row sits under the countdown when that row is visible, otherwise one
            // spacing below the description.
            float posY = mLabCD.gameObject.activeSelf ? mLabCD.transform.GetLocalPositionY() - mLabCD.height :
                                                        mLabDes.transform.GetLocalPositionY() - mLabDes.height - mLabDes.spacingY;
            mTrAotoBtn.SetLocalPositionY(posY);
            RefreshAotoBtn();
            // Adds back the button height and the absolute offset, mirroring what Awake
            // subtracted.
            mHeight += mSprBtn.height + Mathf.Abs(mSprBtn.transform.GetLocalPositionY());
        }
        else
        {
            mTrAotoBtn.SetActive(false);
        }
        // The background grows downward from its top, so the collider is centred half the height
        // below: a height of 130 gives a centre y of -65 and a size y of 130.
        mSprBk.height = (int)mHeight;
        mBoxCollider.center = new Vector3(0, -mHeight / 2, 0);
        mBoxCollider.size = new Vector3(mBoxCollider.size.x, mHeight, 0);

        // Runs after the resize so the effect is attached to the background at its final size.
        ShowTaskEffect();
    }

    public void RefreshInfo()
    {
        if (mTaskInfo != null && mLabName != null)
        {
            mLabName.text = mTaskInfo.showName;
            // Task types of 4 take the guild name colour; all others get the gold RGB 255,204,0.
            if (mTaskInfo.GetTaskTypeInfo() != null && mTaskInfo.GetTaskTypeInfo().type == 4)
            {
                mLabName.color = GameUtils.guildNameColor;
            }
            else
            {
                mLabName.color = GameUtils.RgbToColor(255, 204, 0);
            }
            mLabDes.text = mTaskInfo.showDes;
        }
    }

    public void RefreshAotoBtn()
    {
        if (mTaskInfo.taskTypeInfo != null && mTaskInfo.taskTypeInfo.type == 23)//在封印之地有特殊操作
        {
            // Shows the stop sprite while the relevant TaskManager flag is on, and the auto sprite
            // while it is off.
            mSprBtn.spriteName = TaskManager.Instance.canCauseNextLevel ? "stop_smallbtn" : "auto_smallbtn";
        }
        else
        {
            mSprBtn.spriteName = TaskManager.Instance.canCauseAnLei ? "stop_smallbtn" : "auto_smallbtn";
        }
    }

    public float height
    {
        get { return mHeight; }
    }

    public void OnClickTask()
    {
        if (mTaskInfo == null)
        {
            return;
        }

        // Entries with taskInfo first sync the auto flag to the task: on when it allows auto-find,
        // off when it does not.
        if (mTaskInfo.taskInfo != null)
        {
            if(mTaskInfo.taskInfo.aotoFindCauseAnLei && !TaskManager.Instance.canCauseAnLei)
            {
                TaskManager.Instance.SetCauseAnLei(true);
            }

            if (!mTaskInfo.taskInfo.aotoFindCauseAnLei)
            {
                TaskManager.Instance.SetCauseAnLei(false);
            }
            
            // Type-5 tasks need a guild. With guildId 0 a notice is shown and the callback is
            // skipped, but the flag change above has already been applied.
            if (mTaskInfo.taskInfo.taskType == 5)
            {
                if (MyTeamInfo.Instance.guildId == 0)
                {
                    GameNotice.ShowNotice(135);
                    return;
                }
            }

            if (actionClickTaskInfo != null)
                actionClickTaskInfo(mTaskInfo.taskInfo);
        }
        else if (mTaskInfo.taskTypeInfo != null)
        {
            // Entries that carry only type info always clear the auto flag before the callback
            // runs.
            TaskManager.Instance.SetCauseAnLei(false);
            if (actionClickTaskTypeInfo != null)
                actionClickTaskTypeInfo(mTaskInfo.taskTypeInfo);
        }
    }

    /// <summary>
    /// 点击封印之地自动寻路任务按钮触发
    /// </summary>
    private void OnClickSealedTask()
    {
        if (actionClickSealedAreaAuto != null)
        {
            actionClickSealedAreaAuto();
        }
    }

    private void ShowTaskEffect()
    {
        // Stays a freshly built placeholder when no trigger task qualifies; its type info is then
        // what gets compared below.
        TaskTriggerInfo needShowEffectTaskInfo = new TaskTriggerInfo();
        List<TaskTriggerInfo> triggerTasks = TaskManager.Instance.GetTriggerTaskList();
        // Takes the first trigger task whose type info allows an effect. Guild-type tasks are
        // skipped when the player's level is above showEffectLevel or below the task's needLevel.
        foreach (TaskTriggerInfo info in triggerTasks)
        {
            if (info.GetTaskTypeInfo() != null && info.GetTaskTypeInfo().canShowEffect())
            {
                if (info.GetTaskTypeInfo().type == (int)WinGUI.eOpenViewType.Guild)
                {
                    if (MyTeamInfo.Instance.level > GameParamData.Instance.showEffectLevel)
                        continue;
                    if (info.taskInfo != null && MyTeamInfo.Instance.level < info.taskInfo.needLevel)
                        continue;
                }
                needShowEffectTaskInfo = info;
                break;
            }
        }

        // Compares type-info references, so only the entry whose task type won the scan shows the
        // effect. Other entries give back any effect they hold.
        if (needShowEffectTaskInfo.GetTaskTypeInfo() == mTaskInfo.GetTaskTypeInfo())
        {
            // The UIEffect and its StraightAround are created once on first use, then reused.
            if (mUIEffect == null)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect);
                mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
            }
            mAroundEffect.SetTarget(mSprBk.transform);
            // The current particle is passed in and the returned one is kept, so ReverEffect can
            // later give it back under the same id.
            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 509);
        }
        else
        {
            ReverEffect();
        }
    }

    /// <summary>
    /// Gives the particle back to the pool under the id it was shown with and clears its material.
    /// The field is nulled, so calling this again does nothing.
    /// </summary>
    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if (mUIEffect != null)
            {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }

    private void OnUpdate()
    {
        // Unity's overloaded equality is true once the component is destroyed, so a late timer
        // tick returns here.
        if (this == null)
        {
            return;
        }
        if (mLabCD.gameObject.activeSelf)
        {
            int time = mTaskInfo.taskLeftTime;
            if (time > 0)
            {
                if (mTaskInfo.hasTimeInfoStr)
                {
                    // Shows whole minutes with one added after integer division: 59 s gives 1, 60
                    // s gives 2, 125 s gives 3.
                    mLabCD.text = GameUtils.FormatMinuteToTimeStr((time + 60) / 60) + mTaskInfo.timeInfoStr;
                }
                else
                {
                    mLabCD.text = GameUtils.FormatMinuteToTimeStr((time + 60) / 60);
                }
            }
            else if (mTaskInfo.taskTypeInfo != null && mTaskInfo.taskTypeInfo.activityInfo != null && mTaskInfo.taskTypeInfo.activityInfo.IsServerPkActivity())
            {
                // With no time left, server PK activities show their open-time text instead.
                mLabCD.text = mTaskInfo.taskTypeInfo.activityInfo.openTime;
            }
            else
            {
                // For other tasks, every tick with no time left while the row is active asks
                // TaskManager to update the task list.
                TaskManager.Instance.UpdateTask();
            }
        }
    }

    public void OnClickAotoBtn()
    {
        // For regular tasks this only works when the task allows auto-find. It toggles the flag
        // and, when switching it on, starts the task through OnClickTask.
        if (mTaskInfo != null && mTaskInfo.taskInfo != null)
        {
            if(!mTaskInfo.taskInfo.aotoFindCauseAnLei)
            {
                return;
            }
            TaskManager.Instance.SetCauseAnLei(!TaskManager.Instance.canCauseAnLei);
            if(TaskManager.Instance.canCauseAnLei)
            {
                OnClickTask();
            }
        }
        else if(mTaskInfo.taskTypeInfo != null && mTaskInfo.taskTypeInfo.type == 23)
        {
            sealedGroundsData groundData = LoaderManager.Instance.GetConfigData<sealedGroundsData>(MyTeamInfo.Instance.sealeLevelNum);
            // Leaves the flag unchanged when outside a sealed area while the current sealed
            // level's config has auto equal to 1.
            if (!LevelManager.Instance.IsSealedArea() && groundData.auto == 1)
            {
                return;
            }
            // Sealed-area entries toggle a separate next-level flag, which is the flag
            // RefreshAotoBtn reads for this type.
            TaskManager.Instance.SetCauseNextLevel(!TaskManager.Instance.canCauseNextLevel);
            if (TaskManager.Instance.canCauseNextLevel)
            {
                OnClickSealedTask();//点击封印之地自动寻路
            }
        }
    }
}
