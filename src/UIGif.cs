/*
 * Animates a sprite sheet as a flip-book on top of the sprite widget. The sprite is treated as a
 * grid of horizontalCount by verticalCount frames: OnFill lets the base sprite build its geometry
 * and then narrows each new UV to the cell of the current frame. OnUpdate advances mCurFrame by
 * real time according to wrapMode and, while visible, marks the widget changed so its geometry is
 * filled again. StopFirst, StopFinally and StartPlay freeze or restart the sequence.
 */
using UnityEngine;
using System;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/NGUI Gif")]
public class UIGif : UISprite
{
    /// <summary>
    /// Zero-based frame index, from 0 to maxFrame; frames run along a row first, then move to the
    /// next row.
    /// </summary>
    [SerializeField,HideInInspector]int mCurFrame = 0;
    [HideInInspector, SerializeField]
    int mHorizontalCount = 2;
    [SerializeField, HideInInspector]
    int mVerticalCount = 2;
    /// <summary>
    /// Seconds each frame stays on screen.
    /// </summary>
    [SerializeField, HideInInspector]
    float mTime = 1f;
    [HideInInspector, SerializeField]
    WrapMode mWrapMode = WrapMode.Loop;

    /// <summary>
    /// PingPong direction: true while counting up.
    /// </summary>
    bool pingpongUp = true;
    /// <summary>
    /// Real time accumulated toward the next frame step.
    /// </summary>
    float mdeltaTime = 0;
    bool stop = false;

    /// <summary>
    /// Index of the last frame; a 2 by 2 grid gives 3.
    /// </summary>
    public int maxFrame
    {
        get
        {
            return mHorizontalCount * mVerticalCount - 1;
        }
    }
    public int horizontalCount
    {
        get
        {
            return mHorizontalCount;
        }
        // Changing a count marks the widget changed, so the UV split is rebuilt.
        set
        {
            if (mHorizontalCount != value)
            {
                mChanged = true;
                mHorizontalCount = value;
            }
        }
    }
    public int verticalCount
    {
        get
        {
            return mVerticalCount;
        }
        set
        {
            if (mVerticalCount != value)
            {
                mChanged = true;
                mVerticalCount = value;
            }
        }
    }
    public float frameTime
    {
        get
        {
            return mTime;
        }
        set
        {
            mTime = value;
        }
    }

