/*
 * Shows a popup of guild titles that can be given to one guild member. OnInitWindow builds one row
 * per title config plus one extra row, ties each row to a numeric parameter, and stores it in
 * mDicTranOp. OnSetWndParamList must supply the target TeamInfo before OnOpenWindow runs.
 * OnOpenWindow shows only the rows the current player may apply to that member and stacks them
 * upward, then resizes the background. A click either asks for confirmation, sends the request at
 * once or opens the out-player window, and then closes this window.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildAppointWindow : MyWindow {

	#region SERIALIZE

	public UISprite mSprBk;

	/// <summary>
	/// Height of the background that is not taken up by rows, kept so the background can be resized
	/// for any row count.
	/// </summary>
	private float mSpaceH;

	public UIScrollView mScroll;

	public Transform mTrGird;

	public Transform stnode;

	private TeamInfo mOperateTeam;

	private float mCellHeight = 82;

	private Dictionary<int, Transform> mDicTranOp = new Dictionary<int, Transform>();

	protected override void OnInitWindow ()
	{
		mbIndependent = true;

		List<GuildTitleData> listTitle = LoaderManager.Instance.GetAllConfigData <GuildTitleData>();

		// Runs from Count down to 0, so there are Count+1 rows; with 4 titles, rows node4..node0
		// carry parameters 5..1, and node4 gets the extra label 694.
		for( int i = listTitle.Count; i >= 0; --i)
		{
			Transform child = mTrGird.Find( "node" + i );
			if( child == null)
			{
				GameObject goChild = Instantiate( stnode.gameObject ) as GameObject;
				Utils.SetTransParent( goChild, mTrGird );
				goChild.name = "node" + i;
				child = goChild.transform;
			}
			
			UIEventListener evChild = UIEventListener.Get( child.gameObject );
			// The parameter is used as the config id in OnClickAppoint and as the operation key
			// checked in OnOpenWindow.
			evChild.parameter = i + 1;
			evChild.onClick = OnClickAppoint;
			
			UILabel labName = child.Find( "name" ).GetComponent <UILabel>();
			if( i < listTitle.Count )
			{
				labName.text = LanguageManager.Instance.GetLanguage( listTitle[i].titleNameLid );
			}
			else
			{
				labName.text = LanguageManager.Instance.GetLanguage( 694 );
			}
			
			mDicTranOp.Add( i + 1, child );
		}


		// Hides the template row once all clones exist.
		Utils.SetActive( stnode, false );

		// For example, a background of 200 gives 200 - 82 = 118.
		mSpaceH = mSprBk.height - mCellHeight;
	}
	
	protected override List<object> OnGetWndParamList (){	return null; }
	/// <summary>
	/// _params[0] must be the TeamInfo of the member being appointed; OnOpenWindow reads its
	/// guildIdentity.
	/// </summary>
	protected override void OnSetWndParamList (List<object> _params ){mOperateTeam = (TeamInfo)_params[0];}
	protected override void OnOperateRelatedWindow (){}
	protected override void OnOpenWindow ()
	{
		int num = 0;

		int opgIdentity = MyTeamInfo.Instance.guildIdentity;
		int opedIdentity = mOperateTeam.guildIdentity;

		foreach( KeyValuePair<int, Transform> kvp in mDicTranOp)
		{
			if( GuildManager.Instance.IsVaildGuildTitleOperate( opgIdentity, opedIdentity, kvp.Key) )
			{
				Utils.SetActive( kvp.Value, true );
				// Visible rows are packed with no gaps: the first goes at 0, the second at 82, the
				// third at 164.
				Utils.SetLocalPositionY( kvp.Value, num * mCellHeight );
				++num;
			}
			else
			{
				Utils.SetActive( kvp.Value, false );
			}
		}

		mScroll.ResetPosition();

		// At most five rows add height: with mSpaceH 118, three rows give 3*82+118 = 364 and eight
		// rows give 5*82+118 = 528.
		mSprBk.height = (int)(Mathf.Min( num, 5) * mCellHeight + mSpaceH);
	}
	
	protected override void OnCloseWindow (){}
	protected override void OnRegisterEvent (){}
	protected override void OnUnRegister (){}
	protected override void OnUpdate (){}


	void OnClickAppoint( GameObject _go )
	{
		if (mOperateTeam == null)
		{
			return;
		}

		UIEventListener ev = _go.GetComponent <UIEventListener>();

		int idx = (int)ev.parameter;

		GuildTitleData data = LoaderManager.Instance.GetConfigData <GuildTitleData>(idx);
		// A parameter with no title config, such as the extra row, opens the out-player window for
		// this member.
		if( data == null)
		{
			UIManager.Instance.OpenWindowByParam <GuildOutPlayerWindow>( mOperateTeam.id );
		}
		else if( idx == 1 )
		{
			// Parameter 1 needs confirmation through notice 11, showing the title name and the
			// member name; the request is sent only from the callback.
			GameNotice.ShowNotice( 11, delegate(object obj) {
				MsgManager.Instance.SendGuildIdentitySetReq( mOperateTeam.id, idx);
			}, null, null, LanguageManager.Instance.GetLanguage(data.titleNameLid), mOperateTeam.name);
		}
		else
		{
			MsgManager.Instance.SendGuildIdentitySetReq( mOperateTeam.id, data.id);
		}
		
		// Closes as soon as the action is started, even while the confirmation for parameter 1 is
		// still open.
		UIManager.Instance.CloseWindow <GuildAppointWindow>();

	}
	#endregion

	#region Button Function
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<GuildAppointWindow> (false);
	}
	
	
	
	#endregion
}
