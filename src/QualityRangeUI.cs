/*
 * Fills one quality row with an icon and a percentage label, and switches a pooled particle effect
 * under mGoEffect on or off according to the quality's EquipQualityData row.
 */
using UnityEngine;
using DraviLix;

/// <summary>
/// 品质区
/// </summary>
public class QualityRangeUI : MonoBehaviour
{
    public UISprite mSprIcon;
    public UILabel mLabValue;
    public GameObject mGoEffect;
            
    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;

	void Awake () 
    {
        
	}

    public void RefreshData(string _value, string _icon, int _quality)
    {
        mSprIcon.spriteName = _icon;

        // For example, "35" shows as 35%.
        mLabValue.text = _value+"%";

        // 是否开启特效
        var qualityData=LoaderManager.Instance.GetConfigData<EquipQualityData>(_quality);
        // With no config row for the quality, the effect keeps whatever state it already had.
        if (qualityData == null) return;
        if (qualityData.showEffect > 0)
        {
            RefreshEffect();
        }
        else
        {
            ReverEffect();
        }
    }


    /// <summary>
    /// 刷新特效
    /// </summary>
    private void RefreshEffect()
    {
        // The particle is taken from the pool only once and kept until ReverEffect returns it, so
        // repeated refreshes reuse it.
        if (null == mParticleEffect)
        {
            if (null == mUIEffect)
            {
                mUIEffect = GameUtils.GetUIEffect(mGoEffect);
            }
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl(1029, true);
            if (null != mParticleEffect)
            {
                // 设置层级
                Utils.SetLayer(mParticleEffect.gameObject, LayerManager.uiLayer);
                Utils.SetTransParent(mParticleEffect.cacheTrans, mGoEffect);
            }
        }

        // If the pool hands back nothing, no effect is turned on.
        if (null == mParticleEffect) return;

        mParticleEffect.TurnOn = true;
        mParticleEffect.gameObject.SetActive(true);
        mUIEffect.UpdateUIEffect(null);
    }

    /// <summary>
    /// 回收特效
    /// </summary>
    public void ReverEffect()
    {
        if (null != mParticleEffect)
        {
            // The particle goes back to the pool under the same id it was taken with. Clearing the
            // field makes the next RefreshEffect fetch a fresh one.
            ParticleCtrlPool.Instance.RevertParticleCtrl(1029, mParticleEffect);
            mParticleEffect = null;
        }
    }

}
