/*
 * Lists the combat items of one kind in a scroll view so the player can pick one for a combatant.
 * The opener passes the combatant, the kind and a callback, and each open filters CombatStage's
 * item list into the view. The rows the scroll view creates report taps and presses back here. A
 * tap hands the chosen item to the callback and closes the window, while holding a row shows the
 * item's tips after half a second and repeats every 0.2 seconds until release.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// 选择物品战斗窗口
/// </summary>
public class CombatChooseItemWindow : MyWindow
{
    public enum ChooseItemType
    {
        food, //食物
        grabCard
    }

    UILabel mLabLeftCount; 	//剩余数量
    BetterScrollView mBetterScrollView;
    Transform mTrEmpty; //没有食物

    WinCtrl mWinCtrl;
    Action<WinCtrl, ItemInfo> mCallBack;
    ChooseItemType mChooseItemType;

    ItemInfo mCombatItemInfo;
    private float mTime;
    /// <summary>
    /// Countdown between two tip openings while held. It is reset to 0.2 after each opening but not
    /// on a new press, so the first tips come 0.5 s plus whatever is left of it.
    /// </summary>
    float mLimitTime = 0.2f;
    /// <summary>
    /// Seconds since the last press or release; the countdown runs only once this passes 0.5.
    /// </summary>
    private float mEnterPress;
    private bool press;

    /// <summary>
    /// Row objects handed over by the scroll view once it has built them; GetItemUIByConfigId
    /// searches them.
    /// </summary>
    private List<CombatItemUI> mListitemUI = new List<CombatItemUI>();

    //初始化
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        Transform tr = this.transform.Find("down/data");
        mTrEmpty = tr.Find("empty");
        mBetterScrollView = tr.Find("scroll").GetComponent<BetterScrollView>();

        // The scroll view calls this with the rows it created. Each row is cast to CombatItemUI
        // and wired to this window's tap and press handlers before the guide is refreshed.
        mBetterScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject obj in _list)
            {
                CombatItemUI objScript = (obj as CombatItemUI);
                mListitemUI.Add(objScript);
                objScript.actionUseItem = OnClickUseItem;
                objScript.actionPressCombatItem = OnPressShowTips;
            }
            GuideManager.Instance.UpdateGuide();
        };
        mLabLeftCount = tr.Find("leftcount").GetComponent<UILabel>();

    }

    //获取用于打开窗口的参数
    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    //设置窗口参数
    protected override void OnSetWndParamList(List<object> _params)
    {
        // Index 0 is the acting combatant, index 1 is unboxed as int and cast to the kind, and
        // index 2 is the callback.
        mWinCtrl = (WinCtrl)_params[0];
        mChooseItemType = (ChooseItemType)(int)_params[1];
        mCallBack = (Action<WinCtrl, ItemInfo>)_params[2];
    }

    //操作相关联窗口
    protected override void OnOperateRelatedWindow()
    {

    }

    //打开
    protected override void OnOpenWindow()
    {
        WinPlayer winplayer = mWinCtrl.winPlayer;

        // Shows used against allowed item uses, e.g. "1/3" when one of three uses is spent.
        mLabLeftCount.text = CombatStage.Instance.useItemCount + "/" + CombatStage.Instance.maxItemUseCount;
        // The grabCard list holds only the capture-pet items, the food list every other combat
        // item.
        List<ItemInfo> itemInfoList = CombatStage.Instance.GetCombatItemList().FindAll((ItemInfo a) =>
        {
            return (a.subType == DraviLix.ItemSubType.grabpet) == (mChooseItemType == ChooseItemType.grabCard);
        });
        if (itemInfoList.Count > 0)
        {
            Utils.SetActive(mTrEmpty, false);
        }
        else
        {
            Utils.SetActive(mTrEmpty, true);
        }

        mBetterScrollView.ClearData();
        mBetterScrollView.AddItemList<ItemInfo>(itemInfoList);
        mBetterScrollView.ResetPosition();
    }



    //关闭
    protected override void OnCloseWindow()
    {

    }

    //注册事件
    protected override void OnRegisterEvent()
    {

    }

    //反注册事件
    protected override void OnUnRegister()
    {

    }

    protected override void OnUpdate()
    {
        mEnterPress += Time.deltaTime;

        // Example: a press at 0 s starts the countdown at 0.5 s, from 0.2, so tips first open near
        // 0.7 s and then about every 0.2 s while still held.
        if (press && mEnterPress > 0.5f )
        {
            mTime += Time.deltaTime;
            mLimitTime -= Time.deltaTime;
            if (mLimitTime < 0)
            {
                mLimitTime = 0.2f;
                ShowItemTips();
            }
            
        }
        

    }

    ///按键点击事件

    public void OnClickClose()
    {
        OnClose();
    }

    private void OnClickUseItem(ItemInfo _item)
    {
        // The window closes even when no callback was passed.
        if (mCallBack != null)
        {
            mCallBack(mWinCtrl, _item);
        }
        OnClose();
    }

    //显示物品信息
    private void OnPressShowTips(bool _isPress, ItemInfo _info)
    {
        mCombatItemInfo = _info;
        // A release arrives here with false and stops the repeating tips; both timers restart at
        // every press and release.
        press = _isPress;
        mTime = 0;
        mEnterPress = 0;
        
    }

    void ShowItemTips() 
    {
        if (mCombatItemInfo != null)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { mCombatItemInfo,ItemTipsOpenType.notbag, false }, false);
        }
    }

    /// <summary>
    /// Returns the first row whose current item has the given config ID, or null, skipping rows
    /// without data. The answer follows whatever item each row shows at the moment of the call.
    /// </summary>
    public CombatItemUI GetItemUIByConfigId(int itemId)
    {
        if (mListitemUI.Count == 0)
        {
            return null;
        }

        foreach (CombatItemUI cItem in mListitemUI)
        {
            if (cItem.nowCombatItemInfo!=null)
            {
                if (cItem.nowCombatItemInfo.configID == itemId)
                {
                    return cItem;
                }
            }
        }
        return null;
    }

    //tips关闭
    private void OnClose()
    {
        UIManager.Instance.CloseWindow<CombatChooseItemWindow>(false);
    }
}
