using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a bar of tab buttons whose pages are the values of the enum T. Each button's click
/// listener carries its page (boxed T) as parameter and calls the owner's handler; SetSelect
/// highlights the tab of the current page.
/// </summary>
public class CommonPageCtrl<T>
{
    public class PageBtnNode
    {
        public T page;
        public CommonPageBtn pageBtn;

        public PageBtnNode(T _page, CommonPageBtn _btn)
        {
            page = _page;
            pageBtn = _btn;
        }
    }

    public List<PageBtnNode> mListBtn = new List<PageBtnNode>();

    /// <summary>
    /// A button named after a member of T opens that page; otherwise button i opens the i-th
    /// member of T in declaration order.
    /// </summary>
    public CommonPageCtrl(List<CommonPageBtn> _listBtn, UIEventListener.VoidDelegate _onClick)
    {
        Array values = Enum.GetValues(typeof(T));
        for (int i = 0; i < _listBtn.Count; i++)
        {
            CommonPageBtn btn = _listBtn[i];
            if (btn == null)
            {
                continue;
            }

            T page;
            if (Enum.IsDefined(typeof(T), btn.gameObject.name))
            {
                page = (T)Enum.Parse(typeof(T), btn.gameObject.name);
            }
            else if (i < values.Length)
            {
                page = (T)values.GetValue(i);
            }
            else
            {
                continue;
            }

            UIEventListener listener = UIEventListener.Get(btn.gameObject);
            listener.parameter = page;
            listener.onClick = _onClick;
            mListBtn.Add(new PageBtnNode(page, btn));
        }
    }

    public void SetSelect(T _page)
    {
        for (int i = 0; i < mListBtn.Count; i++)
        {
            mListBtn[i].pageBtn.SetSelect(EqualityComparer<T>.Default.Equals(mListBtn[i].page, _page));
        }
    }
}
