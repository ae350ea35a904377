// Stand-in for the FingerGestures plug-in's recognizers: GestureRecognizer<T>, DragRecognizer and PinchRecognizer (plain state, no input).
using UnityEngine;

public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture
{
    public delegate void GestureEventHandler(T gesture);

    /// <summary>Raised for each recognized gesture.</summary>
    public event GestureEventHandler OnGesture;

    /// <summary>Whether recognized gestures are also sent as messages to the GameObject (kept as set; nothing is sent here).</summary>
    public bool UseSendMessage = true;

    /// <summary>Delivers a recognized gesture to the OnGesture handlers.</summary>
    public void Raise(T _gesture)
    {
        if (_gesture == null || !enabled)
        {
            return;
        }
        _gesture.Recognizer = this;
        if (OnGesture != null)
        {
            OnGesture(_gesture);
        }
    }
}

public class DragRecognizer : GestureRecognizer<DragGesture>
{
}

public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
}
