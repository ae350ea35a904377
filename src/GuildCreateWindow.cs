/*
 * Provides the guild creation dialog. OnOpenWindow loads the creation requirements into data and
 * shows whether the player meets the gold and level requirements. The create button and gold cost
 * are shown only when the level requirement is met. OnClickCreate depends on data already being
 * loaded. It checks the name's display width and the gold, sends the create request, then sends a
 * randomly chosen purpose text and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildCreateWindow : MyWindow {

	#region SERIALIZE

	public UIInput mInputName;

	public UILabel mLabGoldCost;

	public UILabel mLabNeedLevel;

	public UILabel mLabDes;

	public UISprite mSprGoldFlag;

	public UISprite mSprLevelFlag;

	public Transform okBtn;

    /// <summary>
    /// Set in OnOpenWindow and read by OnClickCreate, so the window must be opened before create is
    /// clicked.
    /// </summary>
    private GuildCreateData data;


	protected override void OnInitWindow ()
	{
		mInputName.defaultText = LanguageManager.Instance.GetLanguage(355);
	}

	protected override List <object> OnGetWndParamList (){	return null; }
	protected override void OnSetWndParamList (List<object> _params ){}
	protected override void OnOperateRelatedWindow (){}
	protected override void OnOpenWindow ()
	{
        data = GuildManager.Instance.GetMyGuildCreateData();
        mSprGoldFlag.spriteName = GameUtils.hasEnoughMoney(ShopCostType.gold,data.needGold,false) ? "sign_checkIcon" : "ReadyCheck-NotReady";
        // When the level is too low, okBtn and the cost are hidden and the level requirement label
        // 2840 is shown in their place.
        mSprLevelFlag.spriteName = data.needLevel <= MyTeamInfo.Instance.level ? "sign_checkIcon" : "ReadyCheck-NotReady";
		mLabDes.text = LanguageManager.Instance.GetLanguage(1581);
		mLabNeedLevel.text = LanguageManager.Instance.GetLanguage(2840, data.needLevel);
        mLabGoldCost.text = data.needGold.ToString("N0");
		Utils.SetActive(okBtn, data.needLevel <= MyTeamInfo.Instance.level);
		Utils.SetActive(mLabGoldCost, data.needLevel <= MyTeamInfo.Instance.level);
		Utils.SetActive(mLabNeedLevel, data.needLevel > MyTeamInfo.Instance.level);
	}
	
	protected override void OnCloseWindow (){}
	protected override void OnRegisterEvent (){}
	protected override void OnUnRegister (){}
	protected override void OnUpdate (){}



	#endregion

	#region Button Function

    public void OnClickCreate()
    {
		if( string.IsNullOrEmpty( mInputName.value ) )
		{
			GameNotice.ShowNotice(463, null, null, null);
			return;
		}

		// Counts width units: code values up to 12287 count 1 and higher ones count 2, so a
		// five-letter ASCII name scores 5 and seven characters above 12287 score 14.
		int realLength = 0;
		char[] localChars = mInputName.value.ToCharArray();
		foreach (char localChar in localChars)
		{
			if ((int)localChar <= 12287)
				realLength += 1;
			else
				realLength += 2;
		}
		// Names over 12 units are refused with notice 1002 before any gold check or request.
		if( realLength > 12)
		{
			GameNotice.ShowNotice(1002, null, null, null);
			return;
		}

        // If gold runs short, the method returns with no notice of its own.
        if (!GameUtils.hasEnoughMoney(ShopCostType.gold,data.needGold))
        {
            return;
        }
        GuildCreateReq req = new GuildCreateReq();
		req.guildname = GameUtils.ReplaceToBigSpace( mInputName.value );
		req.guildLanugage = (int)GameSetting.DefaultLanguagePack();
        NetworkManager.Instance.SendMsgToServer<GuildCreateReq>(req);

		//工会宣言处理
		string str = LanguageManager.Instance.GetLanguage(Random.Range(4103, 4105));
		GuildModifyPurposeReq req2 = new GuildModifyPurposeReq();
		req2.purpose = GameUtils.ReplaceToBigSpace( str );
		// Sent right after the create request, without waiting for the server to answer it.
		NetworkManager.Instance.SendMsgToServer<GuildModifyPurposeReq>(req2);
        UIManager.Instance.CloseWindow<GuildCreateWindow>();
    }

    public void OnClickCancel()
    {
        UIManager.Instance.CloseWindow<GuildCreateWindow>();
    }
	#endregion
}
