/*
 * Loads a scenario script stored as JSON and splits each semicolon-separated row into a
 * ScenarioData.ScenarioDetails. It registers one Julius dictionary per spoken part, then plays the
 * rows in order inside the ExecuteCommand coroutine. Display rows such as background, image,
 * character, intro and sentence run as child coroutines. A block of Switch rows shows the choices,
 * sets the status to Speak or Recording and stops the coroutine; the per-frame state machine in
 * Update then handles listening. JuliusCheck and JuliusResult_Callback either resume the same
 * stored enumerator or let the player try again. The coroutine, the Update handlers and the public
 * UI entry points (Pause, Resume, Skip, QuitQuest) share m_scenarioStatus, m_juliusIndex,
 * m_choiceList, m_juliusChoice and m_scenarioCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Project.Common;
using ToolSystem;
using ToolSystem.Gfx;
using System.Linq;

namespace Project.Common
{
    /// <summary>
    /// A MonoBehaviour on the scenario scene root. Subclasses can override its virtual
    /// Status*Init/Proccess handlers, the Command* coroutines and the EndConnect/RetireConnect
    /// hooks, while this class keeps row parsing, jumping and dictionary switching. The object must
    /// have a child named "Main": backgrounds, the title, the main layout and the log screen are
    /// all parented there.
    /// </summary>
    public class ScenarioManager : MonoBehaviour
    {
        /// <summary>シナリオの状態</summary>
        public enum Status
        {
            /// <summary>
            /// Starting value of m_scenarioStatus, m_beforeStatus and m_bkStatus. Update has no
            /// case for Ready, so no per-frame handler runs until CommandStart sets Play.
            /// </summary>
            Ready,// 準備
            Play, // シナリオ再生中
            Recording,//PlayData録音
            Stop,// 待機中
            Speak,// 発話中
            End,// 終了
        }

        /// <summary>テクスチャオブジェクトタイプ</summary>
        private enum TextureObjectType
        {
            /// <summary>
            /// Chooses the DataManager loader in CreateTextureObject. BackGround textures are
            /// looked up by file name alone. Image textures are also keyed by scenario name and
            /// m_scenarioType, with a separate debug loader.
            /// </summary>
            BackGround, Image
        }

        //-----------------------
        // シナリオ制御
        //-----------------------
        private ScenarioData m_scenarioData = new ScenarioData();
        /// <summary>
        /// The row ExecuteCommand is running now; GetScenarioDetails exposes it. StatusPlayProccess
        /// reads its Command to decide whether to time voice playback. ScenarioJump overwrites it
        /// while scanning, so after a jump it holds the target Label row.
        /// </summary>
        private ScenarioData.ScenarioDetails m_scenarioDetails = new ScenarioData.ScenarioDetails();
        /// <summary>
        /// Choices of the current Switch block, without rows named Default, and shuffled when the
        /// block asks for it. Index positions matter: JuliusCheck maps the index returned by
        /// CheckAnser straight into this list, hidden choices included.
        /// </summary>
        private List<ScenarioData.ScenarioDetails> m_choiceList = new List<ScenarioData.ScenarioDetails>();
        /// <summary>
        /// The choices of m_choiceList whose IsHidden is false. Its count of 1 to 3 picks the
        /// ChoiceControl layout type. PlayVoiceChecking and DummyJuliusCheck index into it by
        /// button position.
        /// </summary>
        private List<ScenarioData.ScenarioDetails> m_notHiddenChoiceList = new List<ScenarioData.ScenarioDetails>();
        /// <summary>
        /// Every line shown to the player, in order: character sentences, help sentences and the
        /// chosen player line. OpenLog hands it to LogControl, so entries are never removed while
        /// the scene lives.
        /// </summary>
        private List<ScenarioData.ScenarioDetails> m_talkLogList = new List<ScenarioData.ScenarioDetails>();
        /// <summary>
        /// A run of consecutive RandomSentence rows collected by CommandRandomSentence. The
        /// following RandomSentenceSpeak row draws one of them, weighted by Percentage.
        /// </summary>
        private List<ScenarioData.ScenarioDetails> m_randomList = new List<ScenarioData.ScenarioDetails>();
        /// <summary>
        /// Maps a player line's VoiceText to the asset name of its sample recording. It is filled
        /// once in JsonDataToScenarioData. GetPlayerVoiceFile reads it for sample playback and for
        /// the fluency reference length.
        /// </summary>
        private Dictionary<string, string> m_playersVoiceDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Filled with id and lpt at the start of ExecuteCommand and with retirePart in Retire,
        /// then handed to RetireConnect.
        /// </summary>
        private RetireRequest m_retire = new RetireRequest();

        [SerializeField]
        protected GameObject m_mainPrefab;
        /// <summary>
        /// Null until CommandStart instantiates m_mainPrefab. Anything that reaches m_scenarioCtrl,
        /// m_textControl or a ChoiceControl needs a Start row to have run first.
        /// </summary>
        protected GameObject m_mainObj;//Prefabで生成したメインレイアウト
        [SerializeField]
        protected TexUVFilePack m_titleTexUVFilePack;
        [SerializeField]
        private TexUVFilePack m_logTexUVFilePack;
        /// <summary>
        /// Keeps the one enumerator made in StartCommandCoroutine. The Switch branch stops it and
        /// ReStartScenario starts the same object again, so play resumes after the stopping point,
        /// not at the first row. It is set to null on fatal errors and when the End row runs.
        /// </summary>
        private IEnumerator m_scenarioCoroutine;
        /// <summary>
        /// The choice the player is taken to have said. JuliusCheck sets it on a match and clears
        /// it on a miss; DummyJuliusCheck and SetJuliusChoice also set it. The Speak row jumps to
        /// its Label when the player did not skip.
        /// </summary>
        private ScenarioData.ScenarioDetails m_juliusChoice;//選択された選択肢(JuliusText)
        /// <summary>
        /// Label of the Switch row named Default in the latest block. The Speak row jumps there
        /// when isSkip is set. It is only overwritten when a later block has its own Default row.
        /// </summary>
        protected string m_defaultChoice;//デフォルトの選択肢ラベル
        protected Status m_scenarioStatus = Status.Ready;
        protected Status m_beforeStatus = Status.Ready;
        /// <summary>
        /// Set by Update when the status differs from the previous frame's. The matching Init
        /// handler clears it, so each Init runs once per entry into a status.
        /// </summary>
        protected bool isStatusChange;
        /// <summary>
        /// The status in force before the last real change made by SetStatus. Resume restores it,
        /// so Pause followed by Resume returns to Speak, Play or whatever was active.
        /// </summary>
        private Status m_bkStatus = Status.Ready;//現在のシナリオの状態

        /// <summary>
        /// Zero-based index into JuliusManager's loaded dictionary list for the next spoken part.
        /// ScenarioJump recomputes it by counting Speak rows before the jump target, and
        /// GetSpeakPart adds one to give the part number.
        /// </summary>
        private int m_juliusIndex = 0;//Julius辞書インデックス
        /// <summary>
        /// Counts recognitions that matched no choice. From the third miss on, JuliusCheck turns
        /// the skip button purple.
        /// </summary>
        protected int m_failedCount;
        /// <summary>
        /// Set when Julius first reports Recognition during Speak. When Julius reaches End, it
        /// decides between running JuliusCheck and just shutting Julius down.
        /// </summary>
        protected bool isJudge;
        /// <summary>
        /// Set by ScenarioSkip before resuming the coroutine. The Speak row reads it, jumps to
        /// m_defaultChoice and clears it.
        /// </summary>
        protected bool isSkip;

        /// <summary>
        /// The name passed to StartScenario. Texture, voice and audio clip lookups use it as the
        /// asset key.
        /// </summary>
        private string m_scenarioName;
        private GameObject m_juliusDebugObject;
        [HideInInspector]
        protected GameObject m_charImageObjects;
        protected ScenarioController m_scenarioCtrl;
        protected TextControl m_textControl;
        protected ChoiceControl m_choiceControl;
        /// <summary>
        /// Motion that every loaded character plays after a failed recognition.
        /// JuliusResult_Callback then restores each character's previous motion.
        /// </summary>
        protected const string FAILED_MOTION = "F06M09";//失敗時のモーション
        /// <summary>
        /// Derived from the selected category in StartScenario. Every DataManager and JuliusManager
        /// lookup receives it, so assets come from the matching set.
        /// </summary>
        public DataManager.ScenarioType m_scenarioType;
        /// <summary>
        /// From PlayData.AddPhonemeCheck in Start. When true, JuliusCheck builds a PhonemeInfo for
        /// each utterance.
        /// </summary>
        protected bool isPhonemeSend;
        /// <summary>
        /// Set by LoadJuliusDictionary when no dictionary loaded and the scenario has no Switch
        /// rows. The End row then goes straight home without the end effect or EndConnect.
        /// </summary>
        private bool isNotSpeak;
        private EventSystem m_eventSystem;
        /// <summary>
        /// In organization lessons, counts Speak rows whose choice list contains a 100-point
        /// choice. Its current value is stored as isNo on each OrgPlayError entry.
        /// </summary>
        private int isOrgSpeakCnt;
        /// <summary>
        /// Set by CommandIntro before it calls FontUpdate, which styles this text.
        /// </summary>
        private Text titleText;
        /// <summary>
        /// Set from outside this class. While the mic is off, it switches the mic UI back to push
        /// mode once Julius has returned to Initialize; it is cleared after one use.
        /// </summary>
        public bool isRestartPushToTalk;
        /// <summary>
        /// English texts of the current choices. calllback_MicModeChange reuses them to apply the
        /// Julius tail-margin settings again when the mic mode toggles.
        /// </summary>
        private List<string> changeTailMarginTexts = new List<string>();

        // スコア咬まれ処理
        protected List<PhonemeInfo> m_phonemeDataList = new List<PhonemeInfo>();
        /// <summary>
        /// Text recognized by the last JuliusCheck. The Speak row uses it as the organization
        /// answer text and then resets it to empty.
        /// </summary>
        protected string isOrgAnswerText = "";

        // マイク有効判定
        public bool isMicOn { get; set; }
        /// <summary>
        /// The mic starts enabled, so StatusSpeakInit starts Julius by default.
        /// </summary>
        private void Awake()
        {
            // Set in Awake, before Start runs, so the first Speak state already sees the mic as
            // on.
            isMicOn = true;
        }

        #region テキストアニメーション
        /// <summary>
        /// Becomes true when StatusPlayProccess finds that m_deltaTime has reached m_voicePlayTime.
        /// CommandSentence and CommandHelpSentence wait on it.
        /// </summary>
        protected bool m_voicePlayEndFlg;
        /// <summary>
        /// Seconds a line stays up before the flag is raised. CommandSentence and
        /// CommandHelpSentence set it; StatusPlayProccess resets it to 0 once it has elapsed.
        /// </summary>
        protected float m_voicePlayTime;
        /// <summary>
        /// Seconds accumulated by StatusPlayProccess since the current line started. The sentence
        /// coroutines reset it to 0.
        /// </summary>
        protected float m_deltaTime;
        /// <summary>
        /// Fill level sent to the mic volume display. While input volume is above zero it climbs by
        /// 0.1 per frame and wraps back to 0 once it passes 1.
        /// </summary>
        protected float m_volumeCnt;
        private const float RATIO = 0.5f;
        #endregion
        #region パスの開始
        /// <summary>
        /// Order matters: the EventSystem and PlayData results are prepared, and models are
        /// registered, before ScenarioInit loads the scenario and starts the command coroutine.
        /// </summary>
        public void Start()
        {
            // Cached once. StopJulius disables it while Julius shuts down, so no UI input is
            // handled during that wait.
            m_eventSystem = GameObject.FindObjectOfType<EventSystem>();
            // Only one touch is taken at a time, so a second finger cannot press another button
            // during play.
            Input.multiTouchEnabled = false;
            //PlayData初期化
            PlayData.Instance.GameResultClear();

            // アニメーションへモデルの登録
            ModelManager.Init();

            // Loads the scenario and its dictionaries and starts ExecuteCommand. Any failure here
            // shows a popup and no coroutine runs.
            ScenarioInit();

            // Read after ScenarioInit, but ExecuteCommand's first frame is already under way. That
            // is safe because isPhonemeSend is first read in JuliusCheck.
            isPhonemeSend = PlayData.Instance.AddPhonemeCheck();

            // Adds the score-edit button only when debug evaluation editing is on and the
            // role-play type is not OPPT.
            DebugScoreEditButton();
            if (PlayData.Instance.isDebugBuild)
            {
                // The debug voice-level editor pauses the scenario when it opens and, when it
                // closes, reloads the dictionaries.
                PlayData.Instance.DebugJuliusVoiceLevelEdit(() =>
                {
                    StartCoroutine(Pause());
                },() =>
                {
                    // LoadJuliusDictionary disables every dictionary it loads, so the current
                    // part's dictionary must be enabled again by hand before Resume.
                    LoadJuliusDictionary();
                    JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_juliusIndex]);
                    Resume();
                });
            }
        }
        #endregion
        #region 長いんですよ
        /// <summary>
        /// Per-frame state machine. A status change is detected by comparing with the previous
        /// frame, so one-time Init work runs on the first frame in the new status and the Proccess
        /// handler runs on every frame after that. Ready has no case.
        /// </summary>
        public void Update()
        {
            // Example: CommandStart calls SetStatus(Play) while the status is Ready. On the next
            // frame Play differs from Ready, so StatusPlayInit runs once, followed by
            // StatusPlayProccess on that frame and every later one.
            if (m_beforeStatus != m_scenarioStatus)
            {
                isStatusChange = true;
            }
            // Stored before the handlers run. A status set inside a handler is therefore noticed
            // on the following frame, not this one.
            m_beforeStatus = m_scenarioStatus;
            switch (m_scenarioStatus)
            {
                case Status.Play:

                    if (isStatusChange)
                    {
                        isStatusChange = false;
                        StatusPlayInit();
                    }
                    StatusPlayProccess();

                    break;

                case Status.Recording:

                    if (isStatusChange)
                    {
                        isStatusChange = false;
                        StatusRecordingInit();
                    }
                    StatusRecordingProccess();

                    break;
                case Status.Stop:

                    if (isStatusChange)
                    {
                        isStatusChange = false;
                        StatusStopInit();
                    }

                    StatusStopProccess();

                    break;

                case Status.Speak:

                    if (isStatusChange)
                    {
                        isStatusChange = false;
                        StatusSpeakInit();
                    }

                    StatusSpeakProccess();
                    break;

                case Status.End:

                    if (isStatusChange)
                    {
                        isStatusChange = false;
                        StatusEndInit();
                    }

                    StatusEndProccess();

                    break;
            }
           
        }
        #endregion




        #region 

        /// <summary>
        /// 納品テスト用校舎内シナリオ開始処理
        /// </summary>
        protected virtual void ScenarioInit()
        {
            // Uses the selected game id as the scenario file name. Subclasses can override this to
            // start a different scenario.
            StartScenario(PlayData.Instance.PlayGameId.ToString());
        }

        
        /// <summary>
        /// Picks the title font preset for organization lessons by content case. Any other case
        /// returns without touching the font. titleText must already be set.
        /// </summary>
        private void FontUpdate()
        {
            
            // Stays 0 only on the default branch, which returns before the value is used.
            int FontSample = 0;

            switch (PlayData.Instance.PlayGameInfo.isOrgCase)
            {
                case WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING:
                    FontSample = Font_Ctr.FNSC_ROLE_PLAYING;
                    break;
                case WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION:
                    FontSample = Font_Ctr.FNSC_INTRODUCTION;
                    break;
                case WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:
                    FontSample = Font_Ctr.FNSC_INTERVIEW;
                    break;
                default:
                    return;
            }

            Font_Ctr.Instance.SetFontParam(titleText, FontSample, Font_Ctr.LOC_TITLE, Font_Ctr.FontType.AUTO);


        }

        /// <summary>
        /// シナリオ開始
        /// </summary>
        /// <param name="scenarioName"></param>
        public void StartScenario(string scenarioName)
        {
            // Entry point used by ScenarioInit. The category decides m_scenarioType first, because
            // LoadScenario and LoadJuliusDictionary pass it to their asset lookups.
            Debug.Log("PlayVoiceChecking: シナリオ開始" + scenarioName);

            m_scenarioName = scenarioName;

            //シナリオタイプ設定
            switch (PlayData.Instance.SelectedCategory)
            {
                case PlayData.Category.Quest:
                    m_scenarioType = DataManager.ScenarioType.Quest;
                    break;
                case PlayData.Category.Story:
                    m_scenarioType = DataManager.ScenarioType.Story;
                    break;
                case PlayData.Category.Training:
                    // Training splits in two: role-play uses its own scenario type, every other
                    // training type uses Training.
                    if (PlayData.Instance.SelectedTrainingType ==PlayData.TrainingType.RolePlay)
                    {
                        m_scenarioType = DataManager.ScenarioType.RolePlay;
                    }
                    else
                    {
                        m_scenarioType = DataManager.ScenarioType.Training;
                    }
                    break;
                case PlayData.Category.Special:
                    m_scenarioType = DataManager.ScenarioType.Special;
                    break;
            }


            // LoadScenario has already shown a popup that returns home, so nothing more runs.
            if (!LoadScenario(m_scenarioName)) return;

            //Julius辞書登録
            if (!LoadJuliusDictionary())
            {
                // Records the failure as a pair of current dictionary index and 1 in the game
                // result error list. The popup's callback FatalError then releases resources and
                // leaves the scene.
                int[] nrry = { GetJuliusDictIndex(), 1 };
                PlayData.Instance.GameResult.errorList.Add(nrry);
                PopupManager.ShowErrorPopup("Julius辞書の読込に失敗しました。", FatalError);
                return;
            }

            // Reached only when both the scenario and its dictionaries loaded.
            StartCommandCoroutine();

        }
        /// <summary>
        /// ExecuteCommandコルーチン開始
        /// </summary>
        protected void StartCommandCoroutine()
        {
            // The enumerator is kept so the Switch branch can stop it and ReStartScenario can
            // resume it from the same point.
            m_scenarioCoroutine = ExecuteCommand();
            StartCoroutine(m_scenarioCoroutine);

            Debug.Log("開始");
        }


        /// <summary>
        /// シナリオ実行中に致命的なエラーを検出した際に呼び出されるメソッド<br />
        /// シナリオを正常に進めることができなくなるようなエラー(例としてJuliusの辞書登録失敗など)
        /// </summary>
        public void FatalError()
        {
            // Drops the stored enumerator, then releases resources and changes scene through
            // EndErrorScenario.
            m_scenarioCoroutine = null;
            StartCoroutine(EndErrorScenario());
        }

        /// <summary>
        /// シナリオロード
        /// </summary>
        /// <param name="scenarioName">ファイル名（拡張子無し）</param>
        /// <returns>成功 true/失敗 false</returns>
        public bool LoadScenario(string scenarioName)
        {
            // Debug quest builds read raw JSON text; otherwise the TextAsset for the name and
            // m_scenarioType is used. Returns false only when no text was found. Parse problems
            // inside JsonDataToScenarioData show their own popup but still return true.
            bool ret = false;
            string json = "";

            if (PlayData.Instance.isQuestDebug)
            {
                json = DataManager.Instance.GetScenarioTextDebug(scenarioName);
            }
            else
            {
                TextAsset txt = DataManager.Instance.GetScenarioText(scenarioName, m_scenarioType);
                if (txt)
                {
                    json = txt.text;
                }
                
            }

            // An empty or missing text shows a popup whose callback loads the Home scene.
            if (string.IsNullOrEmpty(json))
            {
                PopupManager.ShowErrorPopup("シナリオデータが見つかりませんでした。",
                        () => {
                            SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                        });
            }
            else
            {
                JsonDataToScenarioData(json);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Json形式のデータをScenarioData形式に変換
        /// </summary>
        /// <param name="jsonScenario"></param>
        protected void JsonDataToScenarioData(string jsonScenario)
        {
            // Each ScenarioList entry is one row: fields separated by ';' with the command first.
            // Example: "Label;A" becomes Command "Label" and Name "A". The field count each
            // command needs is fixed by its Extract method.
            ScenarioDataForJson jsonData = JsonUtility.FromJson<ScenarioDataForJson>(jsonScenario);

            m_scenarioData = new ScenarioData();
            m_scenarioData.Version = jsonData.Ver;
            m_scenarioData.ScenarioVersion = jsonData.SVer;
            m_scenarioData.Name = jsonData.Name;
            // IPA is true only when the field is exactly "1".
            m_scenarioData.IPA = jsonData.IPA.Equals("1") ? true : false;
            m_scenarioData.Player = jsonData.Player;
            m_scenarioData.Config = jsonData.Config;
            // Shared by every row; a false result from any Extract method stops parsing.
            bool isInithialized = true;
            // 1-based row number, used only in the debug error message.
            int row = 1;
            foreach (string json in jsonData.ScenarioList)
            {
                ScenarioData.ScenarioDetails scenarioDetail = new ScenarioData.ScenarioDetails();
                // A plain split with no escaping, so a ';' inside any text field moves every later
                // field over by one position.
                string[] splitInfo = json.Split(';');
                scenarioDetail.Command = splitInfo[0];

                Debug.Log("コマンド: " + scenarioDetail.Command.ToUpper());
                // Matching here ignores letter case. CommandSwitch, CommandRandomSentence,
                // ScenarioJump and LoadJuliusDictionary compare Command with exact names such as
                // "Switch", "Label" and "Speak", so those rows must use that casing.
                switch (scenarioDetail.Command.ToUpper())
                {
                    // These commands take no extra fields; only Command is set.
                    case "START":
                    case "END":
                    case "SPEAK":
                        break;

                    case "BACKGROUND":
                        isInithialized = ExtractBackgroundInfo(ref scenarioDetail, splitInfo);
                        break;

                    case "IMAGE":
                        isInithialized = ExtractImageInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "INTRO":
                        isInithialized = ExtractIntroInfo(ref scenarioDetail, splitInfo);
                        break;

                    case "CHAR":
                        isInithialized = ExtractCharaInfo(ref scenarioDetail, splitInfo);
                        break;

                    case "SENTENCE":
                        isInithialized = ExtractSentenceInfo(ref scenarioDetail, splitInfo);
                        break;

                    case "RANDOMSENTENCE":
                        isInithialized = ExtractRondomSentenceInfo(ref scenarioDetail, splitInfo);
                        break;

                    case "LABEL":
                        isInithialized = ExtractLabelInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "SWITCH":
                        isInithialized = ExtractSwitchInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "GOTO":
                        isInithialized = ExtractGoToInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "EFFECT":
                        isInithialized = ExtractEffectInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "HELP":
                        isInithialized = ExtractHelpInfo(ref scenarioDetail, splitInfo);
                        break;
                    case "HELPSENTENCE":
                        isInithialized = ExtractHelpSentenceInfo(ref scenarioDetail, splitInfo);
                        break;
                    // An unknown command is kept with only Command set. ExecuteCommand matches
                    // none of its branches, so the row has no effect.
                    default:
                        break;
                }

                // Rows before the failing one stay in ScenarioList. The failing row is not added,
                // and the popup's callback returns home.
                if (!isInithialized)
                {
                    string message = "";
                    if (PlayData.Instance.isDebugBuild)
                    {
                        message = row + "行目の " + scenarioDetail.Command + " に不備があります。";
                    }
                    else
                    {
                        message = "シナリオデータの読込に失敗しました。";
                    }
                    PopupManager.ShowErrorPopup(message, () =>
                    {
                        SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                    });
                    break;
                }

                m_scenarioData.ScenarioList.Add(scenarioDetail);
                row++;
            }

            // Also reached when the very first row failed, so that case can show two popups.
            if (m_scenarioData.ScenarioList.Count == 0)
            {
                PopupManager.ShowErrorPopup("シナリオデータの読込に失敗しました。", () => {
                    SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                });
            }

            // Builds m_playersVoiceDictionary from the player lines that carry a VoiceText: Switch
            // rows named CASE and Sentence rows named PLAYER. Name and command are compared
            // ignoring case.
            if (isInithialized)
            {
                // Sample number of the next visible player line. Hidden choices do not advance it.
                int no = 1;

                List<ScenarioData.ScenarioDetails> list = m_scenarioData.ScenarioList.Where(
                    x => !string.IsNullOrEmpty(x.VoiceText) && 
                    (x.Command.ToUpper().Equals("SWITCH") && x.Name.ToUpper().Equals("CASE") 
                    || x.Command.ToUpper().Equals("SENTENCE") && x.Name.ToUpper().Equals("PLAYER"))
                ).ToList();

                StringBuilder sb = new StringBuilder();
                foreach (ScenarioData.ScenarioDetails detail in list)
                {

                    // A repeated VoiceText keeps its first mapping. The number still advances for
                    // the repeat, so the next visible line skips a number.
                    if (!m_playersVoiceDictionary.ContainsKey(detail.VoiceText))
                    {
                        // Clears the builder reused for every key.
                        sb.Length = 0;
                        //団体だけどVoiceTextじゃないか、Chromeブックだった場合はサーバーから取得したシナリオJsonの情報をキーに辞書を作りたい

                        if (PlayData.IsChromeBook() || (PlayData.Instance.isOrganization && !PlayData.Instance.isVoiceText) || PlayData.IsAndroidOrganization())
                        {

                            sb.AppendFormat("{0}_{1}_{2}", m_scenarioData.Name, "Player", no + "_w_0");

                            if (detail.IsHidden)
                            {
                                Debug.Log("PlayVoiceChecking: " + detail.VoiceText + " は非表示選択肢なのでスキップ");
                            }
                            else
                            {
                                m_playersVoiceDictionary.Add(detail.VoiceText, sb.ToString());
                                Debug.Log("PlayVoiceChecking: " + m_scenarioData.Name + ", " + m_scenarioData.Player + ", " + no + ", " + detail.VoiceText + ", " + sb.ToString());
                            }

                        }
                        else
                        {
                            // Example: scenario "S1", Player "P" and the second visible line give
                            // "S1_P_2". On this path a hidden choice is still added with the
                            // current number, which the next visible line then reuses under its
                            // own key.
                            sb.AppendFormat("{0}_{1}_{2}", m_scenarioData.Name, m_scenarioData.Player, no);
                            m_playersVoiceDictionary.Add(detail.VoiceText, sb.ToString());
                            Debug.Log("PlayVoiceChecking: " + m_scenarioData.Name + ", " + m_scenarioData.Player + ", " + no + ", " + detail.VoiceText + ", " + sb.ToString());
                        }
                    }

                    // Only visible lines advance the sample number. Example: visible, hidden,
                    // visible get 1, 1, 2 on the non-organization path.
                    if (!detail.IsHidden) no++;
                }
            }
        }

        /// <summary>
        /// 背景コマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractBackgroundInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {

            // Row layout: Background;name;position. A row with fewer fields throws
            // IndexOutOfRangeException instead of returning false.
            detail.Name = rowInfo[1];
            detail.Position = rowInfo[2];
            return true;
        }

        /// <summary>
        /// 画像コマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractImageInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Image;name;move;effect;position. Move is In, Out or Move as read by
            // TextureEffect.
            detail.Name = rowInfo[1];
            detail.Move = rowInfo[2];
            detail.Effect = rowInfo[3];
            detail.Position = rowInfo[4];
            return true;
        }

        /// <summary>
        /// タイトルコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractIntroInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Intro;title text;wait flag. The wait flag is true only for "1" and
            // decides whether ExecuteCommand blocks on the title animation.
            detail.JapaneseText = rowInfo[1];
            detail.IsWait = rowInfo[2].Equals("1") ? true : false;
            return true;
        }

        /// <summary>
        /// キャラクターコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractCharaInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Char;name;motion;move;effect;position;wait flag. CommandChar reads Move
            // ignoring case.
            detail.Name = rowInfo[1];
            detail.Motion = rowInfo[2];
            detail.Move = rowInfo[3];
            detail.Effect = rowInfo[4];
            detail.Position = rowInfo[5];
            detail.IsWait = rowInfo[6].Equals("1") ? true : false;
            return true;
        }

        /// <summary>
        /// セリフコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractSentenceInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Sentence;name;Japanese;English;VoiceText;JuliusText;wait flag, plus an
            // optional mp3 voice file name as an eighth field.
            detail.Name = rowInfo[1];
            detail.JapaneseText = rowInfo[2];
            detail.EnglishText = rowInfo[3];
            detail.VoiceText = rowInfo[4];
            detail.JuliusText = rowInfo[5];
            detail.IsWait = rowInfo[6].Equals("1") ? true : false;

            // The voice file field is optional, so older six-field sentence rows still parse.
            if (rowInfo.Length >= 8)
            {
                detail.VoiceFile = rowInfo[7];
            }
            return true;
        }

        /// <summary>
        /// ランダムセリフコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractRondomSentenceInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Same layout as Sentence, then Percentage and a jump Label, then the optional voice
            // file as a tenth field.
            detail.Name = rowInfo[1];
            detail.JapaneseText = rowInfo[2];
            detail.EnglishText = rowInfo[3];
            detail.VoiceText = rowInfo[4];
            detail.JuliusText = rowInfo[5];
            detail.IsWait = rowInfo[6].Equals("1") ? true : false;
            // float.Parse uses the current culture's number format and throws FormatException on
            // text it cannot read. RandomSentenceSpeak treats the value as a share of 1.
            detail.Percentage = float.Parse(rowInfo[7]);
            detail.Label = rowInfo[8];
            if (rowInfo.Length >= 10)
            {
                detail.VoiceFile = rowInfo[9];
            }
            return true;
        }

        /// <summary>
        /// ラベルコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractLabelInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Label;name. ScenarioJump finds the row by this name.
            detail.Name = rowInfo[1];
            return true;
        }

        /// <summary>
        /// スイッチコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractSwitchInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout:
            // Switch;name;hidden;Japanese;English;VoiceText;JuliusText;label;point;random, plus an
            // optional speech id. Name CASE marks a choice and DEFAULT marks the skip target.
            detail.Name = rowInfo[1];
            detail.IsHidden = rowInfo[2].Equals("1") ? true : false;
            detail.JapaneseText = rowInfo[3];
            detail.EnglishText = rowInfo[4];
            detail.VoiceText = rowInfo[5];
            detail.JuliusText = rowInfo[6];
            detail.Label = rowInfo[7];
            // The random flag is read on every row, but CommandSwitch only uses the one on the
            // last row of the block.
            detail.IsRandom = rowInfo[9].Equals("1") ? true : false;
            if (rowInfo.Length >= 11)
            {
                // int.Parse throws on a non-numeric speech id.
                detail.speechID = int.Parse(rowInfo[10]);
            }

            // A point that is not an integer becomes 0.
            if (!int.TryParse(rowInfo[8], out detail.Point))
            {
                detail.Point = 0;
                //不正解時の解説IDが取れるのは団体版だけ
                if (rowInfo[8].Equals("-"))
                {
                    detail.addSwitchCntFlag = false;
                }
            }
            return true;
        }

        /// <summary>
        /// ゴートゥコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractGoToInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Goto;label.
            detail.Label = rowInfo[1];
            return true;
        }

        /// <summary>
        /// エフェクトコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractEffectInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Effect;effect;wait flag. ExecuteCommand has no Effect branch, so the
            // parsed row only occupies a position.
            detail.Effect = rowInfo[1];
            detail.IsWait = rowInfo[2].Equals("1") ? true : false;
            return true;
        }

        /// <summary>
        /// ヘルプコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractHelpInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // Row layout: Help;name;expression;motion;move. CommandHelp treats move "Out" as
            // closing the help window.
            detail.Name = rowInfo[1];
            detail.Expression = rowInfo[2];
            detail.Motion = rowInfo[3];
            detail.Move = rowInfo[4];
            return true;
        }

        /// <summary>
        /// ヘルプセリフコマンド解析情報を取得
        /// </summary>
        /// <param name="detail">シナリオコマンド</param>
        /// <param name="rowInfo">シナリオの情報</param>
        /// <returns>解析に成功 true/失敗 false</returns>
        private bool ExtractHelpSentenceInfo(ref ScenarioData.ScenarioDetails detail, in string[] rowInfo)
        {
            // HelpSentence rows carry no speaker field, so the speaker name is fixed here; only
            // text and wait flag are read.
            detail.Name = "Emmy";
            detail.JapaneseText = rowInfo[1];
            detail.IsWait = rowInfo[2].Equals("1") ? true : false;
            return true;
        }

        /// <summary>
        ///  Juliusの辞書設定
        /// </summary>
        /// <returns></returns>
        private bool LoadJuliusDictionary()
        {
            // Returns false only when no dictionary loaded while the scenario has Switch rows.
            bool isSucceeded = true;

            // Juliusの設定初期化
            JuliusManager.Instance.Initialize();

            // Rows with JuliusText (sentences, random sentences and choices) give an upper bound
            // on the number of dictionary files to try.
            int totalSpeechCount = m_scenarioData.ScenarioList.Where(x => !string.IsNullOrEmpty(x.JuliusText)).ToList().Count;
            StringBuilder sb = new StringBuilder();

            // Tries Name_Dict1, Name_Dict2, and so on, and stops at the first missing file.
            // Example: scenario "S1" with 5 such rows but only S1_Dict1 and S1_Dict2 present loads
            // 2 dictionaries and stops at the third.
            for (int no = 1; no <= totalSpeechCount; no++)
            {
                sb.Length = 0;
                sb.AppendFormat("{0}_Dict{1}", m_scenarioData.Name, no);

                if (!JuliusManager.Instance.ExistsDictionaryFile(m_scenarioData.Name, sb.ToString(), m_scenarioType))
                {
                    break;  
                }

                JuliusManager.Instance.SetDictionary(m_scenarioData.Name, sb.ToString(), m_scenarioType);
                Debug.Log(sb.ToString() + " を辞書登録");
            }

            Debug.Log("ロードした辞書の件数:" + JuliusManager.Instance.GetLoadDictionarys.Count);
            //辞書が一つもない
            if (JuliusManager.Instance.GetLoadDictionarys.Count <= 0)
            {
                //スイッチが存在する場合はロード失敗
                if (m_scenarioData.ScenarioList.Where(x => x.Command.Equals("Switch")).ToList().Count != 0)
                {
                    Debug.Log("ロードできない辞書があった");
                    //ロード失敗
                    isSucceeded = false;
                }
                else
                {
                    // A scenario with no dictionaries and no choices is a listen-only scenario;
                    // the End row then returns home directly.
                    isNotSpeak = true;
                }
            }
            //辞書がある
            else
            {
                // 全辞書を無効に設定
                for (int i = 0; i < JuliusManager.Instance.GetLoadDictionarys.Count; i++)
                {
                    // All dictionaries start disabled. The Switch branch of ExecuteCommand enables
                    // exactly the one for the current part before listening.
                    JuliusManager.Instance.DisableDictionary(JuliusManager.Instance.GetLoadDictionarys[i]);
                }
            }

            return isSucceeded;
        }
        /// <summary>シナリオ名取得</summary>
        public string GetScenarioName()
        {
            return m_scenarioName;
        }

        /// <summary>シナリオ取得</summary>
        public ScenarioData GetScenarioData()
        {
            return m_scenarioData;
        }

        /// <summary>シナリオ情報取得
        /// JulisuのvoiceText取得用
        /// </summary>
        public ScenarioData.ScenarioDetails GetScenarioDetails()
        {
            return m_scenarioDetails;
        }

        /// <summary>シナリオステータス取得</summary>
        public Status GetScenarioStatus()
        {
            return m_scenarioStatus;
        }

        /// <summary>シナリオステータス設定</summary>
        public void SetStatus(Status st)
        {

            // Setting the same status again is ignored, so m_bkStatus keeps the last distinct
            // status.
            if (m_scenarioStatus == st)
            {
                return;
            }
            // Saved for Resume. Example: Speak, then Pause sets Stop with m_bkStatus Speak, then
            // Resume sets Speak and restarts Julius.
            m_bkStatus = m_scenarioStatus;
            m_scenarioStatus = st;

        }

        /// <summary>
        /// 判定用音声ファイル取得
        /// </summary>
        /// <param name="key">選択肢の特定に使うキー(下記、Switch/CASE/VoiceText)</param>
        /// <returns>判定用音声ファイル名</returns>
        public string GetPlayerVoiceFile(string key)
        {
            // Returns an empty string when the key has no sample. Callers treat that as "no
            // recording" and fall back to an estimate or an error popup.
            string ret = "";
            Debug.Log("PlayVoiceChecking: ファイル名: " + key + " をサーチ");
            if (m_playersVoiceDictionary.ContainsKey(key))
            {
                ret = m_playersVoiceDictionary[key];
                Debug.Log("[" + key + "] に相当するファイル名を取得：" + ret);
            }
            else
            {
                Debug.Log("[" + key + "] に相当するファイルがない");
            }
            return ret;
        }

        /// <summary>
        /// Jurius辞書登録インデックス取得
        /// </summary>
        /// <returns></returns>
        protected int GetJuliusDictIndex()
        {
            return m_juliusIndex;
        }

        protected int GetSpeakPart()
        {
            // 1-based number of the next spoken part. It matches the number in the Name_DictN
            // dictionary names and is what results, errors and retire requests store.
            return m_juliusIndex + 1;
        }

        public List<ScenarioData.ScenarioDetails> GetChoiceList()
        {
            return m_choiceList;
        }

        /// <summary>Julius選択肢登録</summary>
        public void SetJuliusChoice(ScenarioData.ScenarioDetails value)
        {
            // Lets another component choose the answer directly. The Speak row uses this value to
            // pick its jump label.
            m_juliusChoice = value;
        }

        /// <summary>
        /// 状態Play初期化
        /// </summary>
        protected virtual void StatusPlayInit()
        {
			// While lines play, the skip button is hidden and the mic shows its idle waiting look.
			m_scenarioCtrl.SkipButtonPreview(isPreview : false);
			m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.justawait);
        }

        /// <summary>
        /// 状態Play処理
        /// </summary>
        protected virtual void StatusPlayProccess()
        {

            // Times the on-screen line only for rows that speak. The check reads the current row,
            // so a random sentence is timed under its RandomSentenceSpeak row.
            if (GetScenarioDetails().Command.Equals("Sentence") || GetScenarioDetails().Command.Equals("RandomSentenceSpeak") ||
                GetScenarioDetails().Command.Equals("HelpSentence"))
            {
                // Counts frame time until m_voicePlayTime is reached. Example: a 4.5 s wait at 60
                // frames per second raises the flag after about 270 frames.
                if (!m_voicePlayEndFlg && m_voicePlayTime > 0.0f)
                {
                    m_deltaTime += Time.deltaTime;

                    if (m_deltaTime >= m_voicePlayTime)
                    {
                        m_voicePlayEndFlg = true;
                        // Reset so later frames of the same row take the else branch and keep the
                        // flag raised.
                        m_voicePlayTime = 0.0f;
                    }
                }
                else
                {
                    // No positive wait time was set, so the line counts as finished at once.
                    m_voicePlayEndFlg = true;
                }
            }

        }



        /// <summary>
        /// 状態録音状態初期化
        /// </summary>
        protected virtual void StatusRecordingInit()
        {

        }

        /// <summary>
        /// 状態録音状態処理
        /// </summary>
        protected virtual void StatusRecordingProccess()
        {

        }

        /// <summary>
        /// 状態Stop初期化
        /// </summary>
        protected virtual void StatusStopInit()
        {
            // Pausing resets the mic display to idle. Julius itself is stopped by Pause through
            // StopJulius.
            m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.justawait);
        }

        /// <summary>
        /// 状態Stop処理
        /// </summary>
        protected virtual void StatusStopProccess()
        {
            // A recognition that finished while paused is shut down instead of evaluated.
            if (JuliusManager.GetStatus() == JuliusManager.Status.End)
            {
                JuliusManager.Instance.Exit();
            }

        }

        /// <summary>
        /// 状態Speak初期化
        /// </summary>
        protected virtual void StatusSpeakInit()
        {
            // Listening state: the skip button appears and the mic returns to its default mode.
            m_scenarioCtrl.SkipButtonPreview(isPreview : true);
			m_scenarioCtrl.SetDefaultMicStatus();

            // In Try mode the sample-voice button is hidden, so the player cannot hear the answer
            // first.
            if (PlayData.Instance.LPTMode == PlayData.LPT.Try)
            {
                m_scenarioCtrl.SampleVoiceButtonPreview(isPreview : false);
            }

            // With the mic off, Julius is not started here. StatusSpeakProccess then only watches
            // for push-to-talk restarts.
            if (isMicOn)
            {
                StartJulius();
            }
        }

        /// <summary>
        /// 状態Speak処理(マイクをオンにしてのJulius検知)
        /// </summary>
        protected virtual void StatusSpeakProccess()
        {
            // マイク
            if (isMicOn)
            {
                // Juliusのステータスごと
                switch (JuliusManager.GetStatus())
                {
                    case JuliusManager.Status.Non:
                    case JuliusManager.Status.Initialize:
                    case JuliusManager.Status.Start:

                        break;

                    // Recognition: on the first frame of listening, isJudge is set so that
                    // reaching End runs an evaluation.
                    case JuliusManager.Status.Recognition:

                        if (m_scenarioCtrl.GetMicStatus() != ScenarioController.MicStatus.listening)
                        {
                            isJudge = true;
                            m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.listening);
                        }

                        // Animates the volume display only while there is input. Example: values
                        // go 0, 0.1, ... up to about 1.0; once the accumulated value passes 1.0 it
                        // wraps to 0.
                        if (JuliusManager.Instance.GetVolume() > 0f)
                        {
                            if (m_volumeCnt > 1.0f)
                            {
                                m_volumeCnt = 0f;
                            }

                            m_scenarioCtrl.ChangeMicVolume(m_volumeCnt);
                            m_volumeCnt += 0.1f;
                        }

                        break;

                    // Julius is finishing. The judging look is shown here unless auto mode is on;
                    // auto mode shows it at End instead.
                    case JuliusManager.Status.ToEnd:

                        if (!m_scenarioCtrl.IsAutoMode())
                        {
                            m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.judging);
                        }

                        break;

                    // This case runs on every frame Julius stays at End. isJudge is cleared at
                    // once, so JuliusCheck starts only once per recognition.
                    case JuliusManager.Status.End:


                        Debug.Log("-- 音声入力受付終了 --");

                        if (isJudge)
                        {
                            isJudge = false;
                            if (m_scenarioCtrl.IsAutoMode())
                            {
                                m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.judging);
                            }

                            // JuliusCheck calls JuliusResult_Callback with the outcome once
                            // scoring is done.
                            StartCoroutine(
                                        JuliusCheck(JuliusResult_Callback)
                                    );

                        }
                        else
                        {
                            // Julius ended without ever reaching Recognition, so there is nothing
                            // to judge.
                            JuliusManager.Instance.Exit();
                        }

                        break;
                }
            }
            else
            {
                // Mic off: after Julius returns to Initialize with the mic idle and a restart
                // requested, the push-to-talk look comes back, except in auto mode.
                if (JuliusManager.GetStatus() == JuliusManager.Status.Initialize && m_scenarioCtrl.GetMicStatus() == ScenarioController.MicStatus.justawait && isRestartPushToTalk && !m_scenarioCtrl.IsAutoMode())
                {
                    isRestartPushToTalk = false;
                    m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.push);
                }

                // With the mic off, a finished recognition is discarded and the mic display goes
                // back to idle.
                if (JuliusManager.GetStatus() == JuliusManager.Status.End)
                {
                    JuliusManager.Instance.Exit();
                    m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.justawait);
                }
            }

            //デバッグ
            if (PlayData.Instance.isDebugEvalEdit)
            {
                // Debug-only path: a sentence picked in the debug choice UI is scored as if it had
                // been recognized.
                ChoiceControl debugChoiceCtrl = m_mainObj.GetComponentInChildren<ChoiceControl>();
                if (!isMicOn && !string.IsNullOrEmpty(debugChoiceCtrl.DebugSelectSentence))
                {
                    Debug.Log("ScenarioManager: デバッグJulius判定: " + debugChoiceCtrl.DebugSelectSentence);

                    // A match scores with the debug values and resumes the scenario without
                    // Julius. The pick is cleared every frame, so it is used at most once.
                    if (DummyJuliusCheck(debugChoiceCtrl.DebugSelectSentence))
                    {
                        m_scenarioCtrl.Evaluation((int)PlayData.Instance.Score);
                        ReStartScenario();
                    }

                    debugChoiceCtrl.DebugSelectSentence = "";
                }
                else
                {
                    debugChoiceCtrl.DebugSelectSentence = "";
                }
            }
        }

        /// <summary>
        /// Receives the outcome of JuliusCheck. On success it resumes the stopped command
        /// coroutine, which continues at the Speak row after the Switch block. On failure it plays
        /// feedback and waits for another try in the same Speak state.
        /// </summary>
        private void JuliusResult_Callback(bool result, string recogText)
        {
            // Kept for the organization answer record that the Speak row builds.
            isOrgAnswerText = recogText;
            m_scenarioCtrl.Evaluation((int)PlayData.Instance.Score);

            // 失敗
            if (!result)
            {
                // Read before the failure motion replaces the characters' current motion.
                string jmotion = ModelManager.GetJustBeforeMotionAnime(); //モデルから前回の再生モーションを受け取り
                foreach (String charName in ModelManager.GetLoadedCharName())
                {
                    ModelManager.ChangeAnimation(charName, FAILED_MOTION);//失敗時のモーション処理
                }
                m_scenarioCtrl.StartCoQestionIconSayagain(false);
                // Restores the motion that was playing before the failure.
                StartCoroutine(ModelManager.SetMotion(jmotion));
                // Auto mode starts listening again on its own; otherwise the mic waits for the
                // player.
                if (m_scenarioCtrl.IsAutoMode())
                    JuliusManager.Instance.StartJulius(false);


                m_scenarioCtrl.SetDefaultMicStatus();
                Debug.Log("-- 音声入力受付再開 --");
            }
            else
            {
                // The Play status and the resumed coroutine take over from Speak.
                ReStartScenario();
            }
        }
        /// <summary>
        /// 状態End初期化
        /// </summary>
        protected virtual void StatusEndInit()
        {
            // No buttons respond once the scenario has ended.
            m_scenarioCtrl.SetButtonInteractable(false);

        }

        /// <summary>
        /// 状態End処理
        /// </summary>
        protected virtual void StatusEndProccess()
        {
        }

        #region メインシナリオ処理コルーチン
        /// <summary>
        /// メインシナリオ処理コルーチン
        /// </summary>
        /// <returns></returns>
        public IEnumerator ExecuteCommand()
        {
            // Per-play counters that PlayData reports afterwards. CommandSwitch increments
            // QuestionCount and SwitchCount.
            PlayData.Instance.SpeechCount = 0;
            PlayData.Instance.SwitchCount = 0;
            PlayData.Instance.QuestionCount = 0;

            // The retire request knows which lesson and LPT mode it belongs to before any part is
            // spoken.
            m_retire.id = PlayData.Instance.PlayGameInfo.smallItem.id;
            m_retire.lpt = (int)PlayData.Instance.PlayGameInfo.lptMode;

            // i is also changed inside the loop by CommandRandomSentence, CommandSwitch and
            // ScenarioJump. Each returns the index of a row already handled, and the loop's i++
            // then moves to the row after it.
            for (int i = 0; i < m_scenarioData.ScenarioList.Count; i++)
            {
                // Clears the debug notice from the previous row.
                ReleaseDebugLog();
                m_scenarioDetails = m_scenarioData.ScenarioList[i];
                Debug.Log("★" + m_scenarioDetails.Command.ToLower() + "★");
                //親クラスと子クラスの同一処理をここに置いた
                CommonInitialize();

                //背景表示
                if (ScenarioData.Command.BackGround.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    CommandBackGround(m_scenarioDetails);
                }
                //画面の最初の方のタイトル処理
                if (ScenarioData.Command.Intro.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // With the wait flag the title animation blocks the next row. Without it, it
                    // runs alongside later rows.
                    if (m_scenarioDetails.IsWait)
                    {
                        yield return StartCoroutine(CommandIntro(m_scenarioDetails));
                    }
                    else
                    {
                        StartCoroutine(CommandIntro(m_scenarioDetails));
                    }
                }


                if (ScenarioData.Command.Start.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Blocks until the main layout exists and the status is Play. Later rows need
                    // m_scenarioCtrl and the controls created there.
                    yield return StartCoroutine(CommandStart());
                }

                //エミーとか他の絵画像
                if (ScenarioData.Command.Image.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Image rows always block until their effect finishes; they have no wait flag.
                    yield return StartCoroutine(CommandImage(m_scenarioDetails));
                }
                if (ScenarioData.Command.Char.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    if (m_scenarioDetails.IsWait)
                    {
                        yield return StartCoroutine(CommandChar(m_scenarioDetails));
                    }
                    else
                    {
                        StartCoroutine(CommandChar(m_scenarioDetails));
                    }
                }

                if (ScenarioData.Command.Sentence.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    yield return StartCoroutine(CommandSentence(m_scenarioDetails));
                }

                if (ScenarioData.Command.RandomSentence.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Collects the run of RandomSentence rows and leaves i on the last of them, so
                    // none of them runs as a separate row.
                    i = CommandRandomSentence(m_scenarioDetails, i);
                }

                // Skipped when no random run was collected before this row.
                if (ScenarioData.Command.RandomSentenceSpeak.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()) && m_randomList.Count > 0)
                {
                    int targetIdx = 0;
                    float percent = 0.0f;
                    // The roll is in the range 0 to 1, so Percentage values act as shares of 1.
                    // Example: shares 0.2, 0.3 and 0.5 with a roll of 0.45 give cumulative sums
                    // 0.2 then 0.5, so entry 1 is chosen. If the shares add up to less than the
                    // roll, entry 0 is used.
                    float targetParcent = UnityEngine.Random.Range(0f, 1f);
                    for (int idx = 0; idx < m_randomList.Count; idx++)
                    {
                        percent += m_randomList[idx].Percentage;
                        if (targetParcent <= percent)
                        {
                            targetIdx = idx;
                            break;
                        }
                    }

                    yield return StartCoroutine(CommandSentence(m_randomList[targetIdx]));
                    if (!string.IsNullOrEmpty(m_randomList[targetIdx].Label))
                    {
                        // A random line with a label also branches the scenario.
                        i = ScenarioJump(m_randomList[targetIdx].Label);
                    }
                }

                if (ScenarioData.Command.Switch.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Shows the choices and leaves i on the last Switch row of the block.
                    i = CommandSwitch(m_scenarioDetails, i);

                    // Before the first spoken part, the how-to popup is shown if its redisplay
                    // setting allows. Buttons stay disabled until the popup closes.
                    if (GetSpeakPart() == 1 && !PlayData.Instance.GetHelpRedisplay(2))
                    {
                        m_scenarioCtrl.SetButtonInteractable(false);
                        yield return new WaitForSeconds(0.5f);
                        PopupManager.GetHowToPlayPopup(2, false);
                        while (PopupManager.IsExistPopUp())
                        {
                            yield return null;
                        }
                        m_scenarioCtrl.SetButtonInteractable(true);
                    }

                    // Starts a new list, so phoneme records from earlier parts are not mixed into
                    // this one.
                    m_phonemeDataList = new List<PhonemeInfo>();

                    //　一時停止
                    while (m_scenarioStatus == Status.Stop)
                    {
                        yield return null;
                    }

                    Debug.Log("入力待ち");

                    // Speech training uses the Recording handlers; every other mode listens in
                    // Speak.
                    if (PlayData.Instance.SelectedCategory == PlayData.Category.Training
                        && PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SpeachTraining)
                    {
                        SetStatus(Status.Recording);
                    }
                    else
                    {
                        SetStatus(Status.Speak);
                    }

                    // The coroutine stops itself, and Unity halts it at its next yield. The rest
                    // of this block still runs, and ReStartScenario later resumes the same
                    // enumerator after that yield, normally at the Speak row.
                    base.StopCoroutine(m_scenarioCoroutine);
                    Debug.Log("今から発話するパート：" + GetSpeakPart());

                    bool isEnableDic = false;
                    //発話単位で辞書を切り替える
                    if (m_juliusIndex < JuliusManager.Instance.GetLoadDictionarys.Count)
                    {
                        isEnableDic = JuliusManager.Instance.EnableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_juliusIndex]);

                        List<string> changeTailmarginWords = new List<string>();
                        List<ScenarioData.ScenarioDetails> targetWords = GetChoiceList();
                        // Whether the voice filter settings are applied comes from PlayData.
                        // calllback_MicModeChange reapplies the same texts later with the mic
                        // mode's flag instead.
                        bool voiceFilterFlag = PlayData.Instance.isVoiceRecognitionSwitchingEnabled;
                        
                        //音声認識スイッチングが可能
                        if (targetWords.Count() > 1)
                        {
                            //音声認識スイッチング用の単語リストを切り替える
                            foreach (ScenarioData.ScenarioDetails word in targetWords)
                            {
                                changeTailmarginWords.Add(word.EnglishText);
                            }

                            changeTailMarginTexts.Clear();
                            // Kept so calllback_MicModeChange can repeat the same setup.
                            changeTailMarginTexts = changeTailmarginWords;

                            JuliusManager.Instance.ChangeTailmargin(changeTailmarginWords, voiceFilterFlag);

                            //既定でオンにしたいやつかどうか
                            JuliusManager.Instance.ChangeRejectLong(voiceFilterFlag);
                        }
                        else
                        {
                            changeTailMarginTexts.Clear();
                            changeTailMarginTexts.Add(targetWords[0].EnglishText);
                            JuliusManager.Instance.ChangeTailmargin(targetWords[0].EnglishText, voiceFilterFlag);
                            JuliusManager.Instance.ChangeRejectLong(voiceFilterFlag);
                        }


                    }
                    else
                    {
                        Debug.Log("ロードした辞書数と発話回数が合わない");
                    }
                    
                    // Enabling failed or no dictionary exists for this part.
                    if (!isEnableDic)
                    {
                        //Speakが呼ばれなかった時の処理
                        SetStatus(Status.End);
                        SetStatus(Status.Stop);
                        // Records the failing part number paired with 1 in the game result error
                        // list.
                        int[] nrry = { GetSpeakPart(), 1 };
                        PlayData.Instance.GameResult.errorList.Add(nrry);
                        PopupManager.ShowErrorPopup("Julius辞書の有効化に失敗しました。", FatalError);
                    }   
                    

                }//Switch
                // Captured before the Speak row's jump recomputes m_juliusIndex, so the
                // organization answer is stored under the part just spoken.
                int speakID = GetSpeakPart();

                

                if (ScenarioData.Command.Speak.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Speak row: runs when the coroutine is resumed after a recognition or a skip.
                    Debug.Log("音声入力後再開");

                    // 音声入力OFF
                    JuliusManager.Instance.Exit();

                    // Disables the dictionary of the part just answered, so the next part starts
                    // with all dictionaries disabled.
                    if (JuliusManager.Instance.GetLoadDictionarys.Count > m_juliusIndex)
                    {
                        JuliusManager.Instance.DisableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_juliusIndex]);       
                    }
                    else
                    {
                        PopupManager.ShowErrorPopup("発話の数とJulius辞書の数が一致しません。", FatalError);
                    }

                    // Gives the answer feedback a second on screen before the scenario moves on.
                    yield return new WaitForSeconds(1f);

                    // Copied because isSkip is cleared below while the result code still needs to
                    // know a skip happened.
                    bool OtherCategorySkip = isSkip;

                    if (isSkip)
                    {
                        // A skip continues at the Default label. The log gets the choice whose
                        // Label equals it, relabelled as the player's line.
                        i = ScenarioJump(m_defaultChoice);
                        isSkip = false;

                        ScenarioData.ScenarioDetails choice = m_choiceList.Find(x => x.Label.Equals(m_defaultChoice));
                        
                        if (choice != null)
                        {
                            // Changes the shared choice object itself, so the log shows it as a
                            // player line.
                            choice.Name = "Player";
                            AddLog(choice);
                        }
                        else
                        {
                             PopupManager.ShowErrorPopup("デフォルト遷移先が見つかりませんでした。", FatalError);
                        }
                    }
                    else
                    {
                        // Continues at the label of the recognized choice.
                        i = ScenarioJump(m_juliusChoice.Label);
                        m_juliusChoice.Name = "Player";
                        AddLog(m_juliusChoice);

                    }

                    Debug.Log("Skip " + isSkip + ":m_choiceList : " 
                    + m_choiceList);

                    // In organization lessons, isOrgSpeakCnt counts parts whose choice list holds
                    // a 100-point choice. Both branches below apply that same test.
                    if (PlayData.Instance.isOrganization)
                    {
                        Debug.Log("団体カウント");

                        if (m_choiceList.Count == 1)
                        {
                            Debug.Log("☆☆問題のチョイスが一個だった！！");
                            if (m_choiceList[0].Point == 100)
                            {
                                Debug.Log("団体: 単数: 100点");
                                isOrgSpeakCnt++;
                            }
                        }
                        else
                        {
                            ScenarioData.ScenarioDetails details = null;
                            for (int idx = 0; idx < m_choiceList.Count; idx++)
                            {
                                if (m_choiceList[idx].Point == 100)
                                {
                                    details = m_choiceList[idx];
                                    break;
                                }
                            }
                            if (details != null)
                            {
                                Debug.Log("ErrorCnt Up" + isOrgSpeakCnt);
                                isOrgSpeakCnt++;
                            }
                        }
                    }

                    // 団体レッスンか
                    if (!PlayData.Instance.isOrganization)
                    {

                        if (!OtherCategorySkip)
                        {
                            if (m_juliusChoice.Point == 100)
                            {
                                Debug.Log("100 点の時も何もしない");
                            }
                            else
                            {
                                Debug.Log("m_choiceList " + m_choiceList);
                                ScenarioData.ScenarioDetails details = null;
                                for (int idx = 0; idx < m_choiceList.Count; idx++)
                                {
                                    if (m_choiceList[idx].Point == 100)
                                    {
                                        details = m_choiceList[idx];
                                        break;
                                    }
                                }
                                if (details != null)
                                {

                                    Debug.Log("PlayData.Instance.GameResult.orgPlayError " + PlayData.Instance.GameResult.orgPlayError);
                                    Debug.Log("ErrorCnt " + isOrgSpeakCnt);

                                    OrgPlayError errorData = new OrgPlayError();
                                    errorData.Id = m_juliusChoice.speechID;
                                    errorData.answerEn = details.EnglishText;
                                    errorData.answerJp = details.JapaneseText;
                                    errorData.errorEn = m_juliusChoice.EnglishText;
                                    errorData.errorJp = m_juliusChoice.JapaneseText;
                                    errorData.score = m_juliusChoice.Point;
                                    errorData.isNo = isOrgSpeakCnt;
                                    errorData.VoiceText = details.VoiceText;
                                    PlayData.Instance.GameResult.orgPlayError.Add(errorData);
                                }

                            }
                        }
                    }
                    else
                    {//団体レッスン

                        Debug.Log("☆★★START");
                        Debug.Log("m_choiceList.Count = " + m_choiceList.Count);
                        for (int idx = 0; idx < m_choiceList.Count; idx++)
                        {
                            Debug.Log("m_choiceList[" + idx + "].JapaneseText = " +
                                      m_choiceList[idx].JapaneseText);
                            Debug.Log("m_choiceList[" + idx + "].EnglishText = " +
                                      m_choiceList[idx].EnglishText);
                            Debug.Log("m_choiceList[" + idx + "].JuliusText = " +
                                      m_choiceList[idx].JuliusText);
                            Debug.Log("m_choiceList[" + idx + "].Point = " +
                                      m_choiceList[idx].Point);
                            Debug.Log("m_choiceList[" + idx + "].VoiceText = " +
                                      m_choiceList[idx].VoiceText);
                        }


                        if (m_juliusChoice != null)
                        {
                            Debug.Log("m_juliusChoice.JapaneseText = " +
                                      m_juliusChoice.JapaneseText);
                            Debug.Log("m_juliusChoice.EnglishText = " +
                                      m_juliusChoice.EnglishText);
                            Debug.Log("m_juliusChoice.JuliusText = " +
                                      m_juliusChoice.JuliusText);
                            Debug.Log("m_juliusChoice.Point = " +
                                      m_juliusChoice.Point);
                            Debug.Log("m_juliusChoice.VoiceText = " +
                                      m_juliusChoice.VoiceText);
                        }


                        Debug.Log("☆★★ENDE");

                        // Organization answer record: correct flag, question text, model English
                        // answer, the player's answer text, recognized text and part number.
                        int isOrgAnswerResult = 0;
                        string orgQuestionText = "";
                        string orgAnswerTextEn = "";
                        string orgAnswerText = "";
                        OrgPlayError errorData = new OrgPlayError();

                        // For interview and simulation lessons, the index of the first 100-point
                        // choice, or -1 when there is none. Example: points 50, 100, 0 give 1.
                        int interviewPointTopIndex = -1;
                        if (PlayData.Instance.PlayGameInfo.isOrgCase == WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW
                                     || PlayData.Instance.PlayGameInfo.isOrgCase == WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION)
                        {

                            //配点最高の回答のINdex(無効値=-1)を予め用意する
                            interviewPointTopIndex = 0;
                            for (; interviewPointTopIndex < m_choiceList.Count; interviewPointTopIndex++)
                            {
                                if (m_choiceList[interviewPointTopIndex].Point == 100)
                                {
                                    break;
                                }
                            }

                            if (interviewPointTopIndex == m_choiceList.Count)
                            {
                                interviewPointTopIndex = -1;
                            }
                        }

                        Debug.Log("★★★InterviewPointTopIdx=" + interviewPointTopIndex);
                        bool isAddInfo = false;

                        //スキップ時
                        if (OtherCategorySkip)
                        {
                            isOrgAnswerResult = 0;

                            // Interview and simulation need a 100-point choice to have a model
                            // answer; without one nothing is recorded. Other cases use the first
                            // choice.
                            switch (PlayData.Instance.PlayGameInfo.isOrgCase)
                            {
                                case WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION:
                                case WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:

                                    orgQuestionText = "";
                                    orgAnswerTextEn = "";
                                    if (interviewPointTopIndex > -1)
                                    {
                                        orgQuestionText = m_choiceList[interviewPointTopIndex].JapaneseText;
                                        if (string.IsNullOrEmpty(orgQuestionText))
                                        {
                                            orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                        }

                                        orgAnswerTextEn = m_choiceList[interviewPointTopIndex].EnglishText;
                                        isAddInfo = true;
                                    }
                                    break;
                                default://その他基本形。１つのセリフにつき正解が１つだけの場合 

                                    orgQuestionText = m_choiceList[0].JapaneseText;
                                    if (string.IsNullOrEmpty(orgQuestionText))
                                    {
                                        orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                    }
                                    orgAnswerTextEn = m_choiceList[0].EnglishText;
                                    isAddInfo = true;

                                    break;
                            }
                            orgAnswerText = DefineText.ANSWER_TEXT_SKIP;
                        }
                        else
                        {
                            Debug.Log("m_choiceList " + m_choiceList);
                            ScenarioData.ScenarioDetails details = null;

                            for (int idx = 0; idx < m_choiceList.Count; idx++)
                            {
                                if (m_choiceList[idx].Point == 100)
                                {
                                    details = m_choiceList[idx];
                                    break;
                                }
                            }

                            // A recognized choice is scored by lesson type. The error entry is
                            // added whenever it is below 100 and a 100-point choice exists.
                            if (m_juliusChoice != null)
                            {
                                if (m_juliusChoice.Point != 100 && details != null)
                                {
                                    Debug.Log("PlayData.Instance.GameResult.orgPlayError " + PlayData.Instance.GameResult.orgPlayError);
                                    Debug.Log("ErrorCnt " + isOrgSpeakCnt);

                                    errorData.Id = m_juliusChoice.speechID;
                                    errorData.answerEn = details.EnglishText;
                                    errorData.answerJp = details.JapaneseText;
                                    errorData.errorEn = m_juliusChoice.EnglishText;
                                    errorData.errorJp = m_juliusChoice.JapaneseText;
                                    errorData.score = m_juliusChoice.Point;
                                    errorData.isNo = isOrgSpeakCnt;
                                    errorData.VoiceText = details.VoiceText;
                                    PlayData.Instance.GameResult.orgPlayError.Add(errorData);
                                }

                                switch (PlayData.Instance.PlayGameInfo.isOrgCase)
                                {
                                    case WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION:
                                    case WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:

                                        if (details != null)
                                        {
                                            //主語のセットがあると挙動が変わるのでややこしい処理
                                            if (
                                                    (m_juliusChoice.Point > 0 && PlayData.Instance.PlayGameInfo.isOrgCase == WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW)
                                                    || (m_juliusChoice.Point == 100 && PlayData.Instance.PlayGameInfo.isOrgCase == WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION)
                                            )
                                            {
                                                isOrgAnswerResult = 1;
                                                orgQuestionText = m_juliusChoice.JapaneseText;
                                                if (string.IsNullOrEmpty(orgQuestionText))
                                                {
                                                    orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                                }
                                                orgAnswerTextEn = m_juliusChoice.EnglishText;
                                                orgAnswerText = orgAnswerTextEn;
                                            }
                                            else
                                            {
                                                //ややこしい処理
                                                //得点が最大回答の回答IDと一致して、しかも主語にセットの指定がない
                                                //不正解になりました
                                                isOrgAnswerResult = 0;

                                                orgQuestionText = details.JapaneseText;
                                                if (string.IsNullOrEmpty(orgQuestionText))
                                                {
                                                    orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                                }
                                                orgAnswerTextEn = details.EnglishText;
                                                orgAnswerText = m_juliusChoice.EnglishText;

                                                if (string.IsNullOrEmpty(orgAnswerText))
                                                {
                                                    orgAnswerText = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                                                }
                                                else if (orgAnswerText.Contains(DefineText.PHWORD))
                                                {
                                                    Debug.Log(string.Format(DefineText.PHWORD_LOG, orgAnswerText));
                                                    //隠し言葉(言語モデル未定義)が含まれるので認識不能に
                                                    orgAnswerText = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                                                }
                                            }

                                            isAddInfo = true;
                                        }
                                        break;
                                    default://その他基本形。
                                        //HarmonyやSpecial版の処理：回答が一つだけ
                                        isOrgAnswerResult = 1;
                                        orgQuestionText = m_juliusChoice.JapaneseText;
                                        if (string.IsNullOrEmpty(orgQuestionText))
                                        {
                                            orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                        }
                                        orgAnswerTextEn = m_juliusChoice.EnglishText;
                                        orgAnswerText = "";
                                        orgAnswerText = isOrgAnswerResult == 1 ? orgAnswerTextEn : DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                                        isAddInfo = true;
                                        break;
                                }
                            }
                            else
                            {
                                //isSkipが何かのエラーでfalseになった場合の例外処理
                                //回答がないことにする
                                isOrgAnswerResult = 0;
                                switch (PlayData.Instance.PlayGameInfo.isOrgCase)
                                {
                                    case WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION:
                                    case WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:

                                        orgQuestionText = "";
                                        orgAnswerTextEn = "";
                                        if (interviewPointTopIndex > -1)
                                        {
                                            orgQuestionText = m_choiceList[interviewPointTopIndex].JapaneseText;
                                            if (string.IsNullOrEmpty(orgQuestionText))
                                            {
                                                orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                            }

                                            orgAnswerTextEn = m_choiceList[interviewPointTopIndex].EnglishText;
                                            isAddInfo = true;
                                        }
                                        break;
                                    default://その他基本形。１つのセリフにつき正解が１つだけの場合 

                                        orgQuestionText = m_choiceList[0].JapaneseText;
                                        if (string.IsNullOrEmpty(orgQuestionText))
                                        {
                                            orgQuestionText = DefineText.QUESTION_TEXT_BASE;
                                        }
                                        orgAnswerTextEn = m_choiceList[0].EnglishText;
                                        isAddInfo = true;

                                        break;
                                }
                                orgAnswerText = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                            }
                        }

                        if (isAddInfo)
                        {
                            string orgAnswerTextJulius = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;

                            // Recognized text, when present, replaces the answer text. The Julius
                            // form comes from ConvertUserSpeekingConstString. An empty result or
                            // one containing DefineText.PHWORD is recorded as unrecognizable.
                            if (!string.IsNullOrEmpty(isOrgAnswerText))
                            {
                                orgAnswerText = isOrgAnswerText;
                                orgAnswerTextJulius = PlayData.ConvertUserSpeekingConstString(orgAnswerText);

                                if (string.IsNullOrEmpty(orgAnswerTextJulius))
                                {
                                    orgAnswerText = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                                }
                                else if (orgAnswerTextJulius.Contains(DefineText.PHWORD))
                                {
                                    Debug.Log(string.Format(DefineText.PHWORD_LOG, orgAnswerText));
                                    //隠し言葉(言語モデル未定義)が含まれるので認識不能に
                                    orgAnswerText = DefineText.ANSWER_TEXT_UNRECOGNIZABLE;
                                }
                            }

                            Debug.LogFormat("ユーザー発話結果=" + orgAnswerText);
                            Debug.LogFormat("Julius認識テキスト=" + orgAnswerTextJulius);

                            PlayData.Instance.AddORGQuestionInfo(isOrgAnswerResult, orgQuestionText, orgAnswerTextEn, orgAnswerText, orgAnswerTextJulius, speakID);

                            Debug.Log("★正解・不正解フラグ = " + isOrgAnswerResult);
                            Debug.Log("★問題テキスト = " + orgQuestionText);
                            Debug.Log("★正解テキスト = " + orgAnswerTextEn);
                            Debug.Log("★回答テキスト = " + orgAnswerText);
                            Debug.Log("★Julius認識テキスト = " + orgAnswerTextJulius);
                            Debug.Log("★発話パート = " + speakID);
                        }
                    }

                    //音素追加
                    isOrgAnswerText = "";
                    // Copies this part's phoneme records into PlayData. An entry with no phoneme
                    // waits one frame and is still added.
                    if (m_phonemeDataList.Count > 0)
                    {
                        foreach (PhonemeInfo info in m_phonemeDataList)
                        {
                            if (string.IsNullOrEmpty(info.phoneme))
                            {
                                yield return null;
                            }

                            PlayData.Instance.AddPhonemeInfo(info);
                            Debug.Log("音素を追加 part:" + info.part + " 正解:" + info.isCorrect);
                        }
                    }

                    ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
                    // The layout type must match the one the choices entered with. A count outside
                    // 1 to 3 keeps TYPE_1P.
                    switch (m_notHiddenChoiceList.Count)
                    {
                        case 1: type = ChoiceControl.CHOICE_TYPE.TYPE_1P; break;
                        case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
                        case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
                    }

                    yield return new WaitForSeconds(0.5f);
                    // The question mark and the choices leave together before the next row runs.
                    m_scenarioCtrl.ExitQuestMessage();//質問マークをシナリオ情報とともに退場


                    ChoiceControl choiceCtrl = m_mainObj.GetComponentInChildren<ChoiceControl>();
                    yield return StartCoroutine(choiceCtrl.ChoiceOut(type));
                    // "non" clears the selected choice layout.
                    choiceCtrl.ChoiceSelect("non");

                }//Speak

                if (ScenarioData.Command.Goto.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Jumps to the row after the named label.
                    i = ScenarioJump(m_scenarioDetails.Label);
                }

                if (ScenarioData.Command.Help.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    yield return StartCoroutine(CommandHelp(m_scenarioDetails));
                }

                if (ScenarioData.Command.HelpSentence.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    yield return StartCoroutine(CommandHelpSentence(m_scenarioDetails));
                }

                //終了
                if (ScenarioData.Command.End.ToString().ToLower().Equals(m_scenarioDetails.Command.ToLower()))
                {
                    // Set directly rather than through SetStatus, so m_bkStatus is not updated.
                    m_scenarioStatus = Status.End;
                    // No spoken parts were possible: resources are released and the Home scene
                    // loads with the played category's page selected, without the end effect or
                    // EndConnect.
                    if (isNotSpeak)
                    {
                        //発話回数が0回だった時
                        m_scenarioCoroutine = null;
                        yield return Release();
                        PlayData.Instance.isPageTop = PlayData.Instance.PlayGameInfo.category;
                        SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading); //ホーム画面に戻る
                        break;
                    }
                    else
                    {
                        // The end animation plays only when no part was skipped.
                        if (PlayData.Instance.SkipPart == 0)
                        {
                            yield return QuestEndEffect();
                        }
                        
                        m_scenarioCoroutine = null;
                        // Released and finished in a separate coroutine, because this one breaks
                        // out right away.
                        StartCoroutine(EndScenario());
                        break;
                    }
                }//end

                else
                {
                    //　一時停止
                    while (GetScenarioStatus() == Status.Stop)
                    {
                        yield return null;
                    }
                }


                // Each row takes at least one frame.
                yield return null;
            }//for



        }//IEnumerator ExecuteCommand()
        #endregion

        /// <summary>
        /// 背景コマンド読み込み
        /// </summary>
        /// <param name="scenarioDetail">シナリオコマンド</param>
        private void CommandBackGround(ScenarioData.ScenarioDetails scenarioDetail)
        {
            // Looks up the background by name in the scenario's Config. A missing definition only
            // shows a debug notice.
            ScenarioData.BackGround backGround = m_scenarioData.Config.BackGrounds.Find(x => x.Name.Equals(scenarioDetail.Name));
            if (backGround == null)
            {
                ShowDebugLog("背景定義が見つかりませんでした。");
            }
            else
            {
                // Parented under the "Main" child, so backgrounds sit outside the main layout. A
                // second row with the same name reuses the existing object.
                GameObject bgImgObj = CreateTextureObject(TextureObjectType.BackGround, "BG_" + backGround.Name, backGround.FileName, transform.Find("Main"));
                ScenarioData.Position position = m_scenarioData.Config.Positions.Find(x => x.Name.Equals(scenarioDetail.Position));

                // A named position gives centre, scale and draw order. Without one the background
                // is centred at scale 1 as the first sibling.
                if (position != null)
                {
                    bgImgObj.transform.localPosition = new Vector2(position.CenterX, position.CenterY);
                    bgImgObj.transform.localScale = new Vector2(position.ScaleX, position.ScaleY);
                    bgImgObj.transform.SetSiblingIndex((int)position.Depth);
                }
                else
                {
                    bgImgObj.transform.localPosition = new Vector3(0, 0, 0);
                    bgImgObj.transform.localScale = new Vector3(1, 1, 1);
                    bgImgObj.transform.SetSiblingIndex(0);
                }
            }
        }

        /// <summary>
        /// 画像コマンド読み込み
        /// </summary>
        /// <param name="scenarioDetail">シナリオコマンド</param>
        /// <returns></returns>
		private IEnumerator CommandImage(ScenarioData.ScenarioDetails scenarioDetail)
        {
            // A missing image definition shows a debug notice and the row ends at once.
            ScenarioData.Image image = m_scenarioData.Config.Images.Find(x => x.Name.Equals(scenarioDetail.Name));
            if (image == null)
            {
                ShowDebugLog("画像定義が見つかりませんでした。");
                yield break;
            }

            // Images go into the character container when it exists, so they share draw order with
            // the characters.
            GameObject imageObj = CreateTextureObject(TextureObjectType.Image, "IMG_" + image.Name, image.FileName, m_charImageObjects != null ? m_charImageObjects.transform : m_mainObj.transform);

            yield return StartCoroutine(TextureEffect(imageObj, scenarioDetail.Move, scenarioDetail.Effect, scenarioDetail.Position));
        }

		/// <summary>
		/// テクスチャーオブジェクト生成
		/// </summary>
		///<param name="inType">タイプ</param>
		/// <param name="name">生成するオブジェクト名</param>
		/// <param name="fileName">テクスチャーファイル名</param>
		/// <param name="parent">生成するオブジェクトの親</param>
		/// <returns>生成した(または既存の)GameObject</returns>
		private GameObject CreateTextureObject(TextureObjectType inType, string name, string fileName, Transform parent)
        {
            // Returns the existing child with the same name, if any, so objects are reused by
            // name. A new object gets a RawImage sized to the texture's pixel width and height.
            if (parent == null) parent = this.transform;
            GameObject obj = null;

            // Transform.Find matches the name among direct children or as a path.
            if (parent.Find(name) == null)
            {
                obj = new GameObject();
                obj.name = name;
                obj.transform.SetParent(parent);
                Texture t = null;
                switch (inType)
                {
                    case TextureObjectType.BackGround:
                        t = DataManager.Instance.GetScenarioTextureBackground(fileName);
                        break;
                    case TextureObjectType.Image:
                        if (PlayData.Instance.isQuestDebug)
                        {
                            t = DataManager.Instance.GetScenarioTextureImageDebug(GetScenarioName(), fileName, m_scenarioType);
                        }  
                        else  
                        {
                            t = DataManager.Instance.GetScenarioTextureImage(GetScenarioName(), fileName, m_scenarioType);
                        } 
                        break;
                    default:
                        t = DataManager.Instance.GetScenarioTextureBackground(fileName);
                        break;
                }

                if (t == null) ShowDebugLog("画像が取得できませんでした。");

                obj.AddComponent<RawImage>().texture = t;
                obj.GetComponent<RectTransform>().sizeDelta = new Vector2(t.width, t.height);
            }
            else
            {
                obj = parent.Find(name).gameObject;
            }

            return obj;
        }

        /// <summary>
        /// 画像に対してのエフェクト（移動とか）
        /// </summary>
        /// <param name="imageObj">エフェクト対象になる画像</param>
        /// <param name="imageMove">エフェクトの移動</param>
        /// <param name="imageEffect">エフェクトの種類</param>
        /// <param name="imagePosition">エフェクトのポジション</param>
        /// <returns></returns>
        public IEnumerator TextureEffect(GameObject imageObj, string imageMove, string imageEffect, string imagePosition)
        {
            // An effect missing from Config.Effects is treated as "None".
            string effect = m_scenarioData.Config.Effects.Find(x => x.Equals(imageEffect));
            if (effect == null) effect = "None";
            ScenarioData.Position pos = m_scenarioData.Config.Positions.Find(x => x.Name.Equals(imagePosition));
            float moveSpeed = 0;
            float startPos = 0;
            float endPos = 0;

            // In fades the image up over 0.5 s and can slide it in from a canvas edge. Out fades
            // it and can slide it out, then destroys it. Move slides it to a new centre X. An
            // unknown move value only waits one frame.
            switch (imageMove)
            {
                case "In":
                    // Alpha starts at 0 so the cross-fade to 1 is visible.
                    imageObj.gameObject.GetComponent<RawImage>().canvasRenderer.SetAlpha(0f);
                    imageObj.gameObject.GetComponent<RawImage>().CrossFadeAlpha(1f, 0.5f, false);
                    if (pos != null)
                    {
                        imageObj.transform.localScale = new Vector2(pos.ScaleX, pos.ScaleY);
                        imageObj.transform.SetSiblingIndex(pos.Depth);
                        endPos = pos.CenterX;
                        switch (effect)
                        {
                            case "GoLeft":
                                // GoLeft starts at the right edge, half the canvas width from the
                                // centre. The step is a tenth of the total distance, and the loop
                                // runs until the image passes the target.
                                startPos = GameObject.Find("uGuiCanvas").transform.GetComponent<RectTransform>().sizeDelta.x / 2;
                                imageObj.transform.localPosition = new Vector2(startPos, pos.CenterY);
                                moveSpeed = (Math.Abs(startPos) + Math.Abs(endPos)) / 10f;
                                while (startPos >= endPos)
                                {
                                    imageObj.transform.Translate(-moveSpeed, 0, 0);
                                    startPos = imageObj.transform.localPosition.x;
                                    yield return null;
                                }
                                break;

                            case "GoRight":

                                startPos = GameObject.Find("uGuiCanvas").transform.GetComponent<RectTransform>().sizeDelta.x / 2 * -1;
                                imageObj.transform.localPosition = new Vector2(startPos, pos.CenterY);
                                moveSpeed = (Math.Abs(startPos) + Math.Abs(endPos)) / 10f;
                                while (startPos < endPos)
                                {
                                    imageObj.transform.Translate(moveSpeed, 0, 0);
                                    startPos = imageObj.transform.localPosition.x;
                                    yield return null;
                                }
                                break;
                        }

                        // Snaps to the exact position because the last step can overshoot.
                        imageObj.transform.localPosition = new Vector2(pos.CenterX, pos.CenterY);
                    }
                    // Waits for the fade-in to finish even when no slide happened.
                    while (imageObj.gameObject.GetComponent<RawImage>().canvasRenderer.GetAlpha() < 1f)
                    {
                        yield return null;
                    }
                    break;

                case "Out":
                    if (imageObj != null)
                    {
                        // The fade runs while any slide moves the image. "Fade" and "None" only
                        // fade.
                        imageObj.GetComponent<RawImage>().CrossFadeAlpha(0f, 0.5f, false);
                        if (!effect.Equals("None"))
                        {
                            startPos = imageObj.transform.localPosition.x;
                            endPos = GameObject.Find("uGuiCanvas").transform.GetComponent<RectTransform>().sizeDelta.x / 2;
                            moveSpeed = (Math.Abs(startPos) + Math.Abs(endPos)) / 10f;
                            while (imageObj.gameObject.GetComponent<RawImage>().canvasRenderer.GetAlpha() > 0f)
                            {
                                switch (effect)
                                {
                                    case "Fade":
                                        break;
                                    case "GoLeft":
                                        imageObj.transform.Translate(-moveSpeed, 0, 0);

                                        break;

                                    case "GoRight":

                                        imageObj.transform.Translate(moveSpeed, 0, 0);
                                        break;
                                }

                                yield return null;
                            }

                        }



                        // Waits for full transparency before destroying the object.
                        while (imageObj.gameObject.GetComponent<RawImage>().canvasRenderer.GetAlpha() > 0f)
                        {
                            yield return null;
                        }
                        Destroy(imageObj.gameObject);
                    }
                    break;

                case "Move":
                    if (imageObj != null && pos != null)
                    {
                        // Nothing moves when the image is already at the target X.
                        if (imageObj.transform.localPosition.x != pos.CenterX)
                        {

                            startPos = imageObj.transform.localPosition.x;
                            endPos = pos.CenterX;
                            moveSpeed = (Math.Abs(startPos) + Math.Abs(endPos)) / 10f;
                            switch (effect)
                            {
                                case "GoLeft":

                                    while (startPos >= endPos)
                                    {
                                        imageObj.transform.Translate(-moveSpeed, 0, 0);
                                        startPos = imageObj.transform.localPosition.x;
                                        yield return null;
                                    }
                                    break;

                                case "GoRight":

                                    while (startPos < endPos)
                                    {
                                        imageObj.transform.Translate(moveSpeed, 0, 0);
                                        startPos = imageObj.transform.localPosition.x;
                                        yield return null;
                                    }
                                    break;
                            }

                        }
                    }
                    break;
            }

            yield return null;
        }

        /// <summary>
        /// イントロ(タイトル)コマンド
        /// </summary>
        /// <param name="scenarioDetail"></param>
        /// <returns></returns>
        public virtual IEnumerator CommandIntro(ScenarioData.ScenarioDetails scenarioDetail)
        {
            // 共通処理のタイトルコマンド
            {
                // The title prefab is placed under "Main". Its text is filled and styled before
                // the textures are applied.
                GameObject title = ResourceAccessor.GetPrefab("root_place_title_layout_root", transform.Find("Main"));
                titleText = title.GetComponentInChildren<Text>(true);

                FontUpdate();

                titleText.text = scenarioDetail.JapaneseText;
                LayoutUGUIRuntime runtime = title.GetComponent<LayoutUGUIRuntime>();
                yield return StartCoroutine(SetTexture(runtime, m_titleTexUVFilePack));
                //背景レイヤーを黒くする
                {
                    // A 30% black layer stretched over the whole title and sent to the back, so
                    // the title reads over the background.
                    GameObject blackFilterObj = new GameObject();
                    blackFilterObj.transform.SetParent(title.transform, false);
                    blackFilterObj.name = "blackFilter";
                    blackFilterObj.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.3f);//RGBA

                    RectTransform rect = blackFilterObj.GetComponent<RectTransform>();
                    rect.anchorMin = new Vector2(0, 0);
                    rect.anchorMax = new Vector2(1, 1);
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(0, 0);
                    blackFilterObj.transform.SetAsFirstSibling();
                }
                AbsoluteLayout layout = runtime.Layout.Root;
                // Plays the wait animation and then the exit animation, waiting for each to
                // finish, and then unloads and destroys the title.
                layout.StartAllAnimGoStop("st_wait_k01", "st_stop");
                while (layout.IsPlayingAll())
                    yield return null;
                layout.StartAllAnimGoStop("go_out", "st_out");
                while (layout.IsPlayingAll())
                    yield return null;
                ResourceAccessor.Clear("root_place_title_layout_root");
                Destroy(title.gameObject);
            }
        }
        /// <summary>
        /// ゲーム開始(スタートコマンド)
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator CommandStart()
        {

            //メインレイアウトの読み取りインスタンス生成
            m_mainObj = Instantiate(m_mainPrefab);
            // Parented under "Main" without keeping world position, so the layout takes the
            // canvas's local space.
            m_mainObj.transform.SetParent(transform.Find("Main"), false);


            // PlayVoiceChecking plays samples through this AudioSource on the manager's own
            // GameObject.
            this.gameObject.AddComponent<AudioSource>();

            m_textControl = m_mainObj.GetComponentInChildren<TextControl>(true);
            m_choiceControl = m_mainObj.GetComponentInChildren<ChoiceControl>(true);
            // The controller and the two controls must come from this instance. Status handlers
            // and sentence commands use them from here on.
            m_scenarioCtrl = m_mainObj.GetComponent<ScenarioController>();
            m_scenarioCtrl.SkipButtonPreview(isPreview : false);
            m_scenarioCtrl.SpeekTextClear();
            // Toggling the mic mode calls back into this class to reapply Julius tail-margin
            // settings.
            m_scenarioCtrl.Callback_MicModeChange = calllback_MicModeChange;

            if (PlayData.Instance.SelectedCategory == PlayData.Category.Training
                    && PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.RolePlay
                    && PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT)
            {
                //会話評価のお題は一時停止メニューを開かせない
                m_scenarioCtrl.MenuButtonPreview(isPreview : false);
            }

            LayoutUGUIRuntime lau = m_mainObj.GetComponent<LayoutUGUIRuntime>();
            AbsoluteLayout layout = lau.Layout.Root;

            // Starts the go-stop animation on every child layout except the button set.
            for (int i = 0; i < layout.viewCount; i++)
            {
                ViewBase vb = layout[i];
                if (vb is AbsoluteLayout && !vb.ID.Equals("tbl_btnset"))
                {
                    layout[i].StartAnimGoStopFrame(2, 10);
                }
            }

            // Leaves the layout half a second to animate before characters can appear.
            yield return new WaitForSeconds(.5f);
            m_charImageObjects = new GameObject();
            m_charImageObjects.name = "charImageObjects";
            m_charImageObjects.transform.SetParent(m_mainObj.transform, false);
            // First sibling, so characters and images draw behind the rest of the main layout.
            m_charImageObjects.transform.SetAsFirstSibling();

            // Play starts the Update handlers; the caller waits for this coroutine, so the next
            // row runs with the layout ready.
            SetStatus(Status.Play);
        }

        /// <summary>
        /// テクスチャーセット
        /// </summary>
        /// <param name="runtime"></param>
        /// <param name="texUVFilePack"></param>
        /// <returns></returns>
        protected IEnumerator SetTexture(LayoutUGUIRuntime runtime, TexUVFilePack texUVFilePack)
        {
            // If the runtime is not ready at once, this waits a single frame before pasting
            // textures.
            runtime.Initialize(new TexUVListManager[] { texUVFilePack.CreateUvManager() });
            if (!runtime.IsReady)
                yield return null;
            LayoutUGUIRuntime.TextureSet[] sets = runtime.CollectUseTextureSet(new TexUVFilePack[] { texUVFilePack });
            runtime.PasteTexture(sets);
            runtime.IsUpdate = true;
        }

        /// <summary>
        /// キャラクタコマンド
        /// </summary> 
        /// <param name="scenarioDetail">シナリオコマンド</param>
        /// <returns></returns>
        private IEnumerator CommandChar(ScenarioData.ScenarioDetails scenarioDetail)
        {

            // Character models are found by their name plus "Render" under the character
            // container.
            Transform charTrans = m_charImageObjects.transform.Find(scenarioDetail.Name + "Render");
            // Holds null when the row's effect is not listed in Config.Effects.
            string effect = m_scenarioData.Config.Effects.Find(x => x.Equals(scenarioDetail.Effect));
            float posX = 0f;

            switch (scenarioDetail.Move.ToUpper())
            {
                case "IN":

                    // A character that is already on screen is not loaded twice.
                    if (charTrans != null) yield break;

                    GameObject loadObj = ModelManager.LoadAndCreateTexture(scenarioDetail.Name);
                    if (loadObj == null)
                    {
                        PopupManager.ShowErrorPopup("Live2Dモデルのロードに失敗しました");
                        yield break;
                    }
                    charTrans = loadObj.transform;
                    if (m_charImageObjects != null)
                    {
                        charTrans.SetParent(m_charImageObjects.transform, true);
                    }
                    else
                    {
                        charTrans.SetParent(m_mainObj.transform, true);
                    }

                    charTrans.SetSiblingIndex(0);
                    charTrans.localPosition = new Vector3(0, 0, 0);
                    charTrans.localScale = new Vector3(1, 1, 1);

                    CharMoveControl charMoveControl = charTrans.gameObject.AddComponent<CharMoveControl>();

                    ScenarioData.Position position = m_scenarioData.Config.Positions.Find(x => x.Name.Equals(scenarioDetail.Position));
                    if (position != null)
                    {
                        posX = position.CenterX;
                        // GoLeft starts half the model's width to the right, GoRight half its
                        // width to the left. Otherwise the model starts at the position's centre
                        // X.
                        switch (effect.ToUpper())
                        {
                            case "GOLEFT":
                                posX = charTrans.transform.GetComponent<RectTransform>().sizeDelta.x / 2;
                                break;

                            case "GORIGHT":
                                posX = charTrans.transform.GetComponent<RectTransform>().sizeDelta.x / 2 * -1;
                                break;
                        }

                        charTrans.transform.localPosition = new Vector2(posX, position.CenterY);
                        charTrans.transform.localScale = new Vector2(position.ScaleX, position.ScaleY);
                        charTrans.SetSiblingIndex((int)position.Depth);

                        //演出あるいはポジションズレで移動情報投入
                        if (posX != position.CenterX || (effect != null && effect.ToUpper().Equals("FADE")))
                        {
                            charMoveControl.SetMoveInfo(scenarioDetail.Name, CharMoveControl.InOut.In, charTrans.localPosition.x, position.CenterX);
                            if (scenarioDetail.IsWait)
                            {
                                yield return StartCoroutine(charMoveControl.MoveMonitoring());
                            }
                            else
                            {
                                StartCoroutine(charMoveControl.MoveMonitoring());
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(scenarioDetail.Motion))
                    {
                        if (!ModelManager.ChangeAnimation(scenarioDetail.Name, scenarioDetail.Motion))
                        {
                            PopupManager.ShowErrorPopup("キャラのモーションが不正です。 " + scenarioDetail.Motion);
                            yield break;
                        }

                    }
                    else
                    {
                        // Without a motion field a fixed default motion is played.
                        ModelManager.ChangeAnimation(scenarioDetail.Name, "F01W01");
                    }
                    break;

                case "OUT":

                    if (charTrans == null) yield break;

                    // 顔差分の有無
                    if (!string.IsNullOrEmpty(scenarioDetail.Motion))
                    {
                        ModelManager.ChangeAnimation(scenarioDetail.Name, scenarioDetail.Motion);
                    }

                    // GoLeft moves the model its width to the left, GoRight its width to the
                    // right. Any other effect leaves the target at X 0.
                    switch (effect.ToUpper())
                    {
                        case "GOLEFT":
                            posX = charTrans.GetComponent<RectTransform>().sizeDelta.x * -1;
                            break;

                        case "GORIGHT":
                            posX = charTrans.GetComponent<RectTransform>().sizeDelta.x;
                            break;
                    }

                    charTrans.GetComponent<CharMoveControl>().SetMoveInfo(scenarioDetail.Name, CharMoveControl.InOut.Out, charTrans.localPosition.x, posX);

                    if (scenarioDetail.IsWait)
                    {
                        yield return StartCoroutine(charTrans.GetComponent<CharMoveControl>().MoveMonitoring());
                        // With the wait flag, the row ends after the exit move.
                        yield break;
                    }
                    else
                    {
                        StartCoroutine(charTrans.GetComponent<CharMoveControl>().MoveMonitoring());
                    }
                    break;

                //移動だけ
                case "MOVE":

                    if (charTrans == null) yield break;

                    position = m_scenarioData.Config.Positions.Find(x => x.Name.Equals(scenarioDetail.Position));
                    if (position != null)
                    {
                        charTrans.transform.localScale = new Vector2(position.ScaleX, position.ScaleY);
                        charTrans.SetSiblingIndex((int)position.Depth);

                        // Moves only when the model is not already at the target X. Scale and draw
                        // order are updated either way.
                        if (charTrans.localPosition.x != position.CenterX)
                        {
                            var charMove = charTrans.GetComponent<CharMoveControl>();
                            charMove.SetMoveInfo(scenarioDetail.Name, CharMoveControl.InOut.Move, charTrans.localPosition.x, position.CenterX);
                            if (scenarioDetail.IsWait)
                            {
                                yield return StartCoroutine(charMove.MoveMonitoring());
                            }
                            else
                            {
                                StartCoroutine(charMove.MoveMonitoring());
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(scenarioDetail.Motion))
                    {
                        if (!ModelManager.ChangeAnimation(scenarioDetail.Name, scenarioDetail.Motion))
                        {
                            PopupManager.ShowErrorPopup("キャラのモーションが不正です。 " + scenarioDetail.Motion);
                        }
                    }
                    break;

                // Any other move value only changes the motion. With the wait flag, the row waits
                // for that motion to end.
                default://モーションだけ
                    if (charTrans != null)
                    {
                        if (!string.IsNullOrEmpty(scenarioDetail.Motion))
                        {
                            if (!ModelManager.ChangeAnimation(scenarioDetail.Name, scenarioDetail.Motion))
                            {
                                PopupManager.ShowErrorPopup("キャラのモーションが不正です。 " + scenarioDetail.Motion);
                            }
                            else
                            {
                                if (scenarioDetail.IsWait)
                                {
                                    yield return StartCoroutine(ModelManager.WaitAnimEnd());
                                }
                            }
                        }
                    }
                    else
                    {
                        PopupManager.ShowErrorPopup("キャラの移動制御が設定されていません。");
                    }

                    break;

            }
        }

        /// <summary>
        /// セリフコマンド
        /// </summary>
        /// <param name="scenarioDetail">シナリオコマンド</param>
        /// <returns></returns>
        public virtual IEnumerator CommandSentence(ScenarioData.ScenarioDetails scenarioDetail)
        {
            // 共通処理
            {
                // A line without a name or named Player goes in the lower text area as the
                // player's line.
                if (string.IsNullOrEmpty(scenarioDetail.Name) || "Player".Equals(scenarioDetail.Name))
                {
                    m_choiceControl.ChoiceSelect("00");
                    m_textControl.SetText(m_scenarioCtrl.GetUnderTalkText(), scenarioDetail.JapaneseText);

                }
                else
                {
                    // キャラクター
                    bool result = false;

                    // Character line: speaker name, English line and Japanese line go in the upper
                    // area.
                    m_textControl.SetText(m_scenarioCtrl.GetSpeekerText(), PlayData.GetCharName(scenarioDetail.Name));

                    if (!string.IsNullOrEmpty(scenarioDetail.EnglishText))
                    {
                        // Try mode shows "SOUND ONLY" and leaves the Japanese text untouched, so
                        // the player has to listen.
                        if (PlayData.Instance.LPTMode == PlayData.LPT.Try)
                        {
                            m_textControl.SetText(m_scenarioCtrl.GetUpperTalkTextEn(), "SOUND ONLY");
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(scenarioDetail.JapaneseText))
                            {
                                m_textControl.SetNoVoice(scenarioDetail.Name);
                                Debug.Log("CommandSentence(): 日本語なし");
                            }
                            m_textControl.SetText(m_scenarioCtrl.GetUpperTalkTextEn(), scenarioDetail.EnglishText);
                        }

                    }

                    if (PlayData.Instance.LPTMode != PlayData.LPT.Try)
                    {
                        if (!string.IsNullOrEmpty(scenarioDetail.JapaneseText))
                        {
                            m_scenarioCtrl.GetUpperTalkTextJp().text = scenarioDetail.JapaneseText;
                        }
                        else
                        {
                            m_scenarioCtrl.GetUpperTalkTextJp().text = "";
                        }
                    }

                    result = false;
                    // Reset so a line with no audio falls back to the text preview time below.
                    m_voicePlayTime = 0.0f;

                    //セリフコマンド
                    AudioSource audio = ModelManager.GetAudioSource(scenarioDetail.Name);
                    if (audio == null)
                    {

                        ShowDebugLog("キャラの音源を取得できませんでした。");
                    }
                    else
                    {
                        //VoiceText　もしくは　サンプル音声再生
                        Debug.Log("Scenario: PlayVoiceChecking: ChromeBook 環境: " + PlayData.IsChromeBook() + ", 課金状態: " + PlayData.Instance.isVoiceText + ", Android団体: " + PlayData.IsAndroidOrganization());

                        // On these platforms or licences the recorded mp3 from the scenario assets
                        // is used. Otherwise the line is spoken through VoiceText from its text.
                        if (PlayData.IsChromeBook() ||  //Chromeブック環境や
                            (!PlayData.Instance.isVoiceText || PlayData.IsAndroidOrganization())) //VoiceText課金状態ではない
                        {
                            //mp3    
                            if (!string.IsNullOrEmpty(scenarioDetail.VoiceFile))
                            {
                                result = VoiceText.PlayVoiceFromAssetBundle(GetScenarioName(), scenarioDetail.VoiceFile, m_scenarioType, audio);
                                // On failure the generated voice file list is cleared.
                                if (!result && !string.IsNullOrEmpty(scenarioDetail.VoiceText)) VoiceText.VoiceFileList.Clear();

                                Debug.Log("キャラセリフ再生(mp3): " + scenarioDetail.VoiceFile);
                            }
                            else
                            {
                                VoiceText.VoiceFileList.Clear();

                                ShowDebugLog("再生する音声ファイル名が設定されていません。");
                            }
                        }
                        else
                        {
                            //VoiceText
                            if (!string.IsNullOrEmpty(scenarioDetail.VoiceText))
                            {
                                yield return VoiceText.PlayVoice(scenarioDetail.Name, scenarioDetail.VoiceText, audio, () => { result = true; }, () => { result = false; });
                                if (!result)
                                {
                                    VoiceText.VoiceFileList.Clear();
                                    ShowDebugLog("VoiceTextで音声を再生できませんでした。");
                                }
                            }
                            else
                            {
                                VoiceText.VoiceFileList.Clear();
                                ShowDebugLog("VoiceTextで発話する文章が設定されていません。");
                            }
                        }


                        if (result)
                        {
                            // Only a line whose audio actually started gets a length from
                            // VoiceText.
                            m_voicePlayTime = VoiceText.GetPlayTime();

                        }

                    }

                }

                // Logged before the wait, so the log includes the line even if the player opens it
                // while the line plays.
                AddLog(scenarioDetail);

                m_deltaTime = 0.0f;
                m_voicePlayEndFlg = false;
                bool addFlag = false;
                // Extra seconds a line stays up; organization lessons take the value from
                // PlayData.
                float adddelta = 2.0f;


                if (PlayData.Instance.isOrganization)
                {
                    adddelta = PlayData.Instance.isOrgTextWaitDeltaTime;
                }
                // With audio, the wait is its length plus 2 s; if that is still shorter than the
                // text preview, adddelta more is waited afterwards. Example: 3 s of audio gives 5
                // s, and with a 6 s preview 2 s more follow. Without audio, a 4 s preview and
                // adddelta 2 give 6 s.
                if (m_voicePlayTime > 0.0f)
                {
                    m_voicePlayTime = m_voicePlayTime + 2.0f;

                    if (m_voicePlayTime < m_textControl.GetPreviewEndTime())
                    {
                        addFlag = true;
                    }
                }
                else
                {
                    m_voicePlayTime = m_textControl.GetPreviewEndTime() + adddelta;
                }



                // StatusPlayProccess raises the flag once m_deltaTime reaches m_voicePlayTime.
                while (!m_voicePlayEndFlg)
                {
                    yield return null;
                }

                // Also waits for the text control to finish showing the text.
                while (m_textControl.isMonitored)
                {
                    yield return null;
                }

                if (addFlag)
                    yield return new WaitForSeconds(adddelta);


                // With the wait flag, the line also waits for the speaker's move under m_mainObj
                // to finish.
                if (scenarioDetail.IsWait)
                {
                    Transform charTrans = m_mainObj.transform.Find(scenarioDetail.Name + "Render");
                    if (charTrans != null)
                    {
                        yield return StartCoroutine(charTrans.GetComponent<CharMoveControl>().MoveMonitoring());
                    }

                }
            }

        }
        /// <summary>
        /// ランダムセリフ
        /// </summary>
        /// <param name="scenarioDetail">シナリオコマンド</param>
        /// <param name="idx"></param>
        /// <returns></returns>
        private int CommandRandomSentence(ScenarioData.ScenarioDetails scenarioDetail, int idx)
        {
            // Example: RandomSentence rows at 10, 11 and 12 followed by RandomSentenceSpeak at 13
            // collect three entries and return 12, so the loop continues at 13.
            m_randomList = new List<ScenarioData.ScenarioDetails>();
            m_randomList.Add(scenarioDetail);
            // Command must equal "RandomSentence" exactly to join the run.
            while (ScenarioData.Command.RandomSentence.ToString().Equals(m_scenarioData.ScenarioList[idx + 1].Command))
            {
                idx++;
                scenarioDetail = m_scenarioData.ScenarioList[idx];
                m_randomList.Add(scenarioDetail);
            }
            return idx;
        }
        /// <summary>
        /// スイッチコマンド
        /// </summary>
        /// <param name="scenarioDetail">シナリオコマンド</param>
        /// <param name="idx"></param>
        /// <returns></returns>
        protected virtual int CommandSwitch(ScenarioData.ScenarioDetails scenarioDetail, int idx)
        {
            // The block adds to SwitchCount only if every row in it allows it.
            bool addSwitchCnt = scenarioDetail.addSwitchCntFlag;
            m_choiceList.Clear();
            m_choiceList.Add(scenarioDetail);
            // Gathers the consecutive rows whose Command is exactly "Switch". idx ends on the last
            // of them, so the loop moves on to the row after the block.
            while (ScenarioData.Command.Switch.ToString().Equals(m_scenarioData.ScenarioList[idx + 1].Command))
            {
                idx++;
                scenarioDetail = m_scenarioData.ScenarioList[idx];
                if (scenarioDetail.Name.ToUpper().Equals("DEFAULT"))
                {
                    // The Default row only gives the skip target; it is removed from the choices
                    // below.
                    m_defaultChoice = scenarioDetail.Label;
                }
                addSwitchCnt &= scenarioDetail.addSwitchCntFlag;
                m_choiceList.Add(scenarioDetail);
            }

            //名前がDefaultは選択肢リストから除外
            m_choiceList = m_choiceList.FindAll(x => !x.Name.ToUpper().Equals("DEFAULT"));

            // The random flag of the last row in the block decides whether the order is shuffled.
            // Each position is swapped with a random one.
            if (scenarioDetail.IsRandom)
            {
                for (int i = 0; i < m_choiceList.Count; i++)
                {
                    ScenarioData.ScenarioDetails target = m_choiceList[i];
                    int rnd = UnityEngine.Random.Range(0, m_choiceList.Count);
                    m_choiceList[i] = m_choiceList[rnd];
                    m_choiceList[rnd] = target;
                }
            }

            // Practice mode blanks about half the words of each choice into EditEnglishText, while
            // EnglishText stays whole for matching. Example: "Hello" has 1 word, ceil(0.5) gives 1
            // blank, so it shows "_____"; "Thank you" also gets 1 blank, on the first word: "_____
            // you".
            if (PlayData.Instance.LPTMode == PlayData.LPT.Practice)
            {
                for (int choiceIdx = 0; choiceIdx < m_choiceList.Count; choiceIdx++)
                {
                    string[] trgText = m_choiceList[choiceIdx].EnglishText.Split(' ');
                    double trgLength = Math.Ceiling((trgText.Length) * 0.5f);
                    int[] removeIdx = new int[(int)trgLength];
                    if (trgLength <= 1)
                    {
                        removeIdx[0] = 0;
                    }
                    else
                    {
                        for (int i = 0; i < removeIdx.Length; i++)
                        {
                            bool isFirst = false;
                            int rtn = 0;

                            // Draws word indices until IndexOf reports one not yet chosen.
                            while (!isFirst)
                            {

                                rtn = UnityEngine.Random.Range(0, trgText.Length);
                                if (removeIdx.IndexOf(rtn) < 0)
                                {
                                    removeIdx[i] = rtn;
                                    isFirst = true;
                                }
                            }

                        }
                    }

                    foreach (int tmp in removeIdx)
                    {
                        string spaceText = "";
                        // The blank keeps the word's length, one underscore per character.
                        for (int ii = 0; ii < trgText[tmp].Length; ii++)
                        {
                            spaceText += "_";
                        }

                        trgText[tmp] = spaceText;
                    }
                    string trg = "";
                    foreach (string text in trgText)
                    {
                        trg += text + " ";
                    }

                    m_choiceList[choiceIdx].EditEnglishText = trg.TrimEnd();
                }
            }

            ChoiceControl choiceCtrl = m_mainObj.GetComponentInChildren<ChoiceControl>();
            m_notHiddenChoiceList = m_choiceList.FindAll(x => !x.IsHidden);
            // When any choice is hidden, the question mark appears to show there is more to say.
            if (m_choiceList.Count != m_notHiddenChoiceList.Count)
            {
                m_scenarioCtrl.ShowQuestMessage();//質問マークをシナリオ情報とともに表示
            }

            // The debug setting shows the question mark even with no hidden choices.
            if (PlayData.Instance.DebugHiddenChoice)
            {
                if (m_choiceList.Count == m_notHiddenChoiceList.Count)
                {
                    m_scenarioCtrl.ShowQuestMessage();
                }
            }

            if (choiceCtrl != null)
            {
                // Only 1 to 3 visible choices have a layout; the code passed to ChoiceSelect names
                // it.
                switch (m_notHiddenChoiceList.Count)
                {
                    case 1:
                        choiceCtrl.ChoiceSelect("01");
                        StartCoroutine(choiceCtrl.ChoiceIn(ChoiceControl.CHOICE_TYPE.TYPE_1P));
                        choiceCtrl.SetChoiceText(ChoiceControl.CHOICE_TYPE.TYPE_1P, m_notHiddenChoiceList);
                        break;
                    case 2:
                        choiceCtrl.ChoiceSelect("02");
                        StartCoroutine(choiceCtrl.ChoiceIn(ChoiceControl.CHOICE_TYPE.TYPE_2P));
                        choiceCtrl.SetChoiceText(ChoiceControl.CHOICE_TYPE.TYPE_2P, m_notHiddenChoiceList);
                        break;
                    case 3:
                        choiceCtrl.ChoiceSelect("03");
                        StartCoroutine(choiceCtrl.ChoiceIn(ChoiceControl.CHOICE_TYPE.TYPE_3P));
                        choiceCtrl.SetChoiceText(ChoiceControl.CHOICE_TYPE.TYPE_3P, m_notHiddenChoiceList);
                        break;
                }

                // More than three visible choices is a scenario error, and the popup returns home.
                if (m_notHiddenChoiceList.Count > 3)
                {
                    PopupManager.ShowErrorPopup("シナリオ不備が見つかりました。\nホームに戻ります。",
                        () => {
                            PopupManager.ReleasePopup();
                            SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                        });
                }

                // Organization lessons count every Switch block as a question.
                if (PlayData.Instance.isOrganization)
                {
                    PlayData.Instance.QuestionCount += 1;
                }
                if (addSwitchCnt)
                {
                    PlayData.Instance.SwitchCount += 1;
                }

            }

            // The Switch branch of ExecuteCommand receives this as its new loop index.
            return idx;
        }

        public virtual IEnumerator CommandHelp(ScenarioData.ScenarioDetails scenarioDetail)
        {
            // Move "Out" closes the help window and waits for it. Any other value sets name,
            // expression and motion.
            switch (scenarioDetail.Move)
            {
                case "Out":
                    yield return StartCoroutine(m_scenarioCtrl.EmmyWindow(isIn : false)); //エミー窓退場
                    break;
                default:
                    Debug.Log("エミーの動作:" + scenarioDetail.Name + "/" + scenarioDetail.Expression + "/" + scenarioDetail.Motion);//エミー制御 

                    m_scenarioCtrl.SetEmmyMotion(scenarioDetail.Name, scenarioDetail.Expression, scenarioDetail.Motion);
                    break;
            }
        }

        /// <summary>
        /// 台詞の処理を共通化
        /// </summary>
        /// <param name="scenarioDetail"></param>
        /// <returns></returns>
        public virtual IEnumerator CommandHelpSentence(ScenarioData.ScenarioDetails scenarioDetail)
        {

            Debug.Log("エミーの言葉：" + scenarioDetail.JapaneseText);
            m_textControl.SetText(m_scenarioCtrl.GetEmmyText(), scenarioDetail.JapaneseText);

            m_deltaTime = 0.0f;
            m_voicePlayEndFlg = false;
            // The help window appears slowly, so the line stays 1.5 s past the text preview.
            // StatusPlayProccess times it because the current row is HelpSentence.
            m_voicePlayTime = m_textControl.GetPreviewEndTime() + 1.5f;//エミーのポップアップがゆっくりでてくるのでテキストが表示された感を出すための+1.5秒
            while (!m_voicePlayEndFlg)
            {
                yield return null;
            }
            AddLog(scenarioDetail);
        }


        /// <summary>
        /// Julius正誤判定
        /// </summary>
        public IEnumerator JuliusCheck(Action<bool, string> resultCallback = null)
        {
            // Reads the first second-pass result in upper case with outer spaces trimmed. It stays
            // empty when there is no result.
            string recogText = ""; //認識されたテキストを保持しておく

            JuliusResult juliusResult = JuliusManager.Instance.GetResult();
            juliusResult.ClearWaveFile();

            if (juliusResult.isPass2.Count() > 0)
            {
                recogText = juliusResult.isPass2[0].GetStrResult().ToUpper().TrimStart().TrimEnd();
            }
            Debug.LogFormat("JuliusCheck:ユーザー発話結果=" + recogText);		

            PhonemeInfo phonemeInfo = null;
            // The recording end time stays DateTime.MinValue until recording has ended, so this
            // waits before using the recording.
            while (JuliusManager.Instance.GetResult().GetEventTime(JuliusResult.EventTime.RecEnd) == DateTime.MinValue)
            {
                yield return null;
            }

            if (isPhonemeSend)
            {
                phonemeInfo = new PhonemeInfo();
                phonemeInfo.part = GetSpeakPart();
                // Phoneme data is fetched only when phoneme sending is on. It is stored after
                // scoring, on either outcome.
                yield return juliusResult.GetPhoneme(r => phonemeInfo.phoneme = r);
            }

            //実際に答えの判定前処理
            List<string> jiliusTexts = new List<string>();
            foreach (ScenarioData.ScenarioDetails detail in m_choiceList)
            {
                jiliusTexts.Add(detail.JuliusText);
            }
            // Returns an index into m_choiceList, hidden choices included, or a negative number
            // when nothing matched.
            int usersays = juliusResult.CheckAnser(jiliusTexts);
            if (usersays >= 0) //判定前処理の準備
            {
                //判定OKの場合
                m_juliusChoice = m_choiceList[usersays];
                Debug.Log("「" + m_juliusChoice.EnglishText + "」を選択 index = " + usersays);
                //選択肢のIndex処理
                ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
                switch (m_notHiddenChoiceList.Count)
                {
                    
                    case 1: type = ChoiceControl.CHOICE_TYPE.TYPE_1P; break;
                    case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
                    case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
                }
                //正答選択肢以外を非表示
                m_mainObj.GetComponentInChildren<ChoiceControl>().HideOtherChoice(type, m_juliusChoice.EnglishText, m_juliusChoice.JapaneseText);






                //判定前処理
                float pronunciation = juliusResult.GetPronunciation(m_juliusChoice.JuliusText);
                float impression = juliusResult.GetImpression();
                float fluency = 0.0f;
                float playTime = 0f;

                if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization()) //VoiceText
                {
                    //流暢性評価の再生時間をVoiceTextの構造体から取ってくるパターン
					VoiceText.CreateVoiceFile(m_scenarioData.Player, m_juliusChoice.VoiceText, "play");
					UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + VoiceText.GetVoiceFilePath(), AudioType.WAV);

					// finally disposes the request even if the coroutine is stopped during the
					// wait.
					try
					{
						www.SendWebRequest();
						while (!www.isDone)
						{
							yield return (null);
						}
						if (www.error == null)
						{
							AudioClip ac = DownloadHandlerAudioClip.GetContent(www);
							playTime = ac.length;
						}
					}
					finally
					{
						if (www != null)
						{
							www.Dispose();
						}
					}



					Debug.Log("流暢採点用の音声ファイルの再生時間をVoiceTextから取得：" + playTime);
                }
                else
                {
                    //VoiceTextの構造体を使用しないパターン
                    string choicePlayerData = GetPlayerVoiceFile(m_juliusChoice.VoiceText);
                    if (string.IsNullOrEmpty(choicePlayerData))
                    {
                        // 音声ファイルがない場合は文字数から概算
                        float rate = GetChoiceList()[usersays].EnglishText.Contains(" ") ? 0.08f : 0.15f;
                        playTime = (GetChoiceList()[usersays].EnglishText.Length) * rate;
                        Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", rate, playTime);
                    }
                    else
                    {
                        AudioClip playerVoiceSample = DataManager.Instance.GetScenarioAudioClip(GetScenarioName(), choicePlayerData, m_scenarioType);
                        if (playerVoiceSample != null)
                        {
                            playTime = playerVoiceSample.length;
                            Debug.Log("サンプル音声ファイルの再生時間：" + playTime);
                        }
                        else
                        {
                            PopupManager.ShowErrorPopup("音声ファイルの取得に失敗しました。");
                        }
                    }
                }


                fluency = juliusResult.GetFluency(playTime);

                // The conversation score is the point value of the chosen line.
                int conversation = m_juliusChoice.Point;
                Debug.Log("JuliusCheck(): 発話：" + pronunciation + " 印象：" + impression + " 流暢：" + fluency + " 会話：" + m_juliusChoice.Point + " 会話ポイント：" + conversation);

                PlayData.Instance.SetQuestResult(pronunciation, impression, fluency, conversation);
                if (phonemeInfo != null)
                {
                    phonemeInfo.isCorrect = true;

                    //前に間違っていた音素が更新
                    PhonemeInfo info = PlayData.Instance.CheckMistakeInfo(m_phonemeDataList, phonemeInfo.part);
                    if (info != null)
                    {
                        m_phonemeDataList.Remove(info);
                    }

                    m_phonemeDataList.Add(phonemeInfo);
                }
            }
            else
            {
                Debug.Log("どの選択肢にも該当しない");
                m_failedCount++;
                // From the third miss on, the skip button turns purple.
                if (m_failedCount >= 3)
                {
                    m_scenarioCtrl.SkipButtonStateChange(isPurple : true);
                }

                //音素
                if (phonemeInfo != null)
                {
                    float playTime = 0;
                    string choicePlayerData = "";

                    //チョイス内で最小文字数の音声ファイル
                    foreach (var tmp in GetChoiceList())
                    {
                        if (string.IsNullOrEmpty(choicePlayerData) || choicePlayerData.Length > tmp.VoiceText.Length)
                            choicePlayerData = tmp.VoiceText;
                    }

                    if (PlayData.Instance.isVoiceText)
                    {
                        VoiceText.CreateVoiceFile(m_scenarioData.Player, choicePlayerData, "play");
						UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + VoiceText.GetVoiceFilePath(), AudioType.WAV);

						try
						{
							www.SendWebRequest();
							while (!www.isDone)
							{
								yield return (null);
							}
							if (www.error == null)
							{
								AudioClip ac = DownloadHandlerAudioClip.GetContent(www);
								playTime = ac.length;
							}
						}
						finally
						{
							if (www != null)
							{
								www.Dispose();
							}
						}


					}
                    else
                    {
                        //判定結果用の再生時間を、プレイヤー発話用の音声ファイルから取得してくるパターン
                        string choicePlayerData_2 = GetPlayerVoiceFile(choicePlayerData);
                        if (!string.IsNullOrEmpty(choicePlayerData_2))
                        {
                            AudioClip playerVoiceSample = DataManager.Instance.GetScenarioAudioClip(GetScenarioName(), choicePlayerData_2, m_scenarioType);
                            if (playerVoiceSample != null) playTime = playerVoiceSample.length;
                            else PopupManager.ShowErrorPopup("音声ファイルの取得に失敗しました。");
                        }
                    }

                    // Keeps the phoneme record only if the recording passes the length check.
                    yield return CheckPlayTime(phonemeInfo, playTime);
                }

                m_juliusChoice = null;
                // -1 is the score for a miss; JuliusResult_Callback passes it on to Evaluation.
                PlayData.Instance.Score = -1;
            }


            


            // The result counts as a success exactly when a choice was matched.
            resultCallback(m_juliusChoice != null, recogText);

        }

        private IEnumerator CheckPlayTime(PhonemeInfo info, float playTime)
        {
            // Waits a second before comparing the recording's length with the reference.
            yield return new WaitForSeconds(1.0f);
            bool result = false;
            yield return JuliusManager.Instance.GetResult().CheckPhonemePlayTime(playTime, () => { result = true; }, () => { result = false; });
            Debug.Log("再生時間チェック: " + result);

            if (!result)
            {
                Debug.Log("発話音声の再生時間が短すぎるので破棄");
            }
            else
            {
                // An accepted record replaces the oldest one, so a miss keeps at most one record
                // for this part.
                if (m_phonemeDataList.Count > 0) m_phonemeDataList.RemoveAt(0);
                m_phonemeDataList.Add(info);
            }
        }


        /// <summary>
        /// シナリオジャンプ
        /// </summary>
        /// <param name="value">ラベル名</param>
        /// <returns></returns>
        private int ScenarioJump(string value)
        {
            // Scans from the first row for a row whose Command is "Label" and whose Name matches,
            // and returns its index; the loop's i++ then continues after it. m_juliusIndex is
            // rebuilt as the number of "Speak" rows passed. Example: Start, Switch, Speak, Label A
            // at index 3 gives index 3 and m_juliusIndex 1, so the next part uses Dict2.
            bool isJumped = false;
            m_juliusIndex = 0;//シナリオごとに初期化
            int i = 0;

            while (!isJumped)
            {
                // The scan stops before the last row.
                if (m_scenarioData.ScenarioList.Count - 1 > i)
                {
                    m_scenarioDetails = m_scenarioData.ScenarioList[i];

                    if (ScenarioData.Command.Label.ToString().Equals(m_scenarioDetails.Command) && m_scenarioDetails.Name.Equals(value))
                    {
                        isJumped = true;
                    }
                    else
                    {
                        if (m_scenarioDetails.Command.Equals(ScenarioData.Command.Speak.ToString()))
                        {
                            m_juliusIndex++;
                        }
                        i++;
                    }
                }
                else
                {
                    // No match: an error popup that returns home is shown, and the index where
                    // scanning stopped is returned.
                    string message = "";
                    if (PlayData.Instance.isDebugBuild)
                    {
                        message = "遷移先のLabelが見つかりませんでした。";
                    }
                    else
                    {
                        message = "シナリオ不備が見つかりました。\nホームに戻ります。";
                    }

                    PopupManager.ShowErrorPopup(message,
                        () => {
                            PopupManager.ReleasePopup();
                            SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
                        });

                    isJumped = true;

                }
            }

            return i;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator EndScenario()
        {

            // Resources are released before EndConnect, which subclasses override to send results.
            yield return Release();
            yield return EndConnect();
        }

        protected virtual IEnumerator EndConnect()
        {
            yield return null;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator EndErrorScenario()
        {

            yield return Release();
            // Debug quests go back to the debug scene; others go home.
            if (PlayData.Instance.isQuestDebug)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Debug, SceneChanger.TransType.Base);
            }
            else
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
            }

        }

        /// <summary>使用したリソースのアンロード</summary>
        public IEnumerator Release()
        {
            //破棄できるものは破棄しておく

            PopupManager.ReleasePopup();

            Debug.Log("ポップアップ破棄完了");

            ModelManager.AllUnLoadLive2DModel();

            Debug.Log("Live2Dモデル破棄完了");

            VoiceText.EndVoiceTextFile();

            Debug.Log("VoiceText終了");

            DataManager.Instance.UnloadScenarioAssetBundle();

            Debug.Log("シナリオJsonのAssetBundleをUnload");

            yield return WaitJuliusClear();


        }

        /// <summary>
        /// Julius解放待ち
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitJuliusClear()
        {
            // Waits until Julius reports Non after Clear, so the next scene starts with
            // recognition fully released.
            JuliusManager.Instance.Clear();

            while (JuliusManager.GetStatus() != JuliusManager.Status.Non)
            {
                yield return null;
            }

            Debug.Log("Julius解放完了");
        }



        #endregion


        /// <summary>
        /// シナリオ初期化時の処理共通化用関数
        /// </summary>
        public virtual void CommonInitialize()
        {
        }
        


        /// <summary>
        /// シナリオ再開処理
        /// </summary>
        protected void ReStartScenario()
        {
            // Clears the controller's restart flag, sets Play and resumes the stored enumerator.
            // The stopped coroutine then continues after the Switch block, normally at the Speak
            // row.
            m_scenarioCtrl.isRestartJulius = false;

            SetStatus(Status.Play);
            StartCoroutine(m_scenarioCoroutine);
        }

        #region 音声再生テスト
        /// <summary>
        /// 一時的にセリフを再生
        /// </summary>
        /// <returns></returns>
        public IEnumerator PlayVoiceChecking(int btnIndex)
        {
            bool result = false;

            // Julius is stopped first and fully shut down before the sample plays.
            yield return StartCoroutine(StopJulius());

            Debug.Log("PlayVoiceChecking: ChromeBook 環境: " + PlayData.IsChromeBook() + ", 課金状態: " + PlayData.Instance.isVoiceText + ", 団体判定: " + PlayData.Instance.isOrganization);
            if (PlayData.IsChromeBook() || !PlayData.Instance.isVoiceText || PlayData.IsAndroidOrganization())
            {

                // btnIndex counts visible buttons, so it indexes m_notHiddenChoiceList.
                string choicePlayerData = GetPlayerVoiceFile(m_notHiddenChoiceList[btnIndex].VoiceText);
                Debug.Log("PlayVoiceChecking: mp3 を再生: " + choicePlayerData);

                if (string.IsNullOrEmpty(choicePlayerData))
                {
                    PopupManager.ShowErrorPopup("判定用英文(VoiceText)が設定されていません。");
                }
                else
                {
                    Debug.Log("PlayVoiceChecking: PlayVoiceFromAssetBundle(): " + choicePlayerData);
                    result = VoiceText.PlayVoiceFromAssetBundle(GetScenarioName(), choicePlayerData, m_scenarioType, GetComponent<AudioSource>());
                }
            }
            else
            {
                Debug.Log("PlayVoiceChecking: VoiceText を再生");
                yield return VoiceText.PlayVoice(PlayData.Instance.GetSampleVoiceActor(), m_notHiddenChoiceList[btnIndex].VoiceText, GetComponent<AudioSource>(), () => { result = true; }, () => { result = false; });
            }

            Debug.Log("PlayVoiceChecking: 再生結果: " + result);
            if (result)
            {
                // Ends only after the sample finishes playing; a failure shows a popup instead.
                while (GetComponent<AudioSource>().isPlaying)
                {
                    yield return null;
                }
            }
            else
            {
                PopupManager.ShowErrorPopup("音声の再生に失敗しました。");
            }
        }

        #endregion

        #region 入力制御

        #region ジュリアス開始

        public void StartJulius()
        {
            // Starts listening in manual mode; auto mode is started from JuliusResult_Callback.
            JuliusManager.Instance.StartJulius(auto : false);

            Debug.Log("-- 音声入力受付開始 --");
        }

        #endregion

        #region ジュリアス停止

        public IEnumerator StopJulius()
        {

            // Acts only while Julius is starting or recognizing. Input is blocked until Julius is
            // back at Initialize.
            if (JuliusManager.GetStatus() == JuliusManager.Status.Start
            || JuliusManager.GetStatus() == JuliusManager.Status.Recognition)
            {
                m_eventSystem.enabled = false;

                Debug.Log("■ Juliusを停止 ■");
                JuliusManager.Instance.Stop(auto :false);

                while (JuliusManager.GetStatus() != JuliusManager.Status.Initialize)
                {
                    yield return null;
                }

                Debug.Log("■ julius停止完了 ■: " + m_scenarioCtrl.IsClick);
                m_eventSystem.enabled = true;
            }
            yield return null;
        }

        #endregion

        #endregion

        private IEnumerator QuestEndEffect() //今は演出シーンへの移行なし
        {
            // Placed on top of "Main"; this waits for the animation to finish, then unloads the
            // prefab.
            GameObject goodWork = ResourceAccessor.GetPrefab("root_quest_end_anim_layout_root", transform.Find("Main").transform);
            goodWork.transform.SetAsLastSibling();
            while (goodWork.GetComponent<Project.Quest.QuestEndAnimation>().IsPlaying())
            {
                yield return null;
            }
            ResourceAccessor.Clear("root_quest_end_anim_layout_root");
        }

        public GameObject Get_CharImageObjects()
        {
            return m_charImageObjects;
        }

        /// <summary>
        /// 疑似Julius判定
        /// デバッグ用途
        /// </summary>
        /// <param name="sentence">文章</param>
        /// <returns></returns>
        public bool DummyJuliusCheck(string sentence)
        {

            JuliusManager.Instance.GetResult().ClearWaveFile();

            JuliusManager.Instance.DisableDictionary(JuliusManager.Instance.GetLoadDictionarys[m_juliusIndex]);

            if (m_notHiddenChoiceList.Where(x => x.EnglishText.Equals(sentence)).ToList().Count > 0)
            {
                m_juliusChoice = m_notHiddenChoiceList.Where(x => x.EnglishText.Equals(sentence)).ToList()[0];
                
                Debug.Log("「" + m_juliusChoice.EnglishText + "」を選択したことにする");
            }
            else
            {
                // No match returns false and leaves the current choice unchanged.
                return false;
            }

            //選択肢のIndex処理
            ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
            switch (m_notHiddenChoiceList.Count)
            {
                case 1: type = ChoiceControl.CHOICE_TYPE.TYPE_1P; break;
                case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
                case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
            }
            //正答選択肢以外を非表示
            m_mainObj.GetComponentInChildren<ChoiceControl>().HideOtherChoice(type, m_juliusChoice.EnglishText, m_juliusChoice.JapaneseText);

            // Scores come from the debug values, which DebugScoreEditButton sets to 100.
            float pronunciation = PlayData.Instance.DebugPronunciation;
            float impression = PlayData.Instance.DebugImpression;
            float fluency = PlayData.Instance.DebugFluency;
            int conversation = m_juliusChoice.Point;

            Debug.Log("DummyJuliusCheck: 日本語: " + m_juliusChoice.JapaneseText + "\n英語: " + m_juliusChoice.EnglishText + "\n得点: " + m_juliusChoice.Point + "\n確率: " + m_juliusChoice.Percentage);
            Debug.Log("DummyJuliusCheck: 発話：" + pronunciation + " 印象：" + impression + " 流暢：" + fluency + " 会話：" + m_juliusChoice.Point + " 会話ポイント：" + conversation);


            PlayData.Instance.SetQuestResult(pronunciation, impression, fluency, conversation);

            return m_juliusChoice != null;

        }

        public float GetResultPronunciation()
        {
            return PlayData.Instance.DebugPronunciation;
        }
        
        public float GetResultImpression()
        {
            return PlayData.Instance.DebugImpression;
        }
        
        public float GetResultFluency()
        {
            return PlayData.Instance.DebugFluency;
        }

        /// <summary>
        /// Hides every choice except m_juliusChoice. Nothing happens when no ChoiceControl is found
        /// under m_mainObj.
        /// </summary>
        public void SetChoiceEffect()
        {
            Debug.Log("選択肢処理開始");
            //選択肢のIndex処理
            ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
            switch (m_notHiddenChoiceList.Count)
            {
                case 1: type = ChoiceControl.CHOICE_TYPE.TYPE_1P; break;
                case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
                case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
            }

            ChoiceControl choiceCtrl = m_mainObj.GetComponentInChildren<ChoiceControl>();
            Debug.Log("ChoiceControlを取得: " + choiceCtrl);
            if (choiceCtrl != null)
            {
                //正答選択肢以外を非表示
                choiceCtrl.HideOtherChoice(type, m_juliusChoice.EnglishText, m_juliusChoice.JapaneseText);
            }
            Debug.Log("選択肢処理終了");
        }
        /// <summary>
        /// Same exit sequence as the Speak row, with a wait time the caller chooses.
        /// </summary>
        public IEnumerator SetHideChoice(float waitTime)
        {
            //選択肢のIndex処理
            ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
            switch (m_notHiddenChoiceList.Count)
            {
                case 1: type = ChoiceControl.CHOICE_TYPE.TYPE_1P; break;
                case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
                case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
            }

            yield return new WaitForSeconds(waitTime);
            m_scenarioCtrl.ExitQuestMessage();//質問マークをシナリオ情報とともに退場

            Debug.Log("選択肢を退場させる");
            ChoiceControl choiceCtrl = m_mainObj.GetComponentInChildren<ChoiceControl>();
            yield return StartCoroutine(choiceCtrl.ChoiceOut(type));
            choiceCtrl.ChoiceSelect("non");
        }

        /// <summary>
        /// Reapplies the last tail-margin texts with the new mic mode as the flag. Nothing happens
        /// before the first Switch block has set them.
        /// </summary>
        private void calllback_MicModeChange(bool isAuto)
        {
            if (changeTailMarginTexts.Count() <= 0)
            {
                return;
            }

            if (changeTailMarginTexts.Count() > 1)
            {
                JuliusManager.Instance.ChangeTailmargin(changeTailMarginTexts, isAuto);
                //蓋をするかどうかで挙動変わる
                JuliusManager.Instance.ChangeRejectLong(isAuto);
                return;
            }
            JuliusManager.Instance.ChangeTailmargin(changeTailMarginTexts[0], isAuto);
            //蓋をするかどうかで挙動変わる
            JuliusManager.Instance.ChangeRejectLong(isAuto);
        }

        protected void AddLog(ScenarioData.ScenarioDetails details)
        {
            m_talkLogList.Add(details);
        }

        /// <summary>
        /// Opens the log over the main layout and waits until the log object is destroyed, then
        /// unloads it half a second later.
        /// </summary>
        public IEnumerator OpenLog()
        {
            //ログ画面開く処理入る前にシナリオ状態が強制的に止まるので、別状態に保存しておいて
            //ログ画面がなくなり次第状態をもとに戻すことで対処する。
            GameObject logObj = ResourceAccessor.GetPrefab("root_quest_conv_log_layout_root", transform.Find("Main").transform);
            logObj.transform.SetAsLastSibling();
            logObj.transform.localPosition = new Vector3(0, 0, 0);
            logObj.transform.localScale = new Vector3(1, 1, 1);
            LayoutUGUIRuntime runtime = logObj.GetComponent<LayoutUGUIRuntime>();
            yield return StartCoroutine(SetTexture(runtime, m_logTexUVFilePack));
            logObj.GetComponent<LogControl>().SetLogList(m_talkLogList);
            // Unity's null check also holds for a destroyed object, so this loop ends when the log
            // closes.
            while (logObj != null)
            {
                yield return null;
            }
			yield return new WaitForSeconds(0.5f);
            ResourceAccessor.Clear("root_quest_conv_log_layout_root");
        }

        public IEnumerator Pause()
        {
            // Stop is set first so SetStatus saves the current status for Resume.
            SetStatus(Status.Stop);
            yield return StopJulius();
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
        }

        public void Resume()
        {
            // Returns to the status saved by SetStatus. Listening resumes only when that status is
            // Speak.
            SetStatus(m_bkStatus);
            if (GetScenarioStatus() == Status.Speak)
            {
                StartJulius();
            }
        }

        public void QuitQuest()
        {
            StartCoroutine(Quit());
        }

        /// <summary>
        /// Debug quests return to the debug scene; otherwise the retire request is sent.
        /// </summary>
        private IEnumerator Quit()
        {
            yield return Release();
            if (PlayData.Instance.isQuestDebug)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Debug, SceneChanger.TransType.Base);
            }
            else
            {
                StartCoroutine(Retire());
            }
        }

        private IEnumerator Retire()
        {
            // Records the part number at which the player quit.
            m_retire.retirePart = GetSpeakPart();
            yield return RetireConnect(m_retire);
        }

        protected virtual IEnumerator RetireConnect(RetireRequest request)
        {
            yield return null;
        }

        /// <summary>
        /// Julius is stopped first so no recognition ends while the skip is handled.
        /// </summary>
        public IEnumerator Skip()
        {
            Debug.Log("スキップ押下: Skip()");
            yield return StartCoroutine(StopJulius());
            ScenarioSkip();
        }

        public void ScenarioSkip()
        {
            Debug.Log("スキップ押下: ScenarioSkip(): " + GetScenarioStatus());
            // A skip acts only while listening or paused. It marks the part as skipped and resumes
            // the coroutine, which then jumps to the Default label at the Speak row.
            if (GetScenarioStatus() != Status.End)
            {
                if (GetScenarioStatus() == Status.Speak || GetScenarioStatus() == Status.Stop)
                {
                    Debug.Log("スキップ");
                    PlayData.Instance.SkipPart = GetSpeakPart();
                    isSkip = true;
                    ReStartScenario();
                    PopupManager.ReleasePopupM(); //ここでEmmyPopUpが消えて
                }
            }
            // Releases the double-tap lock whether or not a skip happened.
            m_scenarioCtrl.IsClick = false;
            Debug.Log("2度押しロック: " + m_scenarioCtrl.IsClick);
        }

        /// <summary>
        /// ポップアップがあるか判定
        /// </summary>
        public bool IsPopupExist()
        {
            // The log screen counts as a popup as well.
            return PopupManager.IsExistPopUp() || ResourceAccessor.Exist("root_quest_conv_log_layout_root");
        }


        /// <summary>
        /// スコア編集用デバッグボタン
        /// </summary>
        public void DebugScoreEditButton()
        {
            //QuestEditシナリオでスコアの任意の値を入れてつまる原因を切り分けるボタン
            if (PlayData.Instance.isDebugEvalEdit &&
                PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.OPPT)
            {
                RectTransform rtr = InterfaceButton.Make(
                    name: "ScenarioDebugButton",
                    direction: InterfaceRectTransformType.UpperLeft,
                    position: new Vector2(50, -500),
                    size: new Vector2(100, 100),
                    buttonText: "Score\nEdit");
                rtr.SetParent(GameObject.Find("uGuiCanvas/Main/LetterBox").transform, false);
                rtr.SetAsLastSibling();
                rtr.gameObject.GetComponent<Button>().onClick.AddListener(delegate
                {
                    GameObjectExtension.SetParent(
                        UnityEngine.Object.Instantiate((GameObject)(Resources.Load("Debug/Prefabs/DebugScore"))),
                        GameObject.Find("uGuiCanvas"),
                        false
                    );
                });

                rtr.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;

                PlayData.Instance.DebugPronunciation = 100;
                PlayData.Instance.DebugImpression = 100;
                PlayData.Instance.DebugFluency = 100;
            }
        }

        #region ログ表示

        public void ShowDebugLog(string message)
        {
            // Only in debug builds: the notice window is created on first use and its text
            // replaced later.
            if (PlayData.Instance.isDebugBuild)
            {
                if (GameObject.Find("uGuiCanvas/Main/DebugWindow") == null)
                {
                    Image debugWindow = new GameObject("DebugWindow").AddComponent<Image>();
                    debugWindow.transform.SetParent(GameObject.Find("uGuiCanvas/Main").transform, false);
                    debugWindow.color = new Color(0, 0, 128, 0.5f);
                    RectTransform rect = debugWindow.GetComponent<RectTransform>();
                    rect.anchorMin = new Vector2(0, 1f);
                    rect.anchorMax = new Vector2(1, 1f);
                    rect.pivot = new Vector2(0.5f, 0.5f);
                    rect.sizeDelta = new Vector2(0, 50);
                    debugWindow.transform.localPosition = new Vector3(0, 437f, 0f);

                    Text debugLog = new GameObject("debugLog").AddComponent<Text>();
                    debugLog.transform.SetParent(debugWindow.transform, false);
                    debugLog.color = new Color(255, 255, 255, 1f);
                    debugLog.font = Resources.Load<Font>("Font/FOT-UDKakugo/FOT-UDKakugo_SmallPr6-R");
                    debugLog.fontSize = 20;
                    debugLog.lineSpacing = 0.7f;
                    debugLog.text = "- notice -\n" + message;
                    RectTransform txtRect = debugLog.GetComponent<RectTransform>();
                    txtRect.anchorMin = new Vector2(0, 0);
                    txtRect.anchorMax = new Vector2(1, 1f);
                    txtRect.pivot = new Vector2(0.5f, 0.5f);
                    txtRect.sizeDelta = new Vector2(0, 0);
                }
                else
                {
                    GameObject.Find("uGuiCanvas/Main/DebugWindow").GetComponentInChildren<Text>().text = "- notice -\n" + message;
                }

                Debug.Log(message);

            }
        }

        private void ReleaseDebugLog()
        {
            // Removes the notice at the start of each row, so a notice stays on screen only for
            // the row that caused it.
            if (PlayData.Instance.isDebugBuild)
            {
                GameObject obj = GameObject.Find("uGuiCanvas/Main/DebugWindow");
                if (obj != null)
                {
                    Destroy(obj.gameObject);
                    obj = null;
                }
            }
        }

        #endregion
    }
}
