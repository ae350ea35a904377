// Stands in for NGUI's NGUITools, NGUIMath and RealTime: object helpers and plain math on widget rectangles.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    /// The first T on go, or null. Lookups here never make components up (GetComponents, not GetComponent).
    internal static T Peek<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T[] comps = go.GetComponents<T>();
        for (int i = 0; i < comps.Length; ++i) if (comps[i] != null) return comps[i];
        return null;
    }

    /// Drops destroyed entries from one of NGUI's static registries.
    internal static void Prune<T>(BetterList<T> list) where T : Object
    {
        for (int i = list.size - 1; i >= 0; --i) if (list[i] == null) list.RemoveAt(i);
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        // compatibilityMode is ignored and only go itself is switched. NGUI's version, when
        // activating, also walks the hierarchy below go and sets up panels for the widgets it
        // finds.
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go != null && go.activeSelf != state) go.SetActive(state);
    }

    /// The nearest T on the object or above it.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = Peek<T>(t.gameObject);
            if (comp != null) return comp;
        }
        return null;
    }

    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = Peek<T>(go);
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    /// An empty child at the parent's origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// A copy of the prefab placed under the parent at its origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = GetTypeName<T>();
        return go.AddComponent<T>();
    }

    public static string GetTypeName<T>()
    {
        string s = typeof(T).ToString();
        if (s.StartsWith("UI")) s = s.Substring(2);
        else if (s.StartsWith("UnityEngine.")) s = s.Substring(12);
        return s;
    }

    /// One more than the highest widget depth under go.
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i) depth = Mathf.Max(depth, widgets[i].depth);
        return depth + 1;
    }

    /// A new 100x100 widget child of go, drawn above the widgets already there.
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
    {
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    /// A box collider covering the widget on go (or the widgets below it).
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = Peek<BoxCollider>(go);
        // A collider added here stays solid. NGUI's version sets isTrigger on a box collider it
        // adds.
        if (box == null) box = go.AddComponent<BoxCollider>();
        UpdateWidgetCollider(box);
        return box;
    }

    public static void UpdateWidgetCollider(BoxCollider box)
    {
        if (box == null) return;
        UIWidget w = Peek<UIWidget>(box.gameObject);
        if (w != null)
        {
            Vector4 dr = w.drawingDimensions;
            box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f);
            box.size = new Vector3(dr.z - dr.x, dr.w - dr.y);
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform, box.transform);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// Outside the editor NGUI destroys at the end of the frame, as Destroy does.
    public static void DestroyImmediate(Object obj)
    {
        if (obj != null) Object.Destroy(obj);
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        if (go == null) return;
        // Only widgets are marked as changed here. NGUI's version calls ParentHasChanged on every
        // UIRect below go, panels included, so each one looks up its parent again.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i) widgets[i].MarkAsChanged();
    }
}

public static class NGUIMath
{
    public static float WrapAngle(float angle)
    {
        while (angle > 180f) angle -= 360f;
        while (angle < -180f) angle += 360f;
        return angle;
    }

    /// Pixel rectangle to 0..1 texture coordinates (y flipped, as NGUI atlases store it).
    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        Rect final = rect;
        if (width != 0f && height != 0f)
        {
            final.xMin = rect.xMin / width;
            final.xMax = rect.xMax / width;
            final.yMin = 1f - rect.yMax / height;
            final.yMax = 1f - rect.yMin / height;
        }
        return final;
    }

    /// (0,0) bottom-left .. (1,1) top-right.
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        else v.x = 0f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        else v.y = 0f;
        return v;
    }

    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        return cumulative;
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        for (int i = 0; i < ms; ++i) from = Mathf.Lerp(from, to, deltaTime);
        return from;
    }

    public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime)
    {
        return Vector2.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        Vector2 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }

    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }

    /// Offset that moves the rectangle inside the area (or the area inside it, when larger).
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
        if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    /// World-space bounds of the enabled widgets at or below trans.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        bool isSet = false;
        Vector3 vMin = Vector3.zero, vMax = Vector3.zero;
        for (int i = 0; i < widgets.Length; ++i)
        {
            UIWidget w = widgets[i];
            if (!w.enabled) continue;
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < 4; ++j)
            {
                if (!isSet) { vMin = vMax = corners[j]; isSet = true; }
                else { vMin = Vector3.Min(vMin, corners[j]); vMax = Vector3.Max(vMax, corners[j]); }
            }
        }
        if (!isSet) return new Bounds(trans.position, Vector3.zero);
        Bounds b = new Bounds(vMin, Vector3.zero);
        b.Encapsulate(vMax);
        return b;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

    /// Bounds of the widgets in content (a clipping panel below it counts as its clip rectangle),
    /// in relativeTo's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        if (content != null && relativeTo != null)
        {
            bool isSet = false;
            Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
            Vector3 vMin = Vector3.zero, vMax = Vector3.zero;
            CollectBounds(content, considerInactive, true, ref toLocal, ref vMin, ref vMax, ref isSet);
            if (isSet)
            {
                Bounds b = new Bounds(vMin, Vector3.zero);
                b.Encapsulate(vMax);
                return b;
            }
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }

    static void CollectBounds(Transform content, bool considerInactive, bool isRoot, ref Matrix4x4 toLocal, ref Vector3 vMin, ref Vector3 vMax, ref bool isSet)
    {
        if (content == null) return;
        if (!considerInactive && !NGUITools.GetActive(content.gameObject)) return;
        UIPanel p = isRoot ? null : NGUITools.Peek<UIPanel>(content.gameObject);
        if (p != null && !p.enabled) return;
        if (p != null && p.clipping != UIDrawCall.Clipping.None)
        {
            Vector3[] corners = p.worldCorners;
            for (int j = 0; j < 4; ++j) Add(toLocal.MultiplyPoint3x4(corners[j]), ref vMin, ref vMax, ref isSet);
            return;
        }
        UIWidget w = NGUITools.Peek<UIWidget>(content.gameObject);
        if (w != null && w.enabled)
        {
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < 4; ++j) Add(toLocal.MultiplyPoint3x4(corners[j]), ref vMin, ref vMax, ref isSet);
        }
        for (int i = 0, imax = content.childCount; i < imax; ++i)
            CollectBounds(content.GetChild(i), considerInactive, false, ref toLocal, ref vMin, ref vMax, ref isSet);
    }

    static void Add(Vector3 v, ref Vector3 vMin, ref Vector3 vMax, ref bool isSet)
    {
        if (!isSet) { vMin = vMax = v; isSet = true; }
        else { vMin = Vector3.Min(vMin, v); vMax = Vector3.Max(vMax, v); }
    }
}

/// NGUI's unscaled clock.
public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
