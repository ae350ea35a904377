/*
 * Builds a scrollable partner detail card. Awake finds the labels, sliders and grids in the prefab
 * once and builds small per-row helper objects: attribute rows, growth rows, 10 skill slots and 12
 * soul slots. SetPartner then pushes one PartnerInfo through the Refresh methods in a fixed order.
 * RefreshOther and RefreshSoul store row counts in otherline and soulLine, which RefreshSoul and
 * RefreshTime use to shift the lower sections and shrink the background sprite, so the card's
 * height follows how much content it shows. A render camera draws the partner model into a texture
 * that can be dragged to rotate it, and OnClose releases that camera and drops the partner.
 */
using System.Collections.Generic;
using UnityEngine;
using DraviLix;
using System.Linq;

public class PartnerTips : MonoBehaviour
{
    /// <summary>
    /// Invoked by OnClickBk only when set; PartnerTipsWindow assigns its own close handler here.
    /// </summary>
    public System.Action actionClickBk;
    private List<PartnerTipsSkillUI> mListPartnerSkillUI = new List<PartnerTipsSkillUI>();
    private List<ShowPetWashUI> mListWashUI = new List<ShowPetWashUI>();
    /// <summary>
    /// Keyed by attribute type, with one entry per child of the other-attributes grid, filled once
    /// in Awake.
    /// </summary>
    private Dictionary<WinAttributeType, AttributeUI> mDicOtherAttributeUI = new Dictionary<WinAttributeType, AttributeUI>();
    private List<SkillUI> mListSkillUI = new List<SkillUI>();
    private List<SoulUI> mListSoulUI = new List<SoulUI>();
    UISprite mSprBk;
    UIDragScrollView mDragScroll;
    private Transform wuxing;
    private UIGrid mGridWuxing;
    public WuxingBehaviour mWuxingBh;
    //基础属性
    Transform mTrModle;
    RenderCamera mRenderCamera;
    UITexture mTexPreviews;
    UILabel partnerName;
    UILabel combatvalue;
    UILabel level;
    UISprite race;
    UILabel intimacy;
    UILabel qualitylevel;
    //属性
    Transform mTrAttr;
    UILabel mLabGrowth;
    UILabel mLabGrowthValue;
    UISlider mSliderGrowth;
    //技能
    Transform mTrSkill;
    UIGrid mSkillGrid;
    //其它属性
    Transform mTrOther;
    UIGrid mOtherGrid;
    //宠物气魂
    Transform mTrSoul;
    UIGrid mSoulGrid;
    //时间
    Transform mTrTime;
    UILabel mLabTime;

    /// <summary>
    /// Local Y positions and heights captured in Awake from the prefab layout; RefreshSoul and
    /// RefreshTime offset from these baselines rather than from current values, so repeated
    /// refreshes do not pile up shifts.
    /// </summary>
    float initSkillPosY;
    float initSoulPosY;
    float initTimePosY;
    int initTimeHeight;
    float initBkHeight;

    PartnerInfo mPartnerInfo;

    /// <summary>
    /// When true, growth values are shown as ranges (min~max) instead of current/max.
    /// </summary>
    bool isConfig;

    /// <summary>
    /// Rows used by the other-attributes grid at two entries per row, set in RefreshOther and read
    /// by the later layout steps.
    /// </summary>
    int otherline = 0;
    /// <summary>
    /// Either 1 or 2 rows of soul slots, set in RefreshSoul and read by RefreshTime.
    /// </summary>
    int soulLine = 0;

    /// <summary>
    /// One label row of the other-attributes grid, bound to a single attribute type for its
    /// lifetime.
    /// </summary>
    class AttributeUI
    {
        Transform mTr;
        WinAttributeType mAttri;
        UILabel mLabName;
        UILabel mLabValue;

        public AttributeUI(WinAttributeType _wt, Transform _tr)
        {
            mTr = _tr;
            mAttri = _wt;
            mLabName = _tr.GetComponent<UILabel>();
            mLabValue = _tr.Find("value").GetComponent<UILabel>();
        }

