/*
 * Client for the game server's JSON API. A lazily created singleton holds the session id. Every
 * endpoint method is a coroutine that builds a body with Body or JsonUtility.ToJson and delegates
 * to Post, which sends it, waits frame by frame, then calls either onSuccess with the typed
 * response and connection details, or onError. The two organization login sequences capture the
 * outcome themselves, store the session id that later requests send as a header, and publish the
 * response on PlayData. Callers must run these methods with StartCoroutine or yield them from
 * another coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using BestHTTP;
using Project.Home;

namespace Project.Common
{
    /// <summary>
    /// ゲームサーバーとの通信
    /// 各APIはコルーチンで、JSONをPOSTして応答を待ち、成功時は応答クラス、失敗時はErrorをコールバックに返す。
    /// 応答のresponseCodeが0以外の場合もErrorとして返す。
    /// </summary>
    public class WebApiManager
    {
        /// <summary>
        /// サーバーのアドレス（環境変数 GAME_SERVER_URL で変更できる）
        /// </summary>
        public static string ServerUrl = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
            ? "http://127.0.0.1:8765/"
            : Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        /// <summary>
        /// Created on first use of Instance; as a plain class it needs no GameObject.
        /// </summary>
        private static WebApiManager s_instance;

        public static WebApiManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new WebApiManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// ログインで受け取ったセッションID（以降の通信のヘッダーで送る）
        /// </summary>
        public string sessionId = "";

        //=================================================
        // 共通
        //=================================================

        /// <summary>
        /// 通信情報
        /// </summary>
        public class ApiConnection
        {
            /// <summary>
            /// Passed only to onSuccess, by which point url, statusCode and text are all set.
            /// </summary>
            public string url;
            public int statusCode;
            public string text;
        }

        /// <summary>
        /// 通信エラー
        /// </summary>
        public class Error
        {
            /// <summary>
            /// エラー時にアプリが取る動作
            /// </summary>
            public enum ClientBehavior
            {
                /// <summary>
                /// Post casts ResponseBase.clientBehavior straight to this enum, so these numbers
                /// must equal the server's; other numbers pass through as unnamed values.
                /// </summary>
                None = 0,
                Title = 1,
            }

            /// <summary>
            /// Holds the server's responseCode, the HTTP status code, or "-1" when no response or
            /// no parsable body arrived, always as a string.
            /// </summary>
            public string errorCode;
            public string errorMessage;
            public ClientBehavior isClientBehavior;

            public Error(string code, string message, ClientBehavior behavior)
            {
                errorCode = code;
                errorMessage = message;
                isClientBehavior = behavior;
            }
        }

        /// <summary>
        /// 全ての応答に共通の項目
        /// </summary>
        [Serializable]
        public class ResponseBase
        {
            /// <summary>
            /// Zero means success; any other value makes Post report an Error built from
            /// errorMessage and clientBehavior.
            /// </summary>
            public int responseCode;
            public string errorMessage;
            public int clientBehavior;
        }

        /// <summary>
        /// ネットワークに接続できるか
        /// </summary>
        public bool IsNetworkReachable()
        {
            // Reports only whether a network route is available, not whether the server answers.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// JSONをPOSTして応答を待つ
        /// </summary>
        private IEnumerator Post<T>(string path, string body, UnityAction<T, ApiConnection> onSuccess, UnityAction<Error> onError) where T : ResponseBase
        {
            ApiConnection connection = new ApiConnection();
            // Trailing slashes are trimmed and each path starts with '/', so a base with or
            // without a final slash yields exactly one slash before the path.
            connection.url = ServerUrl.TrimEnd('/') + path;

            bool done = false;
            // The callback only raises the flag; the response is read from request.Response after
            // the wait loop finishes.
            HTTPRequest request = new HTTPRequest(new Uri(connection.url), HTTPMethods.Post, (HTTPRequest req, HTTPResponse res) => { done = true; });
            request.AddHeader("Content-Type", "application/json");
            if (!string.IsNullOrEmpty(sessionId))
            {
                // Sent only once a login sequence has stored a session id; earlier calls go
                // without the header.
                request.AddHeader("sessionId", sessionId);
            }
            request.RawData = Encoding.UTF8.GetBytes(body);
            request.Send();

            // Polls once per frame, and the coroutine stays here until the HTTP client invokes the
            // callback.
            while (!done)
            {
                yield return null;
            }

            HTTPResponse response = request.Response;
            // Covers both the case where no response arrived and a response whose status the HTTP
            // library does not count as success.
            if (response == null || !response.IsSuccess)
            {
                // Status 0 means no response and is reported as code "-1"; for example, an HTTP
                // 500 gives code "500" with the generic network message.
                connection.statusCode = response == null ? 0 : response.StatusCode;
                Debug.Log("WebApi " + path + " failed: " + connection.statusCode);
                // The text shown comes from MultilingualString's network error entry rather than
                // from the server, and the behaviour is None rather than Title.
                onError(new Error(connection.statusCode == 0 ? "-1" : connection.statusCode.ToString(),
                    MultilingualString.GetString(MultilingualString.StringType.error_network), Error.ClientBehavior.None));
                yield break;
            }

            connection.statusCode = response.StatusCode;
            connection.text = response.DataAsText;

            // Parsed first as the base type to read only the shared header; the full typed parse
            // waits until the header reports success.
            ResponseBase head = JsonUtility.FromJson<ResponseBase>(connection.text);
            if (head == null)
            {
                // A body that parses to null is handled like a network failure, with code "-1".
                onError(new Error("-1", MultilingualString.GetString(MultilingualString.StringType.error_network), Error.ClientBehavior.None));
                yield break;
            }
            // For example, responseCode 12 with clientBehavior 1 becomes Error("12", the server's
            // message, Title).
            if (head.responseCode != 0)
            {
                onError(new Error(head.responseCode.ToString(), head.errorMessage, (Error.ClientBehavior)head.clientBehavior));
                yield break;
            }

            // The same text is parsed again into T, so the result holds both the header fields and
            // the endpoint-specific fields.
            onSuccess(JsonUtility.FromJson<T>(connection.text), connection);
        }

        /// <summary>
        /// 名前と値の組からJSONの送信データを作る（文字列・数値・真偽値・JsonUtilityで書けるクラス）
        /// </summary>
        private static string Body(params object[] nameValues)
        {
            // Builds a flat JSON object from alternating name and value arguments; for example,
            // Body("unitId", 5) gives {"unitId":5}, and Body() gives {}.
            StringBuilder sb = new StringBuilder("{");
            // The i + 1 bound stops before an unpaired last argument, which is ignored.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                // Names must be strings; the cast throws for any other type.
                sb.Append(Quote((string)nameValues[i])).Append(':');
                object value = nameValues[i + 1];
                if (value == null)
                {
                    // A null value becomes the JSON literal null, not an empty string.
                    sb.Append("null");
                }
                else if (value is string)
                {
                    // Strings go through Quote, so embedded quotes and control characters stay
                    // valid JSON.
                    sb.Append(Quote((string)value));
                }
                else if (value is bool)
                {
                    // Booleans are written as lowercase JSON literals, whereas bool.ToString would
                    // give "True".
                    sb.Append((bool)value ? "true" : "false");
                }
                else if (value is int || value is long || value is float || value is double)
                {
                    // Invariant culture keeps the decimal point a dot, so 1.5 stays 1.5 even where
                    // the device culture writes 1,5.
                    sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
                else
                {
                    // Any other object is serialized by JsonUtility and embedded as a nested
                    // object, as MiniGameEnd does with its request.
                    sb.Append(JsonUtility.ToJson(value));
                }
            }
            return sb.Append('}').ToString();
        }

        /// <summary>
        /// Wraps text in double quotes, using short escapes for quote, backslash, newline, carriage
        /// return and tab.
        /// </summary>
        private static string Quote(string text)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        //=================================================
        // 認証
        //=================================================

        [Serializable]
        public class AuthLoginResponse : ResponseBase
        {
            public int userId;
            /// <summary>
            /// Handed to onSuccess only; AuthLogin does not copy it into WebApiManager.sessionId,
            /// unlike the organization login sequences.
            /// </summary>
            public string sessionId;
            public string isName;
            public int phonemeSendProbability;
            public int iapStatus;

            /// <summary>
            /// 課金済みか
            /// </summary>
            public bool GetIAP()
            {
                // Only the value 1 counts as purchased; any other status returns false, including
                // 0 when the key is absent from the JSON.
                return iapStatus == 1;
            }
        }

        /// <summary>
        /// Posts loginId, version, dataVersion and languageSetting to /auth/login, with the numbers
        /// as JSON numbers and the strings quoted.
        /// </summary>
        public IEnumerator AuthLogin(string loginId, int version, int dataVersion, string languageSetting,
            UnityAction<AuthLoginResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<AuthLoginResponse>("/auth/login",
                Body("loginId", loginId, "version", version, "dataVersion", dataVersion, "languageSetting", languageSetting),
                onSuccess, onError);
        }

        [Serializable]
        public class AuthMigrationResponse : ResponseBase
        {
            public string newLoginId;
        }

        /// <summary>
        /// Sends the user code and password as JSON string fields; on success, the response carries
        /// newLoginId.
        /// </summary>
        public IEnumerator AuthMigration(string userCode, string password,
            UnityAction<AuthMigrationResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<AuthMigrationResponse>("/auth/migration",
                Body("userCode", userCode, "password", password),
                onSuccess, onError);
        }

        [Serializable]
        public class ProfileChangeNameResponse : ResponseBase
        {
        }

        /// <summary>
        /// Posts the new name; the response type adds no fields, so success means only that
        /// responseCode was 0.
        /// </summary>
        public IEnumerator ProfileChangeName(string name,
            UnityAction<ProfileChangeNameResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<ProfileChangeNameResponse>("/profile/changename", Body("name", name), onSuccess, onError);
        }

        [Serializable]
        public class SettingLoadResponse : ResponseBase
        {
            public string name;
        }

        /// <summary>
        /// Sends the empty object {}, so apart from the path, only the sessionId header, if set,
        /// goes with the request.
        /// </summary>
        public IEnumerator SettingLoad(UnityAction<SettingLoadResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<SettingLoadResponse>("/setting/load", Body(), onSuccess, onError);
        }

        [Serializable]
        public class NoticeListResponse : ResponseBase
        {
            public List<News> newsList = new List<News>();
        }

        /// <summary>
        /// Uses the same empty-body pattern as SettingLoad; the notices arrive in newsList.
        /// </summary>
        public IEnumerator NoticeList(UnityAction<NoticeListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<NoticeListResponse>("/notice/list", Body(), onSuccess, onError);
        }

        //=================================================
        // 団体
        //=================================================

        [Serializable]
        public class OrganizationConfirmResponse : ResponseBase
        {
            public string organizationName;
            public string affiliationName;
        }

        /// <summary>
        /// Posts the organization code, affiliation code and login id; on success, the response
        /// carries organizationName and affiliationName.
        /// </summary>
        public IEnumerator OrganizationConfirm(string organizationCode, string affiliationCode, string loginId,
            UnityAction<OrganizationConfirmResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationConfirmResponse>("/organization/confirm",
                Body("organizationCode", organizationCode, "affiliationCode", affiliationCode, "loginId", loginId),
                onSuccess, onError);
        }

        [Serializable]
        public class OrganizationRegistResponse : ResponseBase
        {
            public bool isSaveLoginId;
            public string loginId;
            public int userId;
            public string usercode;
        }

        /// <summary>
        /// Body keys are written exactly as given here, so this spelling is what the server
        /// receives for all six fields.
        /// </summary>
        public IEnumerator OrganizationRegist(int version, int dataVersion, string pushToken,
            string organizationCode, string affiliationCode, string loginId,
            UnityAction<OrganizationRegistResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationRegistResponse>("/organization/regist",
                Body("version", version, "dataVersion", dataVersion, "pushToken", pushToken,
                    "organizationCode", organizationCode, "affiliationCode", affiliationCode, "loginId", loginId),
                onSuccess, onError);
        }

        [Serializable]
        public class OrganizationDeleteNotifyResponse : ResponseBase
        {
        }

        /// <summary>
        /// Posts the organization code, login id, versions and push token without an affiliation
        /// code; the empty response type means success carries no data.
        /// </summary>
        public IEnumerator OrganizationDeleteNotify(string organizationCode, string loginId, int version, int dataVersion, string pushToken,
            UnityAction<OrganizationDeleteNotifyResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationDeleteNotifyResponse>("/organization/deletenotify",
                Body("organizationCode", organizationCode, "loginId", loginId, "version", version, "dataVersion", dataVersion, "pushToken", pushToken),
                onSuccess, onError);
        }

        [Serializable]
        public class OrganizationLoginResponse : ResponseBase
        {
            [Serializable]
            public class AffiliationClass
            {
                public int affiliationID;
                public string affiliationName;
                public int teachingMaterialsId;
                public int fontId;
            }

            /// <summary>アプリの更新が必要（ストアへ）</summary>
            public bool isAppUpdate;
            public int userId;
            public string sessionId;
            public string isName;
            public int organizationID;
            public string organizationName;
            public int affiliationID;
            public string affiliationName;
            public int teachingMaterialsId;
            public int generalModeControlFlag;
            public int phonemeSendProbability;
            /// <summary>
            /// JsonUtility fills this list from the JSON array whose key equals the field name
            /// isAffiliations.
            /// </summary>
            public List<AffiliationClass> isAffiliations = new List<AffiliationClass>();
        }

        /// <summary>
        /// Same shape as OrganizationLoginResponse plus userCode, with affiliation entries that
        /// also carry their own organization id and name.
        /// </summary>
        [Serializable]
        public class OrganizationLoginResponse2 : ResponseBase
        {
            [Serializable]
            public class AffiliationClass2
            {
                /// <summary>
                /// Unlike the neighbouring fields, these two keys start upper-case; JsonUtility
                /// matches keys to field names exactly, so the spelling must follow the JSON.
                /// </summary>
                public int OrganizationID;
                public string OrganizationName;
                public int affiliationID;
                public string affiliationName;
                public int teachingMaterialsId;
                public int fontId;
            }

            public bool isAppUpdate;
            public int userId;
            public string userCode;
            public string sessionId;
            public string isName;
            public int organizationID;
            public string organizationName;
            public int affiliationID;
            public string affiliationName;
            public int teachingMaterialsId;
            public int generalModeControlFlag;
            public int phonemeSendProbability;
            public List<AffiliationClass2> isAffiliations = new List<AffiliationClass2>();
        }

        /// <summary>
        /// 団体ログイン（団体コード＋ログインID）
        /// 成功時は応答をPlayDataに置く。アプリの更新が必要な時はtoStore、失敗時はエラーコードをonErrorに返す。
        /// </summary>
        public IEnumerator OrganizationLoginSequence(string organizationCode, string loginId, UnityAction toStore, UnityAction<string> onError)
        {
            OrganizationLoginResponse response = null;
            Error error = null;
            // Cleared before the request, so a failed or update-required login leaves no earlier
            // response on PlayData.
            PlayData.Instance.isOrganizationLoginResponse = null;

            // Captures the outcome into the locals instead of forwarding callbacks, so the steps
            // after the request run inside this coroutine.
            yield return Post<OrganizationLoginResponse>("/organization/login",
                Body("organizationCode", organizationCode, "loginId", loginId,
                    "version", PlayData.GetVersion(), "dataVersion", PlayData.Instance.DataVersion, "pushToken", PlayData.GetPushToken()),
                (OrganizationLoginResponse res, ApiConnection con) => { response = res; },
                (Error err) => { error = err; });

            // Only the error code string reaches the caller; the message and client behaviour are
            // not passed on.
            if (error != null)
            {
                onError(error.errorCode);
                yield break;
            }
            // An update-required login stops before sessionId is stored, so later requests keep
            // whatever header was set before.
            if (response.isAppUpdate)
            {
                toStore();
                yield break;
            }
            // From here on, every Post sends this id in the sessionId header, replacing any
            // earlier one.
            sessionId = response.sessionId;
            PlayData.Instance.isOrganizationLoginResponse = response;
        }

        /// <summary>
        /// 団体ログイン（ログインIDのみ。所属する団体・クラスの一覧が返る）
        /// </summary>
        public IEnumerator OrganizationLoginSequence2(string loginId, UnityAction toStore, UnityAction<string> onError)
        {
            // Follows the same clear, request, check and store steps as OrganizationLoginSequence,
            // against /organization/login2 and PlayData's second response slot.
            OrganizationLoginResponse2 response = null;
            Error error = null;
            PlayData.Instance.isOrganizationLoginResponse2 = null;

            yield return Post<OrganizationLoginResponse2>("/organization/login2",
                Body("loginId", loginId,
                    "version", PlayData.GetVersion(), "dataVersion", PlayData.Instance.DataVersion, "pushToken", PlayData.GetPushToken()),
                (OrganizationLoginResponse2 res, ApiConnection con) => { response = res; },
                (Error err) => { error = err; });

            if (error != null)
            {
                onError(error.errorCode);
                yield break;
            }
            if (response.isAppUpdate)
            {
                toStore();
                yield break;
            }
            sessionId = response.sessionId;
            PlayData.Instance.isOrganizationLoginResponse2 = response;
        }

        [Serializable]
        public class OrganizationUnitListResponse : ResponseBase
        {
            [Serializable]
            public class UnitList
            {
                public int unitId;
                public string unitTitle;
                public string unitSubTitle;
            }

            [Serializable]
            public class NotificationData
            {
                public int Type;
                public string Title;
                public string Body;
                public string DataTime;
            }

            public int childrenFlg;
            public int contentsFlg;
            public bool newInfo;
            public int nextClassScheduleUnitID;
            public int nextClassScheduleLessonID;
            public List<UnitList> unitLists = new List<UnitList>();
            public List<NotificationData> notificationDatas = new List<NotificationData>();
        }

        /// <summary>
        /// Posts affiliationID, param and organizationID to /organization/unitlist2; the response
        /// carries units, notifications, and the next scheduled unit and lesson ids.
        /// </summary>
        public IEnumerator OrganizationUnitList2(int affiliationID, int param, int organizationID,
            UnityAction<OrganizationUnitListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationUnitListResponse>("/organization/unitlist2",
                Body("affiliationID", affiliationID, "param", param, "organizationID", organizationID),
                onSuccess, onError);
        }

        [Serializable]
        public class OrganizationLessonListResponse : ResponseBase
        {
            /// <summary>
            /// コンテンツの種類（百の位が分類、下2桁が通し番号）
            /// </summary>
            public enum ContentCase
            {
                /// <summary>
                /// For example, PRONUNCIATION = 506 has hundreds digit 5, shared by PICTURE through
                /// TOEICQUIZ2, while the low two digits run 01 to 16 across the whole enum.
                /// </summary>
                Non = 0,
                SIMULATION = 101,
                INTRODUCTION = 302,
                READING = 403,
                PICTURE = 504,
                NUMBER = 505,
                PRONUNCIATION = 506,
                GIVEEXAMPLE = 507,
                TRANSLATION_Words = 508,
                TRANSLATION_Sentences = 509,
                TOEICQUIZ1 = 510,
                TOEICQUIZ2 = 511,
                ROLEPLAYING = 612,
                INTERVIEW = 613,
                SENTENCESCRAMBLE = 714,
                PHONICSFESTIVAL = 715,
                LIGHTNING = 716,
            }

            [Serializable]
            public class ContentList
            {
                /// <summary>
                /// Holds a ContentCase value as a plain int, because the JSON carries numbers.
                /// </summary>
                public int contentCase;
                public int contentID;
                public string title;
                public int mode;
                public int lpt;
                public int status;
            }

            [Serializable]
            public class LessonList
            {
                public int lessonNo;
                public string title;
                public int progressMolecule;
                public int progressDenominator;
                public List<ContentList> contens = new List<ContentList>();
            }

            public int childrenFlg;
            public List<LessonList> lists = new List<LessonList>();
        }

        /// <summary>
        /// Posts a single unitId; the response groups ContentList entries under each lesson.
        /// </summary>
        public IEnumerator OrganizationLessonList(int unitId,
            UnityAction<OrganizationLessonListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationLessonListResponse>("/organization/lessonlist", Body("unitId", unitId), onSuccess, onError);
        }

        [Serializable]
        public class OrganizationStartResponse : ResponseBase
        {
            public bool isKJE;
        }

        /// <summary>
        /// Posts the content case and id; the response carries only the isKJE flag besides the
        /// shared header.
        /// </summary>
        public IEnumerator OrganizationStart(int contentCase, int contentID,
            UnityAction<OrganizationStartResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationStartResponse>("/organization/start",
                Body("contentCase", contentCase, "contentID", contentID), onSuccess, onError);
        }

        [Serializable]
        public class OrganizationEndResponse : ResponseBase
        {
            public StudyEnd studyEnd;
        }

        /// <summary>
        /// Serializes the whole OrgEndRequest with JsonUtility instead of Body, so that class's
        /// public fields become the body keys.
        /// </summary>
        public IEnumerator OrganizationEnd(OrgEndRequest request,
            UnityAction<OrganizationEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<OrganizationEndResponse>("/organization/end", JsonUtility.ToJson(request), onSuccess, onError);
        }

        //=================================================
        // 学習（クエスト・ストーリー・トレーニング・ミニゲーム）
        //=================================================

        /// <summary>
        /// 学習終了の応答
        /// </summary>
        [Serializable]
        public class StudyEndResponse : ResponseBase
        {
            /// <summary>
            /// Shared by the story, Say It, roleplay and mini-game end calls; the result is nested
            /// under studyEnd.
            /// </summary>
            public StudyEnd studyEnd;
        }

        /// <summary>
        /// リタイアの応答
        /// </summary>
        [Serializable]
        public class RetireResponse : ResponseBase
        {
            /// <summary>
            /// Shared by the story, Say It, roleplay and mini-game retire calls.
            /// </summary>
            public UserInfo responseUserInfo;
        }

        [Serializable]
        public class StoryEpisodeListResponse : ResponseBase
        {
            public List<EpisodeInfo> episodeList = new List<EpisodeInfo>();
        }

        /// <summary>
        /// Empty body; the episodes come back in episodeList.
        /// </summary>
        public IEnumerator StoryEpisodeList(UnityAction<StoryEpisodeListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StoryEpisodeListResponse>("/story/episodelist", Body(), onSuccess, onError);
        }

        /// <summary>
        /// The story, Say It and roleplay end calls post the same QuestEndRequest JSON to different
        /// paths and share StudyEndResponse.
        /// </summary>
        public IEnumerator StoryEnd(QuestEndRequest request, UnityAction<StudyEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyEndResponse>("/story/end", JsonUtility.ToJson(request), onSuccess, onError);
        }

        /// <summary>
        /// The retire calls likewise post RetireRequest JSON unchanged and differ only in path.
        /// </summary>
        public IEnumerator StoryRetire(RetireRequest request, UnityAction<RetireResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<RetireResponse>("/story/retire", JsonUtility.ToJson(request), onSuccess, onError);
        }

        /// <summary>
        /// Same request and response as StoryEnd, at the Say It path.
        /// </summary>
        public IEnumerator SayItEnd(QuestEndRequest request, UnityAction<StudyEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyEndResponse>("/sayit/end", JsonUtility.ToJson(request), onSuccess, onError);
        }

        public IEnumerator SayItRetire(RetireRequest request, UnityAction<RetireResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<RetireResponse>("/sayit/retire", JsonUtility.ToJson(request), onSuccess, onError);
        }

        /// <summary>
        /// Same request and response as StoryEnd, at the roleplay path.
        /// </summary>
        public IEnumerator RoleplayEnd(QuestEndRequest request, UnityAction<StudyEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyEndResponse>("/roleplay/end", JsonUtility.ToJson(request), onSuccess, onError);
        }

        public IEnumerator RoleplayRetire(RetireRequest request, UnityAction<RetireResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<RetireResponse>("/roleplay/retire", JsonUtility.ToJson(request), onSuccess, onError);
        }

        /// <summary>
        /// Unlike the other end calls, this wraps the request in an object next to totalScore
        /// instead of sending it as the whole body.
        /// </summary>
        public IEnumerator MiniGameEnd(QuestEndRequest request, int totalScore, UnityAction<StudyEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            // For example, totalScore 120 gives {"totalScore":120,"request":{…}}, where the inner
            // object is JsonUtility's output for the request.
            yield return Post<StudyEndResponse>("/minigame/end",
                Body("totalScore", totalScore, "request", request), onSuccess, onError);
        }

        public IEnumerator MiniGameRetire(RetireRequest request, UnityAction<RetireResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<RetireResponse>("/minigame/retire", JsonUtility.ToJson(request), onSuccess, onError);
        }

        //=================================================
        // コラボ
        //=================================================

        [Serializable]
        public class CollaborationCollabolistResponse : ResponseBase
        {
            public List<PlaceInfo> placeLists = new List<PlaceInfo>();
        }

        /// <summary>
        /// Posts a genre number and receives the matching places in placeLists.
        /// </summary>
        public IEnumerator CollaborationCollabolist(int genre,
            UnityAction<CollaborationCollabolistResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<CollaborationCollabolistResponse>("/collaboration/collabolist", Body("genre", genre), onSuccess, onError);
        }

        [Serializable]
        public class CollaborationTopiclistResponse : ResponseBase
        {
            public List<TopicInfo> topicLists = new List<TopicInfo>();
        }

        /// <summary>
        /// Posts a collaboration id; the topics for it return in topicLists.
        /// </summary>
        public IEnumerator CollaborationTopiclist(int collaboId,
            UnityAction<CollaborationTopiclistResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<CollaborationTopiclistResponse>("/collaboration/topiclist", Body("collaboId", collaboId), onSuccess, onError);
        }

        [Serializable]
        public class CollaborationStartResponse : ResponseBase
        {
            public bool isKJE;
        }

        /// <summary>
        /// Posts the quest id; as with OrganizationStart, the response carries only isKJE.
        /// </summary>
        public IEnumerator CollaborationStart(int questId,
            UnityAction<CollaborationStartResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<CollaborationStartResponse>("/collaboration/start", Body("questId", questId), onSuccess, onError);
        }

        [Serializable]
        public class CollaborationEndResponse : ResponseBase
        {
            public StudyEnd studyEnd;
        }

        /// <summary>
        /// Sends the same QuestEndRequest body as StoryEnd, with a collaboration-specific response
        /// type that also nests studyEnd.
        /// </summary>
        public IEnumerator CollaborationEnd(QuestEndRequest request,
            UnityAction<CollaborationEndResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<CollaborationEndResponse>("/collaboration/end", JsonUtility.ToJson(request), onSuccess, onError);
        }

        [Serializable]
        public class CollaborationRetireResponse : ResponseBase
        {
            public UserInfo responseUserInfo;
        }

        /// <summary>
        /// Posts RetireRequest JSON like the other retire calls; the response carries
        /// responseUserInfo.
        /// </summary>
        public IEnumerator CollaborationRetire(RetireRequest request,
            UnityAction<CollaborationRetireResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<CollaborationRetireResponse>("/collaboration/retire", JsonUtility.ToJson(request), onSuccess, onError);
        }

        //=================================================
        // 学習マップ
        //=================================================

        [Serializable]
        public class StudyMapMajorResponse : ResponseBase
        {
            public int totalClearRate;
            public int questClearRate;
            public int storyClearRate;
            public int trainingClearRate;
            public int specialClearRate;
        }

        /// <summary>
        /// Empty body; the response returns overall and per-category clear rates as integers.
        /// </summary>
        public IEnumerator StudyMapMajor(UnityAction<StudyMapMajorResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyMapMajorResponse>("/studymap/major", Body(), onSuccess, onError);
        }

        [Serializable]
        public class StudyMapMediumResponse : ResponseBase
        {
            public List<StudyChartMediumItem> mediumItemList = new List<StudyChartMediumItem>();
        }

        /// <summary>
        /// Posts contentsId; StudyMapSmall narrows further with subContentsId.
        /// </summary>
        public IEnumerator StudyMapMedium(int contentsId, UnityAction<StudyMapMediumResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyMapMediumResponse>("/studymap/medium", Body("contentsId", contentsId), onSuccess, onError);
        }

        [Serializable]
        public class StudyMapSmallResponse : ResponseBase
        {
            public List<StudyChartSmallItem> smallItemList = new List<StudyChartSmallItem>();
        }

        public IEnumerator StudyMapSmall(int contentsId, int subContentsId, UnityAction<StudyMapSmallResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<StudyMapSmallResponse>("/studymap/small",
                Body("contentsId", contentsId, "subContentsId", subContentsId), onSuccess, onError);
        }

        //=================================================
        // 課金
        //=================================================

        [Serializable]
        public class BillingListResponse : ResponseBase
        {
            [Serializable]
            public class BillingItem
            {
                public string productID;
                public string period;
                public string comment;
            }

            public int iapStatus;
            public List<BillingItem> isItems = new List<BillingItem>();

            /// <summary>
            /// 課金済みか
            /// </summary>
            public bool GetIAP()
            {
                // Same rule as AuthLoginResponse.GetIAP: only 1 counts as purchased.
                return iapStatus == 1;
            }
        }

        /// <summary>
        /// Empty body; the response returns the purchase status and the product list.
        /// </summary>
        public IEnumerator BillingList(UnityAction<BillingListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<BillingListResponse>("/billing/list", Body(), onSuccess, onError);
        }

        //=================================================
        // ホーム（お店）
        //=================================================

        [Serializable]
        public class HomeShopResponse : ResponseBase
        {
            public int shopNo;
            public string shopName;
            public int isStoreExtension;
            public int possessionStoreNum;
            public bool newInfo;
            public bool pboxItem;
            public int noticeInfo;
            public int loginBonusInfo;
            public int spcialLoginBonusInfo;
            public string specialLoginBonusName;
            public int popupMessageInfo;
            public string InteriorData;
        }

        /// <summary>
        /// Posts the shop number; the response mixes shop details with flags and counters for home
        /// notices and bonuses.
        /// </summary>
        public IEnumerator HomeShop(int shopNo, UnityAction<HomeShopResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<HomeShopResponse>("/home/shop", Body("shopNo", shopNo), onSuccess, onError);
        }

        [Serializable]
        public class HomeShopNameResponse : ResponseBase
        {
        }

        /// <summary>
        /// Posts the shop number and new name; success carries no extra data.
        /// </summary>
        public IEnumerator HomeShopName(int shopNo, string shopName, UnityAction<HomeShopNameResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<HomeShopNameResponse>("/home/shopname", Body("shopNo", shopNo, "shopName", shopName), onSuccess, onError);
        }

        [Serializable]
        public class HomeShopListResponse : ResponseBase
        {
            [Serializable]
            public class ShopData
            {
                public int shopNo;
                public string shopName;
            }

            public List<ShopData> shopDatas = new List<ShopData>();
        }

        /// <summary>
        /// Sends userId in the body, in addition to any sessionId header.
        /// </summary>
        public IEnumerator HomeShopList(int userId, UnityAction<HomeShopListResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<HomeShopListResponse>("/home/shoplist", Body("userId", userId), onSuccess, onError);
        }

        [Serializable]
        public class HomeViewModeResponse : ResponseBase
        {
            public int storeNo;
            public string storeName;
            public int isStoreExtension;
            public string InteriorData;
        }

        /// <summary>
        /// Posts a user id and store number; the reply names its fields storeNo and storeName,
        /// where HomeShop uses shopNo and shopName.
        /// </summary>
        public IEnumerator HomeViewMode(int userId, int storeNo, UnityAction<HomeViewModeResponse, ApiConnection> onSuccess, UnityAction<Error> onError)
        {
            yield return Post<HomeViewModeResponse>("/home/viewmode", Body("userId", userId, "storeNo", storeNo), onSuccess, onError);
        }
    }
}
