/*
 * Shows one player in a friend list cell, either as an incoming request with agree and cancel
 * buttons or as a candidate with an add button. The owner chooses which through actionIsApply.
 * Accept, decline and apply clicks send requests through MsgManager. The add button greys out
 * while FriendsManager records an application as pending. Revert frees the loaded head texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class FriendAddItemUI : BetterScrollObject
{
    #region 成员变量
    /// <summary>
    /// OnInit assigns nothing, so these references must already be set on the component.
    /// </summary>
    public UISprite mSprIcon;
    public UITexture mTexIcon;
    public UISprite mSprCareer;
    public UILabel mLabName;
    public UILabel mLabLevel;
    public Transform mTraAgreeBtn;
    public Transform mTraCancelBtn;
    public Transform mTraAddBtn;
    /// <summary>
    /// Returning true shows agree and cancel; a null callback or false shows the add button.
    /// </summary>
    public Func<bool> actionIsApply;
    #endregion

    #region 初始化
    protected override void OnInit()
    {
    }
    #endregion

    #region 属性
    private FriendInfo nowFriendInfo
    {
        get
        {
            if (Data != null)
            {
                return (FriendInfo)Data;
            }
            return null;
        }
    }
    #endregion

    #region 刷新
    protected override void OnChange()
    {
        RefreshUI();
    }
    public void RefreshUI()
    {
        FriendInfo info = nowFriendInfo;
        if (info != null)
        {
            GameUtils.SetPlayerIcon(mSprIcon, mTexIcon, info.id, info.icon, info.teamInfo.nowIconUrl);
            mLabLevel.text = info.teamInfo.townLevel.ToString();
            mLabLevel.color = GameUtils.GetQualityColor(info.teamInfo.townLevelQulityCount);
            mLabName.text = info.name;
            mSprCareer.spriteName = info.teamInfo.careerIcon;
            Utils.SetActive(mTraAgreeBtn, true);
            Utils.SetActive(mTraCancelBtn, true);
            Utils.SetActive(mTraAddBtn, false);
        }
        // Whatever the block above set, this branch decides the final state of all three buttons,
        // and it runs even when the cell has no data.
        if (actionIsApply != null && actionIsApply())
        {
            Utils.SetActive(mTraAgreeBtn, true);
            Utils.SetActive(mTraCancelBtn, true);
            Utils.SetActive(mTraAddBtn, false);
        }
        else
        {
            Utils.SetActive(mTraAgreeBtn, false);
            Utils.SetActive(mTraCancelBtn, false);
            Utils.SetActive(mTraAddBtn, true);
            RefreshAddBtnState();
        }
    }

    /// <summary>
    /// Releases the head texture through LoaderManager by its name and clears the reference. Does
    /// nothing when no texture is loaded.
    /// </summary>
    public void Revert()
    {
        if (mTexIcon.mainTexture != null)
        {
            LoaderManager.Instance.RemoveUITexture(mTexIcon.mainTexture.name);
            mTexIcon.mainTexture = null;
        }
    }
    #endregion

    #region 监听
    public void OnClickOk()
    {
        FriendInfo info = nowFriendInfo;
        if (info != null)
        {
            List<FriendInfo> fList = FriendsManager.Instance.GetFriendList(FriendListType.friend);
            // Accepting is refused with notice 629 once the friend list has reached the limit.
            if (fList.Count >= GameParamData.Instance.friendLimitNum)
            {
                GameNotice.ShowNotice(629);
                return;
            }
            MsgManager.Instance.SendFriendAddReq(info.id, true);
        }
    }

    public void OnClickCancel()
    {
        FriendInfo info = nowFriendInfo;
        if (info != null)
        {
            // Sends the same request as accept, but with false.
            MsgManager.Instance.SendFriendAddReq(info.id, false);
        }
    }

    public void OnClickAdd()
    {
        FriendInfo info = nowFriendInfo;
        if (info != null)
        {
            MsgManager.Instance.SendFriendApplyReq(info.id, "0");
            // Recording the application locally lets RefreshAddBtnState disable the button at
            // once, before any reply.
            FriendsManager.Instance.AddApplyFriend(info);
            RefreshAddBtnState();
        }
    }

    public void OnClickHeadForInfo()
    {
        FriendInfo info = nowFriendInfo;
        if (info != null)
        {
            FriendsManager.Instance.SendUpdateTeamInfoNotice(OperateFrom.firend, info.teamInfo);
        }
    }

    private void RefreshAddBtnState()
    {
        // While an application is pending, the add button's collider is off and the button is
        // greyed, so it cannot be pressed again.
        bool isApply = FriendsManager.Instance.IsFriendApplying(nowFriendInfo);
        mTraAddBtn.GetComponent<BoxCollider>().enabled = !isApply;
        Utils.SetGrey(mTraAddBtn, isApply);
    }
    #endregion
}
