/*
 * Shows one formation slot as a 3D preview of a partner drawn through a RenderCamera, with its
 * adjusted level and an add marker whose visibility follows the form operation. RefreshModle binds
 * the click and swaps the model. ReleaseCamera returns the camera and forgets the partner, and
 * clicks go to actionClick with this slot.
 */
using System;
using UnityEngine;

public class ColosseumFormPetUI : MonoBehaviour {
    public Action<ColosseumFormPetUI> actionClick;
    public int index;
    public UITexture mTexPreview;
    public UILabel mLevel;
    public Transform mTrAdd;
    private RenderCamera mRenderCamera;
    private PartnerInfo mPartnerInfo;
    public PartnerInfo partnerInfo {
        get {
            return mPartnerInfo;
        }
        set {
        }
    }

    /// <summary>
    /// The listener is rebound on every call, so clicks work even when the same partner comes back
    /// and the method returns early. Passing null releases the camera and clears the level text.
    /// </summary>
    public void RefreshModle(PartnerInfo _info = null) {
        gameObject.GetComponent<UIEventListener>().onClick = OnClickObj;
        if (mPartnerInfo == _info) {
            return;
        }
        if (_info == null) {
            ReleaseCamera();
            mLevel.text = string.Empty;
            return;
        }
        mPartnerInfo = _info;
        mLevel.text = GetLevel(_info.level).ToString();
        mLevel.color = GameUtils.GetQualityColor(_info.QulityCount);
        if (mRenderCamera == null) {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		// The preview is 768x768 and turned around Y by -90 degrees plus a per-config offset, so
		// config 407 gives -50.
		int offset = GetOffset(_info.configID);
		mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, _info, RenderTextureType.partner, string.Empty, WrapMode.Loop, new Vector3(0, -90 + offset, 0));
    }

	private int GetOffset(int id) {
		int offset = 0;
		if (id == 410 || id == 424 || id == 511 || id == 521 || id == 531 || id == 541 || id == 551) {
			offset = 30;
		}
		else if (id == 407 || id == 431) {
			offset = 40;
		}
		else if (id == 310) {
			offset = 10;
		}
		else if (id == 427) {
			offset = -30;
		}
		return offset;
	}

    /// <summary>
    /// Also forgets the partner, so a later RefreshModle with the same PartnerInfo rebuilds the
    /// preview instead of returning early.
    /// </summary>
    public void ReleaseCamera() {
        if (mRenderCamera != null) {
            mTexPreview.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
            mPartnerInfo = null;
        }
    }
    /// <summary>
    /// Up shows the add marker on every slot, Change shows it only on the slot already holding
    /// _mPartnerInfo, and any other operation hides it. The level label shows whenever the slot
    /// holds a partner.
    /// </summary>
    public void UpdateState(FormWindow.FormOperation value, PartnerInfo _mPartnerInfo) {
        if (value == FormWindow.FormOperation.Up) {
            Utils.SetActive(mTrAdd, true);
            Utils.SetActive(mLevel, mPartnerInfo != null);
        }
        else if (value == FormWindow.FormOperation.Change) {
            Utils.SetActive(mLevel, mPartnerInfo != null);
            Utils.SetActive(mTrAdd, mPartnerInfo == _mPartnerInfo);
        }
        else {
            Utils.SetActive(mLevel, false);
            Utils.SetActive(mTrAdd, false);
            if (mPartnerInfo != null) {
                Utils.SetActive(mLevel, true);
            }
        }
    }

	private int GetLevel(int _level) {
		CareerData config = LoaderManager.Instance.GetConfigData<CareerData>(mPartnerInfo.careerID);
		if (config == null) {
			return _level;
		}
		CareerData transConfig = LoaderManager.Instance.GetConfigData<CareerData>(mPartnerInfo.careerID - 1);
		if (transConfig == null) {
			return _level;
		}
		return _level - transConfig.levelReduce;
	}
	private void OnClickObj(GameObject go) {
        if (actionClick != null) {
            actionClick(this);
        }
    }
}
