/*
 * One row of the help list. SetRole stores a help type and shows it as the label; a tap plays the
 * select sound and opens the how-to-play popup for that stored type.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ヘルプ一覧の1行。タップでその遊び方を開く
    /// </summary>
    public class HelpCellButtonController : PrefabObjectBase
    {
        [SerializeField]
        private LayoutUGUIButton m_button;
        [SerializeField]
        private Text m_titleText;

        private PlayData.HelpType m_helpType;

        private void Start()
        {
            m_button.onClick.AddListener(Button_OnClick);
        }

        /// <summary>
        /// ヘルプの種類を設定する。表示名は種類の名前
        /// </summary>
        public void SetRole(PlayData.HelpType helpType)
        {
            m_helpType = helpType;
            // The label is the enum member's own name.
            m_titleText.text = helpType.ToString();
        }

        private void Button_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            // A tap while any popup is showing only plays the sound, so repeated taps do not stack
            // popups.
            if (!PopupManager.IsExistPopUp())
            {
                PopupManager.GetHowToPlayPopup(m_helpType);
            }
        }
    }
}
