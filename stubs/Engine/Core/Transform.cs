// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent/children, paths, sibling order, local/world pose, UI rect.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        protected Transform() { }

        internal virtual void CopyLocal(Transform s) { m_LocalPosition = s.m_LocalPosition; m_LocalRotation = s.m_LocalRotation; m_LocalScale = s.m_LocalScale; }
        internal virtual Vector3 LocalPos { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var x = p; x != null; x = x.m_Parent) if (x == this) throw new InvalidOperationException("Cannot parent a transform to its own child");
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; var ps = p == null ? Vector3.one : p.lossyScale; localScale = new Vector3(D(ws.x, ps.x), D(ws.y, ps.y), D(ws.z, ps.z)); }
            if (!gameObject.m_Building) Simulation.Refresh(gameObject);
        }
        static float D(float a, float b) => b == 0 ? a : a / b;
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
        public void SetSiblingIndex(int index)
        {
            // A transform with no parent keeps its place, because the call does nothing for it. In
            // Unity, SetSiblingIndex, SetAsFirstSibling and SetAsLastSibling also reorder root
            // objects within their scene.
            if (m_Parent == null) return;
            var l = m_Parent.m_Children; l.Remove(this); l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.m_Parent; if (t == null) return null; continue; }
                Transform next = null;
                foreach (var c in t.m_Children) if (c.name == part && IsAlive(c.gameObject)) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 position
        {
            get => m_Parent == null ? LocalPos : m_Parent.TransformPoint(LocalPos);
            set => LocalPos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Vector3 lossyScale { get { var s = m_LocalScale; return m_Parent == null ? s : Vector3.Scale(m_Parent.lossyScale, s); } }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformPoint(Vector3 p) { var w = LocalPos + m_LocalRotation * Vector3.Scale(m_LocalScale, p); return m_Parent == null ? w : m_Parent.TransformPoint(w); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            var l = Quaternion.Inverse(m_LocalRotation) * (p - LocalPos);
            return new Vector3(D(l.x, m_LocalScale.x), D(l.y, m_LocalScale.y), D(l.z, m_LocalScale.z));
        }
        public void Rotate(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, rotation * axis) * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_AnchoredPosition, m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);
        float m_Z;
        RectTransform() { }

        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            if (s is RectTransform r) { m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition; m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot; m_Z = r.m_Z; }
            else LocalPos = s.m_LocalPosition;
        }
        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorRef { get { var pr = ParentRect; var a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot); return pr.min + Vector2.Scale(a, pr.size); } }
        // A root canvas (screen space overlay) is driven to the screen's centre, so world UI positions are screen pixels.
        bool ScreenCanvas => GetComponent<Canvas>() is Canvas c && c.isRootCanvas;
        internal override Vector3 LocalPos
        {
            get { if (ScreenCanvas) return new Vector3(Screen.width / 2f, Screen.height / 2f, m_Z); var p = AnchorRef + m_AnchoredPosition; return new Vector3(p.x, p.y, m_Z); }
            set { if (ScreenCanvas) return; m_AnchoredPosition = (Vector2)value - AnchorRef; m_Z = value.z; }
        }
        public Rect rect { get { var s = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentRect.size); return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y); } }
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector3 anchoredPosition3D { get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_Z); set { m_AnchoredPosition = value; m_Z = value.z; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
    }
}
