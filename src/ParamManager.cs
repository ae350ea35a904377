/*
 * Builds three lookup tables at Init from attribute growth configs: one for master partners, one
 * for other partners, and one for partner stars. Each table maps a WinAttributeType, converted
 * from the row's attribute by GameUtils.GetWinAttributeType, to a map of point type to weight. The
 * point types are tilipoint, liliangpoint, lingqiaopoint, sudupoint and jinshengpoint, and only
 * weights above zero are kept. GetDicParam chooses the master or partner table by the partner's
 * isMasterPartner flag. GetPartnerStarDicParam reads the star table. Both return the stored inner
 * dictionary itself, or null when the attribute has no row.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

 public class ParamManager : IGameData
{
    /// <summary>
    /// Assigned by Init.
    /// </summary>
    public static ParamManager Instance;
    /// <summary>
    /// Weights read by GetDicParam when the partner is the master partner.
    /// </summary>
    Dictionary<DraviLix.WinAttributeType, Dictionary<DraviLix.WinAttributeType, int>> mDicMasterAttributeParam = new Dictionary<DraviLix.WinAttributeType,Dictionary<DraviLix.WinAttributeType,int>>();
    /// <summary>
    /// Weights read by GetDicParam for every other partner.
    /// </summary>
    Dictionary<DraviLix.WinAttributeType, Dictionary<DraviLix.WinAttributeType, int>> mDicPartnerAttributeParam = new Dictionary<DraviLix.WinAttributeType, Dictionary<DraviLix.WinAttributeType, int>>();

    //伙伴星级的属性操作
    Dictionary<DraviLix.WinAttributeType, Dictionary<DraviLix.WinAttributeType, int>> mDicPartnerStarAttributeParam = new Dictionary<DraviLix.WinAttributeType, Dictionary<DraviLix.WinAttributeType, int>>();

    public ParamManager()
    {

    }
    /// <summary>
    /// Init must run before any lookup. Each config row must map to a distinct attribute, because
    /// Dictionary.Add throws on a repeated key. Clear keeps the tables, so running Init a second
    /// time would hit that throw on the first row.
    /// </summary>
    public void Init()
    {
        Instance = this;

        List<MasterAttributeGrowData> listMasterAttri = LoaderManager.Instance.GetAllStringConfigData<MasterAttributeGrowData>();
        foreach(MasterAttributeGrowData attMaster in listMasterAttri)
        {
            // The row's attribute is converted to the outer key, and its point columns become the
            // inner keys.
            DraviLix.WinAttributeType winAtt = GameUtils.GetWinAttributeType(attMaster.attribute);
            Dictionary<DraviLix.WinAttributeType, int> childDic = new Dictionary<DraviLix.WinAttributeType,int>();
            // Zero or negative weights are left out, so a missing inner key means that point type
            // adds nothing. A row with tilipoint 2 and every other point 0 gives the map
            // {tilipoint: 2}.
            if (attMaster.tilipoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.tilipoint, attMaster.tilipoint);
            }
            if (attMaster.liliangpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.liliangpoint, attMaster.liliangpoint);
            }
            if (attMaster.lingqiaopoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.lingqiaopoint, attMaster.lingqiaopoint);
            }
            if (attMaster.sudupoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.sudupoint, attMaster.sudupoint);
            }
            if (attMaster.jinshengpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.jinshengpoint, attMaster.jinshengpoint);
            }
            mDicMasterAttributeParam.Add(winAtt, childDic);
        }

        // Partner rows go through the same filtering and fill the non-master table.
        List<PartnerAttributeGrowData> listPartnerAttri = LoaderManager.Instance.GetAllStringConfigData<PartnerAttributeGrowData>();
        foreach (PartnerAttributeGrowData attMaster in listPartnerAttri)
        {
            DraviLix.WinAttributeType winAtt = GameUtils.GetWinAttributeType(attMaster.attribute);
            Dictionary<DraviLix.WinAttributeType, int> childDic = new Dictionary<DraviLix.WinAttributeType, int>();
            if (attMaster.tilipoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.tilipoint, attMaster.tilipoint);
            }
            if (attMaster.liliangpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.liliangpoint, attMaster.liliangpoint);
            }
            if (attMaster.lingqiaopoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.lingqiaopoint, attMaster.lingqiaopoint);
            }
            if (attMaster.sudupoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.sudupoint, attMaster.sudupoint);
            }
            if (attMaster.jinshengpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.jinshengpoint, attMaster.jinshengpoint);
            }
            mDicPartnerAttributeParam.Add(winAtt, childDic);
        }


        // Star rows are filtered the same way, but GetPartnerStarDicParam reads them without
        // checking the partner.
        List<PartnerStarAttributeGrowData> listPartnerStarAttri = LoaderManager.Instance.GetAllStringConfigData<PartnerStarAttributeGrowData>();
        foreach (PartnerStarAttributeGrowData attMaster in listPartnerStarAttri)
        {
            DraviLix.WinAttributeType winAtt = GameUtils.GetWinAttributeType(attMaster.attribute);
            Dictionary<DraviLix.WinAttributeType, int> childDic = new Dictionary<DraviLix.WinAttributeType, int>();
            if (attMaster.tilipoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.tilipoint, attMaster.tilipoint);
            }
            if (attMaster.liliangpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.liliangpoint, attMaster.liliangpoint);
            }
            if (attMaster.lingqiaopoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.lingqiaopoint, attMaster.lingqiaopoint);
            }
            if (attMaster.sudupoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.sudupoint, attMaster.sudupoint);
            }
            if (attMaster.jinshengpoint > 0)
            {
                childDic.Add(DraviLix.WinAttributeType.jinshengpoint, attMaster.jinshengpoint);
            }
            mDicPartnerStarAttributeParam.Add(winAtt, childDic);
        }
    }

    /// <summary>
    /// _p must not be null. The returned dictionary is the stored one, so changing it changes the
    /// table for later callers.
    /// </summary>
    public Dictionary<DraviLix.WinAttributeType, int> GetDicParam( PartnerInfo _p,DraviLix.WinAttributeType _attri)
    {
        Dictionary<DraviLix.WinAttributeType, int> dic;
        if (_p.isMasterPartner)
        {
            if (mDicMasterAttributeParam.TryGetValue(_attri, out dic))
            {
                return dic;
            }
        }
        else
        {
            if (mDicPartnerAttributeParam.TryGetValue(_attri, out dic))
            {
                return dic;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when no star row exists for the attribute.
    /// </summary>
    public Dictionary<DraviLix.WinAttributeType, int> GetPartnerStarDicParam(DraviLix.WinAttributeType _attri)
    {
        Dictionary<DraviLix.WinAttributeType, int> dic;
        if (mDicPartnerStarAttributeParam.TryGetValue(_attri, out dic))
        {
            return dic;
        }

        return null;
    }
	
	/// <summary>
	/// Does nothing, so the tables built in Init survive a Clear.
	/// </summary>
	public void Clear()
	{
		
	}
}
