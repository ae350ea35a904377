using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// The main menu on the town and combat screens: one button per MasterMenuType (children named
/// after the type) opening team, social, guild, bag and rank windows, or the function panel.
/// A button shows once its function is open. In combat the menu is told whether the fight runs
/// automatically; the function button is hidden there.
/// </summary>
public class MasterMenuUI : MonoBehaviour, IMasterUI
{
    private Dictionary<MasterMenuType, Transform> mDicBtn = new Dictionary<MasterMenuType, Transform>();
    private Dictionary<MasterMenuType, GuideFunType> mDicGuideFun = new Dictionary<MasterMenuType, GuideFunType>();
    private bool mInCombat = false;

    void Awake()
    {
        mDicGuideFun.Add(MasterMenuType.team, GuideFunType.team);
        mDicGuideFun.Add(MasterMenuType.social, GuideFunType.social);
        mDicGuideFun.Add(MasterMenuType.guild, GuideFunType.guild);
        mDicGuideFun.Add(MasterMenuType.function, GuideFunType.fun);
        mDicGuideFun.Add(MasterMenuType.bag, GuideFunType.bag);
        mDicGuideFun.Add(MasterMenuType.rank, GuideFunType.rank);

        foreach (MasterMenuType type in Enum.GetValues(typeof(MasterMenuType)))
        {
            Transform tr = transform.Find(type.ToString());
            if (tr == null)
            {
                continue;
            }
            mDicBtn.Add(type, tr);
            UIEventListener listener = UIEventListener.Get(tr.gameObject);
            listener.parameter = type;
            listener.onClick = OnClickMenu;
        }
    }

    public void OnOpen()
    {
        OnFunOpen();
    }

    public void OnRegisterEvent()
    {
        FuncManager.Instance.actionFunOpen += OnFunOpen;
    }

    public void OnUnRegister()
    {
        FuncManager.Instance.actionFunOpen -= OnFunOpen;
    }

    /// <summary>
    /// Tells the menu it is shown in a fight (automatic fight mode when _aoto).
    /// </summary>
    public void IsComBatState(bool _aoto)
    {
        mInCombat = true;
        OnFunOpen();
    }

    private void OnFunOpen()
    {
        foreach (var pair in mDicBtn)
        {
            bool show = FuncManager.Instance.HasOpen(mDicGuideFun[pair.Key]);
            if (pair.Key == MasterMenuType.function && mInCombat)
            {
                show = false;
            }
            Utils.SetActive(pair.Value, show);
        }
    }

    private void OnClickMenu(GameObject _go)
    {
        MasterMenuType type = (MasterMenuType)UIEventListener.Get(_go).parameter;
        switch (type)
        {
            case MasterMenuType.team:
                UIManager.Instance.OpenWindow<MultiTeamWindow>(false);
                break;
            case MasterMenuType.social:
                UIManager.Instance.OpenWindowByParamList<FriendsMailWindow>(new List<object>() { FriendsMailWindow.WndPage.friend, FriendListType.friend, 0L });
                break;
            case MasterMenuType.guild:
                UIManager.Instance.OpenWindowByParam<GuildWindow>(MyTeamInfo.Instance.guildId == 0 ? GuildPage.guildlist : GuildPage.number);
                break;
            case MasterMenuType.function:
                if (GuideManager.Instance.actionOpenMasterFunUI != null)
                {
                    GuideManager.Instance.actionOpenMasterFunUI();
                }
                break;
            case MasterMenuType.bag:
                UIManager.Instance.OpenWindowByParamList<BagWindow>(new List<object>() { BagWindow.BagMainPage.all, 0 });
                break;
            case MasterMenuType.rank:
                UIManager.Instance.OpenWindowByParamList<RankWindow>(new List<object>() { (int)RankWindowType.local_partner });
                break;
        }
    }
}
