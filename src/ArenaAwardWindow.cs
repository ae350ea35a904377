/*
 * Shows the award box of one arena group. The group number passes through the parameter list. On
 * open, it looks up the ArenaAwardData config for that group and shows its icon and localized
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes the award box of one arena group (1 to 3): its box picture and name.
/// Parameter: { int group }.
/// </summary>
public class ArenaAwardWindow : MyWindow
{
    public UISprite mSprBox;
    public UILabel mLabName;

    /// <summary>
    /// Defaults to group 1 when no parameter has been set.
    /// </summary>
    private int mGroup = 1;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mGroup };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mGroup = (int)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        ArenaAwardData data = LoaderManager.Instance.GetConfigData<ArenaAwardData>(mGroup);
        // A group with no config leaves the sprite and label showing whatever they held before.
        if (data == null)
        {
            return;
        }
        mSprBox.spriteName = data.icon;
        // The second argument is the team's arena level minus one, so level 1 passes 0 to the
        // language lookup.
        mLabName.text = LanguageManager.Instance.GetLanguage(data.boxNameLid, MyTeamInfo.Instance.arenaLevel - 1);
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

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ArenaAwardWindow>();
    }
}
