/*
 * Shows a picker of countries from config data, grouped into five regions, and hands the clicked
 * country to a caller-supplied callback before closing. OnInitWindow records each region section's
 * authored Y position and the scroll background height once. OnSetWndParamList stores the
 * callback. OnOpenWindow sets the region titles and calls SetActivityUI. SetActivityUI fills or
 * reuses one CountryUI per country in each region grid and counts that region's rows. SetPos then
 * shifts the sections and resizes the background from those row counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sys_CountryData = CountryData;

/// <summary>
/// 跨服选择国家
/// </summary>
public class ChooseCountryWindow : MyWindow
{
    /// <summary>
    /// Enum.GetValues returns these members in declaration order with values 0 to 4.
    /// GetCountryListByZone compares those values to CountryData.zone. SetActivityUI looks up each
    /// member name as a child node of scrollData, so renaming or reordering a member changes which
    /// data and node it binds.
    /// </summary>
    private enum CountryZone
    {
        AsiaPacific,            //亚太
        America,                //美洲
        Europe,                 //欧洲
        AMEI,                   //中东、非洲和印度
        LAC,                    //拉丁美洲和加勒比地区
    }

    public UIGrid asiaPacificGrid;
    public UIGrid americaGrid;
    public UIGrid europeGrid;
    public UIGrid aMEIGrid;
    public UIGrid lACGrid;
    public Transform asiaPacific;
    public Transform america;
    public Transform europe;
    public Transform amei;
    public Transform lac;
    public UIScrollView scroll;
    public UISprite mSprScrollBk;
    public UILabel mLabAsiaPacific;     //亚太
    public UILabel mLabAmerica;         //美洲
    public UILabel mLabEurope;          //欧洲
    public UILabel mLabAMEI;            //中东、非洲和印度
    public UILabel mLabLAC;             //拉丁美洲和加勒比地区

    /// <summary>
    /// These are the authored base positions. SetPos offsets from them instead of from the current
    /// positions, so opening the window again does not add to earlier shifts.
    /// </summary>
    private float asiaPacificPosY;
    private float americaPosY;
    private float europePosY;
    private float ameiPosY;
    private float lacPosY;
    private int scrollBkHeight;

    /// <summary>
    /// Row counts per region, at nine items per row. SetActivityUI writes them and SetPos reads
    /// them.
    /// </summary>
    private int asiaPacificCount = 0;
    private int americaCount = 0;
    private int europeCount = 0;
    private int ameiCount = 0;
    private int lacCount = 0;

    public Transform scrollData;
    private Sys_CountryData mCountry;
    private Action<Sys_CountryData> actionChooseCallBack;

    #region 系统函数
    /// <summary>
    /// Runs before any SetPos call, so the captured values are the untouched layout.
    /// </summary>
    protected override void OnInitWindow()
    {
        asiaPacificPosY = asiaPacific.GetLocalPositionY();
        americaPosY = america.GetLocalPositionY();
        europePosY = europe.GetLocalPositionY();
        ameiPosY = amei.GetLocalPositionY();
        lacPosY = lac.GetLocalPositionY();
        scrollBkHeight = mSprScrollBk.height;
    }

    /// <summary>
    /// Returns the callback at index 0, the same layout OnSetWndParamList reads back.
    /// </summary>
    protected override List<object> OnGetWndParamList()
    {
        return new List<object>() { actionChooseCallBack };
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        actionChooseCallBack = (Action<Sys_CountryData>)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mLabAsiaPacific.text = LanguageManager.Instance.GetLanguage(6020);  //亚太
        mLabAmerica.text = LanguageManager.Instance.GetLanguage(6021);      //美洲
        mLabEurope.text = LanguageManager.Instance.GetLanguage(6022);       //欧洲
        mLabAMEI.text = LanguageManager.Instance.GetLanguage(6023);         //中东、非洲和印度
        mLabLAC.text =  LanguageManager.Instance.GetLanguage(6024);         //拉丁美洲和加勒比地区

        SetActivityUI();
    }

    private void SetActivityUI()
    {
        CountryZone[] zones = (CountryZone[])Enum.GetValues(typeof(CountryZone));
        foreach (CountryZone zone in zones)
        {
            List<CountryData> countyList = GetCountryListByZone(zone);   //获取国家列表
            int idx = 0;

            // Resolves a path such as "AsiaPacific/Grid" from the enum member name.
            Transform subSubTr = scrollData.Find(zone.ToString() + "/Grid");
            for (int j = 0; j < countyList.Count; j++)
            {
                // Items are named CountryUI0, CountryUI1 and so on, and are reused by that name on
                // later opens. Only missing ones are loaded from the prefab.
                Transform itemTr = subSubTr.Find("CountryUI" + idx);
                if (itemTr == null)
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("CountryUI");
                    go.name = "CountryUI" + idx;
                    Utils.SetTransParent(go, subSubTr);
                    itemTr = go.transform;
                }
                itemTr.SetActive(true);
                CountryUI ui = itemTr.GetComponent<CountryUI>();
                ui.nowCountryData = countyList[j];
                ui.actionOnClickCountryIcon = OnClickCountryIcon;
                ui.OnRefreshUI();
                ++idx;
            }

            // Hides items left over from an earlier open that had more countries. The loop stops
            // at the first missing name and never looks past index 99.
            for (int j = idx; j < 100; ++j)
            {
                Transform itemTr = subSubTr.Find("CountryUI" + j);
                if (itemTr == null)
                    break;
                itemTr.SetActive(false);
            }

            // Ceiling division by nine. For example, 10 countries gives 10 / 9 + 1 = 2 rows, 9
            // gives 1 row, and 0 gives 0 rows.
            int count = idx % 9 == 0 ? idx / 9 : idx / 9 + 1; 

            switch (zone)
            {
                case CountryZone.AsiaPacific: asiaPacificCount = count; break;
                case CountryZone.America: americaCount = count; break;
                case CountryZone.Europe: europeCount = count; break;
                case CountryZone.AMEI: ameiCount = count; break;
                case CountryZone.LAC: lacCount = count; break;
                default:break;
            }

        }

        asiaPacificGrid.Reposition();
        americaGrid.Reposition();
        europeGrid.Reposition();
        aMEIGrid.Reposition();
        lACGrid.Reposition();

        SetPos();
    }

    /**
     * 通过某个区域获取国家列表 
     */
    private List<CountryData> GetCountryListByZone(CountryZone _zone)
    {
        // Fetches the full country config list and keeps only the entries whose zone equals the
        // enum's integer value. This runs once per region on every open.
        List<CountryData> dataList = LoaderManager.Instance.GetAllConfigData<CountryData>();
        return dataList = dataList.FindAll(a => a.zone == (int)_zone);
    }

    /**
     * 设置每个版块的位置 
     */
    private void SetPos()
    {
        // Every region uses the Asia-Pacific grid's cell height as its row height.
        float height = asiaPacificGrid.cellHeight;
        int scrollNoDataFix = 0;        //没数据,位置偏移
        // For each empty region among America, Europe and AMEI, scrollNoDataFix goes up by one and
        // every later section moves up by 39. For example, with Asia at 2 rows and America empty,
        // Europe sits at europePosY - 2h + 39.
        int scrollDataInterval = 39;    //间距(国家头衔文字 +10, 推荐 +1)

        //美洲位置
        america.SetLocalPositionY(americaPosY - height * asiaPacificCount );
        //欧洲位置
        europe.SetLocalPositionY(europePosY - height * (asiaPacificCount + americaCount) + (scrollNoDataFix += americaCount == 0 ? +1 : 0) * scrollDataInterval);
        //中东、非洲和印度
        amei.SetLocalPositionY(ameiPosY - height * (asiaPacificCount + americaCount + europeCount ) + (scrollNoDataFix += europeCount == 0 ? +1 : 0) * scrollDataInterval);
        //拉丁美洲和加勒比地区
        lac.SetLocalPositionY(lacPosY - height * (asiaPacificCount + americaCount + europeCount + ameiCount ) + (scrollNoDataFix += ameiCount == 0 ? +1 : 0) * scrollDataInterval);

        // The Asia-Pacific section stays active even when empty; the other sections are hidden
        // when they have no rows.
        america.SetActive(americaCount > 0);
        europe.SetActive(europeCount > 0);
        amei.SetActive(ameiCount > 0);
        lac.SetActive(lacCount > 0);

        // The background height is the base height plus all rows minus the empty-region gaps. For
        // example, base 400, h 100, rows 2, 0, 1, 1, 1 and one gap give 400 + 500 - 39 = 861.
        mSprScrollBk.height = (int)(scrollBkHeight + height * (asiaPacificCount + americaCount + europeCount + ameiCount + lacCount) - (scrollNoDataFix * scrollDataInterval));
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
    #endregion

    #region 按钮回调
    /// <summary>
    /// With no callback set, a click does nothing and the window stays open.
    /// </summary>
    private void OnClickCountryIcon(CountryData _data)
    {
        if (actionChooseCallBack != null)
        {
            actionChooseCallBack(_data);
            UIManager.Instance.CloseWindow<ChooseCountryWindow>();
        }
    }

    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<ChooseCountryWindow>();
    }
    #endregion
}
