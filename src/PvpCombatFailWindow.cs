/*
 * Shows the award values from a cross-server king fight reply after a loss. The reply is the first
 * window parameter and is read when the window opens; type 2 also shows an extra info caption.
 */
using System.Collections.Generic;
using DraviLix;

public class PvpCombatFailWindow : MyWindow
{
	private UILabel mLabNamePoint = null;
	private UILabel mLabNameInfo = null;
	private UILabel mLabExp = null;
	private UILabel mLabPetExp = null;
	private UILabel mLabPoint = null;
	private UILabel mLabInfo = null;

	private CrossKingFightAwardAck mMsg = null;

	protected override void OnInitWindow ()
	{
		// mbIndependent is a base-class flag set before any lookups.
		mbIndependent = true;
		mLabExp = transform.Find("exp/value").GetComponent<UILabel>();
		mLabPetExp = transform.Find("petexp/value").GetComponent<UILabel>();
		mLabPoint = transform.Find("point/value").GetComponent<UILabel>();
		mLabInfo = transform.Find("info/value").GetComponent<UILabel>();
		mLabNamePoint = transform.Find("point").GetComponent<UILabel>();
		mLabNameInfo = transform.Find("info").GetComponent<UILabel>();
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
		// Type 2 shows the info caption with text 4932; other types hide it.
		if(mMsg.type == 2)
		{
			Utils.SetActive(mLabNameInfo, true);
			mLabNameInfo.text = LanguageManager.Instance.GetLanguage(4932);
		}
		else
		{
			Utils.SetActive(mLabNameInfo, false);
		}

		mLabExp.text = mMsg.masterexp.ToString();
		mLabPetExp.text = mMsg.petexp.ToString();
		// point1 and point2 go to the point and info value labels.
		mLabPoint.text = mMsg.point1.ToString();
		mLabInfo.text = mMsg.point2.ToString();
	}

	protected override void OnCloseWindow ()
	{
		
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
		UIManager.Instance.CloseWindow<PvpCombatFailWindow>();
	}
}
