/*
 * Shows the guild donation options and sends a donation request for the one the player clicks.
 * OnInitWindow takes each GuildDonationData config, finds its matching child node under "data",
 * fills in the rewards and cost, and attaches the config to that node's button. OnClickDonation
 * reads that config back from the button and checks the daily and currency limits before sending
 * GuildContributionReq. A team-attribute listener is added on register and removed on unregister.
 */
using UnityEngine;
using DraviLix;
using System.Collections.Generic;
public class GuildDonationWindow : MyWindow {

	#region SERIALIZE

	protected override void OnInitWindow ()
	{
		Transform data = transform.Find("data");
		List<GuildDonationData> dataList = LoaderManager.Instance.GetAllConfigData <GuildDonationData>();
		
		foreach( GuildDonationData d in dataList)
		{
			// A config whose "op" + id node does not exist in the layout is skipped, so only the
			// prebuilt slots are used.
			Transform op = data.Find("op"+d.id);
			if(op == null)
				continue;
			
			Transform trButton = op.Find ("op");
			
			UIEventListener ev = UIEventListener.Get (trButton.gameObject);
			// The config object itself becomes the button parameter, and OnClickDonation casts it
			// back.
			ev.parameter = d;
			ev.onClick = OnClickDonation;

			UILabel labCo = op.Find ("contribution/value").GetComponent <UILabel>();
			labCo.text = "+" + d.contribution;

			UILabel labFo = op.Find ("founds/value").GetComponent <UILabel>();
			labFo.text = "+" + d.founds;

			UILabel labBo = op.Find ("boom/value").GetComponent <UILabel>();
			labBo.text = "+" + d.boom;

			UISprite spriteType = op.Find("cost").GetComponent <UISprite>();
			UILabel labCost = op.Find ("cost/value").GetComponent <UILabel>();

			// Gold takes priority: an option with any needGold is shown with gold, and any other
			// is shown with money.
			if( d.needGold > 0)
			{
				spriteType.spriteName = GameUtils.GetTeamAttributeSpriteName( TeamAttribute.gold );
				labCost.text = d.needGold.ToString();
			}
			else
			{
				spriteType.spriteName = GameUtils.GetTeamAttributeSpriteName( TeamAttribute.money );
				labCost.text = d.needMoney.ToString();
			}
		}
	}
	
	protected override List <object> OnGetWndParamList (){	return null; }
	protected override void OnSetWndParamList (List<object> _params ){}
	protected override void OnOperateRelatedWindow (){}
	protected override void OnOpenWindow () {}
	protected override void OnCloseWindow (){}
	protected override void OnRegisterEvent () { MyTeamInfo.Instance.actionTeamAttributeChange += OnTeamAttributeChange; }
	/// <summary>
	/// Removing the handler here stops the MyTeamInfo singleton from keeping a reference to a
	/// closed window.
	/// </summary>
	protected override void OnUnRegister () { MyTeamInfo.Instance.actionTeamAttributeChange -= OnTeamAttributeChange; }
	protected override void OnUpdate (){}



	void OnClickDonation(GameObject _go)
	{
		UIEventListener ev = _go.GetComponent <UIEventListener>();
		GuildDonationData data = ev.parameter as GuildDonationData;
		if( data != null)
		{
			// Gold donations are refused with notice 18 when guildDonationCount is above zero;
			// money donations skip this check.
			if( data.needGold > 0 && MyTeamInfo.Instance.guildDonationCount > 0)
			{
				GameNotice.ShowNotice(18, null, null, null);
				return ;
			}

			if( !GameUtils.hasEnoughMoney(DraviLix.ShopCostType.gold, data.needGold))
			{
				GameNotice.ShowNotice(4, null, null, null);
				return ;
			}
			
			if( data.needMoney > MyTeamInfo.Instance.money )
			{
				GameNotice.ShowNotice(210, null, null, null);
				return ;
			}

			GuildContributionReq req = new GuildContributionReq();
			// Only the config id goes to the server; costs and rewards come from the shared
			// config.
			req.typeid = data.id;
			NetworkManager.Instance.SendMsgToServer <GuildContributionReq>( req );
		}

	}
	void OnTeamAttributeChange( TeamAttribute _attr, int _old, int _now)
	{
	}
	#endregion

	#region Button Function
	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<GuildDonationWindow> (false);
	}

	#endregion
}
