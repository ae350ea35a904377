/*
 * Exposes VIP configuration for the player's current level and runs the VP purchase check. Records
 * come from LoaderManager by ID vip + 100, so level and next-level lookups share that offset. Init
 * must run before the static Instance is usable.
 */
using System;
using System.Collections.Generic;
using Message;

public class VIPManager : IGameData
{
    /// <summary>
    /// Assigned only by Init; null before that.
    /// </summary>
    public static VIPManager Instance;

	public Action<List<ExchangeGoldInfo>> actionExchangeGold;

	public void Init()
	{
		Instance = this;
	}

	public void Clear()
	{

	}

	public VipData myVipData
	{
		get
		{
			// Config ID is the level plus 100, e.g. vip 3 reads record 103.
			return LoaderManager.Instance.GetConfigData<VipData>(MyTeamInfo.Instance.vip + 100);
		}
	}

	public VipData GetVipData(int _vip)
	{
		return LoaderManager.Instance.GetConfigData<VipData>(_vip + 100);
	}

	public string vipName
	{
		get
		{
            return myVipData.name;
		}
	}

	public string nextVipName
	{
		get
		{
			// Looks up level vip + 1, i.e. record vip + 101; returns empty string when it is
			// absent.
			VipData data = GetVipData(MyTeamInfo.Instance.vip + 1);
			if (data != null)
			{
				return data.name;
			}

			return string.Empty;
		}
	}

	public bool isTopVip
	{
		get
		{
			// The top level is the one whose next record, vip + 101, is absent.
			return LoaderManager.Instance.GetConfigData<VipData>(MyTeamInfo.Instance.vip + 100 + 1) == null;
		}
	}

	public string GetVipIcon(int _vip)
	{
		VipData data = VIPManager.Instance.GetVipData(_vip);
		if (data != null)
		{
			return data.icon;
		}

		return string.Empty;
	}

	public int dayExchangeGoldCount
	{
		get
		{
            // Each daily-limit property reads the current level's record.
            return myVipData.dayExchangeGoldCount;
		}
	}

	public int dayHangUpDoubleCount
	{
		get
		{
            return myVipData.dayHangUpDoubleCount;
		}
	}

	public int dayExchangeVpCount
	{
		get
		{
            return myVipData.dayExchangeVpCount;
		}
	}

    public int dayClimbTowerBuyCount
    {
        get
        {
            return myVipData.dayClimbTowerBuyCount;
        }
    }

    public int dayArenaBuyCount
    {
        get
        {
            return myVipData.dayArenaBuyCount;
        }
    }

	public bool isMonthVIP
	{
		get
		{
			return false;
		}
	}

	//兑换
	public void ExchangeGold(int _count)
	{

	}

	public void ExchangeVp()
	{
        // Keyed by the next purchase number, e.g. two bought today reads record 3; nothing happens
        // if that record is absent.
        ExchangeVPData data = LoaderManager.Instance.GetConfigData<ExchangeVPData>(MyTeamInfo.Instance.todayBuyVpCount + 1);
        if (data != null)
        {
            // Money is checked before the daily limit: too little money shows notice 210, while
            // reaching the limit returns silently.
            if (MyTeamInfo.Instance.money < data.cost)
            {
                GameNotice.ShowNotice(210, null, null, null);
                return;
            }

			if (MyTeamInfo.Instance.todayBuyVpCount >= VIPManager.Instance.dayExchangeVpCount)
			{
				return;
			}

            // The request carries no fields of its own.
            BuyVpReq req = new BuyVpReq();
            NetworkManager.Instance.SendMsgToServer(req);
        }
	}
}
