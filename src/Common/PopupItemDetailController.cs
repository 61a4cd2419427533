/*
 * Shows one item's thumbnail and its held/max count, and wires the sell and close buttons. Selling
 * opens the quantity popup through PopupManager; once a number comes back, it is passed to the
 * stored sell callback and this detail popup is released. SetUp must run before the buttons are
 * used, because the button handlers read the item and callback it stores.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// アイテムの詳細ポップアップ。売却ボタンで売却数のポップアップを出す
    /// </summary>
    public class PopupItemDetailController : MonoBehaviour
    {
        [SerializeField]
        Image m_thumbnail;

        [SerializeField]
        Text m_numText;

        public GameObject m_buttonSell;
        public GameObject m_buttonClose;

        Item m_item;
        UnityAction<int> m_sellAction;

        /// <summary>
        /// 表示するアイテムと売却時の処理を設定
        /// </summary>
        public void SetUp(Item item, UnityAction<int> sellAction)
        {
            m_item = item;
            m_sellAction = sellAction;
            if (m_thumbnail != null)
            {
                m_thumbnail.sprite = DataManager.Instance.GetThumbnail(2, item.itemId);
            }
            if (m_numText != null)
            {
                // Shown as held over max; for example, num 3 and maxNum 10 give "3/10".
                m_numText.text = item.num + "/" + item.maxNum;
            }
            SetButton(m_buttonSell, () =>
            {
                // The detail popup is released inside the number callback, after the sell callback
                // has run, not when the sell button is pressed.
                PopupManager.GetPopupNum(m_item, num =>
                {
                    if (m_sellAction != null)
                    {
                        m_sellAction.Invoke(num);
                    }
                    PopupManager.ReleasePopupItemDetail();
                });
            });
            SetButton(m_buttonClose, PopupManager.ReleasePopupItemDetail);
        }

        static void SetButton(GameObject button, UnityAction action)
        {
            // A button without a LayoutUGUIButton is left unwired without any error.
            if (button == null || button.GetComponent<LayoutUGUIButton>() == null)
            {
                return;
            }
            LayoutUGUIButton layoutButton = button.GetComponent<LayoutUGUIButton>();
            // Clearing old listeners stops repeated SetUp calls from stacking handlers, so one
            // press runs the action once.
            layoutButton.onClick.RemoveAllListeners();
            layoutButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                action.Invoke();
            });
        }
    }
}
