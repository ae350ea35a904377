// The game-server stand-in: the timed items (the beast detector, the repel incense, the hang-up exp card), crafting with
// a live skill and the currency items of an award (formats: src/Req_NetMsg.cs, src/MessageBag.cs, src/MessageSkill.cs).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        /// <summary>The encounter-free item (ItemData 20702; nothing in the client names it) and the hang-up exp card
        /// (HangUpWindow.OnClickFiveExpBtn uses item 113). The detector is GameParamData.grapItemID.</summary>
        private const int RepelIncense = 20702, HangExpCard = 113;
        /// <summary>A hang-up round's exp while hangexptime runs: HangUpWindow shows the level's showExp "x 5".</summary>
        private const int HangExpBoost = 5;
        /// <summary>ItemUseType.laba: the item opens the broadcast window.</summary>
        private const string UseLaba = "17";

        /// <summary>The attribute each currency item of an award adds to (ItemInfo.NewItemInfo(TeamAttribute, value)).</summary>
        private static readonly Dictionary<int, string> CurrencyItems = new Dictionary<int, string>
        {
            { 1, "money" }, { 2, "gold" }, { 6, "guild_contribution" }, { 7, "mall_money" }, { 8, "vp" }, { 9, "trophy" },
            { 10, "crown" }, { 11, "honor" }, { 12, "kind" }, { 47, "pit_point" },
        };

        partial void RegisterTimedItemsAndCrafting()
        {
            Action<Session, string[]> itemUse = mTable["cItemUse"];
            mTable["cItemUse"] = (s, f) => { if (!UseTimedItem(s, f)) itemUse(s, f); };
            // A craft with a live skill (MakeLiveWindow: skilllv = its configid*100 + level, at that level) trains the
            // skill as a gather does; the other combines send 0.
            Action<Session, string[]> combin = mTable["cItemCombin"];
            mTable["cItemCombin"] = (s, f) =>
            {
                int skilllv = int.Parse(f[0]);
                LiveSkill skill = skilllv > 0 ? NeedLiveSkill(NeedRole(s), skilllv / 100) : null;
                if (skill != null && skill.level != skilllv % 100)
                    throw new RequestException("live skill " + skill.configid + " is level " + skill.level);
                combin(s, f);
                if (skill != null)
                    GainProficiency(s, skill);
            };
            // A broadcast (PlayerRideoWindow, opened by an item of use type 17, ItemUseType.laba) uses up one such item.
            Action<Session, string[]> broadcast = mTable["cBroadcast"];
            mTable["cBroadcast"] = (s, f) =>
            {
                Role role = NeedMap(s);
                BagItem horn = role.items.Find(i => i.place == PlaceBag
                    && Config.Str(NeedRow("ItemTable", i.configid), "useBtn").Split(',')[0] == UseLaba);
                if (horn == null)
                    throw new RequestException("no item to broadcast with");
                broadcast(s, f);
                TakeItem(s, role, horn, 1);
            };
            // No encounter while the repel incense burns.
            Action<Session, string[]> check = mTable["cTriggerBattleCheck"];
            mTable["cTriggerBattleCheck"] = (s, f) =>
            {
                if (AttrOf(NeedRole(s), "bidi_item_time") > Now())
                    throw new RequestException("the repel incense keeps encounters away");
                check(s, f);
            };
        }

        /// <summary>cItemUse of a timed item, one at a time: the detector runs detector_item_time, the repel incense
        /// bidi_item_time, the hang-up exp card hangexptime, each to ItemData.itemValue seconds past now (or past the end
        /// of the running one); the item is used up. Any other item: false.</summary>
        private bool UseTimedItem(Session _session, string[] _f)
        {
            Role role = NeedMap(_session);
            BagItem item = NeedItem(role, long.Parse(_f[0]));
            string attr = item.configid == Config.Int(NeedRow("GameParamTable", 1), "grapItemID") ? "detector_item_time"
                : item.configid == RepelIncense ? "bidi_item_time" : item.configid == HangExpCard ? "hangexptime" : null;
            if (attr == null)
                return false;
            if (int.Parse(_f[1]) != 1)
                throw new RequestException("use " + _f[1] + " timed items at once");
            long end = Math.Max(Now(), AttrOf(role, attr)) + Config.Int(NeedRow("ItemTable", item.configid), "itemValue");
            TakeItem(_session, role, item, 1);
            SetAttr(_session, role, attr, end);
            return true;
        }
    }
}
