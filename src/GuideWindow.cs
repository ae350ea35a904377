/*
 * Draws the tutorial overlay for GuideManager's current guide: four mask textures surround the
 * guided control, and an arrow, a notice bubble and an optional particle effect point at it.
 * Opening waits one frame, then either lays out the overlay or closes the guide if it cannot show.
 * Each frame the guide is closed if its target is hidden or, for scroll targets, has moved. UI
 * clicks are forwarded to GuideManager so it can advance the guide.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideWindow : MyWindow
{
    /// <summary>
    /// Children bk0 to bk3 of mTrMask; positionGuide sizes them so together they cover the screen
    /// except the target's bounds.
    /// </summary>
    private UITexture[] mTexBk = new UITexture[4];
    public Transform mTrMask;
    public Transform mTrColloder;
    private float mInitAlp;
    public Transform mTrNotice;
    public UISprite mSprNoticeIcon;
    public UILabel mLabInfo;
    public Transform mTrEffect;
    public Transform mArrowTrans;
    Transform targetTrans;
    private UIEffect mUIEffect;
    private ParticleCtrl mParticleEffect;
    private int mEffectID;

    /// <summary>
    /// World position of the target at the last layout; Vector3.zero means none is recorded yet,
    /// and OnUpdate then skips the movement check.
    /// </summary>
    Vector3 targetInitPos = Vector3.zero;


    protected override void OnInitWindow()
    {
        mbIndependent=true;
        for(int i = 0;i < mTexBk.Length;i++)
        {
            mTexBk[i] = mTrMask.Find("bk" + i).GetComponent<UITexture>();
        }
        mInitAlp=mTexBk[0].alpha;
        Utils.SetActive(mTrNotice, false);
        Utils.SetActive(mTrMask, false);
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
        targetTrans = null;
        Utils.SetActive(mTrNotice, false);
        Utils.SetActive(mTrMask, false);
        targetInitPos = Vector3.zero;
        FrameCount frameCount = FrameCount.CreateFrameCount();
        // Deferred by one frame; the this==null check skips the work if the window object has been
        // destroyed by then.
        frameCount.Start(1, () =>
        {
            if(this==null)
                return;
            GuideBase pGuide = GuideManager.Instance.nowGuide;
            if(pGuide != null && pGuide.CanShow())
            {
                OnRefreshGuide();
            }
            else
            {
                GuideManager.Instance.OnCloseNowGuide();
            }
        });

    }

    protected override void OnCloseWindow()
    {
        targetTrans=null;
    }

    protected override void OnRegisterEvent()
    {
        UICamera.onClick+=OnClickGameObject;

    }

    protected override void OnUnRegister()
    {
        UICamera.onClick-=OnClickGameObject;
        ReverEffect();
    }

    private void OnDestroy()
    {
        GuideManager.Instance.OnDestroyNowGuide();
    }

    protected override void OnUpdate()
    {
        if(targetTrans != null)
        {
            if(!targetTrans.gameObject.activeInHierarchy)
            {
                GuideManager.Instance.OnCloseNowGuide();
            }
            else
            {
                GuideBase guide=GuideManager.Instance.nowGuide;
                if(guide!=null&&guide.isScrollTarget)
                {
                    // For scroll targets, a move of more than 0.005 world units from the laid-out
                    // position closes the guide, because the mask and arrow would no longer line
                    // up with the target.
                    if(targetInitPos != Vector3.zero && Vector3.Distance(targetInitPos, targetTrans.position) > 0.005F)
                        GuideManager.Instance.OnCloseNowGuide();
                }
            }

        }

    }

    public void OnClickClose()
    {
        UIManager.Instance.CloseWindow<GuideWindow>();
    }


    private void OnRefreshGuide()
    {
        GuideBase guide = GuideManager.Instance.nowGuide;
        if(guide == null)
        {
            return;
        }
        MyWindow window = guide.GetGuideWindow();
        // Placed one above the guided window's highest depth so the overlay covers it, or at 1001
        // when the guide names no window.
        depth = window != null ? window.maxDepth + 1 : 1001;

        Utils.SetActive(mTrColloder, guide.showBoxCollider);
        if(guide.noticeType == GuildNoticeType.none)
        {
            Utils.SetActive(mTrNotice, false);
        }
        else
        {
            Utils.SetActive(mTrNotice, true);
            // Width is first set to the 300 maximum so the text wraps there, then shrunk to the
            // printed width plus 20. Text printing 180 wide gives 200; text printing 280 or more
            // stays at 300.
            mLabInfo.width=300;
            mLabInfo.text=guide.noticeString;
            mLabInfo.width=Mathf.Min((int)mLabInfo.printedSize.x + 20, 300);
            // Keeps the icon's distance from the centre and changes only its side: left notices
            // place it at negative x unflipped, all others at positive x flipped horizontally.
            float spriteIconDis=Mathf.Abs(Utils.GetLocalPositionX(mSprNoticeIcon.transform));
            if(guide.noticeType == GuildNoticeType.left)
            {
                Utils.SetLocalPositionX(mSprNoticeIcon.transform, -spriteIconDis);
                mSprNoticeIcon.flip=UIBasicSprite.Flip.Nothing;
            }
            else
            {
                Utils.SetLocalPositionX(mSprNoticeIcon.transform, spriteIconDis);
                mSprNoticeIcon.flip=UIBasicSprite.Flip.Horizontally;
            }

        }


        Transform trans = guide.GetGuideTransform();
        targetTrans = trans;

        // With no target, the mask is hidden and any effect is returned, but positionGuide still
        // runs to place the arrow and notice.
        if(trans == null)
        {
            Utils.SetActive(mTrMask, false);
            ReverEffect();
            positionGuide();
            return;

        }
        else
        {
            ReverEffect();
            Utils.SetActive(mTrMask, true);
            if(guide.effectID != 0)
            {
                if(mUIEffect == null)
                {
                    mUIEffect = GameUtils.GetUIEffect(mTrEffect.gameObject);
                }
                mEffectID = guide.effectID;
                mParticleEffect = GameUtils.ShowUIEffect(mParticleEffect, mUIEffect, mEffectID);
            }
            for(int i = 0;i < mTexBk.Length;i++)
            {
                // Mask pieces show only for black-screen guides; otherwise the mask root is active
                // but its four textures are hidden.
                Utils.SetActive(mTexBk[i], guide.isBlackScreen);
            }
        }

        positionGuide();
    }


    private void positionGuide()
    {
        GuideBase guide = GuideManager.Instance.nowGuide;
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(targetTrans);
        // Target bounds in this window's local space, truncated to ints: startX and endX are the
        // left and right edges, startY the top, nxtY the bottom.
        Vector3 min = base.transform.InverseTransformPoint(bounds.min);
        Vector3 max = base.transform.InverseTransformPoint(bounds.max);
        int startX = (int)min.x;
        int startY = (int)max.y;
        int endX = (int)max.x;
        int nxtY = (int)min.y;
        UIRoot rootTransform = NGUITools.FindInParents<UIRoot>(gameObject);
        // Converts screen pixels to UI units. With an activeHeight of 720 on a 1280 by 720 screen,
        // pixParam is 0.5, so the half sizes are 641 and 361, one unit past the edge.
        float pixParam = rootTransform!=null ? rootTransform.activeHeight / (float)Screen.height * 0.5f : 0.5f;
        int halfScreenWith = (int)(Screen.width * pixParam) + 1;
        int halfScreenHeight = (int)(Screen.height * pixParam) + 1;
        // Each texture sits at one screen corner and is sized to reach the target's edges. For a
        // target from (-50,-20) to (50,20) on that screen, the pieces are 691 by 341, 591 by 381,
        // 591 by 381 and 691 by 341.
        mTexBk[0].transform.localPosition = new Vector3(-halfScreenWith, halfScreenHeight, 0);
        mTexBk[0].SetDimensions(endX + halfScreenWith, halfScreenHeight - startY);
        mTexBk[1].transform.localPosition = new Vector3(halfScreenWith, halfScreenHeight, 0);
        mTexBk[1].SetDimensions(halfScreenWith - endX, halfScreenHeight - nxtY);
        mTexBk[2].transform.localPosition = new Vector3(-halfScreenWith, -halfScreenHeight, 0);
        mTexBk[2].SetDimensions(startX + halfScreenWith, startY + halfScreenHeight);
        mTexBk[3].transform.localPosition = new Vector3(halfScreenWith, -halfScreenHeight, 0);
        mTexBk[3].SetDimensions(halfScreenWith - startX, nxtY + halfScreenHeight);
        float middleX = (startX + endX) / 2;
        float middleY = (startY + nxtY) / 2;

        mTrEffect.transform.localPosition = new Vector3(middleX, middleY, 0);
        int noticeWherth = mLabInfo.width + 90;
        int noticeHeight = mLabInfo.height + 90;

        // A configured noticPos always wins; otherwise each branch offsets the notice from the
        // target centre by the label size plus 90.
        if(guide.noticPos != Vector3.zero)
        {
            mTrNotice.localPosition=guide.noticPos;
        }
        // arrowDirection 1, 2 and 4 force a branch, and 0 picks one by the target centre's
        // quadrant. For example, a centre at (200,100) turns the arrow by -90 and puts the notice
        // below-left. Any other value, or a centre lying on an axis, falls to the last branch.
        if(guide.arrowDirection == 1||(guide.arrowDirection == 0 && middleX > 0 && middleY > 0))
        {
            mArrowTrans.localRotation = Quaternion.Euler(0, 0, -90);
            if(guide.noticPos == Vector3.zero)
                mTrNotice.localPosition = new Vector3(middleX - noticeWherth, middleY - noticeHeight, 0);
        }
        else if(guide.arrowDirection == 2 || (guide.arrowDirection == 0 && middleX > 0 && middleY < 0))
        {
            mArrowTrans.localRotation = Quaternion.Euler(0, 0, 180);
            if(guide.noticPos == Vector3.zero)
                mTrNotice.localPosition = new Vector3(middleX - noticeWherth, middleY + noticeHeight, 0);
        }
        else if(guide.arrowDirection == 4 || (guide.arrowDirection == 0 && middleX < 0 && middleY > 0))
        {
            mArrowTrans.localRotation = Quaternion.Euler(0, 0, 0);
            if(guide.noticPos == Vector3.zero)
                mTrNotice.localPosition = new Vector3(middleX + noticeWherth, middleY - noticeHeight, 0);
        }
        else
        {
            mArrowTrans.localRotation = Quaternion.Euler(0, 0, 90);
            if(guide.noticPos == Vector3.zero)
                mTrNotice.localPosition = new Vector3(middleX + noticeWherth, middleY + noticeHeight, 0);
        }

        mArrowTrans.localPosition = new Vector3(middleX, middleY, 0);
        mArrowTrans.localPosition += guide.arrowOffset;
        if(guide.GetGuideTransform() != null)
            targetInitPos = targetTrans.position;
    }



    private void OnClickGameObject(GameObject _go)
    {
        GuideManager.Instance.UpdateClick(_go);
    }

    /// <summary>
    /// Returns the particle to the pool under the id it was shown with and clears the reference, so
    /// calling this again does nothing.
    /// </summary>
    private void ReverEffect()
    {
        if(mParticleEffect != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(mEffectID, mParticleEffect);
            mParticleEffect=null;
        }
    }
}
