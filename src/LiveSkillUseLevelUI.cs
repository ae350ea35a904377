using UnityEngine;

/// <summary>
/// A scroll-list cell for one level value held in Data as a boxed int, with the owner deciding
/// selection through actionSelect and handling clicks through actionClickChooseLevel.
/// </summary>
public class LiveSkillUseLevelUI : BetterScrollObject
{
    public System.Action<int> actionClickChooseLevel;
    public System.Func<int, bool> actionSelect;

    private UILabel mLabLevel;
    private Transform mTrSelect;


    protected override void OnInit()
    {
        mLabLevel = transform.Find("level").GetComponent<UILabel>();
        mTrSelect = transform.Find("select");
    }

    public int nowLevel
    {
        get
        {
            // Empty data reads as 0, and RefreshUI uses 0 to mean there is no level to show.
            if (Data != null)
            {
                return (int)Data;
            }
            return 0;
        }
    }

    protected override void OnChange()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        var obj = nowLevel;
        // At level 0 neither the label nor the marker changes, so the cell keeps its previous
        // state.
        if (obj != 0)
        {
            mLabLevel.text = GameUtils.GetLevelString(obj);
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
        var obj = nowLevel;
        // Unlike RefreshUI, this checks only the handler, so an empty cell still forwards 0.
        if (actionClickChooseLevel != null)
        {
            actionClickChooseLevel(obj);
        }
    }
}
