/*
 * Pops up a list of NPCs on one level and passes the chosen NpcInfo to a callback before closing.
 * The parameters are a LevelInfo at index 0, a bool at index 1 that picks function NPCs or the
 * others, and an Action<NpcInfo> at index 2. The scroll view's init-finished handler hooks each
 * row's click to OnSelectNpc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 点击npc弹出菜单
/// </summary>
public class CityMapPopMenuWindow : MyWindow
{
    private BetterScrollView mScrollView;

    private LevelInfo mLevelInfo;
    private bool mbFun;
    private Action<NpcInfo> actionCallBack;

    #region 系统函数
    protected override void OnInitWindow()
    {
        mbIndependent = true;
        mScrollView = transform.Find("scroll").GetComponent<BetterScrollView>();
        mScrollView.OnScrollInitFinish = (_list) =>
        {
            foreach (BetterScrollObject obj in _list)
            {
                CityMapNpcSelectItemUI ui = (CityMapNpcSelectItemUI)obj;
                // Rows hand back the SimpleSelectInfo wrapper, and its param is unwrapped to the
                // NpcInfo stored in OnOpenWindow. A null wrapper is ignored.
                ui.actionClickSelect = (a) =>
                {
                    if (a != null)
                        OnSelectNpc((NpcInfo)a.param);
                };
            }
        };
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mLevelInfo = (LevelInfo)_params[0];
        mbFun = (bool)_params[1];
        actionCallBack = (Action<NpcInfo>)_params[2];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        List<NpcInfo> nodeList = mLevelInfo.GetNodeList();
        List<SimpleSelectInfo> list = new List<SimpleSelectInfo>();

        foreach (NpcInfo info in nodeList)
        {
            // This parses as (mapShowType == func) == mbFun. With mbFun set to true, only function
            // NPCs are kept; with false, every NPC that is not a function NPC is kept.
            if (info.mapShowType == DraviLix.NpcMapShowType.func == mbFun)
            {
                // The name becomes the row label, and the NpcInfo rides in param, where
                // CityMapNpcSelectItemUI casts it back.
                SimpleSelectInfo selectInfo = new SimpleSelectInfo(info.name, info, SimpleSelectInfoType.all);
                list.Add(selectInfo);
            }
        }
        mScrollView.ClearData();
        mScrollView.AddItemList(list);
        mScrollView.ResetPosition();
    }


    protected override void OnCloseWindow()
    {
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
    #endregion

    #region 按钮回调


    /// <summary>
    /// The window closes even when no callback was given.
    /// </summary>
    private void OnSelectNpc(NpcInfo _info)
    {
        if (actionCallBack != null)
        {
            actionCallBack(_info);
        }
        UIManager.Instance.CloseWindow<CityMapPopMenuWindow>();
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<CityMapPopMenuWindow>();
    }

    #endregion

}
