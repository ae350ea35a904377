/// <summary>
/// One food buff of the master: its icon, name and text, its level and the food points it still
/// holds (none left means the buff is not eaten).
/// </summary>
public class FoodBuffInfo
{
    public string icon = string.Empty;
    public string name = string.Empty;
    public string des = string.Empty;
    public int level;
    public int foodPoint;

    public bool hasFood
    {
        get { return foodPoint > 0; }
    }

    public string levelStr
    {
        get { return "Lv." + level; }
    }
}
