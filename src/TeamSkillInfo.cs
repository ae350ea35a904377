/// <summary>
/// One team skill and its level (0 = not opened yet).
/// </summary>
public class TeamSkillInfo
{
    private int mTeamSkillID;
    private int mLevel;

    /// <summary>
    /// Instances are created through NewTeamSkillInfo; the protected constructor limits direct
    /// construction to this class and its subclasses.
    /// </summary>
    protected TeamSkillInfo(int _id, int _level)
    {
        mTeamSkillID = _id;
        mLevel = _level;
    }

    public static TeamSkillInfo NewTeamSkillInfo(int _id, int _level)
    {
        return new TeamSkillInfo(_id, _level);
    }

    public int teamSkillID
    {
        get { return mTeamSkillID; }
    }

    public int level
    {
        get { return mLevel; }
    }

    public void SetLevel(int _level)
    {
        mLevel = _level;
    }

    public bool hasOpen
    {
        // Follows mLevel alone: SetLevel(0) closes the skill again, any positive level opens it,
        // and a negative level counts as not open.
        get { return mLevel > 0; }
    }
}
