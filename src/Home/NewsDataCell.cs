/*
 * Shows one news entry as a row with a title, a date and a new mark. Tapping the row plays the
 * button sound, clears the entry's new flag and mark, and opens a large popup with the news text.
 * The popup reuses the same row prefab: a fresh copy has its button removed through
 * RemoveComponent before SetupNewsInfo fills it.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// お知らせ一覧の1行。タップで本文のポップアップを開く
    /// </summary>
    public class NewsDataCell : PrefabObjectBase
    {
        [SerializeField]
        private LayoutUGUIButton m_button;
        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private Text m_dateText;
        [SerializeField]
        private UguiInfoComponent m_newMark;

        private News m_news;

        private void Start()
        {
            // The check matters for the copy shown in the popup. RemoveComponent runs right after
            // instantiation, before that copy's Start, so m_button is already null and no tap gets
            // wired.
            if (m_button != null)
            {
                m_button.onClick.AddListener(Cell_OnClick);
            }
        }

        /// <summary>
        /// 一覧用の動作(タップ)を外す。ポップアップの中に表示するときに使う
        /// </summary>
        public void RemoveComponent()
        {
            Destroy(m_button);
            m_button = null;
        }

        /// <summary>
        /// お知らせ情報の設定
        /// </summary>
        public void SetupNewsInfo(News news, Rect rect)
        {
            m_news = news;
            m_titleText.text = news.newsTitle;
            m_dateText.text = news.updateDate;
            m_newMark.View.enabled = news.isNew;
        }

        private void Cell_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            // A tap while any popup is open only plays the sound, so the new flag stays set and no
            // second popup stacks.
            if (PopupManager.IsExistPopUp())
            {
                return;
            }
            // The flag is cleared on the News object itself, so any later row set up from the same
            // object shows no mark.
            m_news.isNew = false;
            m_newMark.View.enabled = false;

            var popup = PopupManager.GetPopupLarge();
            GameObject cell = ResourceAccessor.GetCommonPrefab("oth_news_list_layout_root");
            // Removal must happen at once, before the copy's Start runs, or the copy inside the
            // popup would wire its own tap.
            cell.GetComponent<NewsDataCell>().RemoveComponent();
            cell.SetParent(popup, true);
            cell.GetComponent<NewsDataCell>().SetupNewsInfo(m_news, Rect.zero);
            popup.GetComponent<PopupL_Controller>().NoticePopup(m_news.newsText, cell, () =>
            {
                // Closing the notice releases the popup, and with it the copied row parented under
                // it.
                PopupManager.ReleasePopup();
            });
        }
    }
}
