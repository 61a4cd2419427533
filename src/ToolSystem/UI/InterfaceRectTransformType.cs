/*
 * Anchor choices that InterfaceRectTransform.SetType maps to anchors. Free, the first and default
 * value, stretches.
 */
namespace Project.Common
{
    /// <summary>
    /// RectTransformのアンカー位置
    /// Freeは親全体に広がる（位置・サイズは余白として扱う）。
    /// </summary>
    public enum InterfaceRectTransformType
    {
        Free,
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleCenter,
        LowerCenter,
    }
}
