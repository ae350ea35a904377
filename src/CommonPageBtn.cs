using UnityEngine;

/// <summary>
/// One tab button of a page bar (see CommonPageCtrl). The button's GameObject name is the page it
/// opens (an enum member name); its "name" label shows the tab's text and its "select" mark is
/// shown while its page is the current one.
/// </summary>
public class CommonPageBtn : MonoBehaviour
{
    public UILabel nameLab;

    /// <summary>
    /// Highlight shown while this tab is selected.
    /// </summary>
    public Transform select;

    void Awake()
    {
        if (nameLab == null)
        {
            nameLab = Utils.GetUIWidget<UILabel>(transform, "name");
        }
        if (select == null)
        {
            select = transform.Find("select");
        }
    }

    public void SetSelect(bool _select)
    {
        Utils.SetActive(select, _select);
    }
}
