/*
 * Lists the partners that can be summoned in combat so the player can pick one. The opener passes
 * the acting combatant and a callback. Each open fetches the partner list from CombatStage and
 * fills the scroll view, and each created row is wired to this window's tap and press handlers. A
 * tap hands the chosen partner to the callback and closes the window, while a held press opens the
 * partner's tips after half a second and again every 0.2 seconds until release.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 选择召唤伙伴界面
/// </summary>
public class CombatChoosePartnerWindow : MyWindow
{
    BetterScrollView mBetterScrollView;
    Transform mTrEmpty;
    WinCtrl mWinCtrl; 
    Action<WinCtrl, CombatPartnerInfo> mCallBack;

    CombatPartnerInfo mCombatPartnerInfo;
    private float mTime;
    float mLimitTime = 0.2f;
    private float mEnterPress;
    private bool press;
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        Transform tr = this.transform.Find("down/data");
        mTrEmpty = tr.Find("empty");
        mBetterScrollView = tr.Find("scroll").GetComponent<BetterScrollView>();
        mBetterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject obj in _list)
            {
                CombatPartnerUI objScript = (obj as CombatPartnerUI);
                objScript.actionSummonPartner = OnClickSummonPartner;
                objScript.actionPressCombatPartner = OnPressSummonPartner;

            }

        };

    }
    /// <summary>
    /// 获取用于打开窗口的参数
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    /// <summary>
    /// 设置窗口参数
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 is the acting combatant and index 1 the callback.
        mWinCtrl = (WinCtrl)_params[0];
        mCallBack = (Action<WinCtrl, CombatPartnerInfo>)_params[1];
    }

    /// <summary>
    /// 操作相关联窗口
    /// </summary>
    protected override void OnOperateRelatedWindow()
    {

    }

    /// <summary>
    /// 打开
    /// </summary>
    protected override void OnOpenWindow()
    {
        OnRefreshPetList();
        
    }

    /// <summary>
    /// Replaced on every refresh by the list CombatStage returns.
    /// </summary>
    private List<CombatPartnerInfo> list = new List<CombatPartnerInfo>();
    private void OnRefreshPetList()
    {
        list = CombatStage.Instance.GetCombatPartnerInfoList();
        // The empty marker shows only when there is no partner to list.
        if (list.Count > 0)
        {
            Utils.SetActive(mTrEmpty, false);
        }
        else
        {
            Utils.SetActive(mTrEmpty, true);
        }
        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList<CombatPartnerInfo>(list);
        mBetterScrollView.ResetPosition();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    protected override void OnCloseWindow()
    {
        
    }

    /// <summary>
    /// 注册事件
    /// </summary>
    protected override void OnRegisterEvent()
    {

    }

    /// <summary>
    /// 反注册事件
    /// </summary>
    protected override void OnUnRegister()
    {

    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void OnUpdate()
    {
        mEnterPress += Time.deltaTime;

        // The press must be held for 0.5 s before the countdown starts. Tips first open near 0.7 s
        // after the press and then about every 0.2 s, until a release sets press to false.
        if (press && mEnterPress > 0.5f )
        {
            mTime += Time.deltaTime;
            mLimitTime -= Time.deltaTime;
            if (mLimitTime < 0)
            {
                mLimitTime = 0.2f;
                ShowPartnerTips();
            }
            
        }
        

    }

    ///按键点击事件
    public void OnClickClose()
    {
        OnClose();
    }

    private void OnClickSummonPartner(CombatPartnerInfo _info)
    {
        if (mCallBack != null)
        {
            mCallBack(mWinCtrl, _info);
        }
        // The window closes even when no callback was given.
        OnClose();
    }

    //显示召唤伙伴信息
    private void OnPressSummonPartner(bool _isPress, CombatPartnerInfo _winPlayer)
    {
        // Stores the pressed row's entry for ShowPartnerTips; every press and release restarts
        // both timers.
        mCombatPartnerInfo = _winPlayer;
        press = _isPress;
        mTime = 0;
        mEnterPress = 0;
        
    }

    void ShowPartnerTips()
    {
        if (mCombatPartnerInfo != null)
        {
            // The tips window receives the entry's partner, not the entry itself.
            UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new List<object>() { mCombatPartnerInfo.partner }, false);
        }
    }

    //tips关闭
    private void OnClose()
    {
        UIManager.Instance.CloseWindow<CombatChoosePartnerWindow>(false);
    }

    
}
