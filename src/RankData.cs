/*
 * Serializable rank row whose Init turns the comma-separated items string into pageList and
 * records whether one entry is "title"; pageList stays null until Init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RankData
{
    public int id;
    public int nameLid;
    public int hasSubPage;
    public int subPageNameLid;
    public string items;
    public int isPlayer;
    public int isShowCountry;

    private List<string> mPageList;
    public List<string> pageList
    {
        get { return mPageList; }
    }
    public int pageTextNum
    {
        get;
        set;
    }
    public bool showTitle
    {
        get;
        set;
    }

    public void Init()
    {
        mPageList = new List<string>(items.Split(','));
        // Example: "title,a,b" yields three entries, pageTextNum 2 and showTitle true; a second
        // "title" entry would still subtract only one.
        if (mPageList.Contains("title"))
        {
            pageTextNum = mPageList.Count - 1;
            showTitle = true;
        }
        else
        {
            pageTextNum = mPageList.Count;
            showTitle = false;
        }
    }
}
