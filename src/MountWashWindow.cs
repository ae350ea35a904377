/*
 * Shows a mount's name and its skills in a fixed row of skill slots. The mount arrives as the only
 * window parameter and is drawn when the window opens. While the window is registered,
 * MountManager's attribute-update event redraws it, but only for that same mount object.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// Shows the skills a mount has (MountSkillUI per skill slot) before its skills are washed.
/// Parameter: { MountInfo mount }.
/// </summary>
public class MountWashWindow : MyWindow
{
    public UILabel mLabName;
    public List<MountSkillUI> mMountSkillUIList = new List<MountSkillUI>();

    private MountInfo mMountInfo;

    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mMountInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a MountInfo; any other type makes this cast throw.
        mMountInfo = (MountInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MountManager.Instance.actionMountAttributeUpdate += OnMountAttributeUpdate;
    }

    protected override void OnUnRegister()
    {
        MountManager.Instance.actionMountAttributeUpdate -= OnMountAttributeUpdate;
    }

    protected override void OnUpdate()
    {
    }

    private void OnMountAttributeUpdate(MountInfo _mount, HorseAttribute _attri)
    {
        // Compared by reference, so an update for another mount, or another copy of this one, is
        // ignored.
        if (_mount == mMountInfo)
        {
            RefreshUI();
        }
    }

    private void RefreshUI()
    {
        if (mMountInfo == null)
        {
            return;
        }
        mLabName.text = mMountInfo.name;
        List<MountSkillData> skillList = mMountInfo.GetMountSkillsList();
        for (int i = 0; i < mMountSkillUIList.Count; i++)
        {
            // Slots past the mount's skill count get null. With two skills and four slots, slots 2
            // and 3 are drawn empty.
            mMountSkillUIList[i].RefreshUI(i < skillList.Count ? skillList[i] : null, i);
        }
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<MountWashWindow>();
    }
}
