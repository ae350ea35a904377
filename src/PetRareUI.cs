/*
 * Shows a particle effect scaled to a host widget through GameUtils.ShowUIEffect under id 1030,
 * and returns it to ParticleCtrlPool under that same id when reverted.
 */
using UnityEngine;

public class PetRareUI : MonoBehaviour {

    public UIEffect mEffect;
    ParticleCtrl mParticle;

    void Awake()
    {
    }

    public void Refresh(int width, int height, int depth)
    {
        // Scale is pixel size divided by 100, so an 80x60 icon gives 0.8x0.6; the depth argument
        // is not used.
        mEffect.transform.localScale = new Vector3(width / 100f, height / 100f);
        ShowEffect();
    }

    void ShowEffect()
    {
        mParticle = GameUtils.ShowUIEffect(mParticle, mEffect, 1030);
    }

    public void ReverEffect()
    {
        // Without this guard a second revert would pass null to the pool.
        if (mParticle == null) { return; }

        ParticleCtrlPool.Instance.RevertParticleCtrl(1030, mParticle);

        if (mEffect != null)
        {
            mEffect.ClearMat(mParticle.gameObject);
        }

        mParticle = null;
    }
}
