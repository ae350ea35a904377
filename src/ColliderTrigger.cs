/*
 * Makes this object's collider a trigger at Start and forwards trigger enter and exit events to
 * optional callbacks, which are skipped when unassigned.
 */
using System;
using UnityEngine;

/// <summary>
/// 碰撞触发器
/// </summary>
[RequireComponent(typeof(Collider))]
public class ColliderTrigger : MonoBehaviour {
	
	public Action<Collider> actionTriggerEnter; //进入触发
	public Action<Collider> actionOnTriggerExit; //退出触发
	
	void Start()
	{
		Collider _collider = GetComponent<Collider>();
		if(_collider != null)
		{
			_collider.isTrigger = true;
		}
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if(actionTriggerEnter != null)
		{
			actionTriggerEnter(other);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(actionOnTriggerExit != null)
		{
			actionOnTriggerExit(other);
		}
	}
}
