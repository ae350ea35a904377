/*
 * Draws one hang-up entry from NewHangUpData in a scroll list and handles its buttons. RefreshUI
 * picks one of two layouts. Entries with a positive taskSubType show the matching current task,
 * or, when no task matches, the next unlock level plus preview rewards. Other entries show
 * automatic hang-up: either the current chapter with its exp and remaining time, or the locked
 * next chapter's rewards. The collected rewards then fill pooled child slots under mGridItem, and
 * OnClickBtn either toggles the task-trigger flag or starts hang-up through HangUp.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class HangUpShowUI : BetterScrollObject
{

    public UILabel mLabName;
    public UISprite mSprBk;
    public UIGrid mGridItem;
    public GameObject mGoItemUI;
    public Transform mTrBtn;
    public UISprite mSprBtn;
    public UILabel mLabBtn;
    public UILabel mLabDes;
    public UILabel mLabOpenDes; // 开放等级
    public UILabel mLabTaskOpDes; // 开放条件任务等 需要下n级的任务
    public UISprite mSprLine;
    public Transform mTrTask;

    public UILabel mLabTaskName;
    public UILabel mLabTaskDes;
    public UILabel mLabTaskCount;

    public Transform mTrHangUp;

    public UILabel mLabHangName;
    public UILabel mLabHangChapter;
    public UILabel mLabHangExp;
    public UILabel mLabHangTime;


    public Transform mTrFlag; // 特殊标志
    List<HangUpShowItemUI> mListItemUI = new List<HangUpShowItemUI>();
    /// <summary>
    /// Sprite name captured from mSprBtn in OnInit. It is restored whenever the button is not in
    /// the red task-on state.
    /// </summary>
    string InitBtnSpriteName;


    protected override void OnInit()
    {
        InitBtnSpriteName = mSprBtn.spriteName;    
    }


    public NewHangUpData nowData
    {
        get
        {
            if (Data != null)
            {
                return (NewHangUpData)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (nowData == null)
        {
            return;
        }
        mLabName.text = LanguageManager.Instance.GetLanguage(nowData.nameLid);
        mSprBk.spriteName = nowData.backGround;

        List<BagObjectInfo> listBag = new List<BagObjectInfo>();
        // Rewards gathered by whichever branch runs, then rendered into the slots at the end of
        // the method.
        if (nowData.taskSubType > 0)
        {
            Utils.SetActive(mTrHangUp, false);
            List<TaskInfo> list = TaskManager.Instance.GetTaskList();
            TaskInfo task = null;
            // Takes the first non-null task whose subType matches this entry. If none matches,
            // task stays null and the locked layout is used.
            foreach (TaskInfo tk in list)
            {
                if(tk != null )
                {
                    if (tk.subType == nowData.taskSubType)
                    {
                        task = tk;
                        break;
                    }
                }
                
            }
            // The flag, task panel and button appear only when a matching task exists. Otherwise
            // the default description is shown in their place.
            Utils.SetActive(mTrFlag, task != null);
            Utils.SetActive(mLabDes, task == null);
            Utils.SetActive(mTrTask, task != null);
            Utils.SetActive(mTrBtn, task != null);
            if (task == null)
            {
                mLabDes.text = LanguageManager.Instance.GetLanguage(nowData.defaultDesLid);

                // taskNeedLevel is a comma-separated list of levels, and the first one above the
                // team level is the next unlock. For example, "10,30,50" with the team at level 25
                // gives 30.
                List<int> taskLevelList = Utils.GetIntListByComma(nowData.taskNeedLevel);   
                int nextTaskLevel = 0;
                foreach (int lv in taskLevelList)
                {
                    if (MyTeamInfo.Instance.level < lv)
                    {
                        nextTaskLevel = lv;                   
                        break;
                    }
                }
                // When the team has reached every listed level, or the list is empty, 300 is used.
                if(nextTaskLevel == 0)
                {
                    nextTaskLevel = 300;
                }

                if (nextTaskLevel > 0)
                {
                    // GetNoCareerShowLevel converts the level before it is formatted into language
                    // entry 4204.
                    mLabTaskOpDes.text = LanguageManager.Instance.GetLanguage(4204, GameUtils.GetNoCareerShowLevel(nextTaskLevel));
                }
                else
                {
                    mLabTaskOpDes.text = LanguageManager.Instance.GetLanguage(1334);
                }
                Utils.SetActive(mLabOpenDes, false);
                Utils.SetActive(mSprLine, false);
     
                // Preview rewards come from the item config IDs in defaultAwardPreview. IDs for
                // which NewItemInfo returns null are skipped.
                List<int> awardIdList = Utils.GetIntListByComma(nowData.defaultAwardPreview);
                for (int i = 0; i < awardIdList.Count; ++i)
                {
                    ItemInfo item = ItemInfo.NewItemInfo(awardIdList[i], 0);
                    if (item != null)
                    {
                        listBag.Add(item);
                    }
                }
            }
            else
            {
                mLabTaskOpDes.text = string.Empty;
                Utils.SetActive(mLabOpenDes, false);
                Utils.SetActive(mSprLine, false);
                mLabTaskName.text = task.taskName;
                mLabTaskDes.text = task.des;
                // Shows progress as current/needed, for example 3/10. The label is hidden when the
                // task needs no count.
                mLabTaskCount.text = task.taskCurCount + "/" + task.taskNeedCount;            
                Utils.SetActive(mLabTaskCount, task.taskNeedCount > 0);
                AwardInfo award = task.GetAwardInfo();
                if (award != null)
                {
                    // An exp entry built from TeamAttribute.exp goes ahead of the award items.
                    // Both hang-up branches below use the same order.
                    listBag.Add((BagObjectInfo)ItemInfo.NewItemInfo(TeamAttribute.exp, 1));
                    foreach (BagObjectInfo item in award.awardItemList)
                    {
                        listBag.Add(item);
                    }
                }
            }
   


        }
        else // 自动挂机
        {
            Utils.SetActive(mTrTask, false);
            Utils.SetActive(mTrFlag, false);

            // A null chapter info selects the locked layout; a non-null one selects the active
            // hang-up layout.
            ChapterLevelInfo info = HangUpManager.Instance.GetHangUpChapterLevelInfo();
            Utils.SetActive(mLabDes, info == null);
            Utils.SetActive(mTrHangUp, info != null);
            Utils.SetActive(mTrHangUp, info != null);
            Utils.SetActive(mTrBtn, info != null);
            if (info == null)
            {
                mLabDes.text = LanguageManager.Instance.GetLanguage(nowData.defaultDesLid);
                // The locked preview comes from the award of the configured chapterLevelId. If
                // that chapter or its award can't be built, the method returns early, leaving the
                // item slots and button text from the previous refresh.
                ChapterLevelInfo nextInfo = ChapterLevelInfo.NewChapterLevelInfo(nowData.chapterLevelId);
                if (nextInfo == null)
                {
                    return;
                }
                AwardInfo awardinfo = AwardInfo.NewAwardInfo(nextInfo.awardId);
                if (awardinfo == null)
                {
                    return;
                }
                listBag.Add((BagObjectInfo)ItemInfo.NewItemInfo(TeamAttribute.exp, 1));
                foreach (BagObjectInfo _item in awardinfo.awardItemList)
                {
                    listBag.Add(_item);
                }

                mLabTaskOpDes.text = string.Empty;
                Utils.SetActive(mLabOpenDes, true);
                mLabOpenDes.text = LanguageManager.Instance.GetLanguage(181, 1);
                Utils.SetActive(mSprLine, true);

            }
            else
            {
                mLabTaskOpDes.text = string.Empty;
                Utils.SetActive(mLabOpenDes, false);
                Utils.SetActive(mSprLine, false);
                // The chapter label uses the easy copy ID minus one.
                int copyId = HangUpManager.Instance.GetCopyId(CopyType.easy) - 1;
                mLabHangChapter.text = LanguageManager.Instance.GetLanguage(15001, copyId);         
                mLabHangExp.text = LanguageManager.Instance.GetLanguage(59, info.showExp);
                // A missing award returns early here too, before the slots and button are updated.
                AwardInfo awardinfo = AwardInfo.NewAwardInfo(info.awardId);
                if (awardinfo == null)
                {
                    return;
                }

                listBag.Add((BagObjectInfo)ItemInfo.NewItemInfo(TeamAttribute.exp, 1));
                foreach (BagObjectInfo _item in awardinfo.awardItemList)
                {
                    listBag.Add(_item);
                }
                // The remaining-time label is filled only in this layout.
                RefreshInfo();
            }
        }
        

 
        // Slots are children of mGridItem named ui0, ui1 and so on. A missing slot is cloned from
        // mGoItemUI, so the pool grows to the largest reward count seen and is reused afterwards.
        for (int i = 0; i < listBag.Count; ++i)
        {
            Transform tr = mGridItem.transform.Find("ui" + i);
            if (tr == null)
            {
                GameObject go = GameObject.Instantiate(mGoItemUI) as GameObject;
                go.name = "ui" + i;
                Utils.SetTransParent(go, mGridItem.transform);
                tr = go.transform;
            }
            Utils.SetActive(tr, true);


            HangUpShowItemUI bagUi = tr.GetComponent<HangUpShowItemUI>();
            bagUi.SetItem(listBag[i]);
            mListItemUI.Add(bagUi);
        }
        // Hides slots from listBag.Count up to ui3, stopping at the first name not found. For
        // example, 2 rewards hide ui2 and ui3 if they exist.
        for (int i = listBag.Count; i < 4; ++i)
        {
            Transform tr = mGridItem.transform.Find("ui" + i);
            if (tr == null)
            {
                break;
            }
            else
            {
                Utils.SetActive(tr, false);
            }
        }
        mGridItem.Reposition();

        // While canCauseAnLei is on, task entries show the red button with text 373; otherwise
        // they show the saved sprite with text 2279. Hang-up entries always use text 2890 and the
        // saved sprite.
        if (nowData.taskSubType > 0)
        {
            mSprBtn.spriteName = TaskManager.Instance.canCauseAnLei ? "red_smallbtn" : InitBtnSpriteName;
            mLabBtn.text = LanguageManager.Instance.GetLanguage(TaskManager.Instance.canCauseAnLei ? 373 : 2279);           
        }
        else
        {
            mLabBtn.text = LanguageManager.Instance.GetLanguage(2890);
            mSprBtn.spriteName = InitBtnSpriteName;
        }
    }

    /// <summary>
    /// Estimates the remaining hang-up time. Hang points divided by hangUpCost gives a number of
    /// rounds, each lasting one seek period plus one combat period. Example: 100 points, a cost of
    /// 10, seek 5 and combat 15 give 10 × 20 = 200 seconds.
    /// </summary>
    void RefreshInfo()
    {
        int totalPoint = MyTeamInfo.Instance.hangPoint;

        int baseSeek = GameParamData.Instance.hangseektime;
        int baseCombat = GameParamData.Instance.hangcombattime;
        int AllBase = baseCombat + baseSeek;
        float second = totalPoint / GameParamData.Instance.hangUpCost * AllBase;
        mLabHangTime.text = GameUtils.FormatSecondToTimeStr((int)second);
    }


    public void OnClickHangUpTime()
    {
        // Shows language entry 3381 as a text tip at the origin, and does nothing when that entry
        // is empty.
        string info = LanguageManager.Instance.GetLanguage(3381);
        if (string.IsNullOrEmpty(info))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, info }, false);
    } 

    public void OnClickOpCopyWnd()
    {
        if(nowData == null)
        {
            return;
        }
        // The chapter window opens only for hang-up entries, never for task entries.
        if(nowData.taskSubType > 0 )
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<HangUpChapterWindow>(new List<object>() {  }, false);
    }

    public void OnClickBtn()
    {
        if (nowData == null)
        {
            return;
        }
        // Button presses are ignored while combat is running.
        if (MainGame.Instance != null && MainGame.Instance.isInCombat)
        {
            return;
        }
        if (nowData.taskSubType > 0)
        {
            // Toggles the flag first, then reads its new value. Turning it on triggers the first
            // trigger task with this entry's subType and closes the show window. Turning it off
            // calls CancelFinder on LevelManager.
            TaskManager.Instance.SetCauseAnLei(!TaskManager.Instance.canCauseAnLei);
            if (TaskManager.Instance.canCauseAnLei)
            {
                List<TaskTriggerInfo> list = TaskManager.Instance.GetTriggerTaskList(false);
                foreach (TaskTriggerInfo trigger in list)
                {
                    if (trigger.taskInfo != null && trigger.taskInfo.subType == nowData.taskSubType)
                    {
                        GameUtils.OnTriggerTask(trigger.taskInfo, string.Empty);
                        UIManager.Instance.CloseWindow<HangUpShowWindow>(false);
                        break;
                    }
                }
            }
            else
            {
                if (LevelManager.Instance != null)
                {
                    LevelManager.Instance.CancelFinder();
                }
            }
        }
        else
        {
            HangUp();
        }
    }

    /// <summary>
    /// If already hanging up, it only calls SetHangUpActiveTrue. Otherwise it refuses with notice
    /// 189 when there is more than one combat team. It refuses with notice 176 when the chapter's
    /// needLevel is above the team level. It also needs a MobInfo built from showMobId before
    /// opening HangUpWindow with the chapter and mob.
    /// </summary>
    void HangUp()
    {
        if (MyTeamInfo.Instance.isHangUp)
        {
            HangUpManager.Instance.SetHangUpActiveTrue();
            return;
        }
        if (MyTeamInfo.Instance.hasTeam && MultiTeamManager.Instance.GetTeamCombatNum() > 1)
        {
            GameNotice.ShowNotice(189);
            return;
        }
        ChapterLevelInfo chapterLevelInfo = HangUpManager.Instance.GetHangUpChapterLevelInfo();
        if (chapterLevelInfo == null)
        {
            return;
        }
        if (chapterLevelInfo != null)
        {
            if (chapterLevelInfo.needLevel > MyTeamInfo.Instance.level)
            {
                GameNotice.ShowNotice(176);
                return;
            }
            MobInfo mobInfo = MobInfo.NewMobInfo(chapterLevelInfo.showMobId, 0);
            if (mobInfo == null)
            {
                return;
            }
            // Before the hang-up window opens, CancelFinder is called and the task-trigger flag is
            // switched off.
            if (LevelManager.Instance != null)
            {
                LevelManager.Instance.CancelFinder();
            }
            TaskManager.Instance.SetCauseAnLei(false);
            UIManager.Instance.OpenWindowByParamList<HangUpWindow>(new List<object>() { chapterLevelInfo, mobInfo }, false);
            return;
        }
    }

}
