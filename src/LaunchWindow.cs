/*
 * Runs the launch loading screen. It listens to MainGame's two progress events and, whenever the
 * reported phase changes, switches which slider, labels and award text are visible. Config
 * progress arrives as a fraction, while download progress arrives as current and maximum amounts
 * with a unit. A pooled particle effect is fetched on the first phase switch, moved every update
 * to the end of the slider's fill, and returned to the pool when events are unregistered. Closing
 * the window stores a PlayerPrefs flag that keeps the award text hidden afterwards.
 */
using UnityEngine;

public class LaunchWindow : MyWindow
{
    UISlider slider;
    UILabel configProgress;
    Transform configTrans;
    UILabel loadProgress;
    public UILabel mLabVersionId;
    public Transform mTrFakeProgress;
    public UILabel mLabDes;
    public UILabel mLabAward;
    public GameObject mEffectGo;
    private ParticleCtrl mParitcleCtrl;
    private UIEffect mUIEffect;

    protected override void OnInitWindow()
    {
        slider = transform.Find("load/Progress Bar").GetComponent<UISlider>();
        configTrans = transform.Find("load/configText");
        configProgress = configTrans.Find("progress").GetComponent<UILabel>();
        loadProgress = transform.Find("load/loadText").GetComponent<UILabel>();
    }

    protected override System.Collections.Generic.List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mLabDes.text = LanguageManager.Instance.GetLanguage(1000005);
        mLabAward.text = LanguageManager.Instance.GetLanguage(1000006);
        // Starts in the none phase, which hides the progress parts; this call also creates the
        // effect.
        SetLoadProgressType(LoadProgressType.none);
    }

    protected override void OnCloseWindow()
    {
        // Once this pref is 1, SetLoadProgressType keeps the award text hidden in the load phase.
        PlayerPrefs.SetInt("FirstLoadAward", 1);
    }

    protected override void OnRegisterEvent()
    {
        MainGame.Instance.actionProgresUpdate += OnProgresUpdate;
        MainGame.Instance.actionLoadProgresUpdate += OnLoadProgresUpdate;
    }

    protected override void OnUnRegister()
    {
        MainGame.Instance.actionProgresUpdate -= OnProgresUpdate;
        MainGame.Instance.actionLoadProgresUpdate -= OnLoadProgresUpdate;
        // Returns the effect with the same id and path it was taken with. Clearing the field lets
        // a later SetLoadProgressType fetch a new one.
        if (mParitcleCtrl != null)
        {
            EffectData _effectData = new EffectData();
            _effectData.id = 1026;
            _effectData.path = "eff_UI008";
            ParticleCtrlPool.Instance.RevertParticleCtrl(_effectData, mParitcleCtrl);
            mParitcleCtrl = null;
        }
    }

    private void OnProgresUpdate(LoadProgressType _pt, float _progress)
    {
        // Switches layout only when the phase actually changes, so repeated updates don't redo the
        // visibility or effect setup.
        if (mLoadProgressType != _pt)
        {
            SetLoadProgressType(_pt);
        }
        UpdateProgress(_progress);
    }

    private void OnLoadProgresUpdate(LoadProgressType _pt, float _cur, float _max, string _unit)
    {
        if (mLoadProgressType != _pt)
        {
            SetLoadProgressType(_pt);
        }
        // Example: 12.5 of 50 with unit MB sets the slider to 0.25 and the label to 12.5/50.0MB.
        float _progress =  _cur / _max;
        slider.value = _progress;
        loadProgress.text = _cur.ToString("0.0") + "/" + _max.ToString("0.0") + _unit;
    }



    /// <summary>
    /// Current phase; OnProgresUpdate and OnLoadProgresUpdate compare each incoming phase against
    /// it.
    /// </summary>
    private LoadProgressType mLoadProgressType;

    private void SetLoadProgressType(LoadProgressType _pt)
    {
        mLoadProgressType = _pt;
        switch (mLoadProgressType)
        {
            case LoadProgressType.none:
                {
                    slider.value = 0;
                    Utils.SetActive(slider.transform, false);
                    Utils.SetActive(configTrans.transform, false);
                    Utils.SetActive(loadProgress.transform, false);
                    Utils.SetActive(mTrFakeProgress, false);
                    Utils.SetActive(mLabAward, false);
                    break;
                }
            case LoadProgressType.configProgress:
                {
                    Utils.SetActive(slider.transform, true);
                    loadProgress.gameObject.SetActive(false);
                    configTrans.gameObject.SetActive(true);
                    Utils.SetActive(mTrFakeProgress, true);
                    Utils.SetActive(mLabAward, false);
                    break;
                }
            case LoadProgressType.loadProgress:
                {
                    Utils.SetActive(slider.transform, true);
                    loadProgress.gameObject.SetActive(true);
                    configTrans.gameObject.SetActive(false);
                    Utils.SetActive(mTrFakeProgress, true);
                    // The award text appears only until the FirstLoadAward pref is 1, which
                    // OnCloseWindow writes.
                    Utils.SetActive(mLabAward, PlayerPrefs.GetInt("FirstLoadAward", 0) != 1);
                    break;
                }
            case LoadProgressType.languageProgress:
                {
                    slider.gameObject.SetActive(false);
                    loadProgress.gameObject.SetActive(false);
                    configTrans.gameObject.SetActive(false);
                    Utils.SetActive(mTrFakeProgress, true);
                    Utils.SetActive(mLabAward, false);
                    break;
                }
        }
        // The UIEffect and the particle are created once and reused on later phase switches. The
        // result of ShowUIEffect replaces the stored particle.
        if (mUIEffect == null)
        {
              mUIEffect = GameUtils.GetUIEffect(mEffectGo, 10);
        }
        if (mParitcleCtrl == null)
        {
            EffectData _effectData = new EffectData();
            _effectData.id = 1026;
            _effectData.path = "eff_UI008";
            mParitcleCtrl = ParticleCtrlPool.Instance.GetParticleCtrl(_effectData, false);
        }
        mParitcleCtrl = GameUtils.ShowUIEffect(mParitcleCtrl, mUIEffect, 1026);
    }

    private void UpdateProgress(float _progress)
    {
        switch (mLoadProgressType)
        {
            case LoadProgressType.configProgress:
                {
                    slider.value = _progress;
                    // Example: a progress of 0.4567 shows 45.7%.
                    configProgress.text = (_progress * 100).ToString("0.0") + "%";
                    break;
                }
            // Download progress is drawn by OnLoadProgresUpdate, so nothing happens here.
            case LoadProgressType.loadProgress:
                {
                    break;
                }
        }
    }

    protected override void OnUpdate ()
    {
        // The version label is rewritten on every update.
        mLabVersionId.text = AssetLoader.Instance.versionId.ToDisplayString();
        updateEffect();
    }
    void updateEffect()
    {
        if(slider.foregroundWidget != null)
        {
            Vector3 _pos = slider.foregroundWidget.transform.localPosition;
            // Places the effect at the fill's right end. With a width of 600 and a value of 0.25,
            // the effect sits 150 units right of the fill widget's local position.
            _pos.x += slider.foregroundWidget.width * slider.value;
            mEffectGo.transform.localPosition = _pos;
        }
        
    }
}
