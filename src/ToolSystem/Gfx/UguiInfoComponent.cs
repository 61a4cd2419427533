/*
 * Lazily creates the view object for its GameObject: an AbsoluteLayout here, or whatever a
 * subclass's CreateView returns. The view is cached in a non-serialized field and rebuilt when it
 * is missing or bound to another GameObject.
 */
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウトオブジェクトの情報
    /// 同じオブジェクトのビュー（レイアウト）とRectTransformを引けるようにする。
    /// </summary>
    [DisallowMultipleComponent]
    public class UguiInfoComponent : MonoBehaviour
    {
        [System.NonSerialized]
        private ViewBase m_view;

        /// <summary>
        /// このオブジェクトのビュー
        /// </summary>
        public ViewBase View
        {
            get
            {
                // 複製されたコンポーネントは複製先のオブジェクトでビューを作り直す
                if (m_view == null || m_view.gameObject != gameObject)
                {
                    // A rebuilt view reloads its position from the RectTransform. Offsets, color
                    // and animation state held by the old view are not carried over.
                    m_view = CreateView();
                }
                return m_view;
            }
        }

        /// <summary>
        /// このオブジェクトのRectTransform
        /// </summary>
        public RectTransform RectTrans
        {
            // Fetched on every read; null when the object has no RectTransform.
            get { return GetComponent<RectTransform>(); }
        }

        /// <summary>
        /// ビュー生成
        /// </summary>
        protected virtual ViewBase CreateView()
        {
            return new AbsoluteLayout(gameObject);
        }
    }
}
