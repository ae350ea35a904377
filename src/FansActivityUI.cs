using UnityEngine;

/// <summary>
/// One fan activity entry (FanActivityData) on the social page; an entry without data is hidden.
/// </summary>
public class FansActivityUI : MonoBehaviour
{
    public FanActivityData fanActivityData;

    public void RefreshUI()
    {
        Utils.SetActive(transform, fanActivityData != null);
    }
}
