// The game-server stand-in: the bag, equipment, selling, shops, VIP/VP and the billing stand-in (formats: src/Req_NetMsg.cs, src/MessageBag.cs, src/MessageShop.cs).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>One stack of items as the client's ItemAck reads it; place is a Place (BAG 0, CAIJI_BAG 1, …).</summary>
    internal class BagItem
    {
        public long id;
        public int configid;
        public int count;
        public int place;
        public int unlocktime;

        public string ToAck()
        {
            return "sItem " + id + " " + configid + " " + count + " " + place + " " + unlocktime;
        }
    }

    /// <summary>One piece of equipment as the client's EquipAck reads it; partnerid 0 is in the equipment bag.</summary>
    internal class BagEquip
    {
        public long id;
        public int configid;
        public long partnerid;
        public int strengthen;
        public int quality;
        public int durable;
        public long validterm;
        public int unlocktime;
        public string attributeid = "0";
        public string jewelid = "0";
        public string washid = "0";
        public string tempwashid = "0";

        public string ToAck()
        {
            return "sEquip " + id + " " + configid + " " + partnerid + " " + strengthen + " " + quality + " " + durable + " "
                + validterm + " " + unlocktime + " " + attributeid + " " + jewelid + " " + washid + " " + tempwashid;
        }
    }

    /// <summary>One market listing: what is sold (an item stack or a piece of equipment), by whom, at what unit price,
    /// shown until when and sold until when (unix seconds).</summary>
    internal class MallListing
    {
        public long mallid;
        public long ownerid;
        public int type;
        public BagItem item;
        public BagEquip equip;
        public int price;
        public long overtime;
        public long showtime;
        public int mallPage;
        public int mallPageSubType;
        /// <summary>What the sold part brought, paid out when the owner takes the listing back (cMallGet).</summary>
        public long earned;

        public int configid;
        public int count { get { return item != null ? item.count : equip != null ? 1 : 0; } }
        public long objectId;

        /// <summary>ServerMallItemData: "mallid,id,configid,type,count,price,ownerid,endtime,quality,strengthenlevel,careerid"
        /// (endtime: the end of the show period).</summary>
        public string ToItemData()
        {
            return mallid + "," + objectId + "," + configid + "," + type + "," + count + "," + price + "," + ownerid + ","
                + showtime + "," + (equip != null ? equip.quality : 0) + "," + (equip != null ? equip.strengthen : 0) + ",0";
        }

        /// <summary>SeverMallSaleData fields: mallid id configid type count price overtime mallmoney isshow quality
        /// strengthenlevel careerid (mallmoney: what the sold part brought, 0 while unsold).</summary>
        public string ToSaleData()
        {
            return mallid + " " + objectId + " " + configid + " " + type + " " + count + " " + price + " " + overtime + " " + earned + " 0 "
                + (equip != null ? equip.quality : 0) + " " + (equip != null ? equip.strengthen : 0) + " 0";
        }
    }

    /// <summary>One market trade: seller, buyer and what was bought (ServerMallItemData, count the part bought).</summary>
    internal class MallRecord
    {
        public long sellerid;
        public long buyerid;
        public string itemData;
    }

    internal partial class Handlers
    {
        /// <summary>Place: the item bag, the equipment bag.</summary>
        private const int PlaceBag = 0, PlaceEquipBag = 3;
        /// <summary>ItemType.</summary>
        private const int TypeEquip = 0, TypeItem = 1;
        /// <summary>ItemAttribute.num; EquipAttribute partner, quality, strengthen.</summary>
        private const int ItemAttrNum = 0, EquipAttrPartner = 0, EquipAttrQuality = 2, EquipAttrStrengthen = 3;
        /// <summary>EquipOpReslut.</summary>
        private const int EquipSuccess = 0, EquipFailed = 1, EquipFailedDown = 2, EquipFailedDel = 3;
        private readonly Random mEconomyRandom = new Random();
        /// <summary>ShopBuyLimitType.none.</summary>
        private const int LimitNone = 0;
        /// <summary>The AwardData row a new role starts with (its gold, money and things): the stand-in's start kit.</summary>
        private const int StartKitAward = 900001;
        /// <summary>TeamAttribute names of the ShopCostType currencies, by value (gold 0 … pitpoint 8).</summary>
        private static readonly string[] CostAttr =
            { "gold", "money", "mall_money", "kind", "honor", "guild_contribution", "trophy", "crown", "pit_point" };

        partial void RegisterEconomy()
        {
            // The bag goes to the client before the role's attributes and sUser: what arrives before sUser is the
            // initial load and raises no new-item notices. Worn equipment follows the partners wearing it (sPet).
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) => { LoadBag(s, f); loadUser(s, f); SendWorn(s); };
            mTable["cEnLargeBagCount"] = EnLargeBagCount;
            mTable["cItemUse"] = ItemUse;
            mTable["cItemSale"] = ItemSale;
            mTable["cEquipUse"] = EquipUse;
            mTable["cEquipStrengthen"] = EquipStrengthen;
            mTable["cEquipUp"] = EquipUp;
            mTable["cItemCombin"] = ItemCombin;
            mTable["cBuyItem"] = BuyItem;
            mTable["cBuyVp"] = BuyVp;
            mTable["cMoneySDKCheck"] = MoneySdkCheck;
            mTable["cMonthBuyGoldInfo"] = MonthBuyGoldInfo;
            mTable["cMallSale"] = MallSale;
            mTable["cMallSelf"] = MallSelf;
            mTable["cMallGet"] = MallGet;
            mTable["cMallQuery"] = MallQuery;
            mTable["cMallBuy"] = MallBuy;
            mTable["cTipsQuery"] = TipsQuery;
            mTable["cMallRecord"] = MallRecordQuery;
            mTable["cBuySalesGiftInfo"] = BuySalesGiftInfo;
            mTable["cCancelDetector"] = (s, f) => StopTimedItem(s, "detector_item_time");
            mTable["cCloseBidi"] = (s, f) => StopTimedItem(s, "bidi_item_time");
        }

        // ---------------- bag ----------------

        /// <summary>Before cLoadUser: a new role gets its bag sizes, VIP level and start kit once; then its items
        /// and the equipment in its bag are sent.</summary>
        private void LoadBag(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (long.Parse(_f[0]) != role.id)
                return;
            if (!role.kitGiven)
            {
                role.kitGiven = true;
                JsonElement param = mWorld.config.Row("GameParamTable", 1) ?? default(JsonElement);
                role.attrs["bagcount"] = param.ValueKind == JsonValueKind.Object ? Config.Int(param, "initBagNum") : 0;
                role.attrs["equipbagcount"] = param.ValueKind == JsonValueKind.Object ? Config.Int(param, "equipBagMin") : 0;
                role.attrs["todaybuyvpcount"] = 0;
                role.attrs["vip"] = VipLevel(role);
                GiveAward(null, role, StartKitAward, 1);
            }
            foreach (BagItem item in role.items)
                _session.Send(item.ToAck());
            foreach (BagEquip equip in role.equips)
            {
                if (equip.partnerid == 0)
                    _session.Send(equip.ToAck());
            }
        }

        /// <summary>After cLoadUser: the equipment the role's partners wear.</summary>
        private void SendWorn(Session _session)
        {
            if (_session.role == null)
                return;
            foreach (BagEquip equip in _session.role.equips)
            {
                if (equip.partnerid != 0)
                    _session.Send(equip.ToAck());
            }
        }

        /// <summary>cEnLargeBagCount place (0 the item bag, 3 the equipment bag) → the next step of BagData /
        /// EquipBagData (id = steps bought + 1, counted from initBagNum / equipBagMin) is paid and its num slots
        /// added, up to maxBagNum / equipBagMax: attr bagcount / equipbagcount.</summary>
        private void EnLargeBagCount(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int place = int.Parse(_f[0]);
            if (place != PlaceBag && place != PlaceEquipBag)
                throw new RequestException("place " + place);
            bool items = place == PlaceBag;
            JsonElement param = NeedRow("GameParamTable", 1);
            string attr = items ? "bagcount" : "equipbagcount";
            int min = Config.Int(param, items ? "initBagNum" : "equipBagMin");
            int max = Config.Int(param, items ? "maxBagNum" : "equipBagMax");
            string table = items ? "BagTable" : "EquipBagTable";
            int step = Config.Int(NeedRow(table, 1), "num");
            long count = AttrOf(role, attr);
            if (count >= max)
                throw new RequestException(attr + " " + count + " is the most");
            JsonElement next = NeedRow(table, (int)(count - min) / step + 1);
            if (!Pay(_session, role, Config.Int(next, "type"), Config.Int(next, "cost")))
                throw new RequestException("can not pay the bag step");
            SetAttr(_session, role, attr, Math.Min(max, count + Config.Int(next, "num")));
        }

        /// <summary>cItemUse id num partnerid type → num of the item are used up (sItemAttr num, or sItem count 0)
        /// and each gives the item's award (ItemData.awardID); the award's things are listed in sItemLottery.
        /// An item without an award can not be used here.</summary>
        private void ItemUse(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagItem item = NeedItem(role, long.Parse(_f[0]));
            int num = int.Parse(_f[1]);
            if (num <= 0 || num > item.count)
                throw new RequestException("use " + num + " of " + item.count);
            JsonElement data = NeedRow("ItemTable", item.configid);
            if (Config.Int(data, "needLevel") > role.level)
                throw new RequestException("level " + role.level + " below " + Config.Int(data, "needLevel"));
            int award = Config.Int(data, "awardID");
            if (award <= 0 || !mWorld.config.Row("AwardTable", award).HasValue)
                throw new RequestException("item " + item.configid + " has no award");
            TakeItem(_session, role, item, num);
            GiveAward(_session, role, award, num);
        }

        /// <summary>cItemSale "itemtype,id,count;…" → each item or piece of equipment in the bag with a price is
        /// removed and paid: ItemData.priceGold in gold when it has one, else price in mall money; EquipData.price
        /// in mall money. Nothing is sold unless all of the list can be.</summary>
        private void ItemSale(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long gold = 0, mall = 0;
            List<BagItem> items = new List<BagItem>();
            List<int> counts = new List<int>();
            List<BagEquip> equips = new List<BagEquip>();
            foreach (string entry in _f[0].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = entry.Split(',');
                int type = int.Parse(p[0]);
                long id = long.Parse(p[1]);
                int count = int.Parse(p[2]);
                if (type == TypeItem)
                {
                    BagItem item = NeedItem(role, id);
                    if (item.place != PlaceBag || count <= 0 || count > item.count || items.Contains(item))
                        throw new RequestException("sell " + count + " of item " + id);
                    JsonElement data = NeedRow("ItemTable", item.configid);
                    if (Config.Int(data, "priceGold") > 0)
                        gold += (long)Config.Int(data, "priceGold") * count;
                    else if (Config.Int(data, "price") > 0)
                        mall += (long)Config.Int(data, "price") * count;
                    else
                        throw new RequestException("item " + item.configid + " has no price");
                    items.Add(item);
                    counts.Add(count);
                }
                else if (type == TypeEquip)
                {
                    BagEquip equip = NeedEquip(role, id);
                    int price = Config.Int(NeedRow("EquipTable", equip.configid), "price");
                    if (equip.partnerid != 0 || price <= 0 || equips.Contains(equip))
                        throw new RequestException("equipment " + id + " can not be sold");
                    mall += price;
                    equips.Add(equip);
                }
                else
                {
                    throw new RequestException("item type " + type);
                }
            }
            for (int i = 0; i < items.Count; i++)
                TakeItem(_session, role, items[i], counts[i]);
            foreach (BagEquip equip in equips)
            {
                role.equips.Remove(equip);
                _session.Send("sEquipDel " + equip.id);
            }
            if (gold > 0)
                SetAttr(_session, role, "gold", AttrOf(role, "gold") + gold);
            if (mall > 0)
                SetAttr(_session, role, "mall_money", AttrOf(role, "mall_money") + mall);
        }

        // ---------------- equipment ----------------

        /// <summary>cEquipUse equipid partnerid frombag → worn by that partner already: taken off into the
        /// equipment bag (which must have room); else put on the partner (level EquipData.needLevel), and the piece
        /// of the same type (EquipData.type) the partner wore goes back to the bag. sEquipAttr id partner owner.</summary>
        private void EquipUse(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            BagEquip equip = NeedEquip(role, long.Parse(_f[0]));
            long partnerid = long.Parse(_f[1]);
            Partner partner = role.partners.Find(p => p.id == partnerid);
            if (partner == null)
                throw new RequestException("no partner " + partnerid);
            if (equip.partnerid == partnerid)
            {
                if (FreeEquipSlots(role) <= 0)
                    throw new RequestException("the equipment bag is full");
                MoveEquip(_session, equip, 0);
                return;
            }
            JsonElement data = NeedRow("EquipTable", equip.configid);
            int level = partner.id == role.masterPartnerId ? role.level : partner.level;
            if (Config.Int(data, "needLevel") > level)
                throw new RequestException("level " + level + " below " + Config.Int(data, "needLevel"));
            int type = Config.Int(data, "type");
            BagEquip worn = role.equips.Find(e => e.partnerid == partnerid
                && Config.Int(NeedRow("EquipTable", e.configid), "type") == type);
            if (worn != null)
                MoveEquip(_session, worn, 0);
            MoveEquip(_session, equip, partnerid);
        }

        /// <summary>cEquipStrengthen equipid useProtect → EquipStrengthenData(strengthen + 1), below the quality's cap
        /// (EquipQualityData(quality + 1).strengthLevel): needGold and needItemNum × needItem are paid, and
        /// protectItemNum × protectItem when protection is asked for and the bag holds them. rate / 100 % succeeds
        /// (strengthen + 1); a failure is failType 2 one level down, 3 the piece destroyed, else nothing lost, and
        /// protection turns a loss into a plain failure. sEquipAttr strengthen (or sEquipDel), then sEquipStrengthen.</summary>
        private void EquipStrengthen(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagEquip equip = NeedEquip(role, long.Parse(_f[0]));
            bool protect = int.Parse(_f[1]) != 0;
            int cap = Config.Int(NeedRow("EquipQualityTable", equip.quality + 1), "strengthLevel");
            if (equip.strengthen >= cap)
                throw new RequestException("strengthen " + equip.strengthen + " is the most");
            JsonElement data = NeedRow("EquipStrengthenTable", equip.strengthen + 1);
            BagItem need = role.items.Find(i => i.place == PlaceBag && i.configid == Config.Int(data, "needItem"));
            int needNum = Config.Int(data, "needItemNum");
            if (needNum > 0 && (need == null || need.count < needNum))
                throw new RequestException("too few strengthen items");
            BagItem guard = role.items.Find(i => i.place == PlaceBag && i.configid == Config.Int(data, "protectItem"));
            int guardNum = Config.Int(data, "protectItemNum");
            protect = protect && guardNum > 0 && guard != null && guard.count >= guardNum;
            if (!Pay(_session, role, 0, Config.Int(data, "needGold")))
                throw new RequestException("can not pay the strengthen");
            if (needNum > 0)
                TakeItem(_session, role, need, needNum);
            if (protect)
                TakeItem(_session, role, guard, guardNum);
            int result;
            if (mEconomyRandom.Next(10000) < Config.Int(data, "rate"))
            {
                result = EquipSuccess;
                equip.strengthen++;
            }
            else if (protect || (Config.Int(data, "failType") != EquipFailedDown && Config.Int(data, "failType") != EquipFailedDel))
            {
                result = EquipFailed;
            }
            else
            {
                result = Config.Int(data, "failType");
                if (result == EquipFailedDown && equip.strengthen > 0)
                    equip.strengthen--;
            }
            if (result == EquipFailedDel)
            {
                role.equips.Remove(equip);
                _session.Send("sEquipDel " + equip.id);
            }
            else if (result != EquipFailed)
            {
                _session.Send("sEquipAttr " + equip.id + " " + EquipAttrStrengthen + " " + equip.strengthen);
            }
            _session.Send("sEquipStrengthen " + equip.id + " " + result + " " + (protect ? 1 : 0));
        }

        /// <summary>cEquipUp equipid 0 → the next quality, while EquipQualityData(quality + 1).isCanQualityUp and the
        /// strengthen level reaches its QualityUpNeedStrengthenLevel: EquipData.qualityUpCost gold and
        /// qualityUpNeedItemNum × qualityUpNeedItem are paid; QualityUpSucessPro % succeeds (quality + 1, sEquipAttr
        /// quality). sEquipUp id result.</summary>
        private void EquipUp(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagEquip equip = NeedEquip(role, long.Parse(_f[0]));
            JsonElement quality = NeedRow("EquipQualityTable", equip.quality + 1);
            if (Config.Int(quality, "isCanQualityUp") == 0 || !mWorld.config.Row("EquipQualityTable", equip.quality + 2).HasValue)
                throw new RequestException("quality " + equip.quality + " is the most");
            if (equip.strengthen < Config.Int(quality, "QualityUpNeedStrengthenLevel"))
                throw new RequestException("strengthen " + equip.strengthen + " too low for quality up");
            JsonElement data = NeedRow("EquipTable", equip.configid);
            int needNum = Config.Int(data, "qualityUpNeedItemNum");
            BagItem need = role.items.Find(i => i.place == PlaceBag && i.configid == Config.Int(data, "qualityUpNeedItem"));
            if (needNum > 0 && (need == null || need.count < needNum))
                throw new RequestException("too few quality items");
            if (!Pay(_session, role, 0, Config.Int(data, "qualityUpCost")))
                throw new RequestException("can not pay the quality up");
            if (needNum > 0)
                TakeItem(_session, role, need, needNum);
            int result = EquipFailed;
            if (mEconomyRandom.Next(100) < Config.Int(quality, "QualityUpSucessPro"))
            {
                result = EquipSuccess;
                equip.quality++;
                _session.Send("sEquipAttr " + equip.id + " " + EquipAttrQuality + " " + equip.quality);
            }
            _session.Send("sEquipUp " + equip.id + " " + result);
        }

        private static void MoveEquip(Session _session, BagEquip _equip, long _partnerid)
        {
            _equip.partnerid = _partnerid;
            _session.Send("sEquipAttr " + _equip.id + " " + EquipAttrPartner + " " + _partnerid);
        }

        private int FreeEquipSlots(Role _role)
        {
            int inBag = _role.equips.FindAll(e => e.partnerid == 0).Count;
            return (int)AttrOf(_role, "equipbagcount") - inBag;
        }

        /// <summary>cCancelDetector / cCloseBidi: the running detector or encounter item (attr detector_item_time /
        /// bidi_item_time above 0) stops: the attr goes to 0.</summary>
        private void StopTimedItem(Session _session, string _attr)
        {
            Role role = NeedRole(_session);
            if (AttrOf(role, _attr) <= 0)
                throw new RequestException(_attr + " is not running");
            SetAttr(_session, role, _attr, 0);
        }

        // ---------------- combine ----------------

        /// <summary>cItemCombin skilllv configid bindtype info → CombinItemData configid, from level lvlimit: the
        /// materials (needMaterial "id,n;…") leave the bag, needGold gold (made up with mall money) and needSp sp are
        /// paid, and the target (targetType ItemType, targetItem) goes to the bag; sItemCombin configid. The chosen
        /// jewels (info: "id,id,id" of bag items, 0 for an empty slot) leave the bag, one each, and are set in the new
        /// piece (its jewelid, their configids). The life skill (skilllv) is trained in Handlers.Economy.TimedItemsAndCrafting.cs; the bind
        /// choice is not checked: the stand-in keeps no binding.</summary>
        private void ItemCombin(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int configid = int.Parse(_f[1]);
            JsonElement data = NeedRow("CombinItemTable", configid);
            if (role.level < Config.Int(data, "lvlimit"))
                throw new RequestException("level " + role.level + " below " + Config.Int(data, "lvlimit"));
            List<BagItem> mats = new List<BagItem>();
            List<int> nums = new List<int>();
            foreach (string each in Config.Str(data, "needMaterial").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split(',');
                int id = int.Parse(pair[0]);
                int num = int.Parse(pair[1]);
                BagItem mat = role.items.Find(i => i.place == PlaceBag && i.configid == id);
                if (mat == null || mat.count < num)
                    throw new RequestException("too few of material " + id);
                mats.Add(mat);
                nums.Add(num);
            }
            List<BagItem> jewels = new List<BagItem>();
            foreach (string each in _f[3].Split(','))
            {
                BagItem jewel = role.items.Find(i => i.place == PlaceBag && i.id == long.Parse(each));
                if (jewel == null && each != "0" || jewel != null && jewel.count <= jewels.FindAll(j => j == jewel).Count)
                    throw new RequestException("no jewel " + each);
                if (jewel != null)
                    jewels.Add(jewel);
            }
            int targetType = Config.Int(data, "targetType");
            int target = Config.Int(data, "targetItem");
            if (targetType == TypeEquip ? FreeEquipSlots(role) <= 0 : !RoomFor(role, target, 1))
                throw new RequestException("the bag is full");
            long sp = AttrOf(role, "sp");
            if (sp < Config.Int(data, "needSp"))
                throw new RequestException("too little sp");
            if (!Pay(_session, role, 0, Config.Int(data, "needGold")))
                throw new RequestException("can not pay the combine");
            if (Config.Int(data, "needSp") > 0)
                SetAttr(_session, role, "sp", sp - Config.Int(data, "needSp"));
            for (int i = 0; i < mats.Count; i++)
                TakeItem(_session, role, mats[i], nums[i]);
            foreach (BagItem jewel in jewels)
                TakeItem(_session, role, jewel, 1);
            if (targetType == TypeEquip)
                GiveEquip(_session, role, target, 0, jewels.Count > 0 ? string.Join(",", jewels.ConvertAll(j => j.configid)) : "0");
            else
                GiveItem(_session, role, target, 1);
            _session.Send("sItemCombin " + configid);
        }

        // ---------------- shops, VIP ----------------

        /// <summary>cBuyItem configid num → ShopItemData configid: num × costValue is paid in costType (gold may be
        /// made up with mall money, as the client's hasEnoughMoney allows), the buy limit (buyLimitCount, unless
        /// buyLimitType is none) is kept, and num × the item (itemType, itemId) go to the bag. sShopBuyCount.</summary>
        private void BuyItem(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            int configid = int.Parse(_f[0]);
            int num = int.Parse(_f[1]);
            JsonElement row = NeedRow("ShopItemTable", configid);
            if (num <= 0 || num > 999)
                throw new RequestException("num " + num);
            int bought;
            role.shopBuyCounts.TryGetValue(configid, out bought);
            if (Config.Int(row, "buyLimitType") != LimitNone && bought + num > Config.Int(row, "buyLimitCount"))
                throw new RequestException("shop item " + configid + " limit " + Config.Int(row, "buyLimitCount"));
            int itemType = Config.Int(row, "itemType");
            int itemId = Config.Int(row, "itemId");
            if (itemType == TypeEquip ? FreeEquipSlots(role) < num : !RoomFor(role, itemId, num))
                throw new RequestException("the bag is full");
            if (!Pay(_session, role, Config.Int(row, "costType"), (long)Config.Int(row, "costValue") * num))
                throw new RequestException("can not pay shop item " + configid);
            role.shopBuyCounts[configid] = bought + num;
            if (itemType == TypeEquip)
            {
                for (int i = 0; i < num; i++)
                    GiveEquip(_session, role, itemId, 0);
            }
            else
            {
                GiveItem(_session, role, itemId, num);
            }
            _session.Send("sShopBuyCount " + configid + " " + (bought + num));
        }

        /// <summary>VIP level: the highest VipData (id = level + 100) whose money the role's recharge_history
        /// reaches; 0 with no rows.</summary>
        private int VipLevel(Role _role)
        {
            long recharged = AttrOf(_role, "recharge_history");
            int vip = 0;
            foreach (JsonElement row in mWorld.config.Rows("VipTable"))
            {
                int level = Config.Int(row, "id") - 100;
                if (level > vip && Config.Int(row, "money") <= recharged)
                    vip = level;
            }
            return vip;
        }

        /// <summary>cBuyVp → the next VP purchase of the day (ExchangeVPData id todaybuyvpcount + 1), while under the
        /// VIP level's dayExchangeVpCount: cost in money, vp added. attrs money, vp, todaybuyvpcount.</summary>
        private void BuyVp(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long count = AttrOf(role, "todaybuyvpcount");
            JsonElement vip = NeedRow("VipTable", (int)AttrOf(role, "vip") + 100);
            if (count >= Config.Int(vip, "dayExchangeVpCount"))
                throw new RequestException("no VP buys left today");
            JsonElement data = NeedRow("ExchangeVPTable", (int)count + 1);
            if (!Pay(_session, role, 1, Config.Int(data, "cost")))
                throw new RequestException("can not pay for VP");
            SetAttr(_session, role, "vp", AttrOf(role, "vp") + Config.Int(data, "vp"));
            SetAttr(_session, role, "todaybuyvpcount", count + 1);
        }

        /// <summary>cMoneySDKCheck platformOrderId: the billing stand-in. No payment service is here, so no order is
        /// ever paid: the answer is always sRecharge 0 and nothing is given.</summary>
        private void MoneySdkCheck(Session _session, string[] _f)
        {
            NeedRole(_session);
            _session.Send("sRecharge 0");
        }

        /// <summary>cMonthBuyGoldInfo → sMonthBuyGoldInfo month ids: the month cards on sale (MonthBuyGoldData ids) in
        /// this calendar month; month 0 and "0" when the table offers none; then the sale's switch, sMonthBuySwitch month
        /// (open while a month is given).</summary>
        private void MonthBuyGoldInfo(Session _session, string[] _f)
        {
            NeedRole(_session);
            List<string> ids = new List<string>();
            foreach (JsonElement row in mWorld.config.Rows("MonthBuyGoldTable"))
                ids.Add(Config.Int(row, "id").ToString());
            int month = ids.Count > 0 ? DateTime.Now.Month : 0;
            _session.Send("sMonthBuyGoldInfo " + month + " " + (ids.Count > 0 ? string.Join(",", ids) : "0"));
            _session.Send("sMonthBuySwitch " + month);
        }

        /// <summary>cBuySalesGiftInfo → the sales-gift switch (sBuySalesGiftSwitch startId openType), then the running
        /// sale (sBuySalesGiftInfo). The stand-in runs no sale: switch 0 0 (closed), info "0".</summary>
        private void BuySalesGiftInfo(Session _session, string[] _f)
        {
            NeedRole(_session);
            _session.Send("sBuySalesGiftSwitch 0 0");
            _session.Send("sBuySalesGiftInfo 0");
        }

        // ---------------- market ----------------

        /// <summary>Listings a query page holds (MallManager.maxMallNum).</summary>
        private const int MallPageSize = 8;

        /// <summary>cMallSale id type price num → type 1 lists num of the bag item (or the bag's piece of equipment)
        /// id at unit price for MallPageData(mallPage).sellTime seconds, when its ItemData / EquipData has a mallPage,
        /// within GameParamData.mallSellCount listings;
        /// the fee (sum × tradePoundageCoeff / 1000, within min/maxTradePoundage) is paid in mall money. The goods leave
        /// the bag; sMallSale tells the new listing. Type 0 takes the listing of that object back (cMallGet).</summary>
        private void MallSale(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long id = long.Parse(_f[0]);
            int type = int.Parse(_f[1]);
            int price = int.Parse(_f[2]);
            int num = int.Parse(_f[3]);
            if (type == 0)
            {
                MallListing mine = mWorld.mallListings.Find(l => l.ownerid == role.id && l.objectId == id);
                if (mine == null)
                    throw new RequestException("no listing of " + id);
                TakeBack(_session, role, mine);
                return;
            }
            if (type != 1 || price <= 0 || num <= 0)
                throw new RequestException("sale " + type + " price " + price + " num " + num);
            JsonElement param = NeedRow("GameParamTable", 1);
            if (mWorld.mallListings.FindAll(l => l.ownerid == role.id).Count >= Config.Int(param, "mallSellCount"))
                throw new RequestException("all market slots are taken");
            MallListing listing = new MallListing();
            listing.ownerid = role.id;
            listing.price = price;
            BagItem item = role.items.Find(i => i.id == id && i.place == PlaceBag);
            BagEquip equip = role.equips.Find(e => e.id == id && e.partnerid == 0);
            JsonElement data;
            if (item != null)
            {
                if (num > item.count)
                    throw new RequestException("list " + num + " of " + item.count);
                data = NeedRow("ItemTable", item.configid);
                listing.type = TypeItem;
            }
            else if (equip != null)
            {
                if (num != 1)
                    throw new RequestException("equipment is listed one at a time");
                data = NeedRow("EquipTable", equip.configid);
                listing.type = TypeEquip;
            }
            else
            {
                throw new RequestException("nothing in the bag with id " + id);
            }
            listing.mallPage = Config.Int(data, "mallPage");
            listing.mallPageSubType = Config.Int(data, "mallPageSubType");
            if (listing.mallPage <= 0)
                throw new RequestException("config " + Config.Int(data, "id") + " is not traded");
            long fee = (long)price * num * Config.Int(param, "tradePoundageCoeff") / 1000;
            fee = Math.Max(Config.Int(param, "minTradePoundage"), Math.Min(Config.Int(param, "maxTradePoundage"), fee));
            if (!Pay(_session, role, 2, fee))
                throw new RequestException("can not pay the market fee " + fee);
            if (item != null)
            {
                BagItem sold = new BagItem();
                sold.id = num == item.count ? item.id : NextObjectId(role);
                sold.configid = item.configid;
                sold.count = num;
                TakeItem(_session, role, item, num);
                listing.item = sold;
            }
            else
            {
                role.equips.Remove(equip);
                _session.Send("sEquipDel " + equip.id);
                listing.equip = equip;
            }
            listing.objectId = id;
            listing.configid = item != null ? item.configid : equip.configid;
            listing.mallid = ++mWorld.lastMallId;
            JsonElement? page = mWorld.config.Row("MallPageTable", listing.mallPage);
            listing.showtime = Now() + (page.HasValue ? Config.Int(page.Value, "showTime") : 0);
            listing.overtime = Now() + (page.HasValue ? Config.Int(page.Value, "sellTime") : 0);
            mWorld.mallListings.Add(listing);
            _session.Send("sMallSale " + listing.ToSaleData());
        }

        /// <summary>cMallSelf → sMallSelf: the role's listings ("fields,…;…" as sMallSale's, comma separated), "0" for
        /// none.</summary>
        private void MallSelf(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            List<string> mine = new List<string>();
            foreach (MallListing l in mWorld.mallListings)
            {
                if (l.ownerid == role.id)
                    mine.Add(l.ToSaleData().Replace(' ', ','));
            }
            _session.Send("sMallSelf " + (mine.Count > 0 ? string.Join(";", mine) : "0"));
        }

        /// <summary>cMallGet mallid → the role's listing ends: its goods go back to the bag (which must have room);
        /// sMallGet mallid.</summary>
        private void MallGet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long mallid = long.Parse(_f[0]);
            MallListing listing = mWorld.mallListings.Find(l => l.mallid == mallid && l.ownerid == role.id);
            if (listing == null)
                throw new RequestException("no listing " + mallid + " of this role");
            TakeBack(_session, role, listing);
        }

        private void TakeBack(Session _session, Role _role, MallListing _listing)
        {
            if (_listing.count > 0 && (_listing.item != null ? !RoomFor(_role, _listing.configid, _listing.count) : FreeEquipSlots(_role) <= 0))
                throw new RequestException("no room for listing " + _listing.mallid);
            mWorld.mallListings.Remove(_listing);
            if (_listing.item != null && _listing.item.count > 0)
            {
                GiveItem(_session, _role, _listing.configid, _listing.item.count);
            }
            else if (_listing.equip != null)
            {
                _role.equips.Add(_listing.equip);
                _session.Send(_listing.equip.ToAck());
            }
            if (_listing.earned > 0)
                SetAttr(_session, _role, "mall_money", AttrOf(_role, "mall_money") + _listing.earned);
            _session.Send("sMallGet " + _listing.mallid);
        }

        /// <summary>MallBuyType.</summary>
        private const int MallBuyOk = 0, MallBuyNoData = 1, MallBuyCount = 2, MallBuyPrice = 3, MallBuyNoMoney = 4;

        /// <summary>cMallBuy mallid count price → count of another role's listing at its unit price (the price the buyer
        /// saw must still hold), paid in mall money; the goods go to the buyer's bag and the money to the listing, which
        /// its owner collects with cMallGet (the owner, when online, gets sMallSale). sMallBuy result listing ("0" when
        /// the listing is gone): suc 0, nodata 1, count 2, price 3, nomoney 4.</summary>
        private void MallBuy(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long mallid = long.Parse(_f[0]);
            int count = int.Parse(_f[1]);
            int price = int.Parse(_f[2]);
            MallListing listing = mWorld.mallListings.Find(l => l.mallid == mallid && l.count > 0);
            if (listing == null || listing.ownerid == role.id)
            {
                _session.Send("sMallBuy " + MallBuyNoData + " 0");
                return;
            }
            int result = count <= 0 || count > listing.count ? MallBuyCount
                : price != listing.price ? MallBuyPrice
                : AttrOf(role, "mall_money") < (long)price * count ? MallBuyNoMoney
                : listing.equip != null ? (FreeEquipSlots(role) > 0 ? MallBuyOk : MallBuyCount)
                : (RoomFor(role, listing.configid, count) ? MallBuyOk : MallBuyCount);
            if (result == MallBuyOk)
            {
                Pay(_session, role, 2, (long)price * count);
                listing.earned += (long)price * count;
                MallRecord record = new MallRecord();
                record.sellerid = listing.ownerid;
                record.buyerid = role.id;
                record.itemData = listing.mallid + "," + listing.objectId + "," + listing.configid + "," + listing.type + "," + count
                    + "," + price + "," + listing.ownerid + "," + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ","
                    + (listing.equip != null ? listing.equip.quality + "," + listing.equip.strengthen : "0,0") + ",0";
                mWorld.mallRecords.Add(record);
                if (listing.equip != null)
                {
                    listing.equip.partnerid = 0;
                    role.equips.Add(listing.equip);
                    _session.Send(listing.equip.ToAck());
                    listing.equip = null;
                }
                else
                {
                    listing.item.count -= count;
                    GiveItem(_session, role, listing.configid, count);
                }
                Role seller = mWorld.FindRole(listing.ownerid);
                Session owner = mWorld.SessionOf(seller);
                if (owner != null && owner.role == seller)
                    owner.Send("sMallSale " + listing.ToSaleData());
            }
            _session.Send("sMallBuy " + result + " " + listing.ToItemData());
        }


        /// <summary>cMallQuery pageID subType pageIndex sortType research show → the listings of that market page (and
        /// sub page, 0 all) by unit price (MallPriceSortType down 0, up 1), MallPageSize a page: sMallQuery pageID
        /// pageIndex show sumCount "listing;…" ("0" for none). A negative pageIndex stays as asked.</summary>
        private void MallQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            int page = int.Parse(_f[0]);
            int sub = int.Parse(_f[1]);
            long index = long.Parse(_f[2]);
            int sort = int.Parse(_f[3]);
            int show = int.Parse(_f[5]);
            List<MallListing> found = mWorld.mallListings.FindAll(l => l.count > 0 && l.mallPage == page && (sub == 0 || l.mallPageSubType == sub));
            found.Sort((a, b) => sort == 1 ? a.price.CompareTo(b.price) : b.price.CompareTo(a.price));
            List<string> shown = new List<string>();
            for (int i = (int)Math.Max(0, index) * MallPageSize; i < found.Count && shown.Count < MallPageSize; i++)
                shown.Add(found[i].ToItemData());
            _session.Send("sMallQuery " + page + " " + index + " " + show + " " + found.Count + " "
                + (shown.Count > 0 ? string.Join(";", shown) : "0"));
        }

        /// <summary>Trades a history shows, each side.</summary>
        private const int MallRecordCount = 20;

        /// <summary>cMallRecord → sMallRecord sold bought: the role's latest trades as seller and as buyer
        /// ("item;…" as sMallQuery's, endtime the time of the trade, count the part bought; "0" for none).</summary>
        private void MallRecordQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            List<string> sold = new List<string>();
            List<string> bought = new List<string>();
            for (int i = mWorld.mallRecords.Count - 1; i >= 0; i--)
            {
                MallRecord r = mWorld.mallRecords[i];
                if (r.sellerid == role.id && sold.Count < MallRecordCount)
                    sold.Add(r.itemData);
                if (r.buyerid == role.id && bought.Count < MallRecordCount)
                    bought.Add(r.itemData);
            }
            _session.Send("sMallRecord " + (sold.Count > 0 ? string.Join(";", sold) : "0") + " "
                + (bought.Count > 0 ? string.Join(";", bought) : "0"));
        }

        /// <summary>cTipsQuery queryType queryParam itemType itemId → the details of any player's piece of equipment
        /// (worn, in a bag or listed on the market) or partner with that id: sTipsQuery queryType queryParam itemType
        /// and sEquip's twelve fields or the sPet line. Market queries (queryParam a mallid) need the listing.</summary>
        private void TipsQuery(Session _session, string[] _f)
        {
            NeedRole(_session);
            int queryType = int.Parse(_f[0]);
            long param = long.Parse(_f[1]);
            int itemType = int.Parse(_f[2]);
            long id = long.Parse(_f[3]);
            const int TipsChat = 3, TypePartner = 2;
            if (queryType != TipsChat && !mWorld.mallListings.Exists(l => l.mallid == param))
                throw new RequestException("no listing " + param);
            string head = "sTipsQuery " + queryType + " " + param + " " + itemType + " ";
            if (itemType == TypeEquip)
            {
                MallListing listed = mWorld.mallListings.Find(l => l.equip != null && l.equip.id == id);
                BagEquip equip = listed != null ? listed.equip : null;
                foreach (Role r in mWorld.Roles())
                    equip = equip ?? r.equips.Find(e => e.id == id);
                if (equip == null)
                    throw new RequestException("no equipment " + id);
                _session.Send(head + equip.ToAck().Substring("sEquip ".Length));
            }
            else if (itemType == TypePartner)
            {
                Partner partner = null;
                foreach (Role r in mWorld.Roles())
                    partner = partner ?? r.partners.Find(p => p.id == id);
                if (partner == null)
                    throw new RequestException("no partner " + id);
                _session.Send(head + partner.ToServerPet());
            }
            else
            {
                throw new RequestException("no tips of item type " + itemType);
            }
        }

        // ---------------- helpers ----------------

        private JsonElement NeedRow(string _table, int _id)
        {
            JsonElement? row = mWorld.config.Row(_table, _id);
            if (!row.HasValue)
                throw new RequestException("no " + _table + " row " + _id);
            return row.Value;
        }

        private static BagItem NeedItem(Role _role, long _id)
        {
            BagItem item = _role.items.Find(i => i.id == _id);
            if (item == null)
                throw new RequestException("no item " + _id);
            return item;
        }

        private static BagEquip NeedEquip(Role _role, long _id)
        {
            BagEquip equip = _role.equips.Find(e => e.id == _id);
            if (equip == null)
                throw new RequestException("no equipment " + _id);
            return equip;
        }

        private static long AttrOf(Role _role, string _attr)
        {
            long v;
            return _role.attrs.TryGetValue(_attr, out v) ? v : 0;
        }

        /// <summary>Sets a role attribute and tells the client (sUserAttr), when there is a session.</summary>
        private static void SetAttr(Session _session, Role _role, string _attr, long _value)
        {
            _role.attrs[_attr] = _value;
            if (_session != null)
                Attr(_session, _attr, _value);
        }

        /// <summary>Takes _cost of ShopCostType _type, or nothing when the role has too little. A gold cost that gold
        /// does not cover takes the rest from mall money (GameUtils.hasEnoughMoney).</summary>
        private static bool Pay(Session _session, Role _role, int _type, long _cost)
        {
            if (_type < 0 || _type >= CostAttr.Length || _cost < 0)
                return false;
            string attr = CostAttr[_type];
            long have = AttrOf(_role, attr);
            if (_type == 0 && have < _cost)
            {
                long mall = AttrOf(_role, "mall_money");
                if (have + mall < _cost)
                    return false;
                SetAttr(_session, _role, "gold", 0);
                SetAttr(_session, _role, "mall_money", mall - (_cost - have));
                return true;
            }
            if (have < _cost)
                return false;
            if (_cost > 0)
                SetAttr(_session, _role, attr, have - _cost);
            return true;
        }

        private static long NextObjectId(Role _role)
        {
            return _role.id * 1000000 + ++_role.lastObjectId;
        }

        /// <summary>Stacks the bag item has room for: one stack per configid in the bag; a new stack needs a free
        /// slot of bagcount.</summary>
        private static bool RoomFor(Role _role, int _configid, int _num)
        {
            if (_role.items.Exists(i => i.place == PlaceBag && i.configid == _configid))
                return true;
            return _role.items.FindAll(i => i.place == PlaceBag).Count < AttrOf(_role, "bagcount");
        }

        private void GiveItem(Session _session, Role _role, int _configid, int _num)
        {
            NeedRow("ItemTable", _configid);
            BagItem item = _role.items.Find(i => i.place == PlaceBag && i.configid == _configid);
            if (item == null)
            {
                item = new BagItem();
                item.id = NextObjectId(_role);
                item.configid = _configid;
                item.place = PlaceBag;
                _role.items.Add(item);
            }
            item.count += _num;
            if (_session != null)
                _session.Send(item.ToAck());
        }

        private BagEquip GiveEquip(Session _session, Role _role, int _configid, int _quality, string _jewelid = "0")
        {
            JsonElement data = NeedRow("EquipTable", _configid);
            BagEquip equip = new BagEquip();
            equip.id = NextObjectId(_role);
            equip.configid = _configid;
            equip.quality = _quality;
            equip.durable = Config.Int(data, "initendure");
            equip.attributeid = PickAttributes(_configid, Config.Int(data, "attributeCount"));
            equip.jewelid = _jewelid;
            _role.equips.Add(equip);
            if (_session != null)
                _session.Send(equip.ToAck());
            return equip;
        }

        /// <summary>The attribute ids of a new piece ("id,id", EquipInfo's attributeid): one EquipAttributeData row, at random,
        /// of each of the first _count attribute types among the equipment's rows (id = equipment id × 10000 + type × 1000
        /// + n, type the attribute's WinAttributeType less maxhp's 10); "0" when it has none.</summary>
        private string PickAttributes(int _configid, int _count)
        {
            Dictionary<int, List<int>> types = new Dictionary<int, List<int>>();
            List<int> order = new List<int>();
            foreach (JsonElement row in mWorld.config.Rows("EquipAttributeTable"))
            {
                int id = Config.Int(row, "id");
                if (id / 10000 != _configid)
                    continue;
                if (!types.ContainsKey(id / 1000))
                {
                    types[id / 1000] = new List<int>();
                    order.Add(id / 1000);
                }
                types[id / 1000].Add(id);
            }
            List<string> picked = new List<string>();
            for (int i = 0; i < order.Count && i < _count; i++)
                picked.Add(types[order[i]][mEconomyRandom.Next(types[order[i]].Count)].ToString());
            return picked.Count > 0 ? string.Join(",", picked) : "0";
        }

        private static void TakeItem(Session _session, Role _role, BagItem _item, int _num)
        {
            _item.count -= _num;
            if (_item.count <= 0)
            {
                _role.items.Remove(_item);
                _item.count = 0;
                _session.Send(_item.ToAck());
            }
            else
            {
                _session.Send("sItemAttr " + _item.id + " " + ItemAttrNum + " " + _item.count);
            }
        }

        /// <summary>Gives AwardData _award _times over: exp, gold, money, items ("id*count"; a currency item, CurrencyItems,
        /// adds to its attribute), equipment ("id*quality"). With a session the items and equipment arrive first, then
        /// sItemLottery lists the whole award, then the attributes.</summary>
        private void GiveAward(Session _session, Role _role, int _award, int _times)
        {
            JsonElement? found = mWorld.config.Row("AwardTable", _award);
            if (!found.HasValue)
                return;
            JsonElement row = found.Value;
            StringBuilder items = new StringBuilder();
            StringBuilder equips = new StringBuilder();
            char[] split = { '|', ';', ',' };
            foreach (string each in Config.Str(row, "item").Split(split, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split('*');
                int id = int.Parse(pair[0]);
                if (id == 0)
                    continue;
                int count = (pair.Length > 1 ? int.Parse(pair[1]) : 1) * _times;
                string currency;
                if (CurrencyItems.TryGetValue(id, out currency))
                    SetAttr(_session, _role, currency, AttrOf(_role, currency) + count);
                else
                    GiveItem(_session, _role, id, count);
                items.Append(items.Length > 0 ? ";" : "").Append(id).Append(',').Append(count);
            }
            foreach (string each in Config.Str(row, "equip").Split(split, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = each.Split('*');
                int id = int.Parse(pair[0]);
                if (id == 0)
                    continue;
                for (int i = 0; i < _times; i++)
                {
                    BagEquip equip = GiveEquip(_session, _role, id, pair.Length > 1 ? int.Parse(pair[1]) : 0);
                    equips.Append(equips.Length > 0 ? "," : "").Append(equip.id);
                }
            }
            long gold = (long)Config.Int(row, "gold") * _times;
            long money = (long)Config.Int(row, "money") * _times;
            long exp = (long)Config.Int(row, "exp") * _times;
            if (_session != null)
            {
                _session.Send("sItemLottery " + (items.Length > 0 ? items.ToString() : "0") + " "
                    + (equips.Length > 0 ? equips.ToString() : "0") + " 0 " + gold + " 0 " + money);
            }
            if (gold > 0)
                SetAttr(_session, _role, "gold", AttrOf(_role, "gold") + gold);
            if (money > 0)
                SetAttr(_session, _role, "money", AttrOf(_role, "money") + money);
            if (exp > 0)
                AddRoleExp(_session, _role, exp);
        }
    }
}
