/*
 * One special-attribute row of the tooltip: a null description hides it, and a click opens the
 * skill text of the row's specialInfo, which EquipTips assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipTipsSpecialAttrbuteUI : MonoBehaviour
{
    public Transform mTr;
    public UILabel mLabSkillDes;

    public EquipSpecialInfo specialInfo;
	void Awake () {
	}
    public void Show(bool _show)
    {
        Utils.SetActive(mTr, _show);
    }
    public void SetAttribute(string _des)
    {
        Show(_des != null);
        mLabSkillDes.text = _des;
    }


    /// <summary>
    /// Same rule as EquipTips.OnClickSpecial: no info, an added-attribute entry or empty skill text
    /// opens nothing.
    /// </summary>
    public void OnClick()
    {
        EquipSpecialInfo _infotemp = specialInfo;
        if (_infotemp == null || _infotemp.isAddAttribute)
        {
            return;
        }
        string _des = _infotemp.skillDes;
        if (string.IsNullOrEmpty(_des))
        {
            return;
        }
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Vector3.zero, _des });
    }
}
