/*
 * Drives one player avatar from a TeamInfo record: positions pushed by that record move a NavMesh
 * agent, and team members trail their team head along navmesh paths. Attribute-change events from
 * TeamInfo, plus chat and kill-count events from managers, feed handlers that call the Update*
 * methods. Those methods show or hide pooled head UI pieces (name, guild, country, team-head flag,
 * titles, combat and hang-up flags, progress bar) and then call UpdateHeadUI, whose OnUpdateHeadUI
 * override stacks the visible pieces vertically. The avatar also owns a pet, a mount, a kill-count
 * particle effect and a chat bubble, and swaps its parts to X-ray materials when the follow camera
 * reports occlusion. SetTeamInfo must run first, because almost every member reads mTeamInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class PlayerBehaviour : BaseBehaviour
{
    // team
    protected TeamInfo mTeamInfo;

    /// <summary>
    /// Pooled progress-bar object and its child widgets; the widgets are looked up only when
    /// cdProcessGo creates the bar, so they are valid only while mGoCDProcess is non-null.
    /// </summary>
    protected GameObject mGoCDProcess;
    protected UILabel mLabBarValue;
    protected UISlider mSliCDProcess;
    protected UILabel mLabCDProcessFlag;
    protected Transform mTrIcon;
    protected UISprite mSprIcon;

    //combat
    protected GameObject mGoCombatFlag;

    //hangup
    protected GameObject mGoHangUpFlag;

    //guild name
    protected GameObject mGoGuildName;
    protected UILabel mLabGuildName;

    protected GameObject mGoTeamHeadFlag;
    protected GameObject mGoTownCountryIcon;
    protected UISprite mSprTownCountry;

    //title
    protected List<GameObject> mListTownPlayerTitle = new List<GameObject>();

    /// <summary>
    /// Shadow object taken from the assembled shadow part; LateUpdate tilts it to the ground
    /// outside town.
    /// </summary>
    protected GameObject mShadow;

    /// <summary>
    /// Set through OnLiveSkillType; OnCDProcessChange reads it only when the progress type has no
    /// TaskProgressData, and only values 1 and 3 change the icon and text.
    /// </summary>
    private int mLiveSkillType;
    /// <summary>
    /// Current chat bubble, at most one at a time; mTimer returns it to the pool two seconds after
    /// it is shown.
    /// </summary>
    private GameObject mGoCommonStory;
    private Timer mTimer;

    /// <summary>
    /// Effect id and pooled particle for the kill-count aura; 0 means none is shown, and both
    /// values are needed to return the particle to ParticleCtrlPool.
    /// </summary>
    protected int mKillEffectID;
    protected ParticleCtrl mKillParticleCtrl;

    public TeamInfo teaminfo { get { return mTeamInfo; } }

    /// <summary>
    /// Each lazy getter below fetches its object from UIEffectPool on first access, parents it
    /// under mTrHeadUI and caches any child widgets it needs. Code that must not create an object
    /// reads the backing field directly instead of the getter; RevertEffect nulls every field so
    /// the next access fetches a fresh one.
    /// </summary>
    protected GameObject cdProcessGo { 
        get {
            if (mGoCDProcess == null)
            {
                mGoCDProcess = UIEffectPool.Instance.GetEffect(UIeffectType.ProgressBar); 
                Utils.SetTransParent(mGoCDProcess, mTrHeadUI);
                mSliCDProcess = mGoCDProcess.transform.Find("bar").GetComponent<UISlider>();
                mLabCDProcessFlag = mGoCDProcess.transform.Find("bar/info").GetComponent<UILabel>();
                mLabBarValue = mGoCDProcess.transform.Find("bar/barvalue").GetComponent<UILabel>();
                mTrIcon = mGoCDProcess.transform.Find("bar/icon");
                mSprIcon = mTrIcon.GetComponent<UISprite>();
            }
            return mGoCDProcess;
        }
    }

    protected GameObject combatFlagGo { 
        get{
            if(mGoCombatFlag == null)
            {    
                mGoCombatFlag = UIEffectPool.Instance.GetEffect(UIeffectType.CombatFlag);  
                Utils.SetTransParent(mGoCombatFlag, mTrHeadUI);
            } 
            return mGoCombatFlag;
        }
    }

    protected GameObject hangUpFlagGo { 
        get{
            if(mGoHangUpFlag == null)
            {    
                mGoHangUpFlag = UIEffectPool.Instance.GetEffect(UIeffectType.HangUpFlag);  
                Utils.SetTransParent(mGoHangUpFlag, mTrHeadUI);
            } 
            return mGoHangUpFlag;
        }
    }

    protected GameObject guildNameGo { 
        get{
            if(mGoGuildName == null)
            {    
                mGoGuildName = UIEffectPool.Instance.GetEffect(UIeffectType.TownGuildName);  
                mLabGuildName = mGoGuildName.transform.Find("name").GetComponent<UILabel>();
                Utils.SetTransParent(mGoGuildName, mTrHeadUI);
            } 
            return mGoGuildName;
        }
    }

    protected GameObject teamHeadFlagGo { 
        get{
            if(mGoTeamHeadFlag == null) {    
                mGoTeamHeadFlag = UIEffectPool.Instance.GetEffect(UIeffectType.TeamHeadFlag);  
                Utils.SetTransParent(mGoTeamHeadFlag, mTrHeadUI);
            } 
            return mGoTeamHeadFlag;
        }
    }
    
    protected GameObject townCountryIconGo { 
        get{ 
            if(mGoTownCountryIcon == null) { 
                mGoTownCountryIcon = UIEffectPool.Instance.GetEffect(UIeffectType.TownCountryIcon); 
                mSprTownCountry = mGoTownCountryIcon.transform.Find("icon").GetComponent<UISprite>(); 
                Utils.SetTransParent(mGoTownCountryIcon, mTrHeadUI); 
            } 
            return mGoTownCountryIcon; 
        } 
    }  

    /// <summary>
    /// The position is snapped onto the navmesh first, and mTeamInfo is stored before InitInfo so
    /// any code InitInfo reaches can already read teaminfo.
    /// </summary>
    protected void SetTeamInfo(TeamInfo _teaminfo, Vector3 _pos)
    {
        Vector3 playerpos = Utils.GetPositionOnNavMesh(_pos);
        mTeamInfo = _teaminfo;
        InitInfo(_teaminfo.masterPartner, playerpos, Quaternion.identity);
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnFinishInit()
    {
        base.OnFinishInit();
        // The mount is set before the head UI is laid out, because UpdateMount also raises the
        // head UI root by the mount height.
        UpdateMount();
        UpdateHeadUI();
    }

    /// <summary>
    /// Handlers registered here stay connected for the whole lifetime, while the ones in
    /// OnRegisterVisibleEvent exist only while visible. Every += needs a matching -= in the paired
    /// unregister method, or the shared TeamInfo and manager singletons keep calling this object.
    /// </summary>
    protected override void OnRegisterEvent()
    {
        base.OnRegisterEvent();
        mTeamInfo.actionPositionChange += OnPositionChange;
        mTeamInfo.actionTeamAttributeChange += OnTeamAttributeChange;
        mTeamInfo.actionTeamLongAttributeChange += OnTeamLongAttributeChange;
    }

    protected override void OnUnRegisterrEvent()
    {
        base.OnUnRegisterrEvent();
        mTeamInfo.actionPositionChange -= OnPositionChange;
        mTeamInfo.actionTeamAttributeChange -= OnTeamAttributeChange;
        mTeamInfo.actionTeamLongAttributeChange -= OnTeamLongAttributeChange;
    }

    protected override void OnRegisterVisibleEvent()
    {
        base.OnRegisterVisibleEvent();
        // Both ChatManager events share OnChatInfoChange, and FollowCamera.occluderNotif is a
        // static event, so removing these in OnUnRegisterVisibleEvent is the only thing that
        // detaches a hidden or recycled player.
        mTeamInfo.actionCDProceessChange += OnCDProcessChange;
        mTeamInfo.actionTeamAttributeChange += OnVisibleTeamAttributeChange;
        mTeamInfo.actionTeamLongAttributeChange += OnTeamVisibleLongAttributeChange;
        mTeamInfo.actionTeamStringAttributeChange += OnTeamVisibleStringAttributeChange;
        ChatManager.Instance.actionChatInfoChange += OnChatInfoChange;
        ChatManager.Instance.actionFastChatInfoChange += OnChatInfoChange;
        LiveDekaronManager.Instance.actionKillCountChange += OnKillCountChange;
        FollowCamera.occluderNotif += OccluderNotif;
    }

    protected override void OnUnRegisterVisibleEvent()
    {
        base.OnUnRegisterVisibleEvent();
        mTeamInfo.actionCDProceessChange -= OnCDProcessChange;
        mTeamInfo.actionTeamAttributeChange -= OnVisibleTeamAttributeChange;
        mTeamInfo.actionTeamLongAttributeChange -= OnTeamVisibleLongAttributeChange;
        mTeamInfo.actionTeamStringAttributeChange -= OnTeamVisibleStringAttributeChange;
        ChatManager.Instance.actionChatInfoChange -= OnChatInfoChange;
        ChatManager.Instance.actionFastChatInfoChange -= OnChatInfoChange;
        LiveDekaronManager.Instance.actionKillCountChange -= OnKillCountChange;
        FollowCamera.occluderNotif -= OccluderNotif;
    }

    protected override void OnAssembleShadow(Part _part, Action _complete)
    {
        base.OnAssembleShadow(_part, _complete);
        ModelPart _modelpart = _part as ModelPart;
        // The cast result is used directly; mShadow is only read in LateUpdate.
        mShadow = _modelpart.GetProduct();
    }

    protected void OnLiveSkillType(int _type)
    {
        mLiveSkillType = _type;
    }
    //process
    protected void OnCDProcessChange(int _type, float _cd, float _maxcd)
    {
        if(_type == 0)
        {
            if(mGoCDProcess != null)
            {
                OnCDProcessOver();
                mGoCDProcess.SetActive(false);
            }
        }
        else
        {
            cdProcessGo.SetActive(true);
            // Fill is the elapsed fraction, computed from mTeamInfo rather than the _cd and _maxcd
            // arguments: with progressBarCD 5 and leftProgressTime 2 the slider starts at (5 - 2)
            // / 5 = 0.6. OnUpdate keeps refreshing it each frame.
            mSliCDProcess.value = (mTeamInfo.progressBarCD - mTeamInfo.leftProgressTime)/ mTeamInfo.progressBarCD;

            TaskProgressData _processdata = LoaderManager.Instance.GetConfigData<TaskProgressData>(_type);
            if(_processdata != null)
            {
                Utils.SetActive(mTrIcon, false);
                mLabCDProcessFlag.text =  LanguageManager.Instance.GetLanguage(_processdata.textLanId);
            }
            else
            {
                Utils.SetActive(mTrIcon, true);
                if(mLiveSkillType == 1)
                {
                    mSprIcon.spriteName = "take_icon";
                    mLabCDProcessFlag.text = LanguageManager.Instance.GetLanguage(1154);
                }
                if(mLiveSkillType == 3)
                {
                    mSprIcon.spriteName = "zz_fu";
                    mLabCDProcessFlag.text = LanguageManager.Instance.GetLanguage(1155);
            }
            }
            // Moving while the bar runs is cancelled; StopMove also clears any NPC target.
            StopMove();
        }
        UpdateHeadUI();
    }

    public override string showName { get { return mTeamInfo.name; } }
    public override bool createNavMeshAgent { get { return true; } }

    /// <summary>
    /// Rebuilds follow links for the whole team from NetPlayerManager's team list, in list order.
    /// The head gets no master and followPos 0; each following member still in the team gets the
    /// head found so far as master and the next slot, 1, 2, 3…; members that left the team are
    /// unlinked. A member listed before the head gets a null master. Members with no behaviour in
    /// the current TownStage are skipped without using a slot.
    /// </summary>
    protected void UpdateTeamBehaviour()
    {
        TownStage _teamstage = MainGame.Instance.GetCurStage<TownStage>();
        if(_teamstage == null) 
        {
            return;
        }

        int _pos = 0;
        PlayerBehaviour _headbehav = null;
        List<TeamInfo> _temlist = NetPlayerManager.Instance.GetTeamList(mTeamInfo.teamid);
        if(_temlist == null)
        {
            return;
        }

        for(int i = 0; i < _temlist.Count; i++)
        {
            PlayerBehaviour _pb = _teamstage.FindNetPlayerBehaviour(_temlist[i]);
            if(_pb == null) 
            {
                continue;
            }

            if(_temlist[i].isTeamHead)
            {
                _headbehav = _pb;
                _headbehav.masterBehaviour = null;
                _headbehav.followPos = 0;
            }
            else if(!_temlist[i].isLeaveTeam)
            {
                _pos++;
                _pb.masterBehaviour = _headbehav;
                _pb.followPos = _pos;
           }
            else
            {
                _pb.masterBehaviour = null;
                _pb.followPos = 0;
            }
        }
    }

    /// <summary>
    /// Handlers without Visible in their name run even while hidden, so team links and mount speed
    /// stay correct off-screen.
    /// </summary>
    protected virtual void OnTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch(_attri)
        {
            case TeamAttribute._teampos:
            case TeamAttribute._teamstate:
                OnTeamStateUpdate();
                break;
            case TeamAttribute.horseuse:
                UpdateMount();
                break;
            default:
                break;
        }
    }

    protected virtual void OnTeamLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch(_attri)
        {
            case TeamAttribute._team:
            OnTeamUpdate();
            break;
            default:
            break;
        }
    }

    protected virtual void OnVisibleTeamAttributeChange(TeamAttribute _attri, int _old, int _new)
    {
        switch(_attri)
        {
            case TeamAttribute.petid:
                // While in a team the pet is managed by OnTeamUpdate, so a pet id change is
                // applied here only outside a team.
                if(!mTeamInfo.hasTeam)
                {
                    OnChangePet(_new);
                }
                break;
            case TeamAttribute._teampos:
                UpdateName();
                break;
            case TeamAttribute.guild_identity:
                UpdateGuildName();
                break;
            case TeamAttribute.country:
                UpdateCountry();
                break;
            case TeamAttribute.is_hang_state:
                UpdateCombatFlag();
                break;
            default:
            break;
        }
    }

    protected virtual void OnTeamVisibleLongAttributeChange(TeamAttribute _attri, long _old, long _new)
    {
        switch(_attri)
        {
            case TeamAttribute._player_battle:
            UpdateCombatFlag();
            break;
            default:
            break;
        }
    }

    protected virtual void OnTeamVisibleStringAttributeChange(TeamAttribute _attri, string _old, string _new)
    {
        switch(_attri)
        {
            case TeamAttribute.name:
                UpdateName();
                break;
            case TeamAttribute.guild_name:
                UpdateGuildName();
                break;
            case TeamAttribute.use_title:
                UpdateTitle();
                break;
            case TeamAttribute.petname:
                // Only a pet that already exists is renamed; none is created here.
                if(mPetBehaviour != null)
                {
                    mPetBehaviour.UpdateName();
                }
                break;
            default:
            break;
        }
    }

    /// <summary>
    /// Only this player's own messages on the map and team channels with isTalk false are shown
    /// above the head. A new message replaces the current bubble at once. The old timer is disposed
    /// first because its callback reads the mGoCommonStory field, and would otherwise remove the
    /// new bubble before its own two seconds ran out.
    /// </summary>
    protected void OnChatInfoChange(ChatChannel _channel, ChatInfo _info)
    {
        if(_info.playerId == mTeamInfo.id && !_info.isTalk)
        {
            if(_channel == ChatChannel.map || _channel == ChatChannel.team)
            {
                if(mGoCommonStory != null)
                {
                    UIEffectPool.Instance.RevertEffect(UIeffectType.CommonStory, mGoCommonStory);
                    mGoCommonStory = null;
                }
                mGoCommonStory = UIEffectPool.Instance.ShowEffect(UIeffectType.CommonStory, position, 2);  //加载聊天显示
                CommonStory _story = mGoCommonStory.GetComponent<CommonStory>();
                _story.HideBg(_info.isBigFace);
                _story.SetChat(this, _info, null);

                if(mTimer != null)
                {
                    mTimer.Dispose();
                }
                mTimer = Timer.CreateTimer();
                mTimer.Start(2.0f, () => {
                    if(mGoCommonStory != null)
                    {
                        UIEffectPool.Instance.RevertEffect(UIeffectType.CommonStory, mGoCommonStory);
                        mGoCommonStory = null;
                    }
                });
            }
        }
    }

    /// <summary>
    /// The event fires for any player id, so only this player's count is rechecked.
    /// </summary>
    protected void OnKillCountChange(long _id, int _value)
    {
        if(_id == mTeamInfo.id)
        {
            UpdateKillcount();
        }
    }

    /// <summary>
    /// A non-empty guild name shows "guild identity" on one label. An empty name hides the label
    /// only if it already exists and is active, which avoids creating a pooled object just to hide
    /// it.
    /// </summary>
    protected void UpdateGuildName()
    {
        if(!string.IsNullOrEmpty(mTeamInfo.guildName))
        {
            guildNameGo.SetActive(true);
            mLabGuildName.text = mTeamInfo.guildName + " " + mTeamInfo.guildIdentityName;
            mLabGuildName.color = GameUtils.guildNameColor;
            UpdateHeadUI();
        }
        else 
        {
            if(mGoGuildName != null && mGoGuildName.activeSelf) {
                mGoGuildName.SetActive(false);
                UpdateHeadUI();
            }
        }
    }

    /// <summary>
    /// Mount id 0 removes the mount. An id without MountData leaves the current mount unchanged.
    /// Head UI height and move speed are refreshed in every case because both depend on the mount.
    /// </summary>
    protected void UpdateMount()
    {
        if(teaminfo.mountID == 0)
        {
            RemoveMount();
        }
        else
        {
            MountData _mountdata = LoaderManager.Instance.GetConfigData<MountData>(teaminfo.mountID);
            if(_mountdata != null)
            {
                SetMount(GameUtils.GetMountPath(teaminfo.mountID));
            }
        }
        UpdateHeadUIRootPosition();
        UpdateMoveSpeed();
    }

     /// <summary>
     /// The aura exists only on the livedekaron service map: 3 or 4 kills choose effect 672, 5 or
     /// more choose 673, and fewer kills or any other map choose none. A count going from 4 to 5
     /// returns the 672 particle to the pool and shows 673; an unchanged id returns early, so no
     /// particle is restarted.
     /// </summary>
     protected void UpdateKillcount()
     {
        int _count = LiveDekaronManager.Instance.GetKillCount(mTeamInfo.id);
        int _effectid = 0;
        LevelInfo _curlevel = MainGame.Instance.GetCurLevelInfo();
        if(_curlevel != null && _curlevel.serviceMap == ServiceMapType.livedekaron)
        {
            if(_count >= 5)
            {
                _effectid = 673;
            }
            else if(_count >= 3)
            {
                _effectid = 672;
            }
            else
            {
                _effectid = 0;
            }
        }
        if(_effectid == mKillEffectID)
        {
            return;
        } 
        if(mKillEffectID != 0 && mKillParticleCtrl != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(mKillEffectID, mKillParticleCtrl);
            mKillEffectID = 0;
            mKillParticleCtrl = null;
        }
        if(_effectid != 0)
        {
            mKillParticleCtrl = ParticleCtrlPool.Instance.ShowEffect(_effectid, mTrans, null);
            mKillEffectID = _effectid;
        }    
     }

    /// <summary>
    /// Followers copy this value from their master, so it reports the agent's current speed when
    /// there is one.
    /// </summary>
    public float curSpeed
    {
        get {
            if(mNavAgent != null) 
            {
                return mNavAgent.speed;
            }
            return moveSpeed;
        }
    }

    /// <summary>
    /// A follower copies its master's current speed so the group moves together. A player without a
    /// master uses its base speed, or its mount's speed from MountData when mounted. A head then
    /// pushes the change to every other member found in the town stage, and those members, being
    /// non-heads with the head as master, copy the new speed without recursing further. The pet is
    /// updated last.
    /// </summary>
    public virtual void UpdateMoveSpeed()
    {
        if(masterBehaviour != null)
        {
            if(mNavAgent != null)
            {
                mNavAgent.speed = masterBehaviour.curSpeed;
            }
        }
        else 
        {
            if(teaminfo.mountID == 0)
            {
                if(mNavAgent != null)
                {
                    mNavAgent.speed = moveSpeed;     
                }
            }
            else
            {
                 MountData _data = LoaderManager.Instance.GetConfigData<MountData>(teaminfo.mountID);
                 if(_data != null && mNavAgent != null)
                 {
                     mNavAgent.speed = _data.moveSpeed;
                 }
            }
        }
        
        if(mTeamInfo.isTeamHead)
        {
            List<TeamInfo> _teamlist = NetPlayerManager.Instance.GetTeamList(mTeamInfo.teamid);
            if(_teamlist == null)
            {
                return;
            }
            TownStage _town = MainGame.Instance.GetCurStage<TownStage>();
            if(_town == null)
            {
                return;
            }

            for(int i = 0 ; i < _teamlist.Count; i++)
            {
                // Skipping heads keeps the fan-out one level deep.
                if(_teamlist[i] == mTeamInfo || _teamlist[i].isTeamHead)
                {
                    continue;
                }
                PlayerBehaviour _player = _town.FindNetPlayerBehaviour(_teamlist[i]);
                if(_player == null)
                {
                    continue;
                }
                _player.UpdateMoveSpeed();
            }
        }

        if(mPetBehaviour != null)
        {
            mPetBehaviour.UpdateMoveSpeed();
        }
    }

    /// <summary>
    /// Called unconditionally, so the country icon is created and shown for every player whose
    /// effects are initialized.
    /// </summary>
    protected void UpdateCountry()
    {
        townCountryIconGo.SetActive(true);
        mSprTownCountry.spriteName = mTeamInfo.GetCountryIcon();
        UpdateHeadUI();
    }

    protected void UpdateCombatFlag()
    {
        // A non-zero winCombatID shows the combat flag. Otherwise the flag is hidden only if it
        // was already created.
        if(mTeamInfo.winCombatID != 0 )
        {
            combatFlagGo.SetActive(true);
            UpdateHeadUI();
        }
        else if(mGoCombatFlag != null)
        {
            combatFlagGo.SetActive(false);
            UpdateHeadUI();
        }

        // The hang-up flag follows this player's own hang-up state.
        if(mTeamInfo.GetTeamAttribute(TeamAttribute.is_hang_state) != (int)HangState.NONE)
        {
            hangUpFlagGo.SetActive(true);
            UpdateHeadUI();
        }
        else if(hangUpFlagGo != null)
        {
            hangUpFlagGo.SetActive(false);
            UpdateHeadUI();
        }
    }

    protected override List<string> GetMountAnimPaths()
    {
        return  GameUtils.GetMountAniPathList(mTeamInfo.mountID);
    }

    protected override string GetStandAnim()
    {
        return mTeamInfo.isRideMount ? mWinInfo.mountStandAniName : mWinInfo.standAniName;
    }

    protected override string GetMountStandAnim()
    {
        return GameUtils.modleActionTypeStr[0];
    }

    protected override bool HasMount()
    {
        return mTeamInfo.isRideMount;
    }

    protected override string GetMountPos()
    {
        return GameUtils.GetMountPathPos(mTeamInfo.mountID);
    }

    /// <summary>
    /// Title slots are reused by index, and new ones are fetched from the pool only when the list
    /// grows. Surplus slots are hidden but kept until RevertEffect returns them, so the active
    /// titles always form a prefix of mListTownPlayerTitle, which OnUpdateHeadUI relies on.
    /// </summary>
    protected void UpdateTitle()
    {
        List<TitleInfo> _list = mTeamInfo.GetShowTitleList();
        for(int i = 0; i < _list.Count; i++)
        {
            GameObject _go = null;
            if(i >= mListTownPlayerTitle.Count)
			{
				_go = UIEffectPool.Instance.GetEffect(UIeffectType.TownPlayerTitle); 
				Utils.SetTransParent(_go, mTrHeadUI );
				mListTownPlayerTitle.Add(_go);
			}
			else
			{
				_go = mListTownPlayerTitle[i];
			}
            UILabel _lab = _go.transform.Find("name").GetComponent<UILabel>();
            _lab.text = _list[i].name;
            _lab.color = _list[i].qualityColor;
			_go.SetActive(true);
        }

        for(int i = _list.Count; i < mListTownPlayerTitle.Count; i++)
        {
            mListTownPlayerTitle[i].SetActive(false);
        }
        UpdateHeadUI();
    }

    /// <summary>
    /// Team-info position updates are the movement input: each one becomes a navmesh destination.
    /// </summary>
    protected void OnPositionChange(TeamInfo _team, Vector3 _pos)
    {
        MoveTo(_pos);
    }

    public virtual void MoveTo(Vector3 _targetpos)
    {
        // Target, report and animation are updated only when the agent accepts the destination; a
        // rejected destination leaves the previous target in place.
        if(mNavAgent.SetDestination(_targetpos))
        {
            mTargetPosition = _targetpos;
            OnReportPosition(mTargetPosition);
            TryUpdateAni();
        }
    }

    public virtual void StopMove()
    {
        // noneDefinePos marks no target, and GetTargetPositonDistance returns 0 for it.
        mTargetPosition = GameUtils.noneDefinePos;
        mNavAgent.Stop(true);
        mTargetNpc = null;
    }

    /// <summary>
    /// Horizontal distance left to the current target; OnUpdateFollow compares it with 0.25 to tell
    /// whether the head is still walking.
    /// </summary>
    public float GetTargetPositonDistance()
    {
        if(mTargetPosition == GameUtils.noneDefinePos)
        {
            return 0;
        }
        return Utils.GetDistanceXZ(position, mTargetPosition);
    }

	protected NpcBehaviour mTargetNpc;
    /// <summary>
    /// Sets both the walk target and the NPC whose trigger distance OnUpdate checks each frame;
    /// transfer NPCs get no selection particle.
    /// </summary>
    public void SetTargetBehaiour(NpcBehaviour _targetnpc) 
    { 
        mTargetNpc = _targetnpc;
        MoveTo(mTargetNpc.position); 
        if(_targetnpc.npcInfo.npcType != NpcType.transfer)
        {
            TownStage.Instance.ShowSelectTargetParticle(_targetnpc.trans);
        }
    }
    /// <summary>
    /// Empty hook called after each accepted destination, for subclasses to report movement.
    /// </summary>
    protected virtual void OnReportPosition(Vector3 _pos)
    {
        
    }

    private PetBehaviour mPetBehaviour;
    /// <summary>
    /// The same pet id is a no-op. Any other id destroys the current pet's GameObject after
    /// recycling it, and id 0 leaves no pet. A new pet is parented to this object's parent, which
    /// makes it a sibling of the player.
    /// </summary>
    protected void OnChangePet(int _petid)
    {
        if(mPetBehaviour != null && mPetBehaviour.petID == _petid)
        {
            return; 
        }

        if(mPetBehaviour != null)
        {
            mPetBehaviour.Recycle();
            MonoBehaviour.Destroy(mPetBehaviour.gameObject);
            mPetBehaviour = null;
        }

        if(_petid != 0)
        {
            PartnerInfo _info = PartnerInfo.NewPartnerInfo(_petid, null, 0);
            if(_info != null) 
            {
                mPetBehaviour = PetBehaviour.NewPetBehaviour(_info, transform.parent, this, 0);
            }
        }
    }
	
	public PlayerBehaviour masterBehaviour; //队长
	/// <summary>
	/// Follow slot set by UpdateTeamBehaviour: 0 for a head or an unlinked player, n for the nth
	/// following member. Multiplied by teamRunSpace it gives the trailing distance.
	/// </summary>
	public int followPos;
	/// <summary>
	/// While visible and in a team, the pet is shown only in the leaveteam state and the head flag
	/// follows isTeamHead. Follow links are rebuilt even while hidden. Outside a team the link and
	/// flag are cleared and the pet restored. Move speed is updated last so a follower copies the
	/// speed of the master just assigned.
	/// </summary>
	public virtual void OnTeamUpdate()
    {
        if(mTeamInfo.hasTeam) 
        {
            if (isVisible)
            {
                if(mTeamInfo.teamState == TeamStateType.leaveteam)
                {
                    OnChangePet(mTeamInfo.petID);
                }
                else 
                {
                    OnChangePet(0);
                }

                if(mTeamInfo.isTeamHead) 
                {
                    teamHeadFlagGo.SetActive(true);
                }
                else  
                {
                    if(mGoTeamHeadFlag != null) 
                    {
                        mGoTeamHeadFlag.SetActive(false);
                    }
                }
            }
            UpdateTeamBehaviour();
        }
        else
        {
            if(isVisible)
            {
                if(mGoTeamHeadFlag != null)
                {
                    mGoTeamHeadFlag.SetActive(false);
                }
                masterBehaviour = null;
                OnChangePet(mTeamInfo.petID);
            }
        }

        if(isVisible)
        {
            UpdateName();
        }
        UpdateHeadUI();
        UpdateMoveSpeed();
    }

    /// <summary>
    /// Teleports a follower onto its head when it trails by more than its slot distance; with
    /// followPos 2 and a teamRunSpace of 1.5 it jumps once farther than 3 units away. The subclass
    /// hook runs before the jump.
    /// </summary>
    public void SetToTeamHeadPosition()
    {
        if(masterBehaviour != null)
        {
            float _space = followPos * teamRunSpace;
            if(Vector3.Distance(masterBehaviour.position, position) > _space)
            {
                OnSetToTeamHeadPosition();
                Vector3 _position = Utils.GetPositionOnNavMesh(masterBehaviour.position);
                SetPosition(_position);
            }
        }
    }

    protected virtual void OnSetToTeamHeadPosition()
    {

    }

    /// <summary>
    /// Only members still in the team are snapped to the head; a player outside any team is ignored
    /// here.
    /// </summary>
    private void OnTeamStateUpdate()
    {
        if(mTeamInfo.hasTeam)
        {
            OnTeamUpdate();

            if(!mTeamInfo.isLeaveTeam) 
            {
                SetToTeamHeadPosition();
            }
        }
    }

    //follow
    private NavMeshPath mFollowPath = new NavMeshPath();
    private Vector3 mFollowTargetPositon = new Vector3(); 
    /// <summary>
    /// Recomputes a follow point only when the head has moved on the XZ plane since the last call,
    /// and only when this player is farther than its slot distance and a navmesh path to the head
    /// exists. While the head is still more than 0.25 units from its own target, the slot distance
    /// shrinks by 0.5, so 3 becomes 2.5. The result is written to mTeamInfo.position rather than to
    /// the agent; a Vector3.zero result from the path helper counts as no point and is dropped.
    /// </summary>
    private void OnUpdateFollow()
    {
        if(masterBehaviour != null)
        {
            Vector3 _targetpos = masterBehaviour.position;
            if(Utils.GetDistanceXZ(mFollowTargetPositon, _targetpos) < float.Epsilon)
            {
                return;
            }
            mFollowTargetPositon = _targetpos;
  
            float _space = followPos * teamRunSpace;

            if(Vector3.Distance(position, _targetpos) > _space && NavMesh.CalculatePath(position, _targetpos, -1, mFollowPath))
            {
                if(masterBehaviour.GetTargetPositonDistance() > 0.25f)
                {
                    _space -= 0.5f; 
                }

                Vector3 _pos = Utils.GetPositionOnNavMeshPath(mFollowPath, _space);
                if(_pos != Vector3.zero)
                {
                    mTeamInfo.position = _pos;
                }
            }
        }
    }

    public void OnUpdateHeadBehaviour(PlayerBehaviour _behav)
    {
        masterBehaviour = _behav;
    }

    /// <summary>
    /// The name label sits higher than the head root, so chat bubbles and similar overlays anchor
    /// there when it exists.
    /// </summary>
    public Vector3 GetHeadUIPosition()
    {
        if(mGoName != null)
        {
            return mGoName.transform.position;
        }
        return mTrHeadUI.position;
    }

    protected override void SetPosition(Vector3 _pos)
    {
        base.SetPosition(_pos);
        // Keeps TeamInfo in step with teleports such as SetToTeamHeadPosition.
        mTeamInfo.position = _pos;
    }

    protected override void UpdateHeadUIRootPosition()
    {
        // Example: modelHeight 1.8 with a mount whose MountData height is 0.5 puts the head UI
        // root at 1.8 + 0.2 + 0.5 = 2.5.
        float _distance = modelHeight + 0.2f;
        if(teaminfo != null && teaminfo.mountID > 0)
        {
            MountData _mountdata = LoaderManager.Instance.GetConfigData<MountData>(teaminfo.mountID);
            if(_mountdata != null) 
            {
                _distance += _mountdata.height;
            }
        }
        mTrHeadUI.localPosition = new Vector3(0, _distance, 0);
    }

    /// <summary>
    /// Stacks head UI pieces upward from the base height in fixed order: the name row, active
    /// titles, the combat flag, the hang-up flag and the progress bar. Each piece adds its spacing
    /// above and below its own centre, and the final height is returned to the caller.
    /// </summary>
    protected override float OnUpdateHeadUI()
    {
        float _y = base.OnUpdateHeadUI();
        if(mGoName != null && mGoName.activeSelf)
        {
            _y += 26;

            // The row width counts the country icon and team-head flag whenever they exist, even
            // when hidden. With name width 100 and both present, width is 204 and the name is
            // shifted by 204 / 2 - 100 = 2.
            float _wid = mLabName.width;

            if(mGoTownCountryIcon != null) 
            {
                _wid += 52;
            }
            if(mGoTeamHeadFlag != null)
            {
                _wid += 52;
            }

            float _xoffset = _wid/2 - mLabName.width;
            if(mGoGuildName != null && mGoGuildName.activeSelf)
            {
                // A guild name splits the row: the name moves half its height plus 2 above the row
                // line and the guild label the same amount below.
                mGoName.transform.localPosition = new Vector3(_xoffset, _y + mLabName.height / 2 + 2, 0);
                mGoGuildName.transform.localPosition = new Vector3(_xoffset, _y - mLabGuildName.height / 2 - 2, 0);
            }
            else 
            {
                mGoName.transform.localPosition = new Vector3(_xoffset, _y, 0);
            }
            
            if(mGoTownCountryIcon != null && mGoTownCountryIcon.activeSelf) 
            {
                // Each icon takes a 52-wide slot to the left of the name. From offset 2 the
                // country icon centres at -24 and the team-head flag at -76.
                _xoffset -= 26;
                mGoTownCountryIcon.transform.localPosition = new Vector3(_xoffset, _y, 0);
                _xoffset -= 26;
            }
            if(mGoTeamHeadFlag != null && mGoTeamHeadFlag.activeSelf)
            {
                _xoffset -= 26;
                mGoTeamHeadFlag.transform.localPosition = new Vector3(_xoffset, _y, 0);
                _xoffset -= 26;
            }
            _y += 30;
        }

        for(int i = 0 ; i < mListTownPlayerTitle.Count; i++)
        {
            // The break is valid because UpdateTitle keeps active titles at the front of the list.
            if(mListTownPlayerTitle[i].gameObject.activeSelf)
            {
                _y += 10;
                Utils.SetLocalPositionY(mListTownPlayerTitle[i].transform, _y);
                _y += 14;
            }
            else
            {
                break;
            }
        }
		
        if(mGoCombatFlag != null && mGoCombatFlag.activeSelf)
        {
            _y += 22;
            Utils.SetLocalPositionY(mGoCombatFlag.transform, _y);
            _y += 22;
        }
        
        if(mGoHangUpFlag != null && mGoHangUpFlag.activeSelf)
        {
            _y += 22;
            Utils.SetLocalPositionY(mGoHangUpFlag.transform, _y);
            _y += 22;
        }
        if(mGoCDProcess != null && mGoCDProcess.activeSelf)
        {
            _y += 20;
            Utils.SetLocalPositionY(mGoCDProcess.transform, _y);
            _y += 20;
        }
        return _y;
    }

    protected override void UpdateAni()
    {
        if(mNavAgent != null)
        {
            // Any non-zero agent velocity counts as moving. Mounted players also drive the mount's
            // own animation, using entry 3 of modleActionTypeStr for running and entry 0 for
            // standing.
            if(mNavAgent.velocity != Vector3.zero) 
            {
                if(mTeamInfo.isRideMount)
                {
                    PlayAnimation(mWinInfo.mountRunAniName,WrapMode.Loop);
                    PlayMountAnimation(GameUtils.modleActionTypeStr[3],WrapMode.Loop);
                }
                else
                {
                    PlayAnimation(mWinInfo.walkAniName,WrapMode.Loop);
                }
            }
            else
            {
                if(mTeamInfo.isRideMount)
                {
                     PlayAnimation(mWinInfo.mountStandAniName , WrapMode.Loop);
                     PlayMountAnimation(GameUtils.modleActionTypeStr[0] , WrapMode.Loop);
                }
                else
                {
                    PlayAnimation(mWinInfo.standAniName , WrapMode.Loop);
                }
            }
        }
    }
    /// <summary>
    /// Only the clips for the current riding state are listed, so a later mount change relies on
    /// reloading through the mount-animation overrides.
    /// </summary>
    protected override List<string> GetInitAniList()
    {
        if(mTeamInfo.isRideMount)
        {
            return  new List<string>(){ mWinInfo.mountStandAniName, mWinInfo.mountRunAniName}; 
        }
        return new List<string>(){ mWinInfo.walkAniName,mWinInfo.standAniName};
    }

    protected virtual float teamRunSpace
    {
        get { return GameParamData.Instance.teamDistance; }
    }

    /// <summary>
    /// Following is evaluated only on frames where GameFunCallFrame returns true. NPC arrival is
    /// checked every frame; StopMove clears mTargetNpc, so OnTriggerNpcFun fires once per target.
    /// After the base update, the progress bar is refreshed: for example a slider value of 0.25
    /// shows "25%".
    /// </summary>
    protected override void OnUpdate()
    {
        if(MainGame.Instance.GameFunCallFrame()) 
        {
            OnUpdateFollow();
        }

        if(mTargetNpc != null)
        {
            if(Utils.GetDistanceXZ(mTrans.position , mTargetNpc.transform.position) <= mTargetNpc.npcInfo.triggerDistance)
            {
                OnTriggerNpcFun(mTargetNpc);
                StopMove();
            }
        }

        base.OnUpdate();
        if(mGoCDProcess != null && mGoCDProcess.activeSelf)
        {
            float _curtime = mTeamInfo.leftProgressTime;
            // Once no time is left the bar hides itself and fires OnCDProcessOver, so ending does
            // not depend on a type-0 event arriving.
            if(_curtime <= 0)
            {
                mGoCDProcess.SetActive(false);
                OnCDProcessOver();
            }
            else
            {
                mSliCDProcess.value = (mTeamInfo.progressBarCD - _curtime) / mTeamInfo.progressBarCD;
                mLabBarValue.text = ((float)Math.Round( mSliCDProcess.value,2)*100f)+ "%";
            }
        }
    }

    RaycastHit mBackgroundRaycastHit;
    /// <summary>
    /// Outside town the shadow is tilted to match the ground found by a 10-unit downward ray on the
    /// background layer. Crossing forward with the ground normal, then the normal with that result,
    /// gives a heading that lies in the ground plane along the player's facing; LookRotation uses
    /// it with the normal as up. With no ground hit, the shadow resets to the identity rotation.
    /// </summary>
    private void LateUpdate()
    {
        if(!MainGame.Instance.isInTown && mShadow != null)
        {
            if(Physics.Raycast(position, new Vector3(0, -1, 0), out mBackgroundRaycastHit, 10, LayerManager.backgroundLayerMask)) 
            {
                Vector3 _cross1 =  Vector3.Cross(mTrans.forward,mBackgroundRaycastHit.normal);
                Vector3 _cross2 = Vector3.Cross(mBackgroundRaycastHit.normal, _cross1);
                mShadow.transform.rotation = Quaternion.LookRotation(_cross2, mBackgroundRaycastHit.normal);
            }
            else 
            {
                mShadow.transform.rotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Empty hook for subclasses, called when the progress bar ends either through a type-0 event
    /// or through time running out in OnUpdate.
    /// </summary>
    protected virtual void OnCDProcessOver()
    {
        
    }

    public virtual void OnTriggerNpcFun(NpcBehaviour _npc)
    {
        
    }

    public override Color nameColor
    {
        get
        {
            // Members of the local player's team are cyan and everyone else is white.
            return teaminfo.hasTeam && teaminfo.teamid == MyTeamInfo.Instance.teamid ? Color.cyan : Color.white; 
        }
    }

    public override void UpdateName()
    {
        if(mGoName != null)
        {
            var level = MainGame.Instance.GetCurLevelInfo();
            if(level.serviceMap == ServiceMapType.livedekaron)
            {
                // On the livedekaron map the name is prefixed with the id modulo 10000; id 1234567
                // gives "[S4567]" before the name.
                mLabName.text = "[S" + mTeamInfo.id % 10000 + "]" + mTeamInfo.name;
            }
            else
            {
                mLabName.text = mTeamInfo.name;
            }
            mLabName.color = nameColor;
            UpdateHeadUI();
        }
    }

    protected override void OnVisible()
    {
        base.OnVisible();
        if(mPetBehaviour != null)
        {
            mPetBehaviour.SetDisappear(false);
        }
    }

    /// <summary>
    /// Materials are reset before recycling so a reused object does not keep X-ray materials; the
    /// pet is recycled with its owner.
    /// </summary>
    protected override void OnRecycle()
    {
        RestoreMat();
        base.OnRecycle();
        if(mPetBehaviour != null)
        {
            mPetBehaviour.Recycle();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// The pet is hidden rather than destroyed, and OnVisible shows it again.
    /// </summary>
    protected override void OnNotVisible()
    {
        RestoreMat();
        base.OnNotVisible();
        if(mPetBehaviour != null)
        {
            mPetBehaviour.SetDisappear(true);
        }
    }

    /// <summary>
    /// Rebuilds every head UI piece when visual effects are created. OnTeamUpdate runs before
    /// SetToTeamHeadPosition because it sets masterBehaviour through UpdateTeamBehaviour, which the
    /// snap needs.
    /// </summary>
    protected override void InitEffect()
    {
        base.InitEffect();
        UpdateGuildName();
        UpdateTitle();
        OnTeamUpdate();
        SetToTeamHeadPosition();
        UpdateCountry();
        UpdateCombatFlag();
        UpdateKillcount();
    }


    /// <summary>
    /// Returns every pooled head UI object and the kill particle, then nulls each field so the lazy
    /// getters and UpdateKillcount start fresh next time.
    /// </summary>
    protected override void RevertEffect()
    {
        base.RevertEffect();
        if(mGoCDProcess != null) 
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.ProgressBar, mGoCDProcess);
            mGoCDProcess = null;
        }

        if(mGoCombatFlag != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.CombatFlag, mGoCombatFlag);
            mGoCombatFlag = null;
        }

        if(mGoHangUpFlag != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.HangUpFlag, mGoHangUpFlag);
            mGoHangUpFlag = null;
        }

        if(mGoTeamHeadFlag != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TeamHeadFlag, mGoTeamHeadFlag);
            mGoTeamHeadFlag = null;
        }

        if(mGoGuildName != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TownGuildName, mGoGuildName);
            mGoGuildName = null;
        }

        if(mGoTownCountryIcon != null)
        {
            UIEffectPool.Instance.RevertEffect(UIeffectType.TownCountryIcon, mGoTownCountryIcon);
            mGoTownCountryIcon = null;
        }

        if(mListTownPlayerTitle != null && mListTownPlayerTitle.Count > 0)
        {
            for(int i = 0; i < mListTownPlayerTitle.Count; i++)
            {
                UIEffectPool.Instance.RevertEffect(UIeffectType.TownPlayerTitle,mListTownPlayerTitle[i]);
            }
            mListTownPlayerTitle.Clear();
        }

        if(mKillEffectID != 0 && mKillParticleCtrl != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(mKillEffectID, mKillParticleCtrl);
            mKillEffectID = 0;
            mKillParticleCtrl = null;
        }
    }

    /// <summary>
    /// Parts assembled while the player is occluded get X-ray materials at once; otherwise their
    /// materials are restored. This keeps late-loading mount, weapon and headwear parts consistent
    /// with the current mbOccluderNotif state.
    /// </summary>
    protected override void OnAssembleMount(Part _part,  Action _complete)
    {
        base.OnAssembleMount(_part, _complete);
        PlayerModelPart _mp = _part as PlayerModelPart;
        if(_mp != null)
        {
            if(mbOccluderNotif) {
                _mp.ChangeXRayMat(0);
            } else {
                _mp.RestoreMat();
            }
        }
    }

    protected override void OnAssembleWeaponModel(Part _part, Action _complete)
    {
        base.OnAssembleWeaponModel(_part, _complete);
        MulModelPart _mp = _part as MulModelPart;
        if(_mp != null)
        {
            if(mbOccluderNotif) {
                _mp.ChangeXRayMat(0);
            } else {
                _mp.RestoreMat();
            }
        }
    }
    
    protected override void OnAssembleHeadwear(Part _part, Action _complete)
    {
        base.OnAssembleHeadwear(_part, _complete);
        MulModelPart _mp = _part as MulModelPart;
        if(_mp != null)
        {
            if(mbOccluderNotif) {
                _mp.ChangeXRayMat(0);
            } else {
                _mp.RestoreMat();
            }
        }
    }

    /// <summary>
    /// True while this player's parts use X-ray materials; OccluderNotif and RestoreMat use it so
    /// each swap happens once per change.
    /// </summary>
    private bool mbOccluderNotif;
    /// <summary>
    /// Only the local player, or a member of the local player's team while the local player is its
    /// head, gets X-ray materials when the camera reports occlusion. Every other player, and every
    /// non-occluded report, restores normal materials. Parts not yet assembled are skipped and
    /// handled later by the OnAssemble overrides.
    /// </summary>
    private void OccluderNotif(bool _cccluder) {
        if(MyTeamInfo.Instance.id == mTeamInfo.id ||
            (MyTeamInfo.Instance.hasTeam && MyTeamInfo.Instance.isTeamHead &&
            MyTeamInfo.Instance.teamid == mTeamInfo.teamid)) {
            if(_cccluder) {
                if(!mbOccluderNotif) {
                    mbOccluderNotif = true;
                    PlayerModelPart _ppart = production.GetPart<PlayerModelPart>(playerPartName);
                    if(_ppart != null) {
                        _ppart.ChangeXRayMat(0);
                    }
                    _ppart = production.GetPart<PlayerModelPart>(mountPartName);
                    if(_ppart != null) {
                        _ppart.ChangeXRayMat(0);
                    }
                    MulModelPart _mpart = production.GetPart<MulModelPart>(weaponPartName);
                    if(_mpart != null) {
                        _mpart.ChangeXRayMat(0);
                    }
                    _mpart = production.GetPart<MulModelPart>(headwearPartName);
                    if(_mpart != null) {
                        _mpart.ChangeXRayMat(0);
                    }
                }
            } else {
                RestoreMat();
            }
        } else {
            RestoreMat();
        }
    }

    /// <summary>
    /// Does nothing unless X-ray materials are applied, so callers such as OnRecycle and
    /// OnNotVisible can call it freely.
    /// </summary>
    private void RestoreMat() {
        if(mbOccluderNotif) {
            mbOccluderNotif = false;
            PlayerModelPart _ppart = production.GetPart<PlayerModelPart>(playerPartName);
            if(_ppart != null) {
                _ppart.RestoreMat();
            }
            _ppart = production.GetPart<PlayerModelPart>(mountPartName);
            if(_ppart != null) {
                _ppart.RestoreMat();
            }
            MulModelPart _mpart = production.GetPart<MulModelPart>(weaponPartName);
            if(_mpart != null) {
                _mpart.RestoreMat();
            }
            _mpart = production.GetPart<MulModelPart>(headwearPartName);
            if(_mpart != null) {
                _mpart.RestoreMat();
            }
        }
    }
}
