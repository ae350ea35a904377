/// <summary>
/// The experience one past day can still give back: the level it is counted at, the exp, and its
/// price for half (first currency) or all of it (second currency). The window sets the day's
/// index and date.
/// </summary>
public class FindExpBackInfo
{
    public int taskFindLevel;
    public double taskFindeExp;
    public double taskFindHalfMoney;
    public int taskHalfMoneyType;
    public double taskFindAllMoney;
    public int taksAllMoneyType;
    public int dayIndexID;
    public string taskFindTime = string.Empty;

    public FindExpBackInfo(int _level, double _exp, double _halfMoney, int _halfMoneyType, double _allMoney, int _allMoneyType)
    {
        taskFindLevel = _level;
        taskFindeExp = _exp;
        taskFindHalfMoney = _halfMoney;
        taskHalfMoneyType = _halfMoneyType;
        taskFindAllMoney = _allMoney;
        taksAllMoneyType = _allMoneyType;
    }
}
