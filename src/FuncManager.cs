/*
 * Tracks which game functions are unlocked as bits of one long, and shows or hides their UI nodes
 * to match. Init publishes the instance. InitGrid and InitGridLeft take the grids and sync each
 * node's visibility at once, and onUpdate ticks whichever grids are still set until Clear drops
 * them. Assigning guideFunFlag records the previous mask so isShowEffect can report changed bits.
 * SetGuideFunFlag raises actionFunOpen and, when the sign-in bit changed outside both PK-server
 * checks and the team has not signed, arms the sign flag and raises actionSignOpen.
 */
using System;
using System.Collections.Generic;
using DraviLix;

public class FuncManager : IGameData
{
    public static FuncManager Instance = null;

    public Action<bool> actionMenuChange;
    public Action actionFunOpen;
    public Action actionSignOpen;

    private GuideFunGird funcGrid = null;    //功能区功能的时刻表
    private GuideFunGird otherGrid = null;   //游邀排行活动区功能的时刻表
    private GuideFunGird leftGrid = null;    //左边功能的时刻表
    public bool TaskOpenUI = true;
    public bool TaskRecoveyOpenUI = true;
    public bool LeftFuncUIOpen = true;
    public bool BottomNormalFuncOpen = true;
    public bool TownTeamUIOpen = true;

    private List<GuideFunType> flyFunList = new List<GuideFunType>();

    /// <summary>
    /// Bit n set means function type n is open.
    /// </summary>
    private long mGuideFunFlag;
    private long oldFlag = 0;

    /// <summary>
    /// Set true only by SetGuideFunFlag's sign-in check; nothing here clears it except a
    /// SetOpSignFlag call.
    /// </summary>
    private bool mCanOpSignWnd = false; 

    public void Init()
    {
        Instance = this;
    }
 
    public void InitGrid(GuideFunGird funcGrid, GuideFunGird otherGrid)
    {
        this.funcGrid = funcGrid;
        this.otherGrid = otherGrid;

        updateOpenFunc(this.otherGrid);
        updateOpenFunc(this.funcGrid);
    }
    public void InitGridLeft(GuideFunGird leftGrid)
    {
        this.leftGrid = leftGrid;

        updateOpenFunc(this.leftGrid);
    }

    /// <summary>
    /// Sets each node active exactly when its function bit is open; the grid must be non-null
    /// because its list is read without a check.
    /// </summary>
    private void updateOpenFunc(GuideFunGird grid)
    {
        int i = 0;
        List<GuideFunGird.FunNode> list = grid.getFunNodeList();
        for (i = 0; i < list.Count; i++)
        {
            GuideFunGird.FunNode node = list[i];
            if (this.HasOpen(node.funType))
            {
                Utils.SetActive(node.trans, true);
            }
            else
            {
                Utils.SetActive(node.trans, false);
            }
        }
    }

    public void Clear()
    {
        funcGrid = null;
        otherGrid = null;
        leftGrid = null;
    }

    public long guideFunFlag
    {
        get { return mGuideFunFlag; }
        // Only a real change overwrites oldFlag, so reassigning the same mask keeps the last
        // change visible to isShowEffect; calling SetGuideFunFlag directly leaves oldFlag as it
        // was.
        set
        {
            if (mGuideFunFlag != value)
            {
                oldFlag = mGuideFunFlag;
                SetGuideFunFlag(value);
            }
        }
    }

    public void SetGuideFunFlag(long _flag)
    {
        mGuideFunFlag = _flag;
        if (null != actionFunOpen)
        {
            actionFunOpen();
        }
        //判断是否可签到，此处Open为签到且Sign为否
        if (!GameUtils.IsCurLevelServerPk(ServiceMapType.normal) &&
            !GameUtils.IsServerPk(ServiceMapType.normal) &&
            !MyTeamInfo.Instance.hasSigned &&
            isShowEffect(GuideFunType.activity_sgin))
        {       
             SetOpSignFlag(true);  
             if (null != actionSignOpen)
             {
                 actionSignOpen();
             }
        }
    }
    /// <returns>false关闭，true打开</returns>
    public bool HasOpen(GuideFunType _funType)
    {
        if (_funType == GuideFunType.none)
        {
            return true;
        }
        else
        {
            // For example, mask 10 (binary 1010) opens types 1 and 3, while type 2 gives 1010 &
            // 0100 = 0, so it is closed.
            return (mGuideFunFlag & ((long)1 << (int)_funType)) > 0;
        }
    }

    public bool isShowEffect(GuideFunType _funType)
    {
        // XOR keeps only bits that differ between the old and new masks, so a function counts as
        // changed whether it was just opened or just closed; old 0101 and new 0111 flag only type
        // 1.
        return ((mGuideFunFlag ^ oldFlag) & ((long)1 << (int)_funType)) > 0;
    }

    public void onUpdate()
    {
        if (funcGrid != null)
        {
            funcGrid.OnUpdate();
        }
        if (otherGrid != null)
        {
            otherGrid.OnUpdate();
        }
        if (leftGrid != null)
        {
            leftGrid.OnUpdate();
        }
    }

    public void SetOpSignFlag(bool Op)
    {
        mCanOpSignWnd = Op;
    }

    public bool canOpSignWnd()
    {
        return mCanOpSignWnd;
    }
}
