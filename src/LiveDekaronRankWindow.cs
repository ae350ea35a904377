/*
 * Window showing the player's cross-combat attributes and the ranking list. Opening fills every
 * mapped attribute label from LiveDekaronManager, picks a tip text by open mode and sends a
 * CrossQueryRankReq. The ranking arrives later through actionRankUpdate and replaces the scroll
 * content. The open mode travels through the window parameter list. In over or die mode the close
 * button does nothing, and a 60-second timer sends the player back to the home server.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class LiveDekaronRankWindow : MyWindow {

    /// <summary>
    /// 打开界面的类型
    /// </summary>
    public enum OpenType
    {
        normal,//普通方式打开
        over,  //比赛结束的方式打开
        die,   //死亡的话方式打开
    }

    /// <summary>
    /// Maps each shown attribute to its value label. Attributes without an entry, such as die, are
    /// skipped by UpdateAttribute.
    /// </summary>
    Dictionary<CrossCombatAttribute, UILabel> mDicInfo = new Dictionary<CrossCombatAttribute, UILabel>();
    UILabel mLabTips;
    BetterScrollView mScroll;

    OpenType mOpenType;
    float mTempTime;

    #region 标准函数

    protected override void OnInitWindow() {
        mbIndependent = true;
        mScroll = transform.Find("scroll").GetComponent<BetterScrollView>();
        Transform mTrInfo = transform.Find("info");
        mDicInfo[CrossCombatAttribute.num] = mTrInfo.Find("num/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.challenge_count] = mTrInfo.Find("challengecount/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.relive_count] = mTrInfo.Find("revivecount/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.atk] = mTrInfo.Find("atk/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.matk] = mTrInfo.Find("matk/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.def] = mTrInfo.Find("def/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.mdef] = mTrInfo.Find("mdef/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.hp] = mTrInfo.Find("hp/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.honor] = mTrInfo.Find("honor/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.exp] = mTrInfo.Find("exp/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.rank] = mTrInfo.Find("rank/value").GetComponent<UILabel>();
        mLabTips = transform.Find("tips").GetComponent<UILabel>();
    }

    protected override List<System.Object> OnGetWndParamList() {
        // The list holds only the open mode, and OnSetWndParamList reads it back from index 0, so
        // both must keep the same order.
        return new List<System.Object> { mOpenType };
    }

    protected override void OnSetWndParamList(List<System.Object> _params) {
        // The cast throws if the first parameter is not an OpenType.
        mOpenType = (OpenType)_params[0];
    }

    protected override void OnOperateRelatedWindow() {
        
    }

    protected override void OnOpenWindow() {
        foreach (var e in mDicInfo.Keys) {
            UpdateAttribute(e);
        }
        // The tip id is 5016 plus the enum index: normal gives 5016, over 5017 and die 5018.
        // Reordering the enum changes which text appears.
        mLabTips.text = LanguageManager.Instance.GetLanguage(5016 + (int)mOpenType);
        //请求排行版
        CrossQueryRankReq req = new CrossQueryRankReq();
        // A request is sent on every open. The reply reaches the list through OnRankUpdate.
        NetworkManager.Instance.SendMsgToServer<CrossQueryRankReq>(req);
        if (mOpenType != OpenType.normal) {
            Timer mTime = Timer.CreateTimer();
            // The null check makes the callback do nothing once the window no longer exists, so
            // the player is sent home only while it is still present.
            mTime.Start(60, delegate () {
                if (this == null) return;
                //启动60秒计时，自动回家
                MainGame.Instance.GoBackOwnServer();
            });
        }
    }

    protected override void OnCloseWindow() {
        
    }

    protected override void OnRegisterEvent() {
        //war
        LiveDekaronManager.Instance.actionAttributeUpdate += OnAttributeUpdate;
        LiveDekaronManager.Instance.actionRankUpdate += OnRankUpdate;
    }

    protected override void OnUnRegister() {
        //war
        LiveDekaronManager.Instance.actionAttributeUpdate -= OnAttributeUpdate;
        LiveDekaronManager.Instance.actionRankUpdate -= OnRankUpdate;
    }

    protected override void OnUpdate() {

    }

    public void OnClickClose() {
        // Only normal mode can close the window. In over and die modes the player can only leave.
        if (mOpenType == OpenType.normal) {
            UIManager.Instance.CloseWindow<LiveDekaronRankWindow>();
        }
    }

    public void OnClickLeave() {
        // Leaving in normal mode while combat has started first shows notice 468, and goes home
        // only from its callback. Every other case leaves at once.
        if (mOpenType == OpenType.normal && LiveDekaronManager.Instance.crossCombatState == CrossCombatState.start) {
            GameNotice.ShowNotice(468, delegate {
                MainGame.Instance.GoBackOwnServer();
            });
        } else {
            MainGame.Instance.GoBackOwnServer();
        }
    }

    void OnAttributeUpdate(CrossCombatAttribute _attri, int _old, int _new) {
        UpdateAttribute(_attri);
    }

    void OnRankUpdate(List<ServerCrossQueryRankData> _list) {
        // The list is cleared before adding, so it holds only the latest ranking, and the scroll
        // position is then reset.
        mScroll.ClearData();
        mScroll.AddItemList(_list);
        mScroll.ResetPosition();
    }

    #endregion

    #region 私有函数

    void UpdateAttribute(CrossCombatAttribute _attri) {
        UILabel mLabLet;
        // Attributes with no mapped label are skipped.
        if (mDicInfo.TryGetValue(_attri, out mLabLet)) {
            mLabLet.text = LiveDekaronManager.Instance.GetCombatAttributeStr(_attri);
        }
    }

    #endregion
}
