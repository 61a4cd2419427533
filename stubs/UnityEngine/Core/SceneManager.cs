// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built by code.
// The host fills the table with SceneManager.SetSceneBuilder(name, build) (host API, not in
// Unity); loading a scene destroys the root objects not kept by DontDestroyOnLoad, runs the
// builder (Awake/OnEnable of what it made run after it returns), and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_handle;
        internal string m_name;
        internal int m_buildIndex;

        public string name { get { return m_name; } }
        public int buildIndex { get { return m_buildIndex; } }
        public int handle { get { return m_handle; } }
        public string path { get { return m_name == null ? null : "Assets/Scenes/" + m_name + ".unity"; } }
        public bool isLoaded { get { return IsValid(); } }
        public bool IsValid() { return m_handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            bool ddol = m_name == SceneManager.DontDestroyOnLoadName;
            if (IsValid())
                foreach (var r in PlayerLoop.RootsSnapshot())
                    if (r.m_dontDestroyOnLoad == ddol) list.Add(r);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public bool Equals(Scene other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";

        static readonly List<KeyValuePair<string, Action>> s_builders = new List<KeyValuePair<string, Action>>();
        static Scene s_active;
        static int s_nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Host API: the code that builds the scene of that name (its root objects and
        /// their components), as the scene file would in Unity.</summary>
        public static void SetSceneBuilder(string name, Action build)
        {
            int i = s_builders.FindIndex(kv => kv.Key == name);
            if (i >= 0) s_builders[i] = new KeyValuePair<string, Action>(name, build);
            else s_builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// This stub has at most one scene, so the count is only ever 0 or 1, even after additive
        /// loads, where Unity counts each loaded scene.
        /// </summary>
        public static int sceneCount { get { return s_active.IsValid() ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return s_builders.Count; } }

        public static Scene GetActiveScene() { return s_active; }
        /// <summary>
        /// This stub never changes the active scene: it only returns true when the scene given is
        /// already active and raises no activeSceneChanged, unlike Unity, which makes that loaded
        /// scene active.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { return scene == s_active; }
        /// <summary>
        /// The index is ignored here and the active scene comes back for any value, where Unity
        /// throws for an index outside the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) { return s_active; }
        public static Scene GetSceneByName(string name) { return s_active.name == name ? s_active : default(Scene); }

        internal static Scene SceneOf(GameObject go)
        {
            var root = go.transform.root.gameObject;
            if (root.m_template) return default(Scene);
            if (root.m_dontDestroyOnLoad) return new Scene { m_handle = -1, m_name = DontDestroyOnLoadName, m_buildIndex = -1 };
            return s_active;
        }

        static string NameOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_builders.Count ? s_builders[buildIndex].Key : buildIndex.ToString();
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            PlayerLoop.AtEndOfFrame(() => Load(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            int frames = 0;
            PlayerLoop.AddTicker(() =>
            {
                frames++;
                if (frames == 1) { op.SetProgress(0.5f); return false; }
                op.SetProgress(0.9f);
                if (!op.allowSceneActivation) return false;
                Load(sceneName, mode);
                op.Complete();
                return true;
            });
            return op;
        }

        /// <summary>
        /// This stub completes at once without unloading anything or raising sceneUnloaded, unlike
        /// Unity, which removes that scene's objects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            var old = s_active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in PlayerLoop.RootsSnapshot())
                    if (!r.m_dontDestroyOnLoad) PlayerLoop.DestroyNow(r);
                if (old.IsValid()) sceneUnloaded?.Invoke(old);
            }
            int index = s_builders.FindIndex(kv => kv.Key == sceneName);
            // An additive load still replaces the one active scene here, so earlier objects now
            // count as part of the new scene, where Unity keeps both scenes loaded.
            s_active = new Scene { m_handle = s_nextHandle++, m_name = sceneName, m_buildIndex = index };
            Time.s_levelLoadTime = Time.s_time;
            Console.Out.WriteLine("[scene] " + sceneName);
            if (index < 0) Debug.Log("scene " + sceneName + " is not in src/: loaded empty");
            else
            {
                PlayerLoop.s_deferActivation++;
                try { s_builders[index].Value(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { PlayerLoop.s_deferActivation--; }
                PlayerLoop.ActivateAll();
            }
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, s_active);
            sceneLoaded?.Invoke(s_active, mode);
        }

        internal static void ResetState()
        {
            s_active = default(Scene);
        }
    }
}
