using UnityEngine;

/// <summary>
/// One FaceBook friend who plays the game (FBFriendsItemInfo): name, server, role name and level,
/// and whether they already helped with the treasure box.
/// </summary>
public class FBFriendsGameInfoItemUI : BetterScrollObject
{
    public UILabel mLabName;
    public UILabel mLabServer;
    public UILabel mLabRoleName;
    public UILabel mLabLevel;
    public UITexture mTexIcon;
    public Transform mTrHelp;

    public FBFriendsItemInfo nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (FBFriendsItemInfo)Data;
            }
            return null;
        }
    }

    protected override void OnInit()
    {
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        FBFriendsItemInfo info = nowInfo;
        if (info == null)
        {
            return;
        }
        mLabName.text = info.faceBookFriend != null ? info.faceBookFriend.name : string.Empty;
        mLabServer.text = info.severName;
        mLabRoleName.text = info.teamInfo.name;
        mLabLevel.text = GameUtils.GetLevelString(info.teamInfo.level);
        mTexIcon.mainTexture = info.friendsTex;
        Utils.SetActive(mTrHelp, info.isHelp != 0);
    }
}
