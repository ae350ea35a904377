/*
 * Scroll-list cell that shows one skill's icon with pooled particle 1016 parented under mEffect.
 * Each rebind triggers OnChange, which refreshes the icon and effect, and a click passes the bound
 * SkillInfo to actionOnClickSkillIcon.
 */
using System;
using UnityEngine;

public class ChangeCareerSkillUI : BetterScrollObject
{
	public	System.Action<SkillInfo> actionOnClickSkillIcon;

	public 	UISprite 		mSprIcon;
	public	UIEffect		mEffect;
	ParticleCtrl mParticleEffect;
	protected override void OnInit ()
	{
	}
	/// <summary>
	/// An explicit cast, so Data of another type throws InvalidCastException.
	/// </summary>
	public	SkillInfo nowSkillInfo
	{
		get 
		{ 
			if (Data != null)
				return (SkillInfo)Data;
			return null;
		}
	}
	protected override void OnChange ()
	{
		OnRefreshUI();
	}
	void OnRefreshUI()
	{
		if (nowSkillInfo != null)
		{
			mSprIcon.spriteName = nowSkillInfo.icon;
			ShowEffect();
		}
	}

	/// <summary>
	/// 显示光效
	/// </summary>
	void ShowEffect()
	{
		// The particle is taken once and reused, while its layer and parent are set again on every
		// refresh.
		if (mParticleEffect == null)
		{
			mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1016, true);
		}
	
		Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
		Utils.SetTransParent(mParticleEffect.gameObject, mEffect.transform);
		mParticleEffect.TurnOn = true;
		mParticleEffect.gameObject.SetActive(true);

		mEffect.UpdateUIEffect();
	}
	/// <summary>
	/// Returning the particle and clearing the field lets ShowEffect take a new one later.
	/// </summary>
	public void ReverEffect()
	{
		if (mParticleEffect != null)
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(1016, mParticleEffect);
			mParticleEffect = null;
		}
	}
	public void OnClickSkillIcon()
	{
		if (actionOnClickSkillIcon != null)
			actionOnClickSkillIcon(nowSkillInfo);
	}
}
