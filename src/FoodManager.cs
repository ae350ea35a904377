using System;

/// <summary>
/// Holds the world level (the server-wide reference level behind the world-level exp buff).
/// Instance is set only in Init.
/// </summary>
public class FoodManager : IGameData
{
    public static FoodManager Instance;

    /// <summary>
    /// Raised when the world level changes.
    /// </summary>
    public Action actionWorldLevelChange;

    private int mWorldLevel;

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        mWorldLevel = 0;
    }

    public int worldLevel
    {
        get { return mWorldLevel; }
    }

    /// <summary>
    /// The world level as the server sends it; listeners hear only of a change.
    /// </summary>
    public void SetWorldLevel(int _level)
    {
        if (mWorldLevel == _level)
        {
            return;
        }
        mWorldLevel = _level;
        if (actionWorldLevelChange != null)
        {
            actionWorldLevelChange();
        }
    }
}
