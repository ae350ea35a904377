/// <summary>
/// Sound ids (SoundTable) by use: click is the button sound (100), activity the sound of opening
/// the activity window (the window-open sound, 103).
/// </summary>
public enum MusicType
{
    click = 100,
    activity = 103,
}
