using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loading screen shown on the loading UIManager of a SceneLoadingHelper while a stage loads its
/// scene: background picture, progress bar with percentage and a random loading tip.
/// </summary>
public class SceneLoadingWindow : MyWindow
{
    public UITexture mTexBg;
    public UISlider mSlider;
    public UILabel mLabProgress;
    public UILabel mLabTips;

    private SceneLoadingHelper mSceneLoadingHelper;

    protected override void OnInitWindow()
    {
        mbIndependent = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mSceneLoadingHelper = (SceneLoadingHelper)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        // The background is one of the textures built into the client (LoaderManager's local list).
        LoaderManager.Instance.GetUITexture("SceneLoadingWindowbg", (tex) =>
        {
            if (this != null && mTexBg != null)
            {
                mTexBg.mainTexture = tex;
            }
        });

        if (mLabTips != null && mSceneLoadingHelper != null)
        {
            mLabTips.text = LanguageManager.Instance.GetSceneLoadingTips(mSceneLoadingHelper.loadingGameState);
        }
        RefreshProgress();
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
        RefreshProgress();
    }

    private void RefreshProgress()
    {
        if (mSceneLoadingHelper == null)
        {
            return;
        }
        float rate = Mathf.Clamp01(mSceneLoadingHelper.lerpProcess);
        if (mSlider != null)
        {
            mSlider.value = rate;
        }
        if (mLabProgress != null)
        {
            mLabProgress.text = (int)(rate * 100) + "%";
        }
    }
}
