/*
 * Shows and hides a fixed "Say it!" prompt: ShowMessage activates this object, writes the text and
 * sets its height, and ExitMessage blanks and deactivates it. Every method reaches the Text
 * through GetText, which resolves and caches it on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 発話を促すメッセージ（クエスチョンアイコン）
    /// </summary>
    public class QuestMessageController : MonoBehaviour
    {
        private const string MESSAGE = "Say it!";

        [SerializeField]
        private Text m_messageText;

        /// <summary>
        /// フォント設定
        /// </summary>
        public void SetFontInfo(int fontSizeId)
        {
            Font_Ctr.Instance.SetFontParam(GetText(), fontSizeId, Font_Ctr.LOC_DOWN_MESSAGE, Font_Ctr.FontType.AUTO);
        }

        /// <summary>
        /// メッセージ表示（エミーの窓が出ているときはその横に出す）
        /// </summary>
        public void ShowMessage(bool isShowEmmy)
        {
            gameObject.SetActive(true);
            GetText().text = MESSAGE;
            Vector3 pos = transform.localPosition;
            // Only y changes: it becomes 120 when isShowEmmy is true and 0 otherwise, and x and z
            // are kept.
            pos.y = isShowEmmy ? 120f : 0f;
            transform.localPosition = pos;
        }

        /// <summary>
        /// メッセージを消す
        /// </summary>
        public void ExitMessage()
        {
            GetText().text = "";
            gameObject.SetActive(false);
        }

        private Text GetText()
        {
            // Searches children first, inactive ones included, then adds a Text to this object as
            // a last resort; the result is cached in the field.
            if (m_messageText == null)
            {
                m_messageText = GetComponentInChildren<Text>(true);
                if (m_messageText == null)
                {
                    m_messageText = gameObject.AddComponent<Text>();
                }
            }
            return m_messageText;
        }
    }
}
