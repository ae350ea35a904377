/*
 * Shows a text popup. The first window parameter is turned into a string and placed in the label
 * on open, and the background sprite is resized to fit it. A click on the background, or any click
 * the UI camera reports while events are registered, closes the window.
 */
using UnityEngine;

public class InfoViewBoxWindow : MyWindow
{
    private UILabel viewLabel;
    private Transform bg;
    private string info;

    protected override void OnInitWindow()
    {
        viewLabel = transform.FindChild("Label").GetComponent<UILabel>();

        bg = transform.FindChild("bg");


        UIEventListener.Get(bg.gameObject).onClick = OnClickGameObject;
    }

    protected override System.Collections.Generic.List<System.Object> OnGetWndParamList()
    {
        return new System.Collections.Generic.List<System.Object>() { info };
    }

    protected override void OnSetWndParamList(System.Collections.Generic.List<System.Object> _params)
    {
        info = _params[0].ToString();
    }

    protected override void OnOpenWindow()
    {
        viewLabel.text = info;

        // The background is made 40 units taller than the label, read after the text is assigned;
        // for example, a 100-high label gets a 140-high background.
        bg.GetComponent<UISprite>().height = viewLabel.height + 40;
    }

    protected override void OnRegisterEvent()
    {
        // This hooks the global UICamera click, so a click anywhere closes the popup while it is
        // registered; OnUnRegister removes the hook so a closed window no longer reacts.
        UICamera.onClick += OnClickGameObject;
    }

    protected override void OnUnRegister()
    {
        UICamera.onClick -= OnClickGameObject;
    }

    protected override void OnUpdate()
    {
    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<InfoViewBoxWindow>();
    }

    void OnClickGameObject(GameObject _go)
    {
        UIManager.Instance.CloseWindow<InfoViewBoxWindow>();
    }
}
