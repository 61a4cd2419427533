/*
 * Sets up a medium popup with a message, an optional title and one or two buttons. Each public
 * method first fills the texts, button labels and cancel-button visibility through SetContents,
 * then binds handlers through SetButton. The isRelease flag decides whether a press destroys the
 * popup's GameObject after running the action. OkPopup leaves this to its caller and defaults to
 * true, the yes/no form never destroys itself, and the retry form always does.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// 中ポップアップ（OK・はい/いいえ・再接続）
    /// </summary>
    public class PopupM_Controller : MonoBehaviour
    {
        /// <summary>
        /// タイトルの種類
        /// </summary>
        public enum TitleType
        {
            Empty,
            Support,
        }

        /// <summary>
        /// 2つボタンの表記
        /// </summary>
        public enum ButtonType
        {
            YesNo,
            OkCancel,
        }

        [SerializeField]
        Text m_titleText;

        [SerializeField]
        Text m_messageText;

        /// <summary>OK（はい・再接続）ボタン</summary>
        public GameObject m_buttonOK;

        /// <summary>キャンセル（いいえ）ボタン</summary>
        public GameObject m_buttonCancel;

        [SerializeField]
        Text m_buttonOKText;

        [SerializeField]
        Text m_buttonCancelText;

        /// <summary>表示中のメッセージ</summary>
        public string Message
        {
            get { return m_messageText != null ? m_messageText.text : ""; }
        }

        void SetContents(TitleType titleType, string message, bool isCancel, string okLabel, string cancelLabel)
        {
            if (m_titleText != null)
            {
                // Only Support gets a title; Empty and any other value clear it.
                m_titleText.text = titleType == TitleType.Support ? "サポート" : "";
            }
            if (m_messageText != null)
            {
                m_messageText.text = message;
            }
            if (m_buttonCancel != null)
            {
                // The cancel button is hidden for the single-button form and shown for the
                // two-button forms.
                m_buttonCancel.SetActive(isCancel);
            }
            if (m_buttonOKText != null)
            {
                m_buttonOKText.text = okLabel;
            }
            if (m_buttonCancelText != null)
            {
                m_buttonCancelText.text = cancelLabel;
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
            // Old listeners are removed, so a popup reused for another message runs only the new
            // action.
            layoutButton.onClick.RemoveAllListeners();
            layoutButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                if (action != null)
                {
                    action.Invoke();
                }
                // The this != null check uses Unity's destroyed-object test, so Destroy is skipped
                // if the action already destroyed this component.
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
        public void OkPopup(TitleType titleType, UnityAction okAction, string message, bool isRelease = true)
        {
            // The cancel label is left blank because the cancel button is hidden.
            SetContents(titleType, message, false, "OK", "");
            SetButton(m_buttonOK, okAction, isRelease);
        }

        /// <summary>
        /// はい・いいえ（OK・キャンセル）のポップアップ
        /// </summary>
        public void YesNoPopup(TitleType titleType, string message, UnityAction yesAction, UnityAction noAction, ButtonType buttonType = ButtonType.YesNo)
        {
            if (buttonType == ButtonType.OkCancel)
            {
                SetContents(titleType, message, true, "OK", "キャンセル");
            }
            else
            {
                SetContents(titleType, message, true, "はい", "いいえ");
            }
            // Neither button releases the popup, so yesAction and noAction must close it if that
            // is needed.
            SetButton(m_buttonOK, yesAction, false);
            SetButton(m_buttonCancel, noAction, false);
        }

        /// <summary>
        /// 通信の再接続確認のポップアップ（押したら自分を消す）
        /// </summary>
        public void ConnectRetryPopup(UnityAction retryAction, UnityAction cancelAction, string message)
        {
            // Both buttons destroy the popup after their action, whichever one is pressed.
            SetContents(TitleType.Empty, message, true, "再接続", "キャンセル");
            SetButton(m_buttonOK, retryAction, true);
            SetButton(m_buttonCancel, cancelAction, true);
        }
    }
}
