/*
 * Draws one day slot of the sign-in calendar. The window sets num and passes the day's reward to
 * SetSignData, which fills the icon, frame and count and then calls RefreshState. RefreshState
 * compares num with the team's sign count to show the signed flag and, for today's slot when not
 * yet signed, a particle effect. Clicking opens a partner or item tips window.
 */
using UnityEngine;
using DraviLix;

public class SignUI : MonoBehaviour
{
	public System.Action<int> actionOnClickItem;

	public int num;
	public UISprite mSprIcon;
	public UISprite mSprRare;
	public UILabel mLabNum;
	public UISprite mSprFlag;
	public UILabel mLabDay;
	public UISprite mSprDay;
	public UISprite mSprBk;
	public Transform mTrPetFlag;

	public GameObject mGoEffect;
	private UIEffect mEffect;
	private StraightAround mAroundEffect;

	private BagObjectInfo mInfo;
	void Awake()
	{
		Utils.SetActive (mSprFlag, false);
	}

	//页面数据初始化
	public void SetSignData(BagObjectInfo _info)
	{
		mInfo = _info;
		// A null reward stores null and leaves the widgets as they were; OnClickItem then does
		// nothing.
		if (_info == null)
			return;
        // num is zero-based, so slot 0 reads "D1".
        mLabDay.text = "D" + (num + 1);

        // The slot whose index equals signCount is today's, so it gets the selected day sprite.
        mSprDay.spriteName = num == MyTeamInfo.Instance.signCount ? "btn_13_select" : "btn_13";
        Utils.SetActive(mTrPetFlag, mInfo.itemType == ItemType.item && (mInfo as ItemInfo).subType == ItemSubType.pet);
        GameUtils.SetBagItemIcon (mSprIcon, _info);
		mSprRare.spriteName = GameUtils.GetQualityIconName(_info.quality);
		mLabNum.text = _info.count + "";
		Utils.SetActive (mLabNum, _info.count>1);

		RefreshState ();
	}

    private ParticleCtrl mParticleEffect;
	private void ShowEffect()
	{
		if (mEffect == null) {
			mEffect = GameUtils.GetUIEffect (mGoEffect, 100);
			mAroundEffect = Utils.GetOrAddComponent<StraightAround> (mGoEffect);
		}
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mEffect, 509);
        mAroundEffect.SetTarget (mSprRare.transform);
	}

    public void ReverEffect()
    {
        if (mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if (mEffect != null)
            {
                mEffect.ClearMat();
            }
            mParticleEffect = null;
        }
    }
    public void OnClickItem()
    {
        if (mInfo == null)
            return;

		ItemInfo itemInfo = mInfo as ItemInfo;
		// Pet items open partner tips built from itemValue; all other items open item tips. Both
		// set an unlock time of -1 before opening.
		if (itemInfo.subType == ItemSubType.pet) {
			PartnerInfo partnerInfo = PartnerInfo.NewConfigPartnerInfo(itemInfo.itemValue);
			partnerInfo.unlockTime = -1;
			UIManager.Instance.OpenWindowByParamList<PartnerTipsWindow>(new System.Collections.Generic.List<object>(){partnerInfo,true});
		} else {
			itemInfo.unLockTime = -1;	    
			UIManager.Instance.OpenWindowByParamList<ItemTipsWindow> (new System.Collections.Generic.List<object>() { itemInfo, ItemTipsOpenType.notbag });
		}
	}

	public void RefreshState()
	{
		// Flags each day already signed: with signCount 3, slots 0, 1 and 2 are flagged.
		Utils.SetActive (mSprFlag, MyTeamInfo.Instance.signCount - 1 >= num);	
		// The effect plays only on today's slot and only before signing; every other case returns
		// it to the pool.
		if(!MyTeamInfo.Instance.hasSigned && num == MyTeamInfo.Instance.signCount)
		{
			ShowEffect();
		}
		else
		{
			ReverEffect();
		}
	}
}
