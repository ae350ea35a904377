/*
 * Serializable shop cost row: integer fields plus icon and atlas strings.
 */
using System;
[Serializable]
public class ShopCostData
{
    public int id;
    public int nameLid;
    public int costStrLid;
    public int enoughNotice;
    public string icon;
    public string atlas;
}
