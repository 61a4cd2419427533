// Stands in for the game's server: the web API that Project.Common.WebApiManager calls.
// A plain HttpListener on 127.0.0.1 that answers each endpoint with JSON, from a seed JSON file
// (organizations, logins, units and lessons, news, players with shops, billing items, study map)
// and its own in-memory state (registered users, sessions, recorded results). Every answer carries
// responseCode: 0 for success, otherwise errorMessage (and clientBehavior 1 = back to the title).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class Server
    {
        private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly HttpListener m_listener = new HttpListener();
        private readonly JsonObject m_seed;
        private readonly object m_lock = new object();
        private Thread m_thread;

        // In-memory state: users by loginId, sessions, recorded results.
        private readonly Dictionary<string, JsonObject> m_users = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, JsonObject> m_sessions = new Dictionary<string, JsonObject>();
        private int m_nextUserId = 1000;

        /// <summary>Every end request received, in order (path and body), for inspection.</summary>
        public readonly List<KeyValuePair<string, JsonNode>> Results = new List<KeyValuePair<string, JsonNode>>();

        public string Url { get; private set; }

        public Server(int port, string seedJsonPath)
        {
            Url = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(Url);
            m_seed = (JsonObject)JsonNode.Parse(File.ReadAllText(seedJsonPath));

            // Seed logins and players become users.
            foreach (JsonObject org in Array("organizations"))
            {
                foreach (JsonObject login in Arr(org, "logins"))
                {
                    JsonObject user = NewUser(Str(login, "loginId"), Str(login, "name"));
                    user["organizationCode"] = Str(org, "code");
                    user["affiliationCodes"] = login["affiliationCodes"]?.DeepClone() ?? new JsonArray();
                }
            }
            foreach (JsonObject player in Array("players"))
            {
                JsonObject user = NewUser(Str(player, "loginId"), Str(player, "name"));
                user["userCode"] = Str(player, "userCode");
                user["password"] = Str(player, "password");
                user["iapStatus"] = Int(player, "iapStatus");
                user["shops"] = player["shops"]?.DeepClone() ?? new JsonArray();
            }
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
            m_listener.Close();
        }

        private void Loop()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JsonObject request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : (JsonObject)JsonNode.Parse(body);
                    lock (m_lock)
                    {
                        answer = Handle(context.Request.Url.AbsolutePath.TrimEnd('/'), request, context.Request.Headers["sessionId"]).ToJsonString(s_jsonOptions);
                    }
                }
                catch (Exception e)
                {
                    answer = Fail(500, "server error: " + e.Message).ToJsonString(s_jsonOptions);
                }
                byte[] data = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        private JsonObject Handle(string path, JsonObject req, string sessionId)
        {
            switch (path)
            {
                case "/auth/login": return AuthLogin(req);
                case "/auth/migration": return AuthMigration(req);
                case "/organization/confirm": return OrganizationConfirm(req);
                case "/organization/regist": return OrganizationRegist(req);
                case "/organization/deletenotify": return Ok();
                case "/organization/login": return OrganizationLogin(req);
                case "/organization/login2": return OrganizationLogin2(req);
            }

            JsonObject user;
            if (sessionId == null || !m_sessions.TryGetValue(sessionId, out user))
            {
                JsonObject error = Fail(401, "セッションが切れました。タイトルに戻ります。");
                error["clientBehavior"] = 1;
                return error;
            }

            switch (path)
            {
                case "/profile/changename":
                    user["name"] = Str(req, "name");
                    return Ok();
                case "/setting/load":
                    return Ok("name", Str(user, "name"));
                case "/notice/list":
                    return Ok("newsList", Seed("news", new JsonArray()));
                case "/organization/unitlist2": return UnitList(user);
                case "/organization/lessonlist": return LessonList(user, Int(req, "unitId"));
                case "/organization/start": return Ok("isKJE", m_seed["isKJE"]?.GetValue<bool>() ?? false);
                case "/organization/end":
                    Record(user, path, req);
                    return Ok("studyEnd", StudyEnd(user, req));
                case "/story/episodelist":
                    return Ok("episodeList", Seed("episodes", new JsonArray()));
                case "/story/end":
                case "/sayit/end":
                case "/roleplay/end":
                case "/minigame/end":
                case "/collaboration/end":
                    Record(user, path, req);
                    return Ok("studyEnd", StudyEnd(user, req));
                case "/story/retire":
                case "/sayit/retire":
                case "/roleplay/retire":
                case "/minigame/retire":
                case "/collaboration/retire":
                    Record(user, path, req);
                    return Ok("responseUserInfo", UserInfo(user));
                case "/collaboration/collabolist":
                    return Ok("placeLists", Seed("collaborations", new JsonArray()));
                case "/collaboration/topiclist":
                    return Ok("topicLists", Seed("topics", new JsonArray()));
                case "/collaboration/start":
                    return Ok("isKJE", m_seed["isKJE"]?.GetValue<bool>() ?? false);
                case "/studymap/major":
                    return Merge(Ok(), (JsonObject)Seed("studyMap/major", new JsonObject()));
                case "/studymap/medium":
                    return Ok("mediumItemList", Seed("studyMap/medium/" + Int(req, "contentsId"), new JsonArray()));
                case "/studymap/small":
                    return Ok("smallItemList", Seed("studyMap/small/" + Int(req, "contentsId") + "-" + Int(req, "subContentsId"), new JsonArray()));
                case "/billing/list":
                    return Ok("iapStatus", Int(user, "iapStatus"), "isItems", Seed("billingItems", new JsonArray()));
                case "/home/shop": return HomeShop(user, Int(req, "shopNo"));
                case "/home/shopname":
                    {
                        JsonObject shop = Shop(user, Int(req, "shopNo"));
                        if (shop == null)
                        {
                            return Fail(301, "お店が見つかりません。");
                        }
                        shop["shopName"] = Str(req, "shopName");
                        return Ok();
                    }
                case "/home/shoplist":
                    {
                        JsonArray list = new JsonArray();
                        foreach (JsonObject shop in Arr(user, "shops"))
                        {
                            list.Add(new JsonObject { ["shopNo"] = Int(shop, "shopNo"), ["shopName"] = Str(shop, "shopName") });
                        }
                        return Ok("shopDatas", list);
                    }
                case "/home/viewmode":
                    {
                        JsonObject shop = Shop(user, Int(req, "storeNo"));
                        if (shop == null)
                        {
                            return Fail(301, "お店が見つかりません。");
                        }
                        return Ok("storeNo", Int(shop, "shopNo"), "storeName", Str(shop, "shopName"),
                            "isStoreExtension", Int(shop, "isStoreExtension"), "InteriorData", Str(shop, "InteriorData"));
                    }
            }
            return Fail(404, "unknown api " + path);
        }

        //---------------------------------------------------------------- auth

        private JsonObject AuthLogin(JsonObject req)
        {
            JsonObject user;
            string loginId = Str(req, "loginId");
            if (string.IsNullOrEmpty(loginId) || !m_users.TryGetValue(loginId, out user))
            {
                return Fail(101, "ログインIDが見つかりません。");
            }
            return Ok("userId", Int(user, "userId"), "sessionId", NewSession(user), "isName", Str(user, "name"),
                "phonemeSendProbability", Int(m_seed, "phonemeSendProbability"), "iapStatus", Int(user, "iapStatus"));
        }

        private JsonObject AuthMigration(JsonObject req)
        {
            JsonObject user = m_users.Values.FirstOrDefault(u => Str(u, "userCode") != "" && Str(u, "userCode") == Str(req, "userCode") && Str(u, "password") == Str(req, "password"));
            if (user == null)
            {
                return Fail(102, "ユーザーコードまたはパスワードが違います。");
            }
            m_users.Remove(Str(user, "loginId"));
            string newLoginId = Guid.NewGuid().ToString("N");
            user["loginId"] = newLoginId;
            m_users[newLoginId] = user;
            return Ok("newLoginId", newLoginId);
        }

        //---------------------------------------------------------------- organization

        private JsonObject OrganizationConfirm(JsonObject req)
        {
            JsonObject org = Org(Str(req, "organizationCode"));
            JsonObject aff = org == null ? null : Aff(org, Str(req, "affiliationCode"));
            if (aff == null)
            {
                return Fail(201, "団体コードまたは所属コードが正しくありません。");
            }
            return Ok("organizationName", Str(org, "name"), "affiliationName", Str(aff, "name"));
        }

        private JsonObject OrganizationRegist(JsonObject req)
        {
            JsonObject org = Org(Str(req, "organizationCode"));
            JsonObject aff = org == null ? null : Aff(org, Str(req, "affiliationCode"));
            if (aff == null)
            {
                return Fail(201, "団体コードまたは所属コードが正しくありません。");
            }
            string loginId = Str(req, "loginId");
            JsonObject user;
            if (string.IsNullOrEmpty(loginId) || !m_users.TryGetValue(loginId, out user))
            {
                if (string.IsNullOrEmpty(loginId))
                {
                    loginId = Guid.NewGuid().ToString("N");
                }
                user = NewUser(loginId, "");
                user["organizationCode"] = Str(org, "code");
                user["affiliationCodes"] = new JsonArray();
            }
            JsonArray codes = (JsonArray)user["affiliationCodes"];
            if (!codes.Any(c => c.GetValue<string>() == Str(aff, "code")))
            {
                codes.Add(Str(aff, "code"));
            }
            return Ok("isSaveLoginId", !string.IsNullOrEmpty(Str(req, "loginId")), "loginId", loginId,
                "userId", Int(user, "userId"), "usercode", Str(user, "userCode"));
        }

        private JsonObject OrganizationLogin(JsonObject req)
        {
            JsonObject org = Org(Str(req, "organizationCode"));
            JsonObject user;
            if (org == null || !m_users.TryGetValue(Str(req, "loginId"), out user) || Str(user, "organizationCode") != Str(org, "code"))
            {
                return Fail(202, "ログインできませんでした。");
            }
            JsonArray list = new JsonArray();
            foreach (JsonObject aff in UserAffiliations(user, org))
            {
                list.Add(new JsonObject
                {
                    ["affiliationID"] = Int(aff, "affiliationID"),
                    ["affiliationName"] = Str(aff, "name"),
                    ["teachingMaterialsId"] = Int(aff, "teachingMaterialsId"),
                    ["fontId"] = Int(aff, "fontId"),
                });
            }
            JsonObject one = list.Count == 1 ? (JsonObject)list[0] : null;
            JsonObject answer = LoginCommon(req, user);
            answer["organizationID"] = Int(org, "organizationID");
            answer["organizationName"] = Str(org, "name");
            answer["affiliationID"] = one == null ? 0 : Int(one, "affiliationID");
            answer["affiliationName"] = one == null ? "" : Str(one, "affiliationName");
            answer["teachingMaterialsId"] = one == null ? 0 : Int(one, "teachingMaterialsId");
            answer["isAffiliations"] = list;
            return answer;
        }

        private JsonObject OrganizationLogin2(JsonObject req)
        {
            JsonObject user;
            if (!m_users.TryGetValue(Str(req, "loginId"), out user) || Str(user, "organizationCode") == "")
            {
                return Fail(202, "ログインできませんでした。");
            }
            JsonObject org = Org(Str(user, "organizationCode"));
            JsonArray list = new JsonArray();
            foreach (JsonObject aff in UserAffiliations(user, org))
            {
                list.Add(new JsonObject
                {
                    ["OrganizationID"] = Int(org, "organizationID"),
                    ["OrganizationName"] = Str(org, "name"),
                    ["affiliationID"] = Int(aff, "affiliationID"),
                    ["affiliationName"] = Str(aff, "name"),
                    ["teachingMaterialsId"] = Int(aff, "teachingMaterialsId"),
                    ["fontId"] = Int(aff, "fontId"),
                });
            }
            JsonObject answer = LoginCommon(req, user);
            answer["userCode"] = Str(user, "userCode");
            answer["organizationID"] = Int(org, "organizationID");
            answer["organizationName"] = Str(org, "name");
            answer["isAffiliations"] = list;
            return answer;
        }

        private JsonObject LoginCommon(JsonObject req, JsonObject user)
        {
            return Ok("isAppUpdate", Int(req, "version") < Int(m_seed, "minVersion"),
                "userId", Int(user, "userId"), "sessionId", NewSession(user), "isName", Str(user, "name"),
                "generalModeControlFlag", Int(m_seed, "generalModeControlFlag"),
                "phonemeSendProbability", Int(m_seed, "phonemeSendProbability"));
        }

        private JsonObject UnitList(JsonObject user)
        {
            JsonArray units = new JsonArray();
            foreach (JsonObject unit in Array("units"))
            {
                units.Add(new JsonObject { ["unitId"] = Int(unit, "unitId"), ["unitTitle"] = Str(unit, "unitTitle"), ["unitSubTitle"] = Str(unit, "unitSubTitle") });
            }
            bool newInfo = Array("news").Any(n => n["isNew"]?.GetValue<bool>() ?? false);
            return Ok("childrenFlg", Int(m_seed, "childrenFlg"), "contentsFlg", Int(m_seed, "contentsFlg"), "newInfo", newInfo,
                "nextClassScheduleUnitID", Int(m_seed, "nextClassScheduleUnitID"), "nextClassScheduleLessonID", Int(m_seed, "nextClassScheduleLessonID"),
                "unitLists", units, "notificationDatas", Seed("notifications", new JsonArray()));
        }

        private JsonObject LessonList(JsonObject user, int unitId)
        {
            JsonObject unit = Array("units").Cast<JsonObject>().FirstOrDefault(u => Int(u, "unitId") == unitId);
            if (unit == null)
            {
                return Fail(203, "単元が見つかりません。");
            }
            JsonArray done = (JsonArray)user["done"];
            JsonArray lessons = new JsonArray();
            foreach (JsonObject lesson in Arr(unit, "lessons"))
            {
                JsonArray contents = new JsonArray();
                int cleared = 0;
                foreach (JsonObject content in Arr(lesson, "contents"))
                {
                    JsonObject copy = (JsonObject)content.DeepClone();
                    bool isDone = done.Any(d => d.GetValue<int>() == Int(content, "contentID"));
                    copy["status"] = isDone ? 1 : 0;
                    cleared += isDone ? 1 : 0;
                    contents.Add(copy);
                }
                lessons.Add(new JsonObject
                {
                    ["lessonNo"] = Int(lesson, "lessonNo"),
                    ["title"] = Str(lesson, "title"),
                    ["progressMolecule"] = cleared,
                    ["progressDenominator"] = contents.Count,
                    ["contens"] = contents,
                });
            }
            return Ok("childrenFlg", Int(m_seed, "childrenFlg"), "lists", lessons);
        }

        //---------------------------------------------------------------- results

        private void Record(JsonObject user, string path, JsonObject req)
        {
            Results.Add(new KeyValuePair<string, JsonNode>(path, req.DeepClone()));
            if (path == "/organization/end")
            {
                ((JsonArray)user["done"]).Add(Int(req, "contentID"));
            }
        }

        private JsonObject StudyEnd(JsonObject user, JsonObject req)
        {
            int questions = 0;
            int correct = 0;
            foreach (JsonNode q in Arr(req, "questionInfo"))
            {
                questions++;
                correct += Int((JsonObject)q, "result") > 0 ? 1 : 0;
            }
            // A mini game sends each question both as question info and as game info.
            foreach (JsonNode g in questions > 0 ? new JsonArray() : Arr(req, "gameInfo"))
            {
                questions++;
                correct += Int((JsonObject)g, "Count") > 0 ? 1 : 0;
            }
            int accuracy = questions == 0 ? 0 : correct * 100 / questions;
            // Grades 1 (best) to 5 from the accuracy; judgement 1 when every answer is correct.
            int grade = accuracy >= 90 ? 1 : accuracy >= 70 ? 2 : accuracy >= 50 ? 3 : accuracy >= 30 ? 4 : 5;
            JsonObject content = Array("units").Cast<JsonObject>().SelectMany(u => Arr(u, "lessons").Cast<JsonObject>())
                .SelectMany(l => Arr(l, "contents").Cast<JsonObject>()).FirstOrDefault(c => Int(c, "contentID") == Int(req, "contentID"));
            return new JsonObject
            {
                ["middleItemName"] = content == null ? "" : Str(content, "title"),
                ["lpt"] = Int(req, "lpt"),
                ["questionsNum"] = questions,
                ["correctNum"] = correct,
                ["judgement"] = questions > 0 && correct == questions ? 1 : 0,
                ["accuracy"] = accuracy,
                ["pronunciationEval"] = grade,
                ["impressionEval"] = grade,
                ["fluencyEval"] = grade,
                ["talkEval"] = grade,
                ["userInfo"] = UserInfo(user),
            };
        }

        private JsonObject UserInfo(JsonObject user)
        {
            return new JsonObject { ["userId"] = Int(user, "userId"), ["name"] = Str(user, "name"), ["isIAP"] = Int(user, "iapStatus") == 1 };
        }

        //---------------------------------------------------------------- home

        private JsonObject HomeShop(JsonObject user, int shopNo)
        {
            JsonObject shop = Shop(user, shopNo) ?? Arr(user, "shops").Cast<JsonObject>().FirstOrDefault();
            if (shop == null)
            {
                return Fail(301, "お店が見つかりません。");
            }
            bool newInfo = Array("news").Any(n => n["isNew"]?.GetValue<bool>() ?? false);
            return Ok("shopNo", Int(shop, "shopNo"), "shopName", Str(shop, "shopName"), "isStoreExtension", Int(shop, "isStoreExtension"),
                "possessionStoreNum", Arr(user, "shops").Count, "newInfo", newInfo, "pboxItem", false,
                "noticeInfo", 0, "loginBonusInfo", 0, "spcialLoginBonusInfo", 0, "specialLoginBonusName", "", "popupMessageInfo", 0,
                "InteriorData", Str(shop, "InteriorData"));
        }

        private JsonObject Shop(JsonObject user, int shopNo)
        {
            return Arr(user, "shops").Cast<JsonObject>().FirstOrDefault(s => Int(s, "shopNo") == shopNo);
        }

        //---------------------------------------------------------------- helpers

        private JsonObject NewUser(string loginId, string name)
        {
            int userId = m_nextUserId++;
            JsonObject user = new JsonObject
            {
                ["loginId"] = loginId,
                ["userId"] = userId,
                ["userCode"] = "U" + userId,
                ["name"] = name ?? "",
                ["iapStatus"] = 0,
                ["shops"] = new JsonArray(),
                ["done"] = new JsonArray(),
            };
            m_users[loginId] = user;
            return user;
        }

        private string NewSession(JsonObject user)
        {
            string id = Guid.NewGuid().ToString("N");
            m_sessions[id] = user;
            return id;
        }

        private JsonObject Org(string code)
        {
            return Array("organizations").Cast<JsonObject>().FirstOrDefault(o => !string.IsNullOrEmpty(code) && Str(o, "code") == code);
        }

        private static JsonObject Aff(JsonObject org, string code)
        {
            return Arr(org, "affiliations").Cast<JsonObject>().FirstOrDefault(a => !string.IsNullOrEmpty(code) && Str(a, "code") == code);
        }

        private static IEnumerable<JsonObject> UserAffiliations(JsonObject user, JsonObject org)
        {
            JsonArray codes = (JsonArray)user["affiliationCodes"];
            return Arr(org, "affiliations").Cast<JsonObject>().Where(a => codes.Any(c => c.GetValue<string>() == Str(a, "code")));
        }

        private JsonArray Array(string name)
        {
            return m_seed[name] as JsonArray ?? new JsonArray();
        }

        private static JsonArray Arr(JsonObject obj, string name)
        {
            return obj[name] as JsonArray ?? new JsonArray();
        }

        // A copy of a seed value by path ("a/b/c"), or the fallback.
        private JsonNode Seed(string path, JsonNode fallback)
        {
            JsonNode node = m_seed;
            foreach (string part in path.Split('/'))
            {
                node = (node as JsonObject)?[part];
                if (node == null)
                {
                    return fallback;
                }
            }
            return node.DeepClone();
        }

        private static string Str(JsonObject obj, string name)
        {
            JsonNode node = obj[name];
            return node == null ? "" : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        private static int Int(JsonObject obj, string name)
        {
            JsonNode node = obj[name];
            return node == null || node.GetValueKind() != JsonValueKind.Number ? 0 : (int)double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);
        }

        private static JsonObject Merge(JsonObject target, JsonObject source)
        {
            foreach (KeyValuePair<string, JsonNode> pair in source)
            {
                target[pair.Key] = pair.Value?.DeepClone();
            }
            return target;
        }

        private static JsonObject Ok(params object[] nameValues)
        {
            JsonObject answer = new JsonObject { ["responseCode"] = 0 };
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                object value = nameValues[i + 1];
                answer[(string)nameValues[i]] = Value(value);
            }
            return answer;
        }

        private static JsonNode Value(object value)
        {
            if (value is JsonNode) return (JsonNode)value;
            if (value is string) return JsonValue.Create((string)value);
            if (value is bool) return JsonValue.Create((bool)value);
            if (value is int) return JsonValue.Create((int)value);
            return JsonValue.Create(Convert.ToDouble(value));
        }

        private static JsonObject Fail(int code, string message)
        {
            return new JsonObject { ["responseCode"] = code, ["errorMessage"] = message, ["clientBehavior"] = 0 };
        }
    }
}
