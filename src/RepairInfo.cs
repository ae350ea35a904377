/// <summary>
/// The repair the equipment window is working on (what GetCurRepairInfo hands the pages). The
/// pages read nothing of it yet, so it carries no members.
/// </summary>
public class RepairInfo
{
}
