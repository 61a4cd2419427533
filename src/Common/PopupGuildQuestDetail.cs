/*
 * Fills a guild quest popup's title and detail texts from a GuildQuest and binds its close button
 * to play the select sound and release the popup through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// ギルドクエストの詳細ポップアップ
    /// </summary>
    public class PopupGuildQuestDetail : MonoBehaviour
    {
        [SerializeField]
        Text m_titleText;

        [SerializeField]
        Text m_detailText;

        public GameObject m_buttonClose;

        /// <summary>
        /// 表示するギルドクエストを設定
        /// </summary>
        public void Setup(GuildQuest guildQuest)
        {
            // Missing text references are skipped, but guildQuest itself must not be null.
            if (m_titleText != null)
            {
                m_titleText.text = guildQuest.title;
            }
            if (m_detailText != null)
            {
                m_detailText.text = guildQuest.detail;
            }
            if (m_buttonClose != null && m_buttonClose.GetComponent<LayoutUGUIButton>() != null)
            {
                LayoutUGUIButton button = m_buttonClose.GetComponent<LayoutUGUIButton>();
                // Clearing old listeners keeps repeated Setup calls from stacking handlers that
                // would release the popup more than once per click.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                    PopupManager.ReleasePopupGuildQuestDetail();
                });
            }
        }
    }
}
