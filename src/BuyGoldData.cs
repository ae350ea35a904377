/*
 * Serializable purchase record with no logic. costMoney is a string, so no arithmetic is done on
 * it here.
 */
using System;

[Serializable]
public class BuyGoldData
{
    public int id;
    public string icon;
    public string costMoney;
    public int buyGold;
    public int firstSendGold;
    public int sendGold;
    public int firstText;
    public int text;
	//android & ios
    public string iosProductID;
    public string androidProductID;
}
