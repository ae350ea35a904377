/*
 * One row in the item-source list. RefreshUI records the item and source type and decodes the
 * description: store and mall pass a plain language ID, window entries are
 * "window,param1,param2,textID", and NPC entries are "npcID,window,param1,param2,textID".
 * OnClickItem returns at once when IsCurLevelServerPk is true. Otherwise it checks function
 * unlocks and opens the matching shop, NPC route or window. If it reaches the end without
 * returning, it calls actionClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ItemGetUI : MonoBehaviour {

    /// <summary>
    /// Values come from the numbers in window and NPC config entries; 0 means no window.
    /// </summary>
    public enum opWindow
    {
        makeLiveWindow = 1,//生活制作
        collectLiveWindow = 2,//采集(挂机)生活技能
        machingWindow = 3, //打开matchingwindow
        shopWindow = 4, //打开商城
        activityWindow = 5,//打开活动
        activityAwardWindow =6,//打开活动奖励
        hangupWindow = 7,//离线界面
        monthBuyWindow = 8,//打开月卡
        addBuyWindow = 9,//折扣商店 --> 加价购买
        gameTarget = 10, //游戏目标
        signWindow = 11,//签到
        singleRechargeWindow = 12, //单笔充值
        recicleWindow = 13, //循环任务
        none = 0,
    }

    public Action<BagObjectInfo, ItemGetType> actionClick;

    BagObjectInfo mInfo = null;
    UILabel mLabDes = null; 
    ItemGetType mType;

    /// <summary>
    /// Set only by NPC and window entries, so they keep the values of an earlier RefreshUI when a
    /// later call is store or mall, or has too few fields.
    /// </summary>
    int id;
    opWindow mWindow;
    int params1;
    int params2;
    void Awake()
    {
        mLabDes = transform.Find("des").GetComponent<UILabel>();
        Transform _checkTrans = transform.Find("checkfrom");
        UIEventListener _listen = UIEventListener.Get(_checkTrans.gameObject);
        _listen.onClick = OnClickItem;
    }

    public void RefreshUI(BagObjectInfo _info, ItemGetType _type, string _desLid)
    {
        mInfo = _info;
        mType = _type;
        switch(_type)
        {
            case ItemGetType.mall:
                // For mall and store the string is a decimal language ID, as ItemGetTips passes
                // it; int.Parse throws on anything else.
                mLabDes.text = LanguageManager.Instance.GetLanguage(int.Parse(_desLid));
                break;
            case ItemGetType.npc:
                // For example, "101,3,2,0,900" gives NPC 101, machingWindow, params1 2, params2 0,
                // and the label from language ID 900.
                string[] strs1 = _desLid.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if(strs1.Length >= 5)
                {
                    id = int.Parse(strs1[0]);
                    mWindow = (opWindow)int.Parse(strs1[1]); 
                    params1 = int.Parse(strs1[2]);
                    params2 = int.Parse(strs1[3]);
                    mLabDes.text = LanguageManager.Instance.GetLanguage(int.Parse(strs1[4]));
                }
                break;
            case ItemGetType.store:
                mLabDes.text = LanguageManager.Instance.GetLanguage(int.Parse(_desLid));
                break;
            case ItemGetType.window:
                // For example, "1,4,7,55" gives makeLiveWindow, params1 4, params2 7, and the
                // label from language ID 55.
                string[] strs2 = _desLid.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (strs2.Length >= 4)
                {
                    mWindow = (opWindow)int.Parse(strs2[0]);
                    params1 = int.Parse(strs2[1]);
                    params2 = int.Parse(strs2[2]); 
                    mLabDes.text = LanguageManager.Instance.GetLanguage(int.Parse(strs2[3]));
                }
                break;
        }
    }

    public void OnClickItem(GameObject _go)
    {
        // Returning here skips actionClick, so the hosting tips window stays open.
        if (GameUtils.IsCurLevelServerPk(ServiceMapType.normal, true, 566))
        {
            return;
        }

        switch (mType)
        {
            case ItemGetType.mall:
                if (!FuncManager.Instance.HasOpen(GuideFunType.auctionhouse))
                {
                    GameNotice.ShowNotice(627);
                    return;
                }
               // Opens the auction house on the mall buy page, at the item's mall page and
               // subtype.
               UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.mall, MallWndPage.buy, mInfo.mallPage, mInfo.mallPageSubType });
                break;
            case ItemGetType.npc:
                {
                    // Only an NPC in a guild-type level is blocked, and only when the player's
                    // guildId is 0. Missing NPC data or level info falls through to the route.
                    NpcData _npcdata = LoaderManager.Instance.GetConfigData<NpcData>(id);
                    if(_npcdata != null)
                    {
                        LevelInfo _levelInfo = LevelManager.Instance.GetLevelInfo(_npcdata.levelID);
                        if(_levelInfo != null)
                        {
                            if(_levelInfo.levelType == LevelType.guild)
                            {
                                if(MyTeamInfo.Instance.guildId == 0)
                                {
                                    GameNotice.ShowNotice(320);
                                    return;
                                }
                            }
                        }
                    }
                }
                // The NPC id goes along with the decoded window and both params.
                LevelManager.Instance.GoFindNpcOpenWindow(mWindow, id, params1, params2, mInfo);
                break;
            case ItemGetType.store:
                if (!FuncManager.Instance.HasOpen(GuideFunType.auctionhouse_store))
                {
                    GameNotice.ShowNotice(627);
                    return;
                }
                // Opens the store page with the item's shop item ID and count.
                UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.store, mInfo.buyShopItemID, mInfo.count });
                break;
            case ItemGetType.window:
                // An entry whose window is 0 returns without the callback.
                if (mWindow == 0)
                {
                    return;
                }
                if (mWindow == opWindow.machingWindow)
                {
                    // For matching, params1 is read as the page.
                    MachingWindow.Machingpage _page = (MachingWindow.Machingpage)params1;
                    UIManager.Instance.OpenWindowByParamList<MachingWindow>(new List<object>() { _page, null });
                }
                else if (mWindow == opWindow.makeLiveWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.product))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    // For making, params1 is the skill type and params2 is passed with the item's
                    // config ID.
                    LiveManager.Instance.OpenMakeLiveWindowByCurPage((DraviLix.LiveSkillType)params1, mInfo.configID ,params2);
                }
                else if (mWindow == opWindow.collectLiveWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.hangup))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    LiveSkillType _skillType = (LiveSkillType)params1;
                    // Uses the first skill of that type; the index throws if the list is empty.
                    LiveSkillInfo _liveInfo = LiveManager.Instance.GetMakeSkillList(_skillType)[0];
                    
                    UIManager.Instance.OpenWindowByParamList<MakeLiveWindow>(new List<object>() { _skillType, _liveInfo, null });
                }
                else if(mWindow == opWindow.activityWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.activity))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    //打开活动
                    UIManager.Instance.OpenWindowByParamList<ActivityWindow>(new List<object>() { ActivityPage.day });
                }
                else if(mWindow == opWindow.activityAwardWindow)
                {
                    //打开奖励领取
                    if (!FuncManager.Instance.HasOpen(GuideFunType.activity))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    UIManager.Instance.OpenWindowByParamList<ActivityWindow>(new List<object>() { ActivityPage.item });
                }
                else if(mWindow == opWindow.hangupWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.hangup))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    // The hangup window always uses the first caiji skill.
                    LiveSkillInfo _liveInfo = LiveManager.Instance.GetMakeSkillList(LiveSkillType.caiji)[0];

                    UIManager.Instance.OpenWindowByParamList<CollectLiveWindow>(new List<object>() { _liveInfo, CollectLiveWindow.HangUpPage.fight, LiveSkillType.caiji });
                }
                else if (mWindow == opWindow.monthBuyWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.auctionhouse_store))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    //月卡购买
                    UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.recharge, BuyPage.monthBuy });
                }
                else if (mWindow == opWindow.addBuyWindow)
                {
                    if (!FuncManager.Instance.HasOpen(GuideFunType.auctionhouse_store))
                    {
                        GameNotice.ShowNotice(627);
                        return;
                    }
                    UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.recharge, BuyPage.addBuy });
                }
                else if (mWindow == opWindow.gameTarget)
                {
                    // Opens only once the function is open.
                    if (FuncManager.Instance.HasOpen(GuideFunType.gametarget))
                    {
                        // A locked game target shows no notice and opens nothing, yet still falls
                        // through to actionClick.
                        UIManager.Instance.OpenWindow<GameTargetWindow>();
                    }
                }
                else if(mWindow == opWindow.signWindow)
                {
                    // Sign and single recharge open without any unlock check.
                    UIManager.Instance.OpenWindow<SignWindow>();
                }
                else if (mWindow == opWindow.singleRechargeWindow)
                {
                    UIManager.Instance.OpenWindowByParamList<SingleRechargeWindow>(new List<object> { SingleRechargeWindow.SingleRechargePage.bigwelfare });
                }

                break;
        }
        // Reached after every branch that did not return, including window values with no branch
        // here.
        if(actionClick!=null)
        {
            actionClick(mInfo, mType);
        }
    }
}
