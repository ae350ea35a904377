using System;
using System.Collections.Generic;
using DraviLix;

/// <summary>
/// What a fight or a hang-up round gave: gold, exp and items. Built from the info field of
/// LevelResultAck and HangResultAck.
/// </summary>
public class ServerAwardData
{
    public int gold;
    public int exp;
    public List<ItemInfo> itemList = new List<ItemInfo>();

    /// <summary>
    /// Parses "gold,exp,items", where items is "0" for none or "itemid*count" entries joined by
    /// '|'. An empty string or "0" is an empty award; missing trailing parts count as none.
    /// Item ids without an ItemData row are left out.
    /// </summary>
    public ServerAwardData(string _info)
    {
        if (string.IsNullOrEmpty(_info) || _info == "0")
            return;
        string[] ai = _info.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.None);
        gold = int.Parse(ai[0]);
        if (ai.Length > 1)
            exp = int.Parse(ai[1]);
        if (ai.Length > 2 && ai[2] != "0")
        {
            string[] items = ai[2].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in items)
            {
                string[] ii = str.Split('*');
                ItemInfo item = ItemInfo.NewItemInfo(int.Parse(ii[0]));
                if (item == null)
                    continue;
                item.count = int.Parse(ii[1]);
                itemList.Add(item);
            }
        }
    }
}
