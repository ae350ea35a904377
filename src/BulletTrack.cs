/*
 * Moves this object from its position at SetTarget toward the moving target plus offPos over
 * trackTime seconds.
 */
using UnityEngine;

/// <summary>
/// 跟踪运动模块
/// </summary>
public class BulletTrack : BaseTrack {
	
	private float mTime;
	private bool mbStart;
	private Vector3 mFrom; //初始位置
	
	protected override void OnSetTarget ()
	{
		mTime = 0;
		mFrom = transform.position;
		mbStart = true;
	}
	
	protected override void OnUpdate ()
	{
		if(!mbStart)return;
		if(mTarget != null)
		{
			mTime += Time.deltaTime;
			Vector3 _to = mTarget.position + offPos;
			// Lerp clamps its factor at 1, so once mTime passes trackTime the object stays on the
			// target.
			transform.position = Vector3.Lerp(mFrom,_to,mTime/trackTime);
		}
	}
}
