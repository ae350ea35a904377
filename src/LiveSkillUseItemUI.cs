using UnityEngine;

/// <summary>
/// A scroll-list cell for one bag item held in Data, showing its name and a selection marker. The
/// owner decides through actionSelect whether the item is selected and receives clicks through
/// actionClickChooseItem.
/// </summary>
public class LiveSkillUseItemUI : BetterScrollObject
{
    public System.Action<BagObjectInfo> actionClickChooseItem;
    public System.Func<BagObjectInfo, bool> actionSelect;

    private UILabel mLabName;
    private Transform mTrSelect;


    protected override void OnInit()
    {
        // These children are looked up by name, so the prefab needs children called name and
        // select.
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mTrSelect = transform.Find("select");
    }

    public BagObjectInfo nowItem
    {
        get
        {
            if (Data != null)
            {
                return (BagObjectInfo)Data;
            }
            return null;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var obj = nowItem;
        // With no data the cell keeps whatever it showed before.
        if (obj != null)
        {
            mLabName.text = obj.name;
            // A missing predicate counts as not selected.
            if (actionSelect != null && actionSelect(obj))
            {
                Utils.SetActive(mTrSelect, true);
            }
            else
            {
                Utils.SetActive(mTrSelect, false);
            }
        }
    }

    public void OnClickChooseLevel()
    {
        var obj = nowItem;
        // A click does nothing unless the cell has an item and a handler is set.
        if (obj != null && actionClickChooseItem != null)
        {
            actionClickChooseItem(obj);
        }
    }
}
