/*
 * Shows a loading screen during a scene change on its own UIManager, which persists across scene
 * loads. The constructor opens CrWaitWindow when PvpActivityManager.hasCrTeamReady is set,
 * otherwise SceneLoadingWindow, passing this helper as the window parameter. OnLoading stores the
 * progress, isOk reports when it reaches 1, and OnFinish destroys the UIManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLoadingHelper {
	public StageType loadingGameState;

	public float loadingRate;

	public float lerpProcess;

	UIManager mUIManager;

	float mTime;

	int mSumCount;

	List<WinInfo> mPreLoadInfo = new List<WinInfo> ();

	public SceneLoadingHelper(StageType _gamestate,GameObject _gofar){
		loadingGameState = _gamestate;
		mUIManager = UIManager.NewUIManager ();
		mUIManager.name = "UIManager(Loading)";
		// Survives scene loads, so only OnFinish removes it.
		UnityEngine.GameObject.DontDestroyOnLoad (mUIManager.gameObject);
		if (_gofar != null) {
			mUIManager.transform.parent = _gofar.transform;
		}
        if (PvpActivityManager.hasCrTeamReady)
        {
            mUIManager.OpenWindowByParam<CrWaitWindow>(this, false);
        }
        else
        {
            mUIManager.OpenWindowByParam<SceneLoadingWindow>(this, false);
        }
		lerpProcess = 0;
    }

	public void OnLoading(float _rate){
		lerpProcess =  _rate;
	}

	public bool isOk{
        get
        {
            // OnLoading stores rates without clamping, so any value of 1 or above counts as done.
            bool rt = lerpProcess >= 1;
            return rt;
        }
       
	}

	public void OnFinish(){
		if (mUIManager != null) {
			// Setting mUIManager to null makes a second OnFinish do nothing.
			GameObject.DestroyImmediate(mUIManager.gameObject);
            mUIManager = null;
		}

	}

	void InitPreLoad()
	{
		mPreLoadInfo.Clear ();
		mSumCount = mPreLoadInfo.Count;
	}

	void InitTeam(TeamInfo _team,DraviLix.FormationType _type)
	{
		
	}

	void PreLoadIng()
	{
		
	}
}
