/*
 * Fills a scroll view with guild language entries when the window opens and wires each created row
 * so that its click reaches the window. OnInitWindow finds the scroll under the "data" child and
 * registers a callback. Once the scroll has built its rows, that callback caches them and sets
 * their click action. OnOpenWindow then clears the scroll, feeds it lanSetDataList and resets its
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using DraviLix;

public class GuildLanguageSelectWindow : MyWindow
{
    private List<LanguageSelectItemUI> itemList = new List<LanguageSelectItemUI>();
    BetterScrollView mScroll;

    #region Override Method

    protected override void OnInitWindow()
    {
        Transform data = transform.Find("data");
        mScroll = data.Find("scroll").GetComponent<BetterScrollView>();
        mScroll.OnScrollInitFinish = delegate(BetterList<BetterScrollObject> _list)
        {
            itemList.Clear();
            foreach (var item in _list)
            {
                // The cast assumes every row the scroll builds is a LanguageSelectItemUI; any
                // other row type gives null here.
                LanguageSelectItemUI tmpUI = item as LanguageSelectItemUI;
                tmpUI.actionClickItem = OnClickChoose;
                itemList.Add(tmpUI);
            }
        };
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
        mScroll.ClearData();
        mScroll.AddItemList(lanSetDataList);
        mScroll.ResetPosition();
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

    private List<GuildLanguageSetData> lanSetDataList;

    private Dictionary<int, GuildLanguageSetData> selectLanDict;

    //选择某个语言
    private void OnClickChoose(GuildLanguageSetData lanSetData)
    {
     
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuildLanguageSelectWindow>();
    }

}
