/*
 * A text-input dialog with three modes, chosen by the first window parameter: editing the guild
 * notice, editing the guild purpose, or confirming a guild merge. On open, the mode sets the
 * title, the button group shown, whether the input takes clicks, and the counter limit (300 for
 * notice, 150 for purpose). The send and modify buttons check the text with NoticeCodeLength
 * before sending a request. The window closes itself when the guild manager reports a change to
 * purpose, notice or merge state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 输入窗口
/// </summary>
public class InputWindow : MyWindow
{
    public enum InputType
    {
        /// <summary>
        /// 发送公告
        /// </summary>
        sendNotice,
        /// <summary>
        /// 修改宗旨
        /// </summary>
        modifyPurpose,

        /// <summary>
        /// 合并确认
        /// </summary>
        combinOk,

    }

    /// <summary>
    /// Set only by OnSetWndParamList, so the parameter list must be applied before OnOpenWindow
    /// reads it.
    /// </summary>
    InputType mInputType;

    public UIInput mInput;
    public UILabel mLabTitle;

    public Transform mTrSend;
    public UILabel mLabSendCost;

    public Transform mTrModify;

    public Transform mTrCombinGuild;
    public UILabel mLabCombinGuild;
    public UILabel mLabCombinDes;
    public UILabel mLabInputCount;

    /// <summary>
    /// Fetched once at init and may be null; OnClickCombin checks for that, but the combinOk branch
    /// of OnOpenWindow reads it directly.
    /// </summary>
    GuildInfo guild;

    protected override void OnInitWindow()
    {
        Utils.SetActive(mLabCombinDes, false);
        guild = GuildManager.Instance.GetMyGuild();
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mInputType };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mInputType = (InputType)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        switch (mInputType)
        {
            case InputType.sendNotice:
                mLabTitle.text = LanguageManager.Instance.GetLanguage(684);
                // The counter shows the weighted length against the limit, e.g. "12/300".
                mLabInputCount.text = NoticeCodeLength() + "/" + 300;
                Utils.SetActive(mLabCombinDes, false);

                Utils.SetActive(mTrSend, true);
                Utils.SetActive(mTrModify, false);
                Utils.SetActive(mTrCombinGuild, false);
                mInput.GetComponent<BoxCollider>().enabled = true;

                mLabSendCost.text = GameParamData.Instance.changeGuildNoticeCostMallMoney.ToString();
                break;
            case InputType.modifyPurpose:
                mLabTitle.text = LanguageManager.Instance.GetLanguage(685);
                Utils.SetActive(mLabCombinDes, false);
                mInput.GetComponent<BoxCollider>().enabled = true;
                mLabInputCount.text = NoticeCodeLength() + "/" + 150;
                Utils.SetActive(mTrSend, false);
                Utils.SetActive(mTrModify, true);
                Utils.SetActive(mTrCombinGuild, false);
                break;
            case InputType.combinOk:
                mLabTitle.text = LanguageManager.Instance.GetLanguage(1897);
                // Merge confirmation clears the input and turns off its collider, so the player
                // cannot type and only the description and merge state are shown.
                mInput.value = string.Empty;
                Utils.SetActive(mLabCombinDes, true);
                Utils.SetActive(mLabInputCount, false);
                Utils.SetActive(mTrSend, false);
                Utils.SetActive(mTrModify, false);
                Utils.SetActive(mTrCombinGuild, true);
                mInput.GetComponent<BoxCollider>().enabled = false;
                Utils.SetActive(mLabCombinDes, true);
                mLabCombinDes.text = LanguageManager.Instance.GetLanguage(4106);
                // The merge label text depends on whether the guild is already merging.
                mLabCombinGuild.text = guild.isInCombin ? LanguageManager.Instance.GetLanguage(1471) : LanguageManager.Instance.GetLanguage(1470);
                break;
            default:
                break;
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        GuildManager.Instance.actionMyGuildAttributeChange += CloseThisWindow;
    }

    protected override void OnUnRegister()
    {
        GuildManager.Instance.actionMyGuildAttributeChange -= CloseThisWindow;
    }

    protected override void OnUpdate()
    {
    }

    /// <summary>
    /// The send and modify buttons do not close the window; it closes here once the server's change
    /// to purpose, notice or merge state comes back. Other attribute changes are ignored.
    /// </summary>
    void CloseThisWindow(GuildInfo _info, DraviLix.GuildAttribute _attr)
    {
        switch (_attr)
        {
            case DraviLix.GuildAttribute.purpose:
            case DraviLix.GuildAttribute.notice:
            case DraviLix.GuildAttribute.needCombine:
                UIManager.Instance.CloseWindow<InputWindow>();
                break;
        }
    }

    public void OnClickModity()
    {
        // Checks run in order: empty text, weighted length over 150, then send. Notice 518
        // receives the limit as an extra argument.
        if (string.IsNullOrEmpty(mInput.value))
        {
            GameNotice.ShowNotice(512);
            return;
        }

        if (NoticeCodeLength() > 150)
        {
            GameNotice.ShowNotice(518, null, null, null, 150);
            return;
        }

        GuildModifyPurposeReq _req = new GuildModifyPurposeReq();
        // The text passes through ReplaceToBigEnSymbol before it goes into the request.
        _req.purpose = GameUtils.ReplaceToBigEnSymbol( mInput.value);

        NetworkManager.Instance.SendMsgToServer(_req);  
    }

    public void OnClickSend()
    {
        if (string.IsNullOrEmpty(mInput.value))
        {
            GameNotice.ShowNotice(137);
            return;
        }

        if (NoticeCodeLength() > 300)
        {
            GameNotice.ShowNotice(518, null, null, null, 300);
            return;
        }

        // Sending a notice costs mall money; a player with less than the configured cost gets
        // notice 8 and nothing is sent.
        if (GameParamData.Instance.changeGuildNoticeCostMallMoney > MyTeamInfo.Instance.mallMoney)
        {
            GameNotice.ShowNotice(8);
            return;
        }

        GuildModifyNoticeReq _req = new GuildModifyNoticeReq();
        _req.notice = GameUtils.ReplaceToBigEnSymbol(mInput.value);

        NetworkManager.Instance.SendMsgToServer(_req);
    }

    public void OnClickCombin()
    {
        if (guild == null)
        {
            return;
        }
        if (guild.isInProtect)
        {
            GameNotice.ShowNotice(421);
            return;
        }

        // The guildCombin parameter is a comma string whose first two entries are the inclusive
        // minimum and maximum prestige. For example, "100,500" allows prestige 100 through 500.
        // int.Parse throws if either entry is not a number.
        var argus = GameParamData.Instance.guildCombin.Split(',');
        if (guild.prestige < int.Parse(argus[0]) || guild.prestige > int.Parse(argus[1]))
        {
            GameNotice.ShowNotice(142, null, null, null, argus[0], argus[1]);
            return;
        }

        // The confirmation only appears when the guild is not already merging; otherwise the click
        // does nothing.
        if (!guild.isInCombin)
        {
            GameNotice.ShowNotice(407, (_act) =>
            {
                MsgManager.Instance.SendGuildCombineReq(true);
            });
        }
    }

    /// <summary>
    /// Refreshes the counter and turns it red once the weighted length passes the mode's limit;
    /// merge mode is left untouched.
    /// </summary>
    public void NoticeCodeNumTip()
    {
        int _strLengh = NoticeCodeLength();
        if (mInputType == InputType.modifyPurpose)
        {
            mLabInputCount.text = _strLengh + "/" + 150;
            mLabInputCount.color = _strLengh > 150 ? Color.red : new Color(0.3f, 0.3f, 0.1f);
        }
        else if(mInputType == InputType.sendNotice)
        {
            mLabInputCount.text = _strLengh + "/" + 300;
            mLabInputCount.color = _strLengh > 300 ? Color.red : new Color(0.3f, 0.3f, 0.1f);
        }
    }

    /// <summary>
    /// Weighted length: each char with a code above 128 counts 2, every other char counts 1, so
    /// "ab中" gives 1+1+2 = 4. An empty or null input gives 0.
    /// </summary>
    public int NoticeCodeLength()
    {
        int _distanceValue = 0;

        if (!string.IsNullOrEmpty(mInput.value))
        {
            var _chars = mInput.value.ToCharArray();
            for (int i = 0; i < _chars.Length; i++)
            {
                if (_chars[i] > 128)
                {
                    _distanceValue += 2;
                }
                else
                {
                    _distanceValue += 1;
                }
            }
        }
        return _distanceValue;
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<InputWindow>();
    }
}
