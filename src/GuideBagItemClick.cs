using UnityEngine;

/// <summary>
/// A tutorial step pointing at a given item in a bag list (e.g. the equipment to put on): uiPath
/// names the list, param the item's config id, and the target is the list cell that holds that
/// item. Without an item id the list control itself is the target.
/// </summary>
public class GuideBagItemClick : GuideBase
{
    public GuideBagItemClick(GuideData _data)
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
        int configid = paramValue;
        if (list == null || configid == 0)
        {
            return list;
        }

        BetterScrollObject[] cells = list.GetComponentsInChildren<BetterScrollObject>(false);
        for (int i = 0; i < cells.Length; ++i)
        {
            BagObjectInfo info = cells[i].Data as BagObjectInfo;
            if (info != null && info.configID == configid)
            {
                return cells[i].transform;
            }
        }
        return null;
    }
}
