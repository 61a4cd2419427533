/*
 * A pooled version of the item cell for a recycled scrolling list. Instead of owning an Item, the
 * cell is fed ReuseInteriorCellData through ViewUpdate and reports taps back to the
 * InteriorListController held in that data. ViewUpdate reloads the thumbnail only when the bound
 * itemId changes, and replays the selection animation only when the tap state differs from tapFlg.
 * SubNum adjusts HomeManager's inventory lists and then calls DataSet on the list controller.
 */
using System.Collections.Generic;
using System.Linq;
using Project.Home;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// Input for one cell: the item, whether it is the tapped one, the icon type, and the
    /// controller to notify after a tap or a count change.
    /// </summary>
    public class ReuseInteriorCellData
    {
        public Item m_item;

        public bool onTap;

        public InteriorData.IconType m_type;

        public InteriorListController isInteriorListController;
    }

    public class ReuseInteriorCellController : PrefabObjectBase
    {
        [SerializeField]
        private LayoutUGUIButton m_cellButton;

        [SerializeField]
        private Text m_numText;

        [SerializeField]
        private ImageEx m_imageEx;

        [SerializeField]
        private UguiInfoComponent m_select;

        [SerializeField]
        private UguiInfoComponent m_selectFrame;

        [SerializeField]
        private UguiInfoComponent m_action;

        private ReuseInteriorCellData isReuseInteriorCellData;

        private int m_prevItemNum;

        /// <summary>
        /// Records which selection animation was started last: ButtonSelect sets it to true and
        /// ButtonNoSelect to false.
        /// </summary>
        private bool tapFlg;

        private void Start()
        {
            m_cellButton.onClick.AddListener(SelectButton_OnClick);
            Outline outline = m_numText.gameObject.AddComponent<Outline>();
            outline.effectColor = m_numText.color;
            outline.effectDistance = new Vector2(0.5f, -0.5f);
        }

        /// <summary>
        /// Runs each time the pooled cell is bound, possibly to a different item. The count text
        /// and m_prevItemNum are set together so Update does not redraw on the next frame. The
        /// first binding, when there is no previous data, counts as a new item.
        /// </summary>
        public void ViewUpdate(ReuseInteriorCellData data)
        {
            m_numText.text = data.m_item.num + "/" + data.m_item.maxNum;
            m_prevItemNum = data.m_item.num;
            if (InteriorManager.Instance.FindForItemID(data.m_item.itemId.ToString()) != null)
            {
                m_action.View.enabled = InteriorManager.Instance.FindForItemID(data.m_item.itemId.ToString()).action > InteriorData.InteriorFormat.Action.Non;
            }
            else
            {
                m_action.View.enabled = false;
            }
            bool flag = true;
            if (isReuseInteriorCellData != null && isReuseInteriorCellData.m_item.itemId == data.m_item.itemId)
            {
                flag = false;
            }
            if (flag)
            {

                // The previous sprite and its texture are destroyed before the next thumbnail is
                // loaded, so the cell treats each thumbnail from GetThumbnail as its own to
                // destroy.
                if (m_imageEx.sprite != null)
                {
                    if (m_imageEx.sprite.texture != null)
                    {
                        Object.Destroy(m_imageEx.sprite.texture);
                    }
                    Object.Destroy(m_imageEx.sprite);
                }
                m_imageEx.sprite = DataManager.Instance.GetThumbnail(2, data.m_item.itemId);
                if (data.onTap)
                {
                    ButtonSelect();
                }
                else
                {
                    ButtonNoSelect();
                }
            }
            else if (tapFlg != data.onTap)
            {
                if (data.onTap)
                {
                    ButtonSelect();
                }
                else
                {
                    ButtonNoSelect();
                }
            }
            // Stored only after the comparison above, because that comparison needs the previous
            // binding.
            isReuseInteriorCellData = data;
        }

        private void Update()
        {
            // Guards against null because Update can run before the first ViewUpdate.
            if (isReuseInteriorCellData != null && isReuseInteriorCellData.m_item != null && isReuseInteriorCellData.m_item.num != m_prevItemNum)
            {
                m_numText.text = isReuseInteriorCellData.m_item.num + "/" + isReuseInteriorCellData.m_item.maxNum;
                m_prevItemNum = isReuseInteriorCellData.m_item.num;
            }
        }

        /// <summary>
        /// Requires a prior ViewUpdate. Unlike InteriorListCell, it opens the popup without
        /// checking for an existing one, and it always ends by passing the itemId to TapSet on the
        /// list controller.
        /// </summary>
        public void SelectButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            ShopEditManager.Instance.SetSelectedItem(isReuseInteriorCellData.m_item);
            if (isReuseInteriorCellData.m_type == InteriorData.IconType.Edit)
            {
                ShopEditManager.Instance.InteriroViewEvent(isReuseInteriorCellData.m_item.itemId);
            }
            else
            {
                PopupManager.GetPopupItemDetail(isReuseInteriorCellData.m_item, SubNum, null);
            }
            isReuseInteriorCellData.isInteriorListController.TapSet(isReuseInteriorCellData.m_item.itemId);
        }

        public void ButtonNoSelect()
        {
            tapFlg = false;
            m_select.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
            m_selectFrame.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
        }

        public void ButtonSelect()
        {
            tapFlg = true;
            m_select.View.StartAnimGoStop("go_bot_on_k01", "st_bot_on_k01");
            m_selectFrame.View.StartAnimGoStop("go_bot_on_k01", "st_bot_on_k01");
        }

        /// <summary>
        /// Uses the same exactly-one-match rule as InteriorListCell.SubNum on both inventory lists,
        /// then calls DataSet on the owning controller.
        /// </summary>
        public void SubNum(int value)
        {
            List<Item> list = HomeManager.Instance().isInventoryApiData.isHaveFurnitures.Where((Item x) => x.itemId == isReuseInteriorCellData.m_item.itemId).ToList();
            if (list.Count == 1)
            {
                list[0].num -= value;
            }
            List<Item> list2 = HomeManager.Instance().isInventoryApiData.isNewHaveFurnitures.Where((Item x) => x.itemId == isReuseInteriorCellData.m_item.itemId).ToList();
            if (list2.Count == 1)
            {
                list2[0].num -= value;
            }
            isReuseInteriorCellData.isInteriorListController.DataSet();
        }

        /// <summary>
        /// Hides the mark whatever the item's action is; the next ViewUpdate sets it again from
        /// InteriorManager.
        /// </summary>
        public void HideActionMark()
        {
            m_action.View.enabled = false;
        }
    }
}
