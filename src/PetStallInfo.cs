/*
 * Wraps a PetStallData config row for one stall option and exposes its id, localized name,
 * background icon, cost, quality, time and talk length as read-only properties read straight from
 * the row.
 */
using UnityEngine;
/// <summary>
/// 摆摊信息
/// </summary>
public class PetStallInfo
{
    PetStallData mPetStallData;
    public PetStallInfo(PetStallData _data)
    {
        mPetStallData = _data;
    }
    public static PetStallInfo NewPetStallInfo(PetStallData _pdata){
        return new PetStallInfo(_pdata);
    }
    public int configID
    {
        get
        {
            return mPetStallData.id;
        }
    }

    public string name
    {
        get
        {
            return LanguageManager.Instance.GetLanguage(mPetStallData.nameLid);
        }
    }

    public string bkIcon
    {
        get { return mPetStallData.bkIcon; }
    }

    public DraviLix.ShopCostType costType
    {
        // The stored integer is cast directly to ShopCostType, so the config value must follow the
        // enum's numbering.
        get { return (DraviLix.ShopCostType)mPetStallData.costType; }
    }

    public int costValue
    {
        get { return mPetStallData.costValue; }
    }

    public string costStr
    {
        get
        {
            //当大于0的时候才显示
            if (costValue == 0)
            {
                return LanguageManager.Instance.GetLanguage(623);
            }
            // Only a value of exactly zero maps to the text of language entry 623; any other
            // value, negative ones included, is shown as the cost type name, a space and the
            // number.
            string _costName = LanguageManager.Instance.GetShopCostTypeName(costType);
            return _costName + " " + costValue;
        }
    }

    public int canShowQuality
    {
        get { return mPetStallData.quality; }
    }
    /// <summary>
    /// 预计计时 单位分钟
    /// </summary>
    public int stallTime
    {
        get
        {
            return mPetStallData.time;
        }
    }
    /// <summary>
    /// 谈话的字数
    /// </summary>
    public int talkLen
    {
        get
        {
            return mPetStallData.talkLen;
        }
    }
}
