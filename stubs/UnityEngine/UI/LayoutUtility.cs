// Stand-in for Unity's UnityEngine.UI.LayoutUtility: the preferred size of a rect (its layout group's,
// else its Text's, else its current size).
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            var group = rect.GetComponent<LayoutGroup>();
            if (group != null && group.isActiveAndEnabled)
            {
                return group.GetPreferredSize(axis);
            }
            var text = rect.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled)
            {
                return axis == 0 ? text.preferredWidth : text.preferredHeight;
            }
            return rect.sizeDelta[axis];
        }

        public static float GetPreferredWidth(RectTransform rect) { return GetPreferredSize(rect, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return GetPreferredSize(rect, 1); }
    }
}
