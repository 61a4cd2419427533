using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト用ScrollRect
    /// </summary>
    public class ScrollRectEx : ScrollRect
    {
    }
}
