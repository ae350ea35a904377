/*
 * Runs a partner's attribute point allocation panel: pending additions for each point attribute, a
 * preview of the resulting attributes, and saving, resetting or auto-distributing points. Awake
 * builds one AttributeUI for each child of attritr and one AddPointUI for each entry of
 * pointAttribute, cloning stgo when pointtr has no matching child. SetPartnerInfo must be called
 * before use: it moves event subscriptions to the new partner and calls OnReset, which loads
 * stored points and free points converted into display units by GameUtils.pointBase. Edits change
 * the pending values and mLeftPoint together and end in RefreshCurUI. A change of the partner's
 * free_point attribute throws away pending edits through OnReset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class AttributeAddPointUI : MonoBehaviour
{
    /// <summary>
    /// Invoked by OnClickReturn; the owner decides what returning does.
    /// </summary>
    public Action actionClickReturn;

    //分配点数的界面显示
    private class AddPointUI
    {
        //点击属性的名字
        public Action<Transform, DraviLix.WinAttributeType> actionClickAttributeName;
        //加减点数
        public Action<DraviLix.WinAttributeType, bool, bool> actionClickPoint;
        //按住按钮连加点数
        public Action<DraviLix.WinAttributeType, bool, bool> actionPressPoint;

        ///属性类型
        private DraviLix.WinAttributeType mWinAttributeType;
        ///tr
        private Transform mTr;

        /// <summary>
        /// Shows base plus pending points; RefreshText keeps its text and colour in step.
        /// </summary>
        private UILabel mLabValue;

        private Transform mTrAdd;

        private Transform mTrSub;

        ///目前点数
        protected int mNowPoint;
        ///要添加点数
        protected int mAddPoint;

        /// <summary>
        /// Expects children named name, value, add and sub under _tr. The add and sub listeners
        /// carry true and false in parameter, and OnClickPoint and OnPressPoint cast that value
        /// back to bool to learn the direction.
        /// </summary>
        public AddPointUI(DraviLix.WinAttributeType _type, Transform _tr)
        {
            mWinAttributeType = _type;
            mTr = _tr;

            UILabel labname = _tr.Find("name").GetComponent<UILabel>() as UILabel;
            labname.text = LanguageManager.Instance.GetAttribueName(_type);
            UIEventListener textNameEventListener = UIEventListener.Get(labname.gameObject);
            textNameEventListener.onClick = OnClickAttributeName;

            mLabValue = _tr.Find("value").GetComponent<UILabel>() as UILabel;

            mTrAdd = _tr.Find("add");
            UIEventListener listener_add = UIEventListener.Get(mTrAdd.gameObject);
            listener_add.parameter = true;
            listener_add.onClick = OnClickPoint;
            listener_add.onPress = OnPressPoint;

            mTrSub = _tr.Find("sub");
            UIEventListener listener_sub = UIEventListener.Get(mTrSub.gameObject);
            listener_sub.parameter = false;
            listener_sub.onClick = OnClickPoint;
            listener_sub.onPress = OnPressPoint;
        }

        ///加了的点
        public int addPoint { get { return mAddPoint; } }

        ///总和 = 原来的点+加了的点
        public int sumPoint { get { return mNowPoint + mAddPoint; } }

        //设置目前点数
        public void ReSetPoint(int _now, int _add)
        {
            mNowPoint = _now;
            mAddPoint = _add;

            RefreshText();
        }

        //添加点数
        public void AddPoint(int _add)
        {
            // Pending additions never drop below zero, so subtracting can only undo what was added
            // in this session, never remove stored points. Example: with mAddPoint 3, an _add of
            // -10 is refused entirely rather than clamped to 0.
            if ((mAddPoint + _add) < 0)
            {
                //不能到比基准还低
                return;
            }

            mAddPoint += _add;

            RefreshText();
        }
        ///刷新UI
        protected void RefreshText()
        {
            mLabValue.text = (mNowPoint + mAddPoint).ToString();
            
            // The sub button is visible only while there is something pending to undo.
            if (mAddPoint <= 0)
            {
                ShowSubPoint(false);
                mLabValue.color = GameUtils.RgbToColor(95, 77, 23);
            }
            else
            {
                ShowSubPoint(true);
                mLabValue.color = GameUtils.greenColor;
            }
        }

        public void ShowAddPoint(bool _show)
        {
            Utils.SetActive(mTrAdd, _show);
        }

        protected void ShowSubPoint(bool _show)
        {
            Utils.SetActive(mTrSub, _show);
        }

        //点击属性名
        protected void OnClickAttributeName(GameObject _go)
        {
            if (actionClickAttributeName != null)
                actionClickAttributeName(mTr, mWinAttributeType);
        }

        ///点击加减点数
        protected void OnClickPoint(GameObject _go)
        {
            // The final false marks a single click, but OnAddPoint replaces it with the panel's
            // own press flag.
            UIEventListener listener = _go.GetComponent<UIEventListener>();
            bool b = (bool)listener.parameter;

            if (actionClickPoint != null)
            {
                actionClickPoint(mWinAttributeType, b, false);
            }
        }

        /// <summary>
        /// Forwards both press-down and release together with the direction; the panel's Update
        /// uses this to repeat steps while the button is held.
        /// </summary>
        protected void OnPressPoint(GameObject _go, bool _bpress)
        {
            UIEventListener listener = _go.GetComponent<UIEventListener>();
            bool b = (bool)listener.parameter;

            if (actionPressPoint != null)
            {
                actionPressPoint(mWinAttributeType, b, _bpress);
            }
        }
    }
    //显示属性的界面
    private class AttributeUI
    {
        //点击属性的名字
        public Action<Transform, DraviLix.WinAttributeType> actionClickAttributeName;

        private DraviLix.WinAttributeType mAttri;

        private Transform mTr;
        private UILabel mLabValue;

        private UISprite icon;

        /// <summary>
        /// Unlike AddPointUI, the name label sits on _tr itself, with value and icon as its
        /// children.
        /// </summary>
        public AttributeUI(DraviLix.WinAttributeType _wt, Transform _tr)
        {
            mAttri = _wt;
            mTr = _tr;

            UILabel textname = _tr.GetComponent<UILabel>() as UILabel;
            textname.text = LanguageManager.Instance.GetAttribueName(_wt);
            UIEventListener textNameEventListener = UIEventListener.Get(textname.gameObject);
            textNameEventListener.onClick = OnClickAttributeName;

            mLabValue = _tr.Find("value").GetComponent<UILabel>() as UILabel;

            icon = _tr.Find("icon").GetComponent<UISprite>() as UISprite;
        }

        /// <summary>
        /// The sum is formatted by GetAttributeStringValue. The icon comes from the
        /// AttributeParamData config, keyed by the attribute's enum name. Only a positive _add
        /// turns the text green.
        /// </summary>
        public void SetInfo(int _now, int _add)
        {
            int value = (_now + _add);
            string s = GameUtils.GetAttributeStringValue(mAttri, value);

            mLabValue.text = s;

            var data = LoaderManager.Instance.GetStringConfigData<AttributeParamData>(mAttri.ToString());
            icon.spriteName = data.icon;

            if (_add > 0)
            {
                mLabValue.color = GameUtils.greenColor;
            }
            else
            {
                mLabValue.color = GameUtils.RgbToColor(95, 77, 23);
            }
        }

        //点击属性名
        protected void OnClickAttributeName(GameObject _go)
        {
            UIEventListener listener = _go.GetComponent<UIEventListener>();
            // Opens a text tip with the attribute description, shifted up by 10 from the row's
            // offset position.
            UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Utils.GetOffPosition(mTr, mTr) + new Vector3(0,10,0), GameUtils.GetAttributeDes(mAttri) });
        }
    }

    ///加点的界面里面的，记录属性类型
    private Dictionary<DraviLix.WinAttributeType, AttributeUI> mDicAttributeUI = new Dictionary<DraviLix.WinAttributeType, AttributeUI>();

    ///加点的界面里面的，记录属性类型
    private Dictionary<DraviLix.WinAttributeType, AddPointUI> mDicAddPointUI = new Dictionary<DraviLix.WinAttributeType, AddPointUI>();

    ///加点属性数组
    private List<DraviLix.WinAttributeType> pointAttribute = new List<DraviLix.WinAttributeType>() {
        DraviLix.WinAttributeType.tilipoint,
        DraviLix.WinAttributeType.jinshengpoint,
        DraviLix.WinAttributeType.liliangpoint,
        DraviLix.WinAttributeType.lingqiaopoint,
        DraviLix.WinAttributeType.sudupoint
    };

    ///弟子信息
    private PartnerInfo mPartnerInfo;

    ///剩下的可加点
    private int mLeftPoint;

    ///推荐加点
    public Transform mTrTuiJian;
    ///取消推荐加点
    public Transform mTrCancelTuiJian;
    ///剩下加点
    public UILabel mLabFreepoint;
    ///保存按钮
    public Transform mTrBaocunbtn;
    ///重置加点
    public Transform mTrRetSetPointBtn;

    public Transform attritr;
    public Transform righttr;
    public Transform pointtr;

    /// <summary>
    /// Template row cloned in Awake for any point attribute that has no child under pointtr.
    /// </summary>
    public GameObject stgo;
    private float mTime;
    /// <summary>
    /// Countdown between repeated steps while a button is held; it is reset to 0.2 seconds after
    /// each step.
    /// </summary>
    private float mLimitTime = 0.2f;
    /// <summary>
    /// Seconds since the last press event; repeating starts only after this passes 0.5.
    /// </summary>
    private float mEnterPress = 0;
    /// <summary>
    /// True while an add or sub button is held. It is also cleared when free points run out or a
    /// row has nothing pending.
    /// </summary>
    private bool press = false;
    /// <summary>
    /// Attribute and direction of the held button, recorded by OnPressPoint for Update to replay.
    /// </summary>
    private DraviLix.WinAttributeType mwb;
    private bool madd;

    void Awake()
    {
        Utils.SetActive(mTrCancelTuiJian, false);
        
        // Each child name is parsed case-insensitively as a WinAttributeType. Enum.Parse throws on
        // a name that matches no value, and Dictionary.Add throws on a repeated attribute.
        foreach (Transform tr in attritr)
        {
            
            WinAttributeType key = (WinAttributeType)Enum.Parse(typeof(WinAttributeType), tr.name, true);
            AttributeUI ui = new AttributeUI(key, tr);

            ui.actionClickAttributeName = OnShowAttributeTips;
            mDicAttributeUI.Add(key, new AttributeUI(key, tr));
        }

        //右边加点UI
        foreach (WinAttributeType tr in pointAttribute)
        {
            // Rows are found by enum name, so any prebuilt child must be named exactly as ToString
            // gives it.
            Transform tran = pointtr.Find(tr.ToString());  
            if (tran == null)
            {
                GameObject pointAttr = UnityEngine.Object.Instantiate(stgo) as GameObject;
                pointAttr.name = tr.ToString();
                Utils.SetTransParent(pointAttr, pointtr);
                tran = pointAttr.transform;
            }
            AddPointUI ui = new AddPointUI(tr, tran);
            ui.actionClickAttributeName = OnShowAttributeTips;
            ui.actionClickPoint = OnAddPoint;
            ui.actionPressPoint = OnPressPoint;
            mDicAddPointUI.Add(tr, ui);
        }
    }

    /// 设置弟子信息
    public void SetPartnerInfo(PartnerInfo _partnerinfo)
    {
        // Subscriptions are added only for a non-null partner, matching OnClearRegisterEvent,
        // which removes them under the same condition; clearing first stops the previous partner's
        // events reaching this panel.
        OnClearRegisterEvent();

        mPartnerInfo = _partnerinfo;

        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange += OnAttributeChange;
            MyTeamInfo.Instance.actionAddPointUpdateSuccess += AddPointUpdateSuccess;
        }

        OnReset();
    }

    /// <summary>
    /// 清除事件
    /// </summary>
    public void OnClearRegisterEvent()
    {
        if (mPartnerInfo != null)
        {
            mPartnerInfo.actionAttributeChange -= OnAttributeChange;
            MyTeamInfo.Instance.actionAddPointUpdateSuccess -= AddPointUpdateSuccess;
        }
    }

    ///重置点数
    private void OnReset()
    {
        // Stored values are in units of GameUtils.pointBase, and integer division drops the
        // remainder. Example: freeePoint 25 with a pointBase of 10 gives 2 display points.
        mLeftPoint = mPartnerInfo.freeePoint / GameUtils.pointBase;

        foreach (KeyValuePair<DraviLix.WinAttributeType, AddPointUI> pair in mDicAddPointUI)
        {
            int now = mPartnerInfo.GetPoint(pair.Key)/ GameUtils.pointBase;
            pair.Value.ReSetPoint(now, 0);
        }

        //设置置空按钮状态
        int sumPoint = 0;
        // Reset is enabled only when some stored point is above zero; this sum uses raw stored
        // values, not divided ones.
        foreach (DraviLix.WinAttributeType t in pointAttribute)
        {
            sumPoint += mPartnerInfo.GetPoint(t);
        }
        if (sumPoint <= 0)
        {
            //全部加点都是0 不能重置
            Utils.SetGrey(mTrRetSetPointBtn, true);
            mTrRetSetPointBtn.GetComponent<UIButton>().enabled = false;
        }
        else
        {
            mTrRetSetPointBtn.GetComponent<UIButton>().enabled = true;
            Utils.SetGrey(mTrRetSetPointBtn, false);
        }

        RefreshCurUI();
    }

    ///刷新界面
    private void RefreshCurUI()
    {
        // Ends any held repeat once no free points remain.
        if (mLeftPoint <= 0)
        {
            press = false;
        }

        int pointNum = 0;

        //添加的点是否为0,刷新加点界面
        foreach (KeyValuePair<DraviLix.WinAttributeType, AddPointUI> pair in mDicAddPointUI)
        {
            // All add buttons hide together when free points run out; RefreshText shows or hides
            // each row's sub button.
            pair.Value.ShowAddPoint(mLeftPoint > 0);

            if (mDicAddPointUI[pair.Key].addPoint > 0)
            {
                pointNum++;
            }
        }

        // With no pending additions, saving is disabled and the recommend button is shown; any
        // pending addition swaps in the cancel button.
        if (pointNum == 0)
        {
            //设置推荐加点状态
            Utils.SetActive(mTrCancelTuiJian, false);
            Utils.SetActive(mTrTuiJian, true);

            //设置保存按钮状态
            Utils.SetGrey(mTrBaocunbtn, true);
            mTrBaocunbtn.GetComponent<UIButton>().enabled = false;
            mTrBaocunbtn.GetComponent<UIButtonScale>().enabled = false;
        }
        else
        {
            mTrBaocunbtn.GetComponent<UIButton>().enabled = true;
            mTrBaocunbtn.GetComponent<UIButtonScale>().enabled = true;
            Utils.SetGrey(mTrBaocunbtn, false);
            Utils.SetActive(mTrCancelTuiJian, true);
            Utils.SetActive(mTrTuiJian, false);
        }

        //尝试计算属性值
        Dictionary<DraviLix.WinAttributeType, int> dicTmp = new Dictionary<WinAttributeType, int>();
        foreach (KeyValuePair<WinAttributeType, AddPointUI> pair in mDicAddPointUI)
        {
            dicTmp.Add(pair.Key, (pair.Value.addPoint * GameUtils.pointBase));
        }

        WinAttributeSet set = mPartnerInfo.TryCalculaAttributeSet(dicTmp);

        //刷新属性界面
        foreach (KeyValuePair<DraviLix.WinAttributeType, AttributeUI> pair in mDicAttributeUI)
        {
            // The row's current value and the trial set's value for that attribute are passed as
            // base and added part, so a positive trial value shows green.
            int now = mPartnerInfo.GetValue(pair.Key);
            int add = set.GetAttributeValue(pair.Key);
            pair.Value.SetInfo(now, add);
        }

        mLabFreepoint.text = mLeftPoint.ToString();
    }

    void Update()
    {
        // mEnterPress grows every frame, but OnPressPoint zeroes it, so repeating starts 0.5
        // seconds after a press. After that, a step fires each time mLimitTime drops below zero,
        // about every 0.2 seconds.
        mEnterPress += Time.deltaTime;
        if (press && mEnterPress > 0.5f)
        {
            mTime += Time.deltaTime;
            mLimitTime -= Time.deltaTime;
            if (mLimitTime < 0f)
            {
                mLimitTime = 0.2f;
                OnAddPoint(mwb, madd, press);
            }
        }
    }

    ///点击显示属性名的tips
    private void OnShowAttributeTips(Transform _tr, WinAttributeType type)
    {
        // The tip position is taken relative to this panel's transform and raised by 40.
        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object>() { Utils.GetOffPosition(_tr, transform)+new Vector3(0,40,0), GameUtils.GetAttributeDes(type) }, false);
    }

    ///加点
    private void OnAddPoint(DraviLix.WinAttributeType _wt, bool _add, bool _press)
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(100);
        // Step size depends on the panel's press flag, not on the caller's argument, so clicks and
        // Update repeats follow one rule.
        _press = press;//方便长按 

        if (mLeftPoint <= 0 && _add)
        {
            GameNotice.ShowNotice(86);
            return;
        }
        
        int add;
        // A held add steps by 10 when at least 10 free points remain, otherwise by 1, so it never
        // spends more than is left. A held subtract steps by 10 only when at least 10 are pending;
        // for example, 7 pending gives -1, which AddPoint accepts.
        if (_press && _add)
        {
            if (mLeftPoint < 10)
            {
                add = 1;
            }
            else
            {
                add = 10;
            }
        }
        else if(_press&&!_add)
        {
            if (mDicAddPointUI[_wt].addPoint < 10)
            {
                add = -1;
            }
            else
            {
                add = -10;
            }
        }
        else
        {
            add = _add ? 1 : -1;
        }

        AddPointUI ui = mDicAddPointUI[_wt];

        // Each attribute may hold at most half of GetMaxPoint, in stored units. A 10-step that
        // would pass the cap falls back to 1, and if even 1 passes it the step is refused.
        // Example: cap of 50 display points and a sum of 45; +10 would give 55, so +1 is used and
        // the sum becomes 46.
        if ((ui.sumPoint+add)*GameUtils.pointBase > mPartnerInfo.GetMaxPoint()/2)
        {
            add = _add ? 1 : -1;
        }

        if ((ui.sumPoint + add)*GameUtils.pointBase > mPartnerInfo.GetMaxPoint()/2)
        {
            GameNotice.ShowNotice(46);
            return;
        }
        
        ui.AddPoint(add);
        // Free points move opposite to pending points; the clamp keeps subtracting from raising
        // mLeftPoint above the partner's current free points.
        mLeftPoint -= add;
        if (mLeftPoint > mPartnerInfo.freeePoint / GameUtils.pointBase)
            mLeftPoint = mPartnerInfo.freeePoint / GameUtils.pointBase;

        // Stops a held subtract once this row has nothing pending.
        if (ui.addPoint <= 0)
        {
            press = false;
        }

        RefreshCurUI();
    }

    /// 被长按
    private void OnPressPoint(DraviLix.WinAttributeType _wb, bool _add, bool _press)
    {
        // Called on both press and release; zeroing mEnterPress restarts the 0.5-second delay in
        // Update.
        press = _press;
        mTime = 0;
        mEnterPress = 0;
        mwb = _wb;
        madd = _add;
    }

    /// 加点发生变化
    protected void OnAttributeChange(WinAttributeType _attri, int _old, int _new)
    {
        switch (_attri)
        {
            // A free_point change throws away pending edits and reloads stored points.
            case WinAttributeType.free_point:
                OnReset();
                break;

            default:
                break;
        }
    }

    ///提交加点更新成功
    private void AddPointUpdateSuccess()
    {
        GameNotice.ShowNotice(240);
    }

    //打开属性窗口
    public void OnClickOpenMyAttrWindow()
    {
        UIManager.Instance.OpenWindowByParam<MyAttribyteWindow>(mPartnerInfo);
    }

    ///保存加点
    public void OnClickSaveAddPoint()
    {
        // Sends only when some row has a positive pending addition; the amounts go out in stored
        // units.
        int ispointsum = 0;
        foreach (AddPointUI ui in mDicAddPointUI.Values)
        {
            if (ui.addPoint > 0)
            {
                ispointsum++;
            }
        }

        if (ispointsum > 0)
        {
            MasterAddGrowPointReq sendMsg = new MasterAddGrowPointReq();
            sendMsg.id = mPartnerInfo.id;
            int tili = mDicAddPointUI[WinAttributeType.tilipoint].addPoint * GameUtils.pointBase;
            // A negative amount aborts the whole request instead of sending part of it.
            if (tili < 0)
            {
                return;
            }
            sendMsg.tili = tili;
            int liliang = mDicAddPointUI[WinAttributeType.liliangpoint].addPoint * GameUtils.pointBase;
            if (liliang < 0)
            {
                return;
            }
            sendMsg.liliang = liliang;
            int lingqiao = mDicAddPointUI[WinAttributeType.lingqiaopoint].addPoint * GameUtils.pointBase;
            if (lingqiao < 0)
            {
                return;
            }
            sendMsg.lingqiao = lingqiao;
            int sudu = mDicAddPointUI[WinAttributeType.sudupoint].addPoint * GameUtils.pointBase;
            if (sudu < 0)
            {
                return;
            }
            sendMsg.sudu = sudu;
            int jingshen = mDicAddPointUI[WinAttributeType.jinshengpoint].addPoint * GameUtils.pointBase;
            if (jingshen < 0)
            {
                return;
            }
            sendMsg.jingshen = jingshen;
            NetworkManager.Instance.SendMsgToServer(sendMsg);
        }
    }

    ///取消加点
    public void OnClickCancel()
    {
        OnReset();
    }

    ///推荐加点
    public void OnClickTuiJianAdd()
    {
        RecommendPointData rpd = mPartnerInfo.GetRecommendPointData();
        if (rpd == null)
        {
            Debuger.LogError("can not find Recommend data !!");
            return;
        }

        //权重
        Dictionary<WinAttributeType, int> dicWeight = new Dictionary<WinAttributeType, int>();
        dicWeight.Add(WinAttributeType.tilipoint, rpd.autotili);
        dicWeight.Add(WinAttributeType.liliangpoint, rpd.autoliliang);
        dicWeight.Add(WinAttributeType.lingqiaopoint, rpd.autolingqiao);
        dicWeight.Add(WinAttributeType.sudupoint, rpd.autosudu);
        dicWeight.Add(WinAttributeType.jinshengpoint, rpd.autojinsheng);

        //计算剩余属性限制
        Dictionary<WinAttributeType, int> dicLimitPoint = new Dictionary<WinAttributeType, int>();

        // Per-attribute cap in display points, using the same half-of-max rule as OnAddPoint. The
        // room left for each attribute is this cap minus base plus pending.
        int lastmax = mPartnerInfo.GetMaxPoint()/GameUtils.pointBase/2;

        foreach (WinAttributeType t in pointAttribute)
        {
            dicLimitPoint.Add(t, lastmax - mDicAddPointUI[t].sumPoint);
        }

        //剩余lef点
        int leftpoint = mLeftPoint;
        //实际加点
        Dictionary<WinAttributeType, int> dicFinalAdd = new Dictionary<WinAttributeType, int>();

        Dictionary<WinAttributeType, int> dicOneAdd = new Dictionary<WinAttributeType, int>();

        //是否有散发
        for (int i = 0; leftpoint > 0 && i < 2; ++i)
        {
            dicOneAdd.Clear();

            int sum = 0;
            foreach (int w in dicWeight.Values)
            {
                sum += w;
            }
            // Forcing the sum to 1 avoids dividing by zero; with all weights zero, every share
            // then comes out as 0.
            if (sum <= 0)
            {
                sum = 1;
            }
            // Example: 17 points with weights 3,2,1,0,0 (sum 6) gives inc 2 and mod 5. The
            // remainder goes out in dictionary order, each attribute taking at most its weight:
            // 6+3, 4+2, 2+0, 0, 0, which totals 17.
            int inc = leftpoint / sum;//商
            int mod = leftpoint % sum;//余数
            leftpoint = 0;
            //先按权重分配
            foreach (KeyValuePair<WinAttributeType,int> pair in dicWeight)
            {
                int value = inc*pair.Value;
                //余数不为0 ,递减分配
                int mod_inc = Mathf.Min(mod, pair.Value);//限制mod不超过pair.Value
                mod -= mod_inc;
                value += mod_inc;
                int already;
                if (dicFinalAdd.TryGetValue(pair.Key, out already) == false)
                {
                    already = 0;
                }
                // Room subtracts what earlier rounds already assigned; any excess goes back to
                // leftpoint for the next round.
                int room = dicLimitPoint[pair.Key] - already;
                if (value > room)
                {
                    int drop = value - room;
                    value = room;
                    leftpoint += drop;
                }
                dicOneAdd[pair.Key] = value;
            }
            //判断加点是否达到上限，达到权值改成0
            foreach (KeyValuePair<WinAttributeType,int> pair in dicOneAdd)
            {
                int value;
                    //归零避免重复添加导致数值变大
                if (dicFinalAdd.TryGetValue(pair.Key, out value) == false)
                {
                    value = 0;
                }
                dicFinalAdd[pair.Key] = value + pair.Value;
                ///如果达到上限，权重改成0
                if (dicFinalAdd[pair.Key] >= dicLimitPoint[pair.Key])
                {
                    dicWeight[pair.Key] = 0;
                }
            }         
        }

        //实际增加
        foreach (KeyValuePair<WinAttributeType,int> pair in dicFinalAdd)
        {
            // Only positive totals are applied. Calling AddPoint directly skips OnAddPoint, so no
            // sound, notice or per-step cap check happens here.
            if (pair.Value > 0)
                mDicAddPointUI[pair.Key].AddPoint(pair.Value);
        }

        mLeftPoint = 0;

        RefreshCurUI();

    }

    ///重置加点
    public void OnClickReSetPoint()
    {
        // Asks for confirmation and shows the reset cost chosen by isMasterPartner. The callback
        // checks mallMoney against the same cost before sending PetResetGrowPointReq.
        GameNotice.ShowNotice(236, (a) =>
        {
            //检测消费够不够
            if (mPartnerInfo.isMasterPartner)
            {
                if (MyTeamInfo.Instance.mallMoney < GameParamData.Instance.masterResetCost)
                {
                    GameNotice.ShowNotice(8);
                    return;
                }
            }
            else
            {
                if (MyTeamInfo.Instance.mallMoney < GameParamData.Instance.partnerResetCost)
                {
                    GameNotice.ShowNotice(8);
                    return;
                }
            }
            //发送重置
            PetResetGrowPointReq sendMsg = new PetResetGrowPointReq();
            sendMsg.petid = mPartnerInfo.id;
            NetworkManager.Instance.SendMsgToServer(sendMsg);
            //设置重置按钮状态
            Utils.SetGrey(mTrRetSetPointBtn, true);
            mTrRetSetPointBtn.GetComponent<UIButton>().enabled = false;
        }, null, null, mPartnerInfo.isMasterPartner?GameParamData.Instance.masterResetCost:GameParamData.Instance.partnerResetCost);
    }

    /// 打开门派属性
    public void OnClickOpenMyAttribyteWindow()
    {
        UIManager.Instance.OpenWindow<MyAttribyteWindow>();
    }

    public void OnClickReturn()
    {
        if (actionClickReturn != null)
        {
            actionClickReturn();
        }
    }
}
