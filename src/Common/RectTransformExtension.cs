/*
 * Extension methods that build a world-space Rect from a RectTransform's corners, taking corner 0
 * (bottom-left) as the origin and corner 2 (top-right) for the size. One method scales the size,
 * and the other tests overlap with a view rectangle.
 */
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// RectTransformの拡張
    /// </summary>
    public static class RectTransformExtension
    {
        /// <summary>
        /// ワールド座標の矩形（scaleを掛けた大きさ）
        /// </summary>
        public static Rect GetWorldRect(this RectTransform self, Vector2 scale)
        {
            Vector3[] corners = new Vector3[4];
            self.GetWorldCorners(corners);
            // Only width and height are scaled, from the bottom-left corner; for example, 100x50
            // with scale (2,1) gives 200x50.
            Vector2 size = new Vector2((corners[2].x - corners[0].x) * scale.x, (corners[2].y - corners[0].y) * scale.y);
            return new Rect(corners[0].x, corners[0].y, size.x, size.y);
        }

        /// <summary>
        /// ワールド座標の矩形が表示範囲と重なっているか
        /// </summary>
        public static bool IsVisibleFrom(this RectTransform self, Rect viewRect)
        {
            Vector3[] corners = new Vector3[4];
            self.GetWorldCorners(corners);
            Rect rect = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
            return rect.Overlaps(viewRect);
        }
    }
}
