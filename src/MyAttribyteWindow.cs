/*
 * Shows attribute rows for one partner and a tip for each row. The partner arrives as the first
 * window parameter and is handed back the same way. Every row refreshes from it when the window
 * opens, and again on any attribute event from the team's master partner. Clicking a row opens a
 * text tip at Vector3.zero that describes that row's attribute type.
 */
using System.Collections.Generic;
using UnityEngine;


public class MyAttribyteWindow : MyWindow
{
    private PartnerInfo mPartnerInfo;

    public List<AttributeUI> mList = new List<AttributeUI>();

    protected override void OnInitWindow()
    {
        for (int i = 0; i < mList.Count; i++)
        {
            var mtype = mList[i].mAttri;
            UIEventListener move = UIEventListener.Get(mList[i].gameObject);
            // mAttri is boxed here, and OnClickShowTips unboxes it as an int, so it must be an int
            // or an int-based enum value.
            move.parameter = mtype;
            move.onClick = OnClickShowTips;
        }
    }

    protected override List<object> OnGetWndParamList()
    {
        return new List<object> {mPartnerInfo};
    }

    protected override void OnSetWndParamList(List<object> _params)
    {
        // The first parameter must be a PartnerInfo, or the cast throws.
        mPartnerInfo = (PartnerInfo) _params[0];
    }

    protected override void OnOperateRelatedWindow()
    {
    }

    protected override void OnOpenWindow()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        for (int i = 0; i < mList.Count; i++)
        {
            mList[i].RefreshUI(mPartnerInfo);
        }
    }

    private void OnClickShowTips(GameObject _go)
    {
        UIEventListener click = _go.GetComponent<UIEventListener>();

        DraviLix.WinAttributeType type = (DraviLix.WinAttributeType)(int) click.parameter;

        UIManager.Instance.OpenWindowByParamList<TextTipsWindow>(new List<object> {Vector3.zero, GameUtils.GetAttributeDes(type)});
    }    


    protected override void OnCloseWindow()
    {
    }

    protected override void OnRegisterEvent()
    {
        // Both handlers attach to the master partner, and OnUnRegister removes the same pair so no
        // stale handler outlives the window.
        MyTeamInfo.Instance.masterPartner.actionAttributeChange   += OnAttributeChange;
        MyTeamInfo.Instance.masterPartner.actionUpdateAttribute += OnUpdateAttribute;
    }

    protected override void OnUnRegister()
    {
        MyTeamInfo.Instance.masterPartner.actionAttributeChange   -= OnAttributeChange;
        MyTeamInfo.Instance.masterPartner.actionUpdateAttribute -= OnUpdateAttribute;
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickCloseWindow()
    {
        UIManager.Instance.CloseWindow<MyAttribyteWindow>();
    }

    #region PartnerInfo事件   

    private void OnAttributeChange(DraviLix.WinAttributeType _type, int _old, int _new)
    {
        RefreshUI();
    }

    private void OnUpdateAttribute(DraviLix.WinAttributeSet _old, DraviLix.WinAttributeSet _new)
    {
        RefreshUI();
    }

    #endregion
}
