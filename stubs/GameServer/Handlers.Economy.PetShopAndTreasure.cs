// The game-server stand-in: the pet shop, pet stalls, treasure maps and the treasure wheel (formats: src/Req_NetMsg.cs, src/MessageShop.cs, src/MessageBag.cs, src/MessageTask.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>One pet-shop listing: the partner on sale (out of its owner's partners meanwhile), its price in mall
    /// money, until when (unix seconds); once sold, what the owner collects.</summary>
    internal class PetListing
    {
        public long petshopid;
        public long ownerid;
        public Partner partner;
        public int price;
        public long endtime;
        public bool sold;
        public long earned;

        /// <summary>ServerPetShopData: "petshopid,id,configid,ownerid,price,endtime,rare,basegrowth,growstar,
        /// assistantSkills,petsoulskillcount"; a sold listing has the price negative. The stand-in keeps no rare
        /// pets and no assist skills.</summary>
        public string ToData()
        {
            return petshopid + "," + partner.id + "," + partner.configid + "," + ownerid + "," + (sold ? -price : price) + ","
                + endtime + ",0," + partner.baseGrowth + "," + partner.starGrow + ",0,0";
        }
    }

    /// <summary>A role's pet stall: its kind (PetStallData id), board texts, and while open the partner standing there,
    /// where (map, line, position * 10) and until when (unix seconds).</summary>
    internal class PetStall
    {
        public int type;
        public string title = "";
        public string content = "";
        public bool open;
        public long partnerid;
        public int partnerConfigid;
        public int map, line, x, y, z;
        public long start, end;

        /// <summary>Open and its time not yet up (a stall whose time is up counts as closed).</summary>
        public bool Running()
        {
            return open && end > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    internal partial class Handlers
    {
        /// <summary>Offers a pet-shop page holds, and how long a pet is on sale (the sell notice tells one day).</summary>
        private const int PetShopPageSize = 8, PetShopSellSeconds = 24 * 3600;
        /// <summary>TaskType.single_circle: a finished ring task earns a spin of the treasure wheel.</summary>
        private const int TaskSingleCircle = 9;
        /// <summary>ItemData.type of the treasure maps (ItemSubType treasuremap, treasuremap_high).</summary>
        private const int SubTreasureMap = 14, SubTreasureMapHigh = 15;

        partial void RegisterPetShopAndTreasure()
        {
            mTable["cPetShopQuery"] = PetShopQuery;
            mTable["cPetShopSale"] = PetShopSale;
            mTable["cPetShopBuy"] = PetShopBuy;
            mTable["cPetShopGet"] = PetShopGet;
            mTable["cTreasureMapAward"] = TreasureMapAward;
            mTable["cTreasureKingAward"] = TreasureKingAward;
            mTable["cPetStallSet"] = PetStallSet;
            mTable["cPetStall"] = PetStallOpen;
            mTable["cPetStallFinish"] = PetStallFinish;
            // On login the role's own open stall is told (sMyStall); on entering a map, the open stalls there.
            Action<Session, string[]> loadUser = mTable["cLoadUser"];
            mTable["cLoadUser"] = (s, f) =>
            {
                loadUser(s, f);
                if (s.role.stall.Running())
                    s.Send(MyStall(s.role));
                SendStalls(s);
            };
            Action<Session, string[]> enterMap = mTable["cEnterMap"];
            mTable["cEnterMap"] = (s, f) => { enterMap(s, f); SendStalls(s); };
            Action<Session, string[]> itemUse = mTable["cItemUse"];
            mTable["cItemUse"] = (s, f) => { if (!UseTreasureMap(s, f)) itemUse(s, f); };
            // A finished ring task (TaskType.single_circle), handed in or completed at once, earns a spin of the wheel.
            Action<Session, string[]> submit = mTable["cSubmitTask"];
            mTable["cSubmitTask"] = (s, f) =>
            {
                List<RoleTask> before = s.role != null ? new List<RoleTask>(s.role.tasks) : new List<RoleTask>();
                submit(s, f);
                if (before.Exists(t => t.type == TaskSingleCircle && !s.role.tasks.Contains(t)))
                    DrawTreasureKing(s, s.role);
            };
            Action<Session, string[]> complete = mTable["cTaskComplete"];
            mTable["cTaskComplete"] = (s, f) =>
            {
                complete(s, f);
                if (int.Parse(f[0]) == TaskSingleCircle)
                    DrawTreasureKing(s, s.role);
            };
        }

        private int Economy4Param(string _field)
        {
            JsonElement? row = mWorld.config.Row("GameParamTable", 1);
            return row.HasValue ? Config.Int(row.Value, _field) : 0;
        }

        // ---------------- pet shop ----------------

        /// <summary>cPetShopQuery petconfigid page → petconfigid 0: all the role's listings (sold ones too); else the
        /// page (from 0, kept within the pages there are) of the pets of that PartnerData on sale, cheapest first,
        /// PetShopPageSize a page: sPetShopQuery petconfigid page sumPage "data;…" ("0" for none).</summary>
        private void PetShopQuery(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int configid = int.Parse(_f[0]);
            int page = int.Parse(_f[1]);
            List<PetListing> found;
            int sumPage = 1;
            if (configid == 0)
            {
                found = mWorld.petListings.FindAll(l => l.ownerid == role.id);
                page = 0;
            }
            else
            {
                long now = Now();
                List<PetListing> all = mWorld.petListings.FindAll(l => l.partner.configid == configid && !l.sold && l.endtime > now);
                all.Sort((a, b) => a.price != b.price ? a.price.CompareTo(b.price) : a.petshopid.CompareTo(b.petshopid));
                sumPage = Math.Max(1, (all.Count + PetShopPageSize - 1) / PetShopPageSize);
                page = Math.Max(0, Math.Min(page, sumPage - 1));
                found = all.GetRange(page * PetShopPageSize, Math.Min(PetShopPageSize, all.Count - page * PetShopPageSize));
            }
            List<string> data = found.ConvertAll(l => l.ToData());
            _session.Send("sPetShopQuery " + configid + " " + page + " " + sumPage + " " + (data.Count > 0 ? string.Join(";", data) : "0"));
        }

        /// <summary>cPetShopSale petid price → the partner goes on sale for one day, when it may be sold
        /// (PetShopManager.GetMySellPartnerInfo: not the master, idle, not at a stall, PartnerData.mallPage and taskPrice set, its
        /// rarity's PartnerRareData.canSell, growth PartnerGrowthData.value at least sellStar), the price is taskPrice
        /// moved by at most GameParamData.mallMaxPriceRate %, and a slot of mallSellCount is free. The fee petshopcoeff
        /// is paid in mall money. sPetDisband petid (it leaves the partners), sPetShopSale data.</summary>
        private void PetShopSale(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long petid = long.Parse(_f[0]);
            int price = int.Parse(_f[1]);
            Partner p = role.partners.Find(x => x.id == petid);
            if (p == null || p.id == role.masterPartnerId || p.combatState != 0 || (role.stall.Running() && role.stall.partnerid == p.id))
                throw new RequestException("partner " + petid + " can not be sold");
            JsonElement data = NeedRow("PartnerTable", p.configid);
            int taskPrice = Config.Int(data, "taskPrice");
            JsonElement? rare = mWorld.config.Row("PartnerRareTable", Math.Max(1, Config.Int(data, "rare")));
            JsonElement? growth = mWorld.config.Row("PartnerGrowthTable", p.baseGrowth);
            if (Config.Int(data, "mallPage") == 0 || taskPrice <= 0 || !rare.HasValue || Config.Int(rare.Value, "canSell") <= 0
                || !growth.HasValue || Config.Int(growth.Value, "value") < Config.Int(data, "sellStar"))
                throw new RequestException("partner " + p.configid + " is not traded");
            int rate = Economy4Param("mallMaxPriceRate");
            if (price < taskPrice * (100 - rate) / 100 || price > taskPrice * (100 + rate) / 100)
                throw new RequestException("price " + price + " is off " + taskPrice + " by more than " + rate + "%");
            if (mWorld.petListings.FindAll(l => l.ownerid == role.id).Count >= Economy4Param("mallSellCount"))
                throw new RequestException("all pet shop slots are taken");
            if (!Pay(_session, role, 2, Economy4Param("petshopcoeff")))
                throw new RequestException("can not pay the pet shop fee");
            role.partners.Remove(p);
            _session.Send("sPetDisband " + p.id);
            PetListing listing = new PetListing();
            listing.petshopid = ++mWorld.lastPetShopId;
            listing.ownerid = role.id;
            listing.partner = p;
            listing.price = price;
            listing.endtime = Now() + PetShopSellSeconds;
            mWorld.petListings.Add(listing);
            _session.Send("sPetShopSale " + listing.ToData());
        }

        /// <summary>cPetShopBuy petShopID → another role's pet on sale is paid in mall money and joins the buyer's
        /// partners (within GameParamData.maxPartnerCount): sUserAttr mall_money, sPet, sPetShopBuy petshopid. The
        /// listing is sold: what it brought (less the tradeEverydayTax ‰) waits for its owner, who (when online) gets
        /// sPetShopSale with the price negative.</summary>
        private void PetShopBuy(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long petshopid = long.Parse(_f[0]);
            PetListing listing = mWorld.petListings.Find(l => l.petshopid == petshopid);
            if (listing == null || listing.sold || listing.endtime <= Now() || listing.ownerid == role.id)
                throw new RequestException("pet listing " + petshopid + " is not on sale");
            int max = Economy4Param("maxPartnerCount");
            if (max > 0 && role.partners.Count >= max)
                throw new RequestException("no room for another partner");
            if (!Pay(_session, role, 2, listing.price))
                throw new RequestException("can not pay " + listing.price);
            listing.sold = true;
            listing.earned = listing.price - (long)listing.price * Economy4Param("tradeEverydayTax") / 1000;
            Partner p = listing.partner;
            p.combatState = 0;
            role.partners.Add(p);
            _session.Send("sPet " + p.ToServerPet());
            _session.Send("sPetShopBuy " + petshopid);
            Role seller = mWorld.FindRole(listing.ownerid);
            Session owner = mWorld.SessionOf(seller);
            if (owner != null && owner.role == seller)
                owner.Send("sPetShopSale " + listing.ToData());
        }

        /// <summary>cPetShopGet petShopID → the role's listing ends: a sold one pays out what it brought (sUserAttr
        /// mall_money), an unsold one gives the pet back (sPet; the partners must have room). sPetShopGet petshopid.</summary>
        private void PetShopGet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            long petshopid = long.Parse(_f[0]);
            PetListing listing = mWorld.petListings.Find(l => l.petshopid == petshopid && l.ownerid == role.id);
            if (listing == null)
                throw new RequestException("no pet listing " + petshopid + " of this role");
            if (listing.sold)
            {
                SetAttr(_session, role, "mall_money", AttrOf(role, "mall_money") + listing.earned);
            }
            else
            {
                int max = Economy4Param("maxPartnerCount");
                if (max > 0 && role.partners.Count >= max)
                    throw new RequestException("no room to take the pet back");
                role.partners.Add(listing.partner);
                _session.Send("sPet " + listing.partner.ToServerPet());
            }
            mWorld.petListings.Remove(listing);
            _session.Send("sPetShopGet " + petshopid);
        }

        // ---------------- treasure ----------------

        /// <summary>cItemUse of a treasure map (ItemData.type treasuremap or treasuremap_high): one is used up and a
        /// TreasureMapData row is drawn for the role, to be claimed with cTreasureMapAward: sTreasureMap id. Nothing
        /// else is used while a drawn treasure waits. Other items: false.</summary>
        private bool UseTreasureMap(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagItem item = NeedItem(role, long.Parse(_f[0]));
            JsonElement data = NeedRow("ItemTable", item.configid);
            int type = Config.Int(data, "type");
            if (type != SubTreasureMap && type != SubTreasureMapHigh)
                return false;
            if (int.Parse(_f[1]) != 1)
                throw new RequestException("treasure maps are used one at a time");
            if (Config.Int(data, "needLevel") > role.level)
                throw new RequestException("level " + role.level + " below " + Config.Int(data, "needLevel"));
            if (role.treasureMapDraw != 0)
                throw new RequestException("treasure " + role.treasureMapDraw + " waits to be claimed");
            List<JsonElement> rows = mWorld.config.Rows("TreasureMapTable");
            if (rows.Count == 0)
                throw new RequestException("no TreasureMapTable rows");
            TakeItem(_session, role, item, 1);
            role.treasureMapDraw = Config.Int(rows[mEconomyRandom.Next(rows.Count)], "id");
            _session.Send("sTreasureMap " + role.treasureMapDraw);
            return true;
        }

        /// <summary>cTreasureMapAward → the drawn TreasureMapData's award (AwardData awardID) goes to the role: the items,
        /// sItemLottery, the attributes. Nothing drawn: refused.</summary>
        private void TreasureMapAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (role.treasureMapDraw == 0)
                throw new RequestException("no treasure drawn");
            JsonElement data = NeedRow("TreasureMapTable", role.treasureMapDraw);
            role.treasureMapDraw = 0;
            GiveAward(_session, role, Config.Int(data, "awardID"), 1);
        }

        /// <summary>A spin of the treasure wheel: a TreasureKingData row for the role's level (minLevel..maxLevel) is
        /// drawn and kept until claimed: sAwardCircleTask id. A spin not yet claimed stays as it is.</summary>
        private void DrawTreasureKing(Session _session, Role _role)
        {
            if (_role.treasureKingDraw != 0)
                return;
            List<JsonElement> rows = mWorld.config.Rows("TreasureKingTable").FindAll(r =>
                Config.Int(r, "minLevel") <= _role.level && _role.level <= Config.Int(r, "maxLevel"));
            if (rows.Count == 0)
                return;
            _role.treasureKingDraw = Config.Int(rows[mEconomyRandom.Next(rows.Count)], "id");
            _session.Send("sAwardCircleTask " + _role.treasureKingDraw);
        }

        /// <summary>cTreasureKingAward → the drawn TreasureKingData's item (itemId, one) goes to the bag. Nothing drawn:
        /// refused.</summary>
        private void TreasureKingAward(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (role.treasureKingDraw == 0)
                throw new RequestException("no spin of the wheel to claim");
            JsonElement data = NeedRow("TreasureKingTable", role.treasureKingDraw);
            role.treasureKingDraw = 0;
            GiveItem(_session, role, Config.Int(data, "itemId"), 1);
        }

        // ---------------- pet stall ----------------

        /// <summary>PetStallAttribute.</summary>
        private const int StallType = 1, StallRemain = 2, StallStart = 3, StallIsOpen = 4, StallTitle = 5, StallContent = 6;

        /// <summary>sPetStallAttr roleid attr value to the role, and to the others at its stall while it is open.</summary>
        private void StallAttr(Session _session, Role _role, int _attr, object _value)
        {
            string line = "sPetStallAttr " + _role.id + " " + _attr + " " + _value;
            _session.Send(line);
            if (_role.stall.Running())
            {
                foreach (Session other in StallWatchers(_role))
                    other.Send(line);
            }
        }

        /// <summary>The other players on the map and line of the role's stall.</summary>
        private List<Session> StallWatchers(Role _role)
        {
            List<Session> list = new List<Session>();
            foreach (Role r in mWorld.Roles())
            {
                Session s = mWorld.SessionOf(r);
                if (r != _role && s != null && s.role == r && s.inMap && r.map == _role.stall.map && r.line == _role.stall.line)
                    list.Add(s);
            }
            return list;
        }

        private static string Text(string _s)
        {
            return string.IsNullOrEmpty(_s) ? "0" : _s;
        }

        /// <summary>The stall as sPetStallEnter / sMyStall carry it: id name levelid x y z partnerid partnerconfigid
        /// stalltype title content (levelid = map * LevelManager.levelIDBase + line).</summary>
        private static string StallFields(Role _role)
        {
            PetStall st = _role.stall;
            return _role.id + " " + _role.name + " " + ((long)st.map * 100000 + st.line) + " " + st.x + " " + st.y + " " + st.z
                + " " + st.partnerid + " " + st.partnerConfigid + " " + st.type + " " + Text(st.title) + " " + Text(st.content);
        }

        /// <summary>sPetStallEnter for each other role's open stall on the session's map and line.</summary>
        private void SendStalls(Session _session)
        {
            Role me = _session.role;
            if (me == null || !_session.inMap)
                return;
            foreach (Role r in mWorld.Roles())
            {
                if (r != me && r.stall.Running() && r.stall.map == me.map && r.stall.line == me.line)
                    _session.Send("sPetStallEnter " + StallFields(r));
            }
        }

        private static string MyStall(Role _role)
        {
            return "sMyStall " + StallFields(_role);
        }

        /// <summary>cPetStallSet type value → stalltype (a PetStallData id; only while the stall is closed), title or
        /// content (within the kind's talkLen): sPetStallAttr.</summary>
        private void PetStallSet(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            int attr = int.Parse(_f[0]);
            string value = string.Join(" ", _f, 1, _f.Length - 1);
            PetStall st = role.stall;
            if (attr == StallType)
            {
                int type = int.Parse(value);
                if (st.Running())
                    throw new RequestException("the stall type does not change while the stall is open");
                NeedRow("PetStallTable", type);
                st.type = type;
                StallAttr(_session, role, StallType, type);
            }
            else if (attr == StallTitle || attr == StallContent)
            {
                JsonElement? kind = mWorld.config.Row("PetStallTable", st.type);
                if (value.Length > (kind.HasValue ? Config.Int(kind.Value, "talkLen") : 0))
                    throw new RequestException("text longer than the stall allows");
                if (attr == StallTitle)
                    st.title = value;
                else
                    st.content = value;
                StallAttr(_session, role, attr, Text(value));
            }
            else
            {
                throw new RequestException("stall attribute " + attr + " is not set by the client");
            }
        }

        /// <summary>cPetStall partnerid x y z name → the stall opens where the role stands, on a map that is its own stall
        /// level (LevelData.stallLevelID), with a partner of the role (not the master) and a kind chosen; the role
        /// must have a listing on the market of at least PetStallData(1).quality (MallManager.canPetStall), and pays the
        /// kind's costValue in costType. It runs for PetStallData.time minutes. sMyStall, sPetStall levelid x y z
        /// partnerid, sPetStallAttr starttime / remaintime / isstall 1; the others on the map get sPetStallEnter.</summary>
        private void PetStallOpen(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            long partnerid = long.Parse(_f[0]);
            PetStall st = role.stall;
            if (st.Running())
                throw new RequestException("the stall is open already");
            Partner p = role.partners.Find(x => x.id == partnerid);
            if (p == null || p.id == role.masterPartnerId)
                throw new RequestException("partner " + partnerid + " can not keep a stall");
            JsonElement? level = mWorld.config.Row("LevelTable", role.map);
            if (!level.HasValue || Config.Int(level.Value, "stallLevelID") != role.map)
                throw new RequestException("map " + role.map + " has no stalls");
            JsonElement kind = NeedRow("PetStallTable", st.type);
            int quality = Config.Int(NeedRow("PetStallTable", 1), "quality");
            if (!mWorld.mallListings.Exists(l => l.ownerid == role.id && l.count > 0 && ListingQuality(l) >= quality))
                throw new RequestException("nothing on the market to show");
            if (!Pay(_session, role, Config.Int(kind, "costType"), Config.Int(kind, "costValue")))
                throw new RequestException("can not pay the stall");
            st.open = true;
            st.partnerid = p.id;
            st.partnerConfigid = p.configid;
            st.map = role.map;
            st.line = role.line;
            st.x = int.Parse(_f[1]);
            st.y = int.Parse(_f[2]);
            st.z = int.Parse(_f[3]);
            if (string.IsNullOrEmpty(st.title) && _f.Length > 4)
                st.title = string.Join(" ", _f, 4, _f.Length - 4);
            st.start = Now();
            st.end = st.start + Config.Int(kind, "time") * 60L;
            _session.Send(MyStall(role));
            _session.Send("sPetStall " + ((long)st.map * 100000 + st.line) + " " + st.x + " " + st.y + " " + st.z + " " + st.partnerid);
            StallAttr(_session, role, StallStart, st.start);
            StallAttr(_session, role, StallRemain, st.end - st.start);
            StallAttr(_session, role, StallIsOpen, 1);
            foreach (Session other in StallWatchers(role))
                other.Send("sPetStallEnter " + StallFields(role));
        }

        /// <summary>The quality a market listing shows: its equipment's, or its item's ItemData.quality.</summary>
        private int ListingQuality(MallListing _l)
        {
            if (_l.equip != null)
                return _l.equip.quality;
            JsonElement? item = mWorld.config.Row("ItemTable", _l.configid);
            return item.HasValue ? Config.Int(item.Value, "quality") : 0;
        }

        /// <summary>cPetStallFinish → the open stall (or one whose time is up) closes: sPetStallAttr isstall 0; the others on the map get
        /// sPetStallLeave.</summary>
        private void PetStallFinish(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            if (!role.stall.open)
                throw new RequestException("no stall open");
            // A stall whose time is up is closed too; the others on the map saw it go when they last entered.
            StallAttr(_session, role, StallIsOpen, 0);
            role.stall.open = false;
            foreach (Session other in StallWatchers(role))
                other.Send("sPetStallLeave " + role.id);
        }
    }
}
