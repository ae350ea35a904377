/// <summary>
/// A tutorial step pointing at a window's close button: it is done when the button is clicked or
/// when the window has been closed some other way after the step showed.
/// </summary>
public class GuideCloseClick : GuideBase
{
    private bool mHasShow;

    public GuideCloseClick(GuideData _data)
        : base(_data)
    {
    }

    public override void Show()
    {
        mHasShow = true;
        base.Show();
    }

    public override bool CanFinsh()
    {
        if (base.CanFinsh())
        {
            return true;
        }
        if (!mHasShow)
        {
            return false;
        }
        MyWindow window = GetGuideWindow();
        return window == null || !window.hasOpen;
    }

    public override void Close()
    {
        mHasShow = false;
        base.Close();
    }
}
