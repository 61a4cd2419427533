/*
 * Shows a help popup: Show stores the help number, titles it with the HelpType member name and
 * binds the close button to Close. SetUp(bool) always shows the mic help and is unforced when
 * opened automatically, while SetUp(HelpType) is always forced. On close, only an unforced popup
 * is recorded as shown through PlayData.SetHelpRedisplay, which saves at once.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// 遊び方（ヘルプ）の全画面ポップアップ
    /// 自動で出たヘルプは、閉じると表示済みになり次からは自動で出ない
    /// </summary>
    public class PopupHowToPlayController : MonoBehaviour
    {
        [SerializeField]
        Text m_titleText;

        public GameObject m_buttonClose;

        /// <summary>マイクのヘルプ番号（自動表示されるのはこのヘルプ）</summary>
        const int AUTO_HELP_TYPE = (int)PlayData.HelpType.Mic;

        int m_helpType = AUTO_HELP_TYPE;
        bool m_isForced;

        /// <summary>表示中のヘルプ</summary>
        public int HelpType
        {
            get { return m_helpType; }
        }

        /// <summary>
        /// マイクのヘルプを出す
        /// </summary>
        /// <param name="isForced">ボタンから開いたか（自動表示ではない）</param>
        public void SetUp(bool isForced)
        {
            m_isForced = isForced;
            Show(AUTO_HELP_TYPE);
        }

        /// <summary>
        /// 指定のヘルプを出す（メニューから開く）
        /// </summary>
        public void SetUp(PlayData.HelpType helpType)
        {
            m_isForced = true;
            Show((int)helpType);
        }

        void Show(int helpType)
        {
            m_helpType = helpType;
            if (m_titleText != null)
            {
                // The title is the enum member name, e.g. "Mic"; a number with no matching member
                // prints as digits.
                m_titleText.text = ((PlayData.HelpType)helpType).ToString();
            }
            if (m_buttonClose != null && m_buttonClose.GetComponent<LayoutUGUIButton>() != null)
            {
                LayoutUGUIButton button = m_buttonClose.GetComponent<LayoutUGUIButton>();
                // Clearing first keeps repeated Show calls from binding Close more than once.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(Close);
            }
        }

        void Close()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // Opening from a button or menu leaves the shown flag untouched, so only the automatic
            // display marks it.
            if (!m_isForced)
            {
                PlayData.Instance.SetHelpRedisplay(m_helpType, true);
            }
            PopupManager.ReleasePopupHowToPlay();
        }
    }
}
