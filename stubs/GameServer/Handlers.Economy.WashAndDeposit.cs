// The game-server stand-in: washing equipment, the deposit packages (formats: src/Req_NetMsg.cs, src/MessageBag.cs, src/MessageReCharge.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>EquipAttribute washid, tempwashid.</summary>
        private const int EquipAttrWash = 4, EquipAttrTempWash = 5;

        partial void RegisterWashAndDeposit()
        {
            mTable["cEquipRecast"] = EquipRecast;
            mTable["cEquipReplace"] = EquipReplace;
            mTable["cQueryDepositPackage"] = QueryDepositPackage;
        }

        /// <summary>cEquipRecast equipid → the piece's quality gives its number of wash slots
        /// (EquipQualityData(quality + 1).maxBonusAttributeNum, n); EquipWashCostData(todaywashcount + 1) costs costGold[n - 1]
        /// gold and needCount[n - 1] × needItem. n different EquipSpecialData rows of a quality up to the piece's quality + 1
        /// are drawn: sEquipAttr tempwashid "id,id,…" (kept until replaced), attr todaywashcount + 1.</summary>
        private void EquipRecast(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagEquip equip = NeedEquip(role, long.Parse(_f[0]));
            int slots = Config.Int(NeedRow("EquipQualityTable", equip.quality + 1), "maxBonusAttributeNum");
            if (slots <= 0)
                throw new RequestException("quality " + equip.quality + " has no wash slots");
            JsonElement cost = NeedRow("EquipWashCostTable", (int)AttrOf(role, "todaywashcount") + 1);
            int gold = cost.GetProperty("costGold")[slots - 1].GetInt32();
            int needNum = cost.GetProperty("needCount")[slots - 1].GetInt32();
            BagItem need = role.items.Find(i => i.place == PlaceBag && i.configid == Config.Int(cost, "needItem"));
            if (needNum > 0 && (need == null || need.count < needNum))
                throw new RequestException("the wash needs " + needNum + " of item " + Config.Int(cost, "needItem"));
            List<int> pool = new List<int>();
            foreach (JsonElement row in mWorld.config.Rows("EquipSpecialTable"))
            {
                if (Config.Int(row, "quality") <= equip.quality + 1)
                    pool.Add(Config.Int(row, "id"));
            }
            if (pool.Count < slots)
                throw new RequestException("too few wash attributes for " + slots + " slots");
            if (!Pay(_session, role, 0, gold))
                throw new RequestException("can not pay " + gold + " gold");
            if (needNum > 0)
                TakeItem(_session, role, need, needNum);
            List<int> drawn = new List<int>();
            while (drawn.Count < slots)
            {
                int id = pool[mEconomyRandom.Next(pool.Count)];
                if (!drawn.Contains(id))
                    drawn.Add(id);
            }
            equip.tempwashid = string.Join(",", drawn);
            _session.Send("sEquipAttr " + equip.id + " " + EquipAttrTempWash + " " + equip.tempwashid);
            SetAttr(_session, role, "todaywashcount", AttrOf(role, "todaywashcount") + 1);
        }

        /// <summary>cEquipReplace equipid → the drawn attributes become the piece's (sEquipAttr washid), and none are left
        /// drawn (sEquipAttr tempwashid "0"). Nothing drawn: refused.</summary>
        private void EquipReplace(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            BagEquip equip = NeedEquip(role, long.Parse(_f[0]));
            if (equip.tempwashid == "0")
                throw new RequestException("nothing drawn for equipment " + equip.id);
            equip.washid = equip.tempwashid;
            equip.tempwashid = "0";
            _session.Send("sEquipAttr " + equip.id + " " + EquipAttrWash + " " + equip.washid);
            _session.Send("sEquipAttr " + equip.id + " " + EquipAttrTempWash + " 0");
        }

        /// <summary>cQueryDepositPackage → sDepositPackageQuery monthEnd dayEnd bought: the daily deals run until the next
        /// midnight and the monthly ones until the next month (unix seconds, the server's clock); bought lists
        /// "id,count;…" of what the role bought, which is nothing here (the packages are paid with real money, never
        /// paid on the stand-in): "0".</summary>
        private void QueryDepositPackage(Session _session, string[] _f)
        {
            NeedRole(_session);
            DateTime today = DateTime.Today;
            long day = new DateTimeOffset(today.AddDays(1)).ToUnixTimeSeconds();
            long month = new DateTimeOffset(new DateTime(today.Year, today.Month, 1).AddMonths(1)).ToUnixTimeSeconds();
            _session.Send("sDepositPackageQuery " + month + " " + day + " 0");
        }
    }
}
