/*
 * Sets local rotation to rotationDir times elapsed seconds each frame, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WinRotation : MonoBehaviour
{
    public Vector3 rotationDir;

    void Start()
    {
    }

    void Update()
    {
        transform.localRotation  = Quaternion.Euler(rotationDir * Time.time);
    }
}
