/*
 * A window for browsing guild talents and levelling up the selected one. OnRefreshUI loads every
 * talent from GuildManager into the scroll and keeps one talent in mGuildTalentInfo as the
 * selection, defaulting to the first. The rows read that field through the actionIsSelect delegate
 * set when the scroll finishes building them. The detail panel shows the selected talent's level
 * against the maximum for the guild's level, plus either a limit message or the next level's
 * contribution cost. Level-up is checked locally before a GuildTalentLevelUpReq is sent. Guild,
 * talent and player-contribution events keep the panel and rows current while the window is
 * registered.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildTalentWindow : MyWindow 
{
    #region UI
    public BetterScrollView mScroll;
    /// <summary>
    /// 名称
    /// </summary>
    public UILabel mLabName;
    /// <summary>
    /// 等级
    /// </summary>
    public UILabel mLabLevel;
    /// <summary>
    /// 效果
    /// </summary>
    public UILabel mLabDes;
    /// <summary>
    /// 等级限制
    /// </summary>
    public UILabel mLabLimit;
    /// <summary>
    /// 等级标志
    /// </summary>
    public UILabel mLabFlag;

    /// <summary>
    /// 升级RT
    /// </summary>
    public Transform mTrLevelUp;
    /// <summary>
    /// 消耗贡献点
    /// </summary>
    public UILabel mLabCost;
    /// <summary>
    /// 壁炉等级
    /// </summary>
    public UILabel mLabGuildLevel;

    #endregion

    private GuildTalentInfo mGuildTalentInfo;

    private List<GuildTalentUI> mListGuildTalentUI=new List<GuildTalentUI>();

    #region Override Method

    protected override void OnInitWindow()
    {
        // This overwrites the public field with the scroll found under the "scroll" child.
        mScroll = transform.Find("scroll").GetComponent<BetterScrollView>();
        mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            mListGuildTalentUI.Clear();
            foreach (var item in _list)
            {
                GuildTalentUI tmpUI = item as GuildTalentUI;
                tmpUI.actionClickTalent = OnClickChooseGuildTalent;
                // Each row asks the window whether its talent is the current selection, so
                // changing mGuildTalentInfo and refreshing the rows moves the marker.
                tmpUI.actionIsSelect = (GuildTalentInfo a) =>
                {
                    return a == mGuildTalentInfo;
                };
                mListGuildTalentUI.Add(tmpUI);
            }
        };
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
        // Opens the related EasyBuy window in its guild contribution mode, passing this window's
        // mbIndependent flag.
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this,
                new List<object>() { EasyBuyOpType.guildcontribution, mbIndependent });
    }

    protected override void OnOpenWindow()
    {
        OnRefreshUI();
        // 壁炉信息
        if (GuildManager.Instance.GetMyGuild() == null)
        {
            // RefreshCurTalentInfo returns early without a guild, so the detail panel stays
            // unfilled until a later refresh after this query.
            MsgManager.Instance.SendGuildQueryReq(MyTeamInfo.Instance.guildId);
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;

        GuildManager.Instance.actionGuildInfoUpdate += OnGuildInfoUpdate;
        GuildManager.Instance.actionMyGuildAttributeChange += CallBackRefresh;
        GuildManager.Instance.actionGuildTalentAttributeChange += OnGuildTalentAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;

        GuildManager.Instance.actionGuildInfoUpdate -= OnGuildInfoUpdate;
        GuildManager.Instance.actionGuildTalentAttributeChange -= OnGuildTalentAttributeChange;
        GuildManager.Instance.actionMyGuildAttributeChange -= CallBackRefresh;
    }

    protected override void OnUpdate()
    {

    }

    #endregion

    /// <summary>
    /// 属性变化刷新界面
    /// </summary>
    /// <param name="tempInfo"></param>
    /// <param name="tempAttribute"></param>
    private void CallBackRefresh(GuildInfo tempInfo, GuildAttribute tempAttribute)
    {
        OnRefreshUI();
    }

    private void OnRefreshUI()
    {
        List<GuildTalentInfo> tmpList = GuildManager.Instance.GetAllGuildTalentInfoList();

        // The first talent becomes the selection only when none is held, so an existing selection
        // survives refreshes.
        if (mGuildTalentInfo == null && tmpList.Count > 0)
        {
            mGuildTalentInfo = tmpList[0];
            RefreshCurTalentInfo();
        }
        // The scroll is cleared and refilled on every refresh, which rebuilds the rows and resets
        // the scroll position.
        mScroll.ClearData();
        mScroll.AddItemList(tmpList);
        mScroll.ResetPosition();
        RefreshCurTalentInfo();
    }

    private void OnGuildInfoUpdate(GuildInfo _info)
    {
        foreach (var item in mListGuildTalentUI)
        {
            item.RefreshUI();
        }
        OnRefreshUI();
    }

    private void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
                //贡献点变化
            case TeamAttribute.guild_contribution:
                // Only the cost label reacts to a change in the player's contribution; other
                // attributes are ignored.
                OnRefreshCost();
                break;
            default:
                break;
        }
    }

    private void OnGuildTalentAttributeChange(GuildTalentInfo _info, GuildTalentAttribute _attri)
    {
        foreach (var item in mListGuildTalentUI)
        {
            if (item.nowInfo == _info)
            {
                item.RefreshUI();
            }
        }

        // Matching rows are refreshed for any talent change, but the whole window reloads only
        // when the changed talent is the selected one.
        if (mGuildTalentInfo == _info)
        {
            OnRefreshUI();
        }
    }

    private void OnClickChooseGuildTalent(GuildTalentInfo _info)
    {
        // Clicking the talent that is already selected does nothing.
        if (mGuildTalentInfo != _info)
        {
            mGuildTalentInfo = _info;
            RefreshCurTalentInfo();
            foreach (var item in mListGuildTalentUI)
            {
                item.RefreshUI();
            }
        }
    }

    private void RefreshCurTalentInfo()
    {
        if (mGuildTalentInfo == null)
        {
            return;
        }

        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        if (guild == null)
        {
            return;
        }
        int maxlv = mGuildTalentInfo.GetMaxLevel(guild.level);

        mLabName.text = mGuildTalentInfo.name;
        mLabLevel.text = mGuildTalentInfo.level.ToString() + "/" + maxlv.ToString();
        mLabGuildLevel.text = GuildManager.Instance.GetMyGuild().level.ToString();
        mLabDes.text = mGuildTalentInfo.GetDetailDes();

        // The flag shows only while the guild level is below the configured maximum guild level.
        Utils.SetActive(mLabFlag, guild.level < GameParamData.Instance.guildMaxLevel);

        // There are three cases. A maximum of 0 shows text 1008 with the talent's opening level. A
        // current level equal to the maximum shows text 2844 and hides the upgrade part. Otherwise
        // the upgrade part shows with its cost, e.g. level 3 with a maximum of 5 shows the cost of
        // level 4.
        if (maxlv == 0)
        {
            Utils.SetActive(mLabLimit, true);
            Utils.SetActive(mTrLevelUp, false);
            mLabLimit.text = LanguageManager.Instance.GetLanguage(1008, mGuildTalentInfo.GetOpenLevel());
        }
        else
        {
            if (maxlv == mGuildTalentInfo.level)
            {
                Utils.SetActive(mLabLimit,true);
                Utils.SetActive(mTrLevelUp, false);
                mLabLimit.text = LanguageManager.Instance.GetLanguage(2844);
            }
            else
            {
                Utils.SetActive(mLabLimit, false);
                Utils.SetActive(mTrLevelUp, true);
                OnRefreshCost();
            }
        }

    }

    private void OnRefreshCost()
    {
        if (mGuildTalentInfo == null)
        {
            return;
        }

        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        if (guild == null)
        {
            return;
        }

        // The cost record is keyed by the next level number alone, e.g. level 3 reads record 4;
        // the key does not include the talent, and a missing record leaves the cost blank.
        GuildTalentLevelData gtlInfo = LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(mGuildTalentInfo.level+1);
        if (gtlInfo != null)
        {
            // N0 formats with group separators and no decimals, e.g. 12500 becomes "12,500" under
            // an English culture.
            mLabCost.text = gtlInfo.contribution.ToString("N0");
        }
        else
        {
            mLabCost.text = string.Empty;
        }

    }

    #region UI事件

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuildTalentWindow>();
    }

    public void OnClickLevelUp()
    {
        if (mGuildTalentInfo == null)
        {
            return;
        }

        GuildInfo guild = GuildManager.Instance.GetMyGuild();
        if (guild == null)
        {
            return;
        }

        int maxLv = mGuildTalentInfo.GetMaxLevel(guild.level);

        // The checks run in order: a talent already at its maximum shows notice 410, a missing
        // cost record ends silently, and too little player contribution shows notice 108; only
        // then is the request sent with the talent's configID.
        if (maxLv <= mGuildTalentInfo.level)
        {
            GameNotice.ShowNotice(410);
            return;
        }

        GuildTalentLevelData gtlInfo = LoaderManager.Instance.GetConfigData<GuildTalentLevelData>(mGuildTalentInfo.level + 1);
        if (gtlInfo == null)
        {
            return;
        }
        if (gtlInfo.contribution > MyTeamInfo.Instance.guildContribution)
        {
            GameNotice.ShowNotice(108);
            return;
        }
        //升级
        GuildTalentLevelUpReq req = new GuildTalentLevelUpReq();
        req.configid = mGuildTalentInfo.configID;
        NetworkManager.Instance.SendMsgToServer(req);
    }
    #endregion
}
