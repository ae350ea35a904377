/*
 * Wraps one EquipSpecialData row as a special attribute on equipment. An entry either adds a flat
 * attribute (no skill id) or grants a skill, and GetDes and skillDes choose their text by that
 * split. Instances come only from NewEquipSpecialInfo, which returns null for unknown ids;
 * EquipInfo skips those entries.
 */
using DraviLix;

public class EquipSpecialInfo
{
    private EquipSpecialData mEquipSpecialData;

    protected EquipSpecialInfo(EquipSpecialData _data)
    {
        mEquipSpecialData = _data;
    }

    public static EquipSpecialInfo NewEquipSpecialInfo(int _configid)
    {
        EquipSpecialData configData = LoaderManager.Instance.GetConfigData<EquipSpecialData>(_configid);
        if (configData == null)
        {
            Debuger.LogError("can not find the EquipSpecialData id = " + _configid);
            return null;
        }

        return new EquipSpecialInfo(configData);
    }

    /// <summary>
    /// A skill id of 0 or below marks a plain attribute bonus; EquipInfo sums only these entries.
    /// </summary>
    public bool isAddAttribute => mEquipSpecialData.skillID <= 0;

    /// <summary>
    /// The config attribute string is parsed by name on each access.
    /// </summary>
    public WinAttributeType addAttr => (WinAttributeType)(int)System.Enum.Parse(typeof(WinAttributeType), mEquipSpecialData.attribute);

    public int addValue => mEquipSpecialData.addvalue;

    public string skillName => LanguageManager.Instance.GetLanguage(mEquipSpecialData.nameLid);

    public int skillID => mEquipSpecialData.skillID;

    public int mpValue => mEquipSpecialData.mpValue;

    /// <summary>
    /// Gives attribute name plus formatted value for bonuses, or the skill name otherwise; entries
    /// whose quality equals maxQuality get text 9263 appended.
    /// </summary>
    public string GetDes()
    {
        string text = string.Empty;
        if (isAddAttribute)
        {
            string attributeStringValue = GameUtils.GetAttributeStringValue(addAttr, addValue);
            text = LanguageManager.Instance.GetAttribueName(addAttr) + " +" + attributeStringValue;
        }
        else
        {
            text = LanguageManager.Instance.GetLanguage(mEquipSpecialData.nameLid);
        }

        if (quality == GameParamData.Instance.maxQuality)
        {
            text += LanguageManager.Instance.GetLanguage(9263);
        }

        return text;
    }

    public string skillDes
    {
        get
        {
            string text = string.Empty;
            if (isAddAttribute)
            {
                // The tooltip shows the configured maximum value, not the rolled addvalue.
                string attributeStringValue = GameUtils.GetAttributeStringValue(addAttr, mEquipSpecialData.maxValue);
                text = LanguageManager.Instance.GetLanguage(938, attributeStringValue);
            }
            else
            {
                text = LanguageManager.Instance.GetLanguage(mEquipSpecialData.desLid);
            }

            return text;
        }
    }

    public int quality => mEquipSpecialData.quality;

    public UnityEngine.Color qualityColor
    {
        get
        {
            // Qualities from 1 to maxQuality index the shared color table; anything else is gray.
            if (quality > 0 && quality <= GameParamData.Instance.maxQuality)
            {
                return GameUtils.qualityColor[quality];
            }

            return UnityEngine.Color.gray;
        }
    }

    public int skillextra => mEquipSpecialData.skillextra;
}
