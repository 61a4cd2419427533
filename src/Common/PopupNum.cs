/*
 * Lets the player pick a sell quantity with plus and minus buttons, then hands it to a callback.
 * SellSetup stores the item and callback, resets the count to 1 and wires all four buttons. Add
 * keeps the count between 1 and the item's held amount and refreshes the label. OK passes the
 * count to the callback and then releases the popup through PopupManager; cancel only releases it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// 売却数を選ぶポップアップ（1から所持数まで）
    /// </summary>
    public class PopupNum : MonoBehaviour
    {
        [SerializeField]
        Text m_numText;

        public GameObject m_buttonPlus;
        public GameObject m_buttonMinus;
        public GameObject m_buttonOK;
        public GameObject m_buttonCancel;

        Item m_item;
        int m_num = 1;
        UnityAction<int> m_sellAction;

        /// <summary>選んでいる数</summary>
        public int Num
        {
            get { return m_num; }
        }

        /// <summary>
        /// 売却するアイテムと、決定時の処理を設定
        /// </summary>
        public void SellSetup(Item item, UnityAction<int> sellAction)
        {
            m_item = item;
            m_sellAction = sellAction;
            // Reset on every setup, so a reused popup does not start from the previous choice.
            m_num = 1;
            UpdateText();
            SetButton(m_buttonPlus, () => Add(1));
            SetButton(m_buttonMinus, () => Add(-1));
            SetButton(m_buttonOK, () =>
            {
                if (m_sellAction != null)
                {
                    m_sellAction.Invoke(m_num);
                }
                PopupManager.ReleasePopupNum();
            });
            SetButton(m_buttonCancel, PopupManager.ReleasePopupNum);
        }

        void Add(int value)
        {
            // The upper bound is the held count but never below 1, so a null item or a count of 0
            // still allows 1. For example, with num 3, Add(1) from 3 stays at 3, and Add(-1) from
            // 1 stays at 1.
            int max = m_item != null ? Mathf.Max(1, m_item.num) : 1;
            m_num = Mathf.Clamp(m_num + value, 1, max);
            UpdateText();
        }

        void UpdateText()
        {
            if (m_numText != null)
            {
                m_numText.text = m_num.ToString();
            }
        }

        static void SetButton(GameObject button, UnityAction action)
        {
            if (button == null || button.GetComponent<LayoutUGUIButton>() == null)
            {
                return;
            }
            LayoutUGUIButton layoutButton = button.GetComponent<LayoutUGUIButton>();
            // Old listeners are cleared, so a repeated setup leaves one handler per button.
            layoutButton.onClick.RemoveAllListeners();
            layoutButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                action.Invoke();
            });
        }
    }
}
