/*
 * Top-bar window that shows the currency counters chosen by the EasyBuyOpType passed in its
 * parameter list. On open it copies isIndependent into mbIndependent, restarts the top tween,
 * slides datatr toward the function button and rebuilds mListBuyType from mtype. UpdateAttributeUI
 * then binds one EasyBuySetValue per chosen type and hides the remaining counters. Any team
 * attribute change redraws the counters, and a skill temporary-value change is forwarded to every
 * counter's RefreshTmpValue. The add and more buttons return early when either server PK check is
 * true.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class EasyBuyWindow : MyWindow
{
    public UIGrid mGrid;
	public Transform datatr;
	public TweenPosition mTweenTop;
	public Transform mTrFunBtn;

	//属性
	private Vector3 oldPos;
	private EasyBuyOpType mtype;
	/// <summary>
	/// Filled from outside this code. UpdateAttributeUI indexes it by position, so it needs at
	/// least three entries, which is the longest list RefreshUI builds (normal and live).
	/// </summary>
	public List<EasyBuySetValue> mListValue = new List<EasyBuySetValue>();
	private List<EasyBuyType> mListBuyType = new List<EasyBuyType>();
	private bool isIndependent;

    protected override void OnInitWindow()
	{
		oldPos = datatr.localPosition;
    }

	protected override List<object> OnGetWndParamList()
	{
		// The order must match OnSetWndParamList: index 0 is the op type and index 1 is the
		// independence flag.
		return new List<object>{mtype,isIndependent};
	}

    protected override void OnSetWndParamList(List<object> _params)
	{
		// The casts throw if the list has fewer than two entries or holds other types.
		mtype = (EasyBuyOpType)_params[0];
		isIndependent = (bool)_params[1];
	}

    protected override void OnOperateRelatedWindow()
    {
        
    }

	protected override void OnOpenWindow()
	{
		mbIndependent = isIndependent;
		mTweenTop.ResetToBeginning();
		// Moves the data panel over 0.5 seconds to the function button's local position.
		TweenPosition.Begin(datatr.gameObject,0.5f,mTrFunBtn.localPosition);
		RefreshUI();
    }

	protected override void OnCloseWindow()
	{

    }

	protected override void OnRegisterEvent()
	{
		// Added here and removed in OnUnRegister with the same handlers, so the singletons stop
		// calling the window once it unregisters.
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
		SkillManager.Instance.actionTmpLevelValue += OnSkillTmpValueChagne;
	}

	protected override void OnUnRegister()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
		SkillManager.Instance.actionTmpLevelValue -= OnSkillTmpValueChagne;
	}

    protected override void OnUpdate()
    {
        
    }

	private void RefreshUI()
	{
		// Cleared so each refresh rebuilds the list from the current mtype. An op type with no
		// case leaves the list empty, which hides every counter.
		mListBuyType.Clear();
		switch(mtype)
		{
			case EasyBuyOpType.normal:
				mListBuyType.Add(EasyBuyType.money);
				mListBuyType.Add(EasyBuyType.mallmoney);
				mListBuyType.Add(EasyBuyType.gold);
				break;
			case EasyBuyOpType.kind:
				mListBuyType.Add(EasyBuyType.kind);
				break;
			case EasyBuyOpType.guildcontribution:
				// guildcontribution and guildcup both list the same two counters in the same
				// order.
				mListBuyType.Add(EasyBuyType.guildcup);
				mListBuyType.Add(EasyBuyType.guildcontribution);
				break;
			case EasyBuyOpType.guildcup:
				mListBuyType.Add(EasyBuyType.guildcup);
				mListBuyType.Add(EasyBuyType.guildcontribution);
				break;
			case EasyBuyOpType.honor:
				mListBuyType.Add(EasyBuyType.honor);
                break;
            case EasyBuyOpType.live:
                mListBuyType.Add(EasyBuyType.vp);
                mListBuyType.Add(EasyBuyType.money);
                mListBuyType.Add(EasyBuyType.gold);
                break;
            case EasyBuyOpType.collect:
                mListBuyType.Add(EasyBuyType.vp);
                break;
            case EasyBuyOpType.petPoint:
                mListBuyType.Add(EasyBuyType.money);
                mListBuyType.Add(EasyBuyType.petPoint);
                break;
        }

		UpdateAttributeUI();
    }

	//属性改变
	private void OnTeamAttributeChange(TeamAttribute _attr,int _old,int _new)
	{
		// The arguments are ignored, and any attribute change redraws every shown counter.
		UpdateAttributeUI();
	}

    //技能临时值改变
    private void OnSkillTmpValueChagne(int value)
    {
        foreach (var item in mListValue)
        {
            // Each counter decides from its own stored type whether to react, hidden counters
            // included.
            item.RefreshTmpValue(value);
        }
    }

	//更新金币显示
	private void UpdateAttributeUI()
	{   
        // Counter i shows mListBuyType[i], so the on-screen order follows the Add order in
        // RefreshUI.
        for (int i = 0;i < mListBuyType.Count;i++)
        {
			Utils.SetActive(mListValue[i].tr,true);
            mListValue[i].RefreshUI(mListBuyType[i]);
        }

		// Hides counters left over from a longer list, e.g. after switching from normal (three) to
		// kind (one).
		for(int i = mListBuyType.Count;i < mListValue.Count;i++)
		{
			Utils.SetActive(mListValue[i].tr,false);
		}

		mGrid.Reposition();
	}

	//添加金币
	public void OnClickAddGold()
	{
		//检测关卡
		if(GameUtils.IsServerPk())
		{
			return;
		}

		if(GameUtils.IsCurLevelServerPk())
		{
			return;
		}
	}

	//添加礼金
	public void OnClickAddMallMoney()
	{
		//检测关卡
		if(GameUtils.IsServerPk())
		{
			return;
		}

		if(GameUtils.IsCurLevelServerPk())
		{
			return;
		}

        UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.store, 10000 });
	}

	//添加金钱
	public void OnClickAddMoney()
	{
		//检测关卡
		if(GameUtils.IsServerPk())
		{
			return;
		}

		if(GameUtils.IsCurLevelServerPk())
		{
			return;
		}

		// Opens the auction house on its recharge page, passing BuyPage.buy as the second
		// parameter.
		UIManager.Instance.OpenWindowByParamList<AuctionHouseWindow>(new List<object> { AuctionHousePage.recharge, BuyPage.buy });
	}

	public void OnClickMore()
	{
		//检测关卡
		if(GameUtils.IsServerPk())
		{
			return;
		}

		if(GameUtils.IsCurLevelServerPk())
		{
			return;
		}

		UIManager.Instance.OpenWindow<EasyBuyMoreWindow>();
	}
}
