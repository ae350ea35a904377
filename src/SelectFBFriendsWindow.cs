using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks FaceBook friends to send a request to: a gift or invitation (friends not yet playing) or
/// a call for help (all friends). Each friend cell toggles its id in TreasureManager.selectList.
/// Parameter: { FBFriendsSelectType type }.
/// </summary>
public class SelectFBFriendsWindow : MyWindow
{
    public enum FBFriendsSelectType
    {
        gift,
        help,
        invitation,
    }

    public BetterScrollView mScroll;
    public Transform mTrEmpty;

    private FBFriendsSelectType mType = FBFriendsSelectType.invitation;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mType };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mType = (FBFriendsSelectType)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        TreasureManager.Instance.selectList.Clear();
        List<FBFriendsItemInfo> list = mType == FBFriendsSelectType.help
            ? TreasureManager.Instance.GetFaceBookFriendAllForAPI()
            : TreasureManager.Instance.GetFaceBookFriendForNotGameForAPI();
        mScroll.ClearData();
        mScroll.AddItemList(list);
        mScroll.ResetPosition();
        Utils.SetActive(mTrEmpty, list.Count == 0);
    }

    protected override void OnCloseWindow()
    {
        TreasureManager.Instance.selectList.Clear();
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    /// <summary>
    /// Sends the request to the selected friends (_more: let the FaceBook dialog pick them).
    /// Invitations go out like gifts, as FaceBook invite requests.
    /// </summary>
    private void Send(bool _more)
    {
        FBFriendsSelectType type = mType == FBFriendsSelectType.invitation ? FBFriendsSelectType.gift : mType;
        TreasureManager.Instance.SendFBSelectToAPI(type, _more);
        UIManager.Instance.CloseWindow<SelectFBFriendsWindow>();
    }

    public void OnClickSend()
    {
        Send(false);
    }

    public void OnClickMore()
    {
        Send(true);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<SelectFBFriendsWindow>();
    }
}
