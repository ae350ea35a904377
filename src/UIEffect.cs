/*
 * Keeps the Renderers under this widget in step with the NGUI panel that draws it. The widget
 * emits an invisible quad, and the draw call's onRender hook runs RenderObject on each render.
 * That call rebuilds per-renderer material copies when flagged or when the panel's clip count
 * changes, picking a shader set by whether clipping is active, and syncs their render queue to the
 * draw call's. In play mode under clipping, it then writes the nearest clipping panel's rectangle,
 * softness and rotation into each renderer's material.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/NGUI Effect")]
public class UIEffect : UIWidget
{
    [HideInInspector, SerializeField]
    protected Material mMat;
    [HideInInspector, SerializeField]
    protected Shader mShader;
    /// <summary>
    /// Set by UpdateUIEffect; the next render rebuilds all renderer materials and clears it.
    /// </summary>
    [HideInInspector, SerializeField]
    protected bool mRebuildMat;
    /// <summary>
    /// Panel clip count seen at the last rebuild; a change triggers another rebuild.
    /// </summary>
    protected int mClipCount = 0;
    /// <summary>
    /// Render queue last pushed to the renderers, so UpdateMaterials only rewrites them when the
    /// draw call's queue differs.
    /// </summary>
    protected int lastRenderQueue = 3000;

    /// <summary>
    /// Wraps one Renderer and lazily creates two material copies for it, one per clipping state,
    /// swapping them into sharedMaterial on demand.
    /// </summary>
    protected class RendererNode
    {
        public Renderer render;
        protected Material mClipMat;
        protected Material mNormalMat;

        protected static string newCopyName = "_newCopy";

        static Dictionary<string, int> shaderID = new Dictionary<string, int>(){
            {"_MainTex",0},
            {"_ClipRange0",0},
            {"_ClipArgs0",0},
            {"_ColorMask",0}
        };

        static Dictionary<string, int> shaderKeywordID = new Dictionary<string, int>(){
            {"NGUI2D",0},
            {"NGUICLIP",0}
        };

        public RendererNode(Renderer _render)
        {
            this.render = _render;
        }

        

        /// <summary>
        /// A true _clip selects clipMat and false selects normalMat; either way the chosen copy
        /// gets the given render queue. RebuildMaterial passes true when the panel has no clipping.
        /// </summary>
        public void SetClip(bool _clip,int _renderQueue)
        {
            this.render.sharedMaterial = _clip ? clipMat : normalMat;
            this.render.sharedMaterial.renderQueue = _renderQueue;
        }

        protected Material clipMat
        {
            get{
                // Built once, from whatever material is shared at first use: NGUI particle shaders
                // are mapped back to their standard counterparts, and any other shader is kept
                // unchanged.
                if(mClipMat == null)
                {
                    Shader shader = this.render.sharedMaterial.shader;
                    switch(shader.name)
                    {
                    case "NGUI/Particles/Additive":
                        shader = Shader.Find("Particles/Additive");
                        break;
                    case "NGUI/Particles/Alpha Blended":
                        shader = Shader.Find("Particles/Alpha Blended");
                        break;
                    case "NGUI/Particles/Additive Mask":
                        shader = Shader.Find("Particles/Additive Mask");
                        break;
                    case "NGUI/Particles/MobileAdditive":
                        shader = Shader.Find("Mobile/Particles/Additive");
                        break;
                    }
                    // If the current material is already a copy it is changed in place, unless it is
                    // normalMat, in which case a separate copy is made.
                    if(this.render.sharedMaterial.name != newCopyName || this.render.sharedMaterial == mNormalMat)
                    {
                        // Copies are named _newCopy, which the test above uses to recognise a
                        // material this code already created.
                        mClipMat = new Material(this.render.sharedMaterial);
                        mClipMat.name = newCopyName;
                    }
                    else
                    {
                        mClipMat = this.render.sharedMaterial;
                    }
                    mClipMat.shader = shader;
                }
                return mClipMat;
            }
        }

        protected Material normalMat
        {
            get{
                // Mirror of clipMat: standard particle shaders map to their NGUI versions, and a
                // current material that is already a copy but isn't clipMat is reused in place.
                if(mNormalMat == null)
                {
                    Shader shader = this.render.sharedMaterial.shader;
                    switch(shader.name)
                    {
                    case "Particles/Additive":
                        shader = Shader.Find("NGUI/Particles/Additive");
                        break;
                    case "Particles/Alpha Blended":
                        shader = Shader.Find("NGUI/Particles/Alpha Blended");
                        break;
                    case "Particles/Additive Mask":
                        shader = Shader.Find("NGUI/Particles/Additive Mask");
                        break;
                    case "Mobile/Particles/Additive":
                        shader = Shader.Find("NGUI/Particles/MobileAdditive");
                        break;
                    }
                    if(this.render.sharedMaterial.name != newCopyName || this.render.sharedMaterial == mClipMat)
                    {
                        mNormalMat = new Material(this.render.sharedMaterial);
                        mNormalMat.name = newCopyName;
                    }
                    else
                    {
                        mNormalMat = this.render.sharedMaterial;
                    }
                    mNormalMat.shader = shader;
                }
                return mNormalMat;
            }
        }


    }

    List<RendererNode> mRender = new List<RendererNode>();

    public override Material material
    {
        get
        {
            if (mMat != null) mMat = new Material(shader);
            
            return mMat;
        }
    }
    public override Shader shader
    {
        get
        {
            if (mMat != null) return mMat.shader;
            if (mShader == null)
            {
                mShader = Shader.Find("Unlit/Text");
            }
            return mShader;
        }
    }
    public int renderQueue
    {
        get{
            if(drawCall != null)return drawCall.renderQueue;
            return 3000;
        }
    }

    /// <summary>
    /// Builds materials immediately and hooks RenderObject into onRender, so materials and clipping
    /// are refreshed whenever the draw call renders.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        RebuildMaterial();
        this.onRender = RenderObject;
    }

    void OnWinUVResetMat(UnityEngine.Object _go)
    {
        mRebuildMat = true;
    }

    /// <summary>
    /// Emits one quad with all four corners at the origin and alpha 0: nothing appears on screen,
    /// but the widget still contributes geometry to its panel.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        verts.Add(Vector3.zero);
        verts.Add(Vector3.zero);
        verts.Add(Vector3.zero);
        verts.Add(Vector3.zero);

        uvs.Add(Vector2.zero);
        uvs.Add(Vector2.zero);
        uvs.Add(Vector2.zero);
        uvs.Add(Vector2.zero);

        cols.Add(new Color(1,1,1,0f));
        cols.Add(new Color(1,1,1,0f));
        cols.Add(new Color(1,1,1,0f));
        cols.Add(new Color(1,1,1,0f));
    }
    void UpdateMaterials()
    {
        // A null panel counts as zero clips, so detaching from a clipping panel also triggers a
        // rebuild.
        if(mRebuildMat || mClipCount != (panel == null ? 0 : panel.clipCount))
        {
            RebuildMaterial();
            mRebuildMat = false;
        }

        // Example: the draw call's queue moves from 3000 to 3002; the mismatch with
        // lastRenderQueue pushes 3002 to every renderer once.
        if(drawCall != null && lastRenderQueue != renderQueue)
        {
            UpdateRenderQueue();
        }
    }

    public void UpdateUIEffect(GameObject _go = null)
    {
        mRebuildMat = true;
    }

    public void ClearMat(GameObject _go = null)
    {
    }

    public void UpdateRenderQueue()
    {
        for(int i = 0; i< mRender.Count; ++i)
        {
            if(mRender[i] != null && mRender[i].render != null)
                mRender[i].render.sharedMaterial.renderQueue = renderQueue;
        }

        lastRenderQueue = renderQueue;
    }

    //是否已经含有Renderer信息节点：
    //如果有则直接返回
    //如果没有则创建、添加到Render信息链表中并返回
    protected RendererNode FindRendererNode(Renderer _render)
    {
        for(int i = 0; i < mRender.Count; ++i)
        {
            if(mRender[i].render == _render)
            {
                return mRender[i];
            }
        }
        RendererNode node = new RendererNode(_render);
        mRender.Add(node);
        return node;
    }

    /// <summary>
    /// Includes inactive children. Nodes whose Renderer no longer appears are dropped first, so a
    /// removed renderer stops being updated; renderers without a material are skipped and get no
    /// node.
    /// </summary>
    void RebuildMaterial()
    {
        //获取所有自身和所有子类显示，并刷新 setClip
        Renderer[] renders = GetComponentsInChildren<Renderer>(true);

        //删除已经不存在的Render
        mRender.RemoveAll((RendererNode a) => {
            for(int i = 0; i < renders.Length; ++i)
            {
                if(renders[i] == a.render)
                {
                    return false;
                }
            }
            return true;
        });

        mClipCount = panel == null ? 0 : panel.clipCount;

        for(int i = 0; i < renders.Length; ++i)
        {
            if(renders[i] == null || renders[i].sharedMaterial == null)continue;
            RendererNode node = FindRendererNode(renders[i]);
            node.SetClip(mClipCount == 0,renderQueue);
        }
    }

    void RenderObject(Material _mat)
    {
        // Runs before the play-mode check, so materials and render queues are also kept current in
        // the editor.
        UpdateMaterials();
        if(!Application.isPlaying)return;
        if(mRender.Count == 0)return;
        if(mClipCount == 0)return;
        // Walks outward from this widget's panel and uses only the first one that clips.
        for (UIPanel p = panel; p != null; p = p.parentPanel)
        {
            if (p.hasClipping)
            {
                float angle = 0f;
                Vector4 cr = p.drawCallClipRange;
                // For an ancestor panel, only Z rotation relative to this panel is honoured; e.g.
                // a parent at 30° Z and this panel at 0° give an angle of 30.
                if(p != panel)
                {
                    Vector3 xAxis = panel.cachedTransform.rotation.eulerAngles;
                    Vector3 yAxis = p.cachedTransform.rotation.eulerAngles;
                    Vector3 delta = yAxis - xAxis;
                    delta.x = NGUIMath.WrapAngle(delta.x);
                    delta.y = NGUIMath.WrapAngle(delta.y);
                    delta.z = NGUIMath.WrapAngle(delta.z);

                    if (Mathf.Abs(delta.x) > 0.001f || Mathf.Abs(delta.y) > 0.001f)
                    {
                        Debug.LogWarning("Panel can only be clipped properly if X and Y rotation is left at 0", panel);
                    }

                    angle = delta.z;
                }
                // Reads the first UIRoot only when the list is not empty.
                if (UIRoot.list.Count > 0)
                {
                    UIRoot root = UIRoot.list[0];
                    // The clip centre is moved by the panel's position in the root's space, then
                    // all four components are scaled to screen pixels. Example: screen height 1080
                    // and activeHeight 720 give a factor of 1.5, so (100, 50, 400, 300) becomes
                    // (150, 75, 600, 450).
                    Vector3 v = root.transform.worldToLocalMatrix.MultiplyPoint3x4 (p.cachedTransform.position);
                    cr.x += v.x;
                    cr.y += v.y;
                    cr *= NGUITools.screenSize.y / (float)root.activeHeight;
                }

                SetClipping(cr, p.clipSoftness,angle);
                break;
            }
        }
    }

    /// <summary>
    /// Converts the pixel clip rectangle into the shader's form. Example with cr = (150, 75, 600,
    /// 450), a 1920x1080 screen and softness (10, 0): _ClipRange0 = (-0.25, -0.167, 1.6, 1.2) and
    /// sharpness = (60, 1000), since zero softness keeps the hard-edge default of 1000.
    /// </summary>
    void SetClipping(Vector4 cr, Vector2 soft, float angle)
    {
        // Converted to radians and negated; 30° becomes about -0.524, which gives sin -0.5 and cos
        // 0.866 in _ClipArgs0.
        angle *= Mathf.Deg2Rad * -1f;
        for(int i = 0; i < mRender.Count; ++i)
        {
            if(mRender[i].render == null)continue;
            Vector2 sharpness = new Vector2(1000.0f, 1000.0f);
            if (soft.x > 0f) sharpness.x = cr.z / soft.x;
            if (soft.y > 0f) sharpness.y = cr.w / soft.y;

            Vector4 range = new Vector4(
                -cr.x / cr.z,
                -cr.y / cr.w,
                Screen.width / (2f * cr.z),
                Screen.height / (2f * cr.w));

            mRender[i].render.sharedMaterial.SetVector("_ClipRange0", range);
            mRender[i].render.sharedMaterial.SetVector("_ClipArgs0", new Vector4(sharpness.x, sharpness.y, Mathf.Sin(angle), Mathf.Cos(angle)));
        }

    }
}
