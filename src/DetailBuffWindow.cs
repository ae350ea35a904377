/*
 * Popup that lists the current buffs of the unit held by a WinCtrl passed as the first window
 * parameter. When the popup opens, it reuses or creates one DetailBuffUI row per buff, unbinds and
 * hides any extra rows, and sizes the background and scroll panel for one or two rows. With no
 * buffs it shows a message instead, which depends on whether the unit is dead. On unregister,
 * every visible row drops its buff subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DetailBuffWindow : MyWindow
{

    UISprite mSprBk;
    UILabel mLabName;
    Transform mTrEmpty;
    UILabel mLabInfo;
    UIScrollView mScroll;
    UIGrid mGrid;

    float mTempHeight;

    WinCtrl mWinCtrl;

    List<DetailBuffUI> mListDetailBuffUI = new List<DetailBuffUI>();
    protected override void OnInitWindow()
    {
        mbIndependent = true;

        mSprBk = transform.Find("bk").GetComponent<UISprite>();
        mLabName = transform.Find("name").GetComponent<UILabel>();
        mScroll = transform.Find("scroll").GetComponent<UIScrollView>();
        mGrid = mScroll.transform.Find("grid").GetComponent<UIGrid>();

        mTrEmpty = transform.Find("empty");
        mLabInfo = mTrEmpty.Find("info").GetComponent<UILabel>();

        // The base height is the background without one grid row, so the final height is this base
        // plus one or two rows.
        mTempHeight = mSprBk.height - mGrid.cellHeight;
    }

    protected override List<object> OnGetWndParamList()
    {
        return null;
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        mWinCtrl = (WinCtrl)_params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        mLabName.text = mWinCtrl.info.name;
        List<BuffInfo> mListBuff = mWinCtrl.GetCurBuffList();
        // The number of visible rows is used to size the background at the end; the empty message
        // counts as one row.
        int line = 0;
        if (mListBuff.Count == 0)
        {
            if (mWinCtrl.isDie)
            {
                mLabInfo.text = LanguageManager.Instance.GetLanguage(728);
            }
            else
            {
                mLabInfo.text = LanguageManager.Instance.GetLanguage(727);
            }
            Utils.SetActive(mTrEmpty, true);
            Utils.SetActive(mScroll.transform, false);
            line = 1;
        }
        else
        {
            Utils.SetActive(mTrEmpty, false);
            Utils.SetActive(mScroll.transform, true);
            for (int i = 0; i < mListBuff.Count; i++)
            {
                DetailBuffUI buff;
                // Rows are pooled across openings: existing rows are reused by index, and new
                // prefabs are created only for extra buffs.
                if (i < mListDetailBuffUI.Count)
                {
                    buff = mListDetailBuffUI[i];
                    buff.gameObject.SetActive(true);
                }
                else
                {
                    buff = GameUtils.GetUIPrefabComponent<DetailBuffUI>("DetailBuffUI", mGrid.transform);
                    buff.gameObject.name = "DetailBuffUI" + i;
                    mListDetailBuffUI.Add(buff);
                }
                buff.SetBuffInfo(mListBuff[i]);
            }
            for (int i = mListBuff.Count; i < mListDetailBuffUI.Count; i++)
            {
                // Unused rows are unbound from their buff before they are hidden, so they stop
                // updating.
                mListDetailBuffUI[i].SetBuffInfo(null);
                mListDetailBuffUI[i].gameObject.SetActive(false);
            }
            // Any count above 2 still sizes for two rows, and the scroll view handles the rest.
            // For example, with a base of 180 and a cell height of 120, three buffs give 180 + 240
            // = 420.
            line = Mathf.Clamp(mListBuff.Count, 1, 2);
            mGrid.Reposition();
            if (line == 1)
            {
                // The scroll panel gets one of two fixed clip rectangles, depending on the row
                // count.
                mScroll.panel.SetRect(0, -9, 338, 140);
            }
            else
            {
                mScroll.panel.SetRect(0, -70, 338, 275);
            }
            mScroll.ResetPosition();
        }
        mSprBk.height = (int)(mTempHeight + mGrid.cellHeight * line);
    }

    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {

    }

    protected override void OnUnRegister()
    {
        for (int i = 0; i < mListDetailBuffUI.Count; i++)
        {
            // Only visible rows can still be bound, because hidden rows were unbound when they
            // were hidden.
            if (mListDetailBuffUI[i].gameObject.activeSelf)
            {
                mListDetailBuffUI[i].SetBuffInfo(null);
            }
        }
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<DetailBuffWindow>();
    }
}
