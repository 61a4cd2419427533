/*
 * Shows one collection card. Start waits until the object's LayoutUGUIRuntime is ready, and
 * ViewUpdate ignores calls until then. An opened card shows a rarity state derived from its id and
 * a thumbnail loaded by id. The thumbnail is reloaded only when the id changes, and the previous
 * sprite and texture are destroyed first. An unopened card shows rarity state 05 and hides the
 * thumbnail.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using System.Collections;
    using Project.Common;
    using ToolSystem.Gfx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// コレクション画面 初期生成するカードコントローラ
    /// </summary>

    public class CollectionCellData {
        /// <summary>
        /// Item id. Its ten-thousands digit selects the rarity state.
        /// </summary>
        public int m_id;                        // id
        /// <summary>
        /// When false, the cell shows the hidden rarity state and no thumbnail.
        /// </summary>
        public bool isOpenFlg;                  // 取得フラグ
    }
    
    public class CollectionCellController : PrefabObjectBase {
        [SerializeField]
        public ImageEx m_thumbnail;             // カードサムネイル

        [SerializeField]
        public UguiInfoComponent m_rareTable;   // レアリティ

        /// <summary>
        /// Stays false until LayoutUGUIRuntime reports ready. Until then, ViewUpdate does nothing.
        /// </summary>
        private bool isRunTimeReady;            // 準備完了フラグ
        /// <summary>
        /// Id of the thumbnail now loaded. It is set back to 0 for a closed card, so the next
        /// opened id always loads.
        /// </summary>
        private int isId;                       // 現在読み込んでいるデータ番号
        
        /// <summary>
        /// 始動
        /// </summary>
        private IEnumerator Start() {
            var uGUIRuntime = GetComponent<LayoutUGUIRuntime>();

            // Polls once per frame. If IsReady never becomes true, the cell never accepts updates.
            while (!uGUIRuntime.IsReady) {
                yield return null;
            }
            isRunTimeReady = true;
        }

        /// <summary>
        /// 最新化処理
        /// </summary>
        public void ViewUpdate(CollectionCellData data) {
            if (isRunTimeReady) {
                int id = data.m_id;

                // データが存在しているとき
                if (data.isOpenFlg) {
                    // 番号が異なるときのみ
                    if (isId != id) {
                        isId = id;

                        // レアリティの更新       
                        int lv = Mathf.FloorToInt((id / 10000) % 10);
                        // The digit becomes a two-digit state name. For example, id 31205 gives
                        // 31205 / 10000 = 3, then 3 % 10 = 3, so lv is 3 and the state is "02".
                        m_rareTable.View.StartAnimGoStop((lv - 1).ToString("00"));

                        // サムネイルの更新
                        m_thumbnail.gameObject.GetComponent<UguiInfoImageComponent>().View.enabled = true;
                        // The old sprite and its texture are destroyed and cleared before the new
                        // thumbnail is assigned, so each reload frees the previous one.
                        if (m_thumbnail.sprite != null) {
                            if (m_thumbnail.sprite.texture != null) {
                                Destroy(m_thumbnail.sprite.texture);
                            }
                            Destroy(m_thumbnail.sprite);
                            m_thumbnail.sprite = null;
                        }
                        m_thumbnail.sprite = DataManager.Instance.GetInteriorTn(id.ToString(), true);
                    }
                } else {
                    // Resetting the id means that if this cell later opens with the same id, its
                    // thumbnail is loaded again.
                    isId = 0;

                    // レアリティの非表示
                    m_rareTable.View.StartAnimGoStop("05");

                    m_thumbnail.gameObject.GetComponent<UguiInfoImageComponent>().View.enabled = false;
                }
            }
        }
    }
}
