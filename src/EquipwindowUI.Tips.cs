/*
 * Fills a single equipment tip panel from one EquipInfo and plays three UI effects on it. SetTips
 * stores the item and redraws through RefreshShowEquip, which calls ShowFlag first for the
 * strengthen badge and the lock markers. The three effect methods share one UIEffect, created on
 * the first call to any of them. Each method keeps its own ParticleCtrl handle and passes it back
 * into GameUtils.ShowUIEffect on its next call.
 */
using UnityEngine;
using DraviLix;

public class EquipWindowTips : MonoBehaviour {
    #region UI
    /// <summary>
    /// 装备Icon
    /// </summary>
	public UISprite mSprShowEquipIcon;
    /// <summary>
    /// 装备品质
    /// </summary>
	public UISprite mSprShowEquipRare;
    /// <summary>
    /// 锁定
    /// </summary>
    public Transform mTrLock;
    /// <summary>
    /// 限时锁定
    /// </summary>
    public Transform mTrTimeLock;
    /// <summary>
    /// 强化等级
    /// </summary>
    public UILabel mLabStrNum;
    /// <summary>
    /// 装备名称
    /// </summary>
	public UILabel mLabShowEquipName;
    /// <summary>
    /// 装备强化数量
    /// </summary>
	public UILabel mLabShowEquipStengNum;
    /// <summary>
    /// 人物等级
    /// </summary>
	public UILabel mLabShowEquipNeedLevel;
    /// <summary>
    /// 装备耐久
    /// </summary>
	public UILabel mLabShowEquipNaijiu;
    /// <summary>
    /// 装备类型
    /// </summary>
	public UILabel mLabShowEquipType;
    /// <summary>
    /// 装备品质
    /// </summary>
	public UILabel mLabShowEquipQuality;
    /// <summary>
    /// 装备需求
    /// </summary>
	public UILabel mLabShowEquipNeedCareer;
    /// <summary>
    /// 战斗力
    /// </summary>
    public UILabel mLabShowEquipCombat;
	public Transform mTrEquipFlag;
    
    public GameObject mGoEffect;
    /// <summary>
    /// Created from mGoEffect the first time any effect method runs, then reused by all three of
    /// them.
    /// </summary>
    private UIEffect mUIEffect;

    #endregion

    /// <summary>
    /// Set only by SetTips; every display method reads the item from here.
    /// </summary>
    private EquipInfo mEquipInfo;

    /// <summary>
    /// Each handle is whatever GameUtils.ShowUIEffect returned last time, and it is passed back on
    /// the next call of the same method.
    /// </summary>
    private ParticleCtrl mParticleStrengthenSuccessEffect;
    private ParticleCtrl mParticleStrengthenfailedEffect;
    private ParticleCtrl mParticleQualityUpEffect;

    #region private--------------------

    private void Awake()
    {
      
    }

    public void SetTips(EquipInfo _info)
    {
        mEquipInfo = _info;
        // A null item is still stored, but the widgets keep showing the previous item because no
        // refresh runs.
        if (mEquipInfo == null)
        {
            return;
        }
        RefreshShowEquip();
    }

    private void ShowFlag()
    {
        if (mEquipInfo == null)
        {
            return;
        }

        if (mEquipInfo.strengthenLevel > 0)
        {
            Utils.SetActive(mLabStrNum, true);
            // A strengthen level of 5 shows as "+5"; level 0 or below hides the badge instead.
            mLabStrNum.text = "+" + mEquipInfo.strengthenLevel;
        }
        else
        {
            Utils.SetActive(mLabStrNum, false);
        }

        // Each marker is compared against a different LockType value, so at most one of the two is
        // visible.
        Utils.SetActive(mTrLock, mEquipInfo.LockType==ItemLockType.notSell);
        Utils.SetActive(mTrTimeLock, mEquipInfo.LockType == ItemLockType.timeSell);
    }

    private void RefreshShowEquip()
    {
        ShowFlag();

        //icon和装备名称
		GameUtils.SetBagItemIcon(mSprShowEquipIcon, mEquipInfo);
		mSprShowEquipRare.spriteName = mEquipInfo.qualitySpriteName;
        mLabShowEquipName.text = mEquipInfo.name;
        //装备强化
        mLabShowEquipStengNum.text = mEquipInfo.equiptitlename;
        // The title label text is always assigned, but it is only shown when the item has been
        // strengthened.
        if (mEquipInfo.strengthenLevel == 0)
        {
            Utils.SetActive(mLabShowEquipStengNum, false);
        }
        else
        {
            Utils.SetActive(mLabShowEquipStengNum, true);
        }
        //装备等级
        mLabShowEquipNeedLevel.text = "Lv." + mEquipInfo.showLevel;
        //装备耐久
        mLabShowEquipNaijiu.text = mEquipInfo.durable * 100 / mEquipInfo.maxDurable + "%";
        mLabShowEquipQuality.text = mEquipInfo.qualityLevel;
        mLabShowEquipNeedCareer.text = mEquipInfo.careerStr;
        mLabShowEquipCombat.text = mEquipInfo.combatValue.ToString();

        mLabShowEquipType.text = mEquipInfo.subTypeName;
        
        // The equipped flag is shown only when the item's owner is the team's master partner.
        Utils.SetActive(mTrEquipFlag, mEquipInfo.owner == MyTeamInfo.Instance.masterPartner);

        
    }
    #endregion

    public void ShowStrengthenSuccessEffect()
    {
        // Builds the shared effect holder lazily, so effects work no matter which of the three
        // methods is called first.
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }

        mParticleStrengthenSuccessEffect = GameUtils.ShowUIEffect(mParticleStrengthenSuccessEffect, mUIEffect, 1004);
    }

    public void ShowStrengthenFailedEffect()
    {
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        mParticleStrengthenfailedEffect = GameUtils.ShowUIEffect(mParticleStrengthenfailedEffect, mUIEffect, 1005);
    }

    public void ShowQualityUpEffect()
    {
        if (mUIEffect == null)
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100);
        }
        mParticleQualityUpEffect = GameUtils.ShowUIEffect(mParticleQualityUpEffect, mUIEffect, 1007);
    }
}
