// Stand-in for the FingerGestures plug-in's FingerGestures: the scene singleton the recognizers rely on (no input is read here).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    private static FingerGestures sInstance;

    /// <summary>The live FingerGestures object of the scene, or null when there is none.</summary>
    public static FingerGestures Instance
    {
        get { return sInstance; }
    }

    protected virtual void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
}
