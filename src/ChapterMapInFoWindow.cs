/*
 * Shows one chapter map: its name, a scrolling list of its mobs and a detail panel for one
 * selected mob, with its level, icon and rewards. When the window opens, the scroll is filled from
 * the map's mob list. The items it builds are wired back to this window's click handlers and read
 * the map and the effect flag through delegates. A "show info" click loads the mob and its level
 * data, fills the panel and shows it. A "go" click, from a list item or from the panel, starts
 * pathfinding to the matching NPC and closes this window and CollectLiveWindow.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterMapInFoWindow : MyWindow
{
    public BetterScrollView scroll;
    public UILabel mLabMapName;

    private ChapterMapInfo mChapterMapInfo;
    private bool canShowEffect = false;
    private NpcInfo mNpcInfo;

    private MobInfo mMobInfo;
    private ChapterLevelData mChapterLevelData;

    protected override void OnInitWindow()
    {
        OnInitMobList();
        OnInitMobInfo();
    }

    protected override List<object> OnGetWndParamList()
    {
        // Returns the same two-entry shape that OnSetWndParamList reads, so the window can be
        // rebuilt with its map and effect flag.
        return new List<object> { mChapterMapInfo, canShowEffect };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mChapterMapInfo = (ChapterMapInfo)_params[0];
        // The effect flag is optional; with only the map passed, effects stay off.
        if (_params.Count > 1)
            canShowEffect = (bool)_params[1];
        else
            canShowEffect = false;
    }

    protected override void OnOperateRelatedWindow() {}

    protected override void OnOpenWindow()
    {
        RefreshMap();
        RefreshMobInfo();
    }

    protected override void OnCloseWindow() {}

    protected override void OnRegisterEvent() {}

    protected override void OnUnRegister()
    {
        // Lets each list item undo any effect it may have shown before the window stops receiving
        // events.
        foreach (MobInfomationUI ui in mListMobInfoUI)
        {
            ui.ReverEffect();
        }
    }

    protected override void OnUpdate() {}

    #region ChapterMapList
    private List<MobInfomationUI> mListMobInfoUI = new List<MobInfomationUI>();

    private void OnInitMobList()
    {
        // Runs once the scroll has built its item objects, so the list and the callbacks are
        // rebuilt each time it does.
        scroll.OnScrollInitFinish = (_list) =>
        {
            mListMobInfoUI.Clear();
            foreach (BetterScrollObject obj in _list)
            {
                MobInfomationUI ui = obj as MobInfomationUI;
                ui.actionOnClickGo = OnClickGo;
                ui.actionOnClickShowInfo = OnClickShowInfo;
                // These lambdas read the fields when they are called, so items see the current
                // flag and map rather than the values at wiring time.
                ui.canShowEffect = () => { return canShowEffect; };
                ui.onSetChapterMapInfo = () => { return mChapterMapInfo; };
                mListMobInfoUI.Add(ui);
            }
        };
    }

    private void RefreshMap()
    {
        mLabMapName.text = mChapterMapInfo.chapterName;
        List<MobInfo> listMob = mChapterMapInfo.GetMobList();
        scroll.ClearData();
        scroll.AddItemList<MobInfo>(listMob);
        scroll.ResetPosition();
    }

    // onclick
    private void OnClickGo(NpcInfo _info)
    {
        mNpcInfo = _info;
        LevelManager.Instance.GoFinder(mNpcInfo.configID, null);
        UIManager.Instance.CloseWindow<CollectLiveWindow>();
        UIManager.Instance.CloseWindow<ChapterMapInFoWindow>();
    }

    private void OnClickShowInfo(MobInfo _info, int _mobPos)
    {
        mMobInfo = _info;
        // The list position of the clicked mob selects which level data supplies the reward
        // preview.
        mChapterLevelData = mChapterMapInfo.GetChapterLevelData(_mobPos);
        RefreshMobInfo();
        // RefreshMobInfo hides the panel first, so it must be shown again here, after the refresh.
        Utils.SetActive(mTrMobInfo, true);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChapterMapInFoWindow>();
    }
    #endregion

    #region MobInfo
    public Transform mTrMobInfo;

    public UILabel mLabMobLevel;
    public UILabel mLabMobName;
    public UISprite mPrMobIcon;

    public Transform mTrAwardList;

    public Transform mTrGoldAward;
    public UILabel mLabShowGold;
    public UILabel mLabShowExp;

    private int nodenum = 6;
    private List<ItemCountUI> mShowItemInfoList = new List<ItemCountUI>();

    private void OnInitMobInfo()
    {
        for (int i = 0; i < nodenum; i++)
        {
            ItemCountUI ui = new ItemCountUI(mTrAwardList.Find("node" + i.ToString()));
            mShowItemInfoList.Add(ui);
        }
        Utils.SetActive(mTrMobInfo, false);
    }

    private void RefreshMobInfo()
    {
        // Nothing is shown until a mob has been clicked; on first open this returns early.
        if (mMobInfo == null)
            return;
        Utils.SetActive(mTrMobInfo, false);
        List<ItemInfo> itemList = GameUtils.GetItemInfoListByShowName(mChapterLevelData.showItem);
        // The reward list is assumed to hold at most nodenum entries. With 4 items, node0 to node3
        // are filled, and the second loop runs twice, hiding node5 and then node4.
        for (int i = 0; i < itemList.Count; i++)
        {
            mShowItemInfoList[i].SetBagObjectInfo(itemList[i]);
            mShowItemInfoList[i].SetFalseCountActive();
        }
        for (int i = 0; i < nodenum - itemList.Count; i++)
        {
            mShowItemInfoList[nodenum - 1 - i].SetNodeActive(false);
        }

        // The gold row is hidden when the gold reward is zero, but its label is still written.
        Utils.SetActive(mTrGoldAward, mChapterLevelData.showGold > 0);
        mLabShowGold.text = "+" + mChapterLevelData.showGold;
        mLabShowExp.text = "+" + mChapterLevelData.showExp;

        mLabMobLevel.text = "" + GameUtils.GetLevelUpShowLevel(mMobInfo.level);
        mLabMobName.text = mMobInfo.name;
        mPrMobIcon.spriteName = mMobInfo.icon;
    }
    #endregion

    // onclick
    private void OnClickShowTips(BagObjectInfo _info)
    {
        UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(
            new List<object> { _info, ItemTipsOpenType.notbag, false });
    }

    public void OnClickGoNpc()
    {
        // Uses the mob last chosen in the detail panel, so this relies on OnClickShowInfo having
        // run first.
        mNpcInfo = mChapterMapInfo.GetNpcInfoByMobInfo(mMobInfo);
        LevelManager.Instance.GoFinder(mNpcInfo.configID, null);
        UIManager.Instance.CloseWindow<CollectLiveWindow>();
        UIManager.Instance.CloseWindow<ChapterMapInFoWindow>();
    }

    public void OnClickCloseMobInfo()
    {
        Utils.SetActive(mTrMobInfo, false);
    }
}
