/*
 * Fills one team slot of the climb tower confirm list with the team's name, career icon, level
 * coloured by career quality, head icon, and either a wait mark or a ready mark. SetMultiTeamInfo
 * chooses the team for a zero-based slot index, fills the widgets and then calls RefreshState.
 * RefreshState sets the marks from ClimbTowerManager, and the window calls it again whenever ready
 * states change.
 */
using UnityEngine;
using System;

/** 多队伍精简版UI    */
public class ClimbTowerTeamUI : MonoBehaviour
{
    #region 回调
    public Action<ClimbTowerTeamUI> actionClickTeamPos;
    public Action<bool, ClimbTowerTeamUI> actionPressMultiTeamUI;
    #endregion

    #region 界面组件
    public Transform mTrCombater;           // 队伍战斗显示父对象
    public UISprite mSpHeadIcon;            // 头像
    public UILabel mLabName;                // 名字
    public UILabel mLabCareer;              // 职业
    public UILabel mLabLevel;               // 等级
    public UILabel mLabTeamPosName;         // 队伍位置名字
    public Transform mTrParterFlag;         // 找伙伴标识

    public Transform mTrBk;                 // 底板图片
    public UISprite mSpCareer;              // 职业图片
    public Transform mTrWaitState;          // 等待状态
    public Transform mTrReadyState;         // 准备就绪状态
    #endregion

    #region 变量
    private MultiTeamInfo mMultiTeamInfo;

    /// <summary>
    /// Zero-based slot index; the team shown for it is the one at position mPos + 1.
    /// </summary>
    private int mPos;                       // 展示的位置
    private TeamInfo mTeamInfo;             // 队伍信息

    /// <summary>
    /// The shown team's master partner, exposed through the partner property.
    /// </summary>
    private PartnerInfo p;
    #endregion

    void Awake()
    {

    }



    public int pos
    {
        get { return mPos; }
    }

    public TeamInfo teamInfo
    {
        get
        {
            return mTeamInfo;
        }
    }

    public PartnerInfo partner
    {
        get
        {
            return p;
        }
    }

    /** 数据刷新界面   */
    public void SetMultiTeamInfo(MultiTeamInfo _multiteaminfo, int _pos)
    {
        mMultiTeamInfo = _multiteaminfo;
        mPos = _pos;

        // Cleared first so that a slot without a team hides its content instead of keeping the
        // previous team.
        mTeamInfo = null;

        // Without multi-team info, only slot 0 shows a team, the player's own MyTeamInfo, and
        // every other slot stays empty.
        if (_multiteaminfo == null)
        {
            if (_pos == 0)
            {
                mTeamInfo = MyTeamInfo.Instance;
            }
        }
        else
        {
            // Positions are one-based, so slot 0 maps to position 1 and slot 2 maps to position 3.
            mTeamInfo = _multiteaminfo.GetTeamByPos(_pos + 1);
        }

        if (mTeamInfo != null)
        {
            Utils.SetActive(mTrCombater, true);

            mLabName.text = mTeamInfo.name;
            mSpCareer.spriteName = mTeamInfo.careerIcon;
            mLabLevel.text = mTeamInfo.townLevel.ToString();
            CareerData carrerdate = LoaderManager.Instance.GetConfigData<CareerData>(mTeamInfo.career);
            // When the career has no CareerData, the level text keeps its current colour.
            if (carrerdate != null)
            {
                mLabLevel.color = GameUtils.GetQualityColor(carrerdate.qualityCount);
            }

            p = mTeamInfo.masterPartner;
            mSpHeadIcon.spriteName = mTeamInfo.icon;
        }
        else
        {
            Utils.SetActive(mTrCombater, false);
        }

        RefreshState();
    }

    /** 刷新投票状态   */
    public void RefreshState()
    {
        // An empty slot leaves both marks as they were.
        if (mTeamInfo != null)
        {
            if (ClimbTowerManager.Instance.isTeamReady(mTeamInfo.id))
            {
                Utils.SetActive(mTrWaitState, false);
                Utils.SetActive(mTrReadyState, true);
            }
            else
            {
                Utils.SetActive(mTrWaitState, true);
                Utils.SetActive(mTrReadyState, false);
            }
        }
    }
}