    /// <summary>
    /// Selects the stepping rule in OnUpdate; Default behaves as Loop, and modes other than Loop,
    /// PingPong and Once never advance.
    /// </summary>
    public WrapMode wrapMode
    {
        get
        {
            return mWrapMode;
        }
        set
        {
            mWrapMode = value;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Texture tex = mainTexture;
        if (tex == null)
        {
            return;
        }

        // Looks the sprite up in the atlas when it isn't cached yet; nothing is emitted when the
        // texture or sprite is missing.
        if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
        if (mSprite == null) return;

        Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
        Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
            mSprite.width - mSprite.borderLeft - mSprite.borderRight, mSprite.height - mSprite.borderBottom - mSprite.borderTop);
        
        // Both rectangles are now in 0–1 texture coordinates, so the cell maths below works in UV
        // space.
        outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
        inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

        // Remembers where this widget's UVs start, so only those added by Fill are remapped and
        // reported to onPostFill.
        int offset = verts.size;
        this.Fill(verts, uvs, cols, outer, inner);
        switch (type)
        {
            case UIBasicSprite.Type.Simple:
            case UIBasicSprite.Type.Tiled:
            case UIBasicSprite.Type.Filled:
            case UIBasicSprite.Type.Advanced:
                Vector2 start = new Vector2(outer.x, outer.y);
                // Example: a 2 by 2 grid, outer 0.5 by 0.5 in UV, frame 3: the cell is 0.25 by
                // 0.25, column 3 % 2 = 1 and row 3 / 2 = 1, so the offset is (0.25, 0.25). A UV at
                // start.x + 0.5 is scaled to start.x + 0.25 and shifted to start.x + 0.5.
                Vector2 offsetXY = new Vector2(outer.width / mHorizontalCount, outer.height / mVerticalCount);
                offsetXY.x *= (mCurFrame % Mathf.Max(mHorizontalCount, 1));
                offsetXY.y *= (mCurFrame / Mathf.Max(mHorizontalCount, 1));
                for (int i = offset; i < uvs.size; ++i)
                {
                    Vector2 v = Vector2.zero;
                    v.x = start.x + (uvs[i].x - start.x) / mHorizontalCount;
                    v.y = start.y + (uvs[i].y - start.y) / mVerticalCount;
                    uvs[i] = v + offsetXY;
                }
                break;
            // Sliced keeps the full-sprite UVs, so no frame cropping happens for that type.
            case UIBasicSprite.Type.Sliced:
                break;
        }

        if (onPostFill != null)
            onPostFill(this, offset, verts, uvs, cols);
    }
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        //作为合图相框选，一张图的宽高分别为gif的宽高的 1 / ？     
        width = width / mHorizontalCount;
        height = height / mVerticalCount;
    }
    protected override void OnUpdate()
    {
        base.OnUpdate(); 

        // While stopped, the frame and the timer stay as they are.
        if(stop)return;
        switch (mWrapMode)
        {
            case WrapMode.Default:
            case WrapMode.Loop:              
                this.mdeltaTime += RealTime.deltaTime;
                // The accumulator is reset to 0 rather than reduced by mTime, so at most one frame
                // step happens per update and leftover time is dropped.
                if (this.mdeltaTime >= this.mTime)
                {
                    // Loop wraps to frame 0 after maxFrame: 0, 1, 2, 3, 0 for a 2 by 2 grid.
                    if (this.mCurFrame >= maxFrame)
                    {
                        this.mCurFrame = 0;
                        // Only visible widgets are marked changed; the frame index still advances
                        // while hidden.
                        if (isVisible)
                        {
                            this.mChanged = true;
                        }
                    }
                    else
                    {
                        this.mCurFrame++;
                        if (isVisible)
                        {
                            this.mChanged = true;
                        }

                    }
                    this.mdeltaTime = 0;

                }

                break;
            case WrapMode.PingPong:
                this.mdeltaTime += RealTime.deltaTime;
                if (this.mdeltaTime >= this.mTime)
                {
                    // PingPong reverses at both ends without repeating them: a 2 by 2 grid plays
                    // 0, 1, 2, 3, 2, 1, 0, 1.
                    if (pingpongUp)
                    {
                        if (this.mCurFrame >= maxFrame)
                        {
                            this.mCurFrame--;
                            if (isVisible)
                            {
                                this.mChanged = true;
                            }
                            pingpongUp = false;
                        }
                        else
                        {
                            this.mCurFrame++;
                            if (isVisible)
                            {
                                this.mChanged = true;
                            }

                        }
                        this.mdeltaTime = 0;
                    }
                    else
                    {
                        if (this.mCurFrame == 0)
                        {
                            this.mCurFrame++;
                            if (isVisible)
                            {
                                this.mChanged = true;
                            }
                            pingpongUp = true;
                        }
                        else
                        {
                            this.mCurFrame--;
                            if (isVisible)
                            {
                                this.mChanged = true;
                            }

                        }
                        this.mdeltaTime = 0;

                    }
                }
                break;
            case WrapMode.Once:
                // Once stops stepping and stops accumulating time when maxFrame is reached,
                // holding the last frame.
                if(this.mCurFrame < maxFrame)
                {
                    this.mdeltaTime += RealTime.deltaTime;
                    if (this.mdeltaTime >= this.mTime)
                    {
                        {
                            this.mCurFrame++;
                            if (isVisible)
                            {
                                this.mChanged = true;
                            }
                            this.mdeltaTime = 0;

                        } 

                    }
                }
                break;
        }
    }
    void SlicedFill(BetterList<Vector2> uvs)
    {
        Vector4 br = border * pixelSize;

        Vector4 drawTemp = drawingDimensions;
        mTempPos[0].x = drawTemp.x;
        mTempPos[0].y = drawTemp.y;
        mTempPos[3].x = drawTemp.z;
        mTempPos[3].y = drawTemp.w;

        if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
        {
            mTempPos[1].x = mTempPos[0].x + br.z;
            mTempPos[2].x = mTempPos[3].x - br.x;

            mTempUVs[3].x = mOuterUV.xMin;
            mTempUVs[2].x = mInnerUV.xMin;
            mTempUVs[1].x = mInnerUV.xMax;
            mTempUVs[0].x = mOuterUV.xMax;
        }
        else
        {
            mTempPos[1].x = mTempPos[0].x + br.x;
            mTempPos[2].x = mTempPos[3].x - br.z;

            mTempUVs[0].x = mOuterUV.xMin;
            mTempUVs[1].x = mInnerUV.xMin;
            mTempUVs[2].x = mInnerUV.xMax;
            mTempUVs[3].x = mOuterUV.xMax;
        }

        if (mFlip == Flip.Vertically || mFlip == Flip.Both)
        {
            mTempPos[1].y = mTempPos[0].y + br.w;
            mTempPos[2].y = mTempPos[3].y - br.y;

            mTempUVs[3].y = mOuterUV.yMin;
            mTempUVs[2].y = mInnerUV.yMin;
            mTempUVs[1].y = mInnerUV.yMax;
            mTempUVs[0].y = mOuterUV.yMax;
        }
        else
        {
            mTempPos[1].y = mTempPos[0].y + br.y;
            mTempPos[2].y = mTempPos[3].y - br.w;

            mTempUVs[0].y = mOuterUV.yMin;
            mTempUVs[1].y = mInnerUV.yMin;
            mTempUVs[2].y = mInnerUV.yMax;
            mTempUVs[3].y = mOuterUV.yMax;
        }

        for (int x = 0; x < 3; ++x)
        {
            int x2 = x + 1;

            for (int y = 0; y < 3; ++y)
            {
                if (centerType == AdvancedType.Invisible && x == 1 && y == 1) continue;

                int y2 = y + 1;

                uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y].y));
                uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y2].y));
                uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y2].y));
                uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y].y));
            }
        }
    }

    /// <summary>
    /// Freezes on the first frame and marks the widget changed so that frame is drawn.
    /// </summary>
    public void StopFirst()
    {
        stop = true;
        mCurFrame = 0;
        mChanged = true;
    }

    /// <summary>
    /// Freezes on the last frame, likewise marking the widget changed.
    /// </summary>
    public void StopFinally()
    {
        stop = true;
        mCurFrame = maxFrame;
        mChanged = true;
    }

    /// <summary>
    /// Resumes from frame 0; the time accumulator and PingPong direction keep their previous
    /// values.
    /// </summary>
    public void StartPlay()
    {
        stop = false;
        mCurFrame = 0;

    }
}
