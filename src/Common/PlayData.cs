/*
 * Holds the player's app-wide state in one component reached through Instance, which builds it on
 * first use and keeps it across scenes. Login, store and purchase values are properties that read
 * and write PlayerPrefs on every access, while organization login, the selected lesson, results
 * and debug flags live only in memory. GameResultClear rebuilds the two end requests and seeds
 * them from PlayGameId, the organization content case and LPTMode, so it has to run after a lesson
 * is selected and before SetQuestResult, AddPhonemeInfo and the other Add methods fill those
 * requests. InitOrganization clears organization state, and static helpers turn the app version,
 * character names and speech recognition output into usable values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Project.OrganizationRegist;

namespace Project.Common
{
    /// <summary>
    /// プレイヤーの状態（ログイン・課金・ストア・プレイ中の学習内容と結果）
    /// ログイン・ストア・課金の値はPlayerPrefsに保存する
    /// </summary>
    public class PlayData : MonoBehaviour
    {
        #region 列挙型

        /// <summary>
        /// 学習カテゴリ
        /// </summary>
        public enum Category
        {
            Non,
            Quest,
            Story,
            Training,
            Special,
        }

        /// <summary>
        /// ヘルプ（遊び方）の種類。値はGetHelpRedisplayの番号と同じ
        /// </summary>
        public enum HelpType
        {
            /// <summary>
            /// Members are used by number: PopupHowToPlayController casts them to int and
            /// GetHelpRedisplay appends that number to the saved key, so Mic is 2 and reads
            /// "HelpRedisplay_2"; inserting or reordering members shifts which saved flag each help
            /// reads.
            /// </summary>
            Home,
            Study,
            Mic,
            SayIt,
            SpeechTraining,
            RolePlay,
            Factory,
            Design,
            Friend,
            Guild,
            PhonicsGame,
            SentenceGame,
            LightningGame,
            LightningGameResult,
            FAQ,
            PictureORG,
            TranslationWordORG,
            NumberORG,
            PronunciationORG,
            IntroductionORG,
            TranslationSentenceORG,
            RolePlayingORG,
            LightningGameORG,
            SentenceGameORG,
            PhonicsGameORG,
            ReadingORG,
            SimulationORG,
            ToeicQuizORG,
            InterviewORG,
        }

        /// <summary>
        /// 発話トレーニングの種類
        /// </summary>
        public enum SpeachTrainingType
        {
            Repeat,
            Shadowing,
            Check,
            Prepare,
            Speech,
            ImpromptuSpeech,
        }

        /// <summary>
        /// トレーニングの種類
        /// </summary>
        public enum TrainingType
        {
            Non,
            SayIt,
            SpeachTraining,
            MiniLesson,
            RolePlay,
        }

        /// <summary>
        /// ログインアカウントの種類
        /// </summary>
        public enum LoginAccountType
        {
            /// <summary>
            /// Saved by member name through IsLoginAccountType, which returns the name None when
            /// nothing is stored, so renaming a member changes which previously saved strings still
            /// match.
            /// </summary>
            None,
            DedicatedTerminal,              // 専用端末
            SharedTerminalNoPersonal,       // 共用端末個人識別なし
            SharedTerminalPersonal,         // 共用端末個人識別あり
            SharedTerminalPersonalOLD,      // 共用端末個人識別あり(旧QRコード)
        }

        /// <summary>
        /// 課金処理の進行状態
        /// </summary>
        public enum IAPRunStatus
        {
            /// <summary>
            /// Saved as an int through isIAPRun with a default of 0, so non is what a fresh install
            /// reads, and reordering members changes the meaning of stored values.
            /// </summary>
            non,
            Start,
            Server,
        }

        /// <summary>
        /// リザルト演出デバッグ
        /// </summary>
        public enum ResultEffect
        {
            non,
            Normal,
            Good,
            Great,
        }

        /// <summary>
        /// Say It のモード
        /// </summary>
        public enum SayItMode
        {
            Repeat,
            Check,
            Quiz,
        }

        /// <summary>
        /// Say It の種類
        /// </summary>
        public enum SayItType
        {
            WhatsThis,
            Numbers,
            Pronunciation,
            TranslateWords,
            TranslateSentences,
            DescribeThePictures,
            GiveExamples,
            TOEICQuiz,
        }

        /// <summary>
        /// ロールプレイの種類
        /// </summary>
        public enum RolePlayType
        {
            Normal,
            SpeakingCheck,
            OPPT,
        }

        /// <summary>
        /// 練習・本番
        /// </summary>
        public enum LPT
        {
            /// <summary>
            /// GameResultClear casts LPTMode to int for QuestEndRequest.lpt, so Practice is sent as
            /// 0 and Try as 1.
            /// </summary>
            Practice,
            Try,
        }

        /// <summary>
        /// インテリア一覧の並び順
        /// </summary>
        public enum SortType
        {
            DEFAULT,
            RARITY_ASC,
            RARITY_DESC,
            POSSESSION_ASC,
            POSSESSION_DESC,
        }

        /// <summary>
        /// タイトルで選んだプレイモード
        /// </summary>
        public enum TttleSelectedPlayMode
        {
            None,
            GeneralMode,
            OrganizationMode,
        }

        #endregion

        #region 入れ子の型

        /// <summary>
        /// 1回のプレイ結果
        /// </summary>
        public class GameResultData
        {
            /// <summary>間違えた問題 {番号, 回数}</summary>
            public List<int[]> errorList = new List<int[]>();
            /// <summary>選んだ回答の得点</summary>
            public List<int[]> answerList = new List<int[]>();
            /// <summary>出題した文</summary>
            public List<string> questionList = new List<string>();
            /// <summary>団体向けの回答記録</summary>
            public List<OrgPlayError> orgPlayError = new List<OrgPlayError>();
            /// <summary>ノルマ(%)</summary>
            public int Noruma;
        }

        /// <summary>
        /// Say It の出題データ
        /// </summary>
        public class QuestionInfo
        {
            /// <summary>
            /// Questions for the current Say It play; a new PlayGameInfoData starts with this list
            /// empty.
            /// </summary>
            public List<Question> questionList = new List<Question>();
        }

        /// <summary>
        /// プレイ中のゲーム情報
        /// </summary>
        public class PlayGameInfoData
        {
            /// <summary>
            /// A new PlayGameInfoData starts at Category.Non; InitOrganization swaps in a fresh one
            /// instead of clearing the fields.
            /// </summary>
            public Category category = Category.Non;
            /// <summary>
            /// Cast to int by GameResultClear into ORGEndRequest.contentCase.
            /// </summary>
            public WebApiManager.OrganizationLessonListResponse.ContentCase isOrgCase;
            public QuestionInfo questionInfo = new QuestionInfo();
            public MiddleItem middleItem;
            public SmallItem smallItem;
            public int lessonCount;
            public int unitCount;
            public int lptMode;
        }

        /// <summary>
        /// ゲーム用API情報
        /// </summary>
        public class ApiData
        {
            public int startNoticeFlg;
            public int loginBonusFlg;
            public int specialLoginBonusFlg;
            public string specialLoginBonusName;
            public int popupMessageFlg;
            public WebApiManager.HomeShopResponse ishomeShopDatas;
        }

        /// <summary>
        /// 団体ログイン画面で使う型をまとめたもの
        /// </summary>
        public static class Entity
        {
        }

        #endregion

        #region インスタンス

        /// <summary>
        /// Backing field for Instance; in this class it is set only by that getter.
        /// </summary>
        private static PlayData s_instance;

        /// <summary>
        /// インスタンス。無ければシーンをまたいで残るオブジェクトに作る
        /// </summary>
        public static PlayData Instance
        {
            get
            {
                // Unity's overloaded equality also reports a destroyed object as null, so a new
                // holder is built if the previous one was destroyed; its in-memory state starts
                // over while PlayerPrefs values remain.
                if (s_instance == null)
                {
                    GameObject obj = new GameObject("PlayData");
                    // Keeps the holder object alive across scene loads so every scene shares the
                    // same state.
                    DontDestroyOnLoad(obj);
                    s_instance = obj.AddComponent<PlayData>();
                }
                return s_instance;
            }
        }

        #endregion

        #region 保存される値

        /// <summary>
        /// PlayerPrefs key names; changing one makes the matching property read its default instead
        /// of the value already saved under the old key. String properties below store null as an
        /// empty string, and none of their setters call PlayerPrefs.Save.
        /// </summary>
        const string KEY_LOGIN_ID = "LoginId";
        const string KEY_LOGIN_STATUS = "LoginStatus";
        const string KEY_USER_CODE = "UserCode";
        const string KEY_USER_ID = "UserID";
        const string KEY_ORGANIZATION_CODE = "OrganizationCode";
        const string KEY_AFFILATION_CODE = "AffilationCode";
        const string KEY_IAP = "IAP";
        const string KEY_IAP_INIT_RUN = "IAPInitRun";
        const string KEY_IAP_RUN = "IAPRun";
        const string KEY_IAP_SIGNATURE = "IAPSignature";
        const string KEY_IAP_PAYLOAD = "IAPPayload";
        const string KEY_QR_LOGIN_ID = "QRCodeLoginID";
        const string KEY_LOGIN_ACCOUNT_TYPE = "LoginAccountType";
        const string KEY_GENERAL_MODE = "GeneralModeControlFlag";
        const string KEY_DELETE_QR = "DeleteQRCodeExecuteFlag";
        const string KEY_STORE_NO = "StoreNo";
        const string KEY_VOICE_SWITCHING = "VoiceRecognitionSwitchingEnabled";
        const string KEY_VOLUME_VOICE = "VolumeVoice";
        const string KEY_DATA_VERSION = "DataVersion";
        /// <summary>
        /// Prefix joined with a help number by GetHelpRedisplay and SetHelpRedisplay, giving one
        /// saved flag per help.
        /// </summary>
        const string KEY_HELP_REDISPLAY = "HelpRedisplay_";

        /// <summary>
        /// Booleans are saved as ints: any nonzero value reads as true, and the default is passed
        /// as 1 or 0 so a missing key yields def.
        /// </summary>
        static bool GetBool(string key, bool def = false)
        {
            return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
        }

        static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        /// <summary>ログインID</summary>
        public string LoginId { get { return PlayerPrefs.GetString(KEY_LOGIN_ID, ""); } set { PlayerPrefs.SetString(KEY_LOGIN_ID, value ?? ""); } }
        /// <summary>ログイン状態</summary>
        public bool LoginStatus { get { return GetBool(KEY_LOGIN_STATUS); } set { SetBool(KEY_LOGIN_STATUS, value); } }
        /// <summary>ユーザーコード</summary>
        public string UserCode { get { return PlayerPrefs.GetString(KEY_USER_CODE, ""); } set { PlayerPrefs.SetString(KEY_USER_CODE, value ?? ""); } }
        /// <summary>ユーザーID</summary>
        public int UserID { get { return PlayerPrefs.GetInt(KEY_USER_ID, 0); } set { PlayerPrefs.SetInt(KEY_USER_ID, value); } }
        /// <summary>団体コード</summary>
        public string OrganizationCode { get { return PlayerPrefs.GetString(KEY_ORGANIZATION_CODE, ""); } set { PlayerPrefs.SetString(KEY_ORGANIZATION_CODE, value ?? ""); } }
        /// <summary>所属コード</summary>
        public string affilationCode { get { return PlayerPrefs.GetString(KEY_AFFILATION_CODE, ""); } set { PlayerPrefs.SetString(KEY_AFFILATION_CODE, value ?? ""); } }
        /// <summary>課金済み</summary>
        public bool isIAP { get { return GetBool(KEY_IAP); } set { SetBool(KEY_IAP, value); } }
        /// <summary>課金初期化済み</summary>
        public bool isIAPInitRun { get { return GetBool(KEY_IAP_INIT_RUN); } set { SetBool(KEY_IAP_INIT_RUN, value); } }
        /// <summary>課金処理の進行状態</summary>
        public IAPRunStatus isIAPRun { get { return (IAPRunStatus)PlayerPrefs.GetInt(KEY_IAP_RUN, 0); } set { PlayerPrefs.SetInt(KEY_IAP_RUN, (int)value); } }
        /// <summary>レシートの署名</summary>
        public string isIAPSignature { get { return PlayerPrefs.GetString(KEY_IAP_SIGNATURE, ""); } set { PlayerPrefs.SetString(KEY_IAP_SIGNATURE, value ?? ""); } }
        /// <summary>レシート本体</summary>
        public string isIAPPayload { get { return PlayerPrefs.GetString(KEY_IAP_PAYLOAD, ""); } set { PlayerPrefs.SetString(KEY_IAP_PAYLOAD, value ?? ""); } }
        /// <summary>QRコードで読んだログインID</summary>
        public string isQRCodeLoginID { get { return PlayerPrefs.GetString(KEY_QR_LOGIN_ID, ""); } set { PlayerPrefs.SetString(KEY_QR_LOGIN_ID, value ?? ""); } }
        /// <summary>ログインアカウントの種類(LoginAccountTypeの名前)</summary>
        public string IsLoginAccountType { get { return PlayerPrefs.GetString(KEY_LOGIN_ACCOUNT_TYPE, LoginAccountType.None.ToString()); } set { PlayerPrefs.SetString(KEY_LOGIN_ACCOUNT_TYPE, value ?? ""); } }
        /// <summary>一般モード制御</summary>
        public bool GeneralModeControlFlag { get { return GetBool(KEY_GENERAL_MODE); } set { SetBool(KEY_GENERAL_MODE, value); } }
        /// <summary>QRコード削除実行済み</summary>
        public bool DeleteQRCodeExecuteFlag { get { return GetBool(KEY_DELETE_QR); } set { SetBool(KEY_DELETE_QR, value); } }
        /// <summary>ストア番号</summary>
        public int isStoreNo { get { return PlayerPrefs.GetInt(KEY_STORE_NO, 1); } set { PlayerPrefs.SetInt(KEY_STORE_NO, value); } }
        /// <summary>音声認識の自動切替</summary>
        public bool isVoiceRecognitionSwitchingEnabled { get { return GetBool(KEY_VOICE_SWITCHING); } set { SetBool(KEY_VOICE_SWITCHING, value); } }
        /// <summary>ボイス音量</summary>
        public float VolumeVoice { get { return PlayerPrefs.GetFloat(KEY_VOLUME_VOICE, 1.0f); } set { PlayerPrefs.SetFloat(KEY_VOLUME_VOICE, value); } }
        /// <summary>データバージョン</summary>
        public int DataVersion { get { return PlayerPrefs.GetInt(KEY_DATA_VERSION, 0); } set { PlayerPrefs.SetInt(KEY_DATA_VERSION, value); } }

        #endregion

        #region 状態

        public bool bLoginCheck;
        public string Nickname = "";
        public LanguageType Language = LanguageType.Japanese;
        /// <summary>
        /// Percent chance used by AddPhonemeCheck; 0 or less never sends and 100 or more always
        /// does.
        /// </summary>
        public int PhonemeSendProbability;
        public TttleSelectedPlayMode isTitleSelectedPlayMode = TttleSelectedPlayMode.None;
        public QRReaderController.ReadResult isQRReaderControllerReadResult;

        // 団体
        public bool isOrganization;
        /// <summary>
        /// InitOrganization resets the fields from isOrganization through
        /// isOrganizationLessonLists, except isisChildCheckEnabled and isOrgTextWaitDeltaTime,
        /// which keep their values.
        /// </summary>
        public int isOrganizationID;
        public int isAffiliationID;
        public int isTeachingMaterialsID;
        public int fontID;
        public int isOrganizationCount;
        public bool isOrgChild;
        public bool isisChildCheckEnabled;
        public float isOrgTextWaitDeltaTime;
        public WebApiManager.OrganizationLoginResponse isOrganizationLoginResponse;
        public WebApiManager.OrganizationLoginResponse2 isOrganizationLoginResponse2;
        public WebApiManager.OrganizationLessonListResponse.LessonList isOrganizationLessonLists;

        // ストア
        public string isStoreName = "";
        public int isStoreExtension;
        public int isStorePossession = 1;
        public SortType isSortType = SortType.DEFAULT;
        public ApiData isApiData = new ApiData();

        // 選択中の学習
        public int PlayGameId;
        /// <summary>
        /// GameResultClear reads PlayGameId, PlayGameInfo.isOrgCase and LPTMode to seed the new end
        /// requests, so these must be set before it is called.
        /// </summary>
        public PlayGameInfoData PlayGameInfo = new PlayGameInfoData();
        public Category SelectedCategory = Category.Non;
        public TrainingType SelectedTrainingType = TrainingType.Non;
        public SpeachTrainingType SelectedSpeachTrainingType = SpeachTrainingType.Repeat;
        public SayItMode SelectedSayItMode = SayItMode.Repeat;
        public SayItType SelectedSayItType = SayItType.WhatsThis;
        public RolePlayType SelectedRolePlayType = RolePlayType.Normal;
        public LPT LPTMode = LPT.Practice;
        public int SelectedStoryCharacter = 1;
        public int SelectedStudyChartContents;
        public int SelectedStudyChartSubContents;
        public Category isPageTop = Category.Non;
        public bool isPageTopORG;

        // 結果
        public GameResultData GameResult = new GameResultData();
        /// <summary>
        /// Mean of Pronunciation, Impression and Fluency as last computed by SetQuestResult; zeroed
        /// by GameResultClear.
        /// </summary>
        public float Score;
        public float Pronunciation;
        public float Impression;
        public float Fluency;
        public int QuestionCount;
        public int SwitchCount;
        public int MaxPointCount;
        public int SpeechCount;
        public int SkipPart;
        /// <summary>
        /// Set to null by InitOrganization; nothing else in this class assigns it.
        /// </summary>
        public StudyEnd StudyEnd;
        public MiniGameStart MiniGameStart = new MiniGameStart();
        public MiniGameEnd MiniGameEnd = new MiniGameEnd();
        /// <summary>
        /// Both end requests are replaced with new objects by GameResultClear, so anything holding
        /// an old reference adds to an object that is no longer stored here.
        /// </summary>
        public OrgEndRequest ORGEndRequest = new OrgEndRequest();
        public QuestEndRequest QuestEndRequest = new QuestEndRequest();
        public Statistics statistics = new Statistics();
        public List<Statistics> statisticsList = new List<Statistics>();

        // 音声
        public bool isVoiceText;
        public float isDescribeThePicturesAnswerWait = 1.0f;

        // デバッグ
        public bool isDebugBuild;
        public bool isConnectDebug;
        public bool isDebugEvalEdit;
        public bool isDebugMemory;
        /// <summary>
        /// Last and highest values seen by GetMemory; within this class the maximum is only ever
        /// raised.
        /// </summary>
        public long isDebugMemoryCunt;
        public long isDebugMemoryCuntMax;
        public int isDebugSayItAnswerCount = -1;
        public bool isQuestDebug;
        public bool isQuestRandomDebug;
        public bool isSayItDebug;
        public string questNameDebug = "";
        public ResultEffect isResultEffectDebug = ResultEffect.non;
        public bool DebugHiddenChoice;
        public float DebugPronunciation = 100.0f;
        public float DebugImpression = 100.0f;
        public float DebugFluency = 100.0f;

        /// <summary>
        /// Open and close callbacks stored by DebugJuliusVoiceLevelEdit, each call replacing the
        /// previous pair.
        /// </summary>
        UnityAction m_debugVoiceLevelOpen;
        UnityAction m_debugVoiceLevelClose;

        #endregion

        #region 静的な取得

        /// <summary>
        /// アプリのバージョン（整数）
        /// </summary>
        public static int GetVersion()
        {
            // Packs up to three dot-separated parts into one int, two decimal digits per part:
            // "1.2.3" gives 10203 and "2.10" gives 21000. A null version becomes "", which splits
            // into one empty part and yields 0.
            string[] parts = (Application.version ?? "").Split('.');
            int version = 0;
            for (int i = 0; i < 3; i++)
            {
                int value = 0;
                if (i < parts.Length)
                {
                    // A part that does not parse as an int counts as 0, since TryParse sets value
                    // to 0 on failure; parts after the third are ignored.
                    int.TryParse(parts[i], out value);
                }
                // A part of 100 or more carries into the place above: "1.100.0" gives 20000, the
                // same as "2.0.0".
                version = version * 100 + value;
            }
            return version;
        }

        /// <summary>
        /// プッシュ通知のトークン（通知は使わないので空）
        /// </summary>
        public static string GetPushToken()
        {
            return "";
        }

        /// <summary>
        /// Chromebook上で動いているか
        /// </summary>
        public static bool IsChromeBook()
        {
            return false;
        }

        /// <summary>
        /// Androidの団体利用か
        /// </summary>
        public static bool IsAndroidOrganization()
        {
            // Reading Instance here creates the PlayData object if it does not exist yet.
            return Application.platform == RuntimePlatform.Android && Instance.isOrganization;
        }

        /// <summary>登場キャラクターの表示名</summary>
        static readonly string[] CHARACTER_NAMES = { "Alicia", "Ralph", "Lindsey", "Daniel", "Ted", "Emmy" };

        /// <summary>
        /// シナリオ・モデルのキャラクター名を表示名にする（登場キャラクターはその名前、他は先頭だけ大文字）
        /// </summary>
        public static string GetCharName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }
            // Matching is by case-insensitive substring on the trimmed name, so any name that
            // contains a listed name anywhere maps to it, and the first listed name that matches
            // wins.
            string lower = name.Trim().ToLower();
            foreach (string charName in CHARACTER_NAMES)
            {
                if (lower.Contains(charName.ToLower()))
                {
                    return charName;
                }
            }
            // Other names come back with only the first character upper case and the rest lower
            // case, e.g. "  BIG CAT " gives "Big cat".
            return char.ToUpper(lower[0]) + lower.Substring(1);
        }

        /// <summary>
        /// Juliusの認識結果から文頭・文末・無音の記号を除いた発話文字列を作る
        /// </summary>
        public static string ConvertUserSpeekingConstString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            // Tokens are compared after ToUpper, so lower case forms such as "<s>" or "sil" are
            // dropped too.
            string[] consts = { "<S>", "</S>", "SIL", "SP", "[S]", "[/S]" };
            // Splits on spaces only, and RemoveEmptyEntries drops the gaps from repeated spaces,
            // so "<s> hello  sil world </s>" becomes "hello world".
            var words = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(w => !consts.Contains(w.ToUpper()));
            return string.Join(" ", words).Trim();
        }

        #endregion

        #region 処理

        /// <summary>
        /// サンプル音声の話者
        /// </summary>
        public string GetSampleVoiceActor()
        {
            return "kate";
        }

        /// <summary>
        /// 使用メモリ量
        /// </summary>
        public long GetMemory()
        {
            // Asks for the managed heap size without forcing a collection, then records it as the
            // current value and raises the running maximum when it is exceeded.
            long memory = GC.GetTotalMemory(false);
            isDebugMemoryCunt = memory;
            if (memory > isDebugMemoryCuntMax)
            {
                isDebugMemoryCuntMax = memory;
            }
            return memory;
        }

        /// <summary>
        /// 音声レベル調整（デバッグ）の開閉時の処理を登録
        /// </summary>
        public void DebugJuliusVoiceLevelEdit(UnityAction openAction, UnityAction closeAction)
        {
            m_debugVoiceLevelOpen = openAction;
            m_debugVoiceLevelClose = closeAction;
        }

        /// <summary>
        /// プレイ結果を初期化
        /// </summary>
        public void GameResultClear()
        {
            // Replaces GameResult with a new object rather than clearing its lists, and resets the
            // shared ScoreManager whose accumulated values SetQuestResult reads back.
            GameResult = new GameResultData();
            ScoreManager.GetInstance().Initialize();
            Score = 0;
            Pronunciation = 0;
            Impression = 0;
            Fluency = 0;
            QuestionCount = 0;
            SwitchCount = 0;
            MaxPointCount = 0;
            SpeechCount = 0;
            SkipPart = 0;
            // The end requests are rebuilt first and seeded after, so per-play lists and
            // minigameTotalTime start empty and zero while the content ID, case and LPT mode come
            // from the current selection.
            ORGEndRequest = new OrgEndRequest();
            QuestEndRequest = new QuestEndRequest();
            ORGEndRequest.contentID = PlayGameId;
            ORGEndRequest.contentCase = (int)PlayGameInfo.isOrgCase;
            QuestEndRequest.id = PlayGameId;
            QuestEndRequest.lpt = (int)LPTMode;
        }

        /// <summary>
        /// 1問の判定結果を登録し、ここまでの平均からScoreを出す
        /// </summary>
        /// <param name="pronunciation">発音</param>
        /// <param name="impression">印象</param>
        /// <param name="fluency">流暢さ</param>
        /// <param name="point">会話ポイント</param>
        public void SetQuestResult(float pronunciation, float impression, float fluency, int point)
        {
            // Feeds the values into the shared ScoreManager and reads back its combined values
            // instead of using the arguments directly, so the results depend on every call since
            // the last GameResultClear.
            ScoreManager score = ScoreManager.GetInstance();
            score.SetPronunciation(pronunciation);
            score.SetImpression(impression);
            score.SetFluency(fluency);
            // The conversation point is divided by 100.0f, a float, so 75 becomes 0.75; integer
            // division would give 0.
            score.SetProper(point / 100.0f);

            Pronunciation = score.GetPronunciation();
            Impression = score.GetImpression();
            Fluency = score.GetFluency();
            // The talk score from SetProper is not part of Score: read-back values of 80, 70 and
            // 90 give 80.
            Score = (Pronunciation + Impression + Fluency) / 3.0f;

            // Overwritten on each call, so the request carries the values after the latest
            // question.
            QuestEndRequest.pronunciationEval = Pronunciation;
            QuestEndRequest.impressionEval = Impression;
            QuestEndRequest.fluencyEval = Fluency;
            QuestEndRequest.talkEval = score.GetProper();
        }

        /// <summary>
        /// 今回のプレイで音素情報を送るか（PhonemeSendProbability%の確率）
        /// </summary>
        public bool AddPhonemeCheck()
        {
            // The bounds are checked first so 0 and 100 give fixed answers without drawing a
            // random number.
            if (PhonemeSendProbability <= 0)
            {
                return false;
            }
            if (PhonemeSendProbability >= 100)
            {
                return true;
            }
            // The int overload of Random.Range excludes its upper bound, giving 0 to 99; with a
            // probability of 30, draws 0 to 29 return true, 30 out of 100.
            return UnityEngine.Random.Range(0, 100) < PhonemeSendProbability;
        }

        /// <summary>
        /// 音素の判定結果を送信データに追加
        /// </summary>
        public void AddPhonemeInfo(PhonemeInfo info)
        {
            // A null info is ignored rather than added to either list.
            if (info == null)
            {
                return;
            }
            // The same object goes into both end requests, so later changes to it show up in each.
            ORGEndRequest.phonemeInfo.Add(info);
            QuestEndRequest.phonemeInfo.Add(info);
        }

        /// <summary>
        /// 同じパートで前に間違えていた音素情報を探す
        /// </summary>
        public PhonemeInfo CheckMistakeInfo(List<PhonemeInfo> list, int part)
        {
            if (list == null)
            {
                return null;
            }
            // Returns the first entry in list order with the given part that is marked not
            // correct, or null when none matches or the list is null.
            return list.FirstOrDefault(x => x.part == part && !x.isCorrect);
        }

        /// <summary>
        /// 団体向け：1問の回答を送信データに追加
        /// </summary>
        public void AddORGQuestionInfo(int result, string questionText, string answerTextEn, string answerText, string juliusText, int speakID)
        {
            OrgQuestionInfo info = new OrgQuestionInfo();
            // Numbered one past the list's current length, which also counts entries added by
            // AddORGameInfo2 with their own numbers; e.g. after two entries this one is 3. time
            // stays 0.
            info.no = ORGEndRequest.questionInfo.Count + 1;
            info.result = result;
            info.questionText = questionText;
            info.correctText = answerTextEn;
            info.answerText = answerText;
            info.juliusText = juliusText;
            info.speakID = speakID;
            ORGEndRequest.questionInfo.Add(info);
        }

        /// <summary>
        /// ミニゲームの1問の結果を追加
        /// </summary>
        public void AddGameInfo(OrgGame game)
        {
            // Adds only to QuestEndRequest, while AddORGameInfo adds only to ORGEndRequest; unlike
            // AddPhonemeInfo neither writes both, and a null game is added as is.
            QuestEndRequest.gameInfo.Add(game);
        }

        /// <summary>
        /// 団体向け：ミニゲームの1問の結果を追加
        /// </summary>
        public void AddORGameInfo(OrgGame game)
        {
            ORGEndRequest.gameInfo.Add(game);
        }

        /// <summary>
        /// 団体向け：ミニゲームの1問の回答を問題情報として追加
        /// </summary>
        public void AddORGameInfo2(int no, int count, int time, string questionText, string answerTextEn, string answerText)
        {
            // Uses the caller's number instead of counting, stores the correct count as result,
            // and copies the answer text into juliusText as well.
            OrgQuestionInfo info = new OrgQuestionInfo();
            info.no = no;
            info.result = count;
            info.time = time;
            info.questionText = questionText;
            info.correctText = answerTextEn;
            info.answerText = answerText;
            info.juliusText = answerText;
            ORGEndRequest.questionInfo.Add(info);
        }

        /// <summary>
        /// ミニゲームの合計時間(ミリ秒)を加算
        /// </summary>
        public void AddMinigameTotalTime(int time)
        {
            // Accumulates across calls until GameResultClear builds a new request, which starts
            // the total at 0.
            ORGEndRequest.minigameTotalTime += time;
        }

        /// <summary>
        /// スタミナの計算（サーバー値をそのまま使うので、ここでは時刻だけ記録）
        /// </summary>
        public void StaminaCalculation()
        {
            m_staminaTime = DateTime.Now;
        }
        DateTime m_staminaTime;

        /// <summary>
        /// 団体ログインの状態を消す（タイトルに戻る時）
        /// </summary>
        public void InitOrganization()
        {
            // Resets only in-memory organization and selection state; PlayerPrefs values such as
            // LoginId, OrganizationCode and affilationCode, and the current results, are left as
            // they are.
            isOrganization = false;
            isOrganizationID = 0;
            isAffiliationID = 0;
            isTeachingMaterialsID = 0;
            fontID = 0;
            isOrganizationCount = 0;
            isOrgChild = false;
            isOrganizationLoginResponse = null;
            isOrganizationLoginResponse2 = null;
            isOrganizationLessonLists = null;
            isQRReaderControllerReadResult = null;
            isPageTop = Category.Non;
            isPageTopORG = false;
            PlayGameId = 0;
            PlayGameInfo = new PlayGameInfoData();
            StudyEnd = null;
        }

        /// <summary>
        /// サーバーから返ったユーザー情報を反映
        /// </summary>
        public void ResponseDataToPlayData(UserInfo userInfo)
        {
            if (userInfo == null)
            {
                return;
            }
            // A userId of 0 is treated as absent and keeps the saved ID; a null name keeps the
            // nickname, while an empty name replaces it.
            if (userInfo.userId != 0)
            {
                UserID = userInfo.userId;
            }
            if (userInfo.name != null)
            {
                Nickname = userInfo.name;
            }
            // isIAP is always overwritten and written to PlayerPrefs, and isVoiceText is set to
            // the same value.
            isIAP = userInfo.isIAP;
            isVoiceText = userInfo.isIAP;
        }

        /// <summary>
        /// ヘルプを表示済みか（表示済みなら自動では出さない）
        /// </summary>
        public bool GetHelpRedisplay(int helpType)
        {
            // The key is the prefix plus the number, e.g. Mic (2) reads "HelpRedisplay_2"; a help
            // never recorded reads false.
            return GetBool(KEY_HELP_REDISPLAY + helpType);
        }

        /// <summary>
        /// ヘルプを表示済みにする
        /// </summary>
        public void SetHelpRedisplay(int helpType, bool value)
        {
            SetBool(KEY_HELP_REDISPLAY + helpType, value);
            // Saves to disk at once, unlike the other setters in this class, so the shown flag
            // outlives an abrupt exit.
            PlayerPrefs.Save();
        }

        #endregion
    }
}
