/*
 * Drives the controls of a scenario screen: the speech frames, the mic auto/manual switch, the
 * push-to-talk button, the side menu, the sample-voice buttons, the record and playback buttons,
 * the question icons and the evaluation icon. Start links each button to a handler and takes the
 * ScenarioManager from the root transform. Most handlers then call back into that manager
 * (StartJulius, StopJulius, Pause, Resume, Skip, OpenLog). ChangeMicStatus is the central switch:
 * it stores m_micStatus and sets button validity, the Speak Now / Push to Talk icons and the mic
 * animations to match. Shared flags such as m_isClick, isPush, isAutoMode, IsMicOnOffChange and
 * isPlayVoice keep click handlers and the coroutines they start from running twice. Start uses
 * m_toggleMenuButton, which only OptionSetting assigns, so OptionSetting has to run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ToolSystem.Gfx;
using static Project.Common.WebApiManager;
using UnityEngine.Networking;

namespace Project.Common
{
    /// <summary>
    /// シナリオ画面コントローラー
    /// </summary>
    public class ScenarioController : PrefabObjectBase
    {
        [SerializeField]
        private TextAsset m_objfile = null;

        //==フレーム制御用==
        [SerializeField]
        private UguiInfoComponent m_upperSpeak = null;
        [SerializeField]
        private UguiInfoComponent m_underSpeak = null;
        [SerializeField]
        private UguiInfoComponent m_footerButtons = null;
        [SerializeField]
        private UguiInfoComponent m_sideMenu = null;

        [SerializeField]
        private UguiInfoComponent m_emmyWindow = null;
        [SerializeField]
        private UguiInfoComponent m_emmyFace = null;
        [SerializeField]
        private UguiInfoComponent m_emmySign = null;
        [SerializeField]
        private UguiInfoComponent m_emmyFrame = null;
        [SerializeField]
        private Text m_emmyText = null;

        [SerializeField]
        private Text m_speekerName = null;
        [SerializeField]
        private Text m_upperTalkTextEn = null;
        [SerializeField]
        private Text m_upperTalkTextJp = null;
        [SerializeField]
        private Text m_underTalkText = null;

        //==右上スキップボタン==
        [SerializeField]
        private UguiInfoComponent m_skipButton = null;
        /// <summary>
        /// SkipButtonStateChange recolours these parts only when the list holds exactly three
        /// entries.
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_skipButtonPartsList = null;       // スキップボタンのパーツ(回覧中)

        //==Mic系オブジェクトの取得==
        //  ボタン
        [SerializeField]
        private UguiInfoComponent m_micOnButton = null;
        [SerializeField]
        private UguiInfoComponent m_micOffButton = null;
        [SerializeField]
        private UguiInfoComponent m_micChangeEffect = null;
        [SerializeField]
        private UguiInfoComponent m_speakNow = null;
        [SerializeField]
        private UguiInfoComponent m_pushToTalk = null;

        //  自動設定ボタン
        [SerializeField]
        private UguiInfoComponent m_autoButton = null;
        [SerializeField]
        private UguiInfoComponent m_autoButtonColor = null;
        [SerializeField]
        private UguiInfoComponent m_autoButtonFrame = null;
        [SerializeField]
        private UguiInfoComponent m_autoButtonEffect = null;
        [SerializeField]
        private UguiInfoComponent m_autoButtonText = null;
        [SerializeField]
        private UguiInfoComponent m_autoButtonMark = null;

        //  手動設定ボタン
        [SerializeField]
        private UguiInfoComponent m_pushButton = null;
        [SerializeField]
        private UguiInfoComponent m_pushButtonColor = null;
        [SerializeField]
        private UguiInfoComponent m_pushButtonFrame = null;
        [SerializeField]
        private UguiInfoComponent m_pushButtonEffect = null;
        [SerializeField]
        private UguiInfoComponent m_pushButtonText = null;
        [SerializeField]
        private UguiInfoComponent m_pushButtonMark = null;

        //==上メニューボタン==
        [SerializeField]
        private UguiInfoComponent m_menuButton = null;
        /// <summary>
        /// Not serialized; OptionSetting fetches it from m_menuButton, and Start, LostFocusCheck,
        /// OnApplicationPause and SetButtonInteractable all depend on it being set.
        /// </summary>
        private LayoutUGUIToggle m_toggleMenuButton = null;
        [SerializeField]
        private UguiInfoComponent m_logButton = null;
        [SerializeField]
        private UguiInfoComponent m_retireButton = null;
        [SerializeField]
        private UguiInfoComponent m_helpButton = null;

        //==発音例
        //  画面右上
        [SerializeField]
        private UguiInfoComponent m_buttonSingleSampleVoice = null;
        /// <summary>
        /// Each entry passes its own list index to SpeakExampleButton_OnClick, so the single button
        /// and the first entry of the double and triple lists all send index 0.
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_buttonDoubleSampleVoice = null;
        [SerializeField]
        private List<UguiInfoComponent> m_buttonTripleSampleVoice = null;

        //  評価アイコン
        [SerializeField]
        private UguiInfoComponent m_eval = null;

        //①  ボタンアイコン
        [SerializeField]
        private UguiInfoComponent m_buttonSet = null;
        [SerializeField]
        private UguiInfoComponent m_recordingButton = null;
        [SerializeField]
        private UguiInfoComponent m_modelPlayButton = null;
        [SerializeField]
        private UguiInfoComponent m_recordPlayButton = null;

        //②  クエスチョンアイコン
        [SerializeField]
        private List<UguiInfoComponent> m_questionIcoSayagainList = null;

        //①  メッセージボタン
        private QuestMessageController m_questMessageCtr = new QuestMessageController();

        /// <summary>
        /// マイクのテキスト、カラー表示
        /// </summary>
        public enum MicColor
        {
            /// <summary>
            /// ChangeMicColor turns each value into a two-digit animation name, so listen plays
            /// "01" and wait plays "03"; reordering these changes which colour is shown.
            /// </summary>
            ok = 0,
            listen = 1,
            noListen = 2,
            wait = 3,
        }

        /// <summary>
        /// マイクのテキスト、カラー表示
        /// </summary>
        public enum MicMark
        {
            /// <summary>
            /// ChangeMicMark formats the value the same way, so non plays animation "02".
            /// </summary>
            ok = 0,
            wait = 1,
            non = 2,
        }

        /// <summary>
        /// マイクのコール状態
        /// </summary>
        public enum MicStatus
        {
            /// <summary>
            /// ChangeMicText uses the numeric value as a two-digit animation name, for example
            /// judging → "03" and push → "05". These values must stay aligned with the text
            /// animations.
            /// </summary>
            speak = 0,
            listening = 1,
            justawait = 2,
            judging = 3,
            auto = 4,
            push = 5,
            non = 6,
        }

        /// <summary>
        /// Speak Now!・Push to Talk!のアイコンの状態
        /// </summary>
        public enum SpeakIconStatus
        {
            /// <summary>
            /// Records which of the two icons is currently shown, so ShowSpeakNow and
            /// ShowPushToTalk can ignore requests that would not change anything.
            /// </summary>
            non = 0,
            SpeakNow = 1,
            PushtoTalk = 2,
        }

        /// <summary>
        /// Starts at non, so the first ChangeMicStatus(justawait) in Start is not filtered out as a
        /// repeat of the current status.
        /// </summary>
        private MicStatus m_micStatus = MicStatus.non;
        private SpeakIconStatus m_speakIconStatus = SpeakIconStatus.non;    // Speak Now!・Push to Talk! の表示状態
        private ScenarioManager m_scenarioManager = null;                   // シナリオマネージャー
        /// <summary>
        /// Set on pointer-up while ReleaseSpeakButton runs. It blocks a new pointer-down and a
        /// repeated pointer-up until that coroutine ends or a switch to justawait clears it.
        /// </summary>
        private bool isPush = false;                                        // Pushボタンが押されているかどうかの判定
        private bool isMenuOpen = false;
        /// <summary>
        /// One lock shared by the menu, log, retire, help and skip handlers, so only one of them
        /// can act at a time.
        /// </summary>
        private bool m_isClick = false;
        /// <summary>
        /// The initial true is overwritten from PlayData in MicOnOffButton_Init, and MicStateChange
        /// flips it on each toggle.
        /// </summary>
        private bool isAutoMode = true;                                     // 自動音声認識モードならTrue マニュアル音声認識モードならFalse
        /// <summary>
        /// RecordingButton_OnClick ignores clicks while this is true; InitRecordingButton is the
        /// only place that clears it.
        /// </summary>
        public bool isRecording = true;
        /// <summary>
        /// Shared by model playback and recording playback, so only one of the two sounds can be
        /// started at a time.
        /// </summary>
        private bool isPlayVoice = false;                                   // 録音or録音ファイルの再生中はTrue
        /// <summary>
        /// Set by EmmyWindow and SetEmmyMotion; ShowQuestMessage passes it on to the message
        /// controller.
        /// </summary>
        private bool isShowEmmy = false;
        /// <summary>
        /// Lets ExitQuestMessage call ExitMessage only once for each ShowQuestMessage.
        /// </summary>
        private bool isQuestMessage = false;
        /// <summary>
        /// Invoked with the new auto flag once the mic switch animation has finished, and before
        /// recognition restarts.
        /// </summary>
        public System.Action<bool> Callback_MicModeChange;
        public bool IsClick
        {
            get { return m_isClick; }
            set { m_isClick = value; }
        }

        /// <summary>
        /// Set when the app resumes. While it is true, Update calls LostFocusCheck every frame
        /// until JuliusManager reaches Start.
        /// </summary>
        public bool isLostFocus { get; private set; }

        /// <summary>
        /// Holds at most one dimming overlay; CreateFilter does nothing while one exists, and
        /// RemoveFilter destroys it and resets this to null.
        /// </summary>
        private GameObject m_blackFilter = null;

        /// <summary>
        /// Filled by StartLoadRecordingFile; stays null when the load fails.
        /// </summary>
        private AudioClip recordingAudioClip = null;                    // 録音音声取ったやつ

        /// <summary>
        /// Blocks a second mic toggle while the MicStateChange coroutine is still running.
        /// </summary>
        private bool IsMicOnOffChange = false;

        /// <summary>
        /// Set on pause when auto recognition was running. LostFocusCheck keeps retrying
        /// StartJulius until it succeeds, then clears this.
        /// </summary>
        public bool isRestartJulius = false;

        /// <summary>
        /// アプリケーションが中断・再開されたとき
        /// </summary>
        /// <param name="pauseStatus"></param>
        private void OnApplicationPause(bool pauseStatus)
        {
            // While the recogniser is Null or still initializing there is nothing to stop on pause
            // or restore on resume.
            if (JuliusManager.GetStatus() == JuliusManager.Status.Null ||
                JuliusManager.GetStatus() == JuliusManager.Status.Initialize)
            {
                return;
            }

            // On pause, recognition is stopped only if it was running (Start or Recognition). The
            // mode is remembered so that resume can bring it back.
            if (pauseStatus)
            {
                // 中断
                if (JuliusManager.GetStatus() == JuliusManager.Status.Start ||
                    JuliusManager.GetStatus() == JuliusManager.Status.Recognition)
                {
                    // Switching to justawait first locks the mic UI before the recogniser is
                    // stopped.
                    ChangeMicStatus(MicStatus.justawait);
                    JuliusManager.Instance.Stop(false);
                    // Auto mode is restarted through isRestartJulius here; push mode is handed to
                    // ScenarioManager's own restart flag instead.
                    isRestartJulius = isAutoMode;
                    m_scenarioManager.isRestartPushToTalk = !isAutoMode;
                }
            }
            else
            {
                // 再開
                isLostFocus = true;
                // On resume, the screen is locked (including the menu) only when auto recognition
                // has to be restarted. LostFocusCheck turns the menu back on once JuliusManager
                // reports Start.
                if (isRestartJulius)
                {
                    ChangeMicStatus(MicStatus.justawait);
                    m_toggleMenuButton.SetValid(false);
                }
            }
        }

        public override void OptionSetting()
        {
            // Start uses this reference, so OptionSetting must run before Start.
            m_toggleMenuButton = m_menuButton.GetComponent<LayoutUGUIToggle>();
            // メニューボタンの△は下を向いた状態でスタートする
            m_toggleMenuButton.Toggle.isOn = true;

            // Both icons begin on the "non" animation, which matches the initial
            // SpeakIconStatus.non.
            m_speakNow.View.StartAnimGoStop("non");
            m_pushToTalk.View.StartAnimGoStop("non");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {

            // Passing true includes inactive children. Every child Text whose name contains "jpn"
            // gets a fixed dark colour, which assumes each has a UguiInfoComponent.
            foreach (Text text in GetComponentsInChildren<Text>(true))
            {
                if (text.name.Contains("jpn"))
                {
                    text.GetComponent<UguiInfoComponent>().View.Col = new Color(0.2705882f, 0.2196078f, 0.2156863f);
                }
            }

            // Question icons stay hidden until CoQestionIconSayagain has placed them.
            foreach (UguiInfoComponent comp in m_questionIcoSayagainList)
            {
                comp.View.enabled = false;
            }

            // ChangeMicStatus and MicOnOffButton_Init below both read or write
            // m_scenarioManager.isMicOn, so this lookup has to come before them.
            m_scenarioManager = transform.root.GetComponent<ScenarioManager>();

            //==右上スキップボタン==
            m_skipButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => SkipButton_OnClick());

            //==Mic系オブジェクトの操作==
            // ボタンUI
            m_micOnButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => MicOnOffButton_OnClick());
            m_micOffButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => MicOnOffButton_OnClick());

            //==上メニューボタン==
            m_toggleMenuButton.onClick.AddListener(() => MenuButton_OnClick());
            m_logButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => LogButton_OnClick());
            m_retireButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => RetireButton_OnClick());
            m_helpButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => HelpButton_OnClick());

            //プロセスボタン
            m_recordingButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => RecordingButton_OnClick());

            m_modelPlayButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => ModelPlayButton_OnClick());
            m_recordPlayButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => RecordPlayButton_OnClick());

            //①  クエスチョンアイコン
            GameObject questMessage = ResourceAccessor.GetPrefab("oth_message_layout_root", m_emmyWindow.transform.parent);
            // Replaces the controller from the field initializer with the one on the spawned
            // message prefab; FontUpdate at the end of Start configures this instance.
            m_questMessageCtr = questMessage.GetComponent<QuestMessageController>();

            {
                // マイクUIのボタンはイベントとボタンを紐づけるのが変わった
                EventTrigger eventTrigger = m_pushButton.gameObject.AddComponent<EventTrigger>();
                //OnPointerDownの呼び出しを追加する
                var onPointerDown = new EventTrigger.Entry();
                // The push button uses pointer down/up instead of a click, so recording runs while
                // the button is held and stops on release.
                onPointerDown.eventID = EventTriggerType.PointerDown;
                onPointerDown.callback.AddListener((x) => SpeakButton_OnPointerDown());
                eventTrigger.triggers.Add(onPointerDown);
                //OnPointerUp
                var onPointerUp = new EventTrigger.Entry();
                onPointerUp.eventID = EventTriggerType.PointerUp;
                onPointerUp.callback.AddListener((x) => SpeakButton_OnPointerUp());
                eventTrigger.triggers.Add(onPointerUp);
            }

            m_buttonSingleSampleVoice.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => SpeakExampleButton_OnClick(0));
            for (int i = 0; i < m_buttonDoubleSampleVoice.Count; i++)
            {
                // Copying the loop variable gives each lambda its own index; without the copy
                // every button would pass the final value of i.
                int index = i;
                m_buttonDoubleSampleVoice[i].GetComponent<LayoutUGUIButton>().onClick.AddListener(() => SpeakExampleButton_OnClick(index));
            }
            for (int i = 0; i < m_buttonTripleSampleVoice.Count; i++)
            {
                int index = i;
                m_buttonTripleSampleVoice[i].GetComponent<LayoutUGUIButton>().onClick.AddListener(() => SpeakExampleButton_OnClick(index));
            }


            m_upperSpeak.View.StartAnimGoStop("st_wait", "st_stop");

            // The speaking-check and OPPT role-plays have no lower answer frame, so it is
            // disabled; every other mode plays its wait animation.
            if ((PlayData.Instance.SelectedCategory == PlayData.Category.Training) && (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.RolePlay)
                && (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck || PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT))
            {
                // スピーキング評価ロープレは下部回答欄なし
                m_underSpeak.View.enabled = false;
            }
            else
            {
                m_underSpeak.View.StartAnimGoStop("st_wait", "st_stop");
            }


            // With isFirst true the icons are parked off-screen instead of being shown.
            StartCoQestionIconSayagain(true);

            //マイクの自動を優先
            MicOnOffButton_Init();

            // The mic starts waiting with its mode buttons disabled. It stays that way until a
            // later SetDefaultMicStatus or ChangeMicStatus call opens it.
            ChangeMicStatus(MicStatus.justawait);
            MicButtonSetValid(false);
            m_footerButtons.View.StartAnimGoStop("st_wait", "st_stop");
            m_sideMenu.View.StartAnimGoStop("st_wait", "st_stop");
            // Runs last because it configures m_questMessageCtr, which was only replaced a few
            // lines above.
            FontUpdate();
        }

        /// <summary>
        /// 更新処理（軽い処理でおkの内容を記述）
        /// </summary>
        void Update()
        {
            // LostFocusCheck is polled only while a resume is still pending.
            if (isLostFocus)
            {
                LostFocusCheck();
            }
        }

        //フォント情報
        private void FontUpdate()
        {
            // Maps the lesson's content case to a font size id.
            int fontSizeId = 0;
            switch (PlayData.Instance.PlayGameInfo.isOrgCase)
            {
                case OrganizationLessonListResponse.ContentCase.INTRODUCTION:
                    fontSizeId = Font_Ctr.FNSC_INTRODUCTION;
                    break;
                case OrganizationLessonListResponse.ContentCase.READING:
                    fontSizeId = Font_Ctr.FNSC_READING;
                    break;
                case OrganizationLessonListResponse.ContentCase.PICTURE:
                    fontSizeId = Font_Ctr.FNSC_PICTURE;
                    break;
                case OrganizationLessonListResponse.ContentCase.NUMBER:
                    fontSizeId = Font_Ctr.FNSC_NUMBER;
                    break;
                case OrganizationLessonListResponse.ContentCase.PRONUNCIATION:
                    fontSizeId = Font_Ctr.FNSC_PRONUNCIATION;
                    break;
                case OrganizationLessonListResponse.ContentCase.TRANSLATION_Words:
                    fontSizeId = Font_Ctr.FNSC_TRANSLATION_WORDS;
                    break;
                case OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences:
                    fontSizeId = Font_Ctr.FNSC_TRANSLATION_SENTENS;
                    break;
                case OrganizationLessonListResponse.ContentCase.TOEICQUIZ1:
                    fontSizeId = Font_Ctr.FNSC_TOEIC_QUIZ_1;
                    break;
                case OrganizationLessonListResponse.ContentCase.TOEICQUIZ2:
                    fontSizeId = Font_Ctr.FNSC_TOEIC_QUIZ_2;
                    break;
                case OrganizationLessonListResponse.ContentCase.ROLEPLAYING:
                    fontSizeId = Font_Ctr.FNSC_ROLE_PLAYING;
                    break;
                case OrganizationLessonListResponse.ContentCase.INTERVIEW:
                    fontSizeId = Font_Ctr.FNSC_INTERVIEW;
                    break;
                // Content cases not listed here return early and leave all texts at their prefab
                // fonts.
                default:
                    return;
            }
            // The same size id goes to four texts; each uses a different location constant for its
            // window.
            Font_Ctr.Instance.SetFontParam(GetUpperTalkTextJp(), fontSizeId, Font_Ctr.LOC_UP_WINDOW_JPN, Font_Ctr.FontType.AUTO);
            Font_Ctr.Instance.SetFontParam(GetUpperTalkTextEn(), fontSizeId, Font_Ctr.LOC_UP_WINDOW_ENG, Font_Ctr.FontType.AUTO);
            Font_Ctr.Instance.SetFontParam(GetSpeekerText(), fontSizeId, Font_Ctr.LOC_UP_WINDOW_NAME, Font_Ctr.FontType.AUTO);
            Font_Ctr.Instance.SetFontParam(GetEmmyText(), fontSizeId, Font_Ctr.LOC_DOWN_MESSAGE, Font_Ctr.FontType.AUTO);
            m_questMessageCtr.SetFontInfo(fontSizeId);
        }

        /// <summary>
        /// フォーカスを失った時の更新処理
        /// </summary>
        private void LostFocusCheck()
        {
            // Waits for the first frame in which JuliusManager reports Start. Auto mode then gets
            // its auto status back; in either mode the menu is re-enabled and the resume check
            // stops.
            if (JuliusManager.GetStatus() == JuliusManager.Status.Start)
            {
                // ゲーム再開時の最初のフレームは Juliusの開始処理が呼ばれていないので、別で処理をちゃんと設定しないと、マイクが閉じたままになる
                // ここではそこ設定する
                if (IsAutoMode())
                {
                    // ゲーム再開したときのプッシュトークのみ状態が戻された
                    // ので、ここで状態を戻している
                    ChangeMicStatus(MicStatus.auto);
                }
                m_toggleMenuButton.SetValid(true);
                isLostFocus = false;
            }

            // プッシュトークのゲーム再開後再開
            if (isRestartJulius)
            {
                // StartJulius(false) is retried every frame until it returns true, and only then
                // is the restart flag cleared.
                if (JuliusManager.Instance.StartJulius(false))
                {
                    Debug.Log("Juliusの起動開始");
                    isRestartJulius = false;
                }
            }
        }

        /// <summary>
        /// マイクのボタン初期化
        /// </summary>
        public void MicOnOffButton_Init()
        {
            // Both mode buttons are disabled while they are being set up and re-enabled at the
            // end.
            m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
            m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);

            // The mode comes from the saved PlayData flag, so the last choice survives across
            // scenarios.
            isAutoMode = PlayData.Instance.isVoiceRecognitionSwitchingEnabled;
            AbsoluteLayout afterAbs = null;

            {
                AbsoluteLayout beforeAbs;
                if (isAutoMode)
                {
                    beforeAbs = m_micOffButton.View as AbsoluteLayout;
                    afterAbs = m_micOnButton.View as AbsoluteLayout;
                }
                else
                {
                    beforeAbs = m_micOnButton.View as AbsoluteLayout;
                    afterAbs = m_micOffButton.View as AbsoluteLayout;
                }
            }

            //ボタン切り替え
            m_micOnButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            m_micOffButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            afterAbs.StartAllAnimGoStop("st_wait_k01");

            // The push and auto mic buttons follow the same 00/01 rule, so only the current mode's
            // mic visuals are shown.
            m_pushButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            m_autoButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");

            // ScenarioManager's mic flag mirrors the mode: on for auto, off for manual until the
            // push button is held.
            m_scenarioManager.isMicOn = isAutoMode;
            Debug.Log(m_scenarioManager.isMicOn ? "マイクON" : "マイクOFF");

            m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(true);
        }

        /// <summary>
        /// マイクのオンオフボタンを押した時の処理
        /// </summary>
        public void MicOnOffButton_OnClick()
        {
            // Ignores further clicks until MicStateChange resets the flag at its end.
            if (IsMicOnOffChange)
            {
                return;
            }

            IsMicOnOffChange = true;
            StartCoroutine(MicStateChange());
        }


        IEnumerator MicStateChange()
        {
            bool IsRestart = false;
            // Both mode buttons stay disabled for the whole switch, so the animation cannot be
            // interrupted.
            m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
            m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);

            // If recognition is active (push or auto), the UI moves to justawait and the coroutine
            // waits for StopJulius to finish before flipping the mode. IsRestart remembers that
            // recognition has to come back afterwards.
            if (m_micStatus == MicStatus.push || m_micStatus == MicStatus.auto)
            {
                IsRestart = true;
                ChangeMicStatus(MicStatus.justawait);
                yield return m_scenarioManager.StopJulius();
            }

            // The new mode is written back to PlayData, so MicOnOffButton_Init picks it up next
            // time.
            isAutoMode = !isAutoMode;
            PlayData.Instance.isVoiceRecognitionSwitchingEnabled = isAutoMode;

            // ボタン切り替え演出
            m_micChangeEffect.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
            AbsoluteLayout afterAbs;
            {
                AbsoluteLayout beforeAbs;
                if (isAutoMode)
                {
                    beforeAbs = m_micOffButton.View as AbsoluteLayout;
                    afterAbs = m_micOnButton.View as AbsoluteLayout;
                }
                else
                {
                    beforeAbs = m_micOnButton.View as AbsoluteLayout;
                    afterAbs = m_micOffButton.View as AbsoluteLayout;
                }
                beforeAbs.StartAllAnimGoStop("go_bot_mic_off_k01", "st_bot_mic_off_k01");

                // Waits until all of the old button's animations stop, so the new button's look
                // does not cut in early.
                while (beforeAbs.IsPlayingAll())
                {
                    yield return null;
                }
            }

            m_micOnButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            m_micOffButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            afterAbs.StartAllAnimGoStop("st_wait_k01");

            // Listeners hear about the new mode before recognition is restarted.
            if (Callback_MicModeChange != null)
            {
                Callback_MicModeChange(isAutoMode);
            }

            // Recognition returns only if it was active before and the scenario is still in Speak.
            // Auto restarts the recogniser right away; push only shows the push state and waits
            // for a press.
            if (IsRestart && m_scenarioManager.GetScenarioStatus() == ScenarioManager.Status.Speak)
            {
                if (isAutoMode)
                {
                    m_scenarioManager.StartJulius();
                    ChangeMicStatus(MicStatus.auto);
                }
                else
                {
                    ChangeMicStatus(MicStatus.push);
                }
            }

            m_pushButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
            m_autoButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");

            m_scenarioManager.isMicOn = isAutoMode;
            Debug.Log(m_scenarioManager.isMicOn ? "マイクON" : "マイクOFF");

            m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(true);

            // The guard is released last, once every visual and flag has been updated.
            IsMicOnOffChange = false;

        }

        /// <summary>
        /// Speak Now!を出す処理
        /// </summary>
        /// <param name="isIn">in,outの指定：trueはin/falseはout</param>
        /// <returns></returns>
        public IEnumerator ShowSpeakNow(bool isIn)
        {
            // Showing an icon that is already shown, or hiding when nothing is shown, does
            // nothing. The status is updated before the animation runs, so a second call during
            // the animation is filtered too.
            if (m_speakIconStatus == SpeakIconStatus.SpeakNow && isIn)
            {
                yield break;
            }

            if (m_speakIconStatus == SpeakIconStatus.non && !isIn)
            {
                yield break;
            }

            if (isIn)
            {
                m_speakIconStatus = SpeakIconStatus.SpeakNow;
            }
            else
            {
                m_speakIconStatus = SpeakIconStatus.non;
            }
            Debug.Log("Speak Now! を" + (isIn ? "出す" : "しまう"));

            // Both views switch to their "00" variant before the in/out animation plays on the
            // Speak Now view.
            m_speakNow.View.StartAnimGoStop("00");
            m_pushToTalk.View.StartAnimGoStop("00");
            yield return SetSpeakAnimation(m_speakNow, isIn);
        }

        /// <summary>
        /// Push to Talkを出す処理
        /// </summary>
        /// <param name="isIn">in,outの指定：trueはin/falseはout</param>
        /// <returns></returns>
        public IEnumerator ShowPushToTalk(bool isIn)
        {
            // Same filtering as ShowSpeakNow, applied to the PushtoTalk state.
            if (m_speakIconStatus == SpeakIconStatus.PushtoTalk && isIn)
            {
                yield break;
            }

            if (m_speakIconStatus == SpeakIconStatus.non && !isIn)
            {
                yield break;
            }

            if (isIn)
            {
                m_speakIconStatus = SpeakIconStatus.PushtoTalk;
            }
            else
            {
                m_speakIconStatus = SpeakIconStatus.non;
            }
            Debug.Log("Push to Talk! を" + (isIn ? "出す" : "しまう"));

            // Both views switch to their "01" variant before the animation plays on the Push to
            // Talk view.
            m_speakNow.View.StartAnimGoStop("01");
            m_pushToTalk.View.StartAnimGoStop("01");
            yield return SetSpeakAnimation(m_pushToTalk, isIn);
        }

        /// <summary>
        /// Speak Now!・Push to Talk! が　出入りのアニメーション終了したチェック
        /// </summary>
        /// <param name="comp">確認するオブジェクトのuguiInfoComponent</param>
        /// <param name="isIn">in,outの指定：trueはin/falseはout</param>
        /// <returns></returns>
        IEnumerator SetSpeakAnimation(UguiInfoComponent comp, bool isIn)
        {
            // Going in, the layout plays go_in, waits for it to finish, then loops logo/loen.
            // Going out, it plays go_out, waits, then sets both icon views back to "non".
            var abs = comp.View as AbsoluteLayout;
            if (isIn)
            {
                abs.StartAllAnimGoStop("go_in", "st_in");
                while (abs.IsPlayingAll())
                {
                    yield return null;
                }
                abs.StartAllAnimLoop("logo", "loen");
            }
            else
            {
                abs.StartAllAnimGoStop("go_out", "st_out");
                while (abs.IsPlayingAll())
                {
                    yield return null;
                }

                m_speakNow.View.StartAnimGoStop("non");
                m_pushToTalk.View.StartAnimGoStop("non");
            }
        }

        /// <summary>
        /// マイクボタンを押したとき
        /// </summary>
        public void SpeakButton_OnPointerDown()
        {
            // Recording starts only when the scenario is in Speak, the mic is in push status and
            // no earlier release is still being handled.
            if ((m_scenarioManager.GetScenarioStatus() == ScenarioManager.Status.Speak) && !isPush && m_micStatus == MicStatus.push)
            {
                Debug.Log("押しっぱ");
                ChangeMicStatus(MicStatus.speak);
                m_scenarioManager.StartJulius();

                m_scenarioManager.isMicOn = true;
            }
        }

        /// <summary>
        /// マイクボタンから指を離したとき
        /// </summary>
        public void SpeakButton_OnPointerUp()
        {
            // && binds tighter than ||. The call returns when the status is neither speak nor
            // listening, or when a release is already pending. For example, listening with isPush
            // false continues; listening with isPush true returns.
            if (m_micStatus != MicStatus.speak && m_micStatus != MicStatus.listening || isPush)
            {
                return;
            }

            isPush = true;
            StartCoroutine(ReleaseSpeakButton());
        }

        /// <summary>
        /// マイクボタンから指を離したときのコルーチン本体
        /// </summary>
        IEnumerator ReleaseSpeakButton()
        {
            // After waiting one frame, isPush is checked again, because a switch to justawait
            // during that frame clears it and cancels this release.
            yield return null;
            if (isPush == false)
            {
                // ここで押されている状態を見るのは、遅延している可能性があるため
                yield break;
            }
            Debug.Log("EventTime:SpeechStop_" + System.DateTime.Now.ToString());
            // The release moment is recorded as SpeechStop on the current recognition result.
            JuliusManager.Instance.GetResult().AddEventTime(JuliusResult.EventTime.SpeechStop, System.DateTime.Now);
            // If recognition has begun, the UI shows judging, stops the recogniser and waits until
            // JuliusManager is back at Initialize. Otherwise it waits while the recogniser is
            // still starting (the scenario is in Speak but JuliusManager has not reached Start),
            // stops it and returns to push.
            if (JuliusManager.GetStatus() == JuliusManager.Status.Recognition)
            {
                ChangeMicStatus(MicStatus.judging);
                yield return StartCoroutine(m_scenarioManager.StopJulius());
                while (JuliusManager.GetStatus() != JuliusManager.Status.Initialize)
                {
                    yield return null;
                }
            }
            else
            {
                while (m_scenarioManager.GetScenarioStatus() == ScenarioManager.Status.Speak && JuliusManager.GetStatus() != JuliusManager.Status.Start)
                {
                    yield return null;
                }
                yield return StartCoroutine(m_scenarioManager.StopJulius());
                ChangeMicStatus(MicStatus.push);
            }
            // Clearing these flags lets the next press start a new recording.
            isPush = false;
            Debug.Log("離した");
            m_scenarioManager.isMicOn = false;
        }

        /// <summary>
        /// マイク状態を設定に戻す
        /// </summary>
        public void SetDefaultMicStatus()
        {
            // Restores the status that matches the current mode: auto shows Speak Now, manual
            // shows Push to Talk.
            if (isAutoMode)
            {
                ChangeMicStatus(MicStatus.auto);
            }
            else
            {
                ChangeMicStatus(MicStatus.push);
            }
        }

        /// <summary>
        /// マイクのボタンの有効化/無効化
        /// </summary>
        /// <param name="value">true、false設定</param>
        public void MicButtonSetValid(bool value)
        {
            // Both mode buttons get the same validity. Only the button for the current mode is
            // recoloured: active colour when enabled, wait colour when disabled.
            m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            if (value)
            {
                if (isAutoMode)
                {
                    m_micOnButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_ACTIVE_COLOR);
                }
                else
                {
                    m_micOffButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_ACTIVE_COLOR);
                }
            }
            else
            {
                if (isAutoMode)
                {
                    m_micOnButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_WAIT_COLOR);
                }
                else
                {
                    m_micOffButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_WAIT_COLOR);
                }
            }
        }

        /// <summary>
        /// マイクのステータスチェンジ変更
        /// </summary>
        /// <param name="status">変更するステータス</param>
        public void ChangeMicStatus(MicStatus status)
        {
            // Setting the current status again does nothing, so repeated calls do not restart
            // animations or change button states.
            if (m_micStatus != status)
            {
                m_micStatus = status;
                Debug.Log(m_micStatus.ToString() + "にする！");
                switch (status)
                {
                    // While speaking, all other buttons are locked and the volume display is reset
                    // to frame 0.
                    case MicStatus.speak:
                        SetButtonInteractable(false);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.ok);
                        ChangeMicMark(MicMark.ok);
                        ChangeMicVolume(0);
                        break;
                    case MicStatus.listening:
                        SetButtonInteractable(false);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.listen);
                        ChangeMicMark(MicMark.ok);
                        break;
                    // Hides the icon for the current mode, clears the pending release and the mic
                    // flag, and disables the push button. SetButtonInteractable(true) followed by
                    // the calls that disable skip, the sample voices and the mic mode buttons
                    // leaves only the menu, log, retire and help buttons enabled.
                    case MicStatus.justawait:
                        if (isAutoMode)
                        {
                            StartCoroutine(ShowSpeakNow(false));
                        }
                        else
                        {
                            StartCoroutine(ShowPushToTalk(false));
                        }

                        if (isPush)
                        {
                            isPush = false;
                        }
                        if (m_scenarioManager.isMicOn)
                        {
                            m_scenarioManager.isMicOn = false;
                        }
                        m_pushButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
                        SetButtonInteractable(true);
                        m_skipButton.GetComponent<LayoutUGUIButton>().SetValid(false);
                        m_buttonSingleSampleVoice.GetComponent<LayoutUGUIButton>().SetValid(false);
                        for (int i = 0; i < m_buttonDoubleSampleVoice.Count; i++)
                        {
                            m_buttonDoubleSampleVoice[i].GetComponent<LayoutUGUIButton>().SetValid(false);
                        }
                        for (int i = 0; i < m_buttonTripleSampleVoice.Count; i++)
                        {
                            m_buttonTripleSampleVoice[i].GetComponent<LayoutUGUIButton>().SetValid(false);
                        }
                        MicButtonSetValid(false);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.wait);
                        ChangeMicMark(MicMark.non);
                        ChangeMicVolume(0f);
                        break;
                    // Judging uses the listen colour and locks the other buttons until recognition
                    // has finished.
                    case MicStatus.judging:
                        SetButtonInteractable(false);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.listen);
                        ChangeMicMark(MicMark.ok);
                        ChangeMicVolume(0f);
                        break;
                    // Auto shows Speak Now, unlocks the buttons and turns the manager's mic flag
                    // on, if it is not on already.
                    case MicStatus.auto:
                        StartCoroutine(ShowSpeakNow(true));
                        SetButtonInteractable(true);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.ok);
                        ChangeMicMark(MicMark.ok);
                        ChangeMicVolume(0f);
                        if (!m_scenarioManager.isMicOn)
                        {
                            m_scenarioManager.isMicOn = true;
                        }
                        break;
                    // Push shows Push to Talk and enables the push button, so the pointer-down
                    // handler can start recording.
                    case MicStatus.push:
                        StartCoroutine(ShowPushToTalk(true));
                        m_pushButton.GetComponent<LayoutUGUIButton>().SetValid(true, true);
                        SetButtonInteractable(true);
                        ChangeMicText(status);
                        ChangeMicColor(MicColor.ok);
                        ChangeMicMark(MicMark.ok);
                        ChangeMicVolume(0f);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// マイクのカラーを変更
        /// </summary>
        /// <param name="status">ステータス</param>
        public void ChangeMicColor(MicColor status)
        {
            // Each child of the four auto/push colour and frame layouts plays the colour index as
            // a two-digit name; for example wait → "03".
            AbsoluteLayout abs = m_autoButtonColor.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
            abs = m_autoButtonFrame.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
            abs = m_pushButtonColor.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
            abs = m_pushButtonFrame.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
        }

        /// <summary>
        /// マイクのテキストを変更
        /// </summary>
        /// <param name="status">ステータス</param>
        public void ChangeMicText(MicStatus status)
        {
            // Both text layouts show the MicStatus value as a two-digit name; for example auto →
            // "04".
            AbsoluteLayout abs = m_autoButtonText.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
            abs = m_pushButtonText.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
        }

        /// <summary>
        /// マイクのマークを変更
        /// </summary>
        /// <param name="status">ステータス</param>
        public void ChangeMicMark(MicMark status)
        {
            // The mark layouts of both mic buttons use the same two-digit naming; for example non
            // → "02".
            AbsoluteLayout abs = m_autoButtonMark.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
            abs = m_pushButtonMark.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop(((int)status).ToString("00"));
            }
        }

        /// <summary>
        /// マイクの音量表示を変更
        /// </summary>
        /// <param name="rate">音量の割合</param>
        public void ChangeMicVolume(float rate)
        {
            // The rate is scaled to a frame number and truncated: 0.5 gives frame 50, and 0.257
            // gives 25. Both effect views stop on that single frame.
            int frame = (int)(rate * 100.0f);
            m_autoButtonEffect.View.StartAnimGoStopFrame(frame, frame);
            m_pushButtonEffect.View.StartAnimGoStopFrame(frame, frame);
        }

        /// <summary>
        /// 上部メニューボタンを押したとき
        /// </summary>
        public void MenuButton_OnClick()
        {
            // The open/close coroutine starts only when no other click is in progress.
            if (!m_isClick)
            {
                StartCoroutine(MenuButton());
            }

            // The toggle is set from isMenuOpen as it is now, before the coroutine flips that flag
            // after its delay.
            m_toggleMenuButton.Toggle.isOn = !isMenuOpen;
        }

        /// <summary>
        /// 上部メニューボタンを押したときのコルーチン
        /// </summary>
        private IEnumerator MenuButton()
        {
            // Holds the shared click lock for the whole open/close animation.
            m_isClick = true;

            AbsoluteLayout abs = m_sideMenu.View as AbsoluteLayout;

            // Opening hides the question icons, adds the dimming filter (a tap on it calls
            // CloseMenu), plays the menu in and waits for the scenario to pause. Closing plays the
            // menu out, resumes the scenario and removes the filter.
            if (!isMenuOpen)
            {
                //エキスパートメッセージボタン非表示
                foreach (UguiInfoComponent comp in m_questionIcoSayagainList)
                {
                    comp.View.enabled = false;
                }

                CreateFilter(CloseMenu);
                for (int i = 0; i < abs.viewCount; i++)
                {
                    abs[i].StartAnimGoStop("st_wait", "st_stop");
                }
                yield return m_scenarioManager.Pause();
            }
            else
            {
                for (int i = 0; i < abs.viewCount; i++)
                {
                    abs[i].StartAnimGoStop("go_out", "st_out");
                }
                m_scenarioManager.Resume();
                RemoveFilter();
            }

            // isMenuOpen flips and the lock is released only after this 0.2 second wait.
            yield return new WaitForSeconds(0.2f);
            isMenuOpen = !isMenuOpen;
            m_isClick = false;
        }

        private void CreateFilter(UnityEngine.Events.UnityAction action)
        {
            // Only one filter exists at a time; a second call while one is present does nothing.
            if (m_blackFilter == null)
            {
                m_blackFilter = new GameObject();
                // The filter is first parented to the object named "uGuiCanvas". Adding the Image
                // gives it a RectTransform, which the next lines read.
                m_blackFilter.transform.SetParent(GameObject.Find("uGuiCanvas").transform);
                m_blackFilter.name = "blackFilter";
                Image image = m_blackFilter.AddComponent<Image>();
                image.color = new Color(0, 0, 0, 0.25f);
                RectTransform rect = m_blackFilter.GetComponent<RectTransform>();
                // Anchors cover the whole parent with zero offsets, so the 25% black overlay fills
                // the screen and catches taps.
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                Button button = m_blackFilter.AddComponent<Button>();
                button.onClick.AddListener(action);
                // After moving under this controller, the filter is inserted at the side menu's
                // sibling index. That pushes the menu one place later, so the menu draws above the
                // filter.
                m_blackFilter.transform.SetParent(transform, false);
                m_blackFilter.transform.SetSiblingIndex(m_sideMenu.transform.GetSiblingIndex());
            }


        }

        private void CloseMenu()
        {
            // Closes the menu like MenuButton's closing branch, but at once: there is no 0.2
            // second wait and the click lock is not touched. The toggle is set back to isOn true.
            var abs = m_sideMenu.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop("go_out", "st_out");
            }
            m_scenarioManager.Resume();
            m_toggleMenuButton.Toggle.isOn = true;
            isMenuOpen = !isMenuOpen;

            RemoveFilter();
        }

        private void RemoveFilter()
        {
            if (m_blackFilter != null)
            {
                // Destroys the overlay and resets the reference, so CreateFilter can build a new
                // one.
                Destroy(m_blackFilter.gameObject);
                m_blackFilter = null;
            }
        }

        /// <summary>
        /// ログボタンを押したとき
        /// </summary>
        public void LogButton_OnClick()
        {
            // Takes the click lock; LogDialog releases it once OpenLog has finished. The button
            // sound and log open only when no popup is showing.
            if (!m_isClick)
            {
                m_isClick = true;
                if (!m_scenarioManager.IsPopupExist())
                {
                    SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                    StartCoroutine(LogDialog());
                }
            }
        }

        /// <summary>
        /// リタイヤボタンを押したとき
        /// </summary>
        public void RetireButton_OnClick()
        {
            if (!m_isClick)
            {
                m_isClick = true;
                if (!m_scenarioManager.IsPopupExist())
                {
                    SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
                    string strMessageRitire = "リタイアしますか？";
                    // A note about battery use is added only when the battery count is above zero.
                    if (PlayData.Instance.PlayGameInfo.smallItem.battery > 0)
                        strMessageRitire += "\n※バッテリーは消費されます。";
                    // OK calls QuitQuest; Cancel releases the popup and frees the click lock.
                    PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkCancelPopup(PopupS_Controller.TitleType.Empty, PopupS_Controller.InfoLevel.Normal, strMessageRitire, () => m_scenarioManager.QuitQuest(), () =>
                    {
                        PopupManager.ReleasePopup();
                        m_isClick = false;
                    });
                }
                else
                {
                    // When a popup already exists, the lock is released at once.
                    m_isClick = false;
                }
            }
        }

        /// <summary>
        /// ヘルプボタンを押したとき(ルールブックポップアップを開く)
        /// </summary>
        private void HelpButton_OnClick()
        {
            Debug.Log("ヘルプボタン押下: HelpButton_OnClick(): " + m_isClick);
            if (!m_isClick)
            {
                m_isClick = true;
                if (!m_scenarioManager.IsPopupExist())
                {
                    SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

                    // 0:Home, 1:Mission, 2:Play
                    PopupManager.GetHowToPlayPopup(2, true);
                }
                m_isClick = false;
            }
        }

        /// <summary>
        /// ログを開く(コルーチン)
        /// </summary>
        /// <returns>ログを開く</returns>
        private IEnumerator LogDialog()
        {
            yield return StartCoroutine(m_scenarioManager.OpenLog());
            m_isClick = false;
        }

        /// <summary>
        /// スキップボタンを押したとき
        /// </summary>
        public void SkipButton_OnClick()
        {
            if (!m_isClick)
            {
                m_isClick = true;
                Debug.Log("Skipボタンが押された");
                // Takes the click lock and runs ScenarioManager.Skip as a coroutine; later clicks
                // only log a cancel message.
                StartCoroutine(m_scenarioManager.Skip());
                Debug.Log("2度押し: " + m_isClick);
            }
            else
            {
                Debug.Log("Skipボタンがキャンセルされた");
            }
        }

        /// <summary>
        /// 発音例ボタンを押したとき
        /// </summary>
        public void SpeakExampleButton_OnClick(int btnIndex)
        {
            // Index 0 comes from the single button and from the first entry of each list.
            StartCoroutine(PlaySampleVoice(btnIndex));
        }

        public IEnumerator PlaySampleVoice(int btnIndex)
        {
            // Locks every button and moves the mic to justawait while the sample plays. Afterwards
            // it restores the mode's default status and restarts recognition only if the scenario
            // is still in Speak with the mic on. Coming from auto or push: justawait clears
            // isMicOn, auto sets it back to true so recognition restarts, and push leaves it
            // false.
            SetButtonInteractable(false);
            Debug.Log("発音例ボタン押下：" + btnIndex);
            ChangeMicStatus(MicStatus.justawait);
            MicButtonSetValid(false);
            yield return m_scenarioManager.PlayVoiceChecking(btnIndex);
            SetDefaultMicStatus();
            MicButtonSetValid(true);
            if (m_scenarioManager.GetScenarioStatus() == ScenarioManager.Status.Speak && m_scenarioManager.isMicOn)
            {
                m_scenarioManager.StartJulius();
            }
            SetButtonInteractable(true);
        }

        /// <summary>
        /// スキップボタンのプレビューを変更
        /// </summary>
        /// <param name="IsPreview">プレビューの状態</param>
        public void SkipButtonPreview(bool isPreview)
        {
            // These preview switches change only whether the views are shown; button validity is
            // not changed.
            m_skipButton.View.enabled = isPreview;
        }

        /// <summary>
        /// 右上メニューパーツのプレビューを変更
        /// </summary>
        /// <param name="IsPreview">プレビューの状態</param>
        public void MenuButtonPreview(bool isPreview)
        {
            m_menuButton.View.enabled = isPreview;
        }

        /// <summary>
        /// 発音例のプレビューを変更
        /// </summary>
        /// <param name="IsPreview">プレビューの状態</param>
        public void SampleVoiceButtonPreview(bool isPreview)
        {
            m_buttonSingleSampleVoice.View.enabled = isPreview;
            foreach (UguiInfoComponent comp in m_buttonDoubleSampleVoice)
            {
                comp.View.enabled = isPreview;
            }
            foreach (UguiInfoComponent comp in m_buttonTripleSampleVoice)
            {
                comp.View.enabled = isPreview;
            }
        }

        /// <summary>
        /// エンディングメッセージウィンドウ
        /// </summary>
        /// <param name="isIn">in,outの指定：trueはin/falseはout</param>
        public IEnumerator EmmyWindow(bool isIn)
        {
            // Every child of the window plays its in (st_wait→st_stop) or out (st_stop→st_out)
            // animation.
            AbsoluteLayout abs = m_emmyWindow.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                if (isIn)
                {
                    abs[i].StartAnimGoStop("st_wait", "st_stop");
                }
                else
                {
                    abs[i].StartAnimGoStop("st_stop", "st_out");
                }
            }
            // Waits until the last child reports playing, then records the new shown state and
            // pauses a further 0.5 seconds.
            while (!abs[abs.viewCount - 1].IsPlaying())
            {
                yield return null;
            }
            isShowEmmy = isIn;
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// エンディングページの感情と素材の名前を取得して試合フレームを呼び出す
        /// </summary>
        /// <param name="frame">フレーム</param>
        /// <param name="face">表情</param>
        /// <param name="sign">記号</param>
        public void SetEmmyMotion(string frame, string face, string sign)
        {
            // The face gives a base of 0, 6 or 12 and the sign adds 0–5; the sum becomes a
            // two-digit animation name. For example Smile + Heart → 6 + 5 = "11". Unrecognised
            // strings keep index 0.
            int faceIdx = 0;
            int signIdx = 0;

            switch (face)
            {
                case "Nomal":
                    faceIdx = 0;
                    break;
                case "Smile":
                    faceIdx = 6;
                    break;
                case "Troubled":
                    faceIdx = 12;
                    break;
            }

            switch (sign)
            {
                case "Nothing":
                    signIdx = 0;
                    break;
                case "Question":
                    signIdx = 1;
                    break;
                case "Exclamation":
                    signIdx = 2;
                    break;
                case "ExQuestion":
                    signIdx = 3;
                    break;
                case "Flash":
                    signIdx = 4;
                    break;
                case "Heart":
                    signIdx = 5;
                    break;
            }

            // The message text is cleared and every window child is set to st_stop before the new
            // expression appears.
            m_emmyText.text = "";

            AbsoluteLayout abs = m_emmyWindow.View as AbsoluteLayout;
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].StartAnimGoStop("st_stop");
            }

            m_emmyFace.View.StartAnimGoStop((faceIdx + signIdx).ToString("00"));
            // The parent's entry animation is chosen by sign: go_in_k0 followed by signIdx + 1, so
            // Question gives "go_in_k02".
            m_emmyFace.transform.parent.GetComponent<UguiInfoComponent>().View.StartAnimGoStop("go_in_k0" + (signIdx + 1).ToString(), "st_stop_k0" + (signIdx + 1).ToString());
            m_emmySign.View.StartAnimGoStop((faceIdx + signIdx).ToString("00"));
            m_emmySign.transform.parent.GetComponent<UguiInfoComponent>().View.StartAnimGoStop("go_in_k0" + (signIdx + 1).ToString(), "st_stop_k0" + (signIdx + 1).ToString());
            // Only the exact string "Normal" selects frame "00" with its k01 entry; any other
            // value selects "01" with k02.
            if (frame.Equals("Normal"))
            {
                m_emmyFrame.View.StartAnimGoStop("00");
                m_emmyFrame.transform.parent.GetComponent<UguiInfoComponent>().View.StartAnimGoStop("go_in_k01", "st_stop_k01");
            }
            else
            {
                m_emmyFrame.View.StartAnimGoStop("01");
                m_emmyFrame.transform.parent.GetComponent<UguiInfoComponent>().View.StartAnimGoStop("go_in_k02", "st_stop_k02");

            }

            // The window counts as shown from here on, which changes the argument passed by
            // ShowQuestMessage.
            isShowEmmy = true;
        }

        /// <summary>
        /// EmmyTextを返す
        /// </summary>
        /// <returns>Textデータ</returns>
        public Text GetEmmyText()
        {
            return m_emmyText;
        }

        /// <summary>
        /// クエスチョンメッセージ表示
        /// </summary>
        public void ShowQuestMessage()
        {
            // Moving the message to the first sibling draws it behind all other children of the
            // same parent.
            m_questMessageCtr.gameObject.transform.SetAsFirstSibling();
            Debug.Log("isEmmy:" + isShowEmmy);
            m_questMessageCtr.ShowMessage(isShowEmmy);
            isQuestMessage = true;
        }

        public void ExitQuestMessage()
        {
            if (isQuestMessage)
            {
                m_questMessageCtr.ExitMessage();
                isQuestMessage = false;
            }
        }

        public void Evaluation(int score)
        {
            // Starts the two-stage icon animation without waiting for it.
            StartCoroutine(CoEvaluation(score));
        }


        private IEnumerator CoEvaluation(int score)
        {
            Debug.Log("CoEvaluation4 " + score);
            AbsoluteLayout evalAbs = m_eval.View as AbsoluteLayout;

            // Score bands are below 0, 0–29, 30–59, 60–79 and 80 or more, and each picks its own
            // frame range. For example, a score of 65 plays frames 32–45, then after 1.7 seconds
            // frames 54–61.
            if (score < 0)
            {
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
                evalAbs.StartAllAnimGoStopFrame(2, 15);
            }
            yield return new WaitForSeconds(1.7f);

            // The second stage uses the same bands, each picking the frames reserved for its
            // settled pose.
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
            Debug.Log("CoEvaluation5 " + score);
        }

        public void SetButtonInteractable(bool value)
        {
            // MicButtonSetValid also recolours the current mode's button, not only its validity.
            MicButtonSetValid(value);
            m_skipButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            m_toggleMenuButton.SetValid(value);
            m_logButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            m_retireButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            m_helpButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            m_buttonSingleSampleVoice.GetComponent<LayoutUGUIButton>().SetValid(value);
            foreach (UguiInfoComponent comp in m_buttonDoubleSampleVoice)
            {
                comp.GetComponent<LayoutUGUIButton>().SetValid(value);
            }
            foreach (UguiInfoComponent comp in m_buttonTripleSampleVoice)
            {
                comp.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            // In the speaking-check role-play the log button is always forced off, even when
            // everything else is enabled.
            if (PlayData.Instance.SelectedCategory == PlayData.Category.Training &&
                PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.RolePlay &&
                PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck)
            {
                m_logButton.GetComponent<LayoutUGUIButton>().SetValid(false);
            }
        }

        public bool IsAutoMode()
        {
            return isAutoMode;
        }

        public MicStatus GetMicStatus()
        {
            return m_micStatus;
        }

        public Text GetSpeekerText()
        {
            return m_speekerName;
        }

        public Text GetUpperTalkTextEn()
        {
            return m_upperTalkTextEn;
        }

        public Text GetUpperTalkTextJp()
        {
            return m_upperTalkTextJp;
        }

        public Text GetUnderTalkText()
        {
            return m_underTalkText;
        }


        /// <summary>
        /// テキスト全クリア
        /// </summary>
        public void SpeekTextClear()
        {
            // Clears the speaker name and all three talk texts; the message text under the emmy
            // window is not touched.
            m_speekerName.text = "";
            m_upperTalkTextEn.text = "";
            m_upperTalkTextJp.text = "";
            m_underTalkText.text = "";
        }

        /// <summary>
        /// スキップボタンの見た目変更
        /// </summary>
        /// <param name="isPurple">紫（スキップ可能）か通常色か</param>
        public void SkipButtonStateChange(bool isPurple)
        {
            // Skipped unless the list holds exactly three parts. "01" gives the purple look and
            // "00" the normal one.
            if (m_skipButtonPartsList.Count == 3)
            {
                foreach (var SkipUgui in m_skipButtonPartsList)
                {
                    SkipUgui.View.StartAnimGoStop(isPurple ? "01" : "00");
                }
            }
        }

        /// <summary>
        /// Juliusを再開するかのチェックや状態の読み込み
        /// </summary>
        public void ReStartJulius()
        {
            // Only auto mode restarts the recogniser; manual mode just returns to the push state
            // and waits for a press.
            if (isAutoMode)
            {
                m_scenarioManager.StartJulius();
            }

            SetDefaultMicStatus();
        }

        /// <summary>
        /// クエスチョンアイコンの切り替え処理
        /// </summary>
        /// <param name="disp">true:クエスチョンアイコンを設定	false:表示しない</param>
        public void SetQuestionIconSayagain(bool disp = false)
        {
            // Fixed offsets for each character name; the name is looked up through
            // PlayData.GetCharName.
            Dictionary<string, Vector2> posDict = new Dictionary<string, Vector2>
            {
                { "Alicia", new Vector2(106, 946) },
                { "Ralph", new Vector2(120, 1022) },
                { "Lindsey", new Vector2(124, 962) },
                { "Daniel", new Vector2(112, 800) },
                { "Ted", new Vector2(130, 1000) },
                { "Emmy", new Vector2(104, 962) }
            };

            if (disp)
            {
                //表示する
                int cnt = 0;
                // Empty names are skipped. A name whose "<name>Render" child cannot be found is
                // also skipped without using up an icon slot.
                var loadCharList = ModelManager.GetLoadedCharName();
                foreach (string chara in loadCharList)
                {
                    if (string.IsNullOrEmpty(chara))
                    {
                        continue;
                    }

                    Transform trans = m_scenarioManager.Get_CharImageObjects().transform.Find(chara + "Render");

                    if (trans != null)
                    {
                        // The component itself is enabled as well as its view, and the view plays
                        // "non" before it is positioned.
                        m_questionIcoSayagainList[cnt].enabled = true;
                        m_questionIcoSayagainList[cnt].View.enabled = true;
                        m_questionIcoSayagainList[cnt].View.StartAnimGoStop("non");
                        string name = PlayData.GetCharName(chara);
                        if (posDict.ContainsKey(name))
                        {
                            // x is the render's local x plus the table offset, and y is the table
                            // value; a local x of 200 with offset (106, 946) gives (306, 946).
                            m_questionIcoSayagainList[cnt].RectTrans.anchoredPosition = new Vector2(trans.localPosition.x + posDict[name].x, posDict[name].y);
                        }
                        else
                        {
                            // Names missing from the table use an x offset of 160 and a y of 1000.
                            m_questionIcoSayagainList[cnt].RectTrans.anchoredPosition = new Vector2(trans.localPosition.x + 160, 1000);
                        }
                        cnt++;
                        // At most three icons are placed, taken in the order of the loaded
                        // character list.
                        if (cnt >= 3)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                //表示しない
                foreach (UguiInfoComponent comp in m_questionIcoSayagainList)
                {
                    comp.View.enabled = false;
                }
            }
        }

        /// <summary>
        /// クエスチョンアイコンの切り替え処理(コルーチン)
        /// </summary>
        /// <param name="isFirst">初期化するときはtrue</param>
        private IEnumerator CoQestionIconSayagain(bool isFirst = false)
        {
            //最初だけ表示しない
            if (isFirst)
            {
                // On the first call the views are enabled but moved to Y 10000 with the other
                // transform fields zeroed, which keeps them out of sight.
                foreach (UguiInfoComponent comp in m_questionIcoSayagainList)
                {
                    comp.View.enabled = true;
                    comp.View.TransformData.X = 0;
                    comp.View.TransformData.Y = 10000;
                    comp.View.TransformData.CenterX = 0;
                    comp.View.TransformData.CenterY = 0;
                    comp.View.TransformData.MoveX = 0;
                    comp.View.TransformData.MoveY = 0;
                }
            }
            else
            {
                //少し待ってからアイコンを表示する
                yield return new WaitForSeconds(0.2f);

                // Later calls wait 0.2 seconds, show the icons for 1.5 seconds and then hide them.
                SetQuestionIconSayagain(true);
                yield return new WaitForSeconds(1.5f);
                SetQuestionIconSayagain(false);
            }
        }

        public void StartCoQestionIconSayagain(bool isFirst = false)
        {
            // Runs the icon sequence as a coroutine, so the caller does not wait for it.
            StartCoroutine(CoQestionIconSayagain(isFirst));
        }

        private void RecordingButton_OnClick()
        {
            // Only one recording per InitRecordingButton; later clicks return until that method
            // clears isRecording.
            if (isRecording)
            {
                return;
            }

            Debug.Log("録音");
            isRecording = true;
            ReStartJulius();

            // Recording locks the other two process buttons and all screen buttons.
            RecordingButtonSetValid(false, m_recordingButton.name);
            SetButtonInteractable(false);
        }

        private void ModelPlayButton_OnClick()
        {
            // isPlayVoice is shared with recording playback, so a second playback cannot start
            // while one is playing.
            if (!isPlayVoice)
            {
                Debug.Log("お手本再生");
                isPlayVoice = true;
                StartCoroutine(PlayModelVoice());
            }
        }

        private IEnumerator PlayModelVoice()
        {
            // Locks the other process buttons and the screen buttons until the model voice has
            // finished, then releases everything and clears isPlayVoice.
            RecordingButtonSetValid(false, m_modelPlayButton.name);
            SetButtonInteractable(false);
            MicButtonSetValid(false);
            yield return PlayVoiceChecking();
            RecordingButtonSetValid(true, m_modelPlayButton.name);
            SetButtonInteractable(true);
            MicButtonSetValid(true);
            isPlayVoice = false;
        }

        IEnumerator PlayVoiceChecking()
        {
            bool result = false;
            // With isVoiceText set, the first choice's VoiceText is spoken through
            // VoiceText.PlayVoice, and its callbacks set the result. Otherwise a file path is
            // looked up; an empty path logs a message and leaves result false.
            if (PlayData.Instance.isVoiceText)
            {
                yield return VoiceText.PlayVoice(PlayData.Instance.GetSampleVoiceActor(),
                    m_scenarioManager.GetChoiceList()[0].VoiceText, GetComponent<AudioSource>(), () => { result = true; }, () => { result = false; });
            }
            else
            {
                string path = m_scenarioManager.GetPlayerVoiceFile(m_scenarioManager.GetChoiceList()[0].VoiceText);
                if (string.IsNullOrEmpty(path))
                {
                    m_scenarioManager.ShowDebugLog("判定用英文(VoiceText)が設定されていません。");
                }
                else
                {
                    result = VoiceText.PlayVoiceFromAssetBundle(m_scenarioManager.GetScenarioName(), path, m_scenarioManager.m_scenarioType, GetComponent<AudioSource>());
                }
            }

            // On success the coroutine waits until the AudioSource stops; on failure it only logs
            // a message.
            if (result)
            {
                while (GetComponent<AudioSource>().isPlaying)
                {
                    yield return null;
                }
            }
            else
            {
                m_scenarioManager.ShowDebugLog("音声の再生に失敗しました。");
            }
        }

        private void RecordPlayButton_OnClick()
        {
            // Shares the isPlayVoice guard with model playback.
            if (!isPlayVoice)
            {
                Debug.Log("録音再生");
                isPlayVoice = true;
                StartCoroutine(PlayRecordingVoice());
            }
        }

        private IEnumerator PlayRecordingVoice()
        {
            RecordingButtonSetValid(false, m_recordPlayButton.name);
            SetButtonInteractable(false);

            AudioSource audioSource = GetComponent<AudioSource>();

            // The recording is loaded fresh on every playback, and the clip is played only if the
            // load produced one.
            yield return StartLoadRecordingFile();

            AudioClip ac = GetRecordingFile();

            if (ac != null)
            {
                // Volume comes from the voice setting in PlayData.
                GetComponent<AudioSource>().volume = PlayData.Instance.VolumeVoice;
                audioSource.PlayOneShot(ac, 1.0f);
            }
            else
            {
                Debug.Log("録音した音声ファイルがない");
            }
            // The do-while waits at least one fixed-update step even when nothing was played, then
            // keeps waiting until the source stops.
            do
            {
                yield return new WaitForFixedUpdate();
            } while (GetComponent<AudioSource>().isPlaying);
            RecordingButtonSetValid(true, m_recordPlayButton.name);
            SetButtonInteractable(true);
            isPlayVoice = false;
        }

        public IEnumerator StartLoadRecordingFile()
        {
            // Cleared first so that a failed load leaves null and GetRecordingFile does not return
            // the previous clip.
            recordingAudioClip = null;
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + JuliusManager.Instance.GetResult().GetRecordingFilePath(), AudioType.WAV))
            {
                www.SendWebRequest();

                // Polls once per frame until the request finishes.
                while (!www.isDone)
                {
                    yield return null;
                }

                // The clip is read only when there is no error; otherwise recordingAudioClip stays
                // null.
                if (www.error == null)
                {
                    recordingAudioClip = DownloadHandlerAudioClip.GetContent(www);
                }
            }
        }

        public AudioClip GetRecordingFile()
        {
            return recordingAudioClip;
        }

        public void InitRecordingButton()
        {
            // Clearing isRecording lets the recording button accept a click again. The three
            // process buttons are enabled and reset to their wait animation.
            isRecording = false;
            var abs = m_recordingButton.View as AbsoluteLayout;
            abs.StartAllAnimGoStop("st_wait_k01");
            m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(true);
            // SetButtonInteractable(true), then justawait, then SetButtonInteractable(false)
            // leaves every screen button and both mode buttons disabled. StopJulius is started but
            // not waited for.
            SetButtonInteractable(true);
            ChangeMicStatus(MicStatus.justawait);
            SetButtonInteractable(false);
            MicButtonSetValid(false);
            StartCoroutine(m_scenarioManager.StopJulius());
        }

        public void RecordingButtonSetValid(bool value, string name = "")
        {
            // The name picks which process button is active. The other two are reset to their wait
            // animation and set to value. The named button's own validity is not touched, and its
            // animation is reset only when value is true.
            if (name.Equals(m_modelPlayButton.name))
            {
                (m_recordingButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                (m_recordPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");

                if (value)
                {
                    (m_modelPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                }
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            if (name.Equals(m_recordingButton.name))
            {
                (m_modelPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                (m_recordPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");

                if (value)
                {
                    (m_recordingButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                }
                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            if (name.Equals(m_recordPlayButton.name))
            {
                (m_modelPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                (m_recordingButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");

                if (value)
                {
                    (m_recordPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                }
                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }

            // With no name, all three buttons are reset and set to the same validity.
            if (string.IsNullOrEmpty(name))
            {
                (m_modelPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                (m_recordingButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");
                (m_recordPlayButton.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");

                m_modelPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
                m_recordPlayButton.GetComponent<LayoutUGUIButton>().SetValid(value);
            }
        }

    }
}
