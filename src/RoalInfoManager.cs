/*
 * Holds player-role data for the UI: a live-skill table built from config at Init, a TeamInfo, and
 * combat figures and a partner list from a view-player reply. SetAttr copies the reply's fields
 * and hands the pet string to SetParterner. SetParterner parses the partners, then opens the role
 * information window with mTeamInfo. Events tell listeners about live-skill changes, brief views,
 * icon lists and icon changes. SetFbIcon decodes a JSON icon list, copies the local player's own
 * urls onto MyTeamInfo and forwards every entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XUPorterJSON;
public class RoalInfoManager :IGameData
{
    public static RoalInfoManager Instance;
    /// <summary>
    /// Keyed by config id; each entry starts at level 1 and is marked learned only through
    /// AddLiveSkill.
    /// </summary>
    Dictionary<int, LiveSkillInfo> mDicLiveSkillInfo = new Dictionary<int, LiveSkillInfo>();
    public System.Action actionLiveSkillListChange;
    public TeamInfo mTeamInfo = new TeamInfo();
    public System.Action<BriefViewPlayerAck> actionBriefViewChange;
    public System.Action<List<FbIconInfo>> actionFbIconChange;
    public System.Action actionOnIconChange;
    /// <summary>
    /// Null until the first SetParterner, then a fresh list on each call.
    /// </summary>
    List<PartnerInfo> playerPartnerInfo = null;
    /// <summary>
    /// Config ids must be unique, since Dictionary.Add throws on a repeated key.
    /// </summary>
    public void Init()
    {
        Instance = this;
        List<LiveSkillData> dataList = LoaderManager.Instance.GetAllConfigData<LiveSkillData>();
        foreach(LiveSkillData data in dataList){
            mDicLiveSkillInfo.Add(data.id, LiveSkillInfo.NewLiveSkillInfo(data,1));
        }
    }
    /// <summary>
    /// The window gets an ordered parameter list: the TeamInfo, then the page to open on.
    /// </summary>
    public void OpenPlayerInfoWindow()
    {
        List<object> objs = new List<object>();
        objs.Add(mTeamInfo);
        objs.Add(RoleInformationWindow.RoleInfoPage.infobtn);
      
        UIManager.Instance.OpenWindowByParamList<RoleInformationWindow>(objs, false);
    }
    public void Clear()
    {
    }

    /// <summary>
    /// Linear scan over all skills; result order follows dictionary enumeration.
    /// </summary>
    public List<LiveSkillInfo> GetMakeSkillList(DraviLix.LiveSkillType _type)
    {
        List<LiveSkillInfo> list = new List<LiveSkillInfo>();
        foreach (LiveSkillInfo info in mDicLiveSkillInfo.Values)
        {
            if (info.skillType == _type)
            {
                list.Add(info);
            }
        }
        return list;
    }

    public List<LiveSkillInfo> GetMakeSkillListByConfig(int _configid)
    {
        List<LiveSkillInfo> list = new List<LiveSkillInfo>();
        foreach (LiveSkillInfo info in mDicLiveSkillInfo.Values)
        {
            if (info.skillTypeConfig == _configid)
            {
                list.Add(info);
            }
        }
        return list;
    }
    public LiveSkillInfo FindLiveSkill(int _configid)
    {
        LiveSkillInfo info;
        if(mDicLiveSkillInfo.TryGetValue(_configid,out info))
        {
            return info;
        }
        return null;
    }
    /// <summary>
    /// Only skills already in the config table are updated; an unknown config id is ignored and
    /// raises no event.
    /// </summary>
    public void AddLiveSkill(ServerLiveSkillData _liveskill)
    {
        LiveSkillInfo info = FindLiveSkill(_liveskill.configid);
        if(info != null)
        {
            info.level = _liveskill.level;
            info.state = _liveskill.state;
            info.hasLearn = true;
            if (actionLiveSkillListChange != null)
            {
                actionLiveSkillListChange();
            }
        }
    }

    /// <summary>
    /// Forwards the reply straight to listeners without storing it.
    /// </summary>
    public void SetBriefTeamInfo(BriefViewPlayerAck msg)
    {
        if (actionBriefViewChange != null)
        {
            actionBriefViewChange(msg);
        }
    }

    /// <summary>
    /// Backing fields for the properties below; each setter assigns only when the value differs.
    /// </summary>
    long idTarget;
    int mRoleFight;
    int mPetFight;
    int mMountsFight;
    int mRank;
    /// <summary>
    /// SetParterner opens the player info window, so every value is set before it.
    /// </summary>
    public void SetAttr(ViewPlayerAck msg)
    {
        id = msg.id;
        roleFight = msg.roleCombat;
        // Zeroed here and set again by SetParterner only when a partner is in combat state.
        petFight = 0;
        mountsFight = msg.mountsCombat;
        rank = msg.rank;
        SetParterner(msg.petCombat);
    }

    /// <summary>
    /// petCombat holds entries separated by ';', each with seven comma-separated fields: id, config
    /// id, level, combat value, combat state, career id and a rare flag where any positive value
    /// means rare. An empty string or "0" means no partners, and empty entries are skipped.
    /// Example: "5,100,20,3000,1,2,0;" yields one partner with id 5 and config 100, and the
    /// trailing empty entry is dropped. The window opens on both return paths.
    /// </summary>
    public void SetParterner(string petCombat)
    {
        playerPartnerInfo = new List<PartnerInfo>();
        if (string.IsNullOrEmpty(petCombat) || petCombat == "0")
        {
            OpenPlayerInfoWindow();
            return;
        }
        
        playerPartnerInfo.Clear();
        string[] petList = petCombat.Split(';');
        foreach (string v in petList)
        {
            if (!string.IsNullOrEmpty(v))
            {
                string[] subv = v.Split(',');
                // An entry with fewer than seven fields or non-numeric text throws here, which
                // leaves the list partly filled and the window unopened.
                PartnerInfo partnerInfo = PartnerInfo.NewConfigPartnerInfo(int.Parse(subv[1]));
                partnerInfo.id = long.Parse(subv[0]);
                partnerInfo.level = int.Parse(subv[2]);
                partnerInfo.OtherPlayerViewCombat = int.Parse(subv[3]);
                partnerInfo.combatState = int.Parse(subv[4]);
                // the partner fighting beside the master is the one whose combat the window shows
                if (partnerInfo.partnerCombatState == DraviLix.PartnerCombatState.combat)
                {
                    petFight = partnerInfo.OtherPlayerViewCombat;
                }
                partnerInfo.careerID = int.Parse(subv[5]);
                //{ 这里判断是否是高级伙伴勿删}
                partnerInfo.isRarePet = int.Parse(subv[6]) > 0 ? true : false;
                partnerInfo.IsOtherPlayerPartner = true;
                playerPartnerInfo.Add(partnerInfo);
            }
        }

        OpenPlayerInfoWindow();

    }

    public List<PartnerInfo> GetPlayerPartnerInfo()
    {
        return playerPartnerInfo;
    }

    /// <summary>
    /// Id of the viewed player, taken from the reply in SetAttr.
    /// </summary>
    public long id
    {
        set
        {
            if (value != idTarget)
            {
                idTarget = value;
            }
        }
        get
        {
            return idTarget;
        }
    }

    public int roleFight
    {
        set
        {
            if (value != mRoleFight)
            {
                mRoleFight = value;
            }
        }
        get
        {
            return mRoleFight;
        }
    }

    public int petFight
    {
        set
        {
            if (value != mPetFight)
            {
                mPetFight = value;
            }
        }
        get
        {
            return mPetFight;
        }
    }

    public int mountsFight
    {
        set
        {
            if (value != mMountsFight)
            {
                mMountsFight = value;
            }
        }
        get
        {
            return mMountsFight;
        }
    }

    public int rank
    {
        set
        {
            if (value != mRank)
            {
                mRank = value;
            }
        }
        get
        {
            return mRank;
        }
    }

    /// <summary>
    /// _json must decode to an array of objects, each with id, type and url keys; a missing key or
    /// another shape throws. For the local player's id, type cur sets the current icon url and type
    /// fb sets the fb url; other types are only forwarded. Every entry goes into the list passed to
    /// actionFbIconChange.
    /// </summary>
    public  void SetFbIcon(string _json)
    {
        ArrayList list = (ArrayList)XUPorterJSON.MiniJSON.jsonDecode(_json);
        List<FbIconInfo> listIcon = new List<FbIconInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            Hashtable h = (Hashtable)list[i];
            long id = long.Parse(h["id"].ToString());
            string type = h["type"].ToString();
            string url = h["url"].ToString();
            if (id == MyTeamInfo.Instance.id)
            {
                if (type == DraviLix.QueryFigureType.cur.ToString())
                {
                    MyTeamInfo.Instance.masterPartner.nowIconUrl = url;
                }
                else if (type == DraviLix.QueryFigureType.fb.ToString())
                {
                    MyTeamInfo.Instance.masterPartner.fbUrl = url;
                }
            }
            FbIconInfo info = new FbIconInfo(id, type, url);
            listIcon.Add(info);
        }
        if (actionFbIconChange != null)
        {
            actionFbIconChange(listIcon);
        }
    }

    public void OnIconChange()
    {
        if (actionOnIconChange != null)
        {
            actionOnIconChange();
        }
    }
}

/// <summary>
/// One decoded icon entry: the owner id, the type string as received, and its url.
/// </summary>
public class FbIconInfo
{
    public long id;
    public string type;
    public string url;

    public FbIconInfo(long _id,string _type,string _url)
    {
        id = _id;
        type = _type;
        url = _url;
    }
}
