/*
 * One icon with an "owned/required" label. Clicking it hands `tipsStr` and this object's transform
 * to `actionClickIcon`.
 */
using UnityEngine;
using System;

public class SpecialSkillTipsUI : MonoBehaviour
{
	public Action<string, Transform> actionClickIcon;
	public UISprite mSprIcon;
	public UILabel mLabCount;

	public string tipsStr;

	private void Awake()
	{
	}

    public void SetCount(string atlas, string icon, int count, int maxCount, bool setGrey = false)
    {
        mSprIcon.SetAtlasAndSpriteName(atlas, icon);
        mSprIcon.SetGrey(setGrey);
        mLabCount.text = count + "/" + maxCount;
        // Example: 0/3 is drawn white, and 2/3 is drawn in `specialSkillTipsTxtColor`.
        mLabCount.color = count > 0 ? GameUtils.specialSkillTipsTxtColor : Color.white;
    }

    public void OnClickIcon()
    {
		if(actionClickIcon != null) {
			actionClickIcon(tipsStr, transform);
		}
    }
}
