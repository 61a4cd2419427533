/*
 * Runs one Say It or speech-training screen: it sets up the UI, loads speech-recognition
 * dictionaries through JuliusManager and the VoiceRecognitionManager prefab, and attaches a
 * type-specific controller component whose play coroutine is stored in m_mainCoroutine. Start
 * wires the buttons and picks the flow. For Say It, StartSayIt shows the touch-to-start screen,
 * calls LoadJulius and then starts m_mainCoroutine, so LoadJulius must assign it first. The public
 * flags (isCountDown, isRecording, isSpeak, isNext, isSkip, isTimeOut) are set by this class and
 * can also be set from outside; Update reads them every frame to run the quiz timer and to enable
 * or disable the menu and sample-voice buttons. A session ends through GotoResult and EndSayIt,
 * through QuitSayIt after the retire prompt, or through FatalError when loading or dictionary
 * activation fails.
 */
using Project.Common;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ToolSystem.Gfx;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.IO;
using Project.Quest;
using Project.Home;
using Project.StudyHome;

namespace Project.Training
{
    public class SayItManager : PrefabObjectBase
    {
        /// <summary>
        /// Body sent to the retire API. StartSayIt fills id and lpt, SetRetirePart fills
        /// retirePart, and Quit sends it only in the non-organization, non-debug path.
        /// </summary>
        RetireRequest		m_retire				= new RetireRequest();			//!< リタイアAPI用のデータクラス

        /// <summary>
        /// RecordingButtonSetValid sets this to the inverse of its value argument, so it is true
        /// while the recording, model and playback buttons are locked. InitRecordingButton clears
        /// it. Outside Quiz, Update enables the menu and sample buttons as !isRecording, and
        /// RecordingButton_OnClick ignores presses while it is true.
        /// </summary>
        public bool			isRecording				= true;							//!< 録音中か
        public string		isSuccessString			= "";

        //---------------------------------------------------------
        // Say It用
        //---------------------------------------------------------
        [SerializeField] UguiInfoComponent m_upperSpeak;                            //!< 上の台詞の枠
        [SerializeField] UguiInfoComponent m_underSpeak;                            //!< 下の台詞の枠
        [SerializeField] UguiInfoComponent m_board;                                 //!< 回答ボード
        [SerializeField] UguiInfoComponent m_buttonSet;                             //!< 録音の先生ボタン
        [SerializeField] UguiInfoComponent m_sideMenu;                              //!< サイドメニュー
        [SerializeField] Text m_speekerName;                                        //!< 話者の名前
        [SerializeField] Text m_upperTalkTextEn;                                    //!< 上の英語の台詞部分
        [SerializeField] Text m_upperTalkTextJp;                                    //!< 上の日本語の台詞部分
        [SerializeField] Text m_underTalkText;                                      //!< 下の台詞部分
        [SerializeField] UguiInfoComponent m_menuButton;                            //!< メニューボタン
        [SerializeField] UguiInfoComponent m_retireButton;                          //!< リタイアボタン
        [SerializeField] UguiInfoComponent m_helpButton;                            //!< ヘルプボタン
        [SerializeField] UguiInfoComponent m_answerEffect;                          //!< 回答の演出テーブル
        [SerializeField] UguiInfoComponent m_timerTable;                            //!< 制限時間テーブル
        [SerializeField] Text m_timerText;                                          //!< 制限時間テキスト
        [SerializeField] UguiInfoComponent m_questionTable;                         //!< 問題テーブル
        [SerializeField] UguiInfoComponent m_questionImage;                         //!< 問題画像部分
        [SerializeField] Text m_questionText;                                       //!< 問題テキスト
        [SerializeField] UguiInfoComponent m_hintTable;                             //!< ヒントテーブル
        [SerializeField] Text m_hintText;                                           //!< ヒントテキスト
        [SerializeField] Text m_answerText;                                         //!< 回答の答え部分
        [SerializeField] UguiInfoComponent m_buttonSingleSampleVoice;               //!< 発音例単体ボタン
        /// <summary>
        /// Each list index is passed as btnIndex to SpeakExampleButton_OnClick, and
        /// PlaySampleVoiceChecking uses that index into m_questionDetailList. A button index
        /// therefore needs a matching parsed CSV row.
        /// </summary>
        [SerializeField] List<UguiInfoComponent> m_buttonDoubleSampleVoice;         //!< 発音例ペアボタン
        [SerializeField] List<UguiInfoComponent> m_buttonTripleSampleVoice;         //!< 発音例4つボタン
        [SerializeField] UguiInfoComponent m_eval;                                  //!< 評価用
        [SerializeField] UguiInfoComponent m_recordingButton;                       //!< 録音ボタン
        [SerializeField] UguiInfoComponent m_modelPlayButton;                       //!< お手本発音ボタン
        [SerializeField] UguiInfoComponent m_recordPlayButton;                      //!< 今回録音音声の再生ボタン
        public VoiceRecognitionManager m_voiceRecognitionManager;                   //!< 音声認識クラス
        /// <summary>
        /// Rebuilt by GetQuestionDetailsList each time a question CSV is read. Answer,
        /// PlaySampleVoiceChecking and the debug answer-count button all read it.
        /// </summary>
        private List<QuestionDetails> m_questionDetailList = new List<QuestionDetails>();               //!< 単語発音・英作文機能の詳細データリスト
        /// <summary>
        /// Holds the first row of the most recently parsed CSV. Model-voice playback, the
        /// character's spoken answer, the tail-margin setting and the single-row answer text all
        /// read it.
        /// </summary>
        private QuestionDetails m_questionDetails = new QuestionDetails();          //!< 単語発音・英作文機能の詳細データ
        /// <summary>
        /// Filled by LoadOriginalPackData with master rows whose category is 5. LoadJulius searches
        /// it by dictID when the type is TranslateWords.
        /// </summary>
        private List<SayItPackData> m_vocabularyPackDataList = new List<SayItPackData>();   //!< 単語発音機能のマスタデータリスト
        /// <summary>
        /// Filled by LoadOriginalPackData with master rows whose category is 6. LoadJulius searches
        /// it when the type is TranslateSentences.
        /// </summary>
        private List<SayItPackData> m_sentencePackDataList = new List<SayItPackData>();     //!< 英作文機能のマスタデータリスト

        /// <summary>
        /// Speech training sets it in Start, and LoadJulius sets it to the attached controller's
        /// play coroutine. StartSayIt starts it. EnabeleDictAndStartJulius stops it when a
        /// dictionary cannot be enabled, and FatalError sets it to null.
        /// </summary>
        IEnumerator m_mainCoroutine = null;                                         //!< メインコルーチン用
        SayItApiData isSayItApiData;                                                //!< API受信クラス
        LessonApiData isLessonApiData;                                              //!< API受信クラス

        /// <summary>
        /// Not a constant. SetTimeLimit overwrites it, InitializeCountDown shows it as the starting
        /// value, and Update subtracts the elapsed time from it.
        /// </summary>
        private float		TIME_LIMIT				= 10.0f;                        //!< 最大回答時間
        TextControl			m_textControl;                                          //!< テキストコントローラー

        /// <summary>
        /// MenuButton_OnClick and CloseMenu flip it. While it is true, the menu toggle keeps its
        /// validity, GotoResult closes the side menu, and LostFocusCheck does not resume the quiz
        /// countdown.
        /// </summary>
        bool				isMenuOpen				= false;                        //!< メニューが開いているか
        /// <summary>
        /// Seconds elapsed in the current countdown. InitializeCountDown resets it, and Update
        /// advances it only in frames where the countdown is active.
        /// </summary>
        float				m_deltaTime				= 0;                            //!< 時間

        /// <summary>
        /// Update advances the timer only while this is true, recognition is not in the Recognition
        /// status and no judgement is running. Pause, playback and answer handling switch it off
        /// and on.
        /// </summary>
        public bool			isCountDown				= false;                        //!< 制限時間が有効か
        /// <summary>
        /// Update sets this when the remaining time goes below zero, unless isNext is already set.
        /// WaitingForInput stops waiting on it, and Answer has the character speak the answer when
        /// it is set.
        /// </summary>
        public bool			isTimeOut				= false;                        //!< 制限時間が切れたか
        /// <summary>
        /// Used as a re-entry guard: ModelPlayButton_OnClick and RecordPlayButton_OnClick return
        /// early while a playback started by either one is still running.
        /// </summary>
        public bool			isPlayVoice				= false;                        //!< 男の子発音機能かどうか
        /// <summary>
        /// Check and Repeat wait on it together with isNext. In non-Quiz modes Update manages the
        /// menu and sample buttons only after it is set. CheckRepaetNext clears it.
        /// </summary>
        public bool			isSpeak					= false;                        //!< 解答したか
        public bool			isSuccess				= false;                        //!< 成功したか
        /// <summary>
        /// SkipButton_OnClick sets it only when the recognition status fits the mic mode. Update
        /// disables the menu and sample buttons while it is set, and WaitingForInput ends on it.
        /// </summary>
        public bool			isSkip					= false;                        //!< スキップ
        /// <summary>
        /// Set by NextButton_OnClick, which the Next-style skip button calls in Repeat, Check and
        /// speech training. It also stops Update from marking a timeout.
        /// </summary>
        public bool			isNext					= false;                        //!< ネクスト

        /// <summary>
        /// Start overwrites it with PlayGameId cast to int, so a value set through PackId before
        /// Start runs is replaced. LoadJulius uses it to choose the translation path and to load
        /// the asset bundle, and the voice lookups use it.
        /// </summary>
        int					m_packId				= -1;                           //!< パックID
        /// <summary>
        /// Changed in this class only through the DictId property. Together with m_packId it picks
        /// the voice clips in the playback methods.
        /// </summary>
        int					m_dictId				= -1;                           //!< 辞書ID
        int					m_questionNo			= -1;                           //!< 出題番号
        /// <summary>
        /// FailedProccess increments it after each failed answer. Once it reaches 3, the skip
        /// button switches to the purple status.
        /// </summary>
        int					m_failedCount			= 0;                            //!< 回答の失敗回数

        /// <summary>
        /// CreateFilter creates it only while it is null, and RemoveFilter destroys it and clears
        /// the reference, so at most one filter exists at a time.
        /// </summary>
        GameObject			m_blackFilter			= null;                         //!< メニュー開くとき表示するブラックフィルター
        /// <summary>
        /// True from the start of MenuButton until 0.2 seconds after it opens or closes the menu.
        /// Opening includes the wait for Pause. Menu presses during that time only reset the
        /// toggle.
        /// </summary>
        bool				m_isClick				= false;                        //!< クリックして他のボタン押下不可にするやつ

        /// <summary>
        /// Holds the result of PlayData.AddPhonemeCheck taken in Start. It is public so other code
        /// can read it.
        /// </summary>
        public bool			isPhonemeSend			= false;                        //!< フォニックス送信用のフラグ
        /// <summary>
        /// OnApplicationPause sets it when the app resumes. While it is true, Update does nothing
        /// but call LostFocusCheck, which clears it once recognition is back in a usable state.
        /// </summary>
        bool				isLostFocus				= false;
        /// <summary>
        /// Records whether recognition was in auto mode when the app was paused while it was
        /// running. LostFocusCheck retries StartJulius every frame until it succeeds.
        /// </summary>
        bool				isRestartJulius			= false;


        /// <summary>
        /// Divisor that turns PlayGameId into the Say It kind compared against sayItIDs. For
        /// example, 312345 / 100000 gives 3 in integer division.
        /// </summary>
        private const int	LESSON_ID_RATE			= 100000;						//!< レッスンIDからのマスター取得に使う値

        /// <summary>
        /// MenuButton sets it to true when the menu opens, and CloseMenuCommon passes it to
        /// ModelVoicePlayButtonSetValid when the menu closes.
        /// </summary>
        private bool		m_ModelVoicePlayButtonReturnValid	= false;			//!< お手本発音ボタンの有効無効再設定用

		/// <summary>
		/// Assigned by DebugScoreEditButton. Answer writes to it only when isDebugEvalEdit is set,
		/// the same flag that makes Start create that button.
		/// </summary>
		Text isDebugButtonText = null;	//!< 開発用回答成功デバッグボタン

        //!< フォント設定対象のSay It種別
        private int[] sayItIDs = new int[]
        {
            Font_Ctr.FNSC_READING,
            Font_Ctr.FNSC_PICTURE,
            Font_Ctr.FNSC_NUMBER,
            Font_Ctr.FNSC_PRONUNCIATION,
            Font_Ctr.FNSC_TRANSLATION_WORDS,
            Font_Ctr.FNSC_TRANSLATION_SENTENS,
            Font_Ctr.FNSC_TOEIC_QUIZ_1,
            Font_Ctr.FNSC_TOEIC_QUIZ_2,
        };

        #region プロパティー
        /// <summary>
        /// Reads and writes m_packId directly. Start overwrites the field with PlayGameId, so
        /// setting it only has a lasting effect after Start has run.
        /// </summary>
        public int PackId
        {
            get { return m_packId; }
            set { m_packId = value; }
        }
        /// <summary>
        /// The only way this class changes m_dictId. The value is used only to look up voice clips,
        /// so it must match the current question before any playback.
        /// </summary>
        public int DictId
        {
            get { return m_dictId; }
            set { m_dictId = value; }
        }
        #endregion

        /// <summary>
        /// One row of the pack master that LoadOriginalPackData parses. LoadJulius matches dictID
        /// to find the packID whose asset bundle and dictionary it loads. isFavorite is not filled
        /// by that parser.
        /// </summary>
        public class SayItPackData
        {
            public int uniqueID;
            public int category;
            public string english = string.Empty;
            public string japanese = string.Empty;
            public int dictID	= 0;
            public int packID	= 0;
            public bool isFavorite = false;
        }

        /// <summary>
        /// 回答演出の種類
        /// </summary>
        public enum AnswerType
        {
            /// <summary>
            /// Answer builds animation names from these values, so "go_in_k0" plus Incorrect (5)
            /// becomes "go_in_k05". Only CorrectAns, IncorrectAns and Answer fill the answer text,
            /// and only CorrectAns and Correct play the correct sound.
            /// </summary>
            CorrectAns = 1,
            IncorrectAns = 2,
            Answer = 3,
            Correct = 4,
            Incorrect = 5,
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OptionSetting()
        {
            // Starts the menu toggle in its on state. MenuButton_OnClick, CloseMenu and the click
            // lock later set it from isMenuOpen.
            m_menuButton.GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// フォーカス制御
        /// </summary>
        /// <param name="pauseStatus"></param>
        void OnApplicationPause(bool pauseStatus)
        {
            // Unity calls this with true when the app pauses and false when it resumes. Nothing is
            // done while recognition has not started or is still initializing.
            if(JuliusManager.GetStatus() == JuliusManager.Status.None ||
                JuliusManager.GetStatus() == JuliusManager.Status.Initialize)
            {
                return;
            }

            if(pauseStatus)
            {
                // Only a running or recognizing engine is stopped. isJudge is cleared so Update
                // does not treat an unfinished judgement as active, and isRestartJulius remembers
                // whether recognition has to be restarted automatically.
                if(JuliusManager.GetStatus() == JuliusManager.Status.Start ||
                    JuliusManager.GetStatus() == JuliusManager.Status.Recognition)
                {
                    JuliusManager.Instance.Stop(false);
                    m_voiceRecognitionManager.isJudge = false;

                    isRestartJulius = m_voiceRecognitionManager.isAutoMode;
                }
            }
            else
            {
                // When recognition has to restart, the mic stays in the waiting state and the menu
                // and sample buttons stay off until LostFocusCheck sees the engine running.
                // isLostFocus is set on every resume so Update hands control to LostFocusCheck.
                if(isRestartJulius)
                {
                    m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);
                    MenuButtonSetValid(false);
                    SampleVoiceButtonSetValid(false);
                }

                isLostFocus = true;
            }
        }

