/*
 * Shows a tips panel that lists live-skill names and levels for one team, picking one of three
 * layouts from a skill type passed in as a window parameter. The window parameters must be set
 * before opening, because OnOpenWindow rebuilds the list from them straight away. Each layout
 * method reuses or clones grid rows named node1, node2 and so on, fills them, and hides the rows
 * left over from an earlier, longer list. It then resizes the background to fit the rows and moves
 * the content to the background's top-left corner. Data comes from LiveManager for the player's
 * own team and from RoalInfoManager for any other team.
 */
using UnityEngine;
using System.Collections.Generic;

public class LiveSkillTipsWindow : MyWindow
{
    /// <summary>
    /// Row prototype and layout targets are assigned in the scene; node is the template that every
    /// new row is cloned from.
    /// </summary>
    public Transform mTrLiveSkill;
    public UIGrid mGrid;
    public UILabel mLabTitle;
    public UISprite mSprBk;
    public Transform node;

    private int width;
    private int height;

    private TeamInfo mTeamInfo;
    private LiveSkillLevelType mType;

    /// <summary>
    /// The untouched background size is cached here so each refresh adds row heights to the
    /// original height, not to a height already grown by an earlier refresh.
    /// </summary>
    protected override void OnInitWindow()
    {
        width = mSprBk.width;
        height = mSprBk.height;
    }

