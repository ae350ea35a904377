/*
 * A scroll-list cell for one live skill held in Data, showing the skill's name and a selection
 * marker. Whether it is selected comes from the owner's actionSelect predicate, and clicks are
 * forwarded to actionClickChooseLiveSkill.
 */
using UnityEngine;

public class LiveSkillUseUI : BetterScrollObject
{
    public System.Action<LiveSkillInfo> actionClickChooseLiveSkill;
    public System.Func<LiveSkillInfo, bool> actionSelect;

    private Transform mTrSkill;
    private UILabel mLabName;
    private UILabel mLabLevel;
    private Transform mTrSelect;


    protected override void OnInit()
    {
        // The name and level labels live under a child named skill, while the marker is a direct
        // child named select.
        mTrSkill = transform.Find("skill");
        mLabName = mTrSkill.Find("name").GetComponent<UILabel>();
        mLabLevel = mTrSkill.Find("level").GetComponent<UILabel>();
        mTrSelect = transform.Find("select");
    }

    public LiveSkillInfo nowSkillInfo
    {
        get
        {
            if (Data != null)
            {
                // Any Data that is not a LiveSkillInfo makes this cast throw.
                return (LiveSkillInfo)Data;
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
        var obj = nowSkillInfo;
        if (obj != null)
        {
            mLabName.text = obj.name;
            // If no predicate is set, the marker stays hidden.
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

    public void OnClickSelect()
    {
        var obj = nowSkillInfo;
        // A click is forwarded only when the cell holds a skill and a handler has been assigned.
        if (obj != null && actionClickChooseLiveSkill != null)
        {
            actionClickChooseLiveSkill(obj);
        }
    }
}
