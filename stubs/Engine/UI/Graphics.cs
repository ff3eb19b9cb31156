// Stand-in for UnityEngine.UI graphics and canvases (Unity UI): Graphic, Image, Text, Font, VertexHelper, mesh effects, Canvas, CanvasGroup, CanvasScaler, GraphicRaycaster, RectTransformUtility.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        // The enabled groups from t up (to one that ignores its parents) all allow it.
        internal static bool Allow(Transform t, Func<CanvasGroup, bool> allows)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!allows(g)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public static class RectTransformUtility
    {
        // Screen-space placement of a RectTransform: rect = min + size * k (size in its own units, k = pixels per unit).
        internal static bool Frame(Transform t, out Vector2 min, out Vector2 size, out Vector2 k)
        {
            min = Vector2.zero; size = Vector2.zero; k = Vector2.one;
            var rt = t as RectTransform;
            if (rt == null) return false;
            var canvas = rt.GetComponent<Canvas>();
            // Every root canvas is placed as a screen-space overlay that covers the screen at one
            // pixel per unit, whatever its render mode. Unity places world-space and camera-space
            // canvases through their camera and transform instead.
            if (canvas != null && canvas.isRootCanvas) { size = new Vector2(Screen.width, Screen.height); return true; }
            Vector2 pmin, psize, pk;
            if (!Frame(rt.parent, out pmin, out psize, out pk)) { size = rt.sizeDelta; return false; }
            Vector2 aMin = rt.anchorMin, aMax = rt.anchorMax, pivot = rt.pivot;
            var anchorRef = Vector2.Scale(psize, aMin + Vector2.Scale(aMax - aMin, pivot));
            var pivotPx = pmin + Vector2.Scale(anchorRef + rt.anchoredPosition, pk);
            size = Vector2.Scale(aMax - aMin, psize) + rt.sizeDelta;
            var ls = rt.localScale;
            k = Vector2.Scale(pk, new Vector2(ls.x, ls.y));
            min = pivotPx - Vector2.Scale(Vector2.Scale(size, pivot), k);
            return true;
        }

        internal static Rect ScreenRect(RectTransform rt)
        {
            Vector2 min, size, k;
            if (!Frame(rt, out min, out size, out k)) return new Rect(0, 0, 0, 0);
            var s = Vector2.Scale(size, k);
            return new Rect(Mathf.Min(min.x, min.x + s.x), Mathf.Min(min.y, min.y + s.y), Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Vector3 origin, dir;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, -100f); dir = Vector3.forward; }
            else { var ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; dir = ray.direction; }
            var n = rect.rotation * Vector3.back;
            float den = Vector3.Dot(dir, n);
            if (Mathf.Abs(den) < 1e-6f) return false;
            float dist = Vector3.Dot(rect.position - origin, n) / den;
            if (dist < 0) return false;
            worldPoint = origin + dir * dist;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() { Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 }); }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int b = m_Verts.Count; m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(b + i);
        }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in m_Indices) stream.Add(m_Verts[i]);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>(ReferenceEqualityComparer.Instance);
        // Before each frame is drawn Unity rebuilds the meshes of changed graphics; here that is the end of LateUpdate.
        static Graphic()
        {
            Simulation.LateUpdated += () => { var all = new List<Graphic>(s_Dirty); s_Dirty.Clear(); foreach (var g in all) if (g != null && g.IsActive()) g.Rebuild(CanvasUpdate.PreRender); };
            Simulation.Resetting += () => s_Dirty.Clear();
        }
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [NonSerialized] bool m_VertsDirty = true;
        [NonSerialized] RectTransform m_RectTransform;

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get { if (m_Material != null) return m_Material; if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")); return s_DefaultUI; } set { m_Material = value; } }
        public RectTransform rectTransform { get { if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>(); return m_RectTransform; } }

        public virtual void SetVerticesDirty() { m_VertsDirty = true; s_Dirty.Add(this); }

        protected override void OnEnable() { base.OnEnable(); SetVerticesDirty(); }

        // Builds the mesh the way the canvas would before drawing: the graphic's own quad, then each IMeshModifier.
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender || !m_VertsDirty) return;
            m_VertsDirty = false;
            using (var vh = new VertexHelper())
            {
                OnPopulateMesh(vh);
                foreach (var m in GetComponents<Component>())
                    if (m is IMeshModifier mm && (!(m is Behaviour b) || b.isActiveAndEnabled)) mm.ModifyMesh(vh);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            // The quad's corners are in screen pixels taken from ScreenRect. Unity builds a
            // graphic's vertices in its local rect around the pivot. Image also gets this plain
            // quad with 0 to 1 UVs, where Unity follows the sprite's UVs and its simple, sliced,
            // tiled or filled type.
            var r = RectTransformUtility.ScreenRect(rectTransform);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2); vh.AddTriangle(2, 3, 0);
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetVerticesDirty(); } }

        public virtual void SetNativeSize()
        {
            if (sprite == null) return;
            var r = sprite.rect;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Unity divides the sprite's rect by the image's pixels per unit before setting
            // sizeDelta. This stub uses the rect's pixel size as it stands.
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
            SetVerticesDirty();
        }
    }

    /// <summary>
    /// Text lays out no glyphs here. Its mesh is the inherited single coloured quad over its rect,
    /// where Unity builds one quad per visible character from the font.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { value ??= ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }
        public Font font { get { return m_Font; } set { m_Font = value; SetVerticesDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetVerticesDirty(); } }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        [NonSerialized] Graphic m_Graphic;
        protected Graphic graphic { get { if (m_Graphic == null) m_Graphic = GetComponent<Graphic>(); return m_Graphic; } }
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;
        protected Shadow() { }
        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            if (verts.Capacity < verts.Count + end - start) verts.Capacity = verts.Count + end - start;
            for (int i = start; i < end; ++i)
            {
                var vt = verts[i];
                verts.Add(vt);
                var v = vt.position; v.x += x; v.y += y; vt.position = v;
                var c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }

    // Only the constant pixel size (scale 1) is simulated.
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return null; } }

        // Hit test of every raycast-target graphic under the root canvases, topmost first.
        internal static void RaycastAllGraphics(Vector2 pos, List<RaycastResult> results)
        {
            var found = new List<(RaycastResult r, int order, int depth)>();
            int depth = 0;
            foreach (var canvas in Object.FindObjectsOfType<Canvas>())
            {
                if (!canvas.isActiveAndEnabled || !canvas.isRootCanvas) continue;
                foreach (var g in canvas.GetComponentsInChildren<Graphic>())
                {
                    depth++;
                    if (!g.raycastTarget || !g.isActiveAndEnabled || !RectTransformUtility.ScreenRect(g.rectTransform).Contains(pos)) continue;
                    GraphicRaycaster module; int order;
                    if (!Reachable(g.transform, out module, out order)) continue;
                    found.Add((new RaycastResult { gameObject = g.gameObject, module = module }, order, depth));
                }
            }
            found.Sort((a, b) => a.order != b.order ? b.order.CompareTo(a.order) : b.depth.CompareTo(a.depth));
            foreach (var f in found) results.Add(f.r);
        }

        // False when a CanvasGroup blocks raycasts or the nearest GraphicRaycaster is disabled; also yields the sorting order in effect.
        internal static bool Reachable(Transform t, out GraphicRaycaster module, out int order)
        {
            // A graphic with no GraphicRaycaster above it still counts as reachable, with a null
            // module and so no event camera. In Unity, only canvases that carry an enabled
            // GraphicRaycaster are hit at all.
            module = null; order = 0;
            if (!CanvasGroup.Allow(t, g => g.blocksRaycasts)) return false;
            bool orderDone = false;
            for (; t != null; t = t.parent)
            {
                if (module == null) { module = t.GetComponent<GraphicRaycaster>(); if (module != null && !module.enabled) return false; }
                var c = t.GetComponent<Canvas>();
                if (c != null && !orderDone) { order = c.sortingOrder; orderDone = c.overrideSorting || c.isRootCanvas; }
            }
            return true;
        }
    }
}
