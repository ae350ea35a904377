/*
 * Draws one floor of a city as a map texture with NPC markers, a player marker and path-finding
 * dots. Clicking an NPC or a map point starts path finding there and closes the window. The
 * parameter is a WorldCityInfo; when it is null, the player's current level is shown.
 * RefreshCurLevel redraws everything for mLevelInfo, and OnUpdate moves the player marker each
 * frame. LevelManager's finder start and finish events rebuild or clear the dots. Floor switching
 * goes through SimpleSelectWindow and NPC search through CityMapPopMenuWindow, both of which
 * report back by callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

/// <summary>
/// 城市地图UI
/// </summary>
public class CityMapWindow : MyWindow
{
    /// <summary>
    /// Pairs a path dot's map-local position with its marker. UpdatPathPos compares these positions
    /// to the player's position to drop dots already passed.
    /// </summary>
    private struct PasthPos
    {
        public Vector3 pos;
        public Transform tr;

        public PasthPos(Vector3 _pos,Transform _tr)
        {
            pos = _pos;
            tr = _tr;
        }
    }
    private Transform mTrMap;
    private UITexture mTexMap;
    private UILabel mLabCurpos;
    private Transform mTrMaster;
    private UISprite mSprMasterIcon;
    private Transform mTrPos;
    private UILabel mLabCityName;
    private Transform mTrNpcSearch;
    private Transform mTrFuncNpcSearch;
    private Transform mTrLevelChange;
    private string mBgName;
    private WorldCityInfo mWorldCityInfo;
    private LevelInfo mLevelInfo;
    NpcInfo mNpcInfo;

    /// <summary>
    /// A pool of NPC markers reused by index across floors. Extra markers are hidden rather than
    /// destroyed.
    /// </summary>
    private List<CityMapUI> mListCityMapUI = new List<CityMapUI>();

    /// <summary>
    /// mListPosFlag is every dot object ever created. mListPathPos holds only the dots now shown,
    /// in path order.
    /// </summary>
    private List<Transform> mListPosFlag = new List<Transform>();
    private List<PasthPos> mListPathPos = new List<PasthPos>();
    #region 基础

    protected override void OnInitWindow()
    {
        mbLimitRecord = true;
        mbCloseCamera = true;
        mTrMap = transform.Find("data/map");
        mTexMap = mTrMap.Find("mapTex").GetComponent<UITexture>();

        mTrMaster = mTrMap.Find("master");
        mSprMasterIcon = mTrMaster.Find("icon").GetComponent<UISprite>();

        mTrPos = mTrMap.Find("pos");
        // Hidden template that path dots are cloned from.
        mTrPos.SetActive(false);

        mLabCurpos = transform.Find("data/curpos").GetComponent<UILabel>();
        mLabCityName = transform.Find("bk/name").GetComponent<UILabel>();

        mTrNpcSearch = transform.Find("data/npcsearch");
        mTrFuncNpcSearch = transform.Find("data/funcnpcsearch");
        mTrLevelChange = transform.Find("data/levelchange");
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { mWorldCityInfo };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mWorldCityInfo = (WorldCityInfo)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
        // Opening this window closes the world map window.
        UIManager.Instance.CloseWindow<WorldMapWindow>();
    }

    protected override void OnOpenWindow()
    {
        // Opening plays music 103, and OnClickClose plays 104.
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(103);
        if (mWorldCityInfo != null)
        {
            List<LevelInfo> _levelList = mWorldCityInfo.levelList;
            var curLevelInfo = MainGame.Instance.GetCurLevelInfo();
            // Shows the player's current floor when it belongs to this city, and otherwise the
            // city's first floor.
            if (_levelList.Contains(curLevelInfo))
            {
                mLevelInfo = curLevelInfo;
            }
            else
            {
                mLevelInfo = _levelList[0];
            }
        }
        else
        {
            mLevelInfo = MainGame.Instance.GetCurLevelInfo();
        }
        // The function-NPC search button appears only if the floor has at least one function NPC.
        // This is checked on open only; ChangeLevelInfo does not check it again.
        bool hasFunc = false;
        List<NpcInfo> nodeList = mLevelInfo.GetNodeList();
        foreach (NpcInfo info in nodeList)
        {
            if (info.mapShowType == NpcMapShowType.func)
            {
                hasFunc = true;
                break;
            }
        }
        mTrFuncNpcSearch.SetActive(hasFunc);

        mTrLevelChange.SetActive(false);

        RefreshCurLevel();
    }
    private void RefreshCurLevel()
    {
        if (mLevelInfo == null) return;

        // Falls back to a default background when mapbg is empty. The texture is reloaded only
        // when the name differs from the one already loaded.
        string _bg = string.IsNullOrEmpty(mLevelInfo.mapbg) ? "Town1_bei" : mLevelInfo.mapbg;
        if (_bg != mBgName)
        {
            mTexMap.LoadTexture(_bg);
            mBgName = _bg;
        }
        mLabCityName.text = mLevelInfo.name;

        LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
        // The player marker and path dots belong only to the floor the player is on. On other
        // floors they are cleared and the position label is blanked.
        if (curLevel == mLevelInfo)
        {
            mTrMaster.SetActive(true);
            OnUpdateFinderPos();
            UpdateMyPosition();
        }
        else
        {
            mTrMaster.SetActive(false);
            mLabCurpos.text = string.Empty;

            ClearPathFind();
        }

       
        List<NpcInfo> listNode = mLevelInfo.GetNodeList();
        for (int i = 0; i < listNode.Count; ++i)
        {
            CityMapUI cityMap = null;
            if (i < mListCityMapUI.Count)
            {
                cityMap = mListCityMapUI[i];
            }
            else
            {
                GameObject go = LoaderManager.Instance.GetUIPrefab("CityMapUI");
                Utils.SetTransParent(go, mTrMap);
                cityMap = go.GetComponent<CityMapUI>();
                cityMap.actionClickNpc = OnClickNpc;
                mListCityMapUI.Add(cityMap);
            }
            cityMap.gameObject.SetActive(true);
            cityMap.SetNpcInfo(listNode[i], depth);
            // Converts the NPC's world position into map-local coordinates scaled to the texture's
            // pixel size.
            cityMap.transform.localPosition = mLevelInfo.TranslatePositionToMap(listNode[i].position, mTexMap.width,
                mTexMap.height);
        }
        ReSortPanel();
        // Hides pooled markers beyond this floor's NPC count.
        for (int i = listNode.Count; i < mListCityMapUI.Count; ++i)
        {
            mListCityMapUI[i].gameObject.SetActive(false);
        }

      
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        LevelManager.Instance.actionFinishFinder += OnFinishFinder;
        LevelManager.Instance.actionStartFinder += OnStartFinder;
    }
    protected override void OnUnRegister()
    {
        LevelManager.Instance.actionFinishFinder -= OnFinishFinder;
        LevelManager.Instance.actionStartFinder -= OnStartFinder;
    }


    protected override void OnUpdate()
    {
        // Follows the player every frame while the map and the player marker are visible.
        if (mTrMap.gameObject.activeSelf && mTrMaster.gameObject.activeSelf)
        {
            UpdateMyPosition();
        }
    }
    #endregion

    private void ChangeLevelInfo(LevelInfo _levelinfo)
    {
        // Skips the redraw when the same floor is chosen again.
        if (mLevelInfo != _levelinfo)
        {
            mLevelInfo = _levelinfo;
            RefreshCurLevel();
        }
    }

    #region 按钮回调
    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<CityMapWindow>();
    }

    /// <summary>
    /// Jumps back to the player's own city and floor. If the current level has no world map entry
    /// or city, nothing changes.
    /// </summary>
    public void OnClickMyPosition()
    {
        LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
        WorldMapInfo mapInfo = LevelManager.Instance.GetWorldMapInfo(curLevel);
		WorldCityInfo cityInfo = mapInfo != null ? mapInfo.GetWorldCityInfo(curLevel) : null;
        if (cityInfo != null)
        {
            // Sets the city and the player's current floor before redrawing.
            mWorldCityInfo = cityInfo;
            mLevelInfo = curLevel;
            RefreshCurLevel();
        }
    }
    private void OnSelectNpc(NpcInfo _npcinfo)
    {
        mNpcInfo = _npcinfo;
        // Starts path finding to the NPC by its config id and tags the finder as coming from the
        // world map when one is returned. The window closes either way.
        FinderInfo info = LevelManager.Instance.GoFinder(mLevelInfo, mNpcInfo.configID, null, null, string.Empty);
        if (info != null)
        {
            info.finderFrom = FinderInfo.FinderFrom.worldMap;
        }
        UIManager.Instance.CloseWindow<CityMapWindow>();
    }
    public void OnClickNpc(NpcInfo _info)
    {
        OnSelectNpc(_info);
    }
    /// <summary>
    /// 点击map
    /// </summary>
    public void OnClickMap()
    {
        //当前点的位置
        Plane posPlane = new Plane(mTexMap.worldCorners[0], mTexMap.worldCorners[1],
            mTexMap.worldCorners[3]);
        // Casts the UI camera's ray onto the plane through three corners of the map texture. The
        // hit point is turned into map-local coordinates and then into a world position on the
        // level. A miss closes the window without starting path finding.
        Ray ray = UICamera.currentRay;
        float fEnter;
        if (posPlane.Raycast(ray, out fEnter))
        {
            Vector3 mapPos = ray.GetPoint(fEnter);
            Vector3 mapLocalPos = mTrMap.InverseTransformPoint(mapPos);
            Vector3 worldPos = mLevelInfo.TranslatePositionToWorld(mapLocalPos, mTexMap.width, mTexMap.height);


            FinderInfo info = LevelManager.Instance.GoFinder(mLevelInfo, worldPos, null, null);
            // When no finder is created, the window stays open.
            if (info == null) return;

            info.finderFrom = FinderInfo.FinderFrom.worldMap;
        }
        UIManager.Instance.CloseWindow<CityMapWindow>();
    }

    /// <summary>
    /// update finder pos
    /// </summary>
    private void OnUpdateFinderPos()
    {
        // Hides the current dots first so the path is rebuilt from scratch, while the pooled
        // objects are kept.
        ClearPathFind();

        if (LevelManager.Instance.nowFinderInfo != null)
        {
            List<Vector3> list = LevelManager.Instance.nowFinderInfo.GetCurMapPosList(mTexMap.width, mTexMap.height, 20);
            for (int i = 0; i < list.Count; ++i)
            {
                Transform tr = null;
                if (i < mListPosFlag.Count)
                {
                    tr = mListPosFlag[i];
                }
                else
                {
                    GameObject prefab = GameObject.Instantiate(mTrPos.gameObject) as GameObject;
                    Utils.SetTransParent(prefab, mTrMap);
                    tr = prefab.transform;
                    mListPosFlag.Add(tr);
                }
                tr.SetActive(true);

                tr.localPosition = list[i];
                // Dots are added in path order, which UpdatPathPos depends on.
                mListPathPos.Add(new PasthPos(list[i],tr));
            }

            // ClearPathFind emptied mListPathPos, so its Count now equals the new path length.
            // Every pooled dot past that point is hidden.
            for (int i = mListPathPos.Count; i < mListPosFlag.Count; ++i)
            {
                mListPosFlag[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 主角小人位置
    /// </summary>
    private void UpdateMyPosition()
    {
        if (MasterBehaviour.Instance != null)
        {
            // Recomputed every frame through OnUpdate, so the marker follows the player.
            Vector3 mpositon = mLevelInfo.TranslatePositionToMap(MasterBehaviour.Instance.position, mTexMap.width,
                mTexMap.height);
            mTrMaster.localPosition = mpositon;

            mLabCurpos.text = mLevelInfo.GetMapPositionStr(MasterBehaviour.Instance.position);

            if (LevelManager.Instance.nowFinderInfo != null)
            {
                UpdatPathPos(mpositon);
            }
        }
    }

    private void ClearPathFind()
    {
        foreach (PasthPos pos in mListPathPos)
        {
            pos.tr.SetActive(false);
        }
        mListPathPos.Clear();
    }

    /// <summary>
    /// When path finding ends, the dots are removed and the player marker plays a one-time scale
    /// pulse.
    /// </summary>
    private void OnFinishFinder(FinderInfo _finder)
    {
        ClearPathFind();
        GameUtils.ScaleOnce(mTrMaster);
    }

    private void OnStartFinder(FinderInfo _finder)
    {
        LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
        // Dots are drawn only when this map shows the player's floor.
        if (curLevel == mLevelInfo)
        {
            OnUpdateFinderPos();
            UpdateMyPosition();
        }
    }
    /// <summary>
    /// 更新路径点位置
    /// </summary>
    /// <param name="_mpos"></param>
    private void UpdatPathPos(Vector3 _mpos)
    {
        // p0 points from the first dot to the second, and p1 from the player to the second dot. A
        // dot product of zero or less means the player has reached or passed the second dot, so
        // the first dot is dropped. For example, with dots at (0,0) and (10,0), a player at (12,0)
        // gives -20 and the dot is dropped; a player at (5,0) gives 50 and it is kept. At most one
        // dot goes per call.
        if (mListPathPos.Count > 1)
        {
            Vector3 p0 = mListPathPos[1].pos - mListPathPos[0].pos;
            Vector3 p1 = mListPathPos[1].pos - _mpos;
            if (Vector3.Dot(p0, p1) <= 0)
            {
                mListPathPos[0].tr.SetActive(false);
                mListPathPos.RemoveAt(0);
            }
        }
    }

    ///<summary>
    ///点击切换层场景
    //</summary>
    public void OnClickChangeLevel()
    {
        List<LevelInfo> levelList = mWorldCityInfo.levelList;

        List<SimpleSelectInfo> selectList = new List<SimpleSelectInfo>();
        foreach (LevelInfo info in levelList)
        {
            SimpleSelectInfo selectInfo = new SimpleSelectInfo(info.name, info, SimpleSelectInfoType.all);
            // Marks the floor now shown as selected in the list.
            selectInfo.select = info == mLevelInfo;
            selectList.Add(selectInfo);
        }

        Action<SimpleSelectInfo> action = delegate (SimpleSelectInfo a)
        {
            if (a != null)
            {
                ChangeLevelInfo((LevelInfo)a.param);
            }
        };
        // SimpleSelectWindow receives the anchor position, the callback, the items and an empty
        // string, in that order. A chosen floor is redrawn through ChangeLevelInfo.
        UIManager.Instance.OpenWindowByParamList<SimpleSelectWindow>(new List<object> { mTrLevelChange.localPosition,action , selectList, string.Empty });
    }
    /// <summary>
    /// 点击搜索NPC按钮
    /// </summary>
    public void OnClickNpcSearch()
    {
        Action<NpcInfo> action = delegate (NpcInfo a)
        {
            OnSelectNpc(a);
        };
        // Passing false lists only the NPCs that are not function NPCs, per CityMapPopMenuWindow's
        // filter.
        UIManager.Instance.OpenWindowByParamList<CityMapPopMenuWindow>(new List<object> { mLevelInfo, false, action });

    }
    /// <summary>
    /// 功能搜索NPC按钮
    /// </summary>
    public void OnClickFuncNpcSearch()
    {
        Action<NpcInfo> action = delegate (NpcInfo a)
        {
            OnSelectNpc(a);
        };
        // Passing true lists only function NPCs. The pick goes through OnSelectNpc like a marker
        // click.
        UIManager.Instance.OpenWindowByParamList<CityMapPopMenuWindow>(new List<object> { mLevelInfo, true, action });
    }
    #endregion
}
