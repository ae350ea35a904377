using System;
using UnityEngine;
using DraviLix;

/// <summary>
/// A pet stall in town: its owner (id), where it stands (level id, slot index and position), the
/// partner on sale, the stall kind (stallID, a PetStallData id), its board text, whether it is
/// open and until when. The server sends it whole (sPetStallEnter / sMyStall) and then single
/// attributes, each of which raises actionPetStallAttributeChange.
/// </summary>
public class StallPartnerInfo : PartnerInfo
{
    public Action<PetStallAttribute> actionPetStallAttributeChange;

    public long id;
    public int levelID;
    public int levelIndex;
    public Vector3 position;
    public long stallPartnerID;
    public int stallPartnerConfigID;
    public int stallID;
    public PetStallState petStallState;
    public string title = string.Empty;
    public string contentStr = string.Empty;
    /// <summary>
    /// Server time the stall started.
    /// </summary>
    public long startTime;
    /// <summary>
    /// Server time the stall's use ends.
    /// </summary>
    public long endTime;

    private TeamInfo mTeamInfo;
    private string mName = string.Empty;

    protected StallPartnerInfo(TeamInfo _team, long _id) : base(_id, _team)
    {
        mTeamInfo = _team;
        id = _id;
    }

    public static StallPartnerInfo NewStallPartnerInfo(TeamInfo _team, long _id)
    {
        return new StallPartnerInfo(_team, _id);
    }

    /// <summary>
    /// Name of the stall owner.
    /// </summary>
    public string name
    {
        get { return mTeamInfo != null ? mTeamInfo.name : mName; }
    }

    public bool hasContent
    {
        get { return !string.IsNullOrEmpty(contentStr); }
    }

    /// <summary>
    /// Seconds left before the stall's use ends.
    /// </summary>
    public int leftTime
    {
        get { return Mathf.Max(0, (int)(endTime - GameTime.CurrentTime)); }
    }

    public PetStallInfo GetPetStallInfo()
    {
        PetStallData data = LoaderManager.Instance.GetConfigData<PetStallData>(stallID);
        return data != null ? PetStallInfo.NewPetStallInfo(data) : null;
    }

    public void UpdateServerPetStallMsg(PetStallEnterAck _msg)
    {
        id = _msg.id;
        mName = _msg.name;
        levelID = (int)(_msg.levelid / LevelManager.levelIDBase);
        levelIndex = (int)(_msg.levelid % LevelManager.levelIDBase);
        position = _msg.pos;
        stallPartnerID = _msg.partnerid;
        stallPartnerConfigID = _msg.partnerconfigid;
        ResetPartnerData(stallPartnerConfigID);
        stallID = _msg.stalltype;
        title = _msg.title;
        contentStr = _msg.content;
        petStallState = PetStallState.stall;
    }

    public void UpdatePetStallAttribute(PetStallAttribute _attr, string _value)
    {
        switch (_attr)
        {
            case PetStallAttribute.pettypeid:
                stallPartnerConfigID = int.Parse(_value);
                break;
            case PetStallAttribute.stalltype:
                stallID = int.Parse(_value);
                break;
            case PetStallAttribute.remaintime:
                endTime = GameTime.CurrentTime + long.Parse(_value);
                break;
            case PetStallAttribute.starttime:
                startTime = long.Parse(_value);
                break;
            case PetStallAttribute.isstall:
                petStallState = (PetStallState)int.Parse(_value);
                break;
            case PetStallAttribute.title:
                title = _value == "0" ? string.Empty : _value;
                break;
            case PetStallAttribute.content:
                contentStr = _value == "0" ? string.Empty : _value;
                break;
            case PetStallAttribute.petid:
                stallPartnerID = long.Parse(_value);
                break;
        }
        if (actionPetStallAttributeChange != null)
            actionPetStallAttributeChange(_attr);
    }
}
