// The game-server stand-in: market bookmarks, the shops' stock queries, the recharge gifts and month cards (formats:
// src/Req_NetMsg.cs, src/StoreMessage.cs, src/MessageShop.cs, src/MessageReCharge.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>The market listings each role bookmarked (TeamAttribute mall_forever), by role id.</summary>
        private readonly Dictionary<long, List<long>> mMallForever = new Dictionary<long, List<long>>();

        /// <summary>The shop the colosseum's store page shows (ColosseumWindow: CwShopPage of shop 17).</summary>
        private const int ColosseumShop = 17;

        partial void RegisterEconomy7()
        {
            mTable["cMallForever"] = MallForever;
            mTable["cStoreQuery"] = StoreQuery;
            // On login the mystery shop's offer is told (MysteryShopSetData rows, one of each left, none bought).
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                loadUser(s, f);
                List<string> offer = new List<string>();
                foreach (JsonElement row in mWorld.config.Rows("MysteryShopSetTable"))
                    offer.Add(Config.Int(row, "id") + ",0,1");
                if (offer.Count > 0)
                    s.Send("sMysteryShopInfo " + string.Join(";", offer));
            };
        }

        /// <summary>cStoreQuery → what the role bought of each item of the colosseum's store (ShopItemData ids of shop
        /// 17: 170000 …): sShopBuyCount id count for each.</summary>
        private void StoreQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            foreach (JsonElement row in mWorld.config.Rows("ShopItemTable"))
            {
                int id = Config.Int(row, "id");
                if (id / 10000 != ColosseumShop)
                    continue;
                int bought;
                role.shopBuyCounts.TryGetValue(id, out bought);
                _session.Send("sShopBuyCount " + id + " " + bought);
            }
        }

        /// <summary>cMallForever mallid → a listing on the market is bookmarked, or a bookmarked one (listed or gone) is
        /// unmarked: sUserAttr mall_forever "mallid,…" ("0" for none).</summary>
        private void MallForever(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long mallid = long.Parse(_f[0]);
            List<long> marked;
            if (!mMallForever.TryGetValue(role.id, out marked))
                mMallForever[role.id] = marked = new List<long>();
            if (!marked.Remove(mallid))
            {
                if (!mWorld.mallListings.Exists(l => l.mallid == mallid))
                    throw new RequestException("no listing " + mallid);
                marked.Add(mallid);
            }
            Attr(_session, "mall_forever", marked.Count > 0 ? string.Join(",", marked) : "0");
        }
    }
}
