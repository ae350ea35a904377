/*
 * Holds references to one combatant's overhead UI parts; its only behaviour is setting the name
 * label.
 */
using UnityEngine;

public class CombatPlayerUI : MonoBehaviour {
    public Transform mTr;

    public Transform mTrBar;
    public UISlider mSliHpBar;
    public Transform mTrData;

    public UILabel mLabName;
    public UISprite mSprCountry;

    public Transform mTrReadyFlag;

    public void SetName(string _name) {
        mLabName.text = _name;
    }
}
