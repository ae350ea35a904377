/*
 * Parses a comma-separated buff entry into a BuffData row plus a trigger rate, round count and
 * added value scaled by skill level. It also exposes the row's attribute, resist attribute, script
 * type and trigger type as enums.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 技能buff附带的Buff信息
/// </summary>
public class SkillBuffInfo
{
    BuffData mBuffData;

    public int triggerRate ;
    public int round ;
    public int addvalue;
    protected SkillBuffInfo(BuffData _data)
    {
        mBuffData = _data;
    }
    
    
    /// <summary>
    /// 每个Buff的字符串都是以逗号隔开的数据
    /// 第一个为bafferid，后面均为用于计算的配置数值
    /// </summary>
    /// <param name="_info"></param>
    /// <returns></returns>
    public static SkillBuffInfo NewSkillBuffInfo(string _info,int _level)
    {
        List<int> _list = Utils.GetIntListByComma(_info);    //将逗号分割的字符串转换为int列表

        // At least ten numbers are needed: the buff id followed by three triples of base, factor
        // and divisor; shorter input returns null without logging.
        if (_list.Count < 10)
        {
            return null;
        }
        BuffData _bdata = LoaderManager.Instance.GetConfigData<BuffData>( _list[0]);//从配置表获取对象
        if (_bdata == null)
        {
            Debuger.LogError("can not find the buffid = " + _list[0]);
            return null;
        }
        var skillbuff = new SkillBuffInfo( _bdata );
        // Integer math runs left to right as base + factor*level/divisor, so 20, 5 and 2 at level
        // 3 give 20 + 15/2 = 27; a zero divisor throws DivideByZeroException.
        skillbuff.triggerRate = _list[1] + _list[2] * _level / _list[3];
        skillbuff.round = _list[4] + _list[5] * _level / _list[6];
        skillbuff.addvalue = _list[7] + _list[8] * _level / _list[9];
        

        return skillbuff;
    }

    /// <summary>
    /// buff ID
    /// </summary>
    public int buffID { get { return buffData.id; } }
    /// <summary>
    /// 属性加成
    /// </summary>
    public DraviLix.WinAttributeType addAttr { get { return (DraviLix.WinAttributeType)System.Enum.Parse(typeof(DraviLix.WinAttributeType), buffData.attributeName); } }

    public DraviLix.WinAttributeType kangAttributeType
    {
        get
        {
            // As with addAttr, Enum.Parse here is case-sensitive and throws when the name matches
            // no WinAttributeType member.
            return (DraviLix.WinAttributeType)System.Enum.Parse(typeof(DraviLix.WinAttributeType), buffData.kangAttributeName);
        }
    }
    public DraviLix.WinBuffType buffType
    {
        get {
            // An empty scriptType means normal; otherwise the name is matched ignoring case, and a
            // name that matches nothing throws.
            if (string.IsNullOrEmpty(mBuffData.scriptType))
                return DraviLix.WinBuffType.normal;
            return (DraviLix.WinBuffType)System.Enum.Parse(typeof(DraviLix.WinBuffType),mBuffData.scriptType, true);
        }
    }
    /// <summary>
    /// 新添加
    /// </summary>
    public DraviLix.WinBuffTriggerType buffTriggerType
    {
        get
        {
            return (DraviLix.WinBuffTriggerType)mBuffData.buffTriggerType;
        }
    }

    public BuffData buffData
    {
        get { return mBuffData; }
    }
}
