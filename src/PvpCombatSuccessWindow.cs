/*
 * Shows the award values from a cross-server king fight reply after a win, with a rendered preview
 * of the player's master partner. Type 2 picks one caption text and sprite name, any other type
 * the other pair. The render camera is created when the window opens, reused if already there, and
 * released when it closes.
 */
using System.Collections.Generic;
using DraviLix;

public class PvpCombatSuccessWindow : MyWindow
{

	private UILabel mLabNamePoint = null;
	private UILabel mLabNameInfo = null;
	private UILabel mLabExp = null;
	private UILabel mLabPetExp = null;
	private UILabel mLabPoint = null;
	private UILabel mLabInfo = null;
	/// <summary>
	/// Public and not looked up in OnInitWindow, so it has to be set before the window opens.
	/// </summary>
	public UISprite mSprInfoIcon = null;

	private RenderCamera mMyRenderCamera = null;
	private UITexture mTexMyPreview = null;

	private CrossKingFightAwardAck mMsg = null;

	protected override void OnInitWindow ()
	{
		mbIndependent = true;
		mLabExp = transform.Find("exp/value").GetComponent<UILabel>();
		mLabPetExp = transform.Find("petexp/value").GetComponent<UILabel>();
		mLabPoint = transform.Find("point/value").GetComponent<UILabel>();
		mLabInfo = transform.Find("info/value").GetComponent<UILabel>();
		mLabNamePoint = transform.Find("point").GetComponent<UILabel>();
		mLabNameInfo = transform.Find("info").GetComponent<UILabel>();
		mTexMyPreview = transform.Find("model/rendetex").GetComponent<UITexture>();
	}

	protected override List<object> OnGetWndParamList ()
	{
		return null;
	}

	protected override void OnSetWndParamList (List<object> _params)
	{
		// Index 0 must be a CrossKingFightAwardAck, or the cast throws.
		mMsg = (CrossKingFightAwardAck)_params[0];
	}

	protected override void OnOperateRelatedWindow ()
	{
		
	}

	protected override void OnOpenWindow ()
	{
		if(mMsg.type == 2)
		{
			mLabNameInfo.text = LanguageManager.Instance.GetLanguage(4932);
			mSprInfoIcon.spriteName = "huangguan";
		}
		else
		{
			mLabNameInfo.text = LanguageManager.Instance.GetLanguage(4930);
			mSprInfoIcon.spriteName = "jiangbei_icon";
		}

		mLabExp.text = mMsg.masterexp.ToString();
		mLabPetExp.text = mMsg.petexp.ToString();
		mLabPoint.text = mMsg.point1.ToString();
		mLabInfo.text = mMsg.point2.ToString();

		// The camera is kept between openings and only created when none is held.
		if(mMyRenderCamera == null)
		{
			mMyRenderCamera = RenderCameraManager.CreateRenderCamera();
		}
		mTexMyPreview.mainTexture = mMyRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, 
			MyTeamInfo.Instance.masterPartner, RenderTextureType.partner, string.Empty, UnityEngine.WrapMode.Repeat, UnityEngine.Vector3.zero);
	}

	protected override void OnCloseWindow ()
	{
		if(mMyRenderCamera != null)
		{
			// The texture is detached before the camera is released, so the preview does not keep
			// a texture from a released camera.
			mTexMyPreview.mainTexture = null;
			RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
			mMyRenderCamera = null;
		}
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

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<PvpCombatSuccessWindow>();
	}
}
