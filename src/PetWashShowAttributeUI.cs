/*
 * Fills one attribute row with its localized name, icon and a star count against its maximum, with
 * a slider showing the same ratio. The row's child transforms are looked up from the transform
 * passed in, and RefreshUI chooses between the pet's temporary and current star counts.
 */
using UnityEngine;
using DraviLix;

public class PetWashShowAttributeUI : MonoBehaviour 
{
	public Transform tr = null;
	
	private WinAttributeType mAttri;
	public UILabel mLabName;
	public UILabel mLabValue;
	public UISprite mSprIcon;
	public UISlider mSlider;

	public PetWashShowAttributeUI(WinAttributeType _wt, Transform _tr)
	{
		tr = _tr;
		mAttri = _wt;

		mLabName = _tr.GetComponent<UILabel>();
		mLabValue = _tr.Find("slider/value").GetComponent<UILabel>();
		mSprIcon = _tr.Find("icon").GetComponent<UISprite>();
		mSlider = _tr.Find("slider").GetComponent<UISlider>();
	}
	
	public void RefreshUI(PartnerInfo _info, bool isSelect = false)
	{
		string[] names = LanguageManager.Instance.GetLanguageBuf(475);
		// The language buffer is indexed by the attribute enum's integer value, so the buffer has
		// to list names in enum order.
		mLabName.text = names[(int)mAttri];
		// Icon config is looked up by the enum member's name.
		AttributeParamData data = LoaderManager.Instance.GetStringConfigData<AttributeParamData>(mAttri.ToString());
		mSprIcon.spriteName = data.icon;
		if(isSelect)
		{
			mLabValue.text = _info.GetTmpGrowStar(mAttri) + "/" + _info.GetMaxGrowStar(mAttri);
			// Both sides are cast to float so the ratio is not cut off by integer division; 3 of 5
			// stars gives 0.6.
			mSlider.value = (float)_info.GetTmpGrowStar(mAttri) / (float)_info.GetMaxGrowStar(mAttri);
		}
		else
		{
			mLabValue.text = _info.GetGrowStar(mAttri) + "/" + _info.GetMaxGrowStar(mAttri);
			mSlider.value = (float)_info.GetGrowStar(mAttri) / (float)_info.GetMaxGrowStar(mAttri);
		}
	}
}
