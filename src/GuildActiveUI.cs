/*
 * Shows one guild activity row: its name and description from the language table, one clickable
 * icon per reward item id, and an end label while the activity's time notice reports inTime.
 * OnInitGuildActiveUI stores the data and must run before Refresh. Refresh rebuilds the icon grid
 * from scratch on every call by cloning the mTrItemIcon template.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildActiveUI:MonoBehaviour
{
    public UILabel nameLab;
    public UILabel desLab;
    public Transform selectTr;
    public Transform endLabel;
    public Transform mTrNodeGrid;
    public Transform mTrItemIcon;

    public GuildActivitiesData activeData;
    public void OnInitGuildActiveUI(GuildActivitiesData _data)
    {
        Utils.SetActive(endLabel, false);
        activeData=_data;

    }

    public void Refresh()
    {
        Utils.ClearChildList(mTrNodeGrid.GetComponent<UIGrid>());
        nameLab.text=LanguageManager.Instance.GetLanguage(activeData.nameLid);
        desLab.text=LanguageManager.Instance.GetLanguage(activeData.desLid);

        TimeNoticeInfo timeInfo = TimeNoticeManager.Instance.GetGuildActiveTimeNotice(activeData.id);

        // itemID is a comma-separated id list; "101,102" yields two icons named after the template
        // with 0 and 1 appended. Each entry goes through int.Parse, which throws on non-numeric
        // text.
        string[] itemIDArr = (activeData.itemID.IndexOf(',') == -1) ? new string[] { activeData.itemID } : activeData.itemID.Split(',');


        for(int i = 0,max=itemIDArr.Length;i < max;i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(mTrItemIcon.gameObject);
            Utils.SetTransParent(go, mTrNodeGrid);
            go.SetActive(true);
            go.name= mTrItemIcon.name + i;
            GuildActiveItemUI itemUI = new GuildActiveItemUI(go.transform, ItemInfo.NewItemInfo(int.Parse(itemIDArr[i]), 0));
            itemUI.Refresh();
        }
        mTrNodeGrid.GetComponent<UIGrid>().Reposition();
        Utils.SetActive(endLabel, timeInfo.inTime);
        endLabel.GetComponent<UILabel>().text = timeInfo.inTime ? LanguageManager.Instance.GetLanguage(1198) : string.Empty;
    }



    /// <summary>
    /// Binds one cloned icon to its ItemInfo: Refresh sets the sprite, and clicking opens the item
    /// tips without buttons.
    /// </summary>
    class GuildActiveItemUI
    {
        public ItemInfo itemInfo;
        public UISprite itemIcon;
        public GuildActiveItemUI(Transform tr,ItemInfo info)
        {
            itemIcon = tr.Find("icon").GetComponent<UISprite>();
            UIEventListener.Get(tr.gameObject).onClick=OnClickItem;
            itemInfo=info;
        }
        public void Refresh()
        {
            itemIcon.spriteName=itemInfo.icon;
        }
        public void OnClickItem(GameObject go)
        {
            UIManager.Instance.OpenWindowByParamList<ItemTipsWindow>(new List<object>() { itemInfo, EquipTipsOpenType.nobtn,false });
        }
    }
}
