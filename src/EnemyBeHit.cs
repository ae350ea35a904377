using System;
using UnityEngine;

/// <summary>
/// Reports taps on an object seen through a given camera: each tap whose ray from that camera
/// hits the object (or one of its children) calls the callback with the object.
/// </summary>
public class EnemyBeHit : MonoBehaviour
{
    private GameObject mObj;
    private Camera mCamera;
    private Action<GameObject> mCallback;

    public void GetObjnCam(GameObject _obj, Camera _camera, Action<GameObject> _callback)
    {
        mObj = _obj;
        mCamera = _camera;
        mCallback = _callback;
    }

    void Update()
    {
        if (mObj == null || mCamera == null || mCallback == null)
        {
            return;
        }
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, mCamera.farClipPlane, mCamera.cullingMask);
        for (int i = 0; i < hits.Length; ++i)
        {
            Transform tr = hits[i].transform;
            if (tr != null && (tr == mObj.transform || tr.IsChildOf(mObj.transform)))
            {
                mCallback(mObj);
                return;
            }
        }
    }
}
