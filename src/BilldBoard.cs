/*
 * Copies a camera's rotation onto this object in LateUpdate so it faces the view; a missing or
 * inactive camera is replaced by Camera.main.
 */
using UnityEngine;

/// <summary>
/// 广告牌
/// </summary>

[ExecuteInEditMode]
public class BilldBoard : MonoBehaviour {
	
	public Camera mCamera;
	
	private Transform mTrans;
	
	void Start()
	{
		if(mCamera == null)
		{
			mCamera = Camera.main;
		}
		mTrans = transform;
	}
	
	void LateUpdate()
	{
		if(mCamera != null && mCamera.gameObject.activeInHierarchy)
		{
			mTrans.rotation = mCamera.transform.rotation;
		}
		else
		{
			mCamera = Camera.main;
		}
	}
}
