/*
 * A scroll-list item that shows one NPC function entry: its name, an optional icon, a blue or
 * green button style, and a pooled particle effect when the entry's configId is in the list
 * returned by showEffectFlag. OnChange redraws through RefreshUI, and clicks pass the current
 * entry to actionClickOp. showEffectFlag must be assigned before a refresh, because RefreshUI
 * calls it without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate List<int> GetShowEffectNpcfunIDList();

public class NpcFunUI : BetterScrollObject
{
	public Action<NpcFunInfo> actionClickOp;

	public GetShowEffectNpcfunIDList showEffectFlag;

	public UILabel mLabName;

	public UISprite mSprIcon;

	public UISprite mSprBtnBk;

	public GameObject mGoEffect;

	private UIEffect mEffect;

	private StraightAround mAroundEffect;

	private ParticleCtrl mParticleEffect;

	public NpcFunInfo nowNpcFunData
	{
		get
		{
			if (Data != null)
			{
				return (NpcFunInfo)Data;
			}
			return null;
		}
	}

	protected override void OnInit()
	{
	}

	protected override void OnChange()
	{
		RefreshUI();
	}

	public void RefreshUI()
	{
		NpcFunInfo nowNpcFunData = this.nowNpcFunData;
		if (nowNpcFunData != null)
		{
			mLabName.text = nowNpcFunData.funStr;
			Utils.SetActive(mSprIcon, !string.IsNullOrEmpty(nowNpcFunData.btnShowIconAtlas));
			if (!string.IsNullOrEmpty(nowNpcFunData.btnShowIconAtlas))
			{
				mSprIcon.SetAtlasAndSpriteName(nowNpcFunData.btnShowIconAtlas, nowNpcFunData.btnShowIcon);
			}
			if (nowNpcFunData.IsBlue)
			{
				mSprBtnBk.spriteName = "blue_btn_1";
				mLabName.color = GameUtils.blueBtnTextColor;
				mLabName.effectColor = GameUtils.blueBtnEffectColor;
			}
			else
			{
				mLabName.effectColor = GameUtils.greenEffectColor;
				mLabName.color = GameUtils.greenTextColor;
				mSprBtnBk.spriteName = "green_btn_1";
			}
			// num only ends up 0 or 1, because the loop stops at the first match. The delegate is
			// called twice: once for the null test and once to iterate.
			int num = 0;
			if (showEffectFlag() != null)
			{
				foreach (int item in showEffectFlag())
				{
					if (item == nowNpcFunData.configId)
					{
						num++;
						break;
					}
				}
				if (num == 0)
				{
					ReverEffect();
				}
				else
				{
					ShowEffect();
				}
			}
			else
			{
				ReverEffect();
			}
		}
	}

	private void ShowEffect()
	{
		// The effect holder and the StraightAround component are created on the first show only,
		// then reused.
		if (mEffect == null)
		{
			mEffect = GameUtils.GetUIEffect(mGoEffect, 100);
			mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
		}
		// The held particle is passed in and the result is stored, so ReverEffect can later return
		// it to the pool under the same id.
		mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mEffect, 509);
		mAroundEffect.SetTarget(mSprBtnBk.transform);
	}

	public void ReverEffect()
	{
		// Clearing mParticleEffect after the pool return keeps a second call from returning the
		// same particle again.
		if (mParticleEffect != null)
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
			if (mEffect != null)
			{
				mEffect.ClearMat(null);
			}
			mParticleEffect = null;
		}
	}

	public void OnClickFun()
	{
		if (actionClickOp != null)
		{
			actionClickOp(nowNpcFunData);
		}
	}
}
