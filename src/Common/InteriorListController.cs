/*
 * Builds the rows of a vertically scrolling furniture list from the player's owned items.
 * SetupTableData_Category and SetupTableData_Classification pick and sort the items by the sort
 * type in PlayData. SetTableData then packs them six per row into m_ItemLists and hands the rows
 * to a ReuseScrollRect that Start adds. ChangeSortKey re-runs whichever setup was used last, and
 * TapSet flags one item as tapped and refreshes the rows. Rows filled before Start are kept in
 * m_ItemLists and passed to the scroll view when Start runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ToolSystem.Gfx;
using DG.Tweening;
using UnityEngine.UI;

using Project.Home;
using Project.MarineAquariumHome;


namespace Project.Common
{
    public class InteriorListController : MonoBehaviour {

        #region SerializeField
        [SerializeField]
        private ScrollRectEx m_scrollRect;
        [SerializeField]
        private GameObject m_rowBase;
        [SerializeField]
        private InteriorData.IconType m_iconType;
        #endregion

        #region instance member
        /// <summary>
        /// Rows of up to six cells each. The scroll view's data is cleared and rebuilt from this
        /// list.
        /// </summary>
        List<ReuseInteriorData> m_ItemLists = new List<ReuseInteriorData>();

        InteriorData.Classification m_selectedClassification;
        Rect m_viewAreaRect;
        RectTransform m_rectTran;
        #endregion

        /// <summary>
        /// Created in Start. SetTableData checks it for null, but DataSet and TapSet use it
        /// directly and so rely on Start having run.
        /// </summary>
        ReuseScrollRect isReuseScrollRect;
        private void Start()
        {
            m_scrollRect.horizontal = false;
            m_scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            m_rectTran = m_scrollRect.GetComponent<RectTransform>();
            isReuseScrollRect = gameObject.AddComponent<ReuseScrollRect>();
            isReuseScrollRect.SetScrollRect(m_scrollRect, m_rowBase, ReuseScrollRect.Direction.Vertical);
            isReuseScrollRect.SetInstantiatedItemCount(12);//表示個数を設定
            // Handles SetTableData having run before Start, when isReuseScrollRect was still null
            // and only m_ItemLists was filled.
            if (m_ItemLists.Count != 0)//データがあれば入れ替え
            {
                for (int i = 0; i < m_ItemLists.Count; i++)
                {
                    isReuseScrollRect.AddItemDataOnly(m_ItemLists[i]);
                }
                isReuseScrollRect.AddItemUpData();
            }
        }

        void Update()
        {

        }

        public void ChangeSortKey() {
            // Non marks the unfiltered listing set by SetupTableData_Category.
            if(m_selectedClassification == InteriorData.Classification.Non) {
                SetupTableData_Category();
            }
            else {
                SetupTableData_Classification(m_selectedClassification);
            }
        }

        public void SetupTableData_Category() {
            m_selectedClassification = InteriorData.Classification.Non;

            // The unfiltered view reads isNewHaveFurnitures, while the classification view reads
            // isHaveFurnitures.
            var old = HomeManager.Instance().isInventoryApiData.isNewHaveFurnitures;
            List<Item> haveData = new List<Item>();
            switch(PlayData.Instance.isSortType) {
                case PlayData.SortType.DEFAULT:
                    haveData = old.OrderBy((x) => { return x.displayOrder; }).ToList();
                    break;
                case PlayData.SortType.RARITY_ASC:
                    // Ties on rarity are broken by classification, then displayOrder. OrderBy is a
                    // stable sort, so items equal on every key keep their source order.
                    haveData = old.OrderBy((x) => x.rarity).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.RARITY_DESC:
                    haveData = old.OrderByDescending((x) => x.rarity).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.POSSESSION_ASC:
                    haveData = old.OrderBy((x) => x.num).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.POSSESSION_DESC:
                    haveData = old.OrderByDescending((x) => x.num).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
            }

            // A sort type with no case leaves haveData empty, which clears the table.
            SetTableData(haveData);

        }

        public void SetupTableData_Classification(InteriorData.Classification type) {
            m_selectedClassification = type;
            // Items are matched on this number rather than the enum. An unmapped type gives -1 and
            // matches only items whose classification is -1.
            int classificationNo = InteriorManager.Instance.GetClassificationNo(type);

            var old = HomeManager.Instance().isInventoryApiData.isHaveFurnitures;
            List<Item> haveData = new List<Item>();
            switch(PlayData.Instance.isSortType) {
                case PlayData.SortType.DEFAULT:
                    haveData = old.Where((x) => x.classification == classificationNo).OrderBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.RARITY_ASC:
                    // Every item left after the filter shares one classification, so that key
                    // never breaks a tie here; category and displayOrder do.
                    haveData = old.Where((x) => x.classification == classificationNo).OrderBy((x) => x.rarity).ThenBy((x) => x.category).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.RARITY_DESC:
                    haveData = old.Where((x) => x.classification == classificationNo).OrderByDescending((x) => x.rarity).ThenBy((x) => x.category).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.POSSESSION_ASC:
                    haveData = old.Where((x) => x.classification == classificationNo).OrderBy((x) => x.num).ThenBy((x) => x.category).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
                case PlayData.SortType.POSSESSION_DESC:
                    haveData = old.Where((x) => x.classification == classificationNo).OrderByDescending((x) => x.num).ThenBy((x) => x.category).ThenBy((x) => x.classification).ThenBy((x) => x.displayOrder).ToList();
                    break;
            }

            SetTableData(haveData);
        }

        void SetTableData(List<Item> haveData)
        {
            if (isReuseScrollRect != null)
            {
                isReuseScrollRect.ClearItemData();
            }
            // Old rows are dropped from both the scroll view and m_ItemLists before the list is
            // refilled.
            m_ItemLists.Clear();
            int j = 0;
            ReuseInteriorData tmp = new ReuseInteriorData();
            // GetComponent returns the component of this type on the same GameObject, and that
            // reference is stored in every cell.
            InteriorListController instance = this.GetComponent<InteriorListController>();
            for (int i = 0; i < haveData.Count; i++)
            {
                ReuseInteriorCellData tmpData = new ReuseInteriorCellData();
                tmpData.m_item = haveData[i];
                tmpData.onTap = false;
                tmpData.m_type = m_iconType;
                tmpData.isInteriorListController = instance;
                // j is the column within the current row. When it reaches 6 the row is stored and
                // a new one started. For example, 14 items give rows of 6, 6 and 2; the last row
                // is added by the i + 1 check, and its columns 2 to 5 stay unassigned.
                tmp.m_columnDataList[j] = tmpData;
                j++;
                if (j >= 6)
                {
                    m_ItemLists.Add(tmp);
                    j = 0;
                    tmp = new ReuseInteriorData();
                }
                if (i + 1 >= haveData.Count)
                {
                    // The j >= 6 branch has already reset j to 0, so a count that is a multiple of
                    // six adds no empty row. An empty haveData runs no iterations and adds no
                    // rows.
                    if (j != 0)
                    {
                        m_ItemLists.Add(tmp);
                    }
                }
            }
            if (isReuseScrollRect != null)
            {
                for (int i = 0; i < m_ItemLists.Count; i++)
                {
                    isReuseScrollRect.AddItemDataOnly(m_ItemLists[i]);
                }
                isReuseScrollRect.AddItemUpData();
            }
            // Any selection held by ShopEditManager is cleared whenever the table is rebuilt.
            ShopEditManager.Instance.ClearSelectedItem();
        }

        public void DataSet()
        {
            // Refreshes the scroll view from the rows it already holds.
            isReuseScrollRect.AddItemUpData();
        }

        public void TapSet(int id)
        {
            for(int i = 0; i < m_ItemLists.Count; i++)
            {
                for(int j = 0; j < m_ItemLists[i].m_columnDataList.Length; j++)
                {
                    // Null slots, such as the unfilled columns of the last row, are skipped.
                    if(m_ItemLists[i].m_columnDataList[j] != null)
                    {
                        // Every cell whose item has this id is flagged and every other cell is
                        // unflagged, so after the call only that id counts as tapped.
                        if(m_ItemLists[i].m_columnDataList[j].m_item.itemId == id)
                        {
                            m_ItemLists[i].m_columnDataList[j].onTap = true;
                        }
                        else
                        {
                            m_ItemLists[i].m_columnDataList[j].onTap = false;
                        }
                    }
                }
            }

            isReuseScrollRect.AddItemUpData();
        }
    }
}
