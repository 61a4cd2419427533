// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup: stacks the children along one axis with
// spacing, controlling or expanding their sizes as its flags say (a child's own size is its sizeDelta, or the
// preferred size of its Text or layout group when the group controls it).
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
        public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; } }

        protected abstract bool isVertical { get; }

        private bool Controls(int axis) { return axis == 0 ? m_ChildControlWidth : m_ChildControlHeight; }
        private bool Expands(int axis) { return axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight; }
        private float PaddingOn(int axis) { return axis == 0 ? padding.horizontal : padding.vertical; }

        /// <summary>
        /// Only the preferred size counts for a controlled child. Unity also weighs minimum and
        /// flexible sizes, including those from layout elements, and clamps the child to the space
        /// available.
        /// </summary>
        private float ChildSize(RectTransform child, int axis)
        {
            if (!Controls(axis))
            {
                return child.sizeDelta[axis];
            }
            return LayoutUtility.GetPreferredSize(child, axis);
        }

        public override float GetPreferredSize(int axis)
        {
            var children = rectChildren;
            bool alongMain = (axis == 1) == isVertical;
            float total = 0f;
            foreach (var child in children)
            {
                float size = ChildSize(child, axis);
                total = alongMain ? total + size : Mathf.Max(total, size);
            }
            if (alongMain && children.Count > 1)
            {
                total += m_Spacing * (children.Count - 1);
            }
            return total + PaddingOn(axis);
        }

        public override void SetLayout()
        {
            var children = rectChildren;
            if (m_ReverseArrangement)
            {
                children.Reverse();
            }
            Rect r = rectTransform.rect;
            int main = isVertical ? 1 : 0;
            int cross = 1 - main;
            float innerMain = r.size[main] - PaddingOn(main);
            float innerCross = r.size[cross] - PaddingOn(cross);
            float startMain = main == 0 ? padding.left : padding.top;
            float startCross = cross == 0 ? padding.left : padding.top;

            float used = 0f;
            foreach (var child in children)
            {
                used += ChildSize(child, main);
            }
            if (children.Count > 1)
            {
                used += m_Spacing * (children.Count - 1);
            }
            float surplus = innerMain - used;
            float extraPerChild = 0f;
            float pos = startMain;
            if (surplus > 0f && Expands(main) && children.Count > 0)
            {
                // The surplus is split evenly, and children are never shrunk below their preferred
                // size when space runs short. Unity shares surplus by flexible size and shrinks
                // children toward their minimum sizes.
                extraPerChild = surplus / children.Count;
            }
            else if (surplus > 0f)
            {
                pos += surplus * GetAlignmentOnAxis(main);
            }

            foreach (var child in children)
            {
                float crossSize = ChildSize(child, cross);
                if (Controls(cross) && Expands(cross))
                {
                    crossSize = innerCross;
                }
                SetChildAlongAxis(child, cross, startCross + (innerCross - crossSize) * GetAlignmentOnAxis(cross), crossSize);

                float mainSize = ChildSize(child, main);
                if (Controls(main))
                {
                    SetChildAlongAxis(child, main, pos, mainSize + extraPerChild);
                }
                else
                {
                    SetChildAlongAxis(child, main, pos + extraPerChild * GetAlignmentOnAxis(main), mainSize);
                }
                pos += mainSize + extraPerChild + m_Spacing;
            }
        }
    }
}
