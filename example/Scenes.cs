// The scene table: for each scene of SceneChanger.isSceneName whose start script is in src/,
// the root objects that its scene file holds (uGuiCanvas with InitializeUI, which makes Main
// and LetterBox, an EventSystem, and the scene's start component on the canvas). A scene
// whose scripts are not in src/ loads empty.
using System;
using System.Collections;
using Project.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>基準解像度</summary>
        public static readonly Vector2 ReferenceResolution = new Vector2(750f, 1334f);

        public static void Register()
        {
            Add("OrganizationRegist", typeof(Project.OrganizationRegist.OrganizationRegistStart));
            Add("OrganizationRegistQR", typeof(Project.OrganizationRegist.OrganizationRegistQRStart));
            Add("OrganizationRegistList", typeof(Project.OrganizationRegist.OrganizationRegistListStart));
            Add("OrganizationRegistTitle", typeof(Project.OrganizationRegist.OrganizationRegistTitleStart));
            Add("OrganizationRegistConf", typeof(Project.OrganizationRegist.OrganizationRegistConfStart));
            SceneManager.SetSceneBuilder("StudyHome", () => Canvas().AddComponent<StudyHomeLogin>());
            Add("SubStudyHome", typeof(Project.StudyHome.SubStudyHome));
            SceneManager.SetSceneBuilder("Home", () => Canvas().AddComponent<HomeLogin>());
            AddScenario("Story", typeof(Project.Story.StoryManager));
            AddScenario("Special", typeof(Project.Special.SpecialManager));
            AddScenario("RolePlay", typeof(Project.Training.RolePlayManager));
            AddTraining("SayIt");
            AddTraining("SpeachTraining");
            AddTraining("SpeachTrainingORG");
            SceneManager.SetSceneBuilder("LightningGame", () => Canvas().AddComponent<LightningStart>());
            SceneManager.SetSceneBuilder("ResultORG", () =>
            {
                if (PlayData.Instance.StudyEnd == null)
                {
                    Debug.Log("[host] ResultORG follows the end of an organization lesson: no study result yet");
                    return;
                }
                Canvas().AddComponent<SceneLayout>().prefab = "Scenes/root_result_org_layout_root";
            });
            SceneManager.SetSceneBuilder("PhonicsGame", () =>
            {
                var start = Canvas().AddComponent<Project.PhonicsGame.PhonicsGameStart>();
                Set(start, "miniGamePrefab", Resources.Load<GameObject>("Scenes/root_phonics_game_layout_root"));
            });
        }

        static void Add(string scene, Type start)
        {
            SceneManager.SetSceneBuilder(scene, () => Canvas().AddComponent(start));
        }

        static void AddScenario(string scene, Type manager)
        {
            SceneManager.SetSceneBuilder(scene, () => Canvas().AddComponent<ScenarioStart>().manager = manager);
        }

        /// <summary>
        /// What choosing a lesson on the previous screen sets before a scenario scene: the game id
        /// (it names the scenario), the chosen item and the category (it picks the scenario folder).
        /// </summary>
        public static void SelectPlay(string scene, int id)
        {
            PlayData data = PlayData.Instance;
            data.PlayGameId = id;
            data.PlayGameInfo.smallItem = new SmallItem { id = id };
            switch (scene)
            {
                case "Story": data.SelectedCategory = PlayData.Category.Story; break;
                case "Special": data.SelectedCategory = PlayData.Category.Special; break;
                case "RolePlay":
                    data.SelectedCategory = PlayData.Category.Training;
                    data.SelectedTrainingType = PlayData.TrainingType.RolePlay;
                    break;
            }
            data.PlayGameInfo.category = data.SelectedCategory;
        }

        /// <summary>Say It / speech training: the Say It layout (SayItManager) after TrainingStart.</summary>
        static void AddTraining(string scene)
        {
            SceneManager.SetSceneBuilder(scene, () => Canvas().AddComponent<TrainingStart>().scene = scene);
        }

        /// <summary>uGuiCanvas (Canvas, CanvasScaler, InitializeUI) and the EventSystem.</summary>
        public static GameObject Canvas()
        {
            var canvas = new GameObject("uGuiCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            canvas.GetComponent<CanvasScaler>().referenceResolution = ReferenceResolution;
            canvas.AddComponent<InitializeUI>();
            new GameObject("EventSystem", typeof(EventSystem));
            return canvas;
        }

        /// <summary>
        /// What the Title/Boot screens (not in src/) do before a scene, when there is no session yet:
        /// the app's own login with the login id the device keeps (IAPManager.IAPCheck: AuthLogin,
        /// then the billing state), or for an organization player the organization login sequence.
        /// </summary>
        public static IEnumerator LogIn(bool organization)
        {
            if (!string.IsNullOrEmpty(WebApiManager.Instance.sessionId))
            {
                yield break;
            }
            if (organization)
            {
                yield return WebApiManager.Instance.OrganizationLoginSequence("ORG001", "student01", () => { }, e => Debug.Log("[host] login failed " + e));
                if (PlayData.Instance.isOrganizationLoginResponse != null)
                {
                    PlayData.Instance.UserID = PlayData.Instance.isOrganizationLoginResponse.userId;
                    PlayData.Instance.isOrganization = true;
                }
                yield break;
            }
            if (string.IsNullOrEmpty(PlayData.Instance.LoginId))
            {
                PlayData.Instance.LoginId = HomeLogin.DefaultLoginId;
            }
            bool loggedIn = false;
            yield return IAPManager.Instance.IAPCheck(success => loggedIn = success);
            Debug.Log("[host] login " + PlayData.Instance.LoginId + (loggedIn ? "" : " failed"));
        }

        /// <summary>Sets a serialized field, as the scene file does.</summary>
        internal static void Set(object target, string field, object value)
        {
            Type t = target.GetType();
            while (t != null)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
                t = t.BaseType;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }

    /// <summary>
    /// What the Title/Boot screens (not in src/) do before Home: log in with the login id the device
    /// keeps through the app's own login (IAPManager.IAPCheck: AuthLogin, then the billing state),
    /// start the store (IAPManager.StartInit), then start HomeManager.
    /// </summary>
    public class HomeLogin : MonoBehaviour
    {
        /// <summary>The login id kept on the device when none is stored: the seed's player (not an organization user).</summary>
        public static string DefaultLoginId = "player01";

        IEnumerator Start()
        {
            yield return Scenes.LogIn(false);
            IAPManager.Instance.StartInit();
            while (IAPManager.Instance.isIPAStatus != IAPManager.IPAStatus.Initialize && IAPManager.Instance.isIPAStatus != IAPManager.IPAStatus.InitializeError)
            {
                yield return null;
            }
            gameObject.AddComponent<Project.Home.HomeManager>();
        }
    }

    /// <summary>The study home of an organization player, after the organization login when no session is there yet.</summary>
    public class StudyHomeLogin : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return Scenes.LogIn(true);
            gameObject.AddComponent<Project.StudyHome.StudyHomeManager>();
        }
    }

    /// <summary>
    /// A Say It / speech training scene. Started directly (no session yet), it first does what the
    /// screens before it do: the login (the title's IAPManager.IAPCheck, or the organization login
    /// for SpeachTrainingORG) and the choice that Home's training select or an organization lesson
    /// start leaves in PlayData. Then the Say It layout (SayItManager) under uGuiCanvas/Main.
    /// </summary>
    public class TrainingStart : MonoBehaviour
    {
        /// <summary>The choice of a direct start (`--choice`): "TYPE:MODE:PACK" for Say It, "PACK" for speech training.</summary>
        public static string Choice;
        public string scene;

        IEnumerator Start()
        {
            if (string.IsNullOrEmpty(WebApiManager.Instance.sessionId))
            {
                bool organization = scene == "SpeachTrainingORG";
                yield return Scenes.LogIn(organization);
                Choose(organization);
            }
            Instantiate(Resources.Load("Scenes/root_sayit_layout_root"), GetComponent<InitializeUI>().GetMain(), false);
        }

        void Choose(bool organization)
        {
            PlayData playData = PlayData.Instance;
            string[] choice = (Choice ?? (scene == "SayIt" ? "WhatsThis:Quiz:1004" : "1002")).Split(':');
            int pack = int.Parse(choice[choice.Length - 1]);
            playData.PlayGameId = pack;
            playData.PlayGameInfo = new PlayData.PlayGameInfoData();
            playData.PlayGameInfo.category = PlayData.Category.Training;
            playData.PlayGameInfo.smallItem = new SmallItem();
            playData.PlayGameInfo.smallItem.id = pack;
            playData.SelectedCategory = PlayData.Category.Training;
            if (scene == "SayIt")
            {
                playData.SelectedTrainingType = PlayData.TrainingType.SayIt;
                playData.SelectedSayItType = (PlayData.SayItType)Enum.Parse(typeof(PlayData.SayItType), choice[0]);
                playData.SelectedSayItMode = (PlayData.SayItMode)Enum.Parse(typeof(PlayData.SayItMode), choice[1]);
                playData.PlayGameInfo.questionInfo.questionList = DataManager.Instance.GetSayItQuestions(pack);
            }
            else
            {
                playData.SelectedTrainingType = PlayData.TrainingType.SpeachTraining;
                if (organization)
                {
                    playData.PlayGameInfo.isOrgCase = WebApiManager.OrganizationLessonListResponse.ContentCase.READING;
                }
            }
        }
    }

    /// <summary>
    /// The Lightning game. Started directly (no session yet), it first does what the screens before
    /// it do: the title's login (IAPManager.IAPCheck) and Home's training select, which leaves the
    /// chosen item in PlayData.PlayGameInfo.smallItem (its CSVs are the content folder's
    /// lightning/ID). Then the layout (LightningGameButtonController) under uGuiCanvas/Main.
    /// </summary>
    public class LightningStart : MonoBehaviour
    {
        /// <summary>The item of a direct start without `--play`.</summary>
        public static int DefaultItemId = 5001;

        IEnumerator Start()
        {
            if (string.IsNullOrEmpty(WebApiManager.Instance.sessionId))
            {
                yield return Scenes.LogIn(false);
                if (PlayData.Instance.PlayGameInfo.smallItem == null)
                {
                    PlayData.Instance.PlayGameId = DefaultItemId;
                    PlayData.Instance.PlayGameInfo.smallItem = new SmallItem { id = DefaultItemId };
                }
            }
            Instantiate(Resources.Load("Scenes/root_lightning_game_layout_root"), GetComponent<InitializeUI>().GetMain(), false);
        }
    }

    /// <summary>
    /// A scenario scene (Story, Special, RolePlay): its manager on uGuiCanvas with the scenario layout
    /// as m_mainPrefab. Started directly (no session yet), it first logs in as the title does
    /// (IAPManager.IAPCheck with the login id the device keeps).
    /// </summary>
    public class ScenarioStart : MonoBehaviour
    {
        public Type manager;

        IEnumerator Start()
        {
            yield return Scenes.LogIn(false);
            Component c = gameObject.AddComponent(manager);
            Scenes.Set(c, "m_mainPrefab", Resources.Load<GameObject>("Scenes/root_scenario_layout_root"));
            // the title's and the log's textures (missing art: blank packs)
            Scenes.Set(c, "m_titleTexUVFilePack", gameObject.AddComponent<ToolSystem.Gfx.TexUVFilePack>());
            Scenes.Set(c, "m_logTexUVFilePack", gameObject.AddComponent<ToolSystem.Gfx.TexUVFilePack>());
        }
    }

    /// <summary>The layout object of a scene, placed under uGuiCanvas/Main as the scene file holds it.</summary>
    public class SceneLayout : MonoBehaviour
    {
        public string prefab;

        void Awake()
        {
            GameObject layout = (GameObject)Instantiate(Resources.Load(prefab), GetComponent<InitializeUI>().GetMain(), false);
        }
    }
}
