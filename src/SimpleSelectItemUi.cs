/*
 * Displays one SimpleSelectInfo option as a scroll cell, redrawing when its data changes and
 * passing clicks to actionClickSelect. The option's type decides the button sprite and the label
 * colors.
 */
using UnityEngine;

public class SimpleSelectItemUI : BetterScrollObject {
	public System.Action<SimpleSelectInfo> actionClickSelect;
	public UILabel mLabName;
	public UISprite mSprSelect;
	public UISprite mSprPoint;
    public UIButton button;
	public Transform mTrSelect;
	protected override void OnInit ()
	{
	}

	private SimpleSelectInfo nowInfo {
		get{
			if(Data != null)
				return Data as SimpleSelectInfo;
			return null;
		}
	}

	protected override void OnChange ()
	{
		RefreshUI ();
	}

	public void RefreshUI()
	{
		SimpleSelectInfo info = nowInfo;
		// Null data leaves the cell as it was last drawn.
		if (info != null) {
			Utils.SetActive (mSprPoint, info.point);
			Utils.SetActive (mSprSelect, info.select);
			mLabName.text = info.name;
			// These selection colors are set first, but the type branch below sets both colors
			// again, so in the end the label color depends on the type.
			mLabName.color = info.select ? GameUtils.simpleSelectSelectColor : GameUtils.simpleSelectNormalColor;
			mLabName.effectColor = info.select ? GameUtils.simpleSelectSelectEffectColor : GameUtils.simpleSelectNormalEffectColor;
            // Down options get a red button sprite; every other type gets green.
            if (info.type == SimpleSelectInfoType.Down)
            {
                mLabName.color = GameUtils.redBtnTextColor;
                mLabName.effectColor = GameUtils.redBtnEffectColor;
                button.normalSprite = "red_smallbtn";
            }
            else
            {
                mLabName.color = GameUtils.greenTextColor;
                mLabName.effectColor = GameUtils.greenEffectColor;
                button.normalSprite = "green_smallbtn";
            }
		}
	}

	public void OnClickSelect()
	{
		if (actionClickSelect != null) {
			actionClickSelect (nowInfo);
		}
	}
}
