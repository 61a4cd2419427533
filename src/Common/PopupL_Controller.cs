/*
 * Fills a large popup with either a notice or the legal-notice text, and wires its close button to
 * the caller's action. NoticePopup shows a given body and moves a supplied header cell under the
 * popup's cell root. SetLawPopup loads its body from a Resources text asset. Both end in SetClose,
 * which plays the button sound before running the close action. Closing does not destroy the popup
 * here; that is left to the close action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project
{
    /// <summary>
    /// 大ポップアップ（お知らせ・特定商取引法の表記）
    /// </summary>
    public class PopupL_Controller : MonoBehaviour
    {
        /// <summary>特定商取引法の表記の文言(Resources)</summary>
        const string LAW_TEXT_PATH = "Text/LawText";

        [SerializeField]
        Text m_titleText;

        [SerializeField]
        Text m_messageText;

        [SerializeField]
        Transform m_cellRoot;

        /// <summary>閉じるボタン</summary>
        public GameObject m_buttonClose;

        /// <summary>表示中の本文</summary>
        public string Message
        {
            // Returns an empty string when no message text is assigned.
            get { return m_messageText != null ? m_messageText.text : ""; }
        }

        void SetClose(UnityAction closeAction)
        {
            if (m_buttonClose == null)
            {
                return;
            }
            LayoutUGUIButton button = m_buttonClose.GetComponent<LayoutUGUIButton>();
            if (button == null)
            {
                return;
            }
            // Replaces earlier listeners, so reusing the popup does not also run an old close
            // action.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                if (closeAction != null)
                {
                    closeAction.Invoke();
                }
            });
        }

        /// <summary>
        /// お知らせの表示。cellは見出し（お知らせ一覧の1行）
        /// </summary>
        public void NoticePopup(string body, GameObject cell, UnityAction closeAction)
        {
            if (m_titleText != null)
            {
                m_titleText.text = "お知らせ";
            }
            if (m_messageText != null)
            {
                m_messageText.text = body;
            }
            if (cell != null && m_cellRoot != null)
            {
                // With worldPositionStays false, the cell keeps its local layout values and takes
                // its placement from the cell root rather than keeping its old screen position.
                cell.transform.SetParent(m_cellRoot, false);
            }
            SetClose(closeAction);
        }

        /// <summary>
        /// 特定商取引法の表記の表示
        /// </summary>
        public void SetLawPopup(UnityAction closeAction)
        {
            if (m_titleText != null)
            {
                m_titleText.text = "特定商取引法に基づく表記";
            }
            if (m_messageText != null)
            {
                TextAsset text = Resources.Load<TextAsset>(LAW_TEXT_PATH);
                // A missing asset leaves the body empty instead of throwing.
                m_messageText.text = text != null ? text.text : "";
            }
            SetClose(closeAction);
        }
    }
}
