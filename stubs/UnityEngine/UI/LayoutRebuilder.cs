// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder: lays out a subtree at once, deepest objects first, each
// sizing itself (ContentSizeFitter) and then placing its children (layout group).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            Rebuild(layoutRoot.GetComponentsInChildren<Transform>());
        }

        /// <summary>
        /// This does nothing in this stub. Unity marks the rect's layout root to be rebuilt at the
        /// next canvas update.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }

        internal static void Rebuild(IEnumerable<Transform> transforms)
        {
            var list = new List<Transform>(transforms);
            list.Sort((a, b) => Depth(b).CompareTo(Depth(a)));
            foreach (var t in list)
            {
                foreach (var fitter in t.GetComponents<ContentSizeFitter>())
                {
                    if (fitter.isActiveAndEnabled)
                    {
                        fitter.SetLayoutHorizontal();
                        fitter.SetLayoutVertical();
                    }
                }
                foreach (var group in t.GetComponents<LayoutGroup>())
                {
                    if (group.isActiveAndEnabled)
                    {
                        group.SetLayout();
                    }
                }
            }
        }

        static int Depth(Transform t)
        {
            int depth = 0;
            for (var p = t.parent; p != null; p = p.parent)
            {
                depth++;
            }
            return depth;
        }
    }
}
