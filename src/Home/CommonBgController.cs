/*
 * Drives the shared home-screen header: it shows a page title chosen from a page type, the store
 * name taken from PlayData, and a back button whose visibility and action the caller controls.
 * Start wires the button to a private handler, which plays the button-select sound and then
 * invokes whatever callback SetEvent last stored. Callers refresh the text with ChangeTitle and
 * SetHeaderInfo. GetTitle is static, so the title mapping can be used without an instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ホーム共通の背景とヘッダー(ページ名、店舗名、戻るボタン)
    /// </summary>
    public class CommonBgController : MonoBehaviour
    {
        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private Text m_storeNameText;
        [SerializeField]
        private LayoutUGUIButton m_backButton;

        /// <summary>
        /// Holds the callback from SetEvent; each call replaces the previous one rather than adding
        /// to it, and while it is null the button only plays its sound.
        /// </summary>
        UnityAction m_backEvent = null;

        private void Start()
        {
            // The listener is added once here, so SetEvent can swap the action later without
            // touching the button's listener list.
            m_backButton.onClick.AddListener(BackButton_OnClick);
        }

        /// <summary>
        /// ページ名の表示
        /// </summary>
        public void ChangeTitle(HomeManager.PageType pageType)
        {
            m_titleText.text = GetTitle(pageType);
        }

        /// <summary>
        /// 戻るボタンの表示・非表示
        /// </summary>
        public void SetBack(bool isBack)
        {
            // Deactivates the whole button object, so it cannot be pressed while hidden.
            m_backButton.gameObject.SetActive(isBack);
        }

        /// <summary>
        /// 戻るボタン押下時のイベント
        /// </summary>
        public void SetEvent(UnityAction backEvent)
        {
            m_backEvent = backEvent;
        }

        /// <summary>
        /// ヘッダーの店舗情報の更新
        /// </summary>
        public void SetHeaderInfo()
        {
            // Reads the value once per call; call this again after the store name changes, since
            // nothing here refreshes it automatically.
            m_storeNameText.text = PlayData.Instance.isStoreName;
        }

        private void BackButton_OnClick()
        {
            // The sound plays even when no callback has been set.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            if (m_backEvent != null)
            {
                m_backEvent();
            }
        }

        /// <summary>
        /// ページ名
        /// </summary>
        public static string GetTitle(HomeManager.PageType pageType)
        {
            // Several page types share one title; for example, StudyChartSmall shows the same 学習
            // as Study, so sub-pages keep their section's name.
            switch (pageType)
            {
                case HomeManager.PageType.Home:
                    return "ホーム";
                case HomeManager.PageType.Map:
                    return "マップ";
                case HomeManager.PageType.Study:
                case HomeManager.PageType.StudyChartMedium:
                case HomeManager.PageType.StudyChartSmall:
                    return "学習";
                case HomeManager.PageType.Story:
                    return "ストーリー";
                case HomeManager.PageType.Training:
                case HomeManager.PageType.SayItSelect:
                case HomeManager.PageType.SayItSelectPack:
                case HomeManager.PageType.SpeachTraining:
                case HomeManager.PageType.SpeachTrainingGenre:
                case HomeManager.PageType.SpeachTrainingTopic:
                case HomeManager.PageType.MiniLesson:
                case HomeManager.PageType.RolePlay:
                case HomeManager.PageType.SmallItemSelect:
                    return "トレーニング";
                case HomeManager.PageType.Collection:
                    return "コレクション";
                case HomeManager.PageType.Interior:
                    return "模様替え";
                case HomeManager.PageType.Purchase:
                    return "プレミアム購入";
                case HomeManager.PageType.Guild:
                    return "ギルド";
                case HomeManager.PageType.Menu:
                    return "メニュー";
                case HomeManager.PageType.Help:
                    return "ヘルプ";
                case HomeManager.PageType.Option:
                    return "設定";
                case HomeManager.PageType.MicSetting:
                    return "マイク設定";
                case HomeManager.PageType.Contact:
                    return "お問い合わせ";
                case HomeManager.PageType.Terms:
                    return "利用規約";
                case HomeManager.PageType.License:
                    return "ライセンス";
                case HomeManager.PageType.News:
                    return "お知らせ";
                case HomeManager.PageType.Vocabulary:
                    return "単語帳";
                case HomeManager.PageType.Sentence:
                    return "センテンス帳";
            }
            // Any page type not listed above yields an empty title rather than an error.
            return string.Empty;
        }
    }
}
