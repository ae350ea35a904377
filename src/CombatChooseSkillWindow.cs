/*
 * Offers the acting combatant's combat skills for a pick, and in auto mode also defend and the
 * bomb items from the bag. The opener passes the combatant, a callback and the auto flag. Each
 * open shows the combatant's MP and rebuilds the entry list, where each entry pairs an item, a
 * skill or neither. Rows reach the combatant through a delegate and report taps and presses here:
 * a tap hands the entry to the callback and closes the window, and a held press opens skill or
 * item tips after half a second and then every 0.2 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// 选择技能战斗窗口
/// </summary>
public class CombatChooseSkillWindow : MyWindow
{
    BetterScrollView mBetterScrollView;
    UILabel mLabCombatMp;
    WinCtrl mWinCtrl;
    Action<WinCtrl, ItemSkillOpData> mCallBack;
    /// <summary>
    /// Set from window parameter index 2; defend and bomb entries join the list only when it is
    /// true.
    /// </summary>
    bool isAutoState;
    ItemSkillOpData mItemSkillOpData;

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
        mLabCombatMp = tr.Find("combatmp").GetComponent<UILabel>();
        mBetterScrollView = tr.Find("scroll").GetComponent<BetterScrollView>();
        mBetterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject obj in _list)
            {
                CombatSkillUI objScript = (obj as CombatSkillUI);
                objScript.actionUseSkill = OnClickChooseSkill;
                objScript.actionPressSkillInfo = OnPressShowTips;
                // Read at call time, so rows see the combatant from the latest window parameters,
                // not the one present when they were built.
                objScript.OnGetWinCtrl = () =>
                {
                    return mWinCtrl;
                };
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
        // Index 0 is the combatant, index 1 the callback and index 2 a boxed bool; a missing or
        // mistyped entry throws.
        mWinCtrl = (WinCtrl)_params[0];
        mCallBack = (Action<WinCtrl, ItemSkillOpData>)_params[1];
        isAutoState = (bool)_params[2];

        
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
        // Text 1807 of the language table is filled with the current and maximum MP.
        mLabCombatMp.text = LanguageManager.Instance.GetLanguage(1807, mWinCtrl.mp.ToString(), mWinCtrl.maxMp.ToString());
        List<SkillInfo> skilllist = mWinCtrl.info.GetCombatSkill();
        
        List<ItemSkillOpData> newlist = new List<ItemSkillOpData>();
        for (int i = 0; i < skilllist.Count; i++)
        {
            // A skill entry carries the skill and no item.
            ItemSkillOpData data = new ItemSkillOpData(null,skilllist[i]);
            newlist.Add(data); 
        }

        bool showMenuSkill = false;
        if ( isAutoState == true)
        {
            showMenuSkill = true;
            
        }

        if (showMenuSkill)
        {
            // An entry with neither item nor skill stands for defend. It goes at index 1, right
            // after the first skill; with no skills at all, it goes first.
            ItemSkillOpData data = new ItemSkillOpData(null, null);
            newlist.Insert(Math.Min(1, newlist.Count), data);

            // Example: skills A, B, C and two bombs in the bag give A, defend, B, C, bomb, bomb.
            // Each bomb entry carries the item and no skill.
            List<ItemInfo> listTemp = BagManager.Instance.GetItemInfoListByType(ItemSubType.boom);
            for (int i = 0; i < listTemp.Count; i++)
            {
                ItemSkillOpData itemData = new ItemSkillOpData(listTemp[i], null);
                newlist.Add(itemData);
            }

        }

        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList< ItemSkillOpData>(newlist);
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

        // Tips first open near 0.7 s after a press and then about every 0.2 s while press stays
        // true.
        if (press && mEnterPress > 0.5f )
        {
            mTime += Time.deltaTime;
            mLimitTime -= Time.deltaTime;
            if (mLimitTime < 0)
            {
                mLimitTime = 0.2f;
                ShowSkillTips();
            }
            
        }
        

    }

    ///按键点击事件

    public void OnClickClose()
    {
        OnClose();
    }

    //点击选择技能
    private void OnClickChooseSkill(ItemSkillOpData _data)
    {
        if (mCallBack != null)
        {
            mCallBack(mWinCtrl, _data);
        }
        // The window closes even without a callback.
        OnClose();
    }

    //显示技能信息
    private void OnPressShowTips(bool _isPress, ItemSkillOpData _info)
    {
        // Every press and release restarts both timers; a release sets press to false and stops
        // the tips.
        mItemSkillOpData = _info;
        press = _isPress;
        mTime = 0;
        mEnterPress = 0;
    }

    //tips关闭
    private void OnClose()
    {
        UIManager.Instance.CloseWindow<CombatChooseSkillWindow>(false);
    }

    /// <summary>
    /// 动画结束
    /// </summary>
    public void onTweenOver()
    {

    }

    public void ShowSkillTips()
    {
        // Skill tips are built with the team's master partner whichever row was pressed. An entry
        // holding neither skill nor item opens no tips.
        if (mItemSkillOpData.skillinfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>() { mItemSkillOpData.skillinfo, MyTeamInfo.Instance.masterPartner,false,null}, false);
        }
        if (mItemSkillOpData.iteminfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { mItemSkillOpData.iteminfo, ItemTipsOpenType.notbag, false }, false);
        }
    }

    

}