        /// <summary>
        /// テキストのフォント設定
        /// </summary>
        private void SetFontStatus()
        {
            // The Say It kind is found by a linear search of sayItIDs. If no entry matches,
            // sayItTextID stays 0 and that 0 is passed to every SetFontParam call below.
            int sayItSelectID = (int)PlayData.Instance.PlayGameId / LESSON_ID_RATE;
            int sayItTextID = 0;
            for (int i = 0; i < sayItIDs.Length; i++)
            {
                if (sayItSelectID == sayItIDs[i])
                {
                    sayItTextID = sayItIDs[i];
                    break;
                }
            }
            Font_Ctr.Instance.SetFontParam(this.m_speekerName, sayItTextID, Font_Ctr.LOC_UP_WINDOW_NAME);
            Font_Ctr.Instance.SetFontParam(this.m_upperTalkTextEn, sayItTextID, Font_Ctr.LOC_UP_WINDOW_ENG);
            Font_Ctr.Instance.SetFontParam(this.m_upperTalkTextJp, sayItTextID, Font_Ctr.LOC_UP_WINDOW_JPN);
            Font_Ctr.Instance.SetFontParam(this.m_answerText, sayItTextID, Font_Ctr.LOC_DOWN_ANSWER);
            Font_Ctr.Instance.SetFontParam(this.m_timerText, sayItTextID, Font_Ctr.LOC_BOARD_TIME);
            Font_Ctr.Instance.SetFontParam(this.m_hintText, sayItTextID, Font_Ctr.LOC_BOARD_HINT);
            // The picture type returns before the question-text font is set; every other kind,
            // including an unmatched 0, also sets the question-text font.
            if (sayItTextID == Font_Ctr.FNSC_PICTURE)
            {
                return;
            }
            Font_Ctr.Instance.SetFontParam(this.m_questionText, sayItTextID, Font_Ctr.LOC_BOARD_Q_TEXT);
        }
        private void Start()
        {
            // Passing true includes inactive children. Every Text whose object name contains "jpn"
            // gets the same fixed color through its UguiInfoComponent view, which assumes each
            // such Text also has that component.
            Text[] jpnText = this.GetComponentsInChildren<Text>(true);
            foreach (var text in jpnText)
            {
                if (text.name.Contains("jpn"))
                {
                    text.GetComponent<UguiInfoComponent>().View.Col = new Color(69 / 255.0f, 56 / 255.0f, 55 / 255.0f, 1);
                }
            }

            // The API components are added at runtime. EndSayIt uses them for the end call and
            // Quit uses them for the retire call.
            isSayItApiData = gameObject.AddComponent<SayItApiData>();
            isLessonApiData = gameObject.AddComponent<LessonApiData>();

            // Turning off multi-touch means only one pointer is handled, so two buttons cannot be
            // pressed in the same touch.
            Input.multiTouchEnabled = false;

            // The current game id becomes the pack id, and the previous game result is cleared
            // before the error entries that loading may add.
            m_packId = (int)PlayData.Instance.PlayGameId;
            PlayData.Instance.GameResultClear();

            ModelManager.Init();
            // Every GetComponent<AudioSource>() in the playback methods depends on this component
            // being added here.
            gameObject.AddComponent<AudioSource>();

            // The mic layout is given the sibling index of the menu button's parent.
            // SetSiblingIndex moves that parent one place later, so the mic layout is drawn just
            // beneath it.
            var micRoot = ResourceAccessor.GetPrefab("oth_common_tex_mic_layout_root", transform);
            micRoot.transform.SetSiblingIndex(m_menuButton.transform.parent.transform.GetSiblingIndex());
            m_voiceRecognitionManager = micRoot.GetComponent<VoiceRecognitionManager>();
            m_voiceRecognitionManager.SetMainObject(gameObject);
            // Runs calllback_MicModeChange whenever the recognition manager switches between auto
            // and push mode, so the tail margin and long-input rejection follow the mode.
            m_voiceRecognitionManager.Callback_MicModeChange = calllback_MicModeChange;

            m_menuButton.GetComponent<LayoutUGUIToggle>().onClick.AddListener(() => { MenuButton_OnClick(); });
            m_retireButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { RetireButton_OnClick(); });
            m_helpButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { HelpButton_OnClick(); });
            m_recordingButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { RecordingButton_OnClick(); });
            m_modelPlayButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { ModelPlayButton_OnClick(); });
            m_recordPlayButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { RecordPlayButton_OnClick(); });

            m_modelPlayButton.GetComponent<LayoutUGUIButton>().IsExit = false;  //押下状態ではない場合に戻すかどうかをなくす
            m_modelPlayButton.GetComponent<LayoutUGUIButton>().IsValidTouch = true;

            m_voiceRecognitionManager.AddValidButton(m_menuButton.gameObject);
            m_voiceRecognitionManager.AddValidButton(m_retireButton.gameObject);
            m_voiceRecognitionManager.AddValidButton(m_helpButton.gameObject);

            // 録音ボタン押したとき
            var eventTrigger = m_voiceRecognitionManager.pushButton.gameObject.AddComponent<EventTrigger>();
            // A PointerDown entry fires on press, not release. The mic push button therefore
            // forwards the press to SpeakButton_OnPointerDown as soon as it is touched.
            var eventPointerDown = new EventTrigger.Entry();
            eventPointerDown.eventID = EventTriggerType.PointerDown;
            eventPointerDown.callback.AddListener((x) => { SpeakButton_OnPointerDown(x); });
            eventTrigger.triggers.Add(eventPointerDown);

            // 発音例ボタン
            m_buttonSingleSampleVoice.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { SpeakExampleButton_OnClick(0); });
            m_voiceRecognitionManager.AddValidButton(m_buttonSingleSampleVoice.gameObject);
            // Each loop copies i into idx. All closures share the single for-loop variable, so
            // without the copy every button would pass the final Count.
            for (int i = 0; i < m_buttonDoubleSampleVoice.Count; i++)
            {
                var idx = i;
                m_buttonDoubleSampleVoice[i].GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { SpeakExampleButton_OnClick(idx); });
                m_voiceRecognitionManager.AddValidButton(m_buttonDoubleSampleVoice[i].gameObject);
            }
            for (int i = 0; i < m_buttonTripleSampleVoice.Count; i++)
            {
                var idx = i;
                m_buttonTripleSampleVoice[i].GetComponent<LayoutUGUIButton>().onClick.AddListener(() => { SpeakExampleButton_OnClick(idx); });
                m_voiceRecognitionManager.AddValidButton(m_buttonTripleSampleVoice[i].gameObject);
            }

            //INIT
            m_speekerName.text = "";
            // All talk, question, hint and timer texts start empty, and SetFontStatus then applies
            // the font settings for the current game id.
            m_upperTalkTextEn.text = "";
            m_upperTalkTextJp.text = "";
            m_underTalkText.text = "";
            m_questionText.text = "";
            m_hintText.text = "";
            m_timerText.text = "";
            SetFontStatus();

            //画像の初期化
            m_questionImage.View.CenterX = -240;
            m_questionImage.View.CenterY = -160;

            // Stores the result of PlayData.AddPhonemeCheck once per session.
            isPhonemeSend = PlayData.Instance.AddPhonemeCheck();

            // Speech training attaches its own controller, binds the recognition judgement to that
            // controller's judge coroutine and starts its StartSpeachTraining coroutine.
            // StartSayIt and LoadJulius are not used in this branch.
            if (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SpeachTraining)
            {
                if (PlayData.Instance.isOrganization)
                {
                    var control = gameObject.AddComponent<SpeachTrainingControllerORG>();
                    // m_mainCoroutine is assigned here, but in this branch this class does not
                    // start it. Only StartSayIt starts it, and StartSayIt runs only in the Say It
                    // branch.
                    m_mainCoroutine = control.PlaySpeachTraining();
                    SetJuliusJudge(() =>
                    {
                        StartCoroutine(control.SpeachTraininigJuliusJudge());
                    });

                    StartCoroutine(control.StartSpeachTraining());

                    // In debug builds, the voice-level editor gets two callbacks. The first pauses
                    // recognition. The second reinitializes the controller, re-enables the
                    // dictionary at the current index, re-arms the countdown in Quiz and restarts
                    // recognition.
                    if (PlayData.Instance.isDebugBuild)
                    {
                        PlayData.Instance.DebugJuliusVoiceLevelEdit(() =>
                        {
                            StartCoroutine(Pause());
                        }, () =>
                        {
                            control.DebugJuliusVoiceLevelInit();
                            JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_voiceRecognitionManager.GetJuliusIndex()]);
                            if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
                            {
                                isCountDown = true;
                            }
                            ReStartJulius();
                        });
                    }
                }
                else
                {
                    // The same setup as the organization branch above, using the standard
                    // speech-training controller.
                    var control = gameObject.AddComponent<SpeachTrainingController>();
                    m_mainCoroutine = control.PlaySpeachTraining();
                    SetJuliusJudge(() =>
                    {
                        StartCoroutine(control.SpeachTraininigJuliusJudge());
                    });

                    StartCoroutine(control.StartSpeachTraining());

                    if (PlayData.Instance.isDebugBuild)
                    {
                        PlayData.Instance.DebugJuliusVoiceLevelEdit(() =>
                        {
                            StartCoroutine(Pause());
                        }, () =>
                        {
                            control.DebugJuliusVoiceLevelInit();
                            JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_voiceRecognitionManager.GetJuliusIndex()]);
                            if(PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
                            {
                                isCountDown = true;
                            }
                            ReStartJulius();
                        });
                    }
                }
            }
            else
            {
                // Say It does all loading inside StartSayIt, which ends by starting the controller
                // coroutine that LoadJulius selects.
                StartCoroutine(StartSayIt());

                if (PlayData.Instance.isDebugBuild)
                {
                    PlayData.Instance.DebugJuliusVoiceLevelEdit(() =>
                    {
                        StartCoroutine(Pause());
                    }, () => 
                    {
                        // The debug restart runs LoadJulius again, which adds another controller
                        // component and replaces m_mainCoroutine before the dictionary is
                        // re-enabled.
                        LoadJulius();
                        JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_voiceRecognitionManager.GetJuliusIndex()]);
                        if(PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
                        {
                            isCountDown = true;
                        }
                        ReStartJulius();
                    });
                }
            }

            // The mic always starts in the waiting state; the flows above and the button handlers
            // move it on.
            m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);

            // Adds the debug score and answer-count buttons when score editing is on;
            // DebugScoreEditButton checks the same flag again.
            if (PlayData.Instance.isDebugEvalEdit)
                DebugScoreEditButton();
        }

        /// <summary>
        /// タッチして始めて下さいを表示
        /// </summary>
        /// <returns></returns>
        public IEnumerator ShowTouchToStart()
        {
            // The menu and sample buttons are disabled first so nothing can be pressed while the
            // touch-to-start layer is up.
            MenuButtonSetValid(false);
            SampleVoiceButtonSetValid(false);

            //タッチして始めて下さいを表示
            GameObject touch = ResourceAccessor.GetPrefab("root_touch_to_start_layout_root", transform);

            // The help popup opens only when help redisplay for entry 2 is false; HelpProccess
            // opens the same entry. The EventSystem is off while the touch animation plays and the
            // popup is open, which blocks all UI input, and is turned back on afterwards.
            if (PlayData.Instance.GetHelpRedisplay(2) == false)
            {
                FindObjectOfType<EventSystem>().enabled = false;
                //タッチして始めて下さいが消えるまで待つ
                TouchToStartController touchToStart = touch.GetComponent<TouchToStartController>();
                while (touchToStart.IsPlaying()) yield return null;

                //ヘルプ表示
                PopupManager.GetHowToPlayPopup(2);
                //ポップアップが消えるまで待つ
                while (PopupManager.IsExistPopUp()) yield return null;
                FindObjectOfType<EventSystem>().enabled = true;

            }
            while (touch != null) yield return null;
        }

        #region ボタン押下 関数
        /// <summary>
        /// 録音ボタン押下
        /// </summary>
        /// <param name="EventData"></param>
        void SpeakButton_OnPointerDown(BaseEventData EventData)
        {
            // A press is forwarded only in push mode while the buttons are unlocked; in auto mode,
            // or while isRecording is true, the press on the mic button does nothing here.
            var evendata = EventData as PointerEventData;
            //録音状態でない = disableになっているとき
            if (!isRecording && !m_voiceRecognitionManager.isAutoMode)
            {
                //押したボタンだけ下にする
                var LayoutUGUIButton = m_recordingButton.GetComponent<LayoutUGUIButton>();
                // The local recording button receives the pointer so it shows its pressed look.
                // Invoking onClick then runs RecordingButton_OnClick, whose isRecording guard
                // passes here. That call restarts recognition and locks the buttons.
                LayoutUGUIButton.OnPointerDown(evendata);

                //録音ボタンの見た目とかを変える
                LayoutUGUIButton.onClick.Invoke();

                //ここから録音ボタンに変化
                m_voiceRecognitionManager.pushButton.GetComponent<LayoutUGUIButton>().OnPointerDown(evendata);
                // After the local button is updated, the press is passed to the mic push button
                // and to the recognition manager's own handler.
                m_voiceRecognitionManager.SpeakButton_OnPointerDown();
            }
        }

        /// <summary>
        /// 録音ボタン押圧後状態移行
        /// </summary>
        public void ChangeMicStatusPrePush()
        {
            // The pre_push mic state is used only in push mode; auto mode keeps whatever status
            // the recognition manager has set.
            if(!m_voiceRecognitionManager.isAutoMode)
            {
                m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.pre_push);
            }
        }

        /// <summary>
        /// 制限時間とボタン状態の更新
        /// </summary>
        void Update()
        {
            // After a resume, this frame belongs to LostFocusCheck alone, so neither the timer nor
            // the button states change until recognition is restored.
            if(isLostFocus)
            {
                LostFocusCheck();
                return;
            }

            //Quizでメニュー開いてない
            if(isCountDown && 
                JuliusManager.GetStatus() != JuliusManager.Status.Recognition &&
                !m_voiceRecognitionManager.isJudge)
            {
                // Remaining time is TIME_LIMIT minus the elapsed time. With a limit of 10 and
                // 3.456 seconds elapsed, the label shows "6.54" because of the "f2" format.
                m_deltaTime += Time.deltaTime;
                // Once the elapsed time passes the limit, the label is pinned to "0" and the
                // countdown stops, so this branch runs only once per countdown.
                if ((TIME_LIMIT - m_deltaTime) < 0)
                {
                    m_timerText.text = "0";
                    // A Next press that came first wins, so no timeout is recorded when isNext is
                    // already set.
                    if (!isNext)
                        isTimeOut = true;
                    isCountDown = false;
                }
                else
                {
                    m_timerText.text = (TIME_LIMIT - m_deltaTime).ToString("f2");
                }
            }

            //押下状態でもメニュー展開中でもない・Quiz以外
            if (PlayData.Instance.SelectedSayItMode != PlayData.SayItMode.Quiz)
            { 
                // Outside Quiz, the menu and sample buttons follow !isRecording, and only after an
                // answer has been spoken. The rest of Update applies to Quiz only.
                if(isSpeak)
                {
                    MenuButtonSetValid(!isRecording);
                    SampleVoiceButtonSetValid(!isRecording);
                }
                return;
            }

            //Quiz
            //ジャッジ中orminigameの場合
            if (JuliusManager.GetStatus() == JuliusManager.Status.Recognition ||
                m_voiceRecognitionManager.isJudge)
            {
                // During recognition or judging, the menu and sample buttons are off. Judging also
                // stops the countdown, so the time it takes is not charged to the player.
                MenuButtonSetValid(false);
                if(m_voiceRecognitionManager.isJudge)
                {
                    isCountDown = false;
                }
                SampleVoiceButtonSetValid(false);
                return;
            }

            //スキップ中
            if (isSkip)
            {
                // While a skip is pending, all menu and sample buttons stay off until the
                // controller handles it.
                MenuButtonSetValid(false);
                SampleVoiceButtonSetValid(false);
                return;
            }

            //auto
            if(m_voiceRecognitionManager.isAutoMode)
            {
                // In auto mode, the menu and sample buttons are usable exactly while the quiz
                // timer is running.
                MenuButtonSetValid(isCountDown);
                SampleVoiceButtonSetValid(isCountDown);
            }
            else//push
            {
                // In push mode, the Start status means the engine is waiting for or taking input,
                // so the menu and sample buttons stay off.
                if(JuliusManager.GetStatus() == JuliusManager.Status.Start)
                {
                    MenuButtonSetValid(false);
                    SampleVoiceButtonSetValid(false);
                }
                else
                {
                    MenuButtonSetValid(isCountDown);
                    SampleVoiceButtonSetValid(isCountDown);
                }
            }
        }

        /// <summary>
        /// フォーカス外れた時
        /// </summary>
        private void LostFocusCheck()
        {
            // While a restart is pending, only the restart is attempted, once per frame. The later
            // branches run in the frames after StartJulius reports success.
            if(isRestartJulius)
            {
                // StartJulius returns false while the engine cannot start yet; the flag stays set
                // so the next frame tries again.
                if(JuliusManager.Instance.StartJulius())
                {
                    Debug.Log("Juliusの起動開始");
                    isRestartJulius = false;
                }
            }
            else
            {
                //Autoの場合
                if(m_voiceRecognitionManager.isAutoMode)
                {
                    // In auto mode, recovery waits until the engine reports Start. The mic is then
                    // put back into auto, and in Quiz the buttons and the timer come back.
                    if(JuliusManager.GetStatus() == JuliusManager.Status.Start)
                    {
                        m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.auto);

                        //クイズならタイマー再開
                        if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
                        {
                            MenuButtonSetValid(true);
                            SampleVoiceButtonSetValid(true);
                            // The countdown resumes only with the menu closed; CloseMenuCommon
                            // resumes it when the menu closes.
                            if(!isMenuOpen)
                                isCountDown = true;
                        }

                        isLostFocus = false;
                    }
                    else//認識中（結果判定中？）
                    {
                        // When the engine is not yet in Start, Repeat and Check stop waiting at
                        // once. Quiz keeps calling this every frame until Start is reached.
                        if(PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Repeat ||
                            PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Check)
                        {
                            isLostFocus = false;
                        }
                    }
                }
                else//Pushの場合
                {
                    // In push mode, recovery is immediate. The mic returns to push, the menu and
                    // sample buttons are enabled, and the quiz timer resumes unless the menu is
                    // open.
                    m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.push);
                    MenuButtonSetValid(true);
                    SampleVoiceButtonSetValid(true);
                    isLostFocus = false;

                    //クイズならタイマー再開
                    if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz && !isMenuOpen)
                    {
                        isCountDown = true;
                    }
                }
            }
        }
        #region 初期化処理
        /// <summary>
        /// Say Itの初期化処理
        /// </summary>
        /// <returns></returns>
        IEnumerator StartSayIt()
        {
            // The speech count is reset, and the retire request gets the pack id and the mode
            // before anything can trigger a retire.
            PlayData.Instance.SpeechCount = 0;

            m_retire.id = m_packId;
            m_retire.lpt = (int)PlayData.Instance.SelectedSayItMode;

            // The background is set first and placed as first sibling, then the entry animation
            // shows the board, talk box and side menu.
            SetBackGround();

            EnterAnimation();

            // voice recognitionオブジェクトセット
            if (PlayData.Instance.isOrganization)
            {
                // Both branches build the same character image, only with different model keys. It
                // goes to child index 2, in front of the background, and its reference is handed
                // to the recognition manager.
                GameObject img = ModelManager.LoadAndCreateTexture("EmmyTeacher", "");
                img.transform.SetParent(transform, false);
                img.transform.SetSiblingIndex(2);
                img.transform.localPosition = new Vector3(-240, -150, 0);
                m_voiceRecognitionManager.m_charImageObjects = null;
                m_voiceRecognitionManager.m_charImageObjects = img;
                ModelManager.ChangeAnimation("EmmyTeacher", "F01W01");
            }
            else
            {
                GameObject img = ModelManager.LoadAndCreateTexture("Emmy", "");
                img.transform.SetParent(transform, false);
                img.transform.SetSiblingIndex(2);
                img.transform.localPosition = new Vector3(-240, -150, 0);
                m_voiceRecognitionManager.m_charImageObjects = null;
                m_voiceRecognitionManager.m_charImageObjects = img;
                ModelManager.ChangeAnimation("Emmy", "F01W01");
            }

            //候補回転させるやつ
            m_voiceRecognitionManager.MicOnOffButton_Init(); 

            // Loading waits for the touch-to-start layer to be gone. LoadJulius must run before
            // the next line, because it assigns the controller coroutine that is started there.
            yield return ShowTouchToStart();
            //使用辞書のロード
            LoadJulius();

            StartCoroutine(m_mainCoroutine);

        }

        /// <summary>
        /// Loads the recognition dictionaries for every question and attaches the controller for
        /// the selected type. The translation packs go through the pack master; all other packs go
        /// through one asset bundle and one dictionary-list load. On failure it records an error
        /// and shows a popup whose callback is FatalError.
        /// </summary>
        private void LoadJulius()
        {
            //ロードする辞書リストを取得
            List<int> loadDictionarys = new List<int>();
            // One entry per question in question order. Duplicates are kept, and the count is
            // later compared with the number of dictionaries actually loaded.
            foreach(Question question in PlayData.Instance.PlayGameInfo.questionInfo.questionList)
            {
                loadDictionarys.Add(question.dictionaryId);
            }

            // The translation path is taken only for the two pack ids checked here and only with
            // the TranslateWords or TranslateSentences type; every other combination uses the
            // single-pack path.
            bool isJpnFlg = false;
            if(PlayData.Instance.SelectedSayItType == PlayData.SayItType.TranslateWords || PlayData.Instance.SelectedSayItType == PlayData.SayItType.TranslateSentences)
            {
                if( m_packId == 905001 || m_packId == 906001)
                {
                    isJpnFlg = true;
                }
            }

            if (isJpnFlg)
            {
                // 読込AssetBundle
                LoadOriginalPackData();

                // isSuccessLoad starts false, so an empty question list never enters the loop and
                // ends in the error branch below.
                bool isSuccessLoad = false;
                List<SayItPackData> packDatas = null;
                JuliusManager.Instance.Initialize();

                // For each dictionary id, the first master row with that dictID gives the pack
                // whose asset bundle and dictionary are loaded, and the first question using that
                // dictionary gets its packId replaced with that pack. The loop stops at the first
                // id with no row or at the first failed dictionary load.
                foreach (int dictId in loadDictionarys)
                {
                    if(PlayData.Instance.SelectedSayItType == PlayData.SayItType.TranslateWords)
                    {
                        packDatas = m_vocabularyPackDataList.Where(x => x.dictID == dictId).ToList();
                    }
                    else if(PlayData.Instance.SelectedSayItType == PlayData.SayItType.TranslateSentences)
                    {
                        packDatas = m_sentencePackDataList.Where(x => x.dictID == dictId).ToList();
                    }

                    //packIDを取得
                    if (packDatas.Count <= 0)
                        break;

                    //assetbundleをロード
                    DataManager.Instance.LoadSayItAssetBundle(packDatas[0].packID);

                    isSuccessLoad = m_voiceRecognitionManager.LoadJuliusDictionary(packDatas[0].packID, dictId);
                    if (!isSuccessLoad)
                        break;

                    //packIDを入れ替え
                    PlayData.Instance.PlayGameInfo.questionInfo.questionList.Where(x => x.dictionaryId == dictId).ToList()[0].packId = packDatas[0].packID;
                }

                // The loaded count must equal the requested count. With three requested ids and
                // only two loaded, loading is treated as failed even if the last load reported
                // success.
                if (loadDictionarys.Count != JuliusManager.Instance.GetLoadDictionarys.Count)
                {
                    // 辞書の読み込み数と進度に差異がある場合は失敗とする
                    isSuccessLoad = false;
                }

                // All loaded dictionaries start disabled; EnabeleDictAndStartJulius later enables
                // only the one at the recognition manager's current index.
                if (isSuccessLoad)
                {
                    for (int i = 0; i < JuliusManager.Instance.GetLoadDictionarys.Count; i++)
                    {
                        JuliusManager.Instance.DisableDictionary(JuliusManager.Instance.GetLoadDictionarys[i]);
                    }
                    var control = gameObject.AddComponent<SayItBasicController>();
                    m_mainCoroutine = control.PlaySayItBasic();
                    SetJuliusJudge(() =>
                    {
                        StartCoroutine(control.BasicJuliusJudge());
                    });
                }
                else
                {
                    // The error entry is the question number paired with 1, and FatalError runs
                    // from the popup callback to release recognition and leave the scene.
                    int[] errorId = { m_questionNo, 1 };
                    PlayData.Instance.GameResult.errorList.Add(errorId);
                    PopupManager.ShowErrorPopup("Julius辞書の読込に失敗しました。", FatalError);
                }
            }
            else
            {
                //オフライン用
                if(PlayData.Instance.isDebugMemory)
                {
                    // With the memory debug flag, memory use is logged before and after the
                    // dictionary load.
                    Debug.Log("SayIt Load Memory Start: " + PlayData.Instance.GetMemory());
                }

                
                // 使用マスタに対するassetbundleをロード
                DataManager.Instance.LoadSayItAssetBundle(m_packId);

                // The whole dictionary list is loaded for m_packId in one call. On failure the
                // same error entry and popup are produced, and no controller is attached.
                if (!m_voiceRecognitionManager.LoadJuliusDictionary(m_packId, loadDictionarys))
                {
                    int[] errorId = { m_questionNo, 1 };
                    PlayData.Instance.GameResult.errorList.Add(errorId);
                    PopupManager.ShowErrorPopup("Julius辞書の読込に失敗しました。", FatalError);
                    return;
                }
            
            

            if(PlayData.Instance.isDebugMemory)
            {
                Debug.Log("SayIt Load Memory Julius: " + PlayData.Instance.GetMemory());
            }

            // The type switch runs only in the single-pack path. The translation path attaches
            // SayItBasicController itself, and any other training type only logs.
            if (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SayIt)
            {
                Debug.Log(PlayData.Instance.SelectedSayItType.ToString() + " / " + PlayData.Instance.SelectedSayItMode + " 開始");
                switch (PlayData.Instance.SelectedSayItType)
                {
                    // The five basic types share one controller and one judge coroutine; the other
                    // types each get their own pair below.
                    case PlayData.SayItType.WhatsThis:
                    case PlayData.SayItType.Numbers:
                    case PlayData.SayItType.Pronunciation:
                    case PlayData.SayItType.TranslateWords:
                    case PlayData.SayItType.TranslateSentences:
                        {
                            var control = gameObject.AddComponent<SayItBasicController>();
                            m_mainCoroutine = control.PlaySayItBasic();
                            SetJuliusJudge(() =>
                            {
                                StartCoroutine(control.BasicJuliusJudge());
                            });
                        }
                        break;
                    case PlayData.SayItType.DescribeThePictures:
                        {
                            var control = gameObject.AddComponent<SayItDescribeThePicturesController>();
                            m_mainCoroutine = control.PlaySayItDescribeThePictures();
                            SetJuliusJudge(() =>
                            {
                                StartCoroutine(control.DescribeThePicturesJuliusJudge());
                            });
                        }
                        break;
                    case PlayData.SayItType.GiveExamples:
                        {
                            var control = gameObject.AddComponent<SayItGiveExamplesController>();
                            m_mainCoroutine = control.PlayGiveExamples();
                            SetJuliusJudge(() =>
                            {
                                StartCoroutine(control.GiveExamplesProcess());
                            });
                        }
                        break;
                    case PlayData.SayItType.TOEICQuiz:
                        {
                            var control = gameObject.AddComponent<SayItToeicQuizController>();
                            m_mainCoroutine = control.PlayToeicQuiz();
                            SetJuliusJudge(() =>
                            {
                                StartCoroutine(control.ToeicQuizJuliusJudge());
                            });
                        }
                        break;
                    // With no type set, no controller is attached and m_mainCoroutine keeps its
                    // previous value.
                    default:
                        Debug.Log("プレイするSay Itの種類がセットされていない");
                        break;
                }

            }
            else
            {
                Debug.Log("意図しない遷移");
            }
            }

        }
        #endregion

        #endregion

        #region ビジネスロジック
        /// <summary>
        /// 制限時間を設定
        /// </summary>
        /// <param name="limit">制限時間」</param>
        public void SetTimeLimit(float limit)
        {
            // The new limit affects the next InitializeCountDown and is read by Update every
            // frame, so changing it mid-countdown moves the timeout.
            TIME_LIMIT = limit;
        }

        /// <summary>
        /// Juliusによるジャッジ処理のセット
        /// </summary>
        /// <param name="action">ジャッジ処理から呼ばれるアクション</param>
        public void SetJuliusJudge(UnityAction action)
        {
            // The recognition manager invokes this action when a judgement is due; each controller
            // passes a lambda that starts its own judge coroutine.
            m_voiceRecognitionManager.SetJudgeAction(action);
        }

        /// <summary>
        /// リタイア箇所のセット
        /// </summary>
        /// <param name="partNo"></param>
        public void SetRetirePart(int partNo)
        {
            // The retire part is stored on the request that Quit sends when the player retires.
            m_retire.retirePart = partNo;
        }

        /// <summary>
        /// 辞書のインデックス(正解の辞書のインデックス)をセット
        /// </summary>
        /// <param name="idx">インデックス</param>
        public void SetJuliusDictIndex(int idx)
        {
            // The index selects the dictionary in JuliusManager's loaded list that
            // EnabeleDictAndStartJulius enables next.
            m_voiceRecognitionManager.SetDictIndex(idx);
        }
        
        /// <summary>
        /// juliusの辞書インデックスを取得
        /// </summary>
        /// <returns>辞書インデックス</returns>
        public int GetJuliusDictIndex()
        {
            return m_voiceRecognitionManager.GetJuliusIndex();
        }

        /// <summary>
        /// 先生の台詞をセット
        /// </summary>
        /// <param name="name">話者の名前</param>
        /// <param name="enText">英語文</param>
        /// <param name="jpText">日本語文</param>
        public void SetCharSentence(string name, string enText, string jpText)
        {
            // Fills the upper talk box: the speaker name, the English line and the Japanese line.
            m_speekerName.text = name;
            m_upperTalkTextEn.text = enText;
            m_upperTalkTextJp.text = jpText;
        }

        /// <summary>
        /// 問題の内容をセット
        /// </summary>
        public IEnumerator SetQuestionType(int packId, int dictId, Question question)
        {
            // The hint is set first. A question with an image id above 0 shows the image and waits
            // for it to load; otherwise non-empty question text is shown. With neither, an error
            // popup is shown and this waits until it closes.
            SetHintText(question.hintText);

            //画像がある場合は画像を表示
            if (question.imageId > 0)
            {
                yield return ShowQuestionImage(packId, dictId, question.imageId);
            }
            else if (!String.IsNullOrEmpty(question.questionText))//文章表示可能な場合
            {
                ShowQuestionText(question.questionText);
            }
            else//どちらも取得できていない場合
            {
                PopupManager.ShowErrorPopup("出題内容が取得できませんでした。", PopupManager.ReleasePopup);
                while (PopupManager.IsExistErrorPopUp())
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// 問題画像を表示する
        /// </summary>
        /// <returns></returns>
        public IEnumerator ShowQuestionImage(int packId, int dictId, int imageId)
        {
            ((AbsoluteLayout)m_questionTable.View).StartAllAnimGoStop("01");

            // A missing image shows an error popup and waits for it to close, then continues and
            // assigns the null texture anyway.
            var image = DataManager.Instance.GetSayItImage(packId, dictId, imageId.ToString());
            if (image == null)
            {
                PopupManager.ShowErrorPopup("画像(" + imageId.ToString() + ")が\n取得できませんでした。", PopupManager.ReleasePopup);
                while (PopupManager.IsExistErrorPopUp())
                {
                    yield return null;
                }
            }

            // The RawImage is added the first time an image is shown and reused after that.
            var rawImage = m_questionImage.gameObject.GetComponent<RawImage>();
            if (rawImage == null)
            {
                rawImage = m_questionImage.gameObject.AddComponent<RawImage>();
            }

            // The view goes to the wait state for one frame before the texture is swapped, then
            // plays its stop animation.
            m_questionImage.View.StartAnimGoStop("st_wait");
            yield return null;

            rawImage.texture = image;

            m_questionImage.View.StartAnimGoStop("st_wait", "st_stop");
        }

        /// <summary>
        /// 問題テキストを表示する
        /// </summary>
        /// <returns></returns>
        public void ShowQuestionText(string questionText)
        {
            ((AbsoluteLayout)m_questionTable.View).StartAllAnimGoStop("02");

            // Layout "02" shows the text variant of the question table, where "01" shows the image
            // variant.
            m_questionText.text = questionText;

        }

        /// <summary>
        /// ヒントを表示する
        /// </summary>
        /// <returns></returns>
        public void SetHintText(string hintText)
        {
            // Empty or null hint text hides the hint table with layout "00" and leaves the old
            // hint string in place.
            if (!String.IsNullOrEmpty(hintText))
            {
                ((AbsoluteLayout)m_hintTable.View).StartAllAnimGoStop("01");

                m_hintText.text = hintText;
            }
            else
            {
                ((AbsoluteLayout)m_hintTable.View).StartAllAnimGoStop("00");
            }
        }

        /// <summary>
        /// 正解不正解のアクションから、Juliusを停止し、辞書の切り替え、再度開始をする
        /// </summary>
        /// <param name="questionNo">問題番号</param>
        public bool EnabeleDictAndStartJulius(int questionNo, bool withAudioOutput = false)
        {
            bool success = false;

            //辞書を変更
            success = JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_voiceRecognitionManager.GetJuliusIndex()]);
            // When the dictionary cannot be enabled, the controller coroutine is stopped and the
            // session ends through FatalError, so recognition is not restarted.
            if (!success)
            {
                StopCoroutine(m_mainCoroutine);
                int[] errorId = { questionNo, 1 };
                PlayData.Instance.GameResult.errorList.Add(errorId);
                PopupManager.ShowErrorPopup("Julius辞書の有効化に失敗しました。", FatalError);
            }
            else
            {
                //Juliusをスタートさせる
                bool isAuto = PlayData.Instance.isVoiceRecognitionSwitchingEnabled;
                // The tail margin comes from m_questionDetails.answerEn, so GetQuestionDetailsList
                // should have run for the current question first. Both settings follow the
                // auto-switching flag.
                JuliusManager.Instance.ChangeTailmargin(m_questionDetails.answerEn, isAuto);
                JuliusManager.Instance.ChangeRejectLong(isAuto);

                ReStartJulius(withAudioOutput);
            }
            return success;
        }

        /// <summary>
        /// AssetBundlesフォルダからCSVデータのリストを取得する
        /// </summary>
        /// <param name="packId">パックID</param>
        /// <param name="dictId">辞書ID</param>
        /// <returns></returns>
        public List<QuestionDetails> GetQuestionDetailsList(int packId, int dictId)
        {
            // Reads the question CSV for the pack and dictionary, parses each line into fields,
            // keeps rows with exactly six fields as QuestionDetails, and stores the first kept row
            // in m_questionDetails.
            Debug.Log("PackId:" + packId + " DictId:" + dictId + " のcsvを取得");

            // The TextAsset is tested with Unity's object-to-bool conversion, so a missing or
            // destroyed asset takes the error branch.
            TextAsset questionCsv = DataManager.Instance.GetSayItText(packId, dictId);
            if(questionCsv)
            {
                List<List<string>> csvDatas = new List<List<string>>();
                //ここから読む
                StringReader reader = new StringReader(questionCsv.text);
                //フォニックス用のダブルコーテーション除外処理
                bool doubleQuotationFlg = false;
                // Lines are parsed character by character. In most fields a double quote toggles
                // startFlg, which makes commas literal, and the quote itself is dropped. The fifth
                // field follows its own rule: its quotes are kept and it ends at a quote followed
                // by a comma. doubleQuotationFlg is declared outside this loop, so once set it
                // stays set for the following lines.
                while (reader.Peek() > -1)// reader.Peek()が-1になるまで
                {
					//１行ずつ読み込みます
                    char[] charLineList = reader.ReadLine().ToCharArray();
                    // readStr collects the current field, and strList holds the finished fields of
                    // this line; both restart on each line.
                    string readStr = "";
                    //カンマ区切りで追加
                    List<string> strList = new List<string>();
                    bool startFlg = false;
                    bool endDoubleQuotationFlg = false;
                    foreach(char readChar in charLineList)
                    {
                        // strList.Count == 4 means the fifth field is being read, which has its
                        // own quote handling.
                        if (readChar == '\"')//ダブルコーテーションの場合
                        {
                            if (strList.Count == 4)
                            {
                                // The first quote of the fifth field only sets doubleQuotationFlg
                                // and is not kept. Later quotes are appended and set
                                // endDoubleQuotationFlg, so a following comma can end the field.
                                if (doubleQuotationFlg)
                                {
                                    readStr += readChar;
                                    endDoubleQuotationFlg = true;
                                }
                                else
                                {
                                    doubleQuotationFlg = true;
                                    endDoubleQuotationFlg = false;
                                }
                            }
                            else
                            {
                                // In the other fields, a quote is dropped and flips startFlg;
                                // commas between a pair of quotes stay in the field.
                                startFlg = !startFlg;
                            }
                        }
                        else if (readChar == ',')//カンマの場合
                        {
                            if (strList.Count == 4)
                            {
                                // A comma directly after a quote ends the fifth field, and the
                                // trailing quote is removed first. For `"x,y",` the inner comma
                                // stays and the field becomes x,y.
                                if (endDoubleQuotationFlg)
                                {
                                    readStr = readStr.Remove(readStr.Length - 1);
                                    strList.Add(readStr);
                                    readStr = "";
                                    startFlg = false;
                                    endDoubleQuotationFlg = false;
                                }
                                else
                                {
                                    // A comma that does not follow a quote stays part of the fifth
                                    // field.
                                    readStr += readChar;
                                }
                            }
                            else
                            { 
                                // Outside quotes, a comma ends the field. Inside quotes, it is
                                // kept as text.
                                if (!startFlg)
                                {
                                    strList.Add(readStr);
                                    readStr = "";
                                }
                                else
                                {
                                    readStr += readChar;
                                }
                            }
                        }
                        else//それ以外      
                        {
                            // Any other character is appended and cancels a pending end of the
                            // fifth field, so a quote followed by more text does not close it.
                            readStr += readChar;
                            endDoubleQuotationFlg = false;
                        }
                    }

                    // The last field is added at the end of the line, so five separating commas
                    // give the six fields that the row check needs.
                    strList.Add(readStr);
                    csvDatas.Add(strList);
                }

                // The list is cleared before rebuilding, so rows from the previous question never
                // remain.
                m_questionDetailList.Clear();
                foreach(List<string> values in csvDatas)
                {
                    QuestionDetails details = new QuestionDetails();
                    // Rows without exactly six fields are logged and skipped. An empty first field
                    // gives wordId 0, and Int32.Parse throws on a non-numeric one.
                    if(values.Count == 6)
                    {
                        details.wordId = (!String.IsNullOrEmpty(values[0])) ? Int32.Parse(values[0]) : 0;
                        details.choice = values[1];
                        details.answerJp = values[2];
                        details.answerEn = values[3];
                        details.voiceText = values[4];
                        details.juliusText = values[5];
                        Debug.Log("--- CSV ---" + "\n" +
                            "単語ID：" + details.wordId + "\n" +
                            "選択肢：" + details.choice + "\n" +
                            "日本語解答：" + details.answerJp + "\n" +
                            "英語解答：" + details.answerEn + "\n" +
                            "VoiceText：" + details.voiceText + "\n" +
                            "JuliusText：" + details.juliusText + "\n" +
                            "----------------"
                            );
                        m_questionDetailList.Add(details);
                    }
                    else
                    {
                        Debug.Log("詳細情報が不正");
                    }
                }
                // The first kept row becomes the current question details, which model-voice
                // playback and the tail margin read.
                m_questionDetails = m_questionDetailList[0];
            }
            else
            {
                // Without the asset, an error popup leads to FatalError, and the list is returned
                // as it was.
                PopupManager.ShowErrorPopup("問題の情報が取得できませんでした。", FatalError);
            }

            return m_questionDetailList;
        }

        /// <summary>
        /// AssetBundlesフォルダからCSVデータを取得する
        /// </summary>
        /// <param name="packId">パックID</param>
        /// <param name="dictId">辞書ID</param>
        /// <returns></returns>
        public QuestionDetails GetQuestionDetails(int packId, int dictId)
        {
            // Returns the first parsed row, or null when the list is empty; the call also replaces
            // m_questionDetailList and m_questionDetails.
            QuestionDetails details = null;
            var dataList = GetQuestionDetailsList(packId, dictId);
            if(dataList.Count > 0)
            {
                details = dataList[0];
            }
            return details;
        }

        /// <summary>
        /// カウントダウン初期化処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator InitializeCountDown()
        {
            //初期化処理
            m_deltaTime = 0;
            // The timer state is reset before the label shows the full limit, so a limit of 10
            // displays "10". Counting starts only after one second.
            isTimeOut = false;

            //制限時間初期化処理
            m_timerText.text = TIME_LIMIT.ToString();
            yield return new WaitForSeconds(1.0f);

            //カウントダウンを有効
            isCountDown = true;
        }

        /// <summary>
        /// 正解を表示する
        /// </summary>
        /// <param name="answerText">正解文章</param>
        public void ShowQuestionAnswer(string answerText)
        {
            // The answer text is set before the same k03 intro animation that Answer plays for
            // AnswerType.Answer.
            m_answerText.text = answerText;
            ((AbsoluteLayout)m_answerEffect.View).StartAllAnimGoStop("go_in_k03", "st_stop_k03");
        }

        /// <summary>
        /// Checkの個別アクション用
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckModeProccess(int questionNo, string answerText)
        {
            // Check mode shows the answer, enables the current dictionary and listens. Spoken
            // input or Next ends the wait. After a spoken answer, the model voice is played before
            // the buttons come back.
            ShowQuestionAnswer(answerText);

            // Julius発火
            EnabeleDictAndStartJulius(questionNo);
            // isRecording is set directly here, without RecordingButtonSetValid, so the button
            // lock flags stay as they were.
            isRecording = true;
            //録音ボタンが変化する（オフ？）
            MenuButtonSetValid(true);
            NextButtonSetValid(false);
            ModelVoicePlayButtonSetValid(false);

            //回答か終了するまで待機
            while (!isSpeak && !isNext) { yield return null; }

            //認識
            DisableAllButton();

            // The failure animation starts alongside the rest of this coroutine, so stopping
            // recognition does not wait for it.
            if (isSpeak && !isSuccess)
            {
                StartCoroutine(FailedQuestionProccess());
            }

            //Juliusストップ
            yield return m_voiceRecognitionManager.StopJulius();

            // Only a spoken answer leads to the model voice; a Next press ends here with the
            // buttons disabled.
            if (isSpeak)
            {
                //答え合わせ(これがあるので新しい会話挟むなら先に挟まないといけない)
                yield return new WaitForSeconds(1f); //答え終わった直後だとタイミング合わないので少し待つ
                yield return PlayVoiceChecking();

                RecordingButtonSetValid(true);
                m_buttonSet.View.StartAnimGoStop("st_wait", "st_stop");

                ChangeMicStatusPrePush();
            }
        }

        /// <summary>
        /// Repeatの個別アクション用
        /// </summary>
        /// <returns></returns>
        public IEnumerator RepeatModeProccess(int questionNo, string answerText)
        {
            // Repeat mode plays the model voice first with all buttons disabled, then enables the
            // dictionary and listens, with the model button enabled.
            ShowQuestionAnswer(answerText);

            DisableAllButton();

            //答え合わせ
            yield return PlayVoiceChecking();

            // Julius発火
            EnabeleDictAndStartJulius(questionNo);
            isRecording = true;
            MenuButtonSetValid(true);
            NextButtonSetValid(false);
            ModelVoicePlayButtonSetValid(true);

            //回答か終了するまで待機
            while (!isSpeak && !isNext) 
            { 
                //繰り返しのとき、反応してない場合録音ボタン）を消す
                //outputを入れると更新が来ない時があるのでやめた
                CheckStateJudgeAtFirstSpeach();
                
                // Each waiting frame disables the model button while recognition or judging is
                // active.
                yield return null; 
            }

            //録音ボタンをストップ
            DisableAllButton();

            // As in Check mode, a spoken miss starts the failure animation in parallel, and after
            // a spoken answer the recording buttons and the pre_push state are restored.
            if(isSpeak && !isSuccess)
            { 
                StartCoroutine(FailedQuestionProccess());
            }

            //Juliusストップ
            yield return m_voiceRecognitionManager.StopJulius();

            if(isSpeak)
            {
                RecordingButtonSetValid(true);
                m_buttonSet.View.StartAnimGoStop("st_wait", "st_stop");

                ChangeMicStatusPrePush();
            }
        }

        /// <summary>
        /// 単語・文章発音・発音例機能で正解・不正解どちらか失敗した時の処理
        /// </summary>
        public IEnumerator FailedQuestionProccess()
        {
            // Plays the failure animation, clears the say-again mark and resets the progress bar,
            // waits two seconds and then for the animation to end, and returns to the idle
            // animation. Unlike FailedProccess, it does not score, count or restart recognition.
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F06M09");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F06M09");
            }

            //もう一回言ってマークを消す＆SaytApiで送られた場合表示
			//進捗バーをリセット
			m_voiceRecognitionManager.StartCoQestionIconSayagain(false); 

            //Emmyのしゃべるアニメーションに合わせて待機
            yield return new WaitForSeconds(2.0f);//怒りアニメーション終了待ち
            // The fixed two-second wait comes first, then the wait for the model's animation to
            // end.
            yield return ModelManager.WaitAnimEnd();

            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F01W01");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F01W01");
            }
        }
        /// <summary>
        /// 制限時間とNEXTボタンを待つ処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator WaitingForInput()
        {
            //制限時間となるか、ネクスト可能かスキップするまで待つ
            while (!isTimeOut && !isSkip && !isNext)
            {
                // Polls once per frame until the timer runs out, a skip is accepted or Next is
                // pressed.
                yield return null;
            }

            //処理が終了したらカウントダウンを終了する
            isCountDown = false;

            //押下を無効にする
            DisableAllButton();

            //端末設定解除のポップアップを待つ
            while (PopupManager.IsExistPopUp())
            {
                // Any open popup has to close before recognition is stopped.
                yield return null;
            }

            // The coroutine finishes only after recognition has stopped, so the caller can move
            // straight on to scoring.
            yield return m_voiceRecognitionManager.StopJulius();
        }

        /// <summary>
        /// 押下を無効にする
        /// </summary>
        public void DisableAllButton()
        {
            // Puts the mic into waiting, disables the mic button, and locks the recording buttons
            // through RecordingButtonSetValid(false), which also sets isRecording.
            m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);
            m_voiceRecognitionManager.MicButtonSetValid(false);
            RecordingButtonSetValid(false);
        }

        /// <summary>
        /// クイズの場合の次へチェック
        /// </summary>
        /// <returns></returns>
        public IEnumerator QuizNext()
        {
            // The score is truncated to int before banding, so 79.9 becomes 79 and gets the 60–79
            // animation, not the top one.
            Evaluation((int)PlayData.Instance.Score);

            /*
             * アンケートの評価に合わせて、回答パターンを激怒と嬉しいの
             * 2パターンだけにして、嬉しい時は普通のAnswerを出す
             */
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F02M03");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F02M03");
            }

            yield return Answer(AnswerType.CorrectAns);
        }

        /// <summary>
        /// 英文回答用
        /// </summary>
        /// <param name="isAnswer">きちんとした回答だった場合</param>
        /// <returns></returns>
        public IEnumerator QuizNextDescribeThePictures(string isAnswer)
        {
            // The same as QuizNext, but the recognized answer is passed on so Answer can pick the
            // matching row.
            Evaluation((int)PlayData.Instance.Score);

            /*
             * アンケートの評価に合わせて、回答パターンを激怒と嬉しいの
             * 2パターンだけにして、嬉しい時は普通のAnswerを出す
             */
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F02M03");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F02M03");
            }

            yield return Answer(AnswerType.CorrectAns, isAnswer);
        }


        /// <summary>
        /// 繰り返し・設問チェックの次へチェック
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckRepaetNext()
        {
            // The previous recording is cleared before the next question, so playback cannot
            // replay it.
            m_voiceRecognitionManager.ClearRecordingFile();
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F02M01");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F02M01");
            }

            //OKボタン出てるなら消さないと。
            if (isSpeak)
            {
                // The button set is hidden and isSpeak is cleared only when an answer was spoken,
                // because only then was it shown.
                m_buttonSet.View.StartAnimGoStop("go_out", "st_out");
                isSpeak = false;
            }

            ((AbsoluteLayout)m_answerEffect.View).StartAllAnimGoStop("go_out_k03", "st_out_k03");
            while (((AbsoluteLayout)m_answerEffect.View).IsPlaying()) yield return null;

            // The answer effect's outro is awaited, and then one more second passes before the
            // caller goes on.
            yield return new WaitForSeconds(1.0f);
        }

        /// <summary>
        /// リザルトに行く
        /// </summary>
        public IEnumerator GotoResult()
        {
            //isSayIt終了演出
            isCountDown = false;
            // The countdown stops and the end line is shown before the question and hint tables
            // are hidden.
            SetCharSentence("Emmy", "You did a great job!", "おつかれさまでした。");
            m_timerText.text = "";
            ((AbsoluteLayout)m_questionTable.View).StartAllAnimGoStop("00");
            ((AbsoluteLayout)m_hintTable.View).StartAllAnimGoStop("00");

            //何らかの理由でメニューが開いたまま終了の時は閉じておく
            if(isMenuOpen)
            {
                ((AbsoluteLayout)m_sideMenu.View).StartAllAnimGoStop("go_out_k01", "st_out_k01");
            }

            yield return new WaitForSeconds(1.0f);

            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F02M04");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F02M04");
            }

            // AssetBundleのアンロード
            DataManager.Instance.UnloadSayItAssetBundle();
            // Asset bundles are unloaded and recorded wave data is cleared before the end effect,
            // so the effect is the last thing on screen.
            JuliusManager.Instance.GetResult().ClearWaveFile();

            yield return QuestEndEffect();
        }

        /// <summary>
        /// Say Itの終了アクション
        /// </summary>
        /// <returns></returns>
        public IEnumerator EndSayIt()
        {
            //Juliusの解放
            yield return m_voiceRecognitionManager.Release();

            //デバッグモードで遷移先を変える
            if (PlayData.Instance.isSayItDebug)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.SayItSelect, SceneChanger.TransType.Base);
            }
            else if (PlayData.Instance.isOrganization)
            {
                // Organization sessions call the lesson-end API and move to the organization
                // result only when a response came back; otherwise the scene stays.
                yield return isLessonApiData.LessonEnd();
                if (isLessonApiData.isOrganizationEndResponse != null)
                {
                    SceneChanger.LoadScene(SceneChanger.Scene.ResultORG, SceneChanger.TransType.Loading);
                }
            }
            else
            {
                // Other sessions call the Say It end API and move to the result scene only when it
                // succeeded.
                yield return isSayItApiData.SayItEnd();

                if (isSayItApiData.isSuccess)
                {
                    SceneChanger.LoadScene(SceneChanger.Scene.Result, SceneChanger.TransType.Loading);
                }
            }
        }

        public void FatalError()
        {
            // m_mainCoroutine is cleared before the error exit, which releases recognition and
            // loads the debug or home scene.
            m_mainCoroutine = null;
            StartCoroutine(EndErrorSayIt());
        }
        public IEnumerator EndErrorSayIt()
        {
            //Juliusの解放
            yield return Release();

            //デバッグモードで遷移先を変える
            if (PlayData.Instance.isSayItDebug)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Debug, SceneChanger.TransType.Base);
            }
            else
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
            }      
        }

        /// <summary>
        /// こちらでOnOff管理しているリソースを解放する処理を書く
        /// </summary>
        public IEnumerator Release()
        {
            // Releasing the recognition manager is the only cleanup done here.
            yield return m_voiceRecognitionManager.Release();
        }

        public void SetBackGround()
        {
            
            // A new GameObject with a RawImage gets a RectTransform, because UI graphics require
            // one. Anchors from 0 to 1 with zero offsets stretch it over the whole parent.
            GameObject go = new GameObject("BackGround");
            go.transform.SetParent(transform, false);
            Texture texture = DataManager.Instance.GetScenarioTextureBackground("0005");
            go.AddComponent<RawImage>().texture = texture;
            go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);

            // The first sibling is drawn first, so the background sits behind every other child.
            go.transform.SetAsFirstSibling();
        }


        #region ヘルプ機能
        /// <summary>
        /// 開始時に先生を表示する処理
        /// </summary>
        public void EnterAnimation()
        {
            //画面表示初期状態
            m_board.View.StartAnimGoStop("st_wait", "st_stop");
            // The board, upper talk box and side menu go straight to their stopped state; the rest
            // depends on mode and type.
            m_upperSpeak.View.StartAnimGoStop("st_wait", "st_stop");
            m_sideMenu.View.StartAnimGoStop("st_wait", "st_stop");

            switch (PlayData.Instance.SelectedSayItMode)
            {
                case PlayData.SayItMode.Repeat:
                case PlayData.SayItMode.Check:
                    // Repeat and Check have no timer. Their skip button acts as Next and calls
                    // NextButton_OnClick, and the recording and playback buttons take layout "01".
                    m_timerTable.View.StartAnimGoStop("non");
                    m_voiceRecognitionManager.SkipButtonStateChange(VoiceRecognitionManager.SkipStatus.next);
                    m_voiceRecognitionManager.GetSkipButton().onClick.AddListener(() => { NextButton_OnClick(); });
                    m_recordingButton.View.StartAnimGoStop("01");
                    m_recordPlayButton.View.StartAnimGoStop("01");
                    break;
                case PlayData.SayItMode.Quiz:
                    ((AbsoluteLayout)m_buttonSet.View).StartAllAnimGoStop("non");
                    // Quiz hides the button set and the model-play view, and makes the skip button
                    // call SkipButton_OnClick.
                    m_modelPlayButton.View.enabled = false;
                    m_voiceRecognitionManager.SkipButtonStateChange(VoiceRecognitionManager.SkipStatus.white);
                    m_voiceRecognitionManager.GetSkipButton().onClick.AddListener(() => { SkipButton_OnClick(); });
                    break;
            }

            switch (PlayData.Instance.SelectedSayItType)
            {
                case PlayData.SayItType.GiveExamples:
                case PlayData.SayItType.TOEICQuiz:
                    // Only GiveExamples and TOEICQuiz show the lower talk box;
                    // SetAnswerForGiveExample writes into it.
                    m_underSpeak.View.StartAnimGoStop("st_wait", "st_stop");
                    break;
                case PlayData.SayItType.WhatsThis:
                case PlayData.SayItType.Numbers:
                case PlayData.SayItType.Pronunciation:
                case PlayData.SayItType.TranslateWords:
                case PlayData.SayItType.TranslateSentences:
                case PlayData.SayItType.DescribeThePictures:
                default:
                    break;
            }


        }
        #endregion

        #region メニュー・ヘルプ機能
        /// <summary>
        /// メニューボタン押下時の処理
        /// </summary>
        public void MenuButton_OnClick()
        {
			// 高速で何回も押されると表示が崩れるのを防止する
			if (!m_isClick)
			{
				// StartCoroutine runs MenuButton at once up to its first yield, so MenuButton sees
				// isMenuOpen before the next line flips it.
				StartCoroutine(MenuButton());

				isMenuOpen = !isMenuOpen;
				m_menuButton.GetComponent<Toggle>().isOn = isMenuOpen;
			}
			else
			{
				// A press during the lock only puts the toggle back, so the toggle cannot drift
				// from isMenuOpen.
				m_menuButton.GetComponent<Toggle>().isOn = !isMenuOpen;
			}
        }

        /// <summary>
        /// メニューボタンの機能
        /// </summary>
        private IEnumerator MenuButton()
        {
            // The lock is held until the end of this coroutine, including the wait for Pause when
            // the menu opens.
            m_isClick = true;

            //メニュー開く時
            if (!isMenuOpen)
            {
                //フィルターをかけて、押下するとメニューが閉じる処理
                CreateFilter(CloseMenu);

                ((AbsoluteLayout)m_sideMenu.View).StartAllAnimGoStop("st_wait", "st_stop_k01");

                // While the menu is open, the skip button and the model-voice button are disabled,
                // and the model button is marked to be re-enabled on close.
                m_voiceRecognitionManager.GetSkipButton().SetValid(false);

                //録音ボタンのOn/Off切り替え(※ここ直接いじるといろいろ忘れてしまいそうなので仮作成。
                m_ModelVoicePlayButtonReturnValid = true;
                ModelVoicePlayButtonSetValid(false);

                // Opening the menu waits for Pause, which stops the quiz timer and recognition.
                yield return Pause();

            }
            else    //メニュー閉じる時
            {
                CloseMenuCommon();
            }

            // The short wait after opening or closing keeps the lock on until the menu animation
            // has had time to play.
            yield return new WaitForSeconds(0.2f);

            m_isClick = false;
        }

        /// <summary>
        /// メニューが開く時にフィルターをかける
        /// </summary>
        /// <param name="action"></param>
        private void CreateFilter(UnityAction action)
        {
            // The filter is built only when none exists. It is a translucent black image stretched
            // over the canvas that calls action when clicked.
            if (m_blackFilter == null)
            {
                m_blackFilter = new GameObject();
                m_blackFilter.transform.SetParent(GameObject.Find("uGuiCanvas").transform);
                m_blackFilter.name = "blackFilter";
                m_blackFilter.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.25f);
                RectTransform rect = m_blackFilter.GetComponent<RectTransform>();
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;

                // A click on the filter runs the action, which here is CloseMenu, so tapping
                // outside the menu closes it.
                m_blackFilter.AddComponent<Button>().onClick.AddListener(action);

                m_blackFilter.transform.SetParent(this.transform, false);
                // The filter is moved under this object at the side menu's sibling index, which
                // shifts the menu one place later, so the filter lies directly behind the menu.
                m_blackFilter.transform.SetSiblingIndex(m_sideMenu.transform.GetSiblingIndex());
            }
        }
        /// <summary>
        /// ブラックフィルターを押下してメニューを閉じる
        /// </summary>
        private void CloseMenu()
        {
            // Closing by the filter skips the click lock and does the same toggle reset and flag
            // flip as a menu press, then the common close steps.
            m_menuButton.GetComponent<Toggle>().isOn = true;
            isMenuOpen = !isMenuOpen;
            CloseMenuCommon();
        }

        /// <summary>
        /// メニューが閉じる時の処理(どこから呼んでも閉じる)
        /// </summary>
        private void CloseMenuCommon()
        {
            ((AbsoluteLayout)m_sideMenu.View).StartAllAnimGoStop("go_out_k01", "st_out_k01");
            //Quizはタイマーがあるので再開
            if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
            {
                // Quiz always resumes the timer and recognition when the menu closes.
                isCountDown = true;
                ReStartJulius();
            }
            else if ( !isSpeak )
            {
                // Outside Quiz, recognition restarts only before an answer has been spoken; after
                // one, the mic goes back to pre_push.
                ReStartJulius(); //録音可能ならJuliusも再開
            }
            else
            {
                ChangeMicStatusPrePush();
            }
            //スキップボタン
            if (PlayData.Instance.SelectedTrainingType != PlayData.TrainingType.SpeachTraining)
            {
                // Speech training never re-enables the skip button here.
                m_voiceRecognitionManager.GetSkipButton().SetValid(true);
            }
            //録音ボタンのOn/Off切り替え(※ここ直接いじるといろいろ忘れてしまいそうなので仮作成。
            ModelVoicePlayButtonSetValid(m_ModelVoicePlayButtonReturnValid);

            RemoveFilter();
        }
        /// <summary>
        /// フィルターを削除する
        /// </summary>
        private void RemoveFilter()
        {
            // Does nothing when no filter exists, so closing twice is harmless.
            if (m_blackFilter != null)
            {
                Destroy(m_blackFilter.gameObject);
                m_blackFilter = null;
            }
        }

        /// <summary>
        /// リタイアボタン押下
        /// </summary>
        public void RetireButton_OnClick()
        {
            // The retire prompt opens only when no popup is showing, so it cannot stack on another
            // popup.
            if (!PopupManager.IsExistPopUp())
            {
                RetireProccess();
            }
        }

        /// <summary>
        /// リタイアボタン押下時の処理
        /// </summary>
        public void RetireProccess()
        {
            //SE：ボタン音
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            string message = "リタイアしますか？";
            //バッテリー消費有りの場合
            if (PlayData.Instance.PlayGameInfo.smallItem.battery > 0)
            {
                // The battery note is added only when the game uses a battery item.
                message += "\n" + "※バッテリーは消費されます。";
            }

            // OK runs QuitSayIt; Cancel only releases the popup.
            PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().
                    OkCancelPopup(PopupS_Controller.TitleType.Empty, PopupS_Controller.InfoLevel.Normal, message, QuitSayIt, PopupManager.ReleasePopup);
        }

        /// <summary>
        /// ポーズ
        /// </summary>
        /// <returns></returns>
        public IEnumerator Pause()
        {
			// Only Quiz stops its timer here. Recognition is stopped and awaited before the sound
			// plays and the mic is disabled.
			if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
			{
				isCountDown = false;
			}

			//ジュリウスを止める
			yield return m_voiceRecognitionManager.StopJulius();

			//SE：ボタン音
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

            //録音ボタン止める
            m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait); ;
            // The mic stays in waiting with its button disabled until ReStartJulius or a status
            // change re-enables it.
            m_voiceRecognitionManager.MicButtonSetValid(false);

        }


        /// <summary>
        /// Say Itの終了処理
        /// </summary>
        public void QuitSayIt()
        {
            // Runs the retire exit as a coroutine, so the OK callback can return at once.
            StartCoroutine(Quit());
        }

        /// <summary>
        /// Say Itの終了アクション
        /// </summary>
        /// <returns></returns>
        IEnumerator Quit()
        {
            //Juliusの解放
            yield return m_voiceRecognitionManager.Release();

            //デバッグモードで遷移先を変える
            if (PlayData.Instance.isSayItDebug)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.SayItSelect, SceneChanger.TransType.Base);
            }
            else if (PlayData.Instance.isOrganization)
            {
                // Organization retires skip the retire API: after one frame they set the page-top
                // flags and load home.
                yield return null;
                PlayData.Instance.isPageTop = PlayData.Category.Non;
                PlayData.Instance.isPageTopORG = true;
                SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);

            }
            else
            {
                //終了時API(リタイア)通信
                yield return isSayItApiData.SayItRetire(m_retire);

                // Other retires load home only after the retire API succeeds; on failure the scene
                // does not change here.
                if (isSayItApiData.isSuccess)
                {
                    PlayData.Instance.isPageTop = PlayData.Instance.PlayGameInfo.category;
                    SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                }
            }
        }

        /// <summary>
        /// ヘルプボタン押下時処理
        /// </summary>
        void HelpButton_OnClick()
        {
            if (!PopupManager.IsExistPopUp())
            {
                HelpProccess();
            }
        }

        /// <summary>
        /// ヘルプボタン押下時
        /// </summary>
        void HelpProccess()
        {
            //SE：ボタン音
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // Opens the help entry 2 that ShowTouchToStart uses, with the second argument set to
            // true.
            PopupManager.GetHowToPlayPopup(2, true);
        }
        #endregion

        /// <summary>
        /// 発音例押下
        /// </summary>
        /// <param name="btnIndex">押下ボタン0～2</param>
        public void SpeakExampleButton_OnClick(int btnIndex)
        {
			// Each sample button index runs its own playback coroutine.
			StartCoroutine(PlaySampleVoice(btnIndex));
        }

		/// <summary>
		/// 発音例ボタンの押下可否を切り替える
		/// </summary>
		public void SampleVoiceButtonSetValid(bool value)
		{
			// The single button and every button in both lists get the same state.
			m_buttonSingleSampleVoice.GetComponent<LayoutUGUIButton>().SetValid(value);
			foreach (var itemdSV in m_buttonDoubleSampleVoice)
			{
				itemdSV.GetComponent<LayoutUGUIButton>().SetValid(value);
			}
			foreach (var itemtSV in m_buttonTripleSampleVoice)
			{
				itemtSV.GetComponent<LayoutUGUIButton>().SetValid(value);
			}
		}

        /// <summary>
        /// 発音例の開始をする処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator PlaySampleVoice(int btnIndex)
        {
			Debug.Log("発音例ボタン押下：" + btnIndex);
			// While the sample plays, the timer, sample buttons, recording buttons and mic are
			// off. Afterwards recognition restarts, the sample buttons come back and isCountDown
			// is set to true.
			isCountDown = false;
			SampleVoiceButtonSetValid(false);
			RecordingButtonSetValid(false);

			m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);
			m_voiceRecognitionManager.MicButtonSetValid(false);
			yield return PlaySampleVoiceChecking(btnIndex);

            ReStartJulius();

            SampleVoiceButtonSetValid(true);
			isCountDown = true;
        }

        public IEnumerator PlaySampleVoiceChecking(int btnIndex)
        {
            // Juliusストップ
            yield return m_voiceRecognitionManager.StopJulius();

            // Three sources are possible. The Android organization setup uses clip (1,0,0)
            // whatever the index. Other VoiceText setups speak the voiceText of row btnIndex.
            // Without VoiceText, clip btnIndex+1 is used, so button 0 plays clip 1.
            if (PlayData.Instance.isVoiceText)
            {
                if (PlayData.IsAndroidOrganization())
                {
                    var voiceChrome = DataManager.Instance.GetSayItAudioClip_ChromeMp3(m_packId, m_dictId, 1, 0, 0);
                    if (voiceChrome != null)
                    {
                        GetComponent<AudioSource>().volume = PlayData.Instance.VolumeVoice;
                        GetComponent<AudioSource>().PlayOneShot(voiceChrome, 1.0f);
                    }
                    else
                    {
                        // When no clip is found and the row has voice text, only a log and a
                        // file-name lookup follow; nothing plays.
                        if (!String.IsNullOrEmpty(m_questionDetailList[btnIndex].voiceText))
                        {
                            Debug.Log("音声ファイルのAssetBundleがない");
                            DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                        }
                    }
                }
                else
                {
                    //VoiceText再生
                    yield return VoiceText.PlayVoice(PlayData.Instance.GetSampleVoiceActor(), m_questionDetailList.ElementAt(btnIndex).voiceText, GetComponent<AudioSource>());                    
                }
            }
            else
            {
                // 男の子の音声再生
                var emmyVoice = DataManager.Instance.GetSayItAudioClip(m_packId, m_dictId, (btnIndex+1));
                // The volume is set on this object's AudioSource before the one-shot, so the
                // sample follows the voice volume setting.
                if (emmyVoice != null)
                {
                    GetComponent<AudioSource>().volume = PlayData.Instance.VolumeVoice;
                    GetComponent<AudioSource>().PlayOneShot(emmyVoice, 1.0f);
                }
                else
                {
                    if(!String.IsNullOrEmpty(m_questionDetailList[btnIndex].voiceText))
                    {
                        Debug.Log("音声ファイルのAssetBundleがない");
                        DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                    }
                }
            }

            //音声再生が終わるまで待機
            while (GetComponent<AudioSource>().isPlaying)
                yield return null;
        }
        #region 録音・お手本音声・録音音声

        /// <summary>
        /// 録音ボタン押下
        /// </summary>
        void RecordingButton_OnClick()
        {
			// Presses while the buttons are locked are ignored. Otherwise recognition restarts and
			// the buttons lock, with the recording button keeping its look.
			if (isRecording)
			{
				return;
			}
			Debug.Log("録音");

            ReStartJulius();
            //発音機能
            RecordingButtonSetValid(false, m_recordingButton.name);
        }

        /// <summary>
        /// お手本音声再生ボタン押下
        /// </summary>
        void ModelPlayButton_OnClick()
        {
            // Presses are ignored while another playback runs or while JuliusManager reports
            // recording.
            if (isPlayVoice || JuliusManager.IsRecording())
                return;
            Debug.Log("お手本再生");

            isPlayVoice = true;
            StartCoroutine(PlayModelVoice());
        }

        /// <summary>
        /// お手本音声再生
        /// </summary>
        IEnumerator PlayModelVoice()
        {
            // The skip button is disabled only if it was enabled before, and only then is it
            // re-enabled afterwards.
            bool isValidSkipButton = false;

            //再生中はメニューを選べないようにする
            MenuButtonSetValidPlayVoice(false);

            if (m_voiceRecognitionManager.GetSkipButton().IsValidTouch)
            {
                isValidSkipButton = true;
                m_voiceRecognitionManager.GetSkipButton().SetValid(false);
            }

            // isRecording is saved first because RecordingButtonSetValid below changes it. The
            // saved value decides how playback ends.
            bool bIsRecording = isRecording;

            m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);

            //Juliusストップ
            if (bIsRecording)
            {
                m_voiceRecognitionManager.MicButtonSetValid(false);
                ModelVoicePlayButtonSetValid(false);
                yield return m_voiceRecognitionManager.StopJulius();
            }
            else
            {
                // When not recording, the buttons are locked under the model button's name, so the
                // model button keeps its pressed look.
                RecordingButtonSetValid(false, m_modelPlayButton.name);
            }

            // 音声再生
            yield return PlayVoiceChecking();

            // juliusを再開させる
            if (bIsRecording)
            {
                // After recording was stopped for playback, recognition restarts. Auto mode starts
                // listening, push mode waits. The model button comes back after 0.2 seconds.
                ReStartJulius(); //自動なら再開、手動なら待機
                yield return new WaitForSeconds(0.2f); //nullだと更新間に合わないっぽ笑
                ModelVoicePlayButtonSetValid(true);
            }
            else
            {
                // Otherwise the lock is released and the mic returns to pre_push.
                RecordingButtonSetValid(true, m_modelPlayButton.name);
                ChangeMicStatusPrePush();
            }

            isPlayVoice = false;
            //一応クリック飛んだりしないように
            MenuButtonSetValidPlayVoice(true);

            //スキップボタン有効にする
            if (isValidSkipButton)
            {
                m_voiceRecognitionManager.GetSkipButton().SetValid(true);
            }
        }

        /// <summary>
        /// お手本音声発音
        /// </summary>
        IEnumerator PlayVoiceChecking()
        {
            // Plays the current question's model voice from the same three sources as
            // PlaySampleVoiceChecking, always using clip 1 and the voiceText of m_questionDetails.
            AudioSource audioSource = GetComponent<AudioSource>();

            Debug.Log("isVoiceText:" + PlayData.Instance.isVoiceText);
			if (PlayData.Instance.isVoiceText)
            {
                    if (PlayData.IsAndroidOrganization())
                    {
                        var voiceChrome = DataManager.Instance.GetSayItAudioClip_ChromeMp3(m_packId, m_dictId, 1, 0, 0);
                        if (voiceChrome != null)
                        {
                            audioSource.volume = PlayData.Instance.VolumeVoice;
                            audioSource.PlayOneShot(voiceChrome, 1.0f);
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(m_questionDetails.voiceText))
                            {
                                Debug.Log("音声ファイルのAssetBundleがない");
                                DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                            }
                        }
                    }
                    else
                    {
                        yield return VoiceText.PlayVoice(PlayData.Instance.GetSampleVoiceActor(), m_questionDetails.voiceText, audioSource);
                    }
                }
                else
                {
                    // 男の子の音声再生
                    var emmyVoice = DataManager.Instance.GetSayItAudioClip(m_packId, m_dictId, 1);
                    // Without a clip, nothing plays and only the file-name lookup runs, so the
                    // wait below ends after one step.
                    if (emmyVoice != null)
                    {
                        audioSource.volume = PlayData.Instance.VolumeVoice;
                        audioSource.PlayOneShot(emmyVoice, 1.0f);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(m_questionDetails.voiceText))
                        {
                            Debug.Log("音声ファイルのAssetBundleがない");
                            DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                        }
                    }
                }
			
			// The do-while waits at least one fixed update before it checks isPlaying, and then
			// keeps waiting while the clip plays.
			do
			{
				yield return new WaitForFixedUpdate();
			}
			while (audioSource.isPlaying);
		}

        /// <summary>
        /// 録音音声再生
        /// </summary>
        void RecordPlayButton_OnClick()
        {
            // isPlayVoice blocks a second playback while one is running.
            if (isPlayVoice) { return; }

            isPlayVoice = true;
            Debug.Log("録音再生");
            StartCoroutine(PlayRecordingVoice());
        }

        IEnumerator PlayRecordingVoice()
        {
            // The buttons are locked under the playback button's name before playback and unlocked
            // with the same name afterwards.
            RecordingButtonSetValid(false, m_recordPlayButton.name);

            AudioSource audioSoruce = GetComponent<AudioSource>();

            // A missing recording is only logged; the wait loop still runs at least one fixed
            // update.
            AudioClip recordingVoice = m_voiceRecognitionManager.GetRecordingFile();
            if (recordingVoice != null)
            {
                GetComponent<AudioSource>().volume = PlayData.Instance.VolumeVoice;
                audioSoruce.PlayOneShot(recordingVoice, 1.0f);
            }
            else
            {
                Debug.Log("録音した音声ファイルがない");
            }

            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (GetComponent<AudioSource>().isPlaying);

            RecordingButtonSetValid(true, m_recordPlayButton.name);
            isPlayVoice = false;
        }

        #endregion

        #region Julius

        /// <summary>
        /// Juliusを「支障なければ」再開(自動なら)させるメソッド
        /// </summary>
        public void ReStartJulius(bool withAudioOutput = false)
        {
            //押して開始時の場合はAutoならJuliusを起動
            //開始直後は認識が開始していない可能性があるので
            if (m_voiceRecognitionManager.isAutoMode)
            {
                // Only auto mode starts the engine right away. Push mode waits for a press, but
                // both modes get their default mic status.
                m_voiceRecognitionManager.StartJulius(withAudioOutput);
            }

            m_voiceRecognitionManager.SetDefaultMicStatus();

        }

		/// <summary>
		/// Say It用のジュリウスチェック
		/// </summary>
		/// <param name="packId"></param>
		/// <param name="dictId"></param>
		/// <param name="voiceText"></param>
		/// <param name="juliusText"></param>
		/// <param name="isFileClear"></param>
        /// <returns></returns>
		public IEnumerator JuliusCheckForSayIt(int packId, int dictId, string voiceText, string juliusText, Action<string> recogTextCallback, bool isFileClear = true, Action<bool> resultCallback = null)
        {

            // The manager's callbacks fill locals while its coroutine runs. The caller's callbacks
            // run once it finishes: recogTextCallback always, resultCallback only when given.
            bool result = false;
			string recoText = "";
			yield return m_voiceRecognitionManager.JuliusCheckForSayIt(packId, dictId, voiceText, juliusText, (x) => { recoText = x; }, isFileClear, (x) => { result = x; });

			recogTextCallback(recoText);
            if (resultCallback != null)
                resultCallback(result);
        }

		/// <summary>
		/// Say Itの詳しく言う用のジュリウスチェック
		/// </summary>
		/// <param name="packId"></param>
		/// <param name="dictId"></param>
		/// <param name="questionList"></param>
		/// <param name="recogTextCallback"></param>
		/// <param name="resultCallback"></param>
        public IEnumerator JuliusCheckForSayItDescribeThePictures(int packId, int dictId, List<QuestionDetails> questionList, Action<string> recogTextCallback, Action<string> resultCallback)
		{
			// Both callbacks are called without a null check, so callers must pass both.
			string result = "";
			string recogText = "";
			yield return m_voiceRecognitionManager.JuliusCheckForSayItDescribeThePictures(packId, dictId, questionList, (x) => { recogText = x; }, (x) => { result = x; });

			recogTextCallback(recogText);
			resultCallback(result);
		}

		/// <summary>
		/// Say Itの答えを見つける用のジュリウスチェック
		/// </summary>
		/// <param name="packId"></param>
		/// <param name="dictId"></param>
		/// <param name="questionList"></param>
		/// <param name="recogtextCallback"></param>
		/// <param name="resultCallback"></param>
		public IEnumerator JuliusCheckForGiveExample(int packId, int dictId, List<QuestionDetails> questionList, Action<string> recogtextCallback, Action<string> resultCallback = null)
		{
			// recogtextCallback is always called; resultCallback is optional and receives the
			// matched answer string.
			string answer = "";
			string recogText = "";
			yield return m_voiceRecognitionManager.JuliusCheckForGiveExample(packId, dictId, questionList, (x) => { recogText = x; }, (x) => { answer = x; });

			recogtextCallback(recogText);
			if (resultCallback != null)
				resultCallback(answer);
		}

		/// <summary>
		/// 発音例の回答を下の台詞部分に表示する
		/// </summary>
		public void SetAnswerForGiveExample(List<string> answerList)
		{
			// Every item is followed by a newline, so ["a", "b"] becomes "a\nb\n". An empty list
			// clears the lower talk box.
			string answer = "";
			foreach (var item in answerList)
			{
				answer += item + "\n";
			}
			m_underTalkText.text = answer;
		}

        /// <summary>
        /// Say ItのTOIEC解答チェック用ジュリウスチェック
        /// </summary>
        /// <param name="packId"></param>
        /// <param name="dictId"></param>
        /// <param name="questionList"></param>
        /// <param name="seltxt"></param>
        public IEnumerator JuliusCheckForToeicQuiz(int packId, int dictId, List<QuestionDetails> questionList, string seltxt, Action<string> seltxtCallback, Action<string> recogTextCallback, Action<int> resultCallback)
        {
            // result starts at -1 and tmp_seltxt at the passed selection, so those values reach
            // the callbacks if the manager never reports. All three callbacks are called without a
            // null check.
            int result = -1;
            string tmp_seltxt = seltxt;
            string recogText = "";
            
            yield return m_voiceRecognitionManager.JuliusCheckForToeicQuiz(packId, dictId, questionList, seltxt, (x) => { tmp_seltxt = x; }, (x) => { recogText = x; }, (x) => { result = x; });
				seltxtCallback(tmp_seltxt);
                recogTextCallback(recogText);
				resultCallback(result);
        }

        #endregion

        /// <summary>
        /// 単語発音・文章発音・発音例で回答に失敗した時
        /// </summary>
        /// <returns></returns>
        public IEnumerator FailedProccess()
        {
            // The timer is paused during the failure animation, and the evaluation effect is shown
            // with score -1, which gives the lowest band.
            if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
            {
                isCountDown = false;
            }
            //-1点で処理させる
            Evaluation(-1);
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F06M09");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F06M09");
            }

            //もう一回言ってマークを消す＆SaytApiで送られた場合表示
			//進捗バーをリセット
			m_voiceRecognitionManager.StartCoQestionIconSayagain(false);

            //Emmyのしゃべるアニメーションに合わせて待機
            yield return new WaitForSeconds(2.0f);//怒りアニメーション終了待ち
            // After the fixed two seconds and the end of the animation, one more second passes
            // before the idle animation.
            yield return ModelManager.WaitAnimEnd();

            yield return new WaitForSeconds(1.0f);
            if (PlayData.Instance.isOrganization)
            {
                ModelManager.ChangeAnimation("EmmyTeacher", "F01W01");
            }
            else
            {
                ModelManager.ChangeAnimation("Emmy", "F01W01");
            }

            //もう一度Julius発火
            m_failedCount++;
            // The failure count is never reset here. On the third failure and every later one, the
            // skip button status becomes purple.
            if (m_failedCount >= 3)
            {
                m_voiceRecognitionManager.SkipButtonStateChange(VoiceRecognitionManager.SkipStatus.purple);
            }

            // Recognition restarts only after the animation, so the player cannot answer while it
            // plays.
            ReStartJulius();

		//タイマーが切れてたら回復
		if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz)
		{
			// Quiz gets its countdown back even if the timer had already stopped.
			isCountDown = true;
		}
		Debug.Log("-- 音声入力受付再開 --");
        }

        /// <summary>
        /// 回答画面の最終演出
        /// 
        /// (DescribeThePicturesの回答は二番目の引数に返答を入れる)
        /// </summary>
        /// <returns></returns>
        public IEnumerator Answer(AnswerType type, string answer = "")
        {
			//灰色化
			GameObject Filter = new GameObject("Filter");
            // A transparent full-screen image placed as last sibling sits on top of everything and
            // catches clicks until it is destroyed at the end.
            Filter.transform.SetParent(transform, false);
            Filter.AddComponent<Image>().color = new Color(255.0f, 255.0f, 255.0f, 0.0f);

            RectTransform rect = Filter.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0, 0);
            rect.anchorMax = new Vector2(1, 1);
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(0, 0);

            Filter.transform.SetAsLastSibling();

            // The answer text is filled only for CorrectAns, IncorrectAns and Answer; the other
            // types clear it.
            if (type == AnswerType.CorrectAns || type == AnswerType.IncorrectAns || type == AnswerType.Answer)
            {
				//発音機能
				if (m_questionDetailList.Count > 1)
				{
					//クイズ以外
					if (String.IsNullOrEmpty(answer))
					{
						// With several rows and no answer given, the first row's English answer is
						// shown.
						m_answerText.text = m_questionDetailList[0].answerEn;
					} 
					//発音例
					else if(PlayData.Instance.SelectedSayItType == PlayData.SayItType.GiveExamples)
					{
						foreach (var questionDetails in m_questionDetailList)
						{
							// For GiveExamples, the row whose Japanese answer equals the given
							// string is shown in Japanese and English. If several rows match, the
							// last one wins.
							if (questionDetails.answerJp.Equals(answer))
							{
								m_answerText.text = questionDetails.answerJp + "\n" + questionDetails.answerEn;
							}
						}
					}
					//クイズ
					else
					{
						foreach (var questionDetails in m_questionDetailList)
						{
							// Other multi-row types show the English answer of the row that
							// matches it exactly; with no match, the previous text stays.
							if (questionDetails.answerEn.Equals(answer))
							{
								m_answerText.text = questionDetails.answerEn;
							}
						}
					}
				}
				else
				{
					// With one row or none, the current details give the Japanese answer above the
					// English one.
					m_answerText.text = m_questionDetails.answerJp + "\n" + m_questionDetails.answerEn;
				}
            }
            else
            {
                m_answerText.text = "";
            }

            // The correct sound plays for CorrectAns and Correct only.
            if (type == AnswerType.CorrectAns || type == AnswerType.Correct)
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionCorrect);
            }


            //時間を超えた場合はエミーが答えを言う
            if (type == AnswerType.Answer && isTimeOut)
            {
                // Only after a timeout does AnswerType.Answer make the character speak the answer
                // before the effect plays.
                if (PlayData.Instance.isOrganization)
                {
                    ModelManager.ChangeAnimation("EmmyTeacher", "F01M06");
                }
                else
                {
                    ModelManager.ChangeAnimation("Emmy", "F01M06");
                }

                yield return EmmysAnswerVoice();
            }

            ((AbsoluteLayout)m_answerEffect.View).StartAllAnimGoStop("go_in_k0" + (int)type, "st_stop_k0" + (int)type);

            //エミーが答えを言っている場合はそれを待つ
            AudioSource emmyAudioSource;

            // The effect holds until the character's audio source stops, so a spoken answer
            // finishes first.
            if (PlayData.Instance.isOrganization)
            {
                emmyAudioSource = ModelManager.GetAudioSource("EmmyTeacher");
                while (emmyAudioSource.isPlaying) yield return null;
            }
            else
            {
                emmyAudioSource = ModelManager.GetAudioSource("Emmy");
                while (emmyAudioSource.isPlaying) yield return null;
            }

            // 前は3で固定だったけど、それだと回答が遅くなるので変更
            float isWait = 1.0f;
            // DescribeThePictures uses its configured hold time; every other type holds for one
            // second.
            if (PlayData.Instance.SelectedSayItType == PlayData.SayItType.DescribeThePictures)
            {
                isWait = PlayData.Instance.isDescribeThePicturesAnswerWait;
            }
            yield return new WaitForSeconds(isWait);

            ((AbsoluteLayout)m_answerEffect.View).StartAllAnimGoStop("go_out_k0" + (int)type, "st_out_k0" + (int)type);
            // The outro must finish, and 0.3 seconds more pass, before the click-blocking filter
            // is removed.
            while (((AbsoluteLayout)m_answerEffect.View).IsPlaying())
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.3f);

            Destroy(Filter.gameObject);

			if (PlayData.Instance.isDebugEvalEdit)
			{
				// After each answer, debug mode resets the forced answer index to normal and
				// updates the button label to match.
				PlayData.Instance.isDebugSayItAnswerCount = -1;
				isDebugButtonText.text = "次の答え：通常";
			}
		}

        /// <summary>
        /// エミーが回答を話す
        /// </summary>
        /// <returns></returns>
        private IEnumerator EmmysAnswerVoice()
        {
            // The character's own audio source plays the answer, so Answer can wait on it.
            AudioSource emmyAudioSource = null;

            if (PlayData.Instance.isOrganization)
            {
                emmyAudioSource = ModelManager.GetAudioSource("EmmyTeacher");
            }
            else
            {
                emmyAudioSource = ModelManager.GetAudioSource("Emmy");
            }

            // 正解ボイス
            if (PlayData.Instance.isVoiceText)
            {
                // The same three sources as the other playback methods. On the VoiceText path the
                // character's voice key is used, not the sample actor.
                if (PlayData.IsAndroidOrganization())
                {
                    var voiceChrome = DataManager.Instance.GetSayItAudioClip_ChromeMp3(m_packId, m_dictId, 1, 0, 0);
                    if (voiceChrome != null)
                    {
                        emmyAudioSource.volume = PlayData.Instance.VolumeVoice;
                        emmyAudioSource.PlayOneShot(voiceChrome, 1.0f);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(m_questionDetails.voiceText))
                        {
                            Debug.Log("音声ファイルのAssetBundleがない");
                            DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                        }
                    }
                }
                else
                {
                    //VoiceText再生
                    yield return VoiceText.PlayVoice("Emmy", m_questionDetails.voiceText, emmyAudioSource);
                }
            }
            else
            {
                //答えを言う
                var CorrectVoice = DataManager.Instance.GetSayItAudioClip(m_packId, m_dictId, 1);
                if (CorrectVoice != null)
                {
                    GetComponent<AudioSource>().volume = PlayData.Instance.VolumeVoice;
                    emmyAudioSource.PlayOneShot(CorrectVoice, 1.0f);
                }
                else
                {
                    if (!String.IsNullOrEmpty(m_questionDetails.voiceText))
                    {
                        Debug.Log("音声ファイルのAssetBundleがない");
                        DataManager.Instance.GetChromeSayItVoiceFileName(1, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 評価点から評価の演出を表示する
        /// 0未満 = 残念演出
        /// 0-29
        /// 30-59
        /// 60-79
        /// 80以上：最高評価
        /// </summary>
        /// <param name="score"></param>
        public void Evaluation(int score)
        {
            // The animation runs as a coroutine so the caller does not wait. For 45, the second
            // band (30 to 59) plays frames 62–75, then 84–91 after 1.7 seconds.
            StartCoroutine(CoEvaluation(score));
        }

        private IEnumerator CoEvaluation(int score)
        {
            Debug.Log("CoEvaluation1 " + score);

            // The bands are checked from the bottom up: below 0, below 30, below 60, below 80, and
            // everything else.
            AbsoluteLayout evalAbs = m_eval.View as AbsoluteLayout;

            if (score < 0)
            {
                //残念演出
                evalAbs.StartAllAnimGoStopFrame(122, 129);
            }
            else if (score < 30)
            {
                evalAbs.StartAllAnimGoStopFrame(92, 105);
            }
			else if (score < 60)
			{
				evalAbs.StartAllAnimGoStopFrame(62, 75);
			}
            else if (score < 80)
            {
                evalAbs.StartAllAnimGoStopFrame(32, 45);
            }
            else
            {
                //喜ぶ
                evalAbs.StartAllAnimGoStopFrame(2, 15);
            }


            // The first range plays for 1.7 seconds, then the matching second range follows.
            yield return new WaitForSeconds(1.7f);

            //こっち共通
            if (score < 0)
            {
                evalAbs.StartAllAnimGoStopFrame(129, 144);
            }
            else if (score < 30)
            {
                evalAbs.StartAllAnimGoStopFrame(114, 121);
            }
			else if (score < 60)
			{
				evalAbs.StartAllAnimGoStopFrame(84, 91);
			}
            else if (score < 80)
            {
                evalAbs.StartAllAnimGoStopFrame(54, 61);
            }
            else
            {
                evalAbs.StartAllAnimGoStopFrame(24, 31);
            }

            Debug.Log("CoEvaluation12 " + score);
        }

        /// <summary>
        /// QuestEndEffect
        /// </summary>
        /// <returns></returns>
        private IEnumerator QuestEndEffect()
        {
            {
                //goodWork演出
                GameObject goodWork = ResourceAccessor.GetPrefab("root_quest_end_anim_layout_root", transform);
                // The end animation is placed as last sibling so it covers everything, and this
                // waits until it has finished.
                goodWork.transform.SetAsLastSibling();

                QuestEndAnimation anim = goodWork.GetComponent<QuestEndAnimation>();

                while (anim.IsPlaying()) yield return null;

                // The accessor entry is cleared before the object is destroyed.
                ResourceAccessor.Clear("root_quest_end_anim_layout_root");//アクセサ解除
                Destroy(goodWork.gameObject);
            }
        }

        #region 設問チェック用画面

        /// <summary>
        /// スキップ押下
        /// </summary>
        public void SkipButton_OnClick()
        {
            // In auto mode, a skip is accepted only while the engine is in Start. In push mode, it
            // is accepted only while the engine is in Initialize. Presses in any other status are
            // ignored.
            if (m_voiceRecognitionManager.isAutoMode)
            {
                if (JuliusManager.GetStatus() == JuliusManager.Status.Start)
                {
                    isSkip = true;
                }
            }
            else
            {
                if (JuliusManager.GetStatus() == JuliusManager.Status.Initialize)
                {
                    isSkip = true;
                }
            }
        }

        /// <summary>
        /// ネクスト押下
        /// </summary>
        public void NextButton_OnClick()
        {
            Debug.Log("NEXTボタン押下");
            // Only the flag is set; the waiting loops in Check, Repeat and WaitingForInput react
            // to it.
            isNext = true;
        }

        /// <summary>
        /// NEXT側のスキップボタンを操作
        /// </summary>
        /// <param name="value"></param>
        public void NextButtonSetValid(bool value)
        {
            // In Repeat, Check and speech training, the skip button serves as the Next button.
            m_voiceRecognitionManager.GetSkipButton().SetValid(value);
        }
        
        /// <summary>
        /// お手本再生側を操作
        /// </summary>
        /// <param name="value"></param>
        public void ModelVoicePlayButtonSetValid(bool value)
        {
            m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
        }

        public void MenuButtonSetValid(bool value)
        {
            // SetValid is called only when the value changes, because Update calls this every
            // frame. The menu toggle is left alone while the menu is open.
            if (!isMenuOpen && m_menuButton.GetComponent<LayoutUGUIToggle>().IsValidTouch != value)
            {
                m_menuButton.GetComponent<LayoutUGUIToggle>().SetValid(value);
            }

            // The skip button follows the same value, and also only when it changes.
            if (m_voiceRecognitionManager.GetSkipButton().IsValidTouch != value)
            {
                m_voiceRecognitionManager.GetSkipButton().SetValid(value);
            }
        }

        //お手本再生中のメニューボタンのみの切り替え
        public void MenuButtonSetValidPlayVoice(bool value)
        {
            // The same as MenuButtonSetValid, but the skip button is not touched, because
            // PlayModelVoice manages it on its own.
            if (!isMenuOpen && m_menuButton.GetComponent<LayoutUGUIToggle>().IsValidTouch != value)
            {
                m_menuButton.GetComponent<LayoutUGUIToggle>().SetValid(value);
            }
        }

        /// <summary>
        /// 認識・判定中はお手本再生ボタンを無効にする
        /// </summary>
        public void CheckStateJudgeAtFirstSpeach()
        {

            // Called every frame while Repeat waits. It only disables the model button, and
            // RepeatModeProccess re-enables it later.
            if ((JuliusManager.GetStatus() == JuliusManager.Status.Recognition ||
                m_voiceRecognitionManager.isJudge))
            {
                ModelVoicePlayButtonSetValid(false);
            }
        }

        public void InitRecordingButton()
        {
            // Unlocks all three recording-area buttons and clears isRecording, but keeps the mic
            // waiting and disabled.
            isRecording = false;

            ((AbsoluteLayout)m_recordingButton.View).StartAllAnimGoStop("st_wait_k01");
            m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(true);

            // Recognition is stopped as well, in a separate coroutine, in case it was started by
            // an early press.
            m_voiceRecognitionManager.ChangeMicStatus(VoiceRecognitionManager.MicStatus.justawait);
            m_voiceRecognitionManager.MicButtonSetValid(false);

			//押下処理早すぎたら折らないといけないので念のため
			StartCoroutine(m_voiceRecognitionManager.StopJulius());
        }

        /// <summary>
        /// 録音系ボタン押下時の処理
        /// </summary>
        /// <param name="value">ボタンの有効かどうか</param>
        /// <param name="name">押したボタンの名前</param>
        public void RecordingButtonSetValid(bool value, string name = "")
        {
            // The lock flags come first, and isRecording becomes the inverse of value. The name
            // then picks which buttons are reset. The named button keeps its current look when
            // disabled, and an empty name resets all three.
            Debug.Log("RecordingButtonSetValid: " + value + ", " + name);

            SetButtonLock(!value);
            isRecording = !value;

            // For example, RecordingButtonSetValid(false, model button name) locks, sets
            // isRecording true, and disables the model, recording and playback buttons, with the
            // recording and playback buttons reset to their wait state.
            if (name.Equals(m_modelPlayButton.name))
            {
                ((AbsoluteLayout)m_recordingButton.View).StartAllAnimGoStop("st_wait_k01");
                ((AbsoluteLayout)m_recordPlayButton.View).StartAllAnimGoStop("st_wait_k01");

                ModelVoicePlayButtonSetValid(value);
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            // The recording button's own look is reset only when re-enabling it, so while locked
            // it keeps its pressed state.
            if (name.Equals(m_recordingButton.name))
            {
                ((AbsoluteLayout)m_modelPlayButton.View).StartAllAnimGoStop("st_wait_k01");
                ((AbsoluteLayout)m_recordPlayButton.View).StartAllAnimGoStop("st_wait_k01");
                if (value)
                {
                    ((AbsoluteLayout)m_recordingButton.View).StartAllAnimGoStop("st_wait_k01");
                }

                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            // Playback-button presses follow the same pattern as the recording button.
            if (name.Equals(m_recordPlayButton.name))
            {
                ((AbsoluteLayout)m_modelPlayButton.View).StartAllAnimGoStop("st_wait_k01");
                ((AbsoluteLayout)m_recordingButton.View).StartAllAnimGoStop("st_wait_k01");
                if (value)
                {
                    ((AbsoluteLayout)m_recordPlayButton.View).StartAllAnimGoStop("st_wait_k01");
                }
                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            // With no name, all three buttons are reset and set to the same state.
            if (String.IsNullOrEmpty(name))
            {
                ((AbsoluteLayout)m_modelPlayButton.View).StartAllAnimGoStop("st_wait_k01");
                ((AbsoluteLayout)m_recordingButton.View).StartAllAnimGoStop("st_wait_k01");
                ((AbsoluteLayout)m_recordPlayButton.View).StartAllAnimGoStop("st_wait_k01");

                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }
        }

        /// <summary>
        /// 録音/お手本/録音再生の押下不可フラグを切り替える
        /// </summary>
        /// <param name="flg">押下不可にしたいならtrue/可能にしたいならfalse</param>
        public void SetButtonLock(bool flg)
        {
            // IsExit is set on the recording and playback buttons only. Touch is forced back on
            // for all three only when unlocking.
            m_recordingButton.GetComponent<LayoutUGUIButton>().IsExit = flg;
            m_recordPlayButton.GetComponent<LayoutUGUIButton>().IsExit = flg;

            Debug.Log("SetButtonLock: " + flg);
            if (flg == false)
            {
                m_recordingButton.GetComponent<LayoutUGUIButton>().IsValidTouch = true;
                m_modelPlayButton.GetComponent<LayoutUGUIButton>().IsValidTouch = true;
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().IsValidTouch = true;
                Debug.Log("通常押しに戻す");
            }
        }

		private void calllback_MicModeChange(bool isAuto)
		{
            // The callback can fire before any question is loaded, so it does nothing while no
            // details exist.
            if(m_questionDetails ==  null)
            {
                return;
            }
			// The tail margin is recomputed from the current English answer, so it matches the new
			// mic mode.
			JuliusManager.Instance.ChangeTailmargin(m_questionDetails.answerEn, isAuto);
			JuliusManager.Instance.ChangeRejectLong(isAuto);
		}

        /// <summary>
        /// 単語発音・英作文のパックマスタを読み込む
        /// </summary>
        private void LoadOriginalPackData()
        {
            // Parses the pack master into the vocabulary and sentence lists. Only category 5 and 6
            // rows are kept; other rows are logged.
            var textAsset = DataManager.Instance.GetSayItMaster();
            if (textAsset != null)
            {
                List<string[]> tmp = new List<string[]>();
                StringReader reader = new StringReader(textAsset.text);
                while (reader.Peek() > -1)// reader.Peek()が-1になるまで
                {
                    string line = reader.ReadLine();// 一行ずつ読み込み
                    // Lines are split on the quote-comma-quote sequence, so fields keep any outer
                    // quote at the start of the line or the end of the last field.
                    tmp.Add(line.Split(new string[] { "\",\"" }, StringSplitOptions.None));
                }

                // The first three lines are skipped. Parsing starts at the fourth line.
                for (int i = 3; i < tmp.Count; i++)
                {
                    SayItPackData data = new SayItPackData();

                    int tmp_int = 0;
                    // Leading and trailing quotes are removed from the first field only. TryParse
                    // leaves 0 when a field is not a number.
                    Int32.TryParse(tmp[i][0].Replace("\"", ""), out tmp_int);
                    data.uniqueID = tmp_int;

                    tmp_int = 0;
                    Int32.TryParse(tmp[i][1], out tmp_int);
                    data.category = tmp_int;

                    data.english = tmp[i][2];
                    data.japanese = tmp[i][3];

                    tmp_int = 0;
                    Int32.TryParse(tmp[i][4], out tmp_int);
                    data.dictID = tmp_int;

                    tmp_int = 0;
                    Int32.TryParse(tmp[i][5], out tmp_int);
                    data.packID = tmp_int;

                    // The category decides the list. 5 goes to the vocabulary list, 6 to the
                    // sentence list, and LoadJulius picks the list by SayItType.
                    if (data.category == 5)
                    {
                        m_vocabularyPackDataList.Add(data);
                    }
                    else if (data.category == 6)
                    {
                        m_sentencePackDataList.Add(data);
                    }
                    else
                    {
                        Debug.Log("該当区分以外の値がある");
                    }
                }
            }
        }

        #endregion
        public IEnumerator StopJulius()
        {
            // Lets other code stop recognition without holding a reference to the recognition
            // manager.
            yield return m_voiceRecognitionManager.StopJulius();
        }
        #endregion

        #region マネークエスト用
        /// <summary>
        /// 録音ボタンを出すアニメーション
        /// </summary>
        public void EntryRecordingButton()
        {
            // Shows the recording button set by playing its wait and stop animations.
            m_buttonSet.View.StartAnimGoStop("st_wait", "st_stop");
        }

        #endregion

        #region SayIt&発音・英作文カタログ&スピーチトレーニング

        /// <summary>
        /// 開始時に先生を表示する処理
        /// </summary>
        public void EnterAnimationForSpeachTraining()
        {
            // Only speech training uses this entry setup; other training types return at once.
            if (PlayData.Instance.SelectedTrainingType != PlayData.TrainingType.SpeachTraining)
                return;

            //画面表示初期状態
            m_board.View.enabled = false;
            // The board is hidden, and the skip button acts as Next, as in Repeat and Check.
            m_upperSpeak.View.StartAnimGoStop("st_wait", "st_stop");
            m_sideMenu.View.StartAnimGoStop("st_wait", "st_stop");

            m_timerTable.View.StartAnimGoStop("non");
            m_voiceRecognitionManager.SkipButtonStateChange(VoiceRecognitionManager.SkipStatus.next);
            m_voiceRecognitionManager.GetSkipButton().onClick.AddListener(() => { NextButton_OnClick(); });
            
            // Only the Prepare, Speech and ImpromptuSpeech types get the recording and playback
            // button layout.
            switch (PlayData.Instance.SelectedSpeachTrainingType)
            {
                case PlayData.SpeachTrainingType.Prepare:
                case PlayData.SpeachTrainingType.Speech:
                case PlayData.SpeachTrainingType.ImpromptuSpeech:
                    m_recordingButton.View.StartAnimGoStop("01");
                    m_recordPlayButton.View.StartAnimGoStop("01");
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region getter
        //リタイアボタン
        public UguiInfoComponent GetRetireButton()
        {
            return m_retireButton;
        }
        //録音ボタン
        public UguiInfoComponent GetRecordingButton()
        {
            return m_recordingButton;
        }
        //モデル再生ボタン
        public UguiInfoComponent GetModelPlayButton()
        {
            return m_modelPlayButton;
        }
        #endregion

		#region スピーチトレーニング用Julius

		/// <summary>
		/// Speech Trainingのジュリウスチェック
		/// </summary>
		/// <param name="questId"></param>
		/// <param name="voiceText"></param>
		/// <param name="juliusText"></param>
		/// <param name="isFileClear"></param>
		/// <returns></returns>
		public IEnumerator JuliusCheckForSpeachTraining(int questId, string voiceText, string juliusText, Action<string> recogTextCallback, bool isFileClear = true, int inCnt = 0, Action<bool> resultCallback = null)
		{
			// The manager's coroutine fills the locals. recogTextCallback is always called
			// afterwards, and resultCallback only when given.
			bool result = false;
            string recogText = "";
			yield return m_voiceRecognitionManager.JuliusCheckForSpeachTraining(questId, voiceText, juliusText, (x) => { recogText = x; }, isFileClear, inCnt, (x) => { result = x; });

			recogTextCallback(recogText);
			if (resultCallback != null)
				resultCallback(result);
		}
        #endregion

        #region 開発用機能

		/// <summary>
		/// スコア変更開発ボタンを配置するメソッド
		/// </summary>
		public void DebugScoreEditButton()
		{
			// Returns at once unless score editing is enabled, so a call from elsewhere cannot add
			// the debug buttons.
			if (!PlayData.Instance.isDebugEvalEdit)
			{
				return;
			}

			RectTransform newButton;

			// スコア変更ボタンの表示
			newButton = InterfaceButton.Make("ScenarioDebugButton", InterfaceRectTransformType.UpperLeft, new Vector2(100.0f, -500.0f), new Vector2(200.0f, 100.0f), "SayIt Score\nEdit");
			// Both debug buttons go under the letterbox object and as last sibling, so they are
			// drawn on top.
			newButton.SetParent(UnityEngine.GameObject.Find("uGuiCanvas/Main/LetterBox").transform, false);
			newButton.SetAsLastSibling();

			newButton.gameObject.GetComponent<Button>().onClick.AddListener(
				delegate
				{
					// Each press instantiates another score editor prefab under the canvas.
					UnityEngine.Object.Instantiate((GameObject)Resources.Load("Debug/Prefabs/DebugScore")).transform.SetParent(UnityEngine.GameObject.Find("uGuiCanvas").transform, false);
				});

			CanvasGroup buttonCg;
			buttonCg = newButton.gameObject.AddComponent<CanvasGroup>();
			buttonCg.alpha = 0.5f;

			// Pronunciation, impression and fluency all start at 100.
			PlayData.Instance.DebugPronunciation = 100.0f;
			PlayData.Instance.DebugImpression = 100.0f;
			PlayData.Instance.DebugFluency = 100.0f;

			// 解答数変更ボタンの表示
			PlayData.Instance.isDebugSayItAnswerCount = -1;
			// The answer-count button starts at -1, which is shown as the normal answer.
			newButton = InterfaceButton.Make("SayItDebugButton", InterfaceRectTransformType.UpperLeft, new Vector2(100.0f, -300.0f), new Vector2(200.0f, 100.0f), "次の答え：通常");
			newButton.SetParent(UnityEngine.GameObject.Find("uGuiCanvas/Main/LetterBox").transform, false);
			newButton.SetAsLastSibling();

			// Answer resets this label to normal after each answer.
			isDebugButtonText = newButton.gameObject.transform.Find("Text").GetComponent<Text>();

			newButton.gameObject.GetComponent<Button>().onClick.AddListener(
				delegate
				{
					// Only Quiz outside speech training uses the number of parsed rows; every
					// other case counts as one answer.
					int dataCount = m_questionDetailList.Count;
					if (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SpeachTraining)
					{
						dataCount = 1;
					}
					if (PlayData.Instance.SelectedSayItMode != PlayData.SayItMode.Quiz)
					{
						dataCount = 1;
					}
					// With no rows, the index stays at -1 and the label shows normal.
					if (dataCount == 0)
					{
						PlayData.Instance.isDebugSayItAnswerCount = -1;
						isDebugButtonText.text = "次の答え：通常";
						return;
					}

					// Each press moves the index forward and wraps past the last row back to -1.
					// With three rows: -1, 0, 1, 2, -1.
					PlayData.Instance.isDebugSayItAnswerCount++;

					if (PlayData.Instance.isDebugSayItAnswerCount >= dataCount)
					{
						PlayData.Instance.isDebugSayItAnswerCount = -1;
					}

					if (PlayData.Instance.isDebugSayItAnswerCount == -1)
					{
						isDebugButtonText.text = "次の答え：通常";
					}
					else
					{
						isDebugButtonText.text = "次の答え：" + PlayData.Instance.isDebugSayItAnswerCount;
					}
				});

		}
        #endregion
    }
}
