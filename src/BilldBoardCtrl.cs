using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the town's head UIs (names, titles, bars above characters) facing the camera: each
/// LateUpdate turns every registered transform to the camera's rotation. The town stage carries
/// one; characters register their head UI root while they exist.
/// </summary>
public class BilldBoardCtrl : MonoBehaviour
{
    private static List<Transform> mListBillBoard = new List<Transform>();

    public static void AddBillBoard(Transform _tr)
    {
        if (_tr != null && !mListBillBoard.Contains(_tr))
        {
            mListBillBoard.Add(_tr);
        }
    }

    public static void RemoveBillBoard(Transform _tr)
    {
        mListBillBoard.Remove(_tr);
    }

    void LateUpdate()
    {
        Camera cam = null;
        if (FollowCamera.Instance != null)
        {
            cam = FollowCamera.Instance.followCamera;
        }
        if (cam == null)
        {
            cam = Camera.main;
        }
        if (cam == null)
        {
            return;
        }

        Quaternion rotation = cam.transform.rotation;
        for (int i = mListBillBoard.Count - 1; i >= 0; --i)
        {
            Transform tr = mListBillBoard[i];
            if (tr == null)
            {
                // Destroyed with its character without being taken off.
                mListBillBoard.RemoveAt(i);
                continue;
            }
            tr.rotation = rotation;
        }
    }
}
