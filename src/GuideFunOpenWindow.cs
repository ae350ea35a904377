/*
 * A guide window with no state and no event handling: every lifecycle hook is empty, and its only
 * action, OnClickClose, closes the window through the UI manager.
 */
using System.Collections.Generic;
public class GuideFunOpenWindow : MyWindow
{
    

    protected override void OnInitWindow()
    {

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

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuideFunOpenWindow>();
    }
}
