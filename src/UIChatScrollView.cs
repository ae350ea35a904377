/*
 * Implements a recycling chat list on an NGUI panel: every message is kept as a ChatObjData
 * record, but only the run starting at curIndex for showCount records has a live ChatScrollObj,
 * stacked end to end along one axis with space between items. AddObj, ToTop, ToLow and
 * ForwardComposing fill that run by reusing or loading objects until the clip area is covered.
 * MoveRelative, which all scrolling goes through, slides the content, parks objects that left the
 * view in a pool keyed by prefab path and fills the opposite end. Press, Drag and Scroll feed
 * momentum that LateUpdate turns into MoveAbsolute calls, while Update plays a spring that pulls
 * an overscrolled first or last item back to the clip edge. isToEnd reports whether the last
 * record is currently shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 聊天界面ScrollView 控制类。
/// 处理自定义ChatScrollObj功能的控制器.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("NGUI/Interaction/Chat Scroll View")]
public class UIChatScrollView : MonoBehaviour
{
	/// <summary>
	/// Raised through toEndNotif only when the value actually changes, so listeners get one call
	/// per transition, not one per ToEndNotif check.
	/// </summary>
	public bool isToEnd
	{
		get
		{
			return mIsToEnd;
		}
		protected set
		{
			if( mIsToEnd != value )
			{
				mIsToEnd = value;
				if( toEndNotif != null )
				{
					toEndNotif(mIsToEnd);
				}
			}
		}
	}

	/// <summary>
	/// 设置ScrollView方向
	/// Direction in which the scroll view will be able to move.
	/// </summary>
	public Movement movement;

	/// <summary>
	/// 水平方向Pivot
	/// UIChatScrollObj碰撞盒的中心.
	/// </summary>
	public HorizontalPivot horizontalPivot;

	/// <summary>
	/// 垂直方向Pivot
	/// UIChatScrollObj碰撞盒的中心.
	/// </summary>
	public VerticalPivot verticalPivot;

	/// <summary>
	/// How much momentum gets applied when the press is released after dragging.
	/// </summary>
	public float momentumAmount = 35f;
	
	/// <summary>
	/// How much is applied to the drag scroll wheel calculation. The final force applied is the scroll factor multiplied by the panel's width or height, depending on the axis movement.
	/// </summary>
	public float scrollWheelFactor = 0.25f;

	/// <summary>
	/// Strength of the momentum dampening.
	/// </summary>
	public float dampenStrength = 9f;

	/// <summary>
	/// Whether the drag start offset is subtracted so that dragging starts smoothly.
	/// </summary>
	protected bool smoothDragStart = true;


	/// <summary>
	/// Gap along the scroll axis added after each item's bounds when stacking; it also offsets the
	/// start of a forward or backward fill from a neighbouring item.
	/// </summary>
	public float space;						// 每个scrollobj间隔距离。
	/// <summary>
	/// Receives the new isToEnd value each time it flips.
	/// </summary>
	public System.Action<bool> toEndNotif;
	/// <summary>
	/// Invoked only for objects freshly loaded from a prefab, not for ones taken back out of the
	/// pool, so per-instance setup belongs here.
	/// </summary>
	public System.Action<ChatScrollObj> createScrollobj;

	// ChatScrollObj数据信息管理
	protected BetterList<ChatObjData> chatObjData = new BetterList<ChatObjData>();
	// 已创建ChatScrollObj管理
	protected Dictionary<string, List<ChatScrollObj>> chatScrollObj = new Dictionary<string, List<ChatScrollObj>>();
	protected bool mIsToEnd = true;

	/// <summary>
	/// First record that owns a live object; with showCount it forms the shown window [curIndex,
	/// curIndex + showCount), whose records have go set while parked records have go cleared.
	/// </summary>
	public int curIndex;
	public int showCount;

	/// <summary>
	/// -10 marks that no touch owns the drag; Drag claims it for the current touch and Press
	/// releases it when that touch lifts.
	/// </summary>
	protected int mDragID = -10;
	/// <summary>
	/// Touch totalDelta at the first Drag event; subtracting it from later touch positions stops
	/// the content from jumping by the distance moved before the drag was recognised.
	/// </summary>
	protected Vector2 mDragStartOffset = Vector2.zero;
	protected Transform mTrans;
	protected UIPanel mPanel;
	/// <summary>
	/// Plane built at press time; Drag raycasts onto it to turn screen positions into world
	/// positions.
	/// </summary>
	protected Plane mPlane;
	protected bool mPressed = false;
	protected Vector3 mMomentum = Vector3.zero;
	protected float offset;
	protected Vector3 mLastPos;
	/// <summary>
	/// Target and progress of the snap-back spring: Update eases mSpring toward mTragetSpring and
	/// moves the content by each step.
	/// </summary>
	protected Vector3 mTragetSpring = Vector3.zero;
	protected Vector3 mSpring = Vector3.zero;
	protected Vector3 startVector;
	protected Vector2 startClipOffset;
	protected bool mDragStarted = false;
	/// <summary>
	/// Accumulated wheel input, folded into momentum and decayed in LateUpdate.
	/// </summary>
	protected float mScroll = 0f;
	/// <summary>
	/// True while the snap-back spring is running.
	/// </summary>
	protected bool startSprint = false;
	/// <summary>
	/// mShouldMove gates motion in LateUpdate and Drag; Press copies it from mCanMove and Scroll
	/// can raise it. mCanMove caches CalculateShouldMove and is false when all content fits in the
	/// view.
	/// </summary>
	protected bool mShouldMove = false;
    protected bool mCanMove = false;

	/// <summary>
	/// Panel that's being dragged.
	/// </summary>

	public UIPanel panel { get { return mPanel; } }
	/// <summary>
	/// Clip view size in the panel's units.
	/// </summary>
	public Vector2 size { get { return mPanel.GetViewSize(); } }

	/// <summary>
	/// Cache the transform and the panel.
	/// </summary>
	
	void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		startVector = transform.transform.localPosition;
		startClipOffset = mPanel.clipOffset;
		// Soft clipping is forced when none is set, so objects outside the view rectangle are
		// clipped.
		if(mPanel.clipping == UIDrawCall.Clipping.None)
			mPanel.clipping = UIDrawCall.Clipping.SoftClip;
	}

	void OnEnable()
	{
	}
	void Start()
	{
	}

	void OnDisable()
	{
	}
	
	void LateUpdate()
	{
		// Motion runs only in play mode, because the component also executes in the editor.
		if(!UnityEngine.Application.isPlaying) return;

		float dt = RealTime.deltaTime;

		// Nothing moves unless a press or scroll raised mShouldMove; it clears itself below once
		// momentum and the spring have died out.
		if(!mShouldMove) return;

		if(!mPressed)
		{
			if (mMomentum.magnitude > 0.0001f || mScroll != 0)
			{
				// Apply the scroll wheel
				if (movement == Movement.Horizontal)
				{
					// Wheel input becomes momentum along the single scroll axis, opposite in sign,
					// at 0.05 per unit of accumulated scroll.
					mMomentum -= mTrans.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
				}
				else if (movement == Movement.Vertical)
				{
					mMomentum -= mTrans.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
				}
				// Dampen the momentum
				mScroll = NGUIMath.SpringLerp(mScroll, 0, 20f, dt);
				// SpringDampen returns this frame's displacement and decays mMomentum in place by
				// dampenStrength.
				Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, dampenStrength, dt);
				MoveAbsolute(offset);
				// The spring is re-targeted from zero every frame so it measures the overscroll
				// left after this frame's move; a target under 0.1 units (squared 0.01) starts no
				// spring.
				mSpring = Vector3.zero;
				mTragetSpring = CalculateConstrainOffset();
				if(mTragetSpring.sqrMagnitude >= 0.01)
				{
					startSprint = true;
				}
			}
			else
			{
				mScroll = 0f;
				mMomentum = Vector3.zero;
				// While the spring is still running, mShouldMove stays true so a later frame can
				// end it.
				if(startSprint) return;
				mShouldMove = false;
			}
		}
		else
		{
			mScroll = 0f;
			// While held, momentum bleeds off at a fixed strength instead of moving the content.
			NGUIMath.SpringDampen(ref mMomentum, 9f, dt);
		}
	}

	void Update()
	{
		if(startSprint)
		{
			float dt = RealTime.deltaTime;
			// Only the change in mSpring is applied, so the moves summed over frames approach the
			// target offset; the spring stops once a step is under 0.01 units.
			Vector3 thisSpring = mSpring;
			mSpring = NGUIMath.SpringLerp(mSpring, mTragetSpring, 10f, dt);
			Vector3 endSpring = mSpring - thisSpring;
			MoveRelative(endSpring);
			if(endSpring.sqrMagnitude <= 0.0001f)
			{
				startSprint = false;
			}
		}
	}
	
	/// <summary>
	/// Call this function from your script to restart the dragging process.
	/// </summary>
	
	public void Drag ()
	{
		// Controller navigation does not drag the view.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;

		// Drag does nothing unless a press enabled motion.
		if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
		{
			if (mDragID == -10) mDragID = UICamera.currentTouchID;
			// BasedOnDelta lets NGUI drop the click when the touch has moved far enough, so
			// dragging over an item does not also click it.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			
			if (smoothDragStart && !mDragStarted)
			{
				mDragStarted = true;
				mDragStartOffset = UICamera.currentTouch.totalDelta;
			}
			
			Ray ray = smoothDragStart ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset) : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			
			// Raycast onto the press plane; the world offset since the last event is this drag
			// step.
			if (mPlane.Raycast(ray, out dist))
			{
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 offset = currentPos - mLastPos;
				mLastPos = currentPos;

				if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
				{
					// The offset is taken into the panel's local frame to zero the cross-axis
					// components, then back to world space, so only motion along the scroll axis
					// survives.
					offset = mTrans.InverseTransformDirection(offset);
					
					if (movement == Movement.Horizontal)
					{
						offset.y = 0f;
						offset.z = 0f;
					}
					else if (movement == Movement.Vertical)
					{
						offset.x = 0f;
						offset.z = 0f;
					}
					
					offset = mTrans.TransformDirection(offset);
				}

				// Adjust the momentum
				mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
				
				// Move the panel
				if(CalculateConstrainOffset().magnitude > 1f)
				{
					// When the view is already past an end by more than one unit (measured before
					// this step), the step and the momentum are halved, giving rubber-band
					// resistance.
					MoveAbsolute(offset * 0.5f);
					mMomentum *= 0.5f;
				}
				else
				{
					MoveAbsolute(offset);
				}
			}
		}
	}
	
	/// <summary>
	/// Call this function from your script or the OnClick handler to movement.
	/// </summary>

	public void Press (bool _pressed)
	{
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		
		if (smoothDragStart && _pressed)
		{
			// A new press forgets any previous drag start, so the first Drag of this gesture
			// records a fresh offset.
			mDragStarted = false;
			mDragStartOffset = Vector2.zero;
		}
		if (enabled && NGUITools.GetActive(gameObject))
		{
			// Only the touch that owns the drag releases mDragID.
			if (!_pressed && mDragID == UICamera.currentTouchID) mDragID = -10;
			// Each press or release recopies mCanMove; when content fits the view the method stops
			// here, leaving mPressed as it was.
			mShouldMove = mCanMove;
			if(!mShouldMove) return;
			mPressed = _pressed;

			if (_pressed)
			{
				// Remove all momentum on press
				startSprint = false;
				mSpring = Vector3.zero;
				mTragetSpring = Vector3.zero;
				mLastPos = UICamera.lastWorldPosition;
				// The drag plane passes through the press point and faces along the panel's back
				// axis.
				mPlane = new Plane(mTrans.rotation * Vector3.back, mLastPos);
				mTragetSpring = Vector3.zero;
				// Check for the horizontal constraint
				Vector2 co = mPanel.clipOffset;
				// Clip offset and position are rounded to whole units when a press starts, so the
				// drag starts from an integer-aligned layout.
				co.x = Mathf.Round(co.x);
				co.y = Mathf.Round(co.y);
				mPanel.clipOffset = co;
				Vector3 pos = mTrans.localPosition;
				pos.x = Mathf.Round(pos.x);
				pos.y = Mathf.Round(pos.y);
				mTrans.localPosition = pos;
				if (!smoothDragStart)
				{
					mDragStarted = true;
					mDragStartOffset = Vector2.zero;
				}
			}
			else
			{
				// If the scroll view has been dragged, animate it into view
				mSpring = Vector3.zero;
				// On release, any overscroll becomes the spring target; LateUpdate keeps
				// re-targeting it while momentum remains.
				mTragetSpring = CalculateConstrainOffset();
				if(mTragetSpring.sqrMagnitude >= 0.01)
				{
					startSprint = true;
				}
			}
		}
	}

	/// <summary>
	/// Event delegate that processes mouse wheel scrolling.
	/// </summary>

	public void Scroll (float _delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && scrollWheelFactor != 0f)
		{
			// A change of direction discards the wheel input so far; Mathf.Sign returns 1 for 0,
			// so a negative first delta also starts from 0. Example: mScroll 0.5, delta -0.1,
			// factor 0.25 gives mScroll -0.025.
			if (Mathf.Sign(mScroll) != Mathf.Sign(_delta)) mScroll = 0f;
			mScroll += _delta * scrollWheelFactor;
			// Wheel input can only enable motion, never disable it.
			mShouldMove |= mCanMove;
		}
	}

	/// <summary>
	/// 添加一个item. 需要提供 prefab加载路径 回调方法。
	/// </summary>
	/// <param name="_item">Item.</param>
	/// <param name="_prefabPath">获取prefab的加载路径回调方法.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void AddObj<T>(T _item, Func<T, string> _prefabPath)
	{
		ChatObjData cod = new ChatObjData();
		cod.obj = _item;
		// The prefab path is resolved once here and later keys the object pool.
		cod.prefabPath = _prefabPath(_item);
		chatObjData.Add(cod);
		startSprint = false;
		// New content cancels any running spring and momentum.
		mMomentum = Vector2.zero;

		// 第一个对象。
		if(chatObjData.size == 1)
		{
			// Clip corners 0 and 2 (bottom-left and top-right in NGUI's order) mapped into the
			// panel's local space; min and max throughout the class mean these.
			Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
			float pivot = GetPivot(min, max);

			// First record: layout starts at the view's leading edge.
			curIndex = 0;
			showCount = 0;
			ForwardAddScrollObj(min, max, curIndex, pivot, ref showCount);
			mCanMove = CalculateShouldMove();
		}
		else if(chatObjData.size == curIndex + showCount + 1)
		{	
			Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
			float pivot = GetPivot(min, max);

			// The new record directly follows the last shown one, so the window reached the end
			// before this add. Example: curIndex 2, showCount 4 shows records 2 to 5; after the
			// add size is 7 = 2 + 4 + 1, so filling continues at record 6 from the last item's
			// trailing edge plus space.
			int lastPostion = curIndex + showCount - 1;
			ChatScrollObj lastObj = chatObjData[lastPostion].go;
			Vector3 lastPostionXY = lastObj.transform.localPosition;
			Bounds lastBounds = chatObjData[lastPostion].bounds.Value;
			///NOTES： 获取最后一个item的位置。
			float moveXY = movement == Movement.Horizontal? lastPostionXY.x + lastBounds.max.x + space: lastPostionXY.y + lastBounds.min.y - space;

			// ForwardAddScrollObj creates nothing if that edge already lies past the view, leaving
			// the record as data only.
			ForwardAddScrollObj(min, max, curIndex + showCount, pivot, ref showCount, moveXY);
			mCanMove = CalculateShouldMove();
		}
		else
		{
			//只添加数据
		}
		// Runs for every branch, so adding a record beyond a window that stopped short clears
		// isToEnd.
		ToEndNotif();
	}

	/// <summary>
	/// Refresh this instance.(刷新当前显示的数据)
	/// </summary>
	public void Refresh()
	{
		Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
		Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
		float pivot = GetPivot(min, max);

		// Rebinds each shown object to its record and re-stacks the run: the first keeps its
		// position and each later one is placed forward from its predecessor's trailing edge plus
		// space, so size changes from SetData push later items along.
		for(int i = curIndex, count = curIndex + showCount; i < count; i++)
		{
			ChatObjData cod = chatObjData[i];
			ChatScrollObj obj = cod.go;
			
			if(obj == null)
			{
				Debug.LogError("Refresh 找不到 ChatScrollObj");
				continue;
			}
			
			obj.SetData(cod.obj, i);
			cod.bounds = obj.GetBounds();

			if(i == curIndex) continue;

			int lastIndex = i - 1;
			ChatScrollObj go = chatObjData[lastIndex].go;
			Vector3 lastPostionXY = go.transform.localPosition;
			Bounds lastBounds = chatObjData[lastIndex].bounds.Value;
			///NOTES： 获取最后一个item的位置。
			float moveXY = movement == Movement.Horizontal? lastPostionXY.x + lastBounds.max.x + space: lastPostionXY.y + lastBounds.min.y - space;

			Bounds lastObjbounds;
			RefreshPostion(cod, true, pivot, moveXY, out lastObjbounds);
			lastObjbounds = cod.getBounds;
		}
	}

	/// <summary>
	/// 添加一个列表，并且需要提供 prefab加载路径 回调方法。
	/// </summary>
	/// <param name="_items">Items.</param>
	/// <param name="_prefabPath">prefab加载路径回调方法.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void AddObjList<T>(List<T> _items, Func<T, string> _prefabPath)
	{
		// Each item goes through AddObj, so layout stops creating objects once the view is full
		// while the rest are still recorded.
		for(int i = 0; i < _items.Count; i++)
		{
			AddObj(_items[i], _prefabPath);
		}
	}

	/// <summary>
	/// 添加一个item在聊天视图的最下面。
	/// </summary>
	/// <param name="_item">Item.</param>
	/// <param name="_prefabPath">Prefab path.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void AddToEnd<T>(T _item, Func<T, string> _prefabPath)
	{
		/// 好友聊天的情景
		mCanMove = CalculateShouldMove();
		// When the start is shown and content still fits, the item is added with layout and pulled
		// into view if it overhangs the trailing edge; otherwise the record is appended and ToLow
		// rebuilds the window from the last record.
		if(curIndex == 0 && !mCanMove)
		{
			AddObj(_item, _prefabPath);
			MoveToEnd(false);
		}
		else
		{
			ChatObjData cod = new ChatObjData();
			cod.obj = _item;
			cod.prefabPath = _prefabPath(_item);
			chatObjData.Add(cod);
			startSprint = false;
			mMomentum = Vector2.zero;

			ToLow();
		}
	}

	/// <summary>
	/// 添加多个消息item到聊天视图的最下面。
	/// </summary>
	/// <param name="_items">Items.</param>
	/// <param name="_prefabPath">Prefab path.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void AddToEnds<T>(List<T> _items, Func<T, string> _prefabPath)
	{
		startSprint = false;
		mMomentum = Vector2.zero;
		int index = 0;
		// From the start, items are laid out one at a time until content first overflows; index
		// then points just past the overflowing item.
		if(curIndex == 0)
		{
			for (int i = 0; i < _items.Count; i++) 
			{
				AddObj(_items[i], _prefabPath);
				mCanMove = CalculateShouldMove();
				if(mCanMove)
				{
					index = i + 1;
					break;
				}
			}
			// index stays 0 only when nothing overflowed or the list was empty, in which case
			// every item was already added and laid out.
			if(index == 0)
			{
				return;
			}
		}
		// Remaining items are only recorded; ToLow then rebuilds from the last record. When
		// curIndex is not 0 the whole list takes this path.
		for(int i = index; i < _items.Count; i++) 
		{
			ChatObjData cod = new ChatObjData();
			cod.obj = _items[i];
			cod.prefabPath = _prefabPath(_items[i]);
			chatObjData.Add(cod);
		}
		ToLow();
		ToEndNotif();
	}
	
	// 滑动到聊天记录开始。
	public void ToTop()
	{
		// Parks every shown object, then refills from record 0 at the leading edge of the current
		// clip area.
		RecycleObj();
		Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
		Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
		float pivot = GetPivot(min, max);
		showCount = 0;
		curIndex = 0;
		ForwardAddScrollObj(min, max, curIndex + showCount, pivot, ref showCount);
		ToEndNotif();
	}

	// 滑动到聊天记录结束。
	public void ToLow()
	{
		// Rebuilds only when content cannot all fit; the backward fill places the last record
		// against the trailing edge and walks toward record 0, leaving curIndex at the earliest
		// record created.
		if(CalculateShouldMove())
		{
			RecycleObj();
			Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
			float pivot = GetPivot(min, max);
			showCount = 0;
			curIndex = 0;
			BackwardsAddScrollObj(min, max, chatObjData.size - 1, pivot, ref showCount, ref curIndex);
		}

		ToEndNotif();
	}
	
	
	/// <summary>
	/// 清除scrollView.
	/// </summary>
	public void Clear()
	{
		// Shown objects are parked while the records still reference them, so this must precede
		// chatObjData.Clear; the pool itself is kept for reuse.
		RecycleObj();
		chatObjData.Clear();
		showCount = 0;
		curIndex = 0; 
		mCanMove = false;
		startSprint = false;
		mMomentum = Vector2.zero;
	}

	public void SetViewWidth(float _width)
	{
		Vector4 baseClipRegion = mPanel.baseClipRegion;
		// z of baseClipRegion is the clip width; ForwardComposing then re-reads each shown
		// object's bounds and restacks the run from curIndex.
		baseClipRegion.z = _width;
		mPanel.baseClipRegion = baseClipRegion;

		ForwardComposing(curIndex, ref showCount);
	}

	public void SetViewHeight(float _height)
	{
		// NGUI clip regions grow about their centre, so moving content by half the height delta
		// keeps it fixed against the top edge. Example: 400 to 500 extends the clip 50 up and 50
		// down, and content moves up 50. With no records MoveRelative does nothing.
		float heightDelta = _height - size.y; 
		Vector4 baseClipRegion = mPanel.baseClipRegion;
		baseClipRegion.w = _height;
		mPanel.baseClipRegion = baseClipRegion;
		MoveRelative(new Vector3(0, heightDelta/2, 0));

		// 视图高度变高之后，需要检查最后显示的item底部与视图的距离。
		if(chatObjData.size > 0 && curIndex + showCount == chatObjData.size)
		{
			MoveToEnd(true);
			// 视图高度变高之后，需要检查起始位置的item顶部与视图的距离。
			if(curIndex == 0)
			{
				MoveToStart(true);
			}
		}

		// 高度变化可能会致使 mCanMove 发生改变。
		mPanel.Refresh ();
		mCanMove = CalculateShouldMove();
	}

	#region Private Method
	// 移动到最下方。
	void MoveToEnd(bool inside)
	{
		Matrix4x4 localToWorldMatrix = mPanel.transform.worldToLocalMatrix;
		// Needs a non-empty window; aligns its last shown record. Vertical example: view bottom
		// -200, item bottom -260 gives delta 60; with inside false content moves up 60 to reveal
		// it, while inside true moves only on a negative delta, closing a gap above the view
		// bottom.
		ChatObjData cd = chatObjData[curIndex + showCount - 1];
		Vector3 delta = Vector3.zero;
		// 通过比较计算偏移量执行相对移动函数。
		if((int)movement == 0)
		{
			// Horizontal: delta is view right edge minus item right edge; outside moves left when
			// the item overhangs, inside moves right to close a gap.
			Vector3 maxDelta = localToWorldMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
			Vector3 target = cd.go.transform.localPosition + cd.bounds.Value.max;
			delta.x = maxDelta.x - target.x;
			if(!inside)
			{
				if(delta.x < 0)
				{
					MoveRelative(delta);
				}
			}
			else
			{
				if(delta.x > 0)
				{
					MoveRelative(delta);
				}
			}
		}
		else
		{
			Vector3 maxDelta = localToWorldMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 target = cd.go.transform.localPosition + cd.bounds.Value.min;
			delta.y = maxDelta.y - target.y;
			if(!inside)
			{
				if(delta.y > 0)
				{
					MoveRelative(delta);
				}
			}
			else
			{
				if(delta.y < 0)
				{
					MoveRelative(delta);
				}
			}
		}
	}

	// 移动到开始。
	void MoveToStart(bool inside)
	{
		Matrix4x4 localToWorldMatrix = mPanel.transform.worldToLocalMatrix;
		// Always aligns record 0, so callers use it only while curIndex is 0.
		ChatObjData cd = chatObjData[0];
		Vector3 delta = Vector3.zero;
		// 通过比较计算偏移量执行相对移动函数。
		if((int)movement == 0)
		{
			Vector3 minDelta = localToWorldMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 target = cd.go.transform.localPosition + cd.bounds.Value.min;
			delta.x = minDelta.x - target.x;
			if(!inside)
			{
				if(delta.x > 0)
				{
					MoveRelative(delta);
				}
			}
			else
			{
				if(delta.x < 0)
				{
					MoveRelative(delta);
				}
			}
		}
		else
		{
			// Vertical: delta is view top minus first item top; inside moves up when the item sits
			// below the top, outside moves down when it sticks out above.
			Vector3 minDelta = localToWorldMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
			Vector3 target = cd.go.transform.localPosition + cd.bounds.Value.max;
			delta.y = minDelta.y - target.y;
			if(!inside)
			{
				if(delta.y < 0)
				{
					MoveRelative(delta);
				}
			}
			else
			{
				if(delta.y > 0)
				{
					MoveRelative(delta);
				}
			}
		}
	}
	// 回收ChatScroll对象每个ChatScrollObj，触发此方法后，所有item都回收。
	void RecycleObj()
	{
		// The end index is fixed before the loop while RecycleObj(int) decrements showCount, so
		// every shown object is parked and showCount ends at 0. Example: curIndex 5, showCount 3
		// parks 5, 6 and 7; curIndex is left for the caller to reset.
		for(int i = curIndex, count = curIndex + showCount; i < count; i++)
		{
				RecycleObj(i);
		}
	}
	
	void RecycleObj(int _index)
	{
		// Out-of-range indices are ignored without touching showCount.
		if(_index <= chatObjData.size - 1 && _index >= 0)
		{
			ChatScrollObj item = chatObjData[_index].go;
			showCount --;
			List<ChatScrollObj> csos = null; 
			chatScrollObj.TryGetValue(chatObjData[_index].prefabPath, out csos);
			if(csos == null)
			{
				csos = new List<ChatScrollObj>();
				// The pool list for a prefab path is created on first use.
				chatScrollObj[chatObjData[_index].prefabPath] = csos;
			}
			// Parked objects are not reparented; they are moved far outside any clip area and
			// reset.
			item.transform.localPosition = new Vector3(1000000, 1000000, 0);
			chatObjData[_index].go.Reset();
			chatObjData[_index].go = null;
			csos.Add(item);
		}
	}
	
	// 正向添加数据
	void ForwardAddScrollObj(Vector3 _minBounds, Vector3 _maxBounds, int _index, float _pivot, ref int _showCount, float _lastPostionXY = 0)
	{
		// 判断最大边界
		float maxBounds = movement == Movement.Horizontal? _maxBounds.x: _minBounds.y;

		// maxBounds is the far edge along the scroll axis: right horizontally, bottom vertically.
		// A passed position of exactly 0 is treated like none, and the fill starts at the leading
		// edge (left or top).
		float lastPostionXY = 0f;
		if(_lastPostionXY == 0)
		{
			///NOTES： 获取最后一个item的位置。
			lastPostionXY = movement == Movement.Horizontal? _minBounds.x: _maxBounds.y;
		}
		else
		{
			lastPostionXY = _lastPostionXY;
		}
		
		// Items are stacked until the next start reaches the far edge, compared after rounding.
		// Vertical example: top 200, bottom -200, items 120 high, space 10: starts 200, 70, -60,
		// -190, so four are placed and the next start, -320, ends the loop.
		while(movement == Movement.Horizontal? Mathf.Round(maxBounds) > Mathf.Round(lastPostionXY): Mathf.Round(maxBounds) < Mathf.Round(lastPostionXY))
		{
			// 索引超出数据管理长度。
			if(_index >= chatObjData.size)
			{
				// Stops at the end of the data even if the view is not full.
				break;
			}
			
			Bounds bounds;
			if(CreateScrollObj(_minBounds, _maxBounds, _index, _pivot, lastPostionXY, true, out bounds))
			{
				_showCount ++;
			}
			
			if((int)movement == 0)
			{
				lastPostionXY += bounds.size.x + space;
			}
			else
			{
				lastPostionXY -= bounds.size.y + space;
			}
			_index ++;
		}
	}
	
	// 逆向添加数据
	void BackwardsAddScrollObj(Vector3 _minBounds, Vector3 _maxBounds, int _index, float _pivot, ref int _showCount, ref int _curIndex, float _lastPostionXY = 0)
	{
		// Mirror of the forward fill: starts at the trailing edge (right or bottom), aligns each
		// item's trailing side to the running position and walks toward the leading edge;
		// _curIndex ends on the earliest record created. The edge test here is not rounded.
		float minBounds = movement == Movement.Horizontal? _minBounds.x: _maxBounds.y;

		float lastPostionXY = 0f;
		if(_lastPostionXY == 0)
		{
			///NOTES： 获取开始前第一个item的位置。
			lastPostionXY = movement == Movement.Horizontal? _maxBounds.x: _minBounds.y;
		}
		else
		{
			lastPostionXY = _lastPostionXY;
		}
		
		while((movement == Movement.Horizontal? minBounds < lastPostionXY: minBounds > lastPostionXY))
		{
			// 索引超出数据管理下限。
			if(_index < 0)
			{
				// Stops below record 0.
				break;
			}
			_curIndex = _index;
			Bounds bounds;
			if(CreateScrollObj(_minBounds, _maxBounds, _curIndex, _pivot, lastPostionXY, false, out bounds))
			{
				_showCount ++;
			}
			
			if((int)movement == 0)
			{
				lastPostionXY -= bounds.size.x + space;
			}
			else
			{
				lastPostionXY += bounds.size.y + space;
			}
			_index --;
		}
	}
	
	/// <summary>
	/// Binds record _index to an object and positions it at curPostionXY: reuses the record's own
	/// object, else one pooled under its prefab path, else loads a new one through LoaderManager
	/// and reports it via createScrollobj. Returns false, with empty bounds, only for an index
	/// outside the data.
	/// </summary>
	bool CreateScrollObj(Vector3 _minBounds, Vector3 _maxBounds, int _index, float _pivot, float curPostionXY, bool _forward, out Bounds _bounds)
	{
		// 索引超出数据管理长度。
		if(_index < 0 || _index >= chatObjData.size)
		{
			_bounds = new Bounds ();
			return false;
		}
		
		ChatObjData cod = chatObjData[_index];
		
		ChatScrollObj scrollobj = cod.go;
		if(cod.go == null)
		{
			List<ChatScrollObj> csos = new List<ChatScrollObj>();
			chatScrollObj.TryGetValue(cod.prefabPath, out csos);
			
			if(csos == null || csos.Count == 0)
			{
				GameObject go = LoaderManager.Instance.GetUIPrefab(cod.prefabPath, true);
				if(go != null)
				{
					scrollobj = go.GetComponent<ChatScrollObj>();
					if(createScrollobj != null) createScrollobj(scrollobj);
				}
				else
				{
					Debug.LogError("Not UIPrefab = " + cod.prefabPath);
				}
			}
			else
			{
				scrollobj = csos[0];
				// The pool is used front first.
				csos.RemoveAt(0);
			}
		}
		// The object is placed under this transform with unit scale at the origin, so
		// RefreshPostion starts from zero.
		scrollobj.transform.parent = transform;
		scrollobj.transform.localScale = Vector3.one;
		scrollobj.transform.localPosition = Vector3.zero;
		cod.go = scrollobj;
		scrollobj.SetData(cod.obj, _index);
		// Bounds are read after SetData so they reflect the bound data.
		cod.bounds = scrollobj.GetBounds();
		
		RefreshPostion(cod, _forward, _pivot, curPostionXY, out _bounds);
		_bounds = cod.getBounds;
		
		return true;
	}

	/// <summary>
	/// Moves a record's object so its leading side (forward) or trailing side (backward) lands on
	/// _postion along the scroll axis and the side chosen by the cross-axis pivot lands on _pivot.
	/// Vertical forward example: position 70, pos.y 0, bounds.max.y 60 gives moveY 10, putting the
	/// top at 70.
	/// </summary>
	void RefreshPostion(ChatObjData _scrollobj, bool _forward, float _pivot, float _postion, out Bounds _bounds)
	{
		Vector3 pos = _scrollobj.go.transform.localPosition;
		// Horizontal: forward aligns the left edge, backward the right edge; verticalPivot 0 (Up)
		// aligns the top to _pivot, otherwise the bottom.
		if((int)movement == 0)
		{
			float moveX = _postion;
			if(_forward)
			{
				moveX -= pos.x + _scrollobj.bounds.Value.min.x;
			}
			else
			{
				moveX -= pos.x + _scrollobj.bounds.Value.max.x;
			}
			pos.x += moveX;

			if((int)verticalPivot == 0)
			{
				moveX = _pivot - (pos.y + _scrollobj.bounds.Value.max.y);
				pos.y += moveX;
			}
			else
			{
				moveX = _pivot - (pos.y + _scrollobj.bounds.Value.min.y);
				pos.y += moveX;
			}
		}
		else
		{
			// Vertical: forward aligns the top edge, backward the bottom; horizontalPivot 0 (Left)
			// aligns the left edge to _pivot, otherwise the right.
			float moveY = _postion;
			if(_forward)
			{
				moveY -= pos.y + _scrollobj.bounds.Value.max.y;
			}
			else
			{
				moveY -= pos.y + _scrollobj.bounds.Value.min.y;
			}
			pos.y += moveY;
			if((int)horizontalPivot == 0)
			{
				moveY = _pivot - (pos.x + _scrollobj.bounds.Value.min.x);
				pos.x += moveY;
			}
			else
			{
				moveY = _pivot - (pos.x + _scrollobj.bounds.Value.max.x);
				pos.x += moveY;
			}
		}
		_scrollobj.go.transform.localPosition = pos;
		_bounds = _scrollobj.getBounds;
	}
	/// <summary>
	/// 需要对齐的位置.
	/// </summary>
	/// <returns>The pivot.</returns>
	/// <param name="_minBounds">Minimum bounds.</param>
	/// <param name="_maxBounds">Max bounds.</param>
	float GetPivot(Vector3 _minBounds, Vector3 _maxBounds)
	{
		// Picks the clip edge matching the cross-axis pivot: top or bottom y for horizontal
		// scrolling, left or right x for vertical.
		float pivot = 0f;
		if((int)movement == 0)
		{
			if((int)verticalPivot == 0)
			{
				pivot = _maxBounds.y;
			}
			else
			{
				pivot = _minBounds.y;
			}
		}
		else
		{
			if((int)horizontalPivot == 0)
			{
				pivot = _minBounds.x;
			}
			else
			{
				pivot = _maxBounds.x;
			}
		}
		return pivot;
	}
	
	float GetViewLength(Vector3 _minBounds, Vector3 _maxBounds)
	{
		// Absolute extent of the clip area along the scroll axis.
		float length = 0f;
		if((int)movement == 0)
		{
			length = Mathf.Abs(_maxBounds.x - _minBounds.x);
		}
		else
		{
			length = Mathf.Abs(_maxBounds.y - _minBounds.y);
		}
		return length;
	}
	
	float GetViewStartPos(Vector3 _minBounds, Vector3 _maxBounds)
	{
		// Leading edge of the clip area along the scroll axis, shifted by the offset field.
		float pos = 0f;

		if((int)movement == 0)
		{
			pos = _minBounds.x + offset;
		}
		else
		{
			pos = _maxBounds.y + offset;
		}
		return pos;
	}
	
	/// <summary>
	/// Call this function when you want scrollview move a relative position.
	/// </summary>
	/// <param name="_relative">Relative.</param>
	void MoveRelative(Vector3 _relative)
	{
		// No-op when there is nothing to lay out.
		if(mTrans == null || chatObjData == null || chatObjData.size == 0)
		{
			return;
		}

		// A step as large as the view is dropped entirely, not clamped.
		if(!LegalMove(_relative))
		{
			return;
		}

		// Content moves by _relative while the clip offset moves the opposite way, so the clip
		// rectangle keeps its place and only the items slide; min and max below are the clip edges
		// after the move.
		mTrans.localPosition += _relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= _relative.x;
		co.y -= _relative.y;
		mPanel.clipOffset = co;

		#region split
		Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
		Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
		if((int)movement == 0)
		{
			//_relative相对移动数量。
			if(_relative.x < 0)
			{
				// Content moved left: from the first shown item, objects ending at or left of the
				// view's left edge are parked until one still reaches into the view or the last
				// shown is met; curIndex moves there and the gap after the last shown item is
				// filled.
				int showCountEnd = curIndex + showCount;
				int lastIndex = curIndex + showCount - 1;
				// 回收对象
				Vector3 postion = Vector3.zero;
				float maxX = 0f;
				for(int i = curIndex; i < showCountEnd; i ++)
				{
					if(curIndex != chatObjData.size - 1)
					{
						ChatScrollObj item = chatObjData[i].go;
						postion = item.transform.localPosition;
						maxX = postion.x + chatObjData[i].bounds.Value.max.x;
						if(maxX > min.x || i == lastIndex)
						{
							curIndex = i;
							break;
						}
						chatObjData[i].go = null;
						showCount --;
						List<ChatScrollObj> csos = null; 
						chatScrollObj.TryGetValue(chatObjData[i].prefabPath, out csos);
						if(csos == null)
						{
							csos = new List<ChatScrollObj>();
							chatScrollObj[chatObjData[i].prefabPath] = csos;
						}
						item.Reset();
						item.transform.localPosition = new Vector3(1000000, 1000000, 0);
						chatObjData[i].go = null;
						csos.Add(item);
					}
				}
				// lastIndex was taken before parking and parking never reaches it, so the forward
				// fill starts right after the old last shown item.
				ChatScrollObj ob = chatObjData[lastIndex].go;
				postion = ob.transform.localPosition;
				float pivot = GetPivot(min, max);
				ForwardAddScrollObj(min, max, lastIndex + 1, pivot, ref showCount, postion.x + chatObjData[lastIndex].bounds.Value.max.x + space);
			}
			else if(_relative.x > 0)
			{
				// 当前索引里面的集合数量
				int showCountEnd = showCount;
				// 最后一个位置
				int lastIndex = curIndex + showCount - 1;
				// 回收对象
				Vector3 postion = Vector3.zero;
				float minX = 0f;
				for(int i = lastIndex; i >= curIndex; i--)
				{
					if(lastIndex != 0)
					{
						ChatScrollObj item = chatObjData[i].go;
						postion = item.transform.localPosition;
						minX = postion.x + chatObjData[i].bounds.Value.min.x;
						if(minX < max.x)
						{
							break;
						}
						chatObjData[i].go = null;
						showCount --;
						List<ChatScrollObj> csos = null; 
						chatScrollObj.TryGetValue(chatObjData[i].prefabPath, out csos);
						if(csos == null)
						{
							csos = new List<ChatScrollObj>();
							chatScrollObj[chatObjData[i].prefabPath] = csos;
						}
						item.Reset();
						item.transform.localPosition = new Vector3(1000000, 1000000, 0);
						chatObjData[i].go = null;
						csos.Add(item);
					}
				}
				ChatScrollObj ob = chatObjData[curIndex].go;
				postion = ob.transform.localPosition;
				float pivot = GetPivot(min, max);
				BackwardsAddScrollObj(min, max, curIndex - 1, pivot, ref showCount, ref curIndex, postion.x + chatObjData[curIndex].bounds.Value.min.x - space);
			}
		}
		else
		{
			// Content moved up: from the first shown item, an item crossing the top edge becomes
			// curIndex, and items wholly above it are parked while curIndex advances, stopping at
			// the last shown or last data item. Each item is widened by space except while
			// curIndex is 0.
			if(_relative.y > 0)
			{
				// 当前索引里面的集合数量
				int showCountEnd = curIndex + showCount;
				// 最后一个位置
				int lastIndex = curIndex + showCount - 1;
				// 回收对象
				Vector3 postion = Vector3.zero;
				float minY = 0f;
				float maxY = 0f;
				for(int i = curIndex; i < showCountEnd; i ++)
				{
					ChatScrollObj item = chatObjData[i].go;
					postion = item.transform.localPosition;
					float space = curIndex == 0? 0: this.space;
					minY = chatObjData[i].getBounds.min.y;
					maxY = chatObjData[i].getBounds.max.y + space;
					if(maxY >= max.y && minY <= max.y)
					{
						curIndex = i;
						break;
					}
					if(minY > max.y && maxY > max.y)
					{
						if(i == chatObjData.size - 1 ||
						   i == lastIndex)
						{
							curIndex = i;
							break;
						}
						chatObjData[i].go = null;
						showCount --;
						List<ChatScrollObj> csos = null; 
						chatScrollObj.TryGetValue(chatObjData[i].prefabPath, out csos);
						if(csos == null)
						{
							csos = new List<ChatScrollObj>();
							chatScrollObj[chatObjData[i].prefabPath] = csos;
						}
						item.Reset();
						item.transform.localPosition = new Vector3(1000000, 1000000, 0);
						chatObjData[i].go = null;
						csos.Add(item);
						curIndex ++;
					}
				}
				ChatScrollObj ob = chatObjData[lastIndex].go;
				postion = ob.transform.localPosition;
				float pivot = GetPivot(min, max);
				// Forward fill restarts below the old last shown item, at its bottom minus space.
				ForwardAddScrollObj(min, max, lastIndex + 1, pivot, ref showCount, postion.y + chatObjData[lastIndex].bounds.Value.min.y - space);
			}
			else
			{
				// 当前索引里面的集合数量
				int showCountEnd = showCount;
				// 最后一个位置
				int lastIndex = curIndex + showCount - 1;
				// 回收对象
				Vector3 postion = Vector3.zero;
				// Content moved down, or a zero y step: from the last shown item back, items
				// wholly below the bottom edge are parked, stopping at curIndex or record 0, and
				// the backward fill restarts above the first shown item's top plus space.
				float maxY = 0f;
				float minY = 0f;
				for(int i = lastIndex; i >= curIndex; i--)
				{
					ChatScrollObj item = chatObjData[i].go;
					postion = item.transform.localPosition;
					maxY = chatObjData[i].getBounds.max.y;
					minY = chatObjData[i].getBounds.min.y;
					if(minY < min.y && maxY < min.y)
					{
						if(i == 0 || i == curIndex)
						{
							break;
						}
						chatObjData[i].go = null;
						showCount --;
						List<ChatScrollObj> csos = null; 
						chatScrollObj.TryGetValue(chatObjData[i].prefabPath, out csos);
						if(csos == null)
						{
							csos = new List<ChatScrollObj>();
							chatScrollObj[chatObjData[i].prefabPath] = csos;
						}
						item.Reset();
						item.transform.localPosition = new Vector3(1000000, 1000000, 0);
						chatObjData[i].go = null;
						csos.Add(item);
					}
				}
				ChatScrollObj ob = chatObjData[curIndex].go;
				postion = ob.transform.localPosition;
				float pivot = GetPivot(min, max);
				BackwardsAddScrollObj(min, max, curIndex - 1, pivot, ref showCount, ref curIndex, postion.y + chatObjData[curIndex].bounds.Value.max.y + space);
			}
		}
		#endregion
		// Every move re-evaluates whether the last record is shown.
		ToEndNotif();
	}
	
	/// <summary>
	/// Call this function when you want scrollview move a absolute position.
	/// </summary>
	/// <param name="_absolute">Absolute.</param>
	void MoveAbsolute(Vector3 _absolute)
	{
		// Maps the world displacement and the origin into mTrans's local frame and subtracts,
		// which removes translation and leaves only rotation and scale applied.
		Vector3 a = mTrans.InverseTransformPoint(_absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}
	
	/// <summary>
	/// 判断是否可以移动相对位置
	/// </summary>
	/// <returns><c>true</c>, if move was legaled, <c>false</c> otherwise.</returns>
	/// <param name="_absolute">Absolute.</param>
	bool LegalMove(Vector3 _absolute)
	{
		Vector3 viewSize = mPanel.GetViewSize();
		if((int)movement == 0)
		{
			// Rejects a step whose rounded size on the scroll axis is at least the rounded view
			// size. Example: view 400 high, a step of 399.4 rounds to 399 and passes; 399.6 rounds
			// to 400 and is refused.
			if((Mathf.Abs(Mathf.Round(viewSize.x))) <= (Mathf.Abs(Mathf.Round(_absolute.x))))
			{
				return false;
			}
		}
		else
		{
			if((Mathf.Abs(Mathf.Round(viewSize.y))) <= (Mathf.Abs(Mathf.Round(_absolute.y))))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// 指定一个位置，动态生成gameobject填补空白视图。
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="_showCount">Show count.</param>
	void ForwardComposing(int _index, ref int _showCount)
	{
		// Nothing to lay out without records.
		if(chatObjData.size == 0)
		{
			return;
		}

		// Only an index inside the shown window, or the one just after it, is accepted.
		if(_index < curIndex || _index > curIndex + showCount)
		{
			return;
		}
		

		Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
		Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);

		// 判断最大边界
		float maxBounds = 0f;
		if(movement == Movement.Horizontal)
		{
			maxBounds = max.x;
		}
		else
		{
			maxBounds = min.y;
		}
		
		float lastPostionXY = 0f;
		ChatObjData cod = null;
		if(_index == -1)
		{
			///NOTES： 获取最后一个item的位置。
			lastPostionXY = movement == Movement.Horizontal? min.x: max.y;
		}
		else
		{
			cod = chatObjData[_index];
			cod.bounds = cod.go.GetBounds();
			// The anchor record keeps its position; its bounds are re-read and layout continues
			// from its trailing edge plus space.
			lastPostionXY = movement == Movement.Horizontal? cod.getBounds.max.x + space: cod.getBounds.min.y - space;
		}

		float pivot = GetPivot(min, max);
		// remainCount below counts shown items after the anchor still to be re-placed. Example:
		// curIndex 3, showCount 5, anchor 3 gives _index 4 and remainCount 4 for records 4 to 7.
		_index ++;
		// 当前显示中尚未重新排版的item数量。
		int remainCount = curIndex + showCount - _index;

		while(movement == Movement.Horizontal? Mathf.Round(maxBounds) > Mathf.Round(lastPostionXY): Mathf.Round(maxBounds) < Mathf.Round(lastPostionXY))
		{
			// 索引超出数据管理长度。
			if(_index >= chatObjData.size)
			{
				// Data ran out before the view filled: close the gap at the end and, if the first
				// record is shown, re-align the start.
				MoveToEnd(true);
				// 视图高度变高之后，需要检查起始位置的item顶部与视图的距离。
				if(curIndex == 0)
				{
					MoveToStart(true);
					// 高度变化可能会致使 mCanMove 发生改变。
					mCanMove = CalculateShouldMove();
				}
				break;
			}
			
			Bounds bounds;
			// Already shown items are repositioned in place; new objects are created only beyond
			// them.
			if(remainCount > 0)
			{
				cod = chatObjData[_index];
				cod.bounds = cod.go.GetBounds();
				RefreshPostion(cod, true, pivot, lastPostionXY, out bounds);
				remainCount --;
			}
			else if(CreateScrollObj(min, max, _index, pivot, lastPostionXY, true, out bounds))
			{
				_showCount ++;
			}
			if((int)movement == 0)
			{
				lastPostionXY += bounds.size.x + space;
			}
			else
			{
				lastPostionXY -= bounds.size.y + space;
			}
			_index ++;
		}

		// 删除多余的Sprite对象。
		for(int i = _index; i < _index + remainCount; i++)
		{
			// Shown items that no longer fit are parked.
			RecycleObj(i);
		}
	}
	
	/// <summary>
	/// 判断 当前是否需要移动（聊天视图内部超出范围算 该视图需要移动， 聊天记录早超出范围不算 该视图需要移动）.
	/// </summary>
	/// <returns><c>true</c> if this instance should move; otherwise, <c>false</c>.</returns>
	bool CalculateShouldMove()
	{
		// No records, nothing to scroll.
		if(chatObjData.size == 0)
		{
			return false;
		}

		// 判断是否移动是依照，当前加载数据是覆盖ScrollView区域。

		if((curIndex == 0 && curIndex + showCount == chatObjData.size))
		{	
			// When every record is shown, scrolling is needed only if the first item's leading
			// edge or the last item's trailing edge lies outside the clip after rounding.
			Vector3 min = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
			Vector3 max = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);

			if((int)movement == 0)
			{
				float minBounds = chatObjData[curIndex].getBounds.min.x;
				float maxBounds = chatObjData[curIndex + showCount - 1].getBounds.max.x;
					return (Mathf.Round(minBounds) < Mathf.Round(min.x) || Mathf.Round(maxBounds) > Mathf.Round(max.x));
			}
			else
			{
				float maxBounds = chatObjData[curIndex].getBounds.max.y;
				float minBounds = chatObjData[curIndex + showCount - 1].getBounds.min.y;
					return (Mathf.Round(maxBounds) > Mathf.Round(max.y) || Mathf.Round(minBounds) < Mathf.Round(min.y));
			}
		}
		// Some records have no object, so there is content beyond the view.
		return true;
	}

	/// <summary>
	/// 计算一个相对位置， 如果出现视图的开始位置或者结束位置超出scrollView边界，会返回反向偏移值。
	/// </summary>
	/// <returns>需要修正返回反向偏移值，否则返回Vector3.zero</returns>
	Vector3 CalculateConstrainOffset()
	{
		// Horizontal: with record 0 shown, a negative x when its left edge sits right of the
		// view's left edge; otherwise, with the last record shown, a positive x when its right
		// edge sits left of the view's right edge. The start check wins when both apply.
		if((int)movement == 0)
		{
			Vector3 offset = Vector3.zero;
			///NOTES： 是否第一个item已经显示出来
			if(curIndex == 0)
			{
				ChatObjData cod = chatObjData[curIndex];
				Vector3 maxDelta = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
				offset.x = Mathf.Min(0, maxDelta.x - (cod.go.transform.localPosition.x + cod.bounds.Value.min.x));

				if(offset.x < 0)
				{
    				return offset;
				}
			}
			
			///NOTES： 是否最后一个item已经显示出来
			if(curIndex + showCount == chatObjData.size)
			{
				ChatObjData cod = chatObjData[chatObjData.size - 1];
				Vector3 maxDelta = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
				offset.x = Mathf.Max(0, maxDelta.x - (cod.go.transform.localPosition.x + cod.bounds.Value.max.x));
				if(offset.x > 0)
				{
					return offset;
				}
			}
			return offset;
		}
		else
		{
			// Vertical: with record 0 shown, a positive y when its top sits below the view top
			// (top 200, item top 150 gives 50, moving content up); otherwise, with the last record
			// shown, a negative y when its bottom sits above the view bottom.
			Vector3 offset = Vector3.zero;
			///NOTES： 是否第一个item已经显示出来
			if(curIndex == 0)
			{
				ChatObjData cod = chatObjData[curIndex];
				Vector3 maxDelta = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[2]);
				offset.y = Mathf.Max(0, maxDelta.y - (cod.go.transform.localPosition.y + cod.bounds.Value.max.y));
				
				if(offset.y > 0)
				{
					return offset;
				}
			}
			
			///NOTES： 是否最后一个item已经显示出来
			if(curIndex + showCount == chatObjData.size)
			{
				ChatObjData cod = chatObjData[chatObjData.size - 1];
				Vector3 maxDelta = mPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(mPanel.worldCorners[0]);
				offset.y = Mathf.Min(0, maxDelta.y - (cod.go.transform.localPosition.y + cod.bounds.Value.min.y));
				
				if(offset.y < 0)
				{
					return offset;
				}
			}
			return offset;
		}
	}

	void ToEndNotif()
	{
		// Zero or one record counts as at the end; otherwise isToEnd holds only while the shown
		// window reaches the last record.
		if(chatObjData.size <= 1)
		{
			isToEnd = true;
			return;
		}
		if(curIndex + showCount == chatObjData.size)
		{
			isToEnd = true;
			return;
		}
		isToEnd = false;
	}
	#endregion
	
	#region Enums
	/// <summary>
	/// Horizontal position alignment of the ChatScrollObj.
	/// </summary>
	public enum HorizontalPivot
	{
		/// <summary>
		/// Anchor the ChatScrollobj's left side.
		/// </summary>
		Left,
		/// <summary>
		/// Anchor the ChatScrollobj's right side.
		/// </summary>
		Right,
	};

	/// <summary>
	/// Vertical position alignment of the ChatScrollObj.
	/// </summary>
	public enum VerticalPivot
	{
		/// <summary>
		/// Anchor the ChatScrollobj's top side.
		/// </summary>
		Up,
		/// <summary>
		/// Anchor the ChatScrollobj's bottom side.
		/// </summary>
		Down,
	};

	/// <summary>
	/// Direction of the scroll.
	/// </summary>
	public enum Movement
	{
		/// <summary>
		/// Value 0: the (int)movement == 0 checks throughout select this direction.
		/// </summary>
		Horizontal,
		Vertical,
	};
	#endregion
}
