/*
 * Shows a small popup with another team's icon and town level, and can open FriendsOperateWindow
 * for that team at once. Parameters travel as a list holding the TeamInfo first and the
 * show-operate flag second; OnGetWndParamList returns them in the order OnSetWndParamList reads.
 * The popup closes itself on a UI click outside its own window and on a free click without the
 * targetPlayer bit.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownTargetWindow : MyWindow {
    public UISprite mSprIcon;
    public UILabel mLabLevel;
    private TeamInfo mTargetTeam = null;
    private bool mbShowOperate = false;

    protected override void OnInitWindow() {
    }

    protected override List<object> OnGetWndParamList() {
        return new List<object> { mTargetTeam,mbShowOperate };
    }

    protected override void OnSetWndParamList(List<object> _params) {
        // Index 0 must be a TeamInfo and index 1 a bool, or these casts throw.
        mTargetTeam = (TeamInfo)_params[0];
        mbShowOperate = (bool)_params[1];
    }

    protected override void OnOperateRelatedWindow() {
    }

    protected override void OnOpenWindow() {
        if(mTargetTeam != null) {
            mSprIcon.spriteName = mTargetTeam.icon;
            mLabLevel.text = mTargetTeam.townLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(mTargetTeam.townLevelQulityCount);
            if(mbShowOperate) {
                UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object> { mTargetTeam,OperateFrom.townPlayer });
            }
        }
    }

    protected override void OnCloseWindow() {
    }

    protected override void OnRegisterEvent() {
        UICamera.onClick += OnClickGameObject;
        TownNoticeManager.Instance.actionFreeClick += OnFreeClick;
    }

    protected override void OnUnRegister() {
        UICamera.onClick -= OnClickGameObject;
        TownNoticeManager.Instance.actionFreeClick -= OnFreeClick;
    }

    protected override void OnUpdate() {
    }

    public void OnClickClose() {
        UIManager.Instance.CloseWindow<TownTargetWindow>();
    }

    public void OnClickView() {
        LevelInfo _level = Stage.lastNotCombatLevel;
        // Viewing is blocked only when a last non-combat level exists and its service map is not
        // normal; a null level allows it.
        if(_level != null && _level.serviceMap != DraviLix.ServiceMapType.normal) {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<FriendsOperateWindow>(new List<object> { mTargetTeam,OperateFrom.townPlayer });
    }

    private void OnClickGameObject(GameObject _go) {
        // Clicks on objects whose name is contained in the UIManager object's name are ignored.
        if(UIManager.Instance.gameObject.name.Contains(_go.name)) {
            return;
        }
        MyWindow _parent = Utils.GetParentComponent<MyWindow>(_go.transform);
        // Any click whose MyWindow parent is not this window closes the popup, including a click
        // inside another window that this one opened.
        if(_parent != this) {
            UIManager.Instance.CloseWindow<TownTargetWindow>();
        }
    }

    private void OnFreeClick(int _type,Vector3 _pos) {
        // Bitmask test: when the targetPlayer bit is set in _type, the popup stays open; any other
        // free click closes it.
        if((_type & (int)TownNoticeType.targetPlayer) == 0) {
             UIManager.Instance.CloseWindow<TownTargetWindow>();
        }
    }
}
