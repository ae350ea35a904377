/*
 * Builds one info object per configured mystery shop entry, then on each server update picks and
 * refreshes the entries currently on offer and notifies listeners. Init must run first, since
 * updates look entries up in the list it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryShopManager : IGameData {
    public System.Action actionMysteryShopChange;
    public static MysteryShopManager Instance;
    private List<MysteryShopInfo> mListShopInfo = new List<MysteryShopInfo>();
    private List<MysteryShopInfo> mListNowShopInfo = new List<MysteryShopInfo>();

    public void Init()
    {
        Instance = this;
        List<MysteryShopSetData> listData = LoaderManager.Instance.GetAllConfigData<MysteryShopSetData>();

        mListShopInfo.Clear();
        foreach (MysteryShopSetData data in listData)
        {
            MysteryShopInfo info = MysteryShopInfo.NewMysteryShopInfo(data.id);
            if (info == null)
            {
                Debug.LogError("Cannot Find 'MysteryShopSet' ID : " + data.id);
                continue;
            }

            mListShopInfo.Add(info);
        }
    }

    public void Clear()
    {
        mListShopInfo.Clear();
    }

    public void UpdateShopInfo(MysteryShopInfoAck msg)
    {
        string info = msg.str;
        // The payload is semicolon-separated records of comma-separated fields; for example
        // "12,3,5" calls SetCount(5, 3) on entry 12, passing the third field first.
        string[] tmp1 = info.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        mListNowShopInfo.Clear();
        for (int i = 0; i < tmp1.Length; i++)
        {
            string[] tmp = tmp1[i].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Records with fewer than three fields, or with an ID not in the config, are skipped;
            // non-numeric fields make int.Parse throw.
            if (tmp.Length < 3)
            {
                continue;
            }

            {
                MysteryShopInfo mysteryShopInfo = GetShopInfoByConfigID(int.Parse(tmp[0]));
                if (mysteryShopInfo == null)
                {
                    continue;
                }

                mysteryShopInfo.SetCount(int.Parse(tmp[2]), int.Parse(tmp[1]));
                mListNowShopInfo.Add(mysteryShopInfo);
            }

        }

        if (actionMysteryShopChange != null)
        {
            actionMysteryShopChange();
        }
    }

    public MysteryShopInfo GetShopInfoByConfigID(int id)
    {
        return mListShopInfo.Find(a => a.configId == id);
    }

    public List<MysteryShopInfo> GetShopInfo()
    {
        // Returns the live list, which the next update clears and refills in place.
        return mListNowShopInfo;
    }
}
