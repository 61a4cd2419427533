/*
 * Shows a quest's level and battery, and wires the close button to release the popup through
 * PopupManager. Setup also writes the quest into the shared PlayData play info, so opening the
 * detail changes the current game selection even if the player only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// クエストの詳細ポップアップ
    /// </summary>
    public class PopupQuestDetail : MonoBehaviour
    {
        [SerializeField]
        Text m_levelText;

        [SerializeField]
        Text m_batteryText;

        public GameObject m_buttonClose;

        SmallItem m_smallItem;

        /// <summary>
        /// 表示するクエストを設定
        /// </summary>
        public void Setup(SmallItem smallItem)
        {
            m_smallItem = smallItem;
            PlayData.Instance.PlayGameInfo.smallItem = smallItem;
            if (m_levelText != null)
            {
                m_levelText.text = smallItem.level.ToString();
            }
            if (m_batteryText != null)
            {
                m_batteryText.text = smallItem.battery.ToString();
            }
            // Listeners are cleared first, so repeated Setup calls keep a single close handler.
            if (m_buttonClose != null && m_buttonClose.GetComponent<LayoutUGUIButton>() != null)
            {
                LayoutUGUIButton button = m_buttonClose.GetComponent<LayoutUGUIButton>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                    PopupManager.ReleasePopupQuestDetail();
                });
            }
        }
    }
}
