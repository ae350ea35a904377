using System.Collections;
using UnityEngine;
using DraviLix;

/// <summary>
/// Signs the player in to Game Center (iOS) through Unity's Social API and hands the result to
/// PlatformAPI.OnGetLoginJson in the form the platform SDKs use: {platform, accountname, playerid,
/// token}, or an empty string when the sign-in failed.
/// </summary>
public class GameCenterManager
{
    private static GameCenterManager mInstance;

    public static GameCenterManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameCenterManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Starts the sign-in; a player already signed in is reported at once.
    /// </summary>
    public void Start()
    {
        if (Social.localUser.authenticated)
        {
            OnAuthenticate(true);
            return;
        }
        Social.localUser.Authenticate(OnAuthenticate);
    }

    private void OnAuthenticate(bool _success)
    {
        if (!_success || string.IsNullOrEmpty(Social.localUser.id))
        {
            PlatformAPI.Instance.OnGetLoginJson(string.Empty);
            return;
        }
        Hashtable table = new Hashtable();
        table["platform"] = PlatformType.SDK_IOSGAMECENTER.ToString();
        table["accountname"] = Social.localUser.userName;
        table["playerid"] = Social.localUser.id;
        // Game Center gives no separate token; the player id stands for it.
        table["token"] = Social.localUser.id;
        PlatformAPI.Instance.OnGetLoginJson(XUPorterJSON.MiniJSON.jsonEncode(table));
    }
}
