/*
 * Shows the careers the master partner can move on to, next to a rotatable preview of the team
 * model. On open, RefreshTarget fills a grid from the comma list in the current CareerData's
 * openCareer, and RefreshUIModle builds the preview texture if none exists. Dragging the preview
 * rotates its render camera. Closing clears the texture and releases the camera, so the next open
 * builds a new one.
 */
using System.Collections.Generic;
using UnityEngine;


public class OpNewCareerWindow : MyWindow
{
    public Transform mTrData;
    public UIGrid mGrid;

    public GameObject mGoUI;

    #region 模型相关

    private RenderCamera mMyRenderCamera;
    public Transform mTrMyPreview;
    public UITexture mTexMyPreview;

    #endregion

    protected override void OnInitWindow()
    {
        UIEventListener myModelListener = UIEventListener.Get(mTrMyPreview.gameObject);
        // Drags on the preview area are forwarded to the render camera through OnDragModlePreview.
        myModelListener.onDrag = OnDragModlePreview;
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
        RefreshTarget();
        RefreshUIModle();
    }

    protected override void OnCloseWindow()
    {
        if (mMyRenderCamera != null)
        {
            mTexMyPreview.mainTexture = null;
            RenderCameraManager.ReleaseRenderCamera(mMyRenderCamera);
            mMyRenderCamera = null;

        }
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
        UIManager.Instance.CloseWindow<OpNewCareerWindow>(false);
    }

    private void RefreshTarget()
    {
        CareerData data = LoaderManager.Instance.GetConfigData<CareerData>(MyTeamInfo.Instance.masterPartner.careerID);
        // Without career config for the master partner, the window closes right away.
        if (data == null)
        {
            OnClickClose();
            return;
        }

        string link = data.openCareer;
        List<int> list = Utils.GetIntListByComma(link);
        for (int i = 0; i < list.Count; i++)
        {
            // Grid children are looked up by the names "ui0", "ui1", and so on, so children from
            // an earlier open are reused. Only missing ones are cloned from the mGoUI template.
            Transform tf = mGrid.transform.Find("ui" + i);
            if (tf == null)
            {
                GameObject go = Instantiate(mGoUI) as GameObject;
                go.name = "ui" + i;
                Utils.SetTransParent(go, mGrid.transform);
                tf = go.transform;
            }
            Utils.SetActive(tf, true);
            CareerTargetUI ui = tf.GetComponent<CareerTargetUI>();
            ui.OnRefreshTarInfo(list[i]);

        }

        // Hides children left over from a longer earlier list and stops at the first missing name,
        // checking at most 100. For example, if 5 were built before and 3 are needed now, ui3 and
        // ui4 are hidden and the loop stops at ui5.
        for (int i = list.Count; i < 100; i++)
        {
            Transform tf = mGrid.transform.Find("ui" + i);
            if (tf != null)
            {
                Utils.SetActive(tf, false);
            }
            else
            {
                break;
            }
        }

        mGrid.Reposition();
    }

    private void RefreshUIModle()
    {
        // An existing texture means the preview is already built; OnCloseWindow nulls it so the
        // next open rebuilds it.
        if (mTexMyPreview.mainTexture != null)
        {
            return;
        }

        if (mMyRenderCamera == null)
        {
            mMyRenderCamera = RenderCameraManager.CreateRenderCamera();
        }
        mTexMyPreview.mainTexture = mMyRenderCamera.CreateTexture(1024, 1024, LayerManager.previewLayer, MyTeamInfo.Instance, RenderTextureType.partner, string.Empty, WrapMode.Loop);
    }
    private void OnDragModlePreview(GameObject _go, Vector2 _drag)
    {
        if (mMyRenderCamera != null)
        {
            mMyRenderCamera.Rotate(_drag);
        }
    }
}
