/*
 * Scales a cell once at Start by comparing its own size with a fixed 500x85 base, with no canvas
 * lookup.
 */
using ToolSystem.Gfx;
using UnityEngine.UI;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    ///  UI拡縮クラス
    /// </summary>
    public class UIScaleController_CellVer : MonoBehaviour
    {
        float m_defaultHeight = 85;
        float m_defaultWidth = 500;

        private void Start()
        {
            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
            Vector2 standardSize = rectTransform.sizeDelta;

            //標準の大きさを求める
            float Achieve = 0;
            // Cells wider than 500 have 0.03 taken off their x scale. A width of 600 gives 1.2 -
            // 0.03 = 1.17, while a width of 500 gives exactly 1.
            if (standardSize.x > m_defaultWidth)
            {
                Achieve = 0.03f;
            }

            rectTransform.localScale = new Vector3((standardSize.x / m_defaultWidth) - Achieve, standardSize.y / m_defaultHeight, 1);
        }
    }
}
