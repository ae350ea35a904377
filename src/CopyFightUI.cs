/*
 * Shows one chapter-fight entry in a scrolling list, where Data holds a CopyChapterInfo. OnChange
 * calls RefreshUI, which chooses the title and description for a fight entry or a hang-up entry
 * and works out the locks and buttons, then calls SetStar, SetItem and ShowStarEffect. The click
 * handler OnClickCopy checks the game state in order and then starts hang-up, stops it, or passes
 * the chapter to actionClickFight. HangUpManager.showEffectFightId is shared state: a matching
 * entry plays the star effect once, then resets it to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopyFightUI: BetterScrollObject
{
    public System.Action<CopyChapterInfo> actionClickFight ;
    public UILabel mLabName ;
    public UILabel mLabDes ;
    public Transform mTrBtn;
    public UILabel mLabBtn ;
    public Transform mTrStarGrid;
    public Transform mTrLock ;
    public UILabel mLabLockStarCount ;
    public UISprite mSprLockStar ;
    public List<UISprite> mSprListStar ;
    public UIGrid mGridItem ;
    public GameObject mGoItem ;
    public Transform mTrChapterNotOp ;
    public UILabel mLabOpenLevel ;
    public UILabel mLabOpenStarCount ;
    public UISprite mSprOpenStar ;
    public UIGrid mGridOpen ;
    public Transform mTrBtn2 ;
    public UILabel mLabHangDes ;
    public GameObject mGoEffect ;
    UIEffect mUIEffect ;
    ParticleCtrl mParticleEffect ;
    List<CopyFightItemUI> mListItem = new List<CopyFightItemUI>() ;
    protected override void OnInit ()
    {
        
    }
    /// <summary>
    /// Casts Data to CopyChapterInfo, or returns null when no data is bound.
    /// </summary>
    public CopyChapterInfo nowCopyChapterInfo
    {
        get
        {
            if ( Data != null )
            {
                return (CopyChapterInfo)Data;
            }
            return null ;
        }
    }
    protected override void OnChange ()
    {
        RefreshUI () ;
    }
    /// <summary>
    /// Returns without changes if the chapter, its fight info or its copy info is missing.
    /// </summary>
    public void RefreshUI ()
    {
        CopyChapterInfo chapterInfo = nowCopyChapterInfo ;
        if ( chapterInfo == null )
        {
            return ;
        }
        CopyChapterFightInfo copyChapterFightInfo = chapterInfo.GetCopyFightInfo() ;
        if ( copyChapterFightInfo == null )
        {
            return ;
        }
        CopyInfo copyInfo = chapterInfo.GetCopyInfo () ;
        if ( copyInfo == null )
        {
            return ;
        }
        mSprLockStar.spriteName = copyInfo.type == CopyType.easy ? HangUpManager.yellowStar : HangUpManager.blueStar ;
        mSprOpenStar.spriteName = copyInfo.type == CopyType.easy ? HangUpManager.yellowStar : HangUpManager.blueStar ;
        if ( !chapterInfo.isHangUp )
        {
            // The title joins the chapter number and the last two digits of configId. For example,
            // chapterNum 3 and configId 12007 give "3-7".
            mLabName.text = LanguageManager.Instance.GetLanguage(copyInfo.chapterStrLid, copyInfo.chapterNum+"-"+chapterInfo.configId%100) ;
            mLabHangDes.text = string.Empty ;
            mLabDes.text = copyChapterFightInfo.des ;
        }
        else
        {
            // Hang-up entries show the mob and exp from the chapter level. If that level is
            // missing, the labels keep their old text.
            ChapterLevelInfo info = ChapterLevelInfo.NewChapterLevelInfo ( nowCopyChapterInfo.hangUpChapLevelId) ;
            if ( info != null )
            {
                mLabName.text = info.showMob ;
                mLabHangDes.text = LanguageManager.Instance.GetLanguage(59,info.showExp) ;
                mLabDes.text = string.Empty ;
            }
        }
        mLabBtn.text = chapterInfo.isHangUp ? LanguageManager.Instance.GetLanguage(2890) : LanguageManager.Instance.GetLanguage(2889) ;
        // The copy is closed while the team level is below openLevel or the total stars for this
        // copy type are below needStar.
        bool bLock = MyTeamInfo.Instance.level < copyInfo.openLevel || HangUpManager.Instance.GetAllStarCount ( copyInfo.type ) < copyInfo.needStar ;
        Utils.SetActive ( mTrChapterNotOp , bLock ) ;
        if ( bLock )
        {
            mLabOpenLevel.text = GameUtils.GetNoCareerShowLevel ( copyInfo.openLevel ) ;
            mLabOpenStarCount.text = copyInfo.needStar.ToString() ;
            // Each requirement label shows only while its own condition is unmet. The star label
            // compares copyInfo.NowStarCount with needStar.
            Utils.SetActive ( mLabOpenLevel , MyTeamInfo.Instance.level < copyInfo.openLevel ) ;
            Utils.SetActive ( mLabOpenStarCount , copyInfo.NowStarCount < copyInfo.needStar  ) ;
            mGridOpen.Reposition () ;
        }
        ChapterLevelInfo chapterLevelInfo = HangUpManager.Instance.nowChapterLevelInfo ;
        int nowHangUpId = nowCopyChapterInfo.hangUpChapLevelId ;
        // True only while the team is hanging up on this entry's chapter level.
        bool _isCurHangUp  = MyTeamInfo.Instance.isHangUp && chapterLevelInfo != null && chapterLevelInfo.configid == nowHangUpId;
        bool isLock = chapterInfo.isLock ( ) ;
        // The action button and the stop button never show together: which one shows depends on
        // whether this entry is the active hang-up.
        Utils.SetActive ( mTrBtn , !isLock && !bLock && !_isCurHangUp ) ;
        Utils.SetActive ( mTrBtn2 , !isLock && !bLock && _isCurHangUp ) ;
        Utils.SetActive ( mTrStarGrid.transform , !isLock && !chapterInfo.isHangUp && !bLock ) ;
        // The per-chapter lock shows only once the copy itself is open, so it never overlaps the
        // copy-closed panel.
        Utils.SetActive ( mTrLock , isLock && !bLock ) ;
        mLabLockStarCount.text = chapterInfo.needStar.ToString() ;
        if ( mTrBtn.gameObject.activeSelf )
        {
            // The button is greyed once the chapter has been passed.
            GameUtils.SetGreyBtn ( mTrBtn , chapterInfo.isPass ) ;
        }
        SetStar () ;
        SetItem () ;
        ShowStarEffect () ;
    }
    void SetStar ()
    {
        CopyChapterInfo chapterInfo = nowCopyChapterInfo ;
        if ( chapterInfo == null )
        {
            return ;
        }
        CopyChapterFightInfo copyChapterFightInfo = chapterInfo.GetCopyFightInfo() ;
        if ( copyChapterFightInfo == null )
        {
            return ;
        }
        CopyInfo copyInfo = chapterInfo.GetCopyInfo () ;
        if ( copyInfo == null )
        {
            return ;
        }
        int nowCount = chapterInfo.GetNowStarCount () ;
        for ( int i = 0 ; i < mSprListStar.Count ;i ++ )
        {
            // Stars below the earned count are coloured. For example, 2 earned of 3 sprites
            // colours the first two and sets the third to noStar.
            if ( i + 1 > nowCount )
            {
                mSprListStar[i].spriteName = HangUpManager.noStar ;
            }
            else 
            {
                if ( copyInfo.type == CopyType.easy )
                {
                    mSprListStar[i].spriteName = HangUpManager.yellowStar ;
                }
                else
                {
                    mSprListStar[i].spriteName = HangUpManager.blueStar ;
                }
            }
        }
    }
    /// <summary>
    /// Fills the reward grid with the same reusable "item" slots used by the end window.
    /// </summary>
    void SetItem ()
    {
        CopyChapterInfo chapterInfo = nowCopyChapterInfo ;
        if ( chapterInfo == null )
        {
            return ;
        }
        CopyChapterFightInfo copyChapterFightInfo = chapterInfo.GetCopyFightInfo() ;
        if ( copyChapterFightInfo == null )
        {
            return ;
        }
        List<BagObjectInfo> _list = null ;
        if ( chapterInfo.isHangUp )
        {
            ChapterLevelInfo chalevelInfo = ChapterLevelInfo.NewChapterLevelInfo ( nowCopyChapterInfo.hangUpChapLevelId)  ; 
            AwardInfo _award = AwardInfo.NewAwardInfo(chalevelInfo.awardId) ;
            _list = _award.awardItemList;
            // Hang-up entries add an exp item with count 1 after the award items.
            _list.Add ( ItemInfo.NewItemInfo ( DraviLix.TeamAttribute.exp , 1 ) ) ;
        }
        else
        {
            AwardInfo _award = AwardInfo.NewAwardInfo(copyChapterFightInfo.awardId) ;
             _list = _award.awardItemList;
        }
        mListItem.Clear () ;
        for ( int i = 0; i < _list.Count; i++)
        {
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
            // Hides old slots past the new count up to index 9, and stops at the first missing
            // name.
            Transform _tr = mGridItem.transform.Find ( "item"+i ) ;
            if ( _tr == null )
                break ;
            Utils.SetActive ( _tr , false ) ;
        }
        mGridItem.Reposition () ;
    }
    /// <summary>
    /// Plays only outside combat, and only for the entry whose fight id equals showEffectFightId.
    /// </summary>
    public void ShowStarEffect()
    {
        if ( MainGame.Instance.isInCombat )
        {
            return ;
        }
        if ( nowCopyChapterInfo == null || HangUpManager.Instance.showEffectFightId == 0 ||
            nowCopyChapterInfo.GetCopyFightInfo().configId != HangUpManager.Instance.showEffectFightId )
        {
            return ;
        }
        if ( nowCopyChapterInfo.GetNowStarCount () == 0 )
            return ;
        // Moves the effect onto the sprite of the last earned star. For example, 3 stars gives
        // index 2.
        Utils.SetTransParent ( mGoEffect , mSprListStar[nowCopyChapterInfo.GetNowStarCount ()-1].transform ) ;
        if ( mUIEffect == null )
        {
            mUIEffect = GameUtils.GetUIEffect (mGoEffect, 100) ;
        }
        if ( nowCopyChapterInfo.GetCopyInfo().type == CopyType.easy )
        {
            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect,mUIEffect, 1032 );
        }
        else
        {
            mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, 1038 );
        }
        // If no particle was created, the id is reset at once, so no later refresh tries again.
        if ( mParticleEffect == null)
        {
            HangUpManager.Instance.showEffectFightId = 0 ;
            return ;
        }
        // Resets the id after the effect's duration, so the effect plays once rather than on every
        // refresh.
        Timer timer = Timer.CreateTimer();
        timer.Start(mParticleEffect.duration, () => {
            HangUpManager.Instance.showEffectFightId = 0;
        });
    }
    private void ShowItemEffect ()
    {
        foreach ( CopyFightItemUI _ui in mListItem )
        {
            _ui.RefreshEffect() ;
        }
    }
    /// <summary>
    /// The checks run in order: server state, combat, missing or passed chapter, gathering, then
    /// hang-up. Only an entry that passes all of them reaches actionClickFight.
    /// </summary>
    public void OnClickCopy()
    {
        if ( GameUtils.IsServerPk ( DraviLix.ServiceMapType.normal ,true,566) ) return ;
        if ( MainGame.Instance != null && MainGame.Instance.isInCombat)
        {
            GameNotice.ShowNotice ( 707) ;
            return ;
        }
        if ( nowCopyChapterInfo == null )
        {
            return ;
        }
        if ( nowCopyChapterInfo.isPass )
        {
            return ;
        }
        // While isCaiJi is set, a notice is shown whose confirm sends the stop request and closes
        // LiveSkillWindow. The fight does not start.
        if ( MyTeamInfo.Instance.isCaiJi )
        {
            GameNotice.ShowNotice(160, (object a) => {
                MsgManager.Instance.SendLiveSkillCaijiReq(false, 0, 0);
                UIManager.Instance.CloseWindow<LiveSkillWindow>(false);
            });
            return ;
        }
        // Hang-up entries are refused when the team count from GetTeamCombatNum is above 1.
        if ( nowCopyChapterInfo.isHangUp )
        { // 挂机
            if(MyTeamInfo.Instance.hasTeam && MultiTeamManager.Instance.GetTeamCombatNum() > 1)
            {
                GameNotice.ShowNotice ( 189 ) ;
                return ;
            }
            HangUp () ;
            return ;
        }
        else 
        {
            // Clicking a fight entry while hanging up calls SetHangUpActiveTrue instead of
            // starting the fight.
            if ( MyTeamInfo.Instance.isHangUp )
            {
                HangUpManager.Instance.SetHangUpActiveTrue () ;
                return ;
            }
        }
        if ( actionClickFight != null )
        {
            actionClickFight ( nowCopyChapterInfo ) ;
        }
    }
    /// <summary>
    /// Hang-up needs every star of the copy, and a chapter level for this entry.
    /// </summary>
    void HangUp ()
    {
        if ( !nowCopyChapterInfo.GetCopyInfo().isMaxStar () )
        {
            return ;
        }
        ChapterLevelInfo chapinfo = ChapterLevelInfo.NewChapterLevelInfo(nowCopyChapterInfo.hangUpChapLevelId);
        if ( chapinfo == null )
        {
            return ;
        }
        // When already hanging up, a confirm notice names the current mob and the new one. On
        // confirm, it sends the begin request for the new level with true.
        if ( MyTeamInfo.Instance.isHangUp )
        {
            ChapterLevelInfo chapterLevelInfo = HangUpManager.Instance.nowChapterLevelInfo ;
            if ( chapterLevelInfo == null )
            {
                return ;
            }
            GameNotice.ShowNotice(354, a => {
                MsgManager.Instance.SendHangBeginReq(chapinfo.configid, true);
            }, null, null, chapterLevelInfo.showMob, chapinfo.showMob);
        }
        else
        {
            if ( chapinfo != null )
            {
                // Otherwise, a team below needLevel gets notice 176. When the shown mob exists,
                // HangUpWindow opens with the level and the mob.
                if ( chapinfo.needLevel > MyTeamInfo.Instance.level )
                {
                    GameNotice.ShowNotice ( 176 ) ;
                    return ;
                }
                MobInfo mobInfo = MobInfo.NewMobInfo(chapinfo.showMobId, 0) ;
                if ( mobInfo == null )
                {
                    return ;
                }
                UIManager.Instance.OpenWindowByParamList<HangUpWindow> ( new List<object>() { chapinfo , mobInfo } ) ;
                return ;
            }
        }
    }
    /// <summary>
    /// Makes the same SetHangUpActiveTrue call that OnClickCopy makes for a fight entry during
    /// hang-up.
    /// </summary>
    public void StopHangUpBtn()
    {
        HangUpManager.Instance.SetHangUpActiveTrue () ;
    }
}
