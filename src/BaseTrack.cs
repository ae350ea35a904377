/*
 * Base for movers that follow a target. SetTarget stores the transform and calls the OnSetTarget
 * hook, and each Update calls OnUpdate for subclasses.
 */
using UnityEngine;
using System;

/// <summary>
/// 移动基础类
/// </summary>
public class BaseTrack : MonoBehaviour {
	
	public Vector3 offPos; //偏移
	public float trackTime; //跟踪时间
	public Action<Vector3> actionTrigger; //触发器回调
	public Action actionOver; //结束移动
	protected Transform mTarget;
	
	public void SetTarget (Transform _target)
	{
		mTarget = _target;
		OnSetTarget();
	}
	
	protected virtual void OnSetTarget()
	{
		
	}
	
	protected virtual void OnUpdate()
	{
		
	}
	
	void Update()
	{
		OnUpdate();
	}
}
