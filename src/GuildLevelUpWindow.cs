/*
 * Shows the player's guild at its current and next level side by side and lets the player request
 * the upgrade. On open it reads both level records from the guild that GuildManager returns. It
 * fills two matching sets of labels through the same localized text ids and shows the upgrade
 * cost. Clicking level-up checks the player's currency and the guild's funds before sending a
 * GuildLevelUpdateReq. The window closes itself when GuildManager raises its level-up success
 * event, which it listens to only while registered.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildLevelUpWindow : MyWindow 
{
    #region UI

    /// <summary>
    /// 升级消耗的资金
    /// </summary>
    public UILabel mLabCostFounds;

    /// <summary>
    /// 当前壁炉名字
    /// </summary>
    public UILabel namelabNow;
    /// <summary>
    /// 当前人数
    /// </summary>
    public UILabel numberlabNow;
    /// <summary>
    /// 当前天赋等级
    /// </summary>
    public UILabel skilllabNow;
    /// <summary>
    /// 当前篝火加成
    /// </summary>
    public UILabel bornfirelabNow;
    /// <summary>
    /// 当前副官
    /// </summary>
    public UILabel subheadlabNow;
    /// <summary>
    /// 当前正副官
    /// </summary>
    public UILabel masterlabNow;
    /// <summary>
    /// 当前维护费
    /// </summary>
    public UILabel costlabNow;

    /// <summary>
    /// 下级壁炉名字
    /// </summary>
    public UILabel namelabNext;
    /// <summary>
    /// 下级人数
    /// </summary>
    public UILabel numberlabNext;
    /// <summary>
    /// 下级天赋等级
    /// </summary>
    public UILabel skilllabNext;
    /// <summary>
    /// 下级篝火加成
    /// </summary>
    public UILabel bornfirelabNext;
    /// <summary>
    /// 下级副官
    /// </summary>
    public UILabel subheadlabNext;
    /// <summary>
    /// 下级正副官
    /// </summary>
    public UILabel masterlabNext;
    /// <summary>
    /// 下级维护费
    /// </summary>
    public UILabel costlabNext;
    #endregion

    #region Override Method

    protected override void OnInitWindow()
    {

    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {

    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        GuildLevelData nowlvInfo = guild.GetLevelData();
        GuildLevelData nextlvInfo = guild.GetNextLevelData();
        // If either record is missing nothing is refreshed, so the labels keep their previous text
        // and the cost label is not set.
        if (nowlvInfo == null || nextlvInfo == null)
        {
            return;
        }

        RefreshNowGuildInfo(nowlvInfo);
        RefreshNextGuildInfo(nextlvInfo);

        // The displayed cost comes from the current level's record, the same costFounds value that
        // OnClickLevelUp checks against the player's currency.
        mLabCostFounds.text = nowlvInfo.costFounds.ToString();
    }

    /// <summary>
    /// 刷新当前壁炉信息
    /// </summary>
    /// <param name="_gl"></param>
    private void RefreshNowGuildInfo(GuildLevelData _gl)
    {
        namelabNow.text = LanguageManager.Instance.GetLanguage(37, _gl.id.ToString());
        numberlabNow.text = LanguageManager.Instance.GetLanguage(38, _gl.number.ToString());
        skilllabNow.text = LanguageManager.Instance.GetLanguage(39, _gl.skillLevel.ToString());
        // The buff becomes a display number by subtracting 1000 and dividing by 10, e.g. a
        // bonFireBuff of 1150 gives 15; unlike the other lines, this value is passed as a float
        // rather than a string.
        bornfirelabNow.text = LanguageManager.Instance.GetLanguage(40, (_gl.bonFireBuff - 1000f) / 10f);
        subheadlabNow.text = LanguageManager.Instance.GetLanguage(42, _gl.managerTwo.ToString());
        masterlabNow.text = LanguageManager.Instance.GetLanguage(43, _gl.managerThree.ToString());
        costlabNow.text = LanguageManager.Instance.GetLanguage(44, _gl.dayCostFounds.ToString());
    }

    /// <summary>
    /// 刷新下级壁炉信息
    /// </summary>
    /// <param name="_gl"></param>
    private void RefreshNextGuildInfo(GuildLevelData _gl)
    {
        // Uses the same text ids and buff conversion as RefreshNowGuildInfo, so both columns line
        // up row for row.
        namelabNext.text = LanguageManager.Instance.GetLanguage(37, _gl.id.ToString());
        numberlabNext.text = LanguageManager.Instance.GetLanguage(38, _gl.number.ToString());
        skilllabNext.text = LanguageManager.Instance.GetLanguage(39, _gl.skillLevel.ToString());
        bornfirelabNext.text = LanguageManager.Instance.GetLanguage(40, (_gl.bonFireBuff - 1000f) / 10f);
        subheadlabNext.text = LanguageManager.Instance.GetLanguage(42, _gl.managerTwo.ToString());
        masterlabNext.text = LanguageManager.Instance.GetLanguage(43, _gl.managerThree.ToString());
        costlabNext.text = LanguageManager.Instance.GetLanguage(44, _gl.dayCostFounds.ToString());
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {
        // Paired with the removal in OnUnRegister so the handler does not stay attached to the
        // GuildManager singleton.
        GuildManager.Instance.actionGuildLevelUpSuccess += OnGuildLevelUpSuccess;
    }

    protected override void OnUnRegister()
    {
        GuildManager.Instance.actionGuildLevelUpSuccess -= OnGuildLevelUpSuccess;
    }

    /// <summary>
    /// 壁炉升级成功
    /// </summary>
    /// <param name="_info"></param>
    private void OnGuildLevelUpSuccess(GuildInfo _info)
    {
        // Closing on success means the upgraded data is read again from the guild the next time
        // the window opens.
        UIManager.Instance.CloseWindow<GuildLevelUpWindow>();
    }

    protected override void OnUpdate()
    {
    }

    #endregion

    #region UI事件

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuildLevelUpWindow>();
    }

    /// <summary>
    /// 点击升级
    /// </summary>
    public void OnClickLevelUp()
    {
        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        GuildLevelData nowlvInfo = guild.GetLevelData();
        if (nowlvInfo == null)
        {
            return;
        }

        //钱足够
        bool hasMoney = GameUtils.hasEnoughMoney(ShopCostType.mallmoney, nowlvInfo.costFounds, true);

        if (hasMoney == false)
        {
            return;
        }

        // This is a separate check from the currency check above: the guild's own founds must
        // cover needFounds, and notice 20 is shown only for this case.
        if (nowlvInfo.needFounds > guild.founds)
        {
            GameNotice.ShowNotice(20);
            return;
        }

        // No fields are set on the request; the window stays open until the success event arrives.
        GuildLevelUpdateReq req = new GuildLevelUpdateReq();

        NetworkManager.Instance.SendMsgToServer(req);
    }
    #endregion




}
