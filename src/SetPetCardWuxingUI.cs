/*
 * Shows a value and one of four crystal icons chosen by an integer code.
 */
using UnityEngine;
using DraviLix;

public class SetPetCardWuxingUI : MonoBehaviour
{

    public Transform tr;
    public UILabel mLabValue;
    public UISprite mSprIcon;
    

    public SetPetCardWuxingUI(Transform _tr)
    {
    }

    public void RefreshUI(int WuxingName, int value)
    {
        mLabValue.text = value.ToString();
        // Codes 0 to 3 pick the land, water, fire or wind sprite; any other code updates the value
        // but keeps the previous icon.
        switch (WuxingName)
        {
            case 0:
                mSprIcon.spriteName = "crystal_land";
                break;
            case 1:
                mSprIcon.spriteName = "crystal_water";
                break;
            case 2:
                mSprIcon.spriteName = "crystal_fire";
                break;
            case 3:
                mSprIcon.spriteName = "crystal_wind";
                break;
        }
    }
}
