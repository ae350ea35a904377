/*
 * Lists, for one equipment, the min-to-max range each attribute can roll when washed, one
 * attribute per line. The equipment's name is drawn in its quality colour. The equipment is the
 * only parameter; without it, opening leaves both labels as they were.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DraviLix;

/// <summary>
/// Lists the value range each attribute of an equipment can get when it is washed.
/// Parameter: { EquipInfo equip }.
/// </summary>
public class AttributetipsWindow : MyWindow
{
    public UILabel mLabName;
    public UILabel mLabAttribute;

    private EquipInfo mEquipInfo;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mEquipInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mEquipInfo = (EquipInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        if (mEquipInfo == null)
        {
            return;
        }
        mLabName.text = mEquipInfo.name;
        mLabName.color = mEquipInfo.qualityColor;

        StringBuilder sb = new StringBuilder();
        // Each line is the attribute name, a space, then the min value, "~" and the max value.
        // Both values are formatted for that attribute type by GameUtils.GetAttributeStringValue.
        foreach (KeyValuePair<WinAttributeType, EquipAttributeRangeInfo> pair in mEquipInfo.GetEquipAttributeRangeInfo())
        {
            // The newline goes only between entries, so the text has no trailing break. An
            // equipment with no ranges gives an empty label.
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.Append(LanguageManager.Instance.GetAttribueName(pair.Key)).Append(" ")
              .Append(GameUtils.GetAttributeStringValue(pair.Key, pair.Value.minValue)).Append("~")
              .Append(GameUtils.GetAttributeStringValue(pair.Key, pair.Value.maxValue));
        }
        mLabAttribute.text = sb.ToString();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<AttributetipsWindow>();
    }
}
