/*
 * Renames either a partner or the player's guild, depending on which object the window was opened
 * with. Opening shows the current name and the cost of renaming. OnChangeName checks the input for
 * emptiness, a repeat of the current name, length and funds, then sends the matching rename
 * request. The window stays open until the server reports the new name through a team or guild
 * attribute change, which closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class ChangeNameWindow : MyWindow
{
   
    public UIInput mInput;
    public UILabel mLabNameCost;
    public UILabel mLabel;
    public UISprite mSprCostIcon;

    private PartnerInfo mPartner = null;
    private GuildInfo mGuildInfo = null;
    protected override void OnInitWindow()
    {
       
    }

    protected override List<object> OnGetWndParamList()
    {
        // Returns whichever target is set, partner first, so the window can be reopened with the
        // same parameter.
        return new List<object>() { mPartner != null ? (object)mPartner : mGuildInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // Anything that is not a PartnerInfo is cast to GuildInfo.
        if(_params[0] is PartnerInfo)
        {
            mPartner = (PartnerInfo)_params[0];
        }
        else
        {
            mGuildInfo = (GuildInfo)_params[0];
        }
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
       
        if(mPartner!=null)
        {
            mInput.value = mPartner.name;

            // Master and other partners differ in label text, cost and cost type, all taken from
            // GameParamData.
            mLabel.text = mPartner.isMasterPartner ? LanguageManager.Instance.GetLanguage(3486) : LanguageManager.Instance.GetLanguage(3487);
            mLabNameCost.text = mPartner.isMasterPartner ? GameParamData.Instance.masterRenameCost.ToString("N0") : GameParamData.Instance.partnerRenameCost.ToString("N0");
            GameUtils.SetShopCostTypeIcon(mSprCostIcon, (ShopCostType)(mPartner.isMasterPartner ? GameParamData.Instance.masterRenameCostType : GameParamData.Instance.partnerRenameCostType));
        }
        if(mGuildInfo != null)
        {
            mInput.value = mGuildInfo.name;
            mLabel.text = LanguageManager.Instance.GetLanguage(751);
            GuildCreateData _createData = mGuildInfo.GetCreateData();
            // With no create data the guild cost label is left empty.
            mLabNameCost.text = _createData != null ? _createData.changeMoney.ToString(): string.Empty; 
            GameUtils.SetShopCostTypeIcon(mSprCostIcon, (ShopCostType)GameParamData.Instance.masterRenameCostType);
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        MyTeamInfo.Instance.actionTeamStringAttributeChange += OnTeamStringAttributeChange;
		GuildManager.Instance.actionMyGuildAttributeChange += OnGuildAttributeChange;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.actionTeamStringAttributeChange -= OnTeamStringAttributeChange;
		GuildManager.Instance.actionMyGuildAttributeChange -= OnGuildAttributeChange;
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<ChangeNameWindow>();
      
    }

    private void OnTeamStringAttributeChange(TeamAttribute _attr, string _old, string _new)
    {
                switch (_attr)
                {
                      // A name change confirmed by the server closes the window.
                      case TeamAttribute.name:
			              {
				              UIManager.Instance.CloseWindow<ChangeNameWindow>();
			              }
			              break;
                }
    }

	private void OnGuildAttributeChange(GuildInfo _guild,GuildAttribute _attr)
	{
		// Only changes to the player's own guild are handled; other guilds and null are ignored.
		if (_guild == null || _guild.id != MyTeamInfo.Instance.guildId)
		{
			return;
		}
		switch (_attr)
		{
			case GuildAttribute.name:
				{
					UIManager.Instance.CloseWindow<ChangeNameWindow>();
				}
				break;
		}
	}

    public void OnChangeName()
    {
        // An empty name, or one equal to the current name, is rejected with notice 206.
        bool _sameName = mPartner != null ? mInput.value == mPartner.name : mInput.value == mGuildInfo.name;
        if (string.IsNullOrEmpty(mInput.value) || _sameName)
        {
            //发送提示
            GameNotice.ShowNotice(206);
            return;
        }

        // Each character above 0x2FFF counts as 2 and any other as 1, with 12 at most; "abc" plus
        // 5 such characters makes 3 + 10 = 13 and is rejected with notice 1002.
        int _leight = 0;

        foreach (char _char in mInput.value)
        {
            if (_char > 0x2FFF)
            {
                _leight += 2;
            }
            else
            {
                _leight += 1;
            }
        }

        if(_leight > 12)
        {
            GameNotice.ShowNotice(1002);
            return;
        }
        if(mPartner != null)
        {
            if(mPartner.isMasterPartner)
            {
                // The player's balance in the configured currency must cover masterRenameCost, or
                // notice 27 names the missing currency.
                if(MyTeamInfo.Instance.GetShopCostValue((ShopCostType)GameParamData.Instance.masterRenameCostType ) < GameParamData.Instance.masterRenameCost )
                {
                    GameNotice.ShowNotice(27, null, null, null, GameUtils.GetShopCostTypeStringNmae((ShopCostType)GameParamData.Instance.masterRenameCostType));
                   return;
                }
                RenameReq _sendData = new RenameReq();
                // The name goes through ReplaceToBigSpace before it is sent.
                _sendData.name = GameUtils.ReplaceToBigSpace(mInput.value);
                NetworkManager.Instance.SendMsgToServer(_sendData);
            }
            else
            {
                if (MyTeamInfo.Instance.GetShopCostValue((ShopCostType)GameParamData.Instance.partnerRenameCostType) < GameParamData.Instance.partnerRenameCost)
                {
                    GameNotice.ShowNotice(27, null, null, null, GameUtils.GetShopCostTypeStringNmae((ShopCostType)GameParamData.Instance.partnerRenameCostType));
                    return;
                }
                PartnerRenameReq _sendData = new PartnerRenameReq();
                _sendData.id = mPartner.id;
                _sendData.name = GameUtils.ReplaceToBigSpace(mInput.value);
                NetworkManager.Instance.SendMsgToServer(_sendData);
            }
        }
        else  if(mGuildInfo != null)
        {
            GuildCreateData _createData = mGuildInfo.GetCreateData();
            // Without create data no request is sent; otherwise the money check runs with its
            // third argument set to true before the request goes out.
            if(_createData != null)
            {
                bool _res = GameUtils.hasEnoughMoney(ShopCostType.money , _createData.changeMoney, true);
                if(!_res)
                {
                    return;
                }
                ChangeGuildNameReq _sendData = new ChangeGuildNameReq();
                _sendData.name = GameUtils.ReplaceToBigSpace(mInput.value);
                NetworkManager.Instance.SendMsgToServer(_sendData);
            }
        }      
    }
}
