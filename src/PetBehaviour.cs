/*
 * A pet that follows an owning player. It spawns on the navmesh at a distance from the owner set
 * by its slot. It gets its own fresh TeamInfo, while its name comes from the owner's team info,
 * coloured by partner quality. Its nav speed is copied from the owner. Its overrides replace the
 * base registration with only position-change and quality-level events, and its head effects with
 * just the name.
 */
using UnityEngine;
using DraviLix;

public class PetBehaviour : PlayerBehaviour
{
    public static PetBehaviour NewPetBehaviour(PartnerInfo _info, Transform _fartrans, PlayerBehaviour _player,int _pos)
    {
        GameObject go = new GameObject("pet" + _info.id);

        Utils.SetTransParent(go, _fartrans);

        PetBehaviour pet = go.AddComponent<PetBehaviour>();

        // The distance grows with the slot. With teamRunSpace 1.5, slot 0 spawns 1.5 away and slot
        // 2 spawns 4.5 away.
        Vector3 initpos = Utils.GetPositionOnNavMeshByDistance(_player.position, pet.teamRunSpace * (_pos + 1));

        // followPos is one-based, matching the spacing used above.
        pet.followPos = _pos +1;
        pet.masterBehaviour = _player;
        pet.SetPetInfo(_info, initpos);

        return pet;
    }
    public override bool createNavMeshAgent
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Skips the base OnFinishInit; only the head UI layout is refreshed.
    /// </summary>
    protected override void OnFinishInit()
    {
        UpdateHeadUI();
    }
    protected void SetPetInfo(PartnerInfo _info, Vector3 _pos)
    {
        // A fresh TeamInfo, not the owner's; OnRegisterEvent and OnUnRegisterrEvent attach to its
        // position change.
        mTeamInfo = new TeamInfo();

        InitInfo(_info, _pos, Quaternion.identity);
    }
    protected override void OnRegisterEvent()
    {
        mTeamInfo.actionPositionChange += OnPositionChange;
    }
    protected override void OnUnRegisterrEvent()
    {
        mTeamInfo.actionPositionChange -= OnPositionChange;
    }
    protected override void OnRegisterVisibleEvent()
    {
        GameSetting.qualityLevelChange += QualityLevelChange;
    }
    protected override void OnUnRegisterVisibleEvent()
    {
        GameSetting.qualityLevelChange -= QualityLevelChange;
    }
    /// <summary>
    /// The base effects are replaced: only the name object is created and refreshed.
    /// </summary>
    protected override void InitEffect()
    {
        if (createName)
        {
            if (mGoName == null)
            {
                InitNameGo();
            }
        }

        UpdateName();
    }

    public int petID
    {
        get
        {
            return mWinInfo.configID;
        }
    }

    public override void UpdateName()
    {
        // Does nothing until the name object, the owner and the owner's team info all exist.
        if (mGoName != null && masterBehaviour != null && masterBehaviour.teaminfo != null)
        {
            mLabName.text = masterBehaviour.teaminfo.petName;

            Color c = nameColor;

            // A PartnerInfo is coloured by its quality; any other info keeps nameColor.
            if (mWinInfo is PartnerInfo)
            {
                c = GameUtils.GetQualityColor((mWinInfo as PartnerInfo).quality);
            }
            mLabName.color = c;
            UpdateHeadUI();
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override float teamRunSpace
    {
        get { return 1.5f; }
    }

    protected override bool VisibleCondition()
    {
        return base.VisibleCondition();
    }
    public override void UpdateMoveSpeed()
    {    
        // Keeps the pet's speed equal to the owner's current speed; without an owner or agent the
        // speed is left unchanged.
        if (masterBehaviour != null && mNavAgent!= null)
        {
            mNavAgent.speed = masterBehaviour.curSpeed;
        }
        
    }
}
