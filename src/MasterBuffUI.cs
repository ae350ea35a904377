/*
 * Shows the team buff panel: each TeamBuffUI entry is greyed when the team lacks its buff, the pet
 * card sprite is taken from config when a card is held, and the buff grid is re-sorted so owned
 * buffs come first. The refresh runs on open and again on hp, mp, pet card time, world level or
 * tamed partner changes, through handlers that OnRegisterEvent attaches to singleton events and
 * OnUnRegister detaches. The two calls must be paired, since a subscribed delegate keeps this
 * component referenced and refreshing after it is destroyed.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public class MasterBuffUI : MonoBehaviour,IMasterUI
{
    public UISprite mSprPetCard;
    public UIGrid mGirdBuff;

    public List<TeamBuffUI> mListTeamBuffUI = new List<TeamBuffUI>();

    void Awake()
    {

    }

    public void OnOpen()
    {
        OnRefreshBuff();
    }

    public void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
        FoodManager.Instance.actionWorldLevelChange += OnWorldLevelChange;
        MyTeamInfo.Instance.actionTamePartnerChange += OnTamePetChange;
    }

    public void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
        MyTeamInfo.Instance.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
        FoodManager.Instance.actionWorldLevelChange -= OnWorldLevelChange;
        MyTeamInfo.Instance.actionTamePartnerChange -= OnTamePetChange;
    }

    void OnRefreshBuff()
    {
        foreach (var item in mListTeamBuffUI)
        {
            // SetGreyBtn gets true when the buff is missing, so owned buffs keep their normal
            // look.
            GameUtils.SetGreyBtn(item.trans, !MyTeamInfo.Instance.HasTeamBuff(item.buff));
        }
        // A petCard of zero means no card, and the sprite is left unchanged.
        if (MyTeamInfo.Instance.petCard != 0)
        {
            MasterWuXingData masterWuXingData = LoaderManager.Instance.GetConfigData<MasterWuXingData>(MyTeamInfo.Instance.petCard);
            mSprPetCard.SetAtlasAndSpriteName("partner", masterWuXingData.icon);
        }
        // The comparer reads each grid child's name with Enum.Parse, so every child must be named
        // exactly after a TeamBuff member or Parse throws. Owned buffs get key 0 and sort before
        // missing ones with key 1; ties fall back to enum value, so two owned buffs with values 2
        // and 5 lay out 2 then 5.
        mGirdBuff.onCustomSort = delegate (Transform transform1, Transform transform2)
        {
            int iSort1 = MyTeamInfo.Instance.HasTeamBuff((TeamBuff)Enum.Parse(typeof(TeamBuff), transform1.name)) ? 0 : 1;
            int iSort2 = MyTeamInfo.Instance.HasTeamBuff((TeamBuff)Enum.Parse(typeof(TeamBuff), transform2.name)) ? 0 : 1;
            if (iSort1 != iSort2) return iSort1.CompareTo(iSort2);
            int i = (int)Enum.Parse(typeof(TeamBuff), transform1.name);
            int j = (int)Enum.Parse(typeof(TeamBuff), transform2.name);
            return i.CompareTo(j);
        };
        // Laid out after the comparer is assigned, so the order reflects the buff state just
        // checked.
        mGirdBuff.Reposition();
    }

    void OnTeamAttributeChange(DraviLix.TeamAttribute _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // Only hp and mp changes refresh; other int attributes are ignored.
            case DraviLix.TeamAttribute.team_hp:
            case DraviLix.TeamAttribute.team_mp:
                OnRefreshBuff();
                break;
            default:
                break;
        }
    }

    void OnTeamLongAttributeChange(DraviLix.TeamAttribute _attri, long _old, long _new)
    {
        switch (_attri)
        {
            // Pet card time arrives as a long attribute, so it is handled here rather than in the
            // int handler.
            case DraviLix.TeamAttribute.pet_cardtime:
                OnRefreshBuff();
                break;
            default:
                break;
        }
    }

    void OnWorldLevelChange()
    {
        OnRefreshBuff();
    }

    void OnTamePetChange()
    {
        OnRefreshBuff();
    }

    public void OnClickBuff()
    {
        UIManager.Instance.OpenWindowByParamList<BuffWindow>(new List<object> { BuffWindow.opType.buff });
    }

    /// <summary>
    /// Skips null slots and returns the first entry with a matching buff, or null when none
    /// matches.
    /// </summary>
    public TeamBuffUI FindTeamBuffUI(TeamBuff _buff)
    {
        for (int i = 0; i < mListTeamBuffUI.Count; i++)
        {
            if (mListTeamBuffUI[i] != null && mListTeamBuffUI[i].buff == _buff)
            {
                return mListTeamBuffUI[i];
            }
        }
        return null;
    }
}
