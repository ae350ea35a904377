/// <summary>
/// A FaceBook friend as the platform SDK lists it (PlatformAPI fills it from the friend-list
/// JSON): FaceBook id, the receipt used to invite, display name, picture url, and whether the
/// friend already plays this game.
/// </summary>
public class FaceBookFriend
{
    public string id = string.Empty;
    public string receipt = string.Empty;
    public string name = string.Empty;
    public string picUrl = string.Empty;
    public bool isGame;
}
