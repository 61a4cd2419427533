/*
 * Default pooled scroll item that ReuseScrollRect's factory adds when a prefab has no
 * ScrollBinderBase. It reports its RectTransform size and places itself by anchored position.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    public class ScrollBinder : ScrollBinderBase
    {
        /// <summary>
        /// トランスフォーム
        /// </summary>
        private RectTransform _isRectTransform;

        /// <summary>
        /// トランスフォーム
        /// </summary>
        private RectTransform isRectTransform
        {
            get
            {
                // The RectTransform is looked up on first use and cached.
                if (_isRectTransform == null)
                {
                    _isRectTransform = GetComponent<RectTransform>();
                }
                return _isRectTransform;
            }
        }

        /// <summary>
        /// Size取得
        /// </summary>
        public override Vector2 Size
        {
            get
            {
                // Width and height of the rect; ReuseScrollRect's UpdateItemSize reads whichever
                // axis matches the scroll direction.
                var rect = isRectTransform.rect;
                //wとhの数値使っているだけで単純にVector2使う為だけの記述
                return new Vector2(rect.width, rect.height);
            }
        }

        /// <summary>
        /// 座標更新
        /// </summary>
        /// <param name="position">位置</param>
        public override void UpdateItemPosition(Vector2 position)
        {
            //RectTransform座標形式で位置指定
            isRectTransform.anchoredPosition = position;
        }
    }
}
