/// <summary>
/// Sound ids (SoundTable) of the UI sounds, as plain ints for AudioSourceManager.PlayMusic:
/// UI103 is played when a window opens, UI104 when it closes.
/// </summary>
public static class MusicSoundList
{
    public const int UI103 = 103;
    public const int UI104 = 104;
}
