/*
 * Shows a one-line status for the cross-server challenge. In the wait state it shows the num
 * attribute against the configured number. Once the combat state is start, Update rewrites it
 * every frame as a countdown. RefreshState runs on open, on each combat state change and on each
 * change of num. OnRegisterEvent and OnUnRegister must be called in pairs, or handlers are added
 * twice or left attached to the manager. Clicking the icon opens the rank window in normal mode.
 */
using UnityEngine;
using DraviLix;

public class LiveDekaronHeadUI : MonoBehaviour, IMasterUI {

    //信息
    UILabel mLabInfo;

    void Awake() {
        // Awake finds the label under the child "info", so it is set before OnOpen or any handler
        // uses it.
        mLabInfo = transform.Find("info").GetComponent<UILabel>();
    }

    public void OnOpen() {
        RefreshState();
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

    void RefreshState() {
        // Only the wait state writes text here. The start text comes from Update, and any other
        // state leaves the label as it was last set.
        switch (LiveDekaronManager.Instance.crossCombatState) {
            case CrossCombatState.wait:
                mLabInfo.text = LanguageManager.Instance.GetLanguage(9104, LiveDekaronManager.Instance.GetCrossCombatAttribute(CrossCombatAttribute.num).ToString(), SurvivalChallengeData.Instance.number.ToString());
                break;
        }
    }

    public void OnClickIcon() {
        UIManager.Instance.OpenWindowByParam<LiveDekaronRankWindow>(LiveDekaronRankWindow.OpenType.normal);
    }

    void OnCombatStateChange(CrossCombatState _state) {
        RefreshState();
    }

    void OnAttributeUpdate(CrossCombatAttribute _attri, int _old, int _new) {
        // Other attributes are ignored, since only num appears in the wait text.
        if (_attri == CrossCombatAttribute.num) {
            RefreshState();
        }
    }

    void Update() {
        if (LiveDekaronManager.Instance.crossCombatState == CrossCombatState.start) {
            int lefttime = LiveDekaronManager.Instance.leftTime;
            // Integer division splits the seconds into minutes and seconds, each padded to two
            // digits: leftTime 125 gives 125 / 60 = 2 and 125 % 60 = 5, shown as "02:05".
            mLabInfo.text = LanguageManager.Instance.GetLanguage(9106, (lefttime / 60).ToString("00") + ":" + (lefttime % 60).ToString("00"));
        }
    }

}
