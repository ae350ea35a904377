/*
 * Once at start, offsets the render queue of every material on this object's and its children's
 * renderers by mRendererQueue, relative to each shader's own queue.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
    public int mRendererQueue;
    private Renderer[] mRd;

    void Start()
    {
        mRd = GetComponentsInChildren<Renderer>();
        _Update();
    }

    void _Update()
    {
        if (mRd != null && mRd.Length > 0)
        {
            foreach (Renderer rd in mRd)
            {
                if (rd != null && rd.sharedMaterials != null && rd.sharedMaterials.Length > 0)
                {
                    foreach (Material mat in rd.sharedMaterials)
                    {
                        if (mat == null)
                        {
                            continue;
                        }
                        // Shared materials are changed, so other renderers using them are affected
                        // too; for example, a shader queue of 3000 plus 10 gives 3010.
                        mat.renderQueue = mat.shader.renderQueue + mRendererQueue;
                    }
                }
            }
        }
    }
}
