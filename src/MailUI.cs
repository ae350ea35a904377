/*
 * A scrolling list item that shows one MailInfo taken from its bound Data and reports clicks back
 * to its owner through delegates. When Data changes, OnChange redraws the icons, background, date,
 * time and title, then RefreshSelect asks the owner, through actionGetMailInfo and
 * actiongGetChooseState, which mail is chosen and shows the selection frame only on that one. The
 * owner must set both getter delegates before any item with data is refreshed, because
 * RefreshSelect invokes them directly.
 */
using UnityEngine;

public class MailUI : BetterScrollObject
{
    /// <summary>
    /// 委托事件，当点击了这个Mail的时候调用
    /// </summary>
    public System.Action<MailInfo> actionChooseMailInfo;
    /// <summary>
    /// 获取当前选中的Mail的状态
    /// </summary>
    public GetChooseState actiongGetChooseState;
    /// <summary>
    /// 获取当前选中的Mail
    /// </summary>
    public GetMailInfo actionGetMailInfo;

    /// <summary>
    /// 邮件图
    /// </summary>
    public UISprite mSprMailIcon;
    /// <summary>
    /// 背景框
    /// </summary>
    public UISprite mSprBk;
    /// <summary>
    /// 图标基点
    /// </summary>
    public Transform mTrIconFlag;
    /// <summary>
    /// 邮件类型
    /// </summary>
    public UILabel mLabMailType;
    /// <summary>
    /// 特殊邮件的附件遮罩
    /// </summary>
    public Transform mTrSpecail;
    /// <summary>
    /// 邮件日期
    /// </summary>
    public UILabel mLabMailDate;
    /// <summary>
    /// 邮件时间
    /// </summary>
    public UILabel mLabMailTime;
    /// <summary>
    /// 邮件选中框
    /// </summary>
    public Transform mTrSelect;

    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 当前的选择状态
    /// </summary>
    ChooseState mChooseState;

    //////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 邮件的初始化
    /// </summary>
    protected override void OnInit() {
        // Starts unselected with the frame hidden until RefreshSelect runs.
        mChooseState = ChooseState.notChoose;
        Utils.SetActive(mTrSelect, false);
    }

    /// <summary>
    /// 返回显示的邮件信息类
    /// </summary>
    MailInfo nowMoLiMailInfo {
        // Null when no data is bound; the explicit cast assumes any bound Data is a MailInfo and
        // would throw otherwise.
        get {
            if (Data != null)
                return (MailInfo)Data;
            else
                return null;
        }
    }

    /// <summary>
    /// 邮件  改变数据Data时触发函数
    /// </summary>
    protected override void OnChange() {
        RefreshMailUI();
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 刷新邮件，显示邮件数据
    /// </summary>
    public void RefreshMailUI() {
        MailInfo info = nowMoLiMailInfo;
        if (info != null) {
            // Both the mail icon and, further down, the icon flag follow hasAward, so they appear
            // only for mails carrying an award.
            Utils.SetActive(mSprMailIcon, info.hasAward);
            Utils.SetActive(mTrSpecail, true);
            // GM mails get the List_bg_9 background, all others List_bg_7.
            mSprBk.spriteName = info.isGMMail ? "List_bg_9" : "List_bg_7";

            mLabMailTime.text = info.sendTimeStr;
            mLabMailDate.text = info.sendDateStr;
            mLabMailType.text = info.title;

            if (!info.hasAward) {
                Utils.SetActive(mTrIconFlag, false);
            } else {
                Utils.SetActive(mTrIconFlag, true);
            }
        }

        // Runs even when no data is bound, but RefreshSelect does nothing in that case.
        RefreshSelect();
    }

    /// <summary>
    /// 刷新查看状态
    /// </summary>
    public void RefreshSelect() {
        if (nowMoLiMailInfo != null) {
            MailInfo _info = actionGetMailInfo();
            mChooseState = actiongGetChooseState();

            // Compared by reference: the frame shows only when the owner reports a choice and the
            // chosen object is this very MailInfo instance.
            if (mChooseState == ChooseState.choose && _info == nowMoLiMailInfo) {
                Utils.SetActive(mTrSelect, true);
            }
            else {
                Utils.SetActive(mTrSelect, false);
            }
            // The state is read only for this one decision and then reset, so the field never
            // holds choose between calls.
            mChooseState = ChooseState.notChoose;
        }
    }
    /// <summary>
    /// 邮件查看
    /// </summary>
    public void OnClickMail() {
        // Clicks on an empty item, or before the owner subscribes, are ignored.
        if (nowMoLiMailInfo != null && actionChooseMailInfo != null) {
            actionChooseMailInfo(nowMoLiMailInfo);
        }
    }
}
