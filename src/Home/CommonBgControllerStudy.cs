/*
 * Shows a page title and a back button for the study home. The title text comes from
 * CommonBgController.GetTitle, and a tap on the back button plays the select sound and then runs
 * whatever callback SetEvent last stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 学習ホーム(機関版)の背景とヘッダー(ページ名、戻るボタン)。プレハブでは無効にしておき、学習ホームが有効にする
    /// </summary>
    public class CommonBgControllerStudy : MonoBehaviour
    {
        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private LayoutUGUIButton m_backButton;

        UnityAction m_backEvent = null;

        private void Start()
        {
            // The listener is added once, in Start, so SetEvent can change what a tap does without
            // registering it again.
            m_backButton.onClick.AddListener(BackButton_OnClick);
        }

        /// <summary>
        /// ページ名の表示
        /// </summary>
        public void ChangeTitle(HomeManager.PageType pageType)
        {
            m_titleText.text = CommonBgController.GetTitle(pageType);
        }

        /// <summary>
        /// 戻るボタンの表示・非表示
        /// </summary>
        public void SetBack(bool isBack)
        {
            m_backButton.gameObject.SetActive(isBack);
        }

        /// <summary>
        /// 戻るボタン押下時のイベント
        /// </summary>
        public void SetEvent(UnityAction backEvent)
        {
            // Each call replaces the previous callback; passing null makes later taps only play
            // the sound.
            m_backEvent = backEvent;
        }

        private void BackButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            // Until SetEvent has stored a callback, a tap only plays the sound.
            if (m_backEvent != null)
            {
                m_backEvent();
            }
        }
    }
}
