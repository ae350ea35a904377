/*
 * Serializable record with one int per attribute and no logic. On a fresh instance every field is
 * zero until it is set.
 */
using System;

[Serializable]
public class AttributeData
{
    public int id;
    public int maxhp;
    public int maxmp;
    public int atk;
    public int def;
    public int speed;
    public int matk;
    public int mdef;
    public int jinsheng;
    public int huifu;
    public int bisha;
    public int fanji;
    public int mingzhong;
    public int shanbi;
    public int kangzhongdu;
    public int kanghunshui;
    public int kangshihua;
    public int kangjiuzui;
    public int kanghunluan;
    public int kangyiwang;

    public int counterdamage;

    /// <summary>
    /// The rata fields form a second, parallel set beside the flat values above. This class never
    /// combines the two sets.
    /// </summary>
    public int maxhprata;
    public int maxmprata;
    public int atkrata;
    public int defrata;
    public int speedrata;
    public int matkrata;
    public int mdefrata;
    public int jinshengrata;
    public int huifurata;
    public int bisharata;
    public int fanjirata;
    public int mingzhongrata;
    public int shanbirata;
}
