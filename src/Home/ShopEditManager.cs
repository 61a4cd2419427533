/*
 * Holds the shop interior state in a lazily created singleton: the interior controller, a loaded
 * flag and the item picked for rearranging. Reading the controller property creates a new Interior
 * object whenever none exists, so it also replaces a controller lost with its scene. A furniture
 * tap either selects the piece being moved from the inventory, or places a new piece when the
 * tapped id is the selected item and stock remains.
 */
using System.Linq;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 店舗の内装(家具の配置)と、模様替えで選んでいるアイテムを持つ
    /// </summary>
    public class ShopEditManager
    {
        private static ShopEditManager m_instance = null;

        public static ShopEditManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ShopEditManager();
                }
                return m_instance;
            }
        }

        private bool m_isInterior = false;
        private InteriorController m_interiorController = null;
        // 選択中のアイテム(未選択はitemIdが0)
        private Item m_selectedItem = new Item();

        /// <summary>
        /// 内装を読み込み済みか。内装のオブジェクトがシーンと一緒に消えたら未読み込みに戻る
        /// </summary>
        public bool isInterior
        {
            // Both parts are needed: Unity's null comparison turns true once the controller's
            // object is destroyed, so a flag set before a scene change reads false afterwards.
            get { return m_isInterior && m_interiorController != null; }
            set { m_isInterior = value; }
        }

        /// <summary>
        /// 内装のコントローラー。無ければ内装用のオブジェクトを作る
        /// </summary>
        public InteriorController isInteriorController
        {
            get
            {
                // The same destroyed-object check applies, so after the old object is gone a new
                // controller is built on the next read.
                if (m_interiorController == null)
                {
                    // A RectTransform is added so the object can sit in a UI hierarchy.
                    GameObject obj = new GameObject("Interior", typeof(RectTransform));
                    m_interiorController = obj.AddComponent<InteriorController>();
                }
                return m_interiorController;
            }
        }

        public void SetSelectedItem(Item item)
        {
            m_selectedItem = item;
        }

        public Item GetSelectedItem()
        {
            return m_selectedItem;
        }

        public void ClearSelectedItem()
        {
            // An empty Item is used instead of null, so GetSelectedItem never returns null after a
            // clear.
            m_selectedItem = new Item();
        }

        /// <summary>
        /// 家具の外(何もない所)がタップされた時。選択を解除する
        /// </summary>
        public void ResetSelectData()
        {
            ClearSelectedItem();
        }

        /// <summary>
        /// 家具のタップ。置いてある家具なら所持品からその家具を選び、
        /// 一覧で選んだ家具なら所持数が残っていれば新しく置く
        /// </summary>
        public void InteriroViewEvent(int itemId)
        {
            InteriorView view = isInteriorController.isInteriorView;
            InteriorView.ViewItem moving = view.isInteriorMoveController.isItem;
            // interiorId is a string, so the tapped id is compared as text: 12 matches "12" but
            // not "012".
            if (moving != null && moving.interiorId == itemId.ToString())
            {
                var inventory = HomeManager.Instance().isInventoryApiData.isHaveFurnitures;
                Item item = inventory.FirstOrDefault(x => x.itemId == itemId);
                // When the inventory has no such id, a bare Item with only itemId set is selected
                // instead of null.
                SetSelectedItem(item ?? new Item { itemId = itemId });
                return;
            }

            // A new piece is placed only when the tapped id equals the selection and its count is
            // above zero. The count itself is not lowered here.
            if (m_selectedItem.itemId == itemId && m_selectedItem.num > 0)
            {
                isInteriorController.AddNewFurniture(itemId.ToString());
            }
        }
    }
}
