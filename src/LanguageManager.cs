/*
 * Turns text ids into display strings from LanguageData config rows, filling in arguments with
 * string.Format. Many lookups read one row as a '|'-separated list and index it by an enum or
 * number. They return an empty string when the row is missing or the index is past the end. The
 * single instance is created lazily on first access to Instance.
 */
using System.Collections.Generic;
using DraviLix;

public class LanguageManager
{
    private static LanguageManager mInstatnce = null;

    public static LanguageManager Instance
    {
        get
        {
            if (mInstatnce == null)
            {
                mInstatnce = new LanguageManager();
            }
            return mInstatnce;
        }
    }

    public void Init()
    {
    }

    public void Clear()
    {

    }

    public string GetAttribueName(WinAttributeType _attr)
    {        
        // Attribute rows are keyed by the enum's name string, not its numeric value.
        AttributeParamData languageData = LoaderManager.Instance.GetStringConfigData<AttributeParamData>(_attr.ToString());
        if (languageData != null)
        {
            return Instance.GetLanguage(languageData.nameLid);
        }
        return string.Empty;
    }

    public string GetQualityName(int _quality, bool _withcolor = true)
    {
        // With _withcolor, GameUtils wraps the name using the same quality value.
        string[] tmpqualitylan = GetLanguageBuf(9264);
        if (tmpqualitylan != null && _quality < tmpqualitylan.Length)
        {
            return _withcolor ? GameUtils.GetColorFormatStringByQuality(tmpqualitylan[_quality], _quality) : tmpqualitylan[_quality];
        }
        return string.Empty;
    }

    public string GetCareerName(int _type)
    {
        CareerData languageData = LoaderManager.Instance.GetConfigData<CareerData>(_type);
        if (languageData != null)
        {
            return Instance.GetLanguage(languageData.nameLid);
        }
        return string.Empty;
    }

    public string GetEquipQualityName(int _quality)
    {
        string[] tmpqualitylan = GetLanguageBuf(50);
        if (tmpqualitylan != null && _quality < tmpqualitylan.Length)
        {
            return tmpqualitylan[_quality];
        }
        return string.Empty;
    }

    public string GetItemTypeName(ItemSubType _type)
    {
        string[] tmpitemTypelan = GetLanguageBuf(194);
        if (tmpitemTypelan != null && (int)_type < tmpitemTypelan.Length)
        {
            return tmpitemTypelan[(int)_type];
        }
        return string.Empty;
    }

    public string GetEquipTypeName(EquipType _type)
    {
        string[] tmplan = GetLanguageBuf(68);
        if (tmplan != null && (int)_type < tmplan.Length)
        {
            return tmplan[(int)_type];
        }
        return string.Empty;
    }

    public string GetEquipSubTypeName(EquipType _type, int _subtype)
    {
        // The first six listed types read the list at 244 plus the enum value, so value n reads
        // row 244 + n. The four types after them each return one fixed text, and any other type
        // gives an empty string.
        switch (_type)
        {
            case EquipType.weapon:
            case EquipType.hat:
            case EquipType.clothes:
            case EquipType.shoes:
            case EquipType.shield:
            case EquipType.headdress:
                string[] tmplan = GetLanguageBuf(244 + (int)_type);
                if (tmplan != null && _subtype < tmplan.Length)
                {
                    return tmplan[_subtype];
                }
                break;
            case EquipType.bracelet:
                return GetLanguage(2905);
            case EquipType.earrings:
                return GetLanguage(2903);
            case EquipType.necklace:
                return GetLanguage(2902);
            case EquipType.ring:
                return GetLanguage(2904);
        }
        return string.Empty;
    }

    public string GetSkillTypeName(SkillType _type, bool _withcolor = true)
    { 
        string[] tmplan = GetLanguageBuf(70);
        if (tmplan != null && (int)_type < tmplan.Length)
        {        
            return tmplan[(int)_type];
        } 
        return string.Empty;
    }

