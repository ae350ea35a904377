/*
 * Runs the daily sign-in window. On open it plays a sound, renders a preview model into a texture,
 * fills the day slots from the sign config and, if the team has not signed yet, plays a particle
 * effect. The sign button only sends a request; the result arrives through the team attribute
 * event, whose handler refreshes the slots, greys the button, may open a recharge prompt and
 * closes the window. Closing returns the effect and releases the render camera.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class SignWindow : MyWindow {
    private RenderCamera mRenderCamera;
    public UITexture mRenderTex;

	public GameObject mGoEffect;
	private UIEffect mEffect;
	private StraightAround mAroundEffect;
	public Transform mTrBk;
	public Transform mTrBtn;
    public List<SignUI> mListSignUI = new List<SignUI>();

    protected override void OnInitWindow() {
        mbIndependent = true;
	}

    protected override List<object> OnGetWndParamList() {
		return null;
	}

    protected override void OnSetWndParamList(List<object> _params) {
	}

    protected override void OnOperateRelatedWindow() {
        UIManager.Instance.OpenRelatedWindowByParamList<EasyBuyWindow>(this, new List<object>() { EasyBuyOpType.normal, mbIndependent });
	}

    protected override void OnOpenWindow() {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(MusicSoundList.UI103);
		RefreshModel ();
		RefreshItem ();
		if (!MyTeamInfo.Instance.hasSigned) {
			ShowEffect();
		}
	}

    protected override void OnCloseWindow() {
        // Releasing the camera and clearing the texture lets RefreshModel build the model again on
        // the next open.
        ReverEffect();
        if (mRenderCamera != null)
		{
			mRenderTex.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
			mRenderCamera = null;
		}
	}

    protected override void OnRegisterEvent() {
		MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange;
	}

    protected override void OnUnRegister()
    {
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange;
		// Each slot's effect is returned here, because the slots do not return their own effects
		// when the window closes.
		foreach(var signUI in mListSignUI)
		{
			signUI.ReverEffect();
		}
	}

    protected override void OnUpdate() {}

    public void OnClickClose() {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(MusicSoundList.UI104);
		UIManager.Instance.CloseWindow<SignWindow>();
	}

	private void RefreshModel()
	{
        // An existing texture means the model is already shown, so no second camera or model is
        // made.
        if(mRenderTex.mainTexture != null)
        {
            return;
        }

        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // The second comma-separated entry is the model id, so "5,1203" gives 1203; the setting
        // needs at least two entries.
        string[] strList = GameParamData.Instance.buyGoldshowModelID.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        int modelId = int.Parse(strList[1]);
        NpcInfo info = NpcInfo.NewNPCInfo(modelId, 0);
        mRenderTex.mainTexture = mRenderCamera.CreateTexture(768,768,LayerManager.previewLayer,info, RenderTextureType.npc, string.Empty, WrapMode.Loop, Vector3.zero);
    }

	private void RefreshItem()
	{
        NewSignData config = LoaderManager.Instance.GetConfigData<NewSignData>(OperationActivityManager.Instance.GetSignDataId);
        if (config == null) return;
        List<ItemInfo> listItem = new List<ItemInfo>();
        // itemIcon holds "id,count" pairs separated by semicolons, so "1001,2;1002,5" gives two
        // items. Entries with fewer than two parts, or ids that give no item, are skipped.
        string[] strNotice = config.itemIcon.Split(WinUtils.defineSemicolonSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string idsnum in strNotice)
        {
            string[] ids = idsnum.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            
            if (ids.Length >= 2)
            {
                ItemInfo itemInfo = ItemInfo.NewItemInfo(int.Parse(ids[0]));
                if (itemInfo ==null)
                    continue;
                itemInfo.count = int.Parse(ids[1]);
                listItem.Add(itemInfo);
            }
        }
		for (int i = 0; i < mListSignUI.Count; i++) {
            // Slots are filled by index only when the items fit: with 7 slots and 8 items, no slot
            // is set. When there are fewer items, the remaining slots keep their earlier data.
            if (listItem.Count <= mListSignUI.Count && i < listItem.Count)
            {
                mListSignUI[i].SetSignData(listItem[i]);
            }
		}
		GameUtils.SetGreyBtn (mTrBtn, MyTeamInfo.Instance.hasSigned, true);
	}

	private void RefreshItemState()
	{
		foreach(var signUI in mListSignUI)
		{
			signUI.RefreshState();
		}
	}

	private void OnTeamAttributeChange(TeamAttribute _attri,int _old,int _new)
	{
		switch (_attri) {
		// Only the signed attribute is handled. After updating, the window closes itself.
		case TeamAttribute.signed:
			if(MyTeamInfo.Instance.hasSigned)
			{
				ReverEffect();
			}
			RefreshItemState ();
			GameUtils.SetGreyBtn (mTrBtn, MyTeamInfo.Instance.hasSigned, true);
			if (FuncManager.Instance.HasOpen (GuideFunType.singleRecharge)) {
				UIManager.Instance.OpenWindow<SingleRechargePromptWindow> ();
			}
			OnClickClose ();
			break;
		}
	}

	private ParticleCtrl mParticleEffect;
	private void ShowEffect()
	{
		if (mEffect == null) {
			mEffect = GameUtils.GetUIEffect (mGoEffect, 100);
			mAroundEffect = Utils.GetOrAddComponent<StraightAround> (mGoEffect);
		}
		mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mEffect, 509);
		mAroundEffect.SetTarget (mTrBk.transform);
	}

	public void ReverEffect()
	{
		if (mParticleEffect != null) {
			ParticleCtrlPool.Instance.RevertParticleCtrl (509, mParticleEffect);
			if (mEffect != null) {
				mEffect.ClearMat ();
			}
			mParticleEffect = null;
		}
	}

    public void OnClickSign()
    {
		// The server reply, not this call, updates the window through OnTeamAttributeChange.
		if (!MyTeamInfo.Instance.hasSigned) {
			MsgManager.Instance.SendSignReq ();
		} else {
			GameNotice.ShowNotice (79);
		}
    }
}
