/*
 * A head-bar icon for the current cross-server king fight: it shows the fight's icon and either
 * fixed text during the fight or a countdown otherwise. The fight info is fetched on open and
 * again on each state update, which also opens the matching window when a fight starts. Update
 * rewrites the countdown every frame from the cached info.
 */
using UnityEngine;
using DraviLix;

public class PvpActivityHeadUI : MonoBehaviour, IMasterUI
{
	private UILabel mLabCD = null;
	private UISprite mSprIcon = null;

	private KingFightInfo mKingFightInfo = null;
	private void Awake()
	{
		mSprIcon = transform.Find("icon").GetComponent<UISprite>();
		mLabCD = transform.Find("cd").GetComponent<UILabel>();
	}

	public void OnOpen()
	{
		mKingFightInfo = PvpActivityManager.Instance.GetCurKingFightInfo();
		RefreshState();
	}
	
	public void OnRegisterEvent()
	{
		PvpActivityManager.Instance.actionPvpServerActivityStateUpdate += OnPvpServerActivityStateUpdate;
	}
	
	public void OnUnRegister()
	{
		PvpActivityManager.Instance.actionPvpServerActivityStateUpdate -= OnPvpServerActivityStateUpdate;
	}
	
	private void RefreshState()
	{
		if(mKingFightInfo == null)
		{
			return;
		}
		// During the fight the label shows fixed text; in every other state it is switched on and
		// Update fills it.
		mSprIcon.spriteName = mKingFightInfo.icon;
		switch(mKingFightInfo.fightState)
		{
		case CrossKingFightState.fight:
			mLabCD.text = LanguageManager.Instance.GetLanguage(4938);
			break;

		default:
			Utils.SetActive(mLabCD, true);
			break;
		}
	}

	public void OnClickIcon()
	{
		UIManager.Instance.OpenWindow<PvpMatchingWindow>(false);
	}

	public void OnPvpServerActivityStateUpdate(PvpServerActivity _type, CrossKingFightState _state)
	{
		// A fight that has ended is no longer current, so the cached one is kept to show its end.
		mKingFightInfo = PvpActivityManager.Instance.GetCurKingFightInfo() ?? mKingFightInfo;
		RefreshState();
		if(_state == CrossKingFightState.start)
		{
			// The matching window opens by itself only when the new state is start.
			UIManager.Instance.OpenWindow<PvpMatchingWindow>(false);
		}
	}

	private void Update()
	{
		// Runs only when the label is active, a fight is cached and it is not in the fight state.
		if(mLabCD.gameObject.activeSelf && mKingFightInfo != null && (mKingFightInfo.fightState != CrossKingFightState.fight))
		{
			int time = mKingFightInfo.leftTime;
			if(mKingFightInfo.fightState == CrossKingFightState.end)
			{
				// Seconds become mm:ss, e.g. 125 gives "02:05"; after the end the time is wrapped
				// in text key s1599.
				mLabCD.text = LanguageManager.Instance.GetLanguage(LanguageKey.s1599, (time / 60).ToString("00") + ":" + (time % 60).ToString("00"));
			}
			else
			{
				mLabCD.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
			}
		}
	}
}