    /// <summary>
    /// The order here must match OnSetWndParamList: index 0 is the team, index 1 is the layout
    /// type.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        List<object> res = new List<object>();
        res.Add(mTeamInfo);
        res.Add(mType);
        return res;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The casts assume exactly that order; a list built any other way fails the cast.
        mTeamInfo = (TeamInfo)_params[0];
        mType = (LiveSkillLevelType)_params[1];
    }

    protected override void OnOperateRelatedWindow()
    {

    }

    protected override void OnOpenWindow()
    {
        RefreshSkill();
    }

    protected override void OnCloseWindow()
    {

    }

    protected override void OnRegisterEvent()
    {

    }

    protected override void OnUnRegister()
    {

    }

    protected override void OnUpdate()
    {

    }

    public enum LiveSkillLevelType
    {
        caiji,
        wuqi,
        fangju,
        shicai,
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<LiveSkillTipsWindow>(false);
    }

    private void RefreshSkill()
    {
        Utils.ClearChildList(mGrid);

        // Each case fills the grid, sets the title and resizes the background.
        switch (mType)
        {
            case LiveSkillLevelType.caiji:
                Caiji();
                break;
            case LiveSkillLevelType.wuqi:
                Wuqi();
                break;
            case LiveSkillLevelType.fangju:
                Fangju();
                break;
        }
    }

    void Caiji()
    {
        // Rows 1 to 3 each show one configuration index, and the loop counter is used both as the
        // row number and as the config key passed to the managers.
        for (int i = 1; i < 4; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go == null)
            {
                // Inside this block the local named node hides the field, so this.node is the
                // template being cloned.
                var node = Instantiate(this.node.gameObject) as GameObject;
                Utils.SetTransParent(node, mGrid.transform);
                node.name = "node" + i;
                go = node.transform;
            }
            // The player's own team reads from LiveManager; any other team id reads from
            // RoalInfoManager.
            if (mTeamInfo.id == MyTeamInfo.Instance.id)
            {
                List<LiveSkillInfo> infoList = LiveManager.Instance.GetMakeSkillListByLiveSkillTypeConfig(i);
                // An empty list skips the row without activating it, so only rows with data are
                // switched on.
                if (infoList.Count == 0) continue;
                // Only the first entry of each list is shown, its name followed by language entry
                // 1987 and its level formatted through entry 69.
                go.Find("name").GetComponent<UILabel>().text = infoList[0].name + LanguageManager.Instance.GetLanguage(1987);
                go.Find("value").GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(69, infoList[0].level);
            }
            else
            {
                List<LiveSkillInfo> infoList = RoalInfoManager.Instance.GetMakeSkillListByConfig(i);
                if (infoList.Count == 0) continue;
                go.Find("name").GetComponent<UILabel>().text = infoList[0].name + LanguageManager.Instance.GetLanguage(1987);
                go.Find("value").GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(69, infoList[0].level);
            }
            Utils.SetActive(go, true);
        }
        //隐藏多余的skill      
        for (int i = 4; i < 20; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go != null)
            {
                Utils.SetActive(go, false);
            }
            else
            { 
                break;
            }
        }   
        mGrid.Reposition();
        // The template may sit among the rows, so it is hidden after layout.
        Utils.SetActive(node, false);
        mLabTitle.text = LanguageManager.Instance.GetLanguage(3355);
        // For example, with cellHeight 60, three listed children and a cached height of 100, the
        // background becomes 60 × 3 + 100 = 280.
        mSprBk.height = (int)mGrid.cellHeight * mGrid.GetChildList().Count + height;
        // Moving the content by half the width to the left and half the height up places its
        // origin at the background's top-left corner, given a centred background.
        mTrLiveSkill.localPosition = new Vector3(-(float)mSprBk.width / 2f, mSprBk.height / 2f, 0);
    }

    void Wuqi()
    {
        List<LiveSkillInfo> infoList = new List<LiveSkillInfo>();
        if (mTeamInfo.id == MyTeamInfo.Instance.id)
        {
            infoList = LiveManager.Instance.GetMakeSkillList(DraviLix.LiveSkillType.wuqi);
        }
        else
        {
            infoList = RoalInfoManager.Instance.GetMakeSkillList(DraviLix.LiveSkillType.wuqi);
        }
        // Unlike Caiji, there is one row for each entry in the weapon list, so row i shows entry i
        // - 1.
        for (int i = 1; i < infoList.Count + 1; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go == null)
            {
                var node = Instantiate(this.node.gameObject) as GameObject;
                Utils.SetTransParent(node, mGrid.transform);
                node.name = "node" + i;
                go = node.transform;
            }
            go.Find("name").GetComponent<UILabel>().text = infoList[i - 1].name + LanguageManager.Instance.GetLanguage(1987);
            go.Find("value").GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(69, infoList[i - 1].level);
            Utils.SetActive(go, true);
        }
        //隐藏多余的skill
        for (int i = infoList.Count + 1; i < 20; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go != null)
            {
                Utils.SetActive(go, false);
            }
            else
            { 
                break;
            }
        }
        mGrid.Reposition();
        Utils.SetActive(node, false);
        mLabTitle.text = LanguageManager.Instance.GetLanguage(3356);
        mSprBk.height = (int)mGrid.cellHeight * mGrid.GetChildList().Count + height;
        mTrLiveSkill.localPosition = new Vector3(-(float)mSprBk.width / 2f, mSprBk.height / 2f, 0);
    }

    void Fangju()
    {
        List<LiveSkillInfo> infoList = new List<LiveSkillInfo>();
        // This is the same flow as Wuqi, but for the armour skill list and with a different title
        // entry.
        if (mTeamInfo.id == MyTeamInfo.Instance.id)
        {
            infoList = LiveManager.Instance.GetMakeSkillList(DraviLix.LiveSkillType.fangju);
        }
        else
        {
            infoList = RoalInfoManager.Instance.GetMakeSkillList(DraviLix.LiveSkillType.fangju);
        }
        for (int i = 1; i < infoList.Count + 1; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go == null)
            {
                var node = Instantiate(this.node.gameObject) as GameObject;
                Utils.SetTransParent(node, mGrid.transform);
                node.name = "node" + i;
                go = node.transform;
            }
            go.Find("name").GetComponent<UILabel>().text = infoList[i - 1].name + LanguageManager.Instance.GetLanguage(1987);
            go.Find("value").GetComponent<UILabel>().text = LanguageManager.Instance.GetLanguage(69, infoList[i - 1].level);
            Utils.SetActive(go, true);
        }
        //隐藏多余的skill
        for (int i = infoList.Count + 1; i < 20; i++)
        {
            var go = mGrid.transform.Find("node" + i);
            if (go != null)
            {
                Utils.SetActive(go, false);
            }
            else
            {
                break;
            }
        }
        mGrid.Reposition();
        Utils.SetActive(node, false);
        mLabTitle.text = LanguageManager.Instance.GetLanguage(3357);
        mSprBk.height = (int)mGrid.cellHeight * mGrid.GetChildList().Count + height;
        mTrLiveSkill.localPosition = new Vector3(-(float)mSprBk.width / 2f, mSprBk.height / 2f, 0);
    }
}
