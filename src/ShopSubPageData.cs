/*
 * Serializable shop sub page row with nameLid and itemCount integers.
 */
using System;
[Serializable]
public class ShopSubPageData
{
    public int id;
    public int nameLid;
    public int itemCount;
}
