/*
 * Holds one CountryData that a caller sets, shows its icon when it is set, and passes it to
 * actionOnClickCountryIcon on click, even when it is null.
 */
using UnityEngine;

public class CountryUI : MonoBehaviour
{
    public System.Action<CountryData> actionOnClickCountryIcon ;
    public UISprite mSprIcon ;
    CountryData mCountryData ;
    public CountryData nowCountryData
    {
        get
        {
            return mCountryData;
        }
        set
        {
            mCountryData= value;
        }
    }
    public void OnRefreshUI ()
    {
        if ( nowCountryData != null )
        {
            mSprIcon.spriteName = nowCountryData.icon ;
        }
    }
    public void OnClickCountryIcon ()
    {
        if ( actionOnClickCountryIcon != null )
        {
            actionOnClickCountryIcon ( nowCountryData ) ;
        }
    }
}
