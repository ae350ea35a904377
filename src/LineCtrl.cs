using UnityEngine;

/// <summary>
/// A straight UI line between two points given in the local space of the line's parent (the
/// pointer from a story text to a fighter): the line widget is centred between the points, turned
/// to their direction and stretched to their distance.
/// </summary>
public class LineCtrl : MonoBehaviour
{
    public UIWidget mLine;

    public void Connect(Vector2 _start, Vector2 _end)
    {
        UIWidget line = mLine != null ? mLine : GetComponent<UIWidget>();
        Vector2 dir = _end - _start;
        float distance = dir.magnitude;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        Vector2 mid = (_start + _end) * 0.5f;
        transform.localPosition = new Vector3(mid.x, mid.y, transform.localPosition.z);
        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        if (line != null)
        {
            line.width = Mathf.Max(line.minWidth, Mathf.RoundToInt(distance));
        }
    }
}
