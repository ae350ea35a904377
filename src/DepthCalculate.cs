/*
 * Sets the depth of the NGUI widget on this object every frame in play mode from its distance to
 * the camera, so nearer objects get a higher depth. Start finds the main camera and the widget,
 * and it notes whether the widget is a UISprite, which uses a different formula.
 */
using UnityEngine;


/// <summary>
/// 会根据Z值来修改自身NGUI的精灵层级
/// widget有且只能有一个：uisprite、uilabel、UIGen
/// </summary>
[ExecuteInEditMode]
public class DepthCalculate : MonoBehaviour
{
    [System.NonSerialized]
    public Camera mCamera;
    UIWidget widget = null;
    bool isSprite = false;
    Transform trans;
    Transform cameraTrans;
    public bool randomZ = false;        //是否在start初始化时生成0.2f    的随机z值
    // Use this for initialization

    void Start()
    {
        if (mCamera == null)
        {
            mCamera = Camera.main;
            if (mCamera != null)
            {
                cameraTrans = mCamera.transform;
            }
        }
        trans = transform;
        widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            isSprite = (widget as UISprite) != null;
        }
        //暂时这样做，因为2个节点可能相同坐标
        if (randomZ)
        {
            // The int overload of Random.Range excludes 50, so the offset is a multiple of 0.2
            // from -10 to 9.8.
            int randomid = Random.Range(-50, 50);
            Utils.SetLocalPositionZ(trans, Utils.GetLocalPositionZ(trans) + randomid * 0.2f);
        }
    }


    void Update()
    {
        if (Application.isPlaying)
        {

            if (mCamera != null && widget != null)
            {
                // In camera space, points in front of the camera have negative z.
                Vector3 cameraPos = mCamera.worldToCameraMatrix.MultiplyPoint3x4(trans.position);
                if (isSprite)
                {
                    // Example: z = -2.5 gives depth -2500; a nearer sprite at z = -1 gets -1000,
                    // which is higher.
                    widget.depth = (int)(cameraPos.z * 1000);
                }
                else
                {
                    // Example: z = -2.5 gives 100000 - 2500 = 97500, so these depths stay positive
                    // and rise as the widget nears the camera.
                    widget.depth = (int)(100000 - Mathf.Abs(cameraPos.z) * 1000);
                }
            }
        }
    }

}
