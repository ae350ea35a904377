/// <summary>
/// Holds a download's short URL and size, plus a settable stop flag.
/// </summary>
public class Downloader
{
    public bool stop { get; set; }

    public string shortURL { get; private set; }

    public float size { get; private set; }

    public Downloader(string _shortURL, float _size)
    {
        shortURL = _shortURL;
        size = _size;
    }
}
