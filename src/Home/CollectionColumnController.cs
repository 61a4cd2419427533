/*
 * Displays one row of up to six collection cells. UpdateItemData accepts any object and acts only
 * on CollectionColumnData. Each slot holding a positive id activates its cell object and passes
 * the slot data to that cell's ViewUpdate. Null slots and slots with non-positive ids are
 * deactivated. The whole row is hidden when no slot is shown.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using Project.Common;
    using ToolSystem.Gfx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// コレクション画面 初期生成するカラムコントローラ
    /// </summary>

    /// カラム制御用のデータクラス
    public class CollectionColumnData {
        /// <summary>
        /// Six slots per column. Slots after the last item in a list stay null.
        /// </summary>
        public CollectionCellData[] m_columnDataList = new CollectionCellData[6];
    }

    public class CollectionColumnController : MonoBehaviour, IScrollItem {

        /// <summary>
        /// Needs at least six entries in slot order, because UpdateItemData indexes 0 through 5.
        /// </summary>
        [SerializeField]
        private GameObject[] m_cellObjects = null;


        /// <summary>
        /// データ更新処理
        /// </summary>
        public void UpdateItemData(object data) {

            // オブジェクト全体を非表示に設定
            if (data is CollectionColumnData) {
                CollectionColumnData typedData = (CollectionColumnData)data;
                bool isViewFlg = false;

                for(int i = 0; i < 6; i++) {
                    if (typedData.m_columnDataList[i] != null) {
                        // Ids of 0 or below are treated like empty slots: the cell is hidden and
                        // ViewUpdate is not called.
                        if (typedData.m_columnDataList[i].m_id > 0) {
                            isViewFlg = true;
                            m_cellObjects[i].SetActive(true);
                            m_cellObjects[i].GetComponent<CollectionCellController>().ViewUpdate(typedData.m_columnDataList[i]);
                        } else {
                            m_cellObjects[i].SetActive(false);
                        }
                    } else {
                        m_cellObjects[i].SetActive(false);
                    }
                }

                // A column whose six slots are all null or non-positive is hidden entirely.
                this.gameObject.SetActive(isViewFlg);
            }
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide() {
            this.gameObject.SetActive(false);
        }
    }
}
