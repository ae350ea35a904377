/// <summary>
/// A tutorial step pointing at a button inside a shop list (e.g. the plus button of a goods row):
/// done on a click like a normal step, but dropped when the list scrolls the button away.
/// </summary>
public class GuideShopItemClick : GuideBase
{
    public GuideShopItemClick(GuideData _data)
        : base(_data)
    {
    }

    public override bool isScrollTarget
    {
        get { return true; }
    }
}
