/*
 * Scales its RectTransform once at Start so that its designed size stretches to the reference
 * resolution of the nearest CanvasScaler on this object or a parent, on each axis separately. For
 * example, a 540x960 element under a 1080x1920 reference gets a scale of (2, 2, 1).
 */
using ToolSystem.Gfx;
using UnityEngine.UI;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    ///  UI拡縮クラス
    /// </summary>
    public class UIScaleController : MonoBehaviour
    {
        private void Start()
        {
            //オブジェクトの上部にあるCanvasScalerの設定値を取得
            var resolution = this.gameObject.GetComponentInParent<CanvasScaler>().referenceResolution;
            var rectTransform = this.gameObject.GetComponent<RectTransform>();

            var standardSize = rectTransform.sizeDelta;

            //標準の大きさを求める
            rectTransform.localScale = new Vector3(resolution.x / standardSize.x, resolution.y / standardSize.y, 1);
        }
    }
}