        /// <summary>
        /// Hides the row when the attribute is 0. Range attributes are stored in tenths of a
        /// percent, so 125 shows as 12.5%; huifu is shown as a whole percent, and every other type
        /// as the raw number.
        /// </summary>
        public void RefreshUI(WinInfo _info)
        {
            if (_info.GetValue(mAttri) == 0)
            {
                Utils.SetActive(mTr, false);
            }
            else
            {
                Utils.SetActive(mTr, true);
                mLabName.text = LanguageManager.Instance.GetAttribueName(mAttri);
                if (WinUtils.rangeAttribute.Contains(mAttri))
                {
                    mLabValue.text = "" + (float)_info.GetValue(mAttri) / 10.0f + "%";
                }
                else if (mAttri == WinAttributeType.huifu)
                {
                    mLabValue.text = "" + _info.GetValue(mAttri) + "%";
                }
                else
                {
                    mLabValue.text = "" + _info.GetValue(mAttri);
                }
            }
        }
    }

    /// <summary>
    /// One skill slot; Num is its fixed index, set right after construction in Awake, and decides
    /// which of the data, noskill and islock children is visible.
    /// </summary>
    class SkillUI
    {

        Transform mTr;
        Transform data;
        Transform noskill;
        Transform islock;

        UILabel mLabLevel;
        UISprite mSprIcon;
        UISprite isAssistant;

        int num = 0;
        SkillInfo mSkillInfo;
        PartnerInfo mParterInfo;

        public SkillUI(Transform _tr)
        {
            mTr = _tr;
            data = mTr.Find("data");
            noskill = mTr.Find("noskill");
            islock = mTr.Find("islock");
            mLabLevel = data.Find("level").GetComponent<UILabel>();
            mSprIcon = data.Find("icon").GetComponent<UISprite>();
            UIEventListener listener = UIEventListener.Get(mSprIcon.gameObject);
            listener.onClick = OnClickIcon;
            isAssistant = data.Find("isAssstant/Sprite").GetComponent<UISprite>();
        }

        public int Num
        {
            get { return num; }
            set { if (num != value) num = value; }
        }

        /// <summary>
        /// With 3 skills, maxSkillNum 5 and AllSkillNum 8, slots 0-2 show the skill, 3-4 the empty
        /// marker, 5-7 the lock, and 8-9 are hidden. The null check comes after the visibility step
        /// so empty slots still get their markers.
        /// </summary>
        public void RefreshUI(SkillInfo _info, PartnerInfo _partner)
        {
            mSkillInfo = _info;
            mParterInfo = _partner;
            Utils.SetActive(mTr, Num < mParterInfo.AllSkillNum);
            Utils.SetActive(data, Num < mParterInfo.GetAllSkillList().Count);
            Utils.SetActive(noskill, Num >= mParterInfo.GetAllSkillList().Count && Num < mParterInfo.maxSkillNum);
            Utils.SetActive(islock, Num >= mParterInfo.maxSkillNum && Num < mParterInfo.AllSkillNum);
            if (mSkillInfo == null)
                return;
            mLabLevel.text = mSkillInfo.level.ToString();
            mSprIcon.spriteName = mSkillInfo.icon;
            isAssistant.spriteName = mSkillInfo.GetSkillTypeSpr();
        }

