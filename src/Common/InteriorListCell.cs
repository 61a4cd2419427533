/*
 * Shows one owned item in a list cell: count text "num/maxNum", a thumbnail, an action mark, and
 * selected or unselected animations. Setup binds the item and icon type, and afterwards Update
 * redraws the count whenever the bound item's num changes. A tap either sends the item to
 * ShopEditManager's view event or opens the detail popup with SubNum as its callback, and SubNum
 * lowers the count in HomeManager's inventory lists.
 */
using System.Collections.Generic;
using System.Linq;
using Project.Home;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    public class InteriorListCell : PrefabObjectBase
    {
        private Item m_item = new Item();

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

        private InteriorData.IconType m_type;

        private int m_prevItemNum;

        private void Start()
        {
            m_cellButton.onClick.AddListener(SelectButton_OnClick);
            // Adds an Outline in the text's own colour, offset by (0.5, -0.5), to thicken the
            // count digits. It is added once because Start runs once per component.
            Outline outline = m_numText.gameObject.AddComponent<Outline>();
            outline.effectColor = m_numText.color;
            outline.effectDistance = new Vector2(0.5f, -0.5f);
        }

        private void Update()
        {
            // Setup already writes the text, so this comparison only catches later changes to
            // m_item.num and rebuilds the string only when the count moves.
            if (m_prevItemNum != m_item.num)
            {
                m_numText.text = m_item.num + "/" + m_item.maxNum;
            }
            m_prevItemNum = m_item.num;
        }

        public int GetItemId()
        {
            return m_item.itemId;
        }

        /// <summary>
        /// Resets the selection animation first, so a cell that is set up again does not keep the
        /// previous item's highlight. The action mark is shown only if InteriorManager has a record
        /// for the itemId's string form and that record's action is above Non; with no record, the
        /// method logs a message and hides the mark.
        /// </summary>
        public void Setup(Item item, InteriorData.IconType type)
        {
            ButtonNoSelect();
            m_item = item;
            m_type = type;
            m_numText.text = m_item.num + "/" + item.maxNum;
            m_imageEx.sprite = DataManager.Instance.GetThumbnail(2, m_item.itemId);
            if (InteriorManager.Instance.FindForItemID(m_item.itemId.ToString()) != null)
            {
                m_action.View.enabled = InteriorManager.Instance.FindForItemID(m_item.itemId.ToString()).action > InteriorData.InteriorFormat.Action.Non;
            }
            else
            {
                Debug.Log("アイテムデータが無いのでアクションの判定不能");
                m_action.View.enabled = false;
            }
        }

        /// <summary>
        /// Calls SetSelectedItem in both modes. In Edit mode the tap goes to the view event;
        /// otherwise the detail popup opens only when no popup already exists, so repeated taps do
        /// not stack popups.
        /// </summary>
        public void SelectButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            ShopEditManager.Instance.SetSelectedItem(m_item);
            if (m_type == InteriorData.IconType.Edit)
            {
                ShopEditManager.Instance.InteriroViewEvent(m_item.itemId);
            }
            else if(!PopupManager.IsExistPopUp())
            {
                PopupManager.GetPopupItemDetail(m_item, SubNum, null);
            }
        }

        public void ButtonNoSelect()
        {
            m_select.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
            m_selectFrame.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
        }

        public void ButtonSelect()
        {
            m_select.View.StartAnimGoStop("go_bot_on_k01", "st_bot_on_k01");
            m_selectFrame.View.StartAnimGoStop("go_bot_on_k01", "st_bot_on_k01");
        }

        /// <summary>
        /// Subtracts value from the matching entry in isHaveFurnitures and in isNewHaveFurnitures.
        /// A list is changed only when exactly one entry has this itemId; with no match or with
        /// duplicates it is left alone. Example: num 4 and value 1 give 3. No lower bound is
        /// applied.
        /// </summary>
        public void SubNum(int value)
        {
            List<Item> list = HomeManager.Instance().isInventoryApiData.isHaveFurnitures.Where((Item x) => x.itemId == m_item.itemId).ToList();
            if (list.Count == 1)
            {
                list[0].num -= value;
            }
            List<Item> list2 = HomeManager.Instance().isInventoryApiData.isNewHaveFurnitures.Where((Item x) => x.itemId == m_item.itemId).ToList();
            if (list2.Count == 1)
            {
                list2[0].num -= value;
            }
        }
    }
}
