using System;
/// <summary>
/// One recharge gift row (see GiftBuyInfo): type 1 counts the whole recharge history, type 2 the
/// diamonds recharged; costMoney is the amount that unlocks it, needId the gift reached first,
/// award an AwardData id; a specialAward above 0 shows model modeID or mount mountID with text modeLid.
/// </summary>
[Serializable]
public class RechargeData
{
    public int id;
    public int type;
    public int costMoney;
    public int needId;
    public int award;
    public int specialAward;
    public int modeID;
    public int mountID;
    public int modeLid;
}
