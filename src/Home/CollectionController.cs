/*
 * Drives the collection screen. Start ties the fade-in and fade-out callbacks to the base's entry
 * and exit animations and adds a ReuseScrollRect that uses the column prefab from DataManager with
 * 12 instantiated items. It takes the collection list from HomeManager's inventory data and packs
 * it into columns of six through LoadData. A dropdown change runs ChangeCollectionType, which
 * disables the dropdown and plays the exit animation. Once that animation stops, it filters by
 * category and reloads, then scrolls back to the top, plays the entry animation and enables the
 * dropdown again.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Project.Common;
    using ToolSystem.Gfx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// コレクション画面のコントローラー
    /// </summary>
    public class CollectionController : PrefabObjectBase {

        /// <summary>
        /// Base view whose go_in and go_out animations frame the list during fades and filter
        /// changes.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_base;
    
        [SerializeField]
        public ScrollRectEx m_scrollArea;

        /// <summary>
        /// Its selected index is cast straight to FilterType.
        /// </summary>
        [SerializeField]
        private Dropdown m_sortDropDown;		

        //ReuseScrollRectスクリプト
        private ReuseScrollRect isReuseScrollRect;

        // コレクションデータリスト
        private List<CollectionData> m_collectionDataLists = new List<CollectionData>();

        // カラムデータリスト
        private List<CollectionColumnData> m_collectionColumnLists = new List<CollectionColumnData>();

        // フィルタ―用の列挙
        private enum FilterType : int {
            /// <summary>
            /// Values follow the dropdown option order: 0 is All, 1 is Furnitures, and so on up to
            /// 4 for Rugs.
            /// </summary>
            All,
            Furnitures,
            Sundries,
            Walls,
            Rugs,
        }
        
        /// <summary>
        /// isReady is set only after the first LoadData has filled the scroll rect.
        /// </summary>
        private void Start() {
            // Scrollエリアのアニメーション制御用のイベントを設定
            HomeManager.Instance().SetFadeInAction(() => {
                ScrollAnimation(true);
            });

            HomeManager.Instance().SetFadeOutAction(() => {
                ScrollAnimation(false);
            });

            // ソートのドロップダウンイベント設定
            m_sortDropDown.onValueChanged.AddListener(SortDropdown_OnValueChanged);

            // 土台部分を表示
            m_base.View.StartAnimGoStop("st_wait_k01");


            // 画面生成の制御
            // コレクションの一覧オブジェクトをロードする
            GameObject item = DataManager.Instance.GetCollectionsColumn();

            // スクロールエリア用のスクリプト追加
            isReuseScrollRect = this.gameObject.AddComponent<ReuseScrollRect>();

            // スクロールエリアの設定
            isReuseScrollRect.SetScrollRect(m_scrollArea, item, ReuseScrollRect.Direction.Vertical);

            // Entityの生成個数を設定
            isReuseScrollRect.SetInstantiatedItemCount(12);

            // コレクションリストの取得
            m_collectionDataLists = HomeManager.Instance().isInventoryApiData.isCollectionDatas;

            // コレクションリストから表示コントローラ分の配列を生成
            this.LoadData(m_collectionDataLists);

            // 準備完了フラグ
            isReady = true;
        }

        /// <summary>
        /// ドロップダウンで変わった時の処理
        /// </summary>
        private void SortDropdown_OnValueChanged(int value) {
            // サウンド
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false); 
			
            // 並べ替え
            FilterType type = (FilterType)value;
            // Runs as a coroutine so that the exit animation can finish before the list is
            // replaced.
            StartCoroutine(ChangeCollectionType(type));
        }

        /// <summary>
        /// Scrollエリアのアニメーション
        /// </summary>
        public void ScrollAnimation(bool isEntry) {
            if (isEntry) {
                m_base.View.StartAnimGoStop("go_in", "st_in");
            } else {
                m_base.View.StartAnimGoStop("go_out", "st_out");
            }
        }

        /// <summary>
        /// コレクションの表示切り替え
        /// </summary>
        private IEnumerator ChangeCollectionType(FilterType type) {

            // ドロップダウンの有効・無効切り替え
            m_sortDropDown.interactable = false;

            // 要素数が0の時にdropdownが効かなくなるため対策
            yield return new WaitForSeconds(0.1f);

            // Scrollエリアのアニメーション
            ScrollAnimation(false);

            // ユニットアニメーションの終了待ち
            while (m_base.View.IsPlaying()) {
                // Waits frame by frame until the base's exit animation is no longer playing.
                yield return null;
            }

            // 少しだけ余分に待つ(ユニット化したアニメーションが動いていないのを保証対策)
            yield return null;


			// 並べ替え
            var category = InteriorData.Category.NewItem;
            // Stays empty if the cast value matches no case, so an index above 4 loads an empty
            // list.
            var filterLists = new List<CollectionData>();

            // 種類順
            switch (type) {
                // All reuses the full stored list in its original order, without filtering or
                // sorting.
                case FilterType.All: {
                    filterLists = m_collectionDataLists;
                }
                break;
                case FilterType.Furnitures: {
                    category = InteriorData.Category.Furniture;
                    // Each category case keeps only the matching items and sorts them by index,
                    // ascending. OrderBy is stable, so items with equal indexes keep their list
                    // order.
                    filterLists = m_collectionDataLists.Where(a => a.category == category).OrderBy(a => a.index).ToList();
                }
                break;
                case FilterType.Sundries: {
                    category = InteriorData.Category.Sundries;
                    filterLists = m_collectionDataLists.Where(a => a.category == category).OrderBy(a => a.index).ToList();
                }
                break;
                case FilterType.Walls: {
                    category = InteriorData.Category.Wall;
                    filterLists = m_collectionDataLists.Where(a => a.category == category).OrderBy(a => a.index).ToList();
                }
                break;
                case FilterType.Rugs: {
                    category = InteriorData.Category.Rug;
                    filterLists = m_collectionDataLists.Where(a => a.category == category).OrderBy(a => a.index).ToList();
                }
                break;
            }
            // The columns are rebuilt while the area is out of view. The scroll position is then
            // reset to the top before the entry animation plays.
            this.LoadData(filterLists);

            // スクロールエリアの表示先を初期化
            m_scrollArea.verticalNormalizedPosition = 1f;

            // Scrollエリアのアニメーション
            ScrollAnimation(true);

            // ドロップダウンの有効・無効切り替え
            m_sortDropDown.interactable = true;
        }
        

        /// <summary>
        /// データの更新処理
        /// </summary>
        private void LoadData(List<CollectionData> dataList) {

            // Both the scroll rect's items and the column list are cleared first, so each call
            // replaces the content instead of adding to it.
            isReuseScrollRect.ClearItemData();
            m_collectionColumnLists.Clear();

            // count is the next free slot in colData.
            int count = 0;
            var colData = new CollectionColumnData();
            for (int i = 0; i < dataList.Count; i++) {
                var cellData = new CollectionCellData();    // カードの制御情報
                cellData.m_id = dataList[i].id;
                cellData.isOpenFlg = dataList[i].isOpen;
                colData.m_columnDataList[count] = cellData;

                count++;

                // A full column of six is stored, and a new column is started.
                if (count >= 6) {
                    m_collectionColumnLists.Add(colData);
                    count = 0;
                    colData = new CollectionColumnData();
                } 

                // After the last item, a partly filled column is stored too. For example, 14 items
                // give columns of 6, 6 and 2, and the last column's slots 2 to 5 stay null. An
                // empty list adds no columns.
                if (i + 1 >= dataList.Count) {
                    if (count != 0) {
                        m_collectionColumnLists.Add(colData);
                    }
                }
            }

            // The column data is handed to the scroll rect one entry at a time, and AddItemUpData
            // is called once after the loop.
            foreach (CollectionColumnData colData2 in m_collectionColumnLists) {
                isReuseScrollRect.AddItemDataOnly(colData2);
            }
            isReuseScrollRect.AddItemUpData();
        }
    }
}
