/*
 * Lists every guild icon from config as a clone of a template sprite, named after the icon id. A
 * click parses that name back into the id, sends it in a SetGuildIconReq and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseGuildIconWindow : MyWindow
{
    public UIGrid iconGrid;
    public UISprite guildIconItem;
    public UIScrollView guildIconScroll;
    private List<GuildIconData> guildIcon; //军团图标列表

    protected override void OnInitWindow()
    {
        guildIcon = new List<GuildIconData>();
    }
    protected override void OnOpenWindow()
    {
        guildIcon = LoaderManager.Instance.GetAllConfigData<GuildIconData>();
        if (guildIcon.Count > 0)
        {
            // Clears old clones so reopening does not duplicate them. When the config list is
            // empty this whole block is skipped, and earlier children stay.
            Utils.ClearChildList(iconGrid);
            for (int i = 0; i < guildIcon.Count; i++)
            {
                GameObject go = GameObject.Instantiate(guildIconItem.gameObject) as GameObject;
                Utils.SetTransParent(go, iconGrid.transform);
                // Clones copy the template's active state, which is set to false below, so each
                // clone is turned on explicitly.
                go.SetActive(true);
                // OnClickGuildIcon reads the id back from this name, and int.Parse throws if the
                // name is not numeric.
                go.name = guildIcon[i].id.ToString();
                UISprite icon = go.GetComponent<UISprite>();
                icon.spriteName = guildIcon[i].icon;
            }
            guildIconItem.SetActive(false);
            iconGrid.Reposition();
            guildIconScroll.ResetPosition();
        }
    }

    #region 事件回调
    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }
    #endregion

    public void OnClickGuildIcon(GameObject go)
    {
        SetGuildIconReq req = new SetGuildIconReq();
        // Relies on the clone name set in OnOpenWindow holding the icon id.
        req.iconId = int.Parse(go.name);
        NetworkManager.Instance.SendMsgToServer<SetGuildIconReq>(req);
        UIManager.Instance.CloseWindow<ChooseGuildIconWindow>();
    }

    public void CloseThisWindow()
    {
        UIManager.Instance.CloseWindow<ChooseGuildIconWindow>();
    }
}
