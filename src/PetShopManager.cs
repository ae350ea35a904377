using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The pet shop: the page of offers last queried (cPetShopQuery), the player's own listings and
/// the pets the player may list. Instance is set only in Init.
/// </summary>
public class PetShopManager : IGameData
{
    public static PetShopManager Instance;

    /// <summary>
    /// Raised with the page index (0-based) and its offers when a page arrived.
    /// </summary>
    public Action<int, List<PetShopInfo>> actionPetShopInfoListUpdate;
    /// <summary>
    /// Raised when the player's own listings changed.
    /// </summary>
    public Action actionMyPetShopInfoListUpdate;

    /// <summary>
    /// Pages of the last query.
    /// </summary>
    public int sumPage;

    private int mPageIndex;
    private List<PetShopInfo> mListPetShopInfo = new List<PetShopInfo>();
    /// <summary>
    /// The player's listings, in the order the server sent them.
    /// </summary>
    private List<ServerPetShopData> mListMySell = new List<ServerPetShopData>();

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        sumPage = 0;
        mPageIndex = 0;
        mListPetShopInfo.Clear();
        mListMySell.Clear();
    }

    /// <summary>
    /// The offers of the last page, in server order (the same objects until the next page).
    /// </summary>
    public List<PetShopInfo> GetPetShopInfo()
    {
        return mListPetShopInfo;
    }

    /// <summary>
    /// Listings the player has up (or waiting to be collected).
    /// </summary>
    public int mySellCount
    {
        get { return mListMySell.Count; }
    }

    /// <summary>
    /// The player's listing slots: GameParamData.mallSellCount slots (more if the server holds
    /// more listings), the listings first, then empty slots.
    /// </summary>
    public List<PetShopSellInfo> GetMyPetShopInfo()
    {
        int count = Math.Max(GameParamData.Instance.mallSellCount, mListMySell.Count);
        List<PetShopSellInfo> list = new List<PetShopSellInfo>();
        for (int i = 0; i < count; i++)
        {
            PetShopSellInfo info = new PetShopSellInfo(i);
            if (i < mListMySell.Count)
            {
                info.serverData = mListMySell[i];
                info.UpdateInfo(mListMySell[i]);
            }
            else
            {
                info.UpdateInfo(null);
            }
            list.Add(info);
        }
        return list;
    }

    /// <summary>
    /// The pets the player may list: not the master, idle (not fighting or assisting), not on a
    /// stall, rare, of enough growth and not locked.
    /// </summary>
    public List<PartnerInfo> GetMySellPartnerInfo()
    {
        return MyTeamInfo.Instance.GetPartnerList(a => !a.isMasterPartner
            && a.partnerCombatState == PartnerCombatState.free
            && !a.isStallPartner
            && a.isRare
            && a.isSellGrowth
            && a.LockType() == ItemLockType.canSell);
    }

    public List<PartnerInfo> GetSellPetList()
    {
        return GetMySellPartnerInfo();
    }

    /// <summary>
    /// The pet if the player may list it, else null.
    /// </summary>
    public PartnerInfo FindSellPetByID(long _id)
    {
        return GetMySellPartnerInfo().Find(a => a.id == _id);
    }

    #region server data

    /// <summary>
    /// A page of offers: its index (0-based), the number of pages and the offers.
    /// </summary>
    public void OnPetShopPage(int _page, int _sumPage, List<ServerPetShopData> _list)
    {
        mPageIndex = _page;
        sumPage = _sumPage;
        mListPetShopInfo = new List<PetShopInfo>();
        if (_list != null)
        {
            foreach (ServerPetShopData data in _list)
            {
                PetShopInfo info = new PetShopInfo(data.petshopid);
                info.UpdateInfo(data);
                mListPetShopInfo.Add(info);
            }
        }
        if (actionPetShopInfoListUpdate != null)
        {
            actionPetShopInfoListUpdate(mPageIndex, mListPetShopInfo);
        }
    }

    /// <summary>
    /// All of the player's listings.
    /// </summary>
    public void SetMyPetShopList(List<ServerPetShopData> _list)
    {
        mListMySell = _list != null ? new List<ServerPetShopData>(_list) : new List<ServerPetShopData>();
        OnMyPetShopChange();
    }

    /// <summary>
    /// One listing of the player, new or changed (a price of 0 or below: sold, to collect).
    /// </summary>
    public void UpdateMyPetShop(ServerPetShopData _data)
    {
        int index = mListMySell.FindIndex(a => a.petshopid == _data.petshopid);
        if (index >= 0)
        {
            mListMySell[index] = _data;
        }
        else
        {
            mListMySell.Add(_data);
        }
        OnMyPetShopChange();
    }

    /// <summary>
    /// A listing the player collected or took back, or an offer someone bought.
    /// </summary>
    public void RemovePetShop(long _petshopid)
    {
        bool pageChange = mListPetShopInfo.RemoveAll(a => a.petshopid == _petshopid) > 0;
        bool mineChange = mListMySell.RemoveAll(a => a.petshopid == _petshopid) > 0;
        if (pageChange && actionPetShopInfoListUpdate != null)
        {
            actionPetShopInfoListUpdate(mPageIndex, mListPetShopInfo);
        }
        if (mineChange)
        {
            OnMyPetShopChange();
        }
    }

    #endregion

    private void OnMyPetShopChange()
    {
        if (actionMyPetShopInfoListUpdate != null)
        {
            actionMyPetShopInfoListUpdate();
        }
    }
}
