/*
 * Makes the info component create a plain ViewBase instead of an AbsoluteLayout.
 */
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// 画像ビューの情報（子ビューを持たない）
    /// </summary>
    public class UguiInfoImageComponent : UguiInfoComponent
    {
        protected override ViewBase CreateView()
        {
            return new ViewBase(gameObject);
        }
    }
}
