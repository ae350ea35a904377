/*
 * Shows a shareable card of the local player's team: server, id, guild, scores, arena rank, a
 * rendered model texture and at most five partners. A bool window parameter decides whether a
 * particle effect surrounds the share button. It passes through OnGetWndParamList and
 * OnSetWndParamList, so the setting is restored with the window. On open SetInfo fills the labels
 * and builds the model texture; on close the effect goes back to its pool and the render camera is
 * released. Sharing captures the screen rectangle between two corner transforms, then hides the
 * share button and shows it again at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class RoleInfoShareWindow : MyWindow
{
    public UILabel mLabServer;
    public UILabel mLabPlayerid;
    public UILabel mLabGuildName;
    public UILabel mLabGuildJob;
    public UILabel mLabLanguage;
    public UILabel mLabPlayerScore;
    public UILabel mLabMountsScore;
    public UILabel mLabArenaRank;
    public UILabel mLabPlayerName;
    public UILabel mLabCareer;
    public UILabel mLabLevel;
    public UISprite mSpCountry;
    public UISprite mSpCareer;
    public UILabel mLabPlayerScore2;
    public Transform mTrPosLeftBottom;
    public Transform mTrPosRightTop;
    public UITexture mTexPlayerModel;
    public BetterScrollView mPartnerScroll;
    /// <summary>
    /// Created lazily in SetInfo and released and nulled in OnCloseWindow, so each open gets a
    /// fresh camera.
    /// </summary>
    RenderCamera mRenderCamera;
    public Transform mTrShareBtn;
    public GameObject mGoEffect;
    UIEffect mEffect;
    StraightAround mAroundEffect;

    public Transform mTrBtnSpr;
    bool showEffect;

    /// <summary>
    /// Non-null only while the effect is out of the pool; ReverEffect returns it and clears the
    /// field.
    /// </summary>
    ParticleCtrl mParticleEffect;
    protected override void OnInitWindow()
    {
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { showEffect };
    }

    /// <summary>
    /// An empty list turns the effect off; otherwise the first element is cast to bool.
    /// </summary>
    protected override void OnSetWndParamList(List<object> _params)
    {
        if(_params.Count > 0)
        {
            showEffect = (bool)_params[0];
        }else
        {
            showEffect = false;
        }
    }

    protected override void OnOpenWindow()
    {
        SetInfo();
        OnRefreshPartnerList();
    }

    protected override void OnCloseWindow()
    {
        ReverEffect();
        if(mRenderCamera != null)
        {
            // The texture is detached from the widget before the camera is handed back to the
            // manager.
            mTexPlayerModel.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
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
        UIManager.Instance.CloseWindow<RoleInfoShareWindow>();
    }

    void SetInfo()
    {
        PartnerInfo masterPartner = MyTeamInfo.Instance.masterPartner;
        mLabServer.text = PlatformAPI.Instance.currentServer.name;
        mLabPlayerid.text = MyTeamInfo.Instance.id.ToString();
        // A guildId of 0 is treated as no guild, and the guild name and guild job then show the
        // same language text.
        mLabGuildName.text = MyTeamInfo.Instance.guildId == 0 ?LanguageManager.Instance.GetLanguage(71):MyTeamInfo.Instance.guildName;
        mLabGuildJob.text = MyTeamInfo.Instance.guildId == 0 ? LanguageManager.Instance.GetLanguage(71) : MyTeamInfo.Instance.guildIdentityName;
        mLabLanguage.text = LoaderManager.Instance.GetLanguageText(GameSetting.languagePackage);
        mLabPlayerScore.text = masterPartner.combatValue.ToString();
        // A mountID of 0 shows "-" instead of a mount score.
        mLabMountsScore.text = MyTeamInfo.Instance.mountID == 0 ?"-" : MountManager.Instance.FindMountInfoByConfigID(MyTeamInfo.Instance.mountID).combatValue.ToString();
        mLabArenaRank.text = MyTeamInfo.Instance.arenaRank.ToString();
        mLabPlayerName.text = MyTeamInfo.Instance.name;
        mLabCareer.text = MyTeamInfo.Instance.careerName;
        mLabLevel.text = GameUtils.GetPartnerShowLevel(MyTeamInfo.Instance.career, MyTeamInfo.Instance.level);
        mSpCountry.spriteName = MyTeamInfo.Instance.GetCountryIcon();
        mSpCareer.spriteName = MyTeamInfo.Instance.careerIcon;
        mLabPlayerScore2.text = masterPartner.combatValue.ToString();
        if(mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // A new texture is requested at the widget's current width and height on every SetInfo
        // call, even when the camera is reused.
        mTexPlayerModel.mainTexture = mRenderCamera.CreateTexture(mTexPlayerModel.width, mTexPlayerModel.height, LayerManager.previewLayer, MyTeamInfo.Instance, RenderTextureType.partner);
        if(showEffect)
        {
            ShowEffect();
        }else
        {
            ReverEffect();
        }
    }

    public void OnClickShare()
    {
        // Both corners are converted to screen pixels; the rectangle is min plus the difference,
        // truncated to int, for example min (100,200) and max (500,600) give x 100, y 200, width
        // 400, height 400.
        Vector3 posMin = UICamera.mainCamera.WorldToScreenPoint(mTrPosLeftBottom.position);
        Vector3 posMax = UICamera.mainCamera.WorldToScreenPoint(mTrPosRightTop.position);
        PlatformAPI.Instance.ShareCurrentScreen((int)posMin.x, (int)posMin.y, (int)(posMax.x - posMin.x), (int)(posMax.y - posMin.y));
        Utils.SetActive(mTrShareBtn, false);
        StartCoroutine(ShowShareBtn_CO());
    }

    IEnumerator ShowShareBtn_CO()
    {
        
        // The button comes back after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        Utils.SetActive(mTrShareBtn, true);
    }

    void OnRefreshPartnerList()
    {
        List<PartnerInfo> partnerList = MyTeamInfo.Instance.GetAllPartnerInfo(PartnerSortType.define);
        // Keeps the first five partners in the define sort order; with eight partners, indices 0
        // to 4 are kept.
        if(partnerList.Count > 5)
        {
            List<PartnerInfo> newList = new List<PartnerInfo>();
            for(int i = 0;i < 5;i++)
            {
                newList.Add(partnerList[i]);
            }
            partnerList = newList;
        }
        // The old items are cleared before adding, so reopening does not duplicate entries.
        mPartnerScroll.ClearData();
        mPartnerScroll.AddItemList(partnerList);
        mPartnerScroll.ResetPosition();
    }

    void ShowEffect()
    {
        // The UI effect and its StraightAround component are created on the first show and reused
        // afterwards.
        if(mEffect == null)
        {
            mEffect = GameUtils.GetUIEffect(mGoEffect, 100);
            mAroundEffect = Utils.GetOrAddComponent<StraightAround>(mGoEffect);
        }
        // The current particle is passed in and the returned one is stored, so ReverEffect can
        // give it back under the same id.
        mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mEffect, 509);
        mAroundEffect.SetTarget(mTrBtnSpr.transform);
    }

    /// <summary>
    /// Does nothing when no particle is held, so SetInfo and OnCloseWindow can both call it.
    /// </summary>
    public void ReverEffect()
    {
        if(mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(509, mParticleEffect);
            if(mEffect != null)
            {
                mEffect.ClearMat(null);
            }
            mParticleEffect = null;
        }
    }
}
