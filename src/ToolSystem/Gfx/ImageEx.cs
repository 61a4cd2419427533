using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト用Image
    /// </summary>
    public class ImageEx : Image
    {
    }
}
