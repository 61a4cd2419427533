// Stand-in for the Unity engine (UnityEngine.RectTransform): the Transform of UI objects.
// anchoredPosition is kept as the x/y of localPosition (anchors at the parent's pivot, the
// common layout); rect follows the anchors, sizeDelta and the parent's rect as in Unity; a root
// canvas is the size of the screen.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        /// <summary>
        /// This class never raises the event, while Unity raises it when a RectTransform's driven
        /// properties must be applied again.
        /// </summary>
        public static event Action<RectTransform> reapplyDrivenProperties;

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 sizeDelta
        {
            get
            {
                // a root canvas is as large as the screen (divided by its scale factor), as in Unity
                if (m_parent == null && m_gameObject != null)
                {
                    var canvas = m_gameObject.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        float s = canvas.scaleFactor > 0f ? canvas.scaleFactor : 1f;
                        return new Vector2(Screen.width / s, Screen.height / s);
                    }
                }
                return m_sizeDelta;
            }
            set { m_sizeDelta = value; }
        }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        Vector2 ParentSize()
        {
            var p = m_parent as RectTransform;
            if (p != null) return p.rect.size;
            if (m_parent == null) return new Vector2(Screen.width, Screen.height);
            return Vector2.zero;
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize();
                var sd = sizeDelta;
                float w = m_parent == null ? sd.x : ps.x * (m_anchorMax.x - m_anchorMin.x) + sd.x;
                float h = m_parent == null ? sd.y : ps.y * (m_anchorMax.y - m_anchorMin.y) + sd.y;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - (anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot));
                m_sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - (anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot));
                m_sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var ps = ParentSize();
            var sd = m_sizeDelta;
            sd[i] = size - ps[i] * (m_anchorMax[i] - m_anchorMin[i]);
            m_sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            var amin = m_anchorMin; amin[axis] = a; m_anchorMin = amin;
            var amax = m_anchorMax; amax[axis] = a; m_anchorMax = amax;
            var sd = m_sizeDelta; sd[axis] = size; m_sizeDelta = sd;
            var ap = anchoredPosition;
            ap[axis] = end ? -inset - size * (1f - m_pivot[axis]) : inset + size * m_pivot[axis];
            anchoredPosition = ap;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// The body is empty because rect is computed again from the fields on every read, while in
        /// Unity this call forces pending changes into the RectTransform's stored values.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
