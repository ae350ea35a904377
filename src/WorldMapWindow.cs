/*
 * On open, picks the world map for the current level, falls back to the first map in
 * LevelManager's list, and stops without touching any button when there is no map. Each city of
 * the map is matched to a child of mTrCity by its config id. Matched buttons are shown, labelled,
 * marked, greyed when locked, and recorded in mDicCityBtn so the shared click handler can find the
 * city. Closing plays a music track before the window closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map: the cities of the world map the player is on, each a button under "city" named
/// after the city id (with a "name" label and a "cur" mark on the player's city). A city opens
/// once the player's level reaches its showLevel; clicking it opens its CityMapWindow.
/// </summary>
public class WorldMapWindow : MyWindow
{
    public UILabel mLabMapName;
    public Transform mTrCity;

    private WorldMapInfo mWorldMapInfo;
    private Dictionary<GameObject, WorldCityInfo> mDicCityBtn = new Dictionary<GameObject, WorldCityInfo>();

    protected override void OnInitWindow()
    {
        mbCloseCamera = true;
        mbLimitRecord = true;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        LevelInfo curLevel = MainGame.Instance.GetCurLevelInfo();
        mWorldMapInfo = LevelManager.Instance.GetWorldMapInfo(curLevel);
        // The fallback applies only when the list is non-empty; an empty list leaves the map null,
        // and the method returns below.
        if (mWorldMapInfo == null && LevelManager.Instance.worldMapInfoList.Count > 0)
        {
            mWorldMapInfo = LevelManager.Instance.worldMapInfoList[0];
        }
        if (mWorldMapInfo == null)
        {
            return;
        }
        mLabMapName.text = mWorldMapInfo.mapName;

        // With no current level, curCity stays null and every "cur" mark is hidden.
        WorldCityInfo curCity = curLevel != null ? mWorldMapInfo.GetWorldCityInfo(curLevel) : null;
        // Cleared before the loop so clicks resolve only to cities of the map just shown. A button
        // left active from an earlier map with no city here is no longer in the dictionary, so
        // clicking it does nothing.
        mDicCityBtn.Clear();
        foreach (WorldCityInfo city in mWorldMapInfo.GetNodeList())
        {
            Transform tr = mTrCity.Find(city.configid.ToString());
            if (tr == null)
            {
                // A city with no child of that name gets no button and no dictionary entry.
                continue;
            }
            bool open = MyTeamInfo.Instance.level >= city.showLevel;
            Utils.SetActive(tr, true);
            UILabel name = Utils.GetUIWidget<UILabel>(tr, "name");
            if (name != null)
            {
                name.text = city.cityName;
            }
            Utils.SetActive(tr.Find("cur"), city == curCity);
            // Locked cities stay visible and clickable, only greyed, so OnClickCity repeats the
            // level check. With showLevel 20 and a player at level 15, the city is greyed and the
            // click is ignored; at level 20 it opens.
            Utils.SetGrey(tr, !open);
            UIEventListener.Get(tr.gameObject).onClick = OnClickCity;
            // Indexer assignment, so two cities with the same config id leave the later one on
            // that button instead of throwing.
            mDicCityBtn[tr.gameObject] = city;
        }
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
    }

    protected override void OnUnRegister()
    {
    }

    protected override void OnUpdate()
    {
    }

    private void OnClickCity(GameObject _go)
    {
        WorldCityInfo city;
        // The level is read again at click time, so a player who levels up while the window is
        // open can enter a city that is still greyed.
        if (!mDicCityBtn.TryGetValue(_go, out city) || MyTeamInfo.Instance.level < city.showLevel)
        {
            return;
        }
        UIManager.Instance.OpenWindowByParam<CityMapWindow>(city);
    }

    public void OnClickClose()
    {
        SingletonBehaviour<AudioSourceManager>.Instance.PlayMusic(104);
        UIManager.Instance.CloseWindow<WorldMapWindow>();
    }
}
