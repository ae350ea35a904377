/*
 * Shows the end-of-battle result window in one of three layouts: a normal chapter fight, an
 * automatic pet match, or a pet group level-up. OnSetWndParamList must run before OnOpenWindow,
 * because it stores the mode and its values in fields and switches the three panels; OnOpenWindow
 * then calls the matching Update method. Those methods load the win or lose texture, fill labels
 * and reward grids, and start effects. OnClick closes the window and runs the stored callback, or
 * reopens the window in level-up mode. OnCloseWindow frees the texture, the pooled particle and
 * the render camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CopyFightEndWindow : MyWindow
{
    /// <summary>
    /// Values start at 1. Element 0 of the parameter list is cast to this type and selects the
    /// layout.
    /// </summary>
    public enum BattleType
    {
        normal = 1 , // 战役
        autopet ,    // 自动宠物魔宠比赛
        autopetLevelUp , // 自动宠物魔宠升级
    }
    public UITexture mTex ;
    public UILabel mLabDes ;
    public UIGrid mGridItem ;
    public GameObject mGoItem ;
    public Transform mTrStar ;
    public Transform mTrInfo ;
    public UILabel mLabExp ;
    public UISprite mSprStar ;
    public GameObject mGoEffect ;
    /// <summary>
    /// Created on the first ShowStarEffect call and reused after that.
    /// </summary>
    UIEffect mUIEffect ;
    public GameObject mGoEffect1 ;
    UIEffect mUIEffect1 ;

    // 宠物竞技
    public Transform normal ;
    /// <summary>
    /// Active only for an autopet battle that was won, so a lost autopet battle shows none of the
    /// three panels.
    /// </summary>
    public Transform petArena ;
    public Transform petArenaLevelUp ;

    public UITexture egg ;
    public UILabel tip ;

    public UILabel groupLeft ;
    public UILabel numLeft ;
    public UILabel groupRight ;
    public UILabel numRight ;

    public UIGrid itemLevelUp ;
    public GameObject itemGoLevelUp ;
    public UILabel tipLevelUp ;

    /// <summary>
    /// Created on the first RefreshUIModle call and kept until ReleaseCamera, so model refreshes
    /// reuse one camera.
    /// </summary>
    private RenderCamera mRenderCamera ;

    private BattleType battleType = BattleType.normal ;
    /// <summary>
    /// Set only by autopet parameters. Level-up mode reads it without setting it.
    /// </summary>
    private bool win ;
    private System.Action actionOnClick ;
    private int fightId ;
    /// <summary>
    /// In normal mode, any value above 0 counts as a win. It picks the texture, the star and info
    /// visibility, the description text and the effects.
    /// </summary>
    private int starCount ;
    /// <summary>
    /// Filled by UpdateFirstAward and cleared at the start of each call.
    /// </summary>
    private List<CopyFightItemUI> mListItemPetArenaFirst = new List<CopyFightItemUI>() ;
    private List<CopyFightItemUI> mListItem = new List<CopyFightItemUI>() ;
    protected override void OnInitWindow ()
    {
        mbIndependent = true ;
    }

    protected override List<object> OnGetWndParamList ()
    {
        return null ;
    }

    /// <summary>
    /// Parameter layout: normal is [type, Action, fightId, starCount]; autopet is [type, Action,
    /// win]; autopetLevelUp reads the type and the Action, so win keeps its earlier value.
    /// </summary>
    protected override void OnSetWndParamList (List<object> _params)
    {
        // Element 0 is always read, so the list must hold at least the type.
        battleType = (BattleType)_params[0] ;
        if ( battleType == BattleType.normal )
        {
            actionOnClick = (Action)_params[1] ;
            fightId = (int)_params[2] ;
            starCount = (int)_params[3] ;
        }
        else if( battleType == BattleType.autopet)
        {
            actionOnClick = (Action)_params[1] ;
            win = (bool)_params[2] ;
        }
        else if( battleType == BattleType.autopetLevelUp && _params.Count > 1 )
        {
            actionOnClick = (Action)_params[1] ;
        }
        normal.gameObject.SetActive( battleType == BattleType.normal );
        petArena.gameObject.SetActive( battleType == BattleType.autopet && win == true );
        petArenaLevelUp.gameObject.SetActive( battleType == BattleType.autopetLevelUp );
    }
    private void UpdateNormal()
    {
        tip.gameObject.SetActive( false );
        // The texture loads through a callback, so mTex is checked again when it arrives.
        LoaderManager.Instance.GetUITexture ( starCount > 0 ? "battle_win" : "battle_lose" , (Texture t ) => {
            if ( mTex != null )
            {
                mTex.mainTexture = t ;
            }
        }) ;
        Utils.SetActive( mTrStar , starCount > 0 ) ;
        Utils.SetActive( mTrInfo , starCount > 0 ) ;
        // If the config is missing, the method returns here and the exp, description and item grid
        // are left as they were.
        CopyChapterFightData _fightData = LoaderManager.Instance.GetConfigData<CopyChapterFightData> ( fightId) ;
        if ( _fightData == null )
        {
            return ;
        }
        if ( _fightData.showNotice > 0 && starCount > 0 )
        {
            TownNoticeManager.Instance.AddNoticeNode(_fightData.showNotice) ;
        }
        // Integer division takes the copy id from the fight id. For example, fightId 12005 gives
        // copyId 12.
        int copyId = fightId / 1000 ;
        CopyInfo _copyInfo = HangUpManager.Instance.GetCopyInfo ( copyId ) ;
        if ( _copyInfo == null )
        {
            return ;
        }
        mSprStar.spriteName = _copyInfo.type == CopyType.easy ? "star_1" : "star_2" ;
        // 计算经验加成
        float fix = 1;
        // For example, addExpValue 20 gives fix (20 + 100) / 100 = 1.2, and showExp 500 then shows
        // 600. The cast to long drops any fraction.
        if (MyTeamInfo.Instance.HasTeamBuff(TeamBuff.worldlevel))
            fix *= (GameParamData.Instance.addExpValue + 100) / 100.0f;
        long exp = (long)(_fightData.showExp * fix);
        mLabExp.text = exp.ToString() ;
        // winNumber is passed as the format argument for both the win text and the lose text.
        mLabDes.text = LanguageManager.Instance.GetLanguage ( starCount > 0 ? _fightData.winLid : _fightData.loseLid , _fightData.winNumber ) ;
        RefreshItem () ;
        // Rewards are filled even on a loss, but the grid is shown only when starCount is above 0.
        Utils.SetActive( mGridItem.transform , starCount > 0 ) ;
        if ( starCount > 0 )
        {
            ShowStarEffect ( _copyInfo.type ) ;
            RefreshEffect () ;
        }
        else
        {
            // On a loss, any particle left from an earlier win is returned to the pool.
            ReverEffect () ;
        }
    }
    /// <summary>
    /// A win fills the rank panel, the egg and the model. A loss shows only the text for id 6133.
    /// </summary>
    private void UpdateAutoPet()
    {
        LoaderManager.Instance.GetUITexture(win?"chongwu_win":"battle_lose",(Texture t ) => {
            if ( mTex != null )
            {
                mTex.mainTexture = t ;
            }
        }) ;
        Utils.SetActive( mTrStar , win == true ) ;
        Utils.SetActive( mTrInfo , win == true ) ;
        tip.gameObject.SetActive( false );
        if ( win == true )
        {
            PitMateData _petMates ;
            ColosseumPlayerInfo _playInfo = ColosseumManager.Instance.GetPlayerInfo() ;
            if ( _playInfo != null )
            {
                // The right side shows the current rank and group from GetPlayerInfo.
                numRight.text = "NO."+_playInfo.rank;
                _petMates = LoaderManager.Instance.GetConfigData<PitMateData>(_playInfo.group);
                if ( _petMates != null )
                {
                    groupRight.text = LanguageManager.Instance.GetLanguage(_petMates.team_name);
                }
            }
            // The left side uses GetOldPlayerInfo, so the two sides show the rank before and after
            // the match.
            ColosseumPlayerInfo _playInfo2 = ColosseumManager.Instance.GetOldPlayerInfo() ;
            if ( _playInfo2 != null )
            {
                numLeft.text = "NO."+_playInfo2.rank;
                _petMates = LoaderManager.Instance.GetConfigData<PitMateData>(_playInfo2.group);
                if ( _petMates != null )
                {
                    groupLeft.text = LanguageManager.Instance.GetLanguage(_petMates.team_name);
                }
            }
            PABattleAck ack = ColosseumManager.Instance.GetPABattleAck() ;
            if ( ack != null)
            {
                // The egg texture is visible only when an egg was awarded. Otherwise the text for
                // id 6112 is shown.
                Utils.SetActive( egg , ack.eggId > 0) ;
                if ( ack.eggId <= 0 )
                {// 未获得宠物魔宠
                    tip.text = LanguageManager.Instance.GetLanguage(6112);
                    tip.gameObject.SetActive( true);
                }
                // Runs even when no egg was won, and then renders the default NPC from
                // RefreshUIModle.
                RefreshUIModle("Stand00");
            }
        }
        else
        {
            tip.text = LanguageManager.Instance.GetLanguage(6133);
            tip.gameObject.SetActive( true );
        }
    }
    /// <summary>
    /// Renders an NPC model into a 256x256 texture on the preview layer and puts it on the egg.
    /// </summary>
    public void RefreshUIModle(string modleAction, WrapMode _mode = WrapMode.Loop)
    {
        // Used when there is no ack, no egg id, or no matching egg in the list. A matching egg
        // replaces it with the NPC id for its quality.
        int npcId = 540 ;
        PABattleAck ack = ColosseumManager.Instance.GetPABattleAck() ;
        if ( ack != null && ack.eggId > 0)
        {
            List<PAEggsInfo> eggsInfo = ColosseumManager.Instance.GetEggs() ;
            for ( int i = 0,count = eggsInfo.Count; i < count; i++)
            {
                if ( eggsInfo[i].id == ack.eggId)
                {
                    npcId = ColosseumManager.Instance.GetEggNPCId(eggsInfo[i].quality) ;
                    break ;
                }
            }
        }
        NpcInfo npcInfo = NpcInfo.NewNPCInfo(npcId, 0);
        if (mRenderCamera == null)
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        egg.mainTexture = mRenderCamera.CreateTexture(256, 256, LayerManager.previewLayer, npcInfo, RenderTextureType.npc, modleAction, _mode);
    }
    /// <summary>
    /// Clears the egg texture before releasing the camera. It does nothing when no camera was
    /// created.
    /// </summary>
    public void ReleaseCamera()
    {
        if (mRenderCamera != null)
        {
            egg.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }
    #region 宠物升级
    /// <summary>
    /// The texture and the star/info visibility depend on win, which this mode's parameters never
    /// set.
    /// </summary>
    private void UpdateAutoPetLevelUp()
    {
        tip.gameObject.SetActive( false );
        LoaderManager.Instance.GetUITexture(win?"chongwu_win":"battle_lose",(Texture t ) => {
            if ( mTex != null )
            {
                mTex.mainTexture = t ;
            }
        }) ;
        Utils.SetActive( mTrStar , win == true ) ;
        Utils.SetActive( mTrInfo , win == true ) ;
        // With no ack, only the texture and visibility are updated, and the level-up tip keeps its
        // old text.
        PAGroupLevelUpAck _ack = ColosseumManager.Instance.GetLevelUpAck() ;
        if ( _ack != null)
        {
            PitMateData _mateData = LoaderManager.Instance.GetConfigData<PitMateData>( _ack.group ) ;
            if ( _mateData != null)
            {
                string groupName = LanguageManager.Instance.GetLanguage ( _mateData.team_name ) ;
                tipLevelUp.text = LanguageManager.Instance.GetLanguage ( 6113 , groupName );
            }
            PitData _pitData = LoaderManager.Instance.GetConfigData<PitData>( _ack.group ) ;
            if ( _pitData != null )
            {
                UpdateFirstAward ( _pitData.first_award ) ;
            }
            // Called only after the ack's group has been read for the name and first award.
            ColosseumManager.Instance.PAGroupLevelUp(null) ;
        }
    }
    /// <summary>
    /// Fills the level-up grid with the first-clear award of the group, in the same way RefreshItem
    /// fills the normal grid.
    /// </summary>
    private void UpdateFirstAward ( int awardId )
    {
        AwardInfo _award = AwardInfo.NewAwardInfo(awardId) ;
        List<BagObjectInfo> _list = _award.awardItemList;
        mListItemPetArenaFirst.Clear () ;
        for ( int i = 0; i < _list.Count; i++)
        {
            // Slots are found by the name "item" plus index. A missing slot is cloned from mGoItem
            // under that name, so later calls reuse it.
            Transform _tr = itemLevelUp.transform.Find ( "item"+i ) ;
            if ( _tr == null )
            {
                GameObject _goItem = MonoBehaviour.Instantiate(mGoItem) as GameObject ;
                _goItem.name = "item"+i ;
                Utils.SetTransParent( _goItem , itemLevelUp.transform ) ;
                _tr = _goItem.transform ;
            }
            Utils.SetActive ( _tr , true ) ;
            CopyFightItemUI _ui = _tr.GetComponent<CopyFightItemUI>() ;
            _ui.RefreshItem ( _list[i] ) ;
            mListItemPetArenaFirst.Add ( _ui ) ;
        }
        // 剩余物品
        for ( int i = _list.Count; i < 10; i++)
        {
            // Hides old slots past the new count up to index 9, and stops at the first missing
            // name. For example, 3 new items after 5 old ones hides item3 and item4, then stops at
            // item5.
            Transform _tr = itemLevelUp.transform.Find ( "item"+i ) ;
            if ( _tr == null )
                break ;
            Utils.SetActive ( _tr , false ) ;
        }
        itemLevelUp.Reposition () ;
    }
    #endregion
    protected override void OnOperateRelatedWindow ()
    {
    }

    /// <summary>
    /// Reads battleType as set by OnSetWndParamList. A mode with no branch here leaves the window
    /// contents as they were.
    /// </summary>
    protected override void OnOpenWindow ()
    {
        
        if ( battleType == BattleType.normal )
        {
            UpdateNormal() ;
        }
        else if( battleType == BattleType.autopet)
        {
            UpdateAutoPet () ;
        }
        else if( battleType == BattleType.autopetLevelUp)
        {
            UpdateAutoPetLevelUp () ;
        }
    }

    /// <summary>
    /// mTex must be assigned. The texture is released by its name through LoaderManager before the
    /// reference is cleared.
    /// </summary>
    protected override void OnCloseWindow ()
    {
        if ( mTex.mainTexture != null )
        {
            LoaderManager.Instance.RemoveUITexture ( mTex.mainTexture.name ) ;
            mTex.mainTexture = null ;
        }
        ReverEffect () ;
        ReleaseCamera();
    }

    protected override void OnRegisterEvent ()
    {
    }

    protected override void OnUnRegister ()
    {
        
    }
    protected override void OnUpdate ()
    {
        
    }

    /// <summary>
    /// An autopet window with a pending level-up ack turns into the level-up window instead of
    /// running its own callback.
    /// </summary>
    public void OnClick ()
    {
        if ( battleType == BattleType.autopet)
        {
            PAGroupLevelUpAck ack = ColosseumManager.Instance.GetLevelUpAck() ;
            if ( ack != null)
            {
                UIManager.Instance.CloseWindow<CopyFightEndWindow>(false) ;
                // This becomes the callback of the new window, so closing the level-up window
                // returns to the last combat level.
                Action action = () => {
                    MainGame.Instance.OnBackLastUonCombatLevel() ;
                };
                // Level-up mode reads only the type and the Action, so the trailing false is not
                // read and win keeps its value.
                UIManager.Instance.OpenWindowByParamList<CopyFightEndWindow>(new List<object>(){BattleType.autopetLevelUp,action,false}) ;
                return ;
            }
        }
        UIManager.Instance.CloseWindow<CopyFightEndWindow>(false) ;
        if ( actionOnClick != null )
        {
            actionOnClick () ;
        }
    }
    /// <summary>
    /// Returns early when the fight info is missing or awardId is 0, so earlier slots stay as they
    /// were.
    /// </summary>
    void RefreshItem ()
    {
        CopyChapterFightInfo itemInfo = CopyChapterFightInfo.NewCopyChapterFightInfo(fightId) ;
        if ( itemInfo == null )
        {
            return ;
        }
        if ( itemInfo.awardId == 0)
        {
            return ;
        }
        AwardInfo _award = AwardInfo.NewAwardInfo(itemInfo.awardId) ;
        List<BagObjectInfo> _list = _award.awardItemList;
        mListItem.Clear () ;
        for ( int i = 0; i < _list.Count; i++)
        {
            // Uses the same name-based reuse of slots as UpdateFirstAward, here under mGridItem.
            Transform _tr = mGridItem.transform.Find ( "item"+i ) ;
            if ( _tr == null )
            {
                GameObject _goItem = MonoBehaviour.Instantiate(mGoItem) as GameObject ;
                _goItem.name = "item"+i ;
                Utils.SetTransParent( _goItem , mGridItem.transform ) ;
                _tr = _goItem.transform ;
            }
            Utils.SetActive ( _tr , true ) ;
            CopyFightItemUI _ui = _tr.GetComponent<CopyFightItemUI>() ;
            _ui.RefreshItem ( _list[i] ) ;
            mListItem.Add ( _ui ) ;
        }
        // 剩余物品
        for ( int i = _list.Count; i < 10; i++)
        {
            Transform _tr = mGridItem.transform.Find ( "item"+i ) ;
            if ( _tr == null )
                break ;
            Utils.SetActive ( _tr , false ) ;
        }
        mGridItem.Reposition () ;
    }
    #region 动效
    /// <summary>
    /// Passes null as the current particle on each call. Effect 1032 is used for easy copies and
    /// 1038 for any other type.
    /// </summary>
    public void ShowStarEffect( CopyType _type )
    {
        if ( mUIEffect == null )
        {
            mUIEffect = GameUtils.GetUIEffect(mGoEffect, 100) ;
        }
        if ( _type == CopyType.easy )
        {
            GameUtils.ShowUIEffect(null,mUIEffect, 1032 );
        }
        else
        {
            GameUtils.ShowUIEffect(null, mUIEffect, 1038 );
        }
    }

    /// <summary>
    /// Takes particle 1037 from the pool only when none is held, moves it to the UI layer under
    /// mGoEffect1, and turns it on.
    /// </summary>
    public void RefreshEffect ()
    {
        if ( mParticleEffect == null )
        {
            if ( mUIEffect1 == null )
            {
                mUIEffect1 = GameUtils.GetUIEffect(mGoEffect1, 100);
            }
            mParticleEffect = ParticleCtrlPool.Instance.GetParticleCtrl ( 1037 , true ) ;
            if ( mParticleEffect != null )
            {

                Utils.SetLayer ( mParticleEffect.gameObject , LayerManager.uiLayer ) ;
                Utils.SetTransParent ( mParticleEffect.cacheTrans , mGoEffect1 ) ;
            }
        }
        // The pool may return null. In that case nothing is shown.
        if ( mParticleEffect == null )
        {
            return ;
        }
        mParticleEffect.TurnOn = true ;
        mParticleEffect.gameObject.SetActive ( true ) ;
    }
    ParticleCtrl mParticleEffect ;
    /// <summary>
    /// Returns the held particle under the same id 1037 and clears the field, so RefreshEffect will
    /// take a new one next time.
    /// </summary>
    public void ReverEffect ()
    {
        if ( mParticleEffect != null )
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl ( 1037 , mParticleEffect ) ;
            mParticleEffect = null ;
        }
    }
    #endregion
}
