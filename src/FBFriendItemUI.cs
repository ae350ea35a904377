using UnityEngine;

/// <summary>
/// One FaceBook friend slot of the treasure window's friend strip: the friend's name and picture,
/// or an empty slot when fbFriendsItemInfo is null.
/// </summary>
public class FBFriendItemUI : MonoBehaviour
{
    public FBFriendsItemInfo fbFriendsItemInfo;

    public Transform mTrData;
    public Transform mTrEmpty;
    public UILabel mLabName;
    public UITexture mTexIcon;

    public void RefreshUI()
    {
        FBFriendsItemInfo info = fbFriendsItemInfo;
        Utils.SetActive(mTrData, info != null);
        Utils.SetActive(mTrEmpty, info == null);
        if (info == null || info.faceBookFriend == null)
        {
            return;
        }
        mLabName.text = info.faceBookFriend.name;
        mTexIcon.mainTexture = info.friendsTex;
    }
}
