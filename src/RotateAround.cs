/*
 * Circles the object on its local XY plane at Radius, advancing Speed radians per second, also in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotateAround : MonoBehaviour
{
    public float Radius;
    float mRadian;
    public float Speed = 1;

    void Start()
    {
        mRadian = 0;
    }

    void Update()
    {
        mRadian += Speed * Time.deltaTime;

        float x = Mathf.Cos(mRadian) * Radius;
        float y = Mathf.Sin(mRadian) * Radius;

        transform.localPosition = new Vector3(x, y, 0);
    }
}
