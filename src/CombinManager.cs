using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Item combining (crafting, jewel setting, exchanges, recycling): raises the combine result for
/// the combine windows and gives the quality chances of a crafted piece of equipment. Instance is
/// set only in Init.
/// </summary>
public class CombinManager : IGameData
{
    public static CombinManager Instance;

    /// <summary>
    /// Raised with the result flag of each combine the server finished.
    /// </summary>
    public Action<int> actionCombinSuccess;

    private static readonly char[] sRowSplit = new char[] { ';' };

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
    }

    /// <summary>
    /// The server finished a combine; _flag is its result flag.
    /// </summary>
    public void OnCombinSuccess(int _flag)
    {
        if (actionCombinSuccess != null)
        {
            actionCombinSuccess(_flag);
        }
    }

    /// <summary>
    /// Quality → weight of a piece crafted with jewels of the given levels (one entry per jewel
    /// slot, 0 for an empty slot). The jewel levels are summed and the GemAddQualityData row of
    /// that sum (or of the highest configured sum below it) gives the weights, as
    /// "quality,weight;quality,weight". Qualities with no weight are left out; no row gives an empty
    /// dictionary.
    /// </summary>
    public Dictionary<int, int> GetQualityRage(EquipInfo _equip, List<int> _jewelLevel)
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        if (_equip == null)
        {
            return dic;
        }
        int sum = 0;
        if (_jewelLevel != null)
        {
            foreach (int level in _jewelLevel)
            {
                sum += level;
            }
        }

        GemAddQualityData data = null;
        List<GemAddQualityData> list = LoaderManager.Instance.GetAllConfigData<GemAddQualityData>();
        if (list != null)
        {
            foreach (GemAddQualityData each in list)
            {
                if (each.id <= sum && (data == null || each.id > data.id))
                {
                    data = each;
                }
            }
        }
        if (data == null || string.IsNullOrEmpty(data.qualityRate))
        {
            return dic;
        }

        string[] rows = data.qualityRate.Split(sRowSplit, StringSplitOptions.RemoveEmptyEntries);
        foreach (string row in rows)
        {
            List<int> pair = Utils.GetIntListByComma(row);
            if (pair.Count < 2 || pair[1] <= 0)
            {
                continue;
            }
            int weight;
            dic.TryGetValue(pair[0], out weight);
            dic[pair[0]] = weight + pair[1];
        }
        return dic;
    }
}