        /// <summary>
        /// Opens the skill tips window with the slot's skill and partner; for an empty slot
        /// mSkillInfo is null.
        /// </summary>
        void OnClickIcon(GameObject _go)
        {
            UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>()
            {
                mSkillInfo
                ,mParterInfo
                ,false,null
            }, false);
        }
    }




    /// <summary>
    /// One growth row under the attribute grid, bound to an attribute type that has a child of the
    /// same name.
    /// </summary>
    class ShowPetWashUI
    {
        public Transform tr;
        WinAttributeType mAttri;
        UILabel mLabName;
        UILabel mLabValue;
        UISlider mSlider;

        public ShowPetWashUI(WinAttributeType _wt, Transform _tr)
        {
            tr = _tr;
            mAttri = _wt;
            mLabName = _tr.GetComponent<UILabel>();
            mLabValue = _tr.Find("slider/value").GetComponent<UILabel>();
            mSlider = _tr.Find("slider").GetComponent<UISlider>();
        }

        /// <summary>
        /// The name comes from a language buffer indexed by the enum's integer value. Normal mode
        /// shows current/max and fills the slider by their ratio, e.g. 3/5 gives 0.6; config mode
        /// shows min~max and leaves the slider empty.
        /// </summary>
        public void RefreshUI(PartnerInfo _info, bool isConfig = false)
        {
            string[] arrname = LanguageManager.Instance.GetLanguageBuf(475);
            mLabName.text = arrname[(int)mAttri];
            if (!isConfig)
            {
                mLabValue.text = _info.GetGrowStar(mAttri) + "/" + _info.GetMaxGrowStar(mAttri);
                mSlider.value = (float)_info.GetGrowStar(mAttri) / (float)_info.GetMaxGrowStar(mAttri);
            }
            else
            {
                mLabValue.text = _info.GetMinGrowStar(mAttri) + "~" + _info.GetMaxGrowStar(mAttri);
                mSlider.value = 0;
            }
        }
    }


    /// <summary>
    /// One soul-skill slot, laid out like SkillUI but counted against the partner's soul limits.
    /// </summary>
    class SoulUI
    {

        Transform mTr;
        Transform data;
        Transform noskill;
        Transform islock;
        UISprite mSprIcon;

        int num = 0;
        SkillInfo mSkillInfo;
        PartnerInfo mParterInfo;

        public SoulUI(Transform _tr)
        {
            mTr = _tr;
            data = mTr.Find("data");
            noskill = mTr.Find("noskill");
            islock = mTr.Find("islock");
            mSprIcon = data.Find("icon").GetComponent<UISprite>();
            UIEventListener listener = UIEventListener.Get(mSprIcon.gameObject);
            listener.onClick = OnClickIcon;
        }

        public int Num
        {
            get { return num; }
            set { if (num != value) num = value; }
        }

        /// <summary>
        /// Slots below the learned soul skill count show the icon, slots up to petsoulSkillCount
        /// show the empty marker, slots up to maxSoulCount show the lock, and the rest are hidden.
        /// </summary>
        public void RefreshUI(SkillInfo _info, PartnerInfo _partner)
        {
            mSkillInfo = _info;
            mParterInfo = _partner;
            Utils.SetActive(mTr, Num < mParterInfo.maxSoulCount);
            Utils.SetActive(data, Num < mParterInfo.GetPetSoulSkill().Count);
            Utils.SetActive(noskill, Num >= mParterInfo.GetPetSoulSkill().Count && Num < mParterInfo.petsoulSkillCount);
            Utils.SetActive(islock, Num >= mParterInfo.petsoulSkillCount && Num < mParterInfo.maxSoulCount);
            if (mSkillInfo == null)
                return;
            mSprIcon.spriteName = mSkillInfo.icon;
        }

        void OnClickIcon(GameObject _go)
        {
            UIManager.Instance.OpenWindowByParamList<SkillTipsWindow>(new List<object>()
            {
                mSkillInfo
                ,mParterInfo
                ,false,null
            }, false);
        }
    }



    /// <summary>
    /// Caches the widgets once; the Refresh methods use these references without checks, so Awake
    /// must have run before SetPartner is called.
    /// </summary>
    void Awake()
    {
        Transform mtrdata = transform.Find("data");
        mSprBk = transform.Find("bk").GetComponent<UISprite>();
        // Prefab height of the background, the baseline that RefreshTime shrinks from.
        initBkHeight = mSprBk.height;
        mDragScroll = mSprBk.transform.GetComponent<UIDragScrollView>();
        //基本属性
        Transform maintran = mtrdata.Find("main");
        mTrModle = maintran.Find("modle");

        mTexPreviews = mTrModle.Find("rendetex").GetComponent<UITexture>();
        UIEventListener Modle = UIEventListener.Get(mTexPreviews.gameObject);
        Modle.onDrag = OnDragModlePreview;
        wuxing = maintran.Find("wuxing");
        Transform nowWuxingbh = wuxing.Find("wuxing0");
        mGridWuxing = wuxing.GetComponent<UIGrid>();
        combatvalue = maintran.Find("combatvalue").GetComponent<UILabel>();
        partnerName = maintran.Find("partnerName").GetComponent<UILabel>();
        level = maintran.Find("attr/level").GetComponent<UILabel>();
        race = maintran.Find("attr/race").GetComponent<UISprite>();
        intimacy = maintran.Find("attr/intimacy").GetComponent<UILabel>();
        qualitylevel = maintran.Find("attr/qualitylevel").GetComponent<UILabel>();
        //成长
        mTrAttr = mtrdata.Find("attr");
        mLabGrowth = mTrAttr.Find("Grid/growth").GetComponent<UILabel>();
        mLabGrowthValue = mTrAttr.Find("Grid/growth/slider/value").GetComponent<UILabel>();
        mSliderGrowth = mTrAttr.Find("Grid/growth/slider").GetComponent<UISlider>();

        mListWashUI.Clear();
        // Only enum members with a same-named child under Grid get a growth row; the others are
        // skipped.
        foreach (WinAttributeType att in System.Enum.GetValues(typeof(WinAttributeType)))
        {
            Transform tran = mTrAttr.Find("Grid/" + att.ToString());
            if (tran != null)
            {
                mListWashUI.Add(new ShowPetWashUI(att, tran));
            }
        }

        //技能
        Transform tmpskill = mtrdata.Find("skill");
        mTrSkill = tmpskill;
        initSkillPosY = Utils.GetLocalPositionY(mTrSkill);
        mSkillGrid = tmpskill.Find("Grid").GetComponent<UIGrid>();
        Transform tran_skill = mSkillGrid.transform.Find("skill0");
        mListSkillUI.Clear();
        // Builds exactly 10 slots, cloning skill0 under the grid for any slot the prefab lacks, so
        // each list index equals its slot number.
        for (int i = 0; i < 10; i++)
        {
            Transform tr = mSkillGrid.transform.Find("skill" + i);
            if (tr == null)
            {
                GameObject new_go = Instantiate(tran_skill.gameObject) as GameObject;
                new_go.name = "skill" + i;
                Utils.SetTransParent(new_go, mSkillGrid.transform);
                tr = new_go.transform;
            }
            SkillUI newUI = new SkillUI(tr);
            newUI.Num = i;
            mListSkillUI.Add(newUI);
        }
        //其他属性
        mTrOther = mtrdata.Find("other");
        mOtherGrid = mTrOther.Find("Grid").GetComponent<UIGrid>();
        Transform tranOtherGrid = mOtherGrid.transform;
        // Each child must be named after an attribute type, matched without regard to case; a name
        // that matches no member makes Enum.Parse throw, and two children mapping to the same type
        // make Dictionary.Add throw.
        foreach (Transform child in tranOtherGrid)
        {
            WinAttributeType wt = (WinAttributeType)(int)WinAttributeType.Parse(typeof(WinAttributeType), child.name, true);
            mDicOtherAttributeUI.Add(wt, new AttributeUI(wt, child));
        }
        //宠物技能
        mTrSoul = mtrdata.Find("soul");
        initSoulPosY = Utils.GetLocalPositionY(mTrSoul);
        mSoulGrid = mTrSoul.Find("Grid").GetComponent<UIGrid>();
        Transform tran_soul = mSoulGrid.transform.Find("soul0");
        mListSoulUI.Clear();
        // Same scheme as the skill slots, with 12 soul slots cloned from soul0.
        for (int i = 0; i < 12; i++)
        {
            Transform tr = mSoulGrid.transform.Find("soul" + i);
            if (tr == null)
            {
                GameObject new_go = Instantiate(tran_soul.gameObject) as GameObject;
                new_go.name = "soul" + i;
                Utils.SetTransParent(new_go, mSoulGrid.transform);
                tr = new_go.transform;
            }
            SoulUI newUI = new SoulUI(tr);
            newUI.Num = i;
            mListSoulUI.Add(newUI);
        }
        //时间
        mTrTime = mtrdata.Find("time");
        initTimePosY = Utils.GetLocalPositionY(mTrTime);
        mLabTime = mTrTime.Find("des").GetComponent<UILabel>();
        // Label height at Awake, compared in RefreshTime with the height after new text is set.
        initTimeHeight = mLabTime.height;
    }

    /// <summary>
    /// Dragging the preview texture rotates the model only once RefreshMain has created the render
    /// camera.
    /// </summary>
    void OnDragModlePreview(GameObject _go, Vector2 _drag)
    {
        if (mRenderCamera != null)
        {
            mRenderCamera.Rotate(_drag);
        }
    }

    protected PartnerInfo GetPartnerInfo()
    {
        return mPartnerInfo;
    }
    /// <summary>
    /// The order matters: RefreshOther must run before RefreshSoul and RefreshTime, and RefreshSoul
    /// before RefreshTime, because each later step reads the row counts an earlier one stored.
    /// </summary>
    public void SetPartner(PartnerInfo _PartnerInfo, bool _isconfig = false)
    {
        isConfig = _isconfig;
        mPartnerInfo = _PartnerInfo;
        RefreshMain();
        RefreshSkill();
        RefreshAttr();
        RefreshOther();
        RefreshSoul();
        RefreshTime();
    }

    void RefreshMain()
    {
        if (mPartnerInfo == null)
        {
            return;
        }
        partnerName.text = GameUtils.GetColorFormatStringByQuality(mPartnerInfo.name, mPartnerInfo.quality);
        combatvalue.text = LanguageManager.Instance.GetLanguage(3886, mPartnerInfo.combatValue);
        level.text = mPartnerInfo.showLevel;
        level.color = GameUtils.GetQualityColor(mPartnerInfo.QulityCount);
        race.spriteName = mPartnerInfo.raceIcon;
        intimacy.text = LanguageManager.Instance.GetLanguage(3378, mPartnerInfo.intimacy);
        qualitylevel.text = qualitylevel.text = LanguageManager.Instance.GetLanguage(3379, mPartnerInfo.qualitylevel);
        // Created on first use and reused on later refreshes until OnClose releases it.
        if (mRenderCamera == null)
        {
            mRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        // Renders the partner into a 768x768 texture on the preview layer.
        mTexPreviews.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, mPartnerInfo, RenderTextureType.partner, string.Empty, WrapMode.Loop);

        mWuxingBh.SetPartnerInfo(mPartnerInfo);
        mGridWuxing.Reposition();
    }
    void RefreshAttr()
    {
        // Collects the ids of all growth config rows in the partner's base growth pool; in config
        // mode the smallest id gives the lower end of the growth range.
        List<PartnerGrowthData> configdatalist = LoaderManager.Instance.GetAllConfigData<PartnerGrowthData>();
        if (configdatalist == null)
        {
            return;
        }
        List<int> templist = new List<int>();
        templist.Clear();
        foreach (PartnerGrowthData d in configdatalist)
        {
            if (d.type == mPartnerInfo.baseGrowthPool)
                templist.Add(d.id);
        }
        mLabGrowth.text = LanguageManager.Instance.GetLanguage(493);
        if (isConfig)
        {
            mLabGrowthValue.text = mPartnerInfo.GetGrowByBaseGrowth(templist.Min()) + "~" + mPartnerInfo.maxGrow;
        }
        else
        {
            mLabGrowthValue.text = mPartnerInfo.sumGrow.ToString() + "/" + mPartnerInfo.maxGrow;
        }
        mSliderGrowth.value = (float)mPartnerInfo.sumGrow / (float)mPartnerInfo.maxGrow;

        foreach (ShowPetWashUI ui in mListWashUI)
        {
            ui.RefreshUI(mPartnerInfo, isConfig);
        }
    }
    /// <summary>
    /// Feeds skills to slots by index; slots past the end of the list get null and show only their
    /// empty or lock marker.
    /// </summary>
    void RefreshSkill()
    {
        List<SkillInfo> showlist = mPartnerInfo.GetAllSkillList();

        for (int i = 0; i < mListSkillUI.Count; i++)
        {
            mListSkillUI[i].RefreshUI(i < showlist.Count ? showlist[i] : null, mPartnerInfo);
        }
        mSkillGrid.Reposition();

    }

    /// <summary>
    /// Counts attributes with non-zero values, which are exactly the rows AttributeUI leaves
    /// visible, and turns that count into rows of two, rounding up: 5 shown gives 3 rows, 4 gives
    /// 2.
    /// </summary>
    void RefreshOther()
    {
        int otherShwoNum = 0;
        foreach (KeyValuePair<WinAttributeType, AttributeUI> kvp in mDicOtherAttributeUI)
        {
            kvp.Value.RefreshUI(mPartnerInfo);
            if (mPartnerInfo.GetValue(kvp.Key) != 0)
            {
                otherShwoNum++;
            }
        }
        mOtherGrid.Reposition();
        if (otherShwoNum % 2 == 0)
        {
            otherline = otherShwoNum / 2;
        }
        else
        {
            otherline = otherShwoNum / 2 + 1;
        }
    }

    void RefreshSoul()
    {
        List<SkillInfo> showlist = mPartnerInfo.GetPetSoulSkill();
        for (int i = 0; i < mListSoulUI.Count; i++)
        {
            mListSoulUI[i].RefreshUI(i < showlist.Count ? showlist[i] : null, mPartnerInfo);
        }
        mSoulGrid.Reposition();
        // One row when all soul slots fit within the grid's per-line limit, otherwise two.
        if (mPartnerInfo.maxSoulCount <= mSoulGrid.maxPerLine)
        {
            soulLine = 1;
        }
        else
        {
            soulLine = 2;
        }
        // The prefab is laid out for 3 attribute rows; each missing row moves the soul section by
        // one cell height, e.g. 1 row with cellHeight 30 adds 60 to its Y.
        Utils.SetLocalPositionY(mTrSoul, initSoulPosY + (3 - otherline) * mOtherGrid.cellHeight);
    }

    /// <summary>
    /// Picks the sell or lock text from the partner's lock type, then places the time section and
    /// sizes the background from the stored row counts.
    /// </summary>
    void RefreshTime()
    {
        string strTime = string.Empty;
        if (mPartnerInfo.LockType() == ItemLockType.canSell)
        {
            strTime += LanguageManager.Instance.GetLanguage(mPartnerInfo.isSellGrowth ? 3345 : 3401);
        }
        else if (mPartnerInfo.LockType() == ItemLockType.timeSell)
        {
            // unlockTime is counted in seconds from the Unix epoch in UTC and is shown in local
            // time.
            System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            string lockTime = dt.AddSeconds(mPartnerInfo.unlockTime).ToLocalTime().ToString("dd/MM/yyyy HH:mm");
            strTime += LanguageManager.Instance.GetLanguage(3347, lockTime);
        }
        else
        {
            strTime += LanguageManager.Instance.GetLanguage(3346);
        }
        mLabTime.text = strTime;
        // Offset by the missing attribute rows as in RefreshSoul, plus one soul cell height when
        // only one soul row is used.
        Utils.SetLocalPositionY(mTrTime, initTimePosY + (3 - otherline) * mOtherGrid.cellHeight + mSoulGrid.cellHeight * (2 - soulLine));
        // The background shrinks by the same offset, and a label taller than it was at Awake makes
        // the last term negative and grows it back. With 1 attribute row, 1 soul row, both cell
        // heights 30 and an unchanged label, it shrinks by 90.
        mSprBk.height = (int)(initBkHeight - ((3 - otherline) * mOtherGrid.cellHeight + mSoulGrid.cellHeight * (2 - soulLine) + (initTimeHeight - mLabTime.height)));
    }

    public float width
    {
        get { return mSprBk.width; }
    }
    public float height
    {
        get { return mSprBk.height; }
    }
    /// <summary>
    /// Sizes a box collider to the current background, so it should be called after SetPartner has
    /// set the height.
    /// </summary>
    public void SetCollider()
    {
        NGUITools.AddMissingComponent<BoxCollider>(gameObject);
        gameObject.GetComponent<BoxCollider>().size = new Vector3(width, height, 0);
        gameObject.GetComponent<BoxCollider>().center = Vector3.zero;
    }

    public void SetScrollView(UIScrollView _uiscrollview)
    {
        mDragScroll.scrollView = _uiscrollview;
    }

    /// <summary>
    /// Clears the preview texture, releases the render camera and drops the partner; the next
    /// SetPartner creates a new camera.
    /// </summary>
    public void OnClose()
    {
        if (mRenderCamera != null)
        {
            mTexPreviews.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
            mRenderCamera = null;
        }
        mPartnerInfo = null;
    }

    public void OnClickBk()
    {
        if (actionClickBk != null)
        {
            actionClickBk();
        }
    }
}
