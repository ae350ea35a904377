/*
 * Lists the ways to obtain an item. SetTips reads the store, mall, window and NPC source fields
 * from an equip or item and counts how many rows they may need. It grows a pooled list of
 * ItemGetUI rows by reusing grid children named "ui"+index or cloning the getUI template. Rows are
 * filled in the fixed order store, mall, window, NPC; the leftover rows are hidden and the grid
 * background is sized to the shown rows. Row clicks are forwarded through actionClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class ItemGetTips : MonoBehaviour {

    public Action<BagObjectInfo, ItemGetType> actionClick;

    public UIScrollView mScroll;
    public UIGrid mGrid;
    public UISprite mSprGridBk;
    public UISprite mSprBk;
    public Transform getUI;

    List<ItemGetUI> mListItemGetUI = new List<ItemGetUI>();

    void Awake()
    {

    }

    public void SetTips(BagObjectInfo _info, int depth)
    {
        int _mallLid = 0;
        string _windowLid = string.Empty;
        string _npcLid = string.Empty;
        int _buyLid = 0;
        mScroll.ResetPosition();
        // The scroll panel sits 2 depth levels above the given depth, so the list draws above the
        // caller's panel.
        mScroll.panel.depth = depth + 2;
        // Only equip and item types carry source fields; any other type leaves all four empty, so
        // no rows are shown.
        switch (_info.itemType)
        {
            case ItemType.equip:
                EquipInfo _el = (EquipInfo)_info;
                _mallLid = _el.mallLid;
                _windowLid = _el.windowLid;
                _npcLid = _el.npcLid;
                _buyLid = _el.buyLid;
                break;
            case ItemType.item:
                ItemInfo _it = (ItemInfo)_info;
                _mallLid = _it.mallLid;
                _windowLid = _it.windowLid;
                _npcLid = _it.npcLid;
                _buyLid = _it.buyLid;
                break;
        }

        // This counts an upper bound. Every semicolon-separated window or NPC entry is counted,
        // but only entries with enough comma fields get filled. For example, buyLid 5, no mall,
        // and windowLid "a;b", where only a has 4 fields, gives 3 here but fills 2 rows; the third
        // is hidden below.
        int _temp = 0;

        if(_buyLid>0)
        {
            _temp++;
        }

        if (_mallLid > 0)
        {
            _temp++;
        }

        if (!string.IsNullOrEmpty(_windowLid))
        {
            string[] strs = _windowLid.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            _temp += strs.Length;
        }

        if (!string.IsNullOrEmpty(_npcLid))
        {
            string[] strs = _npcLid.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            _temp += strs.Length;
        }

        // The pool only grows; rows made on earlier calls are reused and hidden when not needed.
        if (mListItemGetUI.Count < _temp)
        {
            for (int i = mListItemGetUI.Count; i < _temp; i++)
            {
                // An existing grid child with the matching name, e.g. "ui2", is used before a new
                // clone is made.
                Transform _makeUI = mGrid.transform.Find("ui" + i);
                if (_makeUI == null)
                {
                    GameObject _go = Instantiate(getUI.gameObject) as GameObject;
                    _go.name = "ui" + i;
                    Utils.SetTransParent(_go, mGrid.transform);
                    _makeUI = _go.transform;
                }

                ItemGetUI _getui = _makeUI.GetComponent<ItemGetUI>();
                _getui.actionClick = OnClickTips;
                mListItemGetUI.Add(_getui);
            }
        }

        int _index = 0;

        if (_buyLid > 0)
        {
            Utils.SetActive(mListItemGetUI[_index].transform, true);
            mListItemGetUI[_index].RefreshUI(_info, ItemGetType.store, _buyLid.ToString());
            _index++;
        }

        if (_mallLid > 0)
        {
            Utils.SetActive(mListItemGetUI[_index].transform, true);
            mListItemGetUI[_index].RefreshUI(_info, ItemGetType.mall, _mallLid.ToString());
            _index++;
        }

        if (!string.IsNullOrEmpty(_windowLid))
        {
            string[] strs = _windowLid.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (var _s in strs)
            {
                string[] strs2 = _s.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                // Window entries need at least 4 comma fields and NPC entries 5, matching what
                // ItemGetUI.RefreshUI parses.
                if (strs2.Length >= 4)
                {
                    Utils.SetActive(mListItemGetUI[_index].transform, true);
                    mListItemGetUI[_index].RefreshUI(_info, ItemGetType.window, _s);
                    _index++;
                }
            }
        }

        if (!string.IsNullOrEmpty(_npcLid))
        {
            string[] strs = _npcLid.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
            foreach (var _s in strs)
            {
                string[] strs2 = _s.Split(WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
                if (strs2.Length >= 5)
                {
                    Utils.SetActive(mListItemGetUI[_index].transform, true);
                    mListItemGetUI[_index].RefreshUI(_info, ItemGetType.npc, _s);
                    _index++;
                }
            }
        }

        for (int i = _index; i < mListItemGetUI.Count; i++)
        {
            Utils.SetActive(mListItemGetUI[i].transform, false);
        }
        mGrid.Reposition();

        // The background is as tall as the filled rows: with 2 rows it is 2 × cellHeight.
        mSprGridBk.height = (int)mGrid.cellHeight * _index ;
    }

    void OnClickTips(BagObjectInfo _info, ItemGetType _type)
    {
        if(actionClick!=null)
        {
            actionClick(_info, _type);
        }
    }

    /// <summary>
    /// Reads the outer background sprite, not the grid background sized in SetTips.
    /// </summary>
    public float height
    {
        get
        {
            return mSprBk.height;
        }
    }
}
