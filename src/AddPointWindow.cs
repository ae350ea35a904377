/*
 * Lets the player spread a partner's free growth points over five point attributes, preview the
 * resulting stats and send the allocation to the server. OnInitWindow builds one AddPointUI row
 * per point attribute and one AttributeUI row per child of attritr. The pending allocation lives
 * in each row's addPoint, and mLeftPoint holds the points still unassigned, both in display units,
 * which are server values divided by GameUtils.pointBase. OnReset reloads the partner's values and
 * RefreshCurUI recomputes the preview and button states after every change. The partner must be
 * set through OnSetWndParamList before the window opens, because OnReset reads mPartnerInfo
 * without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime;
using DraviLix;
public class AddPointWindow : MyWindow
{
	/// <summary>
	/// One point-attribute row. It expects child objects named "name", "value", "add" and "sub",
	/// and it reports clicks through its actions instead of changing window state itself.
	/// </summary>
	private class AddPointUI
	{
		public Action<Transform, DraviLix.WinAttributeType> actionClickAttributeName;

		public Action<DraviLix.WinAttributeType, bool, bool> actionClickPoint;

		public Action<DraviLix.WinAttributeType, bool, bool> actionPressPoint;

		private DraviLix.WinAttributeType mWinAttributeType;

		private Transform mTr;

		private UILabel mLabValue;

		private Transform mTrAdd;

		private Transform mTrSub;

		/// <summary>
		/// Points already committed on the partner, in display units.
		/// </summary>
		protected int mNowPoint;

		/// <summary>
		/// Points added in this session but not yet saved. AddPoint never lets this drop below
		/// zero.
		/// </summary>
		protected int mAddPoint;

		public int addPoint
		{
			get
			{
				return this.mAddPoint;
			}
		}

		public int sumPoint
		{
			get
			{
				return this.mNowPoint + this.mAddPoint;
			}
		}

		/// <summary>
		/// The add and sub buttons share one click handler and one press handler, and the
		/// listener's boolean parameter (true for add, false for sub) tells them apart.
		/// </summary>
		public AddPointUI(DraviLix.WinAttributeType _type, Transform _tr)
		{
			this.mWinAttributeType = _type;
			this.mTr = _tr;
			UILabel component = _tr.Find("name").GetComponent<UILabel>();
			component.text = LanguageManager.Instance.GetAttribueName(_type);
			UIEventListener nameListener = UIEventListener.Get(component.gameObject);
			nameListener.onClick = new UIEventListener.VoidDelegate(this.OnClickAttributeName);
			this.mLabValue = _tr.Find("value").GetComponent<UILabel>();
			this.mTrAdd = _tr.Find("add");
			UIEventListener addListener = UIEventListener.Get(this.mTrAdd.gameObject);
			addListener.parameter = true;
			addListener.onClick = new UIEventListener.VoidDelegate(this.OnClickPoint);
			addListener.onPress = new UIEventListener.BoolDelegate(this.OnPressPoint);
			this.mTrSub = _tr.Find("sub");
			UIEventListener subListener = UIEventListener.Get(this.mTrSub.gameObject);
			subListener.parameter = false;
			subListener.onClick = new UIEventListener.VoidDelegate(this.OnClickPoint);
			subListener.onPress = new UIEventListener.BoolDelegate(this.OnPressPoint);
		}

		public void ReSetPoint(int _now, int _add)
		{
			this.mNowPoint = _now;
			this.mAddPoint = _add;
			this.RefreshText();
		}

		/// <summary>
		/// A change that would make the pending amount negative is dropped entirely, not clamped.
		/// For example, with 3 pending, AddPoint(-10) leaves it at 3.
		/// </summary>
		public void AddPoint(int _add)
		{
			if (this.mAddPoint + _add < 0)
			{
				return;
			}
			this.mAddPoint += _add;
			this.RefreshText();
		}

		/// <summary>
		/// Shows committed plus pending. The sub button is visible and the value is green only
		/// while something is pending, so points that are already saved can't be removed here.
		/// </summary>
		protected void RefreshText()
		{
			this.mLabValue.text = (this.mNowPoint + this.mAddPoint).ToString();
			if (this.mAddPoint <= 0)
			{
				this.ShowSubPoint(false);
				this.mLabValue.color = GameUtils.RgbToColor(95f, 77f, 23f);
			}
			else
			{
				this.ShowSubPoint(true);
				this.mLabValue.color = GameUtils.greenColor;
			}
		}

		public void ShowAddPoint(bool _show)
		{
			Utils.SetActive(this.mTrAdd, _show);
		}

		protected void ShowSubPoint(bool _show)
		{
			Utils.SetActive(this.mTrSub, _show);
		}

		protected void OnClickAttributeName(GameObject _go)
		{
			if (this.actionClickAttributeName != null)
			{
				this.actionClickAttributeName(this.mTr, this.mWinAttributeType);
			}
		}

		/// <summary>
		/// Passes false as the press flag, but OnAddPoint ignores that argument and reads the
		/// window's press field instead.
		/// </summary>
		protected void OnClickPoint(GameObject _go)
		{
			UIEventListener component = _go.GetComponent<UIEventListener>();
			bool add = (bool)component.parameter;
			if (this.actionClickPoint != null)
			{
				this.actionClickPoint(this.mWinAttributeType, add, false);
			}
		}

		/// <summary>
		/// Fires on both press-down and release, with _bpress true or false, and the window uses it
		/// to start or stop auto-repeat.
		/// </summary>
		protected void OnPressPoint(GameObject _go, bool _bpress)
		{
			UIEventListener component = _go.GetComponent<UIEventListener>();
			bool b = (bool)component.parameter;
			if (this.actionPressPoint != null)
			{
				this.actionPressPoint(this.mWinAttributeType, b, _bpress);
			}
		}
	}

	/// <summary>
	/// A read-only stat row that shows the previewed total of one attribute. The row's own
	/// transform carries the name label, and it also has "value" and "icon" children.
	/// </summary>
	private class AttributeUI
	{
		public Action<Transform, DraviLix.WinAttributeType> actionClickAttributeName;

		private DraviLix.WinAttributeType mAttri;

		private Transform mTr;

		private UILabel mLabValue;

		private UISprite icon;

		public AttributeUI(DraviLix.WinAttributeType _wt, Transform _tr)
		{
			this.mAttri = _wt;
			this.mTr = _tr;
			UILabel component = _tr.GetComponent<UILabel>();
			component.text = LanguageManager.Instance.GetAttribueName(_wt);
			UIEventListener listener = UIEventListener.Get(component.gameObject);
			listener.onClick = new UIEventListener.VoidDelegate(this.OnClickAttributeName);
			this.mLabValue = _tr.Find("value").GetComponent<UILabel>();
			this.icon = _tr.Find("icon").GetComponent<UISprite>();
		}

		/// <summary>
		/// _add is the previewed change from the pending points. The text is formatted from the
		/// total, and the icon comes from AttributeParamData config keyed by the enum's name.
		/// </summary>
		public void SetInfo(int _now, int _add)
		{
			int _value = _now + _add;
			string attributeStringValue = GameUtils.GetAttributeStringValue(this.mAttri, _value);
			this.mLabValue.text = attributeStringValue;
			AttributeParamData stringConfigData = LoaderManager.Instance.GetStringConfigData<AttributeParamData>(this.mAttri.ToString());
			this.icon.spriteName = stringConfigData.icon;
			if (_add > 0)
			{
				this.mLabValue.color = GameUtils.greenColor;
			}
			else
			{
				this.mLabValue.color = GameUtils.RgbToColor(95f, 77f, 23f);
			}
		}

		/// <summary>
		/// Opens a tips window with the attribute's description, placed slightly above this row.
		/// </summary>
		protected void OnClickAttributeName(GameObject _go)
		{
			UIEventListener component = _go.GetComponent<UIEventListener>();
			UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>
			{
				Utils.GetOffPosition(this.mTr, this.mTr) + new Vector3(0f, 10f, 0f),
				GameUtils.GetAttributeDes(this.mAttri)
			}, false);
		}
	}

	private PartnerInfo mPartnerInfo;

	/// <summary>
	/// Filled in OnInitWindow, keyed by the enum parsed from each child name under attritr.
	/// </summary>
	private Dictionary<DraviLix.WinAttributeType, AddPointWindow.AttributeUI> mDicAttributeUI = new Dictionary<DraviLix.WinAttributeType, AddPointWindow.AttributeUI>();

	private Dictionary<DraviLix.WinAttributeType, AddPointWindow.AddPointUI> mDicAddPointUI = new Dictionary<DraviLix.WinAttributeType, AddPointWindow.AddPointUI>();

	public Transform mTrTuiJian;

	public Transform mTrCancelTuiJian;

	public UILabel mLabFreepoint;

	public Transform mTrBaocunbtn;

	public Transform mTrRetSetPointBtn;

	public Transform attritr;

	public Transform righttr;

	public Transform pointtr;

	public GameObject stgo;

	/// <summary>
	/// The five point attributes that can receive points. This list decides which rows are created
	/// and which values OnReset sums to enable the reset button.
	/// </summary>
	private List<DraviLix.WinAttributeType> pointAttribute = new List<DraviLix.WinAttributeType>
	{
		DraviLix.WinAttributeType.tilipoint,
		DraviLix.WinAttributeType.jinshengpoint,
		DraviLix.WinAttributeType.liliangpoint,
		DraviLix.WinAttributeType.lingqiaopoint,
		DraviLix.WinAttributeType.sudupoint
	};

	/// <summary>
	/// Accumulated only while a press is repeating.
	/// </summary>
	private float mTime;

	/// <summary>
	/// Time since the last press or release event. Auto-repeat starts only after this passes 0.5
	/// seconds.
	/// </summary>
	private float mEnterPress;

	private bool press;

	/// <summary>
	/// Countdown between repeated steps while a button is held.
	/// </summary>
	private float mLimitTime = 0.2f;

	/// <summary>
	/// Unassigned points in display units. OnAddPoint and OnClickTuiJianAdd lower it, and OnReset
	/// restores it from the partner.
	/// </summary>
	private int mLeftPoint;

	/// <summary>
	/// The attribute and direction of the button being held, stored by OnPressPoint for OnUpdate.
	/// </summary>
	private DraviLix.WinAttributeType mwb;

	private bool madd;

	protected override void OnInitWindow()
	{
		Utils.SetActive(this.mTrCancelTuiJian, false);
		foreach (Transform t in this.attritr)
		{
			// Child names must match a WinAttributeType name, ignoring case. Enum.Parse throws on
			// any other name.
			DraviLix.WinAttributeType wa = (DraviLix.WinAttributeType)Enum.Parse(typeof(DraviLix.WinAttributeType), t.name, true);
			AddPointWindow.AttributeUI aus = new AddPointWindow.AttributeUI(wa, t);
			aus.actionClickAttributeName = new Action<Transform, DraviLix.WinAttributeType>(this.OnShowAttributeTips);
			this.mDicAttributeUI.Add(wa, new AddPointWindow.AttributeUI(wa, t));
		}
		foreach (DraviLix.WinAttributeType type in this.pointAttribute)
		{
			// If a row is missing under pointtr, it is cloned from the stgo template and given the
			// attribute's name.
			Transform transform = this.pointtr.Find(type.ToString());
			if (transform == null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.stgo) as GameObject;
				gameObject.name = type.ToString();
				Utils.SetTransParent(gameObject, this.pointtr);
				transform = gameObject.transform;
			}
			AddPointWindow.AddPointUI addPointUI = new AddPointWindow.AddPointUI(type, transform);
			addPointUI.actionClickAttributeName = new Action<Transform, DraviLix.WinAttributeType>(this.OnShowAttributeTips);
			addPointUI.actionClickPoint = new Action<DraviLix.WinAttributeType, bool, bool>(this.OnAddPoint);
			addPointUI.actionPressPoint = new Action<DraviLix.WinAttributeType, bool, bool>(this.OnPressPoint);
			this.mDicAddPointUI.Add(type, addPointUI);
		}
	}

	protected override List<object> OnGetWndParamList()
	{
		return new List<object>
		{
			this.mPartnerInfo
		};
	}

	/// <summary>
	/// Expects the PartnerInfo as the first entry, the same shape that OnGetWndParamList returns.
	/// </summary>
	protected override void OnSetWndParamList(List<object> _params)
	{
		this.SetPartnerInfo((PartnerInfo)_params[0]);
	}

	protected override void OnOperateRelatedWindow()
	{
	}

	/// <summary>
	/// Any pending allocation from an earlier opening is dropped here.
	/// </summary>
	protected override void OnOpenWindow()
	{
		this.OnReset();
	}

	protected override void OnCloseWindow()
	{
	}

	protected override void OnRegisterEvent()
	{
	}

	/// <summary>
	/// Passing null unsubscribes from the current partner and team events.
	/// </summary>
	protected override void OnUnRegister()
	{
		this.SetPartnerInfo(null);
	}

	/// <summary>
	/// Holding a button repeats OnAddPoint about every 0.2 seconds once it has been held for more
	/// than 0.5 seconds. OnPressPoint resets mEnterPress, so each new press starts the 0.5 second
	/// delay again.
	/// </summary>
	protected override void OnUpdate()
	{
		this.mEnterPress += Time.deltaTime;
		if (this.press && this.mEnterPress > 0.5f)
		{
			this.mTime += Time.deltaTime;
			this.mLimitTime -= Time.deltaTime;
			if (this.mLimitTime < 0f)
			{
				this.mLimitTime = 0.2f;
				this.OnAddPoint(this.mwb, this.madd, this.press);
			}
		}
	}

	public void OnClickClose()
	{
		UIManager.Instance.CloseWindow<AddPointWindow>(false);
	}

	/// <summary>
	/// Drops the previous partner's subscriptions before it stores the new one, so handlers don't
	/// pile up when the partner changes. The team success handler is subscribed only while a
	/// partner is set.
	/// </summary>
	public void SetPartnerInfo(PartnerInfo _partnerinfo)
	{
		this.OnClearRegisterEvent();
		this.mPartnerInfo = _partnerinfo;
		if (this.mPartnerInfo != null)
		{
			this.mPartnerInfo.actionAttributeChange += new Action<DraviLix.WinAttributeType, int, int>(this.OnAttributeChange);
			MyTeamInfo.Instance.actionAddPointUpdateSuccess += new Action(this.AddPointUpdateSuccess);
		}
	}

	public void OnClearRegisterEvent()
	{
		if (this.mPartnerInfo != null)
		{
			this.mPartnerInfo.actionAttributeChange -= new Action<DraviLix.WinAttributeType, int, int>(this.OnAttributeChange);
			MyTeamInfo.Instance.actionAddPointUpdateSuccess -= new Action(this.AddPointUpdateSuccess);
		}
	}

	/// <summary>
	/// Restores each row to the partner's committed points with nothing pending, then refreshes the
	/// preview.
	/// </summary>
	private void OnReset()
	{
		// Integer division drops any remainder. With a pointBase of 100, a freeePoint of 250 gives
		// 2 usable points.
		this.mLeftPoint = this.mPartnerInfo.freeePoint / GameUtils.pointBase;
		foreach (KeyValuePair<DraviLix.WinAttributeType, AddPointWindow.AddPointUI> pair in this.mDicAddPointUI)
		{
			int point = this.mPartnerInfo.GetPoint(pair.Key);
			int ref_point = point / GameUtils.pointBase;
			pair.Value.ReSetPoint(ref_point, 0);
		}
		// This sum uses raw server values. Reset is enabled only when at least one of the five
		// attributes holds committed points.
		int usedPoint = 0;
		foreach (DraviLix.WinAttributeType type in this.pointAttribute)
		{
			usedPoint += this.mPartnerInfo.GetPoint(type);
		}
		if (usedPoint <= 0)
		{
			Utils.SetGrey(this.mTrRetSetPointBtn, true);
			this.mTrRetSetPointBtn.GetComponent<UIButton>().enabled = false;
		}
		else
		{
			this.mTrRetSetPointBtn.GetComponent<UIButton>().enabled = true;
			Utils.SetGrey(this.mTrRetSetPointBtn, false);
		}
		this.RefreshCurUI();
	}

	/// <summary>
	/// Ends auto-repeat when no points are left and hides every add button in that case.
	/// </summary>
	private void RefreshCurUI()
	{
		if (this.mLeftPoint <= 0)
		{
			this.press = false;
		}
		int count = 0;
		Dictionary<DraviLix.WinAttributeType, int> dicAddPoint = new Dictionary<DraviLix.WinAttributeType, int>();
		foreach (KeyValuePair<DraviLix.WinAttributeType, AddPointWindow.AddPointUI> pair in this.mDicAddPointUI)
		{
			pair.Value.ShowAddPoint(this.mLeftPoint > 0);
			// The preview needs server units, so pending display points are multiplied back by
			// pointBase.
			dicAddPoint.Add(pair.Key, pair.Value.addPoint * GameUtils.pointBase);
			if (this.mDicAddPointUI[pair.Key].addPoint > 0)
			{
				count++;
			}
		}
		// With nothing pending, save is disabled and the recommend button is shown. Otherwise save
		// is enabled and the cancel button replaces recommend.
		if (count == 0)
		{
			Utils.SetActive(this.mTrCancelTuiJian, false);
			Utils.SetActive(this.mTrTuiJian, true);
			Utils.SetGrey(this.mTrBaocunbtn, true);
			this.mTrBaocunbtn.GetComponent<UIButton>().enabled = false;
			this.mTrBaocunbtn.GetComponent<UIButtonScale>().enabled = false;
		}
		else
		{
			this.mTrBaocunbtn.GetComponent<UIButton>().enabled = true;
			this.mTrBaocunbtn.GetComponent<UIButtonScale>().enabled = true;
			Utils.SetGrey(this.mTrBaocunbtn, false);
			Utils.SetActive(this.mTrCancelTuiJian, true);
			Utils.SetActive(this.mTrTuiJian, false);
		}
		// Each stat row shows the partner's current value plus the difference that the pending
		// points would make.
		WinAttributeSet winAttributeSet = this.mPartnerInfo.TryCalculaAttributeSet(dicAddPoint);
		foreach (KeyValuePair<DraviLix.WinAttributeType, AddPointWindow.AttributeUI> pair in this.mDicAttributeUI)
		{
			int value = this.mPartnerInfo.GetValue(pair.Key);
			int attributeValue = winAttributeSet.GetAttributeValue(pair.Key);
			pair.Value.SetInfo(value, attributeValue);
		}
		this.mLabFreepoint.text = this.mLeftPoint.ToString();
	}

	private void OnShowAttributeTips(Transform _tr, DraviLix.WinAttributeType type)
	{
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>
		{
			Utils.GetOffPosition(_tr, base.transform) + new Vector3(0f, 40f, 0f),
			GameUtils.GetAttributeDes(type)
		}, false);
	}

	/// <summary>
	/// Every call plays a sound, even when no points are left to add.
	/// </summary>
	private void OnAddPoint(DraviLix.WinAttributeType _wt, bool _add, bool _press)
	{
		SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
		// The argument is overwritten, so only the held-button state picks the larger step.
		_press = this.press;
		// Adding with no points left shows a notice and changes nothing.
		if (this.mLeftPoint <= 0 && _add)
		{
			GameNotice.ShowNotice(86, null, null, null, new object[0]);
			return;
		}
		// While held, adding uses steps of 10 as long as at least 10 points remain, then steps of
		// 1. Removing uses steps of 10 while at least 10 are pending. For example, holding add
		// with 25 left goes 25, 15, 5, 4, and so on. A single click always moves 1.
		int step;
		if (_press && _add)
		{
			if (this.mLeftPoint < 10)
			{
				step = 1;
			}
			else
			{
				step = 10;
			}
		}
		else if (_press && !_add)
		{
			if (this.mDicAddPointUI[_wt].addPoint < 10)
			{
				step = -1;
			}
			else
			{
				step = -10;
			}
		}
		else
		{
			step = ((!_add) ? -1 : 1);
		}
		AddPointWindow.AddPointUI addPointUI = this.mDicAddPointUI[_wt];
		addPointUI.AddPoint(step);
		this.mLeftPoint -= step;
		// Caps the leftover at the partner's total free points in display units.
		if (this.mLeftPoint > this.mPartnerInfo.freeePoint / GameUtils.pointBase)
		{
			this.mLeftPoint = this.mPartnerInfo.freeePoint / GameUtils.pointBase;
		}
		// Stops auto-repeat once the row has nothing pending, so holding sub ends at zero.
		if (addPointUI.addPoint <= 0)
		{
			this.press = false;
		}
		this.RefreshCurUI();
	}

	/// <summary>
	/// Both press and release land here and reset the timers. A release sets press to false, which
	/// stops OnUpdate from repeating.
	/// </summary>
	private void OnPressPoint(DraviLix.WinAttributeType _wb, bool _add, bool _press)
	{
		this.press = _press;
		this.mTime = 0f;
		this.mEnterPress = 0f;
		this.mwb = _wb;
		this.madd = _add;
	}

	/// <summary>
	/// Only a change to free_point matters, and it triggers OnReset, which discards any pending
	/// allocation.
	/// </summary>
	protected void OnAttributeChange(DraviLix.WinAttributeType _attri, int _old, int _new)
	{
		DraviLix.WinAttributeType winAttributeType = _attri;
		if (winAttributeType != DraviLix.WinAttributeType.free_point)
		{
		}
		else
		{
			this.OnReset();
		}
	}

	private void AddPointUpdateSuccess()
	{
		GameNotice.ShowNotice(240, null, null, null, new object[0]);
	}

	public void OnClickOpenMyAttrWindow()
	{
		UIManager.Instance.OpenWindowByParam<MyAttribyteWindow>(this.mPartnerInfo, false);
	}

	/// <summary>
	/// Sends nothing unless at least one row has pending points. The pending values are not cleared
	/// here; they stay until OnReset runs.
	/// </summary>
	public void OnClickSaveAddPoint()
	{
		int count = 0;
		foreach (AddPointWindow.AddPointUI current in this.mDicAddPointUI.Values)
		{
			if (current.addPoint > 0)
			{
				count++;
			}
		}
		if (count > 0)
		{
			MasterAddGrowPointReq masterAddGrowPointReq = new MasterAddGrowPointReq();
			masterAddGrowPointReq.id = this.mPartnerInfo.id;
			// Each amount is converted back to server units. Any negative amount aborts the whole
			// request without sending it.
			int tili = this.mDicAddPointUI[DraviLix.WinAttributeType.tilipoint].addPoint * GameUtils.pointBase;
			if (tili < 0)
			{
				return;
			}
			masterAddGrowPointReq.tili = tili;
			int liliang = this.mDicAddPointUI[DraviLix.WinAttributeType.liliangpoint].addPoint * GameUtils.pointBase;
			if (liliang < 0)
			{
				return;
			}
			masterAddGrowPointReq.liliang = liliang;
			int lingqiao = this.mDicAddPointUI[DraviLix.WinAttributeType.lingqiaopoint].addPoint * GameUtils.pointBase;
			if (lingqiao < 0)
			{
				return;
			}
			masterAddGrowPointReq.lingqiao = lingqiao;
			int sudu = this.mDicAddPointUI[DraviLix.WinAttributeType.sudupoint].addPoint * GameUtils.pointBase;
			if (sudu < 0)
			{
				return;
			}
			masterAddGrowPointReq.sudu = sudu;
			int jingshen = this.mDicAddPointUI[DraviLix.WinAttributeType.jinshengpoint].addPoint * GameUtils.pointBase;
			if (jingshen < 0)
			{
				return;
			}
			masterAddGrowPointReq.jingshen = jingshen;
			NetworkManager.Instance.SendMsgToServer(masterAddGrowPointReq);
		}
	}

	public void OnClickCancel()
	{
		this.OnReset();
	}

	/// <summary>
	/// Spreads all remaining points over the five attributes by the recommended weights. No
	/// attribute is pushed past the partner's maximum point value, both being counted in display
	/// units.
	/// </summary>
	public void OnClickTuiJianAdd()
	{
		RecommendPointData recommendPointData = this.mPartnerInfo.GetRecommendPointData();
		if (recommendPointData == null)
		{
			Debuger.LogError("can not find Recommend data !!", new object[0]);
			return;
		}
		Dictionary<DraviLix.WinAttributeType, int> dicWeight = new Dictionary<DraviLix.WinAttributeType, int>();
		dicWeight.Add(DraviLix.WinAttributeType.tilipoint, recommendPointData.autotili);
		dicWeight.Add(DraviLix.WinAttributeType.liliangpoint, recommendPointData.autoliliang);
		dicWeight.Add(DraviLix.WinAttributeType.lingqiaopoint, recommendPointData.autolingqiao);
		dicWeight.Add(DraviLix.WinAttributeType.sudupoint, recommendPointData.autosudu);
		dicWeight.Add(DraviLix.WinAttributeType.jinshengpoint, recommendPointData.autojinsheng);
		Dictionary<DraviLix.WinAttributeType, int> dicLimitPoint = new Dictionary<DraviLix.WinAttributeType, int>();
		// The cap for each attribute is the maximum minus what it already shows, committed plus
		// pending.
		int lastmax = this.mPartnerInfo.GetMaxPoint() / GameUtils.pointBase;
		foreach (DraviLix.WinAttributeType t in this.pointAttribute)
		{
			dicLimitPoint.Add(t, lastmax - this.mDicAddPointUI[t].sumPoint);
		}
		Dictionary<DraviLix.WinAttributeType, int> dicFinalAdd = new Dictionary<DraviLix.WinAttributeType, int>();
		Dictionary<DraviLix.WinAttributeType, int> dicOneAdd = new Dictionary<DraviLix.WinAttributeType, int>();
		int leftpoint = this.mLeftPoint;
		int round = 0;
		// At most two rounds are run. Points cut off by a cap in the first round are spread again
		// in the second round over the attributes that still have weight. Any points still in
		// leftpoint after the second round are not assigned.
		while (leftpoint > 0 && round < 2)
		{
			dicOneAdd.Clear();
			int sum = 0;
			foreach (int w in dicWeight.Values)
			{
				sum += w;
			}
			// A zero weight total is replaced by 1 to avoid dividing by zero. Every share is then
			// zero and the loop ends.
			if (sum <= 0)
			{
				sum = 1;
			}
			// Each attribute gets inc times its weight. The remainder is handed out in the
			// enumeration order of dicWeight, with each attribute taking at most its weight. For
			// example, 12 points with weights 3, 1, 1, 0 and 0 give inc 2 and mod 2, so the shares
			// are 8, 2 and 2.
			int inc = leftpoint / sum;
			int mod = leftpoint % sum;
			leftpoint = 0;
			foreach (KeyValuePair<DraviLix.WinAttributeType, int> pair in dicWeight)
			{
				int value = inc * pair.Value;
				int mod_inc = Mathf.Min(mod, pair.Value);
				mod -= mod_inc;
				value += mod_inc;
				int already;
				dicFinalAdd.TryGetValue(pair.Key, out already);
				// A share over the remaining cap is cut to the cap, and the excess goes back into
				// leftpoint for the next round.
				if (value > dicLimitPoint[pair.Key] - already)
				{
					int drop = value - (dicLimitPoint[pair.Key] - already);
					value = dicLimitPoint[pair.Key] - already;
					leftpoint += drop;
				}
				dicOneAdd[pair.Key] = value;
			}
			foreach (KeyValuePair<DraviLix.WinAttributeType, int> pair in dicOneAdd)
			{
				int value;
				if (!dicFinalAdd.TryGetValue(pair.Key, out value))
				{
					value = 0;
				}
				dicFinalAdd[pair.Key] = value + pair.Value;
				// An attribute that reaches its cap gets weight 0, so the next round skips it.
				if (dicFinalAdd[pair.Key] >= dicLimitPoint[pair.Key])
				{
					dicWeight[pair.Key] = 0;
				}
			}
			round++;
		}
		// Goes through AddPoint, so the row display updates as well.
		foreach (KeyValuePair<DraviLix.WinAttributeType, int> pair in dicFinalAdd)
		{
			if (pair.Value > 0)
			{
				this.mDicAddPointUI[pair.Key].AddPoint(pair.Value);
			}
		}
		this.mLeftPoint = 0;
		this.RefreshCurUI();
	}

	public void OnClickReSetPoint()
	{
		// Shows a confirmation notice with the reset cost as its parameter. The master and other
		// partners use different cost settings, and the same choice is repeated inside the
		// callback.
		GameNotice.ShowNotice(236, delegate(object a)
		{
			if (this.mPartnerInfo.isMasterPartner)
			{
				if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.mallmoney, GameParamData.Instance.masterResetCost, true))
				{
					return;
				}
			}
			else if (!GameUtils.hasEnoughMoney(DraviLix.ShopCostType.mallmoney, GameParamData.Instance.partnerResetCost, true))
			{
				return;
			}
			PetResetGrowPointReq petResetGrowPointReq = new PetResetGrowPointReq();
			petResetGrowPointReq.petid = this.mPartnerInfo.id;
			NetworkManager.Instance.SendMsgToServer(petResetGrowPointReq);
			// Greys out and disables the reset button right after sending so it can't be clicked
			// twice. OnReset sets its state again from the partner's points.
			Utils.SetGrey(this.mTrRetSetPointBtn, true);
			this.mTrRetSetPointBtn.GetComponent<UIButton>().enabled = false;
		}, null, null, new object[]
		{
			(!this.mPartnerInfo.isMasterPartner) ? GameParamData.Instance.partnerResetCost : GameParamData.Instance.masterResetCost
		});
	}

	public void OnClickOpenMyAttribyteWindow()
	{
		UIManager.Instance.OpenWindow<MyAttribyteWindow>(false);
	}
}
