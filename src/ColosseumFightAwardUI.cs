/*
 * Drives one egg slot in the colosseum reward list, switching its labels, model and effects by the
 * egg's status: empty, init, hatching or hatched. SetData stores the egg and its PitEggData,
 * looked up by quality, and UpdateCd can be called again later to refresh the hatching countdown
 * from that stored egg. A click sends the request that fits the status (hatch, pay to finish, or
 * claim), after a confirmation where one is shown, and then notifies actionOnClickEgg. The egg
 * model is drawn through a lazily created RenderCamera that ReleaseCamera hands back, and a pooled
 * particle effect is shown by OpenEggs and returned by ReverEffect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumFightAwardUI : BetterScrollObject {
    public Action<ColosseumFightAwardUI> actionOnClickEgg;
    public UILabel mCount;//倒计时
    public UILabel mNeed;//所需
    public UITexture eggTxt;
    public Transform effectTrans;
    public Transform gif;

    private RenderCamera mRenderCamera;
    private PAEggsInfo eggInfo;
    private PitEggData pitEggData;
    /// <summary>
    /// 当前特效ID
    /// </summary>
    private int currentEffectId = 0;
    /// <summary>
    /// 特效
    /// </summary>
    private ParticleCtrl mParticleEffect;
    /// <summary>
    /// 特效UI
    /// </summary>
    private UIEffect mUIEffect;

    protected override void OnInit() {
    }

    /// <summary>
    /// The countdown label is visible only while hatching and the gif only in init; the other
    /// statuses just set mNeed. A null egg skips all of this but still reaches UpdateCd, which then
    /// does nothing.
    /// </summary>
    public void SetData(PAEggsInfo _eggInfo) {
        eggInfo = _eggInfo;
        if (_eggInfo != null) {
            pitEggData = LoaderManager.Instance.GetConfigData<PitEggData>(_eggInfo.quality);
            mCount.gameObject.SetActive(eggInfo.status == (int)DraviLix.PAEggStatus.hatching);
            gif.gameObject.SetActive(eggInfo.status == (int)DraviLix.PAEggStatus.init);
            if (eggInfo.status == (int)DraviLix.PAEggStatus.empty) {
                mNeed.text = string.Empty;
            }
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.init) {
                // In init the need label shows the total hatch time in hours, e.g. a time of 28800
                // gives "8H".
                mCount.text = LanguageManager.Instance.GetLanguage(6109);
                mCount.color = GameUtils.yellowTextColor;
                //总时间
                mNeed.text = (pitEggData.time / 3600).ToString() + "H";
            }
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.hatching) {
                //孵蛋倒计时
                mCount.text = GameUtils.FormatSecondToCDTime(eggInfo.left_seconds - 3L);
                mCount.color = GameUtils.blueTextColor;
                mNeed.text = string.Empty;
            }
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.hatched) {
                mNeed.text = LanguageManager.Instance.GetLanguage(6108);
            }
        }
        UpdateCd();
    }

    public void UpdateCd() {
        //冷却时间
        if (eggInfo != null && eggInfo.status == (int)DraviLix.PAEggStatus.hatching) {
            mCount.text = GameUtils.FormatSecondToCDTime(eggInfo.left_seconds - 3L);
        }
    }

    public void OnClickEgg() {
        if (eggInfo != null) {
            //还没孵
            if (eggInfo.status == (int)DraviLix.PAEggStatus.empty) {
            }
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.init) {
                // Hatching starts only after the player accepts notice 775, which is given the
                // hours to show; the request carries the egg id.
                GameNotice.ShowNotice(775, (result) => {
                    PAHatchEggReq req = new PAHatchEggReq();
                    req.eggId = eggInfo.id;
                    NetworkManager.Instance.SendMsgToServer<PAHatchEggReq>(req);
                }, null, null, new System.Object[] { (pitEggData.time / 3600).ToString()});
            }
            //孵蛋倒计时
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.hatching) {
                pitEggData = LoaderManager.Instance.GetConfigData<PitEggData>(eggInfo.quality);
                // Seconds left are the stored left_seconds minus GameTime.CurrentTime, floored at
                // 1.
                long count = eggInfo.left_seconds - GameTime.CurrentTime;
                if (count < 1) {
                    count = 1;
                }
                // The price is the remaining seconds split into blocks of time/cost seconds,
                // rounded up. With time 7200 and cost 4 each block is 1800 s, so 2000 s left gives
                // 1999 / 1800 + 1 = 2, and exactly 1800 s gives 1.
                long eggsCount = (count - 1) / (pitEggData.time / pitEggData.cost) + 1;
                if (eggsCount < 1) {
                    eggsCount = 1;
                }
                // Stops before the confirmation when the player lacks that amount of money.
                if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.money, (int)eggsCount, true)) {
                	return;
                }
                GameNotice.ShowNotice(774, (result) => {
                    PAClearHatchingTimeReq req = new PAClearHatchingTimeReq();
                    req.eggId = eggInfo.id;
                    NetworkManager.Instance.SendMsgToServer<PAClearHatchingTimeReq>(req);
                }, null, null, new System.Object[] { eggsCount.ToString() });
            }
            else if (eggInfo.status == (int)DraviLix.PAEggStatus.hatched) {
                //领取奖励
                PAGetEggAwardReq req = new PAGetEggAwardReq();
                // A hatched egg is claimed at once, with no confirmation.
                req.eggId = eggInfo.id;
                NetworkManager.Instance.SendMsgToServer<PAGetEggAwardReq>(req);
            }
        }
        // Invoked after every click, whatever the status and even when no egg is set.
        if (actionOnClickEgg != null) {
            actionOnClickEgg(this);
        }
    }

    /// <summary>
    /// Plays Stand02 once with checkStatus off, so even an empty egg animates, and one second later
    /// shows effect 1052. Unity's null check skips the effect if this component has been destroyed
    /// in the meantime.
    /// </summary>
    public void OpenEggs() {
        RefreshUIModle("Stand02", WrapMode.Once, false);
        Timer timer = Timer.CreateTimer();
        timer.Start(1f, () => {
            if (this == null) {
                return;
            }
            RefreshGuildLevelUpBtnEffect(1052);
        });
    }
    /// <summary>
    /// Falls back to 540 while no egg is set; otherwise ColosseumManager maps the egg quality to an
    /// NPC id.
    /// </summary>
    public int GetNPCId() {
        int icon = 540;
        if (eggInfo != null) {
            icon = ColosseumManager.Instance.GetEggNPCId(eggInfo.quality);
        }
        return icon;
    }
    /// <summary>
    /// The first call creates the render camera, gives it the three Stand actions and builds a
    /// 128x128 preview texture playing modleAction. Later calls only switch the animation on that
    /// camera. It returns early for an empty egg unless checkStatus is false.
    /// </summary>
    public void RefreshUIModle(string modleAction, WrapMode _mode,bool checkStatus = true) {
        if (checkStatus && eggInfo != null && eggInfo.status == (int)DraviLix.PAEggStatus.empty) {
            return;
        }
        NpcInfo info = NpcInfo.NewNPCInfo(GetNPCId(), 0);
        if (info != null) {
            if (mRenderCamera == null) {
                mRenderCamera = RenderCameraManager.CreateRenderCamera();
                List<string> modleActions = new List<string>();
                modleActions.Add("Stand01");
                modleActions.Add("Stand02");
                modleActions.Add("Stand03");
                if (modleActions.Count > 0) {
                    mRenderCamera.modleActions = modleActions;
                }
                eggTxt.mainTexture = mRenderCamera.CreateTexture(128, 128, LayerManager.previewLayer, info, RenderTextureType.npc, modleAction, _mode);
            }
            else {
                mRenderCamera.PlayAnimation(modleAction, _mode);
            }
        }
    }
    /// <summary>
    /// Clears the texture before handing the camera back, and nulls the field so the next
    /// RefreshUIModle builds a new camera.
    /// </summary>
    public void ReleaseCamera() {
        if (mRenderCamera != null) {
            eggTxt.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
    }
    //刷新特效
    private void RefreshGuildLevelUpBtnEffect(int effectID) {
        if (mParticleEffect != null) {
            ReverEffect();
        }
        //保存特效ID
        currentEffectId = effectID;
        if (effectTrans.gameObject.activeSelf) {
            if (mParticleEffect == null) {
                if (mUIEffect == null) {
                    mUIEffect = GameUtils.GetUIEffect(effectTrans.gameObject, 100);
                }
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, effectID);
            }
            if (mParticleEffect == null) {
                return;
            }
            mParticleEffect.TurnOn = true;
            mParticleEffect.gameObject.SetActive(effectTrans.gameObject.activeSelf);
        }
        else {
            ReverEffect();
        }
    }
    //归还特效
    public void ReverEffect() {
        if (mParticleEffect != null && currentEffectId != 0) {
            ParticleCtrlPool.Instance.RevertParticleCtrl(currentEffectId, mParticleEffect);
            if (mUIEffect != null) {
                mUIEffect.ClearMat(mParticleEffect.gameObject);
            }
            mParticleEffect = null;
        }
    }
}
