/*
 * Parses recharge, gift-pack, deposit and monthly-card messages. Each ack sets its tag when built
 * and copies a fixed number of fields by position in OnDeserialize, parsing numbers with int.Parse
 * and keeping list data as raw strings for later code to read.
 */
using Message;
using DraviLix;

/// <summary>
/// sRecharge(result):n1
/// </summary>
public class RechargeAck : SCNetMsgBaseAck
{
    public int result;

    public RechargeAck()
    {
        SetTag("sRecharge");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // result stays the raw number.
        result = int.Parse(_datas[0]);
    }
}

/// <summary>
/// sBuySalesGiftInfo(info):s1
/// </summary>
public class BuySalesGiftInfoAck : SCNetMsgBaseAck
{
    public string buySalesGiftInfo;

    public BuySalesGiftInfoAck()
    {
        SetTag("sBuySalesGiftInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The gift info is kept unparsed.
        buySalesGiftInfo = _datas[0];
    }
}

/// <summary>
/// sBuySalesGiftSwitch(startId):n1:n2
/// type = 1；开启  
/// type = 0；关闭  
/// </summary>
public class BuySalesGiftSwitchAck : SCNetMsgBaseAck
{
    public int startId;
    public int openType;

    public BuySalesGiftSwitchAck()
    {
        SetTag("sBuySalesGiftSwitch");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Two fields: startId, then openType.
        startId = int.Parse(_datas[0]);
        openType = int.Parse(_datas[1]);
    }
}

/// <summary>
/// sDepositPackageQuery(monthResidueTime:dayResidueTime:result):n1:n2:s3
/// </summary>
public class DepositPackageQueryAck : SCNetMsgBaseAck
{
    public int monthResidueTime;
    public int dayResidueTime;
    public string resultStr;

    public DepositPackageQueryAck()
    {
        SetTag("sDepositPackageQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        monthResidueTime = int.Parse(_datas[0]);
        dayResidueTime = int.Parse(_datas[1]);
        // resultStr keeps the third field as raw text.
        resultStr = _datas[2];
    }
}

/// <summary>
/// sDepositPackage(id:count):n1:s2
/// </summary>
public class DepositPackageAck : SCNetMsgBaseAck
{
    public int id;
    public string buyCount;

    public DepositPackageAck()
    {
        SetTag("sDepositPackage");
    }

    public override void OnDeserialize(string[] _datas)
    {
        id = int.Parse(_datas[0]);
        // buyCount is kept as a string, not parsed.
        buyCount = _datas[1];
    }
}

/// <summary>
/// 月卡信息，month 为当前月份(0为关闭)，info 为月卡列表
/// sMonthBuyGoldInfo(month:info):n1:s2
/// </summary>
public class MonthBuyGoldInfoAck : SCNetMsgBaseAck
{
    public int month;
    public string info;

    public MonthBuyGoldInfoAck()
    {
        SetTag("sMonthBuyGoldInfo");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // month is read as a number and info is kept as text.
        month = int.Parse(_datas[0]);
        info = _datas[1];
    }
}

/// <summary>
/// 月卡开关，month 为0表示关闭
/// sMonthBuySwitch(month):n1
/// </summary>
public class MonthBuySwitchAck : SCNetMsgBaseAck
{
    public int month;

    public MonthBuySwitchAck()
    {
        SetTag("sMonthBuySwitch");
    }

    public override void OnDeserialize(string[] _datas)
    {
        month = int.Parse(_datas[0]);
    }
}
