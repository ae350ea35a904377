/// <summary>
/// A tutorial step that is done when the player clicks the control it points at (or, with no
/// control, clicks anywhere).
/// </summary>
public class GuideNormalClick : GuideBase
{
    public GuideNormalClick(GuideData _data)
        : base(_data)
    {
    }
}
