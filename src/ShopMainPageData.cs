/*
 * Serializable shop main page row with nameLid and subPageCount integers.
 */
using System;
[Serializable]
public class ShopMainPageData
{
    public int id;
    public int nameLid;
    public int subPageCount;
}
