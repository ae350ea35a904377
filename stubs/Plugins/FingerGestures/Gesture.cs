// Stand-in for the FingerGestures plug-in's gestures: Gesture, DragGesture (DeltaMove) and PinchGesture (Delta), plain state.
using UnityEngine;

public class Gesture
{
    /// <summary>The recognizer that produced the gesture.</summary>
    public Component Recognizer;
}

public class DragGesture : Gesture
{
    /// <summary>Movement since the last event, in pixels.</summary>
    public Vector2 DeltaMove;
}

public class PinchGesture : Gesture
{
    /// <summary>Change of the distance between the two fingers since the last event, in pixels (positive when spreading).</summary>
    public float Delta;
}

public static class GestureUnits
{
    /// <summary>Screen density used to turn pixels into physical units.</summary>
    public const float DefaultDpi = 160f;

    /// <summary>Converts a length in pixels to centimeters.</summary>
    public static float Centimeters(this float _pixels)
    {
        return _pixels / DefaultDpi * 2.54f;
    }
}
