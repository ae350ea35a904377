/*
 * Lists buff rows in a scroll view in one of two modes chosen by the window parameter. Master mode
 * shows the rows for BuffType values 1 and 2, and buff mode shows the remaining types apart from
 * four excluded ones. SetScroll finds or creates one BuffUI child per type under mTrBuff, named
 * after the enum, wires its clicks and collects the visible rows in order. RefreshList then calls
 * SetBuff on each row and stacks the rows by their heights. A row's button opens another window or
 * the finder, then closes this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class BuffWindow : MyWindow
{
    public UIScrollView mScroll;
    public Transform mTrBuff;
    public UISprite mSprBk;

    /// <summary>
    /// Holds only the rows that are shown and laid out, in display order; hidden rows stay as
    /// children of mTrBuff but are left out.
    /// </summary>
    List<BuffUI> mListBuffUI = new List<BuffUI>();

    /// <summary>
    /// Number of RoleBuffData config entries; the loops treat BuffType values from 1 up to this
    /// count as candidate rows.
    /// </summary>
    private int maxBuffCount;

    public enum opType
    {
        master,
        buff,
    }

    private opType mType;

    protected override void OnInitWindow()
    {}

    protected override System.Collections.Generic.List<object> OnGetWndParamList()
    {
        // The mode is the only saved parameter, and OnSetWndParamList reads it back from index 0.
        return new System.Collections.Generic.List<object>() { mType };
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<object> _params)
    {
        mType = (opType)((int)_params[0]);
    }

    protected override void OnOperateRelatedWindow()
    {}

    protected override void OnOpenWindow()
    {
        var dataList = LoaderManager.Instance.GetAllConfigData<RoleBuffData>();
        // maxBuffCount must be set before SetScroll, because its loops depend on it.
        maxBuffCount = dataList.Count;
        SetScroll();
        RefreshList();
    }

    protected override void OnCloseWindow()
    {}

    protected override void OnRegisterEvent()
    {}

    protected override void OnUnRegister()
    {
        // Only pettame rows subscribe to a MyTeamInfo event, so only they need unsubscribing.
        for (int i = 0; i < mListBuffUI.Count; i++)
        {
            if (mListBuffUI[i].Buff == BuffType.pettame)
            {
                mListBuffUI[i].OnClearRegisterEvent();
            }
        }
    }

    protected override void OnUpdate()
    {}

    private void SetScroll()
    {
        // Rows are looked up by child name first, so reopening reuses existing BuffUI objects and
        // only the list is rebuilt.
        mListBuffUI.Clear();
        if (mType == opType.master)
        {
            PartnerInfo info = MyTeamInfo.Instance.masterPartner;
            // Loop index i stands for BuffType i + 1, so this covers types 1 and 2.
            for (int i = 0; i < 2; i++)
            {
                Transform tr = mTrBuff.Find(((BuffType)(i + 1)).ToString());
                if (tr == null)
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("BuffUI");
                    go.name = ((BuffType)(i + 1)).ToString();
                    Utils.SetTransParent(go, mTrBuff);
                    tr = go.transform;
                }
                Utils.SetActive(tr, true);
                BuffUI buffUI = tr.GetComponent<BuffUI>();
                buffUI.Buff = (BuffType)(i + 1);
                buffUI.actionClickBtn = OnClickBtn;
                buffUI.actionClickBk = OnClickBk;
                buffUI.actionClickInfoBtn = OnClickInfoBtn;
                mListBuffUI.Add(buffUI);
            }

            // Rows for the other types that already exist are hidden but kept, so a later open in
            // buff mode can reuse them.
            for (int i = 2; i < maxBuffCount; i++)
            {
                Transform tr = mTrBuff.Find(((BuffType)(i + 1)).ToString());
                if (tr != null)
                {
                    Utils.SetActive(tr, false);
                }
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                Transform tr = mTrBuff.Find(((BuffType)(i + 1)).ToString());
                if (tr != null)
                {
                    Utils.SetActive(tr, false);
                }
            }

            for (int i = 2; i < maxBuffCount; i++)
            {
                // These four types never get a row in buff mode; they are skipped before any
                // object is looked up or created.
                if (i + 1 == (int)BuffType.hpitem || i + 1 == (int)BuffType.mpitem || i + 1 == (int)BuffType.mastermp || i + 1 == (int)BuffType.masterhp)
                {
                    continue;
                }
                Transform tr = mTrBuff.Find(((BuffType)(i + 1)).ToString());
                if (tr == null)
                {
                    GameObject go = LoaderManager.Instance.GetUIPrefab("BuffUI");
                    go.name = ((BuffType)(i + 1)).ToString();
                    Utils.SetTransParent(go, mTrBuff);
                    tr = go.transform;
                }
                BuffUI buffUI = tr.GetComponent<BuffUI>();

				// The loop index is type minus 1, so this test matches BuffType.pettame.
				// The hidden row is left out of mListBuffUI, so it is never laid out.
				if (i == (int)BuffType.pettame - 1 && !MyTeamInfo.Instance.HasTeamBuff(TeamBuff.pettame))
				{
					Utils.SetActive(tr, false);
				}
				else
				{
					Utils.SetActive(tr, true);
					buffUI.Buff = (BuffType)(i + 1);
					buffUI.actionClickBtn = OnClickBtn;
					buffUI.actionClickBk = OnClickBk;
					buffUI.actionClickInfoBtn = OnClickInfoBtn;
					mListBuffUI.Add(buffUI);
				}
            }
        }
    }

    private void OnClickBtn(BuffType _type)
    {
        // While IsServerPk is true, no button action runs and the window stays open.
        if (GameUtils.IsServerPk())
        {
            return;
        }
        switch (_type)
        {
            case BuffType.mastervp:
                // When the function is not open, the notice is shown and the early return leaves
                // the window open; the other paths reach OnClickClose.
                if (!FuncManager.Instance.HasOpen(GuideFunType.activity))
                {
                    GameNotice.ShowNotice(69);
                    return;
                }
                System.Collections.Generic.List<System.Object> list = new System.Collections.Generic.List<object>()
                {
                    ActivityPage.item
                };
                UIManager.Instance.OpenWindowByParamList<ActivityWindow>(list);
                break;
            case BuffType.hp:
                // hp and mp both go to the same finder target, 201.
                LevelManager.Instance.GoFinder(201);
                break;
            case BuffType.mp:
                LevelManager.Instance.GoFinder(201);
                break;
            case BuffType.card:
                if (!FuncManager.Instance.HasOpen(GuideFunType.master_petcard))
                {
                    GameNotice.ShowNotice(69);
                    return;
                }
                System.Collections.Generic.List<System.Object> paramList = new System.Collections.Generic.List<object>()
                {
                    MasterWindow.MasterWndPage.PetCard,
                    MyTeamInfo.Instance.petCard
                };
                UIManager.Instance.OpenWindowByParamList<MasterWindow>(paramList);
                break;
            default:
                break;
        }
        OnClickClose();
    }

    void RefreshList()
    {
        float height = 0;
        // The first row starts at half the view height, and each later row sits below the previous
        // one by that row's height. With rows 100 and 80 high in a 150 view, the rows are placed
        // at y 75 and then -25.
        float scrollHeight = mScroll.GetComponent<UIPanel>().GetViewSize().y;
        for (int i = 0; i < mListBuffUI.Count; i++)
        {
            mListBuffUI[i].SetBuff();
            // The separator line is hidden on the last row only.
            Utils.SetActive(mListBuffUI[i].line, !(i == mListBuffUI.Count - 1));
            if (i == 0)
            {
                Utils.SetLocalPositionY(mListBuffUI[i].transform, scrollHeight / 2);
            }
            else
            {
                Utils.SetLocalPositionY(mListBuffUI[i].transform,
                    mListBuffUI[i - 1].transform.localPosition.y - mListBuffUI[i - 1].height);
            }
            height += mListBuffUI[i].height;
        }
        // Total height is capped at the view height, and 20 is added for the background, so 180 of
        // content in a 150 view gives a background 170 high.
        if (height > mScroll.panel.GetViewSize().y)
        {
            height = mScroll.panel.GetViewSize().y;
        }
        mSprBk.height = (int)height + 20;
        mScroll.ResetPosition();
    }

    void OnClickBk()
    {
        OnClickClose();
    }

    void OnClickInfoBtn()
    {
		List<System.Object> list = new List<System.Object>();
		// Opens a text tip with message 100083, positioned from this window's own transform
		// offset.
		list.Add(Utils.GetOffPosition(this.transform,this.transform));
		list.Add(LanguageManager.Instance.GetLanguage(100083));
		UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(list);
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<BuffWindow>(false);
    }
}
