/*
 * Maps an anchor choice to anchorMin/anchorMax, then writes position and size in one step. Point
 * anchors put both corners on the same spot, so sizeDelta is the actual size. Free and any
 * unlisted value stretch over the whole parent, so size becomes a difference from the parent's
 * size.
 */
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// RectTransformの配置設定
    /// </summary>
    public static class InterfaceRectTransform
    {
        /// <summary>
        /// アンカーを指定位置にして位置とサイズを設定する（位置はオブジェクトの中心）
        /// </summary>
        /// <param name="rect">対象</param>
        /// <param name="type">アンカー位置</param>
        /// <param name="position">アンカーからの位置</param>
        /// <param name="size">サイズ（Freeのときは親からの差分）</param>
        public static void SetType(RectTransform rect, InterfaceRectTransformType type, Vector2 position, Vector2 size)
        {
            Vector2 anchorMin;
            Vector2 anchorMax;
            switch (type)
            {
                case InterfaceRectTransformType.UpperLeft:
                    anchorMin = anchorMax = new Vector2(0f, 1f);
                    break;
                case InterfaceRectTransformType.UpperCenter:
                    anchorMin = anchorMax = new Vector2(0.5f, 1f);
                    break;
                case InterfaceRectTransformType.UpperRight:
                    anchorMin = anchorMax = new Vector2(1f, 1f);
                    break;
                case InterfaceRectTransformType.MiddleCenter:
                    anchorMin = anchorMax = new Vector2(0.5f, 0.5f);
                    break;
                case InterfaceRectTransformType.LowerCenter:
                    anchorMin = anchorMax = new Vector2(0.5f, 0f);
                    break;
                // Free, and any value not listed above, stretches across the parent.
                default:
                    anchorMin = Vector2.zero;
                    anchorMax = Vector2.one;
                    break;
            }
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            // With point anchors, this moves the pivot from the anchor point. Example: UpperLeft,
            // position (50,-20) and a centered pivot place the object's center 50 right of and 20
            // below the parent's top-left corner.
            rect.anchoredPosition = position;
            // Under Free, a size of (-20,-20) makes the rect 20 smaller than the parent on each
            // axis, and zero fills it exactly.
            rect.sizeDelta = size;
        }
    }
}
