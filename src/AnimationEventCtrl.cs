/*
 * Relays animation events to callbacks assigned elsewhere. Each On method passes this object's
 * transform and any parsed arguments to its matching Action field, and does nothing when that
 * field is null. String arguments are comma-separated and parsed with the invariant culture, so a
 * dot is always the decimal separator.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// 动画事件控制器
/// </summary>
[ExecuteInEditMode]
public class AnimationEventCtrl : MonoBehaviour
{
	public Action<Transform,int> actionEffect; //创建特效
	public Action<Transform,Vector3,float> actionShakeCamera; //镜头震动
	public Action<Transform> actionShowHurt; //显示受击
	public Action<Transform> actionStopDamage; //停止伤害
	public Action<Transform> actionTriggleDamage; //打击伤害
	public Action<Transform,float,float> actionTimeScale; //设置帧速率
	public Action<Transform,float> actionBlackScreen; //受击黑屏
	public Action<Transform,int> actionSound;  //声音
	
	void Start()
	{
		// Start adds an Animation component when none exists, without keeping the reference;
		// because of ExecuteInEditMode this also runs in the editor.
		Animation _animation = GetComponent<Animation>();
		if(_animation == null)
		{
			_animation = gameObject.AddComponent<Animation>();
		}
	}
	
	//播放特效
	public void OnEffect(int _effectid)
	{
		if(actionEffect != null)
		{
			actionEffect(transform,_effectid);
		}
	}
	
	//震动镜头
	public void OnShakeCamera(string _str)
	{
		if(!string.IsNullOrEmpty(_str))
		{
			string[] _arr = _str.Split(',');
			// The string holds x, y, z and then a fourth value, so "0.1,0.2,0,0.5" gives the
			// vector (0.1,0.2,0) and 0.5. Fewer than four parts are ignored, and a non-numeric
			// part makes float.Parse throw.
			if(_arr.Length >= 4)
			{
				Vector3 _value = new Vector3(float.Parse(_arr[0], CultureInfo.InvariantCulture),float.Parse(_arr[1], CultureInfo.InvariantCulture),float.Parse(_arr[2], CultureInfo.InvariantCulture));
				if(actionShakeCamera != null)
				{
					actionShakeCamera(transform,_value,float.Parse(_arr[3], CultureInfo.InvariantCulture));
				}
			}
		}
	}
	
	//设置帧速率
	public void OnTimeScale(string _str)
	{
		if(!string.IsNullOrEmpty(_str))
		{
			string[] _arr = _str.Split(',');
			// The string holds the time scale and then the play time, so "0.2,1" passes 0.2 and 1;
			// any extra parts are ignored.
			if(_arr.Length >= 2)
			{
				float _fTimeScale = float.Parse(_arr[0], CultureInfo.InvariantCulture);
				float _playtime = float.Parse(_arr[1], CultureInfo.InvariantCulture);
				if(actionTimeScale != null)
				{
					actionTimeScale(transform,_fTimeScale,_playtime);
				}
			}
		}
	}
	
	//触发伤害
	public void OnTriggleDamage()
	{
		if(actionTriggleDamage != null)
		{
			actionTriggleDamage(transform);
		}
	}
	
	//受击黑屏
	public void OnBlackScreen(float _time)
	{
		if(actionBlackScreen != null)
		{
			actionBlackScreen(transform,_time);
		}
	}
	
	//显示受击材质
	public void OnShowHurt()
	{
		if(actionShowHurt != null)
		{
			actionShowHurt(transform);
		}
	}
	
	//停止伤害
	public void OnStopDamage()
	{
		if(actionStopDamage != null)
		{
			actionStopDamage(transform);
		}
	}
	
	//播放声音
	public void OnPlaySound(int _soundid)
	{
		if(actionSound != null)
		{
			actionSound(transform,_soundid);
		}
	}
}
