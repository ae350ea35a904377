/*
 * A scroll-list cell that shows one live skill held in Data: its name, icon and level. A
 * background and career icon show whether the skill passes CanEquipOrUse, and a highlight marks
 * the skill the owner says is selected. Both the selection query and the click callback are
 * delegates supplied by the list owner.
 */
using UnityEngine;

public class LiveSkillUI : BetterScrollObject
{
    public GetLiveSkillInfo onGetLiveSkillInfo;
    public System.Action<LiveSkillInfo> actionGetSkillInfo;

    public UILabel mLabSkillName;
    public Transform mTrSelect;
    public UISprite mSprIcon;
    public UILabel mLabLevel;
    public UISprite mSprBk;
    public UISprite mSprMyCareerIcon;

    private LiveSkillInfo clickInfo;

    protected override void OnInit()
    {
    }

    public LiveSkillInfo nowSkillInfo
    {
        get
        {
            // This returns null when the cell has no data and throws when Data holds anything
            // other than a LiveSkillInfo.
            if (Data != null)
            {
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
            // When this passes, the usable background is shown along with the master partner's
            // career icon; otherwise the other background is shown and the icon is hidden.
            if (obj.CanEquipOrUse(obj))
            {
                Utils.SetActive((UIWidget)mSprMyCareerIcon, true);
                mSprBk.spriteName = "List_bg_9";
                mSprMyCareerIcon.spriteName = MyTeamInfo.Instance.masterPartner.careerIcon;
            }
            else
            {
                Utils.SetActive((UIWidget)mSprMyCareerIcon, false);
                mSprBk.spriteName = "List_bg_7";
            }
            mLabSkillName.text = obj.subName;
            mSprIcon.spriteName = obj.icon;
            mLabLevel.text = "Lv." + obj.level;
        }
        // This runs even with no data, and onGetLiveSkillInfo is called without a null check, so
        // the owner must assign it before any refresh.
        RefreshSelect();
    }

    void RefreshSelect()
    {
        clickInfo = onGetLiveSkillInfo();
        // Casting both sides to object compares references, so only the very same instance is
        // highlighted, never an equal copy; with no data the highlight shows only when the owner
        // returns null.
        if ((object)clickInfo == (object)nowSkillInfo)
        {
            Utils.SetActive(mTrSelect, true);
        }
        else
        {
            Utils.SetActive(mTrSelect, false);
        }
    }

    public void OnClickSkill()
    {
        var obj = nowSkillInfo;
        if (obj != null && actionGetSkillInfo != null)
        {
            actionGetSkillInfo(obj);
        }
    }
}
