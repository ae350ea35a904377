/*
 * Keeps every RenderCamera on its own GameObject under one shared root, placed at x = 200 and
 * spaced 20 units apart along z. Creation appends to a static list. DelteRenderCamera, called from
 * RenderCamera.OnDestroy, removes an entry and re-spaces the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderCameraManager {

	static List<RenderCamera> mList = new List<RenderCamera>();

	static GameObject mRoot;

	public static Transform rootTransform
	{
		get{
			if(mRoot == null){
				mRoot = new GameObject("RenderCameraManager");
			}
			return mRoot.transform;
		}
	}

    public static void DestoryRenderCameraRoot()
    {
        if(mRoot != null){
            GameObject.DestroyImmediate(mRoot);
            mRoot = null;
            mList.Clear();
        }
    }
    

	public static RenderCamera CreateRenderCamera()
	{
		GameObject go = new GameObject();
		Utils.SetTransParent(go, rootTransform);
		// Example: with two cameras already listed, the new one goes to z = 60.
		go.transform.position = new Vector3(200,0,(20 * (mList.Count+1)));
		RenderCamera rc = go.AddComponent<RenderCamera>();
		mList.Add (rc);
		return rc;
	}

	public static void ReleaseRenderCamera(RenderCamera _rc)
	{
		if (_rc != null) {
			// Destroying the object runs RenderCamera.OnDestroy, which takes it out of the list.
			GameObject.Destroy(_rc.gameObject);
		}
	}

	public static void DelteRenderCamera(RenderCamera _rc)
	{
		if(mList.Remove(_rc))
		{
			for (int i = 0; i < mList.Count; i++) {
				// Survivors are laid out from z = 0 in list order: index 0 at 0, index 1 at 20.
				mList[i].transform.position = new Vector3(200,0,(20 * i));
			}
		}
	}
}
