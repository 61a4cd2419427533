// The scene table: for each scene of SceneChanger.isSceneName whose start script is in src/,
// the root objects that its scene file holds (uGuiCanvas with InitializeUI, which makes Main
// and LetterBox, an EventSystem, and the scene's start component on the canvas). A scene
// whose scripts are not in src/ loads empty.
using System;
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
            Add("StudyHome", typeof(Project.StudyHome.StudyHomeManager));
            Add("SubStudyHome", typeof(Project.StudyHome.SubStudyHome));
            Add("Home", typeof(Project.Home.HomeManager));
            AddScenario("Story", typeof(Project.Story.StoryManager));
            AddScenario("Special", typeof(Project.Special.SpecialManager));
            AddScenario("RolePlay", typeof(Project.Training.RolePlayManager));
            AddLayout("SayIt", "Scenes/root_sayit_layout_root");
            AddLayout("SpeachTraining", "Scenes/root_sayit_layout_root");
            AddLayout("SpeachTrainingORG", "Scenes/root_sayit_layout_root");
            AddLayout("LightningGame", "Scenes/root_lightning_game_layout_root");
            AddLayout("ResultORG", "Scenes/root_result_org_layout_root");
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
            SceneManager.SetSceneBuilder(scene, () =>
            {
                Component c = Canvas().AddComponent(manager);
                Set(c, "m_mainPrefab", Resources.Load<GameObject>("Scenes/root_scenario_layout_root"));
            });
        }

        /// <summary>A scene whose layout object (with its controller) sits under uGuiCanvas/Main.</summary>
        static void AddLayout(string scene, string prefab)
        {
            SceneManager.SetSceneBuilder(scene, () => Canvas().AddComponent<SceneLayout>().prefab = prefab);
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

        /// <summary>Sets a serialized field, as the scene file does.</summary>
        static void Set(object target, string field, object value)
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
