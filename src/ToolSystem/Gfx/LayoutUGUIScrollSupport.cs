/*
 * Places views into the content of the ScrollRect on the same object. They flow left to right in
 * rows and wrap when the next view would pass the content width. The cursor (m_x, m_y) and the
 * tallest height in the current row persist between calls. BeginAddView must therefore run before
 * each new series of AddViewH calls. Every add grows the content height, and EndAddView sets it
 * once more at the end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// スクロールへのビュー追加
    /// 同じオブジェクトのScrollRectのcontentへ、左から右へ並べて幅を超えたら次の行へ送る。
    /// contentの高さは追加した行に合わせて伸びる。
    /// </summary>
    public class LayoutUGUIScrollSupport : MonoBehaviour
    {
        /// <summary>
        /// ビュー間の余白
        /// </summary>
        [SerializeField]
        private float m_margin = 0f;

        /// <summary>
        /// m_x is the next view's left edge, measured from the content's left. m_y is the current
        /// row's top, measured downward from the content's top.
        /// </summary>
        private float m_x;
        private float m_y;
        private float m_lineHeight;

        private RectTransform Content
        {
            get { return GetComponent<ScrollRect>().content; }
        }

        /// <summary>
        /// 追加開始（先頭から並べ直す）
        /// </summary>
        public void BeginAddView()
        {
            m_x = 0f;
            m_y = 0f;
            m_lineHeight = 0f;
        }

        /// <summary>
        /// ビューを横方向に追加
        /// </summary>
        /// <param name="view">追加するオブジェクト</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        public void AddViewH(GameObject view, float width, float height)
        {
            RectTransform content = Content;
            float contentWidth = content.rect.width;
            // A view never wraps when it is first in its row or when the content has no width yet,
            // so an overly wide view gets a row to itself. Example: content 300 wide, margin 10,
            // two 140-wide views leave m_x at 300. A third view wraps because 300+140 > 300.
            if (m_x > 0f && contentWidth > 0f && m_x + width > contentWidth)
            {
                // 次の行へ
                m_x = 0f;
                // The next row starts below the tallest view of this row plus one margin.
                m_y += m_lineHeight + m_margin;
                m_lineHeight = 0f;
            }

            RectTransform rect = view.GetComponent<RectTransform>();
            rect.SetParent(content, false);
            // Top-left anchors measure positions from the content's top-left corner, with y going
            // negative downward.
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            // 位置はビューの中心
            rect.anchoredPosition = new Vector2(m_x + width / 2f, -(m_y + height / 2f));

            // Example: a 100x50 view at cursor (0,0) gets anchoredPosition (50,-25), and m_x then
            // becomes 100 plus the margin. The anchored position is the view's pivot, so it lands
            // on the view's center only with a centered pivot.
            m_x += width + m_margin;
            m_lineHeight = Mathf.Max(m_lineHeight, height);
            UpdateContentSize();
        }

        /// <summary>
        /// 追加終了
        /// </summary>
        public void EndAddView()
        {
            UpdateContentSize();
        }

        private void UpdateContentSize()
        {
            RectTransform content = Content;
            // Height is the current row's top plus its tallest view. No margin is added after the
            // last row, and the content width is kept.
            content.sizeDelta = new Vector2(content.sizeDelta.x, m_y + m_lineHeight);
        }
    }
}
