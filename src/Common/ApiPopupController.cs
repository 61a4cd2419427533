/*
 * Shows OK-only message popups through one lazily created instance: ShowOkPopup chooses an error
 * or plain title and level, opens the small popup from PopupManager, and when OK is pressed
 * releases that popup before the caller's action runs.
 */
using UnityEngine.Events;

namespace Project.Common
{
    /// <summary>
    /// 通信エラーなどのポップアップ
    /// </summary>
    public class ApiPopupController
    {
        static ApiPopupController s_instance;

        /// <summary>インスタンス</summary>
        public static ApiPopupController Instance
        {
            get
            {
                // Created on first access and then reused for every later call.
                if (s_instance == null)
                {
                    s_instance = new ApiPopupController();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// OKのみのポップアップ。OKで閉じてからokActionを呼ぶ
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="okAction">OKを押した時</param>
        /// <param name="isError">エラーとして出すか</param>
        public void ShowOkPopup(string message, UnityAction okAction, bool isError = false)
        {
            // The single isError flag sets both the title type and the info level, so an error
            // popup always has both error title and error level.
            PopupS_Controller.TitleType titleType = isError ? PopupS_Controller.TitleType.Error : PopupS_Controller.TitleType.Empty;
            PopupS_Controller.InfoLevel infoLevel = isError ? PopupS_Controller.InfoLevel.Error : PopupS_Controller.InfoLevel.Normal;
            PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(titleType, infoLevel, message, () =>
            {
                // The popup is released first, so okAction runs after it has closed; a null
                // okAction only closes the popup.
                PopupManager.ReleasePopupS();
                if (okAction != null)
                {
                    okAction.Invoke();
                }
            }, false);
        }
    }
}
