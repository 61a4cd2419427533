using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト用RawImage（テクスチャアトラスをuvRectで切り出して表示する）
    /// </summary>
    public class RawImageEx : RawImage
    {
    }
}
