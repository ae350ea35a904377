/*
 * Wraps one CombinItemData config row for the 铸魂石, found either by id or by searching for the row
 * whose target matches a bag item. It exposes the crafting costs, turns the material string into
 * ItemInfo objects, and keeps one cached bag object for the target item.
 */
using UnityEngine;
using System.Collections.Generic;
//铸魂石的info
public class CombinItemInfo
{
    protected CombinItemInfo(CombinItemData _data)
    {
        mCombatData = _data;
    }

    //newID出铸魂石
    public static CombinItemInfo NewCombinItemInfo(int _id)
    {
        CombinItemData data = LoaderManager.Instance.GetConfigData<CombinItemData>(_id);

        if (data != null)
        {
            return new CombinItemInfo(data);
        }

        Debuger.LogError("can not find the CombinItemData id = " + _id);

        return null;
    }

    //itemInfo出铸魂石
    public static CombinItemInfo ItemFinCombinItem(BagObjectInfo _info)
    {
        List<CombinItemData> dataList = null;
        
        dataList = LoaderManager.Instance.GetAllConfigData<CombinItemData>();
        
        CombinItemData data = null;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].targetItem == _info.configID && dataList[i].targetType == (int)_info.itemType)
            {
                data = dataList[i];
            }
        }
        CombinItemInfo info = data != null ? NewCombinItemInfo(data.id) : null;
        if (data == null)
        {
            Debug.LogError("Can not Find id = " + _info.configID);
        }
        return info;
    }

    // 打造的铸魂石id
    public int configID
    {
        get { return mCombatData.id; }
    }

    //打造的铸魂石类型
    public int targetType
    {
        get { return mCombatData.targetType; }
    }

    //打造的铸魂石id
    public int targetItem
    {
        get { return mCombatData.targetItem; }
    }

    //打造铸魂石所需合成材料
    public List<ItemInfo> GetMatList()
    {
        List<ItemInfo> list = new List<ItemInfo>();      
        
        // The material string is split into pairs by ';' and then ','. For example, "101,2;102,5"
        // gives item 101 with count 2 and item 102 with count 5. Ids the item factory rejects are
        // skipped, and non-numeric text makes int.Parse throw.
        Dictionary<string, string> matdic = Utils.GetStringDic(mCombatData.needMaterial, ';', ',');

        foreach (KeyValuePair<string,string> info in matdic)
        {
            ItemInfo _info = ItemInfo.NewItemInfo(int.Parse(info.Key), 0);
            if(_info != null)
            {
                _info.count = int.Parse(info.Value);
                list.Add(_info);
            }
        }

        return list;
    }

    //打造铸魂石所需银币
    public int needGold
    {
        get { return mCombatData.needGold; }
    }

    //铸魂石是否能镶嵌到魂灵石
    public bool addcan
    {
        get
        {
            // Any nonzero value counts as allowed, and canaddgemlevel returns that same field as
            // the level.
            if (mCombatData.addcan == 0)
                return false;
            else
                return true;
        }
    }

    //铸魂石能镶嵌的魂灵石能级
    public int canaddgemlevel
    {
        get { return mCombatData.addcan; }
    }

    //铸魂石等级限制，魂灵石能级大于等于此等级才能镶嵌
    public int lvlimit
    {
        get { return mCombatData.lvlimit; }
    }

    #region 副部分

    //制作铸魂石所消耗的活力
    public int needSp
    {
        get { return mCombatData.needSp; }
    }
    #endregion


    /// <summary>
    /// The bag object is built on the first call and then reused. Each call overwrites its id with
    /// _id, so anyone still holding the object sees the latest id.
    /// </summary>
    public BagObjectInfo GetTargetItem(long _id = 0)
    {
        if (mBagObjectInfo == null)
        {
            mBagObjectInfo = BagManager.Instance.NewBagObjectInfo((DraviLix.ItemType)mCombatData.targetType, mCombatData.targetItem, _id);
        }

        mBagObjectInfo.id = _id;

        return mBagObjectInfo;
    }



    private CombinItemData mCombatData;
    BagObjectInfo mBagObjectInfo;
}
