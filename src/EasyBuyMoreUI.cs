/*
 * Row that shows one currency-like value, chosen by its EasyBuyType, with its icon and name taken
 * from the IntegralTableData entry keyed by the type's integer value. RefreshUI fills the row and
 * shows the button only when the entry has an NPC id. The button sends the player's path finder to
 * that NPC, but refuses the two guild currencies while the team has no guild.
 */
using UnityEngine;

public class EasyBuyMoreUI : MonoBehaviour
{

	public UILabel mLabName;
	public UILabel value;
	public UISprite icon;
	public Transform mTrbtn;

	private EasyBuyType mType;

	void Awake ()
	{
	
	}

	public EasyBuyType type {
		get {
			return mType;
		}
		set {
			mType = value;
		}
	}

	public void RefreshUI ()
	{
		IntegralTableData temp = LoaderManager.Instance.GetConfigData<IntegralTableData> ((int)type);
		// With no config entry the row keeps whatever it showed before.
		if (temp == null) {
			return;
		}
		

		icon.SetAtlasAndSpriteName (temp.atlas, temp.icon);
		mLabName.text = LanguageManager.Instance.GetLanguage (temp.nameLid);


		switch (type) {
		case EasyBuyType.vp:
			// Only vp shows a current/max pair; the other types show a single value. A type not in
			// the switch keeps its previous value text.
			value.text = MyTeamInfo.Instance.vp.ToString ("N0") + "/" + MyTeamInfo.Instance.maxVp.ToString ("N0");
			break;
		case EasyBuyType.guildcontribution:
			value.text = MyTeamInfo.Instance.guildContribution.ToString ("N0");
			break;
		case EasyBuyType.guildcup:
			value.text = MyTeamInfo.Instance.GetShopCostValue (DraviLix.ShopCostType.trophy).ToString ("N0");
			break;
		case EasyBuyType.honor:
			value.text = MyTeamInfo.Instance.honor.ToString ("N0");
			break;
		case EasyBuyType.kind:
			value.text = MyTeamInfo.Instance.kindPoint.ToString ("N0");
			break;
		case EasyBuyType.petPoint:
			value.text = MyTeamInfo.Instance.petPoint.ToString ("N0");
			break;
		}
		Utils.SetActive (mTrbtn, temp.npcid != 0);
	}

	public void OnClickBtn ()
	{
		// Guild contribution and guild trophies are refused with a notice while the team has no
		// guild; other types go on to the NPC search.
		if (MyTeamInfo.Instance.guildId == 0) {
			if (mType == EasyBuyType.guildcontribution || mType == EasyBuyType.guildcup) {
				GameNotice.ShowNotice (320);
				return;
			}
		}


		IntegralTableData temp = LoaderManager.Instance.GetConfigData<IntegralTableData> ((int)type);
		if (temp == null) {
			return;
		}
		LevelManager.Instance.GoFinder (temp.npcid);
	}
}
