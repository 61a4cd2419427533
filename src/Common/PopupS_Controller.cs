/*
 * Fills a small popup with a title, a message, an optional cancel button and an optional text
 * input, and binds its buttons. Each public method goes through SetContents, which also records
 * the info level read back through Level. It then calls SetButton, which plays the button sound,
 * runs the action and, when isRelease is set, destroys the popup's GameObject. Only the OK-only
 * form can release itself; the OK/cancel and nickname forms leave closing to their actions. The
 * nickname form prefills the input with the current nickname, so the caller can read the edit
 * through GetInputFieldText.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project
{
    /// <summary>
    /// 小ポップアップ（OK・OK/キャンセル・ニックネーム入力）
    /// </summary>
    public class PopupS_Controller : MonoBehaviour
    {
        /// <summary>
        /// タイトルの種類
        /// </summary>
        public enum TitleType
        {
            Empty,
            Normal,
            Error,
        }

        /// <summary>
        /// 内容の重要度（OKボタンの見た目）
        /// </summary>
        public enum InfoLevel
        {
            Normal,
            Error,
        }

        [SerializeField]
        Text m_titleText;

        [SerializeField]
        Text m_messageText;

        [SerializeField]
        InputField m_inputField;

        /// <summary>OKボタン</summary>
        public GameObject m_buttonOK;

        /// <summary>キャンセルボタン</summary>
        public GameObject m_buttonCancel;

        /// <summary>
        /// Stays Normal until a popup method sets it; it is exposed through Level and not applied
        /// to any visual in this class.
        /// </summary>
        InfoLevel m_infoLevel = InfoLevel.Normal;

        /// <summary>内容の重要度</summary>
        public InfoLevel Level
        {
            get { return m_infoLevel; }
        }

        /// <summary>表示中のメッセージ</summary>
        public string Message
        {
            get { return m_messageText != null ? m_messageText.text : ""; }
        }

        /// <summary>
        /// Empty and any unlisted type give a blank title.
        /// </summary>
        static string GetTitle(TitleType type)
        {
            switch (type)
            {
                case TitleType.Error:
                    return "エラー";
                case TitleType.Normal:
                    return "お知らせ";
                default:
                    return "";
            }
        }

        void SetContents(TitleType titleType, InfoLevel infoLevel, string message, bool isCancel, bool isInput)
        {
            m_infoLevel = infoLevel;
            if (m_titleText != null)
            {
                m_titleText.text = GetTitle(titleType);
            }
            if (m_messageText != null)
            {
                m_messageText.text = message;
            }
            if (m_buttonCancel != null)
            {
                m_buttonCancel.SetActive(isCancel);
            }
            if (m_inputField != null)
            {
                // The input field is shown only for the nickname form.
                m_inputField.gameObject.SetActive(isInput);
            }
        }

        void SetButton(GameObject button, UnityAction action, bool isRelease)
        {
            if (button == null)
            {
                return;
            }
            LayoutUGUIButton layoutButton = button.GetComponent<LayoutUGUIButton>();
            if (layoutButton == null)
            {
                return;
            }
            // Earlier listeners are cleared, so a reused popup does not run a previous action.
            layoutButton.onClick.RemoveAllListeners();
            layoutButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                if (action != null)
                {
                    action.Invoke();
                }
                // this != null uses Unity's destroyed-object check, so Destroy is skipped if the
                // action already destroyed this component.
                if (isRelease && this != null)
                {
                    Destroy(gameObject);
                }
            });
        }

        /// <summary>
        /// OKのみのポップアップ
        /// </summary>
        /// <param name="isRelease">OKを押したら自分を消すか</param>
        public void OkPopup(TitleType titleType, InfoLevel infoLevel, string message, UnityAction okAction, bool isRelease = true)
        {
            // Neither the cancel button nor the input field is shown.
            SetContents(titleType, infoLevel, message, false, false);
            SetButton(m_buttonOK, okAction, isRelease);
        }

        /// <summary>
        /// OK・キャンセルのポップアップ
        /// </summary>
        public void OkCancelPopup(TitleType titleType, InfoLevel infoLevel, string message, UnityAction okAction, UnityAction cancelAction)
        {
            SetContents(titleType, infoLevel, message, true, false);
            // Neither button destroys the popup here, so the actions must close it.
            SetButton(m_buttonOK, okAction, false);
            SetButton(m_buttonCancel, cancelAction, false);
        }

        /// <summary>
        /// ニックネーム変更のポップアップ
        /// </summary>
        public void ChangeUserNamePopup(UnityAction okAction, UnityAction cancelAction)
        {
            SetContents(TitleType.Empty, InfoLevel.Normal, "ニックネームを入力してください。", true, true);
            if (m_inputField != null)
            {
                // The prefill happens after SetContents has made the field active.
                m_inputField.text = PlayData.Instance.Nickname;
            }
            SetButton(m_buttonOK, okAction, false);
            SetButton(m_buttonCancel, cancelAction, false);
        }

        /// <summary>
        /// 入力欄の文字
        /// </summary>
        public string GetInputFieldText()
        {
            // Returns an empty string when no input field is assigned.
            return m_inputField != null ? m_inputField.text : "";
        }
    }
}
