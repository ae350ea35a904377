/*
 * Lists the available languages as a grid of rows and applies the one picked, for one of three
 * purposes set by the first window parameter: the player's own game language, the guild's
 * language, or a chat language returned through a callback. Each opening builds or reuses one row
 * per LanguageType, wraps it in a LanguageUI and sizes the background to the row count. LanguageUI
 * draws the highlight against the setting that matches the purpose. A gamesetting change on the
 * team redraws the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DraviLix;

public class ChangeLanguageWindow : MyWindow
{
	/// <summary>
	/// Optional callback taken from the second parameter; it is used only in chat mode.
	/// </summary>
	private Action<LanguageType> actionSelect = null;
	public Transform data;
	public Transform now;

	private List<LanguageUI> mListUI = new List<LanguageUI>();
	public UILabel mLabNow;
	public Transform change;
	public SetLnagusgeType openType = SetLnagusgeType.personal;
	public UIScrollView mScroll;
	public UIGrid mGrid;
	public UISprite mSprGridBk;
	protected override void OnInitWindow()
	{
		Utils.SetActive(now,false);
	}

	protected override List<object> OnGetWndParamList()
	{
		return new List<object>()
		{
			this.openType
		};
	}

	/// <summary>
	/// Parameter 0 is required and picks the mode; parameter 1, an Action&lt;LanguageType&gt;, is
	/// read only when present.
	/// </summary>
	protected override void OnSetWndParamList(List<object> _params)
	{
		openType = (SetLnagusgeType)_params[0];
		if (_params.Count > 1)
		{
			actionSelect = (Action<LanguageType>)_params[1];
		}
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	protected override void OnOpenWindow()
	{
		// The child named "Chinese" is the template that missing rows are cloned from.
		Transform _grid = mGrid.transform.Find("Chinese");
		// Rows are re-wrapped on every opening, while the GameObjects themselves are reused by
		// enum name.
		mListUI.Clear();
		if (openType == SetLnagusgeType.personal)
		{

			// Personal mode makes two passes so languages that can be shown come first and are
			// clickable, while the rest follow greyed with their collider off.
			foreach (LanguageType _type in Enum.GetValues(typeof(LanguageType)))
			{

				if (LanguageManager.Instance.CanShow(_type))
				{

					Transform tillTrans = mGrid.transform.Find(_type.ToString());
					if (tillTrans == null)
					{
						GameObject _goCloneTill = Instantiate(_grid.gameObject) as GameObject;

						Utils.SetTransParent(_goCloneTill, mGrid.transform);

						_goCloneTill.name = _type.ToString();
						tillTrans = _goCloneTill.transform;
					}

					//赋值类型
					UIEventListener till = UIEventListener.Get(tillTrans.gameObject);
					Utils.SetGrey(tillTrans, false);
					tillTrans.GetComponent<BoxCollider>().enabled = true;
					till.parameter = _type;
					till.onClick = OnClickChange;
					mListUI.Add(new LanguageUI(tillTrans, _type, openType));
				}
			}

			foreach (LanguageType _type in Enum.GetValues(typeof(LanguageType)))
			{
				if (!LanguageManager.Instance.CanShow(_type))
				{
					Transform tillTrans = mGrid.transform.Find(_type.ToString());
					if (tillTrans == null)
					{
						GameObject _goCloneTill = Instantiate(_grid.gameObject) as GameObject;

						Utils.SetTransParent(_goCloneTill, mGrid.transform);

						_goCloneTill.name = _type.ToString();
						tillTrans = _goCloneTill.transform;
					}

					//赋值类型
					UIEventListener till = UIEventListener.Get(tillTrans.gameObject);
					Utils.SetGrey(tillTrans, true);
					tillTrans.GetComponent<BoxCollider>().enabled = false;
					till.parameter = _type;
					till.onClick = OnClickChange;
					mListUI.Add(new LanguageUI(tillTrans, _type, openType));
				}
			}
		}
		else
		{
			// Guild and chat modes list every language as clickable, with no CanShow filter.
			foreach (LanguageType _type in Enum.GetValues(typeof(LanguageType)))
			{
				Transform tillTrans = mGrid.transform.Find(_type.ToString());
				if (tillTrans == null)
				{
					GameObject _goCloneTill = Instantiate(_grid.gameObject) as GameObject;

					Utils.SetTransParent(_goCloneTill, mGrid.transform);

					_goCloneTill.name = _type.ToString();
					tillTrans = _goCloneTill.transform;
				}


				//赋值类型
				UIEventListener till = UIEventListener.Get(tillTrans.gameObject);
				Utils.SetGrey(tillTrans, false);
				tillTrans.GetComponent<BoxCollider>().enabled = true;
				till.parameter = _type;
				till.onClick = OnClickChange;
				mListUI.Add(new LanguageUI(tillTrans, _type, openType));
			}
		}

		mGrid.Reposition();
		RefreshChange();
	}

	protected override void OnCloseWindow()
	{
	}

	protected override void OnRegisterEvent()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange += OnAttributeChange;
	}

	protected override void OnUnRegister()
	{
		MyTeamInfo.Instance.actionTeamAttributeChange -= OnAttributeChange;
	}

	protected override void OnUpdate()
	{
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<ChangeLanguageWindow>();
	}

	// 切换语言
	private void OnClickChange(GameObject _go)
	{
		// The language was stored in the listener's parameter when the row was set up.
		UIEventListener _listener = UIEventListener.Get(_go);
		LanguageType _type = (LanguageType)_listener.parameter;
		switch (openType)
		{
			case SetLnagusgeType.personal:
				{
					// Picking the current game language does nothing; any other choice sends the
					// request, and after confirmation 997 the language is stored and the game
					// restarts at LaunchStage with changelanguage set.
					if (GameSetting.languagePackage != _type)
					{
						MsgManager.Instance.SendChangeLanguageReq((int)_type);
						GameNotice.ShowNotice(997,_ => 
						{
							LaunchChangeArgs _args = new LaunchChangeArgs();
							_args.changelanguage = true;
							GameSetting.languagePackage = _type;
							MainGame.Instance.ChangeStage<LaunchStage>(null, _args);
						});
					}
				}
				break;
			case SetLnagusgeType.guild:
				{
					GuildManager.Instance.SendGuildLanaguage((int)_type);
					UIManager.Instance.CloseWindow<ChangeLanguageWindow>();
				}
				break;
			case SetLnagusgeType.chat:
				{
					if (actionSelect != null)
					{
						actionSelect(_type);
					}

					UIManager.Instance.CloseWindow<ChangeLanguageWindow>();
				}
				break;
		}
	}

	/// <summary>
	/// The grid holds 3 per row, so the row count is rounded up; 7 rows of items give 3 rows, and
	/// with cellHeight 50 the background height is 155.
	/// </summary>
	private void RefreshChange()
	{

		foreach (LanguageUI _ui in mListUI)
		{
			_ui.Refresh();
		}

		int _gridCount = 0;
		if (mListUI.Count % 3 == 0)
		{
			_gridCount = mListUI.Count / 3;
		}
		else
		{
			_gridCount = mListUI.Count / 3 + 1;
		}

		mSprGridBk.height = (int)(mGrid.cellHeight * _gridCount) + 5;
	}

	public enum SetLnagusgeType
	{
		personal,
		guild,
		chat
	}

	/// <summary>
	/// Holds one row's labels and decides which of them shows for its language and mode.
	/// </summary>
	class LanguageUI
	{
		Transform select;
		UILabel name;
		UILabel mLabSelectNow;
		LanguageType mType;
		SetLnagusgeType mSetType;
		public LanguageUI(Transform _tr, LanguageType _type, SetLnagusgeType _setType)
		{
			this.name = _tr.Find("name").GetComponent<UILabel>();
			select = _tr.Find("select");
			mLabSelectNow = select.Find("name").GetComponent<UILabel>();
			mLabSelectNow.color = GameUtils.blueBtnTextColor;
			mType = _type;
			this.mSetType = _setType;

		}

		public void Refresh()
		{

			string _name = LoaderManager.Instance.GetLanguageText(mType);
			// The Arabic name goes through ForceFix only when the game is not already running in
			// Arabic.
			if (mType == LanguageType.Arabic && GameSetting.languagePackage != LanguageType.Arabic)
			{
				_name = GameArabicSupport.ForceFix(_name);
			}
			name.text = _name;
			mLabSelectNow.text = LoaderManager.Instance.GetLanguageText(mType);
			// The active language's row shows the select frame and its label and hides the plain
			// name; other rows show the reverse.
			switch (mSetType)
			{
				case SetLnagusgeType.personal:
					{
						Utils.SetActive(select, mType == GameSetting.languagePackage);
						Utils.SetActive(mLabSelectNow, mType == GameSetting.languagePackage);
						Utils.SetActive(name, mType != GameSetting.languagePackage);
					}
					break;
				case SetLnagusgeType.guild:
					{
						// Guild mode compares against the guild's stored language number, so the
						// enum is cast to int.
						Utils.SetActive(select, (int)mType == GuildManager.Instance.GetMyGuild().guildLanguage);
						Utils.SetActive(mLabSelectNow, (int)mType == GuildManager.Instance.GetMyGuild().guildLanguage);
						Utils.SetActive(name, (int)mType != GuildManager.Instance.GetMyGuild().guildLanguage);
					}
					break;
				case SetLnagusgeType.chat:
					{
						Utils.SetActive(select, mType == GameSetting.chatChannelLanguageType);
						Utils.SetActive(mLabSelectNow, mType == GameSetting.chatChannelLanguageType);
						Utils.SetActive(name, mType != GameSetting.chatChannelLanguageType);
					}
					break;
				default:
					break;
			}
			


		}

	}

	private void OnAttributeChange(TeamAttribute _attri, int _old, int _new)
	{
		switch (_attri)
		{
			case TeamAttribute.gamesetting:
				RefreshChange();
				break;
		}
	}

}