    public string GetLanguage(int _id, params object[] _object)
    {
        // A missing row returns a message naming the id rather than null, so callers always get a
        // string. With no arguments, the row text is returned raw, so braces in it are not read as
        // format items.
        LanguageData languageData = LoaderManager.Instance.GetConfigData<LanguageData>(_id);
        if (languageData != null)
        {
            if (_object == null || _object.Length == 0)
            {
                return languageData.data;
            }
            return string.Format(languageData.data, _object);
        }
        return "can not find the language id = " + _id;
    }

    /// <summary>
    /// A number is taken as the text id; any other key finds the row of that key (LanguageData.key).
    /// </summary>
    public string GetLanguage(string _key, params object[] _object)
    {
        int id;
        // Numeric keys go through the int overload, so they get its not-found message.
        if (int.TryParse(_key, out id))
            return GetLanguage(id, _object);
        LanguageData languageData = LoaderManager.Instance.GetStringConfigData<LanguageData>(_key);
        if (languageData == null)
            return "can not find the language id = " + _key;
        return _object == null || _object.Length == 0 ? languageData.data : string.Format(languageData.data, _object);
    }

    public string[] GetLanguageBuf(int _id)
    {
        LanguageData languageData = LoaderManager.Instance.GetConfigData<LanguageData>(_id);
        if (languageData != null)
        {
            // Returns null for a missing row, which is why every caller checks for null before
            // indexing.
            return languageData.data.Split(new char[] { '|' });
        }
        return null;
    }

    public string GetSceneLoadingTips(StageType _gostate)
    {
        List<LoadingTipsData> tmplist = LoaderManager.Instance.GetAllConfigData<LoadingTipsData>();
        // An empty tips table gives an empty string without calling GameRandom.
        return tmplist.Count > 0 ? tmplist[GameRandom.Range(0, tmplist.Count - 1)].info : string.Empty;
    }

    public string GetChatChannelName(ChatChannel _ch)
    {
        string[] tmplan = GetLanguageBuf(95);
        if (tmplan != null && (int)_ch < tmplan.Length)
        {
            return tmplan[(int)_ch];
        }
        return string.Empty;
    }

    public string GetPkStateName(int _state)
    {
        string[] tmplan = GetLanguageBuf(131);
        if (tmplan != null && _state < tmplan.Length)
        {
            return tmplan[_state];
        }
        return string.Empty;
    }

    public string GetCombatPosName(int _pos)
    {
        string[] tmplan = GetLanguageBuf(207);
        if (tmplan != null && _pos < tmplan.Length)
        {
            return tmplan[_pos];
        }
        return string.Empty;
    }

    public string GetFriendListTypeName(FriendListType _type)
    {
        string[] tmplan = GetLanguageBuf(324);
        if (tmplan != null && (int)_type < tmplan.Length)
        {
            return tmplan[(int)_type];
        }
        return string.Empty;
    }
    
    public string GetPartnerCombatStateName(PartnerCombatState _combatstate)
    {
        string[] tmplan = GetLanguageBuf(335);
        if (tmplan != null && (int)_combatstate < tmplan.Length)
        {
            return tmplan[(int)_combatstate];
        }
        return string.Empty;
    }

    public string GetSkillTypeName(int groupid)
    {
        string[] tmplan = GetLanguageBuf(336);
        if (tmplan != null && groupid < tmplan.Length)
        {
            return tmplan[groupid];
        }
        return string.Empty;
    } 

    public string GetItemSortTypeName(int _type)
    {
        string[] tmplan = GetLanguageBuf(434);
        if (tmplan != null && _type < tmplan.Length)
        {
            return tmplan[_type];
        }
        return string.Empty;
    }

    public string GetShopCostTypeName(ShopCostType _type)
    {
        string[] tmplan = GetLanguageBuf(624);
        if (tmplan != null && (int)_type < tmplan.Length)
        {
            return tmplan[(int)_type];
        }
        return string.Empty;
    }

    public bool CanShow(LanguageType type)
    {
        LanguageDefineData languageDefine = LoaderManager.Instance.GetConfigData<LanguageDefineData>((int)type);
        if (languageDefine != null)
        {
            // Shown only when openType is 1; a missing row hides it.
            return languageDefine.openType == 1;
        }
        return false;
    }
}
