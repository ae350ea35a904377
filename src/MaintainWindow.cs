/*
 * A maintenance announcement window that downloads a text file when opened and shows its first
 * line as the title and the rest as the body. The URL is built from the notice base URL and the
 * current language package, with a random query value added so caches are less likely to return an
 * older copy. Its buttons open a social page or the help FAQ, or close the window and return to
 * the login stage.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;

public class MaintainWindow : MyWindow
{
    public UILabel mLabTitle;
    public UILabel mLabContent;
    public UIScrollView scrollView;

    //////////////////////////////////////////////////////////////////////////

    protected override void OnInitWindow()
    {
        depth = 2000;
        mbLockDepth = true;
        mbIndependent = true;
    }

    protected override void OnOperateRelatedWindow()
    {
        
    }

    protected override void OnOpenWindow()
    {
        // Both labels are cleared first so text from a previous opening is not shown while the
        // download runs.
        mLabTitle.text = string.Empty;
        mLabContent.text = string.Empty;
        StartCoroutine(loadpage());
    }

    IEnumerator loadpage() {
        StringBuilder sb = new StringBuilder();
        // Yields base URL + "/announce_" + language + ".txt?version=" + a random float such as
        // 0.4213, which differs on each request.
        sb.Append(GameConfigManager.getNoticeUrl())
            .Append("/announce_").Append(GameSetting.languagePackage.ToString()).Append(".txt")
            .Append("?version=").Append(Random.value);

        Debug.Log("download maintain announce:" + sb.ToString());

        WWW www = new WWW(sb.ToString());
        yield return www;

        // On a download error the labels stay empty and the scroll position is not reset.
        if (string.IsNullOrEmpty(www.error))
        {
            StringReader reader = new StringReader(www.text);
            // Peek returns -1 at the end of the text, so an empty response leaves the title blank.
            if (reader.Peek() > 0)
            {
                string head = reader.ReadLine();
                mLabTitle.text = head;
            }
            // ReadToEnd takes every remaining line, line breaks included, as the body.
            if (reader.Peek() > 0) {
                string contentStr = reader.ReadToEnd();
                mLabContent.text = contentStr;
            }

            // Reset after the text changes so the scroll view starts at the beginning of the new
            // content.
            scrollView.ResetPosition();
        }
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

    public void OnClickFacebook() {
        PlatformAPI.Instance.GotoFaceBook();
    }

    public void OnClickHelpShift() {
        PlatformAPI.Instance.showHelpFAQ(-1);
    }

    public void OnClickExit() {
        // The window is closed before the switch to the login stage.
        UIManager.Instance.CloseWindow<MaintainWindow>(false);
        MainGame.Instance.ChangeStage<LoginStage>(null);
    }

}
