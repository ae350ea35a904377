using UnityEngine;

/// <summary>
/// A tutorial step that picks the entry for the player (e.g. the first equipment offered for an
/// automatic search): uiPath names a list and the target is its first shown entry, done on a
/// click on it.
/// </summary>
public class GuideAotoSelectItemClick : GuideBase
{
    public GuideAotoSelectItemClick(GuideData _data)
        : base(_data)
    {
    }

    public override bool isScrollTarget
    {
        get { return true; }
    }

    public override Transform GetGuideTransform()
    {
        Transform list = FindUIPath();
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.childCount; ++i)
        {
            Transform child = list.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                return child;
            }
        }
        return null;
    }
}
