/// <summary>
/// Constant values of WidgetElement.widgetType, for switching on it: the same numbers as
/// WidgetElement.labelElement, spriteElement and gifElement.
/// </summary>
public static class WidgetType
{
    public const int Text = 0;
    public const int Sprite = 1;
    public const int Gif = 2;
}
