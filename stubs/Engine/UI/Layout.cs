// Stand-in for UnityEngine.UI layout groups (Unity UI): places active children top-down (vertical) or in cells (grid) each frame.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                // Only inactive children are skipped; Unity also skips ones set to ignoreLayout.
                foreach (Transform t in transform) if (t is RectTransform rt && t.gameObject.activeInHierarchy) list.Add(rt);
                return list;
            }
        }

        // Unity drives children from the top-left corner of the group.
        protected static void Place(RectTransform rt, float x, float y, Vector2 size)
        {
            rt.anchorMin = new Vector2(0, 1); rt.anchorMax = new Vector2(0, 1);
            rt.sizeDelta = size;
            rt.anchoredPosition = new Vector2(x + size.x * rt.pivot.x, -y - size.y * (1 - rt.pivot.y));
        }

        // Current size of a child in its own units, whatever its anchors.
        protected static Vector2 SizeOf(RectTransform rt)
        {
            Vector2 min, size, k;
            return RectTransformUtility.Frame(rt, out min, out size, out k) ? size : rt.sizeDelta;
        }

        public abstract void SetLayoutHorizontal();
        /// <summary>
        /// Runs every LateUpdate and places both axes, unlike Unity, which rebuilds only when
        /// layout is marked dirty.
        /// </summary>
        protected virtual void LateUpdate() { if (IsActive()) SetLayoutHorizontal(); }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal()
        {
            float y = 0;
            // Padding, alignment and the control and expand options are ignored, unlike Unity.
            foreach (var rt in rectChildren) { var s = SizeOf(rt); Place(rt, 0, y, s); y += s.y + m_Spacing; }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

        public override void SetLayoutHorizontal()
        {
            var kids = rectChildren;
            Vector2 min, size, k;
            RectTransformUtility.Frame(transform, out min, out size, out k);
            int cols = System.Math.Max(1, Mathf.FloorToInt((size.x + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            for (int i = 0; i < kids.Count; i++)
                Place(kids[i], (i % cols) * (m_CellSize.x + m_Spacing.x), (i / cols) * (m_CellSize.y + m_Spacing.y), m_CellSize);
        }
    }
}
