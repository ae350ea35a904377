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

        partial void RegisterEconomy7()
        {
            mTable["cMallForever"] = MallForever;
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
