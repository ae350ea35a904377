/*
 * Client-side cache of partner handbook data: partner info, collection progress per race, exchange
 * entries and the set of captured partner ids. Each is filled from config or server data and
 * announced through Action callbacks. Most getters create and cache an entry on first lookup, so
 * asking for an id also inserts it. The list builders walk every PartnerData config row, skip ids
 * of 100 and below, and then filter by race or quality. Init must set the static Instance before
 * other code uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviLix;

/// <summary>
/// 捕捉图鉴相关管理
/// </summary>
public class HandBookManager : IGameData
{
    //数据集

    /// <summary>
    /// 伙伴列表
    /// </summary>
    private Dictionary<int, PartnerInfo> mDicPartnerInfo = new Dictionary<int, PartnerInfo>();

    /// <summary>
    /// Exchange entries keyed by config id. UpdatePetExchange rebuilds this map from scratch.
    /// </summary>
    private Dictionary<int, PartnerExchangeInfo> mDicPartnerExchangeInfo = new Dictionary<int, PartnerExchangeInfo>();

    //图鉴数据集

    private Dictionary<int, PartnerCollectInfo> mDicPartnerCollectInfo = new Dictionary<int, PartnerCollectInfo>();

    // 已经捕获的图鉴集合
    private HashSet<int> mSetGetPartner = new HashSet<int>();

    //事件

    /// <summary>
    /// 我拥有的伙伴列表发生改变
    /// </summary>
    public Action actionGetPartnerUpdate;

    /// <summary>
    /// 图鉴数据信息改变
    /// </summary>
    public Action<PartnerCollectInfo, PartnerCollectAttribute> actionPartnerCollectAttrUpdate;
    // 兑换成员改变
    public Action actionExchangeInfoUpdate;
    public Action<PartnerExchangeInfo> actionExchangeInfoNumUpdate;

    public static HandBookManager Instance;
    public void Init()
    {
        Instance = this;
    }
    public void Clear()
    {
    }

    /// <summary>
    /// Creates and caches a config-based PartnerInfo on the first request, so the map grows with
    /// every id asked for.
    /// </summary>
    public PartnerInfo GetPartnerInfo(int _id)
    {
        PartnerInfo partnerInfo;
        if (!mDicPartnerInfo.TryGetValue(_id, out partnerInfo))
        {
            partnerInfo = PartnerInfo.NewConfigPartnerInfo(_id);
            mDicPartnerInfo.Add(_id, partnerInfo);

        }
        return partnerInfo;
    }

    public List<PartnerInfo> GetAllPartnerList()
    {
        List<PartnerInfo> temp = new List<PartnerInfo>();
        List<PartnerData> datas = LoaderManager.Instance.GetAllConfigData<PartnerData>();
        foreach (PartnerData data in datas)
        {
            // Config ids of 100 or below are left out of every list built here.
            if (data.id <= 100)
            {
                continue;
            }
            PartnerInfo part = GetPartnerInfo(data.id);

            temp.Add(part);
        }
        // Sorted by ascending quality. List.Sort is not stable, so partners of equal quality may
        // come out in any order.
        temp.Sort((PartnerInfo a, PartnerInfo b) => { return a.quality.CompareTo(b.quality); });
        return temp;
    }

    public List<PartnerInfo> GetPartnerList(int _rarcid)
    {
        List<PartnerInfo> temp = new List<PartnerInfo>();
        List<PartnerData> datas = LoaderManager.Instance.GetAllConfigData<PartnerData>();
        foreach (PartnerData data in datas)
        {
            if (data.id <= 100)
            {
                continue;
            }
            PartnerInfo part = GetPartnerInfo(data.id);
            // Race 0 means all races.
            if (_rarcid == 0 || part.raceID == _rarcid)
            {
                temp.Add(part);
            }
        }
        return temp;
    }


    public List<PartnerInfo> GetPartnerListByQuality(int _quality)
    {
        List<PartnerInfo> temp = new List<PartnerInfo>();
        List<PartnerData> datas = LoaderManager.Instance.GetAllConfigData<PartnerData>();
        foreach (PartnerData data in datas)
        {
            if (data.id <= 100)
            {
                continue;
            }
            PartnerInfo part = GetPartnerInfo(data.id);
            // Only partners with HandBookCanShow set are listed here, unlike in GetPartnerList.
            if (part.HandBookCanShow)
            {
                // The filter takes a 1-based value and compares it with the 0-based quality, so
                // _quality 3 matches partners whose quality is 2. A value of 0 matches all.
                if (_quality == 0 || (part.quality + 1) == _quality)
                {
                    temp.Add(part);
                }
            }
        }
        // Sorted by quality, then by canGrapLevel, both ascending.
        temp.Sort((PartnerInfo a, PartnerInfo b) =>
        {
            if (a.quality != b.quality)
            {
                return a.quality.CompareTo(b.quality);
            }
            return a.canGrapLevel.CompareTo(b.canGrapLevel);
        });
        return temp;
    }

    // 获取是否已经捕捉到，已经捕捉到的显示名称和属性，没有捕捉到的不显示名称和属性
    public bool HasGetPartner(int _partnerid)
    {
        return mSetGetPartner.Contains(_partnerid);
    }

    /// <summary>
    /// Parses a comma-separated id list and replaces the whole captured set. An empty string or "0"
    /// returns early, which keeps the previous set and raises no event.
    /// </summary>
    public void UpdateGetFlag(string _info)
    {
        if (string.IsNullOrEmpty(_info) || _info == "0")
        {
            return;
        }
        List<int> list = Utils.GetIntListByComma(_info);
        mSetGetPartner.Clear();
        foreach (int _id in list)
        {
            mSetGetPartner.Add(_id);
        }
        if (actionGetPartnerUpdate != null) actionGetPartnerUpdate();
    }

    /// <summary>
    /// Creates and caches an empty entry for a race not seen before.
    /// </summary>
    public PartnerCollectInfo GetPartnerCollectInfo(int _race)
    {
        PartnerCollectInfo info;
        if (!mDicPartnerCollectInfo.TryGetValue(_race, out info))
        {
            info = new PartnerCollectInfo(_race);
            mDicPartnerCollectInfo.Add(_race, info);
        }
        return info;
    }

    /// <summary>
    /// Goes through GetPartnerCollectInfo, so an update for a new race creates its entry. num is
    /// parsed as an int, while flag is passed to SetFlag as the raw string.
    /// </summary>
    public void OnUpdatePartnerCollectAttr(int _race, PartnerCollectAttribute _attri, string _value)
    {
        PartnerCollectInfo info = GetPartnerCollectInfo(_race);
        switch (_attri)
        {
            case PartnerCollectAttribute.num:
                info.num = int.Parse(_value);
                break;
            case PartnerCollectAttribute.flag:
                info.SetFlag(_value);
                break;

        }
        if (actionPartnerCollectAttrUpdate != null)
        {
            actionPartnerCollectAttrUpdate(info, _attri);
        }
    }

    public List<PartnerCollectAwardData> GetPartnerCollectAwardDataList(int _race)
    {
        List<PartnerCollectAwardData> list = LoaderManager.Instance.GetAllConfigData<PartnerCollectAwardData>();
        // An award id carries its race in the thousands, so id 3005 belongs to race 3. Race 0
        // keeps all rows.
        return list.FindAll((PartnerCollectAwardData a) => { return (_race == 0 || a.id / 1000 == _race); }); 
    }

    /// <summary>
    /// Counts partners from GetPartnerList, which does not check HandBookCanShow.
    /// </summary>
    public int GetPartnerCountByRace(int _race)
    {
        List<PartnerInfo> list = GetPartnerList(_race);
        return list.Count;
    }

    //兑换列表相关

    public PartnerExchangeInfo GetPartnerExchangeInfo(int _configid)
    {
        PartnerExchangeInfo info;
        if (!mDicPartnerExchangeInfo.TryGetValue(_configid, out info))
        {
            // A null result from NewPartnerExchangeInfo is not cached, so the next call tries
            // again.
            info = PartnerExchangeInfo.NewPartnerExchangeInfo(_configid);
            if (info != null)
            {
                mDicPartnerExchangeInfo.Add(_configid, info);
            }
        }
        return info;
    }

    /// <summary>
    /// Lists only entries already in the map, not every config row.
    /// </summary>
    public List<PartnerExchangeInfo> GetPartnerExchangeInfoList(int _raceid)
    {
        List<PartnerExchangeInfo> list = new List<PartnerExchangeInfo>();
        foreach (PartnerExchangeInfo info in mDicPartnerExchangeInfo.Values)
        {
            if (_raceid == 0 || info.partnerInfo.raceID == _raceid)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public List<PartnerExchangeInfo> GetPartnerExchangeInfoListByQuality(int _quality)
    {
        List<PartnerExchangeInfo> list = new List<PartnerExchangeInfo>();
        foreach (PartnerExchangeInfo info in mDicPartnerExchangeInfo.Values)
        {
            // Uses the same 1-based quality rule as GetPartnerListByQuality.
            if (_quality == 0 || info.partnerInfo.quality + 1 == _quality)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public void UpdatePetExchange(List<ServerPetExchangeData> _list)
    {
        // The map is cleared first, so entries missing from the new server list disappear. Each
        // listed config id is then recreated and filled.
        mDicPartnerExchangeInfo.Clear();
        foreach (ServerPetExchangeData serverdata in _list)
        {
            PartnerExchangeInfo info = GetPartnerExchangeInfo(serverdata.configid);
            if (info != null)
            {
                info.UpdateExchangeInfo(serverdata);
            }
        }
        if (actionExchangeInfoUpdate != null)
        {
            actionExchangeInfoUpdate();
        }
    }

    /// <summary>
    /// An id that is not cached yet is created through GetPartnerExchangeInfo before its count is
    /// set.
    /// </summary>
    public void UpdatePetExchangeNum(int _config, int _num)
    {
        PartnerExchangeInfo info = GetPartnerExchangeInfo(_config);
        if (info != null)
        {
            info.buyCount = _num;
            if (actionExchangeInfoNumUpdate != null) actionExchangeInfoNumUpdate(info);
        }
    }

    private long mDetectorItemTime;

    public long detectorItemTime
    {
        get { return mDetectorItemTime; }
        set
        {
            // The callback fires only when the time actually changes.
            if (mDetectorItemTime != value)
            {
                mDetectorItemTime = value;
                if (actionDetectorItemTimeUpdate != null) actionDetectorItemTimeUpdate(mDetectorItemTime);
            }
        }
    }

    public int GetLeftDetectorItemTime()
    {
        // Remaining time is detectorItemTime minus GameTime.CurrentTime, cast to int and clamped
        // at 0. For example, 1000 minus 940 gives 60, while 900 minus 940 gives 0.
        return UnityEngine.Mathf.Max(0, (int)(detectorItemTime - GameTime.CurrentTime));
    }

    public Action<long> actionDetectorItemTimeUpdate;
}
