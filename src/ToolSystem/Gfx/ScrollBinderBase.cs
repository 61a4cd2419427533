/*
 * Base for one reusable element of a ReuseScrollRect. Subclasses report Size and apply positions,
 * while this class tracks which data index the element shows. UpdateItemData activates the object
 * and passes the data to every IScrollItem component on it. Hide notifies those components and
 * then deactivates the object. UpdateSize forwards to the owning ReuseScrollRect, but only while
 * an index is shown.
 */
using UnityEngine;
using Project.Common;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// 再利用スクロールの1要素
    /// データを受け取ると表示して同じオブジェクトのIScrollItemへ渡し、
    /// サイズが変わったらReuseScrollRectへ知らせる。
    /// </summary>
    public abstract class ScrollBinderBase : MonoBehaviour
    {
        private ReuseScrollRect m_reuseScrollRect;
        /// <summary>
        /// -1 means no data is shown. UpdateSize relies on this to ignore hidden elements.
        /// </summary>
        private int m_itemIndex = -1;

        /// <summary>
        /// 表示中のデータ番号（非表示なら-1）
        /// </summary>
        public int ItemIndex
        {
            get { return m_itemIndex; }
        }

        /// <summary>
        /// 要素のサイズ
        /// </summary>
        public abstract Vector2 Size { get; }

        /// <summary>
        /// 座標更新
        /// </summary>
        public abstract void UpdateItemPosition(Vector2 position);

        /// <summary>
        /// 所属するスクロールの設定
        /// </summary>
        public void SetReuseScrollRect(ReuseScrollRect reuseScrollRect)
        {
            m_reuseScrollRect = reuseScrollRect;
        }

        /// <summary>
        /// データ更新
        /// </summary>
        public virtual void UpdateItemData(object data, int itemIndex)
        {
            m_itemIndex = itemIndex;
            // The object is activated before the items are notified, so their UpdateItemData runs
            // on an active object.
            gameObject.SetActive(true);
            // Every MonoBehaviour on this object is checked, so several IScrollItems can each
            // receive the data. Child objects are not searched.
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                IScrollItem item = behaviour as IScrollItem;
                if (item != null)
                {
                    item.UpdateItemData(data);
                }
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public virtual void Hide()
        {
            m_itemIndex = -1;
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                IScrollItem item = behaviour as IScrollItem;
                if (item != null)
                {
                    item.Hide();
                }
            }
            // Deactivation comes last, so each IScrollItem.Hide runs while the object is still
            // active.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// サイズ変更の確認（表示中のみ）
        /// </summary>
        public void UpdateSize()
        {
            // Does nothing before SetReuseScrollRect has been called or while the element is
            // hidden.
            if (m_reuseScrollRect != null && m_itemIndex >= 0)
            {
                m_reuseScrollRect.UpdateItemSize(this);
            }
        }
    }
}
