/*
 * Shows one attribute row of a tooltip with its formatted value and, when the optional arrow
 * sprite is set, an arrow from the comparison difference.
 */
using UnityEngine;

public class EquipTipsAttributeUI : MonoBehaviour
{
    public Transform mTr;
    public UILabel mLabName;
    public UILabel mLabValue;

    public UISprite mSprite;

    void Awake()
    {
        // The arrow sprite is optional and starts hidden.
        if (mSprite != null)
            Utils.SetActive(mSprite, false);
    }
    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }
    public void SetAttribute(DraviLix.WinAttributeType _attri, int _value, int _add)
    {
        Show(true);
        mLabName.text = LanguageManager.Instance.GetAttribueName(_attri);
        string str = GameUtils.GetAttributeStringValue(_attri, _value);
			mLabValue.text = str +string.Empty;
        if (mSprite != null)
        {
            // _add is compared value minus own value, so a positive difference means this item is
            // weaker and gets the down arrow; zero hides the arrow.
            if (_add > 0)
            {
                Utils.SetActive(mSprite, true);
                mSprite.spriteName = "arrow_down";
            }
            else if (_add < 0)
            {
                Utils.SetActive(mSprite, true);
                mSprite.spriteName = "arrow_up";
            }
            else
            {
                Utils.SetActive(mSprite, false);
            }
        }
    }
}
