/*
 * In-battle side panel for the cross-server challenge with a collapsible data area. The area shows
 * either a ready view (wait state) or a start view with attribute values. RefreshUI picks the view
 * from the manager's combat state on open and on each state change. It also opens the rank window
 * in over mode when the state is end, or in die mode when the die attribute is 1. Attribute
 * updates rewrite the matching label, and in wait the num text as well. While the ready view is
 * visible, Update rewrites its countdown every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class LiveDekaronUI : MonoBehaviour, IMasterUI {

    /// <summary>
    /// Slides the data area. Awake disables it so nothing plays until isOpen is first set.
    /// </summary>
    TweenPosition mTweenPosition;
    UIScrollView mScroll;

    Transform mTrStart;
    Dictionary<CrossCombatAttribute, UILabel> mDicInfo = new Dictionary<CrossCombatAttribute, UILabel>();

    Transform mTrReady;
    UILabel mLabReadyNum;
    UILabel mLabReadyTime;

    /// <summary>
    /// Assigned from outside this class and turned 0 or 180 degrees to match the open or closed
    /// state.
    /// </summary>
    public Transform mTrChange;
    bool mIsOpen;

    void Awake() {
        Transform mTrInfo = transform.Find("data");
        mTweenPosition = mTrInfo.GetComponent<TweenPosition>();
        mTweenPosition.enabled = false;
        mScroll = mTrInfo.Find("scroll").GetComponent<UIScrollView>();
        mTrStart = mTrInfo.Find("scroll/start");
        mDicInfo[CrossCombatAttribute.num] = mTrStart.Find("num/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.challenge_count] = mTrStart.Find("challengecount/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.relive_count] = mTrStart.Find("revivecount/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.atk] = mTrStart.Find("atk/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.matk] = mTrStart.Find("matk/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.def] = mTrStart.Find("def/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.mdef] = mTrStart.Find("mdef/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.hp] = mTrStart.Find("hp/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.honor] = mTrStart.Find("honor/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.exp] = mTrStart.Find("exp/value").GetComponent<UILabel>();
        mDicInfo[CrossCombatAttribute.rank] = mTrStart.Find("rank/value").GetComponent<UILabel>();
        mTrReady = mTrInfo.Find("scroll/ready");
        mLabReadyNum = mTrReady.Find("num").GetComponent<UILabel>();
        mLabReadyTime = mTrReady.Find("time").GetComponent<UILabel>();
    }

    public void OnOpen() {
        // Opening always expands the panel, since the setter plays the tween forward.
        isOpen = true;
        RefreshUI();
    }

    public void OnRegisterEvent() {
        //war
        LiveDekaronManager.Instance.actionCombatStateChange += OnCombatStateChange;
        LiveDekaronManager.Instance.actionAttributeUpdate += OnAttributeUpdate;
    }

    public void OnUnRegister() {
        //war
        LiveDekaronManager.Instance.actionCombatStateChange -= OnCombatStateChange;
        LiveDekaronManager.Instance.actionAttributeUpdate -= OnAttributeUpdate;
    }

    bool isOpen {
        get {
            return mIsOpen;
        }
        set {
            mIsOpen = value;
            // Awake disabled the tween, so the setter enables it again on every change before
            // playing.
            mTweenPosition.enabled = true;
            // isOpen is read after mIsOpen was assigned, so the rotation follows the new value.
            mTrChange.rotation = Quaternion.Euler(isOpen ? new Vector3(0, 0, 0) : new Vector3(0, 0, 180));
            if (mIsOpen) {
                mTweenPosition.PlayForward();
            } else {
                mTweenPosition.PlayReverse();
            }
        }
    }

    void RefreshUI() {
        // States other than start and wait leave both views as they were.
        switch (LiveDekaronManager.Instance.crossCombatState) {
            case CrossCombatState.start:
                Utils.SetActive(mTrStart, true);
                Utils.SetActive(mTrReady, false);
                foreach (var e in mDicInfo.Keys) {
                    UpdateAttribute(e);
                }
                break;
            case CrossCombatState.wait:
                Utils.SetActive(mTrStart, false);
                Utils.SetActive(mTrReady, true);
                mLabReadyNum.text = LanguageManager.Instance.GetLanguage(9104, LiveDekaronManager.Instance.GetCrossCombatAttribute(CrossCombatAttribute.num).ToString(), SurvivalChallengeData.Instance.number.ToString());
                // The text is cleared here, and Update fills it while the ready view is active.
                mLabReadyTime.text = string.Empty;
                break;
        }

        // The end state is checked before die. The check runs on every call, so each open or state
        // change while ended or dead asks UIManager to open the rank window again.
        if (LiveDekaronManager.Instance.crossCombatState == CrossCombatState.end) {
            UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.over);
        }else if(LiveDekaronManager.Instance.GetCrossCombatAttribute(CrossCombatAttribute.die) == 1) {
            UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.die);
        }
    }

    void Update() {
        // activeSelf reads only the ready view's own flag, not whether its parents are active.
        if (mTrReady.gameObject.activeSelf) {
            int lefttime = LiveDekaronManager.Instance.leftTime;
            // Same minute:second format as the head status, with text id 9105: 59 seconds gives
            // "00:59".
            mLabReadyTime.text = LanguageManager.Instance.GetLanguage(9105, (lefttime / 60).ToString("00") + ":" + (lefttime % 60).ToString("00"));
        }
    }

    public void OnClickChange() {
        isOpen = !isOpen;
    }

    void OnCombatStateChange(CrossCombatState _state) {
        RefreshUI();
    }

    void OnAttributeUpdate(CrossCombatAttribute _attri, int _old, int _new) {
        // The start-view label is rewritten whatever the state.
        UpdateAttribute(_attri);
        // The ready num text repeats the wait text from RefreshUI, so a num change during wait
        // refreshes it without a full redraw.
        if (_attri == CrossCombatAttribute.num && LiveDekaronManager.Instance.crossCombatState == CrossCombatState.wait) {
            mLabReadyNum.text = LanguageManager.Instance.GetLanguage(9104, LiveDekaronManager.Instance.GetCrossCombatAttribute(CrossCombatAttribute.num).ToString(), SurvivalChallengeData.Instance.number.ToString());
        }
    }

    void UpdateAttribute(CrossCombatAttribute _attri) {
        UILabel mLabLet;
        if (mDicInfo.TryGetValue(_attri, out mLabLet)) {
            mLabLet.text = LiveDekaronManager.Instance.GetCombatAttributeStr(_attri);
        }
    }

    public void OnClickShowRank() {
        UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.normal);
    }
}
