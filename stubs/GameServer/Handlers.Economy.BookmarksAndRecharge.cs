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

        partial void RegisterBookmarksAndRecharge()
        {
            mTable["cMallForever"] = MallForever;
            mTable["cStoreQuery"] = StoreQuery;
            mTable["cTakeRechargeAward"] = TakeRechargeAward;
            mTable["cFirstReChanrgeTask"] = FirstRechargeTask;
            mTable["cMonthGiftAward"] = MonthGiftAward;
            mTable["cUseMonthCard"] = UseMonthCard;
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

        // ---------------- recharge gifts (nothing is ever paid here: the billing stand-in answers unpaid) ----------------

        /// <summary>cTakeRechargeAward id → RechargeData id, once (bit id of recharge_award_bit): type 1 when the whole
        /// recharge_history reaches its costMoney, else when the diamonds recharged (recharge_buy_gold) do; its award is
        /// given and the bit set.</summary>
        private void TakeRechargeAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int id = int.Parse(_f[0]);
            JsonElement row = NeedRow("RechargeTable", id);
            long bits = AttrOf(role, "recharge_award_bit");
            if ((bits & (1L << id)) != 0)
                throw new RequestException("recharge gift " + id + " already taken");
            long reached = AttrOf(role, Config.Int(row, "type") == 1 ? "recharge_history" : "recharge_buy_gold");
            if (reached < Config.Int(row, "costMoney"))
                throw new RequestException("recharge gift " + id + " needs " + Config.Int(row, "costMoney") + " recharged, not " + reached);
            GiveAward(_session, role, Config.Int(row, "award"), 1);
            SetAttr(_session, role, "recharge_award_bit", bits | (1L << id));
        }

        /// <summary>cFirstReChanrgeTask → the first-recharge task (TaskData 9136) the role holds is finished once the role
        /// has recharged.</summary>
        private void FirstRechargeTask(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            RoleTask task = role.tasks.Find(t => t.configid == 9136);
            if (task == null || AttrOf(role, "recharge_history") <= 0)
                throw new RequestException("no first-recharge task to finish");
            FinishTask(_session, role, task, NeedRow("TaskTable", task.configid));
        }

        /// <summary>cMonthGiftAward → while a month card's gift waits (draw_month_times), GameParamData.monthBuyGift is
        /// given and none waits.</summary>
        private void MonthGiftAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (AttrOf(role, "draw_month_times") <= 0)
                throw new RequestException("no month card gift waits");
            GiveAward(_session, role, Config.Int(NeedRow("GameParamTable", 1), "monthBuyGift"), 1);
            SetAttr(_session, role, "draw_month_times", 0);
        }

        /// <summary>cUseMonthCard id → the day's use of a month card bought among the deposit packages; the role has
        /// bought none (cQueryDepositPackage: nothing bought), so it is refused.</summary>
        private void UseMonthCard(Session _session, string[] _f)
        {
            NeedRole(_session);
            throw new RequestException("no month card " + int.Parse(_f[0]) + " bought");
        }
    }
}
