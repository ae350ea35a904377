/*
 * Shows one assist-skill icon in the partner detail's skill list and plays a pooled particle
 * effect under it. The owning window must set nowPet before data is bound, because SetSkillUI
 * calls it first. The partner it returns is kept for the skill tips window opened on click.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandBookPetSkillUI : BetterScrollObject
{
	public UISprite mSprIcon;

	public GameObject mGoEffect;

	private UIEffect mUIEffect;

	public GetCurHandBookPet nowPet;

	private PartnerInfo mPartner;

	private ParticleCtrl mParticleEffect;

	protected override void OnInit()
	{
	}

	public SkillInfo mSkillInfo
	{
		get
		{
			if (Data != null)
			{
				return (SkillInfo)Data;
			}
			return null;
		}
	}

	protected override void OnChange()
	{
		this.SetSkillUI();
	}

	public void SetSkillUI()
	{
		this.mPartner = this.nowPet();
		if (this.mPartner == null || this.mSkillInfo == null)
		{
			return;
		}
		this.mSprIcon.spriteName = this.mSkillInfo.icon;
		this.ShowEffect();
	}

	private void ShowEffect()
	{
		// The effect is fetched from the pool once and reused on later refreshes. ReverEffect
		// returns it and clears the field, so the next ShowEffect fetches a fresh one.
		if (this.mParticleEffect == null)
		{
			if (this.mUIEffect == null)
			{
				this.mUIEffect = GameUtils.GetUIEffect(this.mGoEffect, 100);
			}
			this.mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1016, true);
			if (this.mParticleEffect != null)
			{
				Utils.SetLayer(this.mParticleEffect.gameObject, LayerManager.uiLayer);
				Utils.SetTransParent(this.mParticleEffect.cacheTrans, this.mGoEffect);
			}
		}
		if (this.mParticleEffect == null)
		{
			return;
		}
		this.mParticleEffect.TurnOn = true;
		this.mParticleEffect.gameObject.SetActive(true);
	}

	public void ReverEffect()
	{
		if (this.mParticleEffect != null)
		{
			ParticleCtrlPool.Instance.RevertParticleCtrl(1016, this.mParticleEffect);
			this.mParticleEffect = null;
		}
	}

	public void OnClickSkill()
	{
		UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>
		{
			this.mSkillInfo,
			this.mPartner,
			false,
			null
		}, false);
	}
}
