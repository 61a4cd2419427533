/*
 * Shows one organization lesson content and starts it. SetRole stores the content, the child flag
 * and the index, and binds the buttons. Pressing start sets m_isStart and fills the shared
 * PlayData from the content in SetPlayData. It then reports the start to the server through a
 * LessonApiData component behind a connecting overlay, and loads the scene chosen by GetScene.
 * While a start is in progress, further start presses are ignored and close does nothing. A failed
 * server call clears the flag and shows a network error instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.StudyHome;
using ContentCase = Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase;

namespace Project.Common
{
    /// <summary>
    /// 団体向け：レッスンの内容の詳細ポップアップ。スタートで学習開始を記録して、その内容のシーンへ進む
    /// </summary>
    public class PopupQuestDetailGroup : MonoBehaviour
    {
        [SerializeField]
        Text m_titleText;

        /// <summary>スタートボタン</summary>
        public GameObject m_buttonStart;

        /// <summary>閉じるボタン</summary>
        public GameObject m_buttonClose;

        WebApiManager.OrganizationLessonListResponse.ContentList m_content;
        bool m_isChild;
        int m_count;
        /// <summary>
        /// True from a start press until the start request fails; it guards against starting twice
        /// and against closing mid-request.
        /// </summary>
        bool m_isStart;

        /// <summary>
        /// 表示する内容を設定
        /// </summary>
        /// <param name="content">レッスンの内容</param>
        /// <param name="inChild">子ども向けか</param>
        /// <param name="inCnt">レッスンの中の番号</param>
        public void SetRole(WebApiManager.OrganizationLessonListResponse.ContentList content, bool inChild, int inCnt)
        {
            m_content = content;
            m_isChild = inChild;
            m_count = inCnt;
            if (m_titleText != null)
            {
                m_titleText.text = content.title;
            }
            SetButton(m_buttonStart, StartButton_OnClick);
            SetButton(m_buttonClose, CloseButton_OnClick);
        }

        void SetButton(GameObject button, UnityEngine.Events.UnityAction action)
        {
            if (button == null || button.GetComponent<LayoutUGUIButton>() == null)
            {
                return;
            }
            LayoutUGUIButton layoutButton = button.GetComponent<LayoutUGUIButton>();
            layoutButton.onClick.RemoveAllListeners();
            // Unlike the other popups, SetButton here adds the handler as is; each handler plays
            // the button sound itself.
            layoutButton.onClick.AddListener(action);
        }

        void CloseButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // Closing is ignored while the start request runs, so the popup stays up until the
            // request finishes.
            if (!m_isStart)
            {
                PopupManager.ReleasePopupQuestDetailGroup();
            }
        }

        void StartButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            if (m_isStart)
            {
                return;
            }
            m_isStart = true;
            StartCoroutine(CoStart());
        }

        IEnumerator CoStart()
        {
            int contentCase = (int)m_content.contentCase;
            int contentID = m_content.contentID;

            // PlayData is filled before the server call, so it already holds this lesson even if
            // the call then fails.
            SetPlayData(contentCase, contentID);

            // A LessonApiData component is added to this GameObject, and its LessonStart coroutine
            // is awaited before its response field is checked.
            LessonApiData lessonApiData = gameObject.AddComponent<LessonApiData>();
            FadeManager.CreateConnectObject();
            yield return lessonApiData.LessonStart(contentCase, contentID);
            // The overlay is removed whether or not the request succeeded.
            FadeManager.ReleaseConnectObject();

            // A null start response counts as failure; clearing the flag lets start be pressed
            // again.
            if (lessonApiData.isOrganizationStartResponse == null)
            {
                m_isStart = false;
                PopupManager.ShowErrorPopup(MultilingualString.GetString(MultilingualString.StringType.error_network));
                yield break;
            }

            // Popups are released before the scene load starts.
            PopupManager.ReleasePopup();
            SceneChanger.LoadScene(GetScene((ContentCase)contentCase), SceneChanger.TransType.Loading);
        }

        /// <summary>
        /// 選んだ内容をプレイ情報にする
        /// </summary>
        void SetPlayData(int contentCase, int contentID)
        {
            PlayData playData = PlayData.Instance;
            // isOrganizationCount receives the lesson index passed to SetRole.
            playData.isOrganizationCount = m_count;
            playData.isOrgChild = m_isChild;
            playData.PlayGameId = contentID;
            playData.PlayGameInfo.isOrgCase = (ContentCase)contentCase;
            playData.PlayGameInfo.lptMode = m_content.lpt;
            // The category is reset here and then set again by the switch below.
            playData.PlayGameInfo.category = PlayData.Category.Non;
            SmallItem smallItem = new SmallItem();
            smallItem.id = contentID;
            playData.PlayGameInfo.smallItem = smallItem;
            // An lpt of 2 or above selects Try and lower values select Practice; for example, lpt
            // 1 gives Practice and lpt 3 gives Try.
            playData.LPTMode = m_content.lpt >= 2 ? PlayData.LPT.Try : PlayData.LPT.Practice;
            // mode - 1 is clamped between the Repeat and Quiz values, so an out-of-range mode
            // falls to the nearest end of that range instead of becoming an undefined enum value.
            int mode = Mathf.Clamp(m_content.mode - 1, (int)PlayData.SayItMode.Repeat, (int)PlayData.SayItMode.Quiz);
            playData.SelectedSayItMode = (PlayData.SayItMode)mode;
            // A fresh QuestionInfo is created before the switch because SetSayIt writes its
            // question list into it.
            playData.PlayGameInfo.questionInfo = new PlayData.QuestionInfo();

            // Each say-it kind goes through SetSayIt. Reading and the role-play kinds only set the
            // category and training type, and any other case sets both to Non.
            switch ((ContentCase)contentCase)
            {
                case ContentCase.PICTURE:
                    SetSayIt(PlayData.SayItType.WhatsThis);
                    break;
                case ContentCase.TRANSLATION_Words:
                    SetSayIt(PlayData.SayItType.TranslateWords);
                    break;
                case ContentCase.NUMBER:
                    SetSayIt(PlayData.SayItType.Numbers);
                    break;
                case ContentCase.PRONUNCIATION:
                    SetSayIt(PlayData.SayItType.Pronunciation);
                    break;
                case ContentCase.TRANSLATION_Sentences:
                    SetSayIt(PlayData.SayItType.TranslateSentences);
                    break;
                // Both quiz cases share the same say-it type.
                case ContentCase.TOEICQUIZ1:
                case ContentCase.TOEICQUIZ2:
                    SetSayIt(PlayData.SayItType.TOEICQuiz);
                    break;
                case ContentCase.GIVEEXAMPLE:
                    SetSayIt(PlayData.SayItType.GiveExamples);
                    break;
                case ContentCase.READING:
                    playData.SelectedCategory = PlayData.Category.Training;
                    playData.SelectedTrainingType = PlayData.TrainingType.SpeachTraining;
                    break;
                case ContentCase.INTRODUCTION:
                case ContentCase.ROLEPLAYING:
                case ContentCase.INTERVIEW:
                case ContentCase.SIMULATION:
                    playData.SelectedCategory = PlayData.Category.Training;
                    playData.SelectedTrainingType = PlayData.TrainingType.RolePlay;
                    playData.SelectedRolePlayType = PlayData.RolePlayType.Normal;
                    break;
                default:
                    playData.SelectedCategory = PlayData.Category.Non;
                    playData.SelectedTrainingType = PlayData.TrainingType.Non;
                    break;
            }
        }

        /// <summary>
        /// Reads PlayGameId, so it must run after SetPlayData has set that to the content ID.
        /// </summary>
        static void SetSayIt(PlayData.SayItType type)
        {
            PlayData playData = PlayData.Instance;
            playData.SelectedCategory = PlayData.Category.Training;
            playData.SelectedTrainingType = PlayData.TrainingType.SayIt;
            playData.SelectedSayItType = type;
            // 出題はパックの中の問題（辞書）すべて
            playData.PlayGameInfo.questionInfo.questionList = DataManager.Instance.GetSayItQuestions(playData.PlayGameId);
        }

        /// <summary>
        /// 内容ごとのシーン
        /// </summary>
        public static SceneChanger.Scene GetScene(ContentCase contentCase)
        {
            // Must agree with SetPlayData. The four role-play cases share one scene, and every
            // case without its own entry, including all say-it kinds, goes to the SayIt scene.
            switch (contentCase)
            {
                case ContentCase.INTRODUCTION:
                case ContentCase.ROLEPLAYING:
                case ContentCase.INTERVIEW:
                case ContentCase.SIMULATION:
                    return SceneChanger.Scene.RolePlay;
                // These game cases get their own scenes even though SetPlayData leaves their
                // category and training type as Non.
                case ContentCase.LIGHTNING:
                    return SceneChanger.Scene.LightningGame;
                case ContentCase.SENTENCESCRAMBLE:
                    return SceneChanger.Scene.SentenceGame;
                case ContentCase.PHONICSFESTIVAL:
                    return SceneChanger.Scene.PhonicsGame;
                case ContentCase.READING:
                    return SceneChanger.Scene.SpeachTrainingORG;
                default:
                    return SceneChanger.Scene.SayIt;
            }
        }
    }
}
