// Stand-in for UnityEngine.Transform: position, rotation, scale and the parent/child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_pos = Vector3.zero, m_scale = Vector3.one;
        Quaternion m_rot = Quaternion.identity;

        protected internal Transform() { }

        public bool hasChanged { get; set; }

        // ---- local values ----
        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; hasChanged = true; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        internal void CopyLocal(Transform o) { m_pos = o.m_pos; m_rot = o.m_rot; m_scale = o.m_scale; }

        // ---- world values ----
        public Vector3 position
        {
            get { return parentT == null ? m_pos : parentT.TransformPoint(m_pos); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? m_rot : parentT.rotation * m_rot; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This multiplies the scales along the chain component by component and ignores any
        /// rotation between levels. Unity's lossyScale reads the scale off the world matrix, so a
        /// rotated parent with non-uniform scale gives different numbers there.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? m_scale : Vector3.Scale(parentT.lossyScale, m_scale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_pos, m_rot, m_scale);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return parentT == null ? r : parentT.TransformPoint(r);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_rot) * (l - m_pos), m_scale);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = m_rot * Vector3.Scale(m_scale, v);
            return parentT == null ? r : parentT.TransformVector(r);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 l = parentT == null ? v : parentT.InverseTransformVector(v);
            return Div(Quaternion.Inverse(m_rot) * l, m_scale);
        }

        // ---- movement ----
        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_rot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_rot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!Alive(p)) p = null;
            if (ReferenceEquals(p, parentT) || destroyed) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its children: " + name); return; }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy && !go.InAsset;
            SetParentSilently(p, worldPositionStays);
            go.RefreshLive();
            bool now = go.activeInHierarchy && !go.InAsset;
            if (was && !now) Lifecycle.DeactivateTree(go);
            else if (!was && now) Lifecycle.ActivateTree(go);
        }

        // reparent without lifecycle calls (Instantiate sets the parent before Awake)
        internal void SetParentSilently(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = null;
            if (p != null) AttachTo(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Div(ws, p.lossyScale);
            }
            hasChanged = true;
        }

        internal void AttachTo(Transform p) { parentT = p; p.children.Add(this); }

        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public Transform Find(string name)
        {
            Transform t = FindExact(name);
            if (t == null && gameObject.isPlaceholder && name != null) t = Placeholder.Child(this, name);
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        internal Transform FindExact(string path)
        {
            if (path == null) return null;
            Transform cur = this;
            foreach (string seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.children) if (c.gameObject.name == seg) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        List<Transform> Siblings()
        {
            if (parentT != null) return parentT.children;
            var roots = new List<Transform>();
            foreach (var go in GameObject.live) if (go.transform.parentT == null) roots.Add(go.transform);
            return roots;
        }
        public int GetSiblingIndex() { return Math.Max(0, Siblings().IndexOf(this)); }
        public void SetSiblingIndex(int index)
        {
            // Root transforms are left where they are. Unity's SetSiblingIndex, by contrast, also
            // reorders root objects in the scene hierarchy.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>
        /// This enumerates a copy of the child list, so reparenting or destroying children inside a
        /// foreach still visits every original child. Unity's enumerator reads children live by
        /// index and can skip ones that move away mid-loop.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal override void DestroyNow() { Debug.LogError("Destroying the transform component is not allowed."); }
    }
}
