// Stand-in for Unity's UnityEngine.UI.LayoutGroup: padding, child alignment and the active child rects; the
// layout itself is placed each frame (LateUpdate) and by LayoutRebuilder.ForceRebuildLayoutImmediate.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        // The active RectTransform children, in sibling order.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = transform.GetChild(i) as RectTransform;
                    if (child != null && child.gameObject.activeInHierarchy)
                    {
                        list.Add(child);
                    }
                }
                return list;
            }
        }

        // The size this group wants along an axis (0 horizontal, 1 vertical): padding plus its children.
        public abstract float GetPreferredSize(int axis);

        // Places the children inside this group's rect.
        public abstract void SetLayout();

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { SetLayout(); }
        public virtual void SetLayoutVertical() { SetLayout(); }

        public float preferredWidth { get { return GetPreferredSize(0); } }
        public float preferredHeight { get { return GetPreferredSize(1); } }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)m_ChildAlignment % 3) * 0.5f : ((int)m_ChildAlignment / 3) * 0.5f;
        }

        // Puts a child's rect at pos (from the left, or down from the top) with the given size, its anchors
        // at the top left of this group's rect, as Unity's layout groups do.
        protected void SetChildAlongAxis(RectTransform child, int axis, float pos, float size)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            Vector2 sizeDelta = child.sizeDelta;
            sizeDelta[axis] = size;
            child.sizeDelta = sizeDelta;
            Rect r = rectTransform.rect;
            Vector3 local = child.localPosition;
            if (axis == 0)
            {
                local.x = r.xMin + pos + size * child.pivot.x;
            }
            else
            {
                local.y = r.yMax - pos - size * (1f - child.pivot.y);
            }
            child.localPosition = local;
        }

        protected virtual void LateUpdate()
        {
            SetLayout();
        }
    }
}
