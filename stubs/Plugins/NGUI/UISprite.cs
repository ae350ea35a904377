// Stands in for NGUI's UIBasicSprite, UISprite, UITexture, UIAtlas and UISpriteData: sprite/texture state, no rendering.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [Range(0f, 1f)] [SerializeField] protected float mFillAmount = 1.0f;
    [SerializeField] protected bool mInvert = false;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    [System.NonSerialized] protected Rect mInnerUV = new Rect();
    [System.NonSerialized] protected Rect mOuterUV = new Rect();

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    protected static Vector2[] mTempPos = new Vector2[4];
    protected static Vector2[] mTempUVs = new Vector2[4];

    public virtual Type type
    {
        get { return mType; }
        set { if (mType != value) { mType = value; MarkAsChanged(); } }
    }

    public Flip flip
    {
        get { return mFlip; }
        set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { if (mFillDirection != value) { mFillDirection = value; mChanged = true; } }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val) { mFillAmount = val; mChanged = true; }
        }
    }

    public bool invert
    {
        get { return mInvert; }
        set { if (mInvert != value) { mInvert = value; mChanged = true; } }
    }

    public virtual float pixelSize { get { return 1f; } }

    /// Adds the quad of a simple sprite: the drawing rectangle with the outer UVs and the widget colour.
    protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
    {
        mOuterUV = outer;
        mInnerUV = inner;
        Vector4 v = drawingDimensions;
        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));
        uvs.Add(new Vector2(outer.xMin, outer.yMin));
        uvs.Add(new Vector2(outer.xMin, outer.yMax));
        uvs.Add(new Vector2(outer.xMax, outer.yMax));
        uvs.Add(new Vector2(outer.xMax, outer.yMin));
        Color32 c = color;
        for (int i = 0; i < 4; ++i) cols.Add(c);
    }
}

public class UISprite : UIBasicSprite
{
    [HideInInspector] [SerializeField] UIAtlas mAtlas;
    [HideInInspector] [SerializeField] string mSpriteName;

    [System.NonSerialized] protected UISpriteData mSprite;

    string mAtlasName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                mAtlasName = value != null ? value.name : null;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(mSpriteName)) return;
                mSpriteName = "";
                mSprite = null;
                mChanged = true;
            }
            else if (mSpriteName != value)
            {
                mSpriteName = value;
                mSprite = null;
                mChanged = true;
            }
        }
    }

    /// The game's call: show the named sprite of the named atlas. The atlas is loaded by the game's
    /// own loader; here the name is kept, and an assigned atlas of another name is let go.
    public void SetAtlasAndSpriteName(string atlasName, string sprite)
    {
        if (mAtlas != null && mAtlas.name != atlasName) { mAtlas = null; mSprite = null; }
        mAtlasName = atlasName;
        spriteName = sprite;
        MarkAsChanged();
    }

    /// Name of the atlas the sprite is taken from (set by atlas or SetAtlasAndSpriteName).
    public string atlasName { get { return mAtlasName; } }

    public UISpriteData GetAtlasSprite()
    {
        if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
            mSprite = mAtlas.GetSprite(mSpriteName);
        return mSprite;
    }

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }
    public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }
    public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null) return base.border;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        if (type == Type.Simple || type == Type.Filled || !sp.hasBorder)
        {
            int x = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
            int y = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));
            if ((x & 1) == 1) ++x;
            if ((y & 1) == 1) ++y;
            width = x;
            height = y;
        }
    }

    /// <summary>
    /// Padding is not added around the quad, unlike NGUI's UISprite, whose drawing rectangle grows
    /// by the sprite's padding. A missing texture or sprite gives no vertices at all.
    /// </summary>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex == null) return;
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        Rect outer = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
        Rect inner = NGUIMath.ConvertToTexCoords(new Rect(sp.x + sp.borderLeft, sp.y + sp.borderTop,
            sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderBottom - sp.borderTop), tex.width, tex.height);
        int offset = verts.size;
        Fill(verts, uvs, cols, outer, inner);
        if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
    }
}

/// <summary>
/// No geometry ever comes from a UITexture in this stub, because OnFill is not overridden and the
/// base adds nothing, whereas NGUI's UITexture draws its texture over uvRect.
/// </summary>
public class UITexture : UIBasicSprite
{
    [HideInInspector] [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [HideInInspector] [SerializeField] Texture mTexture;
    [HideInInspector] [SerializeField] Material mMat;
    [HideInInspector] [SerializeField] Shader mShader;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            if (mMat != null) return mMat.mainTexture;
            return null;
        }
        set
        {
            if (mTexture != value) { mTexture = value; MarkAsChanged(); }
        }
    }

    public override Material material
    {
        get { return mMat; }
        set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
    }

    public override Shader shader
    {
        get { return mMat != null ? mMat.shader : mShader; }
        set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
    }

    public Rect uvRect
    {
        get { return mRect; }
        set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
    }

    /// The game's call: show the named UI texture. Resources "UITexture/<name>" when present,
    /// otherwise a blank texture named as asked.
    public void LoadTexture(string textureName)
    {
        if (string.IsNullOrEmpty(textureName)) { mainTexture = null; return; }
        if (mTexture != null && mTexture.name == textureName) return;
        Texture tex = Resources.Load<Texture>("UITexture/" + textureName);
        if (tex == null)
        {
            tex = new Texture2D(2, 2);
            tex.name = textureName;
        }
        mainTexture = tex;
    }

    /// The game's call: show a player's web picture. No web here: a blank texture named after the address.
    public void LoadFBTexture(string url)
    {
        if (string.IsNullOrEmpty(url)) { mainTexture = null; return; }
        if (mTexture != null && mTexture.name == url) return;
        Texture2D tex = new Texture2D(2, 2);
        tex.name = url;
        mainTexture = tex;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex == null) return;
        int w = Mathf.RoundToInt(tex.width * uvRect.width);
        int h = Mathf.RoundToInt(tex.height * uvRect.height);
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;

    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
    public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }
}

/// <summary>
/// NGUI's atlas can point to a replacement atlas and hand every lookup on to it. This stub has no
/// replacement, so sprites come only from its own list.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    [HideInInspector] [SerializeField] Material material;
    [HideInInspector] [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [HideInInspector] [SerializeField] float mPixelSize = 1f;

    public Material spriteMaterial { get { return material; } set { material = value; } }
    public Texture texture { get { return material != null ? material.mainTexture : null; } }
    public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }
    public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

    public UISpriteData GetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName)) return null;
        for (int i = 0; i < mSprites.Count; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == spriteName) return s;
        }
        return null;
    }

    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> list = new BetterList<string>();
        for (int i = 0; i < mSprites.Count; ++i)
            if (mSprites[i] != null && !string.IsNullOrEmpty(mSprites[i].name)) list.Add(mSprites[i].name);
        return list;
    }
}
