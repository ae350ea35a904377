/*
 * Lays out an ordered list of text, sprite and animated-image elements into rows no wider than
 * mRegionWidth, using reusable UILabel, UISprite and UIGif widgets. Elements are stored with
 * AddElement, InsertEnd or InsertFirst, and ProcessElement rebuilds the layout: widgets in use
 * return to this group's pools, GenElementList fills RowLine rows left to right and wraps when a
 * row lacks room or stops at mMaxRow, and the rows are then stacked downward to give the total
 * height and width. Text is split around colour tags before CalcurlateRowText breaks it into
 * lines, and each line is then wrapped in its colour tags again. Leftover pooled widgets are
 * handed to GroupContainer, and widgets whose element has a click or long-press callback get a
 * collider and an event listener.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary> 用于快速地文字、图片排版和富文本</summary>
[RequireComponent(typeof(UIWidget))]
public class UIGroup : UIWidgetContainer
{
    #region 静态属性

    /// <summary>
    /// Signature of the hook whose result is passed as the last argument of CalcurlateRowText; it
    /// receives this group and the text with colour tags removed.
    /// </summary>
    public delegate bool JudgeEasternHandle(UIGroup _group, string _info);
    /*★判断富文本是连续文字溢出换行后，继续解析的内容是否当东方文字处理*(如果富文本不需要拆成多行，会直接处理成文字内容，就不会进入这个处理)*/
    public static JudgeEasternHandle GetJudgeEastern = null;

    #endregion 静态属性

    #region 线上可修复因素
    /// <summary>
    /// The atlas is assigned to every sprite and gif this group lays out. When the font is null,
    /// GenElementList skips every text element, and an mMaxRow of 0 means no row limit.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private UIAtlas mAtlas = null;

    // Legacy font support
    [SerializeField]
    [HideInInspector]
    private UnityEngine.Font mTrueTypeFont = null;

    /// <summary> 字体默认大小</summary>
    [HideInInspector]
    [SerializeField]
    private int mFontDefaultSize = 16;

    //★/ <summary> 控件横向间距 </summary>
    [HideInInspector]
    private int mSpacingX = 0;

    //★/ <summary> 控件竖向间距 </summary>
    [SerializeField]
    [HideInInspector]
    private int mSpacingY = 5;

    //★/ <summary> 最多行数限制 </summary>
    [SerializeField]
    [HideInInspector]
    private int mMaxRow = 0;

    //★/ <summary> 文本最大宽度 </summary>
    [HideInInspector]
    [SerializeField]
    private int mRegionWidth = 200;

    //★/ <summary> 实际总高度 </summary>
    [SerializeField]
    [HideInInspector]
    private int mHeight = 1;


    #endregion

    /// <summary>
    /// Widgets free for reuse by this group; ReplacePool fills them, the Create methods take from
    /// the front, and ReplacePoolLabel, ReplacePoolSprite and ReplacePoolGif hand whatever is left
    /// to GroupContainer.
    /// </summary>
    BetterList<UILabel> labelPools = new BetterList<UILabel>();
    BetterList<UISprite> spritePools = new BetterList<UISprite>();
    BetterList<UIGif> gifpools = new BetterList<UIGif>();

    /// <summary>
    /// Widgets handed out for the current layout; RefreshDepth walks these lists and ReplacePool
    /// empties them into the pools above.
    /// </summary>
    BetterList<UILabel> curUserLabel = new BetterList<UILabel>();
    BetterList<UISprite> curUserSprite = new BetterList<UISprite>();
    BetterList<UIGif> curUserGif = new BetterList<UIGif>();

    /// <summary>
    /// Elements in display order; every layout pass reads the whole list.
    /// </summary>
    BetterList<WidgetElement> widgetElement = new BetterList<WidgetElement>();

    /// <summary>
    /// Reused result list of GenElementList; it is cleared at the start of each pass.
    /// </summary>
    BetterList<RowLine> rowLines = new BetterList<RowLine>();

    /*★*/
    BetterList<BBCText> mListBBCText = new BetterList<BBCText>();


    /// <summary>
    /// 添加一个行的宽度
    /// </summary>
    public int RegionWidth
    {
        get
        {
            return mRegionWidth;
        }
        set
        {
            // Layout reruns only when the width changes; setting the same value keeps the current
            // widgets.
            if (mRegionWidth != value)
            {
                mRegionWidth = value;
                ProcessElement(widgetElement);
            }
        }
    }

    /// <summary>
    /// 实际的总高度
    /// </summary>
    public int height
    {
        get
        {
            return mHeight;
        }
    }

    /// <summary>
    /// Used width of the widest row, set by ProcessElement.
    /// </summary>
    public int width
    {
        get
        {
            return mWidth;
        }
    }

    /// <summary>
    /// Font for this label.
    /// </summary>
    public UnityEngine.Font trueTypeFont
    {
        get
        {
            return mTrueTypeFont;
        }

        // Unlike RegionWidth, this setter re-runs the layout even when the same font is assigned
        // again.
        set
        {
            mTrueTypeFont = value;
            ProcessElement(widgetElement);
        }
    }

    /// <summary>
    /// Atlas used by this label if it refers to one of the sprites in the atlas.
    /// </summary>
    public UIAtlas atlas
    {
        get
        {
            return mAtlas;
        }
        // Re-runs the layout, and GenElementList assigns the atlas to each sprite and gif it
        // places.
        set
        {
            mAtlas = value;
            ProcessElement(widgetElement);
        }
    }

    #region 线上可用
    /// <summary>
    /// 按照显示的层级
    /// </summary>
    public int depth
    {
        get
        {
            return mDepth;
        }
        set
        {
            // Only a change of value updates the widgets already in use.
            if (mDepth != value)
            {
                mDepth = value;
                RefreshDepth(mDepth);
            }
        }
    }
    /// <summary>
    /// Base depth: labels are drawn at mDepth + 2, above sprites and gifs.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected int mDepth = 0;
    #endregion

    #region NGUI自带的

    /// <summary>
    /// Transform is cached for speed and efficiency.
    /// </summary>
    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    /// <summary>
    /// The root UIRoot of this object.
    /// </summary>

    public UIRoot root { get { if (parent != null) return mParent.root; if (!mRootSet) { mRootSet = true; mRoot = NGUITools.FindInParents<UIRoot>(cachedTransform); } return mRoot; } }

    /// <summary>
    /// Parent widget on the hierarchy, in case it needs special treatment, such as panels.
    /// </summary>
    public UIRect parent { get { if (!mParentFound) { mParentFound = true; mParent = NGUITools.FindInParents<UIRect>(cachedTransform.parent); } return mParent; } }

    /// <summary>
    /// Local corners of the panel, relative to its transform.
    /// </summary>
    [System.NonSerialized]
    protected Vector3[] mCorners = new Vector3[4];

    /// <summary>
    /// Pivot offset, based on the current pivot.
    /// </summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(UIWidget.Pivot.TopLeft); } }
    #endregion



    #region UnityMethod


    /// <summary>
    /// mRootSet and mParentFound make each hierarchy search run at most once per instance; later
    /// reads return the cached result.
    /// </summary>
    [System.NonSerialized]
    UIRoot mRoot;
    [System.NonSerialized]
    UIRect mParent;
    Transform mTrans;
    /// <summary>
    /// Whether the parent has been found.
    /// </summary>
    bool mParentFound = false;
    bool mRootSet;
    public GameObject uilabel;

    /// <summary>
    /// Looks up the drag view and the widget on this object once, and pushes this group's depth and
    /// visibility flag onto that widget.
    /// </summary>
    void Awake()
    {
        dragScrollView = gameObject.GetComponent<UIDragBetterScrollView>();
        widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.depth = mDepth;
            widget.alwaysVisiable = true;
        }
    }
    void Start()
    {
    }

    void OnEnable()
    {
        GroupContainer.AddToContainer(this);
        // Re-enabling lays out the current element list again, so content added before a disable
        // is shown again.
        ProcessElement(widgetElement);
    }

    /// <summary>
    /// Widgets in use move only into this group's own pools; a later ProcessElement or ClearData
    /// hands them on to GroupContainer.
    /// </summary>
    void OnDisable()
    {
        ReplacePool();
    }
    /// <summary>
    /// Both scroll views receive drag and press events from clickable children, so dragging on a
    /// clickable item still scrolls; dragChatScrollView is a public field set from outside this
    /// class.
    /// </summary>
    UIDragBetterScrollView dragScrollView;
    public UIDragChatScrollView dragChatScrollView;
    UIWidget widget;
    private int mWidth;


    #endregion UnityMethod

    #region 线上接口
    /// <summary>
    /// 设置文本 和 图片
    /// </summary>
    /// <param name="_widgetElements">元素</param>
    private void SetText(params WidgetElement[] _widgetElements)
    {
        // A null argument hands the pooled widgets to GroupContainer and leaves the element list
        // as it is.
        if (_widgetElements == null)
        {
            ReplaceAllPool();
            return;
        }

        for (int i = 0; i < widgetElement.size; i++)
        {
            widgetElement[i].Replace();
        }
        widgetElement.Clear();
        ProcessElement(widgetElement);
    }
    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Each element gets its Replace call before the list is emptied.
        for (int i = 0; i < widgetElement.size; i++)
        {
            widgetElement[i].Replace();
        }
        widgetElement.Clear();
        // ReplacePool runs first so the widgets in use are in the pools before all three pools go
        // to GroupContainer.
        ReplacePool();

        ReplacePoolLabel();
        ReplacePoolSprite();
        ReplacePoolGif();
    }


    /// <summary>
    /// 添加元素
    /// </summary>
    public void AddElement(WidgetElement _widgetElement)
    {
        // Does not redo the layout; call RefeshElement after adding a batch.
        widgetElement.Add(_widgetElement);
    }

    /// <summary>
    /// 刷新元素
    /// </summary>
    public void RefeshElement()
    {
        ProcessElement(widgetElement);
    }

    /// <summary> 在队尾添加并自动刷新 </summary>
    public void InsertEnd(WidgetElement _widgetElement)
    {
        // Each insert redoes the whole layout, so adding many elements this way is costly.
        widgetElement.Add(_widgetElement);
        ProcessElement(widgetElement);
    }
    /// <summary> 在队首添加并自动刷新 </summary>
    public void InsertFirst(WidgetElement _widgetElement)
    {
        widgetElement.Insert(0, _widgetElement);
        ProcessElement(widgetElement);
    }
    #endregion 线上接口

    #region 内部方法

    /// <summary>
    /// Sets the depth of only the widgets in the current layout; widgets created later get their
    /// depth in the Create methods.
    /// </summary>
    void RefreshDepth(int _depth)
    {
        for (int i = 0; i < curUserSprite.size; i++)
        {
            curUserSprite[i].depth = _depth + 1;
        }
        for (int i = 0; i < curUserLabel.size; i++)
        {
            curUserLabel[i].depth = _depth + 2;
        }
        for (int i = 0; i < curUserGif.size; i++)
        {
            curUserGif[i].depth = _depth + 1;
        }
    }

    /// <summary>
    /// 创建可用文字组件
    /// </summary>
    private UILabel CreateLabel()
    {
        // Entries whose object was destroyed compare equal to null in Unity and are removed before
        // reuse.
        for (int i = labelPools.size - 1; i >= 0; i--)
        {
            if (labelPools[i] == null)
            {
                labelPools.RemoveAt(i);
            }
        }

        UILabel label = null;
        if (labelPools.size > 0)
        {
            // This group's own pool is tried first, then GroupContainer, and a new widget is made
            // only when both are empty.
            label = labelPools[0];
            curUserLabel.Add(label);
            labelPools.RemoveAt(0);
        }
        else
        {
            label = GroupContainer.TakeOutLabel();
            if (label != null)
                curUserLabel.Add(label);
        }

        // A reused label keeps its earlier settings apart from font, depth and parent; callers set
        // the font size, colour and encoding afterwards.
        if (label != null)
        {
            Utils.SetTransParent(label.gameObject, transform);
            label.gameObject.SetActive(true);
            label.ambigiousFont = mTrueTypeFont;
            label.depth = mDepth + 2;
        }
        else
        {
            // Only a new label gets the full setup: free resizing, top-left pivot and natural
            // size, which the row placement relies on.
            label = NGUITools.AddWidget<UILabel>(gameObject);
            Utils.SetTransParent(label.gameObject, transform);
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
            label.ambigiousFont = mTrueTypeFont;
            label.depth = mDepth + 2;
            label.pivot = UIWidget.Pivot.TopLeft;
            label.fontStyle = FontStyle.Normal;
            label.fontSize = mFontDefaultSize;
            label.applyGradient = false;
            label.AssumeNaturalSize();
            curUserLabel.Add(label);
        }
        return label;
    }

    /// <summary>
    /// 创建精灵控件
    /// </summary>

    private UISprite CreateSprite()
    {
        // Same order as CreateLabel: drop destroyed entries, reuse from this group, then
        // GroupContainer, then create.
        for (int i = spritePools.size - 1; i >= 0; i--)
        {
            if (spritePools[i] == null)
            {
                spritePools.RemoveAt(i);
            }
        }

        UISprite sp = null;
        if (spritePools.size > 0)
        {
            sp = spritePools[0];
            curUserSprite.Add(sp);
            spritePools.RemoveAt(0);
        }
        else
        {
            sp = GroupContainer.TakeOutSprite();
            if (sp != null)
                curUserSprite.Add(sp);
        }
        if (sp != null)
        {
            sp.depth = mDepth + 2;
            Utils.SetTransParent(sp.gameObject, transform);
            sp.gameObject.SetActive(true);
        }
        else
        {
            // A new sprite gets a top-left pivot so that its local position is its top-left
            // corner, as RowLine places it.
            sp = NGUITools.AddWidget<UISprite>(gameObject);
            sp.atlas = mAtlas;
            sp.depth = mDepth + 2;
            sp.pivot = UIWidget.Pivot.TopLeft;
            sp.type = UIBasicSprite.Type.Simple;
            curUserSprite.Add(sp);
            Utils.SetTransParent(sp.gameObject, transform);
        }
        return sp;
    }


    /// <summary>
    /// Follows the same order as CreateSprite, but the gif is given mDepth itself instead of mDepth
    /// + 2.
    /// </summary>
    private UIGif CreateGif()
    {
        for (int i = gifpools.size - 1; i >= 0; i--)
        {
            if (gifpools[i] == null)
            {
                gifpools.RemoveAt(i);
            }
        }

        UIGif sp = null;
        if (gifpools.size > 0)
        {
            sp = gifpools[0];
            curUserGif.Add(sp);
            gifpools.RemoveAt(0);
        }
        else
        {
            sp = GroupContainer.TakeOutGif();
            if (sp != null)
                curUserGif.Add(sp);
        }
        if (sp != null)
        {
            sp.depth = mDepth;
            Utils.SetTransParent(sp.gameObject, transform);
            sp.gameObject.SetActive(true);
        }
        else
        {
            sp = NGUITools.AddWidget<UIGif>(gameObject);
            sp.atlas = mAtlas;
            sp.depth = mDepth;
            sp.pivot = UIWidget.Pivot.TopLeft;
            sp.type = UIBasicSprite.Type.Simple;
            curUserGif.Add(sp);
            Utils.SetTransParent(sp.gameObject, transform);
        }
        return sp;
    }

    /// <summary>
    /// 回收字体，图片缓存池
    /// </summary>
    public void ReplacePool()
    {
        // Entries already destroyed are left out, and the widgets are neither deactivated nor
        // moved to another parent here.
        for (int i = 0; i < curUserLabel.size; i++)
        {
            if (curUserLabel[i] != null)
            {
                labelPools.Add(curUserLabel[i]);
            }
        }
        curUserLabel.Clear();

        for (int i = 0; i < curUserSprite.size; i++)
        {
            if (curUserSprite[i] != null)
            {
                spritePools.Add(curUserSprite[i]);
            }
        }
        curUserSprite.Clear();

        for (int i = 0; i < curUserGif.size; i++)
        {
            if (curUserGif[i] != null)
            {
                gifpools.Add(curUserGif[i]);
            }
        }
        curUserGif.Clear();
    }

    /// <summary>
    /// 安排了字符链以便于显示
    /// </summary>
    private void ProcessElement(BetterList<WidgetElement> widgetElements)
    {
        // Emptying the in-use lists first lets this pass reuse this group's own widgets before
        // taking any from GroupContainer.
        ReplacePool();
        BetterList<RowLine> lines = GenElementList(widgetElements);
        // With no rows, the height and width are reset and every pooled widget is handed back.
        if (lines.size == 0)
        {
            mHeight = 0;
            mWidth = 0;
            ReplaceAllPool();
            return;
        }

        int lineY = 0;

        mHeight = 0;
        mWidth = 0;
        for (int i = 0; i < lines.size; i++)
        {
            // Example: row heights 20 and 30 with mSpacingY 5 put row 0 at y 0 and row 1 at y -25,
            // and mHeight becomes 20 + 5 + 30 = 55, since no spacing is added after the last row.
            lines[i].ResetHeight(lineY);
            lineY -= lines[i].lineHeight + mSpacingY;
            mHeight += lines[i].lineHeight + (i < lines.size - 1 ? mSpacingY : 0);

            if (lines[i].lineWidth > mWidth)
                mWidth = lines[i].lineWidth;
            // The row goes back to the pool at once; its widgets keep the positions just set.
            lines[i].Replace();
        }

        // Widgets not taken by this pass are still in the local pools and are handed to
        // GroupContainer.
        ReplacePoolLabel();
        ReplacePoolSprite();
        ReplacePoolGif();
    }

    /// <summary>
    /// 按照行的大小分配和纠正每行UILabel的位置
    /// </summary>
    private BetterList<RowLine> GenElementList(BetterList<WidgetElement> widgetElements)
    {
        // Rows are created only when needed, so an element list that produces no widget yields no
        // rows.
        rowLines.Clear();

        RowLine lastRowLine = null;

        for (int i = 0; i < widgetElements.size; i++)
        {
            switch (widgetElements[i].widgetType)
            {
                case WidgetType.Text:
                    LabelElement labelElement = widgetElements[i] as LabelElement;
                    if (labelElement != null && mTrueTypeFont != null)
                    {
                        if (lastRowLine == null)
                        {
                            lastRowLine = RowLine.Create();
                            lastRowLine.Init(mRegionWidth, mSpacingX);
                            rowLines.Add(lastRowLine);
                        }

                        // True means the row limit was reached; the rows are returned at once and
                        // the remaining elements are not laid out.
                        if (GenRowLineByText(labelElement, lastRowLine, rowLines, out lastRowLine))
                        {
                            return rowLines;
                        }
                        //以上为包装部分

                    }
                    break;
                case WidgetType.Sprite:
                    //★ 增加图片支持
                    SpriteElement spriteElement = widgetElements[i] as SpriteElement;
                    if (spriteElement != null)
                    {
                        UISprite us = CreateSprite();
                        us.atlas = mAtlas;
                        us.spriteName = spriteElement.spriteName;
                        AddEventListener(spriteElement, us);
                        // Pixel-perfect sizing gives the sprite its natural size, and only
                        // positive element sizes override it.
                        us.MakePixelPerfect();
                        if (spriteElement.width > 0)
                            us.width = spriteElement.width;
                        if (spriteElement.height > 0)
                            us.height = spriteElement.height;

                        //设置碰撞盒
                        BoxCollider collider = us.GetComponent<BoxCollider>();
                        // The collider size is set again from the final sprite size, replacing the
                        // size AddEventListener gave it before the sprite was resized.
                        if (collider != null)
                        {
                            int width = us.width + 10; //10 = (5 + 5)
                            int height = us.height + 13; //13 = (3 + 10);
                            collider.size = new Vector3(width, height, 0);
                        }

                        if (lastRowLine == null)
                        {
                            // At the row limit the sprite just created goes back to the local
                            // pool, so it is handed on instead of staying in use.
                            if (mMaxRow > 0 && rowLines.size >= mMaxRow)
                            {
                                spritePools.Add(us);
                                curUserSprite.Remove(us);
                                return rowLines;
                            }

                            lastRowLine = RowLine.Create();
                            lastRowLine.Init(mRegionWidth, mSpacingX);
                            lastRowLine.AddWidget(us);
                            rowLines.Add(lastRowLine);
                        }
                        else if (lastRowLine.lineSurplus >= us.width)
                        {
                            lastRowLine.AddWidget(us);
                        }
                        else
                        {
                            if (mMaxRow > 0 && rowLines.size >= mMaxRow)
                            {
                                spritePools.Add(us);
                                curUserSprite.Remove(us);
                                return rowLines;
                            }

                            lastRowLine = RowLine.Create();
                            lastRowLine.Init(mRegionWidth, mSpacingX);
                            lastRowLine.AddWidget(us);
                            rowLines.Add(lastRowLine);
                        }
                    }
                    break;

                // Handled like a sprite, with the frame grid, frame time and wrap mode copied from
                // the element; no collider size is adjusted here.
                case WidgetType.Gif:
                    GifElement gifElement = widgetElements[i] as GifElement;
                    if (gifElement != null)
                    {
                        UIGif us = CreateGif();
                        us.atlas = mAtlas;
                        us.spriteName = gifElement.spriteName;
                        us.horizontalCount = gifElement.horCount;
                        us.verticalCount = gifElement.verCount;
                        us.frameTime = gifElement.time;
                        us.wrapMode = gifElement.wrapMode;
                        AddEventListener(gifElement, us);
                        us.MakePixelPerfect();
                        if (gifElement.width > 0)
                            us.width = gifElement.width;
                        if (gifElement.height > 0)
                            us.height = gifElement.height;
                        if (lastRowLine == null)
                        {
                            if (mMaxRow > 0 && rowLines.size >= mMaxRow)
                            {
                                gifpools.Add(us);
                                curUserGif.Remove(us);
                                return rowLines;
                            }

                            lastRowLine = RowLine.Create();
                            lastRowLine.Init(mRegionWidth, mSpacingX);
                            lastRowLine.AddWidget(us);
                            rowLines.Add(lastRowLine);
                        }
                        else if (lastRowLine.lineSurplus >= us.width)
                        {
                            lastRowLine.AddWidget(us);
                        }
                        else
                        {
                            if (mMaxRow > 0 && rowLines.size >= mMaxRow)
                            {
                                gifpools.Add(us);
                                curUserGif.Remove(us);
                                return rowLines;
                            }

                            lastRowLine = RowLine.Create();
                            lastRowLine.Init(mRegionWidth, mSpacingX);
                            lastRowLine.AddWidget(us);
                            rowLines.Add(lastRowLine);
                        }
                    }
                    break;
            }
        }
        return rowLines;

    }

    //★
    struct BBCText
    {
        /// <summary>
        /// One run of visible text: prefix is the colour tag in force or empty, data is the text
        /// without tags, and realendIndex is the count of visible characters up to the end of this
        /// run.
        /// </summary>
        public string prefix;
        public string data;
        public int realendIndex;
        public BBCText(string _prefix, string _data, int _realendIndex)
        {
            this.prefix = _prefix;
            this.data = _data;
            this.realendIndex = _realendIndex;
        }
    }
    /// <summary>
    /// 处理文本元素控件
    /// </summary>
    /// <param name="_labelElement">文本元素</param>
    /// <param name="_lastRowline">控件接入行</param>
    /// <returns> true：超出文本区 , false：未超出文本区 </returns>
    private bool GenRowLineByText(LabelElement _labelElement, RowLine _lastRowline, BetterList<RowLine> _rowLines, out RowLine _curRowline)
    {
        // The first label of this element goes into the current row; later lines each get a new
        // label and a new row.
        UILabel ul = CreateLabel();
        ul.fontSize = _labelElement.fontSize == 0 ? mFontDefaultSize : _labelElement.fontSize;
        ul.supportEncoding = _labelElement.bbCode;
        ul.overflowMethod = UILabel.Overflow.ResizeFreely;


        #region 处理BBCode解析后的数据

        /*★处理BBCode分段拆分*/
        /*★既然计算文字的宽度是以单个字符计算的，那么我们完全可以在其进入前，对带有bbcode的句子做一次完全分割处理，使带有bbcode的句子拆分成带有一个个的颜色前缀*/

        string _text = _labelElement.text;
        bool _isPre = false;    //一组文字之前是否有高亮
        string _prefix = string.Empty;  //文字前缀是什么
        int _sightCurIndex = 0; //颜色标记的起始索引
        int _xifStart = -1;     //从何处开始进行切割
        int _xifEnd = 0;    //切割到何处
        int _hexIndex = 0;  //累计的可视文字长度
        bool _isUsedBBCode = false; //是否处理过bbCode了
        mListBBCText.Clear();
        // The loop runs up to and including Text.Length so that reaching the end acts like a tag
        // and flushes the last run. Example: "ab[123abc]cd[-]e" gives runs ("", "ab", 2),
        // ("[123abc]", "cd", 4) and ("", "e", 5).
        for (int i = 0; i <= _text.Length;)
        {
            int _ifInto = 0;
            if (i < _text.Length && _text[i] == '[')
            {
                // An opening tag is '[', six hex digits and ']', recognised only when no colour is
                // open, so a second opening tag before "[-]" stays as plain text.
                if (!_isPre && (i + 7) < _text.Length && _text[i + 7] == ']' &&
                    NGUIText.IsHex(_text[i + 1]) && NGUIText.IsHex(_text[i + 2]) && NGUIText.IsHex(_text[i + 3]) &&
                    NGUIText.IsHex(_text[i + 4]) && NGUIText.IsHex(_text[i + 5]) && NGUIText.IsHex(_text[i + 6]))
                {//如果遇到颜色起始标志
                    _ifInto = 1;
                    _isPre = true;
                    _isUsedBBCode = true;
                    _sightCurIndex = i;
                }
                else if (_isPre && (i + 2) < _text.Length && _text[i + 2] == ']' && _text[i + 1] == '-')
                {//如果需要截掉颜色
                    _ifInto = 2;
                    _isPre = false;
                    _isUsedBBCode = true;
                }
            }
            else if (i >= _text.Length)
            {
                _ifInto = 1;
            }

            if (_ifInto == 0)
            {//没特殊情况
                if (_xifStart == -1)
                {//如果起始没贴上正确的color前缀
                    _xifStart = i;
                }
                ++i;
            }
            else if (_ifInto == 1)
            {//中断
                // Ends the current run just before the tag or the end of the text, then skips the
                // eight tag characters.
                _xifEnd = i - 1;
                if (_xifStart == -1 && _isPre)
                {//如果由于截取后的语句造成的无法对应上颜色前缀，添加前缀
                    _xifStart = _sightCurIndex;
                    _prefix = string.Empty;
                }
                if (_xifStart != -1)
                {
                    _hexIndex += _xifEnd - _xifStart + 1;
                    mListBBCText.Add(new BBCText(_prefix, _text.Substring(_xifStart, _xifEnd - _xifStart + 1), _hexIndex));
                    _xifStart = -1;
                }
                // The tag becomes the prefix of the runs that follow; near the end of the text the
                // prefix is left as it was.
                if (i + 8 < _text.Length)
                {
                    _prefix = _text.Substring(i, 8);
                }
                i += 8;
            }
            else
            {//截取后显示部分
                _xifEnd = i - 1;
                if (_xifStart != -1)
                {
                    _hexIndex += _xifEnd - _xifStart + 1;
                    mListBBCText.Add(new BBCText(_prefix, _text.Substring(_xifStart, _xifEnd - _xifStart + 1), _hexIndex));
                    _xifStart = -1;
                }
                // Skips the three characters of "[-]", and the next run starts right after it with
                // no prefix.
                _prefix = string.Empty;
                i += 2;
                _xifStart = ++i;
            }
        }

        //★ 拼凑出绝对意义上的文本
        StringBuilder _sbContent = new StringBuilder(_text.Length);
        // Joining the runs gives the visible text, "abcde" in the example, which is what gets
        // measured and split.
        for (int i = 0; i < mListBBCText.size; ++i)
        {
            _sbContent.Append(mListBBCText[i].data);
        }
        _text = _sbContent.ToString();
        #endregion
        // The current row's remaining width and the full region width are passed for measuring;
        // without a hook the last argument is false.
        String[] lines = ul.CalcurlateRowText(_text, _lastRowline.lineSurplus, mRegionWidth, GetJudgeEastern == null ? false : GetJudgeEastern(this, _text));

        #region 处理富文本并且连续文本引发的无法正确贴近颜色
        //★
        //----处理富文本并且连续文本引发的无法正确贴近颜色
        if (_isUsedBBCode)
        {//如果该段文字使用过BBCode

            int _doneIndex = 0; //处理到了哪了，真实意义上的文本
            for (int i = 0; i < lines.Length; ++i)
            {
                _xifEnd = 0;    //BBCode中的endIndex
                // Skips the runs that end before this line starts, measured in visible characters.
                while (_xifEnd < mListBBCText.size && mListBBCText[_xifEnd].realendIndex < _doneIndex)
                {//先找到当前起始位置
                    _xifEnd++;
                }
                StringBuilder _sb = new StringBuilder(lines.Length);
                _xifStart = 0;  //当前处理的显示部分已经处理到了哪
                // Each pass writes the part of this line covered by one run, wrapped in that run's
                // tag, until the line is used up. Example: the lines "abc" and "de" become
                // "ab[123abc]c[-]" and "[123abc]d[-]e".
                while (_xifEnd < mListBBCText.size && _xifStart < lines[i].Length)
                {//算出当前句子是否跨越了2个bbcode，如果是则需要重新分配数据给2个特殊包裹体
                    // The end of this piece is the earlier of the line's end and the run's end, in
                    // visible-text positions, and subtracting _doneIndex turns it into a position
                    // within the line.
                    int _curEndIndex = Mathf.Min(_doneIndex + lines[i].Length, mListBBCText[_xifEnd].realendIndex);
                    int _sightEndIndex = _curEndIndex - _doneIndex;
                    if (mListBBCText[_xifEnd].prefix != string.Empty)
                    {//如果颜色前缀不为空
                        _sb.Append(mListBBCText[_xifEnd].prefix);
                    }
                    _sb.Append(lines[i].Substring(_xifStart, _sightEndIndex - _xifStart));
                    if (mListBBCText[_xifEnd].prefix != string.Empty)
                    {//如果颜色前缀不为空
                        _sb.Append("[-]");
                    }
                    _xifStart = _sightEndIndex;
                    _xifEnd++;
                }
                _doneIndex += lines[i].Length;

                lines[i] = _sb.ToString();
            }
        }
        #endregion

        // Stays as the caller's row if every line fits there.
        _curRowline = _lastRowline;


        if (lines.Length > 0)
        {
            // An empty first line leaves the label allocated with empty text and not added to any
            // row; the text then starts on the next row.
            if (!string.IsNullOrEmpty(lines[0]))
            {
                ul.text = lines[0];
                // Zeroing the width before AssumeNaturalSize sizes the label to its text, and
                // AddWidget reads that width.
                ul.width = 0;
                ul.color = _labelElement.color;
                ul.AssumeNaturalSize();
                _lastRowline.AddWidget(ul);
                AddEventListener(_labelElement, ul);
            }
            else
            {
                ul.text = string.Empty;
            }

            for (int i = 1; i < lines.Length; i++)
            {
                if (!string.IsNullOrEmpty(lines[i]))
                {
                    // Checked before a row is created, so an element never adds rows past the
                    // limit.
                    if (mMaxRow > 0 && _rowLines.size >= mMaxRow)
                    {
                        return true;
                    }

                    ul = CreateLabel();
                    ul.fontSize = _labelElement.fontSize == 0 ? mFontDefaultSize : _labelElement.fontSize;
                    ul.color = _labelElement.color;
                    ul.supportEncoding = _labelElement.bbCode;
                    ul.overflowMethod = UILabel.Overflow.ResizeFreely;
                    ul.width = 0;
                    _curRowline = RowLine.Create();
                    _curRowline.Init(mRegionWidth, mSpacingX);
                    _rowLines.Add(_curRowline);

                    // When this new row is the last one allowed, only the text before the first
                    // newline is shown and true stops the whole layout.
                    if (mMaxRow > 0 && _rowLines.size >= mMaxRow)
                    {
                        ul.text = lines[i].Split('\n')[0];
                        ul.AssumeNaturalSize();
                        AddEventListener(_labelElement, ul);
                        _curRowline.AddWidget(ul);
                        return true;
                    }
                    ul.text = lines[i];
                    ul.AssumeNaturalSize();
                    AddEventListener(_labelElement, ul);
                    _curRowline.AddWidget(ul);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 点击文本时间和滑动
    /// </summary>
    /// <param name="_go"></param>
    private void OnClickWidget(GameObject _go)
    {
        // The element is taken from the listener's parameter, set in AddEventListener, and its
        // onClick receives the element's own parameter.
        if (_go != null)
        {
            UIEventListener eventListener = _go.GetComponent<UIEventListener>();
            WidgetElement widgetElement = eventListener.parameter as WidgetElement;
            if (eventListener != null && widgetElement != null && widgetElement.onClick != null)
            {
                widgetElement.onClick(widgetElement.parameter);
            }
        }
    }
    private void OnDragWidget(GameObject _go, Vector2 delta)
    {
        if (dragScrollView != null)
        {

            dragScrollView.OnDrag(delta);
        }
        if (dragChatScrollView != null)
        {

            dragChatScrollView.OnDrag(delta);
        }

    }
    private void OnPressWidget(GameObject _go, bool state)
    {
        if (dragScrollView != null)
        {
            dragScrollView.OnPress(state);
        }

        if (dragChatScrollView != null)
        {
            dragChatScrollView.OnPress(state);
        }
    }
    /// <summary>
    /// Same lookup as OnClickWidget, calling onLongPress instead.
    /// </summary>
    private void OnLongPressWidget(GameObject _go)
    {
        if (_go != null)
        {
            UIEventListener eventListener = _go.GetComponent<UIEventListener>();
            WidgetElement widgetElement = eventListener.parameter as WidgetElement;
            if (eventListener != null && widgetElement != null && widgetElement.onLongPress != null)
            {
                widgetElement.onLongPress(widgetElement.parameter);
            }
        }
    }
    /// <summary>
    /// Pooled widgets may still carry a collider and listener from an earlier use, so widgets
    /// without callbacks have them switched off.
    /// </summary>
    private void AddEventListener(WidgetElement _widgetElement, UIWidget _widget)
    {
        if (_widgetElement != null)
        {

            if (_widgetElement.onClick != null || _widgetElement.onLongPress != null)
            {
                NGUITools.AddWidgetCollider(_widget.gameObject);
                BoxCollider collider = _widget.GetComponent<BoxCollider>();
                collider.enabled = true;
                // The collider is made 4 wider and 13 taller than the size AddWidgetCollider gives
                // it, which makes the touch area larger than the widget.
                collider.size = new Vector3(collider.size.x + 4, collider.size.y + 13, 0);

                UIEventListener eventListener = UIEventListener.Get(_widget.gameObject);
                eventListener.enabled = true;
                eventListener.parameter = _widgetElement;
                eventListener.onClick = OnClickWidget;
                eventListener.onDrag = OnDragWidget;
                eventListener.onPress = OnPressWidget;
                // The long-press handler is assigned only when the element has one; click, drag
                // and press are always assigned.
                if (_widgetElement.onLongPress != null)
                {
                    eventListener.onLongPress = OnLongPressWidget;
                }
            }
            else
            {
                BoxCollider collider = _widget.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }

                UIEventListener eventListener = _widget.GetComponent<UIEventListener>();
                if (eventListener != null)
                {
                    eventListener.enabled = false;
                }
            }


        }
    }
    /// <summary>
    /// The whole local pool goes to GroupContainer in one call and is then emptied, so this group
    /// keeps no spare labels.
    /// </summary>
    private void ReplacePoolLabel()
    {
        if (labelPools.size > 0)
        {
            GroupContainer.ReplacePoolLabel(labelPools);
            labelPools.Clear();
        }
    }
    private void ReplacePoolSprite()
    {
        if (spritePools.size > 0)
        {

            GroupContainer.ReplacePoolSpreite(spritePools);
            spritePools.Clear();
        }
    }
    private void ReplacePoolGif()
    {
        if (gifpools.size > 0)
        {

            GroupContainer.ReplacePoolGif(gifpools);
            gifpools.Clear();
        }
    }
    /// <summary> 回收全部 </summary>
    public void ReplaceAllPool()
    {
        // Only the pools are handed back; widgets still in the current layout stay in use.
        ReplacePoolLabel();
        ReplacePoolSprite();
        ReplacePoolGif();
    }

    #endregion 内部方法

}
